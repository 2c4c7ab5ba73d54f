/*
 * Builds a fixed, centred dialog with a message label, one text box and OK and Cancel buttons that
 * carry their own DialogResult, so Enter and Escape close it without handlers. The caller may set
 * MaxTextLength, shows the dialog modally and, after OK, reads the trimmed text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SOLRINOR
{
    /// <summary>
    /// Asks for one line of text: a caption, a message above the text box and an optional
    /// starting value. The caller reads InputString after OK.
    /// </summary>
    public class DialogInputBox : Form
    {
        private Label labelMessage;
        private TextBox textBoxInput;
        private Button buttonOk;
        private Button buttonCancel;

        public DialogInputBox(string caption, string message)
            : this(caption, message, string.Empty)
        {
        }

        public DialogInputBox(string caption, string message, string initialValue)
        {
            Font f = SystemFonts.MessageBoxFont;
            // The font is set before InitializeComponent so the controls built there inherit the
            // message-box font.
            this.Font = new Font(f.Name, f.SizeInPoints, f.Style);
            InitializeComponent();

            Text = caption;
            labelMessage.Text = message;
            // A null starting value shows as an empty box.
            textBoxInput.Text = initialValue ?? string.Empty;
        }

        /// <summary>
        /// Longest text the user may type (the text box's MaxLength).
        /// </summary>
        public int MaxTextLength
        {
            get { return textBoxInput.MaxLength; }
            set { textBoxInput.MaxLength = value; }
        }

        /// <summary>
        /// The text entered, without leading or trailing blanks.
        /// </summary>
        public string InputString
        {
            get { return textBoxInput.Text.Trim(); }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Selecting the starting value once the form is on screen lets the first keystroke
            // replace it.
            textBoxInput.SelectAll();
            textBoxInput.Focus();
        }

        private void InitializeComponent()
        {
            labelMessage = new Label();
            textBoxInput = new TextBox();
            buttonOk = new Button();
            buttonCancel = new Button();
            SuspendLayout();

            labelMessage.Location = new Point(12, 12);
            labelMessage.Size = new Size(376, 48);

            textBoxInput.Location = new Point(12, 64);
            textBoxInput.Size = new Size(376, 23);

            buttonOk.Location = new Point(232, 100);
            buttonOk.Size = new Size(75, 26);
            buttonOk.Text = "OK";
            buttonOk.DialogResult = DialogResult.OK;
            buttonCancel.Location = new Point(313, 100);
            buttonCancel.Size = new Size(75, 26);
            buttonCancel.Text = "Cancel";
            buttonCancel.DialogResult = DialogResult.Cancel;

            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            ClientSize = new Size(400, 138);
            Controls.AddRange(new Control[] { labelMessage, textBoxInput, buttonOk, buttonCancel });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "DialogInputBox";
            ResumeLayout(false);
        }
    }
}
