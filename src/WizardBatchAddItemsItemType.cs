/*
 * Lets the user pick the kind of item being imported (files from a directory, URLs, or neither)
 * and stores it as the batch object's ObjectType. LoadSettings checks the radio button that
 * matches the stored ObjectType and fills the directory box. SaveSettings maps the checked button
 * back to an EnumObjectType value and, for the files option only, passes the directory to the
 * batch object. Only the files option has controls to enable, so its CheckedChanged handler is the
 * only one that acts. The Load handler places the panel and then calls LoadSettings.
 */
using System;
using System.IO;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System.ComponentModel;
using SOLRINOR.Localization;
using Microsoft.Samples.WinForms.Extras;
using SOLRINOR.Resources;

namespace SOLRINOR {
  /// <summary>
  /// Wizard page to choose the type of the items to import.
  /// </summary>
  public sealed class WizardBatchAddItemsItemType : SOLRINOR.WizardTemplate {
    /// <summary>
    /// The batch object passed to the constructor, seen as its items subtype. It holds ObjectType
    /// and AsciiImportDirectory for this page.
    /// </summary>
    private SOLRINOR.cdmBatchAddWizardItems p_batchAddWizItems;

    // constructor
    public WizardBatchAddItemsItemType(
      cdmBatchAddWizardBaseClass batch ) :
      base(batch) {
      System.Drawing.Font messageBoxFont = SystemFonts.MessageBoxFont;
      this.Font = new System.Drawing.Font(messageBoxFont.Name, 
        messageBoxFont.SizeInPoints, messageBoxFont.Style);

      // The cast throws InvalidCastException for any other batch type.
      p_batchAddWizItems = (SOLRINOR.cdmBatchAddWizardItems) batch;
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      this.SetDialogTitle(batch.WizardName, 
        ApplicationStrings.ImportTypeTitle);
    }

    protected override bool SaveSettings() {
      // save page settings
      if (radioButtonImportFiles.Checked) {
        // ObjectType is written before the directory. If the directory setter then throws,
        // ObjectType stays Object and false is returned.
        p_batchAddWizItems.ObjectType = 
          SOLRINOR.cdmBatchAddWizardBaseClass.EnumObjectType.Object;
        try {
          p_batchAddWizItems.AsciiImportDirectory = 
            textBoxImportDirectory.Text;
        } catch(DirectoryNotFoundException exc) {
          SOLRINORMessageBox.ShowError(exc.Message);
          return false;
        }
      } else if (radioButtonURLs.Checked) {
        // With neither the files nor the URL button checked, including the case where no button is
        // checked, the type is saved as Null.
        p_batchAddWizItems.ObjectType = 
          SOLRINOR.cdmBatchAddWizardBaseClass.EnumObjectType.URL;
      } else {
        p_batchAddWizItems.ObjectType = 
          SOLRINOR.cdmBatchAddWizardBaseClass.EnumObjectType.Null;
      }
      return true;
    }

    protected override void LoadSettings() {
      // load page settings
      textBoxImportDirectory.Text = p_batchAddWizItems.ImportDirectory;
      // Any stored value other than Object or URL checks the Null button.
      if(cdmBatchAddWizardBaseClass.EnumObjectType.Object == 
        p_batchAddWizItems.ObjectType) {
        radioButtonImportFiles.Checked = true;
      } else if(cdmBatchAddWizardBaseClass.EnumObjectType.URL == 
        p_batchAddWizItems.ObjectType) {
        radioButtonURLs.Checked = true;
      } else {
        radioButtonNull.Checked = true;
      }
      // The text box ends up showing AsciiImportDirectory, the same property that SaveSettings
      // writes for the files option.
      textBoxImportDirectory.Text = p_batchAddWizItems.AsciiImportDirectory;
    }

    private void radioButtonImportFiles_CheckedChanged(object sender, 
      EventArgs e) {
      // The directory box, its label and the browse button are enabled only while importing files.
      if(radioButtonImportFiles.Checked) {
        textBoxImportDirectory.Enabled = true;
        labelDirectoryName.Enabled = true;
        buttonBrowse.Enabled = true;
      } else {
        textBoxImportDirectory.Enabled = false;
        labelDirectoryName.Enabled = false;
        buttonBrowse.Enabled = false;
      }
    }

    private void radioButtonURLs_CheckedChanged(object sender, 
      EventArgs e) {
    }

    private void radioButtonNull_CheckedChanged(object sender, 
      EventArgs e) {
    }

    private void buttonBrowse_Click(object sender, System.EventArgs e) {
      FolderBrowser folderBrowser = new FolderBrowser();
      folderBrowser.BrowseForEverything = true;
      DialogResult result = folderBrowser.ShowDialog(this);
      if (DialogResult.OK == result) {
        // When the chosen path is not an existing directory, its parent directory is used. For
        // example, C:\in\a.txt becomes C:\in.
        if (Directory.Exists(folderBrowser.DirectoryPath)) {
          textBoxImportDirectory.Text = folderBrowser.DirectoryPath;
        } else {
          textBoxImportDirectory.Text = 
            Path.GetDirectoryName(folderBrowser.DirectoryPath);
        }
      } 
    }

    private void WizardBatchAddItemsItemType_Load(object sender, 
      System.EventArgs e) {
      // The panel is placed at the shared template position and size before the stored settings
      // are shown.
      panelWizard.Location = WizardTemplate.MainTextPanelLocation;
      panelWizard.Size = WizardTemplate.MainTextPanelSize;
      LoadSettings();
    }

    #region Windows Form Designer generated code
    protected override void Dispose(bool disposing) {
      if (disposing) {
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(WizardBatchAddItemsItemType));
      this.labelInstructions = new System.Windows.Forms.Label();
      this.radioButtonImportFiles = new System.Windows.Forms.RadioButton();
      this.textBoxImportDirectory = new System.Windows.Forms.TextBox();
      this.buttonBrowse = new System.Windows.Forms.Button();
      this.folderBrowserDialogImportFile = new System.Windows.Forms.FolderBrowserDialog();
      this.radioButtonURLs = new System.Windows.Forms.RadioButton();
      this.radioButtonNull = new System.Windows.Forms.RadioButton();
      this.labelDirectoryName = new System.Windows.Forms.Label();
      this.panelWizard = new System.Windows.Forms.Panel();
      this.panelWizard.SuspendLayout();
      this.SuspendLayout();
      // 
      // labelInstructions
      // 
      resources.ApplyResources(this.labelInstructions, "labelInstructions");
      this.labelInstructions.Name = "labelInstructions";
      // 
      // radioButtonImportFiles
      // 
      resources.ApplyResources(this.radioButtonImportFiles, "radioButtonImportFiles");
      this.radioButtonImportFiles.Name = "radioButtonImportFiles";
      this.radioButtonImportFiles.TabStop = true;
      this.radioButtonImportFiles.UseVisualStyleBackColor = true;
      this.radioButtonImportFiles.CheckedChanged += new System.EventHandler(this.radioButtonImportFiles_CheckedChanged);
      // 
      // textBoxImportDirectory
      // 
      resources.ApplyResources(this.textBoxImportDirectory, "textBoxImportDirectory");
      this.textBoxImportDirectory.Name = "textBoxImportDirectory";
      // 
      // buttonBrowse
      // 
      resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
      this.buttonBrowse.Name = "buttonBrowse";
      this.buttonBrowse.UseVisualStyleBackColor = true;
      this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
      // 
      // folderBrowserDialogImportFile
      // 
      resources.ApplyResources(this.folderBrowserDialogImportFile, "folderBrowserDialogImportFile");
      // 
      // radioButtonURLs
      // 
      resources.ApplyResources(this.radioButtonURLs, "radioButtonURLs");
      this.radioButtonURLs.Name = "radioButtonURLs";
      this.radioButtonURLs.TabStop = true;
      this.radioButtonURLs.UseVisualStyleBackColor = true;
      this.radioButtonURLs.CheckedChanged += new System.EventHandler(this.radioButtonURLs_CheckedChanged);
      // 
      // radioButtonNull
      // 
      resources.ApplyResources(this.radioButtonNull, "radioButtonNull");
      this.radioButtonNull.Name = "radioButtonNull";
      this.radioButtonNull.TabStop = true;
      this.radioButtonNull.UseVisualStyleBackColor = true;
      this.radioButtonNull.CheckedChanged += new System.EventHandler(this.radioButtonNull_CheckedChanged);
      // 
      // labelDirectoryName
      // 
      resources.ApplyResources(this.labelDirectoryName, "labelDirectoryName");
      this.labelDirectoryName.Name = "labelDirectoryName";
      // 
      // panelWizard
      // 
      resources.ApplyResources(this.panelWizard, "panelWizard");
      this.panelWizard.BackColor = System.Drawing.Color.White;
      this.panelWizard.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.panelWizard.Controls.Add(this.labelInstructions);
      this.panelWizard.Controls.Add(this.radioButtonImportFiles);
      this.panelWizard.Controls.Add(this.radioButtonNull);
      this.panelWizard.Controls.Add(this.textBoxImportDirectory);
      this.panelWizard.Controls.Add(this.labelDirectoryName);
      this.panelWizard.Controls.Add(this.buttonBrowse);
      this.panelWizard.Controls.Add(this.radioButtonURLs);
      this.panelWizard.Name = "panelWizard";
      // 
      // WizardBatchAddItemsItemType
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.panelWizard);
      this.Name = "WizardBatchAddItemsItemType";
      this.TransparencyKey = System.Drawing.Color.Gainsboro;
      this.WizardResult = SOLRINOR.WizardTemplate.WizardResultType.Cancel;
      this.Load += new System.EventHandler(this.WizardBatchAddItemsItemType_Load);
      this.Controls.SetChildIndex(this.panelWizard, 0);
      this.panelWizard.ResumeLayout(false);
      this.panelWizard.PerformLayout();
      this.ResumeLayout(false);

    }
    #endregion

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label labelInstructions;
    private System.Windows.Forms.RadioButton radioButtonImportFiles;
    private System.Windows.Forms.RadioButton radioButtonURLs;
    private System.Windows.Forms.RadioButton radioButtonNull;
    private System.Windows.Forms.TextBox textBoxImportDirectory;
    private System.Windows.Forms.Label labelDirectoryName;
    private System.Windows.Forms.Button buttonBrowse;
    private System.Windows.Forms.FolderBrowserDialog folderBrowserDialogImportFile;
    private System.Windows.Forms.Panel panelWizard;
  }
}
