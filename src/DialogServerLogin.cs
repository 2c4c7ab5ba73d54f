/*
 * Collects a server address, user name and password. The parameterless constructor fills the
 * server list from the URL history; OK then builds a cdmServer, sets its credentials and logs in,
 * and only after a successful login adds the URL to the history, stores the account and sets
 * Server. The constructor taking an address fixes and disables the server box; OK then only checks
 * that both fields are filled, and Server stays null.
 */
using System;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using SOLRINOR.Resources;

namespace SOLRINOR
{
    /// <summary>
    /// Asks for a server address, user name and password. Without a fixed server it logs in
    /// (cdmServer.BeginLogin/EndLogin) before closing, records the server in the URL history and
    /// stores the account for it, and hands the logged-in server back in Server. With a fixed
    /// server it only collects the account (UserName, Password).
    /// </summary>
    public class DialogServerLogin : Form
    {
        /// <summary>
        /// Null until a login succeeds; always null in fixed-server mode.
        /// </summary>
        private cdmServer p_Server;
        private bool p_LoginToServer;

        private Label labelInstructions;
        private Label labelServer;
        private ComboBox comboBoxServer;
        private Label labelUsername;
        private TextBox textBoxUsername;
        private Label labelPassword;
        private TextBox textBoxPassword;
        private Button buttonOk;
        private Button buttonCancel;

        /// <summary>
        /// The server logged in to, with its credentials set.
        /// </summary>
        public cdmServer Server
        {
            get { return p_Server; }
        }

        public string UserName
        {
            get { return textBoxUsername.Text.Trim(); }
        }

        public string Password
        {
            get { return textBoxPassword.Text; }
        }

        /// <summary>
        /// New project: choose or type a server, then log in to it.
        /// </summary>
        public DialogServerLogin()
        {
            Font f = SystemFonts.MessageBoxFont;
            this.Font = new Font(f.Name, f.SizeInPoints, f.Style);
            InitializeComponent();
            p_LoginToServer = true;

            Uri[] servers = cdmOptionsGlobal.Instance.GetServerURLHistory();
            if (servers != null)
            {
                foreach (Uri server in servers)
                {
                    comboBoxServer.Items.Add(server.ToString());
                }
                // Selecting the first history entry raises SelectedIndexChanged, which fills in
                // the user name stored for it.
                comboBoxServer.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Account for a known server, which the caller uses itself.
        /// </summary>
        public DialogServerLogin(string serverUrl) : this()
        {
            // this() has already loaded the history; the fixed address then replaces the text, and
            // the user name is looked up again for that address.
            p_LoginToServer = false;
            comboBoxServer.Text = serverUrl;
            comboBoxServer.Enabled = false;
            fillStoredUserName();
        }

        private void fillStoredUserName()
        {
            try
            {
                // A NullReferenceException or ArgumentException means no stored account, and the
                // box keeps its current text.
                textBoxUsername.Text = cdmOptionsGlobal.GetUserName(comboBoxServer.Text.Trim());
            }
            catch (Exception ex) when (ex is NullReferenceException || ex is ArgumentException)
            {
                // No account stored for this server.
            }
        }

        private void comboBoxServer_SelectedIndexChanged(object sender, EventArgs e)
        {
            fillStoredUserName();
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // The user name is trimmed, the password is not; an empty value after that shows the
            // instruction text as the error.
            if (UserName.Length == 0 || Password.Length == 0)
            {
                SOLRINORMessageBox.ShowError(labelInstructions.Text);
                return;
            }
            // Fixed-server mode ends here with no network call; the caller reads UserName and
            // Password.
            if (!p_LoginToServer)
            {
                DialogResult = DialogResult.OK;
                return;
            }

            cdmServer server;
            try
            {
                server = new cdmServer(comboBoxServer.Text.Trim());
            }
            catch (UriFormatException ex)
            {
                // The message shows the address as typed, before trimming.
                SOLRINORMessageBox.ShowError(string.Format(ErrorMessages.EditProjectIllegalUrl, comboBoxServer.Text));
                return;
            }
            server.SetCredentials(UserName, Password);

            Cursor = Cursors.WaitCursor;
            try
            {
                // EndLogin blocks until the login finishes, so the UI thread waits here under the
                // wait cursor.
                IAsyncResult result = server.BeginLogin(null, null);
                server.EndLogin(result);
            }
            catch (WebException ex)
            {
                Cursor = Cursors.Default;
                // A wrong password comes back as 401 and is reported with the program's message.
                SOLRINORMessageBox.ShowError(CONTENTdmWebAccess.GetWebExceptionErrorMessage(ex));
                return;
            }
            catch (ApplicationException ex)
            {
                Cursor = Cursors.Default;
                SOLRINORMessageBox.ShowError(ex.Message);
                return;
            }
            Cursor = Cursors.Default;

            // The history and the stored account are keyed by the server's URL, and written only
            // after a successful login.
            Uri uri = new Uri(server.URL);
            cdmOptionsGlobal.Instance.AddURLtoHistory(uri, true);
            cdmOptionsGlobal.SetCredentials(uri, UserName, Password);
            p_Server = server;
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// The password box masks its input with the system password character.
        /// </summary>
        private void InitializeComponent()
        {
            labelInstructions = new Label();
            labelServer = new Label();
            comboBoxServer = new ComboBox();
            labelUsername = new Label();
            textBoxUsername = new TextBox();
            labelPassword = new Label();
            textBoxPassword = new TextBox();
            buttonOk = new Button();
            buttonCancel = new Button();
            SuspendLayout();

            labelInstructions.Location = new Point(12, 12);
            labelInstructions.Size = new Size(396, 40);
            labelInstructions.Text = "Enter the address of the server and your user name and password on it.";

            labelServer.Location = new Point(12, 64);
            labelServer.Size = new Size(100, 20);
            labelServer.Text = "&Server:";
            comboBoxServer.Location = new Point(118, 61);
            comboBoxServer.Size = new Size(290, 23);
            comboBoxServer.SelectedIndexChanged += comboBoxServer_SelectedIndexChanged;

            labelUsername.Location = new Point(12, 98);
            labelUsername.Size = new Size(100, 20);
            labelUsername.Text = "&User name:";
            textBoxUsername.Location = new Point(118, 95);
            textBoxUsername.Size = new Size(290, 23);

            labelPassword.Location = new Point(12, 132);
            labelPassword.Size = new Size(100, 20);
            labelPassword.Text = "&Password:";
            textBoxPassword.Location = new Point(118, 129);
            textBoxPassword.Size = new Size(290, 23);
            textBoxPassword.UseSystemPasswordChar = true;

            buttonOk.Location = new Point(252, 172);
            buttonOk.Size = new Size(75, 26);
            buttonOk.Text = "OK";
            buttonOk.Click += buttonOk_Click;
            buttonCancel.Location = new Point(333, 172);
            buttonCancel.Size = new Size(75, 26);
            buttonCancel.Text = "Cancel";
            buttonCancel.DialogResult = DialogResult.Cancel;

            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            ClientSize = new Size(420, 210);
            Controls.AddRange(new Control[] {
                labelInstructions, labelServer, comboBoxServer, labelUsername, textBoxUsername,
                labelPassword, textBoxPassword, buttonOk, buttonCancel });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = Application.ProductName;
            Name = "DialogServerLogin";
            ResumeLayout(false);
        }
    }
}
