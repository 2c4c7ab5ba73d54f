/*
 * A wizard page for an EAD batch lets the user choose whether the collection-level description and
 * the container list are each shown on a single page or split across several pages. LoadSettings
 * copies the batch's two flags into two pairs of radio buttons, and SaveSettings writes the
 * checked state back into the same batch object. The page also draws a gray rule after each of two
 * section titles, and its Advanced button opens the project settings dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using SOLRINOR.Resources;

namespace SOLRINOR
{
    public class WizardImportEad3 : WizardTemplate
    {
        /// <summary>
        /// Batch to get Metadata from
        /// </summary>
        private cdmBatchAddEAD batch = null;

        /// <summary>
        /// requred designer variable
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        // Controls and Variables
        private System.Windows.Forms.Panel panelWizard;
        private System.Windows.Forms.Label labelInstructions;
        private System.Windows.Forms.Panel panelContainerList;
        private System.Windows.Forms.Label labelContainerList;
        private System.Windows.Forms.Panel panelCollectionLevelDescription;
        private System.Windows.Forms.Label labelCollectionLevelDescription;
        private System.Windows.Forms.Label labelFormattingInstructions;
        private System.Windows.Forms.Label labelFormatting;
        private System.Windows.Forms.Label labelDisplayPageStructure;
        private Button buttonAdvanced;
        /// <summary>
        /// Each pair sits in its own panel, so the two pairs are separate groups: checking one
        /// button clears only its partner in the same panel.
        /// </summary>
        private RadioButton radioButtonContainerMultiPages;
        private RadioButton radioButtonContainerSinglePage;
        private RadioButton radioButtonCollectionSinglePage;
        private RadioButton radioButtonCollectionMultiPages;

        /// <summary>
        /// Wizard Started by the cdmCollectionEdit Dialog for Adding EAD Descriptions
        /// </summary>
        /// <param name="batchParam">Object that contains the EAD XML passed in and 
        /// will created Excel or Delimited Text Files.</param>
        public WizardImportEad3(cdmBatchAddEAD batchParam) : base(batchParam)
        {
            // The page uses the system message-box font, copied into a new Font from its name,
            // point size and style.
            Font smallerFont = SystemFonts.MessageBoxFont;
            this.Font = new Font(smallerFont.Name, smallerFont.SizeInPoints, smallerFont.Style);

            // Required for Windows Form Designer support
            InitializeComponent();

            // Initialize the data sources
            batch = batchParam;

            //  Set Text Colors
            labelFormatting.ForeColor = BlueTextColor;
            labelDisplayPageStructure.ForeColor = BlueTextColor;

            //Set the dialog title (tab title)
            SetDialogTitle(batch.WizardName, ApplicationStrings.EadDialogFormatting);
        }

        protected override void LoadSettings()
        {
            // Set the radioButtons
            if (batch.IsCollectionLevelSinglePage)
            {
                radioButtonCollectionSinglePage.Checked = true;
            }
            else
            {
                radioButtonCollectionMultiPages.Checked = true;
            }

            if (batch.IsContainerListSinglePage)
            {
                radioButtonContainerSinglePage.Checked = true;
            }
            else
            {
                radioButtonContainerMultiPages.Checked = true;
            }

            return;
        }

        /// <summary>
        /// Save the form Settings. Called during finish processing.
        /// </summary>
        protected override bool SaveSettings()
        {
            // Only the single-page button of each pair is tested; any other state is saved as
            // false. The method always returns true, because every combination is valid.
            if (radioButtonCollectionSinglePage.Checked)
            {
                batch.IsCollectionLevelSinglePage = true;
            }
            else
            {
                batch.IsCollectionLevelSinglePage = false;
            }

            if (radioButtonContainerSinglePage.Checked)
            {
                batch.IsContainerListSinglePage = true;
            }
            else
            {
                batch.IsContainerListSinglePage = false;
            }

            return true;
        }

        private void buttonAdvanced_Click(object sender, EventArgs e)
        {
            // The Processing frame of the project settings dialog opens modal to this page; its
            // result is ignored and nothing on this page is reloaded afterwards.
            DialogProjectSettings ps = new DialogProjectSettings(DialogProjectSettings.SettingsFrame.Processing);
            ps.ShowDialog(this);
            return;
        }

        private void WizardImportEad3_Paint(object sender, PaintEventArgs e)
        {
            // The page-level Paint handler draws nothing; the rules are drawn by the panel's own
            // handler.
            return;
        }

        /// <summary>
        /// Draws lines in the middle of the Page Structure and Formatting boxes
        /// using the title labels as starting points.
        /// </summary>
        private void panelWizard_Paint(object sender, PaintEventArgs e)
        {
            // define basic point variables needed to draw the lines
            Point startPoint, endPoint;

            // The lines are drawn solid in the gray text color, and the pen is disposed once both
            // lines are drawn.
            System.Drawing.Pen dotPen = new Pen(FrameTemplate.GrayTextColor);
            dotPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;

            // Page Structure line
            startPoint = new Point(labelDisplayPageStructure.Right,
                                    labelDisplayPageStructure.Top + (labelDisplayPageStructure.Height / 2));
            System.Drawing.Size size = panelWizard.ClientSize;
            // Each line runs from the title label's right edge, at its vertical middle, to 15 px
            // short of the panel's right client edge. For example, Right=120, Top=40 and Height=14
            // with a client width of 500 give a line from (120,47) to (485,47).
            endPoint = new Point(size.Width - 15, startPoint.Y);
            e.Graphics.DrawLine(dotPen, startPoint, endPoint);

            // Formatting line
            startPoint = new Point(labelFormatting.Right,
                                    labelFormatting.Top + (labelFormatting.Height / 2));
            endPoint = new Point(panelWizard.ClientSize.Width - 15, startPoint.Y);
            e.Graphics.DrawLine(dotPen, startPoint, endPoint);

            dotPen.Dispose();
            return;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the base class disposes the rest.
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
        	System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardImportEad3));
        	this.panelWizard = new System.Windows.Forms.Panel();
        	this.panelContainerList = new System.Windows.Forms.Panel();
        	this.radioButtonContainerMultiPages = new System.Windows.Forms.RadioButton();
        	this.radioButtonContainerSinglePage = new System.Windows.Forms.RadioButton();
        	this.labelContainerList = new System.Windows.Forms.Label();
        	this.panelCollectionLevelDescription = new System.Windows.Forms.Panel();
        	this.radioButtonCollectionSinglePage = new System.Windows.Forms.RadioButton();
        	this.radioButtonCollectionMultiPages = new System.Windows.Forms.RadioButton();
        	this.labelCollectionLevelDescription = new System.Windows.Forms.Label();
        	this.labelFormattingInstructions = new System.Windows.Forms.Label();
        	this.labelFormatting = new System.Windows.Forms.Label();
        	this.labelDisplayPageStructure = new System.Windows.Forms.Label();
        	this.buttonAdvanced = new System.Windows.Forms.Button();
        	this.labelInstructions = new System.Windows.Forms.Label();
        	this.panelWizard.SuspendLayout();
        	this.panelContainerList.SuspendLayout();
        	this.panelCollectionLevelDescription.SuspendLayout();
        	this.SuspendLayout();
        	// 
        	// panelWizard
        	// 
        	resources.ApplyResources(this.panelWizard, "panelWizard");
        	this.panelWizard.BackColor = System.Drawing.Color.White;
        	this.panelWizard.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        	this.panelWizard.Controls.Add(this.panelContainerList);
        	this.panelWizard.Controls.Add(this.panelCollectionLevelDescription);
        	this.panelWizard.Controls.Add(this.labelFormattingInstructions);
        	this.panelWizard.Controls.Add(this.labelFormatting);
        	this.panelWizard.Controls.Add(this.labelDisplayPageStructure);
        	this.panelWizard.Controls.Add(this.buttonAdvanced);
        	this.panelWizard.Controls.Add(this.labelInstructions);
        	this.panelWizard.Name = "panelWizard";
        	this.panelWizard.Paint += new System.Windows.Forms.PaintEventHandler(this.panelWizard_Paint);
        	// 
        	// panelContainerList
        	// 
        	resources.ApplyResources(this.panelContainerList, "panelContainerList");
        	this.panelContainerList.Controls.Add(this.radioButtonContainerMultiPages);
        	this.panelContainerList.Controls.Add(this.radioButtonContainerSinglePage);
        	this.panelContainerList.Controls.Add(this.labelContainerList);
        	this.panelContainerList.Name = "panelContainerList";
        	// 
        	// radioButtonContainerMultiPages
        	// 
        	resources.ApplyResources(this.radioButtonContainerMultiPages, "radioButtonContainerMultiPages");
        	this.radioButtonContainerMultiPages.Name = "radioButtonContainerMultiPages";
        	this.radioButtonContainerMultiPages.UseVisualStyleBackColor = true;
        	// 
        	// radioButtonContainerSinglePage
        	// 
        	resources.ApplyResources(this.radioButtonContainerSinglePage, "radioButtonContainerSinglePage");
        	this.radioButtonContainerSinglePage.Checked = true;
        	this.radioButtonContainerSinglePage.Name = "radioButtonContainerSinglePage";
        	this.radioButtonContainerSinglePage.TabStop = true;
        	this.radioButtonContainerSinglePage.UseVisualStyleBackColor = true;
        	// 
        	// labelContainerList
        	// 
        	resources.ApplyResources(this.labelContainerList, "labelContainerList");
        	this.labelContainerList.Name = "labelContainerList";
        	// 
        	// panelCollectionLevelDescription
        	// 
        	resources.ApplyResources(this.panelCollectionLevelDescription, "panelCollectionLevelDescription");
        	this.panelCollectionLevelDescription.Controls.Add(this.radioButtonCollectionSinglePage);
        	this.panelCollectionLevelDescription.Controls.Add(this.radioButtonCollectionMultiPages);
        	this.panelCollectionLevelDescription.Controls.Add(this.labelCollectionLevelDescription);
        	this.panelCollectionLevelDescription.Name = "panelCollectionLevelDescription";
        	// 
        	// radioButtonCollectionSinglePage
        	// 
        	resources.ApplyResources(this.radioButtonCollectionSinglePage, "radioButtonCollectionSinglePage");
        	this.radioButtonCollectionSinglePage.Checked = true;
        	this.radioButtonCollectionSinglePage.Name = "radioButtonCollectionSinglePage";
        	this.radioButtonCollectionSinglePage.TabStop = true;
        	this.radioButtonCollectionSinglePage.UseVisualStyleBackColor = true;
        	// 
        	// radioButtonCollectionMultiPages
        	// 
        	resources.ApplyResources(this.radioButtonCollectionMultiPages, "radioButtonCollectionMultiPages");
        	this.radioButtonCollectionMultiPages.Name = "radioButtonCollectionMultiPages";
        	this.radioButtonCollectionMultiPages.UseVisualStyleBackColor = true;
        	// 
        	// labelCollectionLevelDescription
        	// 
        	resources.ApplyResources(this.labelCollectionLevelDescription, "labelCollectionLevelDescription");
        	this.labelCollectionLevelDescription.Name = "labelCollectionLevelDescription";
        	// 
        	// labelFormattingInstructions
        	// 
        	resources.ApplyResources(this.labelFormattingInstructions, "labelFormattingInstructions");
        	this.labelFormattingInstructions.Name = "labelFormattingInstructions";
        	// 
        	// labelFormatting
        	// 
        	resources.ApplyResources(this.labelFormatting, "labelFormatting");
        	this.labelFormatting.Name = "labelFormatting";
        	// 
        	// labelDisplayPageStructure
        	// 
        	resources.ApplyResources(this.labelDisplayPageStructure, "labelDisplayPageStructure");
        	this.labelDisplayPageStructure.Name = "labelDisplayPageStructure";
        	// 
        	// buttonAdvanced
        	// 
        	resources.ApplyResources(this.buttonAdvanced, "buttonAdvanced");
        	this.buttonAdvanced.Name = "buttonAdvanced";
        	this.buttonAdvanced.UseVisualStyleBackColor = true;
        	this.buttonAdvanced.Click += new System.EventHandler(this.buttonAdvanced_Click);
        	// 
        	// labelInstructions
        	// 
        	resources.ApplyResources(this.labelInstructions, "labelInstructions");
        	this.labelInstructions.Name = "labelInstructions";
        	// 
        	// WizardImportEad3
        	// 
        	resources.ApplyResources(this, "$this");
        	this.Controls.Add(this.panelWizard);
        	this.Name = "WizardImportEad3";
        	this.TransparencyKey = System.Drawing.Color.Gainsboro;
        	this.WizardResult = SOLRINOR.WizardTemplate.WizardResultType.Cancel;
        	this.Paint += new System.Windows.Forms.PaintEventHandler(this.WizardImportEad3_Paint);
        	this.Controls.SetChildIndex(this.panelWizard, 0);
        	this.panelWizard.ResumeLayout(false);
        	this.panelWizard.PerformLayout();
        	this.panelContainerList.ResumeLayout(false);
        	this.panelContainerList.PerformLayout();
        	this.panelCollectionLevelDescription.ResumeLayout(false);
        	this.panelCollectionLevelDescription.PerformLayout();
        	this.ResumeLayout(false);
        }
        #endregion
    }
}
