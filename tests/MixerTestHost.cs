// The tests' host for part 002: it builds the mixer through the factory as a host does, with a courier
// that gives the test's window, callbacks that record the notifications that the strips send (each with
// the strip it carries), observers that record each message, a button handler that records the buttons
// it handles and a tooltip formatter that writes "F" and the value; and what a control paints.
extern alias Part002;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Module1 = Part002::Module1;
using MF = Part002::MixerFront;
using MM = Part002::MixerFront.MixerMessaging;

static unsafe class MixerTestHost
{
    /// <summary>
    /// Handle that the courier built by CreateMixer returns: the test's own window, set before the
    /// mixer is built.
    /// </summary>
    public static IntPtr Window;
    /// <summary>
    /// Shared log of callback, observer and button calls in the order they arrive; CreateMixer
    /// clears it, so each mixer starts from an empty record.
    /// </summary>
    public static readonly List<string> Messages = new List<string>();
    /// <summary>
    /// Address, taken as an int, of the observer whose OnMessage answers false; CreateMixer resets
    /// it to zero.
    /// </summary>
    public static int Refusing;

    /// <summary>
    /// Builds the mixer as a host does: a factory, a courier and a callbacks object go to
    /// CreateFormBuilder, and the result is the builder that the tests drive. The static state is
    /// reset first, so each test's log starts empty.
    /// </summary>
    public static MF.CommonFormBuilder* CreateMixer(IntPtr window, bool suppressToolbar = false)
    {
        Window = window;
        Messages.Clear();
        Refusing = 0;
        MF.IBuilderFactory* factory = Module1.ReturnBuilderFactory((MF.IBuilderFactory*)Module1.@new(4));
        var courier = NewObject<MF.IWindowHandleCourier>((nint)(delegate*<MF.IWindowHandleCourier*, Part002::HWND__*>)&GetWindowHandle);
        // Callback table of 26 slots; only the slots filled below point at recorders, and the rest
        // stay zero. Each index must match the callback's position in IMixerUICallbacks and each
        // pointer type its signature, because the mixer calls through the table by position.
        var slots = new nint[26];
        slots[0] = (nint)(delegate*<MF.IMixerUICallbacks*, double, MF.IMixerStrip*, void>)&NotifyPanChanged;
        slots[1] = (nint)(delegate*<MF.IMixerUICallbacks*, double, MF.IMixerStrip*, void>)&NotifyVolumeChanged;
        slots[3] = (nint)(delegate*<MF.IMixerUICallbacks*, double, MF.IMixerStrip*, void>)&NotifyTrimChanged;
        slots[6] = (nint)(delegate*<MF.IMixerUICallbacks*, int, double, MF.IMixerStrip*, void>)&NotifyChannelValueChanged;
        slots[12] = (nint)(delegate*<MF.IMixerUICallbacks*, MF.IMixerStrip*, int, void>)&NotifyStripHint;
        slots[16] = (nint)(delegate*<MF.IMixerUICallbacks*, MF.IMixerStrip*, bool, void>)&NotifyMuteToggled;
        slots[17] = (nint)(delegate*<MF.IMixerUICallbacks*, MF.IMixerStrip*, bool, void>)&NotifySoloToggled;
        slots[18] = (nint)(delegate*<MF.IMixerUICallbacks*, MF.IMixerStrip*, int, void>)&NotifyStripDelta;
        slots[23] = (nint)(delegate*<MF.IMixerUICallbacks*, void>)&NotifyBatchBegin;
        slots[24] = (nint)(delegate*<MF.IMixerUICallbacks*, void>)&NotifyBatchEnd;
        slots[13] = (nint)(delegate*<MF.IMixerUICallbacks*, MF.IMixerStrip*, void>)&NotifyStripSelected;
        slots[14] = (nint)(delegate*<MF.IMixerUICallbacks*, MF.IMixerStrip*, MF.MixerStripType.MixerStripType, bool, void>)&NotifyStripTypeOpenState;
        return (MF.CommonFormBuilder*)Module1.CreateFormBuilder(factory, NewObject<MF.IMixerUICallbacks>(slots), courier, suppressToolbar);
    }

    /// <summary>
    /// An observer whose single slot logs the message type with the observer's own address, and
    /// handles the message unless it is the observer that Refusing names.
    /// </summary>
    public static MM.Observer* NewObserver() => NewObject<MM.Observer>((nint)(delegate*<MM.Observer*, MM.MessageType, MM.Broadcaster*, MM.MessageData*, bool>)&OnMessage);

    public static MF.IButtonHandler* NewButtonHandler() => NewObject<MF.IButtonHandler>((nint)(delegate*<MF.IButtonHandler*, MF.IMixerStrip*, void>)&HandleButton);

    /// <summary>
    /// A formatter whose single slot writes "F" followed by the value.
    /// </summary>
    public static MF.ITooltipFormatter* NewFormatter() => NewObject<MF.ITooltipFormatter>((nint)(delegate*<MF.ITooltipFormatter*, double, char*, uint*, bool>)&FormatTip);

    // What a control paints over a grey ground of its own size.
    public static Bitmap Painted(Control control)
    {
        var shot = new Bitmap(control.Width, control.Height);
        using (Graphics g = Graphics.FromImage(shot))
        {
            g.Clear(Color.Gray);
            // OnPaint is protected, so it is called by reflection to draw into the bitmap without
            // showing the control; the grey ground tells painted pixels apart from untouched ones.
            typeof(Control).GetMethod("OnPaint", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { new PaintEventArgs(g, new Rectangle(Point.Empty, control.Size)) });
        }
        return shot;
    }

    /// <summary>
    /// Builds an object that can be called through an interface from function pointers: a table of
    /// slots.Length pointer-sized entries copied from slots, and a 4-byte object whose first field
    /// holds the table's address.
    /// </summary>
    static T* NewObject<T>(params nint[] slots) where T : unmanaged
    {
        nint* vtable = (nint*)Module1.@new((uint)(slots.Length * sizeof(nint)));
        for (int i = 0; i < slots.Length; i++)
            vtable[i] = slots[i];
        int* obj = (int*)Module1.@new(4);
        *obj = (int)vtable;
        return (T*)obj;
    }

    static Part002::HWND__* GetWindowHandle(MF.IWindowHandleCourier* self) => (Part002::HWND__*)Window;

    /// <summary>
    /// Suffix that tags a log entry with the strip's address in hex, so tests can tell which strip
    /// sent it; for example, a strip at 0x1a2b gives " 0x1a2b".
    /// </summary>
    static string Of(MF.IMixerStrip* pStrip) => " 0x" + ((long)pStrip).ToString("x");

    static void NotifyPanChanged(MF.IMixerUICallbacks* self, double dVal, MF.IMixerStrip* pStrip) => Messages.Add("PanChanged " + dVal + Of(pStrip));

    static void NotifyVolumeChanged(MF.IMixerUICallbacks* self, double dVal, MF.IMixerStrip* pStrip) => Messages.Add("VolumeChanged " + dVal + Of(pStrip));

    static void NotifyTrimChanged(MF.IMixerUICallbacks* self, double dVal, MF.IMixerStrip* pStrip) => Messages.Add("TrimChanged " + dVal + Of(pStrip));

    static void NotifyChannelValueChanged(MF.IMixerUICallbacks* self, int nChannel, double dVal, MF.IMixerStrip* pStrip) => Messages.Add("ChannelValueChanged " + nChannel + " " + dVal + Of(pStrip));

    static void NotifyStripHint(MF.IMixerUICallbacks* self, MF.IMixerStrip* pStrip, int n) => Messages.Add("StripHint " + n + Of(pStrip));

    /// <summary>
    /// The shift flag is not logged, so a shifted toggle and a plain toggle give the same entry.
    /// </summary>
    static void NotifyMuteToggled(MF.IMixerUICallbacks* self, MF.IMixerStrip* pStrip, bool bShift) => Messages.Add("MuteToggled" + Of(pStrip));

    static void NotifySoloToggled(MF.IMixerUICallbacks* self, MF.IMixerStrip* pStrip, bool bShift) => Messages.Add("SoloToggled" + Of(pStrip));

    static void NotifyStripDelta(MF.IMixerUICallbacks* self, MF.IMixerStrip* pStrip, int n) => Messages.Add("StripDelta " + n + Of(pStrip));

    static void NotifyBatchBegin(MF.IMixerUICallbacks* self) => Messages.Add("BatchBegin");

    static void NotifyBatchEnd(MF.IMixerUICallbacks* self) => Messages.Add("BatchEnd");

    static void HandleButton(MF.IButtonHandler* self, MF.IMixerStrip* pStrip) => Messages.Add("HandleButton" + Of(pStrip));

    /// <summary>
    /// Writes "F" and the value in the current culture's format, with no terminator, and reports
    /// the length; for example, 0.5 in an invariant culture gives "F0.5" and a length of 4. It
    /// always reports success.
    /// </summary>
    static bool FormatTip(MF.ITooltipFormatter* self, double dVal, char* buffer, uint* length)
    {
        string text = "F" + dVal;
        for (int i = 0; i < text.Length; i++)
            buffer[i] = text[i];
        *length = (uint)text.Length;
        return true;
    }

    static void NotifyStripSelected(MF.IMixerUICallbacks* self, MF.IMixerStrip* pStrip) => Messages.Add("StripSelected 0x" + ((long)pStrip).ToString("x"));

    static void NotifyStripTypeOpenState(MF.IMixerUICallbacks* self, MF.IMixerStrip* pStrip, MF.MixerStripType.MixerStripType type, bool bIsOpen) => Messages.Add("StripTypeOpenState 0x" + ((long)pStrip).ToString("x") + " " + type + " " + bIsOpen);

    static bool OnMessage(MM.Observer* self, MM.MessageType type, MM.Broadcaster* source, MM.MessageData* data)
    {
        Messages.Add(type + " 0x" + ((long)self).ToString("x"));
        // Answers false only for the observer whose address, taken as an int, equals Refusing.
        return (int)self != Refusing;
    }
}
