/*
 * Represents a CONTENTdm item backed by an Internet shortcut file and builds such items
 * asynchronously. BeginCreateNewUrl checks its arguments, packs them into an object array on a
 * RequestState, makes a new cdmUrl for the collection and queues CreateUrlProc on the thread pool
 * with an AsyncResult. CreateUrlProc writes a uniquely named .url file, makes a thumbnail, fills
 * metadata from a template or a given metadata file, can archive the file, saves the metadata and
 * completes the AsyncResult with the item or with the exception raised. EndCreateUrl returns what
 * the AsyncResult's EndInvoke yields.
 */
using System;

namespace SOLRINOR
{
	public class cdmUrl : cdmItem
	{
		public cdmUrl(cdmCollection collectionForItem):base(collectionForItem)
		{
		}

		public cdmUrl(cdmCollection coll, 
			System.Xml.XmlReader xmlReader):base(coll,xmlReader)
		{}

		public const string NullItemUrl = "about:blank";

		/// <summary>
		/// World Wide Web shortcut
		/// </summary>
		/// <param name="url">URL</param>
		/// <param name="dest">Destination location</param>
		public static void CreateUrlFile(string url, string dest)
		{
			// All calls share one static lock, so shortcut files are written one at a time across
			// threads; File.CreateText replaces any existing file at dest.
			System.Threading.Monitor.Enter(p_CreateUrlFile);
			try
			{
				string urlFileLine = string.Format("URL={0}", url) ;

				using (System.IO.StreamWriter w = System.IO.File.CreateText(dest))
				{
					w.WriteLine("[InternetShortcut]");
					w.WriteLine(urlFileLine);
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(p_CreateUrlFile);
			}
		}

		private static object p_CreateUrlFile = new object();
		
		public override void SaveItemInfoXML(System.Xml.XmlTextWriter xmlWriter)
		{
			if (xmlWriter == null) 
				throw new ArgumentNullException("xmlWriter");

			// The core item XML is wrapped in a "cdmurl" element so the item type can be told
			// apart when read back.
			xmlWriter.WriteStartElement("cdmurl", null);
			writeCoreItemXML(xmlWriter);
			xmlWriter.WriteEndElement();
		}


		/// <summary>
		/// Serialize the begin and end calls separately; a begin call releases its lock once the
		/// work is queued, so the creation work itself can run in parallel.
		/// </summary>
		private static object p_LockBeginCreate = new object();
		private static object p_LockEndCreate = new object();

		#region async create and end create url file item metadata

        /// <summary>
        /// Argument array layout: [0] URL, [1] caller object, [2] archive flag, [3] destination
        /// directory, [4] decorate flag. CreateUrlProc reads it by these positions.
        /// </summary>
        public static IAsyncResult BeginCreateNewUrl(
            AsyncCallback callback,
            string urlToImport,
            cdmCollection coll,
            string destinationDirectory,
            bool archiveItem,
            bool decorate,
            object @obj)
        {
            System.Threading.Monitor.Enter(p_LockBeginCreate);
            try
            {
                // Validation runs on the calling thread, so bad arguments throw here rather than
                // through the async result.
                if (String.IsNullOrEmpty(urlToImport))
                    throw new ArgumentNullException(SOLRINOR.Resources.ErrorMessages.FileNotSpecified);
                if (!System.IO.Directory.Exists(destinationDirectory))
                    throw new System.IO.DirectoryNotFoundException(
                        String.Format(SOLRINOR.Resources.ErrorMessages.DirectoryNotFound, destinationDirectory));

                RequestState state = new RequestState();
                // use the asyncstate as a parameters to pass to the callback function
                object[] paramArray = new object[]{urlToImport,
                    @obj, archiveItem, destinationDirectory, decorate
                    };
                state.Obj = paramArray;
                // the output parameter to the callback function
                state.Obj2 = null;

                cdmUrl cdmItem = new cdmUrl(coll);

                AsyncResult<cdmUrl> asyncResult =
                    new AsyncResult<cdmUrl>(
                        callback, state);
                System.Threading.ThreadPool.QueueUserWorkItem(
                    new System.Threading.WaitCallback(cdmItem.CreateUrlProc), asyncResult);

                return asyncResult;
            }
            finally
            {
                System.Threading.Monitor.Exit(p_LockBeginCreate);
            }
        }

        /// <summary>
        /// Same as the overload above but also requires a callback and appends the metadata file
        /// path as a sixth array element, which CreateUrlProc uses to take the metadata-file
        /// branch.
        /// </summary>
        public static IAsyncResult BeginCreateNewUrl(
            AsyncCallback callback,
            string urlToImport,
            cdmCollection coll,
            string metaFile,
            string destinationDirectory,
            bool archiveItem,
            bool decorate,
            object @obj)
        {
            System.Threading.Monitor.Enter(p_LockBeginCreate);
            try
            {
                if (callback == null)
                    throw new ArgumentNullException("callback");
                if (String.IsNullOrEmpty(urlToImport))
                    throw new ArgumentNullException("urlToImport");
                if (!System.IO.Directory.Exists(destinationDirectory))
                    throw new System.IO.DirectoryNotFoundException(
                        String.Format(SOLRINOR.Resources.ErrorMessages.DirectoryNotFound, destinationDirectory));

                RequestState state = new RequestState();
                // use the asyncstate as a parameters to pass to the callback function
                object[] paramArray = new object[]{urlToImport,
                    @obj, archiveItem, destinationDirectory, decorate,
                    metaFile};
                state.Obj = paramArray;

                cdmUrl cdmItem = new cdmUrl(coll);

                AsyncResult<cdmUrl> asyncResult =
                    new AsyncResult<cdmUrl>(
                        callback, state);
                System.Threading.ThreadPool.QueueUserWorkItem(
                    new System.Threading.WaitCallback(cdmItem.CreateUrlProc), asyncResult);

                return asyncResult;
            }
            finally
            {
                System.Threading.Monitor.Exit(p_LockBeginCreate);
            }
        }

        public static cdmUrl EndCreateUrl(IAsyncResult async)
        {
            // The lock is held across EndInvoke, so concurrent EndCreateUrl calls run one after
            // another.
            System.Threading.Monitor.Enter(p_LockEndCreate);
            try
            {
                // The cast requires the IAsyncResult returned by BeginCreateNewUrl; any other
                // implementation throws InvalidCastException.
                AsyncResult<cdmUrl> asyncResult =
                    (AsyncResult<cdmUrl>)async;

                return asyncResult.EndInvoke();
            }
            finally
            {
                System.Threading.Monitor.Exit(p_LockEndCreate);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread and fills in this new item, the one created in
        /// BeginCreateNewUrl.
        /// </summary>
        private void CreateUrlProc(object record)
        {
            AsyncResult<cdmUrl> syncResult =
                (AsyncResult<cdmUrl>)record;
            RequestState rs = 
                (RequestState)(syncResult.AsyncState);

            cdmUrl thisItem = this;
            object[] itemParams = (object[])rs.Obj;
            string metaFile = null;
            try
            {
                // url item name isn't file system compatible, but
                // might contain non-audited metadata. So construct a random
                // file name using current time out to milliseconds
                // but separated by '_'
                string fileName;

                string urlToImport = (string)itemParams[0];
                bool archiveItem = (bool)itemParams[2];
                string destinationDirectory = (string)itemParams[3];
                bool decorateImage = (bool)itemParams[4];

                // A six-element array means the metadata-file overload was used; its file must
                // exist, or a FileNotFoundException is reported through the async result.
                if (itemParams.Length == 6)
                {
                    metaFile = (string)itemParams[5];
                    if (!System.IO.File.Exists(metaFile))
                        throw new System.IO.FileNotFoundException(
                            String.Format(
                                @"Metadata file, {0}, specified but is not found.", 
                                metaFile), 
                                metaFile);
                }

                // create new item information default values
                fileName = String.Format("{0}.url",
                    GetUniqueNumber());

                // For a unique number 12345 this gives "12345.url"; the thumbnail becomes
                // "icon12345.jpg" and the metadata "12345.desc", all in the destination directory.
                string fileNameAndPath = System.IO.Path.Combine(destinationDirectory, fileName);

                // create url file
                CreateUrlFile(urlToImport, fileNameAndPath);

                thisItem.ObjectFileName = fileNameAndPath;

                // make thumbnail
                string thumbnailName = System.IO.Path.Combine(destinationDirectory,
                    "icon" + System.IO.Path.GetFileNameWithoutExtension(fileNameAndPath) + ".jpg");
                    
                bool thumbnailResult;
                cdmThumbnailCreator.GenerateThumbnail(fileNameAndPath, thumbnailName,
                    out thumbnailResult);

                // A failed thumbnail does not stop the item; it only adds a warning to the request
                // state.
                if (!thumbnailResult)
                    rs.Warnings.Add(string.Format(SOLRINOR.Resources.ErrorMessages.WarningNoGenerateThumbnail,
                        fileNameAndPath));

                thisItem.IconFileName = thumbnailName;

                if (metaFile != null)
                {
                    // MetadataFileName points at the given file only while its metadata is read;
                    // it is repointed to the .desc file further down.
                    MetadataFileName = metaFile;
                    // this will populate the valid output info fields and only
                    // in a synchronous fashion.
                    IAsyncResult getMetaResult = BeginGetMetadata(null,
                        cdmMetadata.MetadataTypes.All, null);
                    EndGetMetadata(getMetaResult);

                    // this applies the matching template and prepopulates output info fields
                    thisItem.ApplyTemplateCreator(fileNameAndPath);
                }
                else
                {
                    // this is the default template creator
                    thisItem.ApplyTemplateCreator(
                        System.IO.Path.GetFileNameWithoutExtension(fileNameAndPath), 
                        fileNameAndPath);
                }

                // Whichever branch ran, the item's metadata file name ends up as the .desc file
                // beside the .url file before SaveMetadata runs.
                thisItem.MetadataFileName = System.IO.Path.Combine(destinationDirectory,
                        System.IO.Path.GetFileNameWithoutExtension(fileNameAndPath)
                        + ".desc");

                // now archive the received file if required
                if (archiveItem)
                {
                    // When archiving, the full-resolution field holds the value returned by the
                    // copy to staging.
                    thisItem.FullResolutionField.FieldValue =
                        cdmArchiveFileManager.CopyFullResToStaging(fileNameAndPath);
                }

                thisItem.SaveMetadata();

                // done, so call the end invoke
                syncResult.SetAsCompleted(thisItem, false);
            }
            catch (System.Exception ex)
            {
                // Every failure, including argument and file errors found here, completes the
                // async result with the exception, so it reaches the caller instead of escaping
                // the thread-pool thread, which would end the process.
                syncResult.SetAsCompleted(ex, false);
            }
        }

		#endregion
    }
}
