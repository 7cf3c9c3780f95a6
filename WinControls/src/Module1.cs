/*
 * Forwards Win32 window, hook and GDI calls and CRT allocation to the Stubs layer, and gives raw
 * pointer access to MixerFront and CppRuntime structs by reading and writing fields at fixed byte
 * offsets. Some wrappers drop arguments before forwarding, so only the values passed on affect the
 * call. The assign helpers act as copy assignment and return _this so calls can be chained. Some
 * copy particular fields and others copy nothing. Most field copies start at offset 4 and leave
 * the first four bytes of the target untouched.
 */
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
        // Only the handle, the two deltas and the flags are passed on. prcScroll, prcClip,
        // hrgnUpdate and prcUpdate are ignored, so no update rectangle or region is filled in for
        // the caller.
        return Stubs.User32.ScrollWindowEx(hWnd, dx, dy, flags);
    }

    public static int GetDeviceCaps([In] IntPtr hdc, [In][MarshalAs(UnmanagedType.I4)] int capindex)
    {
        return Stubs.Gdi32.GetDeviceCaps(hdc, capindex);
    }

    public static int SetWindowsHookExW([In][MarshalAs(UnmanagedType.I4)] int idHook, [In] HookProc lpfn, [In] IntPtr hInstance, [In][MarshalAs(UnmanagedType.I4)] int threadId)
    {
        // The lambda wraps lpfn in a new delegate before handing it to the stub. The int returned
        // is the hook handle that CallNextHookEx and UnhookWindowsHookEx later take as idHook.
        return Stubs.User32.SetWindowsHookEx(idHook, (nCode, wParam, lParam) => lpfn(nCode, wParam, lParam), hInstance, threadId);
    }

    public static int CallNextHookEx([In][MarshalAs(UnmanagedType.I4)] int idHook, [In][MarshalAs(UnmanagedType.I4)] int nCode, [In] IntPtr wParam, [In] IntPtr lParam)
    {
        // idHook should be the value returned by SetWindowsHookExW, so the rest of the hook chain
        // still runs.
        return Stubs.User32.CallNextHookEx(idHook, nCode, wParam, lParam);
    }

    public static bool RedrawWindow([In] IntPtr hWnd, [In] IntPtr prcUpdate, [In] IntPtr hrgnUpdate, [In][MarshalAs(UnmanagedType.U4)] uint flags)
    {
        // prcUpdate and hrgnUpdate are not forwarded, so the flags alone decide what gets redrawn.
        return Stubs.User32.RedrawWindow(hWnd, flags);
    }

    public static bool UnhookWindowsHookEx([In][MarshalAs(UnmanagedType.I4)] int idHook)
    {
        return Stubs.User32.UnhookWindowsHookEx(idHook);
    }

    public static unsafe void delete([In] void* block)
    {
        // Releases memory obtained from the single-argument @new below, so each block allocated
        // there should pass through here once.
        Stubs.Crt.delete(block);
    }

    public static unsafe void* @new([In] uint size)
    {
        return Stubs.Crt.@new(size);
    }

    public static unsafe int memmove_s([In] void* dest, [In] uint destSize, [In] void* src, [In] uint count)
    {
        // count is bounded by destSize. Following the CRT contract, the result is zero on success
        // and nonzero when the copy does not fit or a pointer is invalid.
        return Stubs.Crt.memmove_s(dest, destSize, src, count);
    }

    public static unsafe int LockWindowUpdate([In] HWND__* hWndLock)
    {
        return Stubs.User32.LockWindowUpdate((IntPtr)hWndLock);
    }

    internal static unsafe MixerFront.ButtonHandlerImp* ReadButtonHandlerImp([In] MixerFront.IButtonHandler* _this)
    {
        // The handler keeps its implementation pointer at byte offset 4. AssignButtonHandler
        // copies the same slot, so after assignment both handlers read the same ButtonHandlerImp.
        return *(MixerFront.ButtonHandlerImp**)((nint)_this + 4);
    }

    internal static unsafe MixerFront.IButtonHandler* AssignButtonHandler([In] MixerFront.IButtonHandler* _this, [In] MixerFront.IButtonHandler* _Right)
    {
        *(int*)((nint)_this + 4) = *(int*)((nint)_Right + 4);
        // Only the 32-bit value at offset 4 is copied.
        return _this;
    }

    /// <summary>
    /// Returns the target unchanged and copies nothing from _Right, as do the other assign methods below
    /// that only return _this.
    /// </summary>
    internal static unsafe MixerFront.IComboSource* SelectComboSource([In] MixerFront.IComboSource* _this, [In] MixerFront.IComboSource* _Right)
    {
        return _this;
    }

    internal static unsafe MixerFront.IStripUIDataSources* SelectStripDataSources([In] MixerFront.IStripUIDataSources* _this, [In] MixerFront.IStripUIDataSources* _Right)
    {
        return _this;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TryExecuteCommand([In] MixerFront.IMixerStrip* _this, [In] MixerFront.IStripCommand* pCommand)
    {
        // The result is false for any command, including a null pCommand.
        return false;
    }

    internal static unsafe MixerFront.IMixerStrip* AssignMixerStrip([In] MixerFront.IMixerStrip* _this, [In] MixerFront.IMixerStrip* _Right)
    {
        return _this;
    }

    [SpecialName]
    internal static unsafe CppRuntime._Container_base_aux* AssignContainerBase([In] CppRuntime._Container_base_aux* _this, [In] CppRuntime._Container_base_aux* _Right)
    {
        return _this;
    }

    internal static unsafe void* @new([In] uint size, [In] void* _Where)
    {
        // This placement form allocates nothing and ignores size. It returns _Where so an object
        // can be built in memory the caller already owns.
        return _Where;
    }

    internal static unsafe MixerFront.ITooltipTruck* ReadStripTooltipTruck([In] MixerFront.StripTipSession* _this)
    {
        // The tooltip truck lives at offset 4. AssignStripTipSession copies offsets 4 and 8, so
        // the assigned session points at the same truck and carries the same second field.
        return *(MixerFront.ITooltipTruck**)((nint)_this + 4);
    }

    internal static unsafe MixerFront.StripTipSession* AssignStripTipSession([In] MixerFront.StripTipSession* _this, [In] MixerFront.StripTipSession* _Right)
    {
        *(int*)((nint)_this + 4) = *(int*)((nint)_Right + 4);
        *(int*)((nint)_this + 8) = *(int*)((nint)_Right + 8);
        return _this;
    }

    internal static unsafe MixerFront.ITooltipTruck* ReadFormTooltipTruck([In] MixerFront.FormTipSession* _this)
    {
        // The form session uses the same offset-4 layout as the strip session, and its assign
        // copies the same two ints.
        return *(MixerFront.ITooltipTruck**)((nint)_this + 4);
    }

    internal static unsafe MixerFront.FormTipSession* AssignFormTipSession([In] MixerFront.FormTipSession* _this, [In] MixerFront.FormTipSession* _Right)
    {
        *(int*)((nint)_this + 4) = *(int*)((nint)_Right + 4);
        *(int*)((nint)_this + 8) = *(int*)((nint)_Right + 8);
        return _this;
    }

    internal static unsafe MixerFront.ITooltipTruck* ReadStringsTooltipTruck([In] MixerFront.FormStringsSession* _this)
    {
        // The strings session also has the truck at offset 4, with a second int at 8 copied on
        // assignment.
        return *(MixerFront.ITooltipTruck**)((nint)_this + 4);
    }

    internal static unsafe MixerFront.FormStringsSession* AssignFormStringsSession([In] MixerFront.FormStringsSession* _this, [In] MixerFront.FormStringsSession* _Right)
    {
        *(int*)((nint)_this + 4) = *(int*)((nint)_Right + 4);
        *(int*)((nint)_this + 8) = *(int*)((nint)_Right + 8);
        return _this;
    }

    internal static unsafe MixerFront.IStripData* ReadStripData([In] MixerFront.StripDataSession* _this)
    {
        // StripDataSession layout: a byte flag at offset 4, the IStripData pointer at 8, and
        // further ints at 12 and 16.
        return *(MixerFront.IStripData**)((nint)_this + 8);
    }

    /// <summary>
    /// Sets the offset-4 flag byte to 1. Nothing shown here clears it back to zero.
    /// </summary>
    internal static unsafe void MarkStripDataDirty([In] MixerFront.StripDataSession* _this)
    {
        *(sbyte*)((nint)_this + 4) = 1;
    }

    /// <summary>
    /// Copies the flag byte and the three ints at 8, 12 and 16. Bytes 5 to 7 and the first four
    /// bytes of _this are left unchanged.
    /// </summary>
    internal static unsafe MixerFront.StripDataSession* AssignStripDataSession([In] MixerFront.StripDataSession* _this, [In] MixerFront.StripDataSession* _Right)
    {
        *(byte*)((nint)_this + 4) = *(byte*)((nint)_Right + 4);
        *(int*)((nint)_this + 8) = *(int*)((nint)_Right + 8);
        *(int*)((nint)_this + 12) = *(int*)((nint)_Right + 12);
        *(int*)((nint)_this + 16) = *(int*)((nint)_Right + 16);
        return _this;
    }

    /// <summary>
    /// The read-only session is copied with the same offsets as StripDataSession.
    /// </summary>
    internal static unsafe MixerFront.StripDataSessionReadOnly* AssignStripDataSessionReadOnly([In] MixerFront.StripDataSessionReadOnly* _this, [In] MixerFront.StripDataSessionReadOnly* _Right)
    {
        *(byte*)((nint)_this + 4) = *(byte*)((nint)_Right + 4);
        *(int*)((nint)_this + 8) = *(int*)((nint)_Right + 8);
        *(int*)((nint)_this + 12) = *(int*)((nint)_Right + 12);
        *(int*)((nint)_this + 16) = *(int*)((nint)_Right + 16);
        return _this;
    }

    internal static unsafe MixerFront.IStripUIDataSources* ReadUIDataSources([In] MixerFront.UIDataSourcesSession* _this)
    {
        // Unlike the other sessions, this one holds its pointer at offset 0.
        return *(MixerFront.IStripUIDataSources**)_this;
    }

    [SpecialName]
    internal static unsafe MixerFront.UIDataSourcesSession* AssignUIDataSessionRef([In] MixerFront.UIDataSourcesSession* _this, [In] MixerFront.UIDataSourcesSession* rhs)
    {
        return _this;
    }

    [SpecialName]
    internal static unsafe MixerFront.StripEditSession* AssignStripEditSession([In] MixerFront.StripEditSession* _this, [In] MixerFront.StripEditSession* rhs)
    {
        return _this;
    }

    internal static unsafe int CountVectorElements([In] MixerFront.VectorWrapper* _this)
    {
        // Subtraction binds tighter than the shift, so this computes (int at +12 minus int at +8)
        // divided by 4. For example, with 1000 at +8 and 1016 at +12 the span is 16 bytes, giving
        // 4 four-byte elements.
        return *(int*)((nint)_this + 4 + 8) - *(int*)((nint)_this + 4 + 4) >> 2;
    }

    internal static unsafe CppRuntime.StdVectorBase* GetVectorBase([In] MixerFront.VectorWrapper* _this)
    {
        // The vector base is embedded at offset 4. CountVectorElements reads its fields at +4 and
        // +8 relative to this address.
        return (CppRuntime.StdVectorBase*)((nint)_this + 4);
    }

    internal static unsafe MixerFront.StripCollectionSession* AssignStripCollectionSession([In] MixerFront.StripCollectionSession* _this, [In] MixerFront.StripCollectionSession* _Right)
    {
        *(int*)((nint)_this + 4) = *(int*)((nint)_Right + 4);
        // Only the int at offset 4 is copied.
        return _this;
    }

    internal static unsafe MixerFront.IBuilderFactory* ReturnBuilderFactory([In] MixerFront.IBuilderFactory* _this)
    {
        // Returns the pointer it was given, unchanged.
        return _this;
    }

    internal static unsafe MixerFront.IBuilderFactory* AssignBuilderFactory([In] MixerFront.IBuilderFactory* _this, [In] MixerFront.IBuilderFactory* _Right)
    {
        return _this;
    }

    internal static unsafe MixerFront.IFormBuilder* AssignFormBuilder([In] MixerFront.IFormBuilder* _this, [In] MixerFront.IFormBuilder* _Right)
    {
        return _this;
    }

    /// <summary>
    /// Stores the command type in the first int, zeroes the double at offset 8 and zeroes the five
    /// ints from 16 through 35. Bytes 4 to 7 are not written.
    /// </summary>
    internal static unsafe MixerFront.IStripCommand* InitializeStripCommand([In] MixerFront.IStripCommand* _this, [In] MixerFront.IStripCommand.CommandType ctype)
    {
        *(int*)_this = (int)ctype;
        *(double*)((nint)_this + 8) = 0.0;
        *(int*)((nint)_this + 16) = 0;
        *(int*)((nint)_this + 20) = 0;
        *(int*)((nint)_this + 24) = 0;
        *(int*)((nint)_this + 28) = 0;
        *(int*)((nint)_this + 32) = 0;
        return _this;
    }
}
