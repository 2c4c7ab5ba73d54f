/*
 * Edits an item's access permissions, held as a semicolon-delimited string whose tokens are
 * usernames, "ip:"-prefixed addresses and "deny:file". The constructors call loadSettings, which
 * takes the item's own string or falls back to the collection's and records which one through
 * UseCollectionPermissions. setPermissions then splits the tokens into the two list boxes and the
 * metadata-only check box, filling an empty list with the Everyone or AllIPs placeholder. The add,
 * delete and check box handlers edit those controls and clear the flag, and isDeleteOkay refuses a
 * change that would leave no username, no address and no deny:file while the collection has
 * permissions. PermissionString rebuilds the string from the controls, or returns an empty string
 * while the flag is set.
 */
using System;
using System.Collections.Generic;
using System.Configuration.Provider;
using System.Drawing;
using System.Web.Security;
using System.Windows.Forms;

using JoesWindowsControls;
using VELTARIX.PDFWrapper;
using SOLRINOR.Resources;

namespace SOLRINOR
{
    #region Permissions
    /// <summary>
    /// A class for administering the item permissions.
    /// </summary>
    public class DialogPermissions : System.Windows.Forms.Form
    {
        private System.Windows.Forms.ListBox listBoxUsernames;
        private System.Windows.Forms.ListBox listBoxIP;
        private System.Windows.Forms.Label labelInstructions1;
        private System.Windows.Forms.Button buttonAddUsername;
        private System.Windows.Forms.Button buttonDeleteUsername;
        private System.Windows.Forms.Button buttonDeleteIP;
        private System.Windows.Forms.Button buttonAddIP;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private Button buttonRestoreDefaults;
        private CheckBox checkBoxMetadataOnly;
        /// <summary>
        /// True while the dialog shows the collection permissions rather than item-specific ones.
        /// While it is set, PermissionString returns an empty string. Each editing handler clears
        /// it, and Restore Defaults sets it again.
        /// </summary>
        private bool p_UseCollectionPermissions;
        private Label labelInstructions2;
        /// <summary>
        /// The container of all the components.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private bool MetadataOnly
        {
            get 
            {
                return checkBoxMetadataOnly.Checked;
            }
        }
        private bool UseCollectionPermissions
        {
            get
            {
                return this.p_UseCollectionPermissions;
            }
            set
            {
                this.p_UseCollectionPermissions = value;
            }
        }

        /// <summary>
        /// The permissions string where each permission is delimitered by semicolons.  An empty string is returned
        /// when the collection permissions are used, or when none of the list boxes hold any entries and images are
        /// not restricted.
        /// </summary>
        public string PermissionString
        {
            get
            {
                if (this.UseCollectionPermissions)
                {
                    return "";
                }

                // Tokens are joined with "; ". For example, users userA and userB, address
                // 10.0.0.* and the box ticked give "userA; userB; ip:10.0.0.*; deny:file".
                string permissionString = "";
                // Items[0] is safe to read because setPermissions and the delete handlers always
                // leave at least one entry. The placeholder is only added to an empty list and is
                // removed before a real entry is added, so a match at index 0 means no
                // restriction.
                if (ApplicationStrings.Everyone != (string)listBoxUsernames.Items[0])
                {
                    foreach (string s in listBoxUsernames.Items)
                    {
                        if (String.IsNullOrEmpty(permissionString))
                        {
                            permissionString = s;
                        }
                        else
                        {
                            permissionString = permissionString + "; " + s;
                        }
                    }
                }
                // The "ip:" prefix added here is the one setPermissions strips on load, so the
                // string round-trips through the dialog.
                if (ApplicationStrings.AllIPs != (string)listBoxIP.Items[0])
                {
                    foreach (string s in listBoxIP.Items)
                    {
                        if (String.IsNullOrEmpty(permissionString))
                        {
                            permissionString = String.Format("ip:{0}", s);
                        }
                        else
                        {
                            permissionString = String.Format("{0}; ip:{1}", permissionString, s);
                        }
                    }
                }
                if (this.checkBoxMetadataOnly.Checked)
                {
                    if (String.IsNullOrEmpty(permissionString))
                    {
                        permissionString = "deny:file";
                    }
                    else
                    {
                        permissionString = String.Format("{0}; deny:file", permissionString);
                    }
                }

                // With no users, no addresses and the box unticked, the result is empty. Reading
                // the property then sets the flag, so later reads return an empty string too.
                if (String.IsNullOrEmpty(permissionString))
                {
                    this.UseCollectionPermissions = true;
                }

                return permissionString;
            }
        }

        /// <summary>
        /// Creates the window and loads the permissions of the given item.
        /// </summary>
        /// <param name="it">The item which uses these permissions, if null it initializes to the collection permissions.
        /// </param>
        public DialogPermissions(cdmItem it)
        {
            Font f = System.Drawing.SystemFonts.MessageBoxFont;
            // The form font is set before InitializeComponent, so the controls created there
            // inherit the message box font.
            this.Font = new Font(f.Name, f.SizeInPoints, f.Style);

            InitializeComponent();
            loadSettings(it);
        }
        /// <summary>
        /// Creates the window and loads the default collection permissions.
        /// </summary>
        public DialogPermissions()
        {
            Font f = System.Drawing.SystemFonts.MessageBoxFont;
            this.Font = new Font(f.Name, f.SizeInPoints, f.Style);

            InitializeComponent();
            loadSettings(null);
        }

        /// <summary>
        /// Load from item, or from collection if it is null or has no permissions of its own.
        /// </summary>
        /// <param name="it">The item, may be null.  It will be used to get the item permissions, if they are not
        /// null.</param>
        private void loadSettings(cdmItem it)
        {
            string permissionString = null;
            if (it != null)
            {
                // The item's own permission string; an empty value means it has none of its own.
                permissionString = it.PermissionsField.FieldValue;
            }
            // When the item string is empty, the collection string is shown and the flag records
            // that the item follows the collection.
            if (String.IsNullOrEmpty(permissionString))
            {
                this.UseCollectionPermissions = true;
                permissionString = cdmProfile.Instance.Collection.CollectionPermissions;
            }
            else
            {
                this.UseCollectionPermissions = false;
            }
            setPermissions(permissionString);
        }
        /// <summary>
        /// Breaks up the ip addresses and the usernames into their respective list boxes.
        /// </summary>
        /// <param name="permissionString">The string containing the permissions delimitered by semicolons.</param>
        private void setPermissions(string permissionString)
        {
            // Both lists are cleared, and the metadata-only box is set afterwards from whether
            // "deny:file" appears.
            bool useCollection = this.UseCollectionPermissions;
            bool denyFile = false;
            listBoxIP.Items.Clear();
            listBoxUsernames.Items.Clear();
            if (!String.IsNullOrEmpty(permissionString))
            {
                // For example, "ip:10.1.*; userA; deny:file" lists 10.1.* as an address and userA
                // as a user, and ticks the box. An empty token, such as one after a trailing
                // semicolon, is added as an empty username.
                string[] tokens = permissionString.Split(';');
                foreach (string s in tokens)
                {
                    if (s.Trim() == "deny:file")
                    {
                        denyFile = true;
                    }
                    else if (s.Length > 3 && s.Trim().Length >= 3 && (s.Trim().Substring(0, 3) == "ip:"))
                    {
                        listBoxIP.Items.Add(s.Trim().Substring(3));
                    }
                    else
                    {
                        listBoxUsernames.Items.Add(s.Trim());
                    }
                }
            }
            //If it is empty, set it to display that all ips are accepted
            if (listBoxIP.Items.Count == 0)
            {
                // The placeholder keeps the list non-empty so the Items[0] checks elsewhere can
                // read it.
                listBoxIP.Items.Add(ApplicationStrings.AllIPs);
            }
            //If it is empty, set it to display that all users are accepted
            if (listBoxUsernames.Items.Count == 0)
            {
                listBoxUsernames.Items.Add(ApplicationStrings.Everyone);
            }
            // The box is set after both lists are filled, because the CheckedChanged handler this
            // can fire reads Items[0] of each list.
            this.checkBoxMetadataOnly.Checked = denyFile;
            // Restores the saved flag, because changing the check box fires
            // checkBoxMetadataOnly_CheckedChanged, which always clears it.
            this.UseCollectionPermissions = useCollection;
        }

        /// <summary>
        /// Checks whether the minimum permissions are met (One username or ip address).  It is called before a
        /// modification is committed, such as when the user deletes a username or ip address.  When the collection
        /// has no permissions, every change is allowed.
        /// </summary>
        /// <param name="origUsers">The number of users after the change.</param>
        /// <param name="origIps">The number of ip addresses after the change.</param>
        /// <param name="origDeny">Whether it is set to deny access to the images</param>
        /// <returns>False if the deletion is not okay.</returns>
        private bool isDeleteOkay(int origUsers, int origIps, bool origDeny)
        {
            int numUsers;
            int numIps;

            // The minimum of one entry is enforced only when the collection itself has
            // permissions.
            string permissionString = cdmProfile.Instance.Collection.CollectionPermissions;
            if (String.IsNullOrEmpty(permissionString))
            {
                //If there are no permissions then nothing can be wrong
                return true;
            }

            // A list showing only its placeholder counts as zero entries. For example, deleting
            // the only username passes 0 users, and with AllIPs in the address list the address
            // count is also 0. The change is then refused unless metadata-only is ticked.
            if (ApplicationStrings.Everyone == (string)listBoxUsernames.Items[0])
            {
                numUsers = 0;
            }
            else
            {
                numUsers = origUsers;
            }
            if (ApplicationStrings.AllIPs == (string)listBoxIP.Items[0])
            {
                numIps = 0;
            }
            else
            {
                numIps = origIps;
            }

            //If the user has removed the last username or ip and the item has different permissions from the collection
            //Then it is an illegal configuration.  
            if (!origDeny && numUsers == 0 && numIps == 0)
            {
                return false;
            }

            return true;
        }
        #region UI handlers

        private void DialogPermissions_Load(object sender, System.EventArgs e)
        {

        }

        private void buttonAddUsername_Click(object sender, System.EventArgs e)
        {
            DialogInputBox dlg = new DialogInputBox(
                SOLRINOR.Resources.ApplicationStrings.AddUsernameCaption, SOLRINOR.Resources.ApplicationStrings.AddUsernameMessage);
            DialogResult res = dlg.ShowDialog(this);
            if (DialogResult.OK == res)
            {
                // Adding a name makes the item use its own permissions.
                this.UseCollectionPermissions = false;
                // The placeholder is removed before the first real name, so Items[0] no longer
                // matches Everyone.
                if (ApplicationStrings.Everyone == (string)listBoxUsernames.Items[0])
                {
                    listBoxUsernames.Items.RemoveAt(0);
                }
                listBoxUsernames.Items.Add(dlg.InputString);
            }
        }

        private void buttonDeleteUsername_Click(object sender, System.EventArgs e)
        {
            if (listBoxUsernames.SelectedIndex >= 0)
            {
                // Passes the username count as it would be after the removal, so the check judges
                // the resulting state.
                if (isDeleteOkay(listBoxUsernames.Items.Count - 1, listBoxIP.Items.Count, checkBoxMetadataOnly.Checked))
                {
                    listBoxUsernames.Items.Remove(listBoxUsernames.SelectedItem);
                    // Removing the last name brings back the Everyone placeholder.
                    if (listBoxUsernames.Items.Count == 0)
                    {
                        listBoxUsernames.Items.Add(ApplicationStrings.Everyone);
                    }
                }
                else
                {
                    SOLRINORMessageBox.ShowError(
                        ErrorMessages.LastPermissionCantDelete);
                }
                // The flag is cleared even when the deletion is refused.
                this.UseCollectionPermissions = false;
            }
        }

        private void buttonAddIP_Click(object sender, System.EventArgs e)
        {
            // Cleared before the input box is shown, so the flag stays cleared even if the box is
            // cancelled.
            this.UseCollectionPermissions = false;
            DialogInputBox dlg = new DialogInputBox(
                SOLRINOR.Resources.ApplicationStrings.AddIPAddressCaption, SOLRINOR.Resources.ApplicationStrings.AddIPAddressMessage);
            DialogResult res = dlg.ShowDialog(this);
            if (DialogResult.OK == res)
            {
                // One input may hold several addresses separated by semicolons, and each part is
                // checked and added on its own.
                string[] multipleIps = dlg.InputString.Split(new char[] { ';' });
                foreach (string s in multipleIps)
                {
                    string uriAddress = "http://" + s.Trim(new char[] { ' ', '*' });
                    if (Uri.IsWellFormedUriString(uriAddress, UriKind.Absolute))
                    {
                        string[] tokens = s.Split(new char[] { '.' });
                        foreach (string st in tokens)
                        {
                            try
                            {
                                UInt32 val = Convert.ToUInt32(st);
                                if (val > 255)
                                {
                                    SOLRINORMessageBox.ShowError(String.Format(ErrorMessages.
                                        IllegalURLAddingUrl, dlg.InputString));
                                    return;
                                }
                            }
                            catch (OverflowException)
                            {
                                // Convert.ToUInt32 throws this for a part such as "-1" or a number
                                // too large for UInt32.
                                SOLRINORMessageBox.ShowError(String.Format(ErrorMessages.
                                    IllegalURLAddingUrl, dlg.InputString));
                                return;
                            }
                            catch (FormatException)
                            {
                                //A part that is not a number, such as a wildcard, ends the check.
                                break;
                            }
                        }

                        // The AllIPs placeholder is removed before the first real address, for the
                        // same Items[0] reason as with usernames.
                        if (ApplicationStrings.AllIPs == (string)listBoxIP.Items[0])
                        {
                            listBoxIP.Items.RemoveAt(0);
                        }
                        listBoxIP.Items.Add(s.Trim());
                    }
                    else
                    {
                        // An ill-formed part only shows an error, and the loop goes on to the next
                        // part.
                        SOLRINORMessageBox.ShowError(String.Format(ErrorMessages.
                            IllegalURLAddingUrl, dlg.InputString));
                    }

                }
            }
        }

        private void buttonDeleteIP_Click(object sender, System.EventArgs e)
        {
            if (listBoxIP.SelectedIndex >= 0)
            {
                // Passes the address count as it would be after the removal.
                if (isDeleteOkay(listBoxUsernames.Items.Count, listBoxIP.Items.Count - 1, checkBoxMetadataOnly.Checked))
                {
                    listBoxIP.Items.Remove(listBoxIP.SelectedItem);
                    if (listBoxIP.Items.Count == 0)
                    {
                        // Removing the last address brings back the AllIPs placeholder.
                        listBoxIP.Items.Add(ApplicationStrings.AllIPs);
                    }
                }
                else
                {
                    SOLRINORMessageBox.ShowError(
                        ErrorMessages.LastPermissionCantDelete);
                }
                // The flag is cleared even when the deletion is refused.
                this.UseCollectionPermissions = false;
            }
        }

        private void buttonRestoreDefaults_Click(object sender, System.EventArgs e)
        {
            // The flag must be set before setPermissions, which keeps whatever flag value it
            // finds.
            this.UseCollectionPermissions = true;
            setPermissions(cdmProfile.Instance.Collection.CollectionPermissions);
        }

        /// <summary>
        /// The dialog closes through this button's DialogResult of OK, set in InitializeComponent.
        /// </summary>
        private void buttonOK_Click(object sender, System.EventArgs e)
        {

        }
        #endregion

        private void checkBoxMetadataOnly_CheckedChanged(object sender, EventArgs e)
        {
            // Only unticking is checked. With both lists at their placeholders the change is
            // refused and the box is ticked again, which fires this handler once more with Checked
            // true.
            if (!this.checkBoxMetadataOnly.Checked && !this.isDeleteOkay(listBoxUsernames.Items.Count, listBoxIP.Items.Count, checkBoxMetadataOnly.Checked))
            {
                SOLRINORMessageBox.ShowError(ErrorMessages.
                        LastPermissionCantDelete);
                checkBoxMetadataOnly.Checked = true;
            }
            // Any change to the box, including a refused one, makes the item use its own
            // permissions.
            this.UseCollectionPermissions = false;
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit Dispose, not when called from a
            // finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.listBoxUsernames = new System.Windows.Forms.ListBox();
            this.listBoxIP = new System.Windows.Forms.ListBox();
            this.labelInstructions1 = new System.Windows.Forms.Label();
            this.buttonAddUsername = new System.Windows.Forms.Button();
            this.buttonDeleteUsername = new System.Windows.Forms.Button();
            this.buttonDeleteIP = new System.Windows.Forms.Button();
            this.buttonAddIP = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonRestoreDefaults = new System.Windows.Forms.Button();
            this.checkBoxMetadataOnly = new System.Windows.Forms.CheckBox();
            this.labelInstructions2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // listBoxUsernames
            // 
            this.listBoxUsernames.FormattingEnabled = true;
            this.listBoxUsernames.ItemHeight = 16;
            this.listBoxUsernames.Location = new System.Drawing.Point(12, 33);
            this.listBoxUsernames.Name = "listBoxUsernames";
            this.listBoxUsernames.Size = new System.Drawing.Size(472, 84);
            this.listBoxUsernames.TabIndex = 0;
            // 
            // listBoxIP
            // 
            this.listBoxIP.FormattingEnabled = true;
            this.listBoxIP.ItemHeight = 16;
            this.listBoxIP.Location = new System.Drawing.Point(12, 173);
            this.listBoxIP.Name = "listBoxIP";
            this.listBoxIP.Size = new System.Drawing.Size(472, 84);
            this.listBoxIP.TabIndex = 1;
            // 
            // labelInstructions1
            // 
            this.labelInstructions1.AutoSize = true;
            this.labelInstructions1.Location = new System.Drawing.Point(9, 9);
            this.labelInstructions1.Name = "labelInstructions1";
            this.labelInstructions1.Size = new System.Drawing.Size(351, 17);
            this.labelInstructions1.TabIndex = 2;
            this.labelInstructions1.Text = "The following users have permissions to view this item:";
            // 
            // buttonAddUsername
            // 
            this.buttonAddUsername.Location = new System.Drawing.Point(490, 33);
            this.buttonAddUsername.Name = "buttonAddUsername";
            this.buttonAddUsername.Size = new System.Drawing.Size(75, 23);
            this.buttonAddUsername.TabIndex = 3;
            this.buttonAddUsername.Text = "&Add";
            this.buttonAddUsername.UseVisualStyleBackColor = true;
            this.buttonAddUsername.Click += new System.EventHandler(this.buttonAddUsername_Click);
            // 
            // buttonDeleteUsername
            // 
            this.buttonDeleteUsername.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.buttonDeleteUsername.Location = new System.Drawing.Point(490, 62);
            this.buttonDeleteUsername.Name = "buttonDeleteUsername";
            this.buttonDeleteUsername.Size = new System.Drawing.Size(75, 23);
            this.buttonDeleteUsername.TabIndex = 4;
            this.buttonDeleteUsername.Text = "Delete";
            this.buttonDeleteUsername.UseVisualStyleBackColor = true;
            this.buttonDeleteUsername.Click += new System.EventHandler(this.buttonDeleteUsername_Click);
            // 
            // buttonDeleteIP
            // 
            this.buttonDeleteIP.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.buttonDeleteIP.Location = new System.Drawing.Point(490, 201);
            this.buttonDeleteIP.Name = "buttonDeleteIP";
            this.buttonDeleteIP.Size = new System.Drawing.Size(75, 23);
            this.buttonDeleteIP.TabIndex = 5;
            this.buttonDeleteIP.Text = "Delete";
            this.buttonDeleteIP.UseVisualStyleBackColor = true;
            this.buttonDeleteIP.Click += new System.EventHandler(this.buttonDeleteIP_Click);
            // 
            // buttonAddIP
            // 
            this.buttonAddIP.Location = new System.Drawing.Point(490, 172);
            this.buttonAddIP.Name = "buttonAddIP";
            this.buttonAddIP.Size = new System.Drawing.Size(75, 23);
            this.buttonAddIP.TabIndex = 6;
            this.buttonAddIP.Text = "Add";
            this.buttonAddIP.UseVisualStyleBackColor = true;
            this.buttonAddIP.Click += new System.EventHandler(this.buttonAddIP_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(409, 321);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 7;
            this.buttonOK.Text = "&OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(490, 321);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 8;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonRestoreDefaults
            // 
            this.buttonRestoreDefaults.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonRestoreDefaults.Location = new System.Drawing.Point(12, 321);
            this.buttonRestoreDefaults.Name = "buttonRestoreDefaults";
            this.buttonRestoreDefaults.Size = new System.Drawing.Size(148, 23);
            this.buttonRestoreDefaults.TabIndex = 9;
            this.buttonRestoreDefaults.Text = "&Restore Defaults";
            this.buttonRestoreDefaults.UseVisualStyleBackColor = true;
            this.buttonRestoreDefaults.Click += new System.EventHandler(this.buttonRestoreDefaults_Click);
            // 
            // checkBoxMetadataOnly
            // 
            this.checkBoxMetadataOnly.AutoSize = true;
            this.checkBoxMetadataOnly.Location = new System.Drawing.Point(12, 263);
            this.checkBoxMetadataOnly.Name = "checkBoxMetadataOnly";
            this.checkBoxMetadataOnly.Size = new System.Drawing.Size(421, 21);
            this.checkBoxMetadataOnly.TabIndex = 10;
            this.checkBoxMetadataOnly.Text = "Only require permission for image. Metadata is open to public.";
            this.checkBoxMetadataOnly.UseVisualStyleBackColor = true;
            this.checkBoxMetadataOnly.CheckedChanged += new System.EventHandler(this.checkBoxMetadataOnly_CheckedChanged);
            // 
            // labelInstructions2
            // 
            this.labelInstructions2.AutoSize = true;
            this.labelInstructions2.Location = new System.Drawing.Point(9, 147);
            this.labelInstructions2.Name = "labelInstructions2";
            this.labelInstructions2.Size = new System.Drawing.Size(427, 17);
            this.labelInstructions2.TabIndex = 12;
            this.labelInstructions2.Text = "The item can only be viewed from the following internet addresses:";
            // 
            // DialogPermissions
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(581, 357);
            this.Controls.Add(this.labelInstructions2);
            this.Controls.Add(this.checkBoxMetadataOnly);
            this.Controls.Add(this.buttonRestoreDefaults);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonAddIP);
            this.Controls.Add(this.buttonDeleteIP);
            this.Controls.Add(this.buttonDeleteUsername);
            this.Controls.Add(this.buttonAddUsername);
            this.Controls.Add(this.labelInstructions1);
            this.Controls.Add(this.listBoxIP);
            this.Controls.Add(this.listBoxUsernames);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogPermissions";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Administer Item Permissions";
            this.Load += new System.EventHandler(this.DialogPermissions_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
    #endregion
}
