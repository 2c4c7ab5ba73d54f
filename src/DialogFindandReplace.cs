/*
 * A Windows Forms find-and-replace dialog that turns the find text and the option checkboxes into
 * a Regex and hands it to caller-supplied delegates, which do the actual searching and replacing.
 * The compiled expression is cached. Changing the find text or any option checkbox sets FindFirst,
 * and the next Find Next, Replace or Replace All click rebuilds the Regex and records the find
 * term in the profile history. The Load handler fills the field list and the recent-term lists
 * from cdmProfile.Instance, and Close saves that profile. The first field entry stands for all
 * fields and reaches the delegates as null.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Xml.Schema;

namespace SOLRINOR
{
    public partial class DialogFindandReplace : Form
    {
        public DialogFindandReplace(FindTermDelegate findRoutineParam, ReplaceDelegate replaceRoutineParam,
                                    ReplaceAllDelegate replaceAllRoutineParam)
        {
            // The form font is copied from the system message-box font before InitializeComponent
            // runs, so controls that don't set their own font inherit it.
            Font orig_font = SystemFonts.MessageBoxFont;
            Font font = new Font(orig_font.Name, orig_font.SizeInPoints,
                                 orig_font.Style);
            this.Font = font;
            InitializeComponent();
            findRoutine = findRoutineParam;
            replace = replaceRoutineParam;
            replaceAll = replaceAllRoutineParam;
            // FindFirst starts true so the first button click builds the expression. p_ShowFull
            // starts true so the first link click expands the dialog.
            FindFirst = true;
            p_ShowFull = true;
            checkBoxReplaceCpd.Visible = false;
        }


        /// <summary>
        /// Same as the three-argument constructor, except that showCpdOption decides whether the
        /// compound-page checkbox is shown. Without it, Replace All always passes false for
        /// replaceAllPages.
        /// </summary>
        public DialogFindandReplace(FindTermDelegate findRoutineParam, ReplaceDelegate replaceRoutineParam,
                                    ReplaceAllDelegate replaceAllRoutineParam, bool showCpdOption)
        {
            Font orig_font = SystemFonts.MessageBoxFont;
            Font font = new Font(orig_font.Name, orig_font.SizeInPoints,
                                 orig_font.Style);
            this.Font = font;

            InitializeComponent();
            findRoutine = findRoutineParam;
            replace = replaceRoutineParam;
            replaceAll = replaceAllRoutineParam;
            FindFirst = true;
            p_ShowFull = true;
            if (showCpdOption)
            {
                checkBoxReplaceCpd.Visible = true;
            }
            else
            {
                checkBoxReplaceCpd.Visible = false;
            }
        }


        private void buttonFindNext_Click(object sender, EventArgs e)
        {
            // Rebuild the Regex only when the text or options changed since the last build. If
            // getRegularExpression throws on a bad pattern, FindFirst stays true.
            if (FindFirst)
            {
                getRegularExpression(comboBoxFindTerm.Text);
                SaveFindTerms();
                FindFirst = false;
            }

            if (comboBoxMetadataField.SelectedIndex == 0)
            {
                //By default assume all fields
                findRoutine(FindExpression, null);
            }
            else
            {
                // The cast holds because every item after index 0 is a cdmMetadata added in the
                // Load handler.
                findRoutine(FindExpression, (cdmMetadata)comboBoxMetadataField.SelectedItem);
            }
        }

        private void buttonReplace_Click(object sender, EventArgs e)
        {
            if (FindFirst)
            {
                getRegularExpression(comboBoxFindTerm.Text);
                SaveFindTerms();
                FindFirst = false;
            }
            // Replace ignores the field selector and passes only the expression and the
            // replacement text. The replacement history is saved on every click, not only on a
            // rebuild.
            replace(FindExpression, comboBoxReplaceTerm.Text);
            SaveReplaceTerms();
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            // Saving here persists the find and replace histories that SaveFindTerms and
            // SaveReplaceTerms stored on the profile.
            cdmProfile.Instance.SaveProfile();
            this.Close();
        }

        private void DialogFindandReplace_Load(object sender, EventArgs e)
        {
            // The placeholder is added first so that SelectedIndex 0 means all fields in the click
            // handlers.
            comboBoxMetadataField.Items.Add("all fields");
            comboBoxMetadataField.DisplayMember = "FieldName";
            foreach (cdmMetadata field in cdmProfile.Instance.Collection.MetadataFields)
            {
                comboBoxMetadataField.Items.Add(field);
            }

            comboBoxMetadataField.SelectedIndex = 0;

            comboBoxFindTerm.MaxLength = MaxCharactersInFindOrReplace;
            string[] findTerms = cdmProfile.Instance.FindTerms;
            if (findTerms != null)
            {
                foreach (string sTerm in findTerms)
                {
                    // Empty and null find entries are skipped here. The replacement list below
                    // adds every stored entry.
                    if (!String.IsNullOrEmpty(sTerm))
                    {
                        comboBoxFindTerm.Items.Add(sTerm);
                    }
                }
            }

            comboBoxReplaceTerm.MaxLength = MaxCharactersInFindOrReplace;
            string[] replaceTerms = cdmProfile.Instance.ReplaceTerms;
            if (replaceTerms != null)
            {
                foreach (string sTerm in replaceTerms)
                {
                    comboBoxReplaceTerm.Items.Add(sTerm);
                }
            }


            // Same enabling rule as comboBoxFindTerm_TextChanged: Replace and Replace All need
            // non-empty find text, while Find Next is never disabled.
            if (string.IsNullOrEmpty(comboBoxFindTerm.Text))
            {
                buttonReplace.Enabled = false;
                buttonReplaceAll.Enabled = false;
            }
            else
            {
                buttonReplace.Enabled = true;
                buttonReplaceAll.Enabled = true;
            }
        }

        private void buttonReplaceAll_Click(object sender, EventArgs e)
        {
            bool bReplaceAll = false;
            // This compares the raw texts, before any escaping or wildcard conversion, and stops
            // before the expression is built or any history is saved.
            if (this.comboBoxFindTerm.Text == this.comboBoxReplaceTerm.Text)
            {
                SOLRINORMessageBox.ShowError(SOLRINOR.Resources.ErrorMessages.FindReplaceSame);
                return;
            }
            // The compound-page flag counts only when the checkbox is shown; only the constructor
            // given showCpdOption true shows it.
            if (checkBoxReplaceCpd.Visible && checkBoxReplaceCpd.Checked)
            {
                bReplaceAll = true;
            }



            if (FindFirst)
            {
                getRegularExpression(comboBoxFindTerm.Text);
                SaveFindTerms();
                FindFirst = false;
            }

            if (comboBoxMetadataField.SelectedIndex == 0)
            {
                //By default assume all fields
                replaceAll(FindExpression, comboBoxReplaceTerm.Text, null, bReplaceAll);
            }
            else
            {
                replaceAll(FindExpression, comboBoxReplaceTerm.Text, (cdmMetadata)comboBoxMetadataField.SelectedItem, bReplaceAll);
            }
            SaveReplaceTerms();
        }

        /// <summary>
        /// Each option handler only marks the cached expression stale. The new settings are read on
        /// the next button click.
        /// </summary>
        private void checkBoxReplaceCpd_CheckedChanged(object sender, EventArgs e)
        {
            FindFirst = true;
        }

        private void checkBoxMatchCase_CheckedChanged(object sender, EventArgs e)
        {
            FindFirst = true;
        }

        private void checkBoxWholeWord_CheckedChanged(object sender, EventArgs e)
        {
            FindFirst = true;
        }

        private void checkBoxUseWildcards_CheckedChanged(object sender, EventArgs e)
        {
            FindFirst = true;
        }
        private void checkBoxUseRegularExpressions_CheckedChanged(object sender, EventArgs e)
        {
            FindFirst = true;
        }

        /// <summary>
        /// Besides marking the expression stale, this keeps the replace buttons disabled while the
        /// find box is empty.
        /// </summary>
        private void comboBoxFindTerm_TextChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(comboBoxFindTerm.Text))
            {
                buttonReplace.Enabled = false;
                buttonReplaceAll.Enabled = false;
            }
            else
            {
                buttonReplace.Enabled = true;
                buttonReplaceAll.Enabled = true;
            }
            FindFirst = true;
        }

        private void linkLabelShow_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // p_ShowFull names the next action. When it is true, the click expands the dialog.
            if (p_ShowFull)
            {
                this.Height = FullDialogHeight;
                linkLabelShow.Text = "Hide Advanced Options <<";
            }
            else
            {
                // Collapsing sizes the form so the client area ends 2 pixels below the link. With
                // Bottom 210, Height 330 and DisplayRectangle.Height 300, the new height is 210 +
                // 2 + 30 = 242.
                this.Height = linkLabelShow.Bottom + 2 + (this.Height - this.DisplayRectangle.Height);
                linkLabelShow.Text = "Show Advanced Options >>";
            }
            p_ShowFull = !p_ShowFull;
        }
        #region Exposed Properties
        /// <summary>
        /// True means FindExpression is stale or not yet built.
        /// </summary>
        private bool FindFirst
        {
            get { return p_FindFirst; }
            set { p_FindFirst = value; }
        }

        private Regex FindExpression
        {
            get { return p_FindExpression; }
            set { p_FindExpression = value; }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Regex mode uses the text as typed, and an invalid pattern makes the Regex constructor
        /// throw out to the click handler. With wildcards and Whole Word both checked, "cat*" gets
        /// two pairs of \b, which match the same places as one pair.
        /// </summary>
        private Regex getRegularExpression(string regExString)
        {
            if (!checkBoxUseRegularExpressions.Checked)
            {
                // Wildcard mode escapes the text, turns * into \w* and ? into \w, then wraps the
                // result in \b. For example, "cat*" becomes "\bcat\w*\b".
                if (checkBoxUseWildcards.Checked)
                {
                    //Re-code wild-cards to .NET RE syntax
                    regExString = Regex.Escape(regExString);
                    // After Regex.Escape, a literal star in the text appears as a backslash before
                    // a star, which is the form this Replace looks for. The same holds for the
                    // question mark.
                    regExString = regExString.Replace("\\*", "\\w*");
                    regExString = regExString.Replace("\\?", "\\w");
                    regExString = String.Format(@"{0}{1}{0}", "\\b", regExString);
                }
                else
                {
                    regExString = Regex.Escape(regExString);
                }
            }
            //whole word matching, highest precedence
            if (checkBoxWholeWord.Checked)
            {
                regExString = String.Format(@"{0}{1}{0}", "\\b", regExString);
            }

            //case sensitivity.

            if (checkBoxMatchCase.Checked)
            {
                // The result is stored in FindExpression, which the click handlers read.
                FindExpression = new Regex(regExString);
            }
            else
            {
                FindExpression = new Regex(regExString, RegexOptions.IgnoreCase);
            }

            return FindExpression;
        }

        /// <summary>
        /// Builds a newest-first history of at most five entries. The current text comes first,
        /// followed by the existing items without copies of it. With items [a, b, c] and text b,
        /// the array is [b, a, c, null], and the Load handler skips the null. The combo box items
        /// themselves are not updated.
        /// </summary>
        private void SaveFindTerms()
        {
            //Check list is full if so remove last and move everything down
            string[] replaceTerms;
            // At five or more items the array stays at five, so older entries past the fifth slot
            // are dropped.
            if (comboBoxFindTerm.Items.Count < 5)
            {
                replaceTerms = new string[comboBoxFindTerm.Items.Count + 1];
            }
            else
            {
                replaceTerms = new string[5];
            }

            replaceTerms[0] = comboBoxFindTerm.Text;
            int i = 1;
            foreach (string sTerm in comboBoxFindTerm.Items)
            {
                if (comboBoxFindTerm.Text != sTerm && replaceTerms.Length > i)
                {
                    replaceTerms[i] = sTerm;
                    i++;
                }
            }

            cdmProfile.Instance.FindTerms = replaceTerms;
        }

        /// <summary>
        /// Unlike SaveFindTerms, this keeps duplicates, because i advances on every item. With
        /// items [x, y, z, w, v] and text y, the result is [y, x, y, z, w].
        /// </summary>
        private void SaveReplaceTerms()
        {
            //Check list is full if so remove last and move everything down
            string[] replaceTerms;
            if (comboBoxReplaceTerm.Items.Count < 5)
            {
                replaceTerms = new string[comboBoxReplaceTerm.Items.Count + 1];
            }
            else
            {
                replaceTerms = new string[5];
            }

            replaceTerms[0] = comboBoxReplaceTerm.Text;
            int i = 1;
            foreach (string sTerm in comboBoxReplaceTerm.Items)
            {
                if (replaceTerms.Length > i)
                {
                    replaceTerms[i] = sTerm;
                }
                i++;
            }

            cdmProfile.Instance.ReplaceTerms = replaceTerms;
        }
        #endregion

        #region Designer Code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBoxFindTerm;
        private Label label2;
        private ComboBox comboBoxReplaceTerm;
        private CheckBox checkBoxReplaceCpd;
        private Label label3;
        private ComboBox comboBoxMetadataField;
        private Button buttonFindNext;
        private Button buttonReplace;
        private Button buttonReplaceAll;
        private Button buttonClose;
        private CheckBox checkBoxUseRegularExpressions;
        private CheckBox checkBoxMatchCase;
        private CheckBox checkBoxWholeWord;
        private LinkLabel linkLabelShow;
        /// <summary>
        /// The cached expression, rebuilt only by getRegularExpression.
        /// </summary>
        private Regex p_FindExpression;
        private CheckBox checkBoxUseWildcards;
        private bool p_FindFirst;
        private bool p_ShowFull;

        /// <summary>
        /// Expanded height used by linkLabelShow_LinkClicked. The collapsed height is computed from
        /// the link position instead.
        /// </summary>
        private const int FullDialogHeight = 330;
        private const int CollapsedDialogHeight = 245;
        /// <summary>
        /// Caps the text typed into both combo boxes.
        /// </summary>
        private const int MaxCharactersInFindOrReplace = 512;
        private FindTermDelegate findRoutine;		// The object to do the real finding
        private ReplaceDelegate replace;		// The object to do the real replacing

        private ReplaceAllDelegate replaceAll;
        /// <summary>
        /// In FindTermDelegate and ReplaceAllDelegate, a null field means all fields.
        /// ReplaceAllDelegate gets replaceAllPages true only when the compound-page checkbox is
        /// both visible and checked.
        /// </summary>
        public delegate void FindTermDelegate(Regex termFind, cdmMetadata field);
        public delegate void ReplaceDelegate(Regex termFind, string termReplace);
        public delegate void ReplaceAllDelegate(Regex findTerm, string replaceTerm, cdmMetadata field, bool replaceAllPages);


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose, not from a
            // finalizer, and only if it exists.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogFindandReplace));
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxFindTerm = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBoxReplaceTerm = new System.Windows.Forms.ComboBox();
            this.checkBoxReplaceCpd = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.comboBoxMetadataField = new System.Windows.Forms.ComboBox();
            this.buttonFindNext = new System.Windows.Forms.Button();
            this.buttonReplace = new System.Windows.Forms.Button();
            this.buttonReplaceAll = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.checkBoxUseRegularExpressions = new System.Windows.Forms.CheckBox();
            this.checkBoxMatchCase = new System.Windows.Forms.CheckBox();
            this.checkBoxWholeWord = new System.Windows.Forms.CheckBox();
            this.linkLabelShow = new System.Windows.Forms.LinkLabel();
            this.checkBoxUseWildcards = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // comboBoxFindTerm
            // 
            this.comboBoxFindTerm.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxFindTerm, "comboBoxFindTerm");
            this.comboBoxFindTerm.Name = "comboBoxFindTerm";
            this.comboBoxFindTerm.TextChanged += new System.EventHandler(this.comboBoxFindTerm_TextChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // comboBoxReplaceTerm
            // 
            this.comboBoxReplaceTerm.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxReplaceTerm, "comboBoxReplaceTerm");
            this.comboBoxReplaceTerm.Name = "comboBoxReplaceTerm";
            // 
            // checkBoxReplaceCpd
            // 
            resources.ApplyResources(this.checkBoxReplaceCpd, "checkBoxReplaceCpd");
            this.checkBoxReplaceCpd.Name = "checkBoxReplaceCpd";
            this.checkBoxReplaceCpd.UseVisualStyleBackColor = true;
            this.checkBoxReplaceCpd.CheckedChanged += new System.EventHandler(this.checkBoxReplaceCpd_CheckedChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // comboBoxMetadataField
            // 
            this.comboBoxMetadataField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMetadataField.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxMetadataField, "comboBoxMetadataField");
            this.comboBoxMetadataField.Name = "comboBoxMetadataField";
            // 
            // buttonFindNext
            // 
            resources.ApplyResources(this.buttonFindNext, "buttonFindNext");
            this.buttonFindNext.Name = "buttonFindNext";
            this.buttonFindNext.UseVisualStyleBackColor = true;
            this.buttonFindNext.Click += new System.EventHandler(this.buttonFindNext_Click);
            // 
            // buttonReplace
            // 
            resources.ApplyResources(this.buttonReplace, "buttonReplace");
            this.buttonReplace.Name = "buttonReplace";
            this.buttonReplace.UseVisualStyleBackColor = true;
            this.buttonReplace.Click += new System.EventHandler(this.buttonReplace_Click);
            // 
            // buttonReplaceAll
            // 
            resources.ApplyResources(this.buttonReplaceAll, "buttonReplaceAll");
            this.buttonReplaceAll.Name = "buttonReplaceAll";
            this.buttonReplaceAll.UseVisualStyleBackColor = true;
            this.buttonReplaceAll.Click += new System.EventHandler(this.buttonReplaceAll_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // checkBoxUseRegularExpressions
            // 
            resources.ApplyResources(this.checkBoxUseRegularExpressions, "checkBoxUseRegularExpressions");
            this.checkBoxUseRegularExpressions.Name = "checkBoxUseRegularExpressions";
            this.checkBoxUseRegularExpressions.UseVisualStyleBackColor = true;
            this.checkBoxUseRegularExpressions.CheckedChanged += new System.EventHandler(this.checkBoxUseRegularExpressions_CheckedChanged);
            // 
            // checkBoxMatchCase
            // 
            resources.ApplyResources(this.checkBoxMatchCase, "checkBoxMatchCase");
            this.checkBoxMatchCase.Name = "checkBoxMatchCase";
            this.checkBoxMatchCase.UseVisualStyleBackColor = true;
            this.checkBoxMatchCase.CheckedChanged += new System.EventHandler(this.checkBoxMatchCase_CheckedChanged);
            // 
            // checkBoxWholeWord
            // 
            resources.ApplyResources(this.checkBoxWholeWord, "checkBoxWholeWord");
            this.checkBoxWholeWord.Name = "checkBoxWholeWord";
            this.checkBoxWholeWord.UseVisualStyleBackColor = true;
            this.checkBoxWholeWord.CheckedChanged += new System.EventHandler(this.checkBoxWholeWord_CheckedChanged);
            // 
            // linkLabelShow
            // 
            resources.ApplyResources(this.linkLabelShow, "linkLabelShow");
            this.linkLabelShow.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelShow.Name = "linkLabelShow";
            this.linkLabelShow.TabStop = true;
            this.linkLabelShow.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelShow_LinkClicked);
            // 
            // checkBoxUseWildcards
            // 
            resources.ApplyResources(this.checkBoxUseWildcards, "checkBoxUseWildcards");
            this.checkBoxUseWildcards.Name = "checkBoxUseWildcards";
            this.checkBoxUseWildcards.UseVisualStyleBackColor = true;
            this.checkBoxUseWildcards.CheckedChanged += new System.EventHandler(this.checkBoxUseWildcards_CheckedChanged);
            // 
            // DialogFindandReplace
            // 
            resources.ApplyResources(this, "$this");
            this.AcceptButton = this.buttonFindNext;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonClose;
            this.Controls.Add(this.checkBoxUseWildcards);
            this.Controls.Add(this.linkLabelShow);
            this.Controls.Add(this.checkBoxWholeWord);
            this.Controls.Add(this.checkBoxMatchCase);
            this.Controls.Add(this.checkBoxUseRegularExpressions);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonReplaceAll);
            this.Controls.Add(this.buttonReplace);
            this.Controls.Add(this.buttonFindNext);
            this.Controls.Add(this.comboBoxMetadataField);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.checkBoxReplaceCpd);
            this.Controls.Add(this.comboBoxReplaceTerm);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.comboBoxFindTerm);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogFindandReplace";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.DialogFindandReplace_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion

    }
}
