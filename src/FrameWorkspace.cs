/*
 * Shows the open project's workspace items as a grid, with one row per item and one text column
 * per collection field, and saves each cell edit straight to the item. LoadView tags each row with
 * its cdmItem and each column with its cdmMetadata. It then starts a thread that fetches missing
 * previews and posts row repaints to the UI thread. Raising p_LoadGeneration stops that thread and
 * drops its repaints. p_Loading marks the frame's own cell writes so that only user edits reach
 * commitCell. The public commands act on the selection and end with LoadView or refreshRow.
 */
namespace SOLRINOR
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Net;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Windows.Forms;
    using SOLRINOR.Resources;

    /// <summary>
    /// The project spreadsheet: one row per item of the project's workspace
    /// (cdmProfile.Instance.WorkspaceItems) and one column per metadata field of the collection.
    /// Cells show the items' metadata previews and edits are saved to the item at once. FormParent
    /// hosts it in the project tab and calls its public commands from the Edit and Item menus.
    /// </summary>
    public class FrameWorkspace : Form
    {
        /// <summary>
        /// Shading of administrative (not editable) fields, here and in the item editor.
        /// </summary>
        public static Color AdminCellBackcolor = Color.FromArgb(234, 234, 234);

        /// <summary>
        /// Same limit as the item editor's value column and text-file import.
        /// </summary>
        private const int MaxFieldLength = 128000;
        /// <summary>
        /// Column widths: fields whose metadata has Big set get the wider one in buildColumns.
        /// </summary>
        private const int DefaultColumnWidth = 150;
        private const int BigColumnWidth = 250;

        /// <summary>
        /// The switch's level is read from the application's configuration; this class writes at
        /// Info and Error levels.
        /// </summary>
        private static TraceSwitch tsFrameWorkspace = new TraceSwitch("tsFrameWorkspace", "Trace for the project spreadsheet");

        private DataGridView dataGridViewWorkspace;
        private ToolStrip toolStripWorkspace;
        private ToolStripButton toolStripButtonOpen;
        private ToolStripButton toolStripButtonFindandReplace;
        private ToolStripButton toolStripButtonUpload;
        private ToolStripButton toolStripButtonUnlock;
        private ToolStripButton toolStripButtonRemove;
        private ToolStripButton toolStripButtonRefresh;
        private ToolStripLabel toolStripLabelCount;
        private ContextMenuStrip contextMenuStripWorkspace;
        private ToolStripMenuItem toolStripMenuItemOpen;
        private ToolStripMenuItem toolStripMenuItemCut;
        private ToolStripMenuItem toolStripMenuItemCopy;
        private ToolStripMenuItem toolStripMenuItemPaste;
        private ToolStripMenuItem toolStripMenuItemFill;
        private ToolStripMenuItem toolStripMenuItemFindandReplace;
        private ToolStripMenuItem toolStripMenuItemUpload;
        private ToolStripMenuItem toolStripMenuItemReplaceItems;
        private ToolStripMenuItem toolStripMenuItemUnlock;
        private ToolStripMenuItem toolStripMenuItemRemove;

        /// <summary>
        /// Raised by every LoadView; a preview fetch started for an older view stops and its
        /// results are not painted.
        /// </summary>
        private volatile int p_LoadGeneration;
        /// <summary>
        /// The most recent preview worker. SortByColumn joins it so the sort does not run while it
        /// fetches. The field is not cleared when the thread ends, and Join on a finished thread
        /// returns at once.
        /// </summary>
        private Thread p_PreviewThread;
        /// <summary>
        /// Lets refreshRow find an item's row after a preview fetch or a replace. It is cleared and
        /// refilled together with the rows in LoadView.
        /// </summary>
        private Dictionary<cdmItem, DataGridViewRow> p_Rows = new Dictionary<cdmItem, DataGridViewRow>();

        /// <summary>
        /// True while the frame itself writes cells, so CellValueChanged does not take those
        /// writes for user edits.
        /// </summary>
        private bool p_Loading;
        /// <summary>
        /// Index of the column last sorted, or -1 for none; buildColumns resets it because a new
        /// column set makes the old index meaningless.
        /// </summary>
        private int p_SortColumn = -1;
        /// <summary>
        /// Direction of the last sort; sorting the same column again flips it.
        /// </summary>
        private bool p_SortAtoZ;

        private delegate void RowDelegate(cdmItem item);

        public FrameWorkspace()
        {
            Font systemFont = SystemFonts.MessageBoxFont;
            Font = new Font(systemFont.Name, systemFont.SizeInPoints, systemFont.Style);

            InitializeComponent();

            // When an upload manager exists, items it hands back to the workspace trigger a
            // reload; Dispose removes the handler again.
            if (FormParent.Instance.UploadManager != null)
            {
                FormParent.Instance.UploadManager.OnItemsReturnedToWorkspace += uploadManager_ItemsReturned;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Stops the preview worker at its next item.
                p_LoadGeneration++;
                if (FormParent.Instance.UploadManager != null)
                {
                    FormParent.Instance.UploadManager.OnItemsReturnedToWorkspace -= uploadManager_ItemsReturned;
                }
            }
            base.Dispose(disposing);
        }

        #region Public interface

        /// <summary>
        /// The metadata fields the spreadsheet shows (the open project's collection fields), or
        /// null with no project open.
        /// </summary>
        public cdmMetadata[] getCurrentConfigMetadata()
        {
            // A null profile or collection means no project is open; LoadView then clears the
            // columns and shows zero items.
            if (cdmProfile.Instance == null || cdmProfile.Instance.Collection == null)
            {
                return null;
            }
            return cdmProfile.Instance.Collection.MetadataFields;
        }

        /// <summary>
        /// Rebuilds the grid from the workspace: columns from the collection's fields, rows in
        /// workspace order. Missing previews are fetched in the background and painted as they
        /// arrive.
        /// </summary>
        public void LoadView()
        {
            Trace.WriteLineIf(tsFrameWorkspace.TraceInfo, "FrameWorkspace::LoadView Entering");
            // The new generation is captured before any work. For example, LoadView runs with
            // generation 4 and starts a worker with 4. A refresh then makes it 5. The old worker
            // returns at its next check, and its posted repaints compare 4 with 5 and do nothing.
            p_LoadGeneration++;
            int generation = p_LoadGeneration;

            // This runs before p_Loading is set, so a value still being typed is committed through
            // CellValueChanged and commitCell before the rows are cleared.
            if (dataGridViewWorkspace.IsCurrentCellInEditMode)
            {
                dataGridViewWorkspace.EndEdit();
            }

            p_Loading = true;
            try
            {
                // Rows and the item map are cleared together, so p_Rows never points at rows from
                // an older load.
                dataGridViewWorkspace.Rows.Clear();
                p_Rows.Clear();

                cdmMetadata[] fields = getCurrentConfigMetadata();
                if (fields == null || cdmProfile.Instance.WorkspaceItems == null)
                {
                    dataGridViewWorkspace.Columns.Clear();
                    updateItemCount();
                    return;
                }
                // Columns are rebuilt only when the fields differ by count or nickname, so column
                // widths and the remembered sort column survive ordinary reloads.
                if (!columnsMatch(fields))
                {
                    buildColumns(fields);
                }

                cdmLocalDataSet workspace = cdmProfile.Instance.WorkspaceItems;
                List<cdmItem> missingPreviews = new List<cdmItem>();
                // Rows are built off the grid and added in one AddRange; the array index is i - 1
                // because workspace items are numbered from 1.
                DataGridViewRow[] rows = new DataGridViewRow[workspace.NumItems];
                for (uint i = 1; i <= workspace.NumItems; i++)
                {
                    cdmItem item = workspace.GetItem(i);
                    DataGridViewRow row = new DataGridViewRow();
                    // CreateCells makes one cell per current grid column, so the columns must
                    // already match the fields here.
                    row.CreateCells(dataGridViewWorkspace);
                    // The header cell draws the lock of items checked out from the server.
                    row.HeaderCell = new cdmDataGridViewRowHeaderCell();
                    row.Tag = item;
                    fillRow(row, item);
                    rows[i - 1] = row;
                    p_Rows[item] = row;
                    // Items without a fetched preview show empty cells, because cellText returns
                    // "" for them, until the worker repaints their rows.
                    if (!item.MetadataPreviewFetched)
                    {
                        missingPreviews.Add(item);
                    }
                }
                dataGridViewWorkspace.Rows.AddRange(rows);

                // Only the glyph is restored, and only if the remembered column still exists; the
                // rows already come back in the order the sort saved into the workspace.
                if (0 <= p_SortColumn && p_SortColumn < dataGridViewWorkspace.Columns.Count)
                {
                    dataGridViewWorkspace.Columns[p_SortColumn].HeaderCell.SortGlyphDirection =
                        p_SortAtoZ ? System.Windows.Forms.SortOrder.Ascending : System.Windows.Forms.SortOrder.Descending;
                }

                if (0 < missingPreviews.Count)
                {
                    startPreviewFetch(generation, missingPreviews.ToArray());
                }
            }
            finally
            {
                // Reset in finally, so an exception during the load cannot leave later user edits
                // ignored.
                p_Loading = false;
            }
            // updateItemCount may call ActivateMenusAndButtons, which reads the new row count.
            updateItemCount();
            updateEditMenus();
        }

        /// <summary>
        /// The items of the selected rows and cells in workspace order; the current row when
        /// nothing is selected.
        /// </summary>
        public cdmItem[] SelectedItems
        {
            get
            {
                // Keys are row indices. A row that is selected and also has selected cells appears
                // only once, and the items come out in row order. For example, cells in rows 5, 2
                // and 5 give the items of rows 2 and 5.
                SortedDictionary<int, cdmItem> items = new SortedDictionary<int, cdmItem>();
                foreach (DataGridViewRow row in dataGridViewWorkspace.SelectedRows)
                {
                    items[row.Index] = (cdmItem)row.Tag;
                }
                foreach (DataGridViewCell cell in dataGridViewWorkspace.SelectedCells)
                {
                    items[cell.RowIndex] = (cdmItem)cell.OwningRow.Tag;
                }
                // The current row is used only when nothing at all is selected; with no current
                // row either, the result is an empty array.
                if (0 == items.Count && null != dataGridViewWorkspace.CurrentRow)
                {
                    items[dataGridViewWorkspace.CurrentRow.Index] = (cdmItem)dataGridViewWorkspace.CurrentRow.Tag;
                }
                cdmItem[] result = new cdmItem[items.Count];
                items.Values.CopyTo(result, 0);
                return result;
            }
        }

        /// <summary>
        /// Sets the main window's Edit and Item commands for this tab. FormParent calls it when
        /// the project tab becomes the selected tab.
        /// </summary>
        public void ActivateMenusAndButtons()
        {
            FormParent p = FormParent.Instance;
            // Upload and replace of many items need at least one row; text-file import and OCR are
            // switched off for this tab.
            bool haveItems = 0 < dataGridViewWorkspace.Rows.Count;
            p.EnableUploadForApproval = haveItems;
            p.EnableReplaceMultipleItems = haveItems;
            p.EnableAddTextFile = false;
            p.EnableOcr = false;
            updateEditMenus();
        }

        /// <summary>
        /// Opens each selected item in its own tab.
        /// </summary>
        public void OpenSelectedItems()
        {
            // SelectedItems is read once. openItem catches each item's failure itself, so one item
            // that fails to open does not stop the others.
            foreach (cdmItem item in SelectedItems)
            {
                openItem(item);
            }
        }

        /// <summary>
        /// Sorts the workspace by a field. The first sort of a column is A to Z, the next one Z to
        /// A. Previews the sort needs are fetched while a progress dialog shows; Cancel leaves
        /// the order undefined, as the comparers stop comparing.
        /// </summary>
        public void SortByColumn(int columnIndex)
        {
            // Out-of-range indices, such as a header click outside the field columns, do nothing.
            if (columnIndex < 0 || columnIndex >= dataGridViewWorkspace.Columns.Count)
            {
                return;
            }
            if (dataGridViewWorkspace.IsCurrentCellInEditMode)
            {
                dataGridViewWorkspace.EndEdit();
            }
            // For example, the first click on column 3 gives A to Z and the second Z to A.
            // Clicking column 1 next starts again at A to Z, since it differs from p_SortColumn.
            bool atoZ = (columnIndex == p_SortColumn) ? !p_SortAtoZ : true;
            // cdmItemMetadataComparerDescending keeps string.Compare's order (A to Z) and the
            // Ascending comparer reverses it, blanks last.
            cdmDataSet.SortOrder order = atoZ ? cdmDataSet.SortOrder.Descending : cdmDataSet.SortOrder.Ascending;
            // The column Tag holds the field set in buildColumns; here only its FieldName is used,
            // for the progress text.
            cdmMetadata meta = (cdmMetadata)dataGridViewWorkspace.Columns[columnIndex].Tag;
            cdmLocalDataSet workspace = cdmProfile.Instance.WorkspaceItems;

            // The comparers fetch previews themselves and must not meet the background fetch.
            p_LoadGeneration++;
            Thread previewThread = p_PreviewThread;

            // The doubled braces leave a literal {1} in the text that DialogProgress receives,
            // while the field name fills {0}.
            DialogProgress progress = new DialogProgress(workspace.NumItems,
                string.Format("Sorting {{1}} items by {0}...", meta.FieldName));
            Exception failure = null;
            // Sort and save run on a pool thread while the modal progress dialog is shown. When
            // the pool work ends, it disposes the dialog through BeginInvoke, and that is what
            // lets ShowDialog return. failure is set on the pool thread and only read after
            // ShowDialog has returned.
            ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    if (previewThread != null)
                    {
                        previewThread.Join();
                    }
                    // The column index is passed as the field number; this holds because
                    // buildColumns lays out columns in the collection's field order.
                    workspace.Sort((uint)columnIndex, order, progress);
                    workspace.Save();
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                BeginInvoke(new MethodInvoker(delegate { progress.Dispose(); }));
            });
            progress.ShowDialog(this);

            // Errors of a cancelled sort are not shown; a WebException is turned into a message by
            // the web access helper, and any other exception shows its own Message.
            if (failure != null && !progress.IsOperationCanceled)
            {
                Trace.WriteLineIf(tsFrameWorkspace.TraceError, string.Format("FrameWorkspace::SortByColumn {0}", failure));
                WebException webEx = failure as WebException;
                SOLRINORMessageBox.ShowError(webEx != null ? CONTENTdmWebAccess.GetWebExceptionErrorMessage(webEx) : failure.Message);
            }
            // The new sort state is kept even after a failure or Cancel; LoadView then shows the
            // workspace's current order and draws the glyph.
            p_SortColumn = columnIndex;
            p_SortAtoZ = atoZ;
            LoadView();
        }

        /// <summary>
        /// Edit > Fill: copies the current cell's value into every other selected cell of its
        /// column.
        /// </summary>
        public void FillSelectedCells()
        {
            if (dataGridViewWorkspace.IsCurrentCellInEditMode)
            {
                dataGridViewWorkspace.EndEdit();
            }
            // Fill needs an editable current cell; read-only and header columns stop here.
            DataGridViewCell source = dataGridViewWorkspace.CurrentCell;
            if (source == null || !isEditableColumn(source.ColumnIndex))
            {
                return;
            }
            string text;
            // The full value is read, not the preview the cell shows, so the whole text is copied;
            // a failed read has already told the user.
            if (!tryGetFullText(source.OwningRow, source.ColumnIndex, out text))
            {
                return;
            }
            Cursor = Cursors.WaitCursor;
            try
            {
                foreach (DataGridViewCell cell in selectedCellsInOrder())
                {
                    // Only cells in the source's column are written, and commitCell skips any cell
                    // whose value already equals the text.
                    if (cell != source && cell.ColumnIndex == source.ColumnIndex)
                    {
                        commitCell(cell.OwningRow, cell.ColumnIndex, text);
                    }
                }
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Cuts the text selected in the cell being edited, or the current cell's whole value.
        /// </summary>
        public void Cut()
        {
            // While a cell is being edited, the text box handles the clipboard, and the edit stays
            // open.
            TextBoxBase editor = dataGridViewWorkspace.EditingControl as TextBoxBase;
            if (editor != null)
            {
                editor.Cut();
                return;
            }
            DataGridViewCell cell = dataGridViewWorkspace.CurrentCell;
            if (cell == null || !isEditableColumn(cell.ColumnIndex))
            {
                return;
            }
            // Copy puts the full value on the clipboard first; then an empty value is committed
            // and saved to the item.
            Copy();
            commitCell(cell.OwningRow, cell.ColumnIndex, "");
            updateEditMenus();
        }

        /// <summary>
        /// Copies the text selected in the cell being edited, or the current cell's whole value.
        /// </summary>
        public void Copy()
        {
            TextBoxBase editor = dataGridViewWorkspace.EditingControl as TextBoxBase;
            if (editor != null)
            {
                editor.Copy();
                return;
            }
            DataGridViewCell cell = dataGridViewWorkspace.CurrentCell;
            string text;
            if (cell == null || !tryGetFullText(cell.OwningRow, cell.ColumnIndex, out text))
            {
                return;
            }
            // Clipboard.SetText throws on an empty string, so an empty value clears the clipboard
            // instead.
            if (string.IsNullOrEmpty(text))
            {
                Clipboard.Clear();
            }
            else
            {
                Clipboard.SetText(text);
            }
            updateEditMenus();
        }

        /// <summary>
        /// Pastes the clipboard text into the cell being edited, or as the value of every
        /// selected editable cell.
        /// </summary>
        public void Paste()
        {
            TextBoxBase editor = dataGridViewWorkspace.EditingControl as TextBoxBase;
            if (editor != null)
            {
                editor.Paste();
                return;
            }
            if (!Clipboard.ContainsText())
            {
                return;
            }
            string text = Clipboard.GetText();
            // The length is checked once here, so an oversized clipboard changes no cell at all.
            if (MaxFieldLength < text.Length)
            {
                SOLRINORMessageBox.ShowError(string.Format(ErrorMessages.MaxFieldSizeExceeded, text.Length, MaxFieldLength));
                return;
            }
            Cursor = Cursors.WaitCursor;
            try
            {
                // Cells are written in row, then column, order; read-only columns in the selection
                // are passed over without a message.
                foreach (DataGridViewCell cell in selectedCellsInOrder())
                {
                    if (isEditableColumn(cell.ColumnIndex))
                    {
                        commitCell(cell.OwningRow, cell.ColumnIndex, text);
                    }
                }
            }
            finally
            {
                Cursor = Cursors.Default;
            }
            updateEditMenus();
        }

        /// <summary>
        /// Find and replace over the whole spreadsheet.
        /// </summary>
        public void FindAndReplace()
        {
            if (dataGridViewWorkspace.IsCurrentCellInEditMode)
            {
                dataGridViewWorkspace.EndEdit();
            }
            // The dialog calls back into FindNext, ReplaceSelection and ReplaceAll of this frame;
            // ShowDialog needs a top-level form, hence TopLevel is set first.
            using (DialogFindandReplace dfr = new DialogFindandReplace(FindNext, ReplaceSelection, ReplaceAll))
            {
                dfr.TopLevel = true;
                dfr.ShowDialog(this);
            }
        }

        /// <summary>
        /// Goes to the next cell, after the current one and row by row, whose value matches.
        /// Without a field every non-administrative field is searched.
        /// </summary>
        public void FindNext(Regex termToFind, cdmMetadata fieldSearch)
        {
            if (termToFind == null)
            {
                throw new ArgumentNullException("termToFind");
            }
            if (dataGridViewWorkspace.IsCurrentCellInEditMode)
            {
                dataGridViewWorkspace.EndEdit();
            }
            // Cells are numbered row by row as row * columns + column; with no current cell, start
            // is -1 and the search begins at cell 0.
            int columns = dataGridViewWorkspace.Columns.Count;
            int total = dataGridViewWorkspace.Rows.Count * columns;
            if (0 == total)
            {
                MessageBox.Show(ApplicationStrings.FindNoMoreOccurrences, Application.ProductName);
                return;
            }
            DataGridViewCell current = dataGridViewWorkspace.CurrentCell;
            int start = (current == null) ? -1 : current.RowIndex * columns + current.ColumnIndex;

            Cursor = Cursors.WaitCursor;
            try
            {
                // Every cell is visited once, wrapping round; the current cell comes last.
                for (int step = 1; step <= total; step++)
                {
                    // For example, with 3 rows of 4 columns, total is 12. A current cell at row 2,
                    // column 3 gives start 11. Step 1 gives (11 + 1 + 12) % 12 = 0, the first
                    // cell, and step 12 comes back to 11.
                    int pos = (start + step + total) % total;
                    int rowIndex = pos / columns;
                    int columnIndex = pos % columns;
                    cdmMetadata meta = (cdmMetadata)dataGridViewWorkspace.Columns[columnIndex].Tag;
                    // With no field given, administrative columns are skipped; with a field, only
                    // the column whose nickname matches it is searched.
                    if (fieldSearch == null ? meta.Admin : meta.NickName != fieldSearch.NickName)
                    {
                        continue;
                    }
                    string text;
                    // tryGetFullText reads each item's full metadata, so the search may wait on
                    // unread items and shows a message for each item it cannot read.
                    if (tryGetFullText(dataGridViewWorkspace.Rows[rowIndex], columnIndex, out text) && termToFind.IsMatch(text))
                    {
                        // The next FindNext starts after this cell, since it becomes the current
                        // cell.
                        dataGridViewWorkspace.CurrentCell = dataGridViewWorkspace[columnIndex, rowIndex];
                        return;
                    }
                }
            }
            finally
            {
                Cursor = Cursors.Default;
            }
            MessageBox.Show(ApplicationStrings.FindNoMoreOccurrences, Application.ProductName);
        }

        /// <summary>
        /// Replaces the selected text of the cell being edited when it matches, or else the first
        /// match in the current cell.
        /// </summary>
        public void ReplaceSelection(Regex findTerm, string replaceTerm)
        {
            // An empty pattern would match at position 0 of any text, so it is ignored.
            if (findTerm == null || findTerm.ToString() == "")
            {
                return;
            }
            DataGridViewCell cell = dataGridViewWorkspace.CurrentCell;
            if (cell == null || !isEditableColumn(cell.ColumnIndex))
            {
                return;
            }
            // During an edit, only the selected text is tested, and IsMatch also accepts a match
            // inside it. The whole selection is replaced. EndEdit then commits the editor text
            // through CellValueChanged.
            TextBoxBase editor = dataGridViewWorkspace.EditingControl as TextBoxBase;
            if (editor != null)
            {
                if (findTerm.IsMatch(editor.SelectedText))
                {
                    editor.SelectedText = replaceTerm;
                    dataGridViewWorkspace.EndEdit();
                }
                return;
            }
            string text;
            if (!tryGetFullText(cell.OwningRow, cell.ColumnIndex, out text))
            {
                return;
            }
            // Outside an edit, only the first match is replaced. For example, pattern "a",
            // replacement "o" and value "banana" give a match at index 1 of length 1, which gives
            // "b" + "o" + "nana" = "bonana".
            Match m = findTerm.Match(text);
            if (m.Success)
            {
                commitCell(cell.OwningRow, cell.ColumnIndex, text.Substring(0, m.Index) + replaceTerm + text.Substring(m.Index + m.Length));
            }
        }

        /// <summary>
        /// Replaces every match in every item of the project (only in the given field when one
        /// is given) and saves the changed items.
        /// </summary>
        public void ReplaceAll(Regex findTerm, string replaceTerm, cdmMetadata field, bool replaceAllPages)
        {
            if (dataGridViewWorkspace.IsCurrentCellInEditMode)
            {
                dataGridViewWorkspace.EndEdit();
            }
            int count = 0;
            // Administrative fields are never changed; cdmItem.FindAndReplaceAll skips them when
            // no field is given.
            if (field == null || isEditableField(field))
            {
                Cursor = Cursors.WaitCursor;
                try
                {
                    // The items are those of the grid's rows, that is, those of the last LoadView.
                    foreach (DataGridViewRow row in dataGridViewWorkspace.Rows)
                    {
                        cdmItem item = (cdmItem)row.Tag;
                        try
                        {
                            // Full metadata is read first, since the grid only holds previews.
                            ensureMetadata(item);
                            int replaced = item.FindAndReplaceAll(findTerm, replaceTerm, field);
                            // Only items with at least one replacement are marked dirty, saved and
                            // repainted.
                            if (0 < replaced)
                            {
                                item.IsItemDirty = true;
                                item.SaveMetadata();
                                count += replaced;
                                refreshRow(item);
                            }
                        }
                        catch (WebException we)
                        {
                            SOLRINORMessageBox.ShowError(CONTENTdmWebAccess.GetWebExceptionErrorMessage(we));
                            // A web error ends the whole run after one message; file and argument
                            // errors show a message, and the loop goes on with the next item.
                            break;
                        }
                        catch (IOException ioe)
                        {
                            SOLRINORMessageBox.ShowError(string.Format(ErrorMessages.UnableToSaveMetadata, ioe.Message));
                        }
                        catch (ArgumentException ae)
                        {
                            SOLRINORMessageBox.ShowError(ae.Message);
                        }
                    }
                }
                finally
                {
                    Cursor = Cursors.Default;
                }
            }
            // count adds up replacements across all items, not the number of items changed.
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
        /// Item > Upload for approval: moves the selected items from the project into the upload
        /// queue. Open tabs of those items are closed first (with the save prompt); items that
        /// fail cdmItem.CheckForErrors stay in the project and are listed.
        /// </summary>
        public void UploadSelectedItemsForApproval()
        {
            cdmItem[] items = SelectedItems;
            if (0 == items.Length)
            {
                return;
            }
            if (dataGridViewWorkspace.IsCurrentCellInEditMode)
            {
                dataGridViewWorkspace.EndEdit();
            }
            // If CloseFrame returns false for any item, the upload ends before any item is
            // checked, so every item stays in the project.
            foreach (cdmItem item in items)
            {
                if (!FormParent.Instance.CloseFrame(item, true))
                {
                    return;
                }
            }

            List<cdmItem> ready = new List<cdmItem>();
            List<string> problems = new List<string>();
            Cursor = Cursors.WaitCursor;
            try
            {
                foreach (cdmItem item in items)
                {
                    string[] errors;
                    try
                    {
                        // Items checked out from the server hold only previews until read;
                        // the required-field check needs their values.
                        ensureMetadata(item);
                        errors = item.CheckForErrors();
                    }
                    catch (WebException we)
                    {
                        errors = new string[] { CONTENTdmWebAccess.GetWebExceptionErrorMessage(we) };
                    }
                    catch (IOException ioe)
                    {
                        errors = new string[] { ioe.Message };
                    }
                    catch (System.Xml.XmlException xe)
                    {
                        errors = new string[] { xe.Message };
                    }
                    // A null or empty list means the item passes; a caught exception counts as an
                    // error for that item only.
                    if (errors == null || 0 == errors.Length)
                    {
                        ready.Add(item);
                    }
                    else
                    {
                        string name = item.ReturnTitle(true);
                        // Each line names the item by its title, or by its object file name when
                        // the title is empty, followed by its errors joined with spaces.
                        problems.Add(string.Format("{0}: {1}", string.IsNullOrEmpty(name) ? Path.GetFileName(item.ObjectFileName) : name, string.Join(" ", errors)));
                    }
                }

                if (0 < ready.Count)
                {
                    cdmProfile profile = cdmProfile.Instance;
                    // Only the ready items move: each is added to the upload set and then removed
                    // from the workspace.
                    profile.UploadItems.AddItem(ready.ToArray());
                    profile.WorkspaceItems.RemoveItem(ready.ToArray());
                    if (FormParent.Instance.UploadManager != null)
                    {
                        FormParent.Instance.UploadManager.QueueChanged();
                    }
                }
            }
            finally
            {
                Cursor = Cursors.Default;
            }
            // LoadView runs before the problem list is shown, so the grid no longer shows the
            // moved items when the message appears.
            LoadView();
            if (0 < problems.Count)
            {
                SOLRINORMessageBox.ShowError(string.Format("These items were not uploaded:{0}{1}",
                    Environment.NewLine, string.Join(Environment.NewLine, problems.ToArray())));
            }
        }

        /// <summary>
        /// Item > Replace multiple items: runs the batch replace wizard over the selected rows, or
        /// over all items when no row is selected.
        /// </summary>
        public void ReplaceMultipleItems()
        {
            // Rows picked by their headers limit the run; otherwise every item is matched
            // against the replacement folder.
            cdmItem[] items = allItems();
            // When some whole rows are selected, SelectedItems also includes the rows of any
            // selected cells.
            if (0 < dataGridViewWorkspace.SelectedRows.Count)
            {
                items = SelectedItems;
            }
            if (0 == items.Length)
            {
                return;
            }
            // As with upload, a refused tab close stops everything before the wizard starts.
            foreach (cdmItem item in items)
            {
                if (!FormParent.Instance.CloseFrame(item, true))
                {
                    return;
                }
            }
            cdmBatchReplaceWizard wizard = new cdmBatchReplaceWizard(items, cdmProfile.Instance, FormParent.Instance);
            wizard.StartWizard();
            // The grid is rebuilt after StartWizard returns.
            LoadView();
        }

        /// <summary>
        /// Releases the server lock of the selected items that came from the collection. The
        /// items stay in the project.
        /// </summary>
        public void UnlockSelectedItems()
        {
            List<cdmItem> locked = new List<cdmItem>();
            foreach (cdmItem item in SelectedItems)
            {
                // Only items with IsInCollection set are sent; the others are left out of the
                // prompt's count.
                if (item.IsInCollection)
                {
                    locked.Add(item);
                }
            }
            if (0 == locked.Count)
            {
                return;
            }
            if (DialogResult.Yes != MessageBox.Show(this,
                string.Format("Unlock {0} item(s) on the server? Other users can then edit them.", locked.Count),
                Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                return;
            }
            cdmLocalDataSet workspace = cdmProfile.Instance.WorkspaceItems;
            try
            {
                UseWaitCursor = true;
                // The unlock runs asynchronously, and the callback may run on another thread. So
                // all UI work in it is posted through postToForm, which drops it if the frame is
                // gone.
                workspace.BeginUnlockRecords(locked.ToArray(), delegate(IAsyncResult ar)
                {
                    string error = null;
                    try
                    {
                        workspace.EndUnLockRecords(ar);
                        // The workspace is saved after a successful unlock; a failure in either
                        // step becomes the message shown.
                        workspace.Save();
                    }
                    catch (WebException we)
                    {
                        error = CONTENTdmWebAccess.GetWebExceptionErrorMessage(we);
                    }
                    catch (Exception ex)
                    {
                        error = ex.Message;
                    }
                    postToForm(delegate
                    {
                        UseWaitCursor = false;
                        // The repaint refreshes the lock shown in each row header.
                        dataGridViewWorkspace.Invalidate();
                        if (error != null)
                        {
                            SOLRINORMessageBox.ShowError(error);
                        }
                    });
                });
            }
            catch (WebException we)
            {
                // These catches cover exceptions thrown by BeginUnlockRecords itself, and they
                // reset the wait cursor too.
                UseWaitCursor = false;
                SOLRINORMessageBox.ShowError(CONTENTdmWebAccess.GetWebExceptionErrorMessage(we));
            }
            catch (UriFormatException ue)
            {
                UseWaitCursor = false;
                SOLRINORMessageBox.ShowError(ue.Message);
            }
        }

        /// <summary>
        /// Removes the selected items from the project: their tabs are closed without saving,
        /// their local files are deleted and those from the collection are unlocked
        /// (cdmLocalDataSet.DeleteItem).
        /// </summary>
        public void RemoveSelectedItems()
        {
            cdmItem[] items = SelectedItems;
            if (0 == items.Length)
            {
                return;
            }
            if (DialogResult.Yes != MessageBox.Show(this,
                string.Format("Remove {0} item(s) from the project? Their unsaved and not uploaded changes are lost.", items.Length),
                Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
            {
                return;
            }
            // CancelEdit drops the typed value before EndEdit leaves edit mode, so nothing is
            // written to an item that is about to be removed.
            if (dataGridViewWorkspace.IsCurrentCellInEditMode)
            {
                dataGridViewWorkspace.CancelEdit();
                dataGridViewWorkspace.EndEdit();
            }
            foreach (cdmItem item in items)
            {
                // Tabs are closed without a save prompt, and CloseFrame's result is ignored here.
                FormParent.Instance.CloseFrame(item, false);
            }
            Cursor = Cursors.WaitCursor;
            try
            {
                cdmProfile.Instance.WorkspaceItems.DeleteItem(items);
            }
            catch (WebException we)
            {
                SOLRINORMessageBox.ShowError(CONTENTdmWebAccess.GetWebExceptionErrorMessage(we));
            }
            catch (ApplicationException ae)
            {
                SOLRINORMessageBox.ShowError(ae.Message);
            }
            catch (IOException ioe)
            {
                SOLRINORMessageBox.ShowError(ioe.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
            // The grid is rebuilt even after a failed DeleteItem, to show what the workspace holds
            // now.
            LoadView();
        }

        #endregion

        #region Grid helpers

        /// <summary>
        /// Matches only when the count and every nickname, position by position, are the same; a
        /// reorder of the fields also rebuilds the columns.
        /// </summary>
        private bool columnsMatch(cdmMetadata[] fields)
        {
            if (fields.Length != dataGridViewWorkspace.Columns.Count)
            {
                return false;
            }
            for (int i = 0; i < fields.Length; i++)
            {
                if (((cdmMetadata)dataGridViewWorkspace.Columns[i].Tag).NickName != fields[i].NickName)
                {
                    return false;
                }
            }
            return true;
        }

        private void buildColumns(cdmMetadata[] fields)
        {
            dataGridViewWorkspace.Columns.Clear();
            // A new column set makes the remembered sort column meaningless.
            p_SortColumn = -1;
            DataGridViewColumn[] columns = new DataGridViewColumn[fields.Length];
            for (int i = 0; i < fields.Length; i++)
            {
                cdmMetadata meta = fields[i];
                DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                column.Name = meta.NickName;
                column.HeaderText = meta.FieldName;
                column.Tag = meta;
                // In programmatic mode the grid never reorders rows itself; header clicks reach
                // SortByColumn, which sorts the workspace.
                column.SortMode = DataGridViewColumnSortMode.Programmatic;
                // Typing in place is limited to the same maximum that commitCell and Paste
                // enforce.
                column.MaxInputLength = MaxFieldLength;
                column.Width = meta.Big ? BigColumnWidth : DefaultColumnWidth;
                // isEditableColumn reads this ReadOnly flag, so this choice decides editability
                // for every command in the frame.
                if (!isEditableField(meta))
                {
                    column.ReadOnly = true;
                    column.DefaultCellStyle.BackColor = AdminCellBackcolor;
                }
                columns[i] = column;
            }
            dataGridViewWorkspace.Columns.AddRange(columns);
        }

        /// <summary>
        /// Same rule as the item editor: user fields, plus the administrative fullrs and
        /// dmoclcno; dmimage, dmaccess and read-only administrative fields are not edited here.
        /// </summary>
        private static bool isEditableField(cdmMetadata meta)
        {
            // For example, a non-administrative field is always editable. A writable
            // administrative field named fullrs is editable, but a read-only fullrs is not.
            // dmimage is administrative and named neither fullrs nor dmoclcno, so it is not
            // editable.
            if (!meta.Admin)
            {
                return true;
            }
            if (meta.ReadOnly)
            {
                return false;
            }
            return "fullrs" == meta.NickName || "dmoclcno" == meta.NickName;
        }

        private bool isEditableColumn(int columnIndex)
        {
            // A negative index, which is the row header, counts as not editable.
            return 0 <= columnIndex && !dataGridViewWorkspace.Columns[columnIndex].ReadOnly;
        }

        private void fillRow(DataGridViewRow row, cdmItem item)
        {
            // The earlier flag value is restored rather than set to false, so a call from
            // LoadView, where p_Loading is already true, leaves it true.
            bool loading = p_Loading;
            p_Loading = true;
            try
            {
                for (int i = 0; i < row.Cells.Count; i++)
                {
                    row.Cells[i].Value = cellText(item, i);
                }
            }
            finally
            {
                p_Loading = loading;
            }
        }

        private static string cellText(cdmItem item, int fieldIndex)
        {
            // Empty text shows until the preview exists, and also for columns beyond the item's
            // fields. For example, an item with 5 fields in a 7-column grid has empty cells in
            // columns 5 and 6.
            if (!item.MetadataPreviewFetched || item.MetadataFields == null || fieldIndex >= item.MetadataFields.Length)
            {
                return "";
            }
            string text = item.ReturnMetadataPreview(fieldIndex);
            return text ?? "";
        }

        private void refreshRow(cdmItem item)
        {
            DataGridViewRow row;
            // Rows from an older load are skipped: p_Rows is cleared on reload, and a row not in
            // the grid has Index -1.
            if (p_Rows.TryGetValue(item, out row) && row.Index >= 0 && !row.IsNewRow)
            {
                fillRow(row, item);
                dataGridViewWorkspace.InvalidateRow(row.Index);
            }
        }

        private cdmItem[] allItems()
        {
            cdmItem[] items = new cdmItem[dataGridViewWorkspace.Rows.Count];
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = (cdmItem)dataGridViewWorkspace.Rows[i].Tag;
            }
            return items;
        }

        private List<DataGridViewCell> selectedCellsInOrder()
        {
            List<DataGridViewCell> cells = new List<DataGridViewCell>();
            foreach (DataGridViewCell cell in dataGridViewWorkspace.SelectedCells)
            {
                cells.Add(cell);
            }
            if (0 == cells.Count && dataGridViewWorkspace.CurrentCell != null)
            {
                cells.Add(dataGridViewWorkspace.CurrentCell);
            }
            // Sorted by row and then by column, so writes follow the grid's reading order.
            cells.Sort(delegate(DataGridViewCell a, DataGridViewCell b)
            {
                return a.RowIndex != b.RowIndex ? a.RowIndex.CompareTo(b.RowIndex) : a.ColumnIndex.CompareTo(b.ColumnIndex);
            });
            return cells;
        }

        /// <summary>
        /// Fetches the item's full metadata when it has not been read yet (blocking, as the item
        /// editor does). A fetch already running on another thread is waited for.
        /// </summary>
        private static void ensureMetadata(cdmItem item)
        {
            // When another thread is fetching, the loop checks again every 100 ms until it has
            // finished. Otherwise it starts a fetch and blocks in EndGetMetadata. A null
            // IAsyncResult just repeats the check.
            while (!item.MetadataFetched)
            {
                if (item.IsFetchingMetadata)
                {
                    Thread.Sleep(100);
                    continue;
                }
                IAsyncResult result = item.BeginGetMetadata(null, cdmMetadata.MetadataTypes.All, null);
                if (result != null)
                {
                    item.EndGetMetadata(result);
                    return;
                }
            }
        }

        /// <summary>
        /// The full (not preview) value of a cell; false, after telling the user, when the
        /// item's metadata cannot be read.
        /// </summary>
        private bool tryGetFullText(DataGridViewRow row, int columnIndex, out string text)
        {
            cdmItem item = (cdmItem)row.Tag;
            // text is set before the fetch, so it is "" on every failure path.
            text = "";
            try
            {
                ensureMetadata(item);
            }
            catch (WebException we)
            {
                SOLRINORMessageBox.ShowError(CONTENTdmWebAccess.GetWebExceptionErrorMessage(we));
                return false;
            }
            catch (System.Xml.XmlException xe)
            {
                SOLRINORMessageBox.ShowError(string.Format(ErrorMessages.UnableToOpenItem, item.ReturnTitle(), xe.Message));
                return false;
            }
            catch (IOException ioe)
            {
                SOLRINORMessageBox.ShowError(string.Format(ErrorMessages.UnableToOpenItem, item.ReturnTitle(), ioe.Message));
                return false;
            }
            // The column index doubles as the item's field index, which holds because columns
            // follow the collection's field order.
            text = item.ReturnMetadataField((uint)columnIndex) ?? "";
            return true;
        }

        /// <summary>
        /// Writes a new value of one field to the item and saves the item's metadata file. An
        /// item tab showing the same item reloads through cdmItem.OnMetadataUpdated.
        /// </summary>
        private void commitCell(DataGridViewRow row, int columnIndex, string text)
        {
            cdmItem item = (cdmItem)row.Tag;
            string old;
            // Nothing is written when the full value cannot be read or already equals the new text
            // (null counts as ""), so unchanged cells never save the item.
            if (tryGetFullText(row, columnIndex, out old) && old != (text ?? ""))
            {
                if (MaxFieldLength < (text ?? "").Length)
                {
                    SOLRINORMessageBox.ShowError(string.Format(ErrorMessages.MaxFieldSizeExceeded, text.Length, MaxFieldLength));
                }
                else
                {
                    try
                    {
                        // A failure of SetMetadata or SaveMetadata is reported, and the cell is
                        // still reset below.
                        item.SetMetadata(columnIndex, text, false);
                        item.SaveMetadata();
                    }
                    catch (IOException ioe)
                    {
                        SOLRINORMessageBox.ShowError(string.Format(ErrorMessages.UnableToSaveMetadata, ioe.Message));
                    }
                    catch (ArgumentException ae)
                    {
                        SOLRINORMessageBox.ShowError(ae.Message);
                    }
                    catch (FormatException fe)
                    {
                        SOLRINORMessageBox.ShowError(fe.Message);
                    }
                }
            }
            // In every case the cell goes back to the item's preview under p_Loading. It then
            // shows what the item now holds, and the write does not re-enter CellValueChanged.
            bool loading = p_Loading;
            p_Loading = true;
            try
            {
                row.Cells[columnIndex].Value = cellText(item, columnIndex);
            }
            finally
            {
                p_Loading = loading;
            }
        }

        private void openItem(cdmItem item)
        {
            try
            {
                FormParent.Instance.LoadItemTab(item);
            }
            catch (ApplicationException ae)
            {
                // The editor has shown the reason already for most failures.
                Trace.WriteLineIf(tsFrameWorkspace.TraceError, string.Format("FrameWorkspace::openItem {0}", ae.Message));
            }
            catch (WebException we)
            {
                Trace.WriteLineIf(tsFrameWorkspace.TraceError, string.Format("FrameWorkspace::openItem {0}", we.Message));
            }
            catch (IOException ioe)
            {
                // Only file errors show a message here; the other failures are only traced.
                SOLRINORMessageBox.ShowError(string.Format(ErrorMessages.UnableToOpenItem, item.ReturnTitle(), ioe.Message));
            }
            catch (System.Xml.XmlException xe)
            {
                Trace.WriteLineIf(tsFrameWorkspace.TraceError, string.Format("FrameWorkspace::openItem {0}", xe.Message));
            }
        }

        private void updateItemCount()
        {
            int count = dataGridViewWorkspace.Rows.Count;
            // For example, 1 gives "1 item in this project", while 0 or 7 use the plural form.
            toolStripLabelCount.Text = (1 == count) ? "1 item in this project" : string.Format("{0} items in this project", count);
            if (Visible)
            {
                // The Item menu's commands for many items follow the row count on the shown tab.
                ActivateMenusAndButtons();
            }
        }

        /// <summary>
        /// Cut, Copy, Paste and Fill of the main window follow the current cell and selection.
        /// </summary>
        private void updateEditMenus()
        {
            // With no main window instance, no menu is touched.
            if (FormParent.Instance == null)
            {
                return;
            }
            DataGridViewCell cell = dataGridViewWorkspace.CurrentCell;
            bool editable = cell != null && isEditableColumn(cell.ColumnIndex);
            // Copy needs a cell in edit mode or one whose shown text, the preview, is not empty.
            bool copy = cell != null && (dataGridViewWorkspace.IsCurrentCellInEditMode || !string.IsNullOrEmpty(cell.Value as string));
            bool paste = editable && Clipboard.ContainsText();
            // Fill needs more than one selected cell, all in the current cell's column, and no
            // edit running. For example, current cell B2 with B2 to B5 selected enables it, while
            // adding C3 disables it.
            bool fill = editable && !dataGridViewWorkspace.IsCurrentCellInEditMode && 1 < dataGridViewWorkspace.SelectedCells.Count;
            if (fill)
            {
                foreach (DataGridViewCell selected in dataGridViewWorkspace.SelectedCells)
                {
                    if (selected.ColumnIndex != cell.ColumnIndex)
                    {
                        fill = false;
                        break;
                    }
                }
            }
            FormParent p = FormParent.Instance;
            p.EnableCopy = copy;
            // Cut copies and then clears, so it needs both a copyable and an editable cell.
            p.EnableCut = editable && copy;
            p.EnablePaste = paste;
            p.EnableFillMenu = fill;
            toolStripMenuItemCopy.Enabled = copy;
            toolStripMenuItemCut.Enabled = editable && copy;
            toolStripMenuItemPaste.Enabled = paste;
            toolStripMenuItemFill.Enabled = fill;
        }

        /// <summary>
        /// Runs an action on the UI thread unless the frame is gone.
        /// </summary>
        private void postToForm(MethodInvoker action)
        {
            // BeginInvoke needs a window handle; when the frame is disposed or has none, the
            // action is dropped.
            if (IsDisposed || !IsHandleCreated)
            {
                return;
            }
            try
            {
                BeginInvoke(action);
            }
            catch (InvalidOperationException)
            {
                // The window went away meanwhile.
            }
        }

        private void startPreviewFetch(int generation, cdmItem[] items)
        {
            // The worker visits items in row order. It checks the generation before each item and
            // on each poll. So a newer LoadView, a SortByColumn or Dispose stops it at its next
            // check.
            Thread worker = new Thread(delegate()
            {
                foreach (cdmItem item in items)
                {
                    if (generation != p_LoadGeneration)
                    {
                        return;
                    }
                    try
                    {
                        // If another thread is already fetching, the loop waits in 100 ms steps; a
                        // null IAsyncResult starts the check again.
                        while (!item.MetadataPreviewFetched && generation == p_LoadGeneration)
                        {
                            if (item.IsFetchingMetadata)
                            {
                                Thread.Sleep(100);
                                continue;
                            }
                            IAsyncResult result = item.BeginGetMetadataPreview(null, null);
                            if (result != null)
                            {
                                item.EndGetMetadataPreview(result);
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The cells stay blank; the item editor reports the problem when opened.
                        Trace.WriteLineIf(tsFrameWorkspace.TraceError, string.Format("FrameWorkspace::preview {0}", ex.Message));
                        // A failed item is skipped, and no repaint is posted for it.
                        continue;
                    }
                    // A local copy is captured, so the posted delegate refers to this item even if
                    // the loop variable is shared between iterations.
                    cdmItem fetched = item;
                    postToForm(delegate
                    {
                        // Checked again on the UI thread, because a reload may happen between the
                        // post and its run.
                        if (generation == p_LoadGeneration)
                        {
                            refreshRow(fetched);
                            updateEditMenus();
                        }
                    });
                }
            });
            // As a background thread it does not keep the process running when the application
            // exits.
            worker.IsBackground = true;
            worker.Name = "FrameWorkspace previews";
            // Stored so that SortByColumn can join it.
            p_PreviewThread = worker;
            worker.Start();
        }

        #endregion

        #region Event handlers

        private void uploadManager_ItemsReturned(cdmItem[] items)
        {
            // The event may come from another thread, so the reload is posted to the UI thread.
            postToForm(delegate { LoadView(); });
        }

        private void dataGridViewWorkspace_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A double-click on a row header or a read-only cell opens the item; editable cells
            // are edited in place.
            if (e.RowIndex < 0)
            {
                return;
            }
            // A column index below 0 is the row header.
            if (e.ColumnIndex < 0 || !isEditableColumn(e.ColumnIndex))
            {
                openItem((cdmItem)dataGridViewWorkspace.Rows[e.RowIndex].Tag);
            }
        }

        private void dataGridViewWorkspace_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Only left-button clicks on a header sort.
            if (e.Button == MouseButtons.Left)
            {
                SortByColumn(e.ColumnIndex);
            }
        }

        private void dataGridViewWorkspace_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            string text;
            // The editor works on the full value, so the metadata must be readable first.
            if (!tryGetFullText(dataGridViewWorkspace.Rows[e.RowIndex], e.ColumnIndex, out text))
            {
                e.Cancel = true;
                return;
            }
            // Fill stays off while editing; updateEditMenus works it out again when the edit ends.
            FormParent.Instance.EnableFillMenu = false;
        }

        private void dataGridViewWorkspace_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            TextBoxBase editor = e.Control as TextBoxBase;
            DataGridViewCell cell = dataGridViewWorkspace.CurrentCell;
            if (editor != null && cell != null)
            {
                // The cell shows a preview; the editor starts from the whole value.
                cdmItem item = (cdmItem)cell.OwningRow.Tag;
                // No fetch happens here; CellBeginEdit has just read the full metadata through
                // tryGetFullText.
                editor.Text = item.ReturnMetadataField((uint)cell.ColumnIndex) ?? "";
                editor.MaxLength = MaxFieldLength;
                // With HideSelection off, the selected text stays highlighted when the editor
                // loses focus.
                editor.HideSelection = false;
            }
            updateEditMenus();
        }

        private void dataGridViewWorkspace_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // The frame's own writes (p_Loading) and header cells are ignored; any other change is
            // a user edit that is saved at once.
            if (p_Loading || e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }
            DataGridViewRow row = dataGridViewWorkspace.Rows[e.RowIndex];
            commitCell(row, e.ColumnIndex, row.Cells[e.ColumnIndex].Value as string ?? "");
        }

        private void dataGridViewWorkspace_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // An edit that changed nothing leaves the whole value in the cell; show the preview.
            DataGridViewRow row = dataGridViewWorkspace.Rows[e.RowIndex];
            bool loading = p_Loading;
            p_Loading = true;
            try
            {
                row.Cells[e.ColumnIndex].Value = cellText((cdmItem)row.Tag, e.ColumnIndex);
            }
            finally
            {
                p_Loading = loading;
            }
            updateEditMenus();
        }

        private void dataGridViewWorkspace_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            updateEditMenus();
        }

        private void dataGridViewWorkspace_SelectionChanged(object sender, EventArgs e)
        {
            updateEditMenus();
        }

        private void dataGridViewWorkspace_KeyDown(object sender, KeyEventArgs e)
        {
            DataGridViewCell cell = dataGridViewWorkspace.CurrentCell;
            if (cell == null)
            {
                return;
            }
            // Ctrl+Enter opens the selected items; Enter alone keeps the grid's default behaviour.
            if (e.KeyCode == Keys.Enter && e.Control)
            {
                OpenSelectedItems();
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Delete && isEditableColumn(cell.ColumnIndex))
            {
                // Delete clears the current cell, as in the item editor.
                commitCell(cell.OwningRow, cell.ColumnIndex, "");
                e.Handled = true;
            }
        }

        private void dataGridViewWorkspace_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                return;
            }
            DataGridView.HitTestInfo hit = dataGridViewWorkspace.HitTest(e.X, e.Y);
            if (hit.RowIndex < 0)
            {
                return;
            }
            // A right-click outside the selection selects the clicked cell (or row).
            if (0 <= hit.ColumnIndex && !dataGridViewWorkspace[hit.ColumnIndex, hit.RowIndex].Selected)
            {
                // A right-click on the row header (column -1) selects the whole row instead.
                dataGridViewWorkspace.CurrentCell = dataGridViewWorkspace[hit.ColumnIndex, hit.RowIndex];
            }
            else if (hit.ColumnIndex < 0 && !dataGridViewWorkspace.Rows[hit.RowIndex].Selected)
            {
                dataGridViewWorkspace.ClearSelection();
                dataGridViewWorkspace.Rows[hit.RowIndex].Selected = true;
            }
            updateEditMenus();
            // Menus are updated before the context menu shows, so its Cut, Copy, Paste and Fill
            // follow the new selection.
            contextMenuStripWorkspace.Show(dataGridViewWorkspace, e.Location);
        }

        #endregion

        #region Layout

        /// <summary>
        /// The toolbar and context menu call the public commands above. The grid is added before
        /// the toolbar, so the Fill-docked grid takes only the space left under the top-docked
        /// toolbar.
        /// </summary>
        private void InitializeComponent()
        {
            dataGridViewWorkspace = new DataGridView();
            toolStripWorkspace = new ToolStrip();
            toolStripButtonOpen = new ToolStripButton();
            toolStripButtonFindandReplace = new ToolStripButton();
            toolStripButtonUpload = new ToolStripButton();
            toolStripButtonUnlock = new ToolStripButton();
            toolStripButtonRemove = new ToolStripButton();
            toolStripButtonRefresh = new ToolStripButton();
            toolStripLabelCount = new ToolStripLabel();
            contextMenuStripWorkspace = new ContextMenuStrip();
            toolStripMenuItemOpen = new ToolStripMenuItem();
            toolStripMenuItemCut = new ToolStripMenuItem();
            toolStripMenuItemCopy = new ToolStripMenuItem();
            toolStripMenuItemPaste = new ToolStripMenuItem();
            toolStripMenuItemFill = new ToolStripMenuItem();
            toolStripMenuItemFindandReplace = new ToolStripMenuItem();
            toolStripMenuItemUpload = new ToolStripMenuItem();
            toolStripMenuItemReplaceItems = new ToolStripMenuItem();
            toolStripMenuItemUnlock = new ToolStripMenuItem();
            toolStripMenuItemRemove = new ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)dataGridViewWorkspace).BeginInit();
            toolStripWorkspace.SuspendLayout();
            contextMenuStripWorkspace.SuspendLayout();
            SuspendLayout();

            toolStripButtonOpen.Text = "Open";
            toolStripButtonOpen.DisplayStyle = ToolStripItemDisplayStyle.Text;
            toolStripButtonOpen.Click += delegate { OpenSelectedItems(); };
            toolStripButtonFindandReplace.Text = "Find and Replace";
            toolStripButtonFindandReplace.DisplayStyle = ToolStripItemDisplayStyle.Text;
            toolStripButtonFindandReplace.Click += delegate { FindAndReplace(); };
            toolStripButtonUpload.Text = "Upload for Approval";
            toolStripButtonUpload.DisplayStyle = ToolStripItemDisplayStyle.Text;
            toolStripButtonUpload.Click += delegate { UploadSelectedItemsForApproval(); };
            toolStripButtonUnlock.Text = "Unlock";
            toolStripButtonUnlock.DisplayStyle = ToolStripItemDisplayStyle.Text;
            toolStripButtonUnlock.Click += delegate { UnlockSelectedItems(); };
            toolStripButtonRemove.Text = "Remove from Project";
            toolStripButtonRemove.DisplayStyle = ToolStripItemDisplayStyle.Text;
            toolStripButtonRemove.Click += delegate { RemoveSelectedItems(); };
            toolStripButtonRefresh.Text = "Refresh";
            toolStripButtonRefresh.DisplayStyle = ToolStripItemDisplayStyle.Text;
            toolStripButtonRefresh.Click += delegate { LoadView(); };
            toolStripLabelCount.Alignment = ToolStripItemAlignment.Right;
            toolStripLabelCount.ForeColor = FrameTemplate.GrayTextColor;

            toolStripWorkspace.GripStyle = ToolStripGripStyle.Hidden;
            toolStripWorkspace.Dock = DockStyle.Top;
            toolStripWorkspace.Name = "toolStripWorkspace";
            toolStripWorkspace.Items.AddRange(new ToolStripItem[] {
                toolStripButtonOpen,
                new ToolStripSeparator(),
                toolStripButtonFindandReplace,
                new ToolStripSeparator(),
                toolStripButtonUpload,
                toolStripButtonUnlock,
                toolStripButtonRemove,
                new ToolStripSeparator(),
                toolStripButtonRefresh,
                toolStripLabelCount});

            toolStripMenuItemOpen.Text = "Open";
            toolStripMenuItemOpen.Font = new Font(Font, FontStyle.Bold);
            toolStripMenuItemOpen.Click += delegate { OpenSelectedItems(); };
            toolStripMenuItemCut.Text = "Cut";
            toolStripMenuItemCut.Click += delegate { Cut(); };
            toolStripMenuItemCopy.Text = "Copy";
            toolStripMenuItemCopy.Click += delegate { Copy(); };
            toolStripMenuItemPaste.Text = "Paste";
            toolStripMenuItemPaste.Click += delegate { Paste(); };
            toolStripMenuItemFill.Text = "Fill";
            toolStripMenuItemFill.Click += delegate { FillSelectedCells(); };
            toolStripMenuItemFindandReplace.Text = "Find and Replace...";
            toolStripMenuItemFindandReplace.Click += delegate { FindAndReplace(); };
            toolStripMenuItemUpload.Text = "Upload for Approval";
            toolStripMenuItemUpload.Click += delegate { UploadSelectedItemsForApproval(); };
            toolStripMenuItemReplaceItems.Text = "Replace Items...";
            toolStripMenuItemReplaceItems.Click += delegate { ReplaceMultipleItems(); };
            toolStripMenuItemUnlock.Text = "Unlock";
            toolStripMenuItemUnlock.Click += delegate { UnlockSelectedItems(); };
            toolStripMenuItemRemove.Text = "Remove from Project...";
            toolStripMenuItemRemove.Click += delegate { RemoveSelectedItems(); };
            contextMenuStripWorkspace.Items.AddRange(new ToolStripItem[] {
                toolStripMenuItemOpen,
                new ToolStripSeparator(),
                toolStripMenuItemCut,
                toolStripMenuItemCopy,
                toolStripMenuItemPaste,
                toolStripMenuItemFill,
                new ToolStripSeparator(),
                toolStripMenuItemFindandReplace,
                new ToolStripSeparator(),
                toolStripMenuItemUpload,
                toolStripMenuItemReplaceItems,
                toolStripMenuItemUnlock,
                toolStripMenuItemRemove});
            contextMenuStripWorkspace.Name = "contextMenuStripWorkspace";

            dataGridViewWorkspace.Name = "dataGridViewWorkspace";
            dataGridViewWorkspace.Dock = DockStyle.Fill;
            dataGridViewWorkspace.AllowUserToAddRows = false;
            dataGridViewWorkspace.AllowUserToDeleteRows = false;
            dataGridViewWorkspace.AllowUserToResizeRows = false;
            dataGridViewWorkspace.BackgroundColor = SystemColors.Window;
            dataGridViewWorkspace.BorderStyle = BorderStyle.None;
            dataGridViewWorkspace.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewWorkspace.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
            dataGridViewWorkspace.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
            // Wide enough for the lock icon cdmDataGridViewRowHeaderCell draws at the right.
            dataGridViewWorkspace.RowHeadersWidth = 44;
            dataGridViewWorkspace.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridViewWorkspace.RowTemplate.Height = 24;
            dataGridViewWorkspace.DefaultCellStyle.WrapMode = DataGridViewTriState.False;
            dataGridViewWorkspace.CellDoubleClick += dataGridViewWorkspace_CellDoubleClick;
            dataGridViewWorkspace.ColumnHeaderMouseClick += dataGridViewWorkspace_ColumnHeaderMouseClick;
            dataGridViewWorkspace.CellBeginEdit += dataGridViewWorkspace_CellBeginEdit;
            dataGridViewWorkspace.EditingControlShowing += dataGridViewWorkspace_EditingControlShowing;
            dataGridViewWorkspace.CellValueChanged += dataGridViewWorkspace_CellValueChanged;
            dataGridViewWorkspace.CellEndEdit += dataGridViewWorkspace_CellEndEdit;
            dataGridViewWorkspace.CellEnter += dataGridViewWorkspace_CellEnter;
            dataGridViewWorkspace.SelectionChanged += dataGridViewWorkspace_SelectionChanged;
            dataGridViewWorkspace.KeyDown += dataGridViewWorkspace_KeyDown;
            dataGridViewWorkspace.MouseUp += dataGridViewWorkspace_MouseUp;

            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(800, 500);
            Controls.Add(dataGridViewWorkspace);
            Controls.Add(toolStripWorkspace);
            FormBorderStyle = FormBorderStyle.None;
            Name = "FrameWorkspace";
            ShowInTaskbar = false;
            Text = "Project";

            ((System.ComponentModel.ISupportInitialize)dataGridViewWorkspace).EndInit();
            contextMenuStripWorkspace.ResumeLayout(false);
            toolStripWorkspace.ResumeLayout(false);
            toolStripWorkspace.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
