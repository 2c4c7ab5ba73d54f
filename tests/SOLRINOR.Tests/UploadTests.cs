/*
 * Runs uploads for approval end to end. Each test makes items in the project, selects their rows
 * in the main window's spreadsheet and clicks the menu command. It then waits until the upload
 * manager's queue (cdmProfile.Instance.UploadItems) no longer holds them, reads the stored records
 * back from the server over HTTP, and reads the manager's History dialog. The constructor switches
 * the project to HTTP upload, unpauses the manager and waits for an empty queue; Dispose unpauses
 * again and restores the method. Each test marks its items with a fresh random word, so a search
 * finds only its own records.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using CONTENTdm.Interfaces;
using SOLRINOR;
using Xunit;
using static SOLRINOR.Tests.WorkspaceSupport;

namespace SOLRINOR.Tests
{
    /// <summary>
    /// Upload for approval from the project spreadsheet and the upload manager pane (queue,
    /// pause, return to project, errors and retry, history), against the test server, as the
    /// main window joins them.
    /// </summary>
    [Collection("Project")]
    public class UploadTests : IDisposable
    {
        /// <summary>
        /// The server the main project talks to: the environment variable wins over the loopback
        /// default. get and getBytes read from here unless given another address.
        /// </summary>
        private static readonly string Server = Environment.GetEnvironmentVariable("SOLRINOR_TEST_SERVER") ?? "http://127.0.0.1:8790/";

        /// <summary>
        /// The upload method the project had before the constructor switched it; Dispose puts it
        /// back.
        /// </summary>
        private readonly cdmTypeClass.UploadMethod p_Method;

        public UploadTests(ProjectFixture project)
        {
            // The project must be open in the main window first, so that
            // FormParent.Instance.UploadManager and the workspace exist for the steps below.
            OpenInMainWindow();
            // Project settings > "Upload through HTTP" (a new project starts with the other method).
            p_Method = cdmProfile.Instance.UploadMethod;
            cdmProfile.Instance.UploadMethod = cdmTypeClass.UploadMethod.HTTP;
            // A pause left over from an earlier test would hold the queue, and the wait below
            // would then time out.
            Ui(() => Manager.UserPaused = false);
            // What an earlier test left in the queue goes first.
            WaitFor(() => 0 == cdmProfile.Instance.UploadItems.NumItems, 30);
        }

        public void Dispose()
        {
            // Unpauses even when a test failed while paused, so the next test's queue is sent.
            Ui(() => Manager.UserPaused = false);
            cdmProfile.Instance.UploadMethod = p_Method;
        }

        /// <summary>
        /// Read from the main window on each use; the tests drive this pane's state, grid and tool
        /// strip.
        /// </summary>
        private static FrameUploadManager Manager
        {
            get { return FormParent.Instance.UploadManager; }
        }

        [Fact]
        public void TwoItemsUploadedForApprovalLeaveTheQueueAndAreStoredFoundAndInTheHistory()
        {
            // A random eight-character word, used as the description, so that search finds this
            // test's records and no others.
            string word = "upl" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The third title is empty, so that item lacks the required title and the command
            // refuses it.
            cdmItem[] items = addImages(cdmProfile.Instance.Collection, word, "Quay in fog", "Quay at noon", "");
            // The files' bytes are read before the upload, so they can be compared with what the
            // server sends back.
            byte[][] objects = items.Take(2).Select(i => File.ReadAllBytes(i.ObjectFileName)).ToArray();
            byte[][] icons = items.Take(2).Select(i => File.ReadAllBytes(i.IconFileName)).ToArray();
            // Total size of the two items that will be sent; the home panel shows it formatted.
            long size = items.Take(2).Sum(i => i.GetTotalBytes());

            // The item without its required title stays in the project and is named.
            List<string> messages = uploadForApproval(items);
            // Exactly one message box, which lists the refused items by file name.
            Assert.Contains("These items were not uploaded", Assert.Single(messages));
            Assert.Contains(Path.GetFileName(items[2].ObjectFileName) + ": ", messages[0]);
            // Right after the command, only the refused item is still in the spreadsheet; the
            // other two left it when they were queued.
            Assert.Equal(new[] { items[2] }, inWorkspace(items));

            WaitFor(() => !items.Take(2).Any(queued), 30);
            // Still only the refused one after sending: a sent item does not come back to the
            // project.
            Assert.Equal(new[] { items[2] }, inWorkspace(items));

            string[] found = search(word);
            Assert.Equal(2, found.Length);
            for (int i = 0; i < 2; i++)
            {
                // The search returns pointers in no known order, so each item's record is found by
                // its title in the metadata reply.
                string pointer = found.Single(p => get("dmscripts/admin/dmgetmetadata.php", p).Contains(items[i].Title));
                Assert.Contains("<descri>" + word + "</descri>", get("dmscripts/admin/dmgetmetadata.php", pointer));
                // The thumbnail and the object file must come back byte for byte as they were in
                // the project.
                Assert.Equal(icons[i], getBytes("cgi-bin/thumbnail.exe", pointer));
                Assert.Equal(objects[i], getBytes("cgi-bin/admin/showfile.exe", pointer));
            }

            // Each history row holds the title, the middle column (1 for a single item) and the
            // status.
            string[][] history = historyShown();
            Assert.Contains(new[] { "Quay in fog", "1", "Uploaded" }, history);
            Assert.Contains(new[] { "Quay at noon", "1", "Uploaded" }, history);
            // The home page's upload panel tells of the finished batch.
            WaitFor(() => FrameUploadManager.UploadManagerState.Idle == Manager.State, 10);
            // The timestamp must fall within the last minute, that is, it was set by this batch.
            Assert.True(cdmProfile.Instance.LastCompletedUpload > DateTime.Now.AddMinutes(-1));
            // The expected text is built from the same resource format, with a count of 2 and the
            // formatted byte total.
            Ui(() => Assert.Equal(string.Format(SOLRINOR.Resources.ApplicationStrings.UploadManagerHomeLastUploadedSize, 2,
                FrameUploadManager.GetFormattedSize(size)),
                Named<Label>(FormParent.Instance, "labelUploadSizeOfLastBatch").Text));
            // The queue's summary counts the finished batch.
            Ui(() => Assert.StartsWith(string.Format(SOLRINOR.Resources.ApplicationStrings.UploadManagerTotalItems, 2, 2),
                Named<Label>(Manager, "labelSummary").Text));
        }

        [Fact]
        public void ACompoundObjectUploadsWithItsPages()
        {
            string word = "cpd" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // Page images go into a folder named Ledger inside a temp folder named by the word;
            // the history later shows the object under that folder's name.
            string scans = Path.Combine(Path.GetTempPath(), word, "Ledger");
            ModelSupport.MakePageImages(scans, 2);
            cdmMCOW mcow = cdmProfile.Instance.MCOW;
            // Pending objects from earlier runs are removed, so the build below makes only this
            // one.
            foreach (cdmPendingCompoundObject left in mcow.PendingCompoundObjects)
            {
                mcow.RemoveDocument(left);
            }
            cdmBatchAddWizardCompoundObjects wizard = null;
            // The dialog is created only so its first wizard can be taken from the combo box. The
            // dialog is disposed at once, and the wizard is used without it.
            Ui(delegate
            {
                using (DialogMCOW dialog = new DialogMCOW(cdmProfile.Instance, FormParent.Instance))
                {
                    wizard = (cdmBatchAddWizardCompoundObjects)Named<ComboBox>(dialog, "comboBoxChooseWizard").Items[0];
                }
            });
            // Settings as a user would choose them: a Document built from the folder's files, page
            // titles taken from file names (page1, page2), and no transcripts.
            wizard.CompoundObjectType = cdmCompoundObject.CompoundObjectType.Document;
            wizard.ImportUsingAscii = false;
            wizard.ImportDirectory = scans;
            wizard.PageTitles = cdmBatchAddWizardCompoundObjects.EnumPageTitles.Filenames;
            wizard.PageTranscripts = cdmItem.EnumPageTranscripts.NoTranscripts;
            wizard.StartImport();
            // The import must report no errors before the build runs.
            Assert.Empty(wizard.Errors);
            // The count before the build. The new object must be appended at position before + 1,
            // because positions start at 1.
            uint before = cdmProfile.Instance.WorkspaceItems.NumItems;
            using (DialogProgressCompoundObjects progress = new DialogProgressCompoundObjects(1, "{0} of {1}", "{0} of {1}"))
            {
                // BuildCompoundObjects runs on its own thread with the progress dialog as its
                // argument, and is given 60 seconds to finish.
                Thread worker = new Thread(mcow.BuildCompoundObjects);
                worker.Start(progress);
                Assert.True(worker.Join(TimeSpan.FromSeconds(60)), "the build did not end");
            }
            // Removes the whole temp folder named by the word, Ledger included.
            Directory.Delete(Path.GetDirectoryName(scans), true);
            Assert.Equal(before + 1, cdmProfile.Instance.WorkspaceItems.NumItems);
            cdmCompoundObject ledger = (cdmCompoundObject)cdmProfile.Instance.WorkspaceItems.GetItem(before + 1);
            ledger.SetMetadata("descri", word);
            ledger.SaveMetadata();

            // An empty list means no message box was shown, so the object was accepted.
            Assert.Empty(uploadForApproval(ledger));
            WaitFor(() => !queued(ledger), 30);

            // The search lists the object, not its pages; its structure file names the pages'
            // new records, each stored with its title and thumbnail.
            string pointer = Assert.Single(search(word));
            // The object's file is its structure XML; the page pointers are read from its pageptr
            // elements in document order.
            string cpd = get("cgi-bin/admin/showfile.exe", pointer);
            Assert.Contains("<type>Document</type>", cpd);
            string[] pages = Regex.Matches(cpd, "<pageptr>(\\d+)</pageptr>").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
            Assert.Equal(2, pages.Length);
            Assert.Contains("<title>page1</title>", get("dmscripts/admin/dmgetmetadata.php", pages[0]));
            Assert.Contains("<title>page2</title>", get("dmscripts/admin/dmgetmetadata.php", pages[1]));
            // A page's thumbnail must be served with content.
            Assert.NotEmpty(getBytes("cgi-bin/thumbnail.exe", pages[1]));
            Assert.Contains("<descri>" + word + "</descri>", get("dmscripts/admin/dmgetmetadata.php", pointer));
            // The object appears in the history once, with 2 in the middle column for its two
            // pages.
            Assert.Contains(new[] { "Ledger", "2", "Uploaded" }, historyShown());
        }

        [Fact]
        public void PauseHoldsTheQueueAndAHeldItemCanBeReturnedToTheProject()
        {
            // A random word, used as the description, so that search finds only these items.
            string word = "pau" + Guid.NewGuid().ToString("N").Substring(0, 8);
            cdmItem[] items = addImages(cdmProfile.Instance.Collection, word, "Dock held", "Dock returned");
            ToolStrip tools = null;
            Ui(() => tools = Named<ToolStrip>(Manager, "toolStrip"));
            // Pauses with the tool button, as a user would; the state has changed by the time the
            // click returns.
            Ui(() => tools.Items["buttonPause"].PerformClick());
            Assert.Equal(FrameUploadManager.UploadManagerState.Paused, Manager.State);

            // The command still queues the items while the manager is paused.
            Assert.Empty(uploadForApproval(items));
            // Longer than the manager's look at its queue when nothing wakes it.
            Thread.Sleep(3000);
            // After the wait, both items are still queued and the server has none of them.
            Assert.True(items.All(queued));
            Assert.Empty(search(word));
            Ui(delegate
            {
                // A row's progress bar is drawn in the column's green.
                DataGridViewCell cell = Named<DataGridView>(Manager, "grid").Rows.Cast<DataGridViewRow>()
                    .Single(r => r.Tag == items[0]).Cells["columnProgress"];
                // A value of 50 makes the cell's formatted value a bitmap. Pixel 5 of the middle
                // row lies inside the filled part, so it carries the bar's colour.
                cell.Value = "50";
                Assert.Equal(Color.FromArgb(0, 192, 0).ToArgb(), ((Bitmap)cell.FormattedValue).GetPixel(5, cell.Size.Height / 2).ToArgb());
            });
            Ui(delegate
            {
                // The home page's upload panel says so.
                TabControl tabs = Named<TabControl>(FormParent.Instance, "tabControlMain");
                // Visible is true only while the label's tab is shown, so the home tab is selected
                // first and the spreadsheet is brought back afterwards.
                tabs.SelectedTab = tabs.TabPages["tabPageHome"];
                Assert.True(Named<Label>(FormParent.Instance, "labelPaused").Visible);
                FormParent.Instance.GotoProjectSpreadsheetTab();
            });

            Ui(delegate
            {
                DataGridView grid = Named<DataGridView>(Manager, "grid");
                grid.ClearSelection();
                // Only the second item's row is selected, so Return acts on that item alone.
                grid.Rows.Cast<DataGridViewRow>().Single(r => r.Tag == items[1]).Selected = true;
                tools.Items["buttonReturn"].PerformClick();
            });
            // The returned item is back in the spreadsheet and out of the queue; the first item is
            // still queued.
            Assert.Equal(new[] { items[1] }, inWorkspace(items));
            Assert.False(queued(items[1]));

            // A second click on the same button resumes the queue, and the held item is then sent.
            Ui(() => tools.Items["buttonPause"].PerformClick());
            WaitFor(() => !queued(items[0]), 30);
            Assert.Single(search(word));
            string[][] history = historyShown();
            Assert.Contains(new[] { "Dock held", "1", "Uploaded" }, history);
            // The returned item is still listed in the history, with its own status.
            Assert.Contains(new[] { "Dock returned", "1", "Returned to project" }, history);
        }

        [Fact]
        public void AnUploadWhileTheServerIsStoppedIsReportedAsAnErrorAndSentWhenItIsBack()
        {
            string word = "stp" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // A second server runs on a port that is free now and uses its own copy of the data,
            // so stopping it leaves the main server up.
            int port = freePort();
            string url = string.Format("http://127.0.0.1:{0}/", port);
            string data = Path.Combine(Path.GetTempPath(), word);
            copyFolder(Path.Combine(repository(), "stubs", "server", "data"), data);
            // The variable is reassigned when the server restarts, so finally stops whichever
            // process was started last.
            Process server = startServer(port, data);
            try
            {
                // A separate connection logs in and loads the collection info and its fields, so
                // the item is made against this server's collection.
                cdmServer second = new cdmServer(url);
                second.SetCredentials("admin", "admin");
                second.EndLogin(second.BeginLogin(null, null));
                second.EndGetCollectionInfo(second.BeginGetCollectionInfo(null));
                cdmCollection coll = second.GetCollection(cdmProfile.Instance.Collection.CollectionAlias);
                coll.EndFetchMetadataFields(coll.BeginFetchMetadataFields(null));
                cdmItem item = addImages(coll, word, "Pier in rain")[0];
                // Stopped after the item is made and before the upload.
                stopServer(server);

                Assert.Empty(uploadForApproval(item));
                // The wait needs both the item's error flag and the manager's Error state.
                WaitFor(() => item.HaveError && FrameUploadManager.UploadManagerState.Error == Manager.State, 20);
                Assert.Contains("could not be reached", item.ErrorMessage);
                // An item that failed stays queued for another try.
                Assert.True(queued(item));
                Ui(delegate
                {
                    DataGridViewRow row = Named<DataGridView>(Manager, "grid").Rows.Cast<DataGridViewRow>().Single(r => r.Tag == item);
                    // Column 4 shows the status with an "Error: " prefix, and the cell's error
                    // text holds the full message.
                    Assert.StartsWith("Error: ", (string)row.Cells[4].Value);
                    Assert.Equal(item.ErrorMessage, row.Cells[4].ErrorText);
                    Assert.Equal(string.Format(SOLRINOR.Resources.ApplicationStrings.UploadManagerHomeErrorStateMsg, 1),
                        Named<Label>(FormParent.Instance, "labelUploadingNow").Text);
                });

                // Back on the same address: "Retry now" sends it (without it, the next try comes
                // after the manager's retry interval).
                server = startServer(port, data);
                // Clicked on the UI thread. The send itself happens in the manager, so the test
                // then waits for the queue.
                Ui(() => Named<ToolStrip>(Manager, "toolStrip").Items["buttonRetry"].PerformClick());
                WaitFor(() => !queued(item), 30);
                Assert.False(item.HaveError);
                // Read from the second server, by the pointer the item received from the upload.
                Assert.Contains("<descri>" + word + "</descri>", get("dmscripts/admin/dmgetmetadata.php", item.CisoPtr, url));
            }
            finally
            {
                // stopServer does nothing for a process that has exited, so this is harmless after
                // an earlier stop.
                stopServer(server);
                Directory.Delete(data, true);
            }
        }

        /// <summary>
        /// Selects the items' rows in the spreadsheet and runs Item > Upload for Approval from the
        /// main window's menu; returns the texts of the message boxes it showed (closed).
        /// </summary>
        private static List<string> uploadForApproval(params cdmItem[] items)
        {
            ToolStripMenuItem command = null;
            Ui(delegate
            {
                FormParent.Instance.GotoProjectSpreadsheetTab();
                // Reloaded so that rows for items added just before are present.
                FormParent.Instance.workspace.LoadView();
                DataGridView grid = Named<DataGridView>(FormParent.Instance.workspace, "dataGridViewWorkspace");
                grid.ClearSelection();
                foreach (DataGridViewRow row in grid.Rows)
                {
                    // Each row's Tag is its cdmItem; rows for any other items end up unselected.
                    row.Selected = items.Contains(row.Tag);
                }
                MenuStrip menu = FormParent.Instance.Controls.OfType<MenuStrip>().Single();
                // Looked up across every top-level menu's drop-down by its text, access key
                // included.
                command = menu.Items.OfType<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>())
                    .Single(m => m.Text == "&Upload for Approval");
                // A disabled command would mean the selection did not take.
                Assert.True(command.Enabled);
            });
            // The click runs inside Answering, so any message box it shows is closed and its text
            // collected.
            return Answering(() => command.PerformClick());
        }

        /// <summary>
        /// One image item per title, made as the add-item job makes them into the project folder,
        /// with the word as its description, added to the project's spreadsheet.
        /// </summary>
        private static cdmItem[] addImages(cdmCollection coll, string word, params string[] titles)
        {
            cdmProfile profile = cdmProfile.Instance;
            cdmItem[] items = new cdmItem[titles.Length];
            for (int i = 0; i < titles.Length; i++)
            {
                string jpg = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".jpg");
                // The colours differ by item: red is 40 times the index (0, 40, 80 for three
                // titles), so the items have different bytes.
                ModelSupport.WriteJpeg(jpg, 90, 60, Color.FromArgb(40 * i, 120, 200));
                // Begin and End are called back to back, which makes this synchronous. The temp
                // JPEG is deleted afterwards; the test later reads the item's own ObjectFileName.
                items[i] = cdmImage.EndCreateImage(cdmImage.BeginCreateNewImage(ar => { }, jpg, coll, null,
                    false, true, profile.ProfileLocation, true, cdmItem.EnumPageTranscripts.NoTranscripts, null, null));
                File.Delete(jpg);
                items[i].SetMetadata("title", titles[i]);
                items[i].SetMetadata("descri", word);
                items[i].SaveMetadata();
            }
            Ui(delegate
            {
                // The workspace is changed on the UI thread, saved, and its view reloaded.
                profile.WorkspaceItems.AddItem(items);
                profile.WorkspaceItems.Save();
                FormParent.Instance.workspace.LoadView();
            });
            return items;
        }

        private static cdmItem[] inWorkspace(cdmItem[] items)
        {
            cdmLocalDataSet workspace = cdmProfile.Instance.WorkspaceItems;
            List<cdmItem> there = new List<cdmItem>();
            // Workspace positions run from 1 to NumItems inclusive.
            for (uint i = 1; i <= workspace.NumItems; i++)
            {
                there.Add(workspace.GetItem(i));
            }
            // Keeps the order of the given items, not the workspace's order.
            return items.Where(there.Contains).ToArray();
        }

        private static bool queued(cdmItem item)
        {
            return cdmProfile.Instance.UploadItems.IndexOf(item) >= 0;
        }

        /// <summary>
        /// The pointers a search of all fields for the word finds, as the Find tab asks for them.
        /// </summary>
        private static string[] search(string word)
        {
            cdmSearchDataSet results = new cdmSearchDataSet(cdmProfile.Instance);
            // One query: field 1 searches all fields for the word with the "all" operator. The
            // results are read through EndGetNext on the same async result.
            IAsyncResult ar = results.BeginSearch(new[] { "&CISOFIELD1=CISOSEARCHALL&CISOBOX1=" + word + "&CISOOP1=all" }, null);
            results.EndGetNext(ar);
            List<string> pointers = new List<string>();
            for (uint i = 1; i <= results.NumItems; i++)
            {
                pointers.Add(results.GetItem(i).CisoPtr);
            }
            return pointers.ToArray();
        }

        /// <summary>
        /// The rows of the upload manager's History dialog (title, status), which is then closed.
        /// </summary>
        private static string[][] historyShown()
        {
            string[][] rows = null;
            ToolStrip tools = null;
            Ui(() => tools = Named<ToolStrip>(Manager, "toolStrip"));
            // The History dialog is modal, so its rows are read and it is closed from Answering's
            // step; the click returns after that.
            Answering(() => tools.Items["buttonHistory"].PerformClick(), delegate (Form dialog)
            {
                ListView list = dialog.Controls.OfType<ListView>().Single();
                // Takes sub-items 0, 2 and 4: the title, the middle column and the status.
                rows = list.Items.Cast<ListViewItem>().Select(r => new[] { r.Text, r.SubItems[2].Text, r.SubItems[4].Text }).ToArray();
                dialog.Close();
            });
            // Null here would mean the dialog never appeared.
            Assert.NotNull(rows);
            return rows;
        }

        private static string get(string path, string pointer, string server = null)
        {
            // Replies are decoded as UTF-8.
            return Encoding.UTF8.GetString(getBytes(path, pointer, server));
        }

        private static byte[] getBytes(string path, string pointer, string server = null)
        {
            using (WebClient web = new WebClient())
            {
                web.Credentials = new NetworkCredential("admin", "admin");
                // The explicit Basic header makes the first request carry credentials; with
                // Credentials alone, WebClient waits for a challenge.
                web.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("admin:admin"));
                string alias = cdmProfile.Instance.Collection.CollectionAlias;
                // For example, server + "cgi-bin/thumbnail.exe?CISOROOT=<alias>&CISOPTR=12",
                // always in the main project's collection.
                return web.DownloadData(string.Format("{0}{1}?CISOROOT={2}&CISOPTR={3}", server ?? Server, path, alias, pointer));
            }
        }

        /// <summary>
        /// The checkout's folder (the one holding stubs/), found above the test's output.
        /// </summary>
        private static string repository()
        {
            DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Walks up from the output folder until one contains stubs/server/data; reaching the
            // root leaves dir null and fails the assert.
            while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "stubs", "server", "data")))
            {
                dir = dir.Parent;
            }
            Assert.NotNull(dir);
            return dir.FullName;
        }

        /// <summary>
        /// Recursive copy. The target is a fresh folder named by the test's word, so no file
        /// already exists there.
        /// </summary>
        private static void copyFolder(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }
            foreach (string dir in Directory.GetDirectories(from))
            {
                copyFolder(dir, Path.Combine(to, Path.GetFileName(dir)));
            }
        }

        private static int freePort()
        {
            // Port 0 makes the system pick a free port, and the listener gives it up at once.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// A second test server (the one tests/run builds) on the port and data folder, once it
        /// answers.
        /// </summary>
        private static Process startServer(int port, string data)
        {
            string dll = Path.Combine(repository(), "stubs", "server", "bin", "Debug", "net10.0", "StandInServer.dll");
            ProcessStartInfo start = new ProcessStartInfo("dotnet", string.Format("\"{0}\" {1} \"{2}\"", dll, port, data));
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            Process server = Process.Start(start);
            // Output and errors are read and dropped, so a full pipe never stalls the server.
            server.OutputDataReceived += delegate { };
            server.ErrorDataReceived += delegate { };
            server.BeginOutputReadLine();
            server.BeginErrorReadLine();
            DateTime end = DateTime.Now.AddSeconds(20);
            while (true)
            {
                try
                {
                    using (TcpClient client = new TcpClient())
                    {
                        // A successful connection means the server is listening; the client is
                        // closed at once.
                        client.Connect(IPAddress.Loopback, port);
                        return server;
                    }
                }
                catch (SocketException)
                {
                    // Gives up after 20 seconds, or as soon as the process has exited; it then
                    // kills the process and rethrows the socket error.
                    if (DateTime.Now > end || server.HasExited)
                    {
                        stopServer(server);
                        throw;
                    }
                    Thread.Sleep(100);
                }
            }
        }

        private static void stopServer(Process server)
        {
            // Only a running process is killed, so a second call does nothing.
            if (!server.HasExited)
            {
                server.Kill();
                server.WaitForExit(10000);
            }
        }
    }
}
