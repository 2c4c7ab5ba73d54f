/*
 * Represents an EAD compound object: an XML source file with its XSL stylesheets, plus pages read
 * from a cpd file. An instance is built either by the XmlReader constructor, which reads elements
 * by position in the order SaveItemInfoXML writes them, or by BeginCreateNewEAD, which queues
 * CreateEADProc on the thread pool to copy the source and stylesheets into the object's directory,
 * build its metadata and complete the AsyncResult that EndCreateEAD reads. ReadDocument and
 * SaveDocument move the page list to and from the cpd format, using "+" as the page pointer for
 * pages without a CisoPtr.
 */
using System;
using System.Xml;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Security.Permissions;
using CONTENTdm.Interfaces;
using static CONTENTdm.Interfaces.cdmTypeClass;


namespace SOLRINOR
{
    /// <summary>
    /// Compound object whose page set is fixed once ReadDocument has run, since AddPage and
    /// DeletePage only throw.
    /// </summary>
    [Serializable()]
    public class cdmEad : cdmCompoundObject
    {
        /// <summary>
        /// Full path of the copied XML source; null until set by the reader constructor or by
        /// CreateEADProc.
        /// </summary>
        private string p_SourceXml = null;
        /// <summary>
        /// Full paths of the copied stylesheets, in the order they were read or imported; created
        /// empty by both constructors so SourceXsls never returns from a null list.
        /// </summary>
        private List<string> p_SourceXsls = null;

        #region properties
        /// <summary>
        /// Accssor returns the total number of pages in this document object
        /// </summary>
        public override int PageCount
        {
            get
            {
                // Counts the pages built by ReadDocument, so it reflects the cpd file last parsed.
                return items.Count;
            }
        }
        /// <summary>
        /// Written as the cpd type element by SaveDocument; a subclass can override it to save
        /// under another type name.
        /// </summary>
        protected virtual string DocumentType
        {
            get
            {
                return "Document-EAD";
            }
        }
        public string SourceXml
        {
            get
            {
                return p_SourceXml;
            }
            set
            {
                p_SourceXml = value;
            }
        }
        public string[] SourceXsls
        {
            get
            {
                // Returns a copy, so callers cannot add or remove stylesheets through this array.
                return p_SourceXsls.ToArray();
            }
        }
        #endregion

        #region constructors / destructor
        /// <summary>
        /// Template for default cdmEad object creator
        /// </summary>
        /// <param name="collectionForItem"></param>
        public cdmEad(cdmCollection collectionForItem)
            : base(collectionForItem)
        {
            // Only the list is set here; every path and the page list are filled in later.
            p_SourceXsls = new List<string>();
        }

        /// <summary>
        /// cdmEad object constructor using an xml reader
        /// </summary>
        /// <param name="objectFileName"></param>
        public cdmEad(cdmCollection coll, XmlReader xmlReader)
            : base(coll)
        {
            p_SourceXsls = new List<string>();
            // The list is created before these checks, but a null argument still throws before any
            // XML is read.
            if (coll == null)
                throw new System.ArgumentNullException("cdmCollection coll");
            if (xmlReader == null)
                throw new System.ArgumentNullException("XmlReader xmlReader");

            //Parse cdmEad elements from xml
            CompoundObjectLoaded = false;
            // Empty strings rather than null, so a missing element leaves these names defined.
            ObjectFileName = "";
            IconFileName = "";
            // The reader is advanced two nodes before the first field; the element after that is
            // read with its content discarded.
            xmlReader.Read();
            xmlReader.Read();
            //<wrkFile>0180ma.cpd.xml</wrkFile>
            if (xmlReader.IsEmptyElement == false)
            {
                // The non-empty branch reads twice before taking the content, unlike the later
                // fields, which read once.
                xmlReader.Read();
                xmlReader.Read();
                xmlReader.ReadContentAsString();
                xmlReader.ReadEndElement();
            }
            else xmlReader.Read();

            //If file isn't defined don't skip past the next item!!
            // <cisoptr>0180m1</cisoptr>
            if (xmlReader.IsEmptyElement == false)
            {
                xmlReader.Read();
                // Each non-empty field follows the same three steps: step into the text node, take
                // it, then consume the end tag; an empty element is skipped with one Read.
                CisoPtr = xmlReader.ReadContentAsString();
                xmlReader.ReadEndElement();
            }
            else
                xmlReader.Read();
            // <compoundobjectdirectory>tmp/100206224</compoundobjectdirectory>
            if (xmlReader.IsEmptyElement == false)
            {
                xmlReader.Read();
                // Must be read before the names below, because each of them is joined to this
                // directory.
                CompoundObjectDirectory = xmlReader.ReadContentAsString();
                xmlReader.ReadEndElement();
            }
            else
                xmlReader.Read();
            // <objectfilename>0180m1.cpd.xml</objectfilename>
            if (xmlReader.IsEmptyElement == false)
            {
                xmlReader.Read();
                // SaveItemInfoXML writes only the file name, so the full path is rebuilt here; for
                // example directory tmp/100206224 and 0180m1.cpd.xml give
                // tmp/100206224/0180m1.cpd.xml.
                ObjectFileName = Path.Combine(CompoundObjectDirectory, xmlReader.ReadContentAsString());
                xmlReader.ReadEndElement();
            }
            else
                xmlReader.Read();
            // <metadatafilename>000042522.desc</metadatafilename>
            if (xmlReader.IsEmptyElement == false)
            {
                xmlReader.Read();
                string metadataFilename = xmlReader.ReadContentAsString();
                MetadataFileName = Path.Combine(CompoundObjectDirectory, metadataFilename);
                xmlReader.ReadEndElement();
            }
            else
                xmlReader.Read();
            // <iconfilename>icon250693937.jpg</iconfilename>
            if (xmlReader.IsEmptyElement == false)
            {
                xmlReader.Read();
                // IconFileName keeps the empty string set above when the element is empty.
                IconFileName = Path.Combine(CompoundObjectDirectory, xmlReader.ReadContentAsString());
                xmlReader.ReadEndElement();
            }
            else
                xmlReader.Read();

            // <printpdffile>u1050205book01.pdf</printpdffile>
            if (xmlReader.Name == "printpdffile")
            {
                // This field is optional and is detected by name; when absent, the same node is
                // taken as the XML source below.
                if (xmlReader.IsEmptyElement == false)
                {
                    xmlReader.Read();
                    CompoundObjectPDF = Path.Combine(CompoundObjectDirectory, xmlReader.ReadContentAsString());
                    xmlReader.ReadEndElement();
                }
                else
                    xmlReader.Read();
            }
            // <xmlSource>tmp/000042522_EAD/000042522.xml</xmlSource>
            if (xmlReader.IsEmptyElement == false)
            {
                xmlReader.Read();
                // The source element is identified only by its position, not its name.
                SourceXml = Path.Combine(CompoundObjectDirectory, xmlReader.ReadContentAsString());
                xmlReader.ReadEndElement();
            }
            else
                xmlReader.Read();
            // <xslSource>tmp/EAD-to-CONTENTdm-page-display-test.xsl</xslSource>
            while (xmlReader.Name != "cdmdocumentEAD")
            {
                // Every element up to the closing cdmdocumentEAD tag is taken as a stylesheet
                // name, so zero or more stylesheets are accepted.
                if (xmlReader.IsEmptyElement == false)
                {
                    xmlReader.Read();
                    p_SourceXsls.Add(Path.Combine(CompoundObjectDirectory, xmlReader.ReadContentAsString()));
                    xmlReader.ReadEndElement();
                }
                else
                    xmlReader.Read();
            }
        }

        #endregion

        #region Item page funtions
        /// <summary>
        /// Returns a page from an compound object by index
        /// </summary>
        /// <param name="index">index is zero based index</param>
        /// <returns>the Page for the requested index</returns>
        public virtual cdmCompoundObject.Page ReturnItem(UInt32 index)
        {
            // The index is unsigned, so this one comparison covers every out-of-range value,
            // including an empty page list where any index throws.
            if (index >= (UInt32)items.Count)
            {
                throw (new ArgumentOutOfRangeException(
                    String.Format(SOLRINOR.Resources.ErrorMessages.PageNoExist, index, this.PageCount)));
            }
            return items[(int)index];
        }
        #endregion

        /// <summary>
        /// ReadDocument parses the CPD file to get item descriptions - validation is not done on the item
        /// but a basic level of sanity checking is performed.
        /// </summary>
        /// <param name="doc">Empty Document object string for processing</param>
        protected override void ReadDocument(string xmlData, ItemMap[] itemMaps)
        {
            // Replaces the page list with the pages parsed from xmlData; the elements must appear
            // in exactly the order the ReadStartElement calls name them, or the reader throws.
            Trace.WriteLineIf(cdmItem.tsItemTrace.TraceInfo, "cdmEad::ReadDocument Entering");
            if (xmlData == null)
            {
                throw new System.ArgumentNullException("xmldata");
            }
            // Trimming removes leading whitespace that would otherwise precede the XML declaration
            // or root element.
            StringReader strReader = new StringReader(xmlData.Trim());

            // A fresh list is assigned before parsing, so an exception part way through leaves
            // only the pages read so far.
            items = new List<cdmCompoundObject.Page>();


            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ConformanceLevel = ConformanceLevel.Auto;
            settings.IgnoreWhitespace = true;
            settings.IgnoreComments = true;
            settings.CheckCharacters = true;

            XmlReader reader = XmlReader.Create(strReader, settings);

            // <cpd><type>Document-EAD</type>
            reader.MoveToContent();
            // The type value is read and discarded; DocumentType is not checked against it.
            reader.ReadStartElement("cpd");
            reader.ReadStartElement("type");
            reader.ReadString();
            reader.ReadEndElement();

            // <page><pagetitle>US</pagetitle><pagefile>1t.txt</pagefile><pageptr>tst1</pageptr></page>

            while (reader.IsStartElement())
            {
                string pageTitle;
                string pageFile;
                string pagePtr;
                // Each page must contain pagetitle, pagefile and pageptr in this order; the loop
                // ends at the first node that is not a start element, which is the closing cpd
                // tag.
                reader.ReadStartElement("page");
                reader.ReadStartElement("pagetitle");
                pageTitle = reader.ReadString();
                reader.ReadEndElement();
                reader.ReadStartElement("pagefile");
                pageFile = reader.ReadString();
                reader.ReadEndElement();
                reader.ReadStartElement("pageptr");
                pagePtr = reader.ReadString();
                reader.ReadEndElement();
                reader.ReadEndElement();
                cdmCompoundObject.Page page = new Page();
                // "+" marks a page held locally with no pointer, the same marker SaveDocument
                // writes for an empty CisoPtr.
                if (pagePtr == "+")
                {
                    // pageFile already holds the directory after this line, and the next line
                    // uses it as it is.
                    pageFile = Path.Combine(CompoundObjectDirectory, pageFile);
                    page.Item = new cdmItem(Collection, pageFile);
                    // The sidecar names are derived from the page file name; for example 1t.txt
                    // gives 1t.desc and icon1t.jpg in the object directory.
                    page.Item.MetadataFileName = Path.Combine(CompoundObjectDirectory, Path.GetFileNameWithoutExtension(pageFile) + ".desc");
                    page.Item.IconFileName = Path.Combine(CompoundObjectDirectory, "icon" + Path.GetFileNameWithoutExtension(pageFile) + ".jpg");
                }
                else
                {
                    // A page with a real pointer is built from its pointer, with this object
                    // passed as its parent.
                    page.Item = new cdmItem(Collection, pageFile, pagePtr, this);
                }


                page.Title = pageTitle;
                // Set for both kinds of page, so every page links back to this object.
                page.Item.CmpdParent = this;
                items.Add(page);
            }
        }
        /// <summary>
        /// Pages come only from ReadDocument; adding one traces an error and throws.
        /// </summary>
        public override void AddPage(Page pageItem)
        {
            Trace.WriteLineIf(cdmItem.tsItemTrace.TraceError,
                "cdmEad::AddPage This function is not supported");
            throw new NotImplementedException();
        }
        /// <summary>
        /// Removing a page likewise traces and throws.
        /// </summary>
        public override void DeletePage(cdmCompoundObject.Page pageToRemove)
        {
            Trace.WriteLineIf(cdmItem.tsItemTrace.TraceError,
                "cdmEad::DeletePage This function is not supported");
            throw new NotImplementedException();
        }

        #region Serialization routines
        /// <summary>
        /// Writes the fields the XmlReader constructor reads back by position, so the order of
        /// these elements must stay in step with that constructor.
        /// </summary>
        public override void SaveItemInfoXML(XmlTextWriter xmlWriter)
        {
            if (xmlWriter == null)
            {
                throw new System.ArgumentNullException("xmlWriter");
            }

            xmlWriter.WriteStartElement("cdmdocumentEAD", null);
            xmlWriter.WriteElementString("title", ReturnTitle());
            xmlWriter.WriteElementString("cisoptr", CisoPtr);

            // Creating the directory here also assigns it to the object, so saving has a side
            // effect when no directory was set yet.
            if (String.IsNullOrEmpty(CompoundObjectDirectory))
                CompoundObjectDirectory = CreateCompoundObjectDirectory();

            xmlWriter.WriteElementString("compoundobjectdirectory", CompoundObjectDirectory);
            // Only file names are written; the reader joins them back to compoundobjectdirectory.
            xmlWriter.WriteElementString("objectfilename", Path.GetFileName(ObjectFileName));
            xmlWriter.WriteElementString("metadatafilename", Path.GetFileName(MetadataFileName));
            xmlWriter.WriteElementString("iconfilename", Path.GetFileName(IconFileName));

            //Write the PDF filename of this compound object
            xmlWriter.WriteElementString("printpdffile", Path.GetFileName(CompoundObjectPDF));
            xmlWriter.WriteElementString("xmlsource", Path.GetFileName(SourceXml));
            //Write each XSL file used
            foreach (string xsl in SourceXsls)
            {
                // One element per stylesheet; the reader collects these until the closing tag.
                xmlWriter.WriteElementString("xslsource", Path.GetFileName(xsl));
            }

            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Saves the document to the document filename given in the constructor as an xml file
        /// </summary>
        /// <returns>void</returns>
        public override void SaveDocument()
        {
            // Writes the page list as a cpd file at ObjectFileName, replacing any existing file.
            Trace.WriteLineIf(cdmItem.tsItemTrace.TraceInfo, "cdmEad::SaveDocument Entering");
            // Save Document to xml file
            FileStream fs;
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = Encoding.UTF8;
            settings.Indent = true;
            settings.NewLineOnAttributes = true;
            settings.ConformanceLevel = ConformanceLevel.Document;

            try
            {
                // Defaults the name to the CisoPtr with a .cpd extension in the object directory;
                // for example pointer 0180m1 gives 0180m1.cpd.
                if (String.IsNullOrEmpty(ObjectFileName)) ObjectFileName = Path.Combine(CompoundObjectDirectory, String.Format("{0}.cpd", CisoPtr));
                fs = new FileStream(ObjectFileName, FileMode.Create);
            }
            catch (FileNotFoundException e)
            {
                Trace.WriteLineIf(cdmItem.tsItemTrace.TraceError, e.Message);
                // Only a missing-file error is traced before rethrowing; other errors from opening
                // pass up untraced.
                throw;
            }
            try
            {
                // The inner finally closes the writer and the outer one closes the stream, so both
                // are released even when writing fails.
                XmlWriter xmlDoc = XmlWriter.Create(fs, settings);
                try
                {
                    xmlDoc.WriteStartDocument();
                    xmlDoc.WriteStartElement("cpd");
                    xmlDoc.WriteElementString("type", DocumentType);

                    foreach (Page item in items)
                    {
                        xmlDoc.WriteStartElement("page");
                        xmlDoc.WriteElementString("pagetitle", item.Title);
                        // Only the file name is stored; ReadDocument rebuilds the full path for
                        // "+" pages from the object directory.
                        xmlDoc.WriteElementString("pagefile", Path.GetFileName(item.Item.ObjectFileName));
                        if (String.IsNullOrEmpty(item.Item.CisoPtr))
                            xmlDoc.WriteElementString("pageptr", "+");
                        else
                            xmlDoc.WriteElementString("pageptr", item.Item.CisoPtr);

                        xmlDoc.WriteEndElement();
                    }
                    xmlDoc.WriteEndElement();

                    xmlDoc.WriteEndDocument();
                }
                finally
                {
                    xmlDoc.Close();
                }
            }

            finally
            {
                fs.Close();
            }
        }
        #endregion
        /// <summary>
        /// Adds the XML source when set, then each stylesheet, after the base class's files.
        /// </summary>
        public override string[] GetFilesToUpload()
        {
            List<string> filesToUpload = new List<string>();

            filesToUpload.AddRange(base.GetFilesToUpload());
            if (String.IsNullOrEmpty(SourceXml) == false)
            {
                filesToUpload.Add(SourceXml);
            }
            foreach (string file in SourceXsls)
            {
                filesToUpload.Add(file);
            }
            return filesToUpload.ToArray();

        }
        /// <summary>
        /// Same files as GetFilesToUpload, with the source and stylesheets tagged as index data.
        /// </summary>
        public override CdmUploadFileType[] GetFilesToUploadSingleItem()
        {
            List<CdmUploadFileType> filesToUpload = new List<CdmUploadFileType>();

            filesToUpload.AddRange(base.GetFilesToUploadSingleItem());
            if (String.IsNullOrEmpty(SourceXml) == false)
            {
                filesToUpload.Add(new CdmUploadFileType(SourceXml, CdmUploadFileTypeEnum.IndexData));
            }
            foreach (string file in SourceXsls)
            {
                filesToUpload.Add(new CdmUploadFileType(file, CdmUploadFileTypeEnum.IndexData));
            }
            return filesToUpload.ToArray();

        }
        // This synchronization helper allows only one thread to call BeginCreateNewEAD at a time.
        static Object p_LockBeginCreate = new Object();
        /// <summary>
        /// Allows only one thread at a time inside EndCreateEAD.
        /// </summary>
        static Object p_LockEndCreate = new Object();

        #region AsynchBeginCreateNewPDF/AsyncEndCreateNewPPF

        /// <summary>
        /// Begins asynchronous creation of a new EAD compound object from an xml file
        /// and its formatting stylesheets
        /// </summary>
        /// <param name="fileToImport">Filename of the xml source for import</param>
        /// <param name="archiveItem">Boolean value switch to determine if the
        ///                           full resolution image will be archived</param>
        /// <param name="destinationDirectory">Temporary folder for import</param>
        /// <returns></returns>
        public static IAsyncResult BeginCreateNewEAD(AsyncCallback callback, string fileToImport, 
            string[] formattingXsls, cdmCollection coll, string destinationDirectory, bool archiveItem, 
            bool decorate, Object obj)
        {
            // Argument checks run on the caller's thread and throw immediately; formattingXsls is
            // not checked here, so a failure from it is only reported through EndCreateEAD.
            Trace.WriteLineIf(cdmItem.tsItemTrace.TraceInfo, "cdmEad::BeginCreateNewEAD Entering");
            //Mutex lock allows exclusive access to double buffer
            lock (p_LockBeginCreate)
            {
                //Validate Arguments
                if (fileToImport == null)
                    throw new System.ArgumentNullException("fileToImport");
                if (!File.Exists(fileToImport))
                    throw new System.IO.FileNotFoundException(
                        String.Format(SOLRINOR.Resources.ErrorMessages.FileNotFound, fileToImport));
                if (!Directory.Exists(destinationDirectory))
                    throw new System.IO.DirectoryNotFoundException(
                        String.Format(SOLRINOR.Resources.ErrorMessages.DirectoryNotFound, destinationDirectory));

                //Trace function
                Trace.WriteLineIf(cdmItem.tsItemTrace.TraceVerbose, 
                    string.Format("cdmEad::BeginCreateNewPDF fileToImport={0}", fileToImport));
                Trace.WriteLineIf(cdmItem.tsItemTrace.TraceVerbose, 
                    string.Format("cdmEad::BeginCreateNewPDF destinationDirectory={0}", destinationDirectory));
                Trace.WriteLineIf(cdmItem.tsItemTrace.TraceVerbose, 
                    string.Format("cdmEad::BeginCreateNewPDF archiveItem={0}", archiveItem));

                //Setup parameter object for cdmEad 
                RequestState state = new RequestState();
                // The order of this array is fixed: CreateEADProc reads the source file at index
                // 0, archiveItem at 2 and the stylesheets at 5.
                object[] passedParams = { fileToImport, obj, archiveItem, destinationDirectory, decorate, formattingXsls };
                state.Obj = passedParams;
                state.Obj2 = null;

                //Initialize object for processing
                cdmEad ead = new cdmEad(coll);

                // Set before queueing because CreateEADProc copies every file into this directory.
                ead.CompoundObjectDirectory = destinationDirectory;

                AsyncResult<cdmEad> result = new AsyncResult<cdmEad>(callback, state);  //Save callers parameters  
                // The work runs on a pool thread against this new instance; the caller receives
                // the result object to pass to EndCreateEAD.
                ThreadPool.QueueUserWorkItem(new WaitCallback(ead.CreateEADProc), result);

                return result;
            }
        }
        
        /// <summary>
        /// Receives what CreateEADProc passed to SetAsCompleted: the finished document or the
        /// exception it caught.
        /// </summary>
        public static cdmEad EndCreateEAD(IAsyncResult async)
        {
            Trace.WriteLineIf(cdmItem.tsItemTrace.TraceInfo, "cdmEad::EndCreateEAD Entering");
            //Mutex lock allows exclusive access to endInvoke
            lock (p_LockEndCreate)
            {
                AsyncResult<cdmEad> result = (AsyncResult<cdmEad>)async;
                cdmEad doc;

                doc = result.EndInvoke();
                return doc;
            }
        }

        /// <summary>
        /// Runs on a pool thread and completes the AsyncResult exactly once, with the document on
        /// success or the exception on any failure.
        /// </summary>
        private void CreateEADProc(object record)
        {
            Trace.WriteLineIf(cdmItem.tsItemTrace.TraceInfo, "cdmEad::CreateEADProc Entering");

            AsyncResult<cdmEad> result = (AsyncResult<cdmEad>)record;
            RequestState state = (RequestState)result.AsyncState;
            cdmEad doc = this;

            object[] passedParams = (object[])state.Obj;

            try
            {
                #region Validate Parameters
                String fileToImport = (string)(passedParams[0]); //filename
                // Checked again because the file may have changed since BeginCreateNewEAD
                // validated it.
                if (!File.Exists(fileToImport))
                    throw new FileNotFoundException(String.Format(SOLRINOR.Resources.ErrorMessages.FileNotFound, fileToImport), fileToImport);

                SourceXml = Path.Combine(CompoundObjectDirectory, Path.GetFileName(fileToImport));
                // File.Copy without overwrite throws if a file of that name is already in the
                // directory, which ends the import with that exception.
                File.Copy(fileToImport, SourceXml);

                string[] xSLs = (string[])passedParams[5];
                foreach (string xSL in xSLs)
                {
                    if (!File.Exists(xSL))
                        throw new FileNotFoundException(String.Format(SOLRINOR.Resources.ErrorMessages.FileNotFound,
                          xSL));
                    string sourceDestFileName = Path.Combine(CompoundObjectDirectory, Path.GetFileName(xSL));
                    // Existing stylesheet copies are reused rather than copied again, but the path
                    // is still added to the list.
                    if(!File.Exists(sourceDestFileName))
                        File.Copy(xSL, sourceDestFileName);
                    p_SourceXsls.Add(sourceDestFileName);
                }
                // Imported objects always use fixed names in their directory: index.cpd,
                // iconindex.jpg and index.desc.
                doc.ObjectFileName = Path.Combine(CompoundObjectDirectory, "index.cpd");
                doc.IconFileName = Path.Combine(CompoundObjectDirectory, "iconindex.jpg");
                this.MetadataFileName = Path.Combine(CompoundObjectDirectory, "index.desc");
                #endregion

                // Get the information about the metadata elements for this object
                System.IAsyncResult asyncResultGetMD = BeginGetMetadata(null, cdmMetadata.MetadataTypes.All, null);
                // Called right after the begin call, so the metadata is loaded before the template
                // is applied.
                EndGetMetadata(asyncResultGetMD);

                doc.ApplyTemplateCreator(fileToImport);

                bool archiveItem = (bool)passedParams[2];
                if (archiveItem)
                {
                    // When archiving is requested, the full-resolution field holds the value
                    // returned by the staging copy.
                    doc.FullResolutionField.FieldValue = cdmArchiveFileManager.CopyFullResToStaging(fileToImport);
                }

                //Save Metadata
                doc.MetadataFileName = Path.Combine(CompoundObjectDirectory, "index.desc");
                doc.SaveMetadata();

                string htmlItem = Path.Combine(CompoundObjectDirectory, "index.html");
                // An index.html in the directory, if present, is recorded as the object's
                // printable file.
                if (File.Exists(htmlItem))
                    doc.CompoundObjectPDF = htmlItem;

                result.SetAsCompleted(doc, false);
            }
            catch (Exception ex)
            {
                // Pass the exception to the end method.
                result.SetAsCompleted(ex, false);
            }
        }

        #endregion
    }

}
