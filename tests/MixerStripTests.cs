extern alias Part002;
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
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
        window = Module1.GetMixer((MF.hn*)(*(int*)((byte*)builder + 8) + 8));
        Module1.ShowMixer(builder);
    }

    public void Dispose()
    {
        window.Dispose();
        host.Dispose();
    }

    static object Call(object owner, string name, params object[] args) => owner.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Instance).First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(owner, args);

    static WC.BaseStrip View(IntPtr strip, bool open) => Module1.GetStripTarget((MF.StripHandleHolder*)((byte*)Module1.GetStripImp((MF.CommonMixerStrip*)strip) + (open ? 28 : 24)));

    // The view a strip shows, or null when it shows none.
    static WC.BaseStrip Shown(IntPtr strip) => new[] { View(strip, false), View(strip, true) }.FirstOrDefault(v => v != null && v.Visible);

    IntPtr[] Create(params ST[] types) => types.Select(type => (IntPtr)Module1.CreateStrip(builder, type, false)).ToArray();

    static WC.DisclosureButton Disclosure(WC.BaseStrip view) => view.Controls.OfType<WC.DisclosureButton>().Single();

    [Fact]
    public void StripsOfEveryType_HaveTheirControlsPlaced_AndAreStackedInOrderInAScrollingSpace()
    {
        Module1.ApplyLocationSetting(builder, "0, 0, 440, 300");
        Module1.brk(builder, 31);
        var strips = Enumerable.Range(0, 14).Select(n => (IntPtr)Module1.CreateStrip(builder, (ST)n, n % 3 == 0)).ToArray();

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
        Assert.Equal(y, chassis.Height);
        Assert.True(scrollbar.Enabled);
        Assert.Equal(y, scrollbar.Maximum);

        foreach (var type in new[] { ScrollEventType.ThumbTrack, ScrollEventType.EndScroll })
            Call(scrollbar, "OnScroll", new ScrollEventArgs(type, 40));
        Assert.Equal(-40, chassis.Top);
    }

    [Fact]
    public void EachStripTypeFlag_ShowsOnlyTheStripsOfItsTypes_FromTheBuilderAndTheToolbar()
    {
        var strips = Create(Enumerable.Range(0, 14).Select(n => (ST)n).ToArray());
        string ShownTypes(int flags)
        {
            Module1.brk(builder, flags);
            return string.Join(" ", Enumerable.Range(0, 14).Where(n => Shown(strips[n]) != null));
        }

        Assert.Equal("0 1 7 8 9 10 11 12 13", ShownTypes(1));
        Assert.Equal("2", ShownTypes(2));
        Assert.Equal("3 4", ShownTypes(4));
        Assert.Equal("5", ShownTypes(8));
        Assert.Equal("6", ShownTypes(16));
        Assert.Equal("", ShownTypes(0));

        var groupToggle = (WC.ActiveBackerToolbarButton)typeof(WC.ToolStrip).GetField("toggleGroupStrips", BindingFlags.NonPublic | BindingFlags.Instance)
            .GetValue(window.Controls.OfType<WC.ToolStrip>().Single());
        groupToggle.HitExternal();
        Assert.Equal(19, Module1.GetFormFlags(builder));
        Assert.Equal(Shown(strips[0]).Height + Shown(strips[1]).Height, Shown(strips[2]).Top);
    }

    [Fact]
    public void TheDisclosureButton_OpensAndClosesItsStrip_MovesTheStripsBelow_AndTellsTheHost_AsTheHostCanToo()
    {
        var strips = Create(ST.MST_Staff, ST.MST_Staff);
        WC.BaseStrip closed = View(strips[0], false), open = View(strips[0], true);

        Call(Disclosure(closed), "KickOffTransition");

        Assert.Same(open, Shown(strips[0]));
        Assert.Equal(open.Height, Shown(strips[1]).Top);
        Assert.Equal("StripTypeOpenState 0x" + ((long)strips[0]).ToString("x") + " MST_Staff True", MixerTestHost.Messages.Last());

        Module1.ExpandStrips(builder, (MF.CommonMixerStrip*)strips[0], MF.MixerStripExpansionOperation.TrackExpand, false);
        Assert.Same(closed, Shown(strips[0]));
        Assert.Equal(closed.Height, Shown(strips[1]).Top);
    }

    [Fact]
    public void ExpansionOperations_ActOnEveryStrip_OnTheStripsOfItsType_OrOnItAlone_AndAStripWithNoOpenViewStaysShown()
    {
        Module1.brk(builder, 31);
        var strips = Create(ST.MST_Staff, ST.MST_Staff, ST.MST_VSTInstrument, ST.MST_Group);
        string Open() => string.Join("", strips.Select(s => View(s, true) != null && Shown(s) == View(s, true) ? 1 : 0));

        Module1.ExpandStrips(builder, (MF.CommonMixerStrip*)strips[0], MF.MixerStripExpansionOperation.ExpandAllTracks, true);
        Assert.Equal("1110", Open());
        Module1.ExpandStrips(builder, (MF.CommonMixerStrip*)strips[0], MF.MixerStripExpansionOperation.ExpandDemarcTracksByCategory, false);
        Assert.Equal("0010", Open());
        Module1.ExpandStrips(builder, (MF.CommonMixerStrip*)strips[1], MF.MixerStripExpansionOperation.MasterExpandAllGroups, true);
        Assert.Equal("0110", Open());

        Module1.ExpandStrips(builder, (MF.CommonMixerStrip*)strips[3], MF.MixerStripExpansionOperation.TrackExpand, true);
        Assert.Same(View(strips[3], false), Shown(strips[3]));
        Assert.Equal(strips.Take(3).Sum(s => Shown(s).Height), Shown(strips[3]).Top);
    }

    [Fact]
    public void AStrip_IsSelectedByAClickThatTellsTheHost_AndByTheHost()
    {
        var strips = Create(ST.MST_Staff, ST.MST_MainOut);
        WC.BaseStrip view = Shown(strips[1]);

        Call(view, "OnMouseUp", view.Controls[0], new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
        Assert.Equal("StripSelected 0x" + ((long)strips[1]).ToString("x"), MixerTestHost.Messages.Last());
        Assert.True(view.ContainsFocus);

        Module1.SelectStrip(Module1.GetStripImp((MF.CommonMixerStrip*)strips[0]));
        Assert.True(Shown(strips[0]).ContainsFocus);
        Assert.False(view.ContainsFocus);
    }

    [Fact]
    public void TheHost_DisablesAndEnablesAStripsControls_AndReadsThemBack()
    {
        var strip = Create(ST.MST_Staff)[0];
        var imp = Module1.GetStripImp((MF.CommonMixerStrip*)strip);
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
        window.Hide();
        Assert.False(Module1.ApplyLocationSetting(builder, "default"));
        Assert.False(Module1.ApplyLocationSetting(builder, "60, x, 440"));
        Assert.True(Module1.ApplyLocationSetting(builder, "60, 70, 440, 300"));
        Module1.ShowMixer(builder);
        Assert.Equal(new Point(60, 70), window.DesktopBounds.Location);
        Assert.Equal("location = 60, 70, 440, 300", Module1.GetLocationSetting(builder));
    }

    [Fact]
    public void AMixerWithoutItsToolbar_LaysOutItsStripsFromTheTop()
    {
        window.Dispose();
        Build(true);
        var strips = Create(ST.MST_Staff, ST.MST_MainOut);

        Assert.Empty(window.Controls.OfType<WC.ToolStrip>());
        Assert.Equal(View(strips[0], false).Height, Shown(strips[1]).Top);
        Assert.Equal(30 + 26, View(strips[0], false).Parent.Height);
    }
}
