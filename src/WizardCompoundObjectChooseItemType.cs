/*
 * Wizard page for a compound-object batch that records the tab-delimited import file and how items
 * are supplied: as files from a scan directory, as URLs, or as nulls. LoadSettings copies the
 * batch's stored file, directory and object type into the controls. The radio buttons'
 * CheckedChanged handlers enable the directory controls only for the files choice. SaveSettings
 * writes the values back, showing an error and returning false when assigning the file or
 * directory throws. The browse buttons fill the two text boxes from file and folder dialogs.
 */
using System;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using SOLRINOR.Properties;
using Microsoft.Samples.WinForms.Extras;
using SOLRINOR.Resources;

namespace SOLRINOR
{
	public partial class WizardCompoundObjectChooseItemType : WizardTemplate
	{
		cdmBatchAddWizardCompoundObjects p_batchAddWiz;

		/// <summary>
		/// Constructor
		/// </summary>
		public WizardCompoundObjectChooseItemType(cdmBatchAddWizardBaseClass batch)
			:
			base(batch)
		{
			//Apply the current font (remove if using a custom font)
			System.Drawing.Font ff = System.Drawing.SystemFonts.MessageBoxFont;
			this.Font = new System.Drawing.Font(ff.Name,
				ff.SizeInPoints, ff.Style);

			// The cast throws InvalidCastException unless the batch is a
			// cdmBatchAddWizardCompoundObjects.
			p_batchAddWiz = (cdmBatchAddWizardCompoundObjects)batch;
			InitializeComponent();
			SetDialogTitle(batch.WizardName, ApplicationStrings.ImportTypeTitle);
		}

		/// <summary>
		/// Loads the gui with data stored in memory
		/// </summary>
		protected override void LoadSettings()
		{
			textBoxDelimited.Text = p_batchAddWiz.AsciiImportFile;
			textBoxScanDir.Text = p_batchAddWiz.AsciiImportDirectory;
			// Any object type other than Object or URL selects the nulls option.
			if (cdmBatchAddWizardBaseClass.EnumObjectType.Object == p_batchAddWiz.ObjectType)
			{
				radioButtonImportFiles.Checked = true;
			}
			else if (cdmBatchAddWizardBaseClass.EnumObjectType.URL == p_batchAddWiz.ObjectType)
			{
				radioButtonImportURLs.Checked = true;
			}
			else
			{
				radioButtonImportNulls.Checked = true;
			}
			base.LoadSettings();
		}

		protected override bool SaveSettings()
		{
			try
			{
				// A FileNotFoundException raised while assigning the path is shown as an error,
				// and the save returns false.
				p_batchAddWiz.AsciiImportFile = textBoxDelimited.Text;
			}
			catch (FileNotFoundException)
			{
				SOLRINORMessageBox.ShowError(string.Format("'{0}' file not found. Please enter a valid tab delimted file.", textBoxDelimited.Text));
				return false;
			}

			if (radioButtonImportFiles.Checked)
			{
				p_batchAddWiz.ObjectType = cdmBatchAddWizardBaseClass.EnumObjectType.Object;
				try
				{
					// The scan directory is stored only for the files option; for URLs or nulls
					// the stored directory is left as it was.
					p_batchAddWiz.AsciiImportDirectory = textBoxScanDir.Text;
				}
				catch (DirectoryNotFoundException)
				{
					SOLRINORMessageBox.ShowError(string.Format("'{0}' directory not found. Please enter a valid directory.", textBoxScanDir.Text));
					return false;
				}
			}
			else if (radioButtonImportURLs.Checked)
			{
				p_batchAddWiz.ObjectType = cdmBatchAddWizardBaseClass.EnumObjectType.URL;
			}
			else
			{
				p_batchAddWiz.ObjectType = cdmBatchAddWizardBaseClass.EnumObjectType.Null;
			}
			

			return true;
		}

		private void buttonBrowse_Click(object sender, EventArgs e)
		{
			DialogResult dr = openFileDialogTabDelimited.ShowDialog(this);
			if (DialogResult.OK == dr)
			{
				textBoxDelimited.Text = openFileDialogTabDelimited.FileName;
			}
		}

		private void WizardCompoundObjectChooseItemType_Load(object sender, EventArgs e)
		{
			panelWizard.Location = MainTextPanelLocation;
			panelWizard.Size = MainTextPanelSize;
		}

		private void buttonBrowse_Click_1(object sender, EventArgs e)
		{
			openFileDialogTabDelimited.Multiselect = false;
			openFileDialogTabDelimited.Filter = ApplicationStrings.TextFilter;
			// An existing file preselects that file; an existing folder only sets where the dialog
			// opens.
			if (!string.IsNullOrEmpty(textBoxDelimited.Text))
			{
				if (File.Exists(textBoxDelimited.Text))
					openFileDialogTabDelimited.FileName = textBoxDelimited.Text;
				else if (Directory.Exists(textBoxDelimited.Text))
					openFileDialogTabDelimited.InitialDirectory = textBoxDelimited.Text;
			}
			DialogResult dr;			
			try
			{
				dr = openFileDialogTabDelimited.ShowDialog(this);
			}
			catch (InvalidOperationException)
			{
				// If showing the dialog throws InvalidOperationException, the file name is cleared
				// and the dialog is shown once more; a second failure is not caught.
				openFileDialogTabDelimited.FileName = "";
				dr = openFileDialogTabDelimited.ShowDialog(this);

			}
			if (DialogResult.OK == dr)
			{
				textBoxDelimited.Text = openFileDialogTabDelimited.FileName;
			}
		}

		private void buttonBrowse2_Click(object sender, EventArgs e)
		{
			FolderBrowser fb = new FolderBrowser();
			fb.BrowseForEverything = true;
			DialogResult dr = fb.ShowDialog(this);
			if (DialogResult.OK == dr)
			{
				// When the chosen path is not an existing directory, for example a file picked
				// with BrowseForEverything, its parent is used: scans\a.tif gives scans.
				if (Directory.Exists(fb.DirectoryPath))
				{
					textBoxScanDir.Text = fb.DirectoryPath;
				}
				else
				{
					textBoxScanDir.Text = Path.GetDirectoryName(fb.DirectoryPath);
				}
			}
		}

		private void radioButtonImportFiles_CheckedChanged(object sender, EventArgs e)
		{
			// The directory controls are enabled only here, matching SaveSettings, which reads the
			// directory only for the files option.
			textBoxScanDir.Enabled = true;
			labelDirName.Enabled = true;
			buttonBrowse2.Enabled = true;
		}

		private void radioButtonImportURLs_CheckedChanged(object sender, EventArgs e)
		{
			textBoxScanDir.Enabled = false;
			labelDirName.Enabled = false;
			buttonBrowse2.Enabled = false;
		}

		private void radioButtonImportNulls_CheckedChanged(object sender, EventArgs e)
		{
			textBoxScanDir.Enabled = false;
			labelDirName.Enabled = false;
			buttonBrowse2.Enabled = false;
		}

	}
}
