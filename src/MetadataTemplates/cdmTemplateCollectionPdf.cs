using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SOLRINOR.MetadataTemplates
{
    /// <summary>
    /// A template container predefined smart fields for fetching PDF data.
    /// </summary>
    public class cdmTemplateCollectionPdf : cdmTemplateCollection
    {
        /// <summary>
        /// The sync object
        /// </summary>
        private object syncObject = new object();
        /// <summary>
        /// Initializes a new instance of the <see cref="cdmTemplateCollectionPdf" /> class
        /// with a set of metadata fields.
        /// </summary>
        /// <param name="metadataFields">The metadata fields.</param>
        public cdmTemplateCollectionPdf(cdmMetadata[] metadataFields)
            : base(metadataFields)
        {
            // The base constructor has already run, so the PDF name, file types and type list set
            // here overwrite whatever the base set up for this template.
            this.AssignDefaultImageFileTypes();
            this.AddDefaultTypes();
            // A new PDF template starts inactive and stays so until something sets Active.
            this.Active = false;
        }

        /// <summary>
        /// Initializes a new instance of the cdmTemplateCollectionPdf class
        /// </summary>
        public cdmTemplateCollectionPdf()
        {
            this.AssignDefaultImageFileTypes();
            this.AddDefaultTypes();
            this.Active = false;
        }

        /// <summary>
        /// Adds the default types to the Field Type collection
        /// </summary>
        private new void AddDefaultTypes()
        {
            // Only the children are added below, so a PDF template offers the page count field but
            // never the CPD group itself.
            TemplateFieldPdfDataType items = new TemplateFieldPdfDataType();

            this.p_DefaultTextTypes.AddRange(items.GetChildren());
        }

        /// <summary>
        /// Assigns the default image file types.
        /// </summary>
        private void AssignDefaultImageFileTypes()
        {
            // Both constructors call this first, so every instance of this class carries the PDF
            // template name and accepts the PDF file type only.
            this.p_TemplateName = cdmTemplateCollection.TemplateNames.PDF;
            this.p_FileTypes = new cdmFileType.FileType[] {
                cdmFileType.FileType.PDF
            };
        }
    }
}
