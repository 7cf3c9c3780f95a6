// The tests' host for part 002: it builds the mixer through the factory as a host does, with a courier
// that gives the test's window, callbacks that record the strips' selection and open state (no other
// notification is called here), and observers that record each message.
extern alias Part002;
using System;
using System.Collections.Generic;
using Module1 = Part002::Module1;
using MF = Part002::MixerFront;
using MM = Part002::MixerFront.MixerMessaging;

static unsafe class MixerTestHost
{
    public static IntPtr Window;
    public static readonly List<string> Messages = new List<string>();
    public static int Refusing;

    public static MF.CommonFormBuilder* CreateMixer(IntPtr window, bool suppressToolbar = false)
    {
        Window = window;
        Messages.Clear();
        Refusing = 0;
        MF.IBuilderFactory* factory = Module1.ReturnBuilderFactory((MF.IBuilderFactory*)Module1.@new(4));
        var courier = NewObject<MF.IWindowHandleCourier>((nint)(delegate*<MF.IWindowHandleCourier*, Part002::HWND__*>)&GetWindowHandle);
        var slots = new nint[26];
        slots[13] = (nint)(delegate*<MF.IMixerUICallbacks*, MF.IMixerStrip*, void>)&NotifyStripSelected;
        slots[14] = (nint)(delegate*<MF.IMixerUICallbacks*, MF.IMixerStrip*, MF.MixerStripType.MixerStripType, bool, void>)&NotifyStripTypeOpenState;
        return (MF.CommonFormBuilder*)Module1.CreateFormBuilder(factory, NewObject<MF.IMixerUICallbacks>(slots), courier, suppressToolbar);
    }

    public static MM.Observer* NewObserver() => NewObject<MM.Observer>((nint)(delegate*<MM.Observer*, MM.MessageType, MM.Broadcaster*, MM.MessageData*, bool>)&OnMessage);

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

    static void NotifyStripSelected(MF.IMixerUICallbacks* self, MF.IMixerStrip* pStrip) => Messages.Add("StripSelected 0x" + ((long)pStrip).ToString("x"));

    static void NotifyStripTypeOpenState(MF.IMixerUICallbacks* self, MF.IMixerStrip* pStrip, MF.MixerStripType.MixerStripType type, bool bIsOpen) => Messages.Add("StripTypeOpenState 0x" + ((long)pStrip).ToString("x") + " " + type + " " + bIsOpen);

    static bool OnMessage(MM.Observer* self, MM.MessageType type, MM.Broadcaster* source, MM.MessageData* data)
    {
        Messages.Add(type + " 0x" + ((long)self).ToString("x"));
        return (int)self != Refusing;
    }
}
