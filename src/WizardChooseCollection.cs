/*
 * Wizard page that fetches the server's collection list in the background and lets the user pick
 * one from a sorted drop-down. LoadSettings disables Back, Next and Cancel and starts the
 * asynchronous fetch. GetCollectionCallback then adds each collection to the combo box on the UI
 * thread, selects the first one, hides the progress indicators and re-enables the buttons. On a
 * web or XML error it shows a message and closes the page instead. SaveSettings stores the chosen
 * item in Collection.
 */
using System;
using System.Net;
using System.Windows.Forms;
using SOLRINOR.Properties;
using SOLRINOR.Resources;
using System.Xml;

namespace SOLRINOR
{
	public partial class WizardChooseCollection : WizardTemplate
	{
		cdmCollection p_Collection;
		/// <summary>
		/// Server passed to the constructor; LoadSettings starts the fetch on it, and the callback
		/// reads the count and each collection back from it.
		/// </summary>
		cdmServer p_Server;

		/// <summary>
		/// Gets/Sets the Collection
		/// </summary>
		public cdmCollection Collection
		{
			get { return p_Collection; }
			set { p_Collection = value; }
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public WizardChooseCollection(cdmServer server)
		{
			//Apply the current font (remove if using a custom font)
			System.Drawing.Font ff = System.Drawing.SystemFonts.MessageBoxFont;
			this.Font = new System.Drawing.Font(ff.Name,
				ff.SizeInPoints, ff.Style);

			InitializeComponent();
			p_Server = server;
			SetDialogTitle(cdmBatchAddWizardBaseClass.WizardType.NewProject, ApplicationStrings.ChooseCollectionTitle);
		}

		/// <summary>
		/// Completion callback for BeginGetCollectionInfo; it touches controls only through Invoke
		/// or BeginInvoke.
		/// </summary>
		private void GetCollectionCallback(IAsyncResult async)
		{
			try
			{
				p_Server.EndGetCollectionInfo(async);
			}
			catch (WebException ex)
			{
				Invoke(new MethodInvoker(delegate
			    {
					SOLRINORMessageBox.ShowError(ex.Message);
					Close();
			    }));
				return;
			}
			catch (XmlException ex)
			{
				
				Invoke(new MethodInvoker(delegate
			    {
					SOLRINORMessageBox.ShowError(string.Format(ErrorMessages.XmlParseCollectionInformation, p_Server.URL + @"dmscripts/admin/dmCollectionInfo.php", ex.Message));
					Close();
			    }));
				return;
			}
		

			var colls = new cdmCollection[p_Server.CollectionCount];
			
			MethodInvoker mi = null;

			for (uint i = 0; i < p_Server.CollectionCount; i++)
			{
				colls[i] = p_Server.GetCollection(i);

				if (mi == null)
				{
					// The delegate is built once and reused; because Invoke blocks until it has
					// run, each call reads the current i and colls[i].
					mi = delegate
						 {
							 comboBoxChooseCollection.Items.Add(colls[i]);
						 };
				}

				Invoke(mi);
			}

			// Index 0 throws when no collection was added, so the first item is only selected when
			// the list has one.
			this.Invoke(new MethodInvoker(delegate { if (comboBoxChooseCollection.Items.Count > 0) comboBoxChooseCollection.SelectedIndex = 0; }));
			// BeginInvoke queues the final UI reset without waiting; the buttons that LoadSettings
			// disabled are re-enabled only on this success path.
			this.BeginInvoke(new MethodInvoker(delegate
			                              	{
			                              		toolStripStatusLabelProgress.Visible =
			                              			toolStripProgressBarLoadingCollections.Visible =
			                              			false;
			                              		BackButtonEnabled = true;
			                              		NextButtonEnabled = true;
			                              		CancelButtonEnabled = true;
			                              	}));
		}

		/// <summary>
		/// Starts loading the collections from the server
		/// </summary>
		protected override void LoadSettings()
		{
			// The buttons are disabled before the fetch starts so the user cannot leave the page
			// while the callback is still filling the list.
			BackButtonEnabled =
				CancelButtonEnabled =
				NextButtonEnabled = false;
			p_Server.BeginGetCollectionInfo(GetCollectionCallback);
		}

		protected override bool SaveSettings()
		{
			// SelectedItem is null when the list is empty, so Collection can be set to null.
			Collection = (cdmCollection)comboBoxChooseCollection.SelectedItem;
			return true;
		}

		private void WizardChooseCollection_Load(object sender, EventArgs e)
		{
			panelWizard.Location = MainTextPanelLocation;
			panelWizard.Size = MainTextPanelSize;
			var font = new System.Drawing.Font(labelChooseCollection.Font.FontFamily,
			                                   labelChooseCollection.Font.Size + 1.0F);
			labelChooseCollection.Font = font;
			labelChooseCollection.ForeColor = BlueTextColor;
		}
	}
}
