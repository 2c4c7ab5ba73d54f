namespace SOLRINOR
{
    partial class DialogMCOW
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogMCOW));
            this.tabControlMCOW = new System.Windows.Forms.TabControl();
            this.tabPageImportObjects = new System.Windows.Forms.TabPage();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.dataGridViewMCOW = new System.Windows.Forms.DataGridView();
            this.Title = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CompoundObjectType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.DirectoryStructure = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ScanDirectory = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CompoundObjectMetadata = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PageMetadata = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CompoundObjectRecord = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ItemType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.FullResolution = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.FullResolutionAutoGenerate = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.FullResolutionDisplayDirectory = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PageNaming = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.PageSequenceRoot = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PageSequenceStart = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PageIgnorePrefix = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Transcripts = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.TranscriptDirectory = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CreatePDF = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.buttonStartWizard = new System.Windows.Forms.Button();
            this.comboBoxChooseWizard = new System.Windows.Forms.ComboBox();
            this.labelAddUsing = new System.Windows.Forms.Label();
            this.tabPageMapFields = new System.Windows.Forms.TabPage();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonFinish = new System.Windows.Forms.Button();
            this.compoundObjectTypeBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.compoundObjectTypeBindingSource1 = new System.Windows.Forms.BindingSource(this.components);
            this.compoundObjectTypeBindingSource2 = new System.Windows.Forms.BindingSource(this.components);
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.buttonEncoding = new System.Windows.Forms.Button();
            this.tabControlMCOW.SuspendLayout();
            this.tabPageImportObjects.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMCOW)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.compoundObjectTypeBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.compoundObjectTypeBindingSource1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.compoundObjectTypeBindingSource2)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControlMCOW
            // 
            resources.ApplyResources(this.tabControlMCOW, "tabControlMCOW");
            this.tabControlMCOW.Controls.Add(this.tabPageImportObjects);
            this.tabControlMCOW.Controls.Add(this.tabPageMapFields);
            this.tabControlMCOW.Name = "tabControlMCOW";
            this.tabControlMCOW.SelectedIndex = 0;
            this.tabControlMCOW.SelectedIndexChanged += new System.EventHandler(this.tabControlMCOW_SelectedIndexChanged);
            // 
            // tabPageImportObjects
            // 
            this.tabPageImportObjects.Controls.Add(this.buttonDelete);
            this.tabPageImportObjects.Controls.Add(this.dataGridViewMCOW);
            this.tabPageImportObjects.Controls.Add(this.linkLabel1);
            this.tabPageImportObjects.Controls.Add(this.buttonStartWizard);
            this.tabPageImportObjects.Controls.Add(this.comboBoxChooseWizard);
            this.tabPageImportObjects.Controls.Add(this.labelAddUsing);
            resources.ApplyResources(this.tabPageImportObjects, "tabPageImportObjects");
            this.tabPageImportObjects.Name = "tabPageImportObjects";
            this.tabPageImportObjects.UseVisualStyleBackColor = true;
            // 
            // buttonDelete
            // 
            resources.ApplyResources(this.buttonDelete, "buttonDelete");
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // dataGridViewMCOW
            // 
            resources.ApplyResources(this.dataGridViewMCOW, "dataGridViewMCOW");
            this.dataGridViewMCOW.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewMCOW.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Title,
            this.CompoundObjectType,
            this.DirectoryStructure,
            this.ScanDirectory,
            this.CompoundObjectMetadata,
            this.PageMetadata,
            this.CompoundObjectRecord,
            this.ItemType,
            this.FullResolution,
            this.FullResolutionAutoGenerate,
            this.FullResolutionDisplayDirectory,
            this.PageNaming,
            this.PageSequenceRoot,
            this.PageSequenceStart,
            this.PageIgnorePrefix,
            this.Transcripts,
            this.TranscriptDirectory,
            this.CreatePDF});
            this.dataGridViewMCOW.Name = "dataGridViewMCOW";
            this.dataGridViewMCOW.RowTemplate.Height = 24;
            this.dataGridViewMCOW.UserAddedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.dataGridViewMCOW_UserAddedRow);
            this.dataGridViewMCOW.UserDeletedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.dataGridViewMCOW_UserDeletedRow);
            this.dataGridViewMCOW.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewMCOW_CellEndEdit);
            this.dataGridViewMCOW.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dataGridViewMCOW_CellPainting);
            this.dataGridViewMCOW.SelectionChanged += new System.EventHandler(this.dataGridViewMCOW_SelectionChanged);
            // 
            // Title
            // 
            resources.ApplyResources(this.Title, "Title");
            this.Title.Name = "Title";
            // 
            // CompoundObjectType
            // 
            resources.ApplyResources(this.CompoundObjectType, "CompoundObjectType");
            this.CompoundObjectType.Name = "CompoundObjectType";
            this.CompoundObjectType.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.CompoundObjectType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // DirectoryStructure
            // 
            resources.ApplyResources(this.DirectoryStructure, "DirectoryStructure");
            this.DirectoryStructure.Name = "DirectoryStructure";
            this.DirectoryStructure.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.DirectoryStructure.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // ScanDirectory
            // 
            resources.ApplyResources(this.ScanDirectory, "ScanDirectory");
            this.ScanDirectory.Name = "ScanDirectory";
            // 
            // CompoundObjectMetadata
            // 
            resources.ApplyResources(this.CompoundObjectMetadata, "CompoundObjectMetadata");
            this.CompoundObjectMetadata.Name = "CompoundObjectMetadata";
            // 
            // PageMetadata
            // 
            resources.ApplyResources(this.PageMetadata, "PageMetadata");
            this.PageMetadata.Name = "PageMetadata";
            // 
            // CompoundObjectRecord
            // 
            resources.ApplyResources(this.CompoundObjectRecord, "CompoundObjectRecord");
            this.CompoundObjectRecord.Name = "CompoundObjectRecord";
            // 
            // ItemType
            // 
            resources.ApplyResources(this.ItemType, "ItemType");
            this.ItemType.Name = "ItemType";
            this.ItemType.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ItemType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // FullResolution
            // 
            resources.ApplyResources(this.FullResolution, "FullResolution");
            this.FullResolution.Name = "FullResolution";
            this.FullResolution.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.FullResolution.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // FullResolutionAutoGenerate
            // 
            resources.ApplyResources(this.FullResolutionAutoGenerate, "FullResolutionAutoGenerate");
            this.FullResolutionAutoGenerate.Name = "FullResolutionAutoGenerate";
            this.FullResolutionAutoGenerate.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.FullResolutionAutoGenerate.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // FullResolutionDisplayDirectory
            // 
            resources.ApplyResources(this.FullResolutionDisplayDirectory, "FullResolutionDisplayDirectory");
            this.FullResolutionDisplayDirectory.Name = "FullResolutionDisplayDirectory";
            // 
            // PageNaming
            // 
            resources.ApplyResources(this.PageNaming, "PageNaming");
            this.PageNaming.Name = "PageNaming";
            this.PageNaming.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.PageNaming.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // PageSequenceRoot
            // 
            resources.ApplyResources(this.PageSequenceRoot, "PageSequenceRoot");
            this.PageSequenceRoot.Name = "PageSequenceRoot";
            // 
            // PageSequenceStart
            // 
            resources.ApplyResources(this.PageSequenceStart, "PageSequenceStart");
            this.PageSequenceStart.Name = "PageSequenceStart";
            // 
            // PageIgnorePrefix
            // 
            resources.ApplyResources(this.PageIgnorePrefix, "PageIgnorePrefix");
            this.PageIgnorePrefix.Name = "PageIgnorePrefix";
            this.PageIgnorePrefix.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.PageIgnorePrefix.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // Transcripts
            // 
            resources.ApplyResources(this.Transcripts, "Transcripts");
            this.Transcripts.Name = "Transcripts";
            this.Transcripts.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Transcripts.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // TranscriptDirectory
            // 
            resources.ApplyResources(this.TranscriptDirectory, "TranscriptDirectory");
            this.TranscriptDirectory.Name = "TranscriptDirectory";
            // 
            // CreatePDF
            // 
            resources.ApplyResources(this.CreatePDF, "CreatePDF");
            this.CreatePDF.Name = "CreatePDF";
            this.CreatePDF.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.CreatePDF.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // linkLabel1
            // 
            resources.ApplyResources(this.linkLabel1, "linkLabel1");
            this.linkLabel1.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.TabStop = true;
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // buttonStartWizard
            // 
            resources.ApplyResources(this.buttonStartWizard, "buttonStartWizard");
            this.buttonStartWizard.Name = "buttonStartWizard";
            this.buttonStartWizard.UseVisualStyleBackColor = true;
            this.buttonStartWizard.Click += new System.EventHandler(this.buttonStartWizard_Click);
            // 
            // comboBoxChooseWizard
            // 
            this.comboBoxChooseWizard.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxChooseWizard.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxChooseWizard, "comboBoxChooseWizard");
            this.comboBoxChooseWizard.Name = "comboBoxChooseWizard";
            // 
            // labelAddUsing
            // 
            resources.ApplyResources(this.labelAddUsing, "labelAddUsing");
            this.labelAddUsing.Name = "labelAddUsing";
            // 
            // tabPageMapFields
            // 
            resources.ApplyResources(this.tabPageMapFields, "tabPageMapFields");
            this.tabPageMapFields.Name = "tabPageMapFields";
            this.tabPageMapFields.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonFinish
            // 
            resources.ApplyResources(this.buttonFinish, "buttonFinish");
            this.buttonFinish.Name = "buttonFinish";
            this.buttonFinish.UseVisualStyleBackColor = true;
            this.buttonFinish.Click += new System.EventHandler(this.buttonFinish_Click);
            // 
            // compoundObjectTypeBindingSource
            // 
            this.compoundObjectTypeBindingSource.DataSource = typeof(SOLRINOR.cdmCompoundObject.CompoundObjectType);
            // 
            // compoundObjectTypeBindingSource1
            // 
            this.compoundObjectTypeBindingSource1.DataSource = typeof(SOLRINOR.cdmCompoundObject.CompoundObjectType);
            // 
            // compoundObjectTypeBindingSource2
            // 
            this.compoundObjectTypeBindingSource2.DataSource = typeof(SOLRINOR.cdmCompoundObject.CompoundObjectType);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "warning.ico");
            // 
            // buttonEncoding
            // 
            resources.ApplyResources(this.buttonEncoding, "buttonEncoding");
            this.buttonEncoding.Name = "buttonEncoding";
            this.buttonEncoding.UseVisualStyleBackColor = true;
            this.buttonEncoding.Click += new System.EventHandler(this.buttonEncoding_Click);
            // 
            // DialogMCOW
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonEncoding);
            this.Controls.Add(this.buttonFinish);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.tabControlMCOW);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogMCOW";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Resize += new System.EventHandler(this.DialogMCOW_Resize);
            this.tabControlMCOW.ResumeLayout(false);
            this.tabPageImportObjects.ResumeLayout(false);
            this.tabPageImportObjects.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMCOW)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.compoundObjectTypeBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.compoundObjectTypeBindingSource1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.compoundObjectTypeBindingSource2)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tabControlMCOW;
        private System.Windows.Forms.TabPage tabPageImportObjects;
        private System.Windows.Forms.TabPage tabPageMapFields;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonFinish;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.Button buttonStartWizard;
        private System.Windows.Forms.ComboBox comboBoxChooseWizard;
        private System.Windows.Forms.Label labelAddUsing;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.DataGridView dataGridViewMCOW;
        private System.Windows.Forms.BindingSource compoundObjectTypeBindingSource;
        private System.Windows.Forms.DataGridViewTextBoxColumn Title;
        private System.Windows.Forms.DataGridViewComboBoxColumn CompoundObjectType;
        private System.Windows.Forms.DataGridViewCheckBoxColumn DirectoryStructure;
        private System.Windows.Forms.DataGridViewTextBoxColumn ScanDirectory;
        private System.Windows.Forms.DataGridViewTextBoxColumn CompoundObjectMetadata;
        private System.Windows.Forms.DataGridViewTextBoxColumn PageMetadata;
        private System.Windows.Forms.DataGridViewTextBoxColumn CompoundObjectRecord;
        private System.Windows.Forms.DataGridViewComboBoxColumn ItemType;
        private System.Windows.Forms.DataGridViewCheckBoxColumn FullResolution;
        private System.Windows.Forms.DataGridViewCheckBoxColumn FullResolutionAutoGenerate;
        private System.Windows.Forms.DataGridViewTextBoxColumn FullResolutionDisplayDirectory;
        private System.Windows.Forms.DataGridViewComboBoxColumn PageNaming;
        private System.Windows.Forms.DataGridViewTextBoxColumn PageSequenceRoot;
        private System.Windows.Forms.DataGridViewTextBoxColumn PageSequenceStart;
        private System.Windows.Forms.DataGridViewCheckBoxColumn PageIgnorePrefix;
        private System.Windows.Forms.DataGridViewComboBoxColumn Transcripts;
        private System.Windows.Forms.DataGridViewTextBoxColumn TranscriptDirectory;
        private System.Windows.Forms.DataGridViewCheckBoxColumn CreatePDF;
        private System.Windows.Forms.BindingSource compoundObjectTypeBindingSource1;
        private System.Windows.Forms.BindingSource compoundObjectTypeBindingSource2;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Button buttonEncoding;
    }
}
