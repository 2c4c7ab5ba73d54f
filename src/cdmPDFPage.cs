using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using OCLC.PDFWrapper;

namespace SOLRINOR
{
	/// <summary>
	/// Represents a page of a PDF document in CONTENTdm.
	/// </summary>
    [Serializable]
    class cdmPDFPage : cdmItem
    {
        #region Constructors and Destructor

        /// <summary>
        /// This constructor is called when a new object is to be created.
        /// coll cannot be null.
        /// </summary>
        /// <param name="collectionForItem">The collection initiating this object.</param>
        public cdmPDFPage(cdmCollection collectionForItem)
            : base(collectionForItem)
        { }


        /// <summary>
        /// This constructor is to be called to reconstruct an cdmPDFPage item from
        /// a previous PDF document downloaded from CONTENTdm.
        /// </summary>
        /// <param name="Collection">The cdmCollection into which this document is being added</param>
        /// <param name="pagefile">The name of the file holding the PDF page information.</param>
        /// <param name="pageptr">The page pointer for the document (typically a 4-digit number).</param>
        /// <param name="parentPDFDoc">The compound document that holds a reference to this PDF page really
        /// should never be null.</param>
        public cdmPDFPage(cdmCollection Collection, string pagefile, string pageptr, cdmPDFDocument parentPDFDoc)
            : base(Collection)
        {
            // Object file is is name of page file
            string file = Path.Combine(parentPDFDoc.CompoundObjectDirectory, pagefile);
            // ObjectFileName is only set when the page file exists locally, and otherwise keeps
            // its default value.
            if (File.Exists(file))
                ObjectFileName = file;

            CisoPtr = pageptr;
            CmpdParent = parentPDFDoc;

            if (!string.IsNullOrEmpty(pagefile))
            {
                 string BaseObjdName;
                 // A pointer of "+" marks a page not yet on the server, so its files are named
                 // after the page file. Any other pointer names them after that pointer instead.
                 if ("+" == CisoPtr)
                     BaseObjdName = Path.GetFileNameWithoutExtension(pagefile);
                 else
                     BaseObjdName = CisoPtr;

                // Metadata file is the base name with a desc
                file = Path.Combine(CmpdParent.CompoundObjectDirectory, BaseObjdName + ".desc");
                if (File.Exists(file))
                    MetadataFileName = file;
                // Icon file is the base name with an icon prefix
                file = Path.Combine(CmpdParent.CompoundObjectDirectory, "icon" + BaseObjdName + ".jpg");
                if (File.Exists(file))
                    IconFileName = file;
            }
            else
            {
                // Metadata file is the page ptr with a desc
                file = Path.Combine(CmpdParent.CompoundObjectDirectory, CisoPtr + ".desc");
                if (File.Exists(file))
                    MetadataFileName = file;
                // Icon file is the page ptr with an icon prefix
                file = Path.Combine(CmpdParent.CompoundObjectDirectory, "icon" + CisoPtr + ".jpg");
                if (File.Exists(file))
                    IconFileName = file;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// This function creates a PDF page object in a cdmPDFDocument.
        /// </summary>
        /// <param name="pagefile">The page file name, which must contain a '?' followed by the page.</param>
        /// <param name="doc">The parent document.</param>
        /// <param name="pdfFile">A valid PdfFile object, must be opened.</param>
        /// <param name="pageTitle">The title to give this page.</param>
        /// <param name="pageNumber">The pageNumber to test against (i.e., fulltext requirements)</param>
        /// <returns></returns>
        public static cdmPDFPage CreatePDFPage(cdmCollection coll, string pagefile, cdmPDFDocument doc, PdfFile pdfFile, 
            string pageTitle, int pageNumber)
        {
            Trace.WriteLineIf(tsItemTrace.TraceInfo, "cdmPDFPage::CreatePDFPage Entering");
            Trace.WriteLineIf(tsItemTrace.TraceVerbose, string.Format("cdmPDFPage::CreatePDFPage pagefile={0}", pagefile));
            Trace.WriteLineIf(tsItemTrace.TraceVerbose, string.Format("cdmPDFPage::CreatePDFPage pageTitle={0}", pageTitle));
            Trace.WriteLineIf(tsItemTrace.TraceVerbose, string.Format("cdmPDFPage::CreatePDFPage pageNumber={0}", pageNumber));

            cdmPDFPage retval = new cdmPDFPage(coll);

            // The page file name must contain '?'. Everything after it is taken as the page part
            // of the new name.
            int index = pagefile.IndexOf('?');
            if (-1 == index)
            {
                Trace.WriteLineIf(tsItemTrace.TraceError, "cdPDFPage::CreatePDFPage pdfpage file is not in a valid form.");
                throw new ApplicationException(string.Format("Pdfpage file, '{0}', is not in a valid form.", pagefile));
            }
            // Object filename is the îmage filename plus ?<page> plus the pdfpage extension
            retval.ObjectFileName = string.Format("{0}{1}.pdfpage", 
                Path.GetFileNameWithoutExtension(pagefile), pagefile.Substring(index + 1));

            // Create the pdf file to be added
            using (File.Create(Path.Combine(doc.CompoundObjectDirectory, retval.ObjectFileName)))
            {
                // Create the file, ignore the result
            }

            // Create the thumbnail for the document
            string pageIndexStr = Path.GetFileNameWithoutExtension(pagefile) + pageNumber.ToString();
            string iconfile = Path.Combine(doc.CompoundObjectDirectory, "icon" + pageIndexStr + ".jpg");
            try
            {
                pdfFile.CreateThumbnail(iconfile, pageNumber);
            }
            catch (PdfLibraryException)
            {
                // Error creating the thumbnail, get a suitable thumbnail from 
                // the project client resources.
                string thumbnailFilename = cdmProfile.Instance.ThumbnailMapper.GetMappedThumbnail(pagefile);
                File.Copy(thumbnailFilename, iconfile);
            }

            retval.IconFileName = iconfile;
            retval.SetMetadata("title", pageTitle, true);
            // Full text is only filled in when the item has that field, and at most 128000 is
            // passed as the limit for the extracted text.
            if (null != retval.fts)
                retval.fts.FieldValue = pdfFile.GetTextPage(pageNumber, 128000);

            // Till we have a metadata file
            retval.MetadataFileName = Path.Combine(doc.CompoundObjectDirectory, pageIndexStr + ".desc");
            retval.SaveMetadata();
            return retval;
        }

        /// <summary>
        /// This function will return the URL for the image served by CONTENTdm
        /// </summary>
        /// <returns> URL as a string </returns>
        public override string GetItemURL()
        {
            // Page numbers here are one-based, counted by where this page sits in the parent's
            // page list. A page not found in the list gets the count plus one.
            int pageNum = 1;
            foreach (cdmCompoundObject.Page page in CmpdParent.Pages)
            {
                if ((object)page.Item == (object)this)
                    break;
                pageNum++;
            }

            // Pages not yet on the server are pulled out of the local PDF into the cache. The
            // extract call takes a zero-based index, hence pageNum - 1.
            if (string.IsNullOrEmpty(CisoPtr) || ("+" == CisoPtr))
            {
                PdfFile pdfFile = null;
                try
                {
                    pdfFile = new PdfFile(CmpdParent.CompoundObjectPDF);
                    string pdfpageFile = Path.Combine(cdmProfile.Instance.Collection.Cache.CacheLocation,
                        Path.GetFileNameWithoutExtension(CmpdParent.CompoundObjectPDF) + pageNum.ToString() + ".pdf");
                    pdfFile.ExtractPDFPage(pdfpageFile, pageNum - 1, 128000);
                    return pdfpageFile;
                }
                catch (Exception)
                {
                    // Any failure during extraction gives an empty string instead of an exception.
                    return "";
                }
                finally
                {
                    if (null != pdfFile)
                        pdfFile.Dispose();
                }
            }
            else
            {
                // Server pages are addressed through the parent document's pointer together with
                // the one-based page number.
                string url = string.Format("{0}cgi-bin/showpdf.exe?CISOROOT={1}&CISOPTR={2}&CISOPAGE={3}", Collection.serverURL, Collection.CollectionAlias,
                    CmpdParent.CisoPtr, pageNum);
                return url;
            }
        }

        /// <summary>
        /// Retrieves a list of files to be uploaded for this new item.
        /// </summary>
        /// <returns>A string[] of local file names to upload</returns>
        public override string[] GetFilesToUpload()
        {
            Trace.WriteLineIf(tsItemTrace.TraceInfo, "cdmPDFPage::GetFilesToUpload() Entering");

            // Files are listed in a fixed order: metadata, then icon, then object file. Missing
            // names are left out.
            List<string> filesToUpload = new List<string>();
            // All cdmItems should have these
            if (!string.IsNullOrEmpty(MetadataFileName))
                filesToUpload.Add(MetadataFileName);

            if (!string.IsNullOrEmpty(IconFileName))
                filesToUpload.Add(IconFileName);

            if (!string.IsNullOrEmpty(ObjectFileName))
                filesToUpload.Add(ObjectFileName);

            if (tsItemTrace.TraceVerbose)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("cdmItem::GetFilesToUpload() Files to upload for - {0}", this.Title));
                foreach (string s in filesToUpload)
                    System.Diagnostics.Trace.WriteLine(string.Format("cdmItem::GetFilesToUpload File - {0}", s));
            }
            return filesToUpload.ToArray();
        }

        #endregion

    }
}
