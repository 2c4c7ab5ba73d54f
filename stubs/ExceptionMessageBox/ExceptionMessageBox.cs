// A stand-in replacing the outside SQL Server ExceptionMessageBox library
// (Microsoft.SqlServer.MessageBox), for this project's build on Linux/Mono: a small Windows Forms
// dialog that shows an exception's message and, below it, the full details.
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Microsoft.SqlServer.MessageBox
{
    /// <summary>
    /// Shows an exception: its message (and those of inner exceptions) and the full details.
    /// </summary>
    public class ExceptionMessageBox
    {
        private readonly Exception p_Exception;
        private string p_Caption;

        public ExceptionMessageBox(Exception exception)
        {
            p_Exception = exception;
            p_Caption = Application.ProductName;
        }

        public Exception Message
        {
            get
            {
                return p_Exception;
            }
        }

        public string Caption
        {
            get
            {
                return p_Caption;
            }
            set
            {
                p_Caption = value;
            }
        }

        /// <summary>
        /// Shows the dialog modally; owner may be null.
        /// </summary>
        public DialogResult Show(IWin32Window owner)
        {
            // Only OK carries a DialogResult, so this returns OK, or Cancel if the window's close
            // box is used; the library's ExceptionMessageBox can offer other buttons through its
            // Buttons property.
            using (Form dialog = buildDialog())
            {
                return dialog.ShowDialog(owner);
            }
        }

        private string getMessageText()
        {
            if (null == p_Exception)
            {
                return string.Empty;
            }
            StringBuilder text = new StringBuilder(p_Exception.Message);
            for (Exception inner = p_Exception.InnerException; null != inner; inner = inner.InnerException)
            {
                text.AppendLine();
                text.Append(inner.Message);
            }
            return text.ToString();
        }

        private Form buildDialog()
        {
            Font messageBoxFont = SystemFonts.MessageBoxFont;
            Form dialog = new Form();
            dialog.Font = new Font(messageBoxFont.Name, messageBoxFont.SizeInPoints, messageBoxFont.Style);
            dialog.Text = p_Caption;
            dialog.FormBorderStyle = FormBorderStyle.Sizable;
            dialog.MinimizeBox = false;
            dialog.MaximizeBox = false;
            dialog.ShowInTaskbar = true;
            dialog.StartPosition = FormStartPosition.CenterScreen;
            dialog.ClientSize = new Size(520, 360);
            dialog.Padding = new Padding(10);

            PictureBox icon = new PictureBox();
            icon.Image = SystemIcons.Error.ToBitmap();
            icon.SizeMode = PictureBoxSizeMode.AutoSize;
            icon.Dock = DockStyle.Left;

            Label message = new Label();
            message.Text = getMessageText();
            message.Dock = DockStyle.Fill;
            message.Padding = new Padding(10, 0, 0, 0);

            Panel top = new Panel();
            top.Dock = DockStyle.Top;
            top.Height = 80;
            top.Controls.Add(message);
            top.Controls.Add(icon);

            TextBox details = new TextBox();
            details.Multiline = true;
            details.ReadOnly = true;
            details.ScrollBars = ScrollBars.Both;
            details.WordWrap = false;
            details.Dock = DockStyle.Fill;
            details.Text = null == p_Exception ? string.Empty : p_Exception.ToString().Replace("\n", Environment.NewLine).Replace("\r\r", "\r");

            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            ok.Anchor = AnchorStyles.Top | AnchorStyles.Right;

            Button copy = new Button();
            copy.Text = "Copy";
            copy.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            copy.Click += delegate
            {
                try
                {
                    Clipboard.SetText(message.Text + Environment.NewLine + Environment.NewLine + details.Text);
                }
                catch (Exception)
                {
                    // No clipboard (e.g. no display owner); nothing else to do.
                }
            };

            Panel buttons = new Panel();
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 40;
            ok.Location = new Point(buttons.Width - ok.Width, 10);
            copy.Location = new Point(ok.Left - copy.Width - 6, 10);
            buttons.Controls.Add(ok);
            buttons.Controls.Add(copy);

            dialog.Controls.Add(details);
            dialog.Controls.Add(buttons);
            dialog.Controls.Add(top);
            dialog.AcceptButton = ok;
            dialog.CancelButton = ok;
            dialog.ActiveControl = ok;
            return dialog;
        }
    }
}
