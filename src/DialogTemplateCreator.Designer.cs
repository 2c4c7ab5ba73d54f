namespace SOLRINOR
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    partial class DialogTemplateCreator
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components;
        private DataGridView dataGridViewTemplateCreator;
        private DataGridViewTextBoxColumn FieldName;
        private DataGridViewTextBoxColumn DefaultValue;
        private Label labelInstructions;
        private Button buttonOK;
        private Button buttonCancel;
        private OpenFileDialog openFileDialogDirectoryStructure;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogTemplateCreator));
            this.dataGridViewTemplateCreator = new System.Windows.Forms.DataGridView();
            this.FieldName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DefaultValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.labelInstructions = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.openFileDialogDirectoryStructure = new System.Windows.Forms.OpenFileDialog();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewTemplateCreator)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridViewTemplateCreator
            // 
            this.dataGridViewTemplateCreator.AllowUserToAddRows = false;
            this.dataGridViewTemplateCreator.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.dataGridViewTemplateCreator, "dataGridViewTemplateCreator");
            this.dataGridViewTemplateCreator.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dataGridViewTemplateCreator.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewTemplateCreator.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.FieldName,
            this.DefaultValue});
            this.dataGridViewTemplateCreator.Name = "dataGridViewTemplateCreator";
            this.dataGridViewTemplateCreator.RowTemplate.Height = 24;
            this.dataGridViewTemplateCreator.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dataGridViewTemplateCreator.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridViewTemplateCreator_CellBeginEdit);
            this.dataGridViewTemplateCreator.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewTemplateCreator_CellEndEdit);
            this.dataGridViewTemplateCreator.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewTemplateCreator_CellValueChanged);
            this.dataGridViewTemplateCreator.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.dataGridViewTemplateCreator_ColumnWidthChanged);
            this.dataGridViewTemplateCreator.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridViewTemplateCreator_DataError);
            this.dataGridViewTemplateCreator.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dataGridViewTemplateCreator_EditingControlShowing);
            this.dataGridViewTemplateCreator.RowHeightChanged += new System.Windows.Forms.DataGridViewRowEventHandler(this.dataGridViewTemplateCreator_RowHeightChanged);
            // 
            // FieldName
            // 
            resources.ApplyResources(this.FieldName, "FieldName");
            this.FieldName.Name = "FieldName";
            this.FieldName.ReadOnly = true;
            // 
            // DefaultValue
            // 
            this.DefaultValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.DefaultValue, "DefaultValue");
            this.DefaultValue.Name = "DefaultValue";
            // 
            // labelInstructions
            // 
            resources.ApplyResources(this.labelInstructions, "labelInstructions");
            this.labelInstructions.Name = "labelInstructions";
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // dataGridViewTextBoxColumn1
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            // 
            // DialogTemplateCreator
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.labelInstructions);
            this.Controls.Add(this.dataGridViewTemplateCreator);
            this.Name = "DialogTemplateCreator";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewTemplateCreator)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
