// The tests' host: a QuickStartCallback whose vtable records each call it receives.
using System.Collections.Generic;
using System.Runtime.InteropServices;

static unsafe class QuickStartHost
{
    /// <summary>
    /// The calls the dialog makes, in order, each as text naming the call and its URL; Create
    /// clears it.
    /// </summary>
    public static readonly List<string> Calls = new List<string>();
    /// <summary>
    /// The answer that Navigating gives, that is, whether the host takes the link; Create sets it
    /// to false.
    /// </summary>
    public static bool TakesLinks;

    public static QuickStartCallback* Create()
    {
        Calls.Clear();
        TakesLinks = false;
        // The slot order Navigating, Navigated, DocumentCompleted must match QuickStartCallback's
        // methods, since the dialog calls them by position; the callback itself is one
        // pointer-sized block holding the table's address.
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
        Calls.Add("Navigating " + new string(url));
        return TakesLinks;
    }

    static void Navigated(QuickStartCallback* self, char* url) => Calls.Add("Navigated " + new string(url));

    static void DocumentCompleted(QuickStartCallback* self, char* url) => Calls.Add("DocumentCompleted " + new string(url));
}
