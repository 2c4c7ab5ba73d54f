using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.IO;
using System.Xml;
using CONTENTdm.Interfaces;

namespace SOLRINOR
{
	/// <summary>
	/// Provides the ability to manipulate CONTENTdm documents
	/// </summary>
	[Serializable]
	public class cdmDocument : cdmCompoundObject
	{
		/// <summary>
		/// defines the maximum number of pages per type of document
		/// </summary>
		public const int MaxNumberOfPages = 5000;

		/// <summary>
		/// forms the top line of the cpd file after the xml declaration
		/// </summary>
		protected virtual string DocumentType
		{
			// Subclasses override this to change only the type text. The page layout of the index
			// stays the same.
			get
			{
				return "Document";
			}
		}

		/// <summary>
		/// the number of pages contained in the document
		/// </summary>
		public override int PageCount
		{
			get
			{
				// The count is read live from the page list, so it follows AddPage and DeletePage
				// immediately.
				return items.Count;
			}
		}

		#region Synopsis of  Begin Document Creation functions

		#region Synop  BeginCreateNewDocument(AsyncCallback callback, string documentTitle, cdmCompoundObject.Page[] Pages, cdmCollection coll, string destinationDirectory)
		/// <summary>
		/// Synopsis for beginning the async process for creating new documents (v1.0)
		/// </summary>
		/// <param name="callback">AsyncCallback delegate that represents a method to be called when the async 
		/// process is completed</param>
		/// <param name="documentTitle">title of the document, text only</param>
		/// <param name="Pages">Array of Page objects that make up the document</param>
		/// <param name="coll">CONTENTdm Collection this document will be a part of</param>
		/// <param name="destinationDirectory">The temporary destination directory to store the new 
		/// document to be imported into CONTENTdm</param>
		/// <returns>An IAsyncResult that references the asynchronous creation</returns>
		#endregion
		//
		public static IAsyncResult BeginCreateNewDocument(AsyncCallback callback, string documentTitle,
			cdmCompoundObject.Page[] Pages, cdmCollection coll, string destinationDirectory)
		{
			//
			lock (p_LockBeginCreate)
			{
				if (Pages == null)
					throw new ArgumentNullException("fileToImport");
				if (coll == null)
					throw new ArgumentNullException("coll");
				if (MaxNumberOfPages < Pages.Length)
					throw new ArgumentOutOfRangeException("Pages");

				RequestState rs = new RequestState();
				// A one-element state array tells CreateDocumentProc there is no metadata file and
				// no item maps. A null Obj2 tells it to build a new index from these pages.
				object[] rso = { Pages };
				rs.Obj = rso;
				rs.Obj2 = null;

				// The title is stored as metadata before the work is queued, so the background
				// step can fall back to it when no metadata file is given.
				cdmDocument result = new cdmDocument(coll);
				result.SetMetadata("title", documentTitle, true);
				result.CompoundObjectDirectory = destinationDirectory;

				AsyncResult<cdmDocument> asyncResult = new AsyncResult<cdmDocument>(callback, rs);

				// Only validation and queueing happen under the lock. The document is built later
				// on a pool thread, so the lock does not serialize the creation work itself.
				System.Threading.ThreadPool.QueueUserWorkItem(
					new System.Threading.WaitCallback(result.CreateDocumentProc), asyncResult);

				// return the async result
				return asyncResult;
			}
				
		}	// BeginCreateNewDocument(AsyncCallback callback, string documentTitle,
			//	cdmCompoundObject.Page[] Pages, cdmCollection coll, string destinationDirectory)


		#region Synop  BeginCreateNewDocument(AsyncCallback callback, cdmCompoundObject.Page[] Pages, cdmCollection coll,
        //		string destinationDirectory, string metaFile)
		/// <summary>
		/// Static method to start the async process for creating a document (v1.1)
		/// </summary>
		/// <param name="callback">AsyncCallback delegate that represents a method to be called when the async 
		/// process is completed</param>
		/// <param name="Pages">Array of Page objects that make up the document</param>
		/// <param name="coll">CONTENTdm Collection this document will be a part of</param>
		/// <param name="destinationDirectory">The temporary destination directory to store the new 
		/// document to be imported into CONTENTdm</param>
		/// <param name="metaFile">Name of metadata file to use. (optional)</param>
		/// <returns>An IAsyncResult that references the asynchronous creation</returns>
		#endregion
		//
		public static IAsyncResult BeginCreateNewDocument(AsyncCallback callback,
			cdmCompoundObject.Page[] Pages, cdmCollection coll, string destinationDirectory, string metaFile)
		{
			lock (p_LockBeginCreate)
			{
				if (Pages == null)
					throw new ArgumentNullException("Pages");
				if (coll == null)
					throw new ArgumentNullException("coll");
				// File.Exists returns false for a null path, so a metadata file is required here
				// even though the parameter is described as optional.
				if (!File.Exists(metaFile))
					throw new FileNotFoundException();
				if (MaxNumberOfPages < Pages.Length)
					throw new ArgumentOutOfRangeException("Pages");

				RequestState rs = new RequestState();
				// With two elements, CreateDocumentProc reads element 1 as the metadata file path.
				// No title is set here, so the title must come from that file.
				object[] rso = { Pages, metaFile };
				rs.Obj = rso;
				rs.Obj2 = null;

				cdmDocument result = new cdmDocument(coll);
				result.CompoundObjectDirectory = destinationDirectory;

				AsyncResult<cdmDocument> asyncResult = new AsyncResult<cdmDocument>(callback, rs);

				System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(result.CreateDocumentProc), asyncResult);

				// return the async result
				return asyncResult;
			}
		}	// BeginCreateNewDocument(AsyncCallback callback,
			//	cdmCompoundObject.Page[] Pages, cdmCollection coll, string destinationDirectory, string metaFile)

        #region Synop    BeginCreateNewDocument Method (CPD File)
        /// <summary>
        /// Static method to start the async process for creating a document (v1.2)
        /// </summary>
        /// <param name="callback">AsyncCallback delegate that represents a method to be called when the async 
        /// process is completed</param>
        /// <param name="Pages">Array of Page objects that make up the document</param>
        /// <param name="itemMaps">Item maps used to rename the pages (optional)</param>
        /// <param name="coll">CONTENTdm Collection this document will be a part of</param>
        /// <param name="destinationDirectory">The temporary destination directory to store the new 
        /// document to be imported into CONTENTdm</param>
        /// <param name="metaFile">Name of metadata file to use. (optional)</param>
        /// <param name="cpdFile">Name of cpd file to use for ordering. (optional)</param>
        /// <note>for full functionality (use them all)</note>
        /// <returns>An IAsyncResult that references the asynchronous creation</returns>
        #endregion
        //
		public static IAsyncResult BeginCreateNewDocument(AsyncCallback callback,
			cdmCompoundObject.Page[] Pages, cdmCompoundObject.ItemMap[] itemMaps,
			cdmCollection coll, string destinationDirectory, string metaFile, string cpdFile)
		{
			lock (p_LockBeginCreate)
			{
				if (Pages == null)
					throw new ArgumentNullException("Pages");
				if (coll == null)
					throw new ArgumentNullException("coll");
				// Both the metadata file and the cpd file must exist before anything is queued. A
				// null path for either fails this check.
				if (!File.Exists(metaFile))
					throw new FileNotFoundException(
						string.Format(Resources.ErrorMessages.FileNotFound,
						metaFile));
				if (!File.Exists(cpdFile))
					throw new FileNotFoundException(
						string.Format(Resources.ErrorMessages.FileNotFound,
						cpdFile));
				if (MaxNumberOfPages < Pages.Length)
					throw new ArgumentOutOfRangeException("Pages");

                // Package the request state to reference later
				RequestState rs = new RequestState();
				// With three elements, element 2 holds the item maps, which may be null. A
				// non-null Obj2 makes CreateDocumentProc use the given cpd file instead of writing
				// a new one.
				object[] rso = { Pages, metaFile, itemMaps };
				rs.Obj = rso;
				rs.Obj2 = cpdFile;

                // Create the document
				cdmDocument result = new cdmDocument(coll);
				result.CompoundObjectDirectory = destinationDirectory;

				// Create an async result to store in the class member
				AsyncResult<cdmDocument> asyncResult = new AsyncResult<cdmDocument>(callback, rs);

				// Create a background thread here and pass it the result (see 31544252)
                System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(result.CreateDocumentProc),
					(object)asyncResult);
				
				// Return the asynchronous operation.
				return asyncResult;
			}
				
		}	// BeginCreateNewDocument(AsyncCallback callback,
			//	cdmCompoundObject.Page[] Pages, cdmCollection coll, string destinationDirectory, string metaFile)

		//  - EndCreateNewDocument Methods------------------------
		/// <summary>
		/// Waits for the asynchronous creation to complete and returns the new document
		/// </summary>
		/// <param name="async">the IAsyncResult returned by BeginCreateNewDocument</param>
		/// <returns>the created document</returns>
		public static cdmDocument EndCreateDocument(IAsyncResult async)
		{
			// The cast only succeeds for the result returned by one of the Begin methods.
			// EndInvoke waits for completion and rethrows any exception the background step
			// stored.
			lock (p_LockEndCreate)
			{
				// wait for task to complete
				AsyncResult<cdmDocument> asyncResult = (AsyncResult<cdmDocument>)async;

				return asyncResult.EndInvoke();
			}
		}	// EndCreateNewDocument method -------------


		#region Begin Document Thread Start Synposis
		#region Synop  CreateDocumentProc Method
		/// <summary>
		/// The actual async functionality required to create a new document or
        /// post card etc (v1.2)
		/// </summary>
        /// <param name="record">Object that passes the required meta-data to the 
        /// async proccess.  See Beging[Item] functions to determine object configuration</param>
		/// <note>Pass the object to this proccess.  The object must be in the
		/// following order
		/// Page[] . . . . . . . Array of page objects that contain either jpg's
        /// or PDF legacy projects to import
		/// [string] optional . . full path to the metdata file
        /// [ItemMap] optional . (IT WILL leave it null)
		/// and finally a cpd file: In the 
		/// case of CPD file option the structure mentioned above holds
		/// also.  The cpd file simply contains the XML of the new document
		/// </note>
		#endregion
		//
		protected void CreateDocumentProc (object record)
		{
            // Unwrap the async result state object; see (31544252)
			AsyncResult<cdmDocument> asyncResult = (AsyncResult<cdmDocument>)record;
			// The state was packed by a Begin method. Its Obj holds the object array and its Obj2
			// holds either the cpd path or null.
			RequestState rs = (RequestState)asyncResult.AsyncState;

            // Set the document reference;
            cdmDocument result = this;

            // Get the multiple objects from the state
			object[] status = (object[])rs.Obj;

            string metaFile = null;
            cdmCompoundObject.ItemMap[] itemMaps = null;

            // cpdFile is assigned on both branches below. The icon and .desc names are derived
            // from it: "index.cpd" gives "iconindex.jpg" and "index.desc".
            string cpdFile;

            try
            { 
                // you always use at least 1/3 of the state array
                cdmCompoundObject.Page[] Pages = (cdmCompoundObject.Page[])status[0];

                // The array length selects the mode. A length of 1 means pages only, 2 adds a
                // metadata file, and 3 adds item maps. The metadata file is checked again here
                // because it may have been removed since Begin ran.
                if (2 == status.Length)
                {
                    // The optional metadata file 
                    metaFile = (string)status[1];

                    // File is specified but does not exist
                    if (!File.Exists(metaFile))
                        throw new FileNotFoundException(
                            string.Format("Metadata file, {0}, specified but is not found.",
                            metaFile),
                            metaFile);
                }
                else if (3 == status.Length)
                {
                    // The optional metadata file 
                    metaFile = (string)status[1];
                    if (!File.Exists(metaFile))
                        throw new FileNotFoundException(
                            string.Format("Metadata file, {0}, specified but is not found.",
                            metaFile),
                            metaFile);

                    // The optional itemMap
                    itemMaps = (cdmCompoundObject.ItemMap[])status[2];

                }

                //
                if (null == rs.Obj2)
                {
                    // Add the pages to the new document
                    foreach (cdmCompoundObject.Page page in Pages)
                        result.AddPage(page);

                    // Get the name of the new index - .cpd
                    string newIndexFile = string.Format("{0}", @"index.cpd");

                    // Get the path to the new index file
                    cpdFile = System.IO.Path.Combine(
                        result.CompoundObjectDirectory, newIndexFile);

                    // Assign the new index file to the Object
                    result.ObjectFileName = cpdFile;

                    // Save the document
                    result.SaveDocument();
                }
                else
                {
                    // Get the xml file defined in the state rs.Obj2 is this is the predefined cpd
                    cpdFile = (string)rs.Obj2;

                    // Reassign the ObjFileName
                    result.ObjectFileName = cpdFile;

                    // there is an itemMap for title changes to the pages
                    if (null != itemMaps)
                    {
                        // Only maps whose Title equals the delimited-text marker are retitled.
                        // Each one takes its title from the page whose file name matches the map's
                        // Derived file name, with directories ignored on both sides.
                        for (int i = 0; i < itemMaps.Length; i++ )
                        {
                            if (itemMaps.Length > i && null != itemMaps[i] &&
                                Resources.ApplicationStrings.TitlePagesFromDelimitedMCOW == itemMaps[i].Title)
                            {
                                // this item map has its title set to the filename of only the item derived from
                                // the metadata file itself, however the derived and old (original does not
                                // contain the subdirectory -- just the filename of the item.
                                // The filename of the import item has its own directory path
                                // which should be ignored for comparison

                                string itemMapFile = Path.GetFileName( itemMaps[i].Derived );
                                             
                                cdmCompoundObject.Page page = Array.Find<cdmCompoundObject.Page>
                                          (Pages, delegate(cdmCompoundObject.Page m)
                                          {
                                              // Directories are dropped on both sides, so
                                              // "a\\p1.jpg" matches "b\\p1.jpg". The first page
                                              // with that file name wins.
                                              if (itemMapFile == Path.GetFileName(m.Item.ObjectFileName))
                                                  return true;
                                              else
                                                  return false;
                                          }
                                          );

                                // A marked map with no matching page stops the whole creation. The
                                // exception reaches the caller through EndInvoke.
                                if (null == page)
                                    throw new DelimitedTextException((int)DelimitedTextException.ErrorMessage.DelimitedTextPageDoesNotExist);

                                // take the title from the matching page
                                itemMaps[i].Title = page.Item.Title;
                            }
                        }
                    }

                    // passing a null metadata file (second param) will cause it to be generated if cpdFile is not null
                    CreateDocumentFrom_CPD_XML(cpdFile, itemMaps);
                }

                // Create the icon, this assumes that all documents will better just copy the first page
                // First we need to get the icon file name
                string newIconFile =
                    Path.Combine(result.CompoundObjectDirectory, "icon" +
                    Path.GetFileNameWithoutExtension(cpdFile) + ".jpg");

                //We need to copy the file
                File.Copy(this.ReturnItem(0).Item.IconFileName, newIconFile, true);

                // Then we need to assign the icon to the new object
                result.IconFileName = newIconFile;

                // Now we will create the Metadata if one exists
                if (null != metaFile)
                {
                    // Let's assign the metadata file
                    this.MetadataFileName = metaFile;

                    // If there is a metadata file we then need to import it
                    IAsyncResult importResult = this.BeginGetMetadata(null, cdmMetadata.MetadataTypes.All, null);

                    // Wait for the import to finish
                    this.EndGetMetadata(importResult);

                    // Now we need to apply the metadata based upon
                    // the template creator method which retains some of 
                    // the DC structure of the original import metadata
                    result.ApplyTemplateCreator(cpdFile);
                }
                else
                {
                    // This will create the metadata in a traditional way
                    result.ApplyTemplateCreator(this.Title, cpdFile);
                }

                // Now we also need to determine the meta file for this object
                result.MetadataFileName = Path.Combine(
                    result.CompoundObjectDirectory, Path.GetFileNameWithoutExtension(cpdFile) + ".desc");

                // Now we also need to save the meta data file for the document
                result.SaveMetadata();

                // The order matters below. The index must be saved and the metadata written before
                // the object is marked loaded and the first page becomes current.
                this.CompoundObjectLoaded = true;

                // current items have been LOADED
                this.CurrentItem = this.items[0];

                // Signal to the end async that we have completed
                asyncResult.SetAsCompleted(result, false);

            }
            catch (IOException ioex)
            { 
                // IO failures are rewrapped with the import message. All other exceptions are
                // passed to the caller unchanged. In both cases the failure is delivered through
                // SetAsCompleted rather than thrown on the pool thread.
                Trace.WriteLineIf(tsItemTrace.TraceError, "cdmDocument::CreateDocumentProc Exception raised " +
                    ioex.Message);
                Trace.WriteLineIf(tsItemTrace.TraceError, ioex.StackTrace);

                IOException ioException = new IOException(
					string.Format(Resources.ErrorMessages.ImportIOException, ioex.Message));

				// The second argument is false because this completion happens on a pool thread,
				// not synchronously inside Begin.
				asyncResult.SetAsCompleted(ioException, false);
			}
			catch (Exception ex)
			{
				// This includes the out-of-range error from ReturnItem(0) when the document ended
				// up with no pages. A document needs at least one page for its icon to be copied.
				Trace.WriteLineIf(tsItemTrace.TraceError, string.Format("cdmDocument::CreateDocumentProc - {0}", ex.Message));
				asyncResult.SetAsCompleted(ex, false);
			}
		}	// CreateDocumentProc
		#endregion

		#endregion // Begin

		#region Begin Document Thread Start Functions

		#region cdmDocument Constructors
		/// <summary>
		/// Constructor (1 of 2 v1.1)
		/// </summary>
		/// <param name="coll">CONTENTdm Compund Collection to which
		/// this compund object is associated</param>
		public cdmDocument(cdmCollection coll)
			: base(coll) {}

		/// <summary>
		/// Constructor (2 of 2) Creates document based upon the name of the original pointer (v1.1)
		/// </summary>
		/// <param name="coll">CONTENTdm Compund Collection to which
		/// this compund object is associated</param>
		/// <param name="xmlReader">Xml reader to use in the creation</param>
		public cdmDocument(cdmCollection coll, XmlReader xmlReader) : base(coll, xmlReader)
		{	}
		#endregion

		#region AddPage function
		/// <summary>
		/// Add the pages to the document (v1.0)
		/// </summary>
		/// <param name="pageItem">the page to add</param>
		public override void AddPage(cdmCompoundObject.Page pageItem)
		{
			// No page limit is enforced here. The limits are checked only by the Begin methods.
			items.Add(pageItem);
		}
		#endregion

		#region DeletePage function
		/// <summary>
		/// method to delete a page provided by the argument. (v1.0)
		/// </summary>
		/// <param name="pageToRemove">Page object to remove from the document's arbitrary list</param>
		public override void DeletePage(Page pageToRemove)
		{
			// Remove it from the hard-drive
			pageToRemove.Item.Delete();

			// Simply remove the item from the array no need to copy memory
			bool result = items.Remove(pageToRemove);

			// Do we want to test if this works and how to log errors to file
			if (result == false)
				System.Diagnostics.Trace.WriteLineIf(tsItemTrace.TraceError, "cdmDocument::DeletePage could not find item to delete it.");

			// Resave the document - this will save the array
			SaveDocument();

			// Removal happens in this order: the item's files on disk, the list entry, and then
			// the index rewrite. The index is rewritten even when the page was not in the list, so
			// it always reflects the current list.
			OnDeletePage();
		}	// void DeletePage(Page pageID)
		#endregion


		#region Return the page function
		/// <summary>
		/// Public function that returns only the given index requested.
		/// </summary>
		/// <param name="index">the array index of the page to return</param>
		/// <returns>the page object</returns>
		public virtual Page ReturnItem(uint index)
		{
			// Because the index is unsigned, a negative value cannot be passed. Any index at or
			// above Count throws, including 0 on an empty document.
			if (items.Count <= index)
				throw new ArgumentOutOfRangeException(
					string.Format(Resources.ErrorMessages.PageNoExist, index, PageCount));

			// return the the given index via the array
			return items[(int)index];
		}
		#endregion

		#region cdmDocument  SaveDocument
		/// <summary>
		/// Save the changes made back to the index file on the client's hard-disk (v1.0)
		/// </summary>
		/// <exception cref="FileNotFoundException">If the file for the object being saved is 
		/// moved or renamed during object uptime, this property will cause an exception.</exception>
		#endregion
		//
		public override void SaveDocument()
		{
			// First we obtain a filestream to make the xml document with
			FileStream outFile;

			// These settings produce UTF-8 output with one element per line and attributes on
			// separate lines. A complete document with a single root is required.
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Encoding = Encoding.UTF8;
			settings.Indent = true;
			settings.NewLineOnAttributes = true;
			settings.ConformanceLevel = ConformanceLevel.Document;

			try
			{
				// Without a file name, the index is named after the object's pointer. For example,
				// a CisoPtr of 42 gives "42.cpd" in the object directory.
				if ((null == ObjectFileName) || (0 == ObjectFileName.Length))
				{
					ObjectFileName = Path.Combine(CompoundObjectDirectory,
						string.Format("{0}.cpd", CisoPtr));
				}

				// Create streams for the document to be created from the PATH
				outFile = new FileStream(ObjectFileName, FileMode.Create,
					FileAccess.ReadWrite, FileShare.None, 1024, FileOptions.Asynchronous);
			}
			catch (FileNotFoundException fnfe)
			{
				System.Diagnostics.Trace.WriteLineIf(tsItemTrace.TraceError, fnfe.Message);
				throw;
			}

			// The writer is closed before the stream, so buffered XML is flushed to the file
			// before the file is released.
			try {				

				XmlWriter writer = XmlWriter.Create(outFile, settings);

				try
				{
					writer.WriteStartDocument();

					writer.WriteStartElement("cpd");

					// Print the document type
					writer.WriteElementString("type", DocumentType);

					// The element order here is exactly what ReadDocument expects: pagetitle, then
					// pagefile, then pageptr. Reordering these elements breaks reading the file
					// back.
					foreach (cdmCompoundObject.Page page in items)
					{
						writer.WriteStartElement("page");

                        writer.WriteElementString("pagetitle", page.Title);

						writer.WriteElementString("pagefile", Path.GetFileName(page.Item.ObjectFileName));

						// Need to check for a blank
						if (String.IsNullOrEmpty(page.Item.CisoPtr))
							writer.WriteElementString("pageptr", "+");
						else
							writer.WriteElementString("pageptr", page.Item.CisoPtr);

						writer.WriteEndElement();	// end page
					}
				
					writer.WriteEndElement();	// end cpd

					writer.WriteEndDocument();
				
				}
				finally { writer.Close(); }
			}
			finally { outFile.Close(); }
		}	// SaveDocument

		#region cdmDocument ReadDocument  Function
		/// <summary>
		/// Parse the CPD (Compound document) file and builds the items collection of 
		/// the Document (v1.2)  (Read from XML file on the file system) using XMLReader
		/// </summary>
		/// <param name="xmlData">raw xml data to populate the object</param>
        /// <param name="itemMaps">An array of itemMaps (D=derived item of metadata file
        /// with old={parent object} and original being the actual MD file item)</param>
        #endregion
		//
		protected override void ReadDocument(string xmlData, cdmCompoundObject.ItemMap[] itemMaps)
		{
			// Without a collection, the profile's current collection is used, so the items created
			// below always receive a collection.
			if (Collection == null)
				Collection = cdmProfile.Instance.Collection;

			if (null == xmlData)
				throw new ArgumentNullException("xmldata");

			// Trimming removes leading whitespace, which would otherwise make an XML declaration
			// invalid at the start of the data.
			StringReader sr = new StringReader(xmlData.Trim());

			// The page list is replaced, not appended to, so reading the same data twice does not
			// duplicate pages.
			items = new List<cdmCompoundObject.Page>();
			articles = new ArrayList();

			XmlReaderSettings settings = new XmlReaderSettings();
			settings.ConformanceLevel = ConformanceLevel.Auto;
			settings.IgnoreWhitespace = true;
			settings.IgnoreComments = true;
			
			XmlReader reader = XmlReader.Create(sr, settings);
				
			reader.MoveToContent();
		
			// parse through the document and grab the Title and File Name nodes
			reader.ReadStartElement("cpd");
			// The type text is read and discarded. Subclass type is not checked against it, so a
			// "Postcard" file can load into any document class.
			reader.ReadStartElement("type");
			reader.ReadString();
			reader.ReadEndElement();

			string title, p;
			// The loop runs once per page element and stops at the closing cpd tag. An index with
			// no pages gives an empty list.
			while (reader.IsStartElement())
			{
				reader.ReadStartElement("page");
                string pagefile;

                // An empty <pagetitle/> is consumed with Read and gives an empty title. The same
                // applies to pagefile below. The pageptr element has no such branch and must have
                // content.
                if (!reader.IsEmptyElement)
                {
				    reader.ReadStartElement("pagetitle");
                    // Titles are unescaped because they may hold escaped markup text.
                    title = CONTENTdmWebAccess.UnescapeXml(reader.ReadString());
                    reader.ReadEndElement();
                } else
                {
                    reader.Read();
                    title = "";
                }

                if (!reader.IsEmptyElement)
                {
                    reader.ReadStartElement("pagefile");
                    pagefile = reader.ReadString();
                    reader.ReadEndElement();
                } else
                {
                    reader.Read();
                    pagefile = "";
                }

				reader.ReadStartElement("pageptr");
				p = reader.ReadString();
				reader.ReadEndElement();

				reader.ReadEndElement();  // page

				cdmCompoundObject.Page page = new cdmCompoundObject.Page();
				page.Title = title;

				if (p == "+")
				{
					// Once combined with the directory, pagefile is a full path. Later
					// Path.Combine calls with the same directory therefore return it unchanged.
					pagefile = Path.Combine(CompoundObjectDirectory, pagefile);
                    
                    // get the new file name from the itemMap, if predefined
                    cdmCompoundObject.ItemMap map = null;

                    if (null != itemMaps)
                    {
                        ItemMap[] maps = itemMaps;
                        map = Array.Find<cdmCompoundObject.ItemMap>(maps,
                                  delegate(cdmCompoundObject.ItemMap m)
                                  {
                                      // Maps are matched on file names without extensions. For
                                      // example, "p1.txt" matches the page "p1.jpg". The first
                                      // matching map wins.
                                      if (
                                          Path.GetFileNameWithoutExtension(m.TabDelimitedMetadataFile) ==
                                          Path.GetFileNameWithoutExtension(pagefile))
                                          return true;
                                      else
                                          return false;
                                  }
                                  );
                    }

                    // maps was null or no map was found
                    if (map == null)
                    {
                        // treat this as new
                        cdmTypeClass.ItemType type = cdmItem.GetItemType(pagefile);

                        // create the item based upon type
                        if (cdmTypeClass.ItemType.Image == type)
                            page.Item = new cdmImage(Collection, Path.Combine(CompoundObjectDirectory, pagefile));
                        else if (cdmTypeClass.ItemType.Pdf == type)
                            page.Item = new cdmPDFItem(Collection, Path.Combine(CompoundObjectDirectory, pagefile));
                        else
                            page.Item = new cdmItem(Collection, Path.Combine(CompoundObjectDirectory, pagefile));

                        // Companion files share the page's base name. For "p1.jpg" they are
                        // "p1.desc", "iconp1.jpg", "p1.words.txt", "p1.words2.txt" and
                        // "p1.layout".
                        page.Item.MetadataFileName = Path.Combine(CompoundObjectDirectory, Path.GetFileNameWithoutExtension(pagefile) + ".desc");

                        // now throw here if not found!
                        try
                        {
                            // The icon setter may throw when the file is missing. The exception is
                            // rewrapped so the message names the page.
                            page.Item.IconFileName = Path.Combine(CompoundObjectDirectory, "icon" +
                                Path.GetFileNameWithoutExtension(pagefile) + ".jpg");
                        }
                        catch (FileNotFoundException fnfe)
                        {
                            string msg = string.Format("The page '{0}' icon file does not exist. {1}", page.Title, fnfe.Message);
                            FileNotFoundException ex = new FileNotFoundException(msg, fnfe);
                            throw ex;
                        }

                        // There may also be an item map from a ocr pdf document
                        // with layout in it
                        if (page.Item is cdmImage)
                        {
                            cdmImage image = (cdmImage)page.Item;

                            string itemMap = Path.Combine(CompoundObjectDirectory, Path.GetFileNameWithoutExtension(pagefile) + ".words.txt");
                            // The OCR companion files are optional. Each one is attached only if
                            // it exists, and otherwise left unset.
                            if (File.Exists(itemMap))
                                image.WordsFile = itemMap;

                            itemMap = Path.Combine(CompoundObjectDirectory, Path.GetFileNameWithoutExtension(pagefile) + ".words2.txt");
                            if (File.Exists(itemMap))
                                image.Words2File = itemMap;

                            itemMap = Path.Combine(CompoundObjectDirectory, Path.GetFileNameWithoutExtension(pagefile) + ".layout");
                            if (File.Exists(itemMap))
                                image.LayoutFile = itemMap;
                        }
                    } else
                    {
                        // A matched map replaces the file from the index with its Derived file,
                        // and the map's title overrides the title read from the index.
                        cdmTypeClass.ItemType type = cdmItem.GetItemType(map.Derived);

                        // create the item based upon type (note we give the Derived name later
                        if (cdmTypeClass.ItemType.Image == type)
                            page.Item = new cdmImage(Collection, Path.Combine(CompoundObjectDirectory, map.Derived));
                        else if (cdmTypeClass.ItemType.Pdf == type)
                            page.Item = new cdmPDFItem(Collection, Path.Combine(CompoundObjectDirectory, map.Derived));
                        else
                            page.Item = new cdmItem(Collection, Path.Combine(CompoundObjectDirectory, map.Derived));

                        // change the title on the item to match the map
                        page.Title = map.Title;   

                        page.Item.MetadataFileName = Path.Combine(CompoundObjectDirectory, Path.GetFileNameWithoutExtension(map.Derived) + ".desc");
                        page.Item.IconFileName = Path.Combine(CompoundObjectDirectory, "icon" +
                            Path.GetFileNameWithoutExtension(map.Derived) + ".jpg");
                    
                        // There may also be an item map from a ocr pdf document
                        // with layout in it
                        if (page.Item is cdmImage)
                        {
                            cdmImage image = (cdmImage)page.Item;

                            string itemMapFile = Path.Combine(CompoundObjectDirectory, Path.GetFileNameWithoutExtension(map.Derived) + ".words.txt");
                            if (File.Exists(itemMapFile))
                                image.WordsFile = itemMapFile;

                            itemMapFile = Path.Combine(CompoundObjectDirectory, Path.GetFileNameWithoutExtension(map.Derived) + ".words2.txt");
                            if (File.Exists(itemMapFile))
                                image.Words2File = itemMapFile;

                            itemMapFile = Path.Combine(CompoundObjectDirectory, Path.GetFileNameWithoutExtension(map.Derived) + ".layout");
                            if (File.Exists(itemMapFile))
                                image.LayoutFile = itemMapFile;
                        }
                    } // else not found so as new

				} else { // the page already has a pointer

                    // determine the type from the file name
                    cdmTypeClass.ItemType type = cdmItem.GetItemType(pagefile);

                    // create the item from its pointer
                    if (cdmTypeClass.ItemType.Image == type)
                        page.Item = new cdmImage(Collection, pagefile, p, this);
                    else if (cdmTypeClass.ItemType.Pdf == type)
                        page.Item = new cdmPDFItem(Collection, pagefile, p, this);
                    else
                        page.Item = new cdmItem(Collection, pagefile, p, this);
				}

				// Every page is linked back to this document whichever branch created it.
				page.Item.CmpdParent = this;

				items.Add(page);
			}
		}	// ReadDocument function

		#endregion //  Functions

		#region Private Member Variables
		/// <summary>
		/// used during a BeginCreateDocument call to lock the process.
		/// </summary>
		[NonSerialized()] protected static object p_LockBeginCreate = new object();

		/// <summary>
		/// used during an EndCreateDocument to lock the process.
		/// </summary>
		[NonSerialized()] protected static object p_LockEndCreate = new object();
		#endregion
	} // class cdmDocument

	/// <summary>
	/// Create a picture cube from a group of pages
	/// </summary>
	[Serializable]
	public sealed class cdmPictureCube : cdmDocument
	{
		/// <summary>
		/// defines the maximum number of pages for picture cubes
		/// </summary>
		public const int MaxNumberOfPages = 6;

		#region Other Initialization

		#region Constructors
		/// <summary>
		/// (1 of 2)
		/// </summary>
		/// <param name="coll">Collection to which the picture cube belongs</param>
		public cdmPictureCube(cdmCollection coll)
			: base(coll) { }
		
		/// <summary>
		/// (2 of 2)
		/// </summary>
		/// <param name="coll">Collection to which the picture cube belongs</param>
		/// <param name="xmlReader">Xml reader to use in the creation</param>
		public cdmPictureCube(cdmCollection coll, XmlReader xmlReader)
			: base(coll, xmlReader)
		{	}
		#endregion
		#endregion

	    #region DocumentType
		/// <summary>
		/// forms the top line of the cpd file after the xml declaration
		/// </summary>
		protected override string DocumentType
		{
			// This text is written as the type element of the index file.
			get
			{
				return "Picture Cube";
			}
		}
		#endregion
		#region Begin Document Creation functions

		#region Synop  BeginCreateNewDocument(AsyncCallback callback, string pictureCubeTitle, cdmCompoundObject.Page[] Pages, cdmCollection coll, string destinationDirectory)
		/// <summary>
		/// Synopsis for beginning the async process for creating new picture cubes (v1.0)
		/// </summary>
		/// <param name="callback">AsyncCallback delegate that represents a method to be called when the async 
		/// process is completed</param>
		/// <param name="pictureCubeTitle">title of the picture cube, text only</param>
		/// <param name="Pages">Array of Page objects that make up the picture cube</param>
		/// <param name="coll">CONTENTdm Collection this picture cube will be a part of</param>
		/// <param name="destinationDirectory">The temporary destination directory to store the new 
		/// document to be imported into CONTENTdm</param>
		/// <returns>An IAsyncResult that references the asynchronous creation</returns>
		#endregion
		//
		public static IAsyncResult BeginCreateNewPictureCube(AsyncCallback callback, string pictureCubeTitle,
				cdmCompoundObject.Page[] Pages, cdmCollection coll, string destinationDirectory)
		{
			//
			lock (cdmDocument.p_LockBeginCreate)
			{
				if (Pages == null)
					throw new ArgumentNullException("Pages");
				if (coll == null)
					throw new ArgumentNullException("coll");
				// This constant hides the base one, so picture cubes are limited to 6 pages. The
				// check runs under the same lock as the other compound types.
				if (MaxNumberOfPages < Pages.Length)
                    throw new ArgumentOutOfRangeException(
                        string.Format(SOLRINOR.Resources.ErrorMessages.TooManyPagesInPictureCube, Pages.Length,
                                       MaxNumberOfPages));

				RequestState rs = new RequestState();
				object[] rso = { Pages };
				rs.Obj = rso;
				rs.Obj2 = null;

				cdmPictureCube result = new cdmPictureCube(coll);
				result.SetMetadata("title", pictureCubeTitle, true);
				result.CompoundObjectDirectory = destinationDirectory;

				AsyncResult<cdmDocument> asyncResult = new AsyncResult<cdmDocument>(callback, rs);

				System.Threading.ThreadPool.QueueUserWorkItem(
					new System.Threading.WaitCallback(result.CreateDocumentProc), asyncResult);

				// return the async result
				return asyncResult;
			}
		}	// BeginCreateNewPictureCube(AsyncCallback callback, string PictureCubeTitle,
			//	cdmCompoundObject.Page[] Pages, cdmCollection coll, string destinationDirectory)


		#region Synop  BeginCreateNewDocument(AsyncCallback callback, cdmCompoundObject.Page[] Pages, cdmCollection coll,
		//		string destinationDirectory, string metaFile)
		/// <summary>
		/// Static method to start the async process for creating a picture cube (v1.1)
		/// </summary>
		/// <param name="callback">AsyncCallback delegate that represents a method to be called when the async 
		/// process is completed</param>
		/// <param name="Pages">Array of Page objects that make up the picture cube</param>
		/// <param name="coll">CONTENTdm Collection this picture cube will be a part of</param>
		/// <param name="destinationDirectory">The temporary destination directory to store the new 
		/// document to be imported into CONTENTdm</param>
		/// <param name="metaFile">Name of metadata file to use. (optional)</param>
		/// <returns>An IAsyncResult that references the asynchronous creation</returns>
		#endregion
		//
		public static IAsyncResult BeginCreateNewPictureCube(AsyncCallback callback,
			cdmCompoundObject.Page[] Pages, cdmCollection coll, string destinationDirectory, string metaFile)
		{
			// The shared base lock means that picture cube, postcard and document Begin calls all
			// queue one at a time.
			lock (cdmDocument.p_LockBeginCreate)
			{
				if (Pages == null)
					throw new ArgumentNullException("Pages");
				if (coll == null)
					throw new ArgumentNullException("coll");
				if (!File.Exists(metaFile))
					throw new FileNotFoundException();
				if (MaxNumberOfPages < Pages.Length)
                    throw new ArgumentOutOfRangeException(
                        string.Format(SOLRINOR.Resources.ErrorMessages.TooManyPagesInPictureCube, Pages.Length, MaxNumberOfPages));

				RequestState rs = new RequestState();
				object[] rso = { Pages, metaFile };
				rs.Obj = rso;
				rs.Obj2 = null;

				cdmPictureCube result = new cdmPictureCube(coll);

				result.CompoundObjectDirectory = destinationDirectory;

				AsyncResult<cdmDocument> asyncResult = new AsyncResult<cdmDocument>(callback, rs);

				System.Threading.ThreadPool.QueueUserWorkItem(
					new System.Threading.WaitCallback(result.CreateDocumentProc), asyncResult);

				// return the async result
				return asyncResult;
			}
		}	// BeginCreateNewPictureCube(AsyncCallback callback, cdmCompoundObject.Page[] Pages, cdmCollection coll,
			//	string destinationDirectory, string metaFile)

		#region Synop    BeginCreateNewPictureCube Method (CPD File)
		/// <summary>
		/// Static method to start the async process for creating a picture cube (v1.2)
		/// </summary>
		/// <param name="callback">AsyncCallback delegate that represents a method to be called when the async 
		/// process is completed</param>
		/// <param name="Pages">Array of Page objects that make up the picture cube</param>
		/// <param name="itemMaps">Item maps used to rename the pages (optional)</param>
		/// <param name="coll">CONTENTdm Collection this picture cube will be a part of</param>
		/// <param name="destinationDirectory">The temporary destination directory to store the new 
		/// document to be imported into CONTENTdm</param>
		/// <param name="metaFile">Name of metadata file to use. (optional)</param>
		/// <param name="cpdFile">Name of cpd file to use for reordering the pages. (optional)</param>
		/// <note>for full functionality (use them all)</note>
		/// <returns>An IAsyncResult that references the asynchronous creation</returns>
		#endregion
		//
		public static IAsyncResult BeginCreateNewPictureCube(AsyncCallback callback,
			cdmCompoundObject.Page[] Pages, cdmCompoundObject.ItemMap[] itemMaps,
			cdmCollection coll, string destinationDirectory, string metaFile, string cpdFile)
		{
			lock (cdmDocument.p_LockBeginCreate)
			{
				if (Pages == null)
					throw new ArgumentNullException("Pages");
				if (coll == null)
					throw new ArgumentNullException("coll");
				if (!File.Exists(metaFile))
					throw new FileNotFoundException();
				if (MaxNumberOfPages < Pages.Length)
                    throw new ArgumentOutOfRangeException(
                        string.Format(SOLRINOR.Resources.ErrorMessages.TooManyPagesInPictureCube, Pages.Length, MaxNumberOfPages));

				// Package the request state to reference later
				RequestState rs = new RequestState();
				object[] rso = { Pages, metaFile, itemMaps };
				rs.Obj = rso;
				rs.Obj2 = cpdFile;

				cdmPictureCube result = new cdmPictureCube(coll);
				result.CompoundObjectDirectory = destinationDirectory;

				// Create an async result to store in the class member
				AsyncResult<cdmDocument> asyncResult = new AsyncResult<cdmDocument>(callback, rs);

				// Create a background thread here and pass it the result (see 31544252)
                System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(result.CreateDocumentProc),
					(object)asyncResult);
			
				// Return the asynchronous operation.
				return asyncResult;
			}	// lock
			
		}	// BeginCreateNewPictureCube(AsyncCallback callback,
			//	cdmCompoundObject.Page[] Pages, cdmCollection coll, string destinationDirectory, string metaFile, string cpdFile)

		//  - EndCreatePictureCube Methods------------------------
		/// <summary>
		/// Waits for the asynchronous creation to complete and returns the new picture cube
		/// </summary>
		/// <param name="async">the IAsyncResult returned by BeginCreateNewPictureCube</param>
		/// <returns>the created picture cube</returns>
		public static cdmPictureCube EndCreatePictureCube(IAsyncResult async)
		{
			lock (cdmDocument.p_LockEndCreate)
			{
				// wait for task to complete
				AsyncResult<cdmDocument> asyncResult = (AsyncResult<cdmDocument>)async;
				// The cast succeeds because the Begin methods of this class always create a
				// cdmPictureCube.
				return (cdmPictureCube)asyncResult.EndInvoke();
			}
		}	// EndCreatePictureCube method -------------
		#endregion
	} // cdmPictureCube

	/// <summary>
	/// Create a post card from a group of pages
	/// </summary>
	[Serializable]
	public sealed class cdmPostCard : cdmDocument
	{
		/// <summary>
		/// defines the maximum number of pages for a postcard
		/// </summary>
		public const int MaxNumberOfPages = 2;

		#region Other Initialization

		#region Constructors
		/// <summary>
		/// (1 of 2)
		/// </summary>
		/// <param name="coll">Collection to which the post card belongs</param>
		public cdmPostCard(cdmCollection coll)
			: base(coll)
		{
		}
		/// <summary>
		/// (2 of 2)
		/// </summary>
		/// <param name="coll">Collection to which the post card belongs</param>
		/// <param name="xmlReader">Xml reader to use in the creation</param>
		public cdmPostCard(cdmCollection coll, XmlReader xmlReader)
			: base(coll, xmlReader)
		{	}
		#endregion
		#endregion

		#region DocumentType
		/// <summary>
		/// forms the top line of the cpd file after the xml declaration
		/// </summary>
		protected override string DocumentType
		{
			// This text is written as the type element of the index file.
			get
			{
				return "Postcard";
			}
		}
		#endregion
		#region Begin Document Creation functions

		#region Synop  BeginCreateNewDocument(AsyncCallback callback, string postCardTitle, cdmCompoundObject.Page[] Pages, cdmCollection coll, string destinationDirectory)
		/// <summary>
		/// Synopsis for beginning the async process for creating new post cards (v1.0)
		/// </summary>
		/// <param name="callback">AsyncCallback delegate that represents a method to be called when the async 
		/// process is completed</param>
		/// <param name="postCardTitle">title of the post card, text only</param>
		/// <param name="Pages">Array of Page objects that make up the post card</param>
		/// <param name="coll">CONTENTdm Collection this document will be a part of</param>
		/// <param name="destinationDirectory">The temporary destination directory to store the new 
		/// document to be imported into CONTENTdm</param>
		/// <returns>An IAsyncResult that references the asynchronous creation</returns>
		#endregion
		//
		public static IAsyncResult BeginCreateNewPostCard(AsyncCallback callback, string postCardTitle,
				cdmCompoundObject.Page[] Pages, cdmCollection coll, string destinationDirectory)
		{
			//
			lock (cdmDocument.p_LockBeginCreate)
			{
				if (Pages == null)
					throw new ArgumentNullException("fileToImport");
				if (coll == null)
					throw new ArgumentNullException("coll");
				// This constant hides the base one, so postcards are limited to 2 pages.
				if (MaxNumberOfPages < Pages.Length)
                    throw new ArgumentOutOfRangeException(
                        string.Format(SOLRINOR.Resources.ErrorMessages.TooManyPagesInPostcard, Pages.Length, MaxNumberOfPages));

				RequestState rs = new RequestState();
				object[] rso = { Pages };
				rs.Obj = rso;
				rs.Obj2 = null;

				cdmPostCard result = new cdmPostCard(coll);
				result.CompoundObjectDirectory = destinationDirectory;
				result.SetMetadata("title", postCardTitle, true);

				AsyncResult<cdmDocument> asyncResult = new AsyncResult<cdmDocument>(callback, rs);

				System.Threading.ThreadPool.QueueUserWorkItem(
					new System.Threading.WaitCallback(result.CreateDocumentProc), asyncResult);

				// return the async result
				return asyncResult;
			}
		}	// BeginCreateNewPostCard(AsyncCallback callback, string postCardTitle, cdmCompoundObject.Page[] Pages,
			//	cdmCollection coll, string destinationDirectory)

		#region Synop  BeginCreateNewDocument(AsyncCallback callback, cdmCompoundObject.Page[] Pages, cdmCollection coll,
		//		string destinationDirectory, string metaFile)
		/// <summary>
		/// Static method to start the async process for creating a post card (v1.1)
		/// </summary>
		/// <param name="callback">AsyncCallback delegate that represents a method to be called when the async 
		/// process is completed</param>
		/// <param name="Pages">Array of Page objects that make up the post card</param>
		/// <param name="coll">CONTENTdm Collection this document will be a part of</param>
		/// <param name="destinationDirectory">The temporary destination directory to store the new 
		/// document to be imported into CONTENTdm</param>
		/// <param name="metaFile">Name of metadata file to use. (optional)</param>
		/// <returns>An IAsyncResult that references the asynchronous creation</returns>
		#endregion
		//
		public static IAsyncResult BeginCreateNewPostCard(AsyncCallback callback,
			cdmCompoundObject.Page[] Pages, cdmCollection coll, string destinationDirectory, string metaFile)
		{
			lock (cdmDocument.p_LockBeginCreate)
			{

				if (Pages == null)
					throw new ArgumentNullException("Pages");
				if (coll == null)
					throw new ArgumentNullException("coll");
				if (!File.Exists(metaFile))
					throw new FileNotFoundException();
				if (MaxNumberOfPages < Pages.Length)
                    throw new ArgumentOutOfRangeException(
                        string.Format(SOLRINOR.Resources.ErrorMessages.TooManyPagesInPostcard, Pages.Length, MaxNumberOfPages));

				RequestState rs = new RequestState();
				object[] rso = { Pages, metaFile };
				rs.Obj = rso;
				rs.Obj2 = null;

				cdmPostCard result = new cdmPostCard(coll);
				result.CompoundObjectDirectory = destinationDirectory;

				AsyncResult<cdmDocument> asyncResult = new AsyncResult<cdmDocument>(callback, rs);

				System.Threading.ThreadPool.QueueUserWorkItem(
					new System.Threading.WaitCallback(result.CreateDocumentProc), asyncResult);

				// return the async result
				return asyncResult;
			}
		}	// BeginCreateNewPostCard(AsyncCallback callback, cdmCompoundObject.Page[] Pages, cdmCollection coll,
			//	string destinationDirectory, string metaFile)

		#region Synop    BeginCreateNewPostCard Method (CPD File)
		/// <summary>
		/// Static method to start the async process for creating a post card (v1.2)
		/// </summary>
		/// <param name="callback">AsyncCallback delegate that represents a method to be called when the async 
		/// process is completed</param>
		/// <param name="Pages">Array of Page objects that make up the post card</param>
		/// <param name="itemMaps">Item maps used to rename the pages (optional)</param>
		/// <param name="coll">CONTENTdm Collection this document will be a part of</param>
		/// <param name="destinationDirectory">The temporary destination directory to store the new 
		/// document to be imported into CONTENTdm</param>
		/// <param name="metaFile">Name of metadata file to use. (optional)</param>
		/// <param name="cpdFile">Name of cpd file to use for reordering the pages. (optional)</param>
		/// <note>for full functionality (use them all)</note>
		/// <returns>An IAsyncResult that references the asynchronous creation</returns>
		#endregion
		//
		public static IAsyncResult BeginCreateNewPostCard(AsyncCallback callback,
			cdmCompoundObject.Page[] Pages, cdmCompoundObject.ItemMap[] itemMaps,
			cdmCollection coll, string destinationDirectory, string metaFile, string cpdFile)
		{
			lock (cdmDocument.p_LockBeginCreate)
			{
				if (Pages == null)
					throw new ArgumentNullException("Pages");
				if (coll == null)
					throw new ArgumentNullException("coll");
				if (!File.Exists(metaFile))
					throw new FileNotFoundException();
				if (MaxNumberOfPages < Pages.Length)
                    throw new ArgumentOutOfRangeException(
                        string.Format(SOLRINOR.Resources.ErrorMessages.TooManyPagesInPostcard, Pages.Length, MaxNumberOfPages));

				// Package the request state to reference later
				RequestState rs = new RequestState();
				object[] rso = { Pages, metaFile, itemMaps };
				rs.Obj = rso;
				rs.Obj2 = cpdFile;

				cdmPostCard result = new cdmPostCard(coll);
				result.CompoundObjectDirectory = destinationDirectory;

				// Create an async result to store in the class member
				AsyncResult<cdmDocument> asyncResult = new AsyncResult<cdmDocument>(callback, rs);

				// Create a background thread here and pass it the result (see 31544252)
				System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(result.CreateDocumentProc),
					(object)asyncResult);

				// Return the asynchronous operation.
				return asyncResult;
			}	// lock
		}	// BeginCreateNewPostCard(AsyncCallback callback,
			//	cdmCompoundObject.Page[] Pages, cdmCollection coll, string destinationDirectory, string metaFile, string cpdFile)

		//  - EndCreatePostCard Methods------------------------
		/// <summary>
		/// Waits for the asynchronous creation to complete and returns the new post card
		/// </summary>
		/// <param name="async">the IAsyncResult returned by BeginCreateNewPostCard</param>
		/// <returns>the created post card</returns>
		public static cdmPostCard EndCreatePostCard(IAsyncResult async)
		{
			lock (cdmDocument.p_LockEndCreate)
			{
				// wait for task to complete
				AsyncResult<cdmDocument> asyncResult = (AsyncResult<cdmDocument>)async;
				// The cast succeeds because the Begin methods of this class always create a
				// cdmPostCard.
				return (cdmPostCard)asyncResult.EndInvoke();
			}
		}	// EndCreatePostCard method -------------
		#endregion
	}	// class cdmPostCard
} // namespace SOLRINOR
