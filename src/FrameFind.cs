/*
 * Implements the Find tab. Searches are built from three field/operator/term rows or from saved
 * searches in the profile; they, or a browse, run asynchronously through cdmSearchDataSet or
 * cdmBrowseDataSet. One page of results is shown at a time in a grid whose columns come from the
 * profile. Each server reply arrives on another thread and is marshalled to the UI thread with
 * BeginInvoke, and setBusy disables the search and result panels from the start of a request until
 * it completes. p_Results holds the set shown, which Previous, Next, rerun and checkOut reuse,
 * while p_LastSearchStrings and p_LastFindType keep the last query for rerun and saving. Checking
 * out locks the selected items and adds the locked ones to the workspace, and a debounce timer
 * sends the last typed word to the term dictionary to get autocompletions.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using SOLRINOR.Resources;

namespace SOLRINOR
{
    /// <summary>
    /// The Find tab: searches or browses the project's collection on the server, shows one page of
    /// results at a time in the columns of cdmProfile.ResultMetadataFields, keeps saved searches in
    /// the profile and checks the selected results out (locks them) into the project.
    /// </summary>
    public class FrameFind : Form
    {
        /// <summary>
        /// Values of cdmProfile.SavedSearch.SearchType. Search keeps the query parts given to
        /// cdmSearchDataSet.BeginSearch; Exact keeps the field nickname and the phrase given to
        /// BeginSearchExact.
        /// </summary>
        public enum FindType
        {
            /// <summary>
            /// Saved searches store these values as int (see the casts in buttonSaveSearch_Click
            /// and comboBoxSavedSearches_SelectionChangeCommitted), so the numbers must not change.
            /// </summary>
            Search = 0,
            Exact = 1
        }

        /// <summary>
        /// Sets the number of field/operator/term rows, the size of the control arrays and the
        /// table's row count.
        /// </summary>
        private const int NumberOfSearchBoxes = 3;
        /// <summary>
        /// Milliseconds of typing pause before a suggestion request is sent.
        /// </summary>
        private const int SuggestionDelay = 300;

        private static TraceSwitch tsFrameFind = new TraceSwitch("tsFrameFind", "Trace for FrameFind");

        /// <summary>
        /// One choice of the field lists: a nickname shown by its field name.
        /// </summary>
        private class FieldChoice
        {
            /// <summary>
            /// Matched against nicknames from saved searches when the boxes are refilled.
            /// </summary>
            public string NickName;
            public string Name;

            public FieldChoice(string nick, string name)
            {
                NickName = nick;
                Name = name;
            }

            public override string ToString()
            {
                return Name;
            }
        }

        /// <summary>
        /// One choice of the operator lists.
        /// </summary>
        private class OperatorChoice
        {
            /// <summary>
            /// Its enum name is written as the CISOOP value by searchFromBoxes and matched back by
            /// fillSearchBoxes.
            /// </summary>
            public cdmSearchDataSet.SearchMode Mode;
            public string Name;

            public OperatorChoice(cdmSearchDataSet.SearchMode mode, string name)
            {
                Mode = mode;
                Name = name;
            }

            public override string ToString()
            {
                return Name;
            }
        }

        /// <summary>
        /// The result set on display; only displayResults assigns it.
        /// </summary>
        private cdmQueryResultSet p_Results;
        private FindType p_LastFindType;
        /// <summary>
        /// null after a browse or ShowResults, which makes Save Search refuse and makes rerun fall
        /// back to the browse or redisplay branches.
        /// </summary>
        private string[] p_LastSearchStrings;
        private bool p_LastWasBrowse;
        /// <summary>
        /// One dictionary serves every search box.
        /// </summary>
        private cdmSearchTermDictionary p_Dictionary = new cdmSearchTermDictionary();
        /// <summary>
        /// The box edited last; timerSuggestions_Tick requests suggestions for it.
        /// </summary>
        private TextBox p_SuggestionBox;

        private TableLayoutPanel tableLayoutPanelSearch;
        private ComboBox[] comboBoxFields;
        private ComboBox[] comboBoxOperators;
        private TextBox[] textBoxTerms;
        private FlowLayoutPanel flowLayoutPanelCommands;
        private Button buttonSearch;
        private Button buttonBrowse;
        private Button buttonSortOrder;
        private Button buttonColumns;
        private Label labelSavedSearches;
        private ComboBox comboBoxSavedSearches;
        private Button buttonSaveSearch;
        private Button buttonDeleteSearch;
        private DataGridView dataGridViewResults;
        private FlowLayoutPanel flowLayoutPanelResults;
        private Button buttonCheckOut;
        private Button buttonPrevious;
        private Button buttonNext;
        private Label labelStatus;
        private LinkLabel linkLabelSuggestions;
        private Timer timerSuggestions;

        public FrameFind()
        {
            Font f = SystemFonts.MessageBoxFont;
            Font = new Font(f.Name, f.SizeInPoints, f.Style);

            InitializeComponent();
            // Fills the field lists before anything selects from them; showStatus then disables
            // Previous, Next and Check Out because p_Results is still null.
            loadFields();
            loadSavedSearches();
            showStatus();
        }

        #region Public methods

        /// <summary>
        /// Shows a result set that is already fetched (e.g. the items found by
        /// DialogImgRightsSearchFound); its other pages are fetched by Previous and Next.
        /// </summary>
        public void ShowResults(cdmQueryResultSet results)
        {
            if (results == null)
            {
                throw new ArgumentNullException("results");
            }
            // Clearing the query means rerun redisplays this set instead of fetching a query.
            p_LastSearchStrings = null;
            p_LastWasBrowse = false;
            displayResults(results);
        }

        #endregion

        #region Fields and saved searches

        private void loadFields()
        {
            List<FieldChoice> fields = new List<FieldChoice>();
            // Kept at index 0 because that is the default choice and the reset target in
            // fillSearchBoxes.
            fields.Add(new FieldChoice(cdmSearchDataSet.SearchAcrossAll, "All fields"));
            cdmMetadata[] metadata = cdmProfile.Instance.Collection.MetadataFields;
            if (metadata != null)
            {
                foreach (cdmMetadata meta in metadata)
                {
                    // Only fields that are searchable and not hidden can be chosen.
                    if (meta.Searchable && !meta.Hidden)
                    {
                        fields.Add(new FieldChoice(meta.NickName, meta.FieldName));
                    }
                }
            }
            for (int i = 0; i < NumberOfSearchBoxes; i++)
            {
                comboBoxFields[i].Items.Clear();
                comboBoxFields[i].Items.AddRange(fields.ToArray());
                comboBoxFields[i].SelectedIndex = 0;
                comboBoxOperators[i].Items.Clear();
                // The four operators are in a fixed order, and index 0 ("all") is the default.
                comboBoxOperators[i].Items.AddRange(new object[] {
                    new OperatorChoice(cdmSearchDataSet.SearchMode.all, "All of the words"),
                    new OperatorChoice(cdmSearchDataSet.SearchMode.any, "Any of the words"),
                    new OperatorChoice(cdmSearchDataSet.SearchMode.exact, "The exact phrase"),
                    new OperatorChoice(cdmSearchDataSet.SearchMode.none, "None of the words") });
                comboBoxOperators[i].SelectedIndex = 0;
            }
        }

        private void loadSavedSearches()
        {
            comboBoxSavedSearches.Items.Clear();
            cdmProfile.SavedSearch[] searches = cdmProfile.Instance.SavedSearches;
            if (searches != null)
            {
                foreach (cdmProfile.SavedSearch search in searches)
                {
                    // Entries without a name or search strings are skipped, so they cannot be
                    // chosen.
                    if (!String.IsNullOrEmpty(search.Name) && search.SearchStrings != null)
                    {
                        comboBoxSavedSearches.Items.Add(search);
                    }
                }
            }
            comboBoxSavedSearches.Enabled = comboBoxSavedSearches.Items.Count > 0;
            // Delete stays disabled until a saved search is chosen.
            buttonDeleteSearch.Enabled = false;
        }

        /// <summary>
        /// When nothing matches, the selection is left as it was, so an unknown nickname or
        /// operator keeps the reset choice at index 0.
        /// </summary>
        private static void selectChoice(ComboBox box, Predicate<object> match)
        {
            for (int i = 0; i < box.Items.Count; i++)
            {
                if (match(box.Items[i]))
                {
                    box.SelectedIndex = i;
                    return;
                }
            }
        }

        /// <summary>
        /// Puts a saved search back into the search boxes.
        /// </summary>
        private void fillSearchBoxes(FindType type, string[] searchStrings)
        {
            for (int i = 0; i < NumberOfSearchBoxes; i++)
            {
                comboBoxFields[i].SelectedIndex = 0;
                comboBoxOperators[i].SelectedIndex = 0;
                textBoxTerms[i].Text = "";
            }
            // An exact search holds the field nickname at [0] and the unencoded phrase at [1].
            if (FindType.Exact == type)
            {
                selectChoice(comboBoxFields[0], delegate(object o) { return ((FieldChoice)o).NickName == searchStrings[0]; });
                selectChoice(comboBoxOperators[0], delegate(object o) { return ((OperatorChoice)o).Mode == cdmSearchDataSet.SearchMode.exact; });
                textBoxTerms[0].Text = searchStrings[1];
                return;
            }
            // The parts are joined back into one query string, e.g.
            // "&CISOFIELD1=title&CISOBOX1=river&CISOOP1=all&CISOFIELD2=…", and parsed into
            // name/value pairs, which also decodes the values.
            NameValueCollection query = HttpUtility.ParseQueryString(String.Concat(searchStrings));
            int row = 0;
            // Reads CISOBOX1, CISOBOX2, … and stops at the first number missing or after the last
            // row.
            for (int n = 1; row < NumberOfSearchBoxes && query["CISOBOX" + n] != null; n++)
            {
                string nick = query["CISOFIELD" + n];
                string op = query["CISOOP" + n];
                selectChoice(comboBoxFields[row], delegate(object o) { return ((FieldChoice)o).NickName == nick; });
                // Compares enum names because searchFromBoxes wrote the Mode's name into CISOOP.
                selectChoice(comboBoxOperators[row], delegate(object o) { return ((OperatorChoice)o).Mode.ToString() == op; });
                textBoxTerms[row].Text = query["CISOBOX" + n];
                row++;
            }
        }

        #endregion

        #region Searching and browsing

        /// <summary>
        /// Runs the search in the boxes: one filled box asking for an exact phrase goes through
        /// BeginSearchExact, anything else through BeginSearch with one query part per box.
        /// </summary>
        private void searchFromBoxes()
        {
            // Collects the indexes of rows with non-blank text. Blank rows are skipped, so if rows
            // 0 and 2 are filled they become parts 1 and 2.
            List<int> filled = new List<int>();
            for (int i = 0; i < NumberOfSearchBoxes; i++)
            {
                if (textBoxTerms[i].Text.Trim().Length > 0)
                {
                    filled.Add(i);
                }
            }
            if (filled.Count == 0)
            {
                textBoxTerms[0].Focus();
                return;
            }
            // Only a single filled row takes the exact path. An exact phrase in one of two rows
            // goes through BeginSearch with CISOOP set to exact.
            if (filled.Count == 1 && ((OperatorChoice)comboBoxOperators[filled[0]].SelectedItem).Mode == cdmSearchDataSet.SearchMode.exact)
            {
                int i = filled[0];
                runSearch(FindType.Exact, new string[] { ((FieldChoice)comboBoxFields[i].SelectedItem).NickName, textBoxTerms[i].Text.Trim() }, 0);
                return;
            }
            List<string> parts = new List<string>();
            int n = 1;
            foreach (int i in filled)
            {
                // Field and text are URL-encoded and the Mode is written by name. Field "title",
                // text "red barn" and "all" give
                // "&CISOFIELD1=title&CISOBOX1=red+barn&CISOOP1=all".
                parts.Add(String.Format("&CISOFIELD{0}={1}&CISOBOX{0}={2}&CISOOP{0}={3}", n,
                    HttpUtility.UrlEncode(((FieldChoice)comboBoxFields[i].SelectedItem).NickName),
                    HttpUtility.UrlEncode(textBoxTerms[i].Text.Trim()),
                    ((OperatorChoice)comboBoxOperators[i].SelectedItem).Mode));
                n++;
            }
            runSearch(FindType.Search, parts.ToArray(), 0);
        }

        /// <summary>
        /// A resultsPerPage of 0 keeps the data set's own MaxBatch; saved searches pass their
        /// stored page size.
        /// </summary>
        private void runSearch(FindType type, string[] searchStrings, uint resultsPerPage)
        {
            Trace.WriteLineIf(tsFrameFind.TraceVerbose, String.Format("FrameFind::runSearch {0} {1}", type, String.Join("", searchStrings)));
            cdmSearchDataSet dataSet = new cdmSearchDataSet(cdmProfile.Instance);
            if (resultsPerPage > 0)
            {
                dataSet.MaxBatch = resultsPerPage;
            }
            // The query is recorded before the request starts, so rerun and Save Search see it
            // even if the request fails.
            p_LastFindType = type;
            p_LastSearchStrings = searchStrings;
            p_LastWasBrowse = false;
            setBusy(true);
            try
            {
                if (FindType.Exact == type)
                {
                    // BeginSearchExact puts the phrase into the query as given.
                    dataSet.BeginSearchExact(HttpUtility.UrlEncode(searchStrings[1]), searchStrings[0],
                        delegate(IAsyncResult ar) { queryCompleted(dataSet, ar); });
                }
                else
                {
                    // Both branches complete in queryCompleted with the same dataSet, which then
                    // becomes p_Results.
                    dataSet.BeginSearch(searchStrings, delegate(IAsyncResult ar) { queryCompleted(dataSet, ar); });
                }
            }
            catch (Exception ex)
            {
                // A synchronous failure produces no callback, so the busy state is undone here.
                setBusy(false);
                showQueryError(ex);
            }
        }

        private void browse()
        {
            // A browse leaves no query, so Save Search refuses it and rerun fetches the same page
            // again.
            p_LastSearchStrings = null;
            p_LastWasBrowse = true;
            // Browsing starts at item 1.
            getPage(new cdmBrowseDataSet(cdmProfile.Instance), 1);
        }

        /// <summary>
        /// Fetches the page of the given result set that starts at start (1-based).
        /// </summary>
        private void getPage(cdmQueryResultSet dataSet, uint start)
        {
            setBusy(true);
            try
            {
                dataSet.BeginGetNext(start, delegate(IAsyncResult ar) { queryCompleted(dataSet, ar); });
            }
            catch (Exception ex)
            {
                setBusy(false);
                showQueryError(ex);
            }
        }

        /// <summary>
        /// Runs on the thread of the reply; the page is read and shown on the UI thread.
        /// </summary>
        private void queryCompleted(cdmQueryResultSet dataSet, IAsyncResult ar)
        {
            // A reply that arrives after the form was closed, or before its handle existed, is
            // dropped.
            if (IsDisposed || !IsHandleCreated)
            {
                return;
            }
            BeginInvoke((MethodInvoker)delegate
            {
                try
                {
                    // EndGetNext runs on the UI thread, so errors from the reply are shown there.
                    dataSet.EndGetNext(ar);
                    displayResults(dataSet);
                }
                catch (Exception ex)
                {
                    showQueryError(ex);
                }
                finally
                {
                    // Re-enables the panels whether the page was shown or failed.
                    setBusy(false);
                }
            });
        }

        private static void showQueryError(Exception ex)
        {
            Trace.WriteLineIf(tsFrameFind.TraceError, String.Format("FrameFind query failed: {0}", ex));
            // Replies that cannot be parsed get their own message; every other failure is reported
            // as a web error.
            if (ex is XmlException)
            {
                SOLRINORMessageBox.ShowError(String.Format(ErrorMessages.SearchUnabletoParseResults, ex.Message));
            }
            else
            {
                SOLRINORMessageBox.ShowError(String.Format(ErrorMessages.SearchWebError, ex.Message));
            }
        }

        /// <summary>
        /// Fetches the current query again, e.g. after the sort order or the columns changed.
        /// </summary>
        private void rerun()
        {
            // A recorded query is run again from its first page.
            if (p_LastSearchStrings != null)
            {
                runSearch(p_LastFindType, p_LastSearchStrings, 0);
            }
            else if (p_LastWasBrowse && p_Results != null)
            {
                // A browse fetches the page it is on again, starting at StartView, so the view
                // stays in place.
                getPage(p_Results, p_Results.StartView);
            }
            else if (p_Results != null)
            {
                // Results given to ShowResults are only redrawn, which picks up changed columns
                // without a fetch.
                displayResults(p_Results);
            }
        }

        #endregion

        #region Results

        /// <summary>
        /// Column layout: an optional thumbnail column first, one column per ResultMetadataFields
        /// nickname, then "locked" last. displayResults fills its value arrays by these positions.
        /// </summary>
        private void buildColumns()
        {
            cdmProfile profile = cdmProfile.Instance;
            dataGridViewResults.Columns.Clear();
            if (profile.DisplayThumbnailInQueryResults)
            {
                DataGridViewImageColumn icon = new DataGridViewImageColumn();
                icon.Name = "thumbnail";
                icon.HeaderText = "";
                icon.Width = 90;
                icon.ImageLayout = DataGridViewImageCellLayout.Zoom;
                icon.DefaultCellStyle.NullValue = null;
                dataGridViewResults.Columns.Add(icon);
                dataGridViewResults.RowTemplate.Height = 80;
            }
            else
            {
                // Text-only rows get just enough height for one line.
                dataGridViewResults.RowTemplate.Height = Font.Height + 8;
            }
            cdmMetadata[] metadata = profile.Collection.MetadataFields;
            foreach (string nick in profile.ResultMetadataFields)
            {
                DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                column.Name = nick;
                column.HeaderText = nick;
                if (metadata != null)
                {
                    foreach (cdmMetadata meta in metadata)
                    {
                        // Falls back to the nickname as header when no field matches.
                        if (meta.NickName == nick)
                        {
                            column.HeaderText = meta.FieldName;
                            break;
                        }
                    }
                }
                column.Width = 160;
                dataGridViewResults.Columns.Add(column);
            }
            DataGridViewTextBoxColumn locked = new DataGridViewTextBoxColumn();
            locked.Name = "locked";
            locked.HeaderText = "Checked out";
            locked.Width = 90;
            dataGridViewResults.Columns.Add(locked);
            foreach (DataGridViewColumn column in dataGridViewResults.Columns)
            {
                // Headers are not sortable, so row indexes stay in result order; rowOf relies on
                // that when checkOut sorts items.
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
            }
        }

        private static string previewOf(cdmItem item, string nick)
        {
            try
            {
                return item.ReturnMetadataPreview(nick);
            }
            catch (ArgumentOutOfRangeException)
            {
                // A nickname the item rejects shows as an empty cell.
                return "";
            }
        }

        private string lockText(cdmItem item)
        {
            // "In project" takes precedence over the server's lock state.
            if (isInProject(item))
            {
                return "In project";
            }
            return item.Locked ? "Yes" : "";
        }

        private void displayResults(cdmQueryResultSet dataSet)
        {
            p_Results = dataSet;
            cdmProfile profile = cdmProfile.Instance;
            // Columns are rebuilt on every display, so a profile change to thumbnails or columns
            // applies at once.
            buildColumns();
            dataGridViewResults.Rows.Clear();
            string[] nicks = profile.ResultMetadataFields;
            // With thumbnails on and two nicknames there are 4 columns: values[0] stays null until
            // the icon arrives, values[1..2] hold previews and values[3] holds the lock text.
            int offset = profile.DisplayThumbnailInQueryResults ? 1 : 0;
            List<cdmItem> items = new List<cdmItem>();
            if (dataSet.NumItems > 0)
            {
                // StartView and EndView are 1-based and inclusive.
                for (uint i = dataSet.StartView; i <= dataSet.EndView; i++)
                {
                    cdmItem item = dataSet.GetItem(i);
                    if (item == null)
                    {
                        // Missing items are skipped, so a page can have fewer rows than its range.
                        continue;
                    }
                    object[] values = new object[dataGridViewResults.Columns.Count];
                    for (int c = 0; c < nicks.Length; c++)
                    {
                        values[c + offset] = previewOf(item, nicks[c]);
                    }
                    values[values.Length - 1] = lockText(item);
                    int row = dataGridViewResults.Rows.Add(values);
                    // The item is kept in the row's Tag, which is how setIcon, rowOf and checkOut
                    // find rows again.
                    dataGridViewResults.Rows[row].Tag = item;
                    items.Add(item);
                }
            }
            // No row starts selected; showStatus then disables Check Out.
            dataGridViewResults.ClearSelection();
            showStatus();

            string[] suggestions = dataSet.Suggestions;
            // Suggestions appear only after a search, never a browse, and only the first one is
            // offered; its Tag is read when the link is clicked.
            linkLabelSuggestions.Visible = profile.GetSuggestions && suggestions.Length > 0 && !p_LastWasBrowse;
            if (linkLabelSuggestions.Visible)
            {
                linkLabelSuggestions.Text = "Did you mean: " + suggestions[0];
                linkLabelSuggestions.Tag = suggestions[0];
            }
            // Icons are requested after all rows exist, so setIcon can find the rows they belong
            // to.
            if (profile.DisplayThumbnailInQueryResults)
            {
                foreach (cdmItem item in items)
                {
                    fetchIcon(item);
                }
            }
        }

        private void fetchIcon(cdmItem item)
        {
            // An icon already fetched is shown without a request.
            if (item.IconFetched && item.IconImage != null)
            {
                setIcon(item, item.IconImage);
                return;
            }
            try
            {
                item.BeginReturnIcon(delegate(IAsyncResult ar) { iconFetched(item, ar); }, null);
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(tsFrameFind.TraceWarning, String.Format("FrameFind::fetchIcon {0}", ex.Message));
            }
        }

        private void iconFetched(cdmItem item, IAsyncResult ar)
        {
            Image icon = null;
            try
            {
                icon = item.EndReturnIcon(ar);
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(tsFrameFind.TraceWarning, String.Format("FrameFind::iconFetched {0}", ex.Message));
            }
            // Failed fetches, and replies arriving after the form closed, change nothing.
            if (icon == null || IsDisposed || !IsHandleCreated)
            {
                return;
            }
            BeginInvoke((MethodInvoker)delegate { setIcon(item, icon); });
        }

        private void setIcon(cdmItem item, Image icon)
        {
            // Thumbnails may have been switched off since the fetch started.
            if (!dataGridViewResults.Columns.Contains("thumbnail"))
            {
                return;
            }
            foreach (DataGridViewRow row in dataGridViewResults.Rows)
            {
                // Every row tagged with the item gets the icon.
                if (row.Tag == item)
                {
                    row.Cells["thumbnail"].Value = icon;
                }
            }
        }

        private void showStatus()
        {
            cdmQueryResultSet dataSet = p_Results;
            if (dataSet == null)
            {
                labelStatus.Text = "";
            }
            else if (dataSet.NumItems == 0)
            {
                labelStatus.Text = "No items found.";
            }
            else
            {
                labelStatus.Text = String.Format("Items {0}-{1} of {2}", dataSet.StartView, dataSet.EndView, dataSet.NumItems);
            }
            // For example, items 21-40 of 45 enable both buttons, and items 1-20 of 20 enable
            // neither.
            buttonPrevious.Enabled = dataSet != null && dataSet.NumItems > 0 && dataSet.StartView > 1;
            buttonNext.Enabled = dataSet != null && dataSet.EndView < dataSet.NumItems;
            buttonCheckOut.Enabled = dataGridViewResults.SelectedRows.Count > 0;
        }

        private void setBusy(bool busy)
        {
            // The grid itself stays enabled while the panels are disabled.
            UseWaitCursor = busy;
            tableLayoutPanelSearch.Enabled = !busy;
            flowLayoutPanelResults.Enabled = !busy;
        }

        #endregion

        #region Checking out

        /// <summary>
        /// True when the project already holds the item (same pointer).
        /// </summary>
        private static bool isInProject(cdmItem item)
        {
            // Linear scan over the workspace, compared by CisoPtr; an item without a pointer never
            // counts as in the project.
            cdmLocalDataSet workspace = cdmProfile.Instance.WorkspaceItems;
            if (workspace == null || String.IsNullOrEmpty(item.CisoPtr))
            {
                return false;
            }
            for (uint i = 1; i <= workspace.NumItems; i++)
            {
                cdmItem local = workspace.GetItem(i);
                if (local != null && local.CisoPtr == item.CisoPtr)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Locks the selected results on the server and adds the ones locked for this user to the
        /// project; items held by another user are listed.
        /// </summary>
        private void checkOut()
        {
            cdmQueryResultSet dataSet = p_Results;
            List<cdmItem> items = new List<cdmItem>();
            foreach (DataGridViewRow row in dataGridViewResults.SelectedRows)
            {
                cdmItem item = row.Tag as cdmItem;
                // Items already in the project are not locked again.
                if (item != null && !isInProject(item))
                {
                    items.Add(item);
                }
            }
            if (dataSet == null || items.Count == 0)
            {
                return;
            }
            // Rows are selected bottom-up in the grid's list; the project keeps the results' order.
            items.Sort(delegate(cdmItem a, cdmItem b) { return rowOf(a).CompareTo(rowOf(b)); });
            setBusy(true);
            try
            {
                // The callback runs on the reply thread; it checks that the form still exists
                // before queueing lockCompleted on the UI thread.
                dataSet.BeginLockRecords(items.ToArray(), delegate(IAsyncResult ar)
                {
                    if (!IsDisposed && IsHandleCreated)
                    {
                        BeginInvoke((MethodInvoker)delegate { lockCompleted(dataSet, ar); });
                    }
                });
            }
            catch (Exception ex)
            {
                // A synchronous failure produces no callback, so the busy state is undone here.
                setBusy(false);
                SOLRINORMessageBox.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Returns -1 for an item that has no row.
        /// </summary>
        private int rowOf(cdmItem item)
        {
            foreach (DataGridViewRow row in dataGridViewResults.Rows)
            {
                if (row.Tag == item)
                {
                    return row.Index;
                }
            }
            return -1;
        }

        private void lockCompleted(cdmQueryResultSet dataSet, IAsyncResult ar)
        {
            try
            {
                cdmItem[] checkedOut;
                cdmItem[] alreadyLocked;
                // Items are added to the workspace only when EndLockRecords reports success and
                // returns at least one item.
                if (dataSet.EndLockRecords(ar, out checkedOut, out alreadyLocked) && checkedOut != null && checkedOut.Length > 0)
                {
                    cdmProfile.Instance.WorkspaceItems.AddItem(checkedOut);
                    // Refreshes the workspace view only when it is open.
                    if (FormParent.Instance.workspace != null)
                    {
                        FormParent.Instance.workspace.LoadView();
                    }
                    labelStatus.Text = String.Format("{0} item(s) checked out to the project.", checkedOut.Length);
                }
                if (alreadyLocked != null && alreadyLocked.Length > 0)
                {
                    List<string> titles = new List<string>();
                    foreach (cdmItem item in alreadyLocked)
                    {
                        // Lists each item checked out by another user by its title.
                        titles.Add(item.ReturnTitle(true));
                    }
                    MessageBox.Show(this, "These items are checked out by another user and were not added to the project:"
                        + Environment.NewLine + Environment.NewLine + String.Join(Environment.NewLine, titles.ToArray()),
                        Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                // Refreshes the lock column on every row, so items just added now read "In
                // project".
                foreach (DataGridViewRow row in dataGridViewResults.Rows)
                {
                    cdmItem item = row.Tag as cdmItem;
                    if (item != null)
                    {
                        row.Cells["locked"].Value = lockText(item);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(tsFrameFind.TraceError, String.Format("FrameFind::lockCompleted {0}", ex));
                SOLRINORMessageBox.ShowError(ex.Message);
            }
            finally
            {
                setBusy(false);
            }
        }

        #endregion

        #region Term suggestions

        /// <summary>
        /// Asks the collection's term dictionary for words that begin like the last word typed
        /// and offers them as the box's completions.
        /// </summary>
        private void requestSuggestions(TextBox box)
        {
            // Nothing is requested when suggestions are turned off in the profile.
            if (!cdmProfile.Instance.GetSuggestions)
            {
                return;
            }
            string text = box.Text;
            // For "red bar", lastSpace is 3, word is "bar" and prefix is "red ". Without a space,
            // lastSpace is -1, word is the whole text and prefix is empty.
            int lastSpace = text.LastIndexOf(' ');
            string word = text.Substring(lastSpace + 1).Trim();
            if (word.Length == 0)
            {
                return;
            }
            string prefix = text.Substring(0, lastSpace + 1);
            // The box's row selects the field whose dictionary is asked.
            int index = Array.IndexOf(textBoxTerms, box);
            string nick = ((FieldChoice)comboBoxFields[index].SelectedItem).NickName;
            try
            {
                p_Dictionary.BeginGetSearchDictionary(delegate(IAsyncResult ar) { suggestionsReceived(box, prefix, ar); },
                    HttpUtility.UrlEncode(word), HttpUtility.UrlEncode(nick), box);
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(tsFrameFind.TraceWarning, String.Format("FrameFind::requestSuggestions {0}", ex.Message));
            }
        }

        private void suggestionsReceived(TextBox box, string prefix, IAsyncResult ar)
        {
            string[] terms = null;
            try
            {
                terms = p_Dictionary.EndGetSearchDictionary(ar);
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(tsFrameFind.TraceWarning, String.Format("FrameFind::suggestionsReceived {0}", ex.Message));
            }
            if (terms == null || IsDisposed || !IsHandleCreated)
            {
                return;
            }
            BeginInvoke((MethodInvoker)delegate
            {
                AutoCompleteStringCollection completions = new AutoCompleteStringCollection();
                // The first line of the reply is its status.
                for (int i = 1; i < terms.Length; i++)
                {
                    string term = terms[i].Trim();
                    if (term.Length > 0)
                    {
                        // Each completion is the typed prefix plus the term, e.g. "red " + "barn"
                        // gives "red barn", so it matches the whole text of the box.
                        completions.Add(prefix + term);
                    }
                }
                // Each reply replaces the box's completion list.
                box.AutoCompleteCustomSource = completions;
            });
        }

        #endregion

        #region Event handlers

        private void buttonSearch_Click(object sender, EventArgs e)
        {
            searchFromBoxes();
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            browse();
        }

        private void buttonSortOrder_Click(object sender, EventArgs e)
        {
            using (DialogSearchSortOrder dialog = new DialogSearchSortOrder())
            {
                if (DialogResult.OK == dialog.ShowDialog(this))
                {
                    // The chosen order is saved, and a recorded query is run again to apply it.
                    cdmProfile.Instance.SaveProfile();
                    if (p_LastSearchStrings != null)
                    {
                        rerun();
                    }
                }
            }
        }

        private void buttonColumns_Click(object sender, EventArgs e)
        {
            using (DialogEditQueryColumns dialog = new DialogEditQueryColumns())
            {
                if (DialogResult.OK == dialog.ShowDialog(this))
                {
                    cdmProfile.Instance.SaveProfile();
                    // rerun also rebuilds the grid, so the new columns appear.
                    rerun();
                }
            }
        }

        private void buttonSaveSearch_Click(object sender, EventArgs e)
        {
            // Only the query last run can be saved, so a browse or ShowResults leaves nothing to
            // save.
            if (p_LastSearchStrings == null)
            {
                SOLRINORMessageBox.ShowError("Run a search first; the search last run is the one saved.");
                return;
            }
            string name = "";
            // The text of the first box is offered as the default name.
            using (DialogInputBox dialog = new DialogInputBox("Save Search", "Name of the saved search:",
                textBoxTerms[0].Text.Trim()))
            {
                dialog.MaxTextLength = 80;
                if (DialogResult.OK != dialog.ShowDialog(this))
                {
                    return;
                }
                name = dialog.InputString;
            }
            if (name.Length == 0)
            {
                return;
            }
            try
            {
                cdmProfile profile = cdmProfile.Instance;
                // Stored with the profile's CollectionMaxBatchSearch as page size and the FindType
                // as int; an ArgumentOutOfRangeException is reported as no room for another saved
                // search.
                profile.AddSavedSearch(name, p_LastSearchStrings, (uint)profile.CollectionMaxBatchSearch, (int)p_LastFindType);
                profile.SaveProfile();
            }
            catch (ArgumentOutOfRangeException)
            {
                SOLRINORMessageBox.ShowError(ErrorMessages.NoRoomForSavedSearch);
                return;
            }
            // The list is reloaded and the new entry is reselected by name.
            loadSavedSearches();
            selectChoice(comboBoxSavedSearches, delegate(object o) { return ((cdmProfile.SavedSearch)o).Name == name; });
            buttonDeleteSearch.Enabled = comboBoxSavedSearches.SelectedIndex >= 0;
        }

        private void buttonDeleteSearch_Click(object sender, EventArgs e)
        {
            if (comboBoxSavedSearches.SelectedItem == null)
            {
                return;
            }
            cdmProfile profile = cdmProfile.Instance;
            profile.DeleteSavedSearch((cdmProfile.SavedSearch)comboBoxSavedSearches.SelectedItem);
            profile.SaveProfile();
            loadSavedSearches();
        }

        private void comboBoxSavedSearches_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (comboBoxSavedSearches.SelectedItem == null)
            {
                return;
            }
            buttonDeleteSearch.Enabled = true;
            cdmProfile.SavedSearch search = (cdmProfile.SavedSearch)comboBoxSavedSearches.SelectedItem;
            // The stored int is converted back to FindType.
            FindType type = (FindType)search.SearchType;
            fillSearchBoxes(type, search.SearchStrings);
            // Runs with the saved search's own page size.
            runSearch(type, search.SearchStrings, search.ResultsPerPage);
        }

        private void buttonPrevious_Click(object sender, EventArgs e)
        {
            if (p_Results == null)
            {
                return;
            }
            // With StartView 41 and MaxBatch 20 the start is 21. With StartView 11 it is 1, which
            // also keeps the unsigned subtraction from wrapping.
            uint start = p_Results.StartView > p_Results.MaxBatch ? p_Results.StartView - p_Results.MaxBatch : 1;
            getPage(p_Results, start);
        }

        private void buttonNext_Click(object sender, EventArgs e)
        {
            if (p_Results == null)
            {
                return;
            }
            // The next page starts right after the last item shown.
            getPage(p_Results, p_Results.EndView + 1);
        }

        private void buttonCheckOut_Click(object sender, EventArgs e)
        {
            checkOut();
        }

        private void dataGridViewResults_SelectionChanged(object sender, EventArgs e)
        {
            buttonCheckOut.Enabled = dataGridViewResults.SelectedRows.Count > 0;
        }

        private void linkLabelSuggestions_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Rows 1 and 2 are cleared; row 0 keeps its field and operator and receives the
            // suggested text.
            for (int i = 1; i < NumberOfSearchBoxes; i++)
            {
                textBoxTerms[i].Text = "";
            }
            textBoxTerms[0].Text = (string)linkLabelSuggestions.Tag;
            searchFromBoxes();
        }

        private void textBoxTerm_KeyDown(object sender, KeyEventArgs e)
        {
            if (Keys.Enter == e.KeyCode)
            {
                // Suppressing the key keeps Enter from reaching the text box.
                e.SuppressKeyPress = true;
                searchFromBoxes();
            }
        }

        private void textBoxTerm_TextChanged(object sender, EventArgs e)
        {
            // Restarting the timer on every change delays the request until typing pauses for
            // SuggestionDelay milliseconds.
            p_SuggestionBox = (TextBox)sender;
            timerSuggestions.Stop();
            timerSuggestions.Start();
        }

        private void timerSuggestions_Tick(object sender, EventArgs e)
        {
            // Stopping it makes each pause produce only one request.
            timerSuggestions.Stop();
            if (p_SuggestionBox != null)
            {
                requestSuggestions(p_SuggestionBox);
            }
        }

        #endregion

        /// <summary>
        /// Creates an auto-sized button wired to its click handler.
        /// </summary>
        private static Button button(string text, EventHandler click)
        {
            Button b = new Button();
            b.Text = text;
            b.AutoSize = true;
            b.UseVisualStyleBackColor = true;
            b.Click += click;
            return b;
        }

        private void InitializeComponent()
        {
            SuspendLayout();

            timerSuggestions = new Timer();
            timerSuggestions.Interval = SuggestionDelay;
            timerSuggestions.Tick += timerSuggestions_Tick;

            tableLayoutPanelSearch = new TableLayoutPanel();
            tableLayoutPanelSearch.Name = "tableLayoutPanelSearch";
            tableLayoutPanelSearch.Dock = DockStyle.Top;
            tableLayoutPanelSearch.AutoSize = true;
            tableLayoutPanelSearch.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanelSearch.Padding = new Padding(6);
            tableLayoutPanelSearch.ColumnCount = 3;
            tableLayoutPanelSearch.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 180F));
            tableLayoutPanelSearch.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150F));
            tableLayoutPanelSearch.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanelSearch.RowCount = NumberOfSearchBoxes + 1;

            comboBoxFields = new ComboBox[NumberOfSearchBoxes];
            comboBoxOperators = new ComboBox[NumberOfSearchBoxes];
            textBoxTerms = new TextBox[NumberOfSearchBoxes];
            for (int i = 0; i < NumberOfSearchBoxes; i++)
            {
                comboBoxFields[i] = new ComboBox();
                comboBoxFields[i].Name = "comboBoxField" + (i + 1);
                comboBoxFields[i].DropDownStyle = ComboBoxStyle.DropDownList;
                comboBoxFields[i].Dock = DockStyle.Fill;
                comboBoxOperators[i] = new ComboBox();
                comboBoxOperators[i].Name = "comboBoxOperator" + (i + 1);
                comboBoxOperators[i].DropDownStyle = ComboBoxStyle.DropDownList;
                comboBoxOperators[i].Dock = DockStyle.Fill;
                textBoxTerms[i] = new TextBox();
                textBoxTerms[i].Name = "textBoxTerm" + (i + 1);
                textBoxTerms[i].Dock = DockStyle.Fill;
                textBoxTerms[i].AutoCompleteMode = AutoCompleteMode.Suggest;
                textBoxTerms[i].AutoCompleteSource = AutoCompleteSource.CustomSource;
                textBoxTerms[i].KeyDown += textBoxTerm_KeyDown;
                textBoxTerms[i].TextChanged += textBoxTerm_TextChanged;
                tableLayoutPanelSearch.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                tableLayoutPanelSearch.Controls.Add(comboBoxFields[i], 0, i);
                tableLayoutPanelSearch.Controls.Add(comboBoxOperators[i], 1, i);
                tableLayoutPanelSearch.Controls.Add(textBoxTerms[i], 2, i);
            }

            buttonSearch = button("&Search", buttonSearch_Click);
            buttonSearch.Name = "buttonSearch";
            buttonBrowse = button("&Browse Collection", buttonBrowse_Click);
            buttonBrowse.Name = "buttonBrowse";
            buttonSortOrder = button("Sort &Order...", buttonSortOrder_Click);
            buttonSortOrder.Name = "buttonSortOrder";
            buttonColumns = button("C&olumns...", buttonColumns_Click);
            buttonColumns.Name = "buttonColumns";
            labelSavedSearches = new Label();
            labelSavedSearches.Name = "labelSavedSearches";
            labelSavedSearches.Text = "Saved searches:";
            labelSavedSearches.AutoSize = true;
            labelSavedSearches.Margin = new Padding(18, 8, 3, 0);
            comboBoxSavedSearches = new ComboBox();
            comboBoxSavedSearches.Name = "comboBoxSavedSearches";
            comboBoxSavedSearches.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxSavedSearches.Width = 180;
            comboBoxSavedSearches.Margin = new Padding(3, 5, 3, 3);
            comboBoxSavedSearches.SelectionChangeCommitted += comboBoxSavedSearches_SelectionChangeCommitted;
            buttonSaveSearch = button("Sa&ve Search...", buttonSaveSearch_Click);
            buttonSaveSearch.Name = "buttonSaveSearch";
            buttonDeleteSearch = button("&Delete", buttonDeleteSearch_Click);
            buttonDeleteSearch.Name = "buttonDeleteSearch";

            flowLayoutPanelCommands = new FlowLayoutPanel();
            flowLayoutPanelCommands.Name = "flowLayoutPanelCommands";
            flowLayoutPanelCommands.AutoSize = true;
            flowLayoutPanelCommands.Dock = DockStyle.Fill;
            flowLayoutPanelCommands.WrapContents = true;
            flowLayoutPanelCommands.Controls.AddRange(new Control[] {
                buttonSearch, buttonBrowse, buttonSortOrder, buttonColumns,
                labelSavedSearches, comboBoxSavedSearches, buttonSaveSearch, buttonDeleteSearch });
            tableLayoutPanelSearch.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            tableLayoutPanelSearch.Controls.Add(flowLayoutPanelCommands, 0, NumberOfSearchBoxes);
            tableLayoutPanelSearch.SetColumnSpan(flowLayoutPanelCommands, 3);

            dataGridViewResults = new DataGridView();
            dataGridViewResults.Name = "dataGridViewResults";
            dataGridViewResults.Dock = DockStyle.Fill;
            dataGridViewResults.ReadOnly = true;
            dataGridViewResults.AllowUserToAddRows = false;
            dataGridViewResults.AllowUserToDeleteRows = false;
            dataGridViewResults.AllowUserToResizeRows = false;
            dataGridViewResults.RowHeadersVisible = false;
            dataGridViewResults.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridViewResults.MultiSelect = true;
            dataGridViewResults.BackgroundColor = SystemColors.Window;
            dataGridViewResults.SelectionChanged += dataGridViewResults_SelectionChanged;

            buttonCheckOut = button("&Check Out to Project", buttonCheckOut_Click);
            buttonCheckOut.Name = "buttonCheckOut";
            buttonPrevious = button("< &Previous", buttonPrevious_Click);
            buttonPrevious.Name = "buttonPrevious";
            buttonNext = button("&Next >", buttonNext_Click);
            buttonNext.Name = "buttonNext";
            labelStatus = new Label();
            labelStatus.Name = "labelStatus";
            labelStatus.AutoSize = true;
            labelStatus.Margin = new Padding(12, 8, 3, 0);
            linkLabelSuggestions = new LinkLabel();
            linkLabelSuggestions.Name = "linkLabelSuggestions";
            linkLabelSuggestions.AutoSize = true;
            linkLabelSuggestions.Margin = new Padding(12, 8, 3, 0);
            linkLabelSuggestions.Visible = false;
            linkLabelSuggestions.LinkClicked += linkLabelSuggestions_LinkClicked;

            flowLayoutPanelResults = new FlowLayoutPanel();
            flowLayoutPanelResults.Name = "flowLayoutPanelResults";
            flowLayoutPanelResults.Dock = DockStyle.Bottom;
            flowLayoutPanelResults.AutoSize = true;
            flowLayoutPanelResults.Padding = new Padding(6, 3, 6, 3);
            flowLayoutPanelResults.Controls.AddRange(new Control[] {
                buttonCheckOut, buttonPrevious, buttonNext, labelStatus, linkLabelSuggestions });

            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(900, 600);
            Controls.Add(dataGridViewResults);
            Controls.Add(flowLayoutPanelResults);
            Controls.Add(tableLayoutPanelSearch);
            FormBorderStyle = FormBorderStyle.None;
            Name = "FrameFind";
            Text = "Find";
            ResumeLayout(false);
            PerformLayout();
        }

        protected override void Dispose(bool disposing)
        {
            // The timer is not among the form's controls, so it is disposed here.
            if (disposing && timerSuggestions != null)
            {
                timerSuggestions.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
