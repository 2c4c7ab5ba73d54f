/*
 * Edits a saved project profile: its name, username, password and server. The constructor fills
 * the server list from the global URL history and copies the profile's values into the controls.
 * It then sets PageLoaded, so that later server changes start a fetch. When the form loads, it
 * asks the profile's server for its collection list. The callback shows the stored collection
 * alias and name if the server lists that alias, or a not-found message if it does not, updating
 * the controls through Invoke or BeginInvoke. OK may ask for confirmation, then puts an edited
 * clone in place of the profile.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Net;
using System.Resources;
using SOLRINOR.Resources;

namespace SOLRINOR
{
	/// <summary>
	/// Dialog for editing the settings of an existing project.
	/// </summary>
	public class DialogEditProject : Form
	{

		/// <summary>
		/// Holds the profile passed to the constructor until SaveSettings replaces it with the
		/// edited clone.
		/// </summary>
		private ProfileInformation p_ProfileToEdit;
		private ProfileInformation ProfileToEdit
		{
			get { return p_ProfileToEdit; }
			set { p_ProfileToEdit = value; }
		}

		/// <summary>
		/// False while the constructor runs, so selection changes made during setup do not start a
		/// fetch.
		/// </summary>
		private bool p_PageLoaded;
		private bool PageLoaded
		{
			get { return p_PageLoaded; }
			set { p_PageLoaded = value; }
		}

		private System.ComponentModel.IContainer components;
		private Panel panelOpenExisting;
		private Label labelProjectSettings;
		private TableLayoutPanel tableLayoutPanelProjectInfo;
		private TextBox textBoxPassword;
		private TextBox textBoxUsername;
		private Label labelUsername;
		private Label labelPassword;
		private Label labelProjects;
		private TextBox textBoxProjectName;
		private Label labelServer;
		private ComboBox comboBoxServers;
		private Label labelInstructions;
		private Button buttonOk;
		private Button buttonCancel;
		private TableLayoutPanel tableLayoutPanel1;
		private Label labelCollectionAliasLabel;
		private Label labelCollectionNameLabel;
		private Label labelCollectionName;
		private Label labelCollectionAlias;
		private Label labelCollections;
		private Button buttonRefresh;

		public DialogEditProject(ProfileInformation profile)
		{
			PageLoaded = false;

			//change font size for this dialogue to match - the default from Visual Studio was too small
			Font old = SystemFonts.MessageBoxFont;
			// Builds a new Font from the message box font's name, point size and style.
			this.Font = new Font(old.Name, old.SizeInPoints, old.Style);

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//confirm that there are more than 0 servers, otherwise throw an exception indicating this
			Uri[] servers = cdmOptionsGlobal.Instance.GetServerURLHistory();
			// A null or empty history throws before any profile is stored, so the dialog cannot be
			// built without at least one server.
			if (null == servers || 0 == servers.Length)
			{
				throw new ArgumentException(ErrorMessages.NoExistingProjects);
			}

			//populate the servers in the panelfor adding a new project
			comboBoxServers.Items.AddRange(servers);
			// Gives the combo a selection before initializeDialog sets SelectedItem to the
			// profile's server URL.
			comboBoxServers.SelectedIndex = 0;

			//keep the profile for later when we submit everything
			this.ProfileToEdit = profile;

			initializeDialog();

			// From here on, comboBoxServers_SelectedIndexChanged starts a fetch on each selection
			// change.
			PageLoaded = true;
		}

		/// <summary>
		/// When the dialog is opened, fill in all of the fields with the corresponding data.
		/// </summary>
		private void initializeDialog()
		{
			this.textBoxProjectName.Text = ProfileToEdit.ProfileName;

			this.textBoxUsername.Text = ProfileToEdit.Username;

			// The profile keeps the password encrypted, and it is decrypted here for the text box.
			this.textBoxPassword.Text = cdmOptionsGlobal.Decrypt(ProfileToEdit.Password);

			this.comboBoxServers.SelectedItem = ProfileToEdit.ProfileCollection.serverURL;
		}

		/// <summary>
		/// Whenever the user has selected a new server AND has updated
		/// the username/password combination, query that server to see
		/// which collections are available.
		/// </summary>
		private void StartFetchCollections(string servUrl)
		{
			try
			{
				// A new server object is made for each fetch, and the credentials come from the
				// text boxes at call time, so Refresh uses whatever the user has typed.
				cdmServer p = new cdmServer(servUrl);
				p.SetCredentials(this.textBoxUsername.Text, this.textBoxPassword.Text);

				p.BeginGetCollectionInfo(new AsyncCallback(GetCollectionCallback));
			}
			catch (UriFormatException)
			{
				// A bad URL or argument is shown in a message box, and no request is started.
				SOLRINORMessageBox.ShowError(string.Format(ErrorMessages.EditProjectIllegalUrl, servUrl));
			}
			catch (ArgumentException exp)
			{
				SOLRINORMessageBox.ShowError(exp.Message);
			}
		}

		/// <summary>
		/// Whenever the server query for collections has completed,
		/// call this method to affect the UI.
		/// </summary>
		/// <param name="async"></param>
		private void GetCollectionCallback(IAsyncResult async)
		{
			// The request state carries the cdmServer that began the request, and that object is
			// read below.
			RequestState state = (RequestState)async.AsyncState;
			cdmServer server = (cdmServer)state.Sender;
			try
			{
				server.EndGetCollectionInfo(async);
			}
			catch (WebException exp)
			{
				// Invoke waits until the error box is closed. After either catch, the scan below
				// still runs against whatever the server object holds.
				this.Invoke(new MethodInvoker(
					delegate
					{
						SOLRINORMessageBox.ShowError(exp.Message);
					}
				));
			}
			catch (XmlException exp)
			{
				this.Invoke(new MethodInvoker(
					delegate
					{
						// The message names the server URL with the collection-info script path
						// appended, plus the parser's text.
						SOLRINORMessageBox.ShowError(string.Format(ErrorMessages.XmlParseCollectionInformation, server.URL + "dmscripts/admin/dmCollectionInfo.php", exp.Message));
					}
				));
			}

			//confirm that the desired collection exists on the server
			bool flag = false;

			// For example, if the profile's alias is "abc" and the server lists "xyz" then "abc",
			// the second pass sets flag. Aliases are compared with string ==, which is
			// case-sensitive.
			cdmCollection[] servCollections = new cdmCollection[server.CollectionCount];

			//check each of the collections to see if its alias matches the project's collection
			for (uint i = 0; i < server.CollectionCount; ++i)
			{
				servCollections[i] = server.GetCollection(i);
				if (servCollections[i].CollectionAlias == this.ProfileToEdit.ProfileCollection.CollectionAlias)
				{
					flag = true;
				}
			}

			if (flag)
			{
				// BeginInvoke does not wait. The labels show the profile's stored alias and name,
				// not the values read from the server.
				this.BeginInvoke(new MethodInvoker(
					delegate
					{
						this.labelCollectionAlias.Text = ProfileToEdit.ProfileCollection.CollectionAlias;
						this.labelCollectionName.Text = ProfileToEdit.ProfileCollection.CollectionName;
					}
				));
			}
			else
			{
				// If the alias is absent, the user sees an error, and both labels are overwritten
				// with not-found text.
				this.Invoke(new MethodInvoker(
					delegate
					{
						SOLRINORMessageBox.ShowError(string.Format(ErrorMessages.EditProjectCollectionNotFound,
							ProfileToEdit.ProfileCollection.CollectionName,
							ProfileToEdit.ProfileCollection.CollectionAlias,
							ProfileToEdit.ProfileCollection.serverURL));

						this.labelCollectionAlias.Text = string.Format(ApplicationStrings.EditProjectCollectionNotFound,
							ProfileToEdit.ProfileCollection.CollectionAlias);

						this.labelCollectionName.Text = string.Format(ApplicationStrings.EditProjectCollectionNotFound,
							ProfileToEdit.ProfileCollection.CollectionName);
					}
				));
			}
		}


		/// <summary>
		/// When the form closes and the updated information needs to be saved.
		/// </summary>
		private void SaveSettings()
		{
			//cache information in case there is a failure
			ProfileInformation oldProfile = this.ProfileToEdit;
			// Edits are made on a clone, so the dialog keeps the original profile until the final
			// assignment.
			ProfileInformation newTemp = this.ProfileToEdit.Clone();

			//set the new data into profileTemp and then we 
			//can avoid writing the collection configuration until we know things were not cancelled
			newTemp.ProfileName = this.textBoxProjectName.Text;
			newTemp.Username = this.textBoxUsername.Text;
			newTemp.Password = this.textBoxPassword.Text;
			// The new collection points at the server typed or selected in the combo, and keeps
			// the old alias and name.
			cdmServer newServer = new cdmServer(comboBoxServers.Text);
			cdmCollection newCol = new cdmCollection(newServer);
			newCol.CollectionAlias = newTemp.ProfileCollection.CollectionAlias;
			newCol.CollectionName = newTemp.ProfileCollection.CollectionName;
			newTemp.ProfileCollection = newCol;

			//cache the collection and check parameters
			//this data is only written to disk if the user does not cancel
			newTemp.ProfileCollection.UpdateProfileInformation(newTemp, oldProfile);
			// ProfileToEdit is replaced only after UpdateProfileInformation returns. If it throws,
			// the old profile stays.
			this.ProfileToEdit = newTemp;
		}

		/// <summary>
		/// Returns false only when the profile's Count is above zero, the combo text differs from
		/// the stored server URL, and the user answers No. Otherwise it returns true.
		/// </summary>
		private bool VerifyChange()
		{
			//if changing the server, then we should warn the user
			if ((0 < this.ProfileToEdit.Count) && (comboBoxServers.Text != this.ProfileToEdit.ProfileCollection.serverURL))
			{
				DialogResult flagYes = MessageBox.Show(ApplicationStrings.EditProjectURLChangeWarning, ApplicationStrings.EditProjectURLChangeWarningCaption, MessageBoxButtons.YesNo);
				if (DialogResult.Yes == flagYes)
				{
					return true;
				}
				else
				{
					return false;
				}
			}

			return true;
		}

		private void DialogEditProject_Load(object sender, EventArgs e)
		{
			this.labelInstructions.ForeColor = WizardTemplate.BlueTextColor;
			// The bold font is shared by all three heading labels, and the instructions font is
			// one point larger.
			Font boldFont = new Font(this.labelServer.Font, FontStyle.Bold);
			Font large = new Font(this.labelInstructions.Font.FontFamily, this.labelInstructions.Font.Size + 1);
			this.labelInstructions.Font = large;
			this.labelServer.Font = boldFont;
			this.labelCollections.Font = boldFont;
			this.labelProjectSettings.Font = boldFont;
			// Caps the project name at 80 characters.
			this.textBoxProjectName.MaxLength = 80;

			// The reply is shown through Invoke, which needs the window: the fetch starts once it exists.
			StartFetchCollections(ProfileToEdit.ProfileCollection.serverURL);
		}

		private void comboBoxServers_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Setting SelectedIndex and SelectedItem while the dialog is being built also raises
			// this event, so fetches start here only once PageLoaded is true; the dialog's own
			// fetch starts when it is loaded.
			if (this.PageLoaded)
			{
				StartFetchCollections(this.comboBoxServers.Text);
			}
		}

		private void buttonOk_Click(object sender, EventArgs e)
		{
			if (VerifyChange())
			{
				SaveSettings();
			}
			else
			{
				// Overrides the OK result set on buttonOk, so the dialog stays open after the user
				// declines the server change.
				this.DialogResult = DialogResult.None;
			}
		}

		private void buttonRefresh_Click(object sender, EventArgs e)
		{
			//re-verify the collections
			StartFetchCollections(this.comboBoxServers.Text);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components holds designer-created components. It is disposed only on an explicit
			// Dispose call, not during finalization.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Applies the localized resources and wires the Refresh, server selection, OK and Load
		/// handlers. Cancel has no handler and closes the dialog through CancelButton with
		/// DialogResult.Cancel.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogEditProject));
			this.panelOpenExisting = new System.Windows.Forms.Panel();
			this.buttonRefresh = new System.Windows.Forms.Button();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.labelCollectionAliasLabel = new System.Windows.Forms.Label();
			this.labelCollectionNameLabel = new System.Windows.Forms.Label();
			this.labelCollectionName = new System.Windows.Forms.Label();
			this.labelCollectionAlias = new System.Windows.Forms.Label();
			this.labelCollections = new System.Windows.Forms.Label();
			this.labelProjectSettings = new System.Windows.Forms.Label();
			this.tableLayoutPanelProjectInfo = new System.Windows.Forms.TableLayoutPanel();
			this.textBoxPassword = new System.Windows.Forms.TextBox();
			this.textBoxUsername = new System.Windows.Forms.TextBox();
			this.labelUsername = new System.Windows.Forms.Label();
			this.labelPassword = new System.Windows.Forms.Label();
			this.labelProjects = new System.Windows.Forms.Label();
			this.textBoxProjectName = new System.Windows.Forms.TextBox();
			this.labelServer = new System.Windows.Forms.Label();
			this.comboBoxServers = new System.Windows.Forms.ComboBox();
			this.labelInstructions = new System.Windows.Forms.Label();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.panelOpenExisting.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.tableLayoutPanelProjectInfo.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelOpenExisting
			// 
			resources.ApplyResources(this.panelOpenExisting, "panelOpenExisting");
			this.panelOpenExisting.BackColor = System.Drawing.Color.White;
			this.panelOpenExisting.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelOpenExisting.Controls.Add(this.buttonRefresh);
			this.panelOpenExisting.Controls.Add(this.tableLayoutPanel1);
			this.panelOpenExisting.Controls.Add(this.labelCollections);
			this.panelOpenExisting.Controls.Add(this.labelProjectSettings);
			this.panelOpenExisting.Controls.Add(this.tableLayoutPanelProjectInfo);
			this.panelOpenExisting.Controls.Add(this.labelServer);
			this.panelOpenExisting.Controls.Add(this.comboBoxServers);
			this.panelOpenExisting.Controls.Add(this.labelInstructions);
			this.panelOpenExisting.Name = "panelOpenExisting";
			// 
			// buttonRefresh
			// 
			resources.ApplyResources(this.buttonRefresh, "buttonRefresh");
			this.buttonRefresh.Image = global::SOLRINOR.Properties.Resources.ref_16x16;
			this.buttonRefresh.Name = "buttonRefresh";
			this.buttonRefresh.UseVisualStyleBackColor = true;
			this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this.labelCollectionAliasLabel, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.labelCollectionNameLabel, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.labelCollectionName, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.labelCollectionAlias, 1, 1);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// labelCollectionAliasLabel
			// 
			resources.ApplyResources(this.labelCollectionAliasLabel, "labelCollectionAliasLabel");
			this.labelCollectionAliasLabel.Name = "labelCollectionAliasLabel";
			// 
			// labelCollectionNameLabel
			// 
			resources.ApplyResources(this.labelCollectionNameLabel, "labelCollectionNameLabel");
			this.labelCollectionNameLabel.Name = "labelCollectionNameLabel";
			// 
			// labelCollectionName
			// 
			resources.ApplyResources(this.labelCollectionName, "labelCollectionName");
			this.labelCollectionName.Name = "labelCollectionName";
			// 
			// labelCollectionAlias
			// 
			resources.ApplyResources(this.labelCollectionAlias, "labelCollectionAlias");
			this.labelCollectionAlias.Name = "labelCollectionAlias";
			// 
			// labelCollections
			// 
			resources.ApplyResources(this.labelCollections, "labelCollections");
			this.labelCollections.Name = "labelCollections";
			// 
			// labelProjectSettings
			// 
			resources.ApplyResources(this.labelProjectSettings, "labelProjectSettings");
			this.labelProjectSettings.Name = "labelProjectSettings";
			// 
			// tableLayoutPanelProjectInfo
			// 
			resources.ApplyResources(this.tableLayoutPanelProjectInfo, "tableLayoutPanelProjectInfo");
			this.tableLayoutPanelProjectInfo.Controls.Add(this.textBoxPassword, 1, 2);
			this.tableLayoutPanelProjectInfo.Controls.Add(this.textBoxUsername, 1, 1);
			this.tableLayoutPanelProjectInfo.Controls.Add(this.labelUsername, 0, 1);
			this.tableLayoutPanelProjectInfo.Controls.Add(this.labelPassword, 0, 2);
			this.tableLayoutPanelProjectInfo.Controls.Add(this.labelProjects, 0, 0);
			this.tableLayoutPanelProjectInfo.Controls.Add(this.textBoxProjectName, 1, 0);
			this.tableLayoutPanelProjectInfo.Name = "tableLayoutPanelProjectInfo";
			// 
			// textBoxPassword
			// 
			resources.ApplyResources(this.textBoxPassword, "textBoxPassword");
			this.textBoxPassword.Name = "textBoxPassword";
			this.textBoxPassword.UseSystemPasswordChar = true;
			// 
			// textBoxUsername
			// 
			resources.ApplyResources(this.textBoxUsername, "textBoxUsername");
			this.textBoxUsername.Name = "textBoxUsername";
			// 
			// labelUsername
			// 
			resources.ApplyResources(this.labelUsername, "labelUsername");
			this.labelUsername.Name = "labelUsername";
			// 
			// labelPassword
			// 
			resources.ApplyResources(this.labelPassword, "labelPassword");
			this.labelPassword.Name = "labelPassword";
			// 
			// labelProjects
			// 
			resources.ApplyResources(this.labelProjects, "labelProjects");
			this.labelProjects.Name = "labelProjects";
			// 
			// textBoxProjectName
			// 
			resources.ApplyResources(this.textBoxProjectName, "textBoxProjectName");
			this.textBoxProjectName.Name = "textBoxProjectName";
			// 
			// labelServer
			// 
			resources.ApplyResources(this.labelServer, "labelServer");
			this.labelServer.Name = "labelServer";
			// 
			// comboBoxServers
			// 
			resources.ApplyResources(this.comboBoxServers, "comboBoxServers");
			this.comboBoxServers.FormattingEnabled = true;
			this.comboBoxServers.Name = "comboBoxServers";
			this.comboBoxServers.SelectedIndexChanged += new System.EventHandler(this.comboBoxServers_SelectedIndexChanged);
			// 
			// labelInstructions
			// 
			resources.ApplyResources(this.labelInstructions, "labelInstructions");
			this.labelInstructions.Name = "labelInstructions";
			// 
			// buttonOk
			// 
			resources.ApplyResources(this.buttonOk, "buttonOk");
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// DialogEditProject
			// 
			this.AcceptButton = this.buttonOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.panelOpenExisting);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DialogEditProject";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.DialogEditProject_Load);
			this.panelOpenExisting.ResumeLayout(false);
			this.panelOpenExisting.PerformLayout();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.tableLayoutPanelProjectInfo.ResumeLayout(false);
			this.tableLayoutPanelProjectInfo.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

	}
}
