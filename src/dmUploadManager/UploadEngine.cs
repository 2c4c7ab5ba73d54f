using System;
using System.Diagnostics;
using CONTENTdm.Interfaces;

namespace dmUploadManager
{
    /// <summary>
    /// Raised while an item's files are sent; the item's PercentCompleted, TotalBytesTransferred
    /// and CurrentRate hold the new state.
    /// </summary>
    public delegate void UploadProgressHandler(IGetUploadFiles item);

    /// <summary>
    /// Transfer engine: sends one queued item (a compound object with its pages) by the item's
    /// upload method, HTTP to the server or a copy into the shared folder, and keeps the item's
    /// upload state (progress, error, pointer) up to date.
    /// </summary>
    public sealed class UploadEngine
    {
        private static TraceSwitch tsUploadEngine = new TraceSwitch("tsUploadEngine", "Trace switch for the upload engine");

        internal const int BufferSize = 64 * 1024;

        // Progress events are raised at most this often, so a fast copy doesn't flood the UI.
        private const int ProgressIntervalMs = 200;

        private volatile bool p_Cancel;
        private IGetUploadFiles p_Item;
        private long p_ItemBytes;
        private DateTime p_Started;
        private int p_LastProgress;

        public event UploadProgressHandler Progress;

        /// <summary>
        /// Stops the transfer under way; Upload then throws UploadCancelledException and leaves
        /// the item without an error, to be sent again later.
        /// </summary>
        public void Cancel()
        {
            this.p_Cancel = true;
        }

        internal bool Cancelled
        {
            get { return this.p_Cancel; }
        }

        /// <summary>
        /// Sends an item and, for a compound object, its pages first. On success the item's
        /// CisoPtr holds the server's pointer (Shared uploads keep it unchanged) and credItem an
        /// UploadReceipt.
        /// </summary>
        /// <exception cref="UploadException">the transfer failed; the item's HaveError and
        /// ErrorMessage are set</exception>
        /// <exception cref="UploadCancelledException">Cancel was called</exception>
        public void Upload(IGetUploadFiles item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            Trace.WriteLineIf(tsUploadEngine.TraceInfo, string.Format("UploadEngine::Upload {0} by {1}", item.Title, item.UploadMethod));

            this.p_Cancel = false;
            this.p_Item = item;
            this.p_ItemBytes = item.GetTotalBytes();
            this.p_Started = DateTime.Now;
            this.p_LastProgress = Environment.TickCount;
            item.HaveError = false;
            item.ErrorMessage = null;
            item.PercentCompleted = 0;
            item.TotalBytesTransferred = 0;
            item.CurrentRate = 0;
            this.RaiseProgress(item);

            try
            {
                if (cdmTypeClass.UploadMethod.HTTP == item.UploadMethod)
                {
                    new HttpUploader(this).Upload(item);
                }
                else
                {
                    // ftp is only the new-profile default and has no settings of its own, so it
                    // is taken as a copy to the shared folder too.
                    new SharedFolderUploader(this).Upload(item);
                }
            }
            catch (UploadCancelledException)
            {
                item.PercentCompleted = 0;
                item.TotalBytesTransferred = 0;
                item.CurrentRate = 0;
                throw;
            }
            catch (UploadException ex)
            {
                this.SetError(item, ex.Message);
                throw;
            }
            catch (Exception ex)
            {
                if (this.p_Cancel)
                    throw new UploadCancelledException();
                this.SetError(item, ex.Message);
                throw new UploadException(item.Title, ex.Message, ex);
            }
            finally
            {
                this.p_Item = null;
            }

            item.TotalBytesTransferred = this.p_ItemBytes;
            item.PercentCompleted = 100;
            this.RaiseProgress(item);
        }

        private void SetError(IGetUploadFiles item, string message)
        {
            Trace.WriteLineIf(tsUploadEngine.TraceError, string.Format("UploadEngine::Upload {0} failed - {1}", item.Title, message));
            item.HaveError = true;
            item.ErrorMessage = message;
        }

        /// <summary>
        /// Counts bytes sent for the item being uploaded and reports progress.
        /// </summary>
        internal void AddBytes(long count)
        {
            if (this.p_Cancel)
                throw new UploadCancelledException();

            IGetUploadFiles item = this.p_Item;
            item.TotalBytesTransferred += count;
            if (this.p_ItemBytes > 0)
                item.PercentCompleted = (int)Math.Min(100, item.TotalBytesTransferred * 100 / this.p_ItemBytes);
            double seconds = (DateTime.Now - this.p_Started).TotalSeconds;
            if (seconds > 0)
                item.CurrentRate = item.TotalBytesTransferred / seconds;

            if (unchecked(Environment.TickCount - this.p_LastProgress) >= ProgressIntervalMs)
            {
                this.p_LastProgress = Environment.TickCount;
                this.RaiseProgress(item);
            }
        }

        private void RaiseProgress(IGetUploadFiles item)
        {
            UploadProgressHandler handler = this.Progress;
            if (handler != null)
                handler(item);
        }
    }

    /// <summary>
    /// An item could not be sent. The message is the server's or the system's reason.
    /// </summary>
    [Serializable]
    public class UploadException : Exception
    {
        private string p_FileName;

        public UploadException(string fileName, string message)
            : base(message)
        {
            this.p_FileName = fileName;
        }

        public UploadException(string fileName, string message, Exception inner)
            : base(message, inner)
        {
            this.p_FileName = fileName;
        }

        /// <summary>
        /// The file (or item title) being sent when the transfer failed.
        /// </summary>
        public string FileName
        {
            get { return this.p_FileName; }
        }
    }

    /// <summary>
    /// The transfer was stopped by UploadEngine.Cancel (the user paused the upload manager).
    /// </summary>
    [Serializable]
    public class UploadCancelledException : Exception
    {
        public UploadCancelledException()
            : base("The upload was cancelled.")
        {
        }
    }

    /// <summary>
    /// What the upload left with the item (cdmItem.credItem): where and by whom it was sent and
    /// the pointer the server gave it.
    /// </summary>
    [Serializable]
    public class UploadReceipt : ICDMCRED
    {
        public string ServerURL;
        public string Username;
        public string Pointer;
        public string Location;
        public DateTime Uploaded;
    }
}
