namespace SOLRINOR
{
    partial class DialogSearchSortOrder
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSearchSortOrder));
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelInstructions = new System.Windows.Forms.Label();
            this.groupBoxSortingOptions = new System.Windows.Forms.GroupBox();
            this.checkBoxRelevency = new System.Windows.Forms.CheckBox();
            this.listBoxFields = new System.Windows.Forms.ListBox();
            this.groupBoxDefaultSortOrder = new System.Windows.Forms.GroupBox();
            this.listBoxSortOrder = new System.Windows.Forms.ListBox();
            this.buttonMoveDown = new System.Windows.Forms.Button();
            this.buttonMoveUp = new System.Windows.Forms.Button();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonRemove = new System.Windows.Forms.Button();
            this.groupBoxSortingOptions.SuspendLayout();
            this.groupBoxDefaultSortOrder.SuspendLayout();
            this.SuspendLayout();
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
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // labelInstructions
            // 
            resources.ApplyResources(this.labelInstructions, "labelInstructions");
            this.labelInstructions.Name = "labelInstructions";
            // 
            // groupBoxSortingOptions
            // 
            this.groupBoxSortingOptions.Controls.Add(this.checkBoxRelevency);
            this.groupBoxSortingOptions.Controls.Add(this.listBoxFields);
            resources.ApplyResources(this.groupBoxSortingOptions, "groupBoxSortingOptions");
            this.groupBoxSortingOptions.Name = "groupBoxSortingOptions";
            this.groupBoxSortingOptions.TabStop = false;
            // 
            // checkBoxRelevency
            // 
            resources.ApplyResources(this.checkBoxRelevency, "checkBoxRelevency");
            this.checkBoxRelevency.Checked = true;
            this.checkBoxRelevency.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxRelevency.Name = "checkBoxRelevency";
            this.checkBoxRelevency.UseVisualStyleBackColor = true;
            this.checkBoxRelevency.CheckedChanged += new System.EventHandler(this.checkBoxRelevency_CheckedChanged);
            // 
            // listBoxFields
            // 
            this.listBoxFields.FormattingEnabled = true;
            resources.ApplyResources(this.listBoxFields, "listBoxFields");
            this.listBoxFields.Name = "listBoxFields";
            this.listBoxFields.SelectedIndexChanged += new System.EventHandler(this.listBoxFields_SelectedIndexChanged);
            // 
            // groupBoxDefaultSortOrder
            // 
            this.groupBoxDefaultSortOrder.Controls.Add(this.listBoxSortOrder);
            this.groupBoxDefaultSortOrder.Controls.Add(this.buttonMoveDown);
            this.groupBoxDefaultSortOrder.Controls.Add(this.buttonMoveUp);
            resources.ApplyResources(this.groupBoxDefaultSortOrder, "groupBoxDefaultSortOrder");
            this.groupBoxDefaultSortOrder.Name = "groupBoxDefaultSortOrder";
            this.groupBoxDefaultSortOrder.TabStop = false;
            // 
            // listBoxSortOrder
            // 
            this.listBoxSortOrder.FormattingEnabled = true;
            resources.ApplyResources(this.listBoxSortOrder, "listBoxSortOrder");
            this.listBoxSortOrder.Name = "listBoxSortOrder";
            this.listBoxSortOrder.SelectedIndexChanged += new System.EventHandler(this.listBoxSortOrder_SelectedIndexChanged);
            // 
            // buttonMoveDown
            // 
            resources.ApplyResources(this.buttonMoveDown, "buttonMoveDown");
            this.buttonMoveDown.Name = "buttonMoveDown";
            this.buttonMoveDown.UseVisualStyleBackColor = true;
            this.buttonMoveDown.Click += new System.EventHandler(this.buttonDown_Click);
            // 
            // buttonMoveUp
            // 
            resources.ApplyResources(this.buttonMoveUp, "buttonMoveUp");
            this.buttonMoveUp.Name = "buttonMoveUp";
            this.buttonMoveUp.UseVisualStyleBackColor = true;
            this.buttonMoveUp.Click += new System.EventHandler(this.buttonUp_Click);
            // 
            // buttonAdd
            // 
            resources.ApplyResources(this.buttonAdd, "buttonAdd");
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // buttonRemove
            // 
            resources.ApplyResources(this.buttonRemove, "buttonRemove");
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.UseVisualStyleBackColor = true;
            this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
            // 
            // DialogSearchSortOrder
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonRemove);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.groupBoxDefaultSortOrder);
            this.Controls.Add(this.groupBoxSortingOptions);
            this.Controls.Add(this.labelInstructions);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogSearchSortOrder";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.groupBoxSortingOptions.ResumeLayout(false);
            this.groupBoxSortingOptions.PerformLayout();
            this.groupBoxDefaultSortOrder.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label labelInstructions;
        private System.Windows.Forms.GroupBox groupBoxSortingOptions;
        private System.Windows.Forms.GroupBox groupBoxDefaultSortOrder;
        private System.Windows.Forms.ListBox listBoxSortOrder;
        private System.Windows.Forms.Button buttonMoveDown;
        private System.Windows.Forms.Button buttonMoveUp;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Button buttonRemove;
        private System.Windows.Forms.CheckBox checkBoxRelevency;
        private System.Windows.Forms.ListBox listBoxFields;
    }
}
