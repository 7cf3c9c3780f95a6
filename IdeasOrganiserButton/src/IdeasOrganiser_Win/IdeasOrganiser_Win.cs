/*
 * A native host drives this tool window: a grid of ideas, a preview bitmap beneath it, a filter
 * combo box and three source radio buttons. The host pushes captions, rows, selection, preview
 * images and saved layout in through the public methods. User actions go back out through function
 * pointers read from the host's callback table. While a host-driven change is being applied, the
 * m_Setting counter is nonzero, so the event handlers do not echo that change back. The expected
 * order is: construct, then Initialise (which swaps placeholder buttons for image buttons and
 * reads the source), then SetVisible.
 */
namespace IdeasOrganiser_Win {
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Reflection;
  using System.Resources;
  using System.Runtime.InteropServices;

	public partial class IdeasOrganiser_Win : Form
	{
    private     Button editPlaceholder;
    private     Button deletePlaceholder;
    private     Button importPlaceholder;
    private     Button exportPlaceholder;

    /// <summary>
    /// Host object whose first pointer-sized word addresses the table of functions that Slot reads.
    /// Every call back to the host passes this pointer as its first argument.
    /// </summary>
    private     unsafe IdeasOrganiserCallback *      callback;
    /// <summary>
    /// Native window passed to Show through HandleWrapper, so that this form is owned by the host
    /// window.
    /// </summary>
    private     unsafe HWND__ *                      m_OwnerHwnd;

    /// <summary>
    /// Labels for the add-to menu item, stored here rather than applied because
    /// UpdateRadioButtonStates picks one of them according to the listed source.
    /// </summary>
    private     String                        AddToScoreMenuString;
    private     String                        AddToLibraryMenuString;
    
    private     SplitContainer                splitContainer;
    private     DataGridView                  ideasDataGridView;
    private     PictureBox                    previewPictureBox;
    private     ComboBox                      filtercomboBox;
    private     Label                         filterLabel;
    private     RadioButton                   scoreRadioButton;
    private     RadioButton                   libraryRadioButton;
    private     RadioButton                   scoreAndLibraryRadioButton;
    private     ContextMenuStrip              m_ContextMenuStrip;

    private     ToolStripMenuItem             copyToolStripMenuItem;
    private     ToolStripMenuItem             duplicateToolStripMenuItem;
    private     ToolStripMenuItem             addToToolStripMenuItem;
    private     ToolStripMenuItem             deleteToolStripMenuItem;
    private     ToolStripMenuItem             exportToolStripMenuItem;
    private     ToolStripMenuItem             editIdeaToolStripMenuItem;
    private     ToolStripMenuItem             editIdeaInfoToolStripMenuItem;
    private     ToolStripMenuItem             editColourToolStripMenuItem;
    private     ToolStripSeparator            separatorToolStripMenuItem;

    private     Button compactViewPlaceholder;
    private     Button copyPlaceholder;
    private     Button capturePlaceholder;
    private     Button pastePlaceholder;
    private     Button editInfoPlaceholder;
    private     Button addToScorePlaceholder;
    private     Button addToLibraryPlaceholder;
    private     Button leftDummyPlaceholder;
    private     Button gap1DummyPlaceholder;
    private     Button gap2DummyPlaceholder;
    private     Button gap3DummyPlaceholder;
    private     Button gap4DummyPlaceholder;
    private     Button rightDummyPlaceholder;
    
    /// <summary>
    /// Image buttons created at run time, in the order they appear left to right. The gap and dummy
    /// ones are spacers with no Click handler.
    /// </summary>
    private     IdeasOrganiserButton.IdeasOrganiserButton leftDummyButton;
    private     IdeasOrganiserButton.IdeasOrganiserButton captureButton;
    private     IdeasOrganiserButton.IdeasOrganiserButton gap1Button;
    private     IdeasOrganiserButton.IdeasOrganiserButton copyButton;
    private     IdeasOrganiserButton.IdeasOrganiserButton pasteButton;
    private     IdeasOrganiserButton.IdeasOrganiserButton gap2Button;
    private     IdeasOrganiserButton.IdeasOrganiserButton editButton;
    private     IdeasOrganiserButton.IdeasOrganiserButton editInfoButton;
    private     IdeasOrganiserButton.IdeasOrganiserButton addToScoreButton;
    private     IdeasOrganiserButton.IdeasOrganiserButton addToLibraryButton;
    private     IdeasOrganiserButton.IdeasOrganiserButton deleteButton;
    private     IdeasOrganiserButton.IdeasOrganiserButton gap3Button;
    private     IdeasOrganiserButton.IdeasOrganiserButton importButton;
    private     IdeasOrganiserButton.IdeasOrganiserButton exportButton;
    private     IdeasOrganiserButton.IdeasOrganiserButton gap4Button;
    private     IdeasOrganiserButton.IdeasOrganiserButton compactViewButton;
    private     IdeasOrganiserButton.IdeasOrganiserButton rightDummyButton;
    private     DataGridViewTextBoxColumn idColumn;
    private     DataGridViewTextBoxColumn nameColumn;
    private     DataGridViewTextBoxColumn keywordsColumn;
    private     DataGridViewTextBoxColumn keyColumn;
    private     DataGridViewTextBoxColumn timeSigColumn;
    private     DataGridViewTextBoxColumn tempoColumn;
    private     DataGridViewTextBoxColumn instrumentsColumn;
    private     DataGridViewTextBoxColumn numberOfBarsColumn;
    private     DataGridViewTextBoxColumn dateCreatedColumn;
    private     DataGridViewTextBoxColumn dateModifiedColumn;
    private     DataGridViewTextBoxColumn locationColumn;

    private     System.ComponentModel.IContainer components;

    /// <summary>
    /// Running position for InitialiseButton. It starts at the left dummy placeholder and moves
    /// right by each new button's width.
    /// </summary>
    private Point buttonPos;
    /// <summary>
    /// Preview scale and stave positions from RefreshIdeaPreview, used to choose the vertical
    /// scroll. All three are zero when there is no preview.
    /// </summary>
    private float m_SusPerPixelVert;
    private int   m_TopStaveYSu;
    private int   m_BottomStaveYSu;            

    /// <summary>
    /// Grid column 0 holds the hidden id, so visible text and the current cell start at column 1.
    /// </summary>
    protected static int FirstVisibleColumnIndex = 1;
    /// <summary>
    /// Cell index of the hidden column that stores each row's data row index, written by AddIdea
    /// and read by GetDataRowIndexForGridRowIndex.
    /// </summary>
    protected static int IdeasGridIdColumnIndex = 0;

    /// <summary>
    /// Nesting count of host-driven updates. Each update increments it before touching a control
    /// and decrements it afterwards. Handlers report to the host only when it is zero, so it must
    /// return to zero after every update, including across FilterComboBeginUpdate and
    /// FilterComboEndUpdate.
    /// </summary>
    private Int32 m_Setting;
    /// <summary>
    /// Set just before the text is set from a list pick, so that the TextChanged caused by that
    /// assignment skips the debounce.
    /// </summary>
    private Boolean m_IgnoreNextTextChangedEvent;
    /// <summary>
    /// Polls the stopwatch after typing in the filter box, and is disabled again once the text has
    /// been sent.
    /// </summary>
    private System.Windows.Forms.Timer m_ComboChangeTimer;
		/// <summary>
		/// Restarted on every user edit of the filter text, so that it measures the time since the
		/// last keystroke.
		/// </summary>
		private System.Diagnostics.Stopwatch m_ComboChangeStopwatch;
		private System.Windows.Forms.ToolTip m_ButtonTooltips;

		/// <summary>
		/// Takes the host's callback object and owner window. The form starts hidden, and
		/// Initialise must still be called before it is used.
		/// </summary>
		public unsafe IdeasOrganiser_Win( IdeasOrganiserCallback * cb, HWND__ * owner )
		{
      callback = cb;
      m_OwnerHwnd = owner;
      m_SusPerPixelVert   = 0;
      m_TopStaveYSu       = 0;
      m_BottomStaveYSu    = 0;
			m_Setting           = 0;
      m_IgnoreNextTextChangedEvent = false;

			//
			// Required for Windows Form Designer support
			//
			try
			{
				// Raised during InitializeComponent so that events fired while controls are built,
				// such as the radio buttons' CheckedChanged, do not call the host.
				m_Setting ++;
				InitializeComponent();
				SetVisible( false );
				this.StartPosition=FormStartPosition.Manual;
				--m_Setting;
			}
			catch
			{
				// If designer setup throws, the partly built form is disposed before the exception
				// propagates to the caller.
				base.Dispose(true);
				throw;
			}
		}
    
    public void Initialise()
    {
      // Must run after construction, because the image buttons need the placeholders' positions.
      // It also reads the host's current source to set the radio buttons.
      SwapPlaceholdersForRealButtons();
      UpdateRadioButtonStates();
    }

    protected override CreateParams CreateParams
    {
      get
      {
        CreateParams cp = base.CreateParams;
        // Adds the drop-shadow window class style to the window class the form is created with.
        cp.ClassStyle |= 0x00020000;    // CS_DROPSHADOW
        
        return cp;
      }
    }
    
    public unsafe void SetPrefs( IdeasOrganiserPrefs * prefs )
    {
      // Prefs are applied only when the host marks them valid, otherwise the designer layout
      // stays. Slots 0 to 9 of colWidth and colPos map to the name through location columns, and
      // the hidden id column is never stored.
      if ( prefs != null && prefs->valid != 0 )
      {
        // Layout is suspended so that moving, resizing and column changes lay out once, at
        // ResumeLayout.
        SuspendLayout();
        SetDesktopLocation( prefs->viewX, prefs->viewY );
        // Sets ClientSize rather than Size, matching GetPrefs, which reads ClientSize, so a saved
        // and restored window keeps the same inner area.
        ClientSize = new System.Drawing.Size( prefs->viewW, prefs->viewH );
        nameColumn.Width                = prefs->colWidth[0];
        keywordsColumn.Width            = prefs->colWidth[1];
        keyColumn.Width                 = prefs->colWidth[2];
        timeSigColumn.Width             = prefs->colWidth[3];
        tempoColumn.Width               = prefs->colWidth[4];
        instrumentsColumn.Width         = prefs->colWidth[5];
        numberOfBarsColumn.Width        = prefs->colWidth[6];
        dateCreatedColumn.Width         = prefs->colWidth[7];
        dateModifiedColumn.Width        = prefs->colWidth[8];
        locationColumn.Width            = prefs->colWidth[9];

        nameColumn.DisplayIndex         = prefs->colPos[0];
        keywordsColumn.DisplayIndex     = prefs->colPos[1];
        keyColumn.DisplayIndex          = prefs->colPos[2];
        timeSigColumn.DisplayIndex      = prefs->colPos[3];
        tempoColumn.DisplayIndex        = prefs->colPos[4];
        instrumentsColumn.DisplayIndex  = prefs->colPos[5];
        numberOfBarsColumn.DisplayIndex = prefs->colPos[6];
        dateCreatedColumn.DisplayIndex  = prefs->colPos[7];
        dateModifiedColumn.DisplayIndex = prefs->colPos[8];
        locationColumn.DisplayIndex     = prefs->colPos[9];
        ResumeLayout(true);
        PerformLayout();
      }
    }

    public unsafe void GetPrefs( IdeasOrganiserPrefs * prefs )
    {
      // Writes the same slot mapping that SetPrefs reads. It does not set valid, which is left to
      // the caller.
      if ( prefs != null )
      {
        prefs->viewX    = DesktopLocation.X;
        prefs->viewY    = DesktopLocation.Y;
        prefs->viewW    = ClientSize.Width;
        prefs->viewH    = ClientSize.Height;
        prefs->colWidth[0]  = nameColumn.Width;
        prefs->colWidth[1]  = keywordsColumn.Width;
        prefs->colWidth[2]  = keyColumn.Width;
        prefs->colWidth[3]  = timeSigColumn.Width;
        prefs->colWidth[4]  = tempoColumn.Width;
        prefs->colWidth[5]  = instrumentsColumn.Width;
        prefs->colWidth[6]  = numberOfBarsColumn.Width;
        prefs->colWidth[7]  = dateCreatedColumn.Width;
        prefs->colWidth[8]  = dateModifiedColumn.Width;
        prefs->colWidth[9]  = locationColumn.Width;

        prefs->colPos[0]    = nameColumn.DisplayIndex;
        prefs->colPos[1]    = keywordsColumn.DisplayIndex;
        prefs->colPos[2]    = keyColumn.DisplayIndex;
        prefs->colPos[3]    = timeSigColumn.DisplayIndex;
        prefs->colPos[4]    = tempoColumn.DisplayIndex;
        prefs->colPos[5]    = instrumentsColumn.DisplayIndex;
        prefs->colPos[6]    = numberOfBarsColumn.DisplayIndex;
        prefs->colPos[7]    = dateCreatedColumn.DisplayIndex;
        prefs->colPos[8]    = dateModifiedColumn.DisplayIndex;
        prefs->colPos[9]    = locationColumn.DisplayIndex;
      }
    }
    
    public void SetOpacity( int alpha )
    {
      // alpha runs 0 to 255. For example, 128 gives 128 / 255.0, about 0.502, and 255 gives 1.0,
      // fully opaque.
      double    op    = alpha / 255.0;
      if ( op < 0.0 )
      {
        op    = 0.0;
      }
      else if ( op > 255.0 )
      {
        op    = 255.0;
      }
      Opacity   = op;
      
      // At full opacity the form is repainted in full.
      if ( alpha == 255 )
      {
        Invalidate();
      }
    }
    
    /// <summary>
    /// The host passes a one-byte boolean, hence the marshalling attribute. Showing always
    /// refreshes the source radio buttons first, even if the form is already visible.
    /// </summary>
    public unsafe void SetVisible( [MarshalAs(UnmanagedType.U1)] Boolean visible )
    {
      if ( visible )
      {
        UpdateRadioButtonStates();
        if ( !Visible )
        {
          // Wraps the native owner handle so that Show can make the host window the form's owner.
          // Focus goes to the filter box for typing.
          HandleWrapper   owner   = new HandleWrapper( m_OwnerHwnd );
          Show( owner );
          filtercomboBox.Focus();
        }
      }
      else
      {
        Hide();
      }
    }
    
    /// <summary>
    /// A nonzero hBmp replaces the preview and the stave data used for scrolling. A zero handle
    /// clears the image and resets the scale and staves to zero.
    /// </summary>
    public void RefreshIdeaPreview( System.IntPtr hBmp, float susPerPixelVert, int topStaveYSu, int bottomStaveYSu )
    {
      if ( hBmp != System.IntPtr.Zero )
      { 
        m_SusPerPixelVert = susPerPixelVert;
        m_TopStaveYSu     = topStaveYSu;
        m_BottomStaveYSu  = bottomStaveYSu;
        
        // The picture box is sized to the bitmap, and the panel's AutoScrollMinSize is set to that
        // size so that scroll bars appear when the bitmap is larger than the panel.
        Bitmap bitmap                 = Image.FromHbitmap( hBmp );
        previewPictureBox.Image       = bitmap;
        previewPictureBox.Width       = bitmap.Width;
        previewPictureBox.Height      = bitmap.Height;
        
        splitContainer.Panel2.AutoScrollMinSize = new Size( bitmap.Width, bitmap.Height );
        
        CentrePreviewImageInScrollingPanel();
      }
      else
      {
        m_SusPerPixelVert   = 0;
        m_TopStaveYSu       = 0;
        m_BottomStaveYSu    = 0;
        
        previewPictureBox.Image = null;
      }
    }
    
    /// <summary>
    /// str is a null-terminated UTF-16 string from the host. Each id sets one caption, header, menu
    /// text or tooltip, and ids not listed are ignored.
    /// </summary>
    public unsafe void SetUIString( IdeasOrganiserCallback.ideasOrganiserStringID id, char * str )
    {
      String    uiString    = new String(str);

      switch( id )
      {
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_FILTER_LABEL:
          filterLabel.Text                                              = uiString;
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_SCORE_RADIO:
          scoreRadioButton.Text                                         = uiString;
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_LIBRARY_RADIO:
          libraryRadioButton.Text                                       = uiString;
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_TT_EDIT_IDEA:
          m_ButtonTooltips.SetToolTip( editButton, uiString );
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_TT_DELETE_IDEA:
          m_ButtonTooltips.SetToolTip( deleteButton, uiString );
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_TT_IMPORT_IDEA:
          m_ButtonTooltips.SetToolTip( importButton, uiString );
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_TT_EXPORT_IDEA:
          m_ButtonTooltips.SetToolTip( exportButton, uiString );
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_NAME_COLUMN:
          nameColumn.HeaderText                                         = uiString;
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_KEYWORD_COLUMN:
          keywordsColumn.HeaderText                                     = uiString;
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_KEY_COLUMN:
          keyColumn.HeaderText                                          = uiString;
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_TIME_SIG_COLUMN:
          timeSigColumn.HeaderText                                      = uiString;
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_TEMPO_COLUMN:
          tempoColumn.HeaderText                                        = uiString;
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_INSTRUMENTS_COLUMN:
          instrumentsColumn.HeaderText                                  = uiString;
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_NUM_OF_BARS_COLUMN:
          numberOfBarsColumn.HeaderText                                 = uiString;
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_CREATION_DATE_COLUMN:
          dateCreatedColumn.HeaderText                                  = uiString;
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_MODIFIED_DATE_COLUMN:
          dateModifiedColumn.HeaderText                                 = uiString;
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_FILENAME_COLUMN:
          locationColumn.HeaderText                                     = uiString;
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_CONTEXT_COPY:
          copyToolStripMenuItem.Text                                    = uiString;
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_CONTEXT_ADD_TO_SCORE:
          // The add-to labels are only stored. The menu item's text is chosen from them in
          // UpdateRadioButtonStates.
          AddToScoreMenuString                                          = uiString;
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_CONTEXT_ADD_TO_LIBRARY:
          AddToLibraryMenuString                                        = uiString;
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_CONTEXT_EXPORT:
          exportToolStripMenuItem.Text                                  = uiString;
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_CONTEXT_DELETE:
          deleteToolStripMenuItem.Text                                  = uiString;
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_CONTEXT_EDIT_IDEA:
          editIdeaToolStripMenuItem.Text                                = uiString;
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_CONTEXT_EDIT_INFO:
          editIdeaInfoToolStripMenuItem.Text                            = uiString;
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_CONTEXT_CHANGE_COLOUR:
          editColourToolStripMenuItem.Text                              = uiString;
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_CAPTION:
          Text                                                          = uiString;
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_TT_COMPACT_VIEW_IDEA:
          m_ButtonTooltips.SetToolTip( compactViewButton, uiString );
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_CONTEXT_DUPLICATE:
          duplicateToolStripMenuItem.Text                               = uiString;
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_TT_COPY_IDEA:
          m_ButtonTooltips.SetToolTip( copyButton, uiString );
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_SCORE_AND_LIBRARY_RADIO:
          scoreAndLibraryRadioButton.Text                               = uiString;
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_TT_CAPTURE_IDEA:
          m_ButtonTooltips.SetToolTip( captureButton, uiString );
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_TT_PASTE_IDEA:
          m_ButtonTooltips.SetToolTip( pasteButton, uiString );
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_TT_EDIT_IDEA_INFO:
          m_ButtonTooltips.SetToolTip( editInfoButton, uiString );
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_TT_ADD_TO_SCORE:
          m_ButtonTooltips.SetToolTip( addToScoreButton, uiString );
          break;
        case IdeasOrganiserCallback.ideasOrganiserStringID.IDEAS_ORGANISER_TT_ADD_TO_LIBRARY:
          m_ButtonTooltips.SetToolTip( addToLibraryButton, uiString );
          break;
      }
    }
    
    /// <summary>
    /// Opens or closes the list only when it has items and its state differs, so an empty list is
    /// never dropped down.
    /// </summary>
    public void FilterComboShowDropDown( [MarshalAs(UnmanagedType.U1)] Boolean show )
    {
      ++m_Setting;
      if ( filtercomboBox.Items.Count != 0 && filtercomboBox.DroppedDown != show )
      {
        filtercomboBox.DroppedDown = show;
      }
      --m_Setting;
    }
    
    /// <summary>
    /// Leaves m_Setting raised until FilterComboEndUpdate, so calls must come in pairs, and any
    /// TextChanged during the batch is not reported.
    /// </summary>
    public void FilterComboBeginUpdate()
    {
      ++m_Setting;
      filtercomboBox.BeginUpdate();
    }

    public void FilterComboEndUpdate()
    {
      filtercomboBox.EndUpdate();
      --m_Setting;
    }
    
    public void FilterComboClearDropDown()
    {
      ++m_Setting;
      filtercomboBox.Items.Clear();
      --m_Setting;
    }

    public unsafe void FilterComboAddString( char * s )
    {
      String    str   = new String(s);      
      
      ++m_Setting;
      filtercomboBox.Items.Add( str );
      --m_Setting;
    }
    
    /// <summary>
    /// Replaces the edit text without reporting it back to the host. The selected index is cleared
    /// first so that the text is not tied to a list item. The caret is then placed after the last
    /// character with nothing selected.
    /// </summary>
    public unsafe void FilterComboSetEditContents( char * s )
    {
      String    contents  = new String(s);
      
      ++m_Setting;
      filtercomboBox.SelectedIndex      = -1;

      filtercomboBox.Text               = contents;
      filtercomboBox.SelectionStart     = contents.Length;
      filtercomboBox.SelectionLength    = 0;
      filtercomboBox.Cursor             = System.Windows.Forms.Cursors.IBeam;
      --m_Setting;
    }
    
    /// <summary>
    /// end is exclusive. For example, start 2 and end 5 selects three characters, from index 2 to
    /// index 4.
    /// </summary>
    public void FilterComboSelectEditText( int start, int end )
    {
      ++m_Setting;
      filtercomboBox.SelectionStart     = start;
      filtercomboBox.SelectionLength    = end - start;
      --m_Setting;
    }
    
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe Boolean FilterComboMenuContainsString( char * s )
    {
      Boolean   match   = false;
      
      String    contents  = new String(s);
      
      IEnumerator    myEnumerator = filtercomboBox.Items.GetEnumerator();
      if ( myEnumerator.MoveNext() )
      {
        do
        {
          String    item  = (String) myEnumerator.Current;
          
          if ( item.ToUpper().Contains( contents.ToUpper() ) )
          {
            match   = true;
            break;
          }
        }
        while ( myEnumerator.MoveNext() );
      }
      
      return match;
    }
    
    /// <summary>
    /// n is a data row index, which is mapped to the grid row currently showing it, because sorting
    /// moves rows. An unknown n does nothing. The current cell goes in the first visible column
    /// because the id column is hidden.
    /// </summary>
    public void SetSelectedIndex( int n )
    {
      int     gridRowIndex    = GetGridRowIndexForDataRowIndex( n );
      
      if ( gridRowIndex != -1 )
      {
        ++m_Setting;
        ideasDataGridView.CurrentCell   = ideasDataGridView[ FirstVisibleColumnIndex, gridRowIndex ];
        --m_Setting;
      }
    }
    
    /// <summary>
    /// Adds the row showing data row n to the selection without moving the current cell, so the
    /// host can build a multiple selection after SetSelectedIndex.
    /// </summary>
    public void AddIndexToSelection( int n )
    {
      int     gridRowIndex    = GetGridRowIndexForDataRowIndex( n );
      
      if ( gridRowIndex != -1 )
      {
        ++m_Setting;
        ideasDataGridView.Rows[ gridRowIndex ].Selected   = true;
        --m_Setting;
      }
    }

    public void ClearIdeas()
    {
      ++m_Setting;
      ideasDataGridView.Rows.Clear();
      --m_Setting;
    }

    /// <summary>
    /// Adds an idea at the end of the list. Its data row index is the number of ideas added before
    /// it since ClearIdeas, and texts[i] is the text of the column whose ideasOrganiserColumnID is
    /// 500 + i, name to location.
    /// </summary>
    public unsafe void AddIdea( char ** texts )
    {
      ++m_Setting;
      // Rows.Add returns the index of the new empty row, which is at the end because the grid does
      // not let the user add rows.
      DataGridViewRow   row   = ideasDataGridView.Rows[ ideasDataGridView.Rows.Add() ];

      row.Cells[ IdeasGridIdColumnIndex ].Value   = ideasDataGridView.Rows.Count - 1;
      for ( int i = FirstVisibleColumnIndex ; i < row.Cells.Count ; ++i )
      {
        // The column's DataPropertyName holds its numeric column id, and subtracting the name
        // column's id gives the texts slot. For example, keyColumn "502" reads texts[2]. Columns
        // are taken in collection order, so reordering on screen does not change the mapping.
        row.Cells[ i ].Value    = new String( texts[ GetExternalColumnID( ideasDataGridView.Columns[ i ] ) - IdeasOrganiserCallback.ideasOrganiserColumnID.IDEAS_ORGANISER_COLUMN_NAME ] );
      }
      --m_Setting;
    }

    /// <summary> 
    ///  Clean up any resources being used.
    /// </summary>
    protected override void Dispose( Boolean disposing )
    {
      // Disposing releases the container holding the context menu, tooltip and timer. The finally
      // block makes sure the base form is disposed even if that fails.
      if ( disposing )
      {
        try
        {
          if ( components != null )
          {
            components.Dispose();
          }
        }
        finally
        {
          base.Dispose( true );
        }
      }
      else
      {
        base.Dispose( false );
      }
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.editPlaceholder = new System.Windows.Forms.Button();
      this.deletePlaceholder = new System.Windows.Forms.Button();
      this.importPlaceholder = new System.Windows.Forms.Button();
      this.exportPlaceholder = new System.Windows.Forms.Button();
      this.splitContainer = new System.Windows.Forms.SplitContainer();
      this.ideasDataGridView = new System.Windows.Forms.DataGridView();
      this.idColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.nameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.keywordsColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.keyColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.timeSigColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.tempoColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.instrumentsColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.numberOfBarsColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dateCreatedColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dateModifiedColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.locationColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.m_ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.duplicateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.addToToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.exportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.separatorToolStripMenuItem = new System.Windows.Forms.ToolStripSeparator();
      this.editIdeaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.editIdeaInfoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.editColourToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.previewPictureBox = new System.Windows.Forms.PictureBox();
      this.filtercomboBox = new System.Windows.Forms.ComboBox();
      this.filterLabel = new System.Windows.Forms.Label();
      this.scoreRadioButton = new System.Windows.Forms.RadioButton();
      this.libraryRadioButton = new System.Windows.Forms.RadioButton();
      this.scoreAndLibraryRadioButton = new System.Windows.Forms.RadioButton();
      this.compactViewPlaceholder = new System.Windows.Forms.Button();
      this.copyPlaceholder = new System.Windows.Forms.Button();
      this.capturePlaceholder = new System.Windows.Forms.Button();
      this.pastePlaceholder = new System.Windows.Forms.Button();
      this.editInfoPlaceholder = new System.Windows.Forms.Button();
      this.addToScorePlaceholder = new System.Windows.Forms.Button();
      this.addToLibraryPlaceholder = new System.Windows.Forms.Button();
      this.leftDummyPlaceholder = new System.Windows.Forms.Button();
      this.gap1DummyPlaceholder = new System.Windows.Forms.Button();
      this.gap2DummyPlaceholder = new System.Windows.Forms.Button();
      this.gap3DummyPlaceholder = new System.Windows.Forms.Button();
      this.gap4DummyPlaceholder = new System.Windows.Forms.Button();
      this.rightDummyPlaceholder = new System.Windows.Forms.Button();
      this.m_ButtonTooltips = new System.Windows.Forms.ToolTip(this.components);
      this.m_ComboChangeTimer = new System.Windows.Forms.Timer(this.components);
      this.splitContainer.Panel1.SuspendLayout();
      this.splitContainer.Panel2.SuspendLayout();
      this.splitContainer.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.ideasDataGridView)).BeginInit();
      this.m_ContextMenuStrip.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.previewPictureBox)).BeginInit();
      this.SuspendLayout();
      // 
      // editPlaceholder
      // 
      this.editPlaceholder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.editPlaceholder.FlatAppearance.BorderSize = 0;
      this.editPlaceholder.Location = new System.Drawing.Point(170, 408);
      this.editPlaceholder.Name = "editPlaceholder";
      this.editPlaceholder.Size = new System.Drawing.Size(39, 19);
      this.editPlaceholder.TabIndex = 0;
      this.editPlaceholder.Text = "edit";
      this.editPlaceholder.UseVisualStyleBackColor = true;
      // 
      // deletePlaceholder
      // 
      this.deletePlaceholder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.deletePlaceholder.Location = new System.Drawing.Point(350, 408);
      this.deletePlaceholder.Name = "deletePlaceholder";
      this.deletePlaceholder.Size = new System.Drawing.Size(26, 19);
      this.deletePlaceholder.TabIndex = 1;
      this.deletePlaceholder.Text = "Delete...";
      // 
      // importPlaceholder
      // 
      this.importPlaceholder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.importPlaceholder.Location = new System.Drawing.Point(429, 408);
      this.importPlaceholder.Name = "importPlaceholder";
      this.importPlaceholder.Size = new System.Drawing.Size(24, 19);
      this.importPlaceholder.TabIndex = 2;
      this.importPlaceholder.Text = "Import...";
      // 
      // exportPlaceholder
      // 
      this.exportPlaceholder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.exportPlaceholder.Location = new System.Drawing.Point(457, 408);
      this.exportPlaceholder.Name = "exportPlaceholder";
      this.exportPlaceholder.Size = new System.Drawing.Size(23, 19);
      this.exportPlaceholder.TabIndex = 3;
      this.exportPlaceholder.Text = "Export...";
      // 
      // splitContainer
      // 
      this.splitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
      this.splitContainer.Location = new System.Drawing.Point(8, 42);
      this.splitContainer.Name = "splitContainer";
      this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
      // 
      // splitContainer.Panel1
      // 
      this.splitContainer.Panel1.Controls.Add(this.ideasDataGridView);
      this.splitContainer.Panel1.RightToLeft = RightToLeft.No;
      // 
      // splitContainer.Panel2
      // 
      this.splitContainer.Panel2.AutoScroll = true;
      this.splitContainer.Panel2.BackColor = System.Drawing.Color.White;
      this.splitContainer.Panel2.BackgroundImageLayout = ImageLayout.None;
      this.splitContainer.Panel2.Controls.Add(this.previewPictureBox);
      this.splitContainer.Panel2.Click += new System.EventHandler(
					this.previewPictureBox_Click);
      this.splitContainer.Panel2.Resize += new System.EventHandler(
					this.splitContainer_Panel2_Resize);
      this.splitContainer.Size = new System.Drawing.Size(583, 336);
      this.splitContainer.SplitterDistance = 172;
      this.splitContainer.TabIndex = 4;
      // 
      // ideasDataGridView
      // 
      this.ideasDataGridView.AllowUserToAddRows = false;
      this.ideasDataGridView.AllowUserToDeleteRows = false;
      this.ideasDataGridView.AllowUserToOrderColumns = true;
      this.ideasDataGridView.AllowUserToResizeRows = false;
      this.ideasDataGridView.BackgroundColor = System.Drawing.Color.White;
      this.ideasDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.idColumn,
            this.nameColumn,
            this.keywordsColumn,
            this.keyColumn,
            this.timeSigColumn,
            this.tempoColumn,
            this.instrumentsColumn,
            this.numberOfBarsColumn,
            this.dateCreatedColumn,
            this.dateModifiedColumn,
            this.locationColumn});
      this.ideasDataGridView.ContextMenuStrip = this.m_ContextMenuStrip;
      this.ideasDataGridView.Dock = DockStyle.Fill;
      this.ideasDataGridView.Location = new System.Drawing.Point(0, 0);
      this.ideasDataGridView.Name = "ideasDataGridView";
      this.ideasDataGridView.RowHeadersVisible = false;
      this.ideasDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.ideasDataGridView.Size = new System.Drawing.Size(583, 172);
      this.ideasDataGridView.TabIndex = 9;
      this.ideasDataGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.ideasDataGridView_CellValueChanged);
      this.ideasDataGridView.SortCompare += new System.Windows.Forms.DataGridViewSortCompareEventHandler(this.ideasDataGridView_SortCompare);
      this.ideasDataGridView.SelectionChanged += new System.EventHandler(this.ideasDataGridView_SelectionChanged);
      this.ideasDataGridView.CellContentClick += new DataGridViewCellEventHandler(ideasDataGridView_CellContentClick);
      // 
      // idColumn
      // 
      this.idColumn.DataPropertyName = "510";
      this.idColumn.HeaderText = "id";
      this.idColumn.MinimumWidth = 2;
      this.idColumn.Name = "idColumn";
      this.idColumn.ReadOnly = true;
      this.idColumn.Resizable = DataGridViewTriState.False;
      this.idColumn.Visible = false;
      this.idColumn.Width = 2;
      // 
      // nameColumn
      // 
      this.nameColumn.DataPropertyName = "500";
      this.nameColumn.HeaderText = "name";
      this.nameColumn.Name = "nameColumn";
      // 
      // keywordsColumn
      // 
      this.keywordsColumn.DataPropertyName = "501";
      this.keywordsColumn.HeaderText = "keywords";
      this.keywordsColumn.Name = "keywordsColumn";
      // 
      // keyColumn
      // 
      this.keyColumn.DataPropertyName = "502";
      this.keyColumn.HeaderText = "key";
      this.keyColumn.Name = "keyColumn";
      this.keyColumn.ReadOnly = true;
      // 
      // timeSigColumn
      // 
      this.timeSigColumn.DataPropertyName = "503";
      this.timeSigColumn.HeaderText = "time sig";
      this.timeSigColumn.Name = "timeSigColumn";
      this.timeSigColumn.ReadOnly = true;
      // 
      // tempoColumn
      // 
      this.tempoColumn.DataPropertyName = "504";
      this.tempoColumn.HeaderText = "tempo";
      this.tempoColumn.Name = "tempoColumn";
      this.tempoColumn.ReadOnly = true;
      // 
      // instrumentsColumn
      // 
      this.instrumentsColumn.DataPropertyName = "505";
      this.instrumentsColumn.HeaderText = "instruments";
      this.instrumentsColumn.Name = "instrumentsColumn";
      this.instrumentsColumn.ReadOnly = true;
      // 
      // numberOfBarsColumn
      // 
      this.numberOfBarsColumn.DataPropertyName = "506";
      this.numberOfBarsColumn.HeaderText = "no. of bars";
      this.numberOfBarsColumn.Name = "numberOfBarsColumn";
      this.numberOfBarsColumn.ReadOnly = true;
      // 
      // dateCreatedColumn
      // 
      this.dateCreatedColumn.DataPropertyName = "507";
      this.dateCreatedColumn.HeaderText = "created";
      this.dateCreatedColumn.Name = "dateCreatedColumn";
      this.dateCreatedColumn.ReadOnly = true;
      // 
      // dateModifiedColumn
      // 
      this.dateModifiedColumn.DataPropertyName = "508";
      this.dateModifiedColumn.HeaderText = "Modified";
      this.dateModifiedColumn.Name = "dateModifiedColumn";
      this.dateModifiedColumn.ReadOnly = true;
      // 
      // locationColumn
      // 
      this.locationColumn.DataPropertyName = "509";
      this.locationColumn.HeaderText = "location";
      this.locationColumn.Name = "locationColumn";
      this.locationColumn.ReadOnly = true;
      // 
      // m_ContextMenuStrip
      // 
      this.m_ContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyToolStripMenuItem,
            this.duplicateToolStripMenuItem,
            this.addToToolStripMenuItem,
            this.exportToolStripMenuItem,
            this.deleteToolStripMenuItem,
            this.separatorToolStripMenuItem,
            this.editIdeaToolStripMenuItem,
            this.editIdeaInfoToolStripMenuItem,
            this.editColourToolStripMenuItem});
      this.m_ContextMenuStrip.Name = "contextMenuStrip";
      this.m_ContextMenuStrip.Size = new System.Drawing.Size(144, 186);
      this.m_ContextMenuStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuStrip_ItemClicked);
      // 
      // copyToolStripMenuItem
      // 
      this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
      this.copyToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
      this.copyToolStripMenuItem.Tag = "500";
      this.copyToolStripMenuItem.Text = "copy";
      // 
      // duplicateToolStripMenuItem
      // 
      this.duplicateToolStripMenuItem.Name = "duplicateToolStripMenuItem";
      this.duplicateToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
      this.duplicateToolStripMenuItem.Tag = "501";
      this.duplicateToolStripMenuItem.Text = "duplicate";
      // 
      // addToToolStripMenuItem
      // 
      this.addToToolStripMenuItem.Name = "addToToolStripMenuItem";
      this.addToToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
      this.addToToolStripMenuItem.Tag = "502";
      this.addToToolStripMenuItem.Text = "add to";
      // 
      // exportToolStripMenuItem
      // 
      this.exportToolStripMenuItem.Name = "exportToolStripMenuItem";
      this.exportToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
      this.exportToolStripMenuItem.Tag = "503";
      this.exportToolStripMenuItem.Text = "export";
      // 
      // deleteToolStripMenuItem
      // 
      this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
      this.deleteToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
      this.deleteToolStripMenuItem.Tag = "504";
      this.deleteToolStripMenuItem.Text = "delete";
      // 
      // separatorToolStripMenuItem
      // 
      this.separatorToolStripMenuItem.Name = "separatorToolStripMenuItem";
      this.separatorToolStripMenuItem.Size = new System.Drawing.Size(140, 6);
      // 
      // editIdeaToolStripMenuItem
      // 
      this.editIdeaToolStripMenuItem.Name = "editIdeaToolStripMenuItem";
      this.editIdeaToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
      this.editIdeaToolStripMenuItem.Tag = "505";
      this.editIdeaToolStripMenuItem.Text = "edit idea";
      // 
      // editIdeaInfoToolStripMenuItem
      // 
      this.editIdeaInfoToolStripMenuItem.Name = "editIdeaInfoToolStripMenuItem";
      this.editIdeaInfoToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
      this.editIdeaInfoToolStripMenuItem.Tag = "506";
      this.editIdeaInfoToolStripMenuItem.Text = "edit idea info";
      // 
      // editColourToolStripMenuItem
      // 
      this.editColourToolStripMenuItem.Name = "editColourToolStripMenuItem";
      this.editColourToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
      this.editColourToolStripMenuItem.Tag = "507";
      this.editColourToolStripMenuItem.Text = "edit colour";
      // 
      // previewPictureBox
      // 
      this.previewPictureBox.Anchor = AnchorStyles.None;
      this.previewPictureBox.ImageLocation = "";
      this.previewPictureBox.Location = new System.Drawing.Point(72, 22);
      this.previewPictureBox.Margin = new System.Windows.Forms.Padding(0);
      this.previewPictureBox.Name = "previewPictureBox";
      this.previewPictureBox.Size = new System.Drawing.Size(40, 40);
      this.previewPictureBox.TabIndex = 0;
      this.previewPictureBox.TabStop = false;
      this.previewPictureBox.Click += new System.EventHandler(this.previewPictureBox_Click);
      // 
      // filtercomboBox
      // 
      this.filtercomboBox.FormattingEnabled = true;
      this.filtercomboBox.Location = new System.Drawing.Point(77, 12);
      this.filtercomboBox.MaxDropDownItems = 20;
      this.filtercomboBox.Name = "filtercomboBox";
      this.filtercomboBox.Size = new System.Drawing.Size(182, 21);
      this.filtercomboBox.TabIndex = 5;
      this.filtercomboBox.SelectionChangeCommitted += new System.EventHandler(this.filtercomboBox_SelectionChangeCommitted);
      this.filtercomboBox.SelectedIndexChanged += new System.EventHandler(this.filtercomboBox_SelectedIndexChanged);
      this.filtercomboBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.filtercomboBox_KeyDown);
      this.filtercomboBox.TextChanged += new System.EventHandler(this.filtercomboBox_TextChanged);
      // 
      // filterLabel
      // 
      this.filterLabel.AutoSize = true;
      this.filterLabel.Location = new System.Drawing.Point(12, 15);
      this.filterLabel.Name = "filterLabel";
      this.filterLabel.Size = new System.Drawing.Size(35, 13);
      this.filterLabel.TabIndex = 6;
      this.filterLabel.Text = "label1";
      // 
      // scoreRadioButton
      // 
      this.scoreRadioButton.AutoSize = true;
      this.scoreRadioButton.Location = new System.Drawing.Point(285, 16);
      this.scoreRadioButton.Name = "scoreRadioButton";
      this.scoreRadioButton.Size = new System.Drawing.Size(85, 17);
      this.scoreRadioButton.TabIndex = 7;
      this.scoreRadioButton.Text = "radioButton1";
      this.scoreRadioButton.UseVisualStyleBackColor = true;
      this.scoreRadioButton.CheckedChanged += new System.EventHandler(this.scoreOrLibraryRadioButton_CheckedChanged);
      // 
      // libraryRadioButton
      // 
      this.libraryRadioButton.AutoSize = true;
      this.libraryRadioButton.Location = new System.Drawing.Point(371, 16);
      this.libraryRadioButton.Name = "libraryRadioButton";
      this.libraryRadioButton.Size = new System.Drawing.Size(85, 17);
      this.libraryRadioButton.TabIndex = 8;
      this.libraryRadioButton.Text = "radioButton2";
      this.libraryRadioButton.UseVisualStyleBackColor = true;
      this.libraryRadioButton.CheckedChanged += new System.EventHandler(this.scoreOrLibraryRadioButton_CheckedChanged);
      // 
      // scoreAndLibraryRadioButton
      // 
      this.scoreAndLibraryRadioButton.AutoSize = true;
      this.scoreAndLibraryRadioButton.Location = new System.Drawing.Point(457, 16);
      this.scoreAndLibraryRadioButton.Name = "scoreAndLibraryRadioButton";
      this.scoreAndLibraryRadioButton.Size = new System.Drawing.Size(85, 17);
      this.scoreAndLibraryRadioButton.TabIndex = 8;
      this.scoreAndLibraryRadioButton.Text = "radioButton3";
      this.scoreAndLibraryRadioButton.UseVisualStyleBackColor = true;
      this.scoreAndLibraryRadioButton.CheckedChanged += new System.EventHandler(this.scoreOrLibraryRadioButton_CheckedChanged);
      // 
      // compactViewPlaceholder
      // 
      this.compactViewPlaceholder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.compactViewPlaceholder.Location = new System.Drawing.Point(504, 408);
      this.compactViewPlaceholder.Name = "compactViewPlaceholder";
      this.compactViewPlaceholder.Size = new System.Drawing.Size(47, 19);
      this.compactViewPlaceholder.TabIndex = 9;
      this.compactViewPlaceholder.Text = "Compact view";
      // 
      // copyPlaceholder
      // 
      this.copyPlaceholder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.copyPlaceholder.Location = new System.Drawing.Point(70, 408);
      this.copyPlaceholder.Name = "copyPlaceholder";
      this.copyPlaceholder.Size = new System.Drawing.Size(33, 19);
      this.copyPlaceholder.TabIndex = 10;
      this.copyPlaceholder.Text = "copy";
      this.copyPlaceholder.UseVisualStyleBackColor = true;
      // 
      // capturePlaceholder
      // 
      this.capturePlaceholder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.capturePlaceholder.FlatAppearance.BorderSize = 0;
      this.capturePlaceholder.Location = new System.Drawing.Point(22, 408);
      this.capturePlaceholder.Name = "capturePlaceholder";
      this.capturePlaceholder.Size = new System.Drawing.Size(25, 19);
      this.capturePlaceholder.TabIndex = 11;
      this.capturePlaceholder.Text = "capture";
      this.capturePlaceholder.UseVisualStyleBackColor = true;
      // 
      // pastePlaceholder
      // 
      this.pastePlaceholder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.pastePlaceholder.Location = new System.Drawing.Point(113, 408);
      this.pastePlaceholder.Name = "pastePlaceholder";
      this.pastePlaceholder.Size = new System.Drawing.Size(33, 19);
      this.pastePlaceholder.TabIndex = 12;
      this.pastePlaceholder.Text = "paste";
      this.pastePlaceholder.UseVisualStyleBackColor = true;
      // 
      // editInfoPlaceholder
      // 
      this.editInfoPlaceholder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.editInfoPlaceholder.FlatAppearance.BorderSize = 0;
      this.editInfoPlaceholder.Location = new System.Drawing.Point(215, 406);
      this.editInfoPlaceholder.Name = "editInfoPlaceholder";
      this.editInfoPlaceholder.Size = new System.Drawing.Size(39, 19);
      this.editInfoPlaceholder.TabIndex = 13;
      this.editInfoPlaceholder.Text = "edit info";
      this.editInfoPlaceholder.UseVisualStyleBackColor = true;
      // 
      // addToScorePlaceholder
      // 
      this.addToScorePlaceholder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.addToScorePlaceholder.FlatAppearance.BorderSize = 0;
      this.addToScorePlaceholder.Location = new System.Drawing.Point(260, 408);
      this.addToScorePlaceholder.Name = "addToScorePlaceholder";
      this.addToScorePlaceholder.Size = new System.Drawing.Size(39, 19);
      this.addToScorePlaceholder.TabIndex = 14;
      this.addToScorePlaceholder.Text = "addToScore";
      this.addToScorePlaceholder.UseVisualStyleBackColor = true;
      // 
      // addToLibraryPlaceholder
      // 
      this.addToLibraryPlaceholder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.addToLibraryPlaceholder.FlatAppearance.BorderSize = 0;
      this.addToLibraryPlaceholder.Location = new System.Drawing.Point(305, 408);
      this.addToLibraryPlaceholder.Name = "addToLibraryPlaceholder";
      this.addToLibraryPlaceholder.Size = new System.Drawing.Size(39, 19);
      this.addToLibraryPlaceholder.TabIndex = 15;
      this.addToLibraryPlaceholder.Text = "addToLibrary";
      this.addToLibraryPlaceholder.UseVisualStyleBackColor = true;
      // 
      // leftDummyPlaceholder
      // 
      this.leftDummyPlaceholder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.leftDummyPlaceholder.FlatAppearance.BorderSize = 0;
      this.leftDummyPlaceholder.Location = new System.Drawing.Point(8, 384);
      this.leftDummyPlaceholder.Name = "leftDummyPlaceholder";
      this.leftDummyPlaceholder.Size = new System.Drawing.Size(11, 19);
      this.leftDummyPlaceholder.TabIndex = 16;
      this.leftDummyPlaceholder.UseVisualStyleBackColor = true;
      // 
      // gap1DummyPlaceholder
      // 
      this.gap1DummyPlaceholder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.gap1DummyPlaceholder.FlatAppearance.BorderSize = 0;
      this.gap1DummyPlaceholder.Location = new System.Drawing.Point(53, 406);
      this.gap1DummyPlaceholder.Name = "gap1DummyPlaceholder";
      this.gap1DummyPlaceholder.Size = new System.Drawing.Size(11, 19);
      this.gap1DummyPlaceholder.TabIndex = 17;
      this.gap1DummyPlaceholder.UseVisualStyleBackColor = true;
      // 
      // gap2DummyPlaceholder
      // 
      this.gap2DummyPlaceholder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.gap2DummyPlaceholder.FlatAppearance.BorderSize = 0;
      this.gap2DummyPlaceholder.Location = new System.Drawing.Point(153, 406);
      this.gap2DummyPlaceholder.Name = "gap2DummyPlaceholder";
      this.gap2DummyPlaceholder.Size = new System.Drawing.Size(11, 19);
      this.gap2DummyPlaceholder.TabIndex = 18;
      this.gap2DummyPlaceholder.UseVisualStyleBackColor = true;
      // 
      // gap3DummyPlaceholder
      // 
      this.gap3DummyPlaceholder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.gap3DummyPlaceholder.FlatAppearance.BorderSize = 0;
      this.gap3DummyPlaceholder.Location = new System.Drawing.Point(412, 406);
      this.gap3DummyPlaceholder.Name = "gap3DummyPlaceholder";
      this.gap3DummyPlaceholder.Size = new System.Drawing.Size(11, 19);
      this.gap3DummyPlaceholder.TabIndex = 19;
      this.gap3DummyPlaceholder.UseVisualStyleBackColor = true;
      // 
      // gap4DummyPlaceholder
      // 
      this.gap4DummyPlaceholder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.gap4DummyPlaceholder.FlatAppearance.BorderSize = 0;
      this.gap4DummyPlaceholder.Location = new System.Drawing.Point(486, 408);
      this.gap4DummyPlaceholder.Name = "gap4DummyPlaceholder";
      this.gap4DummyPlaceholder.Size = new System.Drawing.Size(11, 19);
      this.gap4DummyPlaceholder.TabIndex = 20;
      this.gap4DummyPlaceholder.UseVisualStyleBackColor = true;
      // 
      // rightDummyPlaceholder
      // 
      this.rightDummyPlaceholder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.rightDummyPlaceholder.FlatAppearance.BorderSize = 0;
      this.rightDummyPlaceholder.Location = new System.Drawing.Point(557, 406);
      this.rightDummyPlaceholder.Name = "rightDummyPlaceholder";
      this.rightDummyPlaceholder.Size = new System.Drawing.Size(11, 19);
      this.rightDummyPlaceholder.TabIndex = 20;
      this.rightDummyPlaceholder.UseVisualStyleBackColor = true;
      // 
      // m_ComboChangeTimer
      // 
      this.m_ComboChangeTimer.Tick += new System.EventHandler(this.m_ComboChangeTimer_Tick);
      // 
      // IdeasOrganiser_Win
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(603, 437);
      this.Controls.Add(this.rightDummyPlaceholder);
      this.Controls.Add(this.gap4DummyPlaceholder);
      this.Controls.Add(this.gap3DummyPlaceholder);
      this.Controls.Add(this.gap2DummyPlaceholder);
      this.Controls.Add(this.gap1DummyPlaceholder);
      this.Controls.Add(this.addToLibraryPlaceholder);
      this.Controls.Add(this.leftDummyPlaceholder);
      this.Controls.Add(this.addToScorePlaceholder);
      this.Controls.Add(this.editInfoPlaceholder);
      this.Controls.Add(this.pastePlaceholder);
      this.Controls.Add(this.libraryRadioButton);
      this.Controls.Add(this.capturePlaceholder);
      this.Controls.Add(this.scoreRadioButton);
      this.Controls.Add(this.scoreAndLibraryRadioButton);
      this.Controls.Add(this.filterLabel);
      this.Controls.Add(this.copyPlaceholder);
      this.Controls.Add(this.filtercomboBox);
      this.Controls.Add(this.compactViewPlaceholder);
      this.Controls.Add(this.splitContainer);
      this.Controls.Add(this.importPlaceholder);
      this.Controls.Add(this.deletePlaceholder);
      this.Controls.Add(this.exportPlaceholder);
      this.Controls.Add(this.editPlaceholder);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(485, 360);
      this.Name = "IdeasOrganiser_Win";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
      this.Text = "title goes here";
      this.Load += new System.EventHandler(this.IdeasOrganiser_Win_Load);
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.IdeasOrganiser_Win_FormClosing);
      this.splitContainer.Panel1.ResumeLayout(false);
      this.splitContainer.Panel2.ResumeLayout(false);
      this.splitContainer.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.ideasDataGridView)).EndInit();
      this.m_ContextMenuStrip.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.previewPictureBox)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    //***************************************************************************************

    private void CentrePreviewImageInScrollingPanel()
    {
      // Places the preview in the scrolling panel: centred in each direction where it fits,
      // otherwise pinned to the edge and scrolled.
      int     imageWidth  = previewPictureBox.Width;
      int     imageHeight = previewPictureBox.Height;
      
      Size    panelSize   = splitContainer.Panel2.ClientSize;
      int     panelWidth  = panelSize.Width;
      int     panelHeight = panelSize.Height;
      
      // For example, a 300-pixel panel and a 200-pixel image give x = 50. An image wider than the
      // panel gives a negative value, so it is pinned at 0.
      int     x           = (panelWidth - imageWidth) / 2;
      if ( x < 0 )
      {
        x     = 0;
      }
      
      int     y           = (panelHeight - imageHeight) / 2;
      int     scrollPos   = 0;
      if ( y < 0 )
      {
        y     = 0;
        
        // Stave positions in su count upward from the image bottom, so subtracting from
        // imageHeight gives pixel rows from the top, with a 128 su margin. For example, height
        // 400, 4 su per pixel, top 1000 and bottom 200 give topPos 118 and botPos 382.
        int     topPos  = imageHeight - (int) ((m_TopStaveYSu + 128) / m_SusPerPixelVert);
        int     botPos  = imageHeight - (int) ((m_BottomStaveYSu - 128) / m_SusPerPixelVert);
        
        // If the staves fit, they are centred. For example, with a panel 300 high, (382 + 118) / 2
        // - 150 = 100. With a panel 200 high they do not fit: the else branch gives -100 - 250 +
        // 400 = 50, but botPos 382 > 250, so the scroll falls back to topPos, 118.
        if ( (botPos - topPos) < panelHeight )
        {
          scrollPos   = (botPos + topPos) / 2 - panelHeight / 2;
        }
        else
        {
          scrollPos   = - panelHeight / 2 - (int) (m_TopStaveYSu / m_SusPerPixelVert) + imageHeight;
          if ( scrollPos < 0 || botPos > scrollPos + panelHeight )
          {
            scrollPos   = topPos;
          }
        }
      }

      // AutoScrollPosition reads back as negative offsets, so adding it converts x and y to the
      // panel's scrolled coordinates. Setting it takes a positive distance to scroll down.
      Point   p       = splitContainer.Panel2.AutoScrollPosition;
      
      previewPictureBox.Location                  = new Point( p.X + x, p.Y + y );
      splitContainer.Panel2.AutoScrollPosition    = new Point( 0, scrollPos );
    }
    
    //**********************************************************************
    //UI EVENT HANDLERS
    //**********************************************************************
    private void ideasDataGridView_SelectionChanged( object sender, EventArgs e )
    {
      // Only user selection changes go to the host. Selections made by SetSelectedIndex,
      // AddIndexToSelection or a refill are ignored.
      if ( m_Setting == 0 )
      {
        OnIdeasGridSelectionChanged();
      }
    }
    
    /// <summary>
    /// Reads the id AddIdea stored in the row's hidden cell. Returns -1 for a row index past the
    /// end or a row with no id.
    /// </summary>
    private int GetDataRowIndexForGridRowIndex( int gridRowIndex )
    {
      // The data row index is not always the same as the grid row index
      if ( gridRowIndex >= ideasDataGridView.Rows.Count )
      {
        return -1;
      }
      DataGridViewRow gridRow   = ideasDataGridView.Rows[gridRowIndex];
          
      if ( IdeasGridIdColumnIndex >= gridRow.Cells.Count )
      {
        return -1;
      }
      DataGridViewCell gridCell  = gridRow.Cells[IdeasGridIdColumnIndex];
      
      if ( gridCell.Value == null )
      {
        return -1;
      }
          
      // The cell holds a boxed int from AddIdea. Converting through its text also accepts a value
      // the grid holds as a string.
      return System.Convert.ToInt32( gridCell.Value.ToString() );
    }
    
    /// <summary>
    /// Linear search for the row whose stored id equals dataRowIndex. For example, after sorting,
    /// data row 0 may be shown at grid row 5. Ids run from 0 to Rows.Count - 1, which is why an
    /// index outside that range returns -1 immediately.
    /// </summary>
    private int GetGridRowIndexForDataRowIndex( int dataRowIndex )
    {
      // The grid row index is not always the same as the data row index
      if ( dataRowIndex < 0 || dataRowIndex >= ideasDataGridView.Rows.Count )
      {
        return -1;
      }
      int         gridRowIndex;

      for ( gridRowIndex = 0 ; gridRowIndex < ideasDataGridView.Rows.Count ; ++gridRowIndex )
      {
        if ( GetDataRowIndexForGridRowIndex( gridRowIndex ) == dataRowIndex )
        {
          return gridRowIndex;
        }
      }
      return -1;
    }
    
    /// <summary>
    /// Each column's DataPropertyName holds its id as text, from "500" for the name column to "509"
    /// for location and "510" for the hidden id. The grid is filled row by row rather than bound to
    /// data.
    /// </summary>
    private IdeasOrganiserCallback.ideasOrganiserColumnID GetExternalColumnID( DataGridViewColumn column )
    {
      return (IdeasOrganiserCallback.ideasOrganiserColumnID) System.Convert.ToInt32( column.DataPropertyName );
    }
    
    private void splitContainer_Panel2_Resize(object sender, EventArgs e)
    {
    }

		/// <summary>
		/// Returns the resource bitmap's stored size, before the DPI scaling
		/// CreateBitmapFromResource applies. A null name gives an empty size.
		/// </summary>
		private Size GetBitmapSize(String strRes)
		{
			Bitmap bitmap;
			Size   size = new Size();
			if (strRes != null)
			{
				ResourceManager manager = new ResourceManager("IdeasOrganiser_Win.bitmaps", Assembly.GetExecutingAssembly());
				bitmap = manager.GetObject(strRes) as Bitmap;
				size = bitmap.Size;
				if (bitmap != null) bitmap.Dispose();
			}
			return size;
		}

		/// <summary>
		/// Loads a named bitmap from the assembly's bitmaps resource and scales it to the screen
		/// DPI. At 96 DPI the bitmap is returned unchanged, and a null or unknown name gives null.
		/// </summary>
		private unsafe Bitmap CreateBitmapFromResource(String strRes)
		{
			if (strRes == null) return null;
			ResourceManager manager = new ResourceManager("IdeasOrganiser_Win.bitmaps", Assembly.GetExecutingAssembly());
      
			Bitmap bitmap = manager.GetObject(strRes) as Bitmap;
			if (bitmap != null)
			{
				// A Graphics for the null window handle gives the screen's device context. The two
				// GetDeviceCaps queries read its horizontal and vertical DPI, and the context is
				// released straight away.
				Graphics graphics = Graphics.FromHwnd(System.IntPtr.Zero);
				if (graphics != null)
				{
					System.IntPtr hDC = graphics.GetHdc();
					int dpiX = Module1.GetDeviceCaps((HDC__ *)hDC.ToPointer(), 88);
					int dpiY = Module1.GetDeviceCaps((HDC__ *)hDC.ToPointer(), 90);
					graphics.ReleaseHdc(hDC);
					graphics.Dispose();
					if ((dpiX != 96) || (dpiY != 96))
					{
						// For example, 144 DPI gives a scale of 1.5, so a 16 by 16 bitmap becomes
						// 24 by 24.
						double xscale = dpiX / 96.0;
						double yscale = dpiY / 96.0;
						int scaledWidth = (int) Math.Round(bitmap.Width * xscale);
						int scaledHeight = (int) Math.Round(bitmap.Height * yscale);
						// An indexed format, which Graphics cannot draw into, becomes 32-bit ARGB.
						Bitmap bitmap2 = new Bitmap(scaledWidth, scaledHeight, ((bitmap.PixelFormat & System.Drawing.Imaging.PixelFormat.Indexed) != 0) ? System.Drawing.Imaging.PixelFormat.Format32bppArgb : bitmap.PixelFormat);
						Graphics graphics2 = Graphics.FromImage(bitmap2);
						graphics2.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
						// The scale transform stretches the source rectangle, drawn at its
						// original size, to fill the whole larger bitmap.
						graphics2.ScaleTransform((float) xscale, (float) yscale);
						Rectangle destRect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            graphics2.DrawImage(bitmap, destRect, destRect, GraphicsUnit.Pixel);
						if (graphics2 != null) graphics2.Dispose();
						bitmap.Dispose();
						bitmap = bitmap2;
					}
				}
			}
			return bitmap;
		}
    
    /// <summary>
    /// The new button takes the four state images and sits at buttonPos with the placeholder's
    /// Anchor. The placeholder's own position is not used, so buttons sit edge to edge in the order
    /// this method is called.
    /// </summary>
    private IdeasOrganiserButton.IdeasOrganiserButton InitialiseButton( Button placeholder, String offBitmap, String onBitmap, String disabledBitmap, String overBitmap )
    {
      IdeasOrganiserButton.IdeasOrganiserButton  button   = new IdeasOrganiserButton.IdeasOrganiserButton();
      
      button.upImage          = CreateBitmapFromResource(offBitmap);
      button.downImage        = CreateBitmapFromResource(onBitmap);
      button.disabledImage    = CreateBitmapFromResource(disabledBitmap);
      button.overImage        = CreateBitmapFromResource(overBitmap);
      button.Location         = buttonPos;
      
      button.Size             = GetBitmapSize(offBitmap);
      button.Anchor           = placeholder.Anchor;
      
      // The placeholder is removed only after its Anchor has been copied.
      Controls.Remove( placeholder );
			Controls.Add( button );
      
      buttonPos.X += button.Width;

      return button;
    }
    
    private void SwapPlaceholdersForRealButtons()
    {
      SuspendLayout();
      
      // Every button takes its top edge from the left dummy, and the row grows rightward from
      // there.
      buttonPos               = leftDummyPlaceholder.Location;

      String                                    left    = "IdeasOrganiser_Button_LHS";
      // The end pieces and gaps use one image for every state, so they draw as frame and spacing
      // rather than working buttons.
      leftDummyButton         = InitialiseButton( leftDummyPlaceholder, left, left, left, left );
      
      captureButton           = InitialiseButton( capturePlaceholder, "IdeasWindow_CaptureIdea_Off", "IdeasWindow_CaptureIdea_On", "IdeasWindow_CaptureIdea_Disabled", "IdeasWindow_CaptureIdea_Over" );
      captureButton.Click     += new System.EventHandler( this.captureButton_Click );
      
      String                                    gap     = "IdeasWindow_Button_Gap";
      gap1Button              = InitialiseButton( gap1DummyPlaceholder, gap, gap, gap, gap );
      
      copyButton              = InitialiseButton( copyPlaceholder, "IdeasWindow_Copy_Off", "IdeasWindow_Copy_On", "IdeasWindow_Copy_Disabled", "IdeasWindow_Copy_Over" );
      copyButton.Click        += new System.EventHandler( this.copyButton_Click );
      
      pasteButton             = InitialiseButton( pastePlaceholder, "IdeasWindow_Paste_Off", "IdeasWindow_Paste_On", "IdeasWindow_Paste_Disabled", "IdeasWindow_Paste_Over" );
      pasteButton.Click       += new System.EventHandler( this.pasteButton_Click );
      
      // The second gap differs from the others in its hover image.
      gap2Button              = InitialiseButton( gap2DummyPlaceholder, gap, gap, gap, "IdeasWindow_Button_Over" );
      
      editButton              = InitialiseButton( editPlaceholder, "IdeasWindow_Edit_Off", "IdeasWindow_Edit_On", "IdeasWindow_Edit_Disabled", "IdeasWindow_Edit_Over" );
      editButton.Click        += new System.EventHandler( this.editButton_Click );
      
      editInfoButton          = InitialiseButton( editInfoPlaceholder, "IdeasWindow_EditIdeaInfo_Off", "IdeasWindow_EditIdeaInfo_On", "IdeasWindow_EditIdeaInfo_Disabled", "IdeasWindow_EditIdeaInfo_Over" );
      editInfoButton.Click    += new System.EventHandler( this.editInfoButton_Click );
      
      addToScoreButton        = InitialiseButton( addToScorePlaceholder, "IdeasWindow_AddToScore_Off", "IdeasWindow_AddToScore_On", "IdeasWindow_AddToScore_Disabled", "IdeasWindow_AddToScore_Over" );
      addToScoreButton.Click  += new System.EventHandler( this.addToScoreButton_Click );

      addToLibraryButton      = InitialiseButton( addToLibraryPlaceholder, "IdeasWindow_AddToLibrary_Off", "IdeasWindow_AddToLibrary_On", "IdeasWindow_AddToLibrary_Disabled", "IdeasWindow_AddToLibrary_Over" );
      addToLibraryButton.Click+= new System.EventHandler( this.addToLibraryButton_Click );
      
      deleteButton            = InitialiseButton( deletePlaceholder, "IdeasWindow_Delete_Off", "IdeasWindow_Delete_On", "IdeasWindow_Delete_Disabled", "IdeasWindow_Delete_Over" );
      deleteButton.Click      += new System.EventHandler( this.deleteButton_Click );
      
      gap3Button              = InitialiseButton( gap3DummyPlaceholder, gap, gap, gap, gap );
      
      importButton            = InitialiseButton( importPlaceholder, "IdeasWindow_Import_Off", "IdeasWindow_Import_On", "IdeasWindow_Import_Disabled", "IdeasWindow_Import_Over" );
      importButton.Click      += new System.EventHandler( this.importButton_Click );

      exportButton            = InitialiseButton( exportPlaceholder, "IdeasWindow_Export_Off", "IdeasWindow_Export_On", "IdeasWindow_Export_Disabled", "IdeasWindow_Export_Over" );
      exportButton.Click      += new System.EventHandler( this.exportButton_Click );
      
      gap4Button              = InitialiseButton( gap4DummyPlaceholder, gap, gap, gap, gap );
      
      compactViewButton       = InitialiseButton( compactViewPlaceholder, "IdeasWindow_CompactView_Off", "IdeasWindow_CompactView_On", "IdeasWindow_CompactView_Disabled", "IdeasWindow_CompactView_Over" );
      compactViewButton.Click += new System.EventHandler( this.compactViewButton_Click ); 

      String                                      right   = "IdeasOrganiser_Button_RHS";
      rightDummyButton        = InitialiseButton( rightDummyPlaceholder, right, right, right, right );
      
      // Layout resumes once, after all seventeen buttons are in place.
      ResumeLayout(true);
      PerformLayout();
    }

    private void previewPictureBox_Click( object sender, EventArgs e )
    {
    }
    
    private void IdeasOrganiser_Win_Load(object sender, EventArgs e)
    {
      CentrePreviewImageInScrollingPanel();
    }
    
    /// <summary>
    /// Only Space gives a character; other keys give '\0' with modifier bits. Shift sets 0x100,
    /// Control 0x200 and Alt 0x400. For example, Ctrl+Space gives 0x20 | 0x200 = 0x220, and Shift+A
    /// gives 0x100.
    /// </summary>
    private char ConvertKeyEvent( KeyEventArgs e )
    {
      char    key   = '\0';
      if ( e.KeyCode == System.Windows.Forms.Keys.Space )
      {
        key   = ' ';
      }
      if ( e.Shift )
      {
        key |= '\u0100';
      }
      if ( e.Control )
      {
        key |= '\u0200';
      }
      if ( e.Alt )
      {
        key |= '\u0400';
      }
      return key;
    }
    
    private void filtercomboBox_TextChanged( object sender, EventArgs e )
    {
      // A user edit restarts the stopwatch and enables the timer, so the host sees the text only
      // after typing pauses. Host-driven changes, and the one change flagged by a list pick, are
      // not timed.
      if ( m_Setting == 0 )
      {
        if ( m_IgnoreNextTextChangedEvent )
        {
          m_IgnoreNextTextChangedEvent  = false;
        }
        else
        {
          if ( m_ComboChangeStopwatch == null )
          {
            m_ComboChangeStopwatch          = System.Diagnostics.Stopwatch.StartNew();
          }
          else
          {
            m_ComboChangeStopwatch.Reset();
            m_ComboChangeStopwatch.Start();
          }
          m_ComboChangeTimer.Enabled      = true;
        }
      }
    }

    private void filtercomboBox_SelectedIndexChanged( object sender, EventArgs e )
    {
    }

    /// <summary>
    /// A pick from the list writes that item's text into the box. The flag makes the TextChanged it
    /// raises skip the debounce.
    /// </summary>
    private void filtercomboBox_SelectionChangeCommitted(object sender, EventArgs e)
    {
      if ( m_Setting == 0 )
      {
        int         index   = filtercomboBox.SelectedIndex;

        if ( index > -1 )
        {
          if ( filtercomboBox.Items.Count > index )
          {
            m_IgnoreNextTextChangedEvent  = true;
            
            filtercomboBox.Text           = filtercomboBox.Items[index].ToString();
            // Where the item's text was already in the box, no TextChanged came to take the flag.
            m_IgnoreNextTextChangedEvent  = false;
          }
        }
      }
    }
    
    private void DumpComboBoxInfo()
    {
    }
      
    private void m_ComboChangeTimer_Tick(object sender, EventArgs e)
    {
      // The timer keeps running until 250 ms have passed since the last edit, then stops and sends
      // the text once. The stopwatch exists by then, because TextChanged creates it before
      // enabling the timer.
      if ( m_ComboChangeStopwatch.ElapsedMilliseconds > 250 )
      {
        m_ComboChangeTimer.Enabled      = false;
        
        OnComboTextChanged();
      }
     }

    private void ideasDataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
    {
    }

    //**********************************************************************
    //CALLS TO THE HOST (the vtable slots are listed in IdeasOrganiserCallback.cs)
    //**********************************************************************
    private unsafe nint Slot( int k )
    {
      // The first pointer-sized word of the callback object addresses a table of function
      // pointers, and entry k is read from it. For example, on a 64-bit process, slot 3 is 24
      // bytes into the table.
      return *(nint *) ( *(nint *) callback + k * sizeof(nint) );
    }

    /// <summary>
    /// Calls a host function that takes only the callback pointer.
    /// </summary>
    private unsafe void CallHost( int k )
    {
      ((delegate*<IdeasOrganiserCallback*, void>) Slot( k ))( callback );
    }

    /// <summary>
    /// Each toolbar button maps to a fixed host slot, 0 to 10, in the order the buttons are laid
    /// out.
    /// </summary>
    private void captureButton_Click( object sender, EventArgs e )      { CallHost( 0 ); }
    private void copyButton_Click( object sender, EventArgs e )         { CallHost( 1 ); }
    private void pasteButton_Click( object sender, EventArgs e )        { CallHost( 2 ); }
    private void editButton_Click( object sender, EventArgs e )         { CallHost( 3 ); }
    private void editInfoButton_Click( object sender, EventArgs e )     { CallHost( 4 ); }
    private void addToScoreButton_Click( object sender, EventArgs e )   { CallHost( 5 ); }
    private void addToLibraryButton_Click( object sender, EventArgs e ) { CallHost( 6 ); }
    private void deleteButton_Click( object sender, EventArgs e )       { CallHost( 7 ); }
    private void importButton_Click( object sender, EventArgs e )       { CallHost( 8 ); }
    private void exportButton_Click( object sender, EventArgs e )       { CallHost( 9 ); }
    private void compactViewButton_Click( object sender, EventArgs e )  { CallHost( 10 ); }

    /// <summary>
    /// Slot 11 receives the clicked item's Tag as a number, from 500 for copy to 507 for edit
    /// colour.
    /// </summary>
    private unsafe void contextMenuStrip_ItemClicked( object sender, ToolStripItemClickedEventArgs e )
    {
      ((delegate*<IdeasOrganiserCallback*, int, void>) Slot( 11 ))( callback, System.Convert.ToInt32( e.ClickedItem.Tag ) );
    }

    /// <summary>
    /// The host says which ideas are listed: 0 score, 1 library, 2 both. The add-to menu item
    /// offers the place the listed ideas are not in, the score when only the library is listed.
    /// </summary>
    private unsafe void UpdateRadioButtonStates()
    {
      // Slot 12 returns the source. The check changes are made with m_Setting raised, so they do
      // not call slot 13 back.
      int     source    = ((delegate*<IdeasOrganiserCallback*, int>) Slot( 12 ))( callback );

      ++m_Setting;
      scoreRadioButton.Checked              = source == 0;
      libraryRadioButton.Checked            = source == 1;
      scoreAndLibraryRadioButton.Checked    = source == 2;
      --m_Setting;
      addToToolStripMenuItem.Text           = source == 1 ? AddToScoreMenuString : AddToLibraryMenuString;
    }

    private unsafe void scoreOrLibraryRadioButton_CheckedChanged( object sender, EventArgs e )
    {
      // Unchecking the previous button raises this too, so only the checked one is passed on; the
      // radio buttons then show the state the host keeps.
      if ( m_Setting == 0 && ((RadioButton) sender).Checked )
      {
        // Maps the sender to the source number slot 12 reports: score 0, library 1, both 2.
        int   source  = sender == scoreRadioButton ? 0 : sender == libraryRadioButton ? 1 : 2;

        ((delegate*<IdeasOrganiserCallback*, int, void>) Slot( 13 ))( callback, source );
        // Reads the source back, so the buttons and the add-to label show what the host kept.
        UpdateRadioButtonStates();
      }
    }

    private unsafe void OnIdeasGridSelectionChanged()
    {
      DataGridViewSelectedRowCollection   rows      = ideasDataGridView.SelectedRows;
      // The host receives data row indices, not grid positions. With nothing selected the array is
      // empty, so fixed yields a null pointer and a count of 0.
      int[]                               dataRows  = new int[ rows.Count ];

      for ( int i = 0 ; i < dataRows.Length ; ++i )
      {
        dataRows[i]   = GetDataRowIndexForGridRowIndex( rows[i].Index );
      }
      // The array is pinned only for the duration of the call, so the host must not keep the
      // pointer.
      fixed ( int * p = dataRows )
      {
        ((delegate*<IdeasOrganiserCallback*, int*, int, void>) Slot( 14 ))( callback, p, dataRows.Length );
      }
    }

    private unsafe void ideasDataGridView_CellValueChanged( object sender, DataGridViewCellEventArgs e )
    {
      // The user's edits of a name or keywords, the editable columns, reach the host; header text
      // changes come with row -1.
      if ( m_Setting == 0 && e.RowIndex >= 0 )
      {
        // The string is pinned while the host reads it. A null cell value converts to an empty
        // string.
        fixed ( char * text = System.Convert.ToString( ideasDataGridView[ e.ColumnIndex, e.RowIndex ].Value ) )
        {
          ((delegate*<IdeasOrganiserCallback*, int, IdeasOrganiserCallback.ideasOrganiserColumnID, char*, void>) Slot( 15 ))( callback, GetDataRowIndexForGridRowIndex( e.RowIndex ), GetExternalColumnID( ideasDataGridView.Columns[ e.ColumnIndex ] ), text );
        }
      }
    }

    private unsafe void ideasDataGridView_SortCompare( object sender, DataGridViewSortCompareEventArgs e )
    {
      // The host holds the ideas' values behind the texts (numbers, dates), so it orders the rows.
      e.SortResult  = ((delegate*<IdeasOrganiserCallback*, IdeasOrganiserCallback.ideasOrganiserColumnID, int, int, int>) Slot( 16 ))( callback, GetExternalColumnID( e.Column ), GetDataRowIndexForGridRowIndex( e.RowIndex1 ), GetDataRowIndexForGridRowIndex( e.RowIndex2 ) );
      // Handled stops the grid's own text comparison from being used. The host receives the data
      // row indices of both rows.
      e.Handled     = true;
    }

    private unsafe void OnComboTextChanged()
    {
      // The filter text is pinned only for the call.
      fixed ( char * text = filtercomboBox.Text )
      {
        ((delegate*<IdeasOrganiserCallback*, char*, void>) Slot( 17 ))( callback, text );
      }
    }

    /// <summary>
    /// Every key press in the filter box goes to the host, encoded by ConvertKeyEvent.
    /// </summary>
    private unsafe void filtercomboBox_KeyDown( object sender, KeyEventArgs e )
    {
      ((delegate*<IdeasOrganiserCallback*, char, void>) Slot( 18 ))( callback, ConvertKeyEvent( e ) );
    }

    private void IdeasOrganiser_Win_FormClosing( object sender, FormClosingEventArgs e )
    {
      // Slot 19 tells the host the window is closing. The close is not cancelled here.
      CallHost( 19 );
    }

    /// <summary>
    /// Gives Show an IWin32Window for a native window handle, so the host window can own the form.
    /// </summary>
    public class HandleWrapper : IWin32Window
    {
      private     unsafe HWND__ *      m_hWnd;

      public unsafe HandleWrapper( HWND__ * hWnd )
      {
        m_hWnd = hWnd;
      }

      public virtual unsafe System.IntPtr Handle
      {
        get
        {
          return new System.IntPtr( m_hWnd );
        }
      }
    }
	}
}
