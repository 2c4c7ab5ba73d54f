/*
 * The new-project wizard page names the project and can mark it as shared in a chosen folder.
 * LoadSettings fills the name box with the collection's default profile name and styles the
 * labels. SaveSettings then validates in order: the name through the ProjectName setter, the
 * name's combined length with the local profile location, fewer than 20 existing profiles, no
 * case-insensitive duplicate name and, when shared, an existing folder with no directory already
 * present for this project. Each failed check shows a message and returns false. The three
 * properties store their value and mirror it into the matching control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using dmUploadManager;
using SOLRINOR.Resources;

namespace SOLRINOR
{
    public class WizardNameandShareProject : WizardTemplate
    {
        private bool p_Shared;
        /// <summary>
        /// The setter also sets the checkbox, which raises CheckedChanged only when the checked
        /// state actually changes.
        /// </summary>
        public bool Shared
        {
            get { return p_Shared; }
            set
            {
                p_Shared = value;
                checkBoxShared.Checked = value;
            }
        }

        private string p_ProjectName;
        public string ProjectName
        {
            get { return p_ProjectName; }
            set
            {
                // A null or empty name throws ArgumentNullException, a name longer than 80
                // characters throws ArgumentException (81 characters fails, 80 passes), and any
                // character from GetInvalidFileNameChars also throws ArgumentException.
                if (value == null || value == string.Empty) throw new ArgumentNullException();

                #region see if the length is exceeded

                if (80 < value.Length)
                {
                    throw new ArgumentException(String.Format(
                        ErrorMessages.ExceedMaxLengthOfPorjectName,
                        value,
                        80.ToString()));
                }

                #endregion

                // check to see if the name contains illegal characters
                char[] invalid_char = System.IO.Path.GetInvalidFileNameChars();

                int ret = value.IndexOfAny(invalid_char);

                if (-1 != ret)
                {
                    // The message lists this fixed set of characters, not the full array that was
                    // tested.
                    string invalid_char_str = "/|\\*:?<>";
                    throw new ArgumentException(String.Format(
                        ErrorMessages.IllegalCharsInProjectName, 
                        value, 
                        invalid_char_str));
                }

                // The field and the text box are updated only after every check has passed.
                p_ProjectName = value;
                textBoxProjectName.Text = value;
            }
        }

        private string p_SharedLocation;
        public string SharedLocation
        {
            get { return p_SharedLocation; }
            set
            {
                // Only null or empty is rejected here; whether the folder exists is checked in
                // SaveSettings.
                if (value == null || value == string.Empty) throw new ArgumentNullException();

                p_SharedLocation = value;
                textBoxSharedLocation.Text = value;
            }
        }

        /// <summary>
        /// The collection supplies the default name, display name, alias, existing profile list and
        /// local profile location.
        /// </summary>
        private cdmCollection p_Collection;

        #region Controls

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label labelProjectName;
        private System.Windows.Forms.TextBox textBoxProjectName;
        private System.Windows.Forms.Label labelProjectNameInstructions;
        private System.Windows.Forms.CheckBox checkBoxShared;
        private System.Windows.Forms.Label labelSharedLocation;
        private System.Windows.Forms.TextBox textBoxSharedLocation;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.Panel panelWizard;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialogShared;
        private System.Windows.Forms.Label labelCollectionName;
        #endregion

        public WizardNameandShareProject(cdmCollection coll)
        {
            Font smallerFont = SystemFonts.MessageBoxFont;
            this.Font = new Font(smallerFont.Name, smallerFont.SizeInPoints, smallerFont.Style);

            // Required for Windows Form Designer support
            InitializeComponent();

            p_Collection = coll;
            // The handler is called directly with null arguments, which it ignores, to set the
            // initial enabled state of the shared-location controls.
            checkBoxShared_CheckedChanged(null, null);

            //Set the dialog title (tab title)
            SetDialogTitle(
                        cdmBatchAddWizardBaseClass.WizardType.NewProject,
                        ApplicationStrings.NameAndShareProjectTitle);

            // The Next button is labeled Finish on this page.
            NextButtonText = ApplicationStrings.Finish;
        }

        protected override void LoadSettings()
        {
            // The default profile name is Collection_Date (without filesystem illegal charcaters)
            textBoxProjectName.Text = p_Collection.GetDefaultProfileName();
            textBoxProjectName.SelectAll();
            labelCollectionName.Text = p_Collection.CollectionName;
            labelCollectionName.ForeColor = GrayTextColor;

            // The new font keeps only the family and adds one size unit; the Font(FontFamily,
            // float) constructor gives regular style.
            Font newFont = new Font(labelProjectNameInstructions.Font.FontFamily,
                            labelProjectNameInstructions.Font.Size + 1.0F);
            labelProjectNameInstructions.Font = newFont;
            // set the text colors
            labelProjectNameInstructions.ForeColor = BlueTextColor;
            labelSharedLocation.ForeColor = GrayTextColor;

            panelWizard.Location = MainTextPanelLocation;
            panelWizard.Size = MainTextPanelSize;

            // This matches the 80-character limit that the ProjectName setter enforces.
            textBoxProjectName.MaxLength = 80;

            return;
        }

        protected override bool SaveSettings()
        {
            System.Diagnostics.Trace.WriteLineIf(tsWizardTemplate.TraceVerbose, "WizardNameAndShareProject::SaveSettings Entering.");

            // Perform Input Validation here

            // Project Name Validation 
            try
            {
                // The text is trimmed first, so a name of only spaces becomes empty and ends in
                // the NoProjectNameEntered message.
                ProjectName = textBoxProjectName.Text.Trim();

                // The size of Profile's name is bounded by cdmProfile.GetLocalProfileLocation
                // and the longest profile file name.
                if (cdmProfile.GetLocalProfileLocation(p_Collection).Length + ProjectName.Length > 256)
                {
                    // For example, a 200-character location plus a 57-character name totals 257
                    // and is refused, while a 56-character name would pass.
                    SOLRINORMessageBox.ShowError(ErrorMessages.ProjectNameTooLong);
                    return false;
                }
            }
            catch (ArgumentNullException )
            {
                SOLRINORMessageBox.ShowError(ErrorMessages.NoProjectNameEntered);
                return false;
            }
            catch (ArgumentOutOfRangeException aor)
            {
                // ArgumentNullException and ArgumentOutOfRangeException both derive from
                // ArgumentException, so their catches must stay above the general one; the
                // setter's length and illegal-character errors land in the last catch.
                SOLRINORMessageBox.ShowError(aor.Message);
                return false;
            }
            catch (ArgumentException ae)
            {
                SOLRINORMessageBox.ShowError(ae.Message);
                return false;
            }

            // get information about the current profiles for this collection
            ProfileInformation[] cpis = p_Collection.GetCollectionProfiles();
            // A null profile list skips both the count check and the duplicate check.
            if (cpis != null)
            {
                // check the maximum number of projects
                if (cpis.Length >= 20)
                {
                    // 20 or more existing profiles block a new one, while 19 still allows it.
                    SOLRINORMessageBox.ShowError(ErrorMessages.MaxNumberOfProfilesExceeded);
                    return false;
                }

                foreach (ProfileInformation pi in cpis)
                {
                    // This is an ordinal, case-insensitive comparison, so names that differ only in
                    // case are refused.
                    if (String.Equals(pi.ProfileName, ProjectName, StringComparison.OrdinalIgnoreCase))
                    {
                        SOLRINORMessageBox.ShowError(ErrorMessages.UniqueProjectName);
                        return false;
                    }
                }
            }


            // Shared Project validation
            Shared = checkBoxShared.Checked;
            // The property assignment writes the same value back to the checkbox, so no
            // CheckedChanged is raised.
            if (Shared)
            {
                try
                {
                    // The text is not trimmed, so an empty box fails in the setter, while a box of
                    // only spaces passes it and then fails the Directory.Exists check.
                    SharedLocation = textBoxSharedLocation.Text;
                }
                catch (ArgumentNullException)
                {
                    SOLRINORMessageBox.ShowError(ErrorMessages.NoSharedProjectLocation);
                    return false;
                }

                if (!Directory.Exists(SharedLocation))
                {
                    SOLRINORMessageBox.ShowError(
                        String.Format(ErrorMessages.ShareProjectLocationDoesNotExist, SharedLocation));
                    return false;
                }
                else
                {
                    // Leading slashes are trimmed from the alias because Path.Combine returns its
                    // second argument unchanged when that argument is rooted. For example, a
                    // location of S:\Projects with alias /abc gives S:\Projects\abc\<name>.
                    string shared_subdir_name = Path.Combine(SharedLocation, p_Collection.CollectionAlias.TrimStart(new char[] { '/' }));
                    string new_profile_full_name = Path.Combine(shared_subdir_name, ProjectName);
                    if (Directory.Exists(new_profile_full_name))
                    {
                        SOLRINORMessageBox.ShowError(
                            String.Format(ErrorMessages.SharedProjectDirectoryExists, new_profile_full_name));
                        return false;
                    }
                }
            }

            return true;
        }

        private void checkBoxShared_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxShared.Checked)
            {
                labelSharedLocation.Enabled = true;
                textBoxSharedLocation.Enabled = true;
                buttonBrowse.Enabled = true;
            }
            else
            {
                labelSharedLocation.Enabled = false;
                textBoxSharedLocation.Enabled = false;
                buttonBrowse.Enabled = false;
            }
        }

        /// <summary>
        /// The designer wires this empty Load handler.
        /// </summary>
        private void DialogCollectionChooser_Load(object sender, EventArgs e)
        {

        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            DialogResult dr = folderBrowserDialogShared.ShowDialog();
            // The chosen path is copied only on OK; cancelling leaves the current text unchanged.
            if (dr == DialogResult.OK)
            {
                textBoxSharedLocation.Text = folderBrowserDialogShared.SelectedPath;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
        	System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardNameandShareProject));
        	this.labelProjectName = new System.Windows.Forms.Label();
        	this.textBoxProjectName = new System.Windows.Forms.TextBox();
        	this.labelProjectNameInstructions = new System.Windows.Forms.Label();
        	this.checkBoxShared = new System.Windows.Forms.CheckBox();
        	this.labelSharedLocation = new System.Windows.Forms.Label();
        	this.textBoxSharedLocation = new System.Windows.Forms.TextBox();
        	this.buttonBrowse = new System.Windows.Forms.Button();
        	this.panelWizard = new System.Windows.Forms.Panel();
        	this.labelCollectionName = new System.Windows.Forms.Label();
        	this.folderBrowserDialogShared = new System.Windows.Forms.FolderBrowserDialog();
        	this.panelWizard.SuspendLayout();
        	this.SuspendLayout();
        	// 
        	// labelProjectName
        	// 
        	resources.ApplyResources(this.labelProjectName, "labelProjectName");
        	this.labelProjectName.Name = "labelProjectName";
        	// 
        	// textBoxProjectName
        	// 
        	resources.ApplyResources(this.textBoxProjectName, "textBoxProjectName");
        	this.textBoxProjectName.Name = "textBoxProjectName";
        	// 
        	// labelProjectNameInstructions
        	// 
        	resources.ApplyResources(this.labelProjectNameInstructions, "labelProjectNameInstructions");
        	this.labelProjectNameInstructions.ForeColor = System.Drawing.Color.Blue;
        	this.labelProjectNameInstructions.Name = "labelProjectNameInstructions";
        	// 
        	// checkBoxShared
        	// 
        	resources.ApplyResources(this.checkBoxShared, "checkBoxShared");
        	this.checkBoxShared.Name = "checkBoxShared";
        	this.checkBoxShared.UseVisualStyleBackColor = true;
        	this.checkBoxShared.CheckedChanged += new System.EventHandler(this.checkBoxShared_CheckedChanged);
        	// 
        	// labelSharedLocation
        	// 
        	resources.ApplyResources(this.labelSharedLocation, "labelSharedLocation");
        	this.labelSharedLocation.ForeColor = System.Drawing.SystemColors.GrayText;
        	this.labelSharedLocation.Name = "labelSharedLocation";
        	// 
        	// textBoxSharedLocation
        	// 
        	resources.ApplyResources(this.textBoxSharedLocation, "textBoxSharedLocation");
        	this.textBoxSharedLocation.Name = "textBoxSharedLocation";
        	// 
        	// buttonBrowse
        	// 
        	resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
        	this.buttonBrowse.Name = "buttonBrowse";
        	this.buttonBrowse.UseVisualStyleBackColor = true;
        	this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
        	// 
        	// panelWizard
        	// 
        	resources.ApplyResources(this.panelWizard, "panelWizard");
        	this.panelWizard.BackColor = System.Drawing.Color.White;
        	this.panelWizard.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        	this.panelWizard.Controls.Add(this.labelCollectionName);
        	this.panelWizard.Controls.Add(this.buttonBrowse);
        	this.panelWizard.Controls.Add(this.textBoxSharedLocation);
        	this.panelWizard.Controls.Add(this.labelSharedLocation);
        	this.panelWizard.Controls.Add(this.checkBoxShared);
        	this.panelWizard.Controls.Add(this.labelProjectNameInstructions);
        	this.panelWizard.Controls.Add(this.textBoxProjectName);
        	this.panelWizard.Controls.Add(this.labelProjectName);
        	this.panelWizard.Name = "panelWizard";
        	// 
        	// labelCollectionName
        	// 
        	resources.ApplyResources(this.labelCollectionName, "labelCollectionName");
        	this.labelCollectionName.Name = "labelCollectionName";
        	// 
        	// WizardNameandShareProject
        	// 
        	resources.ApplyResources(this, "$this");
        	this.Controls.Add(this.panelWizard);
        	this.Name = "WizardNameandShareProject";
        	this.ShowIcon = false;
        	this.TransparencyKey = System.Drawing.Color.Gainsboro;
        	this.WizardResult = SOLRINOR.WizardTemplate.WizardResultType.Cancel;
        	this.Load += new System.EventHandler(this.DialogCollectionChooser_Load);
        	this.Controls.SetChildIndex(this.panelWizard, 0);
        	this.panelWizard.ResumeLayout(false);
        	this.panelWizard.PerformLayout();
        	this.ResumeLayout(false);
        }
        #endregion
    }
}
