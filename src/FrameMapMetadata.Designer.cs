namespace SOLRINOR
{
    partial class FrameMapMetadata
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrameMapMetadata));
            this.dataGridViewMetadataMap = new System.Windows.Forms.DataGridView();
            this.ColumnCollectionFields = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnDelimitedFields = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMetadataMap)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridViewMetadataMap
            // 
            this.dataGridViewMetadataMap.AllowUserToAddRows = false;
            this.dataGridViewMetadataMap.AllowUserToDeleteRows = false;
            this.dataGridViewMetadataMap.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewMetadataMap.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewMetadataMap.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnDelimitedFields,
            this.ColumnCollectionFields});
            resources.ApplyResources(this.dataGridViewMetadataMap, "dataGridViewMetadataMap");
            this.dataGridViewMetadataMap.MultiSelect = false;
            this.dataGridViewMetadataMap.Name = "dataGridViewMetadataMap";
            this.dataGridViewMetadataMap.RowTemplate.Height = 24;
            this.dataGridViewMetadataMap.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewMetadataMap_CellEndEdit);
            this.dataGridViewMetadataMap.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dataGridViewMetadataMap_EditingControlShowing);
            // 
            // ColumnCollectionFields
            // 
            resources.ApplyResources(this.ColumnCollectionFields, "ColumnCollectionFields");
            this.ColumnCollectionFields.Name = "ColumnCollectionFields";
            this.ColumnCollectionFields.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColumnCollectionFields.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // dataGridViewTextBoxColumn1
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // ColumnDelimitedFields
            // 
            resources.ApplyResources(this.ColumnDelimitedFields, "ColumnDelimitedFields");
            this.ColumnDelimitedFields.Name = "ColumnDelimitedFields";
            this.ColumnDelimitedFields.ReadOnly = true;
            // 
            // FrameMapMetadata
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridViewMetadataMap);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FrameMapMetadata";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMetadataMap)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView dataGridViewMetadataMap;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnDelimitedFields;
        private System.Windows.Forms.DataGridViewComboBoxColumn ColumnCollectionFields;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
    }

}
