// The example host: a main window standing for the native host program. It creates part 001's windows
// over itself, hands them its callback objects (each slot prints the call it receives) and prints what
// it reads back.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace IdeasHost
{
    /// <summary>
    /// Windows Forms needs its UI thread in a single-threaded apartment, which [STAThread] sets
    /// before Application.Run starts the host window's message loop.
    /// </summary>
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
            // Both dialogs wait for Shown because they are created over the host's Handle.
            // ShowQuickStart runs to its end, including its ShowModal call and Dispose, before
            // ShowIdeas starts.
            Shown += delegate { ShowQuickStart(); ShowIdeas(); };
        }

        void ShowQuickStart()
        {
            // The host window's handle goes to the dialog as its owner, cast from IntPtr to
            // HWND__*.
            var dialog = new QuickStart_Win.QuickStart_Win(QuickStartHostCallback.Create(), (HWND__*)Handle.ToPointer());
            // fixed pins each string only for the one call, so the dialog has to copy any text it
            // keeps after SetUIString returns.
            fixed (char* text = "Quick Start")
                dialog.SetUIString(QuickStartCallback.QuickStartStringID.kQuickStartStringTitle, text);
            fixed (char* text = "&Show this each time IdeasHost starts")
                dialog.SetUIString(QuickStartCallback.QuickStartStringID.kQuickStartSetShowDialogEachTimeText, text);
            fixed (char* text = "&Close")
                dialog.SetUIString(QuickStartCallback.QuickStartStringID.kQuickStartSetCancelText, text);
            fixed (char* url = new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "quickstart.html")).AbsoluteUri)
                dialog.ShowURL(url);
            // It is set before the dialog is shown, and read back after ShowModal returns, so the
            // second print shows the value the dialog ends with.
            dialog.SetShowDialogEachTime(true);
            Console.WriteLine("ShowModal() = " + dialog.ShowModal());
            Console.WriteLine("GetShowDialogEachTime() = " + dialog.GetShowDialogEachTime());
            dialog.Dispose();
        }

        void ShowIdeas()
        {
            var ideas = new IdeasOrganiser_Win.IdeasOrganiser_Win(IdeasHostCallback.Create(), (HWND__*)Handle.ToPointer());
            // Window is set before Initialise and every later call, so each callback that uses it,
            // such as FilterTextChanged or SelectionChanged, finds the window even if it runs
            // during setup.
            IdeasHostCallback.Window = ideas;
            ideas.Initialise();
            foreach (var (id, text) in IdeasHostCallback.Strings)
                fixed (char* s = text)
                    ideas.SetUIString(id, s);
            // Rows are added in the order of IdeasHostCallback's ideas array, so the dataRow
            // numbers that callbacks receive index that array.
            IdeasHostCallback.FillIdeas();
            // The combo changes are bracketed by BeginUpdate and EndUpdate; the four items are
            // added after ClearDropDown empties the list.
            ideas.FilterComboBeginUpdate();
            ideas.FilterComboClearDropDown();
            foreach (string item in new[] { "piano", "strings", "drums", "jazz" })
                fixed (char* s = item)
                    ideas.FilterComboAddString(s);
            ideas.FilterComboEndUpdate();
            fixed (char* s = "pi")
                ideas.FilterComboSetEditContents(s);
            // With the edit text set to "pi", the range 0 to 2 covers both of its characters.
            ideas.FilterComboSelectEditText(0, 2);

            // valid is set to 1 alongside a view at 40, 60 that is 640 by 460.
            IdeasOrganiserPrefs prefs = new IdeasOrganiserPrefs { valid = 1, viewX = 40, viewY = 60, viewW = 640, viewH = 460 };
            // There is one width for each of the ten columns, in the order of the ideas fields.
            // The positions become 1 to 10.
            int[] widths = { 120, 110, 50, 50, 50, 90, 60, 80, 80, 140 };
            for (int i = 0; i < 10; i++)
            {
                prefs.colWidth[i] = widths[i];
                prefs.colPos[i] = i + 1;
            }
            // prefs is a stack local, so its address is good only for this call, and SetPrefs has
            // to copy what it keeps.
            ideas.SetPrefs(&prefs);
            ideas.SetOpacity(255);
            ideas.SetVisible(true);
            ideas.SetSelectedIndex(1);
            ideas.AddIndexToSelection(2);
            // The preview is drawn for row 1, "Piano riff", to match the first selected row.
            // SelectionChanged redraws it whenever the selection changes.
            IdeasHostCallback.ShowPreview(1);
        }
    }

    /// <summary>The host's IdeasOrganiserCallback: its ideas, and a slot for each call, which prints it.</summary>
    static unsafe class IdeasHostCallback
    {
        /// <summary>
        /// Set by ShowIdeas before Initialise; FillIdeas, ShowPreview, FilterTextChanged,
        /// FilterKeyDown and WindowClosing all call through it.
        /// </summary>
        public static IdeasOrganiser_Win.IdeasOrganiser_Win Window;
        /// <summary>
        /// Starts at 0 and holds the last value given to SetIdeasSource, which GetIdeasSource hands
        /// back.
        /// </summary>
        static int source;

        public static readonly (IdeasOrganiserCallback.ideasOrganiserStringID, string)[] Strings =
        {
            (IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_CAPTION, "Ideas"),
            (IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_FILTER_LABEL, "Filter:"),
            (IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_SCORE_RADIO, "Score"),
            (IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_LIBRARY_RADIO, "Library"),
            (IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_SCORE_AND_LIBRARY_RADIO, "Both"),
            (IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_NAME_COLUMN, "Name"),
            (IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_KEYWORD_COLUMN, "Keywords"),
            (IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_CONTEXT_ADD_TO_SCORE, "Add to score"),
            (IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_CONTEXT_ADD_TO_LIBRARY, "Add to library"),
            (IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_TT_CAPTURE_IDEA, "Capture idea"),
        };

        /// <summary>
        /// Each row holds ten texts in column order. IdeaTextChanged and CompareIdeas index a row
        /// by column minus IDEAS_ORGANISER_COLUMN_NAME, so the column IDs have to run in this
        /// order. The fields compared as tempo or number of bars must parse as int.
        /// </summary>
        static readonly string[][] ideas =
        {
            new[] { "Walking bass", "jazz bass", "C", "4/4", "120", "Double bass", "4", "2026-01-05", "2026-02-01", "Library" },
            new[] { "Piano riff", "piano pop", "G", "4/4", "96", "Piano", "2", "2026-03-10", "2026-03-12", "Score" },
            new[] { "String pad", "strings slow", "Dm", "3/4", "60", "Violin, Viola", "8", "2025-11-20", "2026-01-15", "Library" },
            new[] { "Drum fill", "drums", "", "4/4", "140", "Drum kit", "1", "2026-04-02", "2026-04-02", "Score" },
        };


        /// <summary>
        /// Builds a C++-style object: a pointer-sized block holding the address of a 20-slot table
        /// of function pointers. The native side calls by slot index, so the slot order has to
        /// follow IdeasOrganiserCallback's method order, and each signature's first parameter
        /// receives that block.
        /// </summary>
        public static IdeasOrganiserCallback* Create()
        {
            nint* vtable = (nint*)Marshal.AllocHGlobal(20 * sizeof(nint));
            vtable[0] = (nint)(delegate*<IdeasOrganiserCallback*, void>)&CaptureIdea;
            vtable[1] = (nint)(delegate*<IdeasOrganiserCallback*, void>)&CopyIdea;
            vtable[2] = (nint)(delegate*<IdeasOrganiserCallback*, void>)&PasteIdea;
            vtable[3] = (nint)(delegate*<IdeasOrganiserCallback*, void>)&EditIdea;
            vtable[4] = (nint)(delegate*<IdeasOrganiserCallback*, void>)&EditIdeaInfo;
            vtable[5] = (nint)(delegate*<IdeasOrganiserCallback*, void>)&AddToScore;
            vtable[6] = (nint)(delegate*<IdeasOrganiserCallback*, void>)&AddToLibrary;
            vtable[7] = (nint)(delegate*<IdeasOrganiserCallback*, void>)&DeleteIdea;
            vtable[8] = (nint)(delegate*<IdeasOrganiserCallback*, void>)&ImportIdea;
            vtable[9] = (nint)(delegate*<IdeasOrganiserCallback*, void>)&ExportIdea;
            vtable[10] = (nint)(delegate*<IdeasOrganiserCallback*, void>)&CompactView;
            vtable[11] = (nint)(delegate*<IdeasOrganiserCallback*, int, void>)&ContextMenuItemClicked;
            vtable[12] = (nint)(delegate*<IdeasOrganiserCallback*, int>)&GetIdeasSource;
            vtable[13] = (nint)(delegate*<IdeasOrganiserCallback*, int, void>)&SetIdeasSource;
            vtable[14] = (nint)(delegate*<IdeasOrganiserCallback*, int*, int, void>)&SelectionChanged;
            vtable[15] = (nint)(delegate*<IdeasOrganiserCallback*, int, IdeasOrganiserCallback.ideasOrganiserColumnID, char*, void>)&IdeaTextChanged;
            vtable[16] = (nint)(delegate*<IdeasOrganiserCallback*, IdeasOrganiserCallback.ideasOrganiserColumnID, int, int, int>)&CompareIdeas;
            vtable[17] = (nint)(delegate*<IdeasOrganiserCallback*, char*, void>)&FilterTextChanged;
            vtable[18] = (nint)(delegate*<IdeasOrganiserCallback*, char, void>)&FilterKeyDown;
            vtable[19] = (nint)(delegate*<IdeasOrganiserCallback*, void>)&WindowClosing;
            // The object holds nothing but the vtable address, so self in every slot is this
            // one-pointer block.
            nint* callback = (nint*)Marshal.AllocHGlobal(sizeof(nint));
            *callback = (nint)vtable;
            return (IdeasOrganiserCallback*)callback;
        }

        public static void FillIdeas()
        {
            // Clearing first means a second call replaces the rows instead of adding them twice.
            Window.ClearIdeas();
            foreach (string[] idea in ideas)
            {
                // Each text is copied to unmanaged UTF-16 memory and freed right after AddIdea
                // returns, so the window has to copy any text it keeps. The stackalloc runs once
                // per row.
                char** texts = stackalloc char*[10];
                for (int i = 0; i < 10; i++)
                    texts[i] = (char*)Marshal.StringToHGlobalUni(idea[i]);
                Window.AddIdea(texts);
                for (int i = 0; i < 10; i++)
                    Marshal.FreeHGlobal((IntPtr)texts[i]);
            }
        }

        /// <summary>Draws the idea's preview, five stave lines and its name, and hands the window a GDI bitmap handle.</summary>
        public static void ShowPreview(int dataRow)
        {
            // A negative row, which SelectionChanged sends when nothing is selected, clears the
            // preview with a zero handle and zero sizes.
            if (dataRow < 0)
            {
                Window.RefreshIdeaPreview(IntPtr.Zero, 0, 0, 0);
                return;
            }
            // The bitmap is 360 by 90. The staff lines are drawn at y = 25, 35, 45, 55 and 65 from
            // x = 10 to 350, and the name is drawn at 10, 5.
            using (var bitmap = new System.Drawing.Bitmap(360, 90))
            {
                using (var g = System.Drawing.Graphics.FromImage(bitmap))
                {
                    g.Clear(System.Drawing.Color.White);
                    for (int line = 0; line < 5; line++)
                        g.DrawLine(System.Drawing.Pens.Black, 10, 25 + line * 10, 350, 25 + line * 10);
                    g.DrawString(ideas[dataRow][0], System.Drawing.SystemFonts.DefaultFont, System.Drawing.Brushes.Black, 10, 5);
                }
                // GetHbitmap copies the image into a new GDI object, so hBmp stays valid after the
                // using block disposes the Bitmap.
                IntPtr hBmp = bitmap.GetHbitmap();
                Window.RefreshIdeaPreview(hBmp, 8.0f, 560, 240);
            }
        }

        static void Print(string call) => Console.WriteLine("IdeasOrganiserCallback." + call);

        /// <summary>
        /// Each of the parameterless slots only prints its call.
        /// </summary>
        static void CaptureIdea(IdeasOrganiserCallback* self) => Print("CaptureIdea()");
        static void CopyIdea(IdeasOrganiserCallback* self) => Print("CopyIdea()");
        static void PasteIdea(IdeasOrganiserCallback* self) => Print("PasteIdea()");
        static void EditIdea(IdeasOrganiserCallback* self) => Print("EditIdea()");
        static void EditIdeaInfo(IdeasOrganiserCallback* self) => Print("EditIdeaInfo()");
        static void AddToScore(IdeasOrganiserCallback* self) => Print("AddToScore()");
        static void AddToLibrary(IdeasOrganiserCallback* self) => Print("AddToLibrary()");
        static void DeleteIdea(IdeasOrganiserCallback* self) => Print("DeleteIdea()");
        static void ImportIdea(IdeasOrganiserCallback* self) => Print("ImportIdea()");
        static void ExportIdea(IdeasOrganiserCallback* self) => Print("ExportIdea()");
        static void CompactView(IdeasOrganiserCallback* self) => Print("CompactView()");

        static void ContextMenuItemClicked(IdeasOrganiserCallback* self, int tag) => Print("ContextMenuItemClicked(" + tag + ")");

        /// <summary>
        /// Returns what the last SetIdeasSource stored, or 0 before any call.
        /// </summary>
        static int GetIdeasSource(IdeasOrganiserCallback* self)
        {
            Print("GetIdeasSource() = " + source);
            return source;
        }

        static void SetIdeasSource(IdeasOrganiserCallback* self, int newSource)
        {
            Print("SetIdeasSource(" + newSource + ")");
            source = newSource;
        }

        static void SelectionChanged(IdeasOrganiserCallback* self, int* dataRows, int count)
        {
            // Copies count ints out of the native array. With count 0 the print shows an empty
            // list and the preview is cleared.
            var rows = new int[count];
            for (int i = 0; i < count; i++)
                rows[i] = dataRows[i];
            Print("SelectionChanged(" + string.Join(", ", rows) + ")");
            ShowPreview(count == 0 ? -1 : rows[0]);
        }

        static void IdeaTextChanged(IdeasOrganiserCallback* self, int dataRow, IdeasOrganiserCallback.ideasOrganiserColumnID column, char* text)
        {
            Print("IdeaTextChanged(" + dataRow + ", " + column + ", " + new string(text) + ")");
            // The edit is written back into ideas, so later sorting and previews see the new text.
            ideas[dataRow][column - IdeasOrganiserCallback.ideasOrganiserColumnID.IDEAS_ORGANISER_COLUMN_NAME] = new string(text);
        }

        /// <summary>Tempo and the number of bars are numbers; the other columns compare as text.</summary>
        static int CompareIdeas(IdeasOrganiserCallback* self, IdeasOrganiserCallback.ideasOrganiserColumnID column, int dataRow1, int dataRow2)
        {
            // The column's offset from the name column picks the field; for example,
            // IDEAS_ORGANISER_COLUMN_NAME gives 0, the name.
            int i = column - IdeasOrganiserCallback.ideasOrganiserColumnID.IDEAS_ORGANISER_COLUMN_NAME;
            string a = ideas[dataRow1][i], b = ideas[dataRow2][i];
            if (column == IdeasOrganiserCallback.ideasOrganiserColumnID.IDEAS_ORGANISER_COLUMN_TEMPO || column == IdeasOrganiserCallback.ideasOrganiserColumnID.IDEAS_ORGANISER_COLUMN_NUM_OF_BARS)
                return int.Parse(a).CompareTo(int.Parse(b));
            // Text columns compare with the current culture and ignore case, so "piano" and
            // "Piano" come out equal.
            return string.Compare(a, b, StringComparison.CurrentCultureIgnoreCase);
        }

        static void FilterTextChanged(IdeasOrganiserCallback* self, char* text)
        {
            // The filter text is also checked against the drop-down's items, and the result is
            // printed beside it.
            Print("FilterTextChanged(" + new string(text) + "): FilterComboMenuContainsString = " + Window.FilterComboMenuContainsString(text));
        }

        /// <summary>Ctrl+Space shows the filter's drop-down.</summary>
        static void FilterKeyDown(IdeasOrganiserCallback* self, char key)
        {
            // The key code is printed as three hex digits; for example, 'A' prints as 0x041.
            Print("FilterKeyDown(0x" + ((int)key).ToString("x3") + ")");
            if (key == '\u0220')
                Window.FilterComboShowDropDown(true);
        }

        static void WindowClosing(IdeasOrganiserCallback* self)
        {
            Print("WindowClosing()");
            // GetPrefs fills this local; the ten widths and positions are then copied out of its
            // fixed buffers for printing.
            IdeasOrganiserPrefs prefs;
            Window.GetPrefs(&prefs);
            var widths = new int[10];
            var positions = new int[10];
            for (int i = 0; i < 10; i++)
            {
                widths[i] = prefs.colWidth[i];
                positions[i] = prefs.colPos[i];
            }
            Console.WriteLine("GetPrefs: view " + prefs.viewX + ", " + prefs.viewY + ", " + prefs.viewW + " x " + prefs.viewH
                + "; column widths " + string.Join(" ", widths) + "; column positions " + string.Join(" ", positions));
        }
    }

    /// <summary>The host's QuickStartCallback: it takes the page's "host:" links itself.</summary>
    static unsafe class QuickStartHostCallback
    {
        /// <summary>
        /// Has the same object layout as IdeasHostCallback.Create, with three slots in
        /// QuickStartCallback's order.
        /// </summary>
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
