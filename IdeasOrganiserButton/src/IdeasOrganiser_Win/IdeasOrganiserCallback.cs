// The host's callback class for the Ideas organiser window. The host implements it and hands a pointer to
// it in; its first field holds the address of its vtable, an array of pointer-sized function pointers:
//   slots 0-10  void (IdeasOrganiserCallback*)      the toolbar buttons, left to right: capture, copy, paste,
//                                                   edit, edit info, add to score, add to library, delete,
//                                                   import, export, compact view
//   slot 11  void ContextMenuItemClicked(cb, int tag)          500 copy, 501 duplicate, 502 add to, 503 export,
//                                                              504 delete, 505 edit idea, 506 edit info,
//                                                              507 edit colour
//   slot 12  int  GetIdeasSource(cb)                           0 score, 1 library, 2 score and library
//   slot 13  void SetIdeasSource(cb, int source)               the radio button the user checked
//   slot 14  void SelectionChanged(cb, int* dataRows, int count)
//   slot 15  void IdeaTextChanged(cb, int dataRow, ideasOrganiserColumnID column, char* text)
//   slot 16  int  CompareIdeas(cb, ideasOrganiserColumnID column, int dataRow1, int dataRow2)
//   slot 17  void FilterTextChanged(cb, char* text)            once typing pauses for 250 ms
//   slot 18  void FilterKeyDown(cb, char key)                  the key as ConvertKeyEvent gives it
//   slot 19  void WindowClosing(cb)
public struct IdeasOrganiserCallback
{
    public enum ideasOrganiserStringID
    {
        IDEAS_ORGANISER_CAPTION,
        IDEAS_ORGANISER_FILTER_LABEL,
        IDEAS_ORGANISER_SCORE_RADIO,
        IDEAS_ORGANISER_LIBRARY_RADIO,
        IDEAS_ORGANISER_SCORE_AND_LIBRARY_RADIO,
        IDEAS_ORGANISER_TT_CAPTURE_IDEA,
        IDEAS_ORGANISER_TT_COPY_IDEA,
        IDEAS_ORGANISER_TT_PASTE_IDEA,
        IDEAS_ORGANISER_TT_EDIT_IDEA,
        IDEAS_ORGANISER_TT_EDIT_IDEA_INFO,
        IDEAS_ORGANISER_TT_ADD_TO_SCORE,
        IDEAS_ORGANISER_TT_ADD_TO_LIBRARY,
        IDEAS_ORGANISER_TT_DELETE_IDEA,
        IDEAS_ORGANISER_TT_IMPORT_IDEA,
        IDEAS_ORGANISER_TT_EXPORT_IDEA,
        IDEAS_ORGANISER_TT_COMPACT_VIEW_IDEA,
        IDEAS_ORGANISER_NAME_COLUMN,
        IDEAS_ORGANISER_KEYWORD_COLUMN,
        IDEAS_ORGANISER_KEY_COLUMN,
        IDEAS_ORGANISER_TIME_SIG_COLUMN,
        IDEAS_ORGANISER_TEMPO_COLUMN,
        IDEAS_ORGANISER_INSTRUMENTS_COLUMN,
        IDEAS_ORGANISER_NUM_OF_BARS_COLUMN,
        IDEAS_ORGANISER_CREATION_DATE_COLUMN,
        IDEAS_ORGANISER_MODIFIED_DATE_COLUMN,
        IDEAS_ORGANISER_FILENAME_COLUMN,
        IDEAS_ORGANISER_CONTEXT_COPY,
        IDEAS_ORGANISER_CONTEXT_DUPLICATE,
        IDEAS_ORGANISER_CONTEXT_ADD_TO_SCORE,
        IDEAS_ORGANISER_CONTEXT_ADD_TO_LIBRARY,
        IDEAS_ORGANISER_CONTEXT_EXPORT,
        IDEAS_ORGANISER_CONTEXT_DELETE,
        IDEAS_ORGANISER_CONTEXT_EDIT_IDEA,
        IDEAS_ORGANISER_CONTEXT_EDIT_INFO,
        IDEAS_ORGANISER_CONTEXT_CHANGE_COLOUR
    }

    // The columns' DataPropertyName numbers.
    public enum ideasOrganiserColumnID
    {
        IDEAS_ORGANISER_COLUMN_NAME = 500,
        IDEAS_ORGANISER_COLUMN_KEYWORDS,
        IDEAS_ORGANISER_COLUMN_KEY,
        IDEAS_ORGANISER_COLUMN_TIME_SIG,
        IDEAS_ORGANISER_COLUMN_TEMPO,
        IDEAS_ORGANISER_COLUMN_INSTRUMENTS,
        IDEAS_ORGANISER_COLUMN_NUM_OF_BARS,
        IDEAS_ORGANISER_COLUMN_CREATION_DATE,
        IDEAS_ORGANISER_COLUMN_MODIFIED_DATE,
        IDEAS_ORGANISER_COLUMN_FILENAME,
        IDEAS_ORGANISER_COLUMN_ID
    }
}
