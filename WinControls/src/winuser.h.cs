/*
 * Managed delegate matching the Win32 hook callback shape: a hook code and two pointer-sized
 * parameters, returning int.
 */
using System;

internal delegate int HookProc(int nCode, IntPtr wParam, IntPtr lParam);
