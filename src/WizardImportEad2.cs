using SOLRINOR.Localization;
using SOLRINOR.Resources;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace SOLRINOR
{
    /// <summary>
    /// Specifies directory path for EAD file.
    /// </summary>
    public partial class WizardImportEad2 : WizardTemplate
    {
        #region Instance members

        /// <summary>
        /// Pointer to the frame to store the user-defined transcript metadata mappings.
        /// </summary>
        /// <remarks>
        /// The values are not stored in a local object.
        /// </remarks>
        private FrameMapMetadata p_MapMetadata = null;

        /// <summary>
        /// Pointer back to <see cref="cdmBatchAddEAD"/> object.
        /// </summary>
        private cdmBatchAddEAD p_Batch = null;

        /// <summary>
        /// The EAD field names.
        /// </summary>
        private string[] p_EadFields;
        #endregion

        #region Properties

        /// <summary>
        /// The EAD field names.
        /// </summary>
        private string[] EadFields
        {
            get { return p_EadFields; }
            set { p_EadFields = value; }
        }

        /// <summary>
        /// Pointer to batch processing engine.
        /// </summary>
        private cdmBatchAddEAD Batch
        {
            get { return p_Batch; }
            set { p_Batch = value; }
        }

        #endregion

        #region Initializer

        /// <summary>
        /// Constructor for wizard.
        /// </summary>
        /// <param name="batchParam">Pointer to the EAD batch add engine</param>
        /// <param name="EadFieldsParam">The EAD field names</param>
        public WizardImportEad2(cdmBatchAddEAD batchParam, string[] EadFieldsParam) 
            : base(batchParam)
        {
            System.Drawing.Font nf = System.Drawing.SystemFonts.MessageBoxFont;
            this.Font = new System.Drawing.Font(nf.Name, nf.SizeInPoints, nf.Style);
            this.InitializeComponent();

            this.Batch = batchParam;
            this.EadFields = EadFieldsParam;
            try
            {
                // Get the collection fields without admin.
                // Display the mapping table.
                p_MapMetadata = new FrameMapMetadata(Batch.GetNonAdministrativeCollectionMetadataFields(false), // Only show non-admin fields.
                                                     EadFields, 
                                                     cdmBatchAddWizardBaseClass.EnumObjectType.Null,
                                                     true);

                // The frame is a form, so it must stop being top-level before it can be placed
                // inside the panel and docked to fill it.
                p_MapMetadata.TopLevel = false;
                p_MapMetadata.Parent = panelMetadataMap;
                p_MapMetadata.Dock = DockStyle.Fill;
                // Shown before the page's ShowDialog, the frame is left disabled while the page is up.
                Load += delegate { p_MapMetadata.Show(); };

                // Set the dialog titles.
                this.SetDialogTitle(Batch.WizardName, ApplicationStrings.MapMetadataTitle);
            }
            catch (FileLoadException fileExc)
            {
                SOLRINORMessageBox.ShowError(fileExc.Message);
                throw;
            }
            catch (DelimitedTextException delTextExc)
            {
                SOLRINORMessageBox.ShowError(delTextExc.Message);
                throw;
            }
        }

        /// <summary>
        /// Save the metadata mappings as the user leaves the page.
        /// </summary>
        /// <returns>True if the mappings are valid; False if the user should remain on the page.</returns>
        protected override bool SaveSettings()
        {
            try
            {
                // The mappings live only in the frame and are read from it when the page is left;
                // an ArgumentException keeps the user on the page.
                Batch.setMaps(this.p_MapMetadata.GetEadMaps());
            }
            catch (ArgumentException exc)
            {
                // An exception for parameter "title" means no title field was mapped; exc.Data[0]
                // supplies the value inserted into that message.
                if ("title" == exc.ParamName)
                {
                    SOLRINORMessageBox.ShowError(String.Format(ErrorMessages.TabDelimitedMappingNoTitleFieldSpecified, exc.Data[0]));
                    return false;
                }
                else
                {
                    SOLRINORMessageBox.ShowError(exc.Message);
                    return false;
                }
            }

            return true;
        }

        #endregion

        
    }
}
