// The example host for part 002: a main window standing for the native host program. It constructs the
// builder factory, builds the mixer window over itself with its own IMixerUICallbacks (each notification
// it receives prints) and an IWindowHandleCourier giving its own window, observes the mixer's message hub,
// sends the CPU meter a sample of its own process's CPU use every 200 ms, and drives the mixer from its
// buttons, printing what the builder reports. It opens the mixer at a saved location and creates one strip
// of every type, some open; its buttons open, close, select, disable, enable and remove strips. Each strip
// gets a data object of its values and texts, its sound ID, device and MIDI channel texts and the host's
// tooltips, whose value tips its formatter writes (printing each); the first strip's first UI button has a
// handler of the host's, and the meters get levels on a timer. Run with "notoolbar" it builds the mixer
// without its toolbar.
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
            // "notoolbar" may appear anywhere among the arguments.
            Application.Run(new HostWindow(Array.IndexOf(args, "notoolbar") >= 0));
        }
    }

    unsafe class HostWindow : Form
    {
        /// <summary>
        /// Set in Start; each button action and timer tick passes it to Module1.
        /// </summary>
        CommonFormBuilder* builder;
        /// <summary>
        /// Each tick sends one CPU sample, measured over the time since the previous sample.
        /// </summary>
        readonly Timer cpuTimer = new Timer { Interval = 200 };
        /// <summary>
        /// Each tick may push a meter level to each strip; see SendLevels.
        /// </summary>
        readonly Timer levelTimer = new Timer { Interval = 700 };
        readonly Random random = new Random();
        IBuilderFactory* factory;
        /// <summary>
        /// A single data object, reused for every level push.
        /// </summary>
        CommonDataObject* levels;
        /// <summary>
        /// This value and lastSample mark the previous CPU sample point; Start sets both just
        /// before the CPU timer starts.
        /// </summary>
        TimeSpan lastCpu;
        DateTime lastSample;
        readonly bool suppressToolbar;
        /// <summary>
        /// Strip pointers kept in creation order, one per MixerStripType, so index 0 is the
        /// MST_Staff strip. RemoveLast only takes from the end.
        /// </summary>
        readonly List<IntPtr> strips = new List<IntPtr>();
        /// <summary>
        /// -1 means no strip is selected yet, so the first SelectNext picks index 0.
        /// </summary>
        int selected = -1;
        // The location setting as the host saved it, without "location = "
        string savedLocation = "420, 140, 440, 520";

        public HostWindow(bool suppressToolbar)
        {
            this.suppressToolbar = suppressToolbar;
            Text = "MixerHost";
            ClientSize = new Size(900, 600);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 68 };
            // The buttons are added in this array's order; each label is paired with the action
            // its Click runs.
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
                ("Push volume and mute", PushVolumeAndMute),
            })
            {
                var button = new Button { Text = text, AutoSize = true };
                button.Click += delegate { action(); };
                buttons.Controls.Add(button);
            }
            Controls.Add(buttons);
            // Start waits for Shown so that Handle exists when HostCourier is given it.
            Shown += delegate { Start(); };
            // Closing prints a last report of the mixer's visibility, bounds and settings.
            FormClosing += delegate { Report(); };
            cpuTimer.Tick += delegate { SendCpuSample(); };
            levelTimer.Tick += delegate { SendLevels(); };
        }

        void Start()
        {
            // The window is set first so the courier returns the real handle whenever the builder
            // asks for it.
            HostCourier.Window = Handle;
            factory = Module1.ReturnBuilderFactory((IBuilderFactory*)Module1.@new(4));
            // The builder gets the host's callbacks, its courier and the toolbar flag; every later
            // call goes through this pointer.
            builder = (CommonFormBuilder*)Module1.CreateFormBuilder(factory, HostCallbacks.Create(), HostCourier.Create(), suppressToolbar);
            // The observer is added on the Broadcaster 20 bytes into the object that
            // GetBroadcaster returns.
            Module1.AddObserver((Broadcaster*)((byte*)WinControls.MixerWindow.GetBroadcaster() + 20), HostObserver.Create());
            // The saved location is applied before any strip is created or the mixer is shown.
            Print("ApplyLocationSetting(" + savedLocation + ")", Module1.ApplyLocationSetting(builder, savedLocation));
            // One tooltip truck is shared by the toolbar, the form and every strip.
            CommonTooltipTruck* tips = CreateTips();
            // Toolbar tips are set only when the mixer was built with a toolbar.
            if (!suppressToolbar)
                Module1.SetToolbarTooltips(builder, (ITooltipTruck*)tips);
            Module1.SetFormStrings(builder, (ITooltipTruck*)tips);
            // Each strip is made open, so that its ControlSack has the sound ID, device and MIDI channel
            // fields, filled, then closed unless it is every third one.
            for (var type = MixerFront.MixerStripType.MixerStripType.MST_Staff; type <= MixerFront.MixerStripType.MixerStripType.MST_Spacer; type++)
            {
                // Every strip is created open (true); the print's "open" shows the state it ends
                // in, true for types 0, 3, 6, 9 and 12.
                CommonMixerStrip* strip = Module1.CreateStrip(builder, type, true);
                strips.Add((IntPtr)strip);
                Console.WriteLine("CreateStrip(" + type + ", open " + ((int)type % 3 == 0) + ") = strip 0x" + ((long)strip).ToString("x"));
                // The strip's data is set before its ControlSack is read.
                Module1.SetStripData(strip, (IStripData*)StripData(type));
                WinControls.ControlSack sack = Module1.GetControlSack(Module1.GetStripImp(strip));
                // % binds tighter than +, so for MST_Group (2) these give "Sound 2", "Device 0"
                // and MIDI channel "3".
                sack.SoundID = "Sound " + (int)type;
                sack.PlaybackDevice = "Device " + (int)type % 2;
                sack.MidiChannel = ((int)type + 1).ToString();
                Module1.SetStripTooltips(Module1.GetStripImp(strip), tips);
                // Closing every strip whose type is not a multiple of three leaves MST_Staff,
                // MST_VSTInstrument, MST_MainOut, MST_SmartKnob3 and MST_SmartKnob6 open.
                if ((int)type % 3 != 0)
                    Module1.ExpandStrips(builder, strip, MixerStripExpansionOperation.TrackExpand, false);
            }
            // The host's handler goes on the MST_Staff strip, for button type 1.
            Module1.SetButtonHandler(Module1.GetStripImp(Strip(0)), (IStripCommand.ButtonType)1, HostButtonHandler.Create());
            Print("ShowMixer", Module1.ShowMixer(builder));
            Report();
            // A baseline is taken just before the CPU timer starts, so the first sample covers
            // only the first 200 ms.
            lastCpu = Process.GetCurrentProcess().TotalProcessorTime;
            lastSample = DateTime.Now;
            cpuTimer.Start();
            // The shared levels object is created before the level timer starts, since SendLevels
            // writes into it.
            levels = (CommonDataObject*)Module1.CreateStripData(factory);
            levelTimer.Start();
        }

        // A strip's values, states and texts: a name, volume, pan, trim, solo, mute, and for each slot a
        // value and a text
        CommonDataObject* StripData(MixerFront.MixerStripType.MixerStripType type)
        {
            var data = (CommonDataObject*)Module1.CreateStripData(factory);
            // The name drops the four-character prefix of the type's name; for MST_Click the text
            // is "Click" and its length 9 - 4 = 5.
            fixed (char* name = type.ToString().Substring(4))
                Module1.SetNameString(data, name, (uint)type.ToString().Length - 4);
            // The volume rises by 0.03 per type, from 0.5 for MST_Staff to 0.89 for MST_Spacer
            // (13).
            Module1.SetVolume(data, 0.5 + (int)type * 0.03);
            Module1.SetPan(data, (int)type % 2 == 0 ? 0.25 : 0.75);
            Module1.SetTrim(data, 0.6);
            // Types with a remainder of 1 mod 4 (Click, VSTBus, SmartKnob3 and Spacer) get
            // NotInAudibleSolo; the others get InAudibleSolo.
            Module1.SetSoloState(data, (int)type % 4 == 1 ? MixerFront.SoloState.SoloState.NotInAudibleSolo : MixerFront.SoloState.SoloState.InAudibleSolo);
            // type % 3 gives 0, 1 or 2, which the cast maps to Muted, MutedByOthers or NotMuted.
            Module1.SetMuteState(data, (MixerFront.MuteState.MuteState)((int)type % 3));
            for (int slot = 0; slot < 8; slot++)
            {
                // The eight slots get values 0.1 to 0.8. Each text, "Text 0" to "Text 7", is six
                // characters, the length passed.
                Module1.SetSlotValue(data, slot, 0.1 * (slot + 1));
                fixed (char* text = "Text " + slot)
                    Module1.SetSlotString(data, slot, text, 6);
            }
            return data;
        }

        // The host's tooltips: the strip controls' texts (fader, pan, trim, pickers, UI buttons, channel, user
        // texts and controls), the toolbar's toggles and the window's title, and its formatter for the value
        // controls
        CommonTooltipTruck* CreateTips()
        {
            var truck = (CommonTooltipTruck*)Module1.CreateTooltipTruck(factory);
            // Pins the text for the one setter call and passes its length in characters;
            // ButtonText works the same way with a slot index.
            void Text(delegate*<CommonTooltipTruck*, char*, uint, void> set, string text)
            {
                fixed (char* p = text)
                    set(truck, p, (uint)text.Length);
            }
            void SlotText(delegate*<CommonTooltipTruck*, int, char*, uint, void> set, int slot, string text)
            {
                fixed (char* p = text)
                    set(truck, slot, p, (uint)text.Length);
            }
            Text(&Module1.SetFaderTip, "Volume");
            Text(&Module1.SetPanTip, "Pan");
            Text(&Module1.SetTrimTip, "Trim");
            Text(&Module1.SetSoundIDTip, "Sound ID");
            Text(&Module1.SetSoundIDButtonTip, "Choose a sound");
            Text(&Module1.SetDeviceTip, "Playback device");
            Text(&Module1.SetDeviceButtonTip, "Choose a device");
            Text(&Module1.SetChannelTip, "MIDI channel");
            Text(&Module1.SetChannelUpTip, "Next channel");
            Text(&Module1.SetChannelDownTip, "Previous channel");
            for (int slot = 0; slot < 8; slot++)
            {
                // Only slots 0 to 3 get UI button tips; all eight get user text and user control
                // tips.
                if (slot < 4)
                    SlotText(&Module1.SetUIButtonTip, slot, "UI button " + (slot + 1));
                SlotText(&Module1.SetUserTextTip, slot, "User text " + slot);
                SlotText(&Module1.SetUserControlTip, slot, "User control " + slot);
                // Indices 26 to 33 get formatters here and 0 to 2 below, each a separate
                // HostFormatter object, eleven in all.
                Module1.SetSlotFormatter(truck, 26 + slot, HostFormatter.Create());
            }
            for (int slot = 0; slot < 3; slot++)
                Module1.SetSlotFormatter(truck, slot, HostFormatter.Create());
            Text(&Module1.SetStaffStripsTip, "Staff strips");
            Text(&Module1.SetGroupStripsTip, "Group strips");
            Text(&Module1.SetVSTInstrumentStripsTip, "VST instrument strips");
            Text(&Module1.SetVSTBusStripsTip, "VST bus strips");
            Text(&Module1.SetMasterStripTip, "Master strip");
            Text(&Module1.SetFormCaption, "Mixer");
            return truck;
        }

        // Every strip's meter gets a level now and then; the meters fade by themselves in between.
        void SendLevels()
        {
            foreach (IntPtr strip in strips)
            {
                // Random.Next(3) is 0 about one time in three, so about a third of the strips get
                // a level on each tick.
                if (random.Next(3) != 0)
                    continue;
                // The level lies between 0.4 and just under 1.0. The shared levels object is
                // overwritten before each push.
                Module1.SetLevel(levels, 0.4 + random.NextDouble() * 0.6);
                Module1.SetStripData((CommonMixerStrip*)strip, (IStripData*)levels);
            }
        }

        // A data object with only a volume and a mute state, for the first strip
        void PushVolumeAndMute()
        {
            // A new data object is made on each press. Only volume and mute are set, so the push
            // changes only those two values.
            var data = (CommonDataObject*)Module1.CreateStripData(factory);
            Module1.SetVolume(data, 0.2);
            Module1.SetMuteState(data, MixerFront.MuteState.MuteState.Muted);
            Console.WriteLine("SetStripData(strip 0x" + ((long)strips[0]).ToString("x") + ", volume 0.2, muted)");
            Module1.SetStripData(Strip(0), (IStripData*)data);
        }

        void SendCpuSample()
        {
            TimeSpan cpu = Process.GetCurrentProcess().TotalProcessorTime;
            DateTime now = DateTime.Now;
            // The result is CPU time over wall time over the number of cores; for example, 100 ms
            // of CPU in 200 ms on 4 cores gives 0.125. Math.Min then holds it at or under 1.0.
            double sample = (cpu - lastCpu).TotalMilliseconds / (now - lastSample).TotalMilliseconds / Environment.ProcessorCount;
            lastCpu = cpu;
            lastSample = now;
            Module1.AddCpuSample(builder, Math.Min(1.0, sample));
        }

        CommonMixerStrip* Strip(int n) => (CommonMixerStrip*)strips[n];

        void SelectNext()
        {
            // The index wraps at the end; with 14 strips, 13 goes to 0.
            selected = (selected + 1) % strips.Count;
            Console.WriteLine("SelectStrip(strip 0x" + ((long)strips[selected]).ToString("x") + ")");
            Module1.SelectStrip(Module1.GetStripImp(Strip(selected)));
        }

        // Every control of the first strip disabled (0) or enabled (1), then its states read back.
        void SetEnabled(int state)
        {
            // Two 16-byte blocks are allocated and zeroed as four ints, one to send and one to
            // read back into.
            var enableState = (EnableState*)Module1.@new(16);
            var readBack = (EnableState*)Module1.@new(16);
            for (int i = 0; i < 4; i++)
                ((int*)enableState)[i] = ((int*)readBack)[i] = 0;
            // Builds an 18-state vector, one state per EnableState.Control, each set to the given
            // state.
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
            // The selection is reset because the old index may point past the end now; the next
            // SelectNext starts again from 0.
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
            // Keeps the reported location without its "location = " prefix, so "Restore location"
            // reapplies the last reported value; for example, "location = 420, 140, 440, 520"
            // gives "420, 140, 440, 520".
            savedLocation = Module1.GetLocationSetting(builder).Substring("location = ".Length);
        }

        static void Print(string call, bool result) => Console.WriteLine(call + " = " + result);
    }

    /// <summary>A native object of the host's on the C runtime stand-in's memory: its first 4 bytes hold the address
    /// of its vtable, the slots given.</summary>
    static unsafe class HostObject
    {
        public static T* New<T>(params nint[] slots) where T : unmanaged
        {
            // The vtable and the object both come from Module1.@new. The object is four bytes, and
            // the vtable's address is stored in it as a 32-bit int.
            nint* vtable = (nint*)Module1.@new((uint)(slots.Length * sizeof(nint)));
            for (int i = 0; i < slots.Length; i++)
                vtable[i] = slots[i];
            int* obj = (int*)Module1.@new(4);
            *obj = (int)vtable;
            return (T*)obj;
        }
    }

    /// <summary>The host's IWindowHandleCourier: slot 0 gives the host's main window.</summary>
    static unsafe class HostCourier
    {
        public static IntPtr Window;

        public static IWindowHandleCourier* Create() => HostObject.New<IWindowHandleCourier>((nint)(delegate*<IWindowHandleCourier*, HWND__*>)&GetWindowHandle);

        /// <summary>
        /// Returns whatever Window holds; Start sets it before the builder is created.
        /// </summary>
        static HWND__* GetWindowHandle(IWindowHandleCourier* self) => (HWND__*)Window;
    }

    /// <summary>The host's ITooltipFormatter: slot 0 writes a value control's tip, a percentage, and prints
    /// it.</summary>
    static unsafe class HostFormatter
    {
        public static ITooltipFormatter* Create() => HostObject.New<ITooltipFormatter>((nint)(delegate*<ITooltipFormatter*, double, char*, uint*, bool>)&FormatTip);

        static bool FormatTip(ITooltipFormatter* self, double dVal, char* buffer, uint* length)
        {
            // The value is written as a whole percentage. Math.Round rounds halves to even, so
            // 0.125 gives "12 %".
            string text = Math.Round(dVal * 100) + " %";
            Console.WriteLine("ITooltipFormatter.FormatTip(" + dVal + ") = " + text);
            // The buffer must hold more characters than the text; "50 %" needs a *length of at
            // least 5. Otherwise the method returns false and changes neither the buffer nor the
            // length.
            if (*length <= (uint)text.Length)
                return false;
            for (int i = 0; i < text.Length; i++)
                buffer[i] = text[i];
            *length = (uint)text.Length;
            return true;
        }
    }

    /// <summary>The host's IButtonHandler: slot 0 hears the button it handles.</summary>
    static unsafe class HostButtonHandler
    {
        public static IButtonHandler* Create() => HostObject.New<IButtonHandler>((nint)(delegate*<IButtonHandler*, IMixerStrip*, void>)&HandleButton);

        static void HandleButton(IButtonHandler* self, IMixerStrip* pStrip) => Console.WriteLine("IButtonHandler.HandleButton(strip 0x" + ((long)pStrip).ToString("x") + ")");
    }

    /// <summary>The host's observer of the mixer's message hub: slot 0 hears each message.</summary>
    static unsafe class HostObserver
    {
        public static Observer* Create() => HostObject.New<Observer>((nint)(delegate*<Observer*, MessageType, Broadcaster*, MessageData*, bool>)&OnMessage);

        static bool OnMessage(Observer* self, MessageType type, Broadcaster* source, MessageData* data)
        {
            Console.WriteLine("Observer.OnMessage(" + type + ")");
            // Returns true for every message type.
            return true;
        }
    }

    /// <summary>The host's IMixerUICallbacks: its slots, in the order of Module1.StripsAndCallbacks.cs's defaults, print each
    /// notification.</summary>
    static unsafe class HostCallbacks
    {
        public static IMixerUICallbacks* Create()
        {
            // The table has 26 slots in IMixerUICallbacks' order, and the object is four bytes
            // holding the table's address.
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
        /// <summary>
        /// The three per-channel callbacks print the channel and value but not the strip.
        /// </summary>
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
        /// <summary>
        /// The int at byte offset 4 of the key message is printed as a Keys value.
        /// </summary>
        static void NotifyKeyPressed(IMixerUICallbacks* self, IKeyMessage* pEvent) => Print("NotifyKeyPressed(" + "key " + (Keys)((int*)pEvent)[1] + ")");
    }
}
