/*
 * Lets the user choose which metadata fields the shared cdmProfile sorts search results by, in
 * what order, and whether relevance ranking stays on. The constructor loads the profile into two
 * list boxes: fields already in the sort order, and every other field as available. Add and Remove
 * move the selected item between the lists, and Up and Down reorder the sort list. Each selection
 * change clears the other list's selection and calls enableControls to gate the buttons. Only the
 * OK path writes back to the profile, through saveSettings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using CONTENTdm.Interfaces;


namespace SOLRINOR
{
    public partial class DialogSearchSortOrder : Form
    {
        public DialogSearchSortOrder()
        {
            // Builds a new font from the system message-box font's name, size and style before
            // InitializeComponent runs, so the designer layout, which scales by font, is laid out
            // against it.
            Font defaultFont = SystemFonts.MessageBoxFont;
            Font = new Font(defaultFont.Name, defaultFont.SizeInPoints, defaultFont.Style);

            InitializeComponent();
            // Needs the list boxes and check box that InitializeComponent creates.
            loadSettings();
        }

        #region Methods

        private void loadSettings()
        {
            cdmProfile profile = cdmProfile.Instance;

            // The lists hold cdmMetadata objects and show their FieldName, while saveSettings
            // stores their NickName.
            listBoxFields.DisplayMember = "FieldName";
            listBoxSortOrder.DisplayMember = "FieldName";

            cdmMetadata[] fields = profile.Collection.MetadataFields;
            string[] selected_fields = profile.SortFields;

            // A profile with no SortFields is treated as empty, so every field starts in the
            // available list.
            if (null == selected_fields)
                selected_fields = new string[0];

            // The sort list follows SortFields order; a name repeated in
            // SortFields still adds its field only once.
            foreach (string name in selected_fields)
            {
                // A name in SortFields that matches no field's NickName is dropped; for example,
                // SortFields {"title", "x"} with no field nicknamed "x" lists only title.
                foreach (cdmMetadata meta in fields)
                {
                    if (meta.NickName == name && !listBoxSortOrder.Items.Contains(meta))
                        listBoxSortOrder.Items.Add(meta);
                }
            }

            // A field goes to the available list only if its NickName appears nowhere in
            // SortFields, so each field ends up in exactly one of the two lists.
            foreach (cdmMetadata meta in fields)
            {
                if (!Array.Exists<string>(selected_fields, delegate(string s) { return meta.NickName == s; }))
                    listBoxFields.Items.Add(meta);
            }

            // An empty sort list forces relevance on, the same rule
            // checkBoxRelevency_CheckedChanged enforces; changing Checked here raises that
            // handler.
            if (profile.SortByRelevency || 0 == listBoxSortOrder.Items.Count)
                checkBoxRelevency.Checked = true;
            else
                checkBoxRelevency.Checked = false;

            enableControls();
        }

        /// <summary>
        /// Remove, Up and Down need a selected sort field, and are also locked when relevance is
        /// off and at most one sort field remains, so the only ordering can't be removed. Up is off
        /// at the first row and Down at the last; Add needs a selected available field.
        /// </summary>
        private void enableControls()
        {
            if (-1 == listBoxSortOrder.SelectedIndex || (!checkBoxRelevency.Checked && (listBoxSortOrder.Items.Count <= 1)))
            {
                buttonRemove.Enabled = false;
                buttonMoveUp.Enabled = false;
                buttonMoveDown.Enabled = false;
            }
            else
            {
                buttonRemove.Enabled = true;

                if (listBoxSortOrder.Items.Count == (listBoxSortOrder.SelectedIndex + 1))
                    buttonMoveDown.Enabled = false;
                else
                    buttonMoveDown.Enabled = true;

                if (0 == listBoxSortOrder.SelectedIndex)
                    buttonMoveUp.Enabled = false;
                else
                    buttonMoveUp.Enabled = true;
            }

            if (-1 == listBoxFields.SelectedIndex)
                buttonAdd.Enabled = false;
            else
                buttonAdd.Enabled = true;
        }

        /// <summary>
        /// Writes the relevance flag and the nicknames, in list order, to the profile; the result
        /// tells buttonOK_Click whether to close.
        /// </summary>
        private bool saveSettings()
        {
            cdmProfile profile = cdmProfile.Instance;

            int i = 0;

            profile.SortByRelevency = checkBoxRelevency.Checked;
            string[] sorted_fields = new string[listBoxSortOrder.Items.Count];
            foreach (object inspected_object in listBoxSortOrder.Items)
            {
                if (inspected_object is cdmMetadata)
                {
                    sorted_fields[i] = ((cdmMetadata)inspected_object).NickName;
                    i++;
                }
            }

            profile.SortFields = sorted_fields;

            return true;
        }

        #endregion

        /// <summary>
        /// buttonOK has no DialogResult of its own, so the dialog closes only when this sets one;
        /// None keeps the modal dialog open.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (!saveSettings())
            {
                DialogResult = DialogResult.None;
                return;
            }

            DialogResult = DialogResult.OK;
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            int index = listBoxFields.SelectedIndex;

            if (listBoxFields.SelectedIndex >= 0)
            {
                //When adding special fields, add them to the top of
                //Sort order
                if (listBoxFields.SelectedItem is string)
                    listBoxSortOrder.Items.Insert(0, listBoxFields.SelectedItem);
                else
                    listBoxSortOrder.Items.Add(listBoxFields.SelectedItem);

                listBoxFields.Items.Remove(listBoxFields.SelectedItem);

                // Keeps the selection at the same position so repeated clicks walk down the list.
                // Example: with three fields and index 2 chosen, two remain and index becomes 1;
                // emptying the list gives -1, clearing the selection.
                if (index >= listBoxFields.Items.Count)
                    index--;

                listBoxFields.SelectedIndex = index;
            }
        }

        /// <summary>
        /// Non-string fields are appended to the end of the available list, not returned to their
        /// old position.
        /// </summary>
        private void buttonRemove_Click(object sender, EventArgs e)
        {
            int index = listBoxSortOrder.SelectedIndex;

            if (listBoxSortOrder.SelectedIndex >= 0)
            {
                //When removing special fields; place them in the top
                //of the available fields string
                if (listBoxSortOrder.SelectedItem is string)
                    listBoxFields.Items.Insert(0, listBoxSortOrder.SelectedItem);
                else
                    listBoxFields.Items.Add(listBoxSortOrder.SelectedItem);

                listBoxSortOrder.Items.Remove(listBoxSortOrder.SelectedItem);

                // Same selection rule as buttonAdd_Click: removing the last of three rows selects
                // the new last row, index 1.
                if (index >= listBoxSortOrder.Items.Count)
                    index--;

                listBoxSortOrder.SelectedIndex = index;
            }

        }

        private void listBoxFields_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing the other list re-enters its handler, which leaves this list alone because
            // its own index is then -1.
            if (-1 != listBoxFields.SelectedIndex)
                listBoxSortOrder.SelectedIndex = -1;

            enableControls();
        }

        private void listBoxSortOrder_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (-1 != listBoxSortOrder.SelectedIndex)
                listBoxFields.SelectedIndex = -1;

            enableControls();
        }

        private void buttonUp_Click(object sender, EventArgs e)
        {
             int index = listBoxSortOrder.SelectedIndex;

             // Covers both no selection (-1) and the first row.
             if (0 >= index)
                 return;

             if (listBoxSortOrder.SelectedItem is string)
                 return;

             cdmMetadata item = (cdmMetadata)listBoxSortOrder.SelectedItem;

             // Moves by removing and reinserting one row; reselecting raises SelectedIndexChanged,
             // which updates the buttons.
             listBoxSortOrder.Items.RemoveAt(index);
             index--;
             listBoxSortOrder.Items.Insert(index, item);

             listBoxSortOrder.SelectedIndex = index;
        }

        private void buttonDown_Click(object sender, EventArgs e)
        {
            int index = listBoxSortOrder.SelectedIndex;

            // No selection or already the last row.
            if (-1 == index || (listBoxSortOrder.Items.Count - 1) == index)
                return;

            if (listBoxSortOrder.SelectedItem is string)
                return;
            
            cdmMetadata item =  (cdmMetadata)listBoxSortOrder.SelectedItem;
            listBoxSortOrder.Items.RemoveAt(index);
            index++;
            listBoxSortOrder.Items.Insert(index , item);

            listBoxSortOrder.SelectedIndex = index;
        }

        private void checkBoxRelevency_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking relevance with no sort fields is refused; setting Checked back to true
            // raises this handler again, which then passes.
            if (!checkBoxRelevency.Checked && (0 == listBoxSortOrder.Items.Count))
            {
                SOLRINORMessageBox.ShowError("If relevency is disabled at least " +
                    "one sort field must be specified.");
                checkBoxRelevency.Checked = true;
            }

            enableControls();
        }
    }
}
