/*
 * Lets the user choose where batch items are imported from: a directory, or a tab-delimited text
 * file, picked with two radio buttons. LoadSettings copies the batch object's stored choice and
 * both paths into the controls, and the two CheckedChanged handlers enable only the controls that
 * belong to the chosen source. SaveSettings writes the choice back by passing the typed path to
 * the batch object's setter, and turns a not-found exception into an error box and a false result.
 * The browse buttons only fill the text boxes, so a path is first checked when SaveSettings runs.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Microsoft.Samples.WinForms.Extras;
using SOLRINOR.Localization;
using SOLRINOR.Resources;

namespace SOLRINOR {
  /// <summary>
  /// Wizard page to choose the source of the items to import.
  /// </summary>
  public sealed class WizardBatchAddItems : SOLRINOR.WizardTemplate {
    /// <summary>
    /// The batch object passed to the constructor, seen as its items subtype. LoadSettings reads
    /// the source choice and paths from it, and SaveSettings writes them back.
    /// </summary>
    private SOLRINOR.cdmBatchAddWizardItems p_batchAddWizItems;

    // constructor
    public WizardBatchAddItems(cdmBatchAddWizardBaseClass batch) : 
      base(batch) {
      // A new Font is built from the system message box font's name, size in points and style. It
      // is set before InitializeComponent, so controls that don't set their own font inherit it.
      System.Drawing.Font messageBoxFont = SystemFonts.MessageBoxFont;
      this.Font = new System.Drawing.Font(messageBoxFont.Name, 
        messageBoxFont.SizeInPoints, messageBoxFont.Style);

      // The cast throws InvalidCastException if this page is built with any other batch type.
      p_batchAddWizItems = (SOLRINOR.cdmBatchAddWizardItems) batch;
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      this.BackButtonEnabled = false;
      this.SetDialogTitle(batch.WizardName);
    }

    protected override bool SaveSettings() {
      // save page settings
      if (radioButtonDirectory.Checked) {
        try {
          // The path goes straight to the setter. A DirectoryNotFoundException from it is shown to
          // the user and false is returned before ImportUsingAscii is touched, so the flag keeps
          // its old value.
          p_batchAddWizItems.ImportDirectory = 
            textBoxImportDirectory.Text;
        } catch (DirectoryNotFoundException) {
          SOLRINORMessageBox.ShowError(string.Format(
            "'{0}' directory not found. Please enter a valid directory.", 
            textBoxImportDirectory.Text));
          return false;
        }
        p_batchAddWizItems.ImportUsingAscii = false;
      } else {
        // Here the flag is set before the file path, so it is already true when the setter rejects
        // the path with FileNotFoundException.
        p_batchAddWizItems.ImportUsingAscii = true;
        try {
          p_batchAddWizItems.AsciiImportFile = textBoxAsciiFile.Text;
        } catch (FileNotFoundException e) {
          SOLRINORMessageBox.ShowError(string.Format(e.Message));
          return false;
        }
      }
      return true;
    }

    protected override void LoadSettings() {
      // load page settings
      if (p_batchAddWizItems.ImportUsingAscii) {
        radioButtonTabDelimited.Checked = true;
      } else {
        radioButtonDirectory.Checked = true;
      }

      textBoxAsciiFile.Text = p_batchAddWizItems.AsciiImportFile;
      textBoxImportDirectory.Text = p_batchAddWizItems.ImportDirectory;

      // Setting Checked to the value it already has raises no CheckedChanged event, so both
      // handlers are called directly to bring the enabled states in line with the loaded choice.
      // They ignore their arguments, so null is enough.
      radioButtonTabDelimited_CheckedChanged(null, null);
      radioButtonDirectory_CheckedChanged(null, null);
    }

    private void WizardBatchAddItems_Load(object sender, 
      System.EventArgs e) {
      // Puts the panel at the shared location and size from WizardTemplate, then fills the
      // controls from the batch object.
      panelWizard.Location = WizardTemplate.MainTextPanelLocation;
      panelWizard.Size = WizardTemplate.MainTextPanelSize;
      LoadSettings();
    }
 
    private void radioButtonDirectory_CheckedChanged(object sender, 
      EventArgs e) {
      if (radioButtonDirectory.Checked) {
        textBoxImportDirectory.Enabled = true;
        labelDirectoryName.Enabled = true;
        buttonBrowse.Enabled = true;
      } else {
        buttonBrowse.Enabled = false;
        textBoxImportDirectory.Enabled = false;
        labelDirectoryName.Enabled = false;
      }
    }
 
    private void radioButtonTabDelimited_CheckedChanged(object sender, 
      EventArgs e) {
      if (radioButtonTabDelimited.Checked) {
        textBoxAsciiFile.Enabled = true;
        labelFileName.Enabled = true;
        buttonBrowse2.Enabled = true;
        labelInstructions2.Enabled = true;
      } else {
        buttonBrowse2.Enabled = false;
        textBoxAsciiFile.Enabled = false;
        labelFileName.Enabled = false;
        labelInstructions2.Enabled = false;
      }
    }

    private void buttonBrowse_Click(object sender, System.EventArgs e) {
      FolderBrowser folderBrowser = new FolderBrowser();
      folderBrowser.BrowseForEverything = true;
      DialogResult result = folderBrowser.ShowDialog(this);
      if (DialogResult.OK == result) {
        if (Directory.Exists(folderBrowser.DirectoryPath)) {
          textBoxImportDirectory.Text = folderBrowser.DirectoryPath;
        } else {
          // When the chosen path is not an existing directory, its parent is used instead. For
          // example, C:\data\list.txt becomes C:\data.
          textBoxImportDirectory.Text = Path.GetDirectoryName(folderBrowser.DirectoryPath);
        }
      }
    }

    private void buttonBrowse2_Click(object sender, System.EventArgs e) {
      openFileDialogAsciiFile.Multiselect = false;
      openFileDialogAsciiFile.Filter =  ApplicationStrings.TabDelimitedFileFilter;
      openFileDialogAsciiFile.FileName = textBoxAsciiFile.Text;
      DialogResult result;
      // If showing the dialog with the current text box value as FileName throws
      // InvalidOperationException, the name is cleared and the dialog is shown once more. A second
      // failure is not caught.
      try {
        result = openFileDialogAsciiFile.ShowDialog( this );
      }
      catch ( System.InvalidOperationException ) {
        openFileDialogAsciiFile.FileName = "";
        result = openFileDialogAsciiFile.ShowDialog( this );
      }
      if ( result == DialogResult.OK ) {
        // The text box changes only on OK, so cancelling keeps the earlier path.
        textBoxAsciiFile.Text = openFileDialogAsciiFile.FileName;
      }
    }
 
    #region Windows Form Designer generated code
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing) {
      // The designer container is disposed only when called with disposing true. Base cleanup runs
      // in both cases.
      if( disposing ) {
        if(components != null) {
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
      ComponentResourceManager resources = new ComponentResourceManager(typeof(WizardBatchAddItems));
      this.labelInstructions = new System.Windows.Forms.Label();
      this.radioButtonDirectory = new System.Windows.Forms.RadioButton();
      this.radioButtonTabDelimited = new System.Windows.Forms.RadioButton();
      this.textBoxImportDirectory = new System.Windows.Forms.TextBox();
      this.textBoxAsciiFile = new System.Windows.Forms.TextBox();
      this.labelDirectoryName = new System.Windows.Forms.Label();
      this.labelFileName = new System.Windows.Forms.Label();
      this.buttonBrowse = new System.Windows.Forms.Button();
      this.buttonBrowse2 = new System.Windows.Forms.Button();
      this.folderBrowserDialogImportDirectory = new System.Windows.Forms.FolderBrowserDialog();
      this.openFileDialogAsciiFile = new System.Windows.Forms.OpenFileDialog();
      this.labelInstructions2 = new System.Windows.Forms.Label();
      this.panelWizard = new System.Windows.Forms.Panel();
      this.panelWizard.SuspendLayout();
      this.SuspendLayout();
      // 
      // labelInstructions
      // 
      resources.ApplyResources(this.labelInstructions, "labelInstructions");
      this.labelInstructions.Name = "labelInstructions";
      // 
      // radioButtonDirectory
      // 
      resources.ApplyResources(this.radioButtonDirectory, "radioButtonDirectory");
      this.radioButtonDirectory.Name = "radioButtonDirectory";
      this.radioButtonDirectory.TabStop = true;
      this.radioButtonDirectory.UseVisualStyleBackColor = true;
      this.radioButtonDirectory.CheckedChanged += new System.EventHandler(this.radioButtonDirectory_CheckedChanged);
      // 
      // radioButtonTabDelimited
      // 
      resources.ApplyResources(this.radioButtonTabDelimited, "radioButtonTabDelimited");
      this.radioButtonTabDelimited.Name = "radioButtonTabDelimited";
      this.radioButtonTabDelimited.TabStop = true;
      this.radioButtonTabDelimited.UseVisualStyleBackColor = true;
      this.radioButtonTabDelimited.CheckedChanged += new System.EventHandler(this.radioButtonTabDelimited_CheckedChanged);
      // 
      // textBoxImportDirectory
      // 
      resources.ApplyResources(this.textBoxImportDirectory, "textBoxImportDirectory");
      this.textBoxImportDirectory.Name = "textBoxImportDirectory";
      // 
      // textBoxAsciiFile
      // 
      resources.ApplyResources(this.textBoxAsciiFile, "textBoxAsciiFile");
      this.textBoxAsciiFile.Name = "textBoxAsciiFile";
      // 
      // labelDirectoryName
      // 
      resources.ApplyResources(this.labelDirectoryName, "labelDirectoryName");
      this.labelDirectoryName.Name = "labelDirectoryName";
      // 
      // labelFileName
      // 
      resources.ApplyResources(this.labelFileName, "labelFileName");
      this.labelFileName.Name = "labelFileName";
      // 
      // buttonBrowse
      // 
      resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
      this.buttonBrowse.Name = "buttonBrowse";
      this.buttonBrowse.UseVisualStyleBackColor = true;
      this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
      // 
      // buttonBrowse2
      // 
      resources.ApplyResources(this.buttonBrowse2, "buttonBrowse2");
      this.buttonBrowse2.Name = "buttonBrowse2";
      this.buttonBrowse2.UseVisualStyleBackColor = true;
      this.buttonBrowse2.Click += new System.EventHandler(this.buttonBrowse2_Click);
      // 
      // folderBrowserDialogImportDirectory
      // 
      resources.ApplyResources(this.folderBrowserDialogImportDirectory, "folderBrowserDialogImportDirectory");
      // 
      // openFileDialogAsciiFile
      // 
      this.openFileDialogAsciiFile.FileName = "openFileDialog1";
      // 
      // labelInstructions2
      // 
      resources.ApplyResources(this.labelInstructions2, "labelInstructions2");
      this.labelInstructions2.Name = "labelInstructions2";
      // 
      // panelWizard
      // 
      resources.ApplyResources(this.panelWizard, "panelWizard");
      this.panelWizard.BackColor = System.Drawing.Color.White;
      this.panelWizard.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.panelWizard.Controls.Add(this.labelInstructions);
      this.panelWizard.Controls.Add(this.buttonBrowse);
      this.panelWizard.Controls.Add(this.radioButtonDirectory);
      this.panelWizard.Controls.Add(this.radioButtonTabDelimited);
      this.panelWizard.Controls.Add(this.labelDirectoryName);
      this.panelWizard.Controls.Add(this.buttonBrowse2);
      this.panelWizard.Controls.Add(this.textBoxImportDirectory);
      this.panelWizard.Controls.Add(this.textBoxAsciiFile);
      this.panelWizard.Controls.Add(this.labelInstructions2);
      this.panelWizard.Controls.Add(this.labelFileName);
      this.panelWizard.Name = "panelWizard";
      // 
      // WizardBatchAddItems
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.panelWizard);
      this.Name = "WizardBatchAddItems";
      this.TransparencyKey = System.Drawing.Color.Gainsboro;
      this.WizardResult = SOLRINOR.WizardTemplate.WizardResultType.Cancel;
      this.Load += new System.EventHandler(this.WizardBatchAddItems_Load);
      this.Controls.SetChildIndex(this.panelWizard, 0);
      this.panelWizard.ResumeLayout(false);
      this.panelWizard.PerformLayout();
      this.ResumeLayout(false);

    }
    #endregion

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label labelInstructions;
    private System.Windows.Forms.RadioButton radioButtonDirectory;
    private System.Windows.Forms.RadioButton radioButtonTabDelimited;
    private System.Windows.Forms.TextBox textBoxImportDirectory;
    private System.Windows.Forms.TextBox textBoxAsciiFile;
    private System.Windows.Forms.Label labelDirectoryName;
    private System.Windows.Forms.Label labelFileName;
    private System.Windows.Forms.Button buttonBrowse;
    private System.Windows.Forms.Button buttonBrowse2;
    private System.Windows.Forms.FolderBrowserDialog folderBrowserDialogImportDirectory;
    private System.Windows.Forms.OpenFileDialog openFileDialogAsciiFile;
    private System.Windows.Forms.Label labelInstructions2;
    private System.Windows.Forms.Panel panelWizard;
  }
}
