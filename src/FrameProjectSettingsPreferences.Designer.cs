namespace SOLRINOR
{
    partial class FrameProjectSettingsPreferences
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrameProjectSettingsPreferences));
            this.labelTitle = new System.Windows.Forms.Label();
            this.labelUploadMethod = new System.Windows.Forms.Label();
            this.labelArchivalFileManagement = new System.Windows.Forms.Label();
            this.labelSpellCheck = new System.Windows.Forms.Label();
            this.labelControlledVocabularyDownload = new System.Windows.Forms.Label();
            this.checkBoxSpellCheckNoFullText = new System.Windows.Forms.CheckBox();
            this.checkBoxMetadataBackgroundSpellcheck = new System.Windows.Forms.CheckBox();
            this.buttonSpellCheckAdvanced = new System.Windows.Forms.Button();
            this.comboBoxTermsToDownload = new System.Windows.Forms.ComboBox();
            this.labelTermsToDownload = new System.Windows.Forms.Label();
            this.radioButtonHTTP = new System.Windows.Forms.RadioButton();
            this.radioButtonSharedDirectory = new System.Windows.Forms.RadioButton();
            this.textBoxShared = new System.Windows.Forms.TextBox();
            this.labelDirectory = new System.Windows.Forms.Label();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.labelArchivalInstructions = new System.Windows.Forms.Label();
            this.labelArchivalVolumeLocation = new System.Windows.Forms.Label();
            this.textBoxStagingArea = new System.Windows.Forms.TextBox();
            this.buttonBrowse2 = new System.Windows.Forms.Button();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.buttonCloseVolume = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelTitle
            // 
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.Name = "labelTitle";
            // 
            // labelUploadMethod
            // 
            resources.ApplyResources(this.labelUploadMethod, "labelUploadMethod");
            this.labelUploadMethod.Name = "labelUploadMethod";
            // 
            // labelArchivalFileManagement
            // 
            resources.ApplyResources(this.labelArchivalFileManagement, "labelArchivalFileManagement");
            this.labelArchivalFileManagement.Name = "labelArchivalFileManagement";
            // 
            // labelSpellCheck
            // 
            resources.ApplyResources(this.labelSpellCheck, "labelSpellCheck");
            this.labelSpellCheck.Name = "labelSpellCheck";
            // 
            // labelControlledVocabularyDownload
            // 
            resources.ApplyResources(this.labelControlledVocabularyDownload, "labelControlledVocabularyDownload");
            this.labelControlledVocabularyDownload.Name = "labelControlledVocabularyDownload";
            // 
            // checkBoxSpellCheckNoFullText
            // 
            resources.ApplyResources(this.checkBoxSpellCheckNoFullText, "checkBoxSpellCheckNoFullText");
            this.checkBoxSpellCheckNoFullText.Name = "checkBoxSpellCheckNoFullText";
            this.checkBoxSpellCheckNoFullText.UseVisualStyleBackColor = true;
            // 
            // checkBoxMetadataBackgroundSpellcheck
            // 
            resources.ApplyResources(this.checkBoxMetadataBackgroundSpellcheck, "checkBoxMetadataBackgroundSpellcheck");
            this.checkBoxMetadataBackgroundSpellcheck.Name = "checkBoxMetadataBackgroundSpellcheck";
            this.checkBoxMetadataBackgroundSpellcheck.UseVisualStyleBackColor = true;
            // 
            // buttonSpellCheckAdvanced
            // 
            resources.ApplyResources(this.buttonSpellCheckAdvanced, "buttonSpellCheckAdvanced");
            this.buttonSpellCheckAdvanced.Name = "buttonSpellCheckAdvanced";
            this.buttonSpellCheckAdvanced.UseVisualStyleBackColor = true;
            this.buttonSpellCheckAdvanced.Click += new System.EventHandler(this.buttonSpellCheckAdvanced_Click);
            // 
            // comboBoxTermsToDownload
            // 
            this.comboBoxTermsToDownload.FormattingEnabled = true;
            this.comboBoxTermsToDownload.Items.AddRange(new object[] {
            resources.GetString("comboBoxTermsToDownload.Items"),
            resources.GetString("comboBoxTermsToDownload.Items1"),
            resources.GetString("comboBoxTermsToDownload.Items2"),
            resources.GetString("comboBoxTermsToDownload.Items3"),
            resources.GetString("comboBoxTermsToDownload.Items4"),
            resources.GetString("comboBoxTermsToDownload.Items5"),
            resources.GetString("comboBoxTermsToDownload.Items6")});
            resources.ApplyResources(this.comboBoxTermsToDownload, "comboBoxTermsToDownload");
            this.comboBoxTermsToDownload.Name = "comboBoxTermsToDownload";
            // 
            // labelTermsToDownload
            // 
            resources.ApplyResources(this.labelTermsToDownload, "labelTermsToDownload");
            this.labelTermsToDownload.Name = "labelTermsToDownload";
            // 
            // radioButtonHTTP
            // 
            resources.ApplyResources(this.radioButtonHTTP, "radioButtonHTTP");
            this.radioButtonHTTP.Name = "radioButtonHTTP";
            this.radioButtonHTTP.TabStop = true;
            this.radioButtonHTTP.UseVisualStyleBackColor = true;
            this.radioButtonHTTP.CheckedChanged += new System.EventHandler(this.radioButtonHTTP_CheckedChanged);
            // 
            // radioButtonSharedDirectory
            // 
            resources.ApplyResources(this.radioButtonSharedDirectory, "radioButtonSharedDirectory");
            this.radioButtonSharedDirectory.Name = "radioButtonSharedDirectory";
            this.radioButtonSharedDirectory.TabStop = true;
            this.radioButtonSharedDirectory.UseVisualStyleBackColor = true;
            this.radioButtonSharedDirectory.CheckedChanged += new System.EventHandler(this.radioButtonSharedDirectory_CheckedChanged);
            // 
            // textBoxShared
            // 
            resources.ApplyResources(this.textBoxShared, "textBoxShared");
            this.textBoxShared.Name = "textBoxShared";
            // 
            // labelDirectory
            // 
            resources.ApplyResources(this.labelDirectory, "labelDirectory");
            this.labelDirectory.Name = "labelDirectory";
            // 
            // buttonBrowse
            // 
            resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // labelArchivalInstructions
            // 
            resources.ApplyResources(this.labelArchivalInstructions, "labelArchivalInstructions");
            this.labelArchivalInstructions.Name = "labelArchivalInstructions";
            // 
            // labelArchivalVolumeLocation
            // 
            resources.ApplyResources(this.labelArchivalVolumeLocation, "labelArchivalVolumeLocation");
            this.labelArchivalVolumeLocation.Name = "labelArchivalVolumeLocation";
            // 
            // textBoxStagingArea
            // 
            resources.ApplyResources(this.textBoxStagingArea, "textBoxStagingArea");
            this.textBoxStagingArea.Name = "textBoxStagingArea";
            // 
            // buttonBrowse2
            // 
            resources.ApplyResources(this.buttonBrowse2, "buttonBrowse2");
            this.buttonBrowse2.Name = "buttonBrowse2";
            this.buttonBrowse2.UseVisualStyleBackColor = true;
            this.buttonBrowse2.Click += new System.EventHandler(this.buttonBrowse2_Click);
            // 
            // buttonCloseVolume
            // 
            resources.ApplyResources(this.buttonCloseVolume, "buttonCloseVolume");
            this.buttonCloseVolume.Name = "buttonCloseVolume";
            this.buttonCloseVolume.UseVisualStyleBackColor = true;
            this.buttonCloseVolume.Click += new System.EventHandler(this.buttonCloseVolume_Click);
            // 
            // FrameProjectSettingsPreferences
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.buttonCloseVolume);
            this.Controls.Add(this.buttonBrowse2);
            this.Controls.Add(this.textBoxStagingArea);
            this.Controls.Add(this.labelArchivalVolumeLocation);
            this.Controls.Add(this.labelArchivalInstructions);
            this.Controls.Add(this.buttonBrowse);
            this.Controls.Add(this.labelDirectory);
            this.Controls.Add(this.textBoxShared);
            this.Controls.Add(this.radioButtonSharedDirectory);
            this.Controls.Add(this.radioButtonHTTP);
            this.Controls.Add(this.labelTermsToDownload);
            this.Controls.Add(this.comboBoxTermsToDownload);
            this.Controls.Add(this.buttonSpellCheckAdvanced);
            this.Controls.Add(this.checkBoxMetadataBackgroundSpellcheck);
            this.Controls.Add(this.checkBoxSpellCheckNoFullText);
            this.Controls.Add(this.labelControlledVocabularyDownload);
            this.Controls.Add(this.labelSpellCheck);
            this.Controls.Add(this.labelArchivalFileManagement);
            this.Controls.Add(this.labelUploadMethod);
            this.Controls.Add(this.labelTitle);
            this.Name = "FrameProjectSettingsPreferences";
            this.Load += new System.EventHandler(this.FrameProjectSettingsPreferences_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FrameProjectSettingsPreferences_Paint);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Label labelUploadMethod;
        private System.Windows.Forms.Label labelArchivalFileManagement;
        private System.Windows.Forms.Label labelSpellCheck;
        private System.Windows.Forms.Label labelControlledVocabularyDownload;
        private System.Windows.Forms.CheckBox checkBoxSpellCheckNoFullText;
        private System.Windows.Forms.CheckBox checkBoxMetadataBackgroundSpellcheck;
        private System.Windows.Forms.Button buttonSpellCheckAdvanced;
        private System.Windows.Forms.ComboBox comboBoxTermsToDownload;
        private System.Windows.Forms.Label labelTermsToDownload;
        private System.Windows.Forms.RadioButton radioButtonHTTP;
        private System.Windows.Forms.RadioButton radioButtonSharedDirectory;
        private System.Windows.Forms.TextBox textBoxShared;
        private System.Windows.Forms.Label labelDirectory;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.Label labelArchivalInstructions;
        private System.Windows.Forms.Label labelArchivalVolumeLocation;
        private System.Windows.Forms.TextBox textBoxStagingArea;
        private System.Windows.Forms.Button buttonBrowse2;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.Button buttonCloseVolume;
    }
}
