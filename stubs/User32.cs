// Stand-in for the user32.dll functions that part 002 calls (Mono has no user32): each does its work with
// WinForms.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Stubs
{
    public static class User32
    {
        const int WH_KEYBOARD = 2;
        const int WM_KEYDOWN = 0x100, WM_KEYUP = 0x101, WM_SYSKEYDOWN = 0x104, WM_SYSKEYUP = 0x105;
        const uint SW_SCROLLCHILDREN = 1, SW_INVALIDATE = 2;
        const uint RDW_INVALIDATE = 1, RDW_ALLCHILDREN = 0x80, RDW_UPDATENOW = 0x100;

        static IntPtr locked;
        static int lastHook;
        static readonly List<KeyboardHook> hooks = new List<KeyboardHook>();

        /// <summary>A WH_KEYBOARD hook: the thread's key messages reach its procedure before their window,
        /// with the virtual key in wParam and the keystroke flags in lParam (bit 30 the previous state,
        /// bit 31 set for a key going up).</summary>
        sealed class KeyboardHook : IMessageFilter
        {
            public int Handle;
            public Func<int, IntPtr, IntPtr, int> Procedure;

            public bool PreFilterMessage(ref Message m)
            {
                if (m.Msg != WM_KEYDOWN && m.Msg != WM_KEYUP && m.Msg != WM_SYSKEYDOWN && m.Msg != WM_SYSKEYUP)
                    return false;
                long flags = 1;
                if (m.Msg == WM_KEYUP || m.Msg == WM_SYSKEYUP)
                    flags |= 0xC0000000L;
                return Procedure(0, m.WParam, new IntPtr(flags)) != 0;
            }
        }

        /// <summary>Only WH_KEYBOARD hooks on the calling thread are kept; 0 for any other.</summary>
        public static int SetWindowsHookEx(int idHook, Func<int, IntPtr, IntPtr, int> procedure, IntPtr hInstance, int threadId)
        {
            if (idHook != WH_KEYBOARD)
                return 0;
            var hook = new KeyboardHook { Handle = ++lastHook, Procedure = procedure };
            hooks.Insert(0, hook);
            Application.AddMessageFilter(hook);
            return hook.Handle;
        }

        public static bool UnhookWindowsHookEx(int hhk)
        {
            KeyboardHook hook = hooks.Find(h => h.Handle == hhk);
            if (hook == null)
                return false;
            hooks.Remove(hook);
            Application.RemoveMessageFilter(hook);
            return true;
        }

        /// <summary>Calls the hook installed before hhk, the next in the chain; 0 when there is none.</summary>
        public static int CallNextHookEx(int hhk, int nCode, IntPtr wParam, IntPtr lParam)
        {
            int index = hooks.FindIndex(h => h.Handle == hhk);
            if (index < 0 || index + 1 >= hooks.Count)
                return 0;
            return hooks[index + 1].Procedure(nCode, wParam, lParam);
        }

        /// <summary>SW_SCROLLCHILDREN moves the window's child controls by (dx, dy); SW_INVALIDATE repaints
        /// it. 0 when the handle is no control's.</summary>
        public static int ScrollWindowEx(IntPtr hWnd, int dx, int dy, uint flags)
        {
            Control control = Control.FromHandle(hWnd);
            if (control == null)
                return 0;
            if ((flags & SW_SCROLLCHILDREN) != 0)
                foreach (Control child in control.Controls)
                    child.Location = new Point(child.Left + dx, child.Top + dy);
            if ((flags & SW_INVALIDATE) != 0)
                control.Invalidate(true);
            return 2;
        }

        /// <summary>RDW_INVALIDATE repaints the window (RDW_ALLCHILDREN its children too); RDW_UPDATENOW
        /// paints at once.</summary>
        public static bool RedrawWindow(IntPtr hWnd, uint flags)
        {
            Control control = Control.FromHandle(hWnd);
            if (control == null)
                return false;
            if ((flags & RDW_INVALIDATE) != 0)
                control.Invalidate((flags & RDW_ALLCHILDREN) != 0);
            if ((flags & RDW_UPDATENOW) != 0)
                control.Update();
            return true;
        }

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
