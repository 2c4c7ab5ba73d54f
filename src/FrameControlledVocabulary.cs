/*
 * Shows a side panel listing the controlled-vocabulary terms of the field being edited, loaded
 * asynchronously from that field's cdmControlledVocabulary. UpdateVocab starts either a fetch of a
 * block of terms (no term given) or a lookup of the typed term. Both callbacks hand their result
 * to postToForm, which applies it on the UI thread: at once, through BeginInvoke, or once the
 * window handle exists. A request counter shared by UpdateVocab and these callbacks drops the
 * results of lookups overtaken by newer ones. showTerms always rebuilds the list from the block
 * the vocabulary currently holds, and double-click or Enter on an entry raises
 * ControlledVocabularyTermSelectedEvent with that entry's preferred term.
 */
namespace SOLRINOR
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Net;
    using System.Windows.Forms;

    /// <summary>
    /// Panel of the item editor listing the terms of the current field's controlled vocabulary,
    /// fetched from the server through the field's cdmControlledVocabulary. The list follows the
    /// term being typed; a double-click hands the term to the metadata editor.
    /// </summary>
    public class FrameControlledVocabulary : Form
    {
        /// <summary>
        /// Errors that describe cannot format as web errors are written here when TraceError is
        /// enabled.
        /// </summary>
        private static TraceSwitch tsFrameControlledVocabulary = new TraceSwitch("tsFrameControlledVocabulary", "Trace for the controlled vocabulary frame");

        private Label labelTitle;
        private Label labelStatus;
        private ListBox listBoxTerms;

        /// <summary>
        /// Field whose vocabulary is shown, or null when none is. selectTerm reads it, and
        /// UpdateVocab compares its NickName to detect re-entry into the same field.
        /// </summary>
        private cdmMetadata p_Metadata;
        /// <summary>
        /// Raised for each lookup; a lookup that ends after a newer one started is dropped.
        /// </summary>
        private volatile int p_Request;
        /// <summary>
        /// Holds the latest callback result that arrived before the window handle existed;
        /// OnHandleCreated runs it. Only one is kept, so a newer result replaces an older one.
        /// </summary>
        private volatile MethodInvoker p_Pending;

        /// <summary>
        /// The field the term belongs to, and the preferred form of the term.
        /// </summary>
        public delegate void ControlledVocabularyTermSelected(cdmMetadata meta, string term);

        /// <summary>
        /// Raised when the user double-clicks (or presses Enter on) a term.
        /// </summary>
        public event ControlledVocabularyTermSelected ControlledVocabularyTermSelectedEvent;

        public FrameControlledVocabulary()
        {
            Font systemFont = SystemFonts.MessageBoxFont;
            // Rebuilds the message-box font by name, point size and style so the panel matches the
            // system dialogs.
            Font = new Font(systemFont.Name, systemFont.SizeInPoints, systemFont.Style);
            InitializeComponent();
            // Starts in the empty state with a disabled list until the first UpdateVocab call.
            showNoVocabulary(null);
        }

        /// <summary>
        /// Shows the vocabulary of meta around term. term is null when the user entered another
        /// field: the list then starts at the vocabulary's first terms (or stays where it is for
        /// the same field).
        /// </summary>
        public void UpdateVocab(cdmMetadata meta, string term)
        {
            // Clearing p_Metadata makes selectTerm do nothing, and raising p_Request makes any
            // lookup still running be ignored when it returns.
            if (meta == null || !meta.ControlledVocabulary || meta.ControlledVocabularyObject == null)
            {
                p_Metadata = null;
                p_Request++;
                showNoVocabulary(meta);
                return;
            }

            // Must be computed before p_Metadata is overwritten on the next line.
            bool sameField = p_Metadata != null && p_Metadata.NickName == meta.NickName;
            p_Metadata = meta;
            labelTitle.Text = string.Format("Controlled vocabulary: {0}", meta.FieldName);
            listBoxTerms.Enabled = true;
            cdmControlledVocabulary vocab = meta.ControlledVocabularyObject;
            // Captured by both callbacks. If typing "a" then "ab" starts requests 5 and 6, the
            // reply to 5 finds p_Request at 6 and is discarded.
            int request = ++p_Request;

            try
            {
                if (string.IsNullOrEmpty(term))
                {
                    if (vocab.ControlledVocabulary != null)
                    {
                        // A block is already loaded, so there is no server call. The list is
                        // redrawn only for a different field or an empty list, which keeps the
                        // scroll position when the same field is re-entered.
                        if (!sameField || 0 == listBoxTerms.Items.Count)
                        {
                            showTerms(vocab, -1);
                        }
                        return;
                    }
                    labelStatus.Text = "Loading terms...";
                    vocab.BeginFetch(1, delegate(IAsyncResult ar)
                    {
                        string error = null;
                        try
                        {
                            vocab.EndFetch(ar);
                        }
                        catch (Exception ex)
                        {
                            // A failed fetch still goes on to showTerms, so the list shows
                            // whatever block the vocabulary holds.
                            error = describe(ex);
                        }
                        postToForm(delegate
                        {
                            if (request == p_Request)
                            {
                                showTerms(vocab, -1);
                                // Runs after showTerms so an error message overwrites the "Terms x
                                // to y" status instead of being overwritten by it.
                                showError(error);
                            }
                        });
                    });
                    return;
                }

                // The index returned by the lookup is the match's position within the loaded
                // block, and it is used directly as the list index.
                IAsyncResult started = vocab.BeginFindTerm(term.Trim(), delegate(IAsyncResult ar)
                {
                    string error = null;
                    // If EndFindTerm throws, index stays 0, so showTerms selects the first entry
                    // of the block when there is one.
                    uint index = 0;
                    bool found = false;
                    try
                    {
                        bool newLoad;
                        found = vocab.EndFindTerm(ar, out index, out newLoad);
                    }
                    catch (Exception ex)
                    {
                        error = describe(ex);
                    }
                    postToForm(delegate
                    {
                        if (request == p_Request)
                        {
                            showTerms(vocab, (int)index);
                            showError(error);
                            // Replaces the range status with the not-found message only when the
                            // lookup itself succeeded.
                            if (error == null && !found)
                            {
                                labelStatus.Text = string.Format(Resources.ApplicationStrings.ControlledVocabularyTermNotFound, term.Trim());
                            }
                        }
                    });
                });
                // null: a download for this vocabulary is running; the next keystroke looks again.
                if (started == null)
                {
                    labelStatus.Text = "Loading terms...";
                }
            }
            catch (WebException we)
            {
                // Catches only failures thrown synchronously by the Begin calls; any other
                // exception type reaches the caller.
                showError(describe(we));
            }
            catch (UriFormatException ue)
            {
                showError(ue.Message);
            }
        }

        /// <summary>
        /// Web errors are formatted by CONTENTdmWebAccess and not traced. Every other exception is
        /// traced and its own message is returned.
        /// </summary>
        private static string describe(Exception ex)
        {
            WebException we = ex as WebException;
            if (we != null)
            {
                return CONTENTdmWebAccess.GetWebExceptionErrorMessage(we);
            }
            Trace.WriteLineIf(tsFrameControlledVocabulary.TraceError, string.Format("FrameControlledVocabulary {0}", ex));
            return ex.Message;
        }

        private void showNoVocabulary(cdmMetadata meta)
        {
            labelTitle.Text = (meta == null) ? "Controlled vocabulary" : string.Format("Controlled vocabulary: {0}", meta.FieldName);
            labelStatus.Text = "This field has no controlled vocabulary.";
            listBoxTerms.Items.Clear();
            listBoxTerms.Enabled = false;
        }

        /// <summary>
        /// null means success, so the status text set by showTerms stays.
        /// </summary>
        private void showError(string error)
        {
            if (error != null)
            {
                labelStatus.Text = error;
            }
        }

        /// <summary>
        /// Fills the list from the loaded block of terms and selects the entry at index (none when
        /// negative).
        /// </summary>
        private void showTerms(cdmControlledVocabulary vocab, int index)
        {
            // List entries are added in array order, so a list index equals an array index;
            // selectTerm relies on this.
            cdmControlledVocabulary.Entry[] entries = vocab.ControlledVocabulary;
            listBoxTerms.BeginUpdate();
            try
            {
                listBoxTerms.Items.Clear();
                if (entries != null)
                {
                    foreach (cdmControlledVocabulary.Entry entry in entries)
                    {
                        listBoxTerms.Items.Add(entry.ToString());
                    }
                }
            }
            finally
            {
                listBoxTerms.EndUpdate();
            }
            if (entries == null || 0 == entries.Length)
            {
                labelStatus.Text = "No terms.";
                return;
            }
            // For example, with a block of 50 terms out of 320 this reads "Terms 1 to 50 of 320".
            labelStatus.Text = string.Format("Terms {0} to {1} of {2}", vocab.Start, vocab.End, vocab.TotalTerms);
            // The range check ignores an index that is negative or beyond the block, so a stale or
            // missing match selects nothing instead of throwing.
            if (0 <= index && index < listBoxTerms.Items.Count)
            {
                listBoxTerms.SelectedIndex = index;
                // Scrolls so the match is the first visible line.
                listBoxTerms.TopIndex = index;
            }
        }

        private void selectTerm()
        {
            cdmMetadata meta = p_Metadata;
            int index = listBoxTerms.SelectedIndex;
            // Checks again against the current array, since the vocabulary may hold a different
            // block than when the list was drawn.
            if (meta == null || index < 0 || meta.ControlledVocabularyObject.ControlledVocabulary == null
                || index >= meta.ControlledVocabularyObject.ControlledVocabulary.Length)
            {
                return;
            }
            // Hands over the preferred form, not the list text produced by entry.ToString().
            string term = meta.ControlledVocabularyObject.ControlledVocabulary[index].GetPreferredTerm();
            if (ControlledVocabularyTermSelectedEvent != null)
            {
                ControlledVocabularyTermSelectedEvent(meta, term);
            }
        }

        private void postToForm(MethodInvoker action)
        {
            // Results that arrive after the panel was closed are dropped.
            if (IsDisposed)
            {
                return;
            }
            if (!IsHandleCreated)
            {
                // The first lookup can end before the item tab has been shown.
                p_Pending = action;
                return;
            }
            // Already on the UI thread, the action runs inline, so its result is applied before
            // UpdateVocab returns.
            if (!InvokeRequired)
            {
                // BeginFindTerm completes at once when the term lies in the loaded block.
                action();
                return;
            }
            try
            {
                // Queues the action on the UI thread, which owns the controls.
                BeginInvoke(action);
            }
            catch (InvalidOperationException)
            {
                // The window went away meanwhile.
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Taken and cleared before it is queued, so it runs only once. Its request check still
            // drops it if newer lookups started meanwhile.
            MethodInvoker pending = p_Pending;
            p_Pending = null;
            if (pending != null)
            {
                BeginInvoke(pending);
            }
        }

        private void listBoxTerms_DoubleClick(object sender, EventArgs e)
        {
            selectTerm();
        }

        private void listBoxTerms_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                selectTerm();
                // Marks the key handled so the list does not process Enter further.
                e.Handled = true;
            }
        }

        /// <summary>
        /// The Fill list is added first, so the docked labels take their top and bottom edges
        /// before the list fills the rest.
        /// </summary>
        private void InitializeComponent()
        {
            labelTitle = new Label();
            labelStatus = new Label();
            listBoxTerms = new ListBox();
            SuspendLayout();

            labelTitle.Dock = DockStyle.Top;
            labelTitle.Height = 22;
            labelTitle.TextAlign = ContentAlignment.MiddleLeft;
            labelTitle.ForeColor = FrameTemplate.BlueTextColor;
            labelTitle.Name = "labelTitle";

            labelStatus.Dock = DockStyle.Bottom;
            labelStatus.Height = 36;
            labelStatus.ForeColor = FrameTemplate.GrayTextColor;
            labelStatus.Name = "labelStatus";

            listBoxTerms.Dock = DockStyle.Fill;
            listBoxTerms.IntegralHeight = false;
            listBoxTerms.HorizontalScrollbar = true;
            listBoxTerms.Name = "listBoxTerms";
            listBoxTerms.DoubleClick += listBoxTerms_DoubleClick;
            listBoxTerms.KeyDown += listBoxTerms_KeyDown;

            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(240, 300);
            Controls.Add(listBoxTerms);
            Controls.Add(labelStatus);
            Controls.Add(labelTitle);
            FormBorderStyle = FormBorderStyle.None;
            Name = "FrameControlledVocabulary";
            ShowInTaskbar = false;
            Text = "Controlled Vocabulary";
            ResumeLayout(false);
        }
    }
}
