/*
 * Keeps the queue of items waiting for upload in memory, mirrors it to uploaddataset.xml in the
 * profile folder, and appends XML entries to uploadhistory.log for items passed to RemoveItem. The
 * path-taking constructor rebuilds the queue from that file, creating an item object per
 * recognized element name, and sets EndView. AddItem and RemoveItem change the list under
 * p_DataSetSaveLock, adjust StartView and EndView, save the profile, then call Save, which takes
 * the same lock to rewrite the file. History entries go out through asynchronous appends whose
 * callback closes the stream, and GetHistory parses them back into UploadedItem values.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using System.Diagnostics;
using System.Configuration;
using System.Windows.Forms;


namespace SOLRINOR
{
    /// <summary>
    /// This Class implements all of the methods that retrieve item information
    /// </summary>

    public sealed class cdmUploadDataSet : cdmDataSet
    {
        /// <summary>
        /// Trace output in this class is gated by this switch, whose level is taken from the
        /// application configuration under the name tsUploadDataSet; error, warning and info traces
        /// each check their own level.
        /// </summary>
        private static System.Diagnostics.TraceSwitch tsUploadDataSet = new System.Diagnostics.TraceSwitch("tsUploadDataSet", "Trace switch for local items");

        /// <summary>
        /// Counts the whole queue, not just the StartView..EndView window; both RemoveItem
        /// overloads clamp StartView and EndView against this value.
        /// </summary>
        public override UInt32 NumItems
        {
            get { return (uint)p_ItemsInUploadQ.Count; }
        }

        /// <summary>
        /// Returns a new array, so callers can iterate or keep it while the queue changes, but
        /// changes made to the array do not reach the queue.
        /// </summary>
        public cdmItem[] ItemsInUploadQ
        {
            get { return this.p_ItemsInUploadQ.ToArray(); }
        }

        public UInt32 MaxHistoryLimit
        {
            get { return this.p_MaxHistoryLimit; }
            // A value of 0 is replaced by DefaultMaxHistoryLimit, so the stored limit is never
            // zero; for example 0 gives 10000 and 500 stays 500.
            private set
            {
                if (value == 0)
                    this.p_MaxHistoryLimit = this.DefaultMaxHistoryLimit;
                else
                    this.p_MaxHistoryLimit = value;
            }
        }


        /// <summary>
        /// List order is upload order and is the index scheme for GetItem, IndexOf, GetNextItem and
        /// GetPreviousItem; the methods here that change or index it do so under p_DataSetSaveLock.
        /// </summary>
        private volatile List<cdmItem> p_ItemsInUploadQ;
        private UInt32 p_MaxHistoryLimit = 0;
        private UInt32 DefaultMaxHistoryLimit = 10000;
        /// <summary>
        /// Guards the queue, the view bounds and the file write in Save; Save takes it again, and
        /// because C# locks are reentrant a thread already holding it can still call Save.
        /// </summary>
        private object p_DataSetSaveLock = new object();
        private object p_AccessToitemsInUploadQ = new object();


        /// <summary>
        /// This functions sets up to iterate through a fixed dataset
        /// </summary>
        public cdmUploadDataSet(cdmProfile prof)
            : base(prof)
        {
            // Starts with an empty queue; nothing is read from disk in this constructor, and
            // neither MaxBatch nor EndView is set here.
            this.p_ItemsInUploadQ = new List<cdmItem>();
            this.loadMaximumHistoryLimit();
        }

        public cdmUploadDataSet(cdmProfile profile, string DataSetPath)
            : base(profile)
        {
            this.p_ItemsInUploadQ = new List<cdmItem>();

            // MaxBatch caps the visible window; it is read from the profile singleton rather than
            // from the profile argument.
            MaxBatch = (uint)cdmProfile.Instance.CollectionMaxBatchLocal;

            cdmItem item = null;
            cdmCollection coll = profile.Collection;
            this.loadMaximumHistoryLimit();

            // Skipping whitespace and comments means IsStartElement below only meets elements, so
            // the comment Save writes at the top of the file is ignored.
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreWhitespace = true;
            settings.IgnoreComments = true;
            XmlReader Reader = null;
            string itemtype;
            XmlReader xreader;

            // This is the file written by Save; if it does not exist the queue stays empty and
            // EndView is not touched.
            string uploadDatasetFile = System.IO.Path.Combine(DataSetPath, "uploaddataset.xml");
            if (File.Exists(uploadDatasetFile))
            {
                try
                {
                    Reader = XmlReader.Create(uploadDatasetFile, settings);
                    while (Reader.Read())
                    {
                        // Every start element is examined, including the wrapper elements Save
                        // writes such as localdataset, startview and workspaceitems; those fall to
                        // the default case, so only recognized item elements become queue entries.
                        if (Reader.IsStartElement())
                        {
                            itemtype = Reader.Name;
                            try
                            {
                                // Element names are matched case-sensitively, one per item class;
                                // for example cdmdocumentPDF creates a cdmPDFDocument while cdmpdf
                                // creates a cdmPDFItem. A name that an item writes in Save must
                                // appear here for that item to survive a reload.
                                switch (itemtype)
                                {
                                    case "cdmitem":
                                        // ReadSubtree gives the item constructor a reader limited
                                        // to this one element, so the item reads only its own
                                        // content.
                                        xreader = Reader.ReadSubtree();
                                        item = new cdmItem(coll, xreader);

                                        //force a load and cache of the total file size
                                        if (item != null)
                                            item.GetTotalBytes();

                                        // An exception from the item constructor or from
                                        // GetTotalBytes, such as a missing file, is raised before
                                        // this Add, so that item is not queued.
                                        p_ItemsInUploadQ.Add(item);
                                        break;
                                    case "cdmimage":
                                        xreader = Reader.ReadSubtree();
                                        item = new cdmImage(coll, xreader);

                                        //force a load and cache of the total file size
                                        if (item != null)
                                            item.GetTotalBytes();

                                        p_ItemsInUploadQ.Add(item);
                                        break;
                                    case "cdmdocument":
                                        xreader = Reader.ReadSubtree();
                                        item = new cdmDocument(coll, xreader);

                                        //force a load and cache of the total file size
                                        if (item != null)
                                            item.GetTotalBytes();

                                        p_ItemsInUploadQ.Add(item);
                                        break;
                                    case "cdmmonograph":
                                        xreader = Reader.ReadSubtree();
                                        item = new cdmMonograph(coll, xreader);

                                        //force a load and cache of the total file size
                                        if (item != null)
                                            item.GetTotalBytes();

                                        p_ItemsInUploadQ.Add(item);
                                        break;
                                    case "cdmpicturecube":
                                        xreader = Reader.ReadSubtree();
                                        item = new cdmPictureCube(coll, xreader);

                                        //force a load and cache of the total file size
                                        if (item != null)
                                            item.GetTotalBytes();

                                        p_ItemsInUploadQ.Add(item);
                                        break;
                                    case "cdmpostcard":
                                        xreader = Reader.ReadSubtree();
                                        item = new cdmPostCard(coll, xreader);

                                        //force a load and cache of the total file size
                                        if (item != null)
                                            item.GetTotalBytes();

                                        p_ItemsInUploadQ.Add(item);
                                        break;
                                    case "cdmdocumentPDF":
                                        xreader = Reader.ReadSubtree();
                                        item = new cdmPDFDocument(coll, xreader);

                                        //force a load and cache of the total file size
                                        if (item != null)
                                            item.GetTotalBytes();

                                        p_ItemsInUploadQ.Add(item);
                                        break;
                                    case "cdmpdf":
                                        xreader = Reader.ReadSubtree();
                                        item = new cdmPDFItem(coll, xreader);

                                        //force a load and cache of the total file size
                                        if (item != null)
                                            item.GetTotalBytes();

                                        p_ItemsInUploadQ.Add(item);
                                        break;
                                    case "cdmurl":
                                        xreader = Reader.ReadSubtree();
                                        item = new cdmUrl(coll, xreader);

                                        //force a load and cache of the total file size
                                        if (item != null)
                                            item.GetTotalBytes();

                                        p_ItemsInUploadQ.Add(item);
                                        break;
                                    case "cdmdocumentEAD":
                                        xreader = Reader.ReadSubtree();
                                        item = new cdmEad(coll, xreader);

                                        //force a load and cache of the total file size
                                        if (item != null)
                                            item.GetTotalBytes();

                                        p_ItemsInUploadQ.Add(item);
                                        break;
                                    default:
                                        break;
                                }
                            }
                            catch (FileNotFoundException fnfex)
                            {
                                // A missing file for one item asks the user whether to go on; Yes
                                // skips just that item and keeps reading, No rethrows out of the
                                // constructor after the finally block closes the reader.
                                System.Diagnostics.Trace.WriteLineIf(tsUploadDataSet.TraceError, string.Format("cdmUploadDataSet::cdmUploadDataSet FileNotFoundException - {0}", fnfex.Message));

                                // The splash screen is lowered while the dialog is open so the
                                // question is not hidden behind it, and raised again afterwards.
                                FormSplashScreen.IsTopMost = false;
                                DialogResult result = 
                                    MessageBox.Show(FormParent.Instance, 
                                    string.Format(SOLRINOR.Resources.ApplicationStrings.UploadManagerLoadFileNotFoundContinue, fnfex.Message),
                                    SOLRINOR.Resources.ApplicationStrings.UploadManagerLoadFileNotFoundContinueCaption, MessageBoxButtons.YesNo);
                                FormSplashScreen.IsTopMost = true;

                                if (DialogResult.No == result)
                                    throw ;
                            }
                        }
                    }
                }
                catch (XmlException)
                {
                    // Malformed XML aborts loading; items read before the error stay in the list
                    // and the finally block still closes the reader and sets EndView.
                    throw;
                }
                finally
                {
                    if (Reader != null)
                        Reader.Close();

                    // The initial window ends at MaxBatch items at most; for example 250 items
                    // with MaxBatch 100 give EndView 100, while 40 items give EndView 40.
                    // StartView is not changed here.
                    if (p_ItemsInUploadQ.Count > MaxBatch)
                        EndView = MaxBatch;
                    else
                        EndView = (uint)p_ItemsInUploadQ.Count;
                }
            }
        }

        /// <summary>
        /// Reads UploadManagerHistoryLimit from appSettings; a missing key converts from null to 0
        /// and becomes the default through the setter, while a non-numeric or out-of-range value
        /// throws and the catch sets the default directly.
        /// </summary>
        private void loadMaximumHistoryLimit()
        {
            try
            {
                MaxHistoryLimit = System.Convert.ToUInt32(ConfigurationManager.AppSettings["UploadManagerHistoryLimit"]);
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(tsUploadDataSet.TraceWarning, string.Format("cdmUploadDataSet::cdmUploadDataSet an error occurred attempting to get the UploadManagerHistoryLimit from the config file - {0}", ex.Message));
                MaxHistoryLimit = this.DefaultMaxHistoryLimit;
            }
        }

        public void AddItem(cdmItem itemToAdd)
        {
            cdmProfile _profile = cdmProfile.Instance;
            if (null == itemToAdd)
                throw new ArgumentNullException("itemToAdd");

            // The list change, window growth and profile save happen under one lock; the queue
            // file is rewritten afterwards by Save, which takes the lock again so the file
            // reflects a consistent list.
            lock (p_DataSetSaveLock)
            {
                p_ItemsInUploadQ.Add(itemToAdd);
                // The window grows by one only while its span is below MaxBatch; for example
                // StartView 1, EndView 5 and MaxBatch 100 give EndView 6, so the new item enters
                // the view when there is room.
                if ((int)(EndView - StartView) < MaxBatch)
                    EndView = EndView + 1;
                _profile.SaveProfile();
            }

            this.Save(_profile.ProfileLocation);
        }

        public void AddItem(cdmItem[] itemstoAdd)
        {
            cdmProfile _profile = cdmProfile.Instance;

            // A null array makes AddRange throw ArgumentNullException inside the lock, before the
            // window, the profile or the queue file are changed.
            lock (p_DataSetSaveLock)
            {
                p_ItemsInUploadQ.AddRange(itemstoAdd);
                if ((int)(EndView-StartView) < (int)MaxBatch)
                {
                    // Computed as a long so EndView plus a large batch cannot wrap a UInt32; for
                    // example StartView 1, EndView 90, MaxBatch 100 and 20 new items give 110,
                    // which is clamped to EndView 100.
                    long newEndView = EndView + itemstoAdd.Length;
                    if (MaxBatch < newEndView)
                        EndView = MaxBatch;
                    else
                        EndView = (uint)newEndView;
                }
                _profile.SaveProfile();
            }

            this.Save(_profile.ProfileLocation);
        }

        public void RemoveItem(cdmItem[] itemsToRemove, bool deletedItem)
        {
            System.Diagnostics.Trace.WriteLineIf(cdmUploadDataSet.tsUploadDataSet.TraceInfo, "cdmUploadDataSet::Removeitem Entering");

            cdmProfile _profile = cdmProfile.Instance;
            cdmUploadDataSet.UploadedItemStatus _status;

            // deletedItem true means the items go back to the workspace instead of counting as
            // uploaded, and only the uploaded case updates LastCompletedUpload below.
            if (!deletedItem)
                _status = UploadedItemStatus.Uploaded;
            else
                _status = UploadedItemStatus.ReturnedToWorkspace;

            lock (p_DataSetSaveLock)
            {
                // List.Remove drops the first matching entry and ignores items that are not
                // queued, yet every item in the array is still written to the history log.
                foreach (cdmItem item in itemsToRemove)
                {
                    p_ItemsInUploadQ.Remove(item);
                }

                // The history append is only started here and finishes on a callback thread, so
                // the log can lag behind the queue file saved below.
                this.BeginWriteLogItem(itemsToRemove, _status);

                // A StartView past the new end goes back to the first item; for example 5 items
                // with StartView 4 and EndView 5, less 3 removed, leave 2 items, so StartView
                // becomes 1 and EndView 2.
                if (this.StartView > this.NumItems)
                    this.StartView = 1;

                // When the list shrinks below EndView, EndView is clamped to the count. Otherwise
                // items beyond the view move into it, and EndView stays.
                if (this.EndView > this.NumItems)
                    this.EndView = this.NumItems;

                if (!deletedItem)
                    _profile.LastCompletedUpload = DateTime.Now;

                _profile.SaveProfile();
            }

            this.Save(_profile.ProfileLocation);
        }

        public void RemoveItem(cdmItem itemToRemove, bool deletedItem)
        {
            System.Diagnostics.Trace.WriteLineIf(cdmUploadDataSet.tsUploadDataSet.TraceInfo, "cdmUploadDataSet::Removeitem Entering");

            cdmProfile _profile = cdmProfile.Instance;
            lock (p_DataSetSaveLock)
            {
                p_ItemsInUploadQ.Remove(itemToRemove);
                if (!deletedItem)
                    _profile.LastCompletedUpload = DateTime.Now;

                if (this.StartView > this.NumItems)
                    this.StartView = 1;

                if (this.EndView > this.NumItems)
                    this.EndView = this.NumItems;

                _profile.SaveProfile();
            }

            // Unlike the array overload, this one starts the history write after the lock is
            // released and after the view bounds have been adjusted.
            if (!deletedItem)
                BeginWriteLogItem(itemToRemove, UploadedItemStatus.Uploaded);
            else
                BeginWriteLogItem(itemToRemove, UploadedItemStatus.ReturnedToWorkspace);

            this.Save(_profile.ProfileLocation);
        }

        /// <summary>
        /// One history entry as parsed by GetHistory or as passed to AddItemsToHistory; Size and
        /// NumberOfPages come from the itemsize and numpages elements.
        /// </summary>
        public struct UploadedItem
        {
            public long Size;
            public DateTime DateUploaded;
            public string Title;
            public UploadedItemStatus Status;
            public int NumberOfPages;
        }

        /// <summary>
        /// The member name itself is written to the log and compared as text on reading, so
        /// renaming a member changes what GetHistory recognizes.
        /// </summary>
        public enum UploadedItemStatus
        {
            Uploaded,
            ReturnedToWorkspace
        }


        /// <summary>
        /// Loads the upload history from the history file
        /// </summary>
        /// <returns>Array of type UploadedItem</returns>
        public UploadedItem[] GetHistory()
        {
            // Returns null both when the log file is missing and when it is malformed, and an
            // empty array when it exists but holds no item elements, so callers must check for
            // null.
            List<UploadedItem> historyList = new List<UploadedItem>();

            string histFilename = Path.Combine(cdmProfile.Instance.ProfileLocation, "uploadhistory.log");

            if (File.Exists(histFilename))
            {
                XmlReader xReader = null;
                XmlReaderSettings settings = new XmlReaderSettings();
                // Opened with FileShare.Read, while the writers open the log with FileShare.None,
                // so an append attempted while this read is open fails with IOException and that
                // entry is not logged.
                FileStream fs = new FileStream(histFilename, FileMode.Open, FileAccess.Read, FileShare.Read);

                try
                {
                    // Fragment conformance is needed because the log is a run of appended item
                    // elements with no single root element.
                    settings.ConformanceLevel = System.Xml.ConformanceLevel.Fragment;
                    settings.IgnoreWhitespace = true;

                    xReader = XmlReader.Create(fs, settings);
                    xReader.MoveToElement();

                    while (xReader.Read())
                    {
                        string nodeName = xReader.Name;
                        // The children are read by position in the order the BeginWriteLogItem
                        // overloads write them: title, itemsize, numpages, dateuploaded, status; a
                        // reordered or missing element raises XmlException and the whole history
                        // comes back null.
                        if ("item" == nodeName)
                        {
                            UploadedItem itemHistory = new UploadedItem();
                            // Read moves from item onto its first child, and each ReadElement call
                            // consumes one element and moves to the next sibling.
                            xReader.Read();
                            itemHistory.Title = xReader.ReadElementString();
                            itemHistory.Size = xReader.ReadElementContentAsLong();
                            itemHistory.NumberOfPages = xReader.ReadElementContentAsInt();

                            string dateUploaded = xReader.ReadElementString();
                            // Dates are written with the current culture's default format and
                            // parsed back the same way; on failure TryParse leaves
                            // DateTime.MinValue, and the entry is still added.
                            bool sucessfulParse = DateTime.TryParse(dateUploaded, out itemHistory.DateUploaded);
                            
                            if (!sucessfulParse)
                                Trace.WriteLineIf(cdmUploadDataSet.tsUploadDataSet.TraceError, string.Format("DateTime in uploadhistory.log not proper format ({0})", dateUploaded));
                                
                            string status = xReader.ReadElementString();
                            // Any status text other than ReturnedToWorkspace, including an empty
                            // one, is read as Uploaded.
                            if (UploadedItemStatus.ReturnedToWorkspace.ToString() == status)
                                itemHistory.Status = UploadedItemStatus.ReturnedToWorkspace;
                            else
                                itemHistory.Status = UploadedItemStatus.Uploaded;

                            historyList.Add(itemHistory);
                        }                                                
                    }                    
                }
                catch (XmlException xmlException)
                {
                    Trace.WriteLineIf(cdmUploadDataSet.tsUploadDataSet.TraceError, string.Format("cdmUploadDataSet::GetHistory XmlException reading {0} - {1}", histFilename, xmlException.Message));
                    return null;
                }
                finally
                {
                    if (null != xReader)
                        xReader.Close();
                    if (null != fs)
                        fs.Close();
                }

                return historyList.ToArray();
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Clears the items in the upload history.
        /// </summary>
        public void ClearHistory()
        {
            System.Diagnostics.Trace.WriteLineIf(cdmUploadDataSet.tsUploadDataSet.TraceInfo, "cdmUploadDataSet::ClearHistory Entering");
            try
            {
                string histfile = Path.Combine(cdmProfile.Instance.ProfileLocation, "uploadhistory.log");
                // File.Delete does not throw when the file is absent, so clearing an empty history
                // does nothing; other failures, such as a locked file, are traced and swallowed.
                File.Delete(histfile);
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(cdmUploadDataSet.tsUploadDataSet.TraceError, string.Format("cdmUploadDataSet::ClearHistory Exception raised deleting history - {0}", ex.Message));
            }
        }

        public void AddItemsToHistory(cdmUploadDataSet.UploadedItem[] itemsToAdd)
        {
            // Entries are appended with their stored sizes, dates and statuses rather than the
            // current time.
            this.BeginWriteLogItem(itemsToAdd);
        }

        /// <summary>
        /// Appends an item to the upload history file
        /// </summary>
        /// <param name="itemToLog">The item to append</param>
        private IAsyncResult BeginWriteLogItem(cdmItem itemToLog, UploadedItemStatus status)
        {
            System.Diagnostics.Trace.WriteLineIf(cdmUploadDataSet.tsUploadDataSet.TraceInfo, "cdmUploadDataSet::BeginWriteLogItem Entering");

            string item; 
            int numPages = 1;

            // Compound objects log their PageCount; every other item logs one page.
            if (itemToLog is cdmCompoundObject)
                numPages = ((cdmCompoundObject)itemToLog).PageCount;

            // Placeholder {4} is the line break between elements and {5} is the status enum name;
            // the title goes through CONTENTdmWebAccess.EscapeXml before it is placed between
            // tags.
            item = string.Format("<item>{4}<title>{0}</title>{4}<itemsize>{1}</itemsize>{4}<numpages>{2}</numpages>{4}<dateuploaded>{3}</dateuploaded>{4}<status>{5}</status>{4}</item>{4}", CONTENTdmWebAccess.EscapeXml(itemToLog.Title), itemToLog.GetTotalBytes(), numPages, DateTime.Now.ToString(), System.Environment.NewLine, status);

            byte[] list = System.Text.Encoding.UTF8.GetBytes(item);

            string histFilename;
            FileStream histFile;
            IAsyncResult asyncResult;
            try
            {
                histFilename = Path.Combine(cdmProfile.Instance.ProfileLocation, "uploadhistory.log");
                // Append mode writes at the end of the file and creates it if needed; the final
                // argument asks for asynchronous I/O, with the buffer sized just over the payload.
                histFile = new FileStream(histFilename, FileMode.Append, FileAccess.Write, System.IO.FileShare.None, list.Length + 1, true);
                // The stream itself travels as the async state so WriteLogItemCallback can end the
                // write and close it; the stream is not closed on this path.
                asyncResult = histFile.BeginWrite(list, 0, list.Length, new AsyncCallback(WriteLogItemCallback), histFile);
            }
            catch (IOException ioex)
            {
                // An IOException, such as the log being open elsewhere, drops this entry with a
                // warning; the callers in this class ignore the returned IAsyncResult, so a null
                // return goes unnoticed. Other exception types are not caught here.
                Trace.WriteLineIf(cdmUploadDataSet.tsUploadDataSet.TraceWarning, string.Format("cdmUploadDataSet::BeginWriteLogItem IOException - {0}", ioex.Message));
                return null;
            }

            return asyncResult;
        }

        private IAsyncResult BeginWriteLogItem(cdmItem[] itemsToLog, UploadedItemStatus status)
        {
            string item = string.Empty;
            int numPages = 1;

            System.Diagnostics.Trace.WriteLineIf(cdmUploadDataSet.tsUploadDataSet.TraceInfo, "cdmUploadDataSet::BeginWriteLogItem Entering");

            foreach (cdmItem logItem in itemsToLog)
            {
                // numPages is reset for each item so one compound object's page count does not
                // carry into the next item.
                numPages = 1;
                if (logItem is cdmCompoundObject)
                    numPages = ((cdmCompoundObject)logItem).PageCount;

                // All entries are built into one string and written by a single append, rather
                // than one file open per item.
                item += string.Format("<item>{4}<title>{0}</title>{4}<itemsize>{1}</itemsize>{4}<numpages>{2}</numpages>{4}<dateuploaded>{3}</dateuploaded>{4}<status>{5}</status>{4}</item>{4}", CONTENTdmWebAccess.EscapeXml(logItem.Title), logItem.GetTotalBytes(), numPages, DateTime.Now.ToString(), System.Environment.NewLine, status);
            }

            byte[] list = System.Text.Encoding.UTF8.GetBytes(item);

            string histFilename;
            FileStream histFile;
            IAsyncResult asyncResult;
            try
            {
                histFilename = Path.Combine(cdmProfile.Instance.ProfileLocation, "uploadhistory.log");
                histFile = new FileStream(histFilename, FileMode.Append, FileAccess.Write, System.IO.FileShare.None, list.Length + 1, true);
                asyncResult = histFile.BeginWrite(list, 0, list.Length, new AsyncCallback(WriteLogItemCallback), histFile);
            }
            catch (IOException ioex)
            {
                Trace.WriteLineIf(cdmUploadDataSet.tsUploadDataSet.TraceWarning, string.Format("cdmUploadDataSet::BeginWriteLogItem IOException - {0}", ioex.Message));
                return null;
            }

            return asyncResult;
        }

        private IAsyncResult BeginWriteLogItem(cdmUploadDataSet.UploadedItem[] itemsToLog)
        {
            string item = string.Empty;
            int numPages = 1;

            System.Diagnostics.Trace.WriteLineIf(cdmUploadDataSet.tsUploadDataSet.TraceInfo, "cdmUploadDataSet::BeginWriteLogItem Entering");

            foreach (cdmUploadDataSet.UploadedItem logItem in itemsToLog)
            {
                // The stored DateUploaded and Status are written, formatted by string.Format's
                // default conversion, instead of the current time and a passed-in status.
                item += string.Format("<item>{4}<title>{0}</title>{4}<itemsize>{1}</itemsize>{4}<numpages>{2}</numpages>{4}<dateuploaded>{3}</dateuploaded>{4}<status>{5}</status>{4}</item>{4}", CONTENTdmWebAccess.EscapeXml(logItem.Title), logItem.Size, numPages, logItem.DateUploaded, System.Environment.NewLine, logItem.Status);
            }

            byte[] list = System.Text.Encoding.UTF8.GetBytes(item);

            string histFilename;
            FileStream histFile;
            IAsyncResult asyncResult;
            try
            {
                histFilename = Path.Combine(cdmProfile.Instance.ProfileLocation, "uploadhistory.log");
                histFile = new FileStream(histFilename, FileMode.Append, FileAccess.Write, System.IO.FileShare.None, list.Length + 1, true);
                asyncResult = histFile.BeginWrite(list, 0, list.Length, new AsyncCallback(WriteLogItemCallback), histFile);
            }
            catch (IOException ioex)
            {
                Trace.WriteLineIf(cdmUploadDataSet.tsUploadDataSet.TraceWarning, string.Format("cdmUploadDataSet::BeginWriteLogItem IOException - {0}", ioex.Message));
                return null;
            }

            return asyncResult;
        }

        private void EndWriteLogItem(IAsyncResult asyncParam)
        {
            Trace.WriteLineIf(cdmUploadDataSet.tsUploadDataSet.TraceInfo, "cdmUploadDataSet::EndWriteLogItem Entering");

            // The stream comes from the async state set when the write began; it is closed in
            // finally, so the file handle is released and later appends can open the log even when
            // EndWrite fails. Only IOException is caught.
            FileStream histFile = (FileStream)asyncParam.AsyncState;
            try
            {
                histFile.EndWrite(asyncParam);
            }
            catch (IOException ioex)
            {
                Trace.WriteLineIf(cdmUploadDataSet.tsUploadDataSet.TraceWarning, string.Format("cdmUploadDataSet::EndWriteLogItem IOException - {0}", ioex.Message));
            }
            finally
            {
                histFile.Close();
            }
        }

        private void WriteLogItemCallback(IAsyncResult asyncParam)
        {
            Trace.WriteLineIf(cdmUploadDataSet.tsUploadDataSet.TraceInfo, "cdmUploadDataSet::WriteLogItemCallback Entering");
            // Runs on the thread that completes the asynchronous write, not on the thread that
            // called RemoveItem or AddItemsToHistory.
            EndWriteLogItem(asyncParam);
        }

        private void Save(string savePath)
        {
            Trace.WriteLineIf(cdmUploadDataSet.tsUploadDataSet.TraceInfo, "cdmUploadDataSet::Save Entering");

            string saveString;
            XmlTextWriter xmlWriter;

            lock ((object)p_DataSetSaveLock)
            {
                // The whole file is rewritten on each save rather than appended to; XmlTextWriter
                // with a null encoding writes UTF-8.
                saveString = System.IO.Path.Combine(savePath, "uploaddataset.xml");
                xmlWriter = new XmlTextWriter(saveString, null);
                xmlWriter.Formatting = Formatting.Indented;

                xmlWriter.WriteStartDocument(false);

                xmlWriter.WriteComment("Write local profile information");

                xmlWriter.WriteStartElement("localdataset");

                // The view bounds and count are written for reference; the loading constructor
                // skips these elements and recomputes EndView from the item count.
                xmlWriter.WriteElementString("startview", this.StartView.ToString());
                xmlWriter.WriteElementString("endview", this.EndView.ToString());
                xmlWriter.WriteElementString("numberofitems", this.NumItems.ToString());

                //Write descriptions of all the items in the dataset
                xmlWriter.WriteStartElement("workspaceitems");

                foreach (cdmItem item in this.p_ItemsInUploadQ)
                {
                    // Each item writes its own element; its name must match a case in the loading
                    // constructor's switch, or the item is dropped on the next load.
                    item.SaveItemInfoXML(xmlWriter);
                }
                xmlWriter.WriteEndElement();

                xmlWriter.WriteEndElement();

                xmlWriter.Flush();
                xmlWriter.Close();
            }
        }

        public void Save()
        {
            // Saves to the current profile's folder, the same place AddItem and RemoveItem save
            // to.
            this.Save(cdmProfile.Instance.ProfileLocation);
        }

        /// <summary>
        /// Returns an item represented by a given number in the set
        /// </summary>
        /// <param name="i">Num of the item</param>
        /// <returns>cdmItem object</returns>
        public override cdmItem GetItem(uint i)
        {
            cdmItem item;
            lock (this.p_DataSetSaveLock)
            {
                // i is 1-based; for example i = 1 returns the first queued item, while i = 0 or an
                // i greater than NumItems makes the list indexer throw
                // ArgumentOutOfRangeException.
                item = this.p_ItemsInUploadQ[(int)i - 1];
            }

            return item;
        }

        /// <summary>
        /// Not used for the upload queue
        /// </summary>
        /// <param name="start">start point of the next batch</param>
        /// <param name="callback">Callback to execute when the results return</param>
        /// <returns>Always null</returns>
        public override IAsyncResult BeginGetNext(uint start, AsyncCallback callback)
        {
            // No request is started, so no callback is ever invoked.
            return (IAsyncResult)null;
        }

        public override void EndGetNext(IAsyncResult async)
        {
            string ret;
            // AsyncState must be a RequestState; its request text goes to parseResults, which does
            // nothing in this class.
            RequestState state = (RequestState)async.AsyncState;

            ret = state.requestData.ToString();
            parseResults(ret);
        }

        public int sort()
        {
            // Returns 0 and leaves the queue order unchanged.
            return 0;
        }

        public int IndexOf(cdmItem item)
        {
            if (null == item)
                throw new System.ArgumentNullException();

            int _indexof;
            lock (p_DataSetSaveLock)
            {
                // Unlike GetItem, the result is zero-based, and -1 means the item is not queued.
                _indexof = this.p_ItemsInUploadQ.IndexOf(item);
            }
            return _indexof;
        }

        /// <summary>
        /// Gets the item that follows the given item.
        /// </summary>
        /// <param name="currentItem">The current item</param>
        /// <returns>The item that follows the given item in the data set.</returns>
        public cdmItem GetNextItem(cdmItem currentItem)
        {
            int nextIndex;
            cdmItem nextItem;
            lock (p_DataSetSaveLock)
            {
                nextIndex = this.p_ItemsInUploadQ.IndexOf(currentItem);
                // The last entry has no successor; for example with 3 items, index 2 equals
                // NumItems - 1 and null is returned, while index 0 returns the item at index 1. An
                // item that is not queued gives -1, so the first entry is returned.
                if ((this.NumItems - 1) == nextIndex)
                    nextItem = null;
                else
                    nextItem = this.p_ItemsInUploadQ[++nextIndex];
            }
            return nextItem;
        }

        /// <summary>
        /// Gets the item that preceds the given item.
        /// </summary>
        /// <param name="currentItem">The current item</param>
        /// <returns>The item that preceds the given item in the data set.</returns>
        public cdmItem GetPreviousItem(cdmItem currentItem)
        {
            int previousIndex;
            cdmItem previousItem;
            lock (p_DataSetSaveLock)
            {
                previousIndex = this.p_ItemsInUploadQ.IndexOf(currentItem);
                // The first entry has no predecessor and yields null; otherwise the entry one
                // position earlier is returned.
                if (previousIndex == 0)
                    previousItem = null;
                else
                    previousItem = this.p_ItemsInUploadQ[--previousIndex];
            }
            return previousItem;
        }

        /// <summary>
        /// Overloaded Method placeholder
        /// </summary>
        /// <param name="resultPage">string</param>
        protected override void parseResults(string resultPage)
        {

        }
    }
}
