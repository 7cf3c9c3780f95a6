/*
 * Drives an IdeasOrganiser_Win window inside a shown host form. The tests call its public methods
 * the way the native host would, and they fake user actions by invoking the controls' protected
 * On* methods through reflection. Each test then compares IdeasOrganiserHost.Calls with the exact
 * callbacks it expects, and it reads private controls such as the grid and the filter combo
 * through Field. ShowSortedByName sets up three ideas whose grid rows differ from their data rows,
 * then clears the record so a test sees only its own effects. Pump keeps the message loop running
 * for timed behaviour such as the filter's typing delay.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ColumnID = IdeasOrganiserCallback.ideasOrganiserColumnID;
using StringID = IdeasOrganiserCallback.ideasOrganiserStringID;

public unsafe class IdeasOrganiserTests : IDisposable
{
    /// <summary>
    /// Shown in the constructor so that it has a window handle, which the organiser receives as its
    /// HWND.
    /// </summary>
    readonly Form host = new Form();
    readonly IdeasOrganiser_Win.IdeasOrganiser_Win window;
    readonly DataGridView grid;
    readonly ComboBox filter;

    public IdeasOrganiserTests()
    {
        host.Show();
        // Create clears Calls and resets Source, so each test instance starts with an empty
        // record.
        window = new IdeasOrganiser_Win.IdeasOrganiser_Win(IdeasOrganiserHost.Create(), (HWND__*)host.Handle.ToPointer());
        grid = Field<DataGridView>("ideasDataGridView");
        filter = Field<ComboBox>("filtercomboBox");
    }

    public void Dispose()
    {
        window.Dispose();
        host.Dispose();
    }

    /// <summary>
    /// Reads a private instance field of the window by name. With an unknown name GetField returns
    /// null, and the GetValue call then throws.
    /// </summary>
    T Field<T>(string name) => (T)typeof(IdeasOrganiser_Win.IdeasOrganiser_Win).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);

    /// <summary>
    /// Finds the non-public method whose single parameter has exactly the runtime type of e, then
    /// invokes it so the control raises its event as if the user had acted. A method declared with
    /// a base type of e would not be found.
    /// </summary>
    static void Raise(object control, Type type, string method, EventArgs e) =>
        type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });

    /// <summary>
    /// Handles messages in 10 ms steps until the time is up, so timers and posted messages get to
    /// run; the wait can overshoot by about one step.
    /// </summary>
    internal static void Pump(int milliseconds)
    {
        var clock = Stopwatch.StartNew();
        while (clock.ElapsedMilliseconds < milliseconds)
        {
            Application.DoEvents();
            System.Threading.Thread.Sleep(10);
        }
    }

    void SetString(StringID id, string text)
    {
        fixed (char* p = text)
            window.SetUIString(id, p);
    }

    // Three ideas whose names sort c, a, b: sorted by name, grid row 0 holds data row 1.
    void AddIdeas()
    {
        // Each idea gets ten texts. Index 0 is its name and index i is the name followed by 500 +
        // i, so "a" gets "a", "a501" up to "a509"; the column test relies on this pattern.
        foreach (string name in new[] { "c", "a", "b" })
        {
            // The ten pointers are valid only inside the fixed block, so AddIdea has to read its
            // texts during the call.
            char** texts = stackalloc char*[10];
            string[] all = Enumerable.Range(0, 10).Select(i => i == 0 ? name : name + (500 + i)).ToArray();
            fixed (char* t0 = all[0], t1 = all[1], t2 = all[2], t3 = all[3], t4 = all[4], t5 = all[5], t6 = all[6], t7 = all[7], t8 = all[8], t9 = all[9])
            {
                texts[0] = t0; texts[1] = t1; texts[2] = t2; texts[3] = t3; texts[4] = t4;
                texts[5] = t5; texts[6] = t6; texts[7] = t7; texts[8] = t8; texts[9] = t9;
                window.AddIdea(texts);
            }
        }
    }

    void ShowSortedByName()
    {
        window.Initialise();
        window.SetVisible(true);
        AddIdeas();
        // Sorting by name puts the grid in the order a, b, c, while the data rows stay 0 = c, 1 =
        // a, 2 = b.
        grid.Sort(grid.Columns["nameColumn"], System.ComponentModel.ListSortDirection.Ascending);
        Pump(50);
        // Clearing after the pump drops everything the set-up made the window report.
        IdeasOrganiserHost.Calls.Clear();
    }

    /// <summary>
    /// Returns the grid row indices of the selected rows, in grid order.
    /// </summary>
    int[] SelectedGridRows() => grid.Rows.Cast<DataGridViewRow>().Where(r => r.Selected).Select(r => r.Index).ToArray();

    [Fact]
    public void Initialise_SwapsEachPlaceholderForAnImageButtonOfItsSize_LeftToRight()
    {
        window.Initialise();

        // Ordering by Left and then checking that each button starts at the previous one's Right,
        // at the first one's Top, shows that the buttons form one gap-free row. The seventeen
        // widths are checked in that same left-to-right order.
        var buttons = window.Controls.OfType<Button>().OrderBy(b => b.Left).ToArray();
        Assert.All(buttons, b => Assert.IsType<IdeasOrganiserButton.IdeasOrganiserButton>(b));
        Assert.Equal(new[] { 11, 25, 11, 33, 33, 11, 39, 39, 39, 39, 26, 11, 24, 23, 11, 47, 11 }, buttons.Select(b => b.Width));
        for (int i = 1; i < buttons.Length; i++)
            Assert.Equal(new Point(buttons[i - 1].Right, buttons[0].Top), buttons[i].Location);
        Assert.All(buttons, b => Assert.Equal(19, ((IdeasOrganiserButton.IdeasOrganiserButton)b).upImage.Height));
        // Initialise asks the host once for the ideas source and reports nothing else.
        Assert.Equal(new[] { "GetIdeasSource" }, IdeasOrganiserHost.Calls);
    }

    [Fact]
    public void ShownAndHidden_AndTheUsersCloseIsToldToTheHost()
    {
        window.Initialise();
        window.SetVisible(true);
        Assert.True(window.Visible);
        window.SetVisible(false);
        Assert.False(window.Visible);
        window.SetVisible(true);
        IdeasOrganiserHost.Calls.Clear();

        // Form.Close counts as the user's close and reaches the host as a single WindowClosing
        // call.
        window.Close();

        Assert.Equal(new[] { "WindowClosing" }, IdeasOrganiserHost.Calls);
    }

    [Theory]
    [InlineData(0, 0.0)]
    [InlineData(128, 128 / 255.0)]
    [InlineData(255, 1.0)]
    [InlineData(300, 1.0)]
    [InlineData(-20, 0.0)]
    public void SetOpacity_ScalesAlphaTo0To1(int alpha, double opacity)
    {
        // The alpha is clamped to 0..255 and divided by 255, and the result is compared to six
        // decimals. For example, 128 gives about 0.50196, 300 gives 1 and -20 gives 0.
        window.SetOpacity(alpha);
        Assert.Equal(opacity, window.Opacity, 6);
    }

    [Fact]
    public void Prefs_SlotIFollowsTheVisibleColumnsInGridOrder_BothWays_OnlyWhenValid()
    {
        var prefs = new IdeasOrganiserPrefs { valid = 1, viewX = 30, viewY = 40, viewW = 500, viewH = 400 };
        for (int i = 0; i < 10; i++)
        {
            // Widths 31 to 40 and display positions 1 to 10 are different in every slot, so a
            // mapping shifted by one column would fail.
            prefs.colWidth[i] = 31 + i;
            prefs.colPos[i] = i + 1;
        }
        window.SetPrefs(&prefs);

        // Slot i lands on grid column i + 1, so grid column 0 takes no slot. Slot 0, width 31,
        // sets nameColumn, which the last check relies on.
        for (int i = 0; i < 10; i++)
            Assert.Equal((31 + i, i + 1), (grid.Columns[i + 1].Width, grid.Columns[i + 1].DisplayIndex));

        // GetPrefs leaves valid as it was (7 stays 7) and fills the view rectangle and the column
        // slots from the window.
        var read = new IdeasOrganiserPrefs { valid = 7 };
        window.GetPrefs(&read);
        Assert.Equal((7, 30, 40, 500, 400), (read.valid, read.viewX, read.viewY, read.viewW, read.viewH));
        for (int i = 0; i < 10; i++)
            Assert.Equal((prefs.colWidth[i], prefs.colPos[i]), (read.colWidth[i], read.colPos[i]));

        // With valid 0 nothing is applied: the client size stays at the 500 by 400 set by the
        // valid prefs, and the name column keeps width 31 rather than 5.
        var invalid = new IdeasOrganiserPrefs { valid = 0, viewW = 900, viewH = 900 };
        invalid.colWidth[0] = 5;
        window.SetPrefs(&invalid);
        Assert.Equal(new Size(500, 400), window.ClientSize);
        Assert.Equal(31, grid.Columns["nameColumn"].Width);
    }

    [Fact]
    public void Strings_AreSetById_AndTheAddToItemOffersThePlaceTheListedIdeasAreNotIn()
    {
        window.Initialise();
        SetString(StringID.IDEAS_ORGANISER_CAPTION, "Ideas");
        SetString(StringID.IDEAS_ORGANISER_NAME_COLUMN, "Name");
        SetString(StringID.IDEAS_ORGANISER_LIBRARY_RADIO, "Library");
        SetString(StringID.IDEAS_ORGANISER_CONTEXT_COPY, "Copy");
        SetString(StringID.IDEAS_ORGANISER_TT_COPY_IDEA, "Copy idea");
        SetString(StringID.IDEAS_ORGANISER_CONTEXT_ADD_TO_SCORE, "Add to score");
        SetString(StringID.IDEAS_ORGANISER_CONTEXT_ADD_TO_LIBRARY, "Add to library");
        // An unknown ID such as 999 is ignored without an exception.
        SetString((StringID)999, "ignored");

        Assert.Equal("Ideas", window.Text);
        Assert.Equal("Name", grid.Columns["nameColumn"].HeaderText);
        Assert.Equal("Library", Field<RadioButton>("libraryRadioButton").Text);
        Assert.Equal("Copy", Field<ToolStripMenuItem>("copyToolStripMenuItem").Text);
        Assert.Equal("Copy idea", Field<ToolTip>("m_ButtonTooltips").GetToolTip(Field<Button>("copyButton")));

        var addTo = Field<ToolStripMenuItem>("addToToolStripMenuItem");
        // The add-to item's text is chosen on showing, from the source GetIdeasSource returns.
        // Source 1 offers "Add to score", while sources 0 and 2 offer "Add to library".
        foreach (var (source, text) in new[] { (1, "Add to score"), (0, "Add to library"), (2, "Add to library") })
        {
            IdeasOrganiserHost.Source = source;
            window.SetVisible(true);
            Assert.Equal(text, addTo.Text);
        }
    }

    [Fact]
    public void Ideas_FilledByTheHost_TakeTheirTextsByColumnID_AndDataRowIndicesInOrder()
    {
        AddIdeas();
        Assert.Equal(3, grid.Rows.Count);
        // idColumn holds the data row indices, numbered in adding order from 0.
        Assert.Equal(new object[] { 0, 1, 2 }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["idColumn"].Value));
        // Each other column's DataPropertyName is 500 plus the index of the text it shows, so
        // "500" holds the name "a" and "503" holds "a503". Grid row 1 is "a" because the grid is
        // unsorted here.
        foreach (DataGridViewColumn column in grid.Columns)
            if (column.Name != "idColumn")
                Assert.Equal(column.DataPropertyName == "500" ? "a" : "a" + column.DataPropertyName, grid[column.Index, 1].Value);

        // ClearIdeas empties the grid and restarts the numbering, so the next first idea is data
        // row 0 again.
        window.ClearIdeas();
        Assert.Equal(0, grid.Rows.Count);
        AddIdeas();
        Assert.Equal(0, grid.Rows[0].Cells["idColumn"].Value);
    }

    [Fact]
    public void SelectionByTheHost_NamesDataRows_WhichDifferFromGridRowsAfterASort()
    {
        ShowSortedByName();
        // After ShowSortedByName, grid rows 0, 1 and 2 hold data rows 1, 2 and 0.
        Assert.Equal(new object[] { "a", "b", "c" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["nameColumn"].Value));

        // Data row 0 ("c") is grid row 2, and adding data row 1 ("a") brings in grid row 0.
        // SetSelectedIndex replaces the whole selection, so data row 2 leaves only grid row 1
        // selected.
        window.SetSelectedIndex(0);
        Assert.Equal(new[] { 2 }, SelectedGridRows());
        window.AddIndexToSelection(1);
        Assert.Equal(new[] { 0, 2 }, SelectedGridRows());
        window.SetSelectedIndex(2);
        Assert.Equal(new[] { 1 }, SelectedGridRows());
        // The out-of-range data rows 3 and -1 are ignored and keep the current selection.
        window.SetSelectedIndex(3);
        window.AddIndexToSelection(-1);
        Assert.Equal(new[] { 1 }, SelectedGridRows());
    }

    [Fact]
    public void TheUsersSelection_SortAndEdits_ReachTheHostAsDataRows()
    {
        ShowSortedByName();

        // Grid row 0 is data row 1, so the host is told data row 1. Selecting grid row 2 (data row
        // 0) as well reports both rows, which the host sorts to "0,1".
        grid.CurrentCell = grid[1, 0];
        Assert.Equal("SelectionChanged 1", IdeasOrganiserHost.Calls.Last());
        grid.Rows[2].Selected = true;
        Assert.Equal("SelectionChanged 0,1", IdeasOrganiserHost.Calls.Last());

        IdeasOrganiserHost.CompareResult = -1;
        // The row indices 0 and 2 are grid rows. The window passes their data rows 1 and 0 to
        // CompareIdeas, and it hands the host's -1 back as SortResult with Handled set.
        var compare = new DataGridViewSortCompareEventArgs(grid.Columns["tempoColumn"], "x", "y", 0, 2);
        Raise(grid, typeof(DataGridView), "OnSortCompare", compare);
        Assert.Equal("CompareIdeas IDEAS_ORGANISER_COLUMN_TEMPO 1 0", IdeasOrganiserHost.Calls.Last());
        Assert.Equal((-1, true), (compare.SortResult, compare.Handled));

        // Grid row 1 is "b", which is data row 2, so the edit is reported for data row 2 together
        // with the column's ID.
        grid[grid.Columns["keywordsColumn"].Index, 1].Value = "new words";
        Assert.Equal("IdeaTextChanged 2 IDEAS_ORGANISER_COLUMN_KEYWORDS new words", IdeasOrganiserHost.Calls.Last());
    }

    [Fact]
    public void FilterBox_TheHostFillsAndEditsIt()
    {
        window.SetVisible(true);
        fixed (char* empty = "")
            Assert.False(window.FilterComboMenuContainsString(empty));
        // Asking for the drop-down with no items leaves it closed.
        window.FilterComboShowDropDown(true);
        Assert.False(filter.DroppedDown);

        // Items added between BeginUpdate and EndUpdate keep their order.
        window.FilterComboBeginUpdate();
        window.FilterComboClearDropDown();
        foreach (string item in new[] { "Piano", "drums" })
            fixed (char* s = item)
                window.FilterComboAddString(s);
        window.FilterComboEndUpdate();
        Assert.Equal(new object[] { "Piano", "drums" }, filter.Items.Cast<object>());

        fixed (char* s = "AN", none = "harp", empty = "")
        {
            // The search ignores case and matches substrings: "AN" is found in "Piano", and "harp"
            // is found in neither item.
            Assert.True(window.FilterComboMenuContainsString(s));
            Assert.False(window.FilterComboMenuContainsString(none));
            Assert.True(window.FilterComboMenuContainsString(empty));
        }

        // SetEditContents puts the caret after the text (start 8, length 0). SelectEditText takes
        // a start and an end, so (2, 5) selects 3 characters.
        fixed (char* s = "drum kit")
            window.FilterComboSetEditContents(s);
        Assert.Equal(("drum kit", 8, 0), (filter.Text, filter.SelectionStart, filter.SelectionLength));
        window.FilterComboSelectEditText(2, 5);
        Assert.Equal((2, 3), (filter.SelectionStart, filter.SelectionLength));

        // Once there are items, the drop-down opens and closes on request, and ClearDropDown
        // removes every item.
        window.FilterComboShowDropDown(true);
        Assert.True(filter.DroppedDown);
        window.FilterComboShowDropDown(false);
        Assert.False(filter.DroppedDown);
        window.FilterComboClearDropDown();
        Assert.Empty(filter.Items);
    }

    [Fact]
    public void Typing_ReachesTheHostOnceTypingPausesFor250ms()
    {
        window.SetVisible(true);
        IdeasOrganiserHost.Calls.Clear();

        // Trace: "p" is typed at 0 ms and "pi" at 150 ms. At 350 ms only 200 ms have passed since
        // the last change, so nothing is reported yet. By 650 ms the pause exceeds 250 ms, and one
        // call carries the latest text. The final wait shows that the report is not repeated.
        filter.Text = "p";
        Pump(150);
        filter.Text = "pi";
        Pump(200);
        Assert.Empty(IdeasOrganiserHost.Calls);
        Pump(300);
        Assert.Equal(new[] { "FilterTextChanged pi" }, IdeasOrganiserHost.Calls);
        Pump(300);
        Assert.Single(IdeasOrganiserHost.Calls);
    }

    [Fact]
    public void PickingAnItem_CopiesItIntoTheText_ReportedOnce_AndTheNextKeystrokeStillCounts()
    {
        window.SetVisible(true);
        foreach (string item in new[] { "piano", "jazz" })
            fixed (char* s = item)
                window.FilterComboAddString(s);
        IdeasOrganiserHost.Calls.Clear();

        // Committing a picked item copies its text into the edit box. After the pause the host
        // hears it once, not once for the pick and again for the text change.
        filter.SelectedIndex = 1;
        Raise(filter, typeof(ComboBox), "OnSelectionChangeCommitted", EventArgs.Empty);
        Assert.Equal("jazz", filter.Text);
        Pump(500);
        Assert.Equal(new[] { "FilterTextChanged jazz" }, IdeasOrganiserHost.Calls);

        // Typing after a pick is still waited out and reported, with the full new text.
        filter.Text = "jazz!";
        Pump(500);
        Assert.Equal("FilterTextChanged jazz!", IdeasOrganiserHost.Calls.Last());
    }

    [Fact]
    public void KeysInTheFilterBox_ReachTheHostAsConvertKeyEventGivesThem()
    {
        // Each key is raised straight through Control.OnKeyDown, and each one reaches the host in
        // order, with or without modifiers.
        foreach (Keys key in new[] { Keys.Space | Keys.Control, Keys.Space, Keys.A | Keys.Shift | Keys.Alt, Keys.B })
            Raise(filter, typeof(Control), "OnKeyDown", new KeyEventArgs(key));

        Assert.Equal(new[] { "FilterKeyDown 0x220", "FilterKeyDown 0x020", "FilterKeyDown 0x500", "FilterKeyDown 0x000" }, IdeasOrganiserHost.Calls);
    }

    [Fact]
    public void ChangesTheHostMakes_AreNotReportedBack()
    {
        // Selections, filter edits, adding and clearing ideas, and a show, all made through the
        // window's own methods, raise no callbacks. The pump lets any typing delay run out first.
        ShowSortedByName();
        window.SetSelectedIndex(1);
        window.AddIndexToSelection(2);
        fixed (char* s = "strings")
        {
            window.FilterComboAddString(s);
            window.FilterComboSetEditContents(s);
        }
        window.FilterComboSelectEditText(0, 3);
        AddIdeas();
        window.ClearIdeas();
        IdeasOrganiserHost.Source = 1;
        window.SetVisible(true);
        Pump(400);

        // Only the show's read of the source is recorded. Source 1 checks the library radio button
        // without SetIdeasSource being echoed back.
        Assert.Equal(new[] { "GetIdeasSource" }, IdeasOrganiserHost.Calls);
        Assert.True(Field<RadioButton>("libraryRadioButton").Checked);
    }

    [Fact]
    public void ToolbarButtons_ContextMenuItems_AndRadioButtons_ReachTheHost()
    {
        window.Initialise();
        window.SetVisible(true);
        IdeasOrganiserHost.Calls.Clear();

        // The twelfth name, gap1Button, records nothing, so the list holds only the eleven entries
        // "Button 0" to "Button 10", in click order.
        string[] buttons = { "captureButton", "copyButton", "pasteButton", "editButton", "editInfoButton", "addToScoreButton",
            "addToLibraryButton", "deleteButton", "importButton", "exportButton", "compactViewButton", "gap1Button" };
        foreach (string name in buttons)
            Field<Button>(name).PerformClick();
        Assert.Equal(Enumerable.Range(0, 11).Select(i => "Button " + i), IdeasOrganiserHost.Calls);

        IdeasOrganiserHost.Calls.Clear();
        var menu = Field<ContextMenuStrip>("m_ContextMenuStrip");
        // Items that are not menu items are skipped. The eight menu items report the tags 500 to
        // 507 in menu order.
        foreach (ToolStripItem item in menu.Items)
            if (item is ToolStripMenuItem)
                Raise(menu, typeof(ToolStrip), "OnItemClicked", new ToolStripItemClickedEventArgs(item));
        Assert.Equal(Enumerable.Range(500, 8).Select(i => "ContextMenuItemClicked " + i), IdeasOrganiserHost.Calls);

        IdeasOrganiserHost.Calls.Clear();
        // Checking a radio button stores the new source on the host and then reads it straight
        // back.
        Field<RadioButton>("scoreAndLibraryRadioButton").Checked = true;
        Assert.Equal(new[] { "SetIdeasSource 2", "GetIdeasSource" }, IdeasOrganiserHost.Calls);
        Field<RadioButton>("libraryRadioButton").Checked = true;
        Assert.Equal(1, IdeasOrganiserHost.Source);
    }

    [Fact]
    public void Preview_ShowsTheHostsBitmapCentred_AndAZeroHandleClearsIt()
    {
        window.SetVisible(true);
        var picture = Field<PictureBox>("previewPictureBox");
        var panel = Field<SplitContainer>("splitContainer").Panel2;
        using (var bitmap = new Bitmap(100, 40))
        {
            bitmap.SetPixel(3, 3, Color.Red);
            window.RefreshIdeaPreview(bitmap.GetHbitmap(), 8.0f, 560, 240);
        }

        // The image has the bitmap's size and its pixels and is centred in Panel2. For example, a
        // 300-pixel-wide panel puts it at X = (300 - 100) / 2 = 100.
        Assert.Equal(new Size(100, 40), picture.Image.Size);
        Assert.Equal(Color.Red.ToArgb(), ((Bitmap)picture.Image).GetPixel(3, 3).ToArgb());
        Assert.Equal(new Point((panel.ClientSize.Width - 100) / 2, (panel.ClientSize.Height - 40) / 2), picture.Location);

        // A zero handle removes the image.
        window.RefreshIdeaPreview(IntPtr.Zero, 0, 0, 0);
        Assert.Null(picture.Image);
    }
}
