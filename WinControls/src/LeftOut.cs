// Left out of the build (the project excludes this file): mixed-mode loading, which a managed assembly
// doesn't have. It holds, unchanged, the C++ runtime's start-up statics (from the top of Module1.cs) and
// start-up block (from the end of Module1.WinStripImp.cs), the native imports that nothing calls (from Module1.cs),
// with GetLogicErrorMessage, the one function that read one of them, and the second declaration of
// delete(void*) (from Module1.StripsAndCallbacks.cs).
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

internal partial class Module1
{
    /// <summary>
    /// FixedAddressValueType keeps each static below at one address for the life of its domain, so
    /// a native pointer to it stays valid through garbage collections. ExitGuard is the once-only
    /// latch of OnAppExit: the first caller swaps it from 0 to 1 and runs the exit work, and later
    /// callers see 1 and do nothing. ClearExitGuard sets it back to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int ExitGuard;

    /// <summary>
    /// Set back to 0 by ResetStartupProgress and read nowhere else here.
    /// </summary>
    [FixedAddressValueType]
    internal static Core.Progress.State ActiveState;

    /// <summary>
    /// Set back to false by ClearExitHandled. Nothing here ever sets it to true.
    /// </summary>
    [FixedAddressValueType]
    internal static bool ExitHandled;

    /// <summary>
    /// Set back to 0 by ResetShutdownProgress.
    /// </summary>
    [FixedAddressValueType]
    internal static Core.Progress.State PreviousState;

    /// <summary>
    /// OnAppExit does nothing while this is 0. ClearExitRegistered puts it back to 0, which turns
    /// any later OnAppExit call into a no-op.
    /// </summary>
    [FixedAddressValueType]
    internal static int ExitRegistered;

    /// <summary>
    /// Set back to 0 by ResetLoadProgress.
    /// </summary>
    [FixedAddressValueType]
    internal static Core.Progress.State LoadProgress;

    /// <summary>
    /// Set back to 0 by ResetUnloadProgress.
    /// </summary>
    [FixedAddressValueType]
    internal static Core.Progress.State FallbackState;

    [FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;

    /// <summary>
    /// Points to an array of unmanaged void() function pointers. __onexitend_app_domain is declared
    /// with the same type.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;

    [FixedAddressValueType]
    internal static unsafe void* ScratchBuffer;

    [FixedAddressValueType]
    internal static int ScratchLength;

    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;

    /// <summary>
    /// Each ThisCall import below passes the object as its first argument, p0, in the this-pointer
    /// position. The Cdecl and StdCall imports take plain arguments.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern unsafe CppRuntime.ErrorInfo* AssignString([In] CppRuntime.ErrorInfo* p0, [In] CppRuntime.ErrorInfo* p1);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern unsafe void DisposeString([In] CppRuntime.ErrorInfo* p0);

    /// <summary>
    /// GetLogicErrorMessage reaches the character data of an embedded ErrorInfo through this
    /// import.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern unsafe sbyte* GetStringData([In] CppRuntime.ErrorInfo* p0);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern unsafe CppRuntime.ErrorInfo* AssignCString([In] CppRuntime.ErrorInfo* p0, [In] sbyte* p1);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern unsafe void __CxxUnregisterExceptionObject([In] void* p0, [In] int p1);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern int __CxxQueryExceptionSize();

    [SuppressUnmanagedCodeSecurity]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern unsafe int __CxxDetectRethrow([In] void* p0);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern unsafe int __CxxRegisterExceptionObject([In] void* p0, [In] void* p1);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern unsafe int __CxxExceptionFilter([In] void* p0, [In] void* p1, [In] int p2, [In] void* p3);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern unsafe CppRuntime.exception* AssignException([In] CppRuntime.exception* p0, [In] CppRuntime.exception* p1);

    /// <summary>
    /// StdCall, following the runtime's throw routine. p0 is the object being thrown and p1
    /// describes its type for the catch handlers.
    /// </summary>
    [DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void _CxxThrowException([In] void* p0, [In] _s__ThrowInfo* p1);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern unsafe CppRuntime.exception* ConstructException([In] CppRuntime.exception* p0);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern unsafe void DestroyException([In] CppRuntime.exception* p0);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern unsafe CppRuntime.exception* ConstructExceptionWithMessage([In] CppRuntime.exception* p0, [In] sbyte** p1);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern unsafe void ReleaseBlock([In] void* p0);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern unsafe CppRuntime.SlotCopier* ConstructBuffer([In] CppRuntime.SlotCopier* p0);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern unsafe CppRuntime.SlotCopier* AssignBuffer([In] CppRuntime.SlotCopier* p0, [In] CppRuntime.SlotCopier* p1);

    [DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void AssignBufferChars([In] CppRuntime.SlotCopier* p0, [In] char* p1, [In] uint p2);

    [DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe char* GetBufferChars([In] CppRuntime.SlotCopier* p0, [In] uint p1);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
    public static extern unsafe uint GetBufferSize([In] CppRuntime.SlotCopier* p0);

    [DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int DeleteObject([In] void* p0);

    /// <summary>
    /// Follows the Win32 ExtCreateRegion signature: an optional transform, the byte size of the
    /// region data, and the region data itself. It returns the new region handle, which
    /// DeleteObject can release.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
    public static extern unsafe HRGN__* ExtCreateRegion([In] tagXFORM* p0, [In] uint p1, [In] _RGNDATA* p2);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern unsafe void* AllocateBlock([In] uint p0);

    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* __RTDynamicCast([In] void* p0, [In] int p1, [In] void* p2, [In] void* p3, [In] int p4);

    /// <summary>
    /// Carries no DllImport, unlike the imports around it, so only its MethodImpl options mark it
    /// as unmanaged. __security_init_cookie is declared the same way.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* _getFiberPtrId();

    /// <summary>
    /// CRT signature: p1 is the size of the destination p0 in chars, counting the terminator, and a
    /// result of 0 means the copy succeeded.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    public static extern unsafe int wcscpy_s([In] char* p0, [In] uint p1, [In] char* p2);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    public static extern void _amsg_exit([In] int p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void __security_init_cookie();

    /// <summary>
    /// Win32 Sleep: p0 is the number of milliseconds to suspend the calling thread.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
    public static extern void Sleep([In] uint p0);

    /// <summary>
    /// The message is marshalled as LPStr, so the native side receives a null-terminated ANSI copy
    /// of p0 together with the Exception object.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    public static extern void LogError([In][MarshalAs(UnmanagedType.LPStr)] string p0, [In] Exception p1);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    public static extern void LogMessage([In][MarshalAs(UnmanagedType.LPStr)] string p0);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    public static extern void InitializeRuntime();

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    public static extern void ChainException([In] Exception p0, [In] Exception p1);

    /// <summary>
    /// OnUnloadRegistrationFailed passes OnAppExit here wrapped in an EventHandler.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern void RegisterExitHandler([In] EventHandler p0);

    /// <summary>
    /// OnExitCallback calls this, but only while __cxx_static_initializers_executed is true.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern void _cexit();

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    public static extern void terminate();

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    public static extern unsafe int __FrameUnwindFilter([In] _EXCEPTION_POINTERS* p0);

    [DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe CppRuntime.locale.facet* CloneLocaleFacet([In] CppRuntime.locale.facet* p0);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    public static extern void SetExitCode([In] int p0);

    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void TerminateWithCode([In] int p0);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern void abort();

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    public static extern unsafe void* _encode_pointer([In] void* p0);

    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* _decode_pointer([In] void* p0);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern unsafe void* _encoded_null();

    /// <summary>
    /// Reads no text itself. It hands GetStringData the ErrorInfo that sits 12 bytes into b and
    /// returns the pointer that call gives back.
    /// </summary>
    internal static unsafe sbyte* GetLogicErrorMessage([In] CppRuntime.logic_error* b)
    {
        return GetStringData((CppRuntime.ErrorInfo*)((nint)b + 12));
    }

    /// <summary>
    /// The free routine that DisposeStripTipSession and DisposeStripDataSessionReadOnly call when
    /// bit 0 of d is set.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void delete(void* block);

	/// <summary>
	/// uint.MaxValue is this code's marker for "no reason recorded". Any other value counts as set,
	/// including 0.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsDllMainReasonSet()
	{
		return __native_dllmain_reason != uint.MaxValue;
	}

	/// <summary>
	/// 1 is the Win32 DLL_PROCESS_ATTACH reason.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsDllMainProcessAttach()
	{
		return __native_dllmain_reason == 1u;
	}

	/// <summary>
	/// 0 is the Win32 DLL_PROCESS_DETACH reason. A value of 0 therefore counts as set for
	/// IsDllMainReasonSet.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsDllMainProcessDetach()
	{
		return __native_dllmain_reason == 0u;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsVcclritReasonSet()
	{
		return __native_vcclrit_reason != uint.MaxValue;
	}

	/// <summary>
	/// True in three cases. First, no DllMain reason is recorded. Second, any vcclrit reason is
	/// recorded. Third, the DllMain reason is neither attach (1) nor detach (0): a reason of 2, for
	/// example, passes both earlier checks and returns true at the last line.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsShutdownPending()
	{
		if (__native_dllmain_reason == uint.MaxValue)
		{
			return true;
		}
		if (__native_vcclrit_reason != uint.MaxValue)
		{
			return true;
		}
		return __native_dllmain_reason != 1u && __native_dllmain_reason != 0u;
	}

	/// <summary>
	/// Returns 0 whatever cookie is. cookie itself is never read.
	/// </summary>
	internal unsafe static int KeepAliveCookie(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	/// <summary>
	/// True in two cases: an appdomain load is pending and the domain is not yet initialized, or a
	/// process load is pending, the process is not initialized and __native_startup_state is still
	/// 0. For example, a pending process load with __native_startup_state at 1 gives false unless
	/// the domain case holds.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool NeedsExitHandling()
	{
		return (IsAppDomainLoadPending() && !DomainInitialized) || (IsProcessLoadPending() && !ProcessInitialized && __native_startup_state == 0);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsInitialized()
	{
		return ModuleInitialized;
	}

	internal static void ClearExitRegistered()
	{
		ExitRegistered = 0;
	}

	internal static void ClearExitGuard()
	{
		ExitGuard = 0;
	}

	internal static void ClearExitHandled()
	{
		ExitHandled = false;
	}

	internal static void ResetLoadProgress()
	{
		LoadProgress = 0;
	}

	internal static void ResetShutdownProgress()
	{
		PreviousState = 0;
	}

	internal static void ResetUnloadProgress()
	{
		FallbackState = 0;
	}

	internal static void ResetStartupProgress()
	{
		ActiveState = 0;
	}

	/// <summary>
	/// The message is written through initializationInfo reinterpreted as a NativeContext. Only
	/// after it is printed does CompleteLoadFailure run.
	/// </summary>
	internal unsafe static void OnDefaultAppDomainLoadFailed(LanguageSupport* initializationInfo)
	{
		printf_s((NativeContext*)initializationInfo, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		CompleteLoadFailure();
	}

	/// <summary>
	/// Even after the registration failure is reported, OnAppExit is still registered through
	/// RegisterExitHandler, so the exit cleanup can run by that route.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static void OnUnloadRegistrationFailed(LanguageSupport* initializationInfo)
	{
		printf_s((NativeContext*)initializationInfo, "The C++ module failed to load during registration for the unload events.\n");
		RegisterExitHandler(new EventHandler(OnAppExit));
	}

	internal static void RunAppExitCallback()
	{
		_app_exit_callback();
	}

	/// <summary>
	/// The order matters. _exit_callback runs first, then DomainInitialized is cleared. _cexit runs
	/// only if static initializers ran, and that flag and __native_startup_state are reset straight
	/// afterwards, so a second call skips _cexit. ProcessInitialized is cleared last. The result is
	/// always 0 and cookie is not read.
	/// </summary>
	internal unsafe static int OnExitCallback(void* cookie)
	{
		_exit_callback();
		DomainInitialized = false;
		if (__cxx_static_initializers_executed)
		{
			_cexit();
			__native_startup_state = 0;
			__cxx_static_initializers_executed = false;
		}
		ProcessInitialized = false;
		return 0;
	}

	/// <summary>
	/// PrePrepareMethod and the reliability contract prepare this handler ahead of time so it can
	/// run during shutdown without further preparation. The body runs only when ExitRegistered is
	/// nonzero and this caller is the one that flips ExitGuard from 0 to 1.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[PrePrepareMethod]
	internal static void OnAppExit(object source, EventArgs arguments)
	{
		if (ExitRegistered != 0 && Interlocked.Exchange(ref ExitGuard, 1) == 0)
		{
			// The shared count is decremented before the app exit callback runs, but it is acted
			// on only afterwards. If the count goes from 1 to 0, satisfied is true and the
			// deactivation and atexit callbacks run last. From 2 it reaches 1 and they are
			// skipped.
			bool satisfied = Interlocked.Decrement(ref __process_exit_callback_cleanup_count) == 0;
			_app_exit_callback();
			if (satisfied)
			{
				__invoke_dll_deactive_and_atexit_callbacks();
			}
		}
	}

	/// <summary>
	/// Same decrement, app exit callback and last-one-runs-the-atexit-callbacks steps as OnAppExit,
	/// but with no ExitRegistered check and no ExitGuard latch.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	internal unsafe static void HandleExitFailure(LanguageSupport* initializationInfo, Exception innerException)
	{
		try
		{
			bool satisfied = Interlocked.Decrement(ref __process_exit_callback_cleanup_count) == 0;
			RunAppExitCallback();
			if (satisfied)
			{
				__invoke_dll_deactive_and_atexit_callbacks();
			}
		}
		catch (Exception ex)
		{
			// A failure during cleanup does not replace the exception that brought control here.
			// ChainException gets innerException first and the new exception second.
			ChainException(innerException, ex);
		}
	}

    // Host-side helper sessions (tip, read-only data, UI data sources): nothing calls them, and aon/amu/amv/cie/cij/AllocateFactory/ConstructFactory are missing.
    /// <summary>
    /// Runs the cleanup first and only then, if bit 0 of d is set, frees the memory. A caller that
    /// passes 0 cleans up an object it owns elsewhere without freeing it. The pointer comes back in
    /// both cases, and after a free it must not be used.
    /// </summary>
    internal static unsafe void* DisposeStripTipSession([In] MixerFront.StripTipSession* b, [In] uint d)
    {
        aon(b);
        if ((d & 1) != 0)
        {
            delete((void*)b);
        }
        return (void*)b;
    }

    internal static unsafe void ResetStripDataSessionReadOnly([In] MixerFront.StripDataSessionReadOnly* b)
    {
        amu(b, 0, 67108799);
    }

    /// <summary>
    /// Same pattern as DisposeStripTipSession: amv cleans up first, and the memory is freed only
    /// when bit 0 of d is set. With d = 1 or 3 it is freed, with d = 0 or 2 it is kept, and b is
    /// returned either way.
    /// </summary>
    internal static unsafe void* DisposeStripDataSessionReadOnly([In] MixerFront.StripDataSessionReadOnly* b, [In] uint d)
    {
        amv(b);
        if ((d & 1) != 0)
        {
            delete((void*)b);
        }
        return (void*)b;
    }

    /// <summary>
    /// Both 32-bit fields start at 0. Then the first one takes cij(cie()), while the second stays
    /// 0.
    /// </summary>
    internal static unsafe void InitializeUIDataSessions([In] MixerFront.UIDataSourcesSession* b)
    {
        *(int*)b = 0;
        *(int*)((nint)b + 4) = 0;
        *(int*)b = cij(cie());
    }

    /// <summary>
    /// Each field is 4 bytes wide, so pStrip is stored as an int in field 1. Field 0 holds 0 until
    /// ConstructFactory returns, and then it holds the factory pointer.
    /// </summary>
    internal static unsafe MixerFront.UIDataSourcesSession* InitDataSourcesSession(MixerFront.UIDataSourcesSession* session, MixerFront.IMixerStrip* pStrip)
    {
        int* fields = (int*)session;
        fields[0] = 0;
        fields[1] = (int)pStrip;
        fields[0] = (int)ConstructFactory(AllocateFactory());
        return session;
    }

    // The native MixerFront.GroupStrip's flag setters and value handlers: nothing calls them, and cfy/cfp are missing.
    internal static unsafe void SetGroupFlagOn(MixerFront.GroupStrip* group)
    {
        // cfy receives the group pointer unchanged, with true here and false in SetGroupFlagOff.
        cfy(group, true);
    }

    internal static unsafe void SetGroupFlagOff(MixerFront.GroupStrip* group)
    {
        cfy(group, false);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HandleStripValue1(MixerFront.GroupStrip* group, double dVal, MixerFront.IMixerStrip* pStrip)
    {
        // cfp receives the address 200 bytes below group rather than group itself. dVal and pStrip
        // are not read, and the result is always false.
        cfp((MixerFront.GroupStrip*)((nint)group - 200));
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HandleStripValue2(MixerFront.GroupStrip* group, double dVal, MixerFront.IMixerStrip* pStrip)
    {
        // Identical to HandleStripValue1: the same pointer goes to cfp, both value arguments are
        // unused, and the result is false.
        cfp((MixerFront.GroupStrip*)((nint)group - 200));
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HandleStripValue3(MixerFront.GroupStrip* group, double dVal, MixerFront.IMixerStrip* pStrip)
    {
        // Identical to HandleStripValue1 and HandleStripValue2.
        cfp((MixerFront.GroupStrip*)((nint)group - 200));
        return false;
    }

    // The user32 imports that nothing calls (from Module1.cs).
    /// <summary>
    /// The high-order bit of the result is set while the key is down, so the short is negative; the
    /// low bit shows toggle state, such as Caps Lock being on.
    /// </summary>
    [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall, EntryPoint = "GetKeyState")]
    public static extern short GetKeyState([In][MarshalAs(UnmanagedType.I2)] short nVirtKey);

    /// <summary>
    /// Win32 GetGUIThreadInfo: an idThread of 0 asks about the foreground thread. The cbSize field
    /// of the structure that lpgui points to must be set before the call, and the result is false
    /// on failure, with SetLastError making the error code available.
    /// </summary>
    [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall, EntryPoint = "GetGUIThreadInfo")]
    public static extern unsafe bool GetGUIThreadInfo([In][MarshalAs(UnmanagedType.U4)] uint idThread, [In][Out] NativeMethods.GUITHREADINFO* lpgui);
}
