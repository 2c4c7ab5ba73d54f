/*
 * Drives the main window's project jobs through reflection: field reads private controls and call
 * runs private handlers, while each window the program opens is handled by a step passed to
 * Answering, in the order the windows appear. Steps are wrapped in safe, so that a throw is kept
 * in p_StepFailures and its window is closed, and in whenReady when a window fills itself in
 * later. The tests that use safe assert that list is empty before their other checks. The
 * fixture's project is opened once into the static s_FixtureProject, and names made by newName are
 * recorded in p_Made. Dispose deletes those projects and reopens the fixture's project, while the
 * last test starts the program as two separate processes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SOLRINOR;
using Xunit;
using static SOLRINOR.Tests.WorkspaceSupport;

namespace SOLRINOR.Tests
{
    /// <summary>
    /// The project jobs of the main window: create (login, collection, name), open through the
    /// open dialog and after a restart, open a shared or exported project, edit (name, server) and
    /// delete in the open dialog, close the project and exit with an unsaved item tab, and a
    /// second start of the program. Each test leaves the fixture's project open again for the
    /// tests that follow.
    /// </summary>
    [Collection("Project")]
    public class ProjectTests : IDisposable
    {
        /// <summary>
        /// Instance and non-public only, so field and call reach private controls and handlers but
        /// no static members.
        /// </summary>
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
        /// <summary>
        /// Uses the same variable and default as ServerTests.LogIn, so both classes talk to one
        /// server; choose and recordOf fall back to it when no server is given.
        /// </summary>
        private static readonly string Server = Environment.GetEnvironmentVariable("SOLRINOR_TEST_SERVER") ?? "http://127.0.0.1:8790/";
        /// <summary>
        /// Static because xUnit makes a new instance of the class for each test, and the fixture's
        /// project must be known to all of them.
        /// </summary>
        private static ProfileInformation s_FixtureProject;
        /// <summary>
        /// Filled by newName; Dispose looks each name up under /photos, then /letters, and deletes
        /// what it finds.
        /// </summary>
        private readonly List<string> p_Made = new List<string>();
        /// <summary>
        /// Filled by the safe steps and asserted empty by the tests, since a step's exception never
        /// reaches the test method itself.
        /// </summary>
        private readonly List<string> p_StepFailures = new List<string>();

        public ProjectTests(ProjectFixture project)
        {
            // OpenInMainWindow runs only on the first construction; every later test reuses the
            // record it returned.
            if (s_FixtureProject == null)
            {
                s_FixtureProject = OpenInMainWindow();
            }
        }

        [Fact]
        public void ANewProjectIsListedAndOpensAgainAfterARestartAndAWrongPasswordIsReported()
        {
            // newName also registers the name, so Dispose deletes the project even when an assert
            // below fails.
            string name = newName("Created");
            // With a null collection the program asks for a login and a collection before the name
            // page. The four steps answer the login form, the error box raised by the wrong
            // password, the collection chooser and the name page, in that order.
            List<string> messages = Answering(() => FormParent.Instance.CreateNewProject(null),
                safe(login =>
                {
                    field<ComboBox>(login, "comboBoxServer").Text = Server;
                    field<TextBox>(login, "textBoxUsername").Text = "admin";
                    field<TextBox>(login, "textBoxPassword").Text = "not the password";
                    // The first click uses the wrong password and brings up the message that the
                    // next step closes; the second click then logs in as admin.
                    call(login, "buttonOk_Click");
                    field<TextBox>(login, "textBoxPassword").Text = "admin";
                    call(login, "buttonOk_Click");
                }),
                error => error.Close(),
                whenReady(chooser => ((WizardTemplate)chooser).NextButtonEnabled, safe(chooser =>
                {
                    // Reached once the chooser enables Next, or after 20 s; in that case First or
                    // Next fails inside safe.
                    ComboBox collections = field<ComboBox>(chooser, "comboBoxChooseCollection");
                    // Matched by alias and not by display text; First throws if /letters is not
                    // offered.
                    collections.SelectedItem = collections.Items.Cast<cdmCollection>().First(c => c.CollectionAlias == "/letters");
                    call(chooser, "buttonNext_Click");
                })),
                safe(nameWizard =>
                {
                    field<TextBox>(nameWizard, "textBoxProjectName").Text = name;
                    call(nameWizard, "buttonNext_Click");
                }));

            Assert.Empty(p_StepFailures);
            // The program's own message for a refused login (401), naming the server's address.
            Assert.Single(messages);
            // Format puts the server's address into the program's own message, so this compares
            // the exact text shown; StartsWith allows more text after it.
            Assert.StartsWith(string.Format(Resources.ErrorMessages.WebExceptionNotAuthorized, Server), messages[0]);
            Assert.Equal(name, cdmProfile.Instance.ProfileName);
            Assert.Equal("/letters", cdmProfile.Instance.Collection.CollectionAlias);
            Assert.NotNull(FormParent.Instance.workspace);
            // The record is kept under both the server and the collection, which is how the open
            // dialog and start-up find it again.
            Assert.Contains(name, cdmOptionsGlobal.GetProfiles(Server, "/letters"));

            // A restart: the options are read again from the registry and start-up reopens the
            // most recently used project of the most recent server.
            Ui(delegate
            {
                FormParent.Instance.CloseProject(false, true);
                // Passing true lets CreateInstance reach a non-public constructor; replacing
                // Instance drops every option held in memory.
                cdmOptionsGlobal.Instance = (cdmOptionsGlobal)Activator.CreateInstance(typeof(cdmOptionsGlobal), true);
                // The private start-up step, run by name as the program runs it when it starts.
                call(FormParent.Instance, "openMruProject");
            });
            Assert.Equal(name, cdmProfile.Instance.ProfileName);
            Assert.NotNull(FormParent.Instance.workspace);
            // FrameHome is the home of an open project, as opposed to FrameHomeClose after a
            // close.
            Assert.NotNull(find<FrameHome>(FormParent.Instance, f => true));
        }

        [Fact]
        public void TheOpenDialogListsTheProjectsOfAServerAndCollectionAndOpensTheChosenOne()
        {
            // The fixture's project is on /photos, which is where Dispose and recordOf look it up.
            string name = s_FixtureProject.ProfileName;
            // Closing first means Open in the dialog has to open the project from its record, not
            // keep the one already open.
            Ui(() => FormParent.Instance.CloseProject(false, true));
            Assert.Null(cdmProfile.Instance);
            Assert.NotNull(find<FrameHomeClose>(FormParent.Instance, f => true));

            string[] listed = null;
            Answering(() => FormParent.Instance.OpenExistingProjectDialog(), safe(dialog =>
            {
                // The list is read before Open, so it shows what the dialog offered.
                listed = choose(dialog, "/photos", name);
                call(dialog, "buttonOpen_Click");
            }));

            Assert.Empty(p_StepFailures);
            Assert.Contains(name, listed);
            Assert.Equal(name, cdmProfile.Instance.ProfileName);
            Assert.NotNull(FormParent.Instance.workspace);
            // Home lists the server's other collection, and not the project's own.
            string[] others = null;
            // Polls until the home's collection table has at least one label, because it may still
            // be empty when the project opens.
            WaitFor(delegate
            {
                others = allLabels(Named<TableLayoutPanel>(FormParent.Instance, "tableLayoutCollection")).Select(l => l.Text).ToArray();
                return others.Length > 0;
            });
            // The server's two collections are Sample Letters (/letters) and Sample Photographs
            // (/photos), so only /letters should be offered here.
            Assert.Contains("Sample Letters", others);
            Assert.DoesNotContain("Sample Photographs", others);
        }

        [Fact]
        public void AProjectRenamedInTheOpenDialogOpensUnderItsNewName()
        {
            string name = newName("Before");
            string renamed = newName("After");
            // Made for the open project's collection (/photos) with no share, and left open.
            createForCollection(name, null);
            // Kept to show that the rename changes only the name, not the folder.
            string folder = cdmProfile.Instance.ProfileLocation;

            string[] listed = null;
            Answering(() => FormParent.Instance.OpenExistingProjectDialog(),
                safe(dialog =>
                {
                    choose(dialog, "/photos", name);
                    // Edit closes the open project first (it is the one edited).
                    call(dialog, "buttonEdit_Click");
                    // Read again after the edit, so the list shows what the dialog holds once the
                    // rename is done: the new name and not the old one.
                    listed = choose(dialog, "/photos", renamed);
                    call(dialog, "buttonOpen_Click");
                }),
                safe(edit =>
                {
                    field<TextBox>(edit, "textBoxProjectName").Text = renamed;
                    call(edit, "buttonOk_Click");
                    // Setting DialogResult on a modal form closes it, and OK tells the open dialog
                    // that the edit went through.
                    edit.DialogResult = DialogResult.OK;
                }));

            Assert.Empty(p_StepFailures);
            Assert.Contains(renamed, listed);
            Assert.DoesNotContain(name, listed);
            Assert.Equal(renamed, cdmProfile.Instance.ProfileName);
            Assert.Equal(folder, cdmProfile.Instance.ProfileLocation);
            Assert.NotNull(FormParent.Instance.workspace);
        }

        [Fact]
        public void TheEditDialogFillsInTheProjectWhenTheServerAnswersBeforeItsWindowIsMade()
        {
            // The fixture project's record, read from the server's profile list for /photos.
            ProfileInformation pi = recordOf("/photos", s_FixtureProject.ProfileName);
            DialogEditProject edit = null;
            // Built on the UI thread but not shown yet, so any answer that arrives during the
            // sleep below comes before the window has a handle.
            Ui(() => edit = new DialogEditProject(pi));
            // Time for the collection list to come back before the window exists, as on a slow start.
            Thread.Sleep(2000);

            string[] shown = null;
            Answering(delegate
                {
                    // A form shown with ShowDialog is not disposed by Close, so using disposes it
                    // once ShowDialog returns.
                    using (edit)
                    {
                        edit.ShowDialog(FormParent.Instance);
                    }
                },
                whenReady(d => field<Label>(d, "labelCollectionAlias").Text == "/photos", safe(d =>
                {
                    // whenReady waits until the alias label reads /photos, then reads the four
                    // controls together.
                    shown = new[] { field<Label>(d, "labelCollectionAlias").Text, field<TextBox>(d, "textBoxProjectName").Text,
                        field<TextBox>(d, "textBoxUsername").Text, field<ComboBox>(d, "comboBoxServers").Text };
                    d.Close();
                })));

            Assert.Empty(p_StepFailures);
            // Expected in the order read: alias, project name, user, server.
            Assert.Equal(new[] { "/photos", pi.ProfileName, "admin", Server }, shown);
        }

        [Fact]
        public void AProjectMovedToAnotherServerInTheEditDialogIsListedUnderThatServer()
        {
            string name = newName("Moved");
            createForCollection(name, null);
            // A server the program has no record of yet (not reached here: nothing is fetched from it).
            string other = new UriBuilder(Server) { Port = new Random().Next(49152, 65535) }.Uri.ToString();

            string[] listed = null;
            string[] left = null;
            Answering(() => FormParent.Instance.OpenExistingProjectDialog(),
                safe(dialog =>
                {
                    choose(dialog, "/photos", name);
                    call(dialog, "buttonEdit_Click");
                    // The test server's list after the move; the project should no longer be
                    // there.
                    left = choose(dialog, "/photos", null);
                    // The same collection listed under the new server, where the project should
                    // now appear.
                    listed = choose(dialog, "/photos", null, other);
                    dialog.Close();
                }),
                safe(edit =>
                {
                    field<ComboBox>(edit, "comboBoxServers").Text = other;
                    call(edit, "buttonOk_Click");
                    edit.DialogResult = DialogResult.OK;
                }));
            // Removed before the asserts because Dispose looks only under the test server and
            // would not find the moved record; recordOf gives null if the move never happened.
            ProfileInformation moved = recordOf("/photos", name, other);
            if (moved != null)
            {
                Ui(() => cdmProfile.DeleteProfile(moved));
            }

            Assert.Empty(p_StepFailures);
            Assert.Contains(name, listed);
            Assert.DoesNotContain(name, left);
        }

        [Fact]
        public void AProjectDeletedInTheOpenDialogIsClosedAndItsFolderAndRecordAreGone()
        {
            string name = newName("Deleted");
            createForCollection(name, null);
            string folder = cdmProfile.Instance.ProfileLocation;

            string[] listed = null;
            // The single message is the delete question, answered Yes, and its text names the
            // project.
            List<string> messages = Answering(() => FormParent.Instance.OpenExistingProjectDialog(),
                safe(dialog =>
                {
                    choose(dialog, "/photos", name);
                    call(dialog, "buttonDelete_Click");
                    listed = choose(dialog, "/photos", null);
                    dialog.Close();
                }),
                question => question.DialogResult = DialogResult.Yes);

            Assert.Empty(p_StepFailures);
            Assert.Single(messages);
            Assert.Contains(name, messages[0]);
            Assert.DoesNotContain(name, listed);
            Assert.Contains(s_FixtureProject.ProfileName, listed);
            // Deleting the project that is open also closes it, so the closed home shows.
            Assert.Null(cdmProfile.Instance);
            Assert.False(Directory.Exists(folder));
            Assert.NotNull(find<FrameHomeClose>(FormParent.Instance, f => true));
        }

        [Fact]
        public void ASharedProjectAndAnExportedProjectOpenFromTheirInformationFiles()
        {
            // A shared project made here, then known only by its folder (as on another computer).
            string share = ModelSupport.NewDirectory();
            string name = newName("Shared");
            // With a share location, the project folder is made under share, as the next assert
            // checks.
            createForCollection(name, share);
            string folder = cdmProfile.Instance.ProfileLocation;
            Assert.StartsWith(share, folder);
            ProfileInformation record = recordOf("/photos", name);
            Ui(delegate
            {
                FormParent.Instance.CloseProject(false, true);
                // Removes only the record; the folder and its profileInformation.xml stay, like a
                // project seen from another computer.
                cdmCollection.RemoveProfile(record);
            });
            Assert.DoesNotContain(name, cdmOptionsGlobal.GetProfiles(Server, "/photos"));

            // Opening from the information file registers the project again under its server and
            // collection, as the assert after it checks.
            Ui(() => FormParent.Instance.OpenSharedProject(Path.Combine(folder, "profileInformation.xml")));
            Assert.Equal(name, cdmProfile.Instance.ProfileName);
            Assert.Equal(folder, cdmProfile.Instance.ProfileLocation);
            Assert.Contains(name, cdmOptionsGlobal.GetProfiles(Server, "/photos"));

            // The same project exported (home link "Edit project settings", General, "Export
            // Settings..."), deleted, then imported into the local projects.
            string export = ModelSupport.NewDirectory();
            Form settings = null;
            Form exporting = null;
            // The first step handles the settings dialog, whose Export button opens the export
            // dialog handled by the second step; the settings dialog is closed last.
            Answering(() => call(find<FrameHomeProjectOpen>(FormParent.Instance, f => true), "linkLabelEditProjectSettings_LinkClicked"),
                safe(dialog =>
                {
                    settings = dialog;
                    call(find<FrameProjectSettingsGeneral>(dialog, f => true), "buttonExportSettings_Click");
                    dialog.Close();
                }),
                safe(dialog =>
                {
                    exporting = dialog;
                    field<TextBox>(dialog, "textBoxFolder").Text = export;
                    call(dialog, "buttonExport_Click");
                }));
            Assert.Empty(p_StepFailures);
            // A closed dialog left to the finalizer ends the program's exit in an exception.
            Assert.True(settings.IsDisposed && exporting.IsDisposed);
            Ui(delegate
            {
                FormParent.Instance.CloseProject(false, true);
                // DeleteProfile removes both record and folder (the folder check in the delete
                // test), so the import cannot reuse the old project.
                cdmProfile.DeleteProfile(recordOf("/photos", name));
            });
            // The export writes a folder named after the project, holding ExportFileInfo.xml.
            Ui(() => FormParent.Instance.OpenSharedProject(Path.Combine(export, name, "ExportFileInfo.xml")));
            Assert.Equal(name, cdmProfile.Instance.ProfileName);
            // An imported project goes to the local profile location of its collection, in a
            // folder with its name.
            Assert.Equal(Path.Combine(cdmProfile.GetLocalProfileLocation(cdmProfile.Instance.Collection), name),
                cdmProfile.Instance.ProfileLocation);
            Assert.NotNull(FormParent.Instance.workspace);
        }

        [Fact]
        public void ExitAndCloseProjectAskAboutAnUnsavedItemTab()
        {
            // The second text is what the unsaved-change question shows, as the assert on the
            // message checks.
            cdmItem item = AddItems("saved description", "Unsaved tab")[0];
            FrameSingleItemEditor editor = OpenTab(item);
            Ui(delegate
            {
                // descri is the description field's nickname; the change is made only in the tab,
                // not saved.
                EditField(editor, "descri", "unsaved description");
            });

            // Without an unsaved change nothing would ask and Exit would close the shared window.
            Assert.True(editor.IsDirty);

            // Exit, answered Cancel: the window, the project and the tab stay.
            List<string> messages = Answering(() => FormParent.Instance.Close(), box => box.DialogResult = DialogResult.Cancel);
            // One question, naming the tab; after Cancel the main window must still be visible.
            Assert.Single(messages);
            Assert.Contains("Unsaved tab", messages[0]);
            Assert.True(FormParent.Instance.Visible);
            Assert.False(editor.IsDisposed);
            Assert.NotNull(cdmProfile.Instance);

            // Close Project, answered No: the change is dropped and the closed home shows.
            messages = Answering(() => call(FormParent.Instance, "closeProjectToolStripMenuItem_Click"),
                box => box.DialogResult = DialogResult.No);
            // Answering No closes without saving, so the tab is disposed and no project or
            // workspace remains.
            Assert.Single(messages);
            Assert.True(editor.IsDisposed);
            Assert.Null(cdmProfile.Instance);
            Assert.Null(FormParent.Instance.workspace);
            Assert.NotNull(find<FrameHomeClose>(FormParent.Instance, f => true));
            // The stored value is still the saved one, because No dropped the tab's change.
            Assert.Equal("saved description", item.GetMetadata("descri").FieldValue);
        }

        [Fact]
        public void ASecondStartOfTheProgramEndsAtOnceWhileTheFirstRuns()
        {
            // A fresh home shared by both processes, so the lock they compete for is separate from
            // the test run's own.
            string home = ModelSupport.NewDirectory();
            Process first = null;
            Process second = null;
            try
            {
                first = startProgram(home);
                // The first start is under way once it holds the lock on the program's file.
                DateTime end = DateTime.Now.AddSeconds(60);
                // Polls every 200 ms for up to 60 s for the lock file anywhere under home; after
                // the deadline the second start is made anyway.
                while (Directory.GetFiles(home, "SOLRINOR.lock", SearchOption.AllDirectories).Length == 0 && DateTime.Now < end)
                {
                    Thread.Sleep(200);
                }
                second = startProgram(home);
                // The second start must end by itself within 20 s with exit code 0, while the
                // first keeps running.
                Assert.True(second.WaitForExit(20000), "the second start did not end");
                Assert.Equal(0, second.ExitCode);
                Assert.False(first.HasExited);
            }
            finally
            {
                // Kills whichever process is still running, so neither outlives the test, whether
                // it passed or not.
                foreach (Process p in new[] { first, second })
                {
                    if (p != null && !p.HasExited)
                    {
                        p.Kill();
                    }
                }
            }
        }

        /// <summary>
        /// Leaves the fixture's project open and deletes the projects this test made.
        /// </summary>
        public void Dispose()
        {
            Ui(delegate
            {
                foreach (string name in p_Made)
                {
                    // Tests make projects on /photos and, for the first test, on /letters, so both
                    // are tried.
                    ProfileInformation pi = recordOf("/photos", name) ?? recordOf("/letters", name);
                    if (pi != null)
                    {
                        // The open project is closed before its folder is deleted; it is matched
                        // by comparing its location with the record's path.
                        if (cdmProfile.Instance != null && cdmProfile.Instance.ProfileLocation == pi.ProfilePath)
                        {
                            FormParent.Instance.CloseProject(false, false);
                        }
                        cdmProfile.DeleteProfile(pi);
                    }
                }
                // Reopens the fixture's project when none is open or another is, so the next test
                // starts where the fixture left off.
                if (cdmProfile.Instance == null || cdmProfile.Instance.ProfileName != s_FixtureProject.ProfileName)
                {
                    FormParent.Instance.OpenExistingProject(recordOf("/photos", s_FixtureProject.ProfileName));
                }
            });
        }

        #region Helpers

        private string newName(string what)
        {
            // The first 8 hex digits of a GUID in N format (no hyphens), e.g. "Created 3f2a9c1b",
            // so names do not clash between runs.
            string name = what + " " + Guid.NewGuid().ToString("N").Substring(0, 8);
            p_Made.Add(name);
            return name;
        }

        /// <summary>
        /// A project for the open project's collection made as Home's "create a project for this
        /// collection" makes one: the name (and share) page, then the new project opens.
        /// </summary>
        private void createForCollection(string name, string sharedLocation)
        {
            // Read before the call, because with a collection given only the name page is asked,
            // unlike the null case in the first test.
            cdmCollection coll = cdmProfile.Instance.Collection;
            Answering(() => FormParent.Instance.CreateNewProject(coll), safe(nameWizard =>
            {
                field<TextBox>(nameWizard, "textBoxProjectName").Text = name;
                if (sharedLocation != null)
                {
                    field<CheckBox>(nameWizard, "checkBoxShared").Checked = true;
                    field<TextBox>(nameWizard, "textBoxSharedLocation").Text = sharedLocation;
                }
                call(nameWizard, "buttonNext_Click");
            }));
            Assert.Empty(p_StepFailures);
            Assert.Equal(name, cdmProfile.Instance.ProfileName);
        }

        /// <summary>
        /// Selects the test server (or the given one), a collection and (when given) a project in the open dialog;
        /// returns the projects it lists for the collection.
        /// </summary>
        private static string[] choose(Form dialog, string alias, string project, string server = null)
        {
            ComboBox servers = field<ComboBox>(dialog, "comboBoxServers");
            // The server is selected by its string, so it must equal an entry in the combo
            // exactly.
            servers.SelectedItem = server ?? Server;
            ListBox collections = field<ListBox>(dialog, "listBoxCollections");
            // First throws when the alias is not listed for that server.
            collections.SelectedItem = collections.Items.Cast<cdmOptionsGlobal.CollectionInfo>().First(c => c.CollectionAlias == alias);
            ListBox projects = field<ListBox>(dialog, "listBoxProjects");
            if (project != null)
            {
                projects.SelectedItem = project;
            }
            // Returns every project listed for the collection, whether or not one was selected.
            return projects.Items.Cast<string>().ToArray();
        }

        private static ProfileInformation recordOf(string alias, string name, string server = null)
        {
            // Builds a collection on a new cdmServer for the given server and reads its profile
            // records; a null result or no match gives null.
            cdmCollection coll = new cdmCollection(new cdmServer(server ?? Server));
            coll.CollectionAlias = alias;
            ProfileInformation[] profiles = coll.GetCollectionProfiles();
            return profiles == null ? null : profiles.FirstOrDefault(p => p.ProfileName == name);
        }

        /// <summary>
        /// The program (the exe the tests load) started in its own process with the given home.
        /// </summary>
        private static Process startProgram(string home)
        {
            // The assembly path is quoted so that spaces in it stay part of one argument.
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + typeof(FormParent).Assembly.Location + "\"");
            // Environment variables can be set for the child process only when the shell is not
            // used.
            start.UseShellExecute = false;
            start.EnvironmentVariables["HOME"] = home;
            return Process.Start(start);
        }

        /// <summary>
        /// A step that, when it throws, keeps the failure for the test and closes its window
        /// (an exception escaping a timer would end the UI thread every test shares).
        /// </summary>
        private Action<Form> safe(Action<Form> step)
        {
            return delegate (Form f)
            {
                try
                {
                    step(f);
                }
                catch (Exception ex)
                {
                    // The window's type name tells which step failed, since one test may have
                    // several.
                    p_StepFailures.Add(f.GetType().Name + ": " + ex);
                    // Closing the window lets the code that opened it go on instead of waiting for
                    // input that will not come.
                    f.Close();
                }
            };
        }

        /// <summary>
        /// A step that waits (on UI timer ticks, at most 20 s) until the window is ready.
        /// </summary>
        private static Action<Form> whenReady(Func<Form, bool> ready, Action<Form> act)
        {
            return delegate (Form f)
            {
                DateTime end = DateTime.Now.AddSeconds(20);
                // A Windows Forms timer ticks on the UI thread, so ready and act run there while
                // the window stays responsive.
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                timer.Interval = 100;
                timer.Tick += delegate
                {
                    // After 20 s act runs anyway, and its own checks then fail inside safe.
                    if (ready(f) || DateTime.Now > end)
                    {
                        // Stopped and disposed before act, so act runs only once even if it takes
                        // longer than a tick.
                        timer.Stop();
                        timer.Dispose();
                        act(f);
                    }
                };
                timer.Start();
            };
        }

        private static T field<T>(object owner, string name)
        {
            // Walks up the base types, because GetField with NonPublic does not return private
            // fields declared in a base class.
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Private);
                if (f != null)
                {
                    // A wrong T throws InvalidCastException here instead of reporting a missing
                    // field.
                    return (T)f.GetValue(owner);
                }
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        private static void call(object owner, string method)
        {
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                // Matched by name alone; the first method with that name is called.
                MethodInfo m = t.GetMethods(Private).FirstOrDefault(x => x.Name == method);
                if (m != null)
                {
                    ParameterInfo[] ps = m.GetParameters();
                    // Two parameters are taken as an event handler: sender is owner, and e is
                    // EventArgs.Empty when its type is exactly EventArgs, otherwise null (for
                    // example a LinkClicked handler). Any other count is called with no arguments.
                    object[] args = ps.Length == 2 ? new object[] { owner, ps[1].ParameterType == typeof(EventArgs) ? EventArgs.Empty : null } : new object[0];
                    try
                    {
                        m.Invoke(owner, args);
                    }
                    catch (TargetInvocationException ex)
                    {
                        // Rethrows the handler's own exception with its stack, so safe records it
                        // rather than the reflection wrapper.
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                    }
                    return;
                }
            }
            throw new MissingMethodException(owner.GetType().Name, method);
        }

        #endregion
    }
}
