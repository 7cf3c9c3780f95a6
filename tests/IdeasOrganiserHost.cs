// The tests' host: an IdeasOrganiserCallback whose vtable records each call it receives.
using System.Collections.Generic;
using System.Runtime.InteropServices;

static unsafe class IdeasOrganiserHost
{
    /// <summary>
    /// Every callback appends one text entry here, in call order. Tests compare the whole sequence
    /// or its last entry, so the exact wording of each entry is part of the assertions.
    /// </summary>
    public static readonly List<string> Calls = new List<string>();
    /// <summary>
    /// GetIdeasSource returns this value and SetIdeasSource stores into it, so a source the window
    /// sets is what its next GetIdeasSource reads back.
    /// </summary>
    public static int Source;
    /// <summary>
    /// Every CompareIdeas call returns this value. Create does not reset it, so a test sets it
    /// before raising a sort comparison.
    /// </summary>
    public static int CompareResult;

    /// <summary>
    /// Clears the record and the source, then builds an object whose only content is a pointer to a
    /// 20-slot table of unmanaged function pointers. Each entry is reached by its index, so the
    /// slot order and every signature must match the layout IdeasOrganiserCallback expects.
    /// </summary>
    public static IdeasOrganiserCallback* Create()
    {
        Calls.Clear();
        Source = 0;
        // Slots 0 to 10 take no arguments and record "Button 0" to "Button 10". The toolbar test
        // expects exactly these eleven entries in click order.
        nint* vtable = (nint*)Marshal.AllocHGlobal(20 * sizeof(nint));
        vtable[0] = (nint)(delegate*<IdeasOrganiserCallback*, void>)&Button0;
        vtable[1] = (nint)(delegate*<IdeasOrganiserCallback*, void>)&Button1;
        vtable[2] = (nint)(delegate*<IdeasOrganiserCallback*, void>)&Button2;
        vtable[3] = (nint)(delegate*<IdeasOrganiserCallback*, void>)&Button3;
        vtable[4] = (nint)(delegate*<IdeasOrganiserCallback*, void>)&Button4;
        vtable[5] = (nint)(delegate*<IdeasOrganiserCallback*, void>)&Button5;
        vtable[6] = (nint)(delegate*<IdeasOrganiserCallback*, void>)&Button6;
        vtable[7] = (nint)(delegate*<IdeasOrganiserCallback*, void>)&Button7;
        vtable[8] = (nint)(delegate*<IdeasOrganiserCallback*, void>)&Button8;
        vtable[9] = (nint)(delegate*<IdeasOrganiserCallback*, void>)&Button9;
        vtable[10] = (nint)(delegate*<IdeasOrganiserCallback*, void>)&Button10;
        vtable[11] = (nint)(delegate*<IdeasOrganiserCallback*, int, void>)&ContextMenuItemClicked;
        vtable[12] = (nint)(delegate*<IdeasOrganiserCallback*, int>)&GetIdeasSource;
        vtable[13] = (nint)(delegate*<IdeasOrganiserCallback*, int, void>)&SetIdeasSource;
        vtable[14] = (nint)(delegate*<IdeasOrganiserCallback*, int*, int, void>)&SelectionChanged;
        vtable[15] = (nint)(delegate*<IdeasOrganiserCallback*, int, IdeasOrganiserCallback.ideasOrganiserColumnID, char*, void>)&IdeaTextChanged;
        vtable[16] = (nint)(delegate*<IdeasOrganiserCallback*, IdeasOrganiserCallback.ideasOrganiserColumnID, int, int, int>)&CompareIdeas;
        vtable[17] = (nint)(delegate*<IdeasOrganiserCallback*, char*, void>)&FilterTextChanged;
        vtable[18] = (nint)(delegate*<IdeasOrganiserCallback*, char, void>)&FilterKeyDown;
        vtable[19] = (nint)(delegate*<IdeasOrganiserCallback*, void>)&WindowClosing;
        // The object holds only the table pointer, so the handlers ignore self, and all their
        // state lives in the static fields.
        nint* callback = (nint*)Marshal.AllocHGlobal(sizeof(nint));
        *callback = (nint)vtable;
        return (IdeasOrganiserCallback*)callback;
    }

    static void Button0(IdeasOrganiserCallback* self) => Calls.Add("Button 0");
    static void Button1(IdeasOrganiserCallback* self) => Calls.Add("Button 1");
    static void Button2(IdeasOrganiserCallback* self) => Calls.Add("Button 2");
    static void Button3(IdeasOrganiserCallback* self) => Calls.Add("Button 3");
    static void Button4(IdeasOrganiserCallback* self) => Calls.Add("Button 4");
    static void Button5(IdeasOrganiserCallback* self) => Calls.Add("Button 5");
    static void Button6(IdeasOrganiserCallback* self) => Calls.Add("Button 6");
    static void Button7(IdeasOrganiserCallback* self) => Calls.Add("Button 7");
    static void Button8(IdeasOrganiserCallback* self) => Calls.Add("Button 8");
    static void Button9(IdeasOrganiserCallback* self) => Calls.Add("Button 9");
    static void Button10(IdeasOrganiserCallback* self) => Calls.Add("Button 10");
    static void ContextMenuItemClicked(IdeasOrganiserCallback* self, int tag) => Calls.Add("ContextMenuItemClicked " + tag);

    static int GetIdeasSource(IdeasOrganiserCallback* self)
    {
        Calls.Add("GetIdeasSource");
        return Source;
    }

    static void SetIdeasSource(IdeasOrganiserCallback* self, int source)
    {
        Calls.Add("SetIdeasSource " + source);
        Source = source;
    }

    /// <summary>
    /// Copies count row indices out of the native array and sorts them, so the entry does not
    /// depend on the order the grid lists its selected rows. For example, rows 1 then 0 give
    /// "SelectionChanged 0,1".
    /// </summary>
    static void SelectionChanged(IdeasOrganiserCallback* self, int* dataRows, int count)
    {
        var rows = new List<int>();
        for (int i = 0; i < count; i++)
            rows.Add(dataRows[i]);
        rows.Sort();
        Calls.Add("SelectionChanged " + string.Join(",", rows));
    }

    /// <summary>
    /// The text is read up to its terminating null character.
    /// </summary>
    static void IdeaTextChanged(IdeasOrganiserCallback* self, int dataRow, IdeasOrganiserCallback.ideasOrganiserColumnID column, char* text) =>
        Calls.Add("IdeaTextChanged " + dataRow + " " + column + " " + new string(text));

    static int CompareIdeas(IdeasOrganiserCallback* self, IdeasOrganiserCallback.ideasOrganiserColumnID column, int dataRow1, int dataRow2)
    {
        Calls.Add("CompareIdeas " + column + " " + dataRow1 + " " + dataRow2);
        return CompareResult;
    }

    static void FilterTextChanged(IdeasOrganiserCallback* self, char* text) => Calls.Add("FilterTextChanged " + new string(text));
    /// <summary>
    /// Formats the key code as at least three lowercase hex digits, so 0x20 is written "0x020".
    /// </summary>
    static void FilterKeyDown(IdeasOrganiserCallback* self, char key) => Calls.Add("FilterKeyDown 0x" + ((int)key).ToString("x3"));
    static void WindowClosing(IdeasOrganiserCallback* self) => Calls.Add("WindowClosing");
}
