/*
 * Shows the current collection's image rights in a list view and lets the user add, edit or delete
 * them. Add and edit go through editRight, which opens DialogImageRightsEdit and, after OK,
 * downloads all rights again with reloadRights and rebuilds the list. Delete first runs an exact
 * search on the dmimage field for the right's identifier; when items are found,
 * DialogImgRightsSearchFound is shown instead of deleting. A nested dialog that returns Abort
 * makes this dialog return Abort as well. The list is rebuilt by fillList from the collection held
 * by cdmProfile.Instance, which this dialog also changes.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using SOLRINOR.ImageRights;
using SOLRINOR.Resources;

namespace SOLRINOR
{
    /// <summary>
    /// Lists the collection's image rights (watermarks, brands and bands) and adds, edits and
    /// deletes them on the server through DialogImageRightsEdit. When the user chooses to see
    /// the items that use a right, the find tab shows them and this dialog returns Abort.
    /// </summary>
    public class DialogImageRights : Form
    {
        /// <summary>
        /// Checked by reloadRights before it writes download errors to the trace output.
        /// </summary>
        private static TraceSwitch tsDialogImageRights = new TraceSwitch("tsDialogImageRights", "Trace for the image rights dialog");

        private Label labelInstructions;
        private ListView listViewImageRights;
        private ColumnHeader columnHeaderName;
        private ColumnHeader columnHeaderType;
        private Button buttonAdd;
        private Button buttonEdit;
        private Button buttonDelete;
        private Button buttonClose;

        public DialogImageRights()
        {
            Font f = SystemFonts.MessageBoxFont;
            this.Font = new Font(f.Name, f.SizeInPoints, f.Style);
            InitializeComponent();
            fillList();
        }

        /// <summary>
        /// Read through the profile on each use; Clear and Remove here change the collection the
        /// profile holds.
        /// </summary>
        private cdmImageRightsCollection Rights
        {
            get { return cdmProfile.Instance.Collection.ImageRights; }
        }

        /// <summary>
        /// MultiSelect is false, so at most one item is selected; its right object is kept in the
        /// item's Tag.
        /// </summary>
        private cdmImageRights SelectedRight
        {
            get
            {
                if (listViewImageRights.SelectedItems.Count == 0)
                {
                    return null;
                }
                return (cdmImageRights)listViewImageRights.SelectedItems[0].Tag;
            }
        }

        private void fillList()
        {
            // BeginUpdate and EndUpdate stop repainting while the items are rebuilt.
            listViewImageRights.BeginUpdate();
            listViewImageRights.Items.Clear();
            foreach (cdmImageRights right in Rights)
            {
                ListViewItem item = new ListViewItem(right.ImageRightsName);
                item.SubItems.Add(right.ImageRightsType);
                item.Tag = right;
                listViewImageRights.Items.Add(item);
            }
            listViewImageRights.EndUpdate();
            // The list sorts ascending by name, so item 0 is the first right alphabetically, not
            // the first in the collection.
            if (listViewImageRights.Items.Count > 0)
            {
                listViewImageRights.Items[0].Selected = true;
            }
            // Called here as well because an empty list selects nothing and so raises no
            // SelectedIndexChanged.
            setButtonStates();
        }

        private void setButtonStates()
        {
            bool selected = listViewImageRights.SelectedItems.Count > 0;
            buttonEdit.Enabled = selected;
            buttonDelete.Enabled = selected;
            // Add is off once the collection holds MaximumNumberOfImageRights entries.
            buttonAdd.Enabled = Rights.Count < cdmImageRightsCollection.MaximumNumberOfImageRights;
        }

        /// <summary>
        /// Downloads the collection's image rights again, so new rights get their server
        /// identifiers and edited ones their new settings.
        /// </summary>
        private void reloadRights()
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                // Clearing first makes the download replace the old rights rather than add to
                // them; End is called straight after Begin, so the method waits for the result.
                Rights.Clear();
                IAsyncResult result = Rights.BeginGetImageRights(cdmProfile.Instance, null);
                Rights.EndGetImageRights(result);
            }
            catch (System.Net.WebException we)
            {
                Trace.WriteLineIf(tsDialogImageRights.TraceError, string.Format("DialogImageRights::reloadRights {0}", we.Message));
                SOLRINORMessageBox.ShowError(string.Format(ErrorMessages.UnableToDownloadImageRights, CONTENTdmWebAccess.GetWebExceptionErrorMessage(we)));
            }
            finally
            {
                Cursor = Cursors.Default;
            }
            fillList();
        }

        /// <summary>
        /// Shows the edit dialog for a new (null) or existing right. When the edit dialog ends
        /// with Abort (the user went to the find tab), this dialog closes with Abort too.
        /// </summary>
        private void editRight(cdmImageRights right)
        {
            DialogResult result;
            using (DialogImageRightsEdit dialog = new DialogImageRightsEdit())
            {
                if (right != null)
                {
                    dialog.LoadImageRight(right);
                }
                result = dialog.ShowDialog(this);
            }

            // Any other result, such as Cancel, changes nothing and skips the reload.
            if (DialogResult.Abort == result)
            {
                // Setting DialogResult on this modal form closes it and passes Abort on to its
                // caller.
                DialogResult = DialogResult.Abort;
            }
            else if (DialogResult.OK == result)
            {
                reloadRights();
            }
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            editRight(null);
        }

        private void buttonEdit_Click(object sender, EventArgs e)
        {
            if (SelectedRight != null)
            {
                editRight(SelectedRight);
            }
        }

        private void listViewImageRights_DoubleClick(object sender, EventArgs e)
        {
            // A double-click edits the selected right just as the Edit button does.
            buttonEdit_Click(sender, e);
        }

        private void listViewImageRights_SelectedIndexChanged(object sender, EventArgs e)
        {
            setButtonStates();
        }

        /// <summary>
        /// A right that items still use is not deleted: the user is told how many items use it
        /// and may go to them on the find tab.
        /// </summary>
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            cdmImageRights right = SelectedRight;
            if (right == null)
            {
                return;
            }

            Cursor = Cursors.WaitCursor;
            cdmSearchDataSet itemsUsingRight = new cdmSearchDataSet(cdmProfile.Instance);
            try
            {
                // Searches the dmimage field for an exact match of the right's identifier, passing
                // the right as state; after EndGetNext, NumItems gives the number of items found.
                IAsyncResult search = itemsUsingRight.BeginSearchExact(right.ImageRightsIdentifier.ToString(), "dmimage", null, right);
                itemsUsingRight.EndGetNext(search);
            }
            catch (System.Net.WebException we)
            {
                Cursor = Cursors.Default;
                SOLRINORMessageBox.ShowError(we.Message);
                return;
            }
            catch (System.Xml.XmlException xe)
            {
                Cursor = Cursors.Default;
                SOLRINORMessageBox.ShowError(string.Format(ErrorMessages.SearchUnabletoParseResults, xe.Message));
                return;
            }
            catch (System.IO.IOException eio)
            {
                Cursor = Cursors.Default;
                SOLRINORMessageBox.ShowError(string.Format(ErrorMessages.SearchWebError, eio.Message));
                return;
            }
            Cursor = Cursors.Default;

            // While items use the right it is not deleted; this dialog only reports them, with the
            // Delete operation.
            if (itemsUsingRight.NumItems > 0)
            {
                DialogImgRightsSearchFound found = new DialogImgRightsSearchFound(right, itemsUsingRight, DialogImgRightsSearchFound.ImageRightOperation.Delete);
                if (DialogResult.Abort == found.ShowDialog(this))
                {
                    DialogResult = DialogResult.Abort;
                }
                found.Dispose();
                return;
            }

            // Confirmation is asked only when no items use the right.
            DialogResult answer = MessageBox.Show(this,
                string.Format("Delete the image right \"{0}\"?", right.ImageRightsName),
                Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (DialogResult.Yes != answer)
            {
                return;
            }

            Cursor = Cursors.WaitCursor;
            try
            {
                // Deletes on the server first; only after that succeeds is the right removed
                // locally and the list rebuilt, so a failure leaves both unchanged.
                right.EndDeleteImageRights(right.BeginDeleteImageRights(null));
            }
            catch (System.Net.WebException we)
            {
                Cursor = Cursors.Default;
                SOLRINORMessageBox.ShowError(CONTENTdmWebAccess.GetWebExceptionErrorMessage(we));
                return;
            }
            catch (ApplicationException ae)
            {
                Cursor = Cursors.Default;
                SOLRINORMessageBox.ShowError(ae.Message);
                return;
            }
            Cursor = Cursors.Default;
            Rights.Remove(right);
            fillList();
        }

        private void InitializeComponent()
        {
            labelInstructions = new Label();
            listViewImageRights = new ListView();
            columnHeaderName = new ColumnHeader();
            columnHeaderType = new ColumnHeader();
            buttonAdd = new Button();
            buttonEdit = new Button();
            buttonDelete = new Button();
            buttonClose = new Button();
            SuspendLayout();

            labelInstructions.Location = new Point(12, 12);
            labelInstructions.Size = new Size(436, 56);
            labelInstructions.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            labelInstructions.Text = "Image rights are watermarks, brands and bands the server adds to images when they are viewed. "
                + "They are shared by everyone using this collection.";

            columnHeaderName.Text = "Name";
            columnHeaderName.Width = 230;
            columnHeaderType.Text = "Type";
            columnHeaderType.Width = 100;

            listViewImageRights.Location = new Point(12, 74);
            listViewImageRights.Size = new Size(350, 210);
            listViewImageRights.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            listViewImageRights.View = View.Details;
            listViewImageRights.FullRowSelect = true;
            listViewImageRights.MultiSelect = false;
            listViewImageRights.HideSelection = false;
            listViewImageRights.Sorting = SortOrder.Ascending;
            listViewImageRights.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            listViewImageRights.Columns.AddRange(new ColumnHeader[] { columnHeaderName, columnHeaderType });
            listViewImageRights.DoubleClick += listViewImageRights_DoubleClick;
            listViewImageRights.SelectedIndexChanged += listViewImageRights_SelectedIndexChanged;

            buttonAdd.Location = new Point(373, 74);
            buttonAdd.Size = new Size(75, 26);
            buttonAdd.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonAdd.Text = "&Add...";
            buttonAdd.UseVisualStyleBackColor = true;
            buttonAdd.Click += buttonAdd_Click;

            buttonEdit.Location = new Point(373, 106);
            buttonEdit.Size = new Size(75, 26);
            buttonEdit.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonEdit.Text = "&Edit...";
            buttonEdit.UseVisualStyleBackColor = true;
            buttonEdit.Click += buttonEdit_Click;

            buttonDelete.Location = new Point(373, 138);
            buttonDelete.Size = new Size(75, 26);
            buttonDelete.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonDelete.Text = "&Delete";
            buttonDelete.UseVisualStyleBackColor = true;
            buttonDelete.Click += buttonDelete_Click;

            buttonClose.Location = new Point(373, 294);
            buttonClose.Size = new Size(75, 26);
            buttonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonClose.Text = "Close";
            buttonClose.UseVisualStyleBackColor = true;
            buttonClose.DialogResult = DialogResult.OK;

            CancelButton = buttonClose;
            ClientSize = new Size(460, 332);
            MinimumSize = new Size(400, 250);
            Controls.AddRange(new Control[] { labelInstructions, listViewImageRights, buttonAdd, buttonEdit, buttonDelete, buttonClose });
            FormBorderStyle = FormBorderStyle.Sizable;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "DialogImageRights";
            Text = "Image Rights";
            ResumeLayout(false);
        }
    }
}
