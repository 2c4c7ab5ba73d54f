/*
 * Drives the application's Find and administration frames, the start-up update check and the
 * community roster through their private click handlers, reaching controls and fields by
 * reflection and running every UI step through ProjectFixture.Ui on the UI thread. Most tests go
 * through search or runQuery. These put a term in the first text box, press a handler and poll
 * until the frame's p_Results object is replaced and its wait cursor is off. A timer closes any
 * message box that opens meanwhile and records its text. Tests that change the project, settings
 * or options restore them in finally blocks, because the project is shared across the collection.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ProjectClient.AutoUpdate;
using SOLRINOR;
using Xunit;
using static SOLRINOR.Tests.WorkspaceSupport;

namespace SOLRINOR.Tests
{
    /// <summary>
    /// The Find tab of the main window (search, sort, browse, check out, saved searches), the
    /// administration tab, the start-up update check and the home page's community roster, driven
    /// through the handlers their buttons call. The project is the shared one on the sample
    /// collection "photos".
    /// </summary>
    [Collection("Project")]
    public class FindTests
    {
        /// <summary>
        /// Handlers and fields reached by reflection are mostly private, so every lookup includes
        /// NonPublic as well as Public instance members.
        /// </summary>
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        /// <summary>
        /// The server address ends in a slash, so the paths below are appended to it directly.
        /// </summary>
        private static readonly string Server = Environment.GetEnvironmentVariable("SOLRINOR_TEST_SERVER") ?? "http://127.0.0.1:8790/";

        public FindTests(ProjectFixture project)
        {
            // Each test starts from the project opened in the main window and the Find tab
            // selected.
            WorkspaceSupport.OpenInMainWindow();
            ui(() => ProjectFixture.Parent.gotoFindTab());
        }

        [Fact]
        public void ASearchForAWordListsTheItemsThatHaveItSortedAsChosen()
        {
            // "Berg" is the creator of items 1 (subject Harbors) and 3 (subject Bridges) only.
            chooseSortOrder("subjec");
            // With subject as the only sort field, item 3 (Bridges) comes before item 1 (Harbors).
            Assert.Equal(new[] { "3", "1" }, search("Berg"));
            // The dialog's choice is kept on the profile as nicknames, in order.
            Assert.Equal(new[] { "subjec" }, cdmProfile.Instance.SortFields);

            chooseSortOrder("title");
            // Sorting by title alone puts item 1 first, so the order follows the chosen field and
            // not the earlier sort.
            Assert.Equal(new[] { "1", "3" }, search("Berg"));

            Assert.Empty(search("nosuchwordanywhere"));
            // An empty result set leaves this text in the status label instead of showing an error
            // box.
            Assert.Equal("No items found.", ui(() => FindControl<Label>(find, "labelStatus").Text));
        }

        [Fact]
        public void BrowseListsTheTitlesOfTheCollectionInTitleOrder()
        {
            runQuery(() => call(find, "buttonBrowse_Click"));
            // The titles are read from the grid's "title" column in display order.
            string[] titles = ui(() => grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["title"].Value).ToArray());
            Assert.Equal("Title", ui(() => grid.Columns["title"].HeaderText));
            string[] sample = { "Harbor at dawn", "Lighthouse in snow", "Mountain railway bridge" };
            // The three sample titles must appear in this relative order; other titles in the
            // collection may fall between them.
            Assert.Equal(sample, titles.Where(t => sample.Contains(t)).ToArray());
            // The whole list must already be in case-insensitive title order.
            Assert.Equal(titles.OrderBy(t => t, StringComparer.OrdinalIgnoreCase).ToArray(), titles);
        }

        [Fact]
        public void CheckingOutTwoResultsAddsThemToTheProjectAndLocksThemForOtherUsers()
        {
            cdmProfile profile = cdmProfile.Instance;
            string project = profile.ProfileName;
            string[] found = search("Berg");
            ui(delegate
            {
                foreach (DataGridViewRow row in grid.Rows)
                {
                    // The search returns exactly two rows (see the first test), so both are
                    // selected for check-out.
                    row.Selected = true;
                }
            });
            uint before = profile.WorkspaceItems.NumItems;
            ui(() => call(find, "buttonCheckOut_Click"));
            // The check-out finishes asynchronously: the workspace count must grow and the wait
            // cursor must clear before the assertions run.
            waitFor(() => !find.UseWaitCursor && profile.WorkspaceItems.NumItems > before, "the check-out");
            Assert.Equal(before + 2, profile.WorkspaceItems.NumItems);
            // Workspace items are numbered from 1, and the new ones are appended after the
            // existing before items, in result order.
            string[] added = { profile.WorkspaceItems.GetItem(before + 1).CisoPtr, profile.WorkspaceItems.GetItem(before + 2).CisoPtr };
            Assert.Equal(found, added);
            // After check-out, the grid's lock column reports both rows as held by this project.
            Assert.Equal(new[] { "In project", "In project" }, ui(() => grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["locked"].Value).ToArray()));

            // A second user, in a project of their own, is refused both items and told so.
            cdmServer server = new cdmServer(Server);
            // The second session signs in under a different account, so the locks above belong to
            // someone else.
            server.SetCredentials("editor", "editor");
            // Each Begin result is passed straight to its End call, which makes the server calls
            // synchronous.
            server.EndGetCollectionInfo(server.BeginGetCollectionInfo(null));
            cdmCollection coll = server.GetCollection(profile.Collection.CollectionAlias);
            coll.EndFetchMetadataFields(coll.BeginFetchMetadataFields(null));
            List<string> messages = new List<string>();
            // A random suffix keeps the second project's name distinct from any left by earlier
            // runs.
            string secondProject = "Second user " + Guid.NewGuid().ToString("N").Substring(0, 8);
            FrameFind other = null;
            System.Windows.Forms.Timer boxes = null;
            try
            {
                ui(delegate
                {
                    // The second user's program has its own project; this one's file is let go first.
                    profile.Dispose();
                    // From here on cdmProfile.Instance is the second user's project, which is why
                    // the final assertion reads Instance and not profile.
                    cdmProfile.CreateNewLocalProfile(coll, secondProject);
                    other = new FrameFind();
                    other.Show();
                });
                // The second user's search finds the same two items.
                Assert.Equal(found, search(other, "Berg"));
                // Seen from the second project, both items are shown as locked.
                Assert.Equal(new[] { "Yes", "Yes" }, ui(() => gridOf(other).Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["locked"].Value).ToArray()));
                ui(delegate
                {
                    foreach (DataGridViewRow row in gridOf(other).Rows)
                    {
                        row.Selected = true;
                    }
                    // The closer starts before the click, so the refusal box is captured instead
                    // of blocking the UI thread.
                    boxes = closeMessageBoxes(messages);
                    call(other, "buttonCheckOut_Click");
                });
                waitFor(() => messages.Count > 0, "the refusal");
                ui(() => boxes.Dispose());
                Assert.Contains("checked out by another user", messages[0]);
                // The refusal leaves the second project empty.
                Assert.Equal(0u, cdmProfile.Instance.WorkspaceItems.NumItems);
            }
            finally
            {
                ui(delegate
                {
                    if (other != null)
                    {
                        other.Dispose();
                    }
                    // Whichever profile is current (the second user's, if creation succeeded) is
                    // released before the original project is reopened.
                    if (cdmProfile.Instance != null)
                    {
                        cdmProfile.Instance.Dispose();
                    }
                    // The second project is removed from the collection, so it does not accumulate
                    // across runs.
                    foreach (ProfileInformation info in coll.GetCollectionProfiles().Where(p => p.ProfileName == secondProject))
                    {
                        cdmCollection.RemoveProfile(info);
                    }
                });
                ui(() => ProjectFixture.Parent.OpenExistingProject(profile.Collection.GetCollectionProfiles().First(p => p.ProfileName == project)));
                // The two items are unlocked and removed from the shared project, returning it to
                // the state the other tests expect.
                unlock(added);
            }
        }

        [Fact]
        public void ASavedSearchRunsAgainAfterARestart()
        {
            // The six-character suffix keeps this saved search's name unique among the profile's
            // saved searches.
            string name = "Berg " + Guid.NewGuid().ToString("N").Substring(0, 6);
            string[] found = search("Berg");
            ui(delegate
            {
                ProjectFixture.WhenShown<DialogInputBox>(delegate (DialogInputBox box)
                {
                    // The input box's first text box receives the name, and OK accepts it.
                    FindControl<TextBox>(box, null).Text = name;
                    box.DialogResult = DialogResult.OK;
                });
                call(find, "buttonSaveSearch_Click");
            });

            // The project is opened again through the support helper with its flag set; the saved
            // search must still be listed afterwards.
            WorkspaceSupport.OpenInMainWindow(true);
            ComboBox saved = FindControl<ComboBox>(find, "comboBoxSavedSearches");
            runQuery(delegate
            {
                // The term is cleared, so the text checked below can only have come from the saved
                // search.
                FindControl<TextBox>(find, "textBoxTerm1").Text = "";
                saved.SelectedIndex = saved.Items.Cast<cdmProfile.SavedSearch>().ToList().FindIndex(s => s.Name == name);
                // Setting SelectedIndex from code does not raise SelectionChangeCommitted, so its
                // handler is invoked directly.
                call(find, "comboBoxSavedSearches_SelectionChangeCommitted");
            });
            Assert.Equal(found, ui(() => pointers(grid)));
            Assert.Equal("Berg", ui(() => FindControl<TextBox>(find, "textBoxTerm1").Text));
        }

        [Fact]
        public void TheAdministrationTabOpensOnTheServersAdminPage()
        {
            string alias = cdmProfile.Instance.Collection.CollectionAlias;
            ui(() => ProjectFixture.Parent.LoadAdminTab());
            // The administration frame is held in the parent form's private p_Administration
            // field.
            FrameAdministration admin = (FrameAdministration)typeof(FormParent).GetField("p_Administration", Private).GetValue(ProjectFixture.Parent);
            // The frame must be hosted in a tab page, and that page must be the selected tab of
            // its TabControl.
            Assert.True(ui(() => admin.Parent is TabPage && ((TabControl)admin.Parent.Parent).SelectedTab == admin.Parent));
            string home = (string)typeof(FrameAdministration).GetProperty("HomeURL", Private).GetValue(admin);
            Assert.StartsWith(Server, home);
            // The admin page URL carries the open collection's alias as its CISODB parameter.
            Assert.EndsWith("cgi-bin/admin/collections.exe?CISODB=" + alias, home);

            // Mono's WebBrowser has no page engine here (its Url stays empty): the page is fetched
            // as the tab asks for it, with the signed-in header the frame sends.
            string header = (string)typeof(FrameAdministration).GetField("p_AuthorizationHeader", Private).GetValue(admin);
            using (WebClient client = new WebClient())
            {
                // WebClient.Headers.Add(string) takes a single "name: value" line, so surrounding
                // whitespace is trimmed first.
                client.Headers.Add(header.Trim());
                // Any page with an h1 heading counts as the signed-in admin page having loaded.
                Assert.Contains("<h1>", client.DownloadString(home));
            }
        }

        [Fact]
        public void WithANewerVersionOnTheServerTheDialogOpensAndItsDontCheckChoiceIsKept()
        {
            string data = Environment.GetEnvironmentVariable("SOLRINOR_TEST_DATA");
            // newer.txt is written into the server's data folder so the server can serve it under
            // update/.
            Assert.False(String.IsNullOrEmpty(data), "tests/run exports the server's data folder as SOLRINOR_TEST_DATA");
            // Version 99.0 is assumed to be newer than the program's own version.
            File.WriteAllText(Path.Combine(data, "update", "newer.txt"), "99.0\n");
            // The configured update URL is saved so the finally block can put it back.
            string configured = ConfigurationManager.AppSettings[UpdateCheck.UpdateUrlSetting];
            cdmOptionsGlobal options = cdmOptionsGlobal.Instance;
            int shown = 0;
            try
            {
                // The program's own version is the one the server names in version.txt: no dialog.
                setSetting(UpdateCheck.UpdateUrlSetting, Server + "update/version.txt");
                // When the server names the current version, IsNewer(newest, current) is false.
                Assert.False(UpdateCheck.IsNewer(UpdateCheck.GetNewestVersion(), UpdateCheck.CurrentVersion));

                setSetting(UpdateCheck.UpdateUrlSetting, Server + "update/newer.txt");
                // The check must be enabled, or BeginCheck would not get as far as showing the
                // dialog.
                options.CheckForUpdates = true;
                ui(delegate
                {
                    ProjectFixture.WhenShown<DialogAutoUpdatesReady2Install>(delegate (DialogAutoUpdatesReady2Install dialog)
                    {
                        shown++;
                        // Ticking this box is the dialog's don't-check choice: the menu and
                        // restart assertions below both expect the option to be off afterwards.
                        FindControl<CheckBox>(dialog, "checkBoxCheckForUpdates").Checked = true;
                        FindControl<Button>(dialog, "buttonNoInstallLater").PerformClick();
                    });
                    UpdateCheck.BeginCheck(ProjectFixture.Parent);
                });
                // The dialog must have been shown exactly once and be closed again.
                waitFor(() => shown == 1 && !Application.OpenForms.OfType<DialogAutoUpdatesReady2Install>().Any(), "the update dialog");
                // Tools > Check for Updates at Start-up shows the setting as the dialog left it.
                ui(delegate
                {
                    ToolStripMenuItem tools = ProjectFixture.Parent.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(m => m.Text == "&Tools");
                    // The Tools menu is opened before its item is read, then closed again.
                    tools.ShowDropDown();
                    Assert.False(tools.DropDownItems.OfType<ToolStripMenuItem>().Single(m => m.Text == "&Check for Updates at Start-up").Checked);
                    tools.HideDropDown();
                });

                // After a restart the options are read again from the registry: the check stays off.
                cdmOptionsGlobal restarted = (cdmOptionsGlobal)Activator.CreateInstance(typeof(cdmOptionsGlobal), true);
                Assert.False(restarted.CheckForUpdates);
                // BeginCheck reads the options from cdmOptionsGlobal.Instance, so the fresh object
                // replaces it.
                cdmOptionsGlobal.Instance = restarted;
                ui(() => UpdateCheck.BeginCheck(ProjectFixture.Parent));
                // With the check off no dialog should appear; one second is allowed for one that
                // wrongly would.
                Thread.Sleep(1000);
                Assert.False(ui(() => Application.OpenForms.OfType<DialogAutoUpdatesReady2Install>().Any()));
            }
            finally
            {
                setSetting(UpdateCheck.UpdateUrlSetting, configured);
                cdmOptionsGlobal.Instance = options;
                // The option is turned back on and saved, so later runs and tests start with the
                // check enabled.
                options.CheckForUpdates = true;
                options.SaveUserGlobalOptions();
            }
        }

        [Fact]
        public void TheCommunityPanelListsTheRosterAtTheConfiguredAddress()
        {
            string configured = ConfigurationManager.AppSettings[cdmCommunity.CommunityUrlSetting];
            FrameCommunity community = null;
            try
            {
                // The community frame reads its roster address from this setting.
                setSetting(cdmCommunity.CommunityUrlSetting, Server + "community/collections.xml");
                ui(() => community = new FrameCommunity());
                // The roster loads in the background; the fourth link's text signals that all the
                // entries are in place.
                waitFor(() => FindControl<LinkLabel>(community, "linkLabelCommunity4").Text == "Oral Histories of the Valley", "the roster");
                Assert.Equal("Sample Letters", ui(() => FindControl<LinkLabel>(community, "linkLabelCommunity1").Text));
            }
            finally
            {
                setSetting(cdmCommunity.CommunityUrlSetting, configured);
                // The null-conditional covers a failure before the frame was created.
                ui(() => community?.Dispose());
            }
        }

        #region Helpers

        /// <summary>
        /// Points an address setting (update, community roster), which is read each time it is
        /// used, at the test server, in memory: Mono builds ConfigurationManager.AppSettings afresh
        /// from the configuration it has read (ClientConfigurationSystem.Configuration) and does not
        /// reread it on RefreshSection.
        /// </summary>
        private static void setSetting(string key, string url)
        {
            // ConfigurationManager keeps its configuration system in the private static
            // configSystem field. Its Configuration property holds the settings that AppSettings
            // is built from.
            object system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            Configuration config = (Configuration)system.GetType().GetProperty("Configuration", Private).GetValue(system);
            // The key must already exist in appSettings: the indexer returns null for a missing
            // key, and setting Value then throws.
            config.AppSettings.Settings[key].Value = url;
        }

        private static FrameFind find
        {
            // The frame is read from the parent on every access, so it still points at the current
            // frame after the project is reopened.
            get { return (FrameFind)typeof(FormParent).GetField("p_Find", Private).GetValue(ProjectFixture.Parent); }
        }

        private static DataGridView grid
        {
            get { return gridOf(find); }
        }

        private static DataGridView gridOf(FrameFind frame)
        {
            return FindControl<DataGridView>(frame, "dataGridViewResults");
        }

        private static void call(object target, string method)
        {
            // Handlers are invoked with a null sender and EventArgs.Empty. The method must exist
            // under that name and take exactly two parameters.
            target.GetType().GetMethod(method, Private).Invoke(target, new object[] { null, EventArgs.Empty });
        }

        private static string[] pointers(DataGridView view)
        {
            // Each result row's Tag holds its cdmItem; the pointers come back in grid order.
            return view.Rows.Cast<DataGridViewRow>().Select(r => ((cdmItem)r.Tag).CisoPtr).ToArray();
        }

        private static T ui<T>(Func<T> f)
        {
            T result = default(T);
            // The result is captured in the closure, which relies on ProjectFixture.Ui returning
            // only after the delegate has run.
            ProjectFixture.Ui(delegate { result = f(); });
            return result;
        }

        private static void ui(Action a)
        {
            ProjectFixture.Ui(a);
        }

        private static void waitFor(Func<bool> done, string what)
        {
            // The condition is evaluated on the UI thread every 50 ms. It gives up after 30
            // seconds, roughly 600 polls.
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!ui(done))
            {
                if (DateTime.Now > end)
                {
                    throw new TimeoutException("Waited 30 s for " + what);
                }
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Runs start on the UI thread and waits until the find frame shows a new result set.
        /// </summary>
        private static void runQuery(Action start)
        {
            runQuery(find, start);
        }

        private static void runQuery(FrameFind frame, Action start)
        {
            FieldInfo results = typeof(FrameFind).GetField("p_Results", Private);
            // The current results object is the baseline: completion means p_Results has been
            // replaced by a different reference.
            object old = ui(() => results.GetValue(frame));
            List<string> errors = new List<string>();
            System.Windows.Forms.Timer boxes = null;
            ui(delegate
            {
                // The closer must start before start runs, so an error box raised by the query is
                // recorded and closed instead of stalling the wait.
                boxes = closeMessageBoxes(errors);
                start();
            });
            // The wait ends early if a message box appeared; that box's text then fails the
            // empty-errors assertion.
            waitFor(() => errors.Count > 0 || (results.GetValue(frame) != old && !frame.UseWaitCursor), "the results");
            ui(() => boxes.Dispose());
            Assert.Empty(errors);
        }

        private static string[] search(string word)
        {
            return search(find, word);
        }

        private static string[] search(FrameFind frame, string word)
        {
            runQuery(frame, delegate
            {
                // Only the first term box is filled.
                FindControl<TextBox>(frame, "textBoxTerm1").Text = word;
                call(frame, "buttonSearch_Click");
            });
            return ui(() => pointers(gridOf(frame)));
        }

        /// <summary>
        /// Sets the sort order through the find frame's Sort Order button and its dialog:
        /// relevance off, the given fields in order.
        /// </summary>
        private static void chooseSortOrder(params string[] nicks)
        {
            ui(delegate
            {
                ProjectFixture.WhenShown<DialogSearchSortOrder>(delegate (DialogSearchSortOrder dialog)
                {
                    ListBox fields = FindControl<ListBox>(dialog, "listBoxFields");
                    ListBox order = FindControl<ListBox>(dialog, "listBoxSortOrder");
                    // The relevance box is ticked while the lists are edited and cleared before
                    // OK, leaving the order to the chosen fields alone.
                    FindControl<CheckBox>(dialog, "checkBoxRelevency").Checked = true;
                    // Every field already in the sort order is removed first, so only the given
                    // nicknames remain.
                    while (order.Items.Count > 0)
                    {
                        order.SelectedIndex = 0;
                        call(dialog, "buttonRemove_Click");
                    }
                    foreach (string nick in nicks)
                    {
                        // An unknown nickname gives FindIndex -1, which clears the selection
                        // before Add is called.
                        fields.SelectedIndex = fields.Items.Cast<cdmMetadata>().ToList().FindIndex(m => m.NickName == nick);
                        call(dialog, "buttonAdd_Click");
                    }
                    FindControl<CheckBox>(dialog, "checkBoxRelevency").Checked = false;
                    call(dialog, "buttonOK_Click");
                });
                // The handler above is registered before the button opens the dialog, so it runs
                // once the dialog is shown.
                call(find, "buttonSortOrder_Click");
            });
        }

        /// <summary>
        /// Closes, from a UI timer, every message box that opens until the returned timer is
        /// disposed, keeping its text.
        /// </summary>
        private static System.Windows.Forms.Timer closeMessageBoxes(List<string> texts)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            // The closed set stops a box from being recorded twice on the ticks before it has
            // gone.
            HashSet<Form> closed = new HashSet<Form>();
            // Boxes are polled ten times a second.
            timer.Interval = 100;
            timer.Tick += delegate
            {
                // Mono keeps a message box out of Application.OpenForms (and its Visible false): it
                // is found as an owned or the active form.
                List<Form> forms = Application.OpenForms.Cast<Form>().ToList();
                forms.AddRange(forms.SelectMany(f => f.OwnedForms).ToArray());
                forms.Add(Form.ActiveForm);
                foreach (Form f in forms.Where(f => f != null).Distinct())
                {
                    if (f.GetType().FullName.Contains("MessageBox") && !f.IsDisposed && closed.Add(f))
                    {
                        // The private msgbox_text field holds the message when present; otherwise
                        // the form's caption is recorded.
                        FieldInfo text = f.GetType().GetField("msgbox_text", Private);
                        texts.Add(text != null ? (string)text.GetValue(f) : f.Text);
                        // Setting DialogResult on a modal form closes it and returns control to
                        // the code that opened it.
                        f.DialogResult = DialogResult.OK;
                    }
                }
            };
            timer.Start();
            return timer;
        }

        private static void unlock(string[] pointers)
        {
            cdmLocalDataSet workspace = cdmProfile.Instance.WorkspaceItems;
            List<cdmItem> items = new List<cdmItem>();
            // Workspace items are numbered from 1 to NumItems inclusive.
            for (uint i = 1; i <= workspace.NumItems; i++)
            {
                cdmItem item = workspace.GetItem(i);
                // Empty slots are skipped; only items whose pointer is in the list are released.
                if (item != null && pointers.Contains(item.CisoPtr))
                {
                    items.Add(item);
                }
            }
            // The locks are released on the server before the items are removed from the project.
            workspace.EndUnLockRecords(workspace.BeginUnlockRecords(items.ToArray(), null));
            workspace.RemoveItem(items.ToArray());
        }

        #endregion
    }
}
