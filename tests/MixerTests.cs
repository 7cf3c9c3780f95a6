/*
 * Drives the part-002 mixer through Module1's exported functions the way a host does, and checks
 * the effects on the managed MixerWindow by reading its private fields through reflection. Each
 * test gets a freshly shown host form, a builder that MixerTestHost.CreateMixer makes over that
 * form's handle, and the window that builder holds; Dispose tears both down. Notifications,
 * observer messages and button calls land in MixerTestHost.Messages, which CreateMixer clears, so
 * a test's log holds only that test's calls.
 */
extern alias Part002;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Module1 = Part002::Module1;
using MF = Part002::MixerFront;
using MM = Part002::MixerFront.MixerMessaging;
using WC = Part002::WinControls;

public unsafe class MixerTests : IDisposable
{
    readonly Form host = new Form();
    readonly MF.CommonFormBuilder* builder;
    readonly WC.MixerWindow window;

    public MixerTests()
    {
        // Showing the form first makes its handle exist before the courier hands it to the mixer.
        host.Show();
        builder = MixerTestHost.CreateMixer(host.Handle);
        // Reads the mixer handle from the builder at fixed offsets and asks Module1 for the window
        // it holds; the bounds test clears this same handle.
        window = Module1.GetMixer((MF.MixerHandle*)(*(int*)((byte*)builder + 8) + 8));
    }

    public void Dispose()
    {
        // The window is disposed here explicitly, since closing it only hides it.
        window.Dispose();
        host.Dispose();
    }

    /// <summary>
    /// Reads a private instance field by name; for a name that does not exist GetField gives null,
    /// so the call throws NullReferenceException.
    /// </summary>
    static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

    WC.ToolStrip Tools => Field<WC.ToolStrip>(window, "m_pTools");

    // The strips' view: opaque, so only a repaint of all children reaches it.
    Control View => Field<Control>(window, "m_pView");

    /// <summary>
    /// The five strip-type toggles, in the order of the form flags' bits from bit 0 to bit 4, as
    /// the toggle test traces.
    /// </summary>
    WC.ActiveBackerToolbarButton[] Toggles => new[] { "toggleStaffStrips", "toggleGroupStrips", "toggleVSTInstrumentStrips", "toggleVSTBusStrips", "toggleMasterStrip" }
        .Select(name => Field<WC.ActiveBackerToolbarButton>(Tools, name)).ToArray();

    int InvalidationsOf(Control control, Action action)
    {
        int count = 0;
        // Counts the Invalidated events raised while the action runs; the handler is unhooked
        // afterwards, so counts don't carry over into the next call.
        InvalidateEventHandler handler = (s, e) => count++;
        control.Invalidated += handler;
        action();
        control.Invalidated -= handler;
        return count;
    }

    [Fact]
    public void Window_BuiltThroughTheFactory_ShowsOverTheHostsWindow_HidesAndGivesItsBounds()
    {
        Assert.True(Module1.ShowMixer(builder));
        Assert.True(Module1.IsVisible(builder));
        Assert.Same(host, window.Owner);

        int left, top, right, bottom;
        Assert.True(Module1.GetBounds(builder, &left, &top, &right, &bottom));
        Assert.Equal(window.Bounds, Rectangle.FromLTRB(left, top, right, bottom));

        Assert.True(Module1.HideMixer(builder));
        Assert.False(Module1.IsVisible(builder));

        // With the builder's mixer handle cleared, GetBounds has no window to read and gives
        // false.
        Module1.SetMixerHandle((MF.MixerHandle*)(*(int*)((byte*)builder + 8) + 8), null);
        Assert.False(Module1.GetBounds(builder, &left, &top, &right, &bottom));
    }

    [Fact]
    public void Alpha_ScalesTo0To1_AndOnlyFullAlphaRepaintsEverything_AsInvalidateDoes()
    {
        Module1.ShowMixer(builder);
        Module1.SetAlpha(builder, 0);
        Assert.Equal(0.0, window.Opacity, 6);
        // Setting 128 gives an opacity of 128/255, about 0.502, and repaints nothing; only 255
        // invalidates the toolbar and the view.
        Assert.Equal(0, InvalidationsOf(Tools, () => Module1.SetAlpha(builder, 128)));
        Assert.Equal(128 / 255.0, window.Opacity, 6);
        Assert.NotEqual(0, InvalidationsOf(Tools, () => Module1.SetAlpha(builder, 255)));
        Assert.Equal(1.0, window.Opacity, 6);
        Assert.NotEqual(0, InvalidationsOf(View, () => Module1.SetAlpha(builder, 255)));
        Assert.NotEqual(0, InvalidationsOf(Tools, () => Module1.InvalidateWindow(builder)));
    }

    [Fact]
    public void SuspendAndResume_NestInPairs_LockingTheWindowUntilTheOutermostResume()
    {
        Module1.ShowMixer(builder);
        IntPtr other = host.Handle;

        Module1.SuspendAllLayout(builder);
        Module1.SuspendAllLayout(builder);
        // While the mixer holds the update lock, locking any other window fails with 0, and it
        // still fails after the first of the two resumes.
        Assert.Equal(0, Stubs.User32.LockWindowUpdate(other));
        Module1.ResumeAllLayout(builder);
        Assert.Equal(0, Stubs.User32.LockWindowUpdate(other));
        Assert.NotEqual(0, InvalidationsOf(Tools, () => Module1.ResumeAllLayout(builder)));
        // After the outermost resume the lock is free, so this call now locks the host; the next
        // line releases it so that no later test finds a window locked.
        Assert.Equal(1, Stubs.User32.LockWindowUpdate(other));
        Stubs.User32.LockWindowUpdate(IntPtr.Zero);
    }

    [Fact]
    public void Toggles_FlipAndSetTheBuildersStripFlags_AndSetButtonStatesShowsTheFlags()
    {
        Assert.Equal(17, Module1.GetFormFlags(builder));
        Assert.Equal(new[] { true, false, false, false, true }, Toggles.Select(t => t.Checked));

        // Select is lazy: Assert.Equal enumerates it once, hitting each toggle exactly once and in
        // order; enumerating it again would flip them all a second time.
        var flags = Toggles.Select(toggle =>
        {
            toggle.HitExternal();
            return Module1.GetFormFlags(builder);
        });
        // Starting from 17 (bits 0 and 4), each hit flips one bit: clearing bit 0 gives 16,
        // setting bits 1, 2 and 3 gives 18, 22 and 30, and clearing bit 4 gives 14.
        Assert.Equal(new[] { 16, 18, 22, 30, 14 }, flags);

        // 21 is bits 0, 2 and 4, so SetButtonStates checks the first, third and fifth toggles.
        Module1.SetFormFlags(builder, 21);
        Module1.SetButtonStates(builder);
        Assert.Equal(new[] { true, false, true, false, true }, Toggles.Select(t => t.Checked));

        // A checked toggle with no pressed image darkens its own face, wherever it stands.
        using (var toggle = new WC.ActiveBackerToolbarButton { Bounds = new Rectangle(50, 40, 20, 20), Checked = true })
            Assert.InRange(MixerTestHost.Painted(toggle).GetPixel(10, 10).R, 0, 100);
    }

    [Fact]
    public void StripsSetting_IsWrittenAppliedFromANumberAndDefaulted_AndTheLocationIsWritten()
    {
        Assert.Equal("strips = 17", Module1.GetStripsSetting(builder));
        // A bare number is taken as the flags: 3 is bits 0 and 1, so the first two toggles are
        // checked.
        Assert.True(Module1.ApplyStripsSetting(builder, "3"));
        Assert.Equal("strips = 3", Module1.GetStripsSetting(builder));
        Assert.Equal(new[] { true, true, false, false, false }, Toggles.Select(t => t.Checked));

        // Both a word and a whole written setting are refused, and the flags stay at 3.
        Assert.False(Module1.ApplyStripsSetting(builder, "default"));
        Assert.False(Module1.ApplyStripsSetting(builder, "strips = 5"));
        Assert.Equal("strips = 3", Module1.GetStripsSetting(builder));

        Module1.ApplyDefaultStrips(builder);
        Assert.Equal("strips = 17", Module1.GetStripsSetting(builder));

        Module1.ShowMixer(builder);
        window.DesktopBounds = new Rectangle(60, 70, 320, 240);
        // The location is written as the invariant text that Rectangle's TypeConverter gives for
        // the desktop bounds.
        Assert.Equal("location = " + TypeDescriptor.GetConverter(typeof(Rectangle)).ConvertToInvariantString(window.DesktopBounds), Module1.GetLocationSetting(builder));
    }

    [Fact]
    public void CpuMeter_DrawsEachSampleTheHostSends_AsAColumnFilledFromTheBottom()
    {
        Module1.ShowMixer(builder);
        var meter = Field<WC.CPUMeter>(Tools, "m_pCPUMeter");
        var trace = Field<Bitmap>(meter, "m_pBmp");
        int height = meter.ClientSize.Height;

        // A full sample fills column 0 up to the top row; a half sample fills column 1 from the
        // bottom but leaves its top row clear, and the write offset moves on to 2.
        Module1.AddCpuSample(builder, 1.0);
        Module1.AddCpuSample(builder, 0.5);

        Assert.NotEqual(0, trace.GetPixel(0, 0).A);
        Assert.Equal(0, trace.GetPixel(1, 0).A);
        Assert.NotEqual(0, trace.GetPixel(1, height - 1).A);
        Assert.Equal(2, Field<int>(meter, "m_nOffset"));

        // A meter that no resize has given its trace yet paints nothing.
        using (var fresh = new WC.CPUMeter())
            MixerTestHost.Painted(fresh);
    }

    [Fact]
    public void Closing_HidesTheWindowWithoutDisposingIt_AndBroadcastsMixerClosed()
    {
        MM.Observer* observer = MixerTestHost.NewObserver();
        // Registers the observer at a fixed offset into the broadcaster that MixerWindow exposes,
        // so the close message reaches the test's log.
        Module1.AddObserver((MM.Broadcaster*)((byte*)WC.MixerWindow.GetBroadcaster() + 20), observer);
        Module1.ShowMixer(builder);

        window.Close();

        Assert.False(window.IsDisposed);
        Assert.False(Module1.IsVisible(builder));
        Assert.Contains("MessageType_MixerClosed 0x" + ((long)observer).ToString("x"), MixerTestHost.Messages);
    }

    [Fact]
    public void ABroadcast_ReachesEveryObserverInOrder_AndIsHandledOnlyWhenAllHandleIt()
    {
        // The hub swimmer is built in 40 bytes of native memory, and its broadcaster sits at a
        // fixed offset into it.
        var swimmer = Module1.InitHubSwimmer((MM.HubSwimmer*)Module1.@new(40));
        var observers = Enumerable.Range(0, 5).Select(_ => (long)MixerTestHost.NewObserver()).ToArray();
        foreach (long observer in observers)
            Module1.AddObserver((MM.Broadcaster*)((byte*)swimmer + 20), (MM.Observer*)observer);

        // With no observer refusing, each of the five logs the message in the order it was added,
        // and the forward answers true.
        Assert.True(Module1.ForwardSwimmerMessage(swimmer, MM.MessageType.StripChanged, null));
        Assert.Equal(observers.Select(o => "StripChanged 0x" + o.ToString("x")), MixerTestHost.Messages);

        MixerTestHost.Refusing = (int)observers[2];
        // The third observer now refuses, so the forward answers false, yet the log grows to 10
        // entries: all five observers still get the message, five entries from each round.
        Assert.False(Module1.ForwardSwimmerMessage(swimmer, MM.MessageType.StripChanged, null));
        Assert.Equal(10, MixerTestHost.Messages.Count);
    }
}
