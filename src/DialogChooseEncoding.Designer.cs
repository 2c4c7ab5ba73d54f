using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SOLRINOR
{
   
    public class DialogChooseEncoding : Form
    {
        private IContainer components;
        private Button buttonCancel;
        private Button buttonOK;
        private ComboBox comboBoxChooseEncoding;
        private Label labelInstructions;
        private Label labelEncoding;

        public DialogChooseEncoding()
        {
            Font f = SystemFonts.MessageBoxFont;
            this.Font = new Font( f.Name, f.SizeInPoints, f.Style );

            InitializeComponent();
            if( cdmProfile.Instance.TabDelimitedIsUtf8 )
                this.comboBoxChooseEncoding.SelectedIndex = 0;
            else
                this.comboBoxChooseEncoding.SelectedIndex = 1;
        }
                
       
        private bool saveSettings()
        {
            if ( 0 == this.comboBoxChooseEncoding.SelectedIndex )
                cdmProfile.Instance.TabDelimitedIsUtf8 = true;
            else
                cdmProfile.Instance.TabDelimitedIsUtf8 = false;

            return true;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (!saveSettings())
                DialogResult = DialogResult.None;
            else
                DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogChooseEncoding));
            this.buttonCancel = new Button();
            this.buttonOK = new Button();
            this.comboBoxChooseEncoding = new ComboBox();
            this.labelInstructions = new Label();
            this.labelEncoding = new Label();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            // 
            // comboBoxChooseEncoding
            // 
            resources.ApplyResources(this.comboBoxChooseEncoding, "comboBoxChooseEncoding");
            this.comboBoxChooseEncoding.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxChooseEncoding.FormattingEnabled = true;
            this.comboBoxChooseEncoding.Items.AddRange(new object[] {
                resources.GetString("comboBoxChooseEncoding.Items"),
                resources.GetString("comboBoxChooseEncoding.Items1")});
            this.comboBoxChooseEncoding.Name = "comboBoxChooseEncoding";
            // 
            // labelInstructions
            // 
            resources.ApplyResources(this.labelInstructions, "labelInstructions");
            this.labelInstructions.Name = "labelInstructions";
            // 
            // labelEncoding
            // 
            resources.ApplyResources(this.labelEncoding, "labelEncoding");
            this.labelEncoding.Name = "labelEncoding";
            // 
            // DialogChooseEncoding
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.labelEncoding);
            this.Controls.Add(this.labelInstructions);
            this.Controls.Add(this.comboBoxChooseEncoding);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogChooseEncoding";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
