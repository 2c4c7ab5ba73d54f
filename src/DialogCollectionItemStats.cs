/*
 * Shows a small fixed dialog with two lines of counts, titled with the current collection's name.
 * The counts are the items in the collection and the items waiting for approval, read once from
 * the profile's collection when the dialog is built. They are not refreshed while the dialog is
 * open, and OK is its only button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SOLRINOR
{
    /// <summary>
    /// Shows the item counts of the open project's collection: items in the collection and items
    /// waiting for approval.
    /// </summary>
    public class DialogCollectionItemStats : Form
    {
        public DialogCollectionItemStats()
        {
            Font defaultFont = SystemFonts.MessageBoxFont;
            Font = new Font(defaultFont.Name, defaultFont.SizeInPoints, defaultFont.Style);

            cdmCollection coll = cdmProfile.Instance.Collection;
            Text = coll.CollectionName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 110);

            Label labelItems = new Label();
            labelItems.AutoSize = true;
            labelItems.Location = new Point(12, 15);
            // Each resource string is a format pattern that takes the count as its first argument.
            // AutoSize lets the label grow to fit the formatted text.
            labelItems.Text = string.Format(Resources.ApplicationStrings.HomeItemsInCollections, coll.CollectionItemCount);
            Label labelPending = new Label();
            labelPending.AutoSize = true;
            labelPending.Location = new Point(12, 40);
            labelPending.Text = string.Format(Resources.ApplicationStrings.HomeItemsInPendingQ, coll.ApprovalItemCount);
            Button buttonOK = new Button();
            buttonOK.Text = "OK";
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Location = new Point(233, 75);
            AcceptButton = buttonOK;
            Controls.AddRange(new Control[] { labelItems, labelPending, buttonOK });
        }
    }
}
