// The example host for part 002: a main window standing for the native host program. It constructs the
// builder factory, builds the mixer window over itself with its own IMixerUICallbacks (each notification
// it receives prints) and an IWindowHandleCourier giving its own window, observes the mixer's message hub,
// sends the CPU meter a sample of its own process's CPU use every 200 ms, and drives the mixer from its
// buttons, printing what the builder reports. It opens the mixer at a saved location and creates one strip
// of every type, some open; its buttons open, close, select, disable, enable and remove strips. Run with
// "notoolbar" it builds the mixer without its toolbar.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using MixerFront;
using MixerFront.MixerMessaging;

namespace MixerHost
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.Run(new HostWindow(Array.IndexOf(args, "notoolbar") >= 0));
        }
    }

    unsafe class HostWindow : Form
    {
        CommonFormBuilder* builder;
        readonly Timer cpuTimer = new Timer { Interval = 200 };
        TimeSpan lastCpu;
        DateTime lastSample;
        readonly bool suppressToolbar;
        readonly List<IntPtr> strips = new List<IntPtr>();
        int selected = -1;
        // The location setting as the host saved it, without "location = "
        string savedLocation = "420, 140, 440, 520";

        public HostWindow(bool suppressToolbar)
        {
            this.suppressToolbar = suppressToolbar;
            Text = "MixerHost";
            ClientSize = new Size(900, 600);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 68 };
            foreach (var (text, action) in new (string, Action)[]
            {
                ("Show", () => Print("ShowMixer", Module1.ShowMixer(builder))),
                ("Hide", () => Print("HideMixer", Module1.HideMixer(builder))),
                ("Alpha 128", () => Module1.SetAlpha(builder, 128)),
                ("Alpha 255", () => Module1.SetAlpha(builder, 255)),
                ("Invalidate", () => Module1.InvalidateWindow(builder)),
                ("Suspend", () => Module1.SuspendAllLayout(builder)),
                ("Resume", () => Module1.ResumeAllLayout(builder)),
                ("Strips 3", () => Print("ApplyStripsSetting(3)", Module1.ApplyStripsSetting(builder, "3"))),
                ("Default strips", () => Module1.ApplyDefaultStrips(builder)),
                ("Report", Report),
                ("Open first", () => Module1.ExpandStrips(builder, Strip(0), MixerStripExpansionOperation.TrackExpand, true)),
                ("Close first", () => Module1.ExpandStrips(builder, Strip(0), MixerStripExpansionOperation.TrackExpand, false)),
                ("Select next", SelectNext),
                ("Disable first", () => SetEnabled(0)),
                ("Enable first", () => SetEnabled(1)),
                ("Remove last", RemoveLast),
                ("Restore location", () => Print("ApplyLocationSetting(" + savedLocation + ")", Module1.ApplyLocationSetting(builder, savedLocation))),
            })
            {
                var button = new Button { Text = text, AutoSize = true };
                button.Click += delegate { action(); };
                buttons.Controls.Add(button);
            }
            Controls.Add(buttons);
            Shown += delegate { Start(); };
            FormClosing += delegate { Report(); };
            cpuTimer.Tick += delegate { SendCpuSample(); };
        }

        void Start()
        {
            HostCourier.Window = Handle;
            IBuilderFactory* factory = Module1.ReturnBuilderFactory((IBuilderFactory*)Module1.@new(4));
            builder = (CommonFormBuilder*)Module1.CreateFormBuilder(factory, HostCallbacks.Create(), HostCourier.Create(), suppressToolbar);
            Module1.AddObserver((Broadcaster*)((byte*)WinControls.MixerWindow.GetBroadcaster() + 20), HostObserver.Create());
            Print("ApplyLocationSetting(" + savedLocation + ")", Module1.ApplyLocationSetting(builder, savedLocation));
            for (var type = MixerFront.MixerStripType.MixerStripType.MST_Staff; type <= MixerFront.MixerStripType.MixerStripType.MST_Spacer; type++)
            {
                strips.Add((IntPtr)Module1.CreateStrip(builder, type, (int)type % 3 == 0));
                Console.WriteLine("CreateStrip(" + type + ", open " + ((int)type % 3 == 0) + ") = strip 0x" + ((long)strips[strips.Count - 1]).ToString("x"));
            }
            Print("ShowMixer", Module1.ShowMixer(builder));
            Report();
            lastCpu = Process.GetCurrentProcess().TotalProcessorTime;
            lastSample = DateTime.Now;
            cpuTimer.Start();
        }

        void SendCpuSample()
        {
            TimeSpan cpu = Process.GetCurrentProcess().TotalProcessorTime;
            DateTime now = DateTime.Now;
            double sample = (cpu - lastCpu).TotalMilliseconds / (now - lastSample).TotalMilliseconds / Environment.ProcessorCount;
            lastCpu = cpu;
            lastSample = now;
            Module1.AddCpuSample(builder, Math.Min(1.0, sample));
        }

        CommonMixerStrip* Strip(int n) => (CommonMixerStrip*)strips[n];

        void SelectNext()
        {
            selected = (selected + 1) % strips.Count;
            Console.WriteLine("SelectStrip(strip 0x" + ((long)strips[selected]).ToString("x") + ")");
            Module1.SelectStrip(Module1.GetStripImp(Strip(selected)));
        }

        // Every control of the first strip disabled (0) or enabled (1), then its states read back.
        void SetEnabled(int state)
        {
            var enableState = (EnableState*)Module1.@new(16);
            var readBack = (EnableState*)Module1.@new(16);
            for (int i = 0; i < 4; i++)
                ((int*)enableState)[i] = ((int*)readBack)[i] = 0;
            Module1.FillStateVector((CppRuntime.ControlFlagBlock*)enableState, 18, (EnableState.State*)&state);
            Module1.SetEnableStates(Module1.GetStripImp(Strip(0)), enableState);
            Module1.GetEnableStates(Module1.GetStripImp(Strip(0)), readBack);
            var states = new List<int>();
            for (uint i = 0; i < 18; i++)
                states.Add(*(int*)Module1.GetStateAt((CppRuntime.ControlFlagBlock*)readBack, i));
            Console.WriteLine("GetEnableStates = " + string.Join(" ", states));
        }

        void RemoveLast()
        {
            if (strips.Count == 0)
                return;
            Console.WriteLine("RemoveStrip(strip 0x" + ((long)strips[strips.Count - 1]).ToString("x") + ")");
            Module1.RemoveStrip(builder, Strip(strips.Count - 1));
            strips.RemoveAt(strips.Count - 1);
            selected = -1;
        }

        void Report()
        {
            int left, top, right, bottom;
            Module1.GetBounds(builder, &left, &top, &right, &bottom);
            Print("IsVisible", Module1.IsVisible(builder));
            Console.WriteLine("GetBounds = " + left + ", " + top + ", " + right + ", " + bottom);
            Console.WriteLine("GetStripsSetting = " + Module1.GetStripsSetting(builder));
            Console.WriteLine("GetLocationSetting = " + Module1.GetLocationSetting(builder));
            savedLocation = Module1.GetLocationSetting(builder).Substring("location = ".Length);
        }

        static void Print(string call, bool result) => Console.WriteLine(call + " = " + result);
    }

    /// <summary>The host's IWindowHandleCourier: slot 0 gives the host's main window.</summary>
    static unsafe class HostCourier
    {
        public static IntPtr Window;

        public static IWindowHandleCourier* Create()
        {
            nint* vtable = (nint*)Module1.@new((uint)sizeof(nint));
            vtable[0] = (nint)(delegate*<IWindowHandleCourier*, HWND__*>)&GetWindowHandle;
            int* courier = (int*)Module1.@new(4);
            *courier = (int)vtable;
            return (IWindowHandleCourier*)courier;
        }

        static HWND__* GetWindowHandle(IWindowHandleCourier* self) => (HWND__*)Window;
    }

    /// <summary>The host's observer of the mixer's message hub: slot 0 hears each message.</summary>
    static unsafe class HostObserver
    {
        public static Observer* Create()
        {
            nint* vtable = (nint*)Module1.@new((uint)sizeof(nint));
            vtable[0] = (nint)(delegate*<Observer*, MessageType, Broadcaster*, MessageData*, bool>)&OnMessage;
            int* observer = (int*)Module1.@new(4);
            *observer = (int)vtable;
            return (Observer*)observer;
        }

        static bool OnMessage(Observer* self, MessageType type, Broadcaster* source, MessageData* data)
        {
            Console.WriteLine("Observer.OnMessage(" + type + ")");
            return true;
        }
    }

    /// <summary>The host's IMixerUICallbacks: its slots, in the order of Module1.2.cs's defaults, print each
    /// notification.</summary>
    static unsafe class HostCallbacks
    {
        public static IMixerUICallbacks* Create()
        {
            nint* vtable = (nint*)Module1.@new(26 * (uint)sizeof(nint));
            vtable[0] = (nint)(delegate*<IMixerUICallbacks*, double, IMixerStrip*, void>)&NotifyPanChanged;
            vtable[1] = (nint)(delegate*<IMixerUICallbacks*, double, IMixerStrip*, void>)&NotifyVolumeChanged;
            vtable[2] = (nint)(delegate*<IMixerUICallbacks*, double, IMixerStrip*, void>)&NotifyLevelChanged;
            vtable[3] = (nint)(delegate*<IMixerUICallbacks*, double, IMixerStrip*, void>)&NotifyTrimChanged;
            vtable[4] = (nint)(delegate*<IMixerUICallbacks*, double, IMixerStrip*, void>)&NotifySendChanged;
            vtable[5] = (nint)(delegate*<IMixerUICallbacks*, double, IMixerStrip*, void>)&NotifyBalanceChanged;
            vtable[6] = (nint)(delegate*<IMixerUICallbacks*, int, double, IMixerStrip*, void>)&NotifyChannelValueChanged;
            vtable[7] = (nint)(delegate*<IMixerUICallbacks*, int, double, IMixerStrip*, void>)&NotifyChannelLevelChanged;
            vtable[8] = (nint)(delegate*<IMixerUICallbacks*, int, double, IMixerStrip*, void>)&NotifyChannelSendChanged;
            vtable[9] = (nint)(delegate*<IMixerUICallbacks*, double, IMixerStrip*, void>)&NotifyGainChanged;
            vtable[10] = (nint)(delegate*<IMixerUICallbacks*, double, IMixerStrip*, void>)&NotifyWidthChanged;
            vtable[11] = (nint)(delegate*<IMixerUICallbacks*, double, IMixerStrip*, void>)&NotifyFaderChanged;
            vtable[12] = (nint)(delegate*<IMixerUICallbacks*, IMixerStrip*, int, void>)&NotifyStripHint;
            vtable[13] = (nint)(delegate*<IMixerUICallbacks*, IMixerStrip*, void>)&NotifyStripSelected;
            vtable[14] = (nint)(delegate*<IMixerUICallbacks*, IMixerStrip*, MixerFront.MixerStripType.MixerStripType, bool, void>)&NotifyStripTypeOpenState;
            vtable[15] = (nint)(delegate*<IMixerUICallbacks*, void>)&NotifyRefresh;
            vtable[16] = (nint)(delegate*<IMixerUICallbacks*, IMixerStrip*, bool, void>)&NotifyMuteToggled;
            vtable[17] = (nint)(delegate*<IMixerUICallbacks*, IMixerStrip*, bool, void>)&NotifySoloToggled;
            vtable[18] = (nint)(delegate*<IMixerUICallbacks*, IMixerStrip*, int, void>)&NotifyStripDelta;
            vtable[19] = (nint)(delegate*<IMixerUICallbacks*, IMixerStrip*, void>)&NotifyStripArmed;
            vtable[20] = (nint)(delegate*<IMixerUICallbacks*, IMixerStrip*, void>)&NotifyStripBypassed;
            vtable[21] = (nint)(delegate*<IMixerUICallbacks*, IMixerStrip*, void>)&NotifyStripFocused;
            vtable[22] = (nint)(delegate*<IMixerUICallbacks*, IMixerStrip*, void>)&NotifyStripRemoved;
            vtable[23] = (nint)(delegate*<IMixerUICallbacks*, void>)&NotifyBatchBegin;
            vtable[24] = (nint)(delegate*<IMixerUICallbacks*, void>)&NotifyBatchEnd;
            vtable[25] = (nint)(delegate*<IMixerUICallbacks*, IKeyMessage*, void>)&NotifyKeyPressed;
            int* callbacks = (int*)Module1.@new(4);
            *callbacks = (int)vtable;
            return (IMixerUICallbacks*)callbacks;
        }

        static void Print(string call) => Console.WriteLine("IMixerUICallbacks." + call);

        static void NotifyPanChanged(IMixerUICallbacks* self, double dVal, IMixerStrip* pStrip) => Print("NotifyPanChanged(" + dVal + ", strip 0x" + ((long)pStrip).ToString("x") + ")");
        static void NotifyVolumeChanged(IMixerUICallbacks* self, double dVal, IMixerStrip* pStrip) => Print("NotifyVolumeChanged(" + dVal + ", strip 0x" + ((long)pStrip).ToString("x") + ")");
        static void NotifyLevelChanged(IMixerUICallbacks* self, double dVal, IMixerStrip* pStrip) => Print("NotifyLevelChanged(" + dVal + ", strip 0x" + ((long)pStrip).ToString("x") + ")");
        static void NotifyTrimChanged(IMixerUICallbacks* self, double dVal, IMixerStrip* pStrip) => Print("NotifyTrimChanged(" + dVal + ", strip 0x" + ((long)pStrip).ToString("x") + ")");
        static void NotifySendChanged(IMixerUICallbacks* self, double dVal, IMixerStrip* pStrip) => Print("NotifySendChanged(" + dVal + ", strip 0x" + ((long)pStrip).ToString("x") + ")");
        static void NotifyBalanceChanged(IMixerUICallbacks* self, double dVal, IMixerStrip* pStrip) => Print("NotifyBalanceChanged(" + dVal + ", strip 0x" + ((long)pStrip).ToString("x") + ")");
        static void NotifyChannelValueChanged(IMixerUICallbacks* self, int nChannel, double dVal, IMixerStrip* pStrip) => Print("NotifyChannelValueChanged(" + nChannel + ", " + dVal + ")");
        static void NotifyChannelLevelChanged(IMixerUICallbacks* self, int nChannel, double dVal, IMixerStrip* pStrip) => Print("NotifyChannelLevelChanged(" + nChannel + ", " + dVal + ")");
        static void NotifyChannelSendChanged(IMixerUICallbacks* self, int nChannel, double dVal, IMixerStrip* pStrip) => Print("NotifyChannelSendChanged(" + nChannel + ", " + dVal + ")");
        static void NotifyGainChanged(IMixerUICallbacks* self, double dVal, IMixerStrip* pStrip) => Print("NotifyGainChanged(" + dVal + ", strip 0x" + ((long)pStrip).ToString("x") + ")");
        static void NotifyWidthChanged(IMixerUICallbacks* self, double dVal, IMixerStrip* pStrip) => Print("NotifyWidthChanged(" + dVal + ", strip 0x" + ((long)pStrip).ToString("x") + ")");
        static void NotifyFaderChanged(IMixerUICallbacks* self, double dVal, IMixerStrip* pStrip) => Print("NotifyFaderChanged(" + dVal + ", strip 0x" + ((long)pStrip).ToString("x") + ")");
        static void NotifyStripHint(IMixerUICallbacks* self, IMixerStrip* pStrip, int n) => Print("NotifyStripHint(" + n + ")");
        static void NotifyStripSelected(IMixerUICallbacks* self, IMixerStrip* pStrip) => Print("NotifyStripSelected(" + "strip 0x" + ((long)pStrip).ToString("x") + ")");
        static void NotifyStripTypeOpenState(IMixerUICallbacks* self, IMixerStrip* pStrip, MixerFront.MixerStripType.MixerStripType type, bool bIsOpen) => Print("NotifyStripTypeOpenState(" + type + ", " + bIsOpen + ")");
        static void NotifyRefresh(IMixerUICallbacks* self) => Print("NotifyRefresh()");
        static void NotifyMuteToggled(IMixerUICallbacks* self, IMixerStrip* pStrip, bool bShiftPressed) => Print("NotifyMuteToggled(" + "shift " + bShiftPressed + ")");
        static void NotifySoloToggled(IMixerUICallbacks* self, IMixerStrip* pStrip, bool bShiftPressed) => Print("NotifySoloToggled(" + "shift " + bShiftPressed + ")");
        static void NotifyStripDelta(IMixerUICallbacks* self, IMixerStrip* pStrip, int n) => Print("NotifyStripDelta(" + n + ")");
        static void NotifyStripArmed(IMixerUICallbacks* self, IMixerStrip* pStrip) => Print("NotifyStripArmed(" + "strip 0x" + ((long)pStrip).ToString("x") + ")");
        static void NotifyStripBypassed(IMixerUICallbacks* self, IMixerStrip* pStrip) => Print("NotifyStripBypassed(" + "strip 0x" + ((long)pStrip).ToString("x") + ")");
        static void NotifyStripFocused(IMixerUICallbacks* self, IMixerStrip* pStrip) => Print("NotifyStripFocused(" + "strip 0x" + ((long)pStrip).ToString("x") + ")");
        static void NotifyStripRemoved(IMixerUICallbacks* self, IMixerStrip* pStrip) => Print("NotifyStripRemoved(" + "strip 0x" + ((long)pStrip).ToString("x") + ")");
        static void NotifyBatchBegin(IMixerUICallbacks* self) => Print("NotifyBatchBegin()");
        static void NotifyBatchEnd(IMixerUICallbacks* self) => Print("NotifyBatchEnd()");
        static void NotifyKeyPressed(IMixerUICallbacks* self, IKeyMessage* pEvent) => Print("NotifyKeyPressed(" + "key " + (Keys)((int*)pEvent)[1] + ")");
    }
}
