/*
 * Lets the user pick which metadata fields appear as columns of the find results, in what order,
 * and whether thumbnails are shown, reading and writing the shared cdmProfile.Instance. The
 * constructor builds the controls, then loadSettings splits the collection's fields between the
 * two list boxes. The add, remove and move handlers shift the same cdmMetadata objects between and
 * within the lists, and enableControls refreshes the buttons after each change. The selection
 * handlers clear each other's list, so the buttons act on one list at a time. Nothing is written
 * back until OK, when saveSettings stores the right-hand list's nicknames in order.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SOLRINOR
{
    /// <summary>
    /// Chooses the columns of the find results (cdmProfile.ResultMetadataFields, in order) and
    /// whether a thumbnail column is shown (cdmProfile.DisplayThumbnailInQueryResults). Works like
    /// DialogSearchSortOrder: available fields on the left, shown columns on the right.
    /// </summary>
    public class DialogEditQueryColumns : Form
    {
        private Label labelInstructions;
        private Label labelFields;
        private Label labelColumns;
        private ListBox listBoxFields;
        private ListBox listBoxColumns;
        private Button buttonAdd;
        private Button buttonRemove;
        private Button buttonMoveUp;
        private Button buttonMoveDown;
        private CheckBox checkBoxDisplayThumbnail;
        private Button buttonOK;
        private Button buttonCancel;

        public DialogEditQueryColumns()
        {
            // Copies the system message-box font, and does so before InitializeComponent so the
            // controls created there inherit it from the form.
            Font defaultFont = SystemFonts.MessageBoxFont;
            Font = new Font(defaultFont.Name, defaultFont.SizeInPoints, defaultFont.Style);

            InitializeComponent();
            loadSettings();
        }

        #region Methods

        private void loadSettings()
        {
            cdmProfile profile = cdmProfile.Instance;

            // Both lists hold the cdmMetadata objects themselves and show their FieldName;
            // saveSettings casts them back to read NickName.
            listBoxFields.DisplayMember = "FieldName";
            listBoxColumns.DisplayMember = "FieldName";

            cdmMetadata[] fields = profile.Collection.MetadataFields;
            string[] columns = profile.ResultMetadataFields;

            // The columns keep their saved order; the other fields follow the collection's order.
            foreach (string nick in columns)
            {
                // A saved nickname that matches no field of the collection is dropped, and one
                // saved twice is added once because of the Contains check; for example, saved
                // {"title", "gone", "title"} gives a single column, title.
                cdmMetadata meta = Array.Find<cdmMetadata>(fields, delegate(cdmMetadata m) { return m.NickName == nick; });
                if (meta != null && !listBoxColumns.Items.Contains(meta))
                {
                    listBoxColumns.Items.Add(meta);
                }
            }
            // A field already placed as a column is not offered again in the available list.
            foreach (cdmMetadata meta in fields)
            {
                if (!listBoxColumns.Items.Contains(meta))
                {
                    listBoxFields.Items.Add(meta);
                }
            }

            checkBoxDisplayThumbnail.Checked = profile.DisplayThumbnailInQueryResults;
            enableControls();
        }

        private void enableControls()
        {
            // SelectedIndex is -1 when nothing is selected, which disables remove and both move
            // buttons; with 3 columns and index 2 selected, move down is off (2 < 2 is false) and
            // move up is on.
            int index = listBoxColumns.SelectedIndex;
            // At least one column stays, so the results always show something.
            buttonRemove.Enabled = index >= 0 && listBoxColumns.Items.Count > 1;
            buttonMoveUp.Enabled = index > 0;
            buttonMoveDown.Enabled = index >= 0 && index < listBoxColumns.Items.Count - 1;
            buttonAdd.Enabled = listBoxFields.SelectedIndex >= 0;
            buttonOK.Enabled = listBoxColumns.Items.Count > 0;
        }

        private bool saveSettings()
        {
            cdmProfile profile = cdmProfile.Instance;

            // buttonOK_Click keeps the dialog open when this returns false.
            if (listBoxColumns.Items.Count == 0)
            {
                return false;
            }
            string[] columns = new string[listBoxColumns.Items.Count];
            for (int i = 0; i < columns.Length; i++)
            {
                // Stores nicknames rather than display names, in top-to-bottom order; loadSettings
                // matches them back on NickName.
                columns[i] = ((cdmMetadata)listBoxColumns.Items[i]).NickName;
            }
            profile.ResultMetadataFields = columns;
            profile.DisplayThumbnailInQueryResults = checkBoxDisplayThumbnail.Checked;
            return true;
        }

        /// <summary>
        /// Appends the selected item to the end of the other list and keeps a selection in the
        /// source at the same position, or on the new last item. Example: 3 items with index 2
        /// moved leaves 2, so index becomes 1; moving the only item leaves index -1.
        /// </summary>
        private static void moveSelection(ListBox from, ListBox to)
        {
            int index = from.SelectedIndex;
            if (index < 0)
            {
                return;
            }
            object item = from.SelectedItem;
            from.Items.RemoveAt(index);
            to.Items.Add(item);
            if (index >= from.Items.Count)
            {
                index--;
            }
            // Setting SelectedIndex raises the source list's SelectedIndexChanged handler, which
            // clears the other list's selection when this is not -1.
            from.SelectedIndex = index;
        }

        /// <summary>
        /// step is -1 for up and +1 for down; a target outside the list does nothing, for example
        /// index 0 with step -1 gives target -1. The item is removed, reinserted at target and
        /// reselected, so repeated clicks keep moving it.
        /// </summary>
        private void move(int step)
        {
            int index = listBoxColumns.SelectedIndex;
            int target = index + step;
            if (index < 0 || target < 0 || target >= listBoxColumns.Items.Count)
            {
                return;
            }
            object item = listBoxColumns.SelectedItem;
            listBoxColumns.Items.RemoveAt(index);
            listBoxColumns.Items.Insert(target, item);
            listBoxColumns.SelectedIndex = target;
        }

        #endregion

        #region Event handlers

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // DialogResult None leaves the modal form open; OK closes it and reports success to
            // the caller.
            if (!saveSettings())
            {
                DialogResult = DialogResult.None;
                return;
            }
            DialogResult = DialogResult.OK;
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            moveSelection(listBoxFields, listBoxColumns);
            // Counts changed, so the button states are refreshed after the move.
            enableControls();
        }

        private void buttonRemove_Click(object sender, EventArgs e)
        {
            // Repeats the one-column rule of enableControls, so a click can never empty the column
            // list.
            if (listBoxColumns.Items.Count > 1)
            {
                moveSelection(listBoxColumns, listBoxFields);
            }
            enableControls();
        }

        private void buttonMoveUp_Click(object sender, EventArgs e)
        {
            move(-1);
        }

        private void buttonMoveDown_Click(object sender, EventArgs e)
        {
            move(1);
        }

        private void listBoxFields_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Keeps the two selections exclusive.
            if (-1 != listBoxFields.SelectedIndex)
            {
                listBoxColumns.SelectedIndex = -1;
            }
            enableControls();
        }

        private void listBoxColumns_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (-1 != listBoxColumns.SelectedIndex)
            {
                // Setting the other list to -1 raises its handler too, which then only refreshes
                // the buttons because its own index is -1.
                listBoxFields.SelectedIndex = -1;
            }
            enableControls();
        }

        #endregion

        /// <summary>
        /// Builds a button of the shared 112x25 size; a null handler leaves it unwired, as for
        /// buttonCancel, which closes through its DialogResult.
        /// </summary>
        private static Button button(string text, Point location, EventHandler click)
        {
            Button b = new Button();
            b.Text = text;
            b.Location = location;
            b.Size = new Size(112, 25);
            b.UseVisualStyleBackColor = true;
            if (click != null)
            {
                b.Click += click;
            }
            return b;
        }

        /// <summary>
        /// AcceptButton and CancelButton make Enter act as OK and Esc as Cancel; OK and Cancel are
        /// resized after the helper's default size.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();

            labelInstructions = new Label();
            labelInstructions.Name = "labelInstructions";
            labelInstructions.Text = "Choose the fields shown as columns of the search results, in order.";
            labelInstructions.Location = new Point(12, 12);
            labelInstructions.Size = new Size(508, 20);

            labelFields = new Label();
            labelFields.Name = "labelFields";
            labelFields.Text = "Available fields:";
            labelFields.Location = new Point(12, 40);
            labelFields.Size = new Size(200, 18);

            labelColumns = new Label();
            labelColumns.Name = "labelColumns";
            labelColumns.Text = "Columns shown:";
            labelColumns.Location = new Point(330, 40);
            labelColumns.Size = new Size(200, 18);

            listBoxFields = new ListBox();
            listBoxFields.Name = "listBoxFields";
            listBoxFields.Location = new Point(12, 60);
            listBoxFields.Size = new Size(190, 220);
            listBoxFields.IntegralHeight = false;
            listBoxFields.SelectedIndexChanged += listBoxFields_SelectedIndexChanged;

            listBoxColumns = new ListBox();
            listBoxColumns.Name = "listBoxColumns";
            listBoxColumns.Location = new Point(330, 60);
            listBoxColumns.Size = new Size(190, 220);
            listBoxColumns.IntegralHeight = false;
            listBoxColumns.SelectedIndexChanged += listBoxColumns_SelectedIndexChanged;

            buttonAdd = button("Add >>", new Point(210, 90), buttonAdd_Click);
            buttonAdd.Name = "buttonAdd";
            buttonRemove = button("<< Remove", new Point(210, 121), buttonRemove_Click);
            buttonRemove.Name = "buttonRemove";
            buttonMoveUp = button("Move Up", new Point(210, 190), buttonMoveUp_Click);
            buttonMoveUp.Name = "buttonMoveUp";
            buttonMoveDown = button("Move Down", new Point(210, 221), buttonMoveDown_Click);
            buttonMoveDown.Name = "buttonMoveDown";

            checkBoxDisplayThumbnail = new CheckBox();
            checkBoxDisplayThumbnail.Name = "checkBoxDisplayThumbnail";
            checkBoxDisplayThumbnail.Text = "Show thumbnails in results";
            checkBoxDisplayThumbnail.Location = new Point(12, 290);
            checkBoxDisplayThumbnail.Size = new Size(300, 22);
            checkBoxDisplayThumbnail.UseVisualStyleBackColor = true;

            buttonOK = button("OK", new Point(344, 325), buttonOK_Click);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new Size(85, 25);
            buttonCancel = button("Cancel", new Point(435, 325), null);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(85, 25);
            buttonCancel.DialogResult = DialogResult.Cancel;

            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(532, 362);
            Controls.AddRange(new Control[] {
                labelInstructions, labelFields, labelColumns, listBoxFields, listBoxColumns,
                buttonAdd, buttonRemove, buttonMoveUp, buttonMoveDown, checkBoxDisplayThumbnail,
                buttonOK, buttonCancel });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "DialogEditQueryColumns";
            Text = "Result Columns";
            ResumeLayout(false);
        }
    }
}
