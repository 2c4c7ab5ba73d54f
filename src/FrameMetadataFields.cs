/*
 * Shows one item's metadata as a two-column grid, with field names on the left and editable values
 * on the right, and writes edits back to the item. Each row's Tag is an object[] holding the
 * field's cdmMetadata and a value slot. The value cell's Tag holds the scrubbed text that search,
 * replace, spell check and PushMetadata read. The name cell's Tag holds a warning or error marker.
 * LoadItem moves event subscriptions to the new item and fills the rows either at once or after an
 * asynchronous fetch that is sent back to the UI thread with BeginInvoke. A threading timer
 * validates fields in the background, and menu, mouse and key handlers edit cells and set the
 * parent form's clipboard commands.
 */
namespace SOLRINOR
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Web;
    using System.Threading;
    using System.Net;
    using System.Security.Cryptography.X509Certificates;
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Text;
    using System.Xml;
    using System.Windows.Forms;
    using SOLRINOR.Resources;

    public partial class FrameMetadataFields : Form
    {
        /// <summary>
        /// Minimum height in pixels for rows whose metadata is Big; InitGrid gives every other row
        /// RowSmallHeight.
        /// </summary>
        private const int RowBigHeight = 75;
        private const int RowSmallHeight = 24;
        /// <summary>
        /// Marker characters that the background check stores in the name cell's Tag; CellPainting
        /// draws the warning image only for WarningIndicator.
        /// </summary>
        private const char WarningIndicator = 'W';
        /// <summary>
        /// Set only for a required field left empty. CellPainting paints such a cell with all of
        /// the grid's normal parts, including its own error icon.
        /// </summary>
        private const char ErrorIndicator = 'E';
        private cdmItem p_CurrentItem;
        /// <summary>
        /// Also copied into JoesTextColumn.MaxPreviewLength by InitGrid, and used in the
        /// constructor as the timer's first delay in milliseconds.
        /// </summary>
        private const int PreviewCharacterSize = 1000;   //character limit above which no preview is provided.
        /// <summary>
        /// Profile given to the constructor; it is passed on to the big editor dialog.
        /// </summary>
        private cdmProfile p_Profile;

        /// <summary>
        /// The item whose fields the grid shows. LoadItem replaces it and moves the item event
        /// subscriptions with it.
        /// </summary>
        public cdmItem CurrentItem
        {
            get
            {
                return p_CurrentItem;
            }
            set
            {
                p_CurrentItem = value;
            }
        }

        /// <summary>
        /// Row index of the last right-click in the value column. MouseUp sets it and the
        /// add-text-file menu handler reads it.
        /// </summary>
        private int p_ClickedRow;
        /// <summary>
        /// Every trace line in this class is written only when this switch's level allows it.
        /// </summary>
        private static System.Diagnostics.TraceSwitch tsFrameMetadataFieldsTrace = new System.Diagnostics.TraceSwitch("tsFrameMetadataFieldsTrace ", "Trace for cdmFrameMetadataFields object");
        
        /// <summary>
        /// Index of the column whose cell Tag holds the W or E marker, which is the name column.
        /// </summary>
        private const int WarningColumnTagIndicator = 0;
        /// <summary>
        /// Runs backgroundDataCheckCallback on a thread-pool thread. The constructor creates it
        /// last, after the grid has rows.
        /// </summary>
        private System.Threading.Timer tmrThreadingTimer;

        /// <summary>
        /// Lets loadMetadataCallback queue LoadMetadata onto the UI thread with BeginInvoke.
        /// </summary>
        private delegate void LoadMetadataDelegate();

        /// <summary>
        /// cdmMetadata, Clicked cell text 
        /// </summary>
        public delegate void MetadataFieldChanged(cdmMetadata meta, string term);

        /// <summary>
        /// Event that signals when the user has clicked on another Metadata Frame cell.
        /// </summary>
        public event MetadataFieldChanged MetadataFieldChangeEvent;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="item">Item to show</param>
        /// <param name="prof">User profile</param>
        public FrameMetadataFields(cdmItem item, cdmProfile prof)
        {
            // LoadingItem is set first, so values written to cells while the grid is built and
            // filled are not seen as user edits by CellValueChanged.
            System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceInfo,"FrameMetadataFields::FrameMetadataFields Entering");
            LoadingItem = true;
            if (item == null)
            {
                // The null check comes after LoadingItem is set, but before any other state is
                // touched.
                throw new ArgumentNullException("item");
            }

            // The system message-box font is copied by name, size in points and style into a new
            // Font for the form, before InitializeComponent runs.
            Font systemFont = System.Drawing.SystemFonts.MessageBoxFont;
            Font = new Font(systemFont.Name, systemFont.SizeInPoints, systemFont.Style);

            p_Profile = prof;

            // CurrentItem must be set before InitGrid, which reads
            // CurrentItem.Collection.FieldCount and GetMetadata to build the rows. LoadItem then
            // treats this same item as the previous one when it moves the subscriptions.
            CurrentItem = item;

            InitializeComponent();
            
            // Rows must exist before LoadItem, because LoadMetadata finds each field's row by
            // nickname and returns at once when the grid has no rows.
            InitGrid();

            LoadItem(item);

            // The first tick comes after PreviewCharacterSize, which is 1000 milliseconds, and
            // then one comes every 10000 milliseconds.
            this.tmrThreadingTimer = new System.Threading.Timer(new TimerCallback(backgroundDataCheckCallback), null, SOLRINOR.FrameMetadataFields.PreviewCharacterSize, 10000);
        }

        /// <summary>
        /// True from the constructor, and from each LoadItem, until LoadMetadata finishes. While it
        /// is true, CellValueChanged does not mark the item dirty.
        /// </summary>
        public bool LoadingItem;

        public void EndEdit()
        {
            // Commits the editor's text to the current cell only when a cell is being edited.
            // CellDoubleClick calls it before it reads the stored text.
            if (dataGridViewMetadata.IsCurrentCellInEditMode)
            {
                dataGridViewMetadata.EndEdit();
            }
        }

        /// <summary>
        /// Pulls out the object stored in the Tag field of the data grid row.
        /// </summary>
        /// <param name="o">Tag field</param>
        /// <returns>cdmMetadata object.</returns>
        private cdmMetadata getMetadataFromTag(object o)
        {
            // Slot 0 of a row Tag is the field's cdmMetadata. Slot 1 is a value: null after
            // InitGrid, and the raw FieldValue after LoadMetadata.
            return (cdmMetadata)((object[])o)[0];
        }

        /// <summary>
        /// Pulls currently edited text out of the cell's Tag field
        /// </summary>
        /// <param name="o">Cell Tag field</param>
        /// <returns>Currently Edited text</returns>
        private string getFieldTextFromTag(object o)
        {
            // The value cell's Tag is written only by setFieldTextToTag, so until then it is null.
            // Callers that guard for this turn null into "".
            return (string)o;
        }

        private void setFieldTextToTag(DataGridViewRow row, string text)
        {
            // The text is scrubbed with CONTENTdmWebAccess.ScrubXml before it is stored, so this
            // copy can differ from the cell's displayed Value. Search, replace, spell check and
            // PushMetadata all read this stored copy.
            row.Cells[1].Tag = CONTENTdmWebAccess.ScrubXml(text);
        }

        private void FindNextCompoundObject(System.Text.RegularExpressions.Regex termToFind)
        {
        }

        /// <summary>
        /// Finds text in the frame metadata fields.
        /// </summary>
        /// <param name="termToFind">A regular expression to find</param>
        /// <returns>True if text found; else false.</returns>
        public bool FindNextItem(System.Text.RegularExpressions.Regex termToFind)
        {
            // Visits each row once, starting at the current row and wrapping. For example, with 5
            // rows and current row 3 the order is 3, 4, 0, 1, 2. Admin rows are skipped. The first
            // hit is selected in an editor and ends the search.
            System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceInfo,"FrameMetadataFields::FindNext Entering");
            if (termToFind == null)
            {
                // A null pattern throws. An empty pattern is not rejected here and matches at
                // position 0 of the first row searched.
                throw new ArgumentNullException();
            }

           
            string text;
            int selectionStart;
            int selectionLength;
            DataGridViewRow row;
            Match m;

            // A current cell is needed here. LoadMetadata sets it to the first row's value cell.
            int currentRow = dataGridViewMetadata.CurrentCell.RowIndex;
            for (int i = 0; i < dataGridViewMetadata.Rows.Count; i++)
            {
                // The modulo wraps the index past the last row back to row 0.
                int cell = (currentRow + i) % dataGridViewMetadata.Rows.Count;

                // Slot 0 of the row Tag says whether the field is admin. Admin rows are never
                // searched, including the editable fullrs and dmoclcno rows.
                cdmMetadata f = (cdmMetadata)(((object[])dataGridViewMetadata.Rows[cell].Tag)[0]);
                if (f.Admin == true)
                {
                    continue;
                }

                // Only the current row, and only while it is being edited, is searched from the
                // caret. Every other row, and the current row when it is not being edited, is
                // searched from the start of its stored text.
                if (dataGridViewMetadata.CurrentCell.RowIndex == cell && dataGridViewMetadata.IsCurrentCellInEditMode)
                {
                    // handle the current cell
                    // Insert the cursor after the character sequence that it's currently on.
                    DataGridViewTextBoxEditingControl ctl;
                    ctl = (DataGridViewTextBoxEditingControl)dataGridViewMetadata.EditingControl;
                    // A caret already at the end of the text leaves nothing to search, so the
                    // current row is passed over.
                    if (ctl.SelectionStart < ctl.Text.Length)
                    {
                        // Search start: a caret at 0 starts at 0, or at 1 when more than one
                        // character is selected, so that a match already selected there is not
                        // found again. Any other caret starts one past it. For example, in "cat
                        // cat" with the second "cat" selected (start 4), the search starts at 5
                        // and fails.
                        if (ctl.SelectionStart <= 0)
                        {
                            selectionStart = 0;
                            if (1 < ctl.SelectionLength)
                            {
                                selectionStart++;
                            }
                        }
                        else
                        {
                            selectionStart = ctl.SelectionStart+1;
                        }

                        m = termToFind.Match(ctl.Text, selectionStart);

                        if (m.Success)
                        {
                            // The match becomes the editor selection and is scrolled into view.
                            ctl.SelectionStart = m.Index;
                            ctl.SelectionLength = m.Length;
                            ctl.ScrollToCaret();
                            return true;
                        }
                        else
                        {
                            // On a miss the selection shrinks to one character and the loop goes
                            // on to the next row.
                            ctl.SelectionLength = 1;
                        }
                    }
                }
                else
                {
                    row = dataGridViewMetadata.Rows[cell];

                    // The text comes from the value cell's Tag. EditingControlShowing loads the
                    // same text into the editor, so the match index found here lines up with the
                    // editor text after BeginEdit.
                    text = getFieldTextFromTag(row.Cells[1].Tag);
                    if ( null == text )
                    {
                        text = "";
                    }
                    m = termToFind.Match(text);
                    if (m.Success)
                    {
                        // need to break edit mode to start tracking the cursor.
                        dataGridViewMetadata.CurrentCell = dataGridViewMetadata.Rows[row.Index].Cells[1];
                        // BeginEdit(false) opens the editor without selecting all of its text, so
                        // the selection set below is the only one.
                        dataGridViewMetadata.BeginEdit(false);
                        DataGridViewTextBoxEditingControl ctl;
                        ctl = (DataGridViewTextBoxEditingControl)dataGridViewMetadata.EditingControl;
                        ctl.SelectionStart = m.Index;
                        ctl.SelectionLength = m.Length;
                        ctl.ScrollToCaret();
                        return true;
                    }
                }
            }
            // Reached after one full pass with no hit.
            return false;
        }

        /// <summary>
        /// Finds the next match within one field only. fieldSearch must match a row's NickName, and
        /// with several matching rows the last one is used. In the field being edited the search
        /// resumes after the caret; otherwise it starts at the beginning of the field and opens it
        /// for editing.
        /// </summary>
        /// <returns>True if a match was selected, otherwise false</returns>
        public bool FindNextInField(System.Text.RegularExpressions.Regex termToFind, cdmMetadata fieldSearch)
        {
            string text;
            int currentRow = -1;

            DataGridViewRow row = null;
            
            // since compound objects are a kind of pain, we'll only be searching fields on the CURRENT PAGE.
            for (int i = 0; i < dataGridViewMetadata.Rows.Count; i++)
            {
                if (fieldSearch.NickName == ((cdmMetadata)(((object[])dataGridViewMetadata.Rows[i].Tag)[0])).NickName)
                { 
                    row = dataGridViewMetadata.Rows[i];
                    currentRow = i;
                }
            }

            // The editor is searched only when the chosen field's row is the current row and is
            // being edited. Otherwise the stored text is searched from the start.
            if (dataGridViewMetadata.CurrentCell.RowIndex == currentRow && dataGridViewMetadata.IsCurrentCellInEditMode)
            {
                DataGridViewTextBoxEditingControl ctl;
                ctl = (DataGridViewTextBoxEditingControl)dataGridViewMetadata.EditingControl;

                // An empty editor returns false without searching and without trying the stored
                // text.
                if (String.IsNullOrEmpty(ctl.Text)) 
                {
                    return false;
                }

                // Starting one past the caret skips the match the previous call selected. A
                // caret at the end of the text, as a replacement there leaves it, starts at the end.
                Match m = termToFind.Match(ctl.Text, Math.Min(ctl.SelectionStart + 1, ctl.Text.Length));
                // For example, in "cat cat" with the first "cat" selected (start 0), the search
                // starts at 1 and selects the match at 4.
                if (m.Success)
                {
                    ctl.SelectionStart = m.Index;
                    ctl.SelectionLength = m.Length;
                    ctl.ScrollToCaret();
                    return true;
                }
            }
            else
            {
                // The row's stored text is read here. BeginEdit below loads that same text into
                // the editor, so m.Index is valid there.
                text = (string)row.Cells[1].Tag;
                if (null == text)
                {
                    text = "";
                }
                Match m = termToFind.Match(text);
                if (m.Success)
                {
                    // need to break edit mode to start tracking the cursor.
                    dataGridViewMetadata.CurrentCell = dataGridViewMetadata.Rows[row.Index].Cells[1];
                    dataGridViewMetadata.BeginEdit(false);
                    DataGridViewTextBoxEditingControl ctl;
                    ctl = (DataGridViewTextBoxEditingControl)dataGridViewMetadata.EditingControl;
                    ctl.SelectionStart = m.Index;
                    ctl.SelectionLength = m.Length;
                    ctl.ScrollToCaret();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Replaces the selected text of the cell being edited if it matches the find term.
        /// </summary>
        /// <param name="findTerm">Regular expression to search for.</param>
        /// <param name="replaceTerm">Replacement term</param>
        public void ReplaceSelection(System.Text.RegularExpressions.Regex findTerm, string replaceTerm)
        {
            // Acts only while a cell is being edited. If the pattern matches anywhere in the
            // selection, the whole selection is replaced. For example, pattern "cat" with
            // selection "cats" turns all of "cats" into the replacement. CommitEdit then pushes
            // the editor text to the cell without ending the edit, and the item is marked dirty.
            System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceInfo,"FrameMetadataFields::ReplaceSelection Entering");

            if (findTerm == null)
            {
                return;
            }

            // can't look for "", user error. 
            if (findTerm.ToString() == "")
            {
                return;
            }

            // With no cell in edit mode nothing changes, even if the pattern is valid.
            if (dataGridViewMetadata.IsCurrentCellInEditMode)
            {
                DataGridViewTextBoxEditingControl ctl;
                ctl = (DataGridViewTextBoxEditingControl)dataGridViewMetadata.EditingControl;
                if (findTerm.IsMatch(ctl.SelectedText))
                {
                    ctl.SelectedText = replaceTerm;
                    dataGridViewMetadata.CommitEdit(DataGridViewDataErrorContexts.Commit);
                    CurrentItem.IsItemDirty = true;
                }
            }
        }

        /// <summary>
        /// Replaces all matched text in a frame with another string.
        /// </summary>
        /// <param name="findTerm">Regular expression to search for.</param>
        /// <param name="replaceTerm">Replacement term</param>
        /// <param name="field">If non-null, describes the only field to search for.</param>
        /// <returns>Returns number of matches</returns>
        public int ReplaceAll(System.Text.RegularExpressions.Regex findTerm, string replaceTerm, cdmMetadata field)
        {
            // Returns the number of replacements made, not the number of rows changed. Each
            // changed row is opened in the editor, replaced through its selection and committed.
            System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceInfo,"FrameMetadataFields::ReplaceAll Entering");
            string text;
            int count = 0;

            // The pattern's text, not what it matches, is compared with the replacement. So "cat"
            // replaced by "cat" returns 0 at once, while "c.t" replaced by "cat" still runs.
            if (findTerm.ToString() == replaceTerm)
            {
                return 0;
            }

            // search every row for a hit
            if (field == null)
            {
                DataGridViewRow row;
                for (int i = 0; i < dataGridViewMetadata.Rows.Count; i++)
                {
                    row = dataGridViewMetadata.Rows[i];
                    // Only rows not marked ReadOnly are touched. By InitGrid's rules these are the
                    // non-admin rows plus fullrs and dmoclcno.
                    if (!row.ReadOnly)
                    {
                        text = getFieldTextFromTag(row.Cells[1].Tag);
                        if (null == text)
                        {
                            text = "";
                        }

                        // special case for finding empty fields.
                        if (findTerm.ToString() == "")
                        {
                            // An empty pattern fills only empty fields with the replacement and
                            // counts one per field, instead of matching between characters.
                            if (null == text || "" == text)
                            {
                                dataGridViewMetadata.CurrentCell = dataGridViewMetadata.Rows[row.Index].Cells[1];
                                dataGridViewMetadata.BeginEdit(false);
                                DataGridViewTextBoxEditingControl ctl;
                                ctl = (DataGridViewTextBoxEditingControl)dataGridViewMetadata.EditingControl;
                                // The editor gets the whole replacement, and CommitEdit pushes it
                                // to the cell Value.
                                ctl.Text = replaceTerm;
                                CurrentItem.IsItemDirty = true;
                                count++;
                                dataGridViewMetadata.CommitEdit(DataGridViewDataErrorContexts.Commit);
                            }
                        }
                        else
                        {
                            Match m = findTerm.Match(text);
                            if (m.Success)
                            {
                                // need to break edit mode to start tracking the cursor.
                                dataGridViewMetadata.CurrentCell = dataGridViewMetadata.Rows[row.Index].Cells[1];
                                dataGridViewMetadata.BeginEdit(false);
                                DataGridViewTextBoxEditingControl ctl;
                                ctl = (DataGridViewTextBoxEditingControl)dataGridViewMetadata.EditingControl;
                                // Each pass replaces one match through the editor selection and
                                // then resumes after the inserted text, so text that a replacement
                                // adds is not matched again. For example, "aaa" with find "a" and
                                // replace "bb" matches at 0, 2 and 4, giving "bbbbbb" and a count
                                // of 3.
                                while (m.Success)
                                {
                                    ctl.SelectionStart = m.Index;
                                    ctl.SelectionLength = m.Length;
                                    ctl.SelectedText = replaceTerm;
                                    CurrentItem.IsItemDirty = true;
                                    count++;
                                    text = ctl.Text;
                                    m = findTerm.Match(text, m.Index + replaceTerm.Length);
                                }
                                dataGridViewMetadata.CommitEdit(DataGridViewDataErrorContexts.Commit);
                            }
                        }
                    }
                } 
            }
            else
            {
                // With a field given, the last row whose NickName matches is used, and the
                // ReadOnly check of the all-rows case is not applied.
                DataGridViewRow row = null;
                for (int i = 0; i < dataGridViewMetadata.Rows.Count; i++)
                {
                    if (field.NickName == getMetadataFromTag(dataGridViewMetadata.Rows[i].Tag).NickName)
                    {
                        row = dataGridViewMetadata.Rows[i];
                    }
                }

                text = getFieldTextFromTag(row.Cells[1].Tag);
                if (null == text)
                {
                    text = "";
                }
                Match m = findTerm.Match(text);
                if (m.Success)
                {
                    // need to break edit mode to start tracking the cursor.
                    dataGridViewMetadata.CurrentCell = dataGridViewMetadata.Rows[row.Index].Cells[1];
                    dataGridViewMetadata.BeginEdit(false);
                    DataGridViewTextBoxEditingControl ctl;
                    ctl = (DataGridViewTextBoxEditingControl)dataGridViewMetadata.EditingControl;
                    while (m.Success)
                    {
                        ctl.SelectionStart = m.Index;
                        ctl.SelectionLength = m.Length;
                        ctl.SelectedText = replaceTerm;
                        CurrentItem.IsItemDirty = true;
                        count++;
                        text = ctl.Text;
                        m = findTerm.Match(text, m.Index + replaceTerm.Length);
                    }
                    dataGridViewMetadata.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            }

            return count;
        }

        /// <summary>
        /// Background thread for spell-checking and validating fields to be entered.
        /// </summary>
        private void backgroundDataCheckCallback(object obj)
        {
            string errorText;
            // Runs on a thread-pool thread at each timer tick. The tick is skipped while no cell
            // is current or a cell is being edited, and edit mode is checked again before each
            // row. Markers go straight into the name cell's Tag from this thread, while row
            // ErrorText is set on the UI thread through Invoke. Any exception ends the tick and is
            // only traced.
            System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceInfo,"FrameMetadataFields::backgroundDataCheckCallback Entering");
            try
            {
                if ( dataGridViewMetadata.CurrentCell == null )
                {
                    return;
                }

                if (dataGridViewMetadata.CurrentCell.IsInEditMode == true)
                {
                    return;
                }

                foreach (DataGridViewRow row in dataGridViewMetadata.Rows)
                {
                    // Stops once the form's handle is gone, because Invoke below needs it.
                    if (this.IsHandleCreated == false)
                    {
                        // possibility that the user has lost interest and is now 
                        // closing the tab.
                        return;
                    }

                    if (dataGridViewMetadata.CurrentCell.IsInEditMode == true)
                    {
                        // don't validate while in edit mode.
                        return;
                    }

                    errorText = "";

                    cdmMetadata meta = getMetadataFromTag(row.Tag);
                    // Only non-admin fields and dmoclcno are checked. Other admin rows keep
                    // whatever marker and error text they have.
                    if (meta.Admin == false || meta.NickName == "dmoclcno")
                    {
                        string text = getFieldTextFromTag(row.Cells[1].Tag);

                        // An empty required field gets the error marker and skips every other
                        // check. Otherwise CheckField runs, and only a field it passes goes on to
                        // the spelling, vocabulary or date checks.
                        if (meta.Required == true && string.IsNullOrEmpty(text) == true)
                        {
                            row.Cells[SOLRINOR.FrameMetadataFields.WarningColumnTagIndicator].Tag = FrameMetadataFields.ErrorIndicator;
                            errorText = ErrorMessages.RequiredFieldEmpty;
                        }
                        else
                        {
                            // Checks to determine whether we need to validate this field.
                            errorText = meta.CheckField(text);
                            if (string.IsNullOrEmpty(errorText) == false)
                            {
                                row.Cells[WarningColumnTagIndicator].Tag = WarningIndicator;
                            }
                        }

                        if (string.IsNullOrEmpty(errorText))
                        {
                            // Spelling and vocabulary apply to text fields, and to full-text
                            // fields only when the profile's full-text switch is on.
                            if (meta is cdmTextMetadata || (meta is cdmFullTextMetadata && SOLRINOR.cdmProfile.Instance.SpellCheckFullText))
                            {
                                // Checks to determine whether we need to spell check this field
                                if (!meta.ControlledVocabulary)
                                {
                                    // The background spell check needs the profile's background
                                    // switch and non-empty text. Any reported word sets the
                                    // spelling warning.
                                    if (SOLRINOR.cdmProfile.Instance.SpellCheckBackground && !string.IsNullOrEmpty(text))
                                    {
                                        string[] errors;
                                        errors = SpellCheck.Instance.CheckString(text);
                                        if (0 < errors.Length)
                                        {
                                            errorText = ErrorMessages.SpellingError;
                                            row.Cells[WarningColumnTagIndicator].Tag = WarningIndicator;
                                        }
                                    }
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(text))
                                    {
                                        // Validate CVocab
                                        char[] splitOn = { ';' };
                                        string[] terms;
                                        bool success;
                                        uint count;
                                        bool oversize;
                                        // The text is split on ';' with empty pieces dropped, and
                                        // each trimmed term is looked up. For example,
                                        // "cats;;dogs" checks "cats" and "dogs". Each failed
                                        // lookup or caught exception overwrites errorText, so the
                                        // row shows the last problem found, and a term that is
                                        // found leaves it unchanged.
                                        terms = text.Split(splitOn, StringSplitOptions.RemoveEmptyEntries);
                                        foreach (string term in terms)
                                        {
                                            // A null IAsyncResult skips that term without a
                                            // warning.
                                            IAsyncResult stat = meta.ControlledVocabularyObject.BeginFindTerm(term.Trim(), null);
                                            if (null != stat)
                                            {
                                                try
                                                {
                                                    success = meta.ControlledVocabularyObject.EndFindTerm(stat, out count, out oversize);
                                                    // A result is applied only while the form still has
                                                    // a handle, so a closing form gets no new markers.
                                                    if (!success && this.IsHandleCreated)
                                                    {
                                                        errorText = ErrorMessages.CVocabTermNoExist;
                                                        row.Cells[WarningColumnTagIndicator].Tag = WarningIndicator;
                                                    }
                                                }
                                                catch (ApplicationException e)
                                                {
                                                    if (this.IsHandleCreated)
                                                    {
                                                        errorText = e.Message;
                                                        row.Cells[WarningColumnTagIndicator].Tag = WarningIndicator;
                                                    }
                                                }
                                                catch (System.Net.WebException e)
                                                {
                                                    if (this.IsHandleCreated)
                                                    {
                                                        errorText = CONTENTdmWebAccess.GetWebExceptionErrorMessage(e);
                                                        row.Cells[WarningColumnTagIndicator].Tag = WarningIndicator;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else if (meta is cdmDateMetadata)
                            {
                                // Date Validation Time!
                                text = getFieldTextFromTag(row.Cells[1].Tag);
                                errorText = meta.CheckField(text);

                                // Date fields are checked again with CheckField and always get the
                                // warning marker here. If the message is empty, the reset below
                                // clears the marker again.
                                row.Cells[WarningColumnTagIndicator].Tag = WarningIndicator;
                            } 
                        }

                       
                        // An empty message means no problem was found, so the marker is cleared
                        // and CellPainting leaves the cell to default painting.
                        if (string.IsNullOrEmpty(errorText) == true)
                        {
                            row.Cells[0].Tag = null;
                        }

                        // Invoke runs on the UI thread and blocks this thread until it is done, so
                        // the captured errorText is the value computed for this row.
                        System.Windows.Forms.MethodInvoker mi = delegate { row.ErrorText = errorText; };
                        this.Invoke(mi);
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are only traced at error level. The next tick runs again from the
                // first row.
                System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceError,string.Format("FrameMetadataFields::backgroundDataCheckCallback Exception {0}",e.Message));
            }
        }

        /// <summary>
        /// Adds the text from a file to the item's current page to a 
        /// specified field in the frame.
        /// </summary>
        /// <param name="file">File to import text from, wholesale</param>
        /// <param name="meta">Metadata field to import into</param>
        /// <param name="enc">Encoding to use when reading the text file.</param>
        public void AddTextFile(string file, cdmMetadata meta, Encoding enc)
        {
            // Reads the whole file with the given encoding. The text goes into every row whose
            // metadata compares equal to meta with ==, both into the Tag's value slot and into the
            // cell Value. Setting the Value after loading marks the item dirty through
            // CellValueChanged.
            System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceInfo,"FrameMetadataFields::AddTextFile Entering");
            
            if (!File.Exists(file))
            {
                // A missing file throws before any reading is done.
                throw new System.IO.FileNotFoundException();
            }

            string fileContents;

            using (StreamReader sr = new StreamReader(file, enc))
            {
                // Read the stream to a string.
                fileContents = sr.ReadToEnd();
                sr.Close();
            }

            // 128000 matches the value column's MaxInputLength and the editor's MaxLength. A
            // longer file is reported in a message box and nothing is changed.
            if (128000 < fileContents.Length)
            {
                SOLRINORMessageBox.ShowError(string.Format(ErrorMessages.MaxFieldSizeExceededByTextFile, fileContents.Length, 128000 ));
                return ;
            }
            
            // Only text and full-text fields accept a file. Any other field throws after the file
            // has already been read.
            if (meta is cdmTextMetadata || meta is cdmFullTextMetadata)
            {
                foreach (DataGridViewRow r in dataGridViewMetadata.Rows)
                {
                    if (meta == getMetadataFromTag(r.Tag))
                    {
                        ((object[])r.Tag)[1] = fileContents;
                        r.Cells[1].Value = fileContents;
                    }
                }
            }
            else
            {
                throw new System.ApplicationException(SOLRINOR.Resources.ErrorMessages.OnlyTextInFullTextFields);
            }
        }

        /// <summary>
        /// 
        /// Forcefully updates MetadataFrame with OCR text from DisplayFrame.
        /// 
        /// </summary>
        public void UpdateOcrText()
        {
            // Copies each full-text field's current FieldValue into its row's value slot and
            // displayed Value, so a value set on the metadata object elsewhere shows in the grid.
            System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceInfo,"FrameMetadataFields::UpdateOcrText Entering");
            cdmMetadata meta;
            foreach (DataGridViewRow r in dataGridViewMetadata.Rows)
            {
                meta = getMetadataFromTag(r.Tag); 
                if ( meta is cdmFullTextMetadata)
                {
                    ((object[])r.Tag)[1] = meta.FieldValue;
                    r.Cells[1].Value = meta.FieldValue;
                }
            }
        }

        /// <summary>
        /// 
        /// Event handler that fires when the user changes selection in the DisplayFrame.  Assumes cpd is valid and populated
        /// 
        /// </summary>
        /// <param name="cpd">Compound Object</param>
        public void OnCompoundObjectSelected(cdmCompoundObject cpd)
        {
            System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceInfo,"FrameMetadataFields::OnCompoundObjectSelected Entering");
            // The compound object is cast to an item and loaded the same way as a selected page.
            OnPageSelected((cdmItem)cpd);
            return;
        }

        /// <summary>
        /// Pushes pending changes of the current item and loads the selected item.
        /// </summary>
        /// <param name="item">Selected item</param>
        public void OnPageSelected(cdmItem item)
        {
            // Pending edits are pushed to the current item only when it is dirty, and this happens
            // before LoadItem switches the grid to the new item.
            System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceInfo,"FrameMetadataFields::OnPageSelected Entering");
            if ((CurrentItem != null) && CurrentItem.IsItemDirty)
            {
                PushMetadata();
            }

            LoadItem(item);
            return;
        }

        /// <summary>
        /// 
        /// Public Interface for OnItemPageSelected
        /// 
        /// </summary>
        /// <param name="page">Selected Page</param>
        public void OnPageSelected(cdmCompoundObject.Page page)
        {
            System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceInfo,"FrameMetadataFields::OnPageSelected Entering");
            // A page is loaded through its Item, using the same push-then-load path.
            OnPageSelected(page.Item);
        }
        
        /// <summary>
        /// 
        /// Initializes and configures the Metadata Grid Control with a row for each field
        /// of the collection.
        /// 
        /// </summary>
        public void InitGrid()
        {
            // Adds one row per collection field, in field-index order, and each row's Tag starts
            // as the metadata with a null value. Rows are only ever added, so a second call would
            // append another full set.
            System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceInfo,"FrameMetadataFields::InitGrid Entering");
            string[] row;

            //create a new blank row array
            row = new string[2];

            dataGridViewMetadata.RowsDefaultCellStyle.WrapMode = DataGridViewTriState.True;
            
            // Column 1 is the FieldValues column from InitializeComponent, so the cast to
            // JoesTextColumn holds.
            JoesTextColumn metadataField = (JoesTextColumn)dataGridViewMetadata.Columns[1];
            metadataField.MaxInputLength = 128000;
            // MaxPreviewLength is static, so this sets it for every JoesTextColumn.
            JoesTextColumn.MaxPreviewLength = SOLRINOR.FrameMetadataFields.PreviewCharacterSize;

            //for each field assigned to our collection
            for (Int64 i = 0; i < CurrentItem.Collection.FieldCount; i++)
            {
                DataGridViewRow dataRow;

                cdmMetadata meta = CurrentItem.GetMetadata((UInt32)i);

                dataRow = new DataGridViewRow();

                row[0] = meta.FieldName;
                row[1] = "";

                dataRow.CreateCells(dataGridViewMetadata);
                dataRow.SetValues(row);
                dataRow.Tag = new object[] {meta, null};

                // Big fields get a minimum height of 75 pixels and the others 24.
                if (meta.Big)
                {
                    dataRow.MinimumHeight = SOLRINOR.FrameMetadataFields.RowBigHeight;
                }
                else
                {
                    dataRow.MinimumHeight = SOLRINOR.FrameMetadataFields.RowSmallHeight;
                }

                // editable field
                if (meta.Admin == false)
                {
                    // editable fields will be white
                    dataRow.DefaultCellStyle.BackColor = System.Drawing.Color.White;
                    // Non-admin fields stay editable with a white background.
                    dataGridViewMetadata.Rows.Add(dataRow);
                }
                else if (meta.ReadOnly == true)
                {
                    // all admin fields are shaded.
                    dataRow.DefaultCellStyle.BackColor = FrameWorkspace.AdminCellBackcolor;
                    // Admin fields are placed by rule: read-only admin fields, dmimage and
                    // dmaccess are shaded and read-only, while fullrs and dmoclcno stay white and
                    // editable.
                    dataRow.ReadOnly = true;
                    dataGridViewMetadata.Rows.Add(dataRow);
                }
                else if (meta.NickName == "dmimage")
                {
                    dataRow.DefaultCellStyle.BackColor = FrameWorkspace.AdminCellBackcolor;
                    dataRow.ReadOnly = true;
                    dataGridViewMetadata.Rows.Add(dataRow);
                }
                else if (meta.NickName == "dmaccess")
                {
                    dataRow.DefaultCellStyle.BackColor = FrameWorkspace.AdminCellBackcolor;
                    dataRow.ReadOnly = true;
                    dataGridViewMetadata.Rows.Add(dataRow);
                }
                // Special cased to be grid-editable
                else if (meta.NickName == "fullrs" || meta.NickName == "dmoclcno")
                {
                    dataRow.DefaultCellStyle.BackColor = System.Drawing.Color.White;
                    dataRow.ReadOnly = false;
                    dataGridViewMetadata.Rows.Add(dataRow);
                }
                else
                {
                     // Any other admin field that is not read-only stops grid building with an
                     // exception naming the field, which also aborts the constructor.
                     throw new ApplicationException(string.Format(ErrorMessages.IllegalNonReadOnlyAdminField, meta.FieldName));
                }
            }
        }
        
        /// <summary>
        /// 
        /// Pushes the current metadata from the MetadataFrame onto the System.
        /// 
        /// </summary>
        public void PushMetadata()
        {
            // Any edit is ended first, and the current cell's Value is saved as the scrubbed
            // stored text, because the loop below reads only the stored text.
            System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceInfo,"FrameMetadataFields::PushMetadata Entering");
            // make sure that cell updates happen.
            if (dataGridViewMetadata.IsCurrentCellInEditMode)
            {
                dataGridViewMetadata.EndEdit();
                setFieldTextToTag(dataGridViewMetadata.Rows[dataGridViewMetadata.CurrentCell.RowIndex], (string)dataGridViewMetadata.CurrentCell.Value);
            }

            foreach (DataGridViewRow row in dataGridViewMetadata.Rows)
            {
                cdmMetadata meta = getMetadataFromTag(row.Tag);

                // Only fields editable in the grid are written back, and only while the item is
                // dirty. A null stored text is written as "". Each SetMetadata call passes true as
                // its third argument.
                if (meta.Admin == false || meta.NickName == "fullrs" || meta.NickName == "dmoclcno")
                {
                    string text = getFieldTextFromTag(row.Cells[1].Tag);
                    if (null == text)
                    {
                        text = "";
                    }

                    if (CurrentItem.IsItemDirty)
                    {
                        CurrentItem.SetMetadata(meta.NickName, text, true);
                    }
                }
            }
        }

        /// <summary>
        ///  Loads a new item into the Metadata Frame View.
        /// </summary>
        /// <param name="item">New item</param>
        public void LoadItem(cdmItem item)
        {
            System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceInfo,"FrameMetadataFields::LoadItem Entering");
            // Marks loading, moves the event subscriptions from the previous item to the new one,
            // then fills the rows either now or after an asynchronous fetch.
            LoadingItem = true;
            cdmMetadata.MetadataTypes fieldList = cdmMetadata.MetadataTypes.All;

            if ( null == item )
            {
                throw new ArgumentNullException("item");
            }

            // remove events from last collection
            if ( null != CurrentItem )
            {
                // The edit is ended before unsubscribing, so the editor's text reaches the cell
                // first.
                if (dataGridViewMetadata.IsCurrentCellInEditMode)
                {
                    dataGridViewMetadata.EndEdit();
                }
                CurrentItem.OnItemReplaced -= new cdmItem.ItemReplaced(FrameMetadataFields_OnItemReplaced);
                CurrentItem.OnMetadataUpdated -= new cdmItem.MetadataUpdatedDelegate(LoadMetadata);
            }

            // register for new collection events
            CurrentItem = item;
            // OnItemReplaced reloads the grid with the replacing item, and OnMetadataUpdated runs
            // LoadMetadata again.
            CurrentItem.OnItemReplaced += new cdmItem.ItemReplaced(FrameMetadataFields_OnItemReplaced);
            CurrentItem.OnMetadataUpdated += new cdmItem.MetadataUpdatedDelegate(LoadMetadata);
            // The calling thread is blocked, polling every 500 ms, while a fetch for this item is
            // already running. After that the item is either fetched or a new fetch starts.
            while (CurrentItem.IsFetchingMetadata)
            {
                System.Threading.Thread.Sleep(500);
            }
            
            if (CurrentItem.MetadataFetched)
            {
                LoadMetadata();
            }
            else
            {
                // loadMetadataCallback expects the async state to be a RequestState whose Obj2 is
                // this item.
                item.BeginGetMetadata(new AsyncCallback(loadMetadataCallback), fieldList, item);
            }
        }

        /// <summary>
        /// 
        /// Thread-based loading mechanism for metadata fields if they are not ready.
        /// 
        /// </summary>
        /// <param name="async">Asynchronous state</param>
        private void loadMetadataCallback(IAsyncResult async)
        {
            // Completes the fetch. A web or XML failure is shown in a message box and stops the
            // load. Otherwise LoadMetadata is queued on the UI thread.
            System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceInfo,"FrameMetadataFields::loadMetadataCallback Entering");
            try
            {
                cdmMetadata[] meta;
                cdmItem item;
                RequestState state = (RequestState)async.AsyncState;
                item = (cdmItem)state.Obj2;

                // EndGetMetadata is where a web or XML failure surfaces, and those are caught
                // below.
                item.EndGetMetadata(async);

                meta = CurrentItem.MetadataFields;
            }
            catch (WebException e)
            {
                string exceptionString = SOLRINOR.CONTENTdmWebAccess.GetWebExceptionErrorMessage(e);
                System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceError,string.Format("FrameMetadataFields::loadMetadataCallback WebException msg is {0}",exceptionString));
                SOLRINORMessageBox.ShowError(exceptionString);
                return;
            }
            catch (XmlException xee)
            {
                SOLRINORMessageBox.ShowError(xee.Message);
                return;
            }

            // BeginInvoke needs a window handle, so this loop spins, yielding with Sleep(0), until
            // the form's handle exists.
            while (!this.IsHandleCreated)
            {
                Thread.Sleep(0);
            }

            // LoadMetadata reads CurrentItem, not the item fetched here.
            this.BeginInvoke(new LoadMetadataDelegate(LoadMetadata));
        }

        /// <summary>
        /// Loads image data and image preview data.
        /// </summary>
        private void LoadMetadata()
        {
            System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceInfo,"FrameMetadataFields::LoadMetadata Entering");
            // No rows are filled when the metadata is not fetched or the grid has no rows. On
            // either early return LoadingItem keeps its value.
            if (!CurrentItem.MetadataFetched)
            {
                // This should never happen.
                return;
            }
            
            cdmMetadata[] metadataFields = CurrentItem.MetadataFields;
            if (dataGridViewMetadata.Rows.Count==0)
            {
                //ignore the event.
                return;
            }
            
            // Apply data to UI.
            foreach (cdmMetadata meta in metadataFields)
            {
                int rowNumber = -1;
                try
                {
                    // Each metadata entry is matched to its row by NickName. An unknown nickname
                    // shows its message and stops the whole load at that field.
                    rowNumber = getRowNumberForField(meta.NickName);
                }
                catch (ApplicationException e)
                {
                    SOLRINORMessageBox.ShowError(e.Message);
                    return;
                }

                // Ordinary fields show "" for an empty value and meta.ToString() otherwise, and
                // their Tag is replaced with the metadata and the raw FieldValue. dmaccess and
                // dmimage show ReturnMetadataPreview text and keep their Tag.
                if (meta != null && "dmaccess" != meta.NickName && "dmimage" != meta.NickName)
                {
                    if (string.IsNullOrEmpty(meta.FieldValue))
                    {
                        dataGridViewMetadata.Rows[rowNumber].Cells[1].Value = "";
                    }
                    else
                    {
                        dataGridViewMetadata.Rows[rowNumber].Cells[1].Value = (string)meta.ToString();
                    }
                    dataGridViewMetadata.Rows[rowNumber].Tag = new object[] { meta, meta.FieldValue };
                }
                else if (meta != null && "dmaccess" == meta.NickName)
                {
                    dataGridViewMetadata.Rows[rowNumber].Cells[1].Value = (string)CurrentItem.ReturnMetadataPreview(meta.NickName);
                }
                else if (meta != null && "dmimage" == meta.NickName)
                {
                    dataGridViewMetadata.Rows[rowNumber].Cells[1].Value = (string)CurrentItem.ReturnMetadataPreview(meta.NickName);                    
                }
            }
            // The first row's value cell becomes current. FindNextItem, the key handler and the
            // background check all read CurrentCell.
            dataGridViewMetadata.CurrentCell = dataGridViewMetadata[1, 0];
            // Cleared only after every value is written, so CellValueChanged ignored all of them.
            LoadingItem = false;
        }

        private int getRowNumberForField (string nickName )
        {
            // Returns the index of the first row with this NickName. If none matches, it throws an
            // ApplicationException, which LoadMetadata catches.
            cdmMetadata meta;
            foreach (DataGridViewRow row in dataGridViewMetadata.Rows)
            {
                meta = getMetadataFromTag(row.Tag);
                if (nickName == meta.NickName)
                {
                    return row.Index;
                }
            }
            throw new ApplicationException("Nickname not found exception");
        }
        /// <summary>
        /// 
        /// Supports Frame functionality by setting the cell values of this row and all rows above it to its value.
        ///
        /// </summary>
        /// <param name="row"></param>
        private void FillUp(DataGridViewRow row)
        {
            System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceInfo,"FrameMetadataFields::FillUp Entering");
            // The row's stored text is copied into the value slot and displayed Value of that row
            // and every row above it. For example, row 3 fills rows 3, 2, 1 and 0. The copy does
            // not check field type, admin status or ReadOnly.
            string text = getFieldTextFromTag(row.Cells[1].Tag);
            int rowNumber = row.Index;

            for (int i = rowNumber; i >= 0; i--)
            {
                ((object[])dataGridViewMetadata.Rows[i].Tag)[1] = text;
                dataGridViewMetadata.Rows[i].Cells[1].Value = text;
            }

        }

        /// <summary>
        /// 
        /// Supports Frame functionality by setting the given row and all rows below it to the value of the given row.
        ///
        /// </summary>
        /// <param name="row"></param>
        private void FillDown(DataGridViewRow row)
        {
            System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceInfo,"FrameMetadataFields::FillDown Entering");
            // Every row from the given one to the last is set.
            string text = getFieldTextFromTag(row.Cells[1].Tag);

            // For example, with 6 rows and row 3 given, rows 3, 4 and 5 are set.
            for (int i = row.Index; i < dataGridViewMetadata.Rows.Count; i++)
            {
                ((object[])dataGridViewMetadata.Rows[i].Tag)[1] = text;
                dataGridViewMetadata.Rows[i].Cells[1].Value = text;
            }
        }

        /// <summary>
        /// 
        /// Supports Frame functionality by setting all cell values to the value of the given row.
        ///
        /// </summary>
        /// <param name="row"></param>
        private void FillAll(DataGridViewRow row)
        {
            System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceInfo,"FrameMetadataFields::FillAll Entering");
            // Every row gets the given row's stored text, including read-only and admin rows,
            // because the loop has no checks.
            string text = getFieldTextFromTag(row.Cells[1].Tag);

            for (int i = 0; i < dataGridViewMetadata.Rows.Count; i++)
            {
                ((object[])dataGridViewMetadata.Rows[i].Tag)[1] = text;
                dataGridViewMetadata.Rows[i].Cells[1].Value = text;
            }
        }

        /// <summary>
        /// 
        /// Public Interface for Spellchecking an item.
        /// 
        /// </summary>
        public void SpellCheckItem()
        {
            //   Need to force an EndEdit, causing the row to save, which means it'll have a value, 
            // which means we
            // can spellcheck it.
            dataGridViewMetadata.EndEdit();
            bool b;
            string[] results;
            string text;
            cdmMetadata meta;

            // Rows are checked in order. A field qualifies when its metadata is cdmTextMetadata,
            // not admin and not controlled vocabulary, and a full-text field also needs the
            // profile's full-text switch.
            foreach (DataGridViewRow row in dataGridViewMetadata.Rows)
            {
                meta = getMetadataFromTag(dataGridViewMetadata.Rows[row.Index].Tag);
                if (meta is cdmTextMetadata && !meta.Admin && !meta.ControlledVocabulary)
                {
                    if (!(meta is cdmFullTextMetadata) || SOLRINOR.cdmProfile.Instance.SpellCheckFullText)
                    {
                        text = getFieldTextFromTag(dataGridViewMetadata[1, row.Index].Tag);
                        results = SpellCheck.Instance.CheckString(text);
                        // Only a field with reported errors is made current, opened for editing
                        // and passed by window handle to the interactive checker.
                        if (0 < results.Length)
                        {
                            dataGridViewMetadata.CurrentCell = dataGridViewMetadata[1, row.Index];
                            b = dataGridViewMetadata.BeginEdit(false);

                            if (b)
                            {
                                DataGridViewTextBoxEditingControl ctl;
                                ctl = (DataGridViewTextBoxEditingControl)dataGridViewMetadata.EditingControl;
                                int retval = SpellCheck.Instance.CheckInteractiveControl(this.Handle, ctl.Handle);
                                // A return of -17 ends the whole pass without the finish message.
                                // Any other value moves on to the next row.
                                if (-17 == retval)
                                {
                                    // Don't bother telling the user that they're done, because they aren't.
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            // Shown after every row has been visited.
            System.Windows.Forms.MessageBox.Show(SOLRINOR.Resources.ApplicationStrings.SpellcheckFinish, System.Windows.Forms.Application.ProductName);
        }

        /// <summary>
        /// 
        /// Event Handler that reloads the frame with the replacing item.
        /// 
        /// </summary>
        /// <param name="replacedItem">New Item</param>
        private void FrameMetadataFields_OnItemReplaced(cdmItem replacedItem)
        {
            System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceInfo,"FrameMetadataFields::FrameMetadataFields_OnItemReplaced Entering");
            // Reloads the grid with the replacing item. LoadItem also moves the event
            // subscriptions to it.
            LoadItem(replacedItem);
        }

        /// <summary>
        /// event handler for controlled vocabulary to automatically appends text from the parent
        /// controlled vocabulary to the latest term entry.
        /// </summary>
        /// <param name="meta">Originating metadata object, for trusting the term</param>
        /// <param name="term">Currently Clicked term.</param>
        public void OnControlledVocabularyDoubleClick(cdmMetadata meta, string term)
        {
            System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceInfo,"FrameMetadataFields::OnControlledVocabularyDoubleClick Entering");
            // Acts only when the current row's NickName equals the source field's. Otherwise the
            // term is dropped and a warning is traced.
            cdmMetadata current = getMetadataFromTag(dataGridViewMetadata.Rows[dataGridViewMetadata.CurrentCell.RowIndex].Tag);
            if(current.NickName == meta.NickName)
            {
                if (dataGridViewMetadata.CurrentCell.IsInEditMode)
                {
                    DataGridViewTextBoxEditingControl ctl;
                    ctl = (DataGridViewTextBoxEditingControl)dataGridViewMetadata.EditingControl;
                    // While editing, the partly typed term after the last ';' (all of the text
                    // with no ';') is replaced by the term and its ';', as in the branch below.
                    int start = ctl.Text.LastIndexOf(';') + 1;
                    // For example, "cats; do" has its last ';' at 4, so start is 5, and " do" is
                    // replaced by " dogs;", giving "cats; dogs;". Plain "do" becomes "dogs;".
                    ctl.SelectionStart = start;
                    ctl.SelectionLength = ctl.Text.Length - start;
                    ctl.SelectedText = (0 == start ? "" : " ") + term + ";";
                }
                else
                {
                    string val;
                    int end_index;
                    val = getFieldTextFromTag( dataGridViewMetadata[1,dataGridViewMetadata.CurrentCell.RowIndex].Tag );
                    if( string.IsNullOrEmpty(val) )
                    {
                        dataGridViewMetadata.Rows[dataGridViewMetadata.CurrentCell.RowIndex].Cells[1].Value = term + ";";
                        setFieldTextToTag(dataGridViewMetadata.Rows[dataGridViewMetadata.CurrentCell.RowIndex], term + ";");
                    }
                    else
                    {
                        // advance to the beginning of the current 'term' by finding the Last semi-colon, and advancing the length.
                        end_index = val.LastIndexOf(';');
                        // The text is kept up to and including the last ';', and " term;" is
                        // added. For example, "cats; do" becomes "cats;" and then "cats; dogs;",
                        // and "cats;" also gives "cats; dogs;". A value with no ';' is dropped, so
                        // "do" gives "dogs;".
                        if (-1 != end_index)
                        {
                            if (val.Length != end_index + 1)
                            {
                                val = val.Remove(end_index + 1);
                            }
                        }
                        else
                        {
                            val = val.Remove(0);
                        }
                        // Trim removes the leading space left when val is empty.
                        val = string.Format("{0} {1};",val,term).Trim();
                        // Both the displayed Value and the stored text are set here. The edit-mode
                        // branch changes only the editor text.
                        dataGridViewMetadata.Rows[dataGridViewMetadata.CurrentCell.RowIndex].Cells[1].Value = val;
                        setFieldTextToTag(dataGridViewMetadata.Rows[dataGridViewMetadata.CurrentCell.RowIndex], val);
                    }
                }
            }
            else
            {
                System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceWarning,string.Format("FrameMetadataFields::OnControlledVocabularyDoubleClick({0},{1}) current metadata field changed before controlled vocab term could populate.",meta.NickName,term));
            }
        }

        /// <summary>
        /// 
        /// Supports Frame functionality by setting the current row and all rows above it to the current row's value.
        ///
        /// </summary>
        private void toolStripMenuItemFillup_Click(object sender, EventArgs e)
        {
            // Acts on the current row, whatever cell was clicked.
            FillUp(dataGridViewMetadata.CurrentRow);
        }

        /// <summary>
        /// 
        /// Supports Frame functionality by setting the current row and all rows below it to the current row's value.
        ///
        /// </summary>
        private void fillDownToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Acts on the current row, whatever cell was clicked.
            FillDown(dataGridViewMetadata.CurrentRow);
        }

        /// <summary>
        /// 
        /// Supports Frame functionality by setting all cell values to the value of the selected cell.
        ///
        /// </summary>
        private void fillAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceInfo,"FrameMetadataFields::fillAllToolStripMenuItem_Click Entering");
            // Acts on the current row, whatever cell was clicked.
            FillAll(dataGridViewMetadata.CurrentRow);
        }

        /// <summary>
        /// Cuts selected text out of the metadata frame.
        /// </summary>
        private void cutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceInfo,"FrameMetadataFields::cutToolStripMenuItem_Click Entering");
            // Works on the whole current cell Value, not on a text selection. An empty cell clears
            // the clipboard. The cell is then emptied, which marks the item dirty through
            // CellValueChanged.
            string value = (string)dataGridViewMetadata.CurrentCell.Value;

            if (!string.IsNullOrEmpty(value))
            {
                Clipboard.SetText(value);
            }
            else
            {
                Clipboard.Clear();
            }

            dataGridViewMetadata.CurrentCell.Value = "";
        }

        /// <summary>
        /// Copies selected cell to the Windows Clipboard.
        /// </summary>
        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceInfo,"FrameMetadataFields::copyToolStripMenuItem_Click Entering");
            // The whole Value is copied. Clipboard.SetText rejects null or empty text, so an empty
            // cell clears the clipboard instead.
            string value = (string)dataGridViewMetadata.CurrentCell.Value;

            if (!string.IsNullOrEmpty(value))
            {
                Clipboard.SetText(value);
            }
            else
            {
                Clipboard.Clear();
            }
        }

        /// <summary>
        /// Pastes clipboard contents to the selected cell in the metadata frame.
        /// </summary>
        private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Clipboard content that is not text is ignored. Text longer than 128000 characters is
            // reported and not pasted. Otherwise it replaces the whole current cell Value.
            if (Clipboard.ContainsText())
            {
                string clipboardText = Clipboard.GetText();

                if (128000 < clipboardText.Length)
                {
                    SOLRINORMessageBox.ShowError(string.Format(ErrorMessages.MaxFieldSizeExceeded, clipboardText.Length, 128000));
                    return;
                }
                else
                {
                    dataGridViewMetadata.CurrentCell.Value = clipboardText;
                }
            }
        }

        /// <summary>
        /// Clears the text of the current row
        /// </summary>
        private void clearContentsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DataGridViewRow row = dataGridViewMetadata.CurrentRow;

            // The current row's value slot and displayed Value are emptied, which marks the item
            // dirty through CellValueChanged.
            if (getMetadataFromTag(row.Tag) != null)
            {
                ((object[])row.Tag)[1] = "";
                row.Cells[1].Value = "";
            }

        }

        private void addTextFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Uses the row recorded by the last right-click. The dialog gets the item and that
            // row's metadata, and the file goes, read as UTF-8, into whichever field the dialog
            // returns as ImportMetadata.
            cdmMetadata meta = (cdmMetadata)((object[])dataGridViewMetadata.Rows[p_ClickedRow].Tag)[0];
            DialogImportTextFile dlgImportTextFile = new DialogImportTextFile(CurrentItem, meta);
            dlgImportTextFile.ShowDialog(this);
            if (DialogResult.OK == dlgImportTextFile.DialogResult)
            {
                AddTextFile(dlgImportTextFile.Textfile, dlgImportTextFile.ImportMetadata, System.Text.Encoding.UTF8);
            }
        }

        /// <summary>
        /// Shows a big view of the selected text.  For actually doing the editing of what's
        /// in the cell.
        /// </summary>
        private void dataGridViewMetadata_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceInfo,"FrameMetadataFields::dataGridViewMetadata_CellDoubleClick Entering");
            // Double-clicking the value column of a non-admin text or full-text field opens the
            // large editor. The row header shows the row's error message, and the name column
            // shows the field's properties. The column header row (-1) opens nothing.
            if (e.RowIndex < 0)
            {
                return;
            }
            // Slot 0 of the row Tag decides the action. cell is the current cell at the time of
            // the double-click, and the OK branch writes to it.
            cdmMetadata cm = (cdmMetadata)((object[])dataGridViewMetadata.Rows[e.RowIndex].Tag)[0];
            DataGridViewCell cell = dataGridViewMetadata.CurrentCell;
            if (e.ColumnIndex == 1)
            {
                // Text or Full-Text Searchable fields get bigger edit boxes.
                if ((cm is cdmTextMetadata || cm is cdmFullTextMetadata) && cm.Admin == false)
                {
                    DialogMetadataBigEditor dlgBigEdit = null;
                    try
                    {
                        // force current cell to commit its value properly.
                        EndEdit();

                        // The editor dialog starts from the stored text, read after EndEdit.
                        string text = (string)dataGridViewMetadata[1, e.RowIndex].Tag;
                        bool spellcheck;
                        // Spell checking in the big editor follows the background switch, and
                        // full-text fields also need the full-text switch. For example, a
                        // 12000-character text field opens without spell check because of the
                        // 10000-character limit below.
                        if (SOLRINOR.cdmProfile.Instance.SpellCheckBackground)
                        {
                            if (cm is cdmFullTextMetadata)
                            {
                                if (SOLRINOR.cdmProfile.Instance.SpellCheckFullText)
                                {
                                    spellcheck = true;
                                }
                                else
                                {
                                    spellcheck = false;
                                }
                            }
                            else
                            {
                                spellcheck = true;
                            }
                        }
                        else
                        {
                            spellcheck = false;
                        }

                        if (!string.IsNullOrEmpty(text) && text.Length > 10000)
                        {
                            spellcheck = false;
                        }
                        dlgBigEdit = new DialogMetadataBigEditor(text, spellcheck, p_Profile);

                        dlgBigEdit.ShowDialog(this);
                        if (DialogResult.OK == dlgBigEdit.DialogResult)
                        {
                            // While editing, the new text goes into the editor and is committed
                            // when the edit ends. Otherwise it goes into the stored text and the
                            // Value, and the item is marked dirty when TextModified is set.
                            if (cell.IsInEditMode)
                            {
                                DataGridViewTextBoxEditingControl ctl;
                                ctl = (DataGridViewTextBoxEditingControl)dataGridViewMetadata.EditingControl;
                                ctl.Text = dlgBigEdit.PageText;
                            }
                            else
                            {
                                setFieldTextToTag(dataGridViewMetadata.Rows[cell.RowIndex], dlgBigEdit.PageText);
                                cell.Value = dlgBigEdit.PageText;
                                if (dlgBigEdit.TextModified)
                                {
                                    CurrentItem.IsItemDirty = true;
                                }
                            }

                            // Repaints the double-clicked cell so the new text shows.
                            dataGridViewMetadata.InvalidateCell(e.ColumnIndex, e.RowIndex);
                        }
                    }
                    finally
                    {
                        // The dialog is disposed even when an exception leaves the try block.
                        if (dlgBigEdit != null)
                        {
                            dlgBigEdit.Dispose();
                        }
                        dlgBigEdit = null;
                    }
                }
            }
            // Show an error
            else if (-1 == e.ColumnIndex)
            {
                // The row header shows the error text set by the background check, if there is
                // any.
                if ( !string.IsNullOrEmpty(dataGridViewMetadata.Rows[ e.RowIndex].ErrorText) )
                {
                    System.Windows.Forms.MessageBox.Show( dataGridViewMetadata.Rows[e.RowIndex].ErrorText );
                }
            }
            else
            {
                // Show metadata field properties
                // convert the metadata type string for use.
                string metadataType;
                // Metadata kinds are tested in the order text, date, full-resolution, full-text,
                // and Unknown is used for anything else.
                if (cm is cdmTextMetadata)
                {
                    metadataType = SOLRINOR.Resources.ApplicationStrings.TextFieldType;
                }
                else if (cm is cdmDateMetadata)
                {
                    metadataType = SOLRINOR.Resources.ApplicationStrings.DateFieldType;
                }
                else if (cm is cdmFullResMetadata)
                {
                    metadataType = SOLRINOR.Resources.ApplicationStrings.FullResolutionFieldType;
                }
                else if (cm is cdmFullTextMetadata)
                {
                    metadataType = SOLRINOR.Resources.ApplicationStrings.FullTextSearchFieldType;
                }
                else
                {
                    metadataType = SOLRINOR.Resources.ApplicationStrings.Unknown;
                }

                string metadataAdmin;
                if (cm.Admin)
                {
                    metadataAdmin = SOLRINOR.Resources.ApplicationStrings.Yes;
                }
                else
                {
                    metadataAdmin = SOLRINOR.Resources.ApplicationStrings.No;
                }

                string metadataBig;
                if (cm.Big)
                {
                    metadataBig = SOLRINOR.Resources.ApplicationStrings.Yes;
                }
                else
                {
                    metadataBig = SOLRINOR.Resources.ApplicationStrings.No;
                }

                string metadataSearchable;
                if (cm.Searchable)
                {
                    metadataSearchable = SOLRINOR.Resources.ApplicationStrings.Yes;
                }
                else
                {
                    metadataSearchable = SOLRINOR.Resources.ApplicationStrings.No;
                }

                string metadataControlled;
                if (cm.ControlledVocabulary)
                {
                    metadataControlled = SOLRINOR.Resources.ApplicationStrings.Yes;
                }
                else
                {
                    metadataControlled = SOLRINOR.Resources.ApplicationStrings.No;
                }

                string metadataHidden;
                if (cm.Hidden)
                {
                    metadataHidden = SOLRINOR.Resources.ApplicationStrings.Yes;
                }
                else
                {
                    metadataHidden = SOLRINOR.Resources.ApplicationStrings.No;
                }

                string metadataRequired;
                if (cm.Required)
                {
                    metadataRequired = SOLRINOR.Resources.ApplicationStrings.Yes;
                }
                else
                {
                    metadataRequired = SOLRINOR.Resources.ApplicationStrings.No;
                }

                string dublinCore;

                if (string.IsNullOrEmpty(cm.DublinCoreMap))
                {
                    dublinCore = SOLRINOR.Resources.ApplicationStrings.None;
                }
                else
                {
                    dublinCore = cm.DublinCoreMap;
                }

                // The arguments go in this order: type, nickname, big, searchable, hidden,
                // controlled, admin, required, a newline and the Dublin Core map. The resource
                // string's placeholders 0 to 9 must follow this order. The caption uses the field
                // name.
                string message = string.Format(SOLRINOR.Resources.ApplicationStrings.FieldPropertiesInMetadataFrame, metadataType, cm.NickName, metadataBig, metadataSearchable, metadataHidden, metadataControlled, metadataAdmin, metadataRequired, System.Environment.NewLine, dublinCore);
                System.Windows.Forms.MessageBox.Show(this, message, string.Format(SOLRINOR.Resources.ApplicationStrings.FieldPropertiesInMetadataFrameCaption, cm.FieldName));
            }
        }

        /// <summary>
        /// Paints datagrid cells, so we can evade painting our custom graphic framework (ya, icon) for the
        /// header cell [0], and paint a warning
        /// </summary>
        private void dataGridViewMetadata_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceInfo,"FrameMetadataFields::dataGridViewMetadata_CellPainting Entering");
            // Only cells with non-empty ErrorText are painted here. Background, border, content,
            // focus and selection are drawn without the ErrorIcon part.
            if (!string.IsNullOrEmpty(e.ErrorText))
            {
                e.Paint(e.ClipBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border | DataGridViewPaintParts.ContentBackground | DataGridViewPaintParts.ContentForeground | DataGridViewPaintParts.Focus | DataGridViewPaintParts.SelectionBackground);

                Rectangle iconBounds;
                Rectangle cellBounds;

                cellBounds = e.CellBounds;
                // The icon is 16 by 16, placed 2 pixels in from the right edge and centred
                // vertically. For example, a cell at x 100, width 200, y 50 and height 24 gives an
                // icon at x 282, y 54.
                iconBounds = new Rectangle(cellBounds.X + e.CellBounds.Width - 18, e.CellBounds.Y + (e.CellBounds.Height - 16) / 2, 16, 16);

                // With no marker, the handler returns without setting Handled, so the grid then
                // paints the cell itself as well.
                if (dataGridViewMetadata.Rows[e.RowIndex].Cells[0].Tag == null)
                {
                    return;
                }

                // The Tag is unboxed to char. 'W' draws the warning image. Anything else, which is
                // 'E', repaints all parts, including the standard error icon.
                if (FrameMetadataFields.WarningIndicator == (char)dataGridViewMetadata.Rows[e.RowIndex].Cells[0].Tag)
                {
                    e.Graphics.DrawImage(SOLRINOR.Properties.Resources.warning, iconBounds);
                }
                else
                {
                    e.Paint(e.ClipBounds, DataGridViewPaintParts.All);
                }

                // Handled stops the grid's own painting of this cell.
                e.Handled = true;
            }
        }
        
        /// <summary>
        /// When the user presses the right button over one of the editable text fields, we 
        /// set up the context menu so that the cut/copy/paste icons above the submenu are 
        /// available and mimic the notepad look-n-feel.
        /// </summary>
        /// <param name="sender">who called ourselves</param>
        /// <param name="e">magic mouse parameters</param>
        private void dataGridViewMetadata_MouseUp(object sender, MouseEventArgs e)
        {
            System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceInfo,"FrameMetadataFields::dataGridViewMetadata_MouseUp Entering");
            // Only right-clicks on a value cell open the menu. The hit row is recorded for the
            // add-text-file handler, and that cell is selected.
            if (e.Button == MouseButtons.Right)
            {
                System.Windows.Forms.DataGridView.HitTestInfo index = dataGridViewMetadata.HitTest(e.X, e.Y);
                if (index.Type == DataGridViewHitTestType.Cell)
                {
                    if (index.ColumnIndex == 1)
                    {
                        p_ClickedRow = index.RowIndex;

                        dataGridViewMetadata.Rows[index.RowIndex].Cells[1].Selected = true;
                        cdmMetadata f = (cdmMetadata)((object[])dataGridViewMetadata.Rows[index.RowIndex].Tag)[0];
                        // Menu items depend on the field kind. Read-only fields offer only Copy.
                        // Editable admin fields offer Copy and Paste. Date fields offer everything
                        // but Add Text File. All other fields offer every item. The clipboard and
                        // clear handlers then act on CurrentCell or CurrentRow.
                        if (f.ReadOnly)
                        {
                            toolStripMenuItemAddTextFile.Visible = false;
                            toolStripMenuItemClearContents.Visible = false;
                            toolStripMenuItemCopy.Visible = true;
                            toolStripMenuItemCut.Visible = false;
                            toolStripMenuItemPaste.Visible = false;
                            toolStripSeparatorDivider.Visible = false;
                        }
                        else if (f.Admin)
                        {
                            toolStripMenuItemAddTextFile.Visible = false;
                            toolStripMenuItemClearContents.Visible = false;
                            toolStripMenuItemCopy.Visible = true;
                            toolStripMenuItemCut.Visible = false;
                            toolStripMenuItemPaste.Visible = true;
                            toolStripSeparatorDivider.Visible = false;
                        }
                        else if (f is cdmDateMetadata)
                        {
                            toolStripMenuItemAddTextFile.Visible = false;
                            toolStripMenuItemClearContents.Visible = true;
                            toolStripMenuItemCopy.Visible = true;
                            toolStripMenuItemCut.Visible = true;
                            toolStripMenuItemPaste.Visible = true;
                            toolStripSeparatorDivider.Visible = true;
                        }
                        else
                        {
                            toolStripMenuItemAddTextFile.Visible = true;
                            toolStripMenuItemClearContents.Visible = true;
                            toolStripMenuItemCopy.Visible = true;
                            toolStripMenuItemCut.Visible = true;
                            toolStripMenuItemPaste.Visible = true;
                            toolStripSeparatorDivider.Visible = true;
                        }

                        // The menu opens at the mouse point, in grid coordinates.
                        contextMenuStripRightClick.Show(dataGridViewMetadata, new System.Drawing.Point(e.X, e.Y));
                    }
                }
            }
        }

        /// <summary>
        /// Sets event handlers for each incoming control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridViewMetadata_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceInfo,"FrameMetadataFields::dataGridViewMetadata_EditingControlShowing Entering");
            // The editor is loaded with the stored text rather than the displayed Value, so it
            // holds the full value even when the cell shows ToString or preview text.
            // HideSelection false keeps a find highlight visible when focus moves to another
            // window.
            if (e.Control is DataGridViewTextBoxEditingControl)
            {
                DataGridViewTextBoxEditingControl ctl;
                ctl = (DataGridViewTextBoxEditingControl)e.Control;
                ctl.Text = getFieldTextFromTag(dataGridViewMetadata[1, dataGridViewMetadata.CurrentCell.RowIndex].Tag);
                ctl.HideSelection = false;
                ctl.MaxLength = 128000;
                // The grid reuses one editing control, so the handler is taken off before it is
                // added again.
                ctl.KeyUp -= new KeyEventHandler(dataGridViewMetadataTextEditor_KeyUp);
                ctl.KeyUp += new KeyEventHandler(dataGridViewMetadataTextEditor_KeyUp);
                // Listeners get the row's metadata and the full editor text.
                if (MetadataFieldChangeEvent != null)
                {
                    MetadataFieldChangeEvent(getMetadataFromTag(dataGridViewMetadata.Rows[dataGridViewMetadata.CurrentCell.RowIndex].Tag), ctl.Text);
                }
            }
        }

        /// <summary>
        /// Handles a Key-Up event and attempts to notify the parent of the event.
        /// </summary>
        /// <param name="sender">Who we are</param>
        /// <param name="e">Details of the key-up event</param>
        private void dataGridViewMetadataTextEditor_KeyUp(object sender, KeyEventArgs e)
        {
            System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceInfo,"FrameMetadataFields::dataGridViewMetadataTextEditor_KeyUp Entering");
            // parse out a possible "last entry" if we're using a controlled vocabulary.
            if (MetadataFieldChangeEvent != null)
            {
                string text;
                // Takes the last term. For example, "cats; dog;" is trimmed to "cats; dog", the
                // last ';' is at 4, and the term is "dog". With no ';' LastIndexOf gives -1, so
                // the whole trimmed text is used.
                string interestingText = ((DataGridViewTextBoxEditingControl)sender).Text.Trim(';');
                int lastIndex = interestingText.LastIndexOf(';');
                if (!string.IsNullOrEmpty(interestingText))
                {
                    text = interestingText.Substring(lastIndex + 1).Trim(); 
                }
                else
                {
                    text = interestingText;
                }
                MetadataFieldChangeEvent(getMetadataFromTag(dataGridViewMetadata.Rows[dataGridViewMetadata.CurrentCell.RowIndex].Tag), text);
                
            }
        }

        /// <summary>
        /// Handles a fancy mouse user who clicks around the grid.
        /// </summary>
        private void dataGridViewMetadata_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceInfo,"FrameMetadataFields::dataGridViewMetadata_RowEnter Entering");
            if (MetadataFieldChangeEvent != null)
            {
                // Every row entry notifies listeners with a null term.
                MetadataFieldChangeEvent(getMetadataFromTag(dataGridViewMetadata.Rows[e.RowIndex].Tag), null);
            }
        }

        /// <summary>
        /// Handles a metadata cell in the frame being edited.
        /// </summary>
        private void dataGridViewMetadata_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceInfo,"FrameMetadataFields::dataGridViewMetadata_CellBeginEdit Entering");
            // The fill menu is disabled whenever a cell begins editing.
            FormParent.Instance.EnableFillMenu = false;
            if (sender is DataGridViewTextBoxCell)
            {
                if (string.IsNullOrEmpty((string)((DataGridViewTextBoxCell)sender).Value))
                {
                    FormParent.Instance.EnableCut = false;
                    FormParent.Instance.EnableCopy = false;
                }
                else
                {
                    FormParent.Instance.EnableCut = true;
                    FormParent.Instance.EnableCopy = true;
                }
                
                if (Clipboard.ContainsText())
                {
                    FormParent.Instance.EnablePaste = true;
                }
                else
                {
                    FormParent.Instance.EnablePaste = false;
                }
            }
        }
        
        /// <summary>
        /// Handles a fancy mouse user who clicks around the grid.
        /// </summary>
        private void dataGridViewMetadata_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceInfo,"FrameMetadataFields::dataGridViewMetadata_CellEnter Entering");

            // The name column allows only Copy.
            if (e.ColumnIndex == 0)
            {
                FormParent.Instance.EnableCopy = true;
                FormParent.Instance.EnableCut = false;
                FormParent.Instance.EnablePaste = false;
            }
            else if (dataGridViewMetadata[e.ColumnIndex, e.RowIndex] is DataGridViewTextBoxCell)
            {
                cdmMetadata meta = getMetadataFromTag(dataGridViewMetadata.Rows[e.RowIndex].Tag);

                // Read-only value cells allow only Copy. Editable ones allow Cut and Copy when the
                // Value is non-empty, and Paste when the clipboard holds text.
                if (meta.ReadOnly == true)
                {
                    // allow to copy, but not cut/paste.
                    FormParent.Instance.EnableCopy = true;
                    FormParent.Instance.EnableCut = false;
                    FormParent.Instance.EnablePaste = false;
                }
                else if (meta.ReadOnly == false)
                {
                    DataGridViewTextBoxCell cell;
                    cell = (DataGridViewTextBoxCell)dataGridViewMetadata[e.ColumnIndex, e.RowIndex];

                    // Determine whether the cell has a value.
                    if (string.IsNullOrEmpty((string)cell.Value))
                    {
                        FormParent.Instance.EnableCopy = false;
                        FormParent.Instance.EnableCut = false;
                    }
                    else
                    {
                        FormParent.Instance.EnableCopy = true;
                        FormParent.Instance.EnableCut = true;
                    }

                    // Determine whether the Clipboard has text.
                    if (Clipboard.ContainsText())
                    {
                        FormParent.Instance.EnablePaste = true;
                    }
                    else
                    {
                        FormParent.Instance.EnablePaste = false;
                    }
                }
            }
            else
            {
                // Any other cell type turns off all three commands.
                FormParent.Instance.EnableCopy = false;
                FormParent.Instance.EnableCut = false;
                FormParent.Instance.EnablePaste = false;
            }
        }

        /// <summary>
        /// Handles a fancy mouse user who clicks around the grid.  This also will fire CellValueChanged
        /// prior to its own event, if the cell's value changes through its editing events.
        /// </summary>
        private void dataGridViewMetadata_CellLeave(object sender, DataGridViewCellEventArgs e)
        {
            System.Diagnostics.Trace.WriteLineIf(tsFrameMetadataFieldsTrace.TraceInfo,"FrameMetadataFields::dataGridViewMetadata_CellLeave Entering");
            // Leaving a cell turns all four commands off. CellEnter sets them again for the next
            // cell.
            FormParent.Instance.EnableCopy = false;
            FormParent.Instance.EnableCut = false;
            FormParent.Instance.EnablePaste = false;
            FormParent.Instance.EnableFillMenu = false;
        }

        /// <summary>
        /// Handles a cell editing event.
        /// </summary>
        private void dataGridViewMetadata_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
        }

        /// <summary>
        /// Handles a cell changing event.
        /// </summary>
        private void dataGridViewMetadata_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Values written during a load are not edits.
            if ( LoadingItem == true )
            {
                 return;
            }

            // Any change to the value column marks the item dirty, whether it comes from committed
            // typing, a fill, cut, paste, clear or text-file import.
            if (1 == e.ColumnIndex)
            {
                CurrentItem.IsItemDirty = true;
            }
        }

        /// <summary>
        /// 
        /// Handles key-press events in the dataGrid.
        /// 
        /// </summary>
        private void dataGridViewMetadata_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete on the value cell of a row that is not read-only and not dmaccess empties the
            // Value, which marks the item dirty. This needs a current cell whose row Tag holds a
            // cdmMetadata in slot 0.
            if (dataGridViewMetadata.CurrentCell != null && ((object[])dataGridViewMetadata.Rows[dataGridViewMetadata.CurrentCell.RowIndex].Tag)[0] is cdmMetadata)
            {
                cdmMetadata meta = (cdmMetadata)((object[])dataGridViewMetadata.Rows[dataGridViewMetadata.CurrentCell.RowIndex].Tag)[0];
                if (!(meta.ReadOnly) && !("dmaccess" == meta.NickName) )
                {
                    if (1 == dataGridViewMetadata.CurrentCell.ColumnIndex)
                    {
                        if (e.KeyCode == Keys.Delete)
                        {
                            dataGridViewMetadata.CurrentCell.Value = "";
                        }
                    }
                }
            }
        }
    }
}
