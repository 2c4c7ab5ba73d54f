/*
 * A wizard page embeds a FrameMapMetadata form in a panel so the user can map the batch's
 * delimited-text fields onto the collection's non-administrative metadata fields. The constructor
 * builds the mapper from the batch's field lists and object type. If that fails with a file-load
 * or delimited-text error, it shows the message and rethrows, so no page is created. Load
 * positions the panel and shows the mapper, and SaveSettings passes the mapper's maps and data
 * types back to the batch. A separate button opens an encoding dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SOLRINOR.Resources;
using dmUploadManager;

namespace SOLRINOR
{
    public class WizardMetadataMapper : WizardTemplate
    {
        /// <summary>
        /// The batch supplies both field lists and object type to the mapper and receives the
        /// finished maps on save.
        /// </summary>
        cdmBatchAddWizardBaseClass p_BatchAdd;
        /// <summary>
        /// The mapper is created only in the constructor, so Load and SaveSettings depend on
        /// construction having succeeded.
        /// </summary>
        FrameMapMetadata p_MapMetadata;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        // Controls and Variables
        private System.Windows.Forms.Panel panelWizard;
        private System.Windows.Forms.Panel panelMetadataMap;
        private System.Windows.Forms.Label labelInstructions;
        private System.Windows.Forms.Button buttonEncoding;

        /// <summary>
        /// Wizard Started by the cdmCollectionEdit Dialog for Adding Metadata to the Batch.
        /// </summary>
        public WizardMetadataMapper(cdmBatchAddWizardBaseClass batch) : base(batch)
        {
            Font smallerFont = SystemFonts.MessageBoxFont;
            this.Font = new Font(smallerFont.Name, smallerFont.SizeInPoints, smallerFont.Style);

            // Required for Windows Form Designer support
            InitializeComponent();

            p_BatchAdd = batch;

            try
            {
                p_MapMetadata = new FrameMapMetadata(
                                                        p_BatchAdd.GetNonAdministrativeCollectionMetadataFields(true),
                                                        p_BatchAdd.GetDelimitedFields(),
                                                        batch.ObjectType,
                                                        false
                                                    );
                // A Form must have TopLevel set to false before it can be given a parent control;
                // WinForms rejects parenting a top-level form. Dock Fill then sizes it to
                // panelMetadataMap.
                p_MapMetadata.TopLevel = false;
                p_MapMetadata.Parent = panelMetadataMap;
                p_MapMetadata.Dock = DockStyle.Fill;

                //Set the dialog title (tab title)
                SetDialogTitle(batch.WizardName, ApplicationStrings.MapMetadataTitle);
            }
            catch (System.IO.FileLoadException  fle)
            {
                // The error is shown to the user and then rethrown, so the caller still sees the
                // exception.
                SOLRINORMessageBox.ShowError(fle.Message);
                throw;
            }
            catch (DelimitedTextException dte)
            {
                SOLRINORMessageBox.ShowError(dte.Message);
                throw;
            }
        }

        /// <summary>
        /// Save the form Settings. Called during finish processing.
        /// </summary>
        protected override bool SaveSettings()
        {
            try
            {
                // If all goes well continue processing
                // Save the settings
                p_BatchAdd.setMaps(p_MapMetadata.GetMaps(), p_MapMetadata.GetDataTypes());
            }
            catch (ArgumentException ae)
            {
                // An ArgumentException naming the "title" parameter gets a dedicated message
                // formatted with the value in ae.Data[0]; any other ArgumentException shows its
                // own text. Both return false to report failure, and exceptions of other types
                // propagate.
                if (ae.ParamName == "title")
                {
                    SOLRINORMessageBox.ShowError(String.Format(ErrorMessages.TabDelimitedMappingNoTitleFieldSpecified, ae.Data[0]));
                    return false;
                }
                else
                {
                    SOLRINORMessageBox.ShowError(ae.Message);
                    return false;
                }
            }

            return true;
        }

        private void WizardMetadataMapper_Load(object sender, EventArgs e)
        {
            // The panel takes the template's standard main-text location and size.
            panelWizard.Location = MainTextPanelLocation;
            panelWizard.Size = MainTextPanelSize;
            // An embedded form stays hidden until it is shown; shown before the page's ShowDialog,
            // it is left disabled while the page is up.
            p_MapMetadata.Show();
        }
        
        private void buttonEncoding_Click(object sender, EventArgs e)
        {
            // The encoding dialog runs modal to this page, and its result is not read here.
            DialogChooseEncoding ce = new DialogChooseEncoding();
            ce.ShowDialog(this);
        }         

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
        	System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardMetadataMapper));
        	this.panelWizard = new System.Windows.Forms.Panel();
        	this.panelMetadataMap = new System.Windows.Forms.Panel();
        	this.labelInstructions = new System.Windows.Forms.Label();
        	this.buttonEncoding = new System.Windows.Forms.Button();
        	this.panelWizard.SuspendLayout();
        	this.SuspendLayout();
        	// 
        	// panelWizard
        	// 
        	resources.ApplyResources(this.panelWizard, "panelWizard");
        	this.panelWizard.BackColor = System.Drawing.Color.White;
        	this.panelWizard.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        	this.panelWizard.Controls.Add(this.panelMetadataMap);
        	this.panelWizard.Controls.Add(this.labelInstructions);
        	this.panelWizard.Name = "panelWizard";
        	// 
        	// panelMetadataMap
        	// 
        	resources.ApplyResources(this.panelMetadataMap, "panelMetadataMap");
        	this.panelMetadataMap.Name = "panelMetadataMap";
        	// 
        	// labelInstructions
        	// 
        	resources.ApplyResources(this.labelInstructions, "labelInstructions");
        	this.labelInstructions.Name = "labelInstructions";
        	// 
        	// buttonEncoding
        	// 
        	resources.ApplyResources(this.buttonEncoding, "buttonEncoding");
        	this.buttonEncoding.Name = "buttonEncoding";
        	this.buttonEncoding.UseVisualStyleBackColor = true;
        	this.buttonEncoding.Click += new System.EventHandler(this.buttonEncoding_Click);
        	// 
        	// WizardMetadataMapper
        	// 
        	resources.ApplyResources(this, "$this");
        	this.Controls.Add(this.buttonEncoding);
        	this.Controls.Add(this.panelWizard);
        	this.Name = "WizardMetadataMapper";
        	this.TransparencyKey = System.Drawing.Color.Gainsboro;
        	this.WizardResult = SOLRINOR.WizardTemplate.WizardResultType.Cancel;
        	this.Load += new System.EventHandler(this.WizardMetadataMapper_Load);
        	this.Controls.SetChildIndex(this.panelWizard, 0);
        	this.Controls.SetChildIndex(this.buttonEncoding, 0);
        	this.panelWizard.ResumeLayout(false);
        	this.panelWizard.PerformLayout();
        	this.ResumeLayout(false);
        }
        #endregion
    }
}
