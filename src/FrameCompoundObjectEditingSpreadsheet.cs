using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using SOLRINOR.Resources;

namespace SOLRINOR
{
    /// <summary>
    /// Spreadsheet view of a compound object's metadata: one row for the object and one for each
    /// page, one column for each field of the collection. An edited cell is written into its
    /// item at once (which marks the item dirty); saving is left to the item tab. Enabled tells
    /// whether this view is the active one of the tab.
    /// </summary>
    public class FrameCompoundObjectEditingSpreadsheet : Form
    {
        public delegate void CompoundObjectSelectedDelegate(cdmItem item);
        public delegate void CompoundObjectPageSelectedDelegate(cdmCompoundObject.Page page);

        /// <summary>
        /// The row of the compound object itself was entered.
        /// </summary>
        public event CompoundObjectSelectedDelegate CompoundObjectSelected;

        /// <summary>
        /// The row of a page was entered.
        /// </summary>
        public event CompoundObjectPageSelectedDelegate CompoundObjectPageSelected;

        private const int TitleColumn = 0;
        /// <summary>
        /// Same limits as the field editor: longest field text, and longest text a cell shows.
        /// </summary>
        private const int MaxFieldLength = 128000;
        private const int PreviewCharacterSize = 1000;
        private static TraceSwitch tsFrameCompoundObjectEditingSpreadsheet =
            new TraceSwitch("FrameCompoundObjectEditingSpreadsheet", "Compound object spreadsheet");

        private cdmCompoundObject p_cpd;
        /// <summary>
        /// The pages in row order (rows 1 and on; row 0 is the object).
        /// </summary>
        private List<cdmCompoundObject.Page> p_pages = new List<cdmCompoundObject.Page>();
        /// <summary>
        /// Set while the grid is filled, so neither events nor metadata writes happen.
        /// </summary>
        private bool p_loading;
        private int p_sortColumn = -1;
        private bool p_sortAscending;
        /// <summary>
        /// The object or page last reported, so entering its row again reports nothing.
        /// </summary>
        private object p_selected;

        private DataGridView dataGridViewPages;

        public FrameCompoundObjectEditingSpreadsheet(cdmCompoundObject cpd)
        {
            if (null == cpd)
            {
                throw new ArgumentNullException("cpd");
            }
            Font messageBoxFont = SystemFonts.MessageBoxFont;
            Font = new Font(messageBoxFont.Name, messageBoxFont.SizeInPoints, messageBoxFont.Style);

            p_cpd = cpd;
            InitializeComponent();
            JoesTextColumn.MaxPreviewLength = PreviewCharacterSize;
            initColumns();
        }

        #region Public interface

        /// <summary>
        /// Fetches the metadata of the object and of every page not fetched yet, then fills the
        /// grid with the pages in structure order.
        /// </summary>
        public void LoadView()
        {
            Cursor previous = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                fetchMetadata();
            }
            catch (WebException we)
            {
                SOLRINORMessageBox.ShowError(CONTENTdmWebAccess.GetWebExceptionErrorMessage(we));
            }
            catch (XmlException xe)
            {
                SOLRINORMessageBox.ShowError(xe.Message);
            }
            finally
            {
                Cursor.Current = previous;
            }

            p_pages = (null == p_cpd.Pages) ? new List<cdmCompoundObject.Page>()
                                            : new List<cdmCompoundObject.Page>(p_cpd.Pages);
            p_sortColumn = -1;
            fillRows(null);
            // The tab's editors follow the row the grid starts on: the object.
            p_selected = null;
            raiseSelection(p_cpd);
        }

        /// <summary>
        /// Commits the cell being edited, so its text reaches the item.
        /// </summary>
        public void EndCurrentEdit()
        {
            if (dataGridViewPages.IsCurrentCellInEditMode)
            {
                dataGridViewPages.EndEdit();
            }
        }

        /// <summary>
        /// Replaces the text selected in the cell being edited when it matches findTerm.
        /// </summary>
        public void ReplaceSelection(Regex findTerm, string replaceTerm)
        {
            if (null == findTerm || 0 == findTerm.ToString().Length)
            {
                return;
            }
            TextBoxBase editor = dataGridViewPages.EditingControl as TextBoxBase;
            if (dataGridViewPages.IsCurrentCellInEditMode && null != editor && findTerm.IsMatch(editor.SelectedText))
            {
                editor.SelectedText = replaceTerm;
                dataGridViewPages.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// Replaces every match of findTerm in the editable cells of the current row, or of all
        /// rows when replaceAllPages is set; only in the column of field when it is given. An
        /// empty findTerm fills the empty cells. Tells the user how many were replaced.
        /// </summary>
        public void ReplaceAll(Regex findTerm, string replaceTerm, cdmMetadata field, bool replaceAllPages)
        {
            if (null == findTerm)
            {
                return;
            }
            EndCurrentEdit();
            if (null == replaceTerm)
            {
                replaceTerm = string.Empty;
            }

            int count = 0;
            bool fillEmpty = (0 == findTerm.ToString().Length);
            // Replacing a pattern by its own text changes nothing.
            if (findTerm.ToString() != replaceTerm)
            {
                List<DataGridViewRow> rows = new List<DataGridViewRow>();
                if (replaceAllPages || null == dataGridViewPages.CurrentRow)
                {
                    foreach (DataGridViewRow row in dataGridViewPages.Rows)
                    {
                        rows.Add(row);
                    }
                }
                else
                {
                    rows.Add(dataGridViewPages.CurrentRow);
                }

                foreach (DataGridViewRow row in rows)
                {
                    for (int column = TitleColumn + 1; column < dataGridViewPages.Columns.Count; column++)
                    {
                        if (dataGridViewPages.Columns[column].ReadOnly)
                        {
                            continue;
                        }
                        if (null != field && field.NickName != columnField(column).NickName)
                        {
                            continue;
                        }
                        DataGridViewCell cell = row.Cells[column];
                        string text = fullText(cell);
                        if (fillEmpty)
                        {
                            if (0 == text.Length)
                            {
                                cell.Value = replaceTerm;
                                count++;
                            }
                            continue;
                        }
                        int matches = findTerm.Matches(text).Count;
                        if (0 < matches)
                        {
                            // The replacement is literal text, as in the field editor.
                            cell.Value = findTerm.Replace(text, delegate(Match m) { return replaceTerm; });
                            count += matches;
                        }
                    }
                }
            }

            if (0 == count)
            {
                MessageBox.Show(ApplicationStrings.NoOccurrencesFound, Application.ProductName);
            }
            else if (1 == count)
            {
                MessageBox.Show(ApplicationStrings.OneOccurenceReplaced, Application.ProductName);
            }
            else
            {
                MessageBox.Show(string.Format(ApplicationStrings.OccurencesReplaced, count), Application.ProductName);
            }
        }

        /// <summary>
        /// Reads a text file (UTF-8) into a text field of the item of the current row.
        /// </summary>
        public void AddTextFile()
        {
            EndCurrentEdit();
            DataGridViewCell current = dataGridViewPages.CurrentCell;
            if (null == current)
            {
                return;
            }
            DataGridViewRow row = dataGridViewPages.Rows[current.RowIndex];
            cdmItem item = rowItem(row);
            cdmMetadata meta = (TitleColumn < current.ColumnIndex)
                ? findMetadata(item, columnField(current.ColumnIndex).NickName) : null;

            DialogImportTextFile dialog = (null == meta) ? new DialogImportTextFile(item)
                                                         : new DialogImportTextFile(item, meta);
            try
            {
                if (DialogResult.OK != dialog.ShowDialog(this) || null == dialog.ImportMetadata)
                {
                    return;
                }
                cdmMetadata target = dialog.ImportMetadata;
                if (!(target is cdmTextMetadata || target is cdmFullTextMetadata))
                {
                    SOLRINORMessageBox.ShowError(ErrorMessages.OnlyTextInFullTextFields);
                    return;
                }
                int column = fieldColumn(target.NickName);
                if (column <= TitleColumn || dataGridViewPages.Columns[column].ReadOnly)
                {
                    SOLRINORMessageBox.ShowError(string.Format(ErrorMessages.ReadOnlyField, target.FieldName));
                    return;
                }

                string text;
                try
                {
                    text = File.ReadAllText(dialog.Textfile, Encoding.UTF8);
                }
                catch (IOException ioe)
                {
                    SOLRINORMessageBox.ShowError(ioe.Message);
                    return;
                }
                if (MaxFieldLength < text.Length)
                {
                    SOLRINORMessageBox.ShowError(string.Format(ErrorMessages.MaxFieldSizeExceededByTextFile,
                        text.Length, MaxFieldLength));
                    return;
                }
                row.Cells[column].Value = text;
            }
            finally
            {
                dialog.Dispose();
            }
        }

        /// <summary>
        /// Checks the spelling of every editable text cell (full-text fields when the project
        /// says so), opening the interactive check on each cell with a misspelt word.
        /// </summary>
        public void SpellCheckWorkspace()
        {
            EndCurrentEdit();
            foreach (DataGridViewRow row in dataGridViewPages.Rows)
            {
                for (int column = TitleColumn + 1; column < dataGridViewPages.Columns.Count; column++)
                {
                    cdmMetadata meta = columnField(column);
                    if (dataGridViewPages.Columns[column].ReadOnly || meta.Admin || meta.ControlledVocabulary)
                    {
                        continue;
                    }
                    if (!(meta is cdmTextMetadata
                          || (meta is cdmFullTextMetadata && cdmProfile.Instance.SpellCheckFullText)))
                    {
                        continue;
                    }
                    DataGridViewCell cell = row.Cells[column];
                    string text = fullText(cell);
                    if (0 == text.Length || 0 == SpellCheck.Instance.CheckString(text).Length)
                    {
                        continue;
                    }
                    dataGridViewPages.CurrentCell = cell;
                    if (dataGridViewPages.BeginEdit(false))
                    {
                        TextBoxBase editor = dataGridViewPages.EditingControl as TextBoxBase;
                        if (null != editor)
                        {
                            int result = SpellCheck.Instance.CheckInteractiveControl(Handle, editor.Handle);
                            dataGridViewPages.EndEdit();
                            if (SpellCheck.SpellCheckCanceled == result)
                            {
                                return;
                            }
                        }
                    }
                }
            }
            MessageBox.Show(ApplicationStrings.SpellcheckFinish, Application.ProductName);
        }

        #endregion

        #region Grid content

        private static bool isReadOnlyField(cdmMetadata meta)
        {
            // As in the field editor: administrative fields are read-only except fullrs and
            // dmoclcno.
            return meta.Admin && "fullrs" != meta.NickName && "dmoclcno" != meta.NickName;
        }

        private void initColumns()
        {
            DataGridViewTextBoxColumn title = new DataGridViewTextBoxColumn();
            title.HeaderText = "Page";
            title.Name = "columnPage";
            title.ReadOnly = true;
            title.Frozen = true;
            title.Width = 170;
            title.SortMode = DataGridViewColumnSortMode.Programmatic;
            title.DefaultCellStyle.BackColor = FrameWorkspace.AdminCellBackcolor;
            dataGridViewPages.Columns.Add(title);

            foreach (cdmMetadata meta in p_cpd.Collection.MetadataFields)
            {
                JoesTextColumn column = new JoesTextColumn();
                column.HeaderText = meta.FieldName;
                column.Name = "column_" + meta.NickName;
                column.Tag = meta;
                column.MaxInputLength = MaxFieldLength;
                column.Width = meta.Big ? 260 : 150;
                column.SortMode = DataGridViewColumnSortMode.Programmatic;
                if (isReadOnlyField(meta))
                {
                    column.ReadOnly = true;
                    column.DefaultCellStyle.BackColor = FrameWorkspace.AdminCellBackcolor;
                }
                dataGridViewPages.Columns.Add(column);
            }
        }

        private cdmMetadata columnField(int column)
        {
            return (cdmMetadata)dataGridViewPages.Columns[column].Tag;
        }

        private int fieldColumn(string nickName)
        {
            for (int column = TitleColumn + 1; column < dataGridViewPages.Columns.Count; column++)
            {
                if (columnField(column).NickName == nickName)
                {
                    return column;
                }
            }
            return -1;
        }

        private static cdmMetadata findMetadata(cdmItem item, string nickName)
        {
            if (null == item.MetadataFields)
            {
                return null;
            }
            foreach (cdmMetadata meta in item.MetadataFields)
            {
                if (null != meta && nickName == meta.NickName)
                {
                    return meta;
                }
            }
            return null;
        }

        /// <summary>
        /// The whole text of a field cell: the cell keeps it in its Tag and shows a preview.
        /// </summary>
        private static string fullText(DataGridViewCell cell)
        {
            return (cell.Tag as string) ?? (cell.Value as string) ?? string.Empty;
        }

        private cdmItem rowItem(DataGridViewRow row)
        {
            cdmCompoundObject.Page page = row.Tag as cdmCompoundObject.Page;
            return (null != page) ? page.Item : p_cpd;
        }

        private string cellText(cdmItem item, string nickName)
        {
            cdmMetadata meta = findMetadata(item, nickName);
            if (null == meta)
            {
                return string.Empty;
            }
            // As in the field editor, these two show the item's preview of them.
            if ("dmaccess" == nickName || "dmimage" == nickName)
            {
                return item.ReturnMetadataPreview(nickName) ?? string.Empty;
            }
            return meta.FieldValue ?? string.Empty;
        }

        private void addRow(cdmItem item, string title, object tag)
        {
            int index = dataGridViewPages.Rows.Add();
            DataGridViewRow row = dataGridViewPages.Rows[index];
            row.Tag = tag;
            row.Cells[TitleColumn].Value = title;
            for (int column = TitleColumn + 1; column < dataGridViewPages.Columns.Count; column++)
            {
                row.Cells[column].Value = cellText(item, columnField(column).NickName);
            }
        }

        /// <summary>
        /// Fills the grid (object first, then p_pages) and makes the row carrying select current.
        /// </summary>
        private void fillRows(object select)
        {
            p_loading = true;
            try
            {
                dataGridViewPages.Rows.Clear();
                addRow(p_cpd, p_cpd.ReturnTitle(true), p_cpd);
                foreach (cdmCompoundObject.Page page in p_pages)
                {
                    addRow(page.Item, page.Title, page);
                }
                for (int column = 0; column < dataGridViewPages.Columns.Count; column++)
                {
                    dataGridViewPages.Columns[column].HeaderCell.SortGlyphDirection = (column != p_sortColumn)
                        ? SortOrder.None : (p_sortAscending ? SortOrder.Ascending : SortOrder.Descending);
                }
                foreach (DataGridViewRow row in dataGridViewPages.Rows)
                {
                    if (null != select && row.Tag == select)
                    {
                        dataGridViewPages.CurrentCell = row.Cells[TitleColumn];
                        break;
                    }
                }
            }
            finally
            {
                p_loading = false;
            }
        }

        private void fetchMetadata()
        {
            if (!p_cpd.MetadataFetched)
            {
                IAsyncResult async = p_cpd.BeginGetMetadata(null, cdmMetadata.MetadataTypes.All, null);
                p_cpd.EndGetMetadata(async);
            }
            if (null == p_cpd.Pages)
            {
                return;
            }
            bool allFetched = true;
            foreach (cdmCompoundObject.Page page in p_cpd.Pages)
            {
                allFetched &= page.Item.MetadataFetched;
            }
            if (allFetched)
            {
                return;
            }

            // The pages are fetched in the background; the worker ends the modal progress by
            // posting Dispose (the fetch adds its page count to Maximum).
            DialogProgress progress = new DialogProgress(0, "Loading page metadata: {0} of {1}");
            IAsyncResult fetch = p_cpd.BeginFetchAllPages(delegate(IAsyncResult done)
            {
                FormParent.Instance.BeginInvoke(new MethodInvoker(progress.Dispose));
            }, progress, null);
            progress.ShowDialog(FormParent.Instance);
            p_cpd.EndFetchAllPages(fetch);
        }

        #endregion

        #region Grid events

        private void raiseSelection(object tag)
        {
            if (tag == p_selected)
            {
                return;
            }
            p_selected = tag;
            cdmCompoundObject.Page page = tag as cdmCompoundObject.Page;
            if (null != page)
            {
                if (null != CompoundObjectPageSelected)
                {
                    CompoundObjectPageSelected(page);
                }
            }
            else if (null != CompoundObjectSelected)
            {
                CompoundObjectSelected(p_cpd);
            }
        }

        private void dataGridViewPages_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (!p_loading && 0 <= e.RowIndex)
            {
                raiseSelection(dataGridViewPages.Rows[e.RowIndex].Tag);
            }
        }

        private void dataGridViewPages_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (p_loading || e.RowIndex < 0 || e.ColumnIndex <= TitleColumn
                || dataGridViewPages.Columns[e.ColumnIndex].ReadOnly)
            {
                return;
            }
            DataGridViewRow row = dataGridViewPages.Rows[e.RowIndex];
            // SetMetadata marks the item dirty.
            rowItem(row).SetMetadata(columnField(e.ColumnIndex).NickName, fullText(row.Cells[e.ColumnIndex]), true);
        }

        private void dataGridViewPages_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            TextBoxBase editor = e.Control as TextBoxBase;
            DataGridViewCell cell = dataGridViewPages.CurrentCell;
            if (null != editor && null != cell)
            {
                // The cell shows a preview; editing starts from the whole text.
                editor.Text = fullText(cell);
                editor.MaxLength = MaxFieldLength;
                editor.HideSelection = false;
            }
        }

        private void dataGridViewPages_KeyDown(object sender, KeyEventArgs e)
        {
            DataGridViewCell cell = dataGridViewPages.CurrentCell;
            if (Keys.Delete == e.KeyCode && null != cell && TitleColumn < cell.ColumnIndex
                && !dataGridViewPages.Columns[cell.ColumnIndex].ReadOnly && !dataGridViewPages.IsCurrentCellInEditMode)
            {
                cell.Value = string.Empty;
                e.Handled = true;
            }
        }

        /// <summary>
        /// A field header sorts the page rows by that field (again: the other way round); the
        /// page header puts them back in structure order. The object's row stays first and the
        /// structure of the object is not changed.
        /// </summary>
        private void dataGridViewPages_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            EndCurrentEdit();
            object current = (null == dataGridViewPages.CurrentRow) ? null : dataGridViewPages.CurrentRow.Tag;
            if (TitleColumn == e.ColumnIndex)
            {
                p_pages = (null == p_cpd.Pages) ? new List<cdmCompoundObject.Page>()
                                                : new List<cdmCompoundObject.Page>(p_cpd.Pages);
                p_sortColumn = -1;
                fillRows(current);
                return;
            }

            bool ascending = !(p_sortColumn == e.ColumnIndex && p_sortAscending);
            Cursor previous = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            // The comparer only asks the progress whether the user cancelled; the page metadata
            // is already here, so the sort runs at once and the progress is never shown.
            using (DialogProgress progress = new DialogProgress((uint)p_pages.Count, string.Empty))
            {
                try
                {
                    p_pages.Sort(new cdmCompoundObject.cdmPageMetadataComparerAscending((uint)(e.ColumnIndex - 1), progress));
                }
                catch (InvalidOperationException ioe)
                {
                    Trace.WriteLineIf(tsFrameCompoundObjectEditingSpreadsheet.TraceError,
                        string.Format("FrameCompoundObjectEditingSpreadsheet sort failed: {0}", ioe.Message));
                }
            }
            if (!ascending)
            {
                p_pages.Reverse();
            }
            Cursor.Current = previous;
            p_sortColumn = e.ColumnIndex;
            p_sortAscending = ascending;
            fillRows(current);
        }

        #endregion

        private void InitializeComponent()
        {
            dataGridViewPages = new DataGridView();
            ((System.ComponentModel.ISupportInitialize)dataGridViewPages).BeginInit();
            SuspendLayout();

            dataGridViewPages.Dock = DockStyle.Fill;
            dataGridViewPages.AllowUserToAddRows = false;
            dataGridViewPages.AllowUserToDeleteRows = false;
            dataGridViewPages.AllowUserToOrderColumns = true;
            dataGridViewPages.BackgroundColor = Color.White;
            dataGridViewPages.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewPages.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
            dataGridViewPages.RowHeadersWidth = 24;
            dataGridViewPages.SelectionMode = DataGridViewSelectionMode.CellSelect;
            dataGridViewPages.MultiSelect = false;
            dataGridViewPages.Name = "dataGridViewPages";
            dataGridViewPages.RowEnter += dataGridViewPages_RowEnter;
            dataGridViewPages.CellValueChanged += dataGridViewPages_CellValueChanged;
            dataGridViewPages.EditingControlShowing += dataGridViewPages_EditingControlShowing;
            dataGridViewPages.KeyDown += dataGridViewPages_KeyDown;
            dataGridViewPages.ColumnHeaderMouseClick += dataGridViewPages_ColumnHeaderMouseClick;

            Controls.Add(dataGridViewPages);
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            Name = "FrameCompoundObjectEditingSpreadsheet";
            Text = "FrameCompoundObjectEditingSpreadsheet";

            ((System.ComponentModel.ISupportInitialize)dataGridViewPages).EndInit();
            ResumeLayout(false);
        }
    }
}
