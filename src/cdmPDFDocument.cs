using System;
using System.Text;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Diagnostics;
using System.Threading;
using SOLRINOR.Resources;
using OCLC.PDFWrapper;

namespace SOLRINOR
{
	/// <summary>
	/// This subclass of a compound object, defines a PDF document in CONTENTdm.
	/// </summary>
    [Serializable]
    class cdmPDFDocument : cdmCompoundObject
	{
		#region Member variables, constructors and destructor

		private const string GetPDFPage = "cgi-bin/showpdf.exe?CISODB={0}&CISOPTR={1}&CISOPAGE={2}";


        #endregion

        #region Public Properties

        /// <summary>
        /// This gets the page count of the document.
        /// </summary>
        public override int PageCount { get { return items.Count; } }

        #endregion

        #region Protected Properties

        /// <summary>
        /// This gets the document type for a PDF document.  Should be overridden if class is a derived class.
        /// </summary>
        protected virtual string DocumentType
        { get { return "Document-PDF"; } }

        #endregion

        #region Public Methods

        /// <summary>
        /// This constructor is called when a new object is to be created.
        /// </summary>
        /// <param name="collectionForItem">The collection initiating this object.</param>
        public cdmPDFDocument(cdmCollection collectionForItem)
            : base(collectionForItem)
        { }

        /// <summary>
        /// To be called from a cdmCollection object only.  This contructor passes a document configuration, 
		/// which includes the document format type and a collection of pages to reconstruct
		/// a document previously downloaded from CONTENTdm.
        /// </summary>
        /// <param name="coll">The collection fileter is to be constructed.  Cannot be null.</param>
        /// <param name="xmlReader">An open XmlReader holding the document properties.  Cannot be null.</param>
        public cdmPDFDocument(cdmCollection coll, XmlReader xmlReader)
            : base(coll, xmlReader)
        { }

        /// <summary>
        /// Given a page number, this function will return the page object.
        /// </summary>
        /// <remarks>This function is irrelevant for PDF files and is not used.</remarks>
        /// <param name="index"></param>
        /// <returns></returns>
        public virtual Page ReturnItem(uint index)
        {
            // Casting Count to uint lets a single comparison cover the range. Any index equal to
            // or above the page count throws.
            if ((uint)items.Count <= index)
                throw new ArgumentOutOfRangeException(string.Format(ErrorMessages.PageNoExist, index, PageCount));

            return items[(int)index];
        }

        /// <summary>
        /// This function will return the URL for the image served by CONTENTdm
        /// </summary>
        /// <returns> URL as a string </returns>
        public override string GetItemURL()
        {
            if (IsInCollection)
            {
                string url;
                // When metadata has been fetched and the permissions field is empty, the public
                // viewer path is used. In every other case, including metadata not yet fetched,
                // the admin path is used.
                if (MetadataFetched)
                {
                    if (string.IsNullOrEmpty(PermissionsField.FieldValue))
                    {
                        url = string.Format("{0}cgi-bin/showfile.exe?CISOROOT={1}&CISOPTR={2}&CISOMODE=print", Collection.serverURL, Collection.CollectionAlias, this.CisoPtr);
                    }
                    else
                    {
                        url = string.Format("{0}cgi-bin/admin/showfile.exe?CISOROOT={1}&CISOPTR={2}&CISOMODE=print", Collection.serverURL, Collection.CollectionAlias, this.CisoPtr);
                    }
                }
                else
                {
                    url = string.Format("{0}cgi-bin/admin/showfile.exe?CISOROOT={1}&CISOPTR={2}&CISOMODE=print", Collection.serverURL, Collection.CollectionAlias, this.CisoPtr);
                }
                return url;
            }
            else if (!string.IsNullOrEmpty(ObjectFileName))
                return ObjectFileName;

            return null;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// This reads an internal representation of an "item" and populates the instance data.
        /// </summary>
        /// <param name="xmlData">A string of Xml to be parsed.</param>
        /// <param name="itemMaps">An array of ItemMap specifying what data to expect.</param>
        /// <remarks>xmlData cannot be null.</remarks>
        protected override void ReadDocument(string xmlData, ItemMap[] itemMaps)
        {
            if (xmlData == null)
                throw new ArgumentNullException("xmldata");

            string pageTitle;
            string pageFilename;
            string pagePtr;
            Page pageItem;

            // Trimming removes leading white space, which would otherwise come before the XML
            // declaration and make it invalid.
            StringReader reader = new StringReader(xmlData.Trim());
            items = new List<Page>();

            //-------------------------------------------------
            // Create an XmlReader object with expected characteristics
            //-------------------------------------------------
            XmlReaderSettings xmlSettings = new XmlReaderSettings();
            xmlSettings.ConformanceLevel = ConformanceLevel.Auto;
            xmlSettings.IgnoreWhitespace = true;
            xmlSettings.IgnoreComments = true;

            XmlReader xmlReader = XmlReader.Create(reader, xmlSettings);

            xmlReader.MoveToContent();
            xmlReader.ReadStartElement("cpd");

            // Document type
            xmlReader.ReadStartElement("type");
            // The stored type is read past and not checked against DocumentType.
            xmlReader.ReadString();
            xmlReader.ReadEndElement();

            // Loop over each page
            while (xmlReader.IsStartElement())
            {
                xmlReader.ReadStartElement("page");
                // The emptiness test is made on the current node after the page start tag. An
                // empty title element is skipped with a single Read, and the title becomes the
                // empty string.
                if (!xmlReader.IsEmptyElement)
                {
                    xmlReader.ReadStartElement("pagetitle");
                    pageTitle = CONTENTdmWebAccess.UnescapeXml(xmlReader.ReadString());
                    xmlReader.ReadEndElement();
                }
                else
                {
                    xmlReader.Read();
                    pageTitle = string.Empty;
                }
                // Page filename
                if (!xmlReader.IsEmptyElement)
                {
                    xmlReader.ReadStartElement("pagefile");
                    pageFilename=xmlReader.ReadString();
                    xmlReader.ReadEndElement();
                }
                else
                {
                    xmlReader.Read();
                    pageFilename = string.Empty;
                }
                // Page pointer
                xmlReader.ReadStartElement("pageptr");
                pagePtr = xmlReader.ReadString();
                xmlReader.ReadEndElement();

                xmlReader.ReadEndElement();

                // Add page
                pageItem = new Page();
                pageItem.Title = pageTitle;
                // The page object looks for its files in this document's CompoundObjectDirectory,
                // so that directory must be set before the page list is read.
                pageItem.Item = new cdmPDFPage(Collection, pageFilename,pagePtr,this);
                pageItem.Item.CmpdParent = this;
                items.Add(pageItem);
            }  // while
        }

        /// <summary>
        /// Builds the page list from the page file at ObjectFileName, creating a page object,
        /// thumbnail and metadata for each entry, and then saves the list. Any existing pages are
        /// replaced.
        /// </summary>
        private void createPDFPages(PdfFile pdfFile, string srcFile)
        {
            Trace.WriteLineIf(tsItemTrace.TraceInfo, "cdmPDFDocument::createPDFPages Entering");

            string pageFilename;
            Page pageItem;
            int pageNumber = 0;
            int seriesNumber;
            string baseName;

            //-----------------------------------------------
            // Determine the names of files we will need and also
            // the page title generation.
            //-----------------------------------------------
            if (cdmProfile.Instance.PDFDocumentTitlePagesUsingSeries)
            {
                baseName = cdmProfile.Instance.PDFDocumentSeriesRoot;
                seriesNumber = cdmProfile.Instance.PDFDocumentSeriesBeginWith;
            }
            else
            {
                baseName = Path.GetFileNameWithoutExtension(srcFile);
                seriesNumber = cdmProfile.Instance.PDFDocumentFilenameSeriesBeginWith;
            }

            //-----------------------------------------------
            // Load the document with the appropriate pages
            //-----------------------------------------------
            string xmlData = File.ReadAllText(ObjectFileName);

            StringReader reader = new StringReader(xmlData.Trim());
            items = new List<Page>();

            //-------------------------------------------------
            // Create an XmlReader object with expected characteristics
            //-------------------------------------------------
            XmlReaderSettings xmlSettings = new XmlReaderSettings();
            xmlSettings.ConformanceLevel = ConformanceLevel.Auto;
            xmlSettings.IgnoreWhitespace = true;
            xmlSettings.IgnoreComments = true;

            XmlReader xmlReader = XmlReader.Create(reader, xmlSettings);

            xmlReader.MoveToContent();
            xmlReader.ReadStartElement("cpd");

            // Document type
            xmlReader.ReadStartElement("type");
            xmlReader.ReadString();
            xmlReader.ReadEndElement();

            // Loop over each page
            while (xmlReader.IsStartElement())
            {
                xmlReader.ReadStartElement("page");
                //---------------------------------------
                // For opening a PDF, we only care about the page file name
                // The title is generated based on series and the original
                // file name is overridden.  The page pointer is also overridden
                // and is not used.
                //---------------------------------------

                // Page Title
                xmlReader.ReadStartElement("pagetitle");
                xmlReader.ReadString();
                xmlReader.ReadEndElement();
                // Page filename
                xmlReader.ReadStartElement("pagefile");
                // Only the file name part of each page file is kept. The page title and pointer in
                // the file are read past but ignored, because titles come from the series counter
                // and the pointer is assigned later.
                pageFilename = Path.GetFileName(xmlReader.ReadString());
                xmlReader.ReadEndElement();
                // Page pointer
                xmlReader.ReadStartElement("pageptr");
                xmlReader.ReadString();
                xmlReader.ReadEndElement();

                xmlReader.ReadEndElement();

                // Add page
                pageItem = new Page();
                // Titles are the base name followed by the running series number, so with base
                // "Page" and a start of 1 the third page is titled "Page 3". The start value comes
                // from a different profile setting depending on which title mode is chosen.
                pageItem.Title = string.Format("{0} {1}", baseName, seriesNumber);
                // pageNumber starts at zero and goes up by one per page entry, so it is the
                // zero-based page index passed on for thumbnail and text extraction. This depends
                // on the page entries appearing in document order.
                pageItem.Item = cdmPDFPage.CreatePDFPage(Collection, pageFilename, this, pdfFile, 
                    pageItem.Title, pageNumber);
                pageNumber++;
                seriesNumber++;
                pageItem.Item.CmpdParent = this;
                items.Add(pageItem);
            }  // while
            //-------------------------------
            // Re-Save the cpd
            //-------------------------------
            this.SaveDocument();
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        /// <remarks>All PDF must go through the static method of this type.</remarks>
        public override void AddPage(Page pageItem)
        {
            Trace.WriteLineIf(tsItemTrace.TraceError, "cdmPDFDocument::AddPage This function is not supported");
            throw new NotImplementedException();

        }

        /// <summary>
        /// This is not supported for this object.
        /// </summary>
        /// <param name="pageToRemove"></param>
        public override void DeletePage(Page pageToRemove)
        {
            Trace.WriteLineIf(tsItemTrace.TraceError, "cdmPDFDocument::DeletePage This function is not supported");
            throw new NotImplementedException();
        }

        /// <summary>
        /// Saves the CPD file.  This will save the CPD file at ObjectFileName, if not null.  If ObjectFileName is null
		/// then the object will be saved to the CompoundObjectDirectory for this object with a name of
		/// the CisoPtr value.
        /// </summary>
        /// <remarks>The meatdata object file is not updated with this method.</remarks>
        public override void SaveDocument()
        {
            Trace.WriteLineIf(tsItemTrace.TraceInfo, "cdmPDFDocument::SaveDocument Entering");

            //----------------------------
            // Declare and instantiate our variables
            //----------------------------
            FileStream fileCPD;

            XmlWriterSettings options = new XmlWriterSettings();
            options.Encoding = Encoding.UTF8;
            options.Indent = true;
            options.NewLineOnAttributes = true;
            options.ConformanceLevel = ConformanceLevel.Document;

            // Created a compound object
            try
            {
                // When no file name has been given, the file is named after CisoPtr inside
                // CompoundObjectDirectory, and that name is stored for later saves.
                if (string.IsNullOrEmpty(ObjectFileName))
                    ObjectFileName = Path.Combine(CompoundObjectDirectory, string.Format("{0}.cpd", CisoPtr));
                // FileMode.Create truncates any existing file, so the whole page list is rewritten
                // each time.
                fileCPD = new FileStream(ObjectFileName, FileMode.Create);
            }
            catch (FileNotFoundException ex)
            {
                Trace.WriteLineIf(tsItemTrace.TraceError, ex.Message);
                throw;
            }

            try
            {
                // Set up an xml writer
                XmlWriter cpdWriter = XmlWriter.Create(fileCPD, options);

                try
                {
                    cpdWriter.WriteStartDocument();

                    cpdWriter.WriteStartElement("cpd");	// cpd

                    cpdWriter.WriteElementString("type", DocumentType);

                    foreach (Page item in this.items)
                    {
                        cpdWriter.WriteStartElement("page");

                        cpdWriter.WriteElementString("pagetitle", item.Title);
                        // Only the file name is stored, and readers join it with
                        // CompoundObjectDirectory.
                        cpdWriter.WriteElementString("pagefile", Path.GetFileName(item.Item.ObjectFileName));

                        // Pages that have no pointer yet are written with "+". cdmPDFPage treats
                        // "+" as the signal to name its metadata and icon files after the page
                        // file.
                        if (string.IsNullOrEmpty(item.Item.CisoPtr))
                            cpdWriter.WriteElementString("pageptr", "+");
                        else
                            cpdWriter.WriteElementString("pageptr", item.Item.CisoPtr);

                        cpdWriter.WriteEndElement();
                    }

                    cpdWriter.WriteEndElement();	// cpd

                    cpdWriter.WriteEndDocument();
                }
                finally
                {
                    // The writer is closed before the stream so that buffered output reaches the
                    // file first.
                    cpdWriter.Close();
                }
            }
            finally
            {
                fileCPD.Close();
            }
        }

        private static object p_LockBeginCreate=new object();   //!< Used to implement thread safety in the BeginCreateNewPDF method

        /// <summary>
		/// This method must be called to create compound object for PDF as this method will 
		/// assist in linearizing the opening of the PDF.  This method begins the linearized
		/// generation asynchronously.  The linearized operation is optional.
		/// </summary>
		/// <param name="callback">A callback method to be called when the operation has completed.</param>
		/// <param name="fileToImport">A full path to the PDF file to import.  This file must exist.</param>
		/// <param name="coll">The cdmCollection to which to add this PDF.</param>
		/// <param name="destinationDirectory">The directory into which to put the resultant CPD and related template collateral.</param>
		/// <param name="archiveItem">True if the item is to be archived in the archive manager, otherwise false.</param>
		/// <param name="decorate">True if the item is to be decorated, otherwise false.</param>
		/// <param name="obj">An object to be returned to the GC at the end of the creation.</param>
		/// <returns>An IAsyncResult on which to call the End method.</returns>
		public static IAsyncResult BeginCreateNewPDF(AsyncCallback callback, string fileToImport,
				cdmCollection coll, string destinationDirectory, bool archiveItem, bool decorate, object obj)
		{
			Trace.WriteLineIf(tsItemTrace.TraceInfo, "cdmPDFDocument::BeginCreateNewPDF Entering");
			
			// The lock only covers the argument checks and the queueing. The import itself runs
			// afterwards on a thread pool thread, outside the lock.
			lock (p_LockBeginCreate)
			{
				if (callback == null)
					throw new ArgumentNullException("callback");

				if (fileToImport == null)
					throw new ArgumentNullException("fileToImport");

				if (!File.Exists(fileToImport))
					throw new FileNotFoundException(string.Format(ErrorMessages.FileNotFound, fileToImport));

				// destinationDirectory is checked here, but the worker writes into a newly created
				// compound object directory instead.
				if(!Directory.Exists(destinationDirectory))
					throw new DirectoryNotFoundException(string.Format(ErrorMessages.DirectoryNotFound, destinationDirectory));
				

				Trace.WriteLineIf(tsItemTrace.TraceVerbose, string.Format("cdmPDFDocument::BeginCreateNewPDF fileToImport={0}", fileToImport));
				Trace.WriteLineIf(tsItemTrace.TraceVerbose,string.Format("cdmPDFDocument::BeginCreateNewPDF destinationDirectory={0}", destinationDirectory));
				Trace.WriteLineIf(tsItemTrace.TraceVerbose, string.Format("cdmPDFDocument::BeginCreateNewPDF archiveItem={0}",archiveItem));
				
				RequestState ar = new RequestState();

				// Order matters because CreatePDFProc reads by position: 0 file, 1 obj, 2 archive
				// flag, 3 directory, 4 decorate, and 5 metadata file when present.
				ar.Obj=new object[]{fileToImport,obj,archiveItem,destinationDirectory, decorate};
				ar.Obj2=null;

				cdmPDFDocument doc = new cdmPDFDocument(coll);

				AsyncResult<cdmPDFDocument> retval = new AsyncResult<cdmPDFDocument>(callback, ar);
				ThreadPool.QueueUserWorkItem(new WaitCallback(doc.CreatePDFProc), retval);

				return retval;
			}
		}
        /// <summary>
        /// This method must be called to create compound object for PDF as this method will 
        /// assist in linearizing the opening of the PDF.  This method begins the linearized
        /// generation asynchronously.  The linearized operation is optional.
        /// </summary>
        /// <param name="callback">A callback method to be called when the operation has completed.</param>
        /// <param name="fileToImport">A full path to the PDF file to import.  This file must exist.</param>
        /// <param name="coll">The cdmCollection to which to add this PDF.</param>
        /// <param name="metaFile">A full path to the metadata file to import. This file must exist</param>
        /// <param name="destinationDirectory">The directory into which to put the resultant CPD and related template collateral.</param>
        /// <param name="archiveItem">True if the item is to be archived in the archive manager, otherwise false.</param>
        /// <param name="decorate">True if the item is to be decorated, otherwise false.</param>
        /// <param name="obj">An object to be returned to the GC at the end of the creation.</param>
        /// <returns>An IAsyncResult on which to call the End method.</returns>
        public static IAsyncResult BeginCreateNewPDF(AsyncCallback callback, string fileToImport,
                cdmCollection coll, string metaFile, string destinationDirectory, bool archiveItem, bool decorate, object obj)
        {
            Trace.WriteLineIf(tsItemTrace.TraceInfo, "cdmPDFDocument::BeginCreateNewPDF Entering");

            lock (p_LockBeginCreate)
            {
                if (callback == null)
                    throw new ArgumentNullException("callback");

                if (fileToImport == null)
                    throw new ArgumentNullException("fileToImport");

                if (!File.Exists(fileToImport))
                    throw new FileNotFoundException(string.Format(ErrorMessages.FileNotFound, fileToImport));

                if (!Directory.Exists(destinationDirectory))
                    throw new DirectoryNotFoundException(string.Format(ErrorMessages.DirectoryNotFound, destinationDirectory));


                Trace.WriteLineIf(tsItemTrace.TraceVerbose, string.Format("cdmPDFDocument::BeginCreateNewPDF fileToImport={0}", fileToImport));
                Trace.WriteLineIf(tsItemTrace.TraceVerbose, string.Format("cdmPDFDocument::BeginCreateNewPDF destinationDirectory={0}", destinationDirectory));
                Trace.WriteLineIf(tsItemTrace.TraceVerbose, string.Format("cdmPDFDocument::BeginCreateNewPDF archiveItem={0}", archiveItem));
                Trace.WriteLineIf(tsItemTrace.TraceVerbose, string.Format("cdmPDFDocument::BeginCreateNewPDF metaFile={0}", metaFile));

                RequestState ar = new RequestState();

                // This overload only runs when the profile enables PDF conversion. Otherwise it
                // throws before any work is queued.
                if (cdmProfile.Instance.ConvertPDF)
                {
                    // A six-element array is what tells the worker that a metadata file was
                    // supplied.
                    ar.Obj = new object[] { fileToImport, obj, archiveItem, destinationDirectory, decorate, metaFile };
                    cdmPDFDocument doc = new cdmPDFDocument(coll);
                    AsyncResult<cdmPDFDocument> retval = new AsyncResult<cdmPDFDocument>(callback, ar);
                    ThreadPool.QueueUserWorkItem(new WaitCallback(doc.CreatePDFProc), retval);
                    return retval;
                }
                else
                {
                    throw new InvalidOperationException("PDF convert document should not have been called.");
                }
            }
        }

        /// <summary>
		/// Called to called after the client has finished creating
		/// a new document.  Will return the result of the create.
		/// </summary>
		/// <param name="async">The result returned from BeginCreateNewPDF</param>
		/// <returns>An cdmPDFDocument created from the IAsyncResult.</returns>
		public static cdmPDFDocument EndCreatePDF(IAsyncResult async)
		{
			Trace.WriteLineIf(tsItemTrace.TraceInfo, "cdmPDFDocument::EndCreatePDF Entering");
			lock (p_LockEndCreate)
			{
				// The argument must be the object returned by BeginCreateNewPDF, otherwise the
				// cast throws. EndInvoke returns the new document, or throws the exception the
				// worker stored.
				AsyncResult<cdmPDFDocument> ar = (AsyncResult<cdmPDFDocument>)async;
				return ar.EndInvoke();
			}
		}

        private static object p_LockEndCreate=new object(); //!< Used to lock the EndCreatePDF to provide thread safety

        /// <summary>
        /// Runs on a thread pool thread. Every exception is caught and handed to the async result,
        /// so the caller only sees failures through EndCreatePDF.
        /// </summary>
        private void CreatePDFProc(object record)
		{
			Trace.WriteLineIf(tsItemTrace.TraceInfo, "cdmPDFDocument::CreatePDFProc Entering");
			
			AsyncResult<cdmPDFDocument> ar = (AsyncResult<cdmPDFDocument>)record;
			RequestState rState = (RequestState)ar.AsyncState;
			object[] args = (object[])rState.Obj;
            cdmPDFDocument pdfDoc = this;

            string metaDataFile = null;

            PdfFile pdfFile = null;
            try
            {
			try{
				string fileToImport = (string)args[0];

				// The file is checked again because it may have been removed between queueing and
				// running.
				if (!File.Exists(fileToImport))
					throw new FileNotFoundException(string.Format(ErrorMessages.FileNotFound,fileToImport),
						fileToImport);

				bool archiveFile = (bool)args[2];
				// Each import gets its own new directory, and all generated files are written into
				// it.
				CompoundObjectDirectory=cdmCompoundObject.CreateCompoundObjectDirectory();
				string destinationDirectory = CompoundObjectDirectory;

                // Decorate or not? That is the question
                bool decorate = (bool)args[4];

                if (args.Length == 6)
                {
                    metaDataFile = (string)args[5];

                    // Generate some errors if the metadata cupboard is bare
                    if (!File.Exists(metaDataFile))
                        throw new FileNotFoundException(
                            string.Format("Metadata file, {0}, specified but is not found.", metaDataFile),
                            metaDataFile);
                }

				// Copy the source file to the destination
                string PDFFile = Path.Combine(destinationDirectory, "index.pdf");
                // File.Copy throws if index.pdf already exists, which relies on the directory
                // being new.
                File.Copy(fileToImport, PDFFile);
                try
                {
                    // A read-only source would produce a read-only copy. Failing to clear the flag
                    // is tolerated.
                    cdmItem.UnSetReadOnlyAttribute(PDFFile);
                }
                catch (UnauthorizedAccessException)
                {
                    // Do nothing we just failed to remove readonly
                }
                this.CompoundObjectPDF = PDFFile;

				// Create a compound object of the index.pdf
				string cpdFile = Path.Combine(destinationDirectory,"index.cpd");
				pdfFile = new PdfFile(PDFFile);
				pdfFile.BuildCompoundObject(cpdFile);
				// ObjectFileName must be set before createPDFPages runs, because that method reads
				// the page list from it.
				pdfDoc.ObjectFileName = cpdFile;

                // Create the pages
                createPDFPages(pdfFile, fileToImport);

				// Create a thumbnail of the first page of the object
				string iconFile = Path.Combine(destinationDirectory, "icon" + Path.GetFileNameWithoutExtension(PDFFile) + ".jpg");
                bool mappedThumb;
                cdmThumbnailCreator.GenerateThumbnail(PDFFile, iconFile, out mappedThumb);
                // We were not able to create the thumbnail, warn the client
                if (!mappedThumb)
                    rState.Warnings.Add(
                        string.Format(ErrorMessages.WarningNoGenerateThumbnail, Path.GetFileName(fileToImport)));

				pdfDoc.IconFileName = iconFile;

                // Were we given a metadata file?
				if (null != metaDataFile)
				{
                    //--------------------------------------
                    // Copy the file to this document's metadata file
                    //--------------------------------------
                    MetadataFileName = metaDataFile;
                    // Read the metadata file
                    IAsyncResult async = BeginGetMetadata(null, cdmMetadata.MetadataTypes.All, null);
                    // The call waits here, so the metadata is loaded before the template is
                    // applied.
                    EndGetMetadata(async);
                    try
                    {
                        pdfDoc.ApplyTemplateCreator(fileToImport);
                    }
                    catch (PdfLibraryException ex)
                    {
                        rState.Warnings.Add(string.Format(ErrorMessages.WarningUnableToApplyTemplate,
                            fileToImport, ex.Message));
                    }
                }
                // No metadata file provided, just create the description
                else
                {
                    try
                    {
                        pdfDoc.ApplyTemplateCreator(Path.GetFileNameWithoutExtension(fileToImport), fileToImport);
                    }
                    catch (PdfLibraryException ex)
                    {
                        rState.Warnings.Add(string.Format(ErrorMessages.WarningUnableToApplyTemplate, 
                            fileToImport, ex.Message));
                    }
                }

				// Set the metadata file name for this document
                pdfDoc.MetadataFileName = Path.Combine(destinationDirectory,
						Path.GetFileNameWithoutExtension(cpdFile) + ".desc");
				
				// Are we archiving this file, put it into the staging area so it is ready for archiving
                if (archiveFile)
                    pdfDoc.FullResolutionField.FieldValue=cdmArchiveFileManager.CopyFullResToStaging(fileToImport);

				// Save the metadata file info
				pdfDoc.SaveMetadata();

				// Completion is reported before the finally block disposes pdfFile.
				ar.SetAsCompleted(pdfDoc, false);
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(tsItemTrace.TraceError, string.Format("cdmPDFDocument::CreatePDFProc {0}",ex.Message));
				ar.SetAsCompleted(ex, false);
			}
            }
			finally
            {
                // The PDF handle is released whether or not the import succeeded.
                if (null != pdfFile)
                    pdfFile.Dispose();
            }
        }

        #endregion

    }
}
