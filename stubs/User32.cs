// Stand-in for the user32.dll functions that part 002 calls (Mono has no user32): each does its work with
// WinForms.
using System;
using System.Windows.Forms;

namespace Stubs
{
    public static class User32
    {
        static IntPtr locked;

        /// <summary>One window at a time may be locked; a zero handle unlocks it and repaints it.</summary>
        public static int LockWindowUpdate(IntPtr hWnd)
        {
            if (hWnd == IntPtr.Zero)
            {
                Control control = Control.FromHandle(locked);
                locked = IntPtr.Zero;
                control?.Invalidate(true);
                return 1;
            }
            if (locked != IntPtr.Zero && locked != hWnd)
                return 0;
            locked = hWnd;
            return 1;
        }
    }
}
