// The example host: a main window standing for the native host program. It creates part 001's windows
// over itself, hands them its callback objects (each slot prints the call it receives) and prints what
// it reads back.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace IdeasHost
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new HostWindow());
        }
    }

    unsafe class HostWindow : Form
    {
        public HostWindow()
        {
            Text = "IdeasHost";
            ClientSize = new System.Drawing.Size(1100, 700);
            Shown += delegate { ShowQuickStart(); };
        }

        void ShowQuickStart()
        {
            var dialog = new QuickStart_Win.QuickStart_Win(QuickStartHostCallback.Create(), (HWND__*)Handle.ToPointer());
            fixed (char* text = "Quick Start")
                dialog.SetUIString(QuickStartCallback.QuickStartStringID.kQuickStartStringTitle, text);
            fixed (char* text = "&Show this each time IdeasHost starts")
                dialog.SetUIString(QuickStartCallback.QuickStartStringID.kQuickStartSetShowDialogEachTimeText, text);
            fixed (char* text = "&Close")
                dialog.SetUIString(QuickStartCallback.QuickStartStringID.kQuickStartSetCancelText, text);
            fixed (char* url = new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "quickstart.html")).AbsoluteUri)
                dialog.ShowURL(url);
            dialog.SetShowDialogEachTime(true);
            Console.WriteLine("ShowModal() = " + dialog.ShowModal());
            Console.WriteLine("GetShowDialogEachTime() = " + dialog.GetShowDialogEachTime());
            dialog.Dispose();
        }
    }

    /// <summary>The host's QuickStartCallback: it takes the page's "host:" links itself.</summary>
    static unsafe class QuickStartHostCallback
    {
        public static QuickStartCallback* Create()
        {
            nint* vtable = (nint*)Marshal.AllocHGlobal(3 * sizeof(nint));
            vtable[0] = (nint)(delegate*<QuickStartCallback*, char*, bool>)&Navigating;
            vtable[1] = (nint)(delegate*<QuickStartCallback*, char*, void>)&Navigated;
            vtable[2] = (nint)(delegate*<QuickStartCallback*, char*, void>)&DocumentCompleted;
            nint* callback = (nint*)Marshal.AllocHGlobal(sizeof(nint));
            *callback = (nint)vtable;
            return (QuickStartCallback*)callback;
        }

        static bool Navigating(QuickStartCallback* self, char* url)
        {
            Console.WriteLine("QuickStartCallback.Navigating(" + new string(url) + ")");
            return new string(url).StartsWith("host:");
        }

        static void Navigated(QuickStartCallback* self, char* url)
        {
            Console.WriteLine("QuickStartCallback.Navigated(" + new string(url) + ")");
        }

        static void DocumentCompleted(QuickStartCallback* self, char* url)
        {
            Console.WriteLine("QuickStartCallback.DocumentCompleted(" + new string(url) + ")");
        }
    }
}
