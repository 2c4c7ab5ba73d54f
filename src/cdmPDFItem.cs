/*
 * Imports a PDF as a collection item on a thread-pool worker and reports the result through an
 * AsyncResult. Either BeginCreateNewPDFItem overload checks its arguments under a shared lock. It
 * packs the import options into an object array on a RequestState and queues CreatePDFProc on a
 * new empty item. CreatePDFProc copies the file and builds a thumbnail. It loads and applies
 * metadata, fills the full-text field and saves the metadata. It then completes the AsyncResult
 * with either the item or the exception, and EndCreatePDFItem hands that back to the caller.
 * Recoverable problems are added to state.Warnings rather than failing the import.
 */
using System;
using System.IO;
using System.Xml;
using System.Threading;
using System.Diagnostics;
using OCLC.PDFWrapper;

namespace SOLRINOR
{
    /// <summary>
    /// Summary description for cdmPDFItem.
    /// </summary>
    [Serializable] 
    internal class cdmPDFItem : cdmItem
    {
        //
        //Constructors
        //
        public cdmPDFItem(cdmCollection collectionForItem)
            : base(collectionForItem)
        {
            return;
        }

        //This constructor for PDFs that AREN'T part of a compound object
        public cdmPDFItem(cdmCollection coll, string file)
            : base(coll)
        {
            Trace.WriteLineIf(tsItemTrace.TraceInfo, "cdmPDFItem::cdmPDFItem(coll, file) entering constructor");
            // The path is stored exactly as passed, with no existence check.
            ObjectFileName = file;
            return;
        }

        //This constructor for PDFs that are part of a compound object
        public cdmPDFItem(cdmCollection coll, string file, string ptr, cdmCompoundObject parentCpd)
            : base(coll)
        {
            Trace.WriteLineIf(tsItemTrace.TraceInfo, "cdmPDFItem::cdmPDFItem(coll, file, ptr) entering constructor");
            this.CmpdParent = parentCpd;
            this.CisoPtr = ptr;
            this.ObjectFileName = file;

            string temp;
            // The compound object's metadata is looked up by pointer, so a pointer of "12" looks
            // for "12.desc" in the compound object directory; if that file is absent
            // MetadataFileName is left unset.
            temp = Path.Combine(CmpdParent.CompoundObjectDirectory, CisoPtr + ".desc");
            if (File.Exists(temp) == true)
            {
                MetadataFileName = temp;
            }

            if (String.IsNullOrEmpty(file))
            {
                ObjectFileName = file;
            }
            else
            {
                // The name is resolved against the compound object directory, and only an existing
                // file there replaces the raw value assigned above.
                temp = Path.Combine(CmpdParent.CompoundObjectDirectory, file);
                if (File.Exists(temp) == true)
                {
                    ObjectFileName = temp;
                }
            }

            //if no icon was specified, look for the standard cdm icon name
            temp = Path.Combine(CmpdParent.CompoundObjectDirectory, "icon" + Path.GetFileNameWithoutExtension(file) + ".jpg");
            // For file "page3.pdf" this looks for "iconpage3.jpg"; an empty file name gives
            // "icon.jpg", since GetFileNameWithoutExtension returns empty or null for such input.
            if (File.Exists(temp) == true)
            {
                IconFileName = temp;
            }

            return;
        }

        public cdmPDFItem(cdmCollection coll, XmlReader xmlReader)
            : base(coll, xmlReader)
        {
            return;
        }

        /// <summary>
        /// Separate static locks mean one Begin call validates and queues at a time across all
        /// instances, and likewise one End call at a time, without Begin and End callers blocking
        /// each other.
        /// </summary>
        private static object p_LockBeginCreate = new object();
        private static object p_LockEndCreate = new object();

        public static IAsyncResult BeginCreateNewPDFItem(
            AsyncCallback callback,
            string fileToImport,
            cdmCollection coll,
            string destinationDirectory,
            bool archiveItem,
            bool decorate,
            object obj)
        {   

            Trace.WriteLineIf(tsItemTrace.TraceInfo, "cdmPDFItem::BeginCreateNewItem Enter");

            RequestState state = null;
            object[] o = null;

            cdmPDFItem pdfItem;
            AsyncResult<cdmPDFItem> result;
            IAsyncResult async;

            lock(p_LockBeginCreate)
            {
                if(callback == null)
                {
                    throw new ArgumentNullException("callback");
                }

                if(String.IsNullOrEmpty(fileToImport))
                {
                    throw new ArgumentNullException(Resources.ErrorMessages.FileNotSpecified);
                }

                if(!File.Exists(fileToImport))
                {
                    throw new FileNotFoundException(String.Format(Resources.ErrorMessages.FileNotFound,fileToImport));
                }

                if(!Directory.Exists(destinationDirectory))
                {
                    throw new DirectoryNotFoundException(String.Format(Resources.ErrorMessages.DirectoryNotFound,destinationDirectory));
                }

                Trace.WriteLineIf(tsItemTrace.TraceVerbose, String.Format("cdmPDFItem::BeginCreateNewImage fileToImport={0}", fileToImport));
                Trace.WriteLineIf(tsItemTrace.TraceVerbose, String.Format("cdmPDFItem::BeginCreateNewImage archiveItem={0}", archiveItem));
                Trace.WriteLineIf(tsItemTrace.TraceVerbose, String.Format("cdmPDFItem::BeginCreateNewImage destinationDirectory={0}", destinationDirectory));
                Trace.WriteLineIf(tsItemTrace.TraceVerbose, String.Format("cdmPDFItem::BeginCreateNewImage decorate={0}", decorate));

                state = new RequestState();
                // CreatePDFProc reads this array by position (0 file, 2 archive flag, 3 directory,
                // 4 decorate); index 1 carries the caller's object but CreatePDFProc does not read
                // it.
                o = new object[] { fileToImport, obj, archiveItem, destinationDirectory, decorate };
                state.Obj = o;
                state.Obj2 = null;

                pdfItem = new cdmPDFItem(coll);
                result = new AsyncResult<cdmPDFItem>(callback, state);
                // Validation above runs on the caller's thread, so bad arguments throw
                // immediately, while all file work happens later on the pool thread.
                ThreadPool.QueueUserWorkItem(new WaitCallback(pdfItem.CreatePDFProc), result);

                async = result;
            }

            return async;
        }

        public static IAsyncResult BeginCreateNewPDFItem(
            AsyncCallback callback,
            string fileToImport,
            cdmCollection coll,
            string metaFile,
            string destinationDirectory,
            bool archiveItem,
            bool decorate,
            object obj)
        {   

            Trace.WriteLineIf(tsItemTrace.TraceInfo, "cdmPDFItem::BeginCreateNewPDFItem Enter");

            RequestState state = null;
            object[] o = null;

            cdmPDFItem pdfItem;
            AsyncResult<cdmPDFItem> result;
            IAsyncResult ar;

            lock(p_LockBeginCreate)
            {

                if(callback == null)
                {
                    throw new ArgumentNullException("callback");
                }

                if(String.IsNullOrEmpty(fileToImport))
                {
                    throw new ArgumentNullException("fileToImport");
                }

                if(!File.Exists(fileToImport))
                {
                    throw new FileNotFoundException(String.Format(Resources.ErrorMessages.FileNotFound,fileToImport));
                }

                if(!Directory.Exists(destinationDirectory))
                {
                    throw new DirectoryNotFoundException(String.Format(Resources.ErrorMessages.DirectoryNotFound,destinationDirectory));
                }

                    Trace.WriteLineIf(tsItemTrace.TraceVerbose, String.Format("cdmPDFItem::BeginCreateNewImage fileToImport={0}", fileToImport));
                    Trace.WriteLineIf(tsItemTrace.TraceVerbose, String.Format("cdmPDFItem::BeginCreateNewImage archiveItem={0}", archiveItem));
                    Trace.WriteLineIf(tsItemTrace.TraceVerbose, String.Format("cdmPDFItem::BeginCreateNewImage destinationDirectory={0}", destinationDirectory));
                    Trace.WriteLineIf(tsItemTrace.TraceVerbose, String.Format("cdmPDFItem::BeginCreateNewImage decorate={0}", decorate));
                    Trace.WriteLineIf(tsItemTrace.TraceVerbose, String.Format("cdmPDFItem::BeginCreateNewImage metaFile={0}", metaFile));

                    state = new RequestState();
                    // The sixth element is what tells CreatePDFProc a metadata file was supplied;
                    // a null or missing metaFile here makes the item fail with
                    // FileNotFoundException once processing starts.
                    o = new object[] { fileToImport, obj, archiveItem, destinationDirectory, decorate, metaFile};

                state.Obj = o;

                pdfItem = new cdmPDFItem(coll);
                result = new AsyncResult<cdmPDFItem>(callback, state);
                ThreadPool.QueueUserWorkItem(new WaitCallback(pdfItem.CreatePDFProc), result);

                ar = result;
            }

            return ar;
        }

        public static cdmPDFItem EndCreatePDFItem(IAsyncResult async)
        {
            AsyncResult<cdmPDFItem> result;
            cdmPDFItem pdfItemRtn = null;

            lock(p_LockEndCreate)
            {
                // The cast requires the IAsyncResult returned by BeginCreateNewPDFItem; any other
                // implementation throws InvalidCastException.
                result = (AsyncResult<cdmPDFItem>)async;
                pdfItemRtn = result.EndInvoke();
            }

            return pdfItemRtn;

        }

        public override void SaveItemInfoXML(XmlTextWriter xmlWriter)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            // The item's core XML is wrapped in a cdmpdf element, which marks the entry as a PDF
            // item.
            xmlWriter.WriteStartElement("cdmpdf");

            writeCoreItemXML(xmlWriter);

            xmlWriter.WriteEndElement();

            return;
        }

        /// <summary>
        /// Runs on a pool thread; every exception is caught at the end and stored on the
        /// AsyncResult, so nothing escapes to the thread pool.
        /// </summary>
        public void CreatePDFProc(Object record)
        {
            Trace.WriteLineIf(tsItemTrace.TraceInfo, "cdmPDFItem::CreatePDFProc Entering");
            AsyncResult<cdmPDFItem> result = (AsyncResult<cdmPDFItem>)record;
            RequestState state = (RequestState)result.AsyncState;
            cdmPDFItem pdf = this;
            object[] o = (object[])state.Obj;
            string metaFile = null;

            try
            {
                string fileName;
                bool archiveItem;
                string directory;
                bool decorate;
                string objFileName;

                fileName=(string)o[0];

                // Checked again because the file may have been removed between queuing and this
                // worker running.
                if(!File.Exists(fileName))
                {
                    throw new FileNotFoundException(String.Format(Resources.ErrorMessages.FileNotFound,fileName),fileName);
                }

                archiveItem = (bool)o[2];
                directory = (string)o[3];
                decorate = (bool)o[4];

                // The array length selects the overload that queued the work: six elements mean a
                // metadata file was supplied.
                if(o.Length == 6)
                {
                    metaFile = (string)o[5];

                    if(!File.Exists(metaFile))
                    {
                        throw new FileNotFoundException(String.Format("Metadata file, {0}, specified but is not found.",metaFile),metaFile);
                    }
                }

                if(String.IsNullOrEmpty(metaFile))
                {
                    if(decorate == true)
                    {
                        // Decorated names ignore the source name and keep only its extension, so
                        // "scan.pdf" becomes the generated number followed by ".pdf".
                        objFileName = String.Format("{0}{1}",cdmItem.GetUniqueNumber(),Path.GetExtension(fileName));
                    }
                    else
                    {
                        objFileName = Path.GetFileName(fileName);
                    }
                }
                else
                {
                    if(decorate == true)
                    {
                        objFileName = String.Format("{0}{1}",cdmItem.GetUniqueNumber(),Path.GetExtension(fileName));
                    }
                    else
                    {
                        // Undecorated names with metadata take the metadata file's base name, so
                        // metaFile "report.xml" with "scan.pdf" gives "report.pdf".
                        objFileName = Path.GetFileNameWithoutExtension(metaFile) + Path.GetExtension(fileName);
                    }
                }


                string objFSpec = Path.Combine(directory, objFileName);

                // File.Copy does not overwrite, so an existing file of the same name in the
                // directory raises IOException and fails the whole item through the outer catch.
                File.Copy(fileName, objFSpec);

                pdf.ObjectFileName = objFSpec;

                try
                {
                    // An access failure here is ignored and the import continues with the copy's
                    // attributes unchanged.
                    cdmItem.UnSetReadOnlyAttribute(pdf.ObjectFileName);
                }
                catch (UnauthorizedAccessException)
                {
                    //Eat this exception to bypass setting of file as readonly.
                }

                //create a local thumbnail for the original pdf
                string thumbSpec = Path.Combine(directory, "icon" + Path.GetFileNameWithoutExtension(objFSpec) + ".jpg");
                bool createdThumbnail;
                // The thumbnail is rendered from the source file, not the copy, and is named after
                // the copy, e.g. "iconreport.jpg".
                cdmThumbnailCreator.GenerateThumbnail(fileName, thumbSpec, out createdThumbnail);

                if (createdThumbnail == false)
                {
                    state.Warnings.Add(String.Format(Resources.ErrorMessages.WarningNoGenerateThumbnail,Path.GetFileName(fileName)));
                }

                // IconFileName is set even when generation failed, so it can name a file that does
                // not exist.
                pdf.IconFileName = thumbSpec;

                //if there is a separate metadata file for this pdf, ensure it was valid
                if (metaFile != null)
                {
                    pdf.MetadataFileName = metaFile;

                    // The begin/end pair is used synchronously with no callback; only XmlException
                    // is rewrapped with the file name, while any other failure reaches the outer
                    // catch.
                    IAsyncResult mdAsync = pdf.BeginGetMetadata(null, cdmMetadata.MetadataTypes.All, null);
                    try
                    {
                        pdf.EndGetMetadata(mdAsync);
                    }
                    catch (System.Xml.XmlException exc)
                    {
                        //Bad meta file. throw an exception so we can notify the user and stop processing.
                        throw new System.Xml.XmlException(String.Format(Resources.ErrorMessages.ImportXMLException, Path.GetFileName(metaFile),exc.Message));
                    }  

                    try
                    {
                        // PdfLibraryException from template application is downgraded to a warning
                        // so the import still completes.
                        pdf.ApplyTemplateCreator(fileName);
                    }
                    catch(OCLC.PDFWrapper.PdfLibraryException exc)
                    {
                        state.Warnings.Add(String.Format(Resources.ErrorMessages.WarningUnableToApplyTemplate,fileName,exc.Message));
                    }
                }
                else
                {
                    try
                    {
                        // Without a metadata file the source base name, e.g. "scan" for
                        // "scan.pdf", is passed along with the path.
                        pdf.ApplyTemplateCreator(Path.GetFileNameWithoutExtension(fileName), fileName);
                    }
                    catch (OCLC.PDFWrapper.PdfLibraryException exc)
                    {
                        state.Warnings.Add(String.Format(Resources.ErrorMessages.WarningUnableToApplyTemplate,fileName, exc.Message));
                    }
                }

                //if we have a fulltext field, extract the pdf text and put it in the FullText field
                if (pdf.FullText != null)
                {
                    // Text extraction runs only when the item has a FullText field object; if
                    // extraction fails, the field is set to an empty string.
                    PdfFile pf = null;
                    string fullText = "";
                        try
                        {
                            pf = new PdfFile(fileName);
                            fullText = pf.GetTextPdf(128000);
                        }
                        catch (PdfLibraryException)
                        {
                            state.Warnings.Add(String.Format(Resources.ErrorMessages.WarningUnableToExtractPDFText, fileName));
                        }
                        finally
                        {
                            // The PdfFile is disposed in every case, including when its
                            // constructor succeeded but text extraction threw.
                            if (pf != null) pf.Dispose();
                        }

                    try
                    {
                        // The setter throws ArgumentOutOfRangeException for text longer than the
                        // field allows; a 130000-character text is then stored as its first 127999
                        // characters.
                        pdf.FullText.FieldValue = fullText;
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        //test for max field length exceeded and truncate the field
                        //although the maximum field length is enforced during item editing,
                        //external item import may have text that exceeds the maximum.
                        pdf.FullText.FieldValue = fullText.Substring(0,127999);
                        // The warning reports the actual length against the 128000 limit and names
                        // the item by Title.
                        state.Warnings.Add(String.Format("{0}: {1}", String.Format(Resources.ErrorMessages.MaxFieldSizeExceeded2, fullText.Length, 128000), Title));
                    }
                }

                // MetadataFileName is moved from the source metadata file to a .desc beside the
                // copy, e.g. "report.desc", so later saving uses that location and not the
                // imported file.
                pdf.MetadataFileName = Path.Combine(directory, Path.GetFileNameWithoutExtension(objFSpec) + ".desc");

                if (archiveItem == true)
                {
                    // The original file, not the copy, is sent to staging, and the value returned
                    // is stored in the full-resolution field.
                    pdf.FullResolutionField.FieldValue = cdmArchiveFileManager.CopyFullResToStaging(fileName);
                }

                pdf.SaveMetadata();

                // Completion happens only after SaveMetadata succeeds; a save failure instead
                // completes the result with that exception.
                result.SetAsCompleted(pdf, false);
            }
            catch (Exception exc)
            {
                result.SetAsCompleted(exc,false);
            }
        }
    }
}
