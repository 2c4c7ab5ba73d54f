using System;
using System.Diagnostics;
using System.Collections; // we need this namespace to get the IEnumerable base class
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Xml;
using SOLRINOR.Resources;

namespace SOLRINOR 
{
    /// <summary>
    /// cdmLocalDataSet - This class extends the cdmDataSet class in that instead of
    /// contacting the server for additional items it uses items added to the 
    /// workspace.
    /// 
    /// This class extends cdmDataSet which can be navigated in index order from 1 to the 
    /// total number of objects in the collection.  The data set assumes that the total 
    /// number of objects can be retrieved from the underlying data source.  
    /// The cdmDataSet provides randomized access into this sequence by buffering 
    /// a collection of "dmBatchMax" records.  Users call GetItem(index) to return a record from 
    /// the buffer.  If the buffer is out of range an exception is thrown.  In most cases,
    /// the user probably does not want to manage this exception and should call 
    /// GetNextRecord() to move the buffers to the next set of records.
    /// </summary>
    public sealed class cdmLocalDataSet : cdmDataSet
    {
        #region private fields

        static TraceSwitch tsLocalDataSet = new TraceSwitch("tsLocalDataSet", "Trace switch for local items");
        // For Unlocking via CGI call
        private const string UnLockCGI = "cgi-bin/admin/unlocksubset.exe";
        private const string GetSortDataCall = "{0}/dmscripts/admin/getrecords.php";
        private const string SortDataCallParams = "CISOROOT={0}&CISOPTRLIST={1}&CISOMETA={2}&CISOTRUNC={3}";
        private const int MinimumLocalMaxBatch = 100;
        /// <summary>
        /// The order of this list is the workspace order used by paging, navigation, sorting and
        /// the saved file.
        /// </summary>
        private volatile List<cdmItem> itemsInWorkspace;     // Root structure for dataset - defines order
        // Overrides property in parent class

        public override uint NumItems
        {
            get { return (uint)itemsInWorkspace.Count; }
        }

        // These are intended to constrain locking for the local datasaset struct
        private Object p_DataSetSaveLock = new Object();
        private Object p_AccessToItemsInWorkspace = new Object();

        #endregion private fields

        #region constructors

        /**
         * Construct an empty workspace
         * */
        public cdmLocalDataSet(cdmProfile prof)
            : base(prof)
        {
            itemsInWorkspace = new List<cdmItem>();
            // The page size for the local workspace comes from the profile, not from the server.
            MaxBatch = (uint)prof.CollectionMaxBatchLocal;
        } // end cdmLocalDataSet(prof)
        
        /// <summary>
        /// cdmLocalWorkspace - This constructor takes a file path that is used to
        /// locate the "localDataSet.xml" file.  Using standard parsing 
        /// methods this constructor builds the underlying data structures
        /// used by this workspace.
        /// 
        /// </summary>
        /// <param name="DataSetPath">String - Directory containing the "localDataSet.xml" file.</param>
        public cdmLocalDataSet(cdmProfile profile, String DataSetPath)
            : base(profile)
        {
            XmlReader domRdr, xmlRdr;
            cdmItem newItem = null;

            itemsInWorkspace = new List<cdmItem>();
            MaxBatch = (uint)cdmProfile.Instance.CollectionMaxBatchLocal;

            string currElement;  // Used in parsing.
            cdmCollection tempCollection = profile.Collection;

            XmlReaderSettings ReaderSettings = new XmlReaderSettings();
            ReaderSettings.IgnoreWhitespace = true;
            ReaderSettings.IgnoreComments = true;

            xmlRdr = null;

            string DataSetFilePath = Path.Combine(DataSetPath, "localdataset.xml");
            // With no file, the workspace stays empty and the view bounds keep their base values.
            if (File.Exists(DataSetFilePath)) // skip parsing for new profiles or when nothing has been added to workspace
            {
                try
                {

                    xmlRdr = XmlReader.Create(DataSetFilePath, ReaderSettings);

                    while (xmlRdr.Read())
                    {
                        if (xmlRdr.IsStartElement())
                        {
                            // Only the item element names below are loaded. Any other element,
                            // such as the view and count elements written by Save, is read past
                            // and not restored.
                            currElement = xmlRdr.Name; // slightly faster, maybe.
                            switch (currElement)
                            {
                                case "cdmitem":
                                    // ReadSubtree limits each item constructor to its own element,
                                    // so a faulty item cannot read into the next one.
                                    domRdr = xmlRdr.ReadSubtree();
                                    newItem = new cdmItem(tempCollection, domRdr);
                                    itemsInWorkspace.Add(newItem);
                                    break;
                                case "cdmimage":
                                    domRdr = xmlRdr.ReadSubtree();
                                    newItem = new cdmImage(tempCollection, domRdr);
                                    itemsInWorkspace.Add(newItem);
                                    break;
                                case "cdmdocument":
                                    domRdr = xmlRdr.ReadSubtree();
                                    newItem = new cdmDocument(tempCollection, domRdr);
                                    itemsInWorkspace.Add(newItem);
                                    break;
                                case "cdmmonograph":
                                    domRdr = xmlRdr.ReadSubtree();
                                    newItem = new cdmMonograph(tempCollection, domRdr);
                                    itemsInWorkspace.Add(newItem);
                                    break;
                                case "cdmpicturecube":
                                    domRdr = xmlRdr.ReadSubtree();
                                    newItem = new cdmPictureCube(tempCollection, domRdr);
                                    itemsInWorkspace.Add(newItem);
                                    break;
                                case "cdmpostcard":
                                    domRdr = xmlRdr.ReadSubtree();
                                    newItem = new cdmPostCard(tempCollection, domRdr);
                                    itemsInWorkspace.Add(newItem);
                                    break;
                                case "cdmdocumentPDF":
                                    domRdr = xmlRdr.ReadSubtree();
                                    newItem = new cdmPDFDocument(tempCollection, domRdr);
                                    itemsInWorkspace.Add(newItem);
                                    break;
                                case "cdmpdf":
                                    domRdr = xmlRdr.ReadSubtree();
                                    newItem = new cdmPDFItem(tempCollection, domRdr);
                                    itemsInWorkspace.Add(newItem);
                                    break;
                                case "cdmurl":
                                    domRdr = xmlRdr.ReadSubtree();
                                    newItem = new cdmUrl(tempCollection, domRdr);
                                    itemsInWorkspace.Add(newItem);
                                    break;
                                case "cdmdocumentEAD":
                                    domRdr = xmlRdr.ReadSubtree();
                                    newItem = new cdmEad(tempCollection, domRdr);
                                    itemsInWorkspace.Add(newItem);
                                    break;
                            } // end switch 
                        } // end if IsStartElement
                    } // end while xmlRdr.Read()
                }
                catch (XmlException xmlExcep)
                {
                    throw; // following existing convention
                }
                catch (FileNotFoundException )
                {
                    // eat the fnf execption.
                }
                // close the file
                finally
                {
                    if (xmlRdr != null)
                        xmlRdr.Close();

                    // The view window is 1-based and never spans more than MaxBatch items, so a
                    // workspace of 250 items with MaxBatch 100 opens showing items 1 to 100.
                    if (itemsInWorkspace.Count > MaxBatch)
                        EndView = MaxBatch;
                    else
                        EndView = (uint)itemsInWorkspace.Count;
                }
                return;
            }
        } // end constructor cdmLocalDataSet(profile, DataSetPath)

        #endregion constructors

        /**
         * AddItem - Adds a valid item to the data set.
         */
        public void AddItem(cdmItem itemToAdd)
        {
            cdmProfile profileToModify = cdmProfile.Instance;
            if (null == itemToAdd)
                throw new ArgumentNullException("itemToAdd");

            itemsInWorkspace.Add(itemToAdd);
            // EndView only grows while the window holds fewer than MaxBatch items. Once the window
            // is full, new items sit past the window.
            if ((int)(EndView - StartView) < MaxBatch)
                EndView++;
            profileToModify.SaveProfile();
            Save(profileToModify.ProfileLocation);
        } // end AddItem

        /**
         * Add an array of items to the dataset. potential thread safety/ race conditions.
         * Requires further review of usage, but Concurrent access is currently limited to 
         * a single thread in Admin mode. 
         **/
        public void AddItem(cdmItem[] itemstoAdd)
        {
            cdmProfile profileToModify = cdmProfile.Instance;

            itemsInWorkspace.AddRange(itemstoAdd);
            // Increment EndView by the size of items added, 
            // but make sure to is within to range
            if ((int)(EndView - StartView) < (int)MaxBatch)
            {
                // The sum is done in 64 bits so a large array cannot wrap the unsigned EndView.
                // With EndView 90, 30 new items and MaxBatch 100, the sum is 120 and EndView is
                // capped at 100.
                Int64 newEndView = (Int64)((UInt64)EndView + (UInt64)itemstoAdd.Length);
                if (MaxBatch < newEndView)
                    EndView = MaxBatch;
                else
                    EndView = (uint)newEndView;
            }
            profileToModify.SaveProfile();
            Save(profileToModify.ProfileLocation);
        } // end AddItem

        //Two reasons to remove an item:
        //
        // Before saving, User removes item, cancels or doesn't save
        // After saving, user/newexisting
        // In preferences screen and unlocking records....

        private void DeleteItem(cdmItem itemToDelete)
        {
            if (null == itemToDelete)
                throw new ArgumentNullException("itemToDelete");

            // The item is marked unlocked before it is removed and deleted.
            itemToDelete.Locked = false; // should unlock when item removed.
            itemsInWorkspace.Remove(itemToDelete);

            // Removal can leave the view bounds past the new item count. StartView then goes back
            // to 1 and EndView is clamped to NumItems.
            if (StartView > NumItems) // so we don't go over. 
                StartView = 1;
            if (EndView > NumItems)
                EndView = NumItems;

            itemToDelete.Delete();
        } // end DeleteItem

        public void RemoveItem(cdmItem[] itemsToRemove)
        {
            Trace.WriteLineIf(tsLocalDataSet.TraceInfo, "cdmLocalDataSet::Removeitem Entering");
            cdmProfile profileToModify = cdmProfile.Instance;

            foreach (cdmItem item in itemsToRemove)
            {
                // Unlike DeleteItem, this only takes the items out of the list. They are neither
                // unlocked nor deleted.
                itemsInWorkspace.Remove(item);
            }
            // The same clamping as DeleteItem.
            if (StartView > NumItems) // so we don't go over. 
                StartView = 1;
            if (EndView > NumItems) // so we don't go over. 
                EndView = NumItems;

            profileToModify.SaveProfile();
            Save(profileToModify.ProfileLocation);
        } // end RemoveItem

        public void DeleteItem(cdmItem[] itemsToDelete)
        {
            cdmProfile profileToModify = cdmProfile.Instance;
            String unlockList = "";
            bool firstItemInList = true;
            foreach (cdmItem item in itemsToDelete)
            {
                if (item.IsInCollection)
                {
                    if (firstItemInList)
                    {
                        unlockList = item.CisoPtr;
                        firstItemInList = false;
                    }
                    else
                        unlockList = String.Format("{0},{1}", unlockList, item.CisoPtr);

                    //this may be better if each were a corresponding array
                }
                // Each item is unlocked locally, removed from the list and deleted before the
                // server unlock request goes out.
                DeleteItem(item);
            }

            try
            {
                if (!String.IsNullOrEmpty(unlockList))
                {
                    // The unlock request is built from the whole itemsToDelete array. unlockList
                    // only decides whether any item is in the collection, and so whether the
                    // request is sent at all.
                    IAsyncResult requestAsyncResult = BeginUnlockRecords(itemsToDelete, null);
                    EndUnLockRecords(requestAsyncResult);
                }
            }
            finally
            {
                // The profile and the workspace file are saved even when the unlock request
                // throws, so the file always matches the items already removed from the list.
                profileToModify.SaveProfile();
                Save(profileToModify.ProfileLocation);
            }
        } // end DeleteItem

        public void ReplaceItem(cdmItem originalItem, cdmItem newItem)
        {
            int originalItemIndex;
            // The lookup and the swap happen under the save lock, so a concurrent Save never
            // writes a list in the middle of a replacement.
            lock (p_DataSetSaveLock)
            {
                originalItemIndex = itemsInWorkspace.IndexOf(originalItem);
                // Replacing an item that is not in the workspace throws, and the list stays
                // unchanged.
                if (originalItemIndex == -1)
                {
                    Trace.WriteLineIf(tsLocalDataSet.TraceError, "cdmLocalDataSet::ReplaceItem original item does not exist");
                    throw new IndexOutOfRangeException(
                        String.Format(ErrorMessages.UnableToReplaceItem, originalItem.Title)
                        );
                }
                itemsInWorkspace[originalItemIndex] = newItem;
            }
            Save(cdmProfile.Instance.ProfileLocation);
        }

        private void Save(string savePath)
        {
            // Save holds the same lock as ReplaceItem. The file is rewritten in full on every
            // call.
            lock (p_DataSetSaveLock)
            {
                // construct path to file
                String DataSetFilePath = Path.Combine(savePath, "localdataset.xml");

                // A null encoding makes XmlTextWriter write UTF-8. An existing localdataset.xml is
                // overwritten.
                XmlTextWriter tw = new XmlTextWriter(DataSetFilePath, null);

                // opening tag
                tw.Formatting = Formatting.Indented;
                tw.WriteStartDocument(false);
                tw.WriteComment("Write local profile information");
                tw.WriteStartElement("localdataset", null);

                // WS information
                tw.WriteElementString("startview", null, StartView.ToString());
                tw.WriteElementString("endview", null, EndView.ToString());
                tw.WriteElementString("numberofitems", NumItems.ToString());

                // Items are written in list order. The loading constructor adds them back in file
                // order, so the workspace order survives a save and reload.
                tw.WriteStartElement("workspaceitems", null); // start the XML document
                for (int currItemIndex = 0; currItemIndex < itemsInWorkspace.Count; currItemIndex++)
                {
                    cdmItem saveItem = (cdmItem)itemsInWorkspace[currItemIndex];
                    saveItem.SaveItemInfoXML(tw);
                } // for (int currItemIndex ...
                tw.WriteEndElement();

                // closing tag
                tw.WriteEndElement(); // </xml>
                tw.Flush(); // clear the write buffer
                tw.Close(); // close the underlying stream
            }
        } // end Save

        public void Save()
        {
            Save(cdmProfile.Instance.ProfileLocation);
        }

        public override cdmItem GetItem(uint i)
        {
            // GetItem takes a 1-based position, so GetItem(1) returns the first list element and
            // GetItem(0) falls outside the list.
            return (cdmItem)itemsInWorkspace[(int)i - 1];
        }

        /// <summary>
        /// The local workspace has no server pages, so no asynchronous request is ever started
        /// here.
        /// </summary>
        public override IAsyncResult BeginGetNext(uint start, AsyncCallback callback)
        {
            // The local workspace does not fetch further items from the server.
            return null;
        }

        public override void EndGetNext(IAsyncResult async)
        {
            string resultPage;
            RequestState rs = (RequestState)async.AsyncState;
            resultPage = rs.requestData.ToString();

            parseResults(resultPage);
        }

        public int IndexOf (cdmItem item)
        {
            if (item == null)
                throw new ArgumentNullException();

            return itemsInWorkspace.IndexOf(item);
        }

        public cdmItem GetNextItem(cdmItem currentItem)
        {
            int currIndex = itemsInWorkspace.IndexOf(currentItem);
            // The last item has index NumItems - 1, so moving past it returns null instead of
            // wrapping.
            if ((NumItems - 1) == currIndex) // O-based index vs. 1-based NumItems  
                return null;
            return itemsInWorkspace[++currIndex];
        }

        public cdmItem GetPreviousItem(cdmItem currentItem)
        {
            int currIndex = itemsInWorkspace.IndexOf(currentItem);
            // The first item has no previous item, so null is returned.
            if (0 == currIndex) // O-based index vs. 1-based NumItems  
                return null;
            return itemsInWorkspace[--currIndex];
        }


        public void Sort(uint fieldIndex, SortOrder sortOrder, DialogProgress progress)
        {
            String cisoptrList;
            IAsyncResult asyncResult;
            cisoptrList = "";
            // Preview metadata is fetched before sorting only when the server reports version
            // 5.3.0. On other versions the sort uses whatever preview metadata the items already
            // hold.
            if (this.Collection.server.Version == "5.3.0")
            {
                foreach (cdmItem item in itemsInWorkspace)
                {
                    // Only items that are updates and have no preview metadata yet are fetched, so
                    // repeated sorts do not ask for the same records again.
                    if (!item.MetadataPreviewFetched && item.IsUpdate)
                        cisoptrList = cisoptrList + item.CisoPtr + ", ";
                }
                if (!String.IsNullOrEmpty(cisoptrList))
                {
                    // Each pointer was added with a trailing ", ", so the last two characters are
                    // cut. For example "12, 15, " becomes "12, 15".
                    cisoptrList = cisoptrList.Substring(0, cisoptrList.Length - 2);
                    asyncResult = BeginFetchPreviewMetadata(null, cisoptrList);
                    EndFetchPreviewMetadata(asyncResult);
                }
            }

            if (SortOrder.Descending == sortOrder)
                itemsInWorkspace.Sort(new cdmItemMetadataComparerDescending(fieldIndex, progress));
            else
                itemsInWorkspace.Sort(new cdmItemMetadataComparerAscending(fieldIndex, progress));
        }

        /// <param name="callback">callback is the callback to be performed by the thread that
        /// does the processing of everything when done</param>
        /// <param name="cisoPtrList">comma separated list of item pointers to fetch</param>
        private IAsyncResult BeginFetchPreviewMetadata(AsyncCallback callback, string cisoPtrList)
        {
            RequestState rs;
            Uri queryUri;
            AsyncResultNoResult asyncResult;

            // An empty pointer list is rejected before any request is built.
            if (String.IsNullOrEmpty(cisoPtrList))
                throw new ArgumentNullException("No items specified");

            cdmServer server = this.Collection.server; // just to cleanup
            // metadata is all metadata in the collection
            string serverURL = String.Format(GetSortDataCall, this.Collection.serverURL);
            string queryURLString = serverURL; // GetSortDataCall;

            try
            {
                queryUri = new Uri(queryURLString);


                HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(queryUri);
                httpRequest.Credentials = Collection.server.Authentication;
                httpRequest.PreAuthenticate = true;

                httpRequest.ContentType = "application/x-www-form-urlencoded";
                httpRequest.Method = "POST";

                rs = new RequestState();
                rs.Request = httpRequest;
                rs.Obj = this;
                rs.Obj2 = cisoPtrList;

                asyncResult = new AsyncResultNoResult(callback, rs);

                httpRequest.BeginGetRequestStream(new AsyncCallback(FetchPreviewMetadataRequestCallback), asyncResult);
                return asyncResult;
            }
            catch (WebException webEx)
            {
                throw;
            } // end try-catch
        } // end BeginFetchPreviewMetadata

        private void EndFetchPreviewMetadata(IAsyncResult async)
        {
            AsyncResultNoResult asyncResult = ((AsyncResultNoResult)async);
            asyncResult.EndInvoke(); // used just to capture any errors.
            string resultPage;
            RequestState rs = (RequestState)async.AsyncState;
            resultPage = rs.requestData.ToString();

            parseResults(resultPage);
        } // end EndFetchPreviewMetadata        


        /// <summary>
        /// FetchPreviewMetadataRequestCallback - Writes the collection, item pointers and
        /// requested metadata fields to the request stream and starts reading the response.
        /// </summary>
        /// <param name="asyncParam"></param>
        private void FetchPreviewMetadataRequestCallback(IAsyncResult asyncParam)
        {
            Stream stream = null;
            AsyncResultNoResult asyncResult = (AsyncResultNoResult)asyncParam.AsyncState;
            try
            {
                RequestState rs = (RequestState)asyncResult.AsyncState;
                WebRequest httpRequest = rs.Request;
                string cisoPtrList = (string)rs.Obj2;

                // For > = 6.0 version call metadata is which fields to 
                // return 
                bool first = true;
                string metadataString = "";
                foreach (cdmMetadata currMetadata in Collection.MetadataFields)
                {
                    if (first)
                    {
                        metadataString = currMetadata.NickName;
                        first = false;
                    }
                    else
                        metadataString = String.Format("{0},{1}", metadataString, currMetadata.NickName);
                }

                // The body has the form CISOROOT=alias&CISOPTRLIST=12,
                // 15&CISOMETA=title,subjec&CISOTRUNC=n. It lists every metadata field of the
                // collection, and n is the preview length from the profile.
                string query = string.Format(SortDataCallParams, 
                    this.Collection.CollectionAlias, cisoPtrList, metadataString, cdmProfile.Instance.NumberOfCharactersInPreview);

                Trace.WriteLineIf(tsLocalDataSet.TraceVerbose, String.Format(
                    "cdmLocalDataSet::FetchPreviewMetadataRequestCallback post message is {0}", query));

                // Disposing the request stream finishes the POST body. This must happen before
                // BeginGetResponse is called.
                using (stream = httpRequest.EndGetRequestStream(asyncParam))
                {
                    Byte[] placeHolder;
                    placeHolder = Encoding.UTF8.GetBytes(query);
                    stream.Write(placeHolder, 0, placeHolder.Length);
                }

                httpRequest.BeginGetResponse( new AsyncCallback(CallbackGetNext), asyncResult);
            }
            catch (Exception exception)
            {

                Trace.WriteLineIf(tsLocalDataSet.TraceError, String.Format(
                    "cdmLocalDataSet::FetchPreviewMetadataRequestCallback Exception - {0}", exception.Message));
                // A failure here is stored in the async result, so EndInvoke in the matching End
                // method rethrows it on the waiting thread.
                asyncResult.SetAsCompleted(exception, false);
            }
        } // end FetchPreviewMetadataRequestCallback

        /// <summary>
        /// parse item - parses a single item of a result page and sets the preview metadata
        /// of the matching item in the workspace.
        /// </summary>
        /// <param name="itemString">String - item element holding the pointer and its metadata.</param>
        private void parseItemSorting(string itemString)
        {
            Trace.WriteLineIf(tsLocalDataSet.TraceVerbose, "cdmLocalDataSet::parseItem(String results={0}) Entering", itemString);
            if (String.IsNullOrEmpty(itemString))
                throw new ArgumentNullException();

            string metadataIsOuterXml;
            string pointer = "";
            cdmItem item;
            string metadataString = "";

            XmlReaderSettings ReaderSettings = new XmlReaderSettings();
            ReaderSettings.IgnoreWhitespace = true;
            ReaderSettings.IgnoreComments = true;
            ReaderSettings.ConformanceLevel = ConformanceLevel.Fragment;

            StringReader rdrStr;
            XmlReader rdr;

            rdrStr = new StringReader(itemString);
            rdr = XmlReader.Create(rdrStr);
            try
            {

                // Parse this -> <item><pointer>1</pointer><metadata>......</metadata></item>
                rdr.MoveToContent();
                /* outer while loop discovers elements */
                rdr.Read(); // move to the first child of item
                while (!rdr.EOF) // Read the element ptr (the pointer)
                {
                    switch (rdr.Name)
                    {
                        case "pointer":
                            pointer = rdr.ReadElementContentAsString();
                            break; // end case ptr
                        case "metadata":
                            metadataIsOuterXml = rdr.ReadInnerXml();
                            metadataString = metadataIsOuterXml;
                            break;
                        default:
                            rdr.Read();
                            break;
                    } // end switch rdr.name

                } // end while Reader - outer while loop
            }
            finally
            {
                rdrStr.Close();
                rdr.Close();
            }


            // at this point we have a cisoptr and raw metadata
            item = itemsInWorkspace.Find(delegate(cdmItem it)
            {
                // The pointer is trimmed before matching, because the server text may carry
                // whitespace around it.
                if (it.CisoPtr == pointer.Trim()) { return true; }
                return false;

            });
            
            rdrStr = new StringReader(metadataString);
            rdr = XmlReader.Create(rdrStr, ReaderSettings);

            rdr.MoveToContent();

            // Don't know how many metadata else for the item
            bool done = false;
            try
            {

                do
                {
                    if (rdr.IsStartElement()) // normal element with data
                    {
                        string metadataValue;

                        string elementName = rdr.Name;
                        // ReadElementContentAsString already moves to the next node, so the loop
                        // checks for a start element again before calling Read.
                        metadataValue = rdr.ReadElementContentAsString();
                        metadataValue = CONTENTdmWebAccess.UnescapeXml(metadataValue);
                        item.SetMetadataPreview(elementName, metadataValue);
                    }
                    else
                        done = !rdr.Read();

                }
                while (!done);
                // The flag is set once all fields of the item have been applied, so a later Sort
                // skips this item.
                item.MetadataPreviewFetched = true;
            }
            finally
            {
                rdrStr.Close();
                rdr.Close();
            }



            item.MetadataPreviewFetched = true;
        } // end parseItem

        public IAsyncResult BeginUnlockRecords(cdmItem[] cisoPtrs, AsyncCallback callback)
        {
            Trace.WriteLineIf(tsLocalDataSet.TraceVerbose, "tsLocalDataSet::BeginLockRecords(cisoPtrs,callback) Entering");

            cdmServer server = this.Collection.server; // just to cleanup
            string serverURL = Collection.serverURL;
            string queryURLString = serverURL + UnLockCGI;

            AsyncResultNoResult asyncResult;

            Trace.WriteLineIf(tsLocalDataSet.TraceVerbose, "tsLocalDataSet::BeginLockRecords URL is {0}", queryURLString);
            try
            {
                Uri queryUri = new Uri(queryURLString);
                HttpWebRequest httpRequest = (HttpWebRequest)HttpWebRequest.Create(queryUri);
                httpRequest.Credentials = Collection.server.Authentication;
                httpRequest.PreAuthenticate = true;

                httpRequest.ContentType = "application/x-www-form-urlencoded";
                httpRequest.Method = "POST";

                RequestState rs = new RequestState();
                rs.Request = httpRequest;
                rs.Obj = this;
                rs.Obj2 = cisoPtrs;

                asyncResult = new AsyncResultNoResult(callback, rs);

                httpRequest.BeginGetRequestStream(new AsyncCallback(UnLockRequestCallback), asyncResult);
                return asyncResult;
            }
            catch (WebException webEx)
            {
                Trace.WriteLineIf(tsLocalDataSet.TraceError, String.Format("cdmLocalDataSet::BeginLockRecords {0}",webEx.Message));
                throw;
            }
        } // end BeginUnLockRecords

        public void UnLockRequestCallback(IAsyncResult asyncParam)
        {
            AsyncResultNoResult asyncResult = (AsyncResultNoResult)asyncParam.AsyncState;
            try
            {
                RequestState rs = (RequestState)asyncResult.AsyncState;
                WebRequest httpRequest = rs.Request;
                // The body has the form CISODB=alias&CISOOP=lock&CISOPTRLIST=12,15, with the
                // pointers joined by commas and no spaces.
                string collectionAlias = "CISODB=" + Collection.CollectionAlias + "&CISOOP=lock&CISOPTRLIST=";

                cdmItem[] recordsToLock = (cdmItem[])rs.Obj2;
                bool first = true;
                foreach (cdmItem item in recordsToLock)
                {
                    if (first)
                    {
                        collectionAlias = String.Format("{0}{1}", collectionAlias, item.CisoPtr);
                        first = false;
                    }
                    else
                        collectionAlias = String.Format("{0},{1}", collectionAlias, item.CisoPtr);
                }

                Trace.WriteLineIf(tsLocalDataSet.TraceVerbose, "cdmLocalDataSet::BeginLockRecords URL is {0}",collectionAlias);
                using (Stream httpPostStream = httpRequest.EndGetRequestStream(asyncParam))
                {
                    Byte[] placeHolder;
                    placeHolder = Encoding.UTF8.GetBytes(collectionAlias);
                    // The byte count written is the string length. The two agree only while the
                    // body is single-byte text.
                    httpPostStream.Write(placeHolder, 0, collectionAlias.Length);
                    httpPostStream.Close();

                    httpRequest.BeginGetResponse(new AsyncCallback(CallbackGetNext), asyncResult);
                }
            }
            catch (Exception exception)
            {
                asyncResult.SetAsCompleted(exception, false);
            }
        } // end LockRequestCallback

        /// <summary>
        /// EndInvoke blocks until the response is fully read and rethrows any error captured by the
        /// callbacks.
        /// </summary>
        public bool EndUnLockRecords(IAsyncResult async)
        {
            ((AsyncResultNoResult)async).EndInvoke();
            string resultPage;
            RequestState rs = (RequestState)async.AsyncState;
            resultPage = rs.requestData.ToString();
            bool results = parseUnLockResults(resultPage);
            //if I unlock the records, then the collection server thinks they are still locked,
            //so unlock the items so that the workspace remains in sync with CONTENTdm.
            if (results == true)
            {
                // On success the deleted items are also marked unlocked locally, so the workspace
                // agrees with the server.
                cdmItem[] itemsToBeUnlocked = (cdmItem[])(rs.Obj2);
                foreach (cdmItem item in itemsToBeUnlocked)
                    item.Locked = false;
            }
            else
            {
                // A false parse result becomes an exception, so this method either returns true or
                // throws.
                throw new ApplicationException(ErrorMessages.UnlockFailedCONTENTdmError);
            }
            return true;
        } // end EndLockRecords

        /// <summary>
        /// parseLockResults - Looks at the result page for parsing.  There is actually no
        /// string of resluts returned.  If an error occurs an action Status value is computed
        /// </summary>
        /// <param name="resultPage"></param>
        private bool parseUnLockResults(String resultPage)
        {
            try
            {
                // Success is inferred only from the absence of an exception. An
                // ApplicationException becomes the unlock error, and a FormatException becomes a
                // false result.
                CONTENTdmWebAccess.GetCONTENTdmOldStyleResults(resultPage);
            }
            catch (ApplicationException appExcep)
            {
                throw new ApplicationException(ErrorMessages.UnlockFailedCONTENTdmError);
            }
            catch (FormatException formatException)
            {
                return false;
            }
            // if we don't catch an exception, or a default exception, the action succeeded
            return true;
        } // end parseUnLockResults

        private void CallbackGetNext(IAsyncResult asyncParam)
        {
            AsyncResultNoResult asyncResult = (AsyncResultNoResult)asyncParam.AsyncState;
            try
            {
                RequestState rs = (RequestState)asyncResult.AsyncState;
                WebRequest httpRequest = rs.Request;

                rs.Response = httpRequest.EndGetResponse(asyncParam);

                Stream responseStream = rs.Response.GetResponseStream();
                rs.StreamResponse = responseStream;

                // The response is read in 1024-byte chunks into BufferRead, so that buffer must
                // hold at least 1024 bytes.
                responseStream.BeginRead( rs.BufferRead, 0, 1024, new AsyncCallback(CallbackReadText), asyncResult);
            }
            catch (Exception exception)
            {
                Trace.WriteLineIf(tsLocalDataSet.TraceError, String.Format("cdmLocalDataSet::CallbackGetNext {0}", exception.Message));
                asyncResult.SetAsCompleted(exception, false);
            }
        } // end CallbackGetNext

        private void CallbackReadText(IAsyncResult asyncParam)
        {
            AsyncResultNoResult asyncResult = (AsyncResultNoResult)asyncParam.AsyncState;
            try
            {
                RequestState rs = (RequestState)asyncResult.AsyncState;
                Stream responseStream = rs.StreamResponse;
                int read = responseStream.EndRead(asyncParam);
                /* Append the chunk that was read and continue reading while data is returned. */
                if (read > 0)
                {
                    // Each chunk is decoded and appended. Reading continues until a read returns
                    // zero bytes, and only then is the result completed.
                    rs.requestData.Append(rs.DecodeRead(read));
                    responseStream.BeginRead(rs.BufferRead, 0, 1024, new AsyncCallback(CallbackReadText), asyncResult);
                    return;
                } // if (read > 0)
                else
                {
                    responseStream.Close();
                    asyncResult.SetAsCompleted(null, false);
                }
            }
            catch (Exception exception) // catch all exceptions
            {
                // An exception before completion is handed to the waiting caller. After completion
                // there is no caller to receive it, so it is thrown again.
                if (!asyncResult.IsCompleted)
                    asyncResult.SetAsCompleted(exception, false);
                else
                    throw; // we should never throw an exception after completing
            }
        } // end CallbackReadText

        // overrides the abstract result parser of the base class
        protected override void parseResults(string resultPage)
        {
            Trace.WriteLineIf(tsLocalDataSet.TraceVerbose, "cdmLocalDataSet::parseResultSet(String results={0}) Entering", resultPage);
            if (String.IsNullOrEmpty(resultPage))
                throw new ArgumentNullException();

            string itemString;
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            readerSettings.IgnoreWhitespace = true;
            readerSettings.IgnoreComments = true;
            readerSettings.ConformanceLevel = ConformanceLevel.Fragment;

            StringReader rdrStr = new StringReader(resultPage);
            XmlReader rdr = XmlReader.Create(rdrStr);
            string currElement; // used for faster switch statement.

            rdr.MoveToContent();
            int numFieldsReturned = 0;

            rdr.Read(); // move to the first child of the root element
            while (!rdr.EOF) // Read the element item (the outer loop element)
            {
                currElement = rdr.Name;
                switch (currElement)
                {
                    case "item":
                        // ReadOuterXml moves the reader past the whole item element, so the loop
                        // continues with the next sibling.
                        itemString = rdr.ReadOuterXml(); // get the node as well as all its children
                        parseItemSorting(itemString);

                        numFieldsReturned++;
                        break; // end case item
                    case "suggest":
                        string s = rdr.ReadElementContentAsString(); // not used
                        break;
                    default:
                        rdr.Read();
                        break;
                } // end switch rdr.name
            } // end while Reader - outer while loop
        } // end parseResultSet
    } // end cdmLocalDataSet
} // end namespace
