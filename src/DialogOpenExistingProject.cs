/*
 * Leads the user down three linked lists: choosing a server loads its recorded collections, and
 * choosing a collection loads its recorded project names. Each level selects its first entry, and
 * that selection triggers the next load. The project list holds only names, so getSelectedProfile
 * rebuilds a collection object for the chosen server and alias and looks up the full record by
 * name. After an edit or a delete, the whole chain is reloaded from the server history.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SOLRINOR.Resources;

namespace SOLRINOR
{
    /// <summary>
    /// Lists the servers used before, the collections recorded for the chosen server and the
    /// projects recorded for the chosen collection. Open hands the chosen project back in
    /// SelectedProfile; Edit goes through DialogEditProject and Delete through
    /// cdmProfile.DeleteProfile. A project that is open is closed before it is edited or deleted.
    /// </summary>
    public class DialogOpenExistingProject : Form
    {
        /// <summary>
        /// Set by Open; it is non-null whenever the dialog ends with OK, because only a successful
        /// lookup sets that result.
        /// </summary>
        private ProfileInformation p_SelectedProfile;
        /// <summary>
        /// Server for the chosen combo entry. It is null after a URL that cannot be parsed, which
        /// makes getSelectedProfile return null.
        /// </summary>
        private cdmServer p_Server;

        private Label labelServer;
        private ComboBox comboBoxServers;
        private Label labelCollections;
        private ListBox listBoxCollections;
        private Label labelProjects;
        private ListBox listBoxProjects;
        private Button buttonOpen;
        private Button buttonEdit;
        private Button buttonDelete;
        private Button buttonCancel;

        public ProfileInformation SelectedProfile
        {
            get { return p_SelectedProfile; }
        }

        public DialogOpenExistingProject()
        {
            Font f = SystemFonts.MessageBoxFont;
            this.Font = new Font(f.Name, f.SizeInPoints, f.Style);
            InitializeComponent();
            loadServers();
        }

        private void loadServers()
        {
            comboBoxServers.Items.Clear();
            Uri[] servers = cdmOptionsGlobal.Instance.GetServerURLHistory();
            if (servers != null)
            {
                foreach (Uri server in servers)
                {
                    comboBoxServers.Items.Add(server.ToString());
                }
            }
            if (comboBoxServers.Items.Count > 0)
            {
                // Clear reset the selection, so choosing the first server raises
                // comboBoxServers_SelectedIndexChanged, which reloads both lists.
                comboBoxServers.SelectedIndex = 0;
            }
            else
            {
                // With no recorded server no selection event runs, so the lists and buttons are
                // reset here.
                listBoxCollections.Items.Clear();
                listBoxProjects.Items.Clear();
                updateButtons();
            }
        }

        private void comboBoxServers_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both lists are emptied first, so a failed load leaves no entries from the previous
            // server.
            listBoxCollections.Items.Clear();
            listBoxProjects.Items.Clear();
            string url = (string)comboBoxServers.SelectedItem;
            // If the URL cannot be parsed, the server is cleared and an error is shown; the
            // collection list then stays empty.
            try
            {
                p_Server = new cdmServer(url);
                foreach (cdmOptionsGlobal.CollectionInfo info in cdmOptionsGlobal.GetCollections(url))
                {
                    listBoxCollections.Items.Add(info);
                }
            }
            catch (UriFormatException)
            {
                p_Server = null;
                SOLRINORMessageBox.ShowError(string.Format(ErrorMessages.EditProjectIllegalUrl, url));
            }
            catch (NullReferenceException)
            {
                // No collection recorded for this server.
            }
            if (listBoxCollections.Items.Count > 0)
            {
                // Selecting the first collection raises listBoxCollections_SelectedIndexChanged,
                // which loads its projects.
                listBoxCollections.SelectedIndex = 0;
            }
            // Needed when there is no collection, because no selection event then runs to update
            // the buttons.
            updateButtons();
        }

        private void listBoxCollections_SelectedIndexChanged(object sender, EventArgs e)
        {
            listBoxProjects.Items.Clear();
            if (listBoxCollections.SelectedItem != null)
            {
                cdmOptionsGlobal.CollectionInfo info = (cdmOptionsGlobal.CollectionInfo)listBoxCollections.SelectedItem;
                try
                {
                    // Looks up profile names by server text and collection alias, the same pair
                    // getSelectedProfile uses to rebuild the collection.
                    listBoxProjects.Items.AddRange(cdmOptionsGlobal.GetProfiles((string)comboBoxServers.SelectedItem, info.CollectionAlias));
                }
                catch (NullReferenceException)
                {
                    // The collection has no project key (yet).
                }
            }
            if (listBoxProjects.Items.Count > 0)
            {
                listBoxProjects.SelectedIndex = 0;
            }
            updateButtons();
        }

        private void updateButtons()
        {
            bool selected = listBoxProjects.SelectedItem != null;
            buttonOpen.Enabled = buttonEdit.Enabled = buttonDelete.Enabled = selected;
        }

        /// <summary>
        /// The recorded information of the selected project, read from its collection's list.
        /// </summary>
        private ProfileInformation getSelectedProfile()
        {
            if (p_Server == null || listBoxCollections.SelectedItem == null || listBoxProjects.SelectedItem == null)
            {
                return null;
            }
            cdmOptionsGlobal.CollectionInfo info = (cdmOptionsGlobal.CollectionInfo)listBoxCollections.SelectedItem;
            // A fresh collection object built from the stored alias and name is used only to fetch
            // the full profile records.
            cdmCollection coll = new cdmCollection(p_Server);
            coll.CollectionAlias = info.CollectionAlias;
            coll.CollectionName = info.CollectionName;
            ProfileInformation[] profiles = coll.GetCollectionProfiles();
            if (profiles != null)
            {
                foreach (ProfileInformation pi in profiles)
                {
                    // Names are compared without regard to case and the first match wins, so two
                    // records named "Maps" and "maps" both resolve to whichever comes first.
                    if (string.Equals(pi.ProfileName, (string)listBoxProjects.SelectedItem, StringComparison.OrdinalIgnoreCase))
                    {
                        return pi;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Closes the project first when it is the one open; false when the user kept it open.
        /// </summary>
        private static bool closeIfOpen(ProfileInformation pi)
        {
            cdmProfile open = cdmProfile.Instance;
            // Only an exact match between the open project's location and the record's path causes
            // a close.
            if (open != null && open.ProfileLocation == pi.ProfilePath)
            {
                return FormParent.Instance.CloseProject(true, true);
            }
            return true;
        }

        private void buttonOpen_Click(object sender, EventArgs e)
        {
            p_SelectedProfile = getSelectedProfile();
            if (p_SelectedProfile == null)
            {
                SOLRINORMessageBox.ShowError(ErrorMessages.KeyDoesNotExist);
                return;
            }
            // Setting DialogResult ends the modal dialog; after a failed lookup the dialog stays
            // open.
            DialogResult = DialogResult.OK;
        }

        private void buttonEdit_Click(object sender, EventArgs e)
        {
            ProfileInformation pi = getSelectedProfile();
            // Nothing happens when no record is found or the open project was not closed.
            if (pi == null || !closeIfOpen(pi))
            {
                return;
            }
            try
            {
                using (DialogEditProject dialog = new DialogEditProject(pi))
                {
                    dialog.ShowDialog(this);
                }
            }
            catch (ArgumentException ex)
            {
                // An ArgumentException from building or showing the edit dialog is reported, and
                // the lists are reloaded anyway.
                SOLRINORMessageBox.ShowError(ex.Message);
            }
            // Reloading selects the first server again, so the earlier choice of server,
            // collection and project is not kept.
            loadServers();
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            ProfileInformation pi = getSelectedProfile();
            if (pi == null)
            {
                return;
            }
            // The default button is No, so pressing Enter alone does not delete.
            DialogResult answer = MessageBox.Show(this,
                string.Format("Delete the project \"{0}\" and all of its files?", pi.ProfileName),
                Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
            // The open project is closed only after the user confirms the deletion.
            if (DialogResult.Yes != answer || !closeIfOpen(pi))
            {
                return;
            }
            cdmProfile.DeleteProfile(pi);
            loadServers();
        }

        private void listBoxProjects_DoubleClick(object sender, EventArgs e)
        {
            // A double-click with no selected project does nothing; otherwise it acts exactly like
            // Open and may end the dialog.
            if (listBoxProjects.SelectedItem != null)
            {
                buttonOpen_Click(sender, e);
            }
        }

        /// <summary>
        /// The DropDownList style limits the server box to the entries added in loadServers, so its
        /// SelectedItem is always one of those URL strings.
        /// </summary>
        private void InitializeComponent()
        {
            labelServer = new Label();
            comboBoxServers = new ComboBox();
            labelCollections = new Label();
            listBoxCollections = new ListBox();
            labelProjects = new Label();
            listBoxProjects = new ListBox();
            buttonOpen = new Button();
            buttonEdit = new Button();
            buttonDelete = new Button();
            buttonCancel = new Button();
            SuspendLayout();

            labelServer.Location = new Point(12, 15);
            labelServer.Size = new Size(80, 20);
            labelServer.Text = "&Server:";
            comboBoxServers.Location = new Point(98, 12);
            comboBoxServers.Size = new Size(430, 23);
            comboBoxServers.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxServers.SelectedIndexChanged += comboBoxServers_SelectedIndexChanged;

            labelCollections.Location = new Point(12, 48);
            labelCollections.Size = new Size(250, 20);
            labelCollections.Text = "&Collections:";
            listBoxCollections.Location = new Point(12, 70);
            listBoxCollections.Size = new Size(250, 220);
            listBoxCollections.IntegralHeight = false;
            listBoxCollections.SelectedIndexChanged += listBoxCollections_SelectedIndexChanged;

            labelProjects.Location = new Point(278, 48);
            labelProjects.Size = new Size(250, 20);
            labelProjects.Text = "&Projects:";
            listBoxProjects.Location = new Point(278, 70);
            listBoxProjects.Size = new Size(250, 220);
            listBoxProjects.IntegralHeight = false;
            listBoxProjects.SelectedIndexChanged += delegate { updateButtons(); };
            listBoxProjects.DoubleClick += listBoxProjects_DoubleClick;

            buttonEdit.Location = new Point(12, 304);
            buttonEdit.Size = new Size(75, 26);
            buttonEdit.Text = "&Edit...";
            buttonEdit.Click += buttonEdit_Click;
            buttonDelete.Location = new Point(93, 304);
            buttonDelete.Size = new Size(75, 26);
            buttonDelete.Text = "&Delete";
            buttonDelete.Click += buttonDelete_Click;
            buttonOpen.Location = new Point(372, 304);
            buttonOpen.Size = new Size(75, 26);
            buttonOpen.Text = "&Open";
            buttonOpen.Click += buttonOpen_Click;
            buttonCancel.Location = new Point(453, 304);
            buttonCancel.Size = new Size(75, 26);
            buttonCancel.Text = "Cancel";
            buttonCancel.DialogResult = DialogResult.Cancel;

            AcceptButton = buttonOpen;
            CancelButton = buttonCancel;
            ClientSize = new Size(540, 342);
            Controls.AddRange(new Control[] {
                labelServer, comboBoxServers, labelCollections, listBoxCollections, labelProjects,
                listBoxProjects, buttonEdit, buttonDelete, buttonOpen, buttonCancel });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Open Project";
            Name = "DialogOpenExistingProject";
            ResumeLayout(false);
        }
    }
}
