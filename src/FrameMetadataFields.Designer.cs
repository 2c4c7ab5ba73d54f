namespace SOLRINOR
{
    partial class FrameMetadataFields
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.DataGridView dataGridViewMetadata;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripRightClick;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemCut;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemCopy;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemPaste;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemClearContents;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemAddTextFile;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorDivider;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private JoesTextColumn joesTextColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn FieldName;
        private JoesTextColumn FieldValues;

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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrameMetadataFields));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataGridViewMetadata = new System.Windows.Forms.DataGridView();
            this.FieldName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FieldValues = new JoesTextColumn();
            this.contextMenuStripRightClick = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemCut = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorDivider = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemClearContents = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemAddTextFile = new System.Windows.Forms.ToolStripMenuItem();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.joesTextColumn1 = new JoesTextColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMetadata)).BeginInit();
            this.contextMenuStripRightClick.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridViewMetadata
            // 
            this.dataGridViewMetadata.AllowUserToAddRows = false;
            this.dataGridViewMetadata.AllowUserToDeleteRows = false;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewMetadata.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewMetadata.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewMetadata.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.FieldName,
            this.FieldValues});
            resources.ApplyResources(this.dataGridViewMetadata, "dataGridViewMetadata");
            this.dataGridViewMetadata.MultiSelect = false;
            this.dataGridViewMetadata.Name = "dataGridViewMetadata";
            this.dataGridViewMetadata.RowTemplate.Height = 24;
            this.dataGridViewMetadata.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewMetadata_CellValueChanged);
            this.dataGridViewMetadata.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridViewMetadata_CellBeginEdit);
            this.dataGridViewMetadata.CellLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewMetadata_CellLeave);
            this.dataGridViewMetadata.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewMetadata_RowEnter);
            this.dataGridViewMetadata.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewMetadata_CellDoubleClick);
            this.dataGridViewMetadata.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dataGridViewMetadata_CellValidating);
            this.dataGridViewMetadata.MouseUp += new System.Windows.Forms.MouseEventHandler(this.dataGridViewMetadata_MouseUp);
            this.dataGridViewMetadata.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dataGridViewMetadata_CellPainting);
            this.dataGridViewMetadata.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dataGridViewMetadata_EditingControlShowing);
            this.dataGridViewMetadata.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dataGridViewMetadata_KeyDown);
            this.dataGridViewMetadata.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewMetadata_CellEnter);
            // 
            // FieldName
            // 
            this.FieldName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.FieldName, "FieldName");
            this.FieldName.Name = "FieldName";
            this.FieldName.ReadOnly = true;
            // 
            // FieldValues
            // 
            this.FieldValues.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.FieldValues.DefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.FieldValues, "FieldValues");
            this.FieldValues.MaxInputLength = 128000;
            this.FieldValues.Name = "FieldValues";
            this.FieldValues.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // contextMenuStripRightClick
            // 
            this.contextMenuStripRightClick.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemCut,
            this.toolStripMenuItemCopy,
            this.toolStripMenuItemPaste,
            this.toolStripSeparatorDivider,
            this.toolStripMenuItemClearContents,
            this.toolStripMenuItemAddTextFile});
            this.contextMenuStripRightClick.Name = "contextMenuStripRightClick";
            resources.ApplyResources(this.contextMenuStripRightClick, "contextMenuStripRightClick");
            // 
            // toolStripMenuItemCut
            // 
            this.toolStripMenuItemCut.Name = "toolStripMenuItemCut";
            resources.ApplyResources(this.toolStripMenuItemCut, "toolStripMenuItemCut");
            this.toolStripMenuItemCut.Click += new System.EventHandler(this.cutToolStripMenuItem_Click);
            // 
            // toolStripMenuItemCopy
            // 
            this.toolStripMenuItemCopy.Name = "toolStripMenuItemCopy";
            resources.ApplyResources(this.toolStripMenuItemCopy, "toolStripMenuItemCopy");
            this.toolStripMenuItemCopy.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // toolStripMenuItemPaste
            // 
            this.toolStripMenuItemPaste.Name = "toolStripMenuItemPaste";
            resources.ApplyResources(this.toolStripMenuItemPaste, "toolStripMenuItemPaste");
            this.toolStripMenuItemPaste.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // 
            // toolStripSeparatorDivider
            // 
            this.toolStripSeparatorDivider.Name = "toolStripSeparatorDivider";
            resources.ApplyResources(this.toolStripSeparatorDivider, "toolStripSeparatorDivider");
            // 
            // toolStripMenuItemClearContents
            // 
            this.toolStripMenuItemClearContents.Name = "toolStripMenuItemClearContents";
            resources.ApplyResources(this.toolStripMenuItemClearContents, "toolStripMenuItemClearContents");
            this.toolStripMenuItemClearContents.Click += new System.EventHandler(this.clearContentsToolStripMenuItem_Click);
            // 
            // toolStripMenuItemAddTextFile
            // 
            this.toolStripMenuItemAddTextFile.Name = "toolStripMenuItemAddTextFile";
            resources.ApplyResources(this.toolStripMenuItemAddTextFile, "toolStripMenuItemAddTextFile");
            this.toolStripMenuItemAddTextFile.Click += new System.EventHandler(this.addTextFileToolStripMenuItem_Click);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // joesTextColumn1
            // 
            this.joesTextColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.joesTextColumn1.DefaultCellStyle = dataGridViewCellStyle3;
            resources.ApplyResources(this.joesTextColumn1, "joesTextColumn1");
            this.joesTextColumn1.MaxInputLength = 128000;
            this.joesTextColumn1.Name = "joesTextColumn1";
            this.joesTextColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            // 
            // FrameMetadataFields
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.dataGridViewMetadata);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrameMetadataFields";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMetadata)).EndInit();
            this.contextMenuStripRightClick.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
