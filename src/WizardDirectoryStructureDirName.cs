/*
 * Lets the user rename the scans directory used by a directory-structure batch import. While the
 * page is open the name lives in p_scansDirectory: LoadSettings copies it from the batch object,
 * the link handler replaces it after checking the input, and SaveSettings copies it back.
 * updateLabels rebuilds both label texts from the current name, so it runs after every change.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using SOLRINOR.Resources;

namespace SOLRINOR {
  /// <summary>
  /// Wizard Form to rename the directory containing the scans.
  /// </summary>
  public class WizardDirectoryStructureDirName : SOLRINOR.WizardTemplate {
    public WizardDirectoryStructureDirName(cdmBatchAddWizardBaseClass batch) : base(batch) {
      System.Drawing.Font messageBoxFont = SystemFonts.MessageBoxFont;
      this.Font = new System.Drawing.Font(messageBoxFont.Name, messageBoxFont.SizeInPoints, messageBoxFont.Style);

      InitializeComponent();
      // The batch is cast after InitializeComponent. It throws InvalidCastException unless the
      // batch is a directory-structure batch.
      p_batchAddWiz = (cdmBatchAddWizardDirectoryStructure) batch;
      this.SetDialogTitle(batch.WizardName, ApplicationStrings.DirectoryStructureDirectoryName);
    }

    protected override bool SaveSettings() {
      // save page settings
      p_batchAddWiz.ScansDirectoryName = p_scansDirectory;
      return true;
    }
    protected override void LoadSettings() {
      // load page settings
      p_scansDirectory = p_batchAddWiz.ScansDirectoryName;
      updateLabels();
    }

    /// <summary>
    /// Fills two localized format strings. The info link gets the batch's import directory and the
    /// scans name, and the instructions get the scans name alone.
    /// </summary>
    private void updateLabels() {
      linkLabelScansDirectory.Text = string.Format(ApplicationStrings.DirectoryStructureScansDirectoryInfo,
        p_batchAddWiz.ImportDirectory, p_scansDirectory);
      labelInstructions.Text = string.Format(ApplicationStrings.DirectoryStructureScansDirInstructions,
        p_scansDirectory );
    }

    private void WizardDirectoryStructureDirName_Load(object sender, System.EventArgs e) {
    }
 
    private void linkLabelChangeDirectoryName_LinkClicked(object sender, 
      System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {

      DialogInputBox dlgSaveAs = new DialogInputBox(Localization.cdmResourceEnumLocalization.ConvertToString(p_batchAddWiz.WizardName),
        ApplicationStrings.DirectoryStructureSpecifyScansDir, p_scansDirectory );
      // The input box limits the name to 80 characters.
      dlgSaveAs.MaxTextLength = 80;
      DialogResult result = dlgSaveAs.ShowDialog( this );
      if ( result == DialogResult.OK ) {
        string name = dlgSaveAs.InputString;

        // A null or empty name, or a name containing any character from GetInvalidFileNameChars,
        // shows an error and keeps the previous name. Path separators are in that set, so
        // "scans\old" is rejected and the name must be a single directory level.
        if ( string.IsNullOrEmpty( name ) ) {
          SOLRINORMessageBox.ShowError(
            string.Format(ErrorMessages.DirectoryStructureScansNotSpecified, p_scansDirectory));
          return;
        }
        if ( -1 != name.IndexOfAny( System.IO.Path.GetInvalidFileNameChars() ) ) {
          SOLRINORMessageBox.ShowError(
            string.Format(ErrorMessages.DirectoryStructureScansIllegal, p_scansDirectory ));
          return;
        }
        // Only the page's copy changes here. The batch object gets it when SaveSettings runs.
        p_scansDirectory = name;
        updateLabels();
      }
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing ) {
      if( disposing ) {
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardDirectoryStructureDirName));
      this.panelWizard = new System.Windows.Forms.Panel();
      this.linkLabelScansDirectory = new System.Windows.Forms.LinkLabel();
      this.labelInstructions = new System.Windows.Forms.Label();
      this.linkLabelChangeDirectoryName = new System.Windows.Forms.LinkLabel();
      this.panelWizard.SuspendLayout();
      this.SuspendLayout();
      // 
      // panelWizard
      // 
      resources.ApplyResources(this.panelWizard, "panelWizard");
      this.panelWizard.BackColor = System.Drawing.Color.White;
      this.panelWizard.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.panelWizard.Controls.Add(this.linkLabelChangeDirectoryName);
      this.panelWizard.Controls.Add(this.labelInstructions);
      this.panelWizard.Controls.Add(this.linkLabelScansDirectory);
      this.panelWizard.Name = "panelWizard";
      // 
      // linkLabelScansDirectory
      // 
      resources.ApplyResources(this.linkLabelScansDirectory, "linkLabelScansDirectory");
      this.linkLabelScansDirectory.Name = "linkLabelScansDirectory";
      this.linkLabelScansDirectory.UseCompatibleTextRendering = true;
      // 
      // labelInstructions
      // 
      resources.ApplyResources(this.labelInstructions, "labelInstructions");
      this.labelInstructions.Name = "labelInstructions";
      // 
      // linkLabelChangeDirectoryName
      // 
      resources.ApplyResources(this.linkLabelChangeDirectoryName, "linkLabelChangeDirectoryName");
      this.linkLabelChangeDirectoryName.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
      this.linkLabelChangeDirectoryName.Name = "linkLabelChangeDirectoryName";
      this.linkLabelChangeDirectoryName.TabStop = true;
      this.linkLabelChangeDirectoryName.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelChangeDirectoryName_LinkClicked);
      // 
      // WizardDirectoryStructureDirName
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.panelWizard);
      this.Name = "WizardDirectoryStructureDirName";
      this.TransparencyKey = System.Drawing.Color.Gainsboro;
      this.WizardResult = SOLRINOR.WizardTemplate.WizardResultType.Cancel;
      this.Load += new System.EventHandler(this.WizardDirectoryStructureDirName_Load);
      this.Controls.SetChildIndex(this.panelWizard, 0);
      this.panelWizard.ResumeLayout(false);
      this.panelWizard.PerformLayout();
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// The batch object as its directory-structure subtype. It is the source and target of the
    /// scans directory name.
    /// </summary>
    private cdmBatchAddWizardDirectoryStructure p_batchAddWiz;
    /// <summary>
    /// The scans directory name being edited on this page.
    /// </summary>
    private string p_scansDirectory;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Panel panelWizard;
    private System.Windows.Forms.Label labelInstructions;
    private System.Windows.Forms.LinkLabel linkLabelScansDirectory;
    private System.Windows.Forms.LinkLabel linkLabelChangeDirectoryName;
  }
}
