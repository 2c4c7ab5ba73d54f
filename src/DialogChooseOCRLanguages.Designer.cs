using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SOLRINOR
{
   
    public class DialogChooseOCRLanguages : Form
    {
        private IContainer components;
        private TextBox textBoxChosenLanguages;
        private Button buttonCancel;
        private Button buttonOK;
        private CheckedListBox checkedListBoxLanguagese;
       
        public DialogChooseOCRLanguages()
        {
            Font f = SystemFonts.MessageBoxFont;
            this.Font = new Font( f.Name, f.SizeInPoints, f.Style );

            InitializeComponent();
        }

        private void updateLanguageTextbox( dmOCRWrapper.OCRLanguage[] langs )
        {
            this.textBoxChosenLanguages.Text = "";
            foreach( dmOCRWrapper.OCRLanguage lang in langs )
            {
                if( string.IsNullOrEmpty( this.textBoxChosenLanguages.Text ) )
                    this.textBoxChosenLanguages.Text = lang.LanguageName;
                else
                    this.textBoxChosenLanguages.Text += "; " + lang.LanguageName;
            }
        }

        private void DialogChooseOCRLanguages_Load(object sender, EventArgs e)
        {
            dmOCRWrapper.OCRLanguage[] langs = dmOCRWrapper.Instance.GetSupportedLanguages();

            foreach( dmOCRWrapper.OCRLanguage lang in langs )
            {
                this.checkedListBoxLanguagese.Items.Add( lang, false );
            }

            foreach( dmOCRWrapper.OCRLanguage lang in dmOCRWrapper.Instance.Languages )
            {
                int i = this.checkedListBoxLanguagese.Items.IndexOf( lang );
                this.checkedListBoxLanguagese.SetItemChecked( i, true );
            }
            updateLanguageTextbox( dmOCRWrapper.Instance.Languages );
        }

        private void checkedListBoxLanguagese_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            List<dmOCRWrapper.OCRLanguage> langs = new List<dmOCRWrapper.OCRLanguage>();

            foreach(dmOCRWrapper.OCRLanguage lang in this.checkedListBoxLanguagese.CheckedItems )
            {
                langs.Add(lang);
            }

            if( CheckState.Checked == e.NewValue )
                langs.Add((dmOCRWrapper.OCRLanguage)this.checkedListBoxLanguagese.Items[e.Index]);
            else
                langs.Remove((dmOCRWrapper.OCRLanguage)this.checkedListBoxLanguagese.Items[e.Index]);

            updateLanguageTextbox(langs.ToArray());
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if( this.checkedListBoxLanguagese.CheckedItems.Count < 1)
            {
                SOLRINORMessageBox.ShowError(SOLRINOR.Resources.ErrorMessages.OCRNeedOneLanguage);
                return;
            }
            List<dmOCRWrapper.OCRLanguage> langs = new List<dmOCRWrapper.OCRLanguage>();

            foreach (dmOCRWrapper.OCRLanguage lang in this.checkedListBoxLanguagese.CheckedItems)
            {
                langs.Add(lang);
            }
            dmOCRWrapper.Instance.Languages = langs.ToArray();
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogChooseOCRLanguages));
            this.textBoxChosenLanguages = new TextBox();
            this.buttonCancel = new Button();
            this.buttonOK = new Button();
            this.checkedListBoxLanguagese = new CheckedListBox();
            this.SuspendLayout();
            // 
            // textBoxChosenLanguages
            // 
            resources.ApplyResources(this.textBoxChosenLanguages, "textBoxChosenLanguages");
            this.textBoxChosenLanguages.BackColor = SystemColors.InactiveBorder;
            this.textBoxChosenLanguages.Name = "textBoxChosenLanguages";
            this.textBoxChosenLanguages.ReadOnly = true;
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
            // checkedListBoxLanguagese
            // 
            resources.ApplyResources(this.checkedListBoxLanguagese, "checkedListBoxLanguagese");
            this.checkedListBoxLanguagese.FormattingEnabled = true;
            this.checkedListBoxLanguagese.Name = "checkedListBoxLanguagese";
            this.checkedListBoxLanguagese.Sorted = true;
            this.checkedListBoxLanguagese.ItemCheck += new ItemCheckEventHandler(this.checkedListBoxLanguagese_ItemCheck);
            // 
            // DialogChooseOCRLanguages
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.checkedListBoxLanguagese);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.textBoxChosenLanguages);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogChooseOCRLanguages";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new EventHandler(this.DialogChooseOCRLanguages_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
