using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
    /// <summary>
    /// The return value is the region type and 0 means failure.
    /// </summary>
    public static int ScrollWindowEx([In] IntPtr hWnd, [In][MarshalAs(UnmanagedType.I4)] int dx, [In][MarshalAs(UnmanagedType.I4)] int dy, [In] IntPtr prcScroll, [In] IntPtr prcClip, [In] IntPtr hrgnUpdate, [In] IntPtr prcUpdate, [In][MarshalAs(UnmanagedType.U4)] uint flags)
    {
        return Stubs.User32.ScrollWindowEx(hWnd, dx, dy, flags);
    }

    public static int GetDeviceCaps([In] IntPtr hdc, [In][MarshalAs(UnmanagedType.I4)] int capindex)
    {
        return Stubs.Gdi32.GetDeviceCaps(hdc, capindex);
    }

    /// <summary>
    /// The hook handle is returned as an int, and 0 means the call failed. Keep the HookProc
    /// delegate referenced for as long as the hook is installed, or the GC may collect it while
    /// Windows still calls it.
    /// </summary>
    public static int SetWindowsHookExW([In][MarshalAs(UnmanagedType.I4)] int idHook, [In] HookProc lpfn, [In] IntPtr hInstance, [In][MarshalAs(UnmanagedType.I4)] int threadId)
    {
        return Stubs.User32.SetWindowsHookEx(idHook, (nCode, wParam, lParam) => lpfn(nCode, wParam, lParam), hInstance, threadId);
    }

    /// <summary>
    /// Takes the handle returned by SetWindowsHookExW; a hook procedure should pass its arguments
    /// through here so that later hooks in the chain still run.
    /// </summary>
    public static int CallNextHookEx([In][MarshalAs(UnmanagedType.I4)] int idHook, [In][MarshalAs(UnmanagedType.I4)] int nCode, [In] IntPtr wParam, [In] IntPtr lParam)
    {
        return Stubs.User32.CallNextHookEx(idHook, nCode, wParam, lParam);
    }

    public static bool RedrawWindow([In] IntPtr hWnd, [In] IntPtr prcUpdate, [In] IntPtr hrgnUpdate, [In][MarshalAs(UnmanagedType.U4)] uint flags)
    {
        return Stubs.User32.RedrawWindow(hWnd, flags);
    }

    /// <summary>
    /// Takes the same int handle that SetWindowsHookExW returned; call it once for each installed
    /// hook.
    /// </summary>
    public static bool UnhookWindowsHookEx([In][MarshalAs(UnmanagedType.I4)] int idHook)
    {
        return Stubs.User32.UnhookWindowsHookEx(idHook);
    }

    public static unsafe void delete([In] void* p0)
    {
        Stubs.Crt.delete(p0);
    }

    public static unsafe void* @new([In] uint p0)
    {
        return Stubs.Crt.@new(p0);
    }

    public static unsafe int memmove_s([In] void* p0, [In] uint p1, [In] void* p2, [In] uint p3)
    {
        return Stubs.Crt.memmove_s(p0, p1, p2, p3);
    }

    public static unsafe int LockWindowUpdate([In] HWND__* p0)
    {
        return Stubs.User32.LockWindowUpdate((IntPtr)p0);
    }

    internal static unsafe MixerFront.ButtonHandlerImp* ReadButtonHandlerImp([In] MixerFront.IButtonHandler* b)
    {
        // The implementation pointer is stored at offset 4 of the handler.
        return *(MixerFront.ButtonHandlerImp**)((nint)b + 4);
    }

    /// <summary>
    /// Copies only the int at offset 4, which holds the implementation pointer read by
    /// ReadButtonHandlerImp, and leaves offset 0 of the destination untouched.
    /// </summary>
    internal static unsafe MixerFront.IButtonHandler* AssignButtonHandler([In] MixerFront.IButtonHandler* b, [In] MixerFront.IButtonHandler* d)
    {
        *(int*)((nint)b + 4) = *(int*)((nint)d + 4);
        return b;
    }

    /// <summary>
    /// Returns the target unchanged and copies nothing from d, as do the other assign methods below
    /// that only return b.
    /// </summary>
    internal static unsafe MixerFront.IComboSource* SelectComboSource([In] MixerFront.IComboSource* b, [In] MixerFront.IComboSource* d)
    {
        return b;
    }

    internal static unsafe MixerFront.IStripUIDataSources* SelectStripDataSources([In] MixerFront.IStripUIDataSources* b, [In] MixerFront.IStripUIDataSources* d)
    {
        return b;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TryExecuteCommand([In] MixerFront.IMixerStrip* b, [In] MixerFront.IStripCommand* pCommand)
    {
        // Always returns false, whatever strip or command is passed in.
        return false;
    }

    internal static unsafe MixerFront.IMixerStrip* AssignMixerStrip([In] MixerFront.IMixerStrip* b, [In] MixerFront.IMixerStrip* d)
    {
        return b;
    }

    [SpecialName]
    internal static unsafe CppRuntime._Container_base_aux* AssignContainerBase([In] CppRuntime._Container_base_aux* b, [In] CppRuntime._Container_base_aux* d)
    {
        return b;
    }

    /// <summary>
    /// This is the placement form: no memory is allocated, and the caller's address comes back
    /// unchanged while the size argument is ignored.
    /// </summary>
    internal static unsafe void* @new([In] uint __unnamed000, [In] void* _Where)
    {
        return _Where;
    }

    internal static unsafe MixerFront.ITooltipTruck* ReadStripTooltipTruck([In] MixerFront.StripTipSession* b)
    {
        // The tooltip truck pointer is stored at offset 4 of the session.
        return *(MixerFront.ITooltipTruck**)((nint)b + 4);
    }

    /// <summary>
    /// Copies the two ints at offsets 4 and 8, one of which is the tooltip truck pointer read by
    /// ReadStripTooltipTruck. Offset 0 is left alone, so the destination keeps its own value there.
    /// </summary>
    internal static unsafe MixerFront.StripTipSession* AssignStripTipSession([In] MixerFront.StripTipSession* b, [In] MixerFront.StripTipSession* d)
    {
        *(int*)((nint)b + 4) = *(int*)((nint)d + 4);
        *(int*)((nint)b + 8) = *(int*)((nint)d + 8);
        return b;
    }

    internal static unsafe MixerFront.ITooltipTruck* ReadFormTooltipTruck([In] MixerFront.FormTipSession* b)
    {
        return *(MixerFront.ITooltipTruck**)((nint)b + 4);
    }

    /// <summary>
    /// Uses the same two-int copy at offsets 4 and 8 as the strip tip session, and leaves offset 0
    /// untouched.
    /// </summary>
    internal static unsafe MixerFront.FormTipSession* AssignFormTipSession([In] MixerFront.FormTipSession* b, [In] MixerFront.FormTipSession* d)
    {
        *(int*)((nint)b + 4) = *(int*)((nint)d + 4);
        *(int*)((nint)b + 8) = *(int*)((nint)d + 8);
        return b;
    }

    internal static unsafe MixerFront.ITooltipTruck* ReadStringsTooltipTruck([In] MixerFront.FormStringsSession* b)
    {
        return *(MixerFront.ITooltipTruck**)((nint)b + 4);
    }

    /// <summary>
    /// Uses the same two-int copy at offsets 4 and 8 as the other tooltip sessions.
    /// </summary>
    internal static unsafe MixerFront.FormStringsSession* AssignFormStringsSession([In] MixerFront.FormStringsSession* b, [In] MixerFront.FormStringsSession* d)
    {
        *(int*)((nint)b + 4) = *(int*)((nint)d + 4);
        *(int*)((nint)b + 8) = *(int*)((nint)d + 8);
        return b;
    }

    /// <summary>
    /// The strip data pointer is at offset 8, just after the one-byte dirty flag at 4 and its
    /// padding.
    /// </summary>
    internal static unsafe MixerFront.IStripData* ReadStripData([In] MixerFront.StripDataSession* b)
    {
        return *(MixerFront.IStripData**)((nint)b + 8);
    }

    /// <summary>
    /// Sets the byte at offset 4, the same byte the session assign methods copy as a single byte,
    /// so a copied session carries the dirty mark with it.
    /// </summary>
    internal static unsafe void MarkStripDataDirty([In] MixerFront.StripDataSession* b)
    {
        *(sbyte*)((nint)b + 4) = 1;
    }

    /// <summary>
    /// Copies field by field: one byte at offset 4, then three ints at offsets 8, 12 and 16. Bytes
    /// 5 to 7 and the first 4 bytes of the destination stay as they were, so whatever sits at
    /// offset 0 keeps the destination's own value.
    /// </summary>
    internal static unsafe MixerFront.StripDataSession* AssignStripDataSession([In] MixerFront.StripDataSession* b, [In] MixerFront.StripDataSession* d)
    {
        *(byte*)((nint)b + 4) = *(byte*)((nint)d + 4);
        *(int*)((nint)b + 8) = *(int*)((nint)d + 8);
        *(int*)((nint)b + 12) = *(int*)((nint)d + 12);
        *(int*)((nint)b + 16) = *(int*)((nint)d + 16);
        return b;
    }

    /// <summary>
    /// Has the same layout and copy order as AssignStripDataSession; if one layout changes, the
    /// other must change with it.
    /// </summary>
    internal static unsafe MixerFront.StripDataSessionReadOnly* AssignStripDataSessionReadOnly([In] MixerFront.StripDataSessionReadOnly* b, [In] MixerFront.StripDataSessionReadOnly* d)
    {
        *(byte*)((nint)b + 4) = *(byte*)((nint)d + 4);
        *(int*)((nint)b + 8) = *(int*)((nint)d + 8);
        *(int*)((nint)b + 12) = *(int*)((nint)d + 12);
        *(int*)((nint)b + 16) = *(int*)((nint)d + 16);
        return b;
    }

    internal static unsafe MixerFront.IStripUIDataSources* ReadUIDataSources([In] MixerFront.UIDataSourcesSession* b)
    {
        // The data sources pointer is the first field, at offset 0.
        return *(MixerFront.IStripUIDataSources**)b;
    }

    [SpecialName]
    internal static unsafe MixerFront.UIDataSourcesSession* AssignUIDataSessionRef([In] MixerFront.UIDataSourcesSession* b, [In] MixerFront.UIDataSourcesSession* rhs)
    {
        return b;
    }

    [SpecialName]
    internal static unsafe MixerFront.StripEditSession* AssignStripEditSession([In] MixerFront.StripEditSession* b, [In] MixerFront.StripEditSession* rhs)
    {
        return b;
    }

    internal static unsafe int CountVectorElements([In] MixerFront.VectorWrapper* b)
    {
        // The vector keeps its first and last pointers at offsets 4 and 8 past its own base, which
        // starts 4 bytes into the wrapper; the byte distance is shifted right by 2 to count 4-byte
        // elements. For example, first at 0x1000 and last at 0x1010 give 16 bytes, so 4 elements.
        // An empty vector with both pointers equal gives 0.
        return *(int*)((nint)b + 4 + 8) - *(int*)((nint)b + 4 + 4) >> 2;
    }

    internal static unsafe CppRuntime.StdVectorBase* GetVectorBase([In] MixerFront.VectorWrapper* b)
    {
        // The vector base starts 4 bytes into the wrapper, which is the same offset
        // CountVectorElements reads from, so the two must change together.
        return (CppRuntime.StdVectorBase*)((nint)b + 4);
    }

    /// <summary>
    /// Copies only the int at offset 4 and leaves the rest of the destination as it was.
    /// </summary>
    internal static unsafe MixerFront.StripCollectionSession* AssignStripCollectionSession([In] MixerFront.StripCollectionSession* b, [In] MixerFront.StripCollectionSession* d)
    {
        *(int*)((nint)b + 4) = *(int*)((nint)d + 4);
        return b;
    }

    internal static unsafe MixerFront.IBuilderFactory* ReturnBuilderFactory([In] MixerFront.IBuilderFactory* b)
    {
        return b;
    }

    internal static unsafe MixerFront.IBuilderFactory* AssignBuilderFactory([In] MixerFront.IBuilderFactory* b, [In] MixerFront.IBuilderFactory* d)
    {
        return b;
    }

    internal static unsafe MixerFront.IFormBuilder* AssignFormBuilder([In] MixerFront.IFormBuilder* b, [In] MixerFront.IFormBuilder* d)
    {
        return b;
    }

    /// <summary>
    /// Fills every field after the command type: a double at offset 8 and five ints from 16 to 32.
    /// The double starts at 8, not 4, so it sits on an 8-byte boundary, which leaves bytes 4 to 7
    /// unwritten. Returns the same pointer so the call can be chained.
    /// </summary>
    internal static unsafe MixerFront.IStripCommand* InitializeStripCommand([In] MixerFront.IStripCommand* b, [In] MixerFront.IStripCommand.CommandType ctype)
    {
        *(int*)b = (int)ctype;
        *(double*)((nint)b + 8) = 0.0;
        *(int*)((nint)b + 16) = 0;
        *(int*)((nint)b + 20) = 0;
        *(int*)((nint)b + 24) = 0;
        *(int*)((nint)b + 28) = 0;
        *(int*)((nint)b + 32) = 0;
        return b;
    }
}
