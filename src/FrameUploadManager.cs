/*
 * Sends a project's upload queue from one background thread and shows it in a grid. The loop calls
 * UploadNext, which picks an item under p_PickLock, sends it through UploadEngine and, on success,
 * removes it from the queue, deletes its local copy and adds it to the batch counters; a failure
 * sets the time before which failed items are not picked again. Pause, Resume, RetryNow,
 * QueueChanged and ReturnToWorkspace run on the UI thread and steer the upload thread through
 * volatile flags, the retry fields and the p_Wake event. Every state change goes through SetState,
 * and every control update goes through OnUiThread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using CONTENTdm.Interfaces;
using dmUploadManager;

namespace SOLRINOR
{
    /// <summary>
    /// The upload manager pane docked in FormParent. A background thread sends the items of
    /// cdmProfile.Instance.UploadItems one at a time through the dmUploadManager engine, removes
    /// each sent item from the queue (which logs it in the history) and deletes its local copy.
    /// A failed item stays in the queue marked with its error and is tried again later, so
    /// uploads made while the server is down go through once it is back. The pane shows the queue
    /// with each item's progress, and offers pause/resume, retry, return to project and history.
    /// </summary>
    public class FrameUploadManager : Form
    {
        /// <summary>
        /// Gates this class's Trace lines by level: info for pause, resume, cancelled transfers and
        /// finished batches, warning for local copies that could not be deleted, error for failures
        /// in the loop or in event handlers.
        /// </summary>
        private static TraceSwitch tsUploadManager = new TraceSwitch("tsUploadManager", "Trace switch for the upload manager");

        /// <summary>
        /// StatsUpdated follows a successful send when no queued item has an error; Error is set on
        /// a failure, and is set again after later successes or a resume while any queued item
        /// still has an error.
        /// </summary>
        public enum UploadManagerState
        {
            Idle,
            Uploading,
            Paused,
            Error,
            StatsUpdated
        }

        /// <summary>
        /// Payload: Uploading, the IGetUploadFiles being sent; Error, object[] { item, file name,
        /// message }; otherwise null.
        /// </summary>
        public delegate void UploadManagerStateChange(UploadManagerState state, object payload);

        /// <summary>
        /// Raised on the upload thread as well as on the UI thread.
        /// </summary>
        public event UploadManagerStateChange OnUploadManagerStateChange;

        /// <summary>
        /// Raised on the UI thread after items were taken out of the queue and put back into the
        /// project's workspace.
        /// </summary>
        public event Action<cdmItem[]> OnItemsReturnedToWorkspace;

        // How often the queue is looked at when nothing wakes the thread, and how long a failed
        // item waits before it is tried again.
        private const int PollIntervalMs = 2000;
        /// <summary>
        /// Only failed items wait: an item without an error is picked at once. A successful send or
        /// RetryNow resets the wait to DateTime.MinValue.
        /// </summary>
        private static readonly TimeSpan RetryInterval = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Indexes into grid.Columns; they must match the order of the AddRange in
        /// InitializeComponent: title, pages, size, progress, status.
        /// </summary>
        private const int ColumnTitle = 0;
        private const int ColumnPages = 1;
        private const int ColumnSize = 2;
        private const int ColumnProgress = 3;
        private const int ColumnStatus = 4;

        private ToolStrip toolStrip;
        private ToolStripButton buttonPause;
        private ToolStripButton buttonRetry;
        private ToolStripButton buttonReturn;
        private ToolStripButton buttonHistory;
        private Label labelSummary;
        private DataGridView grid;

        /// <summary>
        /// Shared by two threads: the upload thread calls Upload, and the UI thread calls Cancel
        /// from Pause and Dispose.
        /// </summary>
        private UploadEngine p_Engine = new UploadEngine();
        private Thread p_Worker;
        /// <summary>
        /// An AutoResetEvent: a Set wakes the thread from its poll wait early and is consumed by
        /// that wait; a Set made while the thread is sending stays pending and cuts its next wait
        /// short.
        /// </summary>
        private AutoResetEvent p_Wake = new AutoResetEvent(false);
        /// <summary>
        /// Volatile because the UI thread writes these flags and the upload thread reads them
        /// between steps.
        /// </summary>
        private volatile bool p_Stop;
        private volatile bool p_UserPaused;
        /// <summary>
        /// Guards p_State and p_StatePayload as a pair, so ForceUploadManagerStateChangeEvent reads
        /// a state together with its own payload.
        /// </summary>
        private object p_StateLock = new object();
        // Held while the upload thread picks its next item and while items are returned to the
        // project, so that no item is both sent and returned.
        private object p_PickLock = new object();
        private UploadManagerState p_State = UploadManagerState.Idle;
        private object p_StatePayload;
        /// <summary>
        /// Kept after the Error state has passed, so Resume and later successes can raise Error
        /// again with the last known details.
        /// </summary>
        private object p_LastErrorPayload;
        /// <summary>
        /// The item being sent, or null. It is set under p_PickLock so ReturnToWorkspace skips it,
        /// and FillRow compares against it to show the detailed progress text.
        /// </summary>
        private volatile cdmItem p_Current;
        private cdmProfile p_Profile;
        /// <summary>
        /// Counts for the current batch, updated only on the upload thread; reset when another
        /// profile is opened and after FinishBatch records the batch.
        /// </summary>
        private int p_ItemsUploaded;
        private long p_BytesUploaded;
        /// <summary>
        /// Earliest time a failed item may be picked again; DateTime.MinValue means at once.
        /// </summary>
        private DateTime p_NextRetry = DateTime.MinValue;
        /// <summary>
        /// When each item was last picked, so NextItem can retry the failed item that has waited
        /// longest. Its lock also guards p_ShownQueue.
        /// </summary>
        private Dictionary<cdmItem, DateTime> p_LastAttempt = new Dictionary<cdmItem, DateTime>();
        /// <summary>
        /// The items the grid rows were last built from, compared item by item in RefreshQueueView.
        /// </summary>
        private cdmItem[] p_ShownQueue = new cdmItem[0];

        public FrameUploadManager()
        {
            this.InitializeComponent();

            // Attached before the thread starts, so the first item sent already reports its
            // progress.
            this.p_Engine.Progress += this.Engine_Progress;

            // A background thread does not keep the process alive at exit; otherwise the loop ends
            // when Dispose sets p_Stop.
            this.p_Worker = new Thread(this.UploadLoop);
            this.p_Worker.Name = "Upload manager";
            this.p_Worker.IsBackground = true;
            this.p_Worker.Start();
        }

        #region Public members

        /// <summary>
        /// True while the user has paused the uploads.
        /// </summary>
        public bool UserPaused
        {
            get { return this.p_UserPaused; }
            set
            {
                // Routes to Pause or Resume, each of which returns at once when the flag already
                // has the requested value.
                if (value)
                    this.Pause();
                else
                    this.Resume();
            }
        }

        /// <summary>
        /// Items of the current batch: those sent so far and those still queued.
        /// </summary>
        public int ItemsPendingCount
        {
            get
            {
                // Example: 3 items sent and 2 still queued give 5.
                cdmUploadDataSet queue = Queue;
                return this.p_ItemsUploaded + (queue == null ? 0 : (int)queue.NumItems);
            }
        }

        /// <summary>
        /// Items of the current batch sent so far.
        /// </summary>
        public int ItemsUploaded
        {
            get { return this.p_ItemsUploaded; }
        }

        /// <summary>
        /// Bytes of the current batch, sent and still queued.
        /// </summary>
        public long TotalSize
        {
            get
            {
                // Sent bytes are the sizes measured just before each item was removed; queued
                // items are measured now, counting 0 for any whose files raise an IOException.
                long total = this.p_BytesUploaded;
                cdmUploadDataSet queue = Queue;
                if (queue != null)
                {
                    foreach (cdmItem item in queue.ItemsInUploadQ)
                        total += SizeOf(item);
                }
                return total;
            }
        }

        public UploadManagerState State
        {
            get { return this.p_State; }
        }

        /// <summary>
        /// Formats a byte count for display: 512 bytes, 1.5 KB, 20.3 MB, 1.2 GB.
        /// </summary>
        public static string GetFormattedSize(long size)
        {
            // Example: 1536 is not below 1024 but is below 1048576, so it shows 1536 / 1024 = 1.5
            // as "1.5 KB"; exactly 1024 already counts as KB and shows "1 KB", since the format
            // drops a zero decimal.
            const double kilo = 1024;
            if (size < kilo)
                return string.Format(CultureInfo.CurrentCulture, "{0} bytes", size);
            if (size < kilo * kilo)
                return string.Format(CultureInfo.CurrentCulture, "{0:0.#} KB", size / kilo);
            if (size < kilo * kilo * kilo)
                return string.Format(CultureInfo.CurrentCulture, "{0:0.#} MB", size / (kilo * kilo));
            // Sizes of 1024 GB and more stay in GB, with up to two decimals.
            return string.Format(CultureInfo.CurrentCulture, "{0:0.##} GB", size / (kilo * kilo * kilo));
        }

        /// <summary>
        /// Raises OnUploadManagerStateChange again with the current state, so that a newly
        /// shown view can paint it.
        /// </summary>
        public void ForceUploadManagerStateChangeEvent()
        {
            UploadManagerState state;
            object payload;
            // State and payload are copied under the lock and raised outside it, so handlers run
            // without holding p_StateLock.
            lock (this.p_StateLock)
            {
                state = this.p_State;
                payload = this.p_StatePayload;
            }
            this.RaiseStateChange(state, payload);
        }

        /// <summary>
        /// Stops sending: the transfer under way is broken off and its item is sent again, from
        /// the start, after Resume.
        /// </summary>
        public void Pause()
        {
            // A second call returns here, so the transfer is not cancelled twice and Paused is not
            // raised twice.
            if (this.p_UserPaused)
                return;
            Trace.WriteLineIf(tsUploadManager.TraceInfo, "FrameUploadManager::Pause");
            this.p_UserPaused = true;
            // UploadNext handles the broken-off transfer in its UploadCancelledException branch,
            // which leaves the item in the queue.
            this.p_Engine.Cancel();
            // Raised at once on the calling thread, before the upload thread has come back from
            // the cancelled transfer.
            this.SetState(UploadManagerState.Paused, null);
            this.UpdateControls();
        }

        public void Resume()
        {
            if (!this.p_UserPaused)
                return;
            Trace.WriteLineIf(tsUploadManager.TraceInfo, "FrameUploadManager::Resume");
            this.p_UserPaused = false;
            // The upload thread moves on to Uploading at once when an item is due.
            if (this.HasErrors())
                this.SetState(UploadManagerState.Error, this.ErrorPayload);
            else
                this.SetState(UploadManagerState.Idle, null);
            this.UpdateControls();
            // Wakes the thread at once instead of after the rest of its poll wait.
            this.p_Wake.Set();
        }

        /// <summary>
        /// Tries the items that failed again now instead of after the retry interval.
        /// </summary>
        public void RetryNow()
        {
            // Clearing the attempt times as well makes every failed item equal, so NextItem picks
            // the first failed item in queue order.
            this.p_NextRetry = DateTime.MinValue;
            lock (this.p_LastAttempt)
            {
                this.p_LastAttempt.Clear();
            }
            this.p_Wake.Set();
        }

        /// <summary>
        /// Call after items were added to cdmProfile.UploadItems: shows them and starts sending.
        /// </summary>
        public void QueueChanged()
        {
            // The upload thread also refreshes the view on its next pass; refreshing here shows
            // the new items without waiting for it.
            this.RefreshQueueView();
            this.p_Wake.Set();
        }

        /// <summary>
        /// Takes items out of the queue (logged as ReturnedToWorkspace) and puts them back into
        /// the project's workspace. The item being sent is not returned.
        /// </summary>
        /// <returns>the items returned</returns>
        public cdmItem[] ReturnToWorkspace(cdmItem[] items)
        {
            cdmProfile profile = cdmProfile.Instance;
            // With no project, no queue or no list given, nothing is returned and the queue is
            // left as it is.
            if (profile == null || profile.UploadItems == null || items == null)
                return new cdmItem[0];

            List<cdmItem> returned = new List<cdmItem>();
            // Under p_PickLock the upload thread cannot pick one of these items between the check
            // below and the removal.
            lock (this.p_PickLock)
            {
                foreach (cdmItem item in items)
                {
                    // Skips null entries, the item being sent and items no longer in the queue.
                    if (item != null && item != this.p_Current && profile.UploadItems.IndexOf(item) >= 0)
                        returned.Add(item);
                }
                if (returned.Count == 0)
                    return new cdmItem[0];

                // The second argument is true here and false when UploadNext removes an item after
                // sending it.
                profile.UploadItems.RemoveItem(returned.ToArray(), true);
            }
            // Error, progress and byte counts are reset so the item goes back to the workspace
            // without the marks of its attempts.
            foreach (cdmItem item in returned)
            {
                item.HaveError = false;
                item.ErrorMessage = null;
                item.PercentCompleted = 0;
                item.TotalBytesTransferred = 0;
            }
            profile.WorkspaceItems.AddItem(returned.ToArray());

            // Rows are rebuilt, the counts refreshed and the thread woken, as the queue it will
            // next read is now shorter.
            this.RefreshQueueView();
            this.UpdateSummary();
            this.p_Wake.Set();
            // Copied to a local first, so a handler removed on another thread between the check
            // and the call does not leave a null delegate to call.
            Action<cdmItem[]> handler = this.OnItemsReturnedToWorkspace;
            if (handler != null)
                handler(returned.ToArray());
            // Each ToArray makes a new array, so the handler and the caller each get their own.
            return returned.ToArray();
        }

        /// <summary>
        /// The upload history, newest first, at most cdmUploadDataSet.MaxHistoryLimit entries
        /// (app.config UploadManagerHistoryLimit).
        /// </summary>
        public cdmUploadDataSet.UploadedItem[] GetHistory()
        {
            cdmUploadDataSet queue = Queue;
            if (queue == null)
                return new cdmUploadDataSet.UploadedItem[0];
            cdmUploadDataSet.UploadedItem[] history = queue.GetHistory();
            if (history == null)
                return new cdmUploadDataSet.UploadedItem[0];

            List<cdmUploadDataSet.UploadedItem> newestFirst = new List<cdmUploadDataSet.UploadedItem>();
            // The stored history is walked from its end, taken as oldest first. Example with 5
            // entries and a limit of 3: indexes 4, 3 and 2 are taken.
            for (int i = history.Length - 1; i >= 0 && newestFirst.Count < queue.MaxHistoryLimit; i--)
                newestFirst.Add(history[i]);
            return newestFirst.ToArray();
        }

        public void ClearHistory()
        {
            cdmUploadDataSet queue = Queue;
            if (queue != null)
                queue.ClearHistory();
        }

        #endregion

        #region Upload thread

        private static cdmUploadDataSet Queue
        {
            get
            {
                // Read anew on each use, as cdmProfile.Instance changes when another project is
                // opened and may be null.
                cdmProfile profile = cdmProfile.Instance;
                return profile == null ? null : profile.UploadItems;
            }
        }

        private static long SizeOf(cdmItem item)
        {
            try
            {
                // Only IOException is caught; an item whose files can't be read counts as 0 bytes
                // in the totals and the size column.
                return item.GetTotalBytes();
            }
            catch (System.IO.IOException)
            {
                return 0;
            }
        }

        private void UploadLoop()
        {
            // Ends once Dispose sets p_Stop; the Set in Dispose cuts the pending wait short.
            while (!this.p_Stop)
            {
                try
                {
                    // After a send or a failure the next pass starts at once; when nothing was due
                    // the thread sleeps until woken or until PollIntervalMs has passed.
                    if (!this.UploadNext())
                        this.p_Wake.WaitOne(PollIntervalMs, false);
                }
                catch (Exception ex)
                {
                    // The thread must outlive any one item's trouble; the item is left queued.
                    Trace.WriteLineIf(tsUploadManager.TraceError, string.Format("FrameUploadManager::UploadLoop {0}", ex));
                    // The same wait after an exception keeps a failure that repeats on every pass
                    // from spinning the thread.
                    this.p_Wake.WaitOne(PollIntervalMs, false);
                }
            }
        }

        /// <summary>
        /// Sends the next item due, if any.
        /// </summary>
        /// <returns>true when an item was sent, so the next can follow at once</returns>
        private bool UploadNext()
        {
            cdmProfile profile = cdmProfile.Instance;
            if (profile != this.p_Profile)
            {
                // Another project was opened: its queue is a new batch.
                this.p_Profile = profile;
                this.p_ItemsUploaded = 0;
                this.p_BytesUploaded = 0;
                lock (this.p_LastAttempt)
                {
                    this.p_LastAttempt.Clear();
                }
                // Announces the reset counters, keeping the paused state if the user had paused.
                this.SetState(this.p_UserPaused ? UploadManagerState.Paused : UploadManagerState.Idle, null);
            }
            cdmUploadDataSet queue = profile == null ? null : profile.UploadItems;
            cdmItem[] items = queue == null ? new cdmItem[0] : queue.ItemsInUploadQ;
            // The view is refreshed even while paused, so items added or returned meanwhile still
            // show.
            this.RefreshQueueView(items);

            if (this.p_UserPaused)
                return false;

            if (items.Length == 0)
            {
                // An empty queue after at least one send finishes the batch; with nothing sent,
                // Idle is raised only when the state is not already Idle.
                if (this.p_ItemsUploaded > 0)
                    this.FinishBatch(profile);
                else if (this.p_State != UploadManagerState.Idle)
                    this.SetState(UploadManagerState.Idle, null);
                return false;
            }

            cdmItem item;
            lock (this.p_PickLock)
            {
                // The queue is read again under the lock, so items returned since the read above
                // are not offered.
                item = this.NextItem(queue.ItemsInUploadQ);
                if (item == null)
                    return false;
                this.p_Current = item;
            }
            // GrabbedByThread stays true only while the transfer runs; the finally below clears it
            // on every outcome.
            item.GrabbedByThread = true;
            lock (this.p_LastAttempt)
            {
                // Stamped before the send, so if this item fails it becomes the newest attempt and
                // other failed items are picked before it.
                this.p_LastAttempt[item] = DateTime.Now;
            }
            this.SetState(UploadManagerState.Uploading, item);
            try
            {
                this.p_Engine.Upload(item);
            }
            catch (UploadCancelledException)
            {
                // False makes the loop wait; with p_UserPaused set, later passes return before
                // picking anything.
                Trace.WriteLineIf(tsUploadManager.TraceInfo, string.Format("FrameUploadManager::UploadNext {0} paused", item.Title));
                this.UpdateRow(item);
                return false;
            }
            catch (UploadException ex)
            {
                // After a failure NextItem holds back failed items for 30 seconds from now, while
                // items without errors are still sent at once; returning true lets the loop go on
                // to them without waiting.
                this.p_NextRetry = DateTime.Now + RetryInterval;
                // The payload order (item, file name, message) is the one the Error payload of the
                // event is documented to have.
                this.p_LastErrorPayload = new object[] { item, ex.FileName, ex.Message };
                this.SetState(UploadManagerState.Error, this.p_LastErrorPayload);
                this.UpdateRow(item);
                return true;
            }
            finally
            {
                item.GrabbedByThread = false;
                this.p_Current = null;
            }

            // Sent: the queue logs it as uploaded, then the local copy goes.
            long size = SizeOf(item);
            queue.RemoveItem(item, false);
            lock (this.p_LastAttempt)
            {
                this.p_LastAttempt.Remove(item);
            }
            try
            {
                // A failed delete is only traced: the item has already left the queue and counts
                // as sent.
                item.Delete();
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(tsUploadManager.TraceWarning, string.Format("FrameUploadManager::UploadNext could not delete the local copy of {0} - {1}", item.Title, ex.Message));
            }
            this.p_ItemsUploaded++;
            this.p_BytesUploaded += size;
            // The server answers again: what failed may go through now.
            this.p_NextRetry = DateTime.MinValue;
            this.RefreshQueueView();
            // Error is raised again while any other queued item still carries an error, so the
            // notice stays up after this success.
            if (this.HasErrors())
                this.SetState(UploadManagerState.Error, this.ErrorPayload);
            else
                this.SetState(UploadManagerState.StatsUpdated, null);
            return true;
        }

        /// <summary>
        /// The first item without an error; else, once the retry time has come, the failed item
        /// tried longest ago.
        /// </summary>
        private cdmItem NextItem(cdmItem[] items)
        {
            // Example: with items A (error, tried once), B (error, never tried) and C (no error),
            // C is returned at once; with C gone, B is the pick, because a missing attempt counts
            // as DateTime.MinValue and is older than any recorded one.
            cdmItem retry = null;
            DateTime oldest = DateTime.MaxValue;
            lock (this.p_LastAttempt)
            {
                foreach (cdmItem item in items)
                {
                    if (!item.HaveError)
                        return item;
                    DateTime attempt;
                    if (!this.p_LastAttempt.TryGetValue(item, out attempt))
                        attempt = DateTime.MinValue;
                    if (attempt < oldest)
                    {
                        oldest = attempt;
                        retry = item;
                    }
                }
            }
            // Reached only when every item has an error; the chosen item is returned only once
            // p_NextRetry has passed.
            return DateTime.Now >= this.p_NextRetry ? retry : null;
        }

        /// <summary>
        /// The payload of the last error, for the Error state raised again later.
        /// </summary>
        private object ErrorPayload
        {
            // Without a recorded failure, an empty payload of the same three-slot shape is
            // returned, so handlers can index it the same way.
            get { return this.p_LastErrorPayload ?? new object[] { null, string.Empty, string.Empty }; }
        }

        private bool HasErrors()
        {
            cdmUploadDataSet queue = Queue;
            if (queue == null)
                return false;
            foreach (cdmItem item in queue.ItemsInUploadQ)
            {
                if (item.HaveError)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The queue is empty: records the batch as the project's last completed upload.
        /// </summary>
        private void FinishBatch(cdmProfile profile)
        {
            Trace.WriteLineIf(tsUploadManager.TraceInfo, string.Format("FrameUploadManager::FinishBatch {0} items, {1} bytes", this.p_ItemsUploaded, this.p_BytesUploaded));
            // Written and saved before the counters are reset, so the profile holds the finished
            // batch's counts.
            profile.LastCompletedUpload = DateTime.Now;
            profile.NumberOfItemsInLastCompletedUpload = this.p_ItemsUploaded;
            profile.SizeOfLastCompletedUpload = this.p_BytesUploaded;
            profile.SaveProfile();
            // The summary shows the finished batch's counts before they are reset for the next batch.
            this.SetState(UploadManagerState.Idle, null);
            this.p_ItemsUploaded = 0;
            this.p_BytesUploaded = 0;
        }

        private void Engine_Progress(IGetUploadFiles item)
        {
            // Runs on the upload thread during Upload. Reports arriving after Pause are dropped,
            // so they do not turn Paused back into Uploading.
            if (this.p_UserPaused)
                return;
            this.SetState(UploadManagerState.Uploading, item);
            cdmItem queued = item as cdmItem;
            if (queued != null)
                this.UpdateRow(queued);
        }

        /// <summary>
        /// Every state change ends with UpdateSummary, so the summary label follows the state.
        /// </summary>
        private void SetState(UploadManagerState state, object payload)
        {
            lock (this.p_StateLock)
            {
                this.p_State = state;
                this.p_StatePayload = payload;
            }
            this.RaiseStateChange(state, payload);
            this.UpdateSummary();
        }

        private void RaiseStateChange(UploadManagerState state, object payload)
        {
            UploadManagerStateChange handler = this.OnUploadManagerStateChange;
            if (handler == null)
                return;
            try
            {
                // A throwing handler is traced and swallowed, so it cannot break off the upload
                // thread's pass midway.
                handler(state, payload);
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(tsUploadManager.TraceError, string.Format("FrameUploadManager::RaiseStateChange a handler failed - {0}", ex));
            }
        }

        #endregion

        #region View

        /// <summary>
        /// Runs an update of the controls on the UI thread; dropped before the window exists.
        /// </summary>
        private void OnUiThread(MethodInvoker action)
        {
            // Updates made before the window handle exists, or after disposal, are dropped, not
            // queued.
            if (this.IsDisposed || !this.IsHandleCreated)
                return;
            if (this.InvokeRequired)
            {
                try
                {
                    // BeginInvoke does not wait, so the upload thread never blocks on the UI
                    // thread.
                    this.BeginInvoke(action);
                }
                catch (InvalidOperationException)
                {
                    // The window went away meanwhile.
                }
            }
            else
            {
                action();
            }
        }

        private void RefreshQueueView()
        {
            cdmUploadDataSet queue = Queue;
            this.RefreshQueueView(queue == null ? new cdmItem[0] : queue.ItemsInUploadQ);
        }

        /// <summary>
        /// Rebuilds the grid when the queue no longer holds the items shown.
        /// </summary>
        private void RefreshQueueView(cdmItem[] items)
        {
            lock (this.p_LastAttempt)
            {
                // Compared by reference and position: the same items in another order also rebuild
                // the grid.
                bool same = items.Length == this.p_ShownQueue.Length;
                for (int i = 0; same && i < items.Length; i++)
                    same = items[i] == this.p_ShownQueue[i];
                if (same)
                    return;
                this.p_ShownQueue = items;
            }

            // Rows are built from the captured array, not from a later read of the queue.
            this.OnUiThread(() =>
            {
                this.grid.Rows.Clear();
                foreach (cdmItem item in items)
                {
                    int index = this.grid.Rows.Add();
                    DataGridViewRow row = this.grid.Rows[index];
                    row.Tag = item;
                    this.FillRow(row, item);
                }
                this.UpdateSummary();
            });
        }

        private void UpdateRow(cdmItem item)
        {
            this.OnUiThread(() =>
            {
                // Finds the row by the item stored in its Tag; an item that has no row yet is left
                // alone.
                foreach (DataGridViewRow row in this.grid.Rows)
                {
                    if (row.Tag == item)
                    {
                        this.FillRow(row, item);
                        break;
                    }
                }
            });
        }

        private void FillRow(DataGridViewRow row, cdmItem item)
        {
            string title;
            try
            {
                // If reading TitlePreview throws, the object file name is shown as the title
                // instead.
                title = item.TitlePreview;
            }
            catch (Exception)
            {
                title = System.IO.Path.GetFileName(item.ObjectFileName);
            }
            row.Cells[ColumnTitle].Value = title;
            row.Cells[ColumnPages].Value = item.PageCount.ToString(CultureInfo.CurrentCulture);
            row.Cells[ColumnSize].Value = GetFormattedSize(SizeOf(item));
            row.Cells[ColumnProgress].Value = item.PercentCompleted.ToString(CultureInfo.InvariantCulture);

            string status;
            if (item.HaveError)
            {
                status = "Error: " + item.ErrorMessage;
                row.DefaultCellStyle.ForeColor = Color.Red;
            }
            else
            {
                row.DefaultCellStyle.ForeColor = this.grid.DefaultCellStyle.ForeColor;
                // Only the item being sent gets the detailed text; with 838861 of 2097152 bytes
                // sent, the sizes read "819.2 KB of 2 MB".
                if (item == this.p_Current)
                    status = string.Format(CultureInfo.CurrentCulture, "Uploading {0}%, {1} of {2} ({3}/s)", item.PercentCompleted,
                        GetFormattedSize(item.TotalBytesTransferred), GetFormattedSize(SizeOf(item)), GetFormattedSize((long)item.CurrentRate));
                else if (this.p_UserPaused)
                    status = "Paused";
                else
                    status = "Waiting";
            }
            row.Cells[ColumnStatus].Value = status;
            row.Cells[ColumnStatus].ToolTipText = status;
            // A cut error shows whole in its error icon's tool tip (Mono shows no cell tool tips).
            row.Cells[ColumnStatus].ErrorText = item.HaveError ? item.ErrorMessage : string.Empty;
        }

        private void UpdateSummary()
        {
            // The text is made from the counters as they are now; the label takes it on the UI thread.
            string text;
            // A pause takes precedence over the error notice.
            if (this.p_UserPaused)
                text = "Paused. ";
            else if (this.p_State == UploadManagerState.Error)
                text = "Some items could not be uploaded; they will be tried again. ";
            else
                text = "";
            // The counts are read on the calling thread; TotalSize sizes every queued item, so
            // each summary touches the files of the whole queue.
            text += string.Format(SOLRINOR.Resources.ApplicationStrings.UploadManagerTotalItems, this.ItemsUploaded, this.ItemsPendingCount) + "   " +
                string.Format(SOLRINOR.Resources.ApplicationStrings.UploadManagerTotalSize, GetFormattedSize(this.TotalSize));
            this.OnUiThread(() => this.labelSummary.Text = text);
        }

        private void UpdateControls()
        {
            this.OnUiThread(() =>
            {
                // Every row is refilled, as a waiting row's status reads Paused or Waiting from
                // the flag.
                this.buttonPause.Text = this.p_UserPaused ? "Resume" : "Pause";
                this.buttonPause.Checked = this.p_UserPaused;
                foreach (DataGridViewRow row in this.grid.Rows)
                    this.FillRow(row, (cdmItem)row.Tag);
            });
        }

        private cdmItem[] SelectedItems()
        {
            List<cdmItem> items = new List<cdmItem>();
            // Rows whose Tag holds no cdmItem are skipped.
            foreach (DataGridViewRow row in this.grid.SelectedRows)
            {
                if (row.Tag is cdmItem)
                    items.Add((cdmItem)row.Tag);
            }
            return items.ToArray();
        }

        private void buttonPause_Click(object sender, EventArgs e)
        {
            // Toggles through the property, which calls Pause or Resume.
            this.UserPaused = !this.UserPaused;
        }

        private void buttonRetry_Click(object sender, EventArgs e)
        {
            this.RetryNow();
        }

        private void buttonReturn_Click(object sender, EventArgs e)
        {
            cdmItem[] selected = this.SelectedItems();
            // With nothing selected there is nothing to return and no message.
            if (selected.Length == 0)
                return;
            cdmItem[] returned = this.ReturnToWorkspace(selected);
            // Fewer items returned than selected means some were skipped; the message gives the
            // item being sent as the reason.
            if (returned.Length < selected.Length)
            {
                MessageBox.Show(this, "The item being uploaded can't be returned to the project; pause the upload first.",
                    SOLRINOR.Resources.ApplicationStrings.UploadManagerHomeSummaryLabel, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void buttonHistory_Click(object sender, EventArgs e)
        {
            // The dialog reads the history through this manager and is disposed when it closes.
            using (DialogUploadHistory dialog = new DialogUploadHistory(this))
            {
                dialog.ShowDialog(this);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Stops the loop, breaks off any transfer and wakes the thread, so it sees p_Stop
                // without waiting out the poll interval.
                this.p_Stop = true;
                this.p_Engine.Cancel();
                this.p_Wake.Set();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Docking follows the order of adding: the tool strip, added last, docks first at the top,
        /// the label takes the bottom and the grid fills what is left.
        /// </summary>
        private void InitializeComponent()
        {
            this.toolStrip = new ToolStrip();
            this.buttonPause = new ToolStripButton();
            this.buttonRetry = new ToolStripButton();
            this.buttonReturn = new ToolStripButton();
            this.buttonHistory = new ToolStripButton();
            this.labelSummary = new Label();
            this.grid = new DataGridView();
            ((System.ComponentModel.ISupportInitialize)this.grid).BeginInit();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();

            this.buttonPause.Name = "buttonPause";
            this.buttonPause.Text = "Pause";
            this.buttonPause.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.buttonPause.Click += this.buttonPause_Click;

            this.buttonRetry.Name = "buttonRetry";
            this.buttonRetry.Text = "Retry now";
            this.buttonRetry.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.buttonRetry.Click += this.buttonRetry_Click;

            this.buttonReturn.Name = "buttonReturn";
            this.buttonReturn.Text = "Return to project";
            this.buttonReturn.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.buttonReturn.Click += this.buttonReturn_Click;

            this.buttonHistory.Name = "buttonHistory";
            this.buttonHistory.Text = "History...";
            this.buttonHistory.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.buttonHistory.Click += this.buttonHistory_Click;

            this.labelSummary.Name = "labelSummary";
            this.labelSummary.Dock = DockStyle.Bottom;
            this.labelSummary.Height = 20;
            this.labelSummary.TextAlign = ContentAlignment.MiddleLeft;

            this.toolStrip.Name = "toolStrip";
            this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new ToolStripItem[] {
                this.buttonPause, this.buttonRetry, this.buttonReturn, this.buttonHistory });

            this.grid.Name = "grid";
            this.grid.Dock = DockStyle.Fill;
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.AllowUserToResizeRows = false;
            this.grid.ReadOnly = true;
            this.grid.RowHeadersVisible = false;
            this.grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.grid.MultiSelect = true;
            this.grid.BackgroundColor = SystemColors.Window;
            this.grid.BorderStyle = BorderStyle.None;
            this.grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;

            DataGridViewTextBoxColumn title = new DataGridViewTextBoxColumn();
            title.Name = "columnTitle";
            title.HeaderText = "Title";
            title.FillWeight = 40;
            DataGridViewTextBoxColumn pages = new DataGridViewTextBoxColumn();
            pages.Name = "columnPages";
            pages.HeaderText = "Pages";
            pages.FillWeight = 8;
            DataGridViewTextBoxColumn size = new DataGridViewTextBoxColumn();
            size.Name = "columnSize";
            size.HeaderText = "Size";
            size.FillWeight = 12;
            ProgressColumn progress = new ProgressColumn();
            progress.Name = "columnProgress";
            progress.HeaderText = "Progress";
            progress.FillWeight = 15;
            // The progress cell paints its bar in its own style's colour, which each row's cell copies from the template.
            progress.CellTemplate.Style.ForeColor = Color.FromArgb(0, 192, 0);
            DataGridViewTextBoxColumn status = new DataGridViewTextBoxColumn();
            status.Name = "columnStatus";
            status.HeaderText = "Status";
            status.FillWeight = 25;
            this.grid.Columns.AddRange(new DataGridViewColumn[] { title, pages, size, progress, status });

            this.ClientSize = new Size(640, 200);
            this.Controls.Add(this.grid);
            this.Controls.Add(this.labelSummary);
            this.Controls.Add(this.toolStrip);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "FrameUploadManager";
            this.ShowInTaskbar = false;
            this.Text = SOLRINOR.Resources.ApplicationStrings.UploadManagerHomeSummaryLabel;
            this.TopLevel = false;

            ((System.ComponentModel.ISupportInitialize)this.grid).EndInit();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Lists the upload history (newest first), with a button to clear it.
        /// </summary>
        private sealed class DialogUploadHistory : Form
        {
            private FrameUploadManager p_Manager;
            private ListView list;
            private Button buttonClear;
            private Button buttonClose;

            /// <summary>
            /// Loads the history once here; Clear history reloads it.
            /// </summary>
            public DialogUploadHistory(FrameUploadManager manager)
            {
                this.p_Manager = manager;

                this.list = new ListView();
                this.list.Dock = DockStyle.Fill;
                this.list.View = View.Details;
                this.list.FullRowSelect = true;
                this.list.Columns.Add("Title", 220);
                this.list.Columns.Add("Size", 80);
                this.list.Columns.Add("Pages", 50);
                this.list.Columns.Add("Date", 150);
                this.list.Columns.Add("Status", 130);

                this.buttonClear = new Button();
                this.buttonClear.Text = "Clear history";
                this.buttonClear.AutoSize = true;
                this.buttonClear.Click += this.buttonClear_Click;
                this.buttonClose = new Button();
                this.buttonClose.Text = "Close";
                this.buttonClose.DialogResult = DialogResult.OK;

                FlowLayoutPanel buttons = new FlowLayoutPanel();
                buttons.Dock = DockStyle.Bottom;
                buttons.FlowDirection = FlowDirection.RightToLeft;
                buttons.AutoSize = true;
                buttons.Controls.Add(this.buttonClose);
                buttons.Controls.Add(this.buttonClear);

                this.Controls.Add(this.list);
                this.Controls.Add(buttons);
                this.AcceptButton = this.buttonClose;
                this.CancelButton = this.buttonClose;
                this.ClientSize = new Size(660, 360);
                this.MinimizeBox = false;
                this.ShowInTaskbar = false;
                this.StartPosition = FormStartPosition.CenterParent;
                this.Text = "Upload history";

                this.LoadHistory();
            }

            private void LoadHistory()
            {
                this.list.BeginUpdate();
                this.list.Items.Clear();
                // GetHistory already orders the entries newest first and caps their number.
                foreach (cdmUploadDataSet.UploadedItem item in this.p_Manager.GetHistory())
                {
                    ListViewItem entry = new ListViewItem(item.Title);
                    entry.SubItems.Add(FrameUploadManager.GetFormattedSize(item.Size));
                    entry.SubItems.Add(item.NumberOfPages.ToString(CultureInfo.CurrentCulture));
                    entry.SubItems.Add(item.DateUploaded.ToString(CultureInfo.CurrentCulture));
                    // Any status other than ReturnedToWorkspace is shown as uploaded.
                    entry.SubItems.Add(cdmUploadDataSet.UploadedItemStatus.ReturnedToWorkspace == item.Status
                        ? "Returned to project" : "Uploaded");
                    this.list.Items.Add(entry);
                }
                this.list.EndUpdate();
                // Clear history is offered only while something is listed.
                this.buttonClear.Enabled = this.list.Items.Count > 0;
            }

            private void buttonClear_Click(object sender, EventArgs e)
            {
                // Clears through the manager, then reloads so the list and the Clear button
                // reflect the emptied history.
                this.p_Manager.ClearHistory();
                this.LoadHistory();
            }
        }
    }
}
