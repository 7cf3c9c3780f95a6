/*
 * Builds a mixer window through the Module1 entry points on top of MixerTestHost, then checks its
 * strips while the native host and the user drive them. Strips are native objects reached through
 * raw pointers and fixed byte offsets, and each one has a closed view and sometimes an open view.
 * View and Shown find those views, Controls reads a view's numbered control slots, and Call
 * invokes non-public methods to act as the user. Assertions compare view layout, visibility and
 * values, and the notifications in MixerTestHost.Messages, most of which end with the strip
 * address that Of formats. Build runs in the constructor, so builder and window are set before
 * every test.
 */
extern alias Part002;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Module1 = Part002::Module1;
using MF = Part002::MixerFront;
using CR = Part002::CppRuntime;
using ST = Part002::MixerFront.MixerStripType.MixerStripType;
using WC = Part002::WinControls;

public unsafe class MixerStripTests : IDisposable
{
    readonly Form host = new Form();
    /// <summary>
    /// Build sets both fields, and a test that rebuilds the mixer replaces them.
    /// </summary>
    MF.CommonFormBuilder* builder;
    WC.MixerWindow window;

    public MixerStripTests()
    {
        host.Show();
        Build(false);
    }

    void Build(bool suppressToolbar)
    {
        builder = MixerTestHost.CreateMixer(host.Handle, suppressToolbar);
        // Reads a 32-bit value at byte 8 of the builder, adds 8 and passes the sum as the handle
        // GetMixer takes. These offsets must match the builder's memory layout.
        window = Module1.GetMixer((MF.MixerHandle*)(*(int*)((byte*)builder + 8) + 8));
        Module1.ShowMixer(builder);
    }

    /// <summary>
    /// Disposes only the current window; a test that rebuilds disposes the earlier window itself.
    /// </summary>
    public void Dispose()
    {
        window.Dispose();
        host.Dispose();
    }

    /// <summary>
    /// Takes the first non-public instance method with the given name and argument count. Overloads
    /// that differ only in parameter types would resolve to whichever one reflection lists first.
    /// </summary>
    static object Call(object owner, string name, params object[] args) => owner.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Instance).First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(owner, args);

    /// <summary>
    /// The closed view's holder sits at byte 24 of the strip's implementation, and the open view's
    /// holder at byte 28. A null result means the strip has no such view, which the expansion and
    /// notification tests allow for.
    /// </summary>
    static WC.BaseStrip View(IntPtr strip, bool open) => Module1.GetStripTarget((MF.StripHandleHolder*)((byte*)Module1.GetStripImp((MF.CommonMixerStrip*)strip) + (open ? 28 : 24)));

    // The view a strip shows, or null when it shows none.
    static WC.BaseStrip Shown(IntPtr strip) => new[] { View(strip, false), View(strip, true) }.FirstOrDefault(v => v != null && v.Visible);

    /// <summary>
    /// Every strip is created closed.
    /// </summary>
    IntPtr[] Create(params ST[] types) => types.Select(type => (IntPtr)Module1.CreateStrip(builder, type, false)).ToArray();

    static object Field(object owner, Type type, string name) => type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

    /// <summary>
    /// A view's controls indexed by slot number, the same numbering the enable-state, tooltip and
    /// notification tests use; slots a view lacks are null.
    /// </summary>
    static Control[] Controls(WC.BaseStrip view) => (Control[])Field(view.Sack(), typeof(WC.ControlSack), "m_controls");

    /// <summary>
    /// A leading space plus lowercase hex, the form in which host messages end.
    /// </summary>
    static string Of(IntPtr strip) => " 0x" + ((long)strip).ToString("x");

    static MF.CommonDataObject* Data() => (MF.CommonDataObject*)Module1.CreateStripData(null);

    static WC.DisclosureButton Disclosure(WC.BaseStrip view) => view.Controls.OfType<WC.DisclosureButton>().Single();

    [Fact]
    public void StripsOfEveryType_HaveTheirControlsPlaced_AndAreStackedInOrderInAScrollingSpace()
    {
        // With a 440-wide location each view is 420 wide. Flags 31 set all five bits, which
        // between them show every one of the fourteen types.
        Module1.ApplyLocationSetting(builder, "0, 0, 440, 300");
        Module1.SetFormFlags(builder, 31);
        // Since n % 3 == 0 opens strips 0, 3, 6, 9 and 12, those strips are laid out with their
        // open view.
        var strips = Enumerable.Range(0, 14).Select(n => (IntPtr)Module1.CreateStrip(builder, (ST)n, n % 3 == 0)).ToArray();

        // The views stack with no gaps: each Top is the sum of the heights of the shown views
        // above it.
        int y = 0;
        foreach (IntPtr strip in strips)
        {
            WC.BaseStrip view = Shown(strip);
            Assert.Equal(new Point(0, y), view.Location);
            Assert.Equal(420, view.Width);
            Assert.All(view.Controls.Cast<Control>(), control => Assert.False(control.Size.IsEmpty, view.Name + " " + control.GetType().Name));
            y += view.Height;
        }
        Assert.True(View(strips[0], true).Visible);
        var chassis = View(strips[0], false).Parent;
        var scrollbar = window.Controls.OfType<VScrollBar>().Single();
        // The chassis is exactly as tall as all the views together, and the scrollbar's Maximum
        // equals that height.
        Assert.Equal(y, chassis.Height);
        Assert.True(scrollbar.Enabled);
        Assert.Equal(y, scrollbar.Maximum);

        // Scrolling to 40 moves the chassis up to Top -40. A thumb-track event and an end-scroll
        // event are both sent.
        foreach (var type in new[] { ScrollEventType.ThumbTrack, ScrollEventType.EndScroll })
            Call(scrollbar, "OnScroll", new ScrollEventArgs(type, 40));
        Assert.Equal(-40, chassis.Top);
    }

    [Fact]
    public void EachStripTypeFlag_ShowsOnlyTheStripsOfItsTypes_FromTheBuilderAndTheToolbar()
    {
        var strips = Create(Enumerable.Range(0, 14).Select(n => (ST)n).ToArray());
        // Sets the flags and lists, by type number, the strips that have a visible view.
        string ShownTypes(int flags)
        {
            Module1.SetFormFlags(builder, flags);
            return string.Join(" ", Enumerable.Range(0, 14).Where(n => Shown(strips[n]) != null));
        }

        // Each bit shows a fixed set of types. Bit 1 shows types 0, 1 and 7 to 13, bit 2 shows
        // type 2, bit 4 shows types 3 and 4, bit 8 shows type 5 and bit 16 shows type 6; flags 0
        // hide every strip.
        Assert.Equal("0 1 7 8 9 10 11 12 13", ShownTypes(1));
        Assert.Equal("2", ShownTypes(2));
        Assert.Equal("3 4", ShownTypes(4));
        Assert.Equal("5", ShownTypes(8));
        Assert.Equal("6", ShownTypes(16));
        Assert.Equal("", ShownTypes(0));

        var groupToggle = (WC.ActiveBackerToolbarButton)typeof(WC.ToolStrip).GetField("toggleGroupStrips", BindingFlags.NonPublic | BindingFlags.Instance)
            .GetValue(window.Controls.OfType<WC.ToolStrip>().Single());
        // The toolbar's group toggle, pressed while the flags are 0, leaves them at 19 (bits 1, 2
        // and 16). The new layout stacks strip 2 directly under strips 0 and 1.
        groupToggle.HitExternal();
        Assert.Equal(19, Module1.GetFormFlags(builder));
        Assert.Equal(Shown(strips[0]).Height + Shown(strips[1]).Height, Shown(strips[2]).Top);
    }

    [Fact]
    public void TheDisclosureButton_OpensAndClosesItsStrip_MovesTheStripsBelow_AndTellsTheHost_AsTheHostCanToo()
    {
        var strips = Create(ST.MST_Staff, ST.MST_Staff);
        WC.BaseStrip closed = View(strips[0], false), open = View(strips[0], true);

        // The open view replaces the closed one and strip 1 moves down to the open view's height.
        // The host gets the strip's address, its type and True.
        Call(Disclosure(closed), "KickOffTransition");

        Assert.Same(open, Shown(strips[0]));
        Assert.Equal(open.Height, Shown(strips[1]).Top);
        Assert.Equal("StripTypeOpenState 0x" + ((long)strips[0]).ToString("x") + " MST_Staff True", MixerTestHost.Messages.Last());

        // The host closes the strip again: TrackExpand with false shows the closed view, and with
        // true the open one.
        Module1.ExpandStrips(builder, (MF.CommonMixerStrip*)strips[0], MF.MixerStripExpansionOperation.TrackExpand, false);
        Assert.Same(closed, Shown(strips[0]));
        Assert.Equal(closed.Height, Shown(strips[1]).Top);
    }

    [Fact]
    public void ExpansionOperations_ActOnEveryStrip_OnTheStripsOfItsType_OrOnItAlone_AndAStripWithNoOpenViewStaysShown()
    {
        Module1.SetFormFlags(builder, 31);
        var strips = Create(ST.MST_Staff, ST.MST_Staff, ST.MST_VSTInstrument, ST.MST_Group);
        // One digit per strip: 1 when the strip has an open view and that view is the one shown.
        string Open() => string.Join("", strips.Select(s => View(s, true) != null && Shown(s) == View(s, true) ? 1 : 0));

        // ExpandAllTracks opens strips 0 to 2, giving "1110". The group strip 3 has no open view,
        // so its digit stays 0.
        Module1.ExpandStrips(builder, (MF.CommonMixerStrip*)strips[0], MF.MixerStripExpansionOperation.ExpandAllTracks, true);
        Assert.Equal("1110", Open());
        // From a staff strip with false, ExpandDemarcTracksByCategory closes the two staff strips
        // and leaves strip 2 open, giving "0010".
        Module1.ExpandStrips(builder, (MF.CommonMixerStrip*)strips[0], MF.MixerStripExpansionOperation.ExpandDemarcTracksByCategory, false);
        Assert.Equal("0010", Open());
        // MasterExpandAllGroups with true, aimed at strip 1, opens that strip alone, giving
        // "0110".
        Module1.ExpandStrips(builder, (MF.CommonMixerStrip*)strips[1], MF.MixerStripExpansionOperation.MasterExpandAllGroups, true);
        Assert.Equal("0110", Open());

        // Opening a strip that has no open view keeps its closed view shown and in place below the
        // other three.
        Module1.ExpandStrips(builder, (MF.CommonMixerStrip*)strips[3], MF.MixerStripExpansionOperation.TrackExpand, true);
        Assert.Same(View(strips[3], false), Shown(strips[3]));
        Assert.Equal(strips.Take(3).Sum(s => Shown(s).Height), Shown(strips[3]).Top);
    }

    [Fact]
    public void AStrip_IsSelectedByAClickThatTellsTheHost_AndByTheHost()
    {
        var strips = Create(ST.MST_Staff, ST.MST_MainOut);
        WC.BaseStrip view = Shown(strips[1]);

        // A left mouse-up with the view's first control as sender acts as a click. It selects the
        // strip, tells the host and gives the view focus.
        Call(view, "OnMouseUp", view.Controls[0], new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
        Assert.Equal("StripSelected 0x" + ((long)strips[1]).ToString("x"), MixerTestHost.Messages.Last());
        Assert.True(view.ContainsFocus);

        // A selection made by the host moves focus to strip 0 and away from the main-out view.
        Module1.SelectStrip(Module1.GetStripImp((MF.CommonMixerStrip*)strips[0]));
        Assert.True(Shown(strips[0]).ContainsFocus);
        Assert.False(view.ContainsFocus);
    }

    [Fact]
    public void TheHost_DisablesAndEnablesAStripsControls_AndReadsThemBack()
    {
        var strip = Create(ST.MST_Staff)[0];
        var imp = Module1.GetStripImp((MF.CommonMixerStrip*)strip);
        // Allocates a 16-byte native block and zeroes it, fills 18 entries with fill and applies
        // them. It then zeroes the block again and reads the strip's states back, so the result
        // shows only what the strip kept. A negative fill only reads.
        int[] States(int fill)
        {
            var state = (Part002::EnableState*)Module1.@new(16);
            for (int i = 0; i < 4; i++)
                ((int*)state)[i] = 0;
            if (fill >= 0)
            {
                Module1.FillStateVector((CR.ControlFlagBlock*)state, 18, (Part002::EnableState.State*)&fill);
                Module1.SetEnableStates(imp, state);
                for (int i = 0; i < 4; i++)
                    ((int*)state)[i] = 0;
            }
            Module1.GetEnableStates(imp, state);
            return Enumerable.Range(0, 18).Select(i => *(int*)Module1.GetStateAt((CR.ControlFlagBlock*)state, (uint)i)).ToArray();
        }

        // The staff views have no trim, UI3, UI4 or close button (2, 8, 9, 17): those entries keep the fill.
        int[] own = { 0, 1, 3, 4, 5, 6, 7, 10, 11, 12, 13, 14, 15, 16 };
        // Every assertion rebuilds the block with fill 0. Each control the staff views have reads
        // back 0, and the open view's first slider ends up disabled. With fill 1 all 18 entries
        // read back 1.
        Assert.All(own, i => Assert.Equal(0, States(0)[i]));
        Assert.False(View(strip, true).Controls.OfType<WC.MixerSlider>().First().Enabled);
        Assert.Equal(Enumerable.Repeat(1, 18), States(1));
    }

    [Fact]
    public void RemovingAStrip_DisposesItsViews_FreesItsHandles_AndTheRestCloseUp()
    {
        var strips = Create(ST.MST_Staff, ST.MST_Click, ST.MST_MainOut);
        WC.BaseStrip removed = View(strips[1], false);
        var chassis = removed.Parent;

        // Removing strip 1 disposes its closed view, leaves 2 entries in the builder's vector at
        // byte 16 and moves strip 2 up under strip 0. The chassis shrinks to the two remaining
        // heights.
        Module1.RemoveStrip(builder, (MF.CommonMixerStrip*)strips[1]);

        Assert.True(removed.IsDisposed);
        Assert.Equal(2, (int)Module1.GetVectorSize((CR.StdVectorBase*)((byte*)builder + 16)));
        Assert.Equal(Shown(strips[0]).Height, Shown(strips[2]).Top);
        Assert.Equal(Shown(strips[0]).Height + Shown(strips[2]).Height, chassis.Height);
        Assert.Equal(4, chassis.Controls.Count);
    }

    [Fact]
    public void TheLocationSetting_IsAppliedBeforeShowing_AndDefaultOrBadTextChangesNothing()
    {
        // The window is hidden first, so the setting applies when the next ShowMixer shows it.
        window.Hide();
        // The text "default" and text with a non-number in it return false and change nothing.
        Assert.False(Module1.ApplyLocationSetting(builder, "default"));
        Assert.False(Module1.ApplyLocationSetting(builder, "60, x, 440"));
        Assert.True(Module1.ApplyLocationSetting(builder, "60, 70, 440, 300"));
        Module1.ShowMixer(builder);
        Assert.Equal(new Point(60, 70), window.DesktopBounds.Location);
        // The setting reads back prefixed with "location = ".
        Assert.Equal("location = 60, 70, 440, 300", Module1.GetLocationSetting(builder));

        // The user drags the window 250 high: strips laid out later keep it at that height.
        int* drag = (int*)Module1.@new(16);
        // The native rectangle runs from 60, 70 to 500, 320, which is 320 - 70 = 250 high. Its
        // pointer is passed as lParam.
        drag[0] = 60; drag[1] = 70; drag[2] = 500; drag[3] = 320;
        Call(window, "DefWndProc", Message.Create(window.Handle, 532, IntPtr.Zero, (IntPtr)drag));
        // After the drag, twelve more staff strips are laid out, and the window stays at the
        // dragged height of 250.
        Create(Enumerable.Repeat(ST.MST_Staff, 12).ToArray());
        Assert.Equal(250, window.Height);
    }

    [Fact]
    public void AMixerWithoutItsToolbar_LaysOutItsStripsFromTheTop()
    {
        // The first window is disposed here before the rebuild; Dispose then handles the new one.
        window.Dispose();
        Build(true);
        var strips = Create(ST.MST_Staff, ST.MST_MainOut);

        Assert.Empty(window.Controls.OfType<WC.ToolStrip>());
        Assert.Equal(View(strips[0], false).Height, Shown(strips[1]).Top);
        // With no toolbar, strip 1 sits directly under strip 0, and the chassis holds just the two
        // closed views, 56 high.
        Assert.Equal(30 + 26, View(strips[0], false).Parent.Height);
    }

    [Fact]
    public void TheHostsDataObject_ShowsInBothViews_AndOneWithOnlySomeValuesChangesOnlyThose()
    {
        var strip = Create(ST.MST_JalvoRaVSTInstrument)[0];
        WC.ControlSack closed = View(strip, false).Sack(), open = View(strip, true).Sack();
        // The first data object sets the name, slot 1's text, volume, pan, solo, mute and slot 4's
        // value.
        var data = Data();
        fixed (char* name = "Piano")
            Module1.SetNameString(data, name, 5);
        fixed (char* text = "Chorus")
            Module1.SetSlotString(data, 1, text, 6);
        Module1.SetVolume(data, 0.3);
        Module1.SetPan(data, 0.2);
        Module1.SetSoloState(data, MF.SoloState.SoloState.NotInAudibleSolo);
        Module1.SetMuteState(data, MF.MuteState.MuteState.MutedByOthers);
        Module1.SetSlotValue(data, 4, 0.6);
        Module1.SetStripData((MF.CommonMixerStrip*)strip, (MF.IStripData*)data);

        // The second object sets only the volume: both views take 0.9, while the name, text and
        // slot value from the first object remain.
        var volumeOnly = Data();
        Module1.SetVolume(volumeOnly, 0.9);
        Module1.SetStripData((MF.CommonMixerStrip*)strip, (MF.IStripData*)volumeOnly);

        foreach (var sack in new[] { closed, open })
        {
            Assert.Equal(0.9, sack.Volume);
            Assert.Equal("Piano", sack.Name);
            Assert.Equal("Chorus", sack.GetUserText(1));
            Assert.Equal(0.6, sack.GetUserContinuousValue(4));
        }
        // Solo, mute and pan are read from the open view only.
        MF.SoloState.SoloState solo;
        MF.MuteState.MuteState mute;
        Assert.True(open.GetSoloState(&solo));
        Assert.True(open.GetMuteState(&mute));
        Assert.Equal(MF.SoloState.SoloState.NotInAudibleSolo, solo);
        Assert.Equal(MF.MuteState.MuteState.MutedByOthers, mute);
        Assert.Equal(0.2, open.Pan);
        // A text shows inside itself, wherever it stands.
        using (var name = new WC.ActiveBackerText { Bounds = new Rectangle(50, 40, 60, 20), Text = "Piano" })
        {
            // The control stands alone at 50, 40. Its painted 60 by 20 area has at least one pixel
            // with red above 200, so the text is drawn relative to the control, not to its Bounds
            // origin.
            Bitmap shot = MixerTestHost.Painted(name);
            Assert.Contains(Enumerable.Range(0, 60 * 20).Select(i => shot.GetPixel(i % 60, i / 60).R), r => r > 200);
        }
    }

    [Fact]
    public void LevelsFromTheHost_LightTheMeter_UpToFull_AndFadeByThemselves()
    {
        var strip = Create(ST.MST_Staff)[0];
        WC.ControlSack sack = View(strip, false).Sack();
        var data = Data();
        // A level of 1.5 is above full, so the meter shows between 0.9 and 1.0, and both views
        // show the same level. The volume, which this object does not set, stays at 0.5.
        Module1.SetLevel(data, 1.5);
        Module1.SetStripData((MF.CommonMixerStrip*)strip, (MF.IStripData*)data);
        double level = sack.MeterLevel;
        Assert.InRange(level, 0.9, 1.0);
        Assert.Equal(level, View(strip, true).Sack().MeterLevel);
        Assert.Equal(0.5, sack.Volume);

        // After 500 ms with no new level, the meter has fallen by at least 0.03 but not below 0.5.
        Thread.Sleep(500);
        Assert.InRange(sack.MeterLevel, 0.5, level - 0.03);
    }

    [Fact]
    public void OpeningOrClosingAStrip_ShowsItsCurrentValuesStatesAndTexts_AndKeepsThoseTheOtherViewHasNoPlaceFor()
    {
        // The strip is created open. Its values are set through the implementation and directly on
        // the open view's sack.
        var strip = (IntPtr)Module1.CreateStrip(builder, ST.MST_Staff, true);
        var imp = Module1.GetStripImp((MF.CommonMixerStrip*)strip);
        WC.ControlSack closed = View(strip, false).Sack(), open = View(strip, true).Sack();
        Module1.SetVolume(imp, 0.4);
        Module1.SetPan(imp, 0.3);
        Module1.ApplyMuteState(imp, MF.MuteState.MuteState.Muted);
        Module1.SetContinuousValue(imp, 1, 0.7);
        open.Name = "Flute";
        open.SoundID = "Sound";

        // When the strip closes, the closed view takes the mute state and the name, and the volume
        // stays 0.4.
        Call(Disclosure(View(strip, true)), "KickOffTransition");
        MF.MuteState.MuteState mute;
        Assert.True(closed.GetMuteState(&mute));
        Assert.Equal(MF.MuteState.MuteState.Muted, mute);
        Assert.Equal(0.4, Module1.GetVolume(imp));
        Assert.Equal("Flute", closed.Name);

        // A volume set while the strip is closed shows after it reopens. The pan, continuous value
        // 1 and SoundID survive the closed period.
        Module1.SetVolume(imp, 0.1);
        Module1.ExpandStrips(builder, (MF.CommonMixerStrip*)strip, MF.MixerStripExpansionOperation.TrackExpand, true);
        Assert.Equal(0.1, Module1.GetVolume(imp));
        Assert.Equal(0.3, Module1.GetPan(imp));
        Assert.Equal(0.7, Module1.GetContinuousValue(imp, 1));
        Assert.Equal("Sound", open.SoundID);
    }

    [Fact]
    public void TheHostsTruck_GivesTheToolbarTheWindowAndTheStripsTheirTips_AndTheFormatterOfAControlsSlotWritesItsValueTip()
    {
        var strip = (IntPtr)Module1.CreateStrip(builder, ST.MST_Staff, true);
        // The truck collects texts that SetToolbarTooltips, SetFormStrings and SetStripTooltips
        // then hand to the toolbar, the form and the strip.
        var truck = (MF.CommonTooltipTruck*)Module1.CreateTooltipTruck(null);
        void Text(delegate*<MF.CommonTooltipTruck*, char*, uint, void> set, string text)
        {
            fixed (char* p = text)
                set(truck, p, (uint)text.Length);
        }
        Text(&Module1.SetGroupStripsTip, "Group strips");
        Text(&Module1.SetFormCaption, "Mixer");
        Text(&Module1.SetFaderTip, "Volume");
        fixed (char* p = "Reverb")
            Module1.SetUserControlTip(truck, 0, p, 6);
        // Slots 26 and 1 get the host's formatter, and slot 0 gets none.
        Module1.SetSlotFormatter(truck, 26, MixerTestHost.NewFormatter());
        Module1.SetSlotFormatter(truck, 1, MixerTestHost.NewFormatter());

        Module1.SetToolbarTooltips(builder, (MF.ITooltipTruck*)truck);
        Module1.SetFormStrings(builder, (MF.ITooltipTruck*)truck);
        Module1.SetStripTooltips(Module1.GetStripImp((MF.CommonMixerStrip*)strip), truck);

        var tools = window.Controls.OfType<WC.ToolStrip>().Single();
        Assert.Equal("Group strips", ((ToolTip)Field(tools, typeof(WC.ToolStrip), "m_tooltip")).GetToolTip((Control)Field(tools, typeof(WC.ToolStrip), "toggleGroupStrips")));
        Assert.Equal("Mixer", window.Text);
        WC.BaseStrip view = View(strip, true);
        Control[] controls = Controls(view);
        // The fader tip lands on slot 0, and user control 0's tip on slot 26, the first of the
        // channel slots 26 to 33.
        Assert.Equal("Volume", view.ToolTip.GetToolTip(controls[0]));
        Assert.Equal("Reverb", view.ToolTip.GetToolTip(controls[26]));

        // The pan (slot 1) has the host's formatter, the fader (slot 0) none: its tip is the plain value.
        var pan = (WC.MixerSlider)controls[1];
        // Through the host's formatter, pan 0.3 reads "F0.3". The fader, with no formatter, shows
        // its 0.5 with two decimals as "0.50".
        pan.Value = 0.3;
        Assert.Equal("F0.3", ((ToolTip)Field(pan, typeof(WC.MixerSlider), "m_tooltip")).GetToolTip(pan));
        Assert.Equal("0.50", ((ToolTip)Field(controls[0], typeof(WC.MixerSlider), "m_tooltip")).GetToolTip(controls[0]));
        // Starting a drag on the slot 26 rotary writes its formatted value into m_toolstring.
        Call(controls[26], "OnDragBegin", new MouseEventArgs(MouseButtons.Left, 1, 13, 0, 0));
        Assert.StartsWith("F0.", (string)Field(controls[26], typeof(WC.ActiveBackerRotary), "m_toolstring"));
    }

    [Fact]
    public void AUIButtonWithTheHostsHandler_CallsIt_InPlaceOfTheStripHint_UntilTheHandlersAreCleared()
    {
        var strip = (IntPtr)Module1.CreateStrip(builder, ST.MST_MainOut, true);
        var imp = Module1.GetStripImp((MF.CommonMixerStrip*)strip);
        Control[] controls = Controls(View(strip, true));
        // HitExternal presses the button as the user would.
        void Hit(int control) => ((WC.ActiveBackerButton)controls[control]).HitExternal();

        // Button type 2 is UI2 (control 7); type 0 is UI1 (control 6), as type 1 is.
        Module1.SetButtonHandler(imp, (MF.IStripCommand.ButtonType)2, MixerTestHost.NewButtonHandler());
        // Trace: control 7 calls the handler. Control 6 has no handler yet, so it gives StripHint
        // 6. After the type 0 handler is set, control 6 calls it. SetUIButtonHandlers then clears
        // both, so control 7 gives StripHint 7 again.
        Hit(7);
        Hit(6);
        Module1.SetButtonHandler(imp, 0, MixerTestHost.NewButtonHandler());
        Hit(6);
        Module1.SetUIButtonHandlers(imp);
        Hit(7);

        // Only the last four messages are compared, and each must end with the strip's address.
        Assert.Equal(new[] { "HandleButton", "StripHint 6", "HandleButton", "StripHint 7" }.Select(m => m + Of(strip)), MixerTestHost.Messages.Skip(MixerTestHost.Messages.Count - 4));
    }

    [Fact]
    public void EveryControlOfEveryStripType_ClickedOrDragged_ReachesTheHostWithItsNotification()
    {
        // Maps each control slot to the start of its notification. The UI buttons in slots 6 to 9
        // report StripHint with their slot, and the channel slots 26 to 33 report
        // ChannelValueChanged 0 to 7.
        var expected = new Dictionary<int, string>
        {
            { 0, "VolumeChanged" }, { 1, "PanChanged" }, { 2, "TrimChanged" }, { 5, "StripHint 0" }, { 11, "StripHint 3" },
            { 13, "StripDelta 1" }, { 14, "StripDelta -1" }, { 15, "SoloToggled" }, { 16, "MuteToggled" },
        };
        for (int n = 0; n < 4; n++)
            expected[6 + n] = "StripHint " + (6 + n);
        for (int n = 0; n < 8; n++)
            expected[26 + n] = "ChannelValueChanged " + n;
        var reached = new List<string>();

        // Every type is created open and both of its views are tried where they exist. Only the
        // slots a view actually has are exercised.
        for (int type = 0; type < 14; type++)
        {
            var strip = (IntPtr)Module1.CreateStrip(builder, (ST)type, true);
            foreach (WC.BaseStrip view in new[] { View(strip, false), View(strip, true) }.Where(v => v != null))
            {
                Control[] controls = Controls(view);
                foreach (int i in expected.Keys.Where(i => controls[i] != null))
                {
                    // Clearing before each control means a match can only come from that control.
                    MixerTestHost.Messages.Clear();
                    // Sliders get a double click, rotaries get a drag start and end, and the
                    // remaining controls are treated as buttons and pressed.
                    var drag = new MouseEventArgs(MouseButtons.Left, 2, 1, 1, 0);
                    if (controls[i] is WC.MixerSlider)
                        typeof(WC.MixerSlider).GetMethod("MixerSlider_MouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(controls[i], new object[] { controls[i], drag });
                    else if (controls[i] is WC.ActiveBackerRotary)
                    {
                        Call(controls[i], "OnDragBegin", drag);
                        Call(controls[i], "OnDragEnd", drag);
                    }
                    else
                        ((WC.ActiveBackerButton)controls[i]).HitExternal();
                    // A message must start with the expected name followed by a space and end with
                    // this strip's address.
                    Assert.Contains(MixerTestHost.Messages, m => m.StartsWith(expected[i] + " ") && m.EndsWith(Of(strip)));
                    reached.Add(view.GetType().Name + " " + i);
                }
            }
        }
        // Staff 3 + 12, click 3 + 9, group 3, VST instrument 2 + 9, JalvoRa 4 + 11, VST bus 1 + 4, master 1 + 5,
        // smart knobs 1 + 2 + ... + 6, spacer none
        Assert.Equal(88, reached.Count);
    }
}
