#region usings

using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Threading;
using System.Diagnostics;
using System.Security.Permissions;
using CONTENTdm.Interfaces;
using System.ComponentModel;
using System.Xml;
using SOLRINOR.Localization;
using System.Collections.Generic;
using SOLRINOR.Resources;

#endregion usings

namespace SOLRINOR
{
    /// <summary>
    /// A document with multiple sub-items.
    /// </summary>
    [Serializable]
    public abstract class cdmCompoundObject : cdmItem
    {
        private const int MaximumNumberOfPages = 10000;

        /// <summary>
        /// The maximumn value allowed for a page title for both Monograph and Document.
        /// </summary>
        public const int MaximumCharactersInPageTitle = 256;

        public delegate void PageAddedDelegate();           
        /// <summary>
        /// Handlers are not serialized, so after deserialization the event has no subscribers and
        /// must be wired up again.
        /// </summary>
        [NonSerialized]
        private PageAddedDelegate onPageAdded;                  
        public event PageAddedDelegate OnPageAdded               
        {                                                        
            // The add loop retries until CompareExchange confirms that no other thread changed
            // onPageAdded between the read and the write. This way two subscribers added at the
            // same time are both kept.
            add {                                                
                PageAddedDelegate temp = onPageAdded;            
                PageAddedDelegate comparand;                     
                do {                                             
                    comparand = temp;                            
                    PageAddedDelegate newValue = (PageAddedDelegate)Delegate.Combine(comparand, value); 
                    temp = System.Threading.Interlocked.CompareExchange<PageAddedDelegate>(ref onPageAdded, newValue, comparand); 
                } while (temp != comparand);                    
            }                                                   
            // The same compare-and-retry loop as add, so that removing a handler cannot lose a
            // handler added concurrently.
            remove {                                            
                PageAddedDelegate temp = onPageAdded;           
                PageAddedDelegate comparand;                    
                do {                                            
                    comparand = temp;                           
                    PageAddedDelegate  newValue = (PageAddedDelegate)Delegate.Remove(comparand, value); 
                    temp = System.Threading.Interlocked.CompareExchange<PageAddedDelegate>(ref onPageAdded, newValue, comparand); 
                } while (temp != comparand);                   
            }                                                   
        }                                                       

        public delegate void PageDeletedDelegate();
        [NonSerialized]
        private PageDeletedDelegate onPageDeleted;
        public event PageDeletedDelegate OnPageDeleted
        {
            // The add loop retries until onPageDeleted is unchanged between read and swap, so
            // concurrent subscriptions are not lost.
            add {
                PageDeletedDelegate temp = onPageDeleted;
                PageDeletedDelegate comparand;
                do {
                    comparand = temp;
                    PageDeletedDelegate newValue = (PageDeletedDelegate)Delegate.Combine(comparand, value);
                    temp = System.Threading.Interlocked.CompareExchange<PageDeletedDelegate>(ref onPageDeleted, newValue, comparand);
                } while (temp != comparand);
            }
            // The same compare-and-retry loop as add, for safe concurrent removal.
            remove {
                PageDeletedDelegate temp = onPageDeleted;
                PageDeletedDelegate comparand;
                do {
                    comparand = temp;
                    PageDeletedDelegate  newValue = (PageDeletedDelegate)Delegate.Remove(comparand, value);
                    temp = System.Threading.Interlocked.CompareExchange<PageDeletedDelegate>(ref onPageDeleted, newValue, comparand);
                } while (temp != comparand);
            }
        }

        [NonSerialized]
        protected ArrayList articles;

        [NonSerialized]
        private volatile bool p_CompoundObjectLoaded;

        private volatile bool p_LoadingCompoundObject;

        private string p_CompoundObjectDirectory;

        private string p_CompoundObjectPDF;

        [NonSerialized]
        protected List<Page> items;

        /// <summary>
        /// Gets the number of pages in this compound object.
        /// </summary>
        public abstract override int PageCount
        {
            get;
        }

        /// <summary>
        /// Gets an array of the pages that makes up this compound object.
        /// </summary>
        public Page[] Pages
        {
            get
            {
                if (this.items == null) { return null; }
                // This returns a copy, so changing the array does not change the page list.
                return this.items.ToArray();
            }
        }

        /// <summary>
        /// Gets the type of this compound object.
        /// </summary>
        public CompoundObjectType GetCompoundObjectType
        {
            get
            {
                if (this is cdmDocument) { return CompoundObjectType.Document; }
                if (this is cdmMonograph) { return CompoundObjectType.Monograph; }
                if (this is cdmPictureCube) { return CompoundObjectType.PictureCube; }
                if (this is cdmPostCard) { return CompoundObjectType.Postcard; }
                if (this is cdmPDFDocument) { return CompoundObjectType.PDFDocument; }
				if (this is cdmEad) { return CompoundObjectType.EADDocument; }
                // This is reached only by a subclass not listed above.
                throw new ApplicationException();
            }
        }

        /// <summary>
        /// Gets or set the current item.  For a monograph, it is the topmost page currently selected.
        /// </summary>
        public Page CurrentItem
        {
            get { return this.p_currentItem; }
            set { this.p_currentItem = value; }
        }

        [NonSerialized]
        protected Page p_currentItem;

        /// <summary>
        /// Gets true if this compound object has either an XML file or an associated
        /// ISO object.
        /// </summary>
        public bool CompoundObjectLoaded
        {
            get { return this.p_CompoundObjectLoaded; }
            protected set { this.p_CompoundObjectLoaded = value; }
        }

        /// <summary>
        /// A boolean value indicating if a thread is currently getting the compound object.
        /// </summary>
        public bool LoadingCompoundObject
        {
            get
            {
                return p_LoadingCompoundObject;
            }
            protected set
            {
                p_LoadingCompoundObject = value;
            }
        }

        /// <summary>
        /// Gets or sets the directory containing the compound object.
        /// </summary>
        public string CompoundObjectDirectory
        {
            get { return this.p_CompoundObjectDirectory; }
            set
            {
                // An empty string is accepted without a directory check and clears the directory.
                if (value == null)
                { throw new ArgumentNullException(); }
                if (value.Length == 0)
                {
                    this.p_CompoundObjectDirectory = "";
                    return;
                }
                if (!Directory.Exists(value))
                {
                    throw new System.IO.DirectoryNotFoundException(
                        String.Format("Compound object directory '{0}' does not exist.", value));
                }
                this.p_CompoundObjectDirectory = value;
            }
        }


        /// <summary>
        /// Gets the local folder of the compound object.
        /// </summary>
        public override string LocalCDOCfolder
        {
            get
            {
                return CompoundObjectDirectory;
            }
            set
            {
                base.LocalCDOCfolder = value;
            }
        }


        /// <summary>
        /// Get and sets the name of the PDF printable file.
        /// </summary>
        public string CompoundObjectPDF
        {
            get
            {
                // A null file name is returned as an empty string, so callers only need to test
                // for empty.
                if (this.p_CompoundObjectPDF == null)
                {
                    return "";
                }
                return this.p_CompoundObjectPDF;
            }
            set
            {
                this.p_CompoundObjectPDF = value;
            }
        }

        protected abstract void ReadDocument(string xmlData, ItemMap[] itemMaps);

        /// <summary>
        /// Adds a page to this compound object.  The page is assumed to be already
        /// moved to this object's directory.
        /// </summary>
        /// <param name="pageItem">The item to add.</param>
        public abstract void AddPage(Page pageItem);

        /// <summary>
        /// Deletes a page from the compound object.
        /// </summary>
        /// <param name="pageItem">The page to delete.</param>
        public abstract void DeletePage(Page pageItem);

        /// <summary>
        /// Saves the document.
        /// </summary>
        public abstract void SaveDocument();

        /// <summary>
        /// Creates a compound object
        /// </summary>
        /// <param name="coll">the cdmCollection</param>
        public cdmCompoundObject(cdmCollection coll)
            : base(coll)
        {
            this.CompoundObjectLoaded = false;
            this.LoadingCompoundObject = false;
            this.items = new List<Page>();
        }

        /// <summary>
        /// Creates a compound object based on an XmlReader for a local compound object XML file.
        /// </summary>
        /// 
        /// <exception cref="System.ArgumentNullException">coll or xmlReader are null.</exception>
        /// <param name="coll">the cdmCollection</param>
        /// <param name="xmlReader">XmlReader</param>
        public cdmCompoundObject(cdmCollection coll, System.Xml.XmlReader xmlReader)
            : base(coll)
        {
            if (coll == null) { throw new ArgumentNullException("cdmCollection coll"); }
            if (xmlReader == null) { throw new ArgumentNullException("XmlReader xmlReader"); }

            this.CompoundObjectLoaded = false;
            this.LoadingCompoundObject = false;
            ObjectFileName = "";
            IconFileName = "";
            
            // The reader must follow the element order that SaveItemInfoXML writes: title,
            // cisoptr, compoundobjectdirectory, objectfilename, metadatafilename, iconfilename,
            // then an optional printpdffile. The first two reads move past the start of the
            // enclosing element onto the title.
            xmlReader.Read();
            xmlReader.Read();
            // The title text is read and discarded. An empty element such as <title/> needs only
            // one Read to pass it.
            if (!xmlReader.IsEmptyElement) {
                xmlReader.Read();
                xmlReader.Read();
                xmlReader.ReadContentAsString();
                xmlReader.ReadEndElement();
            }
            else { xmlReader.Read(); }
            // The cisoptr element, with the same empty-element handling.
            if (!xmlReader.IsEmptyElement) {
                xmlReader.Read();
                CisoPtr = xmlReader.ReadContentAsString();
                xmlReader.ReadEndElement();
            }
            else { xmlReader.Read(); }

            // The directory must be read before the file names below, because each file name is
            // combined with it. The setter throws if the directory does not exist on disk.
            if (!xmlReader.IsEmptyElement) {
                xmlReader.Read();
                CompoundObjectDirectory = xmlReader.ReadContentAsString();
                xmlReader.ReadEndElement();
            }
            else { xmlReader.Read(); }
            if (!xmlReader.IsEmptyElement) {
                xmlReader.Read();
                ObjectFileName = Path.Combine(CompoundObjectDirectory, xmlReader.ReadContentAsString());
                xmlReader.ReadEndElement();
            }
            else
            { 
                xmlReader.Read(); 
            }

            if (!xmlReader.IsEmptyElement) {
                xmlReader.Read();
                string s = xmlReader.ReadContentAsString();
                MetadataFileName = Path.Combine(CompoundObjectDirectory, s);
                xmlReader.ReadEndElement();
            }
            else { xmlReader.Read(); }
            if (!xmlReader.IsEmptyElement) {
                xmlReader.Read();
                IconFileName = Path.Combine(CompoundObjectDirectory, xmlReader.ReadContentAsString());
                xmlReader.ReadEndElement();
            }
            else { xmlReader.Read(); }
            // The printpdffile element is optional, so it is only consumed when the reader is
            // positioned on it.
            if (xmlReader.Name == "printpdffile")
            {
                if (!xmlReader.IsEmptyElement)
                {
                    xmlReader.Read();
                    CompoundObjectPDF = Path.Combine(CompoundObjectDirectory, xmlReader.ReadContentAsString());
                    xmlReader.ReadEndElement();
                   
                }
                else
                {
                    xmlReader.Read();
                }
            }
        }

        /// <summary>
        /// Gets url reference for a cdmCompoundObject.
        /// </summary>
        /// <returns>string of the reference Uri.</returns>
        public override string GetReferenceUri()
        {
            if (!IsInCollection)
                return base.GetReferenceUri(); ;

            string strUrl = "";

            if (string.IsNullOrEmpty(Collection.server.Version))
                strUrl = base.GetReferenceUri();

            // set the url the old style
            else if ("5" == Collection.server.Version.Substring(0, 1))
                strUrl = base.GetReferenceUri();
            else // new style url
                strUrl = string.Format("{0}cdm/compoundobject/collection{1}/id/{2}", 
                                        Collection.server.WebSiteUrl, 
                                        Collection.CollectionAlias, 
                                        CisoPtr);

            return strUrl;
        }


        /// <summary>
        /// Makes the selected page the current item.
        /// </summary>
        /// <param name="itemSelected"></param>
        public void OnPageSelected(Page itemSelected)
        {
            this.CurrentItem = itemSelected;
        }

        /// <summary>
        /// Returns the path of a new directory for a compound object guaranteed to be
        /// unique and to be within the current profile location.  The directory is
        /// created and the path is returned.
        /// </summary>
        /// <returns>The path of the created directory.</returns>
        public static string CreateCompoundObjectDirectory()
        {
            string CompoundObjectDirectory;
            // The lock covers both the existence check and the creation. Without it, two callers
            // could pick the same unused number and share one directory.
            lock(CreateCompoundObjectDirectoryLock)
            {
                CompoundObjectDirectory = Path.Combine(cdmProfile.Instance.ProfileLocation, GetUniqueNumber());
                while (Directory.Exists(CompoundObjectDirectory))                    
                {
                    CompoundObjectDirectory = Path.Combine(cdmProfile.Instance.ProfileLocation, GetUniqueNumber());
                }
                Directory.CreateDirectory(CompoundObjectDirectory);
            }
            return CompoundObjectDirectory;
        }

        /// <summary>
        /// Begins the process to perform OCR of the pages.
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="createPDF"></param>
        /// <param name="progressDialog"></param>
        /// <returns></returns>
        public IAsyncResult BeginPerformOCR(AsyncCallback callback, bool createPDF, IProgress progressDialog)
        {

            // Pages returns a copy, so the pages to OCR are fixed at call time. Pages added later
            // are not processed.
            object[] asyncState = { this.Pages, createPDF, progressDialog };
            AsyncResultNoResult retVal = new AsyncResultNoResult(callback, asyncState);
            ThreadPool.QueueUserWorkItem(new WaitCallback(PerformOCRProc), retVal);
            return retVal;
        }

        public IAsyncResult BeginPerformOCR(AsyncCallback callback, Page[] pagesToOCR, IProgress progressDialog)
        {
            // When explicit pages are given, no PDF is built.
            object[] asyncState = { pagesToOCR, false,  progressDialog };
            AsyncResultNoResult retVal = new AsyncResultNoResult(callback, asyncState);

            ThreadPool.QueueUserWorkItem(new WaitCallback(PerformOCRProc), retVal);
            return retVal;
        }

        /// <summary>
        /// End performing OCR.
        /// </summary>
        /// <param name="asyncParam"></param>
        public void EndPerformOCR(IAsyncResult asyncParam)
        {
            AsyncResultNoResult ar = (AsyncResultNoResult) asyncParam;
            ar.EndInvoke();
        }

        private void PerformOCRProc(object obj)
        {
            AsyncResultNoResult ar = (AsyncResultNoResult)obj;
            try
            {
                object[] asyncState = (object[])ar.AsyncState;
                Page[] pagesToOCR = (Page[])asyncState[0];
                bool createPDF = (bool)asyncState[1];
                IProgress progressDialog = (IProgress)asyncState[2];
                // Only image pages are OCR'd. Other item types are skipped silently and do not
                // advance the progress count.
                foreach (Page page in pagesToOCR)
                {
                    if (page.Item is cdmImage)
                    {
                        ((cdmImage)page.Item).PerformOcr(CompoundObjectDirectory);
                        // A true result from UpdateProgressItems means the user cancelled. The
                        // exception stops the remaining pages and is passed to ar by the catch
                        // below.
                        if (progressDialog != null && progressDialog.UpdateProgressItems())
                        {
                            throw new AbortOperationException(String.Format(ErrorMessages.CancelDuetoOCRPageCount, page.Item.Title), true);
                        }
                    }
                }

                if (createPDF)
                {
                    // The PDF is always written as index.pdf in the object's directory,
                    // overwriting any earlier one, and it becomes CompoundObjectPDF.
                    string strFileName = System.IO.Path.Combine(CompoundObjectDirectory, "index.pdf");
                    dmOCRWrapper.Instance.CreatePDF(strFileName, this, cdmProfile.Instance.PDFQuality);
                    this.CompoundObjectPDF = strFileName;
                }
                ar.SetAsCompleted(null, false);
            }
            catch (Exception e)
            {
                ar.SetAsCompleted(e, false);
            }
        }

        /// <summary>
        /// Returns the URL used to view this cdmCompoundObject on the web.
        /// </summary>
        /// <returns></returns>
        public override string GetItemURL()
        {
            // Order of preference: the printable PDF, then the local object file when there is no
            // cisoptr, then a server URL.
            if (!string.IsNullOrEmpty(CompoundObjectPDF))
            {
                return CompoundObjectPDF;
            }
            // the rest is processed if we do not have derivatives
            if (string.IsNullOrEmpty(CisoPtr))
            {
                return ObjectFileName;
            }

            string strUrl;
            // don't append admin if restricted
            // if we don't know the permission, then always append admin just to be sure
            if (this.MetadataFetched)
            {
                if (string.IsNullOrEmpty(this.PermissionsField.FieldValue))
                {
                    strUrl = string.Format("{0}cgi-bin/showfile.exe?CISOROOT={1}&CISOPTR={2}&CISOMODE=print", Collection.serverURL, Collection.CollectionAlias, CisoPtr);
                }
                else
                {
                    strUrl = string.Format("{0}cgi-bin/admin/showfile.exe?CISOROOT={1}&CISOPTR={2}&CISOMODE=print", Collection.serverURL, Collection.CollectionAlias, CisoPtr);
                }
            }
            else
            {
                strUrl = string.Format("{0}cgi-bin/admin/showfile.exe?CISOROOT={1}&CISOPTR={2}&CISOMODE=print", Collection.serverURL, Collection.CollectionAlias, CisoPtr);
            }
            return strUrl;
        }


        /// <summary>
        /// Begin to retrieving cdm file description for the compound object.
        /// </summary>
        /// <param name="callback">The asynchronous callback.</param>
        /// <param name="obj">Not used.</param>
        /// <returns>The asynchronous call.</returns>
        /// <exception cref="System.ApplicationException">no valid cisoptr or objectfildname exists.</exception>
        public IAsyncResult BeginGetCompoundObject(AsyncCallback callback,
            object obj)
        {

            RequestState state = new RequestState();
            AsyncResultNoResult retVal = new AsyncResultNoResult(callback, state);
            // This waits in 500 ms steps until another load finishes. The flag is cleared by
            // EndGetCompoundObject, or below when starting the request fails.
            while (LoadingCompoundObject == true)
            {
                Thread.Sleep(500);
            }
            LoadingCompoundObject = true;
            state.Obj = obj;
            // A local object file takes precedence over fetching from the server.
            if (0 < ObjectFileName.Length)
            {
                try
                {
                    FileStream fileStream = new FileStream(ObjectFileName, FileMode.Open, FileAccess.Read, FileShare.Read, 1024, FileOptions.Asynchronous);
                    state.StreamResponse = fileStream;
                    // Only the first 1024 bytes are requested here. ReadTextCallback continues the
                    // read into state.
                    fileStream.BeginRead(state.BufferRead, 0, 1024, new AsyncCallback(ReadTextCallback), retVal);
                }
                catch
                {
                    if (state.StreamResponse != null)
                        state.StreamResponse.Close();
                    this.LoadingCompoundObject = false;
                    throw;
                }
                return retVal;
            }
            if (CisoPtr != null)
            {
                cdmServer srv = (cdmServer)Collection.server;
                string strUrl = "cgi-bin/admin/showfile.exe?CISOROOT=" +
                    Collection.CollectionAlias + "&CISOPTR=" + CisoPtr;
                Uri uriAddress = new Uri(new Uri(Collection.serverURL), strUrl);
                try
                {
                    HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(uriAddress);
                    httpWebRequest.Credentials = srv.Authentication;
                    httpWebRequest.PreAuthenticate = true;
                    state.Request = httpWebRequest;
                    state.Obj = obj;
                    state.Obj2 = this;
                    // The request flag stays set until EndGetCompoundObject runs, so every
                    // successful Begin must be paired with an End.
                    httpWebRequest.BeginGetResponse(new AsyncCallback(GetTextPageCallback), retVal);
                }
                catch (WebException e)
                {
                    Trace.WriteLineIf(cdmItem.tsItemTrace.TraceError, "cdmCompoundObject::BeginGetCompoundObject WebException Raised: " +
                        e.Message + " Status: " + e.Status);
                    this.LoadingCompoundObject = false;
                    throw;
                }
                catch (Exception e)
                {
                    Trace.WriteLineIf(cdmItem.tsItemTrace.TraceError, "cdmCompoundObject::BeginGetCompoundObject Exception Raised: " +
                        e.Message);
                    this.LoadingCompoundObject = false;
                    throw;
                }
            }
            else
            {
                this.LoadingCompoundObject = false;
                throw new ApplicationException("Compound object is not specified by a cisoptr or a objectfilename");
            }
            return retVal;

        }

        /// <summary>
        /// End an async call to retrieve cdm file description.
        /// </summary>
        /// <param name="async">The async call.</param>
        public void EndGetCompoundObject(IAsyncResult async)
        {
            // writeFile becomes true only when the data came from the server. A server copy is
            // then saved locally, while a document read from disk is not rewritten.
            RequestState requestData = null;
            string requestString;
            bool writeFile = false;
            try
            {
                try
                {
                    requestData = (RequestState)async.AsyncState;
                    ((AsyncResultNoResult)async).EndInvoke();
                    requestString = requestData.requestData.ToString();
                }
                finally
                {
                    // The streams are closed even when EndInvoke throws, before the exception
                    // reaches the outer finally.
                    if (requestData != null)
                    {
                        if (requestData.StreamResponse != null)
                            requestData.StreamResponse.Close();
                        if (requestData.Response != null)
                        {
                            writeFile = true;
                            requestData.Response.Close();
                        }
                    }
                }

                ReadDocument(requestString, null);
                if (writeFile)
                    this.SaveDocument();
                this.CompoundObjectLoaded = true;
            }
            finally
            {
                // This clears the flag in every case, so that waiters in BeginGetCompoundObject
                // are released.
                this.LoadingCompoundObject = false;
            }
        }

        /// <summary>
        /// Provide the mapping to the compound object loader.
        /// </summary>
        /// <param name="async">the item asynchronous callback.</param>
        /// <param name="itemMaps">item's mapping.</param>
        public void EndGetCompoundObject(IAsyncResult async, ItemMap[] itemMaps)
        {
            // This overload passes itemMaps to ReadDocument and never calls SaveDocument itself.
            RequestState requestData = null;
            try
            {
                string requestString;
                try
                {
                    ((AsyncResultNoResult)async).EndInvoke();
                    requestData = (RequestState)async.AsyncState;
                    requestString = requestData.requestData.ToString();
                }
                finally
                {
                    if (requestData != null)
                    {
                        requestData.StreamResponse.Close();
                    }
                }

                ReadDocument(requestString, itemMaps
                );
                this.CompoundObjectLoaded = true;
            }
            finally
            {
                this.LoadingCompoundObject = false;
            }
        }

        /// <summary>
        /// Begins an async call to fetch all the pages for a compound object.
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="progress"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public IAsyncResult BeginFetchAllPages(AsyncCallback callback,
            IProgress progress, object obj)
        {
            RequestState state = new RequestState(this);
            AsyncResultNoResult retVal = new AsyncResultNoResult(callback, state);

            // This loads the page list synchronously first, because the counts below depend on it.
            if (!CompoundObjectLoaded)
            {
                IAsyncResult async = BeginGetCompoundObject(null, null);
                EndGetCompoundObject(async);
            }
            // All pending pages are counted before any fetch starts, so the progress maximum and
            // the completion target are set before a callback can fire.
            uint totalItemsToFetch = 0;
            for (int i = 0; i < PageCount; i++)
            {
                if (!Pages[i].Item.MetadataFetched)
                {
                    totalItemsToFetch++;
                }
            }
            AsyncFetchArguments argsForFetch = new AsyncFetchArguments(totalItemsToFetch);

            if (progress != null)
            {
                // This adds to the existing maximum, so one dialog can track several objects.
                progress.Maximum += totalItemsToFetch;
            }
            state.Obj = obj;
            state.Obj2 = new object[] { progress, argsForFetch };
            for (int i = 0; i < PageCount; i++)
            {
                if (!Pages[i].Item.MetadataFetched)
                {
                    Pages[i].Item.BeginGetMetadata(new AsyncCallback(FetchAllPagesCallback),
                        cdmMetadata.MetadataTypes.All, retVal);
                }
            }
            // With nothing to fetch, no callback will ever arrive, so the result is completed
            // here.
            if (totalItemsToFetch == 0)
            {
                retVal.SetAsCompleted(null, false);
            }
            return retVal;
        }

        /// <summary>
        /// Ends an asynchronous call to fetch all the pages of a compound objects metadata.
        /// </summary>
        /// <param name="asyncParam"></param>
        public void EndFetchAllPages(IAsyncResult asyncParam)
        {
            AsyncResultNoResult ar = (AsyncResultNoResult)asyncParam;
            ar.EndInvoke();
        }

        /// <summary>
        /// Internal callback used for an async call to retrieve all pages of a compound objects item metadata.
        /// </summary>
        /// <param name="async"></param>
        private void FetchAllPagesCallback(IAsyncResult async)
        {
            // requestData.Obj2 is the parent result passed as state to BeginGetMetadata. Its own
            // Obj2 holds the progress and the counters.
            RequestState requestData = (RequestState)async.AsyncState;
            AsyncResultNoResult parentAsyncData = (AsyncResultNoResult)requestData.Obj2;
            RequestState parentRequestData = (RequestState)parentAsyncData.AsyncState;
            IProgress parentProgress = (IProgress)(((object[])parentRequestData.Obj2)[0]);
            AsyncFetchArguments parentArgs = (AsyncFetchArguments)(((object[])parentRequestData.Obj2)[1]);
            try
            {
                cdmItem item = (cdmItem)requestData.Sender;
                item.EndGetMetadata(async);
                parentArgs.NumberOfPagesFetched++;
                if (parentProgress != null)
                {
                    parentProgress.UpdateProgressItems();
                }
            }
            catch (Exception err)
            {
                // Only the first error completes the parent. Later page results are still counted
                // but cannot complete it again.
                if (!parentAsyncData.IsCompleted)
                {
                    parentAsyncData.SetAsCompleted(err, false);
                }
            }
            // Completion happens once all pages have been counted, unless an error already
            // completed the parent.
            if (parentArgs.AreAllPagesLoaded() && !parentAsyncData.IsCompleted)
            {
                parentAsyncData.SetAsCompleted(null, false);
            }
        }


        /// <summary>
        /// Writes compound object's information into XML file.
        /// </summary>
        /// <param name="xmlWriter">The XMLTextWriter used to write out the item info.</param>
        public override void SaveItemInfoXML(System.Xml.XmlTextWriter xmlWriter)
        {
            if (xmlWriter == null)
                throw new ArgumentNullException("xmlWriter");

            // The tag is chosen by the first matching type in this order. It must match the
            // element names the loader expects.
            if ((this as cdmPictureCube) != null)
            {
                xmlWriter.WriteStartElement("cdmpicturecube", null);
            }
            else if ((this as cdmPostCard) != null)
            {
                xmlWriter.WriteStartElement("cdmpostcard", null);
            }
            else if ((this as cdmPDFDocument) != null)
            {
                xmlWriter.WriteStartElement("cdmdocumentPDF", null);
            }
            else if ((this as cdmDocument) != null)
            {
                xmlWriter.WriteStartElement("cdmdocument", null);
            }
            else if ((this as cdmMonograph) != null) 
            {
                xmlWriter.WriteStartElement("cdmmonograph", null);
            }
            else
            {
                throw new ApplicationException("Invalid Compound Object Type");
            }
            //Title information is cached here for easier retrieval later
            xmlWriter.WriteElementString("title", this.ReturnTitle());
            xmlWriter.WriteElementString("cisoptr", CisoPtr);
            // Saving an object that has no directory yet creates one as a side effect.
            if (string.IsNullOrEmpty(CompoundObjectDirectory))
            { CompoundObjectDirectory = CreateCompoundObjectDirectory(); }
            xmlWriter.WriteElementString("compoundobjectdirectory", CompoundObjectDirectory);
            // Only the file names are written; the files reside in the compound object's directory.
            xmlWriter.WriteElementString("objectfilename", Path.GetFileName(ObjectFileName));
            xmlWriter.WriteElementString("metadatafilename", Path.GetFileName(MetadataFileName));
            xmlWriter.WriteElementString("iconfilename", Path.GetFileName(IconFileName));
            xmlWriter.WriteElementString("printpdffile", Path.GetFileName(this.CompoundObjectPDF));
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// The file is checked first so that a missing path fails with a clear message before any
        /// load begins.
        /// </summary>
        protected void CreateDocumentFrom_CPD_XML(string file, ItemMap[] itemMaps)
        {
            if (string.IsNullOrEmpty(file))
            {
                throw new ArgumentNullException(ErrorMessages.FileNotSpecified);
            }
            if (!File.Exists(file))
            {
                throw new System.IO.FileNotFoundException(String.Format(ErrorMessages.FileNotFound, file));
            }

            IAsyncResult async = BeginGetCompoundObject(null, null);
            EndGetCompoundObject(async, itemMaps);
        
            SaveDocument();
        }
 
        /// <summary>
        /// Replaces item with a file with new specified file.
        /// </summary>
        /// <param name="replaceFileNameOriginal">The specified file name.</param>
        /// <param name="applyTemplate">Specifies if the metadata fields will be reset or should be left unchanged.</param>
        /// <param name="autoGenerateDerivative">Specifies whether to automatically generate a derivative copy.</param>
        /// <returns>the new cdmItem.</returns>
        /// <exception cref="System.NotSupportedException">Not supported for compound objects.</exception>
        public override cdmItem ReplaceItem(string replaceFileNameOriginal, bool applyTemplate, bool autoGenerateDerivative)
        {
            throw new System.NotSupportedException(ErrorMessages.CPDNoReplace);
        }

        /// <summary>
        /// Replaces the file of the currently selected page.
        /// </summary>
        /// <param name="replaceFileNameOriginal">full path and file name of the file to replace the page source file with</param>
        /// <param name="itemToReplace"></param>
        /// <param name="applyTemplate">specifies if the metadata fields will be reset or should be left unchanged</param>
        /// <param name="autoGenerateDerivative"></param>
        /// <returns>the replacement page</returns>
        public Page ReplacePage(
            string replaceFileNameOriginal, cdmItem itemToReplace, 
            bool applyTemplate, bool autoGenerateDerivative)
        {

            Trace.WriteLineIf(cdmItem.tsItemTrace.TraceInfo, "cdmItem::ReplaceItem Entering");

            Page replaceThisPage = null;
            if (string.IsNullOrEmpty(replaceFileNameOriginal))
            { throw new ArgumentNullException(); }
            // This checks the current page first and only scans every page if it does not match.
            if (this.CurrentItem != null && itemToReplace == this.CurrentItem.Item)
            {
                replaceThisPage = CurrentItem;
            }
            else
            {
                foreach (Page page in this.Pages)
                {
                    if (page.Item == itemToReplace)
                    {
                        replaceThisPage = page;
                        break;
                    }
                }
            }

            // This returns null when the item is not a page of this object.
            if (replaceThisPage == null) return null;
            string replaceString = replaceFileNameOriginal;
            cdmItem replacementItem = null; ;
            switch (cdmItem.GetItemType(replaceFileNameOriginal))
            {
                case CONTENTdm.Interfaces.cdmTypeClass.ItemType.cdmImage:
                    {
                        //Generate derivative if selected
                        cdmImage toReplace = new cdmImage(this.Collection);
                        // The clone keeps the old page's properties on a new item of the
                        // replacement file's type.
                        toReplace = (cdmImage)replaceThisPage.Item.Clone(toReplace);

                        if (autoGenerateDerivative)
                        {
                            // The derivative is used as the file copied below, while the original
                            // name is still used for the metadata template.
                            replaceString =
                                cdmProfile.Instance.DerivativeImageSettings.GenerateDisplayImage(replaceFileNameOriginal, 
                                cdmProfile.Instance.ProfileLocation);
                        }
                        replacementItem = toReplace;
                        break;
                    }
                case CONTENTdm.Interfaces.cdmTypeClass.ItemType.cdmPDF:
                    {
                        cdmPDFItem toReplace = new cdmPDFItem(this.Collection);
                        toReplace = (cdmPDFItem)replaceThisPage.Item.Clone(toReplace);
                        replacementItem = toReplace;
                        break;
                    }
                case CONTENTdm.Interfaces.cdmTypeClass.ItemType.cdmUrl:
                    {
                        // the url item will hold both url & file
                        cdmUrl toReplace = new cdmUrl(this.Collection);
                        toReplace = (cdmUrl)replaceThisPage.Item.Clone(toReplace);
                        replacementItem = toReplace;
                        break;
                    }
                default:
                    {
                        cdmItem toReplace = new cdmItem(this.Collection);
                        toReplace = replaceThisPage.Item.Clone(toReplace);
                        replacementItem = toReplace;
                        break;
                    }
            }
            

            //Copy the file to the item's directory
            string strFinalDestination;
            if (!replacementItem.IsInCollection)
            {
                // This keeps the old base name with the new extension. For example, a.tif replaced
                // by x.jpg becomes a.jpg in the same folder.
                strFinalDestination = Path.Combine(Path.GetDirectoryName(replacementItem.ObjectFileName),
                Path.GetFileNameWithoutExtension(replacementItem.ObjectFileName) + Path.GetExtension(replaceString));
            }
            else
            {
                if (!string.IsNullOrEmpty(replacementItem.CisoPtr))
                {
                    // Items already in the collection are named after their cisoptr. For example,
                    // cisoptr 12 with a .jpg source gives "12.jpg" in the object directory.
                    strFinalDestination = Path.Combine(CompoundObjectDirectory, replacementItem.CisoPtr + Path.GetExtension(replaceString));
                }
                else
                {
                    throw new ApplicationException();
                }
            }

            // Overwrite is true, so an existing file at the destination is replaced.
            File.Copy(replaceString, strFinalDestination, true);
            replacementItem.ObjectFileName = strFinalDestination;
            // The thumbnail sits beside the file with an "icon" prefix. For example, 12.jpg gives
            // icon12.jpg.
            string thumbFile = string.Format("{0}\\{1}{2}.{3}", Path.GetDirectoryName(strFinalDestination), "icon", Path.GetFileNameWithoutExtension(strFinalDestination), "jpg");
            bool isDefaultIcon;
            cdmThumbnailCreator.GenerateThumbnail(strFinalDestination, thumbFile, out isDefaultIcon);
            replacementItem.IconFileName = thumbFile;
            if (applyTemplate)
            {
                //Item has no metadata; attempt a metadata fetch on it.
                if (!MetadataFetched)
                {
                    IAsyncResult async = BeginGetMetadata(null, cdmMetadata.MetadataTypes.All, null);
                    EndGetMetadata(async);
                }
                //Metadata has been fetched.
                replacementItem.ApplyTemplateCreator(replaceFileNameOriginal, true);
                //Save the metadata locally.
                replacementItem.SaveMetadata();
            }
            
            // The page object itself is kept, so only its item changes. SaveDocument then writes
            // the new item.
            replaceThisPage.Item = replacementItem;
            SaveDocument();
            return replaceThisPage;
        }

        public override string[] GetFilesToUpload()
        {
            List<string> fileList = new List<string>();
            fileList.AddRange(base.GetFilesToUpload());
            if (!String.IsNullOrEmpty(this.CompoundObjectPDF) && File.Exists(this.CompoundObjectPDF))
            {
                fileList.Add(this.CompoundObjectPDF);
            }
            // This loads the page list if needed, because the page files come from Pages.
            if (!this.CompoundObjectLoaded)
            {
                IAsyncResult async = this.BeginGetCompoundObject(null, null);
                this.EndGetCompoundObject(async);
            }
            foreach (Page item in Pages)
            {
                fileList.AddRange(item.Item.GetFilesToUpload());
            }
            return fileList.ToArray();
        }

        /// <summary>
        /// Collection of the CdmCompoundobject pages need to be uploaded into array format
        /// </summary>
        /// <returns></returns>
        public override IGetUploadFiles[] CompoundObjectUploadPages()
        {
            // Each access to Pages builds a new copy of the list.
            cdmItem[] pages = new cdmItem[this.Pages.Length];
            for (int i = 0; i < this.Pages.Length; i++)
            {
                pages[i] = this.Pages[i].Item;
            }

            return pages;
        }

        public override cdmTypeClass.CdmUploadFileType[] GetFilesToUploadSingleItem()
        {
            List<cdmTypeClass.CdmUploadFileType> _returnFile 
                = new List<cdmTypeClass.CdmUploadFileType>();

            // add files to upload
            _returnFile.AddRange(base.GetFilesToUploadSingleItem());

            // add the extra file in CDOC
            if (!String.IsNullOrEmpty(this.CompoundObjectPDF) && File.Exists(this.CompoundObjectPDF))
            {
                _returnFile.Add(new cdmTypeClass.CdmUploadFileType(this.CompoundObjectPDF,
                    cdmTypeClass.CdmUploadFileTypeEnum.pdf));
            }

            // This loads the page list, although only this object's own files are returned.
            if (!this.CompoundObjectLoaded)
            {
                IAsyncResult async = this.BeginGetCompoundObject(null, null);
                this.EndGetCompoundObject(async);
            }

            return _returnFile.ToArray();
        }

        /// <summary>
        /// Moves the page's item into this compound object's directory, adds the page,
        /// saves the document and raises the page added event.
        /// </summary>
        /// <param name="pageItem">cdmCompoundObject.Page pageItem.</param>
        public virtual void AddPageFull(Page pageItem)
        {
            // The item is moved before it is added, because AddPage assumes the file is already in
            // this object's directory.
            pageItem.Item.Move(CompoundObjectDirectory);
            pageItem.Item.CmpdParent = this;
            this.AddPage(pageItem);
            SaveDocument();
            if (onPageAdded != null)
            {
                onPageAdded();
            }
        }

        /// <summary>
        /// Clears all the pages in this compound object.
        /// </summary>
        public virtual void Clear()
        {
            // Only the in-memory list is cleared. No files are deleted and no event is raised.
            this.items.Clear();
        }

        /// <summary>
        /// Raise On Pages Deleted Events.
        /// </summary>
        protected void OnDeletePage()
        {
            if (onPageDeleted != null)
                onPageDeleted();
        }

        /// <summary>
        /// Raise On Added Page Event.
        /// </summary>
        protected void OnAddedPage()
        {
            if (onPageAdded != null)
                onPageAdded();
        }

        /// <summary>
        /// Performs deletion of compound objects. Compound objects have references to files on the local disk. 
        /// Delete these references
        /// </summary>
        public override void Delete()
        {
            // The loop goes over a copy from Pages, so item deletion cannot change what is
            // enumerated.
            try
            {
                if (this.Pages != null)
                {
                    foreach (Page item in this.Pages)
                    {
                        if (item.Item != null)
                        {
                            item.Item.Delete();
                        }
                    }
                }
                // IO errors are ignored, and the fields below are reset whether or not the files
                // were removed.
                Directory.Delete(this.CompoundObjectDirectory, true);
            }
            catch (IOException)
            {
            }
            CompoundObjectDirectory = "";
            this.ObjectFileName = "";
            this.MetadataFetched = false;
            this.MetadataFileName = "";
            this.IconFileName = "";
        }


        /// <summary>
        /// Check for error.
        /// </summary>
        /// <returns>A string array containing errors, or null if no errors.</returns>
        public override string[] CheckForErrors()
        {
            List<string> retVal = new List<string>();
            string[] temp = base.CheckForErrors();
            if (temp != null)
            {
                retVal.AddRange(temp);
            }
            // This loads the page list only for local objects. Missing files are reported as
            // errors instead of being thrown.
            if (!CompoundObjectLoaded && !string.IsNullOrEmpty(this.ObjectFileName))
            {
                // this may trigger errors
                try
                {
                    IAsyncResult async = BeginGetCompoundObject(null, null);
                    EndGetCompoundObject(async);
                }
                catch (FileNotFoundException fe)
                {
                    retVal.Add(fe.Message);
                    Trace.WriteLineIf(cdmItem.tsItemTrace.TraceError,
                    String.Format("cdmCompoundObject::CheckForErrors FileNotFoundException - {0}", fe.Message));
                }
                catch (DirectoryNotFoundException de)
                {
                    retVal.Add(de.Message);
                    Trace.WriteLineIf(cdmItem.tsItemTrace.TraceError,
                    String.Format("cdmCompoundObject::CheckForErrors DirectoryNotFoundException - {0}", de.Message));
                }
            }

            if (this.Pages != null)
            {
                for (int i = 0; i < this.Pages.Length; i++)
                {
                    // Only pages with fetched metadata are checked, so that no network request is
                    // started here.
                    if (this.Pages[i].Item.MetadataFetched) // cannot trigger http errors
                    {
                        temp = this.Pages[i].Item.CheckForErrors();
                        if (temp != null)
                        {
                            for (int j = 0; j < temp.Length; j++)
                            {
                                // The page index is zero-based.
                                retVal.Add(string.Format(ErrorMessages.OnCompoundObjectPage, i, temp[j])
                                    );
                            }
                        }
                    }
                }
            }
            // null, not an empty array, means no errors.
            return (retVal.Count == 0) ? null : retVal.ToArray();
        }


        /// <summary>
        /// A Page is a data item that resides inside the project client.  
        /// The page title is a string which is user editable, this is the page
        /// title that appears in the output metadata. The cdmItem contains information 
        /// about the item that is used for uploading, editing, validating, reporting and other operations. 
        /// </summary>
        public class Page
        {
            /// <summary>
            /// The Title of this page.
            /// </summary>
            public string Title;

            /// <summary>
            /// The item associated with this page.
            /// </summary>
            public cdmItem Item;

            public override string ToString()
            {
                return this.Title;
            }
        }


        public class cdmPageMetadataComparerAscending : IComparer<Page>
        {
            public uint fieldIndexToSortBy;
            private DialogProgress progressDialog;

            public cdmPageMetadataComparerAscending(uint field, DialogProgress progress)
            {
                this.fieldIndexToSortBy = field;
                this.progressDialog = progress;
            }

            #region IComparer<cdmItem> Members
            /// <summary>
            /// Compares two items
            /// </summary>
            /// <param name="xPage">The first item.</param>
            /// <param name="yPage">The second item.</param>
            /// <returns>Positive number, zero,  or negitive number depending on whether x &lt; y, or not.</returns>
            public int Compare(Page xPage, Page yPage)
            {
                cdmItem xItem = xPage.Item;
                cdmItem yItem = yPage.Item;

                //Return an arbitrary value if canceled. This will result in the user being stuck with an unsorted list at the end.
                if (progressDialog.IsOperationCanceled)
                    return 2;

                //Fetch xItem's Metadata Preview if necessary
                if (!xItem.MetadataPreviewFetched)
                {
                    // Metadata previews are fetched synchronously during the sort, so the first
                    // comparison of each item may block on the network.
                    IAsyncResult async1 = xItem.BeginGetMetadataPreview(null, null);
                    xItem.EndGetMetadataPreview(async1);
                }

                //Fetch yItem's Metadata Preview if necessary
                if (!yItem.MetadataPreviewFetched)
                {
                    IAsyncResult async2 = yItem.BeginGetMetadataPreview(null, null);
                    yItem.EndGetMetadataPreview(async2);
                }

                //Return the comparison
                int result = String.Compare(xItem.GetMetadata(this.fieldIndexToSortBy).FieldValuePreview,
                                                yItem.GetMetadata(this.fieldIndexToSortBy).FieldValuePreview);
                //Reverse the sign of the comparison result.
                if (result == 1)
                    return -1;
                else if (result == -1)
                    return 1;
                else
                    return result;
            }
            #endregion
        }

        [TypeConverterAttribute(typeof(SOLRINOR.Localization.LocalizedEnumConverter))]
        public enum CompoundObjectType
        {
            Document, Monograph, Postcard, PictureCube, PDFDocument, EADDocument
        }

        /// <summary>
        /// Defines an item map, the element that defines the location and type
        /// of the cdmItem when a compound object is loaded from an Xml format file.
        /// </summary>
        public class ItemMap
        {
            public string Title;
            public string Source;
            public string Derived;
            public string TabDelimitedMetadataFile;
        }


        // CreateCompoundObjectDirectory isn't atomic
        private static object CreateCompoundObjectDirectoryLock = new Object();
    }
}
