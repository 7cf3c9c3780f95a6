/*
 * Tests the QuickStart_Win dialog with a recording QuickStartCallback and a shown host form as its
 * owner. The strings, the show-each-time box and ShowURL are checked directly, while ShowModal
 * runs its modal loop with an action posted once the dialog is shown. Navigation is simulated by
 * invoking the WebBrowser's protected event raisers, and the host's log and the event arguments
 * show what reaches the callback and whether a link is followed.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

public unsafe class QuickStartTests : IDisposable
{
    readonly Form host = new Form();
    readonly QuickStart_Win.QuickStart_Win dialog;

    public QuickStartTests()
    {
        host.Show();
        dialog = new QuickStart_Win.QuickStart_Win(QuickStartHost.Create(), (HWND__*)host.Handle.ToPointer());
    }

    public void Dispose()
    {
        dialog.Dispose();
        host.Dispose();
    }

    T Field<T>(string name) => (T)typeof(QuickStart_Win.QuickStart_Win).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);

    // Raises one of the browser's own events, as its engine does.
    void Raise(string method, EventArgs e) =>
        typeof(WebBrowser).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Field<WebBrowser>("webBrowser"), new object[] { e });

    void SetString(QuickStartCallback.QuickStartStringID id, string text)
    {
        // fixed pins the string, so its char pointer stays valid for the whole call.
        fixed (char* p = text)
            dialog.SetUIString(id, p);
    }

    [Fact]
    public void StringsAreSetById_AndAnUnknownIdChangesNothing()
    {
        SetString(QuickStartCallback.QuickStartStringID.kQuickStartStringTitle, "Quick Start");
        SetString(QuickStartCallback.QuickStartStringID.kQuickStartSetShowDialogEachTimeText, "Show each time");
        SetString(QuickStartCallback.QuickStartStringID.kQuickStartSetCancelText, "Close");
        // An id outside the three used here changes none of the texts set above.
        SetString((QuickStartCallback.QuickStartStringID)99, "ignored");

        Assert.Equal("Quick Start", dialog.Text);
        Assert.Equal("Show each time", Field<CheckBox>("showEachTimeCheck").Text);
        Assert.Equal("Close", Field<Button>("cancelButton").Text);
    }

    [Fact]
    public void ShowURL_TakesAnAbsoluteUri_AndThrowsForAnyOtherText()
    {
        fixed (char* url = "file:///tmp/quickstart.html")
            dialog.ShowURL(url);
        // A relative path is not an absolute URI, so ShowURL throws UriFormatException.
        Assert.Throws<UriFormatException>(() =>
        {
            fixed (char* url = "quickstart.html")
                dialog.ShowURL(url);
        });
    }

    [Fact]
    public void ShowEachTimeBox_ReadsBackWhatWasSet()
    {
        dialog.SetShowDialogEachTime(true);
        Assert.True(dialog.GetShowDialogEachTime());
        dialog.SetShowDialogEachTime(false);
        Assert.False(dialog.GetShowDialogEachTime());
    }

    bool ShowModalThen(Action action)
    {
        // A dialog that the action leaves open is closed after a while, so the test fails instead of hanging.
        using (var stop = new Timer { Interval = 5000 })
        {
            stop.Tick += delegate { stop.Stop(); dialog.Close(); };
            // The action is posted with BeginInvoke so that it runs inside the modal loop once the
            // dialog appears; the timer starts at the same moment.
            dialog.Shown += delegate { dialog.BeginInvoke(action); stop.Start(); };
            return dialog.ShowModal();
        }
    }

    [Fact]
    public void ShowModal_GivesFalseForCancel()
    {
        Assert.False(ShowModalThen(() => dialog.CancelButton.PerformClick()));
    }

    [Fact]
    public void ShowModal_GivesFalseWhenClosed()
    {
        Assert.False(ShowModalThen(() => dialog.Close()));
    }

    [Fact]
    public void ShowModal_GivesTrueWhenTheHostTakesALink()
    {
        Assert.True(ShowModalThen(() =>
        {
            QuickStartHost.TakesLinks = true;
            // A Navigating event that the host takes ends the modal loop with true.
            Raise("OnNavigating", new WebBrowserNavigatingEventArgs(new Uri("host:new-score"), ""));
        }));
    }

    [Fact]
    public void Navigation_ReachesTheHost_WhichDecidesWhetherTheLinkIsFollowed()
    {
        var left = new WebBrowserNavigatingEventArgs(new Uri("http://example.invalid/page"), "");
        Raise("OnNavigating", left);
        Raise("OnNavigated", new WebBrowserNavigatedEventArgs(new Uri("http://example.invalid/page")));
        Raise("OnDocumentCompleted", new WebBrowserDocumentCompletedEventArgs(new Uri("http://example.invalid/page")));
        QuickStartHost.TakesLinks = true;
        var taken = new WebBrowserNavigatingEventArgs(new Uri("host:open-score"), "");
        Raise("OnNavigating", taken);

        Assert.Equal(new[] {
            "Navigating http://example.invalid/page",
            "Navigated http://example.invalid/page",
            "DocumentCompleted http://example.invalid/page",
            "Navigating host:open-score" }, QuickStartHost.Calls);
        // When the host declines a link, the navigation goes ahead; when it takes the link, the
        // navigation is cancelled and the dialog's result is set to OK.
        Assert.False(left.Cancel);
        Assert.True(taken.Cancel);
        Assert.Equal(DialogResult.OK, dialog.DialogResult);
    }
}
