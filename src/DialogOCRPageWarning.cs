/*
 * Shows a fixed, topmost Yes/No warning with the system warning icon and a message from the
 * caller. Enter answers Yes, Escape answers No, and the caller reads DialogResult.
 */
namespace SOLRINOR
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Warns that a file to OCR has many pages and asks whether to go on: Yes continues, No
    /// cancels the OCR (dmOCRWrapper.CheckPageCount).
    /// </summary>
    public class DialogOCRPageWarning : Form
    {
        private PictureBox pictureBoxIcon;
        private Label labelMessage;
        private Button buttonYes;
        private Button buttonNo;

        public DialogOCRPageWarning(string message)
        {
            Font systemFont = SystemFonts.MessageBoxFont;
            Font = new Font(systemFont.Name, systemFont.SizeInPoints, systemFont.Style);
            InitializeComponent();
            // Set after InitializeComponent, which creates the label.
            labelMessage.Text = message;
        }

        private void InitializeComponent()
        {
            pictureBoxIcon = new PictureBox();
            labelMessage = new Label();
            buttonYes = new Button();
            buttonNo = new Button();
            SuspendLayout();

            pictureBoxIcon.Image = SystemIcons.Warning.ToBitmap();
            pictureBoxIcon.Location = new Point(14, 14);
            pictureBoxIcon.Size = new Size(32, 32);
            pictureBoxIcon.Name = "pictureBoxIcon";

            labelMessage.AutoSize = false;
            labelMessage.Location = new Point(58, 14);
            labelMessage.Size = new Size(330, 64);
            labelMessage.Name = "labelMessage";

            buttonYes.Text = "Yes";
            buttonYes.DialogResult = DialogResult.Yes;
            buttonYes.Location = new Point(222, 88);
            buttonYes.Size = new Size(80, 26);
            buttonYes.Name = "buttonYes";

            buttonNo.Text = "No";
            buttonNo.DialogResult = DialogResult.No;
            buttonNo.Location = new Point(308, 88);
            buttonNo.Size = new Size(80, 26);
            buttonNo.Name = "buttonNo";

            AcceptButton = buttonYes;
            CancelButton = buttonNo;
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(400, 126);
            Controls.Add(pictureBoxIcon);
            Controls.Add(labelMessage);
            Controls.Add(buttonYes);
            Controls.Add(buttonNo);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DialogOCRPageWarning";
            ShowIcon = false;
            // Shown from the OCR worker thread with no owner, so it must not hide behind the
            // main window.
            StartPosition = FormStartPosition.CenterScreen;
            TopMost = true;
            Text = Application.ProductName;
            ResumeLayout(false);
        }
    }
}
