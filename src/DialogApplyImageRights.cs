/*
 * Lists the image rights of the current profile's collection in sorted order, under a first
 * "(None)" row, and maps the user's pick back to an image right object. The constructor copies the
 * rights into p_Rights and fills the list box in the same order, so row i+1 shows p_Rights[i].
 * SelectedImageRight relies on that offset. A double-click on any row closes the dialog with OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SOLRINOR.ImageRights;

namespace SOLRINOR
{
    /// <summary>
    /// Chooses the image right (brand, band or watermark) applied to an image, from the image
    /// rights of the project's collection. SelectedImageRight is null for "no image right".
    /// </summary>
    public class DialogApplyImageRights : Form
    {
        private const string NoImageRight = "(None)";

        /// <summary>
        /// Holds the rights in the same order as the list box rows after the first one; it is
        /// filled once, in the constructor.
        /// </summary>
        private List<cdmImageRights> p_Rights;

        private Label labelInstructions;
        private ListBox listBoxRights;
        private Button buttonOk;
        private Button buttonCancel;

        public DialogApplyImageRights()
        {
            Font f = SystemFonts.MessageBoxFont;
            this.Font = new Font(f.Name, f.SizeInPoints, f.Style);
            InitializeComponent();

            p_Rights = new List<cdmImageRights>();
            // With no profile or no collection the list stays empty, and only "(None)" is offered.
            cdmCollection collection = (null == cdmProfile.Instance) ? null : cdmProfile.Instance.Collection;
            if (null != collection && null != collection.ImageRights)
            {
                foreach (cdmImageRights right in collection.ImageRights)
                {
                    p_Rights.Add(right);
                }
            }
            p_Rights.Sort();

            listBoxRights.Items.Add(NoImageRight);
            foreach (cdmImageRights right in p_Rights)
            {
                listBoxRights.Items.Add(string.Format("{0} ({1})", right.ImageRightsName, right.ImageRightsType));
            }
            listBoxRights.SelectedIndex = 0;
        }

        /// <summary>
        /// The image right chosen, or null for none.
        /// </summary>
        public cdmImageRights SelectedImageRight
        {
            get
            {
                int index = listBoxRights.SelectedIndex;
                // Row 0 and no selection (-1) both give null; row 3, for example, gives
                // p_Rights[2].
                return (index > 0) ? p_Rights[index - 1] : null;
            }
        }

        private void listBoxRights_DoubleClick(object sender, EventArgs e)
        {
            if (listBoxRights.SelectedIndex >= 0)
            {
                DialogResult = DialogResult.OK;
            }
        }

        private void InitializeComponent()
        {
            labelInstructions = new Label();
            listBoxRights = new ListBox();
            buttonOk = new Button();
            buttonCancel = new Button();
            SuspendLayout();

            labelInstructions.Location = new Point(12, 12);
            labelInstructions.Size = new Size(336, 36);
            labelInstructions.Text = "Choose the image right to apply to this image, or (None) to remove it.";

            listBoxRights.Location = new Point(12, 52);
            listBoxRights.Size = new Size(336, 180);
            listBoxRights.IntegralHeight = false;
            listBoxRights.DoubleClick += listBoxRights_DoubleClick;

            buttonOk.Location = new Point(192, 244);
            buttonOk.Size = new Size(75, 26);
            buttonOk.Text = "OK";
            buttonOk.DialogResult = DialogResult.OK;
            buttonCancel.Location = new Point(273, 244);
            buttonCancel.Size = new Size(75, 26);
            buttonCancel.Text = "Cancel";
            buttonCancel.DialogResult = DialogResult.Cancel;

            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            ClientSize = new Size(360, 282);
            Controls.AddRange(new Control[] { labelInstructions, listBoxRights, buttonOk, buttonCancel });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Apply Image Rights";
            Name = "DialogApplyImageRights";
            ResumeLayout(false);
        }
    }
}
