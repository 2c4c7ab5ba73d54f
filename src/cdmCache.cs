using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Security.Permissions;
using System.Drawing;
using System.Runtime.InteropServices;

namespace SOLRINOR
{
    /// <summary>
    /// cdmCache provides the service and interface for accessing the machines cache directory stored
    /// in the currently selected profile directory.  Items queued for caching are written to disk
    /// in the background by a timer.
    /// The cache service contains support for tracing.
    /// </summary>
    public class cdmCache : IDisposable
    {

#region Tracing
        static TraceSwitch tsCache = new TraceSwitch("tsCache",
            "Trace object for cache");
        #endregion

        #region Defaults
        // default values 
        const int DefaultMaxCacheSize = 50000000; //50MBytes
        const string CacheDirectoryConstant = "cache";
        #endregion

        #region Members and Accessors
        string p_Path;
        int p_maxCacheSize;
        public int maxCacheSize
        {
            get
            {
                return p_maxCacheSize;
            }
            set
            {
                p_maxCacheSize = value;
            }
        }

        string p_lastErrorMsg;
        public string CacheLocation
        {
            get
            {
                return p_Path;
            }
        }

#endregion

        #region Constructors and Operators

        /// <summary>
        /// Constructor.  Initializes defaults, creates the cache directory if needed
        /// and starts the timer that writes queued items to disk.
        /// </summary>
        /// <param name="profile">cdmProfile class containing the currently selected profile</param>
        public cdmCache(cdmProfile profile)
        {
            Trace.WriteLineIf(tsCache.TraceVerbose, "cdmItem::cdmCache(cdmProfile profile) Entering");
            maxCacheSize = DefaultMaxCacheSize;
            itemsToCache = new LinkedList<cdmCacheItem>();
            p_Path = Path.Combine(profile.ProfileLocation, CacheDirectoryConstant);
            if (Directory.Exists(p_Path) == false)
            {
                Trace.WriteLineIf(tsCache.TraceInfo, "cdmItem::cdmCache cache directory " + p_Path + " does not exist attempting to create it.");
                Directory.CreateDirectory(p_Path);
            }

            // The timer fires immediately and then every 250 ms on a thread-pool thread, so
            // cachePump runs concurrently with callers of WriteToCache on other threads.
            tm = new System.Threading.Timer(cachePump, null, 0, 250);
            Trace.WriteLineIf(tsCache.TraceVerbose, "cdmItem::cdmCache(cdmProfile profile) Exiting");
        }

        /// <summary>
        /// Removes all files from the cache directory.
        /// </summary>
        public void Dispose()
        {
            // Every file in the cache directory is deleted, including items written in earlier
            // sessions; any failure is swallowed so disposal never throws.
            try
            {

                //cleanup cache by removing all files
                string[] filesInCache = Directory.GetFiles(this.CacheLocation);
                foreach (string file in filesInCache)
                {
                    File.Delete(file);
                }
            }
            catch (Exception)
                {
            }
        }
        #endregion

        private LinkedList<cdmCacheItem> itemsToCache; //List of items that need to be cached
        private System.Threading.Timer tm;//Timer that writes files to disk
        /// <summary>
        /// Only queues the item; the write happens later on the timer thread, so IsCached can
        /// return false for a just-queued item until the pump has written it.
        /// </summary>
        public void WriteToCache(string filename, object objParam)
        {
            cdmCacheItem it = new cdmCacheItem(objParam, filename);
            lock (itemsToCache)
            {
                itemsToCache.AddLast(it);
            }
        }
        /// <summary>
        /// Only the head of the queue is written per tick, so with a 250 ms period at most about
        /// four items per second leave the queue.
        /// </summary>
        private void cachePump(object state)
        {
            // The head stays in the queue until its asynchronous write completes, so a later tick
            // can pick up the same item again; the File.Exists check in beginWriteItem stops the
            // second write.
            if (itemsToCache == null)
                return;
            cdmCacheItem head = null;
            lock (itemsToCache)
            {
                if (0 < itemsToCache.Count && itemsToCache.First != null)
                    head = itemsToCache.First.Value;
            }
            if (head != null)
                beginWriteItem(head);
        }
        private void removeFromQueue(cdmCacheItem cacheItem)
        {
            lock (itemsToCache)
            {
                itemsToCache.Remove(cacheItem);
            }
        }
        private void beginWriteItem(cdmCacheItem cacheItem)
        {
            byte[] buff;
            string filename;
              
            //Don't rewrite file if it already exists
            filename = Path.Combine(p_Path, cacheItem.filename);
            // An existing file is never overwritten, and the item is removed from the queue when
            // this returns.
            if (File.Exists(filename))
            {
                removeFromQueue(cacheItem);
                return;
            }

            // Only byte arrays and strings are written; any other object type is removed from
            // the queue and returns here.
            if (cacheItem.obj is byte[])
            {
                buff = (byte[])cacheItem.obj;
            }
            else if (cacheItem.obj is string)
            {
                string str;
                str = (string)cacheItem.obj;
                buff = new byte[str.Length];
                ASCIIEncoding encoder = new ASCIIEncoding();
                // ASCII encoding turns every non-ASCII character into '?', so a string is only
                // stored exactly when it is pure ASCII.
                buff = encoder.GetBytes(str);
            }
            else
            {
                removeFromQueue(cacheItem);
                return;
            }
            try
            {

                //Write icon buffer to disk
                FileStream fs = new FileStream(filename, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None, buff.Length, FileOptions.Asynchronous);
                // The cache item is passed as the async state so the completion callback can
                // remove exactly this item from the queue.
                fs.BeginWrite(buff, 0, buff.Length, asyncAnon =>
                {
                    cdmCacheItem asyncResult = (cdmCacheItem)asyncAnon.AsyncState;
                    try
                    {
                        fs.EndWrite(asyncAnon);
                    }
                    catch (System.Exception e)
                    {
                        Trace.WriteLineIf(tsCache.TraceError, "cdmCache.BeginWrite() Error encountered " + e.Message);
                    }
                    finally
                    {
                        fs.Dispose();
                        // Removal runs in finally, so the item leaves the queue whether EndWrite
                        // succeeded or threw.
                        removeFromQueue(asyncResult);
                    }
                }, cacheItem);
            }
            catch (System.Exception ex)
            {

                // Trace the error message
                Trace.WriteLineIf(cdmCache.tsCache.TraceError, "cdmCache::BeginWrite() Exception raised " + ex.Message);
            }
       }
        /// <summary>
        /// Writes a string buffer to a file
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="buffer"></param>
        private void WriteToCache(string filename, string buffer)
        {
            // The filename is used exactly as given; callers in this class pass a path already
            // combined with the cache directory.
            StreamWriter sw = File.CreateText(filename);
            try
            {

                //write string to disk
                sw.Write(buffer);
            }
            catch (Exception e)
            {

                Trace.WriteLineIf(tsCache.TraceError, "cdmCache::writeToCache Error writing cache file " +
                    filename + " with error message " + e.Message);
                // The error is traced and then rethrown, so callers see the original exception.
                throw;
            }
            finally
            {
                sw.Close();
            }

        }
        /// <summary>
        /// Determines weather or not the passed in filename is cached
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool IsCached(string filename)
        {
            string cacheFilename = Path.Combine(p_Path, filename);
            if (File.Exists(cacheFilename))
               return true;
           return false;
        }
        /// <summary>
        /// Returns 1 when the file is not cached, -1 on a read error (message kept in
        /// p_lastErrorMsg) and 0 on success.
        /// </summary>
        private int readfromCache(string filename, out byte[] buffer)
        {
            const int blockSize = 1024;
            byte[] temp = new byte[blockSize];

            //If file doesn't exist return null
            if (!IsCached(filename))
            {
                buffer = null;
                return 1;
            }

            //read the file
            int bytesRead;
            int readIndex = 0;
            try
            {
                FileStream oFile = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read, blockSize, FileOptions.Asynchronous);
                BinaryReader oBinaryReader = new BinaryReader(oFile);
                long size = oFile.Length;
                buffer = new byte[size];
                
                
                // The number of bytes read from the file
                bytesRead = 0;

                // Read the file, up to the file length
                while (readIndex < size)
                {
                    // readIndex is advanced by the previous block's count before the next block is
                    // read, so each block is copied at the offset just past the bytes already
                    // stored.
                    readIndex += bytesRead;
                    bytesRead = oFile.Read(temp, 0, temp.Length);
                    Array.Copy(temp, 0, buffer, readIndex, bytesRead);
                }
                oFile.Close();
                
            }
            catch (Exception ex)
            {
                p_lastErrorMsg = ex.Message;
                buffer = null;
                return -1;
            }
            return 0;
        }
        /// <summary>
        /// Lines are joined with no separator, so line breaks in the file are lost; text is
        /// appended to whatever buffer already holds.
        /// </summary>
        private int readfromCache(string filename, ref string buffer)
        {
            //If file doesn't exist return null
            if (!IsCached(filename))
            {
                buffer = null;
                return 1;
            }

            //read the file
            string readLine;
            try
            {
                System.Text.Encoding utf8Encoding = Encoding.UTF8;
                StreamReader oReader = new StreamReader(filename, utf8Encoding);
                while (oReader.EndOfStream != true)
                {
                    readLine = oReader.ReadLine();
                    buffer += readLine;
                }
                oReader.Close();
            }
            catch (Exception ex)
            {
                p_lastErrorMsg = ex.Message;
                buffer = null;
                return -1;
            }
            return 0;
        }
        public IAsyncResult BeginReadIcon(AsyncCallback callback, cdmItem item, object obj)
        {
            // Returns null, with no read started, when the item already has an icon filename;
            // callers must handle a null result.
            if (item.IconFileName != null && item.IconFileName.Length > 0)
                return null;

            // The cache key for an icon is "icon" + CisoPtr + ".jpg"; the write side has to use
            // the same name for this lookup to hit.
            string filename = "icon" + item.CisoPtr + ".jpg";

            //Is the file cached?
            if (IsCached(filename) == false)
                return null;


            //Begin File Read
            RequestState state = new RequestState();
            AsyncResult<Image> currentRead = new AsyncResult<Image>(callback, state);

            //Determine if the file is in memory cache list    

            state.Obj = obj;
            state.Obj2 = item;
            state.Cached = true;
            cdmCacheItem cacheItem = searchCacheList(filename);
            // Because cacheItem is set to null here, icons are always read from disk and the
            // in-memory branch below is never taken.
            cacheItem = null;
            if (cacheItem == null)
            {
                //Icon item file is in cache, but not in queue waiting to be written.  Read from disk
                // Read icon file
                string imageFilename = Path.Combine(p_Path, filename);
                FileStream streamObj = new FileStream(imageFilename, FileMode.Open, FileAccess.Read, FileShare.Read, 1024, FileOptions.Asynchronous);

                byte[] buffer = new byte[streamObj.Length];

                state.StreamResponse = streamObj;
                state.DataBufferSize = 0;
                state.DataBuffer = buffer;
                // The AsyncResult, not the FileStream result, is passed as state; ReadIconCallback
                // depends on finding it there.
                streamObj.BeginRead(buffer, 0, buffer.Length, new AsyncCallback(ReadIconCallback), currentRead);
                
                return currentRead;
            }
            //Icon is cached, but in memory cache.  Invoke ReadInListCallback to return memory version 
            state.DataBufferSize = ((byte[])cacheItem.obj).Length;
            state.DataBuffer = (byte[])cacheItem.obj;
            ReadInListDelegate rInListDelegate = new ReadInListDelegate(this.ReadInListCallback);
            rInListDelegate.BeginInvoke(cacheItem, callback, currentRead);
            return currentRead;

        }
        public Image EndReadIcon(IAsyncResult asyncParam)
        {
            AsyncResult<Image> asyncResult = (AsyncResult<Image>)asyncParam;
            return asyncResult.EndInvoke();
            
        }
        /// <summary>
        /// Callback for asynch filestream to read icon image
        /// </summary>
        /// <param name="asyncParam"></param>
        private void ReadIconCallback(IAsyncResult asyncParam)
        {
            AsyncResult<Image> asyncResult = (AsyncResult<Image>)asyncParam.AsyncState;
            try
            {
                // Note that the current AsyncState is an RequestState object.
                RequestState rs = (RequestState)asyncResult.AsyncState;
                FileStream streamResponse = (FileStream)(rs.StreamResponse);
                byte[] buffer = rs.DataBuffer;
                // End the pending asynchronous read request.
                int size = streamResponse.EndRead(asyncParam);
                // A positive count means more may remain, so another read is issued at the new
                // offset; a zero count marks end of file.
                if (size > 0)
                {
                    rs.DataBufferSize += size;
                    streamResponse.BeginRead(buffer, rs.DataBufferSize, buffer.Length - rs.DataBufferSize, new AsyncCallback(ReadIconCallback), asyncResult);
                }
                else
                {
                    // At end of file the image is decoded from the bytes collected in DataBuffer.
                    Image utImgItem = Image.FromStream(new MemoryStream(buffer, 0, rs.DataBufferSize));
                    streamResponse.Close();
                    asyncResult.SetAsCompleted(utImgItem, false);
                }
                return;
            }
            catch (Exception ex)
            {
                // Exceptions are stored in the AsyncResult so they are raised to the caller in
                // EndReadIcon rather than on this thread.
                asyncResult.SetAsCompleted(ex, false);
                return;
            }

        }

        public IAsyncResult BeginReadItem(AsyncCallback asyncCallback, cdmItem item, object obj)
        {
            
            string filename = "image" + item.CisoPtr + ".jpg";
            RequestState state = new RequestState();
            AsyncResult<Image> currentRead;

            //If image does not exist return
            if (!IsCached(filename))
               return null;
            state.Cached = true;
            state.Obj = obj;
            state.Obj2 = item;

            
            
            //Determine if the file is in memory cache list.    
            cdmCacheItem cacheItem = searchCacheList(filename);
            
            if (cacheItem == null)
            {
                //Object file is in cache, but not in queue waiting to be written.  Read from disk
                // Read Object file
                string imageFilename = Path.Combine(p_Path, filename);
                FileStream streamObj = new FileStream(imageFilename, FileMode.Open, FileAccess.Read, FileShare.Read, 1024, FileOptions.Asynchronous);

                byte[] buffer = new byte[streamObj.Length];

                state.StreamResponse = streamObj;
                state.DataBufferSize = 0;
                state.DataBuffer = buffer;
                currentRead = new AsyncResult<Image>(asyncCallback, state);
                // This returns the AsyncResult<Image> that EndReadIcon expects to cast.
                streamObj.BeginRead(buffer, 0, buffer.Length, new AsyncCallback(ReadIconCallback), currentRead);
                return currentRead;
            }
            ReadInListDelegate rInListDelegate = new ReadInListDelegate(this.ReadInListCallback);
            return rInListDelegate.BeginInvoke(cacheItem, asyncCallback, cacheItem.obj);
        }
        private delegate void ReadInListDelegate(cdmCacheItem it);
        private void ReadInListCallback(cdmCacheItem it)
        {

        }
        //Search Icon cache list. See if the file we want is there
        private cdmCacheItem searchCacheList(string filename)
        {
            LinkedListNode<cdmCacheItem> curItem = itemsToCache.First;
            for (; curItem != null; curItem = curItem.Next)
            {
                if (filename == curItem.Value.filename)
                    break;
            }
            if (curItem == null)
                return null;
            return curItem.Value;
        }
        /// <summary>
        /// Reads metadata string from cache
        /// </summary>
        /// <param name="item"></param>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public int readMetadata(cdmItem item, ref string buffer)
        {
            // Metadata is keyed as CisoPtr + ".desc" inside the cache directory.
            string filename = Path.Combine(p_Path, item.CisoPtr + ".desc");
            int retVal = readfromCache(filename, ref buffer);
            return retVal;
        }

        /// <summary>
        /// Writes metadata string to cache
        /// </summary>
        /// <param name="item"></param>
        /// <param name="buffer"></param>
        public void writeMetadata(cdmItem item, string buffer)
        {
            string filename = Path.Combine(p_Path, item.CisoPtr + ".desc");
            WriteToCache(filename, buffer);
        }

        /// <summary>
        /// Returns filename of item respresented by the passed item param
        /// </summary>
        /// <param name="item"></param>
        /// <param name="buffer"></param>
        /// <param name="file"></param>
        /// <returns></returns>
        public int readItem(cdmItem item, out string file)
        {
            // The cached file name is CisoPtr followed by the item's Extension, which must include
            // its own dot.
            string filename = Path.Combine(p_Path, item.CisoPtr + item.Extension);
            if (IsCached(filename))
            {
                file = filename;
                return 0;
            }
            file = null;
            return 1;            
        }

        /// <summary>
        /// Writes an items buffer to disk.  This function is used by binary as 
        /// well as utf-8 formatted files
        /// </summary>
        /// <param name="item"></param>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public string WriteItem(cdmItem item, byte[] buffer)
        {
            string filename = Path.Combine(p_Path, item.CisoPtr + item.Extension);
            try
            {
                WriteToCache(filename, buffer);
            }
            catch(Exception e)
            {
                Trace.WriteLineIf(tsCache.TraceError, string.Format("cdmCache::WriteItem Exception - {0}", e.Message));
                return null;
            }
            return filename;
        }
        
        /// <summary>
        /// Returns the image buffer along with the zoomPercentage that aligns with the zoomPercentage
        /// passed in
        /// </summary>
        /// <param name="item"></param>
        /// <param name="zoomPercentage"></param>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public int readImage(cdmItem item, double zoomPercentage, out string file)
        {
            
            // Get all files that correspond to the CisoPtr
            //  if none return error
            string cachePattern = item.CisoPtr + "*" + ".jpg";
            // The pattern CisoPtr*.jpg can also match files for other pointers that start with the
            // same characters; the name before the last '_' must be the pointer itself.
            string[] files = Directory.GetFiles(p_Path, cachePattern);
            int ileft;
            int iright;
            string fileZoomPerc;
            double dFileZoomPerc;
            //Locate zoomPercentage
            foreach (string cacheFile in files)
            {
                // The zoom level is the text between the last '_' and the last '.', e.g.
                // "12_150.jpg" gives 150, i.e. 1.5.
                ileft = cacheFile.LastIndexOf('_');
                iright = cacheFile.LastIndexOf('.');

                if ( -1 != ileft && -1 != iright && Path.GetFileName(cacheFile.Substring(0, ileft)) == item.CisoPtr )
                {
                    fileZoomPerc = cacheFile.Substring(ileft + 1, iright - ileft - 1);
                    // Convert.ToInt32 throws on a non-numeric suffix, and nothing in this method
                    // catches it.
                    dFileZoomPerc = (Convert.ToInt32(fileZoomPerc)) / 100.0;
                    // Files come in directory order, so the first one at or above the requested
                    // zoom is returned, not the closest.
                    if (dFileZoomPerc >= zoomPercentage)
                    {
                        file = cacheFile;
                        return 0;
                    }
                }
            }
            file = "";
            return 1;

        }

        /// <summary>
        /// Writes an image to cache
        /// </summary>
        /// <param name="img"></param>
        /// <param name="zoomPerc"></param>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public int writeImage(cdmImage img, double zoomPerc, byte[] buffer)
        {
            //format the name for writing
            string filename; 
            // Zoom is stored as a whole percent, so 1.5 becomes 150 and the name is
            // CisoPtr_150.jpg, matching readImage's parsing.
            int wholePerc = Convert.ToInt32(zoomPerc * 100);
            filename = Path.Combine(p_Path, img.CisoPtr + "_" + wholePerc.ToString() + ".jpg");

            //If the file already exists don't mess with it either we can replace it
            WriteToCache(filename, buffer);
            return 0;
        }

        /// <summary>
        /// Returns a resultset string from cache
        /// </summary>
        /// <param name="set"></param>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public int readResultSet(cdmDataSet dataSet, ref string buffer)
        {

            // The file name must be built exactly the same way as in writeResultSet, from root
            // name, start view and batch size.
            string filename = Path.Combine(p_Path, dataSet.CacheRootFileName + "_" +
                    dataSet.StartView.ToString() + "_" + dataSet.MaxBatch.ToString() + ".txt");
            if (IsCached(filename))
                return readfromCache(filename, ref buffer);
            buffer = null;
            return 1;
        }

        /// <summary>
        /// Writes a resultset string in the cache
        /// </summary>
        /// <param name="set"></param>
        /// <param name="buffer"></param>
        public void writeResultSet(cdmDataSet dataSet, string buffer)
        {
            string filename = Path.Combine(p_Path, dataSet.CacheRootFileName + 
                "_" + dataSet.StartView.ToString() + "_" + dataSet.MaxBatch.ToString() + ".txt");

            try
            {
                WriteToCache(filename, buffer);
            }
            catch (Exception)
            {
                throw;
            }
            
        }

        public void emptyCache()
        {
        }
        #region Cache statistics
        private void reclaimCache(Object StateInfo)
        {
        }
        #endregion

    }

}
