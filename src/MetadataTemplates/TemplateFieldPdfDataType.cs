namespace SOLRINOR.MetadataTemplates {
    using System;
    using OCLC.PDFWrapper;

    /// <summary>
    /// Handles pdf metadata.
    /// </summary>
    public class TemplateFieldPdfDataType : AbstractTemplateFieldDataType {
        /// <summary>
        /// Used internally to return select member(s)
        /// </summary>
        private enum ChildrenType {
            /// <summary>
            /// Title
            /// </summary>
            PDFTitle = 8,
            /// <summary>
            /// Subject
            /// </summary>
            PDFSubject = 9,
            /// <summary>
            /// Author
            /// </summary>
            PDFAuthor = 10,
            /// <summary>
            /// DateCreated
            /// </summary>
            PDFDateCreated = 11,
            /// <summary>
            /// DateModified
            /// </summary>
            PDFDateModified = 12,
            /// <summary>
            /// Producer
            /// </summary>
            PDFProducer = 13,
            /// <summary>
            /// Application
            /// </summary>
            PDFApplication = 15,
            /// <summary>
            /// Keywords
            /// </summary>
            PDFKeywords = 16,
            /// <summary>
            /// NumberOfPages
            /// </summary>
            NumberOfPages = 18,
        }

        /// <summary>
        /// Property to hold a PdfFile object
        /// </summary>
        private PdfFile p_pdf;

        /// <summary>
        /// Pdf file object
        /// </summary>
        public PdfFile pdf {
            get {
                return this.p_pdf;
            }
            set {
                this.p_pdf = value;
            }
        }

        #region AbstractTemplateFieldDataType Members

        /// <summary>
        /// Name of the datatype with friendly name suitable for
        /// display.
        /// </summary>
        public override string Name {
            get {
                throw new NotImplementedException();
            }
            set {
                throw new NotImplementedException();
            }
        }
        #endregion

        /// <summary>
        /// Constructor to create a single instance of this class
        /// </summary>
        public TemplateFieldPdfDataType() {
            // Each child's id is the ChildrenType value cast to int and its name is the enum
            // member name, so Apply can parse the name back with Enum.Parse. Renaming a member
            // changes the string a stored template must pass in.
            TemplateFieldDataType tmplDataTypeChild = new TemplateFieldDataType(this, ChildrenType.PDFTitle.ToString(), (int)ChildrenType.PDFTitle);
            AddChild(tmplDataTypeChild);

            tmplDataTypeChild = new TemplateFieldDataType(this, ChildrenType.PDFSubject.ToString(), (int)ChildrenType.PDFSubject);
            AddChild(tmplDataTypeChild);

            tmplDataTypeChild = new TemplateFieldDataType(this, ChildrenType.PDFProducer.ToString(), (int)ChildrenType.PDFProducer);
            AddChild(tmplDataTypeChild);

            tmplDataTypeChild = new TemplateFieldDataType(this, ChildrenType.PDFKeywords.ToString(), (int)ChildrenType.PDFKeywords);
            AddChild(tmplDataTypeChild);

            tmplDataTypeChild = new TemplateFieldDataType(this, ChildrenType.PDFDateModified.ToString(), (int)ChildrenType.PDFDateModified);
            AddChild(tmplDataTypeChild);

            tmplDataTypeChild = new TemplateFieldDataType(this, ChildrenType.PDFDateCreated.ToString(), (int)ChildrenType.PDFDateCreated);
            AddChild(tmplDataTypeChild);

            tmplDataTypeChild = new TemplateFieldDataType(this, ChildrenType.PDFAuthor.ToString(), (int)ChildrenType.PDFAuthor);
            AddChild(tmplDataTypeChild);

            tmplDataTypeChild = new TemplateFieldDataType(this, ChildrenType.PDFApplication.ToString(), (int)ChildrenType.PDFApplication);
            AddChild(tmplDataTypeChild);

            tmplDataTypeChild = new TemplateFieldDataType(this, ChildrenType.NumberOfPages.ToString(), (int)ChildrenType.NumberOfPages);
            AddChild(tmplDataTypeChild);
        }

        #region AbstractTemplateFieldDataType Members


        /// <summary>
        /// Applies the data type to retrieve a string. 
        /// </summary>
        /// <param name="parameters">First string passed in array is the
        /// type of pdf metadata to retrieve; Second string is the name of 
        /// the pdf file.</param>
        /// <returns>The requested metadata.</returns>
        public override string Apply(string[] parameters) {
            // parameters must hold at least two entries: index 0 is a ChildrenType member name
            // such as "PDFTitle", and index 1 is the PDF path. A shorter array throws
            // IndexOutOfRangeException.
            string type = parameters[0];
            string theFile = parameters[1];

            ChildrenType returnType;

            // Enum.Parse is case-sensitive here and throws ArgumentException for an unknown name.
            // It also accepts a numeric string such as "8", which maps to PDFTitle.
            returnType = (ChildrenType)Enum.Parse(typeof(ChildrenType), type);

            // The open PdfFile is reused while successive calls name the same file. Only a change
            // of path disposes the old handle and opens a new one, so reading many fields of one
            // PDF opens it once.
            if (this.File != theFile) {
                // If the file is different re-open on the FileName.

                if (null != this.pdf) {
                    // The old file is disposed before File is reassigned, so a failure in the
                    // PdfFile constructor leaves pdf null and File already pointing at the new
                    // path. A retry with the same path then skips the reopen.
                    this.pdf.Dispose();
                    this.pdf = null;
                }

                this.File = theFile;
                this.pdf = new PdfFile(this.File);
            }

            switch (returnType) {
                case ChildrenType.NumberOfPages:
                    // Unlike the other getters, this one is passed the path explicitly.
                    return this.pdf.GetNumberOfPages(this.File);

                case ChildrenType.PDFApplication:
                    return this.pdf.GetCreatorTool();

                // PDFAuthor is served by GetCreator and PDFApplication by GetCreatorTool, so the
                // enum names do not match the getter names one to one.
                case ChildrenType.PDFAuthor:
                    return this.pdf.GetCreator();

                case ChildrenType.PDFDateCreated:
                    return this.pdf.GetDateCreated();

                case ChildrenType.PDFDateModified:
                    return this.pdf.GetDateModified();

                case ChildrenType.PDFKeywords:
                    return this.pdf.GetKeywords();

                case ChildrenType.PDFProducer:
                    return this.pdf.GetProducer();

                case ChildrenType.PDFSubject:
                    return this.pdf.GetSubject();

                case ChildrenType.PDFTitle:
                    return this.pdf.GetTitle();
            }

            // This is reached only by a value that Enum.Parse accepts but no case handles, for
            // example an integer string outside the defined members.
            throw new ApplicationException("type not found");
        }

        #endregion
    }
}
