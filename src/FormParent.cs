/*
 * Runs the application's single main window: a tab control whose Home tab always stays, with the
 * project spreadsheet and find tabs added while a project is open and further tabs for
 * administration and each item being edited. The create, open and open-shared jobs all close the
 * current project first and then have cdmProfile create or load a profile. Each successful job
 * ends in projectOpened, which builds the spreadsheet and find frames and swaps the Home frame.
 * State shared across methods is cdmProfile.Instance, the current home frame and the parent of the
 * shared FrameCommunity, which setHomeFrame detaches and restores around each swap. Edit and Item
 * menu clicks go to the spreadsheet when its tab is selected, otherwise to the selected tab's item
 * editor or the focused text box.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Xml;
using SOLRINOR.Resources;

namespace SOLRINOR
{
    /// <summary>
    /// The main window: one tab control with the Home tab, the project spreadsheet and find tabs
    /// while a project is open, the administration tab and one tab per item being edited. It owns
    /// the project jobs (create, open, open shared, close) and the menus that route to the active
    /// tab. Frames are hosted as child forms (TopLevel false, docked to fill).
    /// </summary>
    public class FormParent : Form
    {
        /// <summary>
        /// Signature of OnUploadManagerChangeState; show carries the visibility just requested.
        /// </summary>
        public delegate void UploadManagerChangeState(bool show);
        /// <summary>
        /// Takes no arguments: listeners only learn that start-up has finished, not whether a
        /// project opened.
        /// </summary>
        public delegate void InitializeComplete();

        /// <summary>
        /// The switch's level comes from application configuration under the name "tsFormParent";
        /// only the error trace in OpenExistingProject reads it.
        /// </summary>
        private static TraceSwitch tsFormParent = new TraceSwitch("tsFormParent", "Trace for FormParent");
        /// <summary>
        /// Guards the lazy creation in Instance; it is never used for anything else.
        /// </summary>
        private static readonly object p_InstanceLock = new object();
        /// <summary>
        /// Null until Instance is first read, and never reset afterwards.
        /// </summary>
        private static FormParent p_Instance;

        /// <summary>
        /// Left padding of the task links. Mono draws a link's icon inside the padding and clips
        /// the link's text by the padding once more, cutting off its start, so there is none.
        /// </summary>
        public static readonly Padding PaddingIcons = Padding.Empty;

        /// <summary>
        /// The project spreadsheet, present while a project is open.
        /// </summary>
        public FrameWorkspace workspace;

        /// <summary>
        /// Built in OnLoad and kept for the window's life; null before OnLoad has run, which the
        /// upload-manager members check for.
        /// </summary>
        private FrameUploadManager p_UploadManager;
        /// <summary>
        /// Always shown and hidden together with the upload pane.
        /// </summary>
        private Splitter splitterUploadManager;
        /// <summary>
        /// The frame now hosted in the Home tab, which communityLoaded and homeTabActivated inspect
        /// by type; null only until setHomeFrame first runs.
        /// </summary>
        private Form p_HomeFrame;
        /// <summary>
        /// Created with tabPageAdministration in LoadAdminTab and cleared with it in CloseFrame;
        /// the two are null together.
        /// </summary>
        private FrameAdministration p_Administration;
        /// <summary>
        /// Exists only while a project is open: made in projectOpened, disposed and nulled in
        /// CloseProject.
        /// </summary>
        private FrameFind p_Find;
        /// <summary>
        /// Null whenever no administration tab is in the tab control.
        /// </summary>
        private TabPage tabPageAdministration;

        private MenuStrip menuStripMain;
        /// <summary>
        /// Holds Home at index 0; projectOpened inserts Project and Find at 1 and 2, and
        /// administration and item tabs are appended after them.
        /// </summary>
        private TabControl tabControlMain;
        private TabPage tabPageHome;
        /// <summary>
        /// Created once in InitializeComponent and then removed and reinserted rather than
        /// recreated, so reference comparisons against it stay valid across projects.
        /// </summary>
        private TabPage tabPageProject;
        private TabPage tabPageFind;

        /// <summary>
        /// Menu items are built in InitializeComponent; the Enable properties below and the tab
        /// handlers switch them as the selected tab and project state change.
        /// </summary>
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem newProjectToolStripMenuItem;
        private ToolStripMenuItem openProjectToolStripMenuItem;
        private ToolStripMenuItem openSharedProjectToolStripMenuItem;
        private ToolStripMenuItem closeProjectToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem cutToolStripMenuItem;
        private ToolStripMenuItem copyToolStripMenuItem;
        private ToolStripMenuItem pasteToolStripMenuItem;
        private ToolStripMenuItem fillToolStripMenuItem;
        private ToolStripMenuItem findAndReplaceToolStripMenuItem;
        private ToolStripMenuItem itemToolStripMenuItem;
        private ToolStripMenuItem saveItemToolStripMenuItem;
        private ToolStripMenuItem spellCheckToolStripMenuItem;
        private ToolStripMenuItem ocrToolStripMenuItem;
        private ToolStripMenuItem addTextFileToolStripMenuItem;
        private ToolStripMenuItem replaceItemToolStripMenuItem;
        private ToolStripMenuItem replaceMultipleItemsToolStripMenuItem;
        private ToolStripMenuItem uploadForApprovalToolStripMenuItem;
        private ToolStripMenuItem importEadToolStripMenuItem;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem projectSettingsToolStripMenuItem;
        private ToolStripMenuItem uploadManagerToolStripMenuItem;
        private ToolStripMenuItem checkForUpdatesToolStripMenuItem;

        /// <summary>
        /// Raised by ShowUploadManager with the new visibility.
        /// </summary>
        public event UploadManagerChangeState OnUploadManagerChangeState;

        /// <summary>
        /// Raised once start-up (reopening the most recently used project) has ended. The splash
        /// subscribes from its own thread and closes itself.
        /// </summary>
        public event InitializeComplete OnInitializeComplete;

        /// <summary>
        /// The one main window, created on first use (Program.Main creates it on the UI thread).
        /// </summary>
        public static FormParent Instance
        {
            // The lock only stops two threads from both constructing the form; whichever thread
            // reads this first also owns the window handle the constructor creates.
            get
            {
                lock (p_InstanceLock)
                {
                    if (p_Instance == null)
                    {
                        p_Instance = new FormParent();
                    }
                    return p_Instance;
                }
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to obtain the window.
        /// </summary>
        private FormParent()
        {
            // The form's font is copied from the system message-box font (name, point size, style)
            // before InitializeComponent, so child controls inherit it and AutoScaleMode.Font
            // scales the layout against it.
            Font messageBoxFont = SystemFonts.MessageBoxFont;
            this.Font = new Font(messageBoxFont.Name, messageBoxFont.SizeInPoints, messageBoxFont.Style);
            InitializeComponent();
            // The handle is made now so workers can BeginInvoke on the main window before it shows.
            CreateHandle();
        }

        #region Menu flags

        /// <summary>
        /// The Enable properties expose single menu items to the hosted frames; each reads and
        /// writes that item's Enabled flag and nothing else.
        /// </summary>
        public bool EnableCut
        {
            get { return cutToolStripMenuItem.Enabled; }
            set { cutToolStripMenuItem.Enabled = value; }
        }

        public bool EnableCopy
        {
            get { return copyToolStripMenuItem.Enabled; }
            set { copyToolStripMenuItem.Enabled = value; }
        }

        public bool EnablePaste
        {
            get { return pasteToolStripMenuItem.Enabled; }
            set { pasteToolStripMenuItem.Enabled = value; }
        }

        public bool EnableFillMenu
        {
            get { return fillToolStripMenuItem.Enabled; }
            set { fillToolStripMenuItem.Enabled = value; }
        }

        /// <summary>
        /// Disabling the whole Edit menu greys its top-level entry no matter how its children are
        /// set.
        /// </summary>
        public bool EnableEditMenu
        {
            get { return editToolStripMenuItem.Enabled; }
            set { editToolStripMenuItem.Enabled = value; }
        }

        /// <summary>
        /// Same as EnableEditMenu for the Item menu; tabControlMain_SelectedIndexChanged enables it
        /// only on the project tab and on item tabs.
        /// </summary>
        public bool EnableItemMenu
        {
            get { return itemToolStripMenuItem.Enabled; }
            set { itemToolStripMenuItem.Enabled = value; }
        }

        public bool EnableOcr
        {
            get { return ocrToolStripMenuItem.Enabled; }
            set { ocrToolStripMenuItem.Enabled = value; }
        }

        public bool EnableAddTextFile
        {
            get { return addTextFileToolStripMenuItem.Enabled; }
            set { addTextFileToolStripMenuItem.Enabled = value; }
        }

        /// <summary>
        /// One of the two spreadsheet-only commands that tabControlMain_SelectedIndexChanged
        /// switches off whenever another tab is chosen.
        /// </summary>
        public bool EnableReplaceMultipleItems
        {
            get { return replaceMultipleItemsToolStripMenuItem.Enabled; }
            set { replaceMultipleItemsToolStripMenuItem.Enabled = value; }
        }

        public bool EnableUploadForApproval
        {
            get { return uploadForApprovalToolStripMenuItem.Enabled; }
            set { uploadForApprovalToolStripMenuItem.Enabled = value; }
        }

        #endregion

        #region Upload manager

        /// <summary>
        /// Null until OnLoad has built the pane.
        /// </summary>
        public FrameUploadManager UploadManager
        {
            get { return p_UploadManager; }
        }

        /// <summary>
        /// False before OnLoad as well as when the pane is hidden, so the menu toggle's first click
        /// asks to show it.
        /// </summary>
        public bool IsUploadManagerVisible
        {
            get { return p_UploadManager != null && p_UploadManager.Visible; }
        }

        /// <summary>
        /// Shows or hides the upload pane under the tabs and tells the subscribed frames.
        /// </summary>
        public void ShowUploadManager(bool show)
        {
            // Before OnLoad there is no pane to change, but the check mark and the event below
            // still follow the request.
            if (p_UploadManager != null)
            {
                p_UploadManager.Visible = show;
                splitterUploadManager.Visible = show;
            }
            uploadManagerToolStripMenuItem.Checked = show;
            // Raised on every call, even when the visibility has not actually changed.
            if (OnUploadManagerChangeState != null)
            {
                OnUploadManagerChangeState(show);
            }
        }

        #endregion

        #region Start-up

        /// <summary>
        /// The order matters: handlers are hooked, the upload pane is built, the last project is
        /// reopened, the update check starts, and only then is start-up reported complete.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Hooked here rather than in the constructor; OnLoad runs once per form, so each
            // handler is added once.
            cdmProfile.ProfileFailedToOpenEvent += profileFailedToOpen;
            FrameCommunity.Instance.OnCommunityLoaded += communityLoaded;

            // The upload pane must exist before any home frame, which subscribes to it.
            p_UploadManager = new FrameUploadManager();
            // hostFrame docks the pane to fill; the next lines re-dock it to the bottom at 200
            // pixels and hide it until ShowUploadManager is called.
            hostFrame(p_UploadManager, this);
            p_UploadManager.Dock = DockStyle.Bottom;
            p_UploadManager.Height = 200;
            p_UploadManager.Visible = false;
            // Both the splitter and the pane start hidden and are made visible only through
            // ShowUploadManager.
            splitterUploadManager = new Splitter();
            splitterUploadManager.Dock = DockStyle.Bottom;
            splitterUploadManager.Visible = false;
            Controls.Add(splitterUploadManager);
            // The tab control is docked last so it fills what the menu and upload pane leave.
            tabControlMain.BringToFront();

            // Runs synchronously and may show error frames or dialogs, so OnLoad does not continue
            // until the reopen has finished or failed.
            openMruProject();
            ProjectClient.AutoUpdate.UpdateCheck.BeginCheck(this);

            // Invoked on this UI thread even though the splash subscribed from its own thread, so
            // the handler runs here.
            if (OnInitializeComplete != null)
            {
                OnInitializeComplete();
            }
        }

        /// <summary>
        /// Reopens the last project of the most recently used server, or shows the new-user home.
        /// </summary>
        private void openMruProject()
        {
            // Index 0 is taken as the most recent server; only that server's last project is
            // tried.
            Uri[] servers = cdmOptionsGlobal.Instance.GetServerURLHistory();
            if (servers != null && servers.Length > 0)
            {
                // The MRU record is looked up by the server's URL string, for example the URL of
                // servers[0].
                cdmOptionsGlobal.MRUProfileInformation mru = cdmOptionsGlobal.GetMRUProfile(servers[0].ToString());
                // An empty profile name means no project was recorded for that server, and control
                // falls through to the new-user home.
                if (!string.IsNullOrEmpty(mru.ProfileName))
                {
                    OpenExistingProject(mru);
                    return;
                }
            }
            // Also reached when the server history is null or empty.
            setHomeFrame(delegate { return new FrameHomeNew(this); });
        }

        /// <summary>
        /// The message is shown as received, and opening the profile is not stopped.
        /// </summary>
        private void profileFailedToOpen(string message)
        {
            // Raised by the profile's download callbacks, off the UI thread; opening goes on.
            if (IsHandleCreated)
            {
                // BeginInvoke posts the box to the UI thread and returns at once, so the worker
                // thread is not blocked. The handle exists from the constructor, so the check only
                // skips messages during teardown.
                BeginInvoke((MethodInvoker)delegate { SOLRINORMessageBox.ShowError(message); });
            }
        }

        /// <summary>
        /// Forwards the event to whichever of the four home frame types is hosted, each through its
        /// own OnCommunityLoaded; a null or any other frame is ignored.
        /// </summary>
        private void communityLoaded()
        {
            if (p_HomeFrame is FrameHome)
            {
                ((FrameHome)p_HomeFrame).OnCommunityLoaded();
            }
            else if (p_HomeFrame is FrameHomeNew)
            {
                ((FrameHomeNew)p_HomeFrame).OnCommunityLoaded();
            }
            else if (p_HomeFrame is FrameHomeClose)
            {
                ((FrameHomeClose)p_HomeFrame).OnCommunityLoaded();
            }
            else if (p_HomeFrame is FrameHomeError)
            {
                ((FrameHomeError)p_HomeFrame).OnCommunityLoaded();
            }
        }

        #endregion

        #region Tabs

        /// <summary>
        /// TopLevel must be false before Parent is set, because Windows Forms rejects adding a
        /// top-level control to another control. Show is needed because a child form starts hidden.
        /// </summary>
        private static void hostFrame(Form frame, Control parent)
        {
            frame.TopLevel = false;
            frame.FormBorderStyle = FormBorderStyle.None;
            frame.Parent = parent;
            frame.Dock = DockStyle.Fill;
            frame.Show();
        }

        /// <summary>
        /// Replaces the Home tab's frame. The old frame is disposed before the new one is made,
        /// because every home frame adopts the shared FrameCommunity and releases it on Dispose.
        /// </summary>
        private void setHomeFrame(Func<Form> createFrame)
        {
            if (p_HomeFrame != null)
            {
                // The old frame may be running the link click that led here (Mono touches the
                // link after Click), so it is disposed once that event is over; the community
                // is released now and kept by the new frame when the old one's Dispose lets go.
                Form old = p_HomeFrame;
                // The old frame is hidden and removed from the tab at once, so it is off screen
                // before the new frame appears.
                old.Hide();
                tabPageHome.Controls.Remove(old);
                FrameCommunity.Instance.Parent = null;
                // The closure holds the old frame. The posted delegate runs after the current
                // event has unwound: it saves the community's parent at that moment (normally the
                // new frame), lets the old frame's Dispose release it, and then puts it back.
                BeginInvoke((MethodInvoker)delegate
                {
                    Control holder = FrameCommunity.Instance.Parent;
                    old.Dispose();
                    FrameCommunity.Instance.Parent = holder;
                });
                // If createFrame throws below, the field stays null rather than pointing at the
                // disposed frame.
                p_HomeFrame = null;
            }
            // The factory runs only after the old frame is gone from the tab, so the new frame can
            // take the community.
            p_HomeFrame = createFrame();
            // Hosting recreates the new frame's window; under Mono the community inside it would
            // be left behind as a window of its own, so it is taken out meanwhile.
            Control community = FrameCommunity.Instance.Parent;
            FrameCommunity.Instance.Parent = null;
            hostFrame(p_HomeFrame, tabPageHome);
            FrameCommunity.Instance.Parent = community;
            // Selecting Home raises SelectedIndexChanged only when the index actually changes. The
            // next call makes sure the menus are reset even when Home was already selected.
            tabControlMain.SelectedTab = tabPageHome;
            homeTabActivated();
        }

        /// <summary>
        /// Item commands are always turned off here. With a project open (FrameHome), that frame
        /// sets the Edit and Item menus; any other home frame disables both.
        /// </summary>
        private void homeTabActivated()
        {
            setItemCommandsEnabled(false);
            FrameHome home = p_HomeFrame as FrameHome;
            if (home != null)
            {
                home.EnableItems();
                // Passes the current profile, which is null when no project is open.
                home.UpdateItemsInProject(cdmProfile.Instance);
            }
            else
            {
                EnableEditMenu = false;
                EnableItemMenu = false;
            }
        }

        /// <summary>
        /// Disabling also clears OCR and Add Text File. Enabling leaves those two as they are, to
        /// be switched through EnableOcr and EnableAddTextFile.
        /// </summary>
        private void setItemCommandsEnabled(bool enable)
        {
            saveItemToolStripMenuItem.Enabled = enable;
            spellCheckToolStripMenuItem.Enabled = enable;
            replaceItemToolStripMenuItem.Enabled = enable;
            if (!enable)
            {
                EnableOcr = false;
                EnableAddTextFile = false;
            }
        }

        /// <summary>
        /// Home is handled apart from the rest. Other tabs turn Edit on and set Item by tab kind;
        /// item commands follow whether the tab holds an editor.
        /// </summary>
        private void tabControlMain_SelectedIndexChanged(object sender, EventArgs e)
        {
            TabPage page = tabControlMain.SelectedTab;
            if (page == tabPageHome)
            {
                homeTabActivated();
                return;
            }
            EnableEditMenu = true;
            // For example: on Find or Administration the Item menu is off; on the project tab or
            // an item tab it is on.
            EnableItemMenu = page == tabPageProject || getEditor(page) != null;
            setItemCommandsEnabled(getEditor(page) != null);
            // The spreadsheet reloads its view every time its tab is selected, then sets its own
            // menu commands.
            if (page == tabPageProject && workspace != null)
            {
                workspace.LoadView();
                workspace.ActivateMenusAndButtons();
            }
            else
            {
                // The spreadsheet's commands are off on the other tabs.
                EnableReplaceMultipleItems = EnableUploadForApproval = false;
            }
        }

        /// <summary>
        /// Does nothing while no project is open, because the tab is not in the control then.
        /// </summary>
        public void GotoProjectSpreadsheetTab()
        {
            if (tabControlMain.TabPages.Contains(tabPageProject))
            {
                tabControlMain.SelectedTab = tabPageProject;
            }
        }

        /// <summary>
        /// Same guard as GotoProjectSpreadsheetTab: without an open project the Find tab is absent
        /// and the call does nothing.
        /// </summary>
        public void gotoFindTab()
        {
            if (tabControlMain.TabPages.Contains(tabPageFind))
            {
                tabControlMain.SelectedTab = tabPageFind;
            }
        }

        /// <summary>
        /// With no project open, p_Find is null, so the results are dropped and the tab switch is a
        /// no-op.
        /// </summary>
        public void gotoFindTab(cdmQueryResultSet results)
        {
            if (p_Find != null)
            {
                p_Find.ShowResults(results);
            }
            gotoFindTab();
        }

        /// <summary>
        /// Opens (once) the administration tab and goes to its home page.
        /// </summary>
        public void LoadAdminTab()
        {
            // The frame and its tab are built only once and appended after every existing tab;
            // later calls reuse them.
            if (p_Administration == null)
            {
                p_Administration = new FrameAdministration();
                tabPageAdministration = new TabPage("Administration");
                tabControlMain.TabPages.Add(tabPageAdministration);
                hostFrame(p_Administration, tabPageAdministration);
            }
            // Every call navigates back to the administration home page, including calls for a tab
            // that already existed.
            p_Administration.GoTo(FrameAdministration.AdministrationURL.Home);
            tabControlMain.SelectedTab = tabPageAdministration;
        }

        /// <summary>
        /// Opens an item in its own tab, or selects the tab already editing it.
        /// </summary>
        public void LoadItemTab(cdmItem item)
        {
            // An existing tab is found by comparing its editor's MainItem with item using ==.
            TabPage page = getItemTab(item);
            if (page == null)
            {
                FrameSingleItemEditor editor = new FrameSingleItemEditor(item, cdmProfile.Instance);
                // A null or empty title gives a blank tab. Each & is doubled, so "A & B" becomes
                // "A && B".
                string title = string.IsNullOrEmpty(item.Title) ? string.Empty : item.Title.Replace("&", "&&");
                page = new TabPage(title);
                tabControlMain.TabPages.Add(page);
                // The page is added before the editor is hosted in it; new item tabs go at the
                // end.
                hostFrame(editor, page);
            }
            tabControlMain.SelectedTab = page;
        }

        /// <summary>
        /// Closes an item tab through its editor; false when the user cancelled and the tab stays.
        /// </summary>
        public bool CloseFrame(TabPage page, bool prompt)
        {
            // A null page, or one no longer in the control, counts as closed, so callers such as
            // CloseProject carry on.
            if (page == null || !tabControlMain.TabPages.Contains(page))
            {
                return true;
            }
            FrameSingleItemEditor editor = getEditor(page);
            // Only item tabs prompt. If editor.Close returns false the user cancelled and the page
            // is left as it was; other pages are closed without asking.
            if (editor != null && !editor.Close(prompt))
            {
                return false;
            }
            // The administration fields are cleared so that LoadAdminTab builds a fresh frame and
            // tab next time.
            if (page == tabPageAdministration)
            {
                p_Administration.Dispose();
                p_Administration = null;
                tabPageAdministration = null;
            }
            // The page is removed before it is disposed, and disposing it also disposes the frame
            // hosted inside it.
            tabControlMain.TabPages.Remove(page);
            page.Dispose();
            return true;
        }

        /// <summary>
        /// When no tab edits item, getItemTab returns null and the result is true.
        /// </summary>
        public bool CloseFrame(cdmItem item, bool prompt)
        {
            return CloseFrame(getItemTab(item), prompt);
        }

        /// <summary>
        /// Looks only at the page's direct children and returns the first FrameSingleItemEditor, or
        /// null.
        /// </summary>
        private static FrameSingleItemEditor getEditor(TabPage page)
        {
            if (page == null)
            {
                return null;
            }
            foreach (Control c in page.Controls)
            {
                if (c is FrameSingleItemEditor)
                {
                    return (FrameSingleItemEditor)c;
                }
            }
            return null;
        }

        /// <summary>
        /// Scans every tab in order. Home, Project, Find and Administration hold no editor and are
        /// skipped.
        /// </summary>
        private TabPage getItemTab(cdmItem item)
        {
            foreach (TabPage page in tabControlMain.TabPages)
            {
                FrameSingleItemEditor editor = getEditor(page);
                if (editor != null && editor.MainItem == item)
                {
                    return page;
                }
            }
            return null;
        }

        /// <summary>
        /// Null unless the selected tab is an item tab.
        /// </summary>
        private FrameSingleItemEditor activeEditor
        {
            get { return getEditor(tabControlMain.SelectedTab); }
        }

        /// <summary>
        /// The project spreadsheet when its tab is the selected one.
        /// </summary>
        private FrameWorkspace activeWorkspace
        {
            get { return tabControlMain.SelectedTab == tabPageProject ? workspace : null; }
        }

        #endregion

        #region Project jobs

        /// <summary>
        /// Creates a project for coll, or when coll is null first asks for a server and account
        /// and a collection on it. The new project is opened.
        /// </summary>
        public void CreateNewProject(cdmCollection coll)
        {
            // The wizard is a small state machine. Starting with a collection skips straight to
            // naming; Back moves one step earlier.
            cdmServer server = coll == null ? null : coll.server;
            // 0 = server and login, 1 = choose collection, 2 = name and sharing.
            int step = coll == null ? 0 : 2;
            WizardNameandShareProject nameWizard = null;
            // The loop ends only when the naming step is accepted; every other way out returns
            // with nothing created.
            while (nameWizard == null)
            {
                if (0 == step)
                {
                    using (DialogServerLogin login = new DialogServerLogin())
                    {
                        if (DialogResult.OK != login.ShowDialog(this))
                        {
                            return;
                        }
                        server = login.Server;
                    }
                    step = 1;
                }
                else if (1 == step)
                {
                    // The dialog's own return value is ignored; the decision comes from
                    // WizardResult.
                    using (WizardChooseCollection chooser = new WizardChooseCollection(server))
                    {
                        chooser.ShowDialog(this);
                        if (WizardTemplate.WizardResultType.Back == chooser.WizardResult)
                        {
                            step = 0;
                            continue;
                        }
                        // Any result other than Next or Ok, or no chosen collection, cancels the
                        // whole job.
                        if (!isForward(chooser.WizardResult) || chooser.Collection == null)
                        {
                            return;
                        }
                        coll = chooser.Collection;
                    }
                    step = 2;
                }
                else
                {
                    // Not in a using block, because an accepted wizard must outlive the loop; on
                    // Back or cancel it is disposed here by hand.
                    WizardNameandShareProject wizard = new WizardNameandShareProject(coll);
                    wizard.ShowDialog(this);
                    if (WizardTemplate.WizardResultType.Back == wizard.WizardResult)
                    {
                        wizard.Dispose();
                        step = 1;
                        continue;
                    }
                    if (!isForward(wizard.WizardResult))
                    {
                        wizard.Dispose();
                        return;
                    }
                    nameWizard = wizard;
                }
            }

            // Disposes the naming wizard on every path out of this block, including the early
            // returns.
            using (nameWizard)
            {
                Cursor = Cursors.WaitCursor;
                try
                {
                    // The new profile's templates and search columns are built from the fields.
                    fetchMetadataFields(coll);
                }
                catch (Exception ex) when (ex is WebException || ex is XmlException)
                {
                    Cursor = Cursors.Default;
                    // Web failures are turned into a readable message by CONTENTdmWebAccess; XML
                    // failures show their own text.
                    SOLRINORMessageBox.ShowError(ex is WebException
                        ? CONTENTdmWebAccess.GetWebExceptionErrorMessage((WebException)ex) : ex.Message);
                    return;
                }
                Cursor = Cursors.Default;
                // The current project is closed only after the fields were fetched, so a server
                // failure leaves it open. If the user cancels while closing, nothing is created.
                if (!CloseProject(true, false))
                {
                    return;
                }
                Cursor = Cursors.WaitCursor;
                try
                {
                    // A shared project also needs the location the wizard collected; a local one
                    // needs only the collection and name.
                    if (nameWizard.Shared)
                    {
                        cdmProfile.CreateNewSharedProfile(coll, nameWizard.SharedLocation, nameWizard.ProjectName);
                    }
                    else
                    {
                        cdmProfile.CreateNewLocalProfile(coll, nameWizard.ProjectName);
                    }
                }
                catch (Exception ex) when (ex is ApplicationException || ex is IOException
                                           || ex is UnauthorizedAccessException || ex is ArgumentException
                                           || ex is WebException)
                {
                    Cursor = Cursors.Default;
                    SOLRINORMessageBox.ShowError(ex.Message);
                    // A failure after the profile was made (e.g. its spelling lists) leaves it open.
                    if (cdmProfile.Instance == null)
                    {
                        setHomeFrame(delegate { return new FrameHomeNew(this); });
                        return;
                    }
                }
                Cursor = Cursors.Default;
            }
            // projectOpened reads cdmProfile.Instance, which the create calls above are left to
            // set; it is also reached when a create error left a profile open.
            projectOpened();
        }

        /// <summary>
        /// Reads the collection's field list from the server (blocking).
        /// </summary>
        private static void fetchMetadataFields(cdmCollection coll)
        {
            // Starts the fetch with no callback and then waits in EndFetchMetadataFields, so the
            // caller is blocked until the fields arrive or the fetch fails.
            IAsyncResult result = coll.BeginFetchMetadataFields(null);
            coll.EndFetchMetadataFields(result);
        }

        private static bool isForward(WizardTemplate.WizardResultType result)
        {
            // Next and Ok both count as moving forward; Back is checked separately, and any other
            // result stops the job.
            return WizardTemplate.WizardResultType.Next == result || WizardTemplate.WizardResultType.Ok == result;
        }

        /// <summary>
        /// Lets the user pick a project from the ones recorded for each server and collection.
        /// </summary>
        public void OpenExistingProjectDialog()
        {
            // Without any recorded server the dialog is not shown, and an error is reported
            // instead.
            Uri[] servers = cdmOptionsGlobal.Instance.GetServerURLHistory();
            if (servers == null || servers.Length == 0)
            {
                SOLRINORMessageBox.ShowError(ErrorMessages.NoExistingProjects);
                return;
            }
            ProfileInformation selected = null;
            using (DialogOpenExistingProject dialog = new DialogOpenExistingProject())
            {
                // Cancelling leaves the current project open and untouched.
                if (DialogResult.OK == dialog.ShowDialog(this))
                {
                    selected = dialog.SelectedProfile;
                }
            }
            if (selected != null)
            {
                OpenExistingProject(selected);
            }
        }

        /// <summary>
        /// Opens the project an MRU entry names: the collection comes from the registry record of
        /// that server, the project from the collection's project list.
        /// </summary>
        public void OpenExistingProject(cdmOptionsGlobal.MRUProfileInformation mru)
        {
            cdmServer server = null;
            cdmCollection coll;
            ProfileInformation found = null;
            string error = null;
            try
            {
                // Each part that can fail is inside the try, and the catch below turns those
                // errors into the message for the error home. If the server cannot be built,
                // server stays null.
                server = new cdmServer(mru.ServerUrl);
                coll = new cdmCollection(server);
                coll.CollectionAlias = mru.CollectionAlias;
                // Does not stop at the first match: the last registry entry with the alias sets
                // the name, and with none the name stays unset for the other overload to fill in.
                foreach (cdmOptionsGlobal.CollectionInfo info in cdmOptionsGlobal.GetCollections(mru.ServerUrl))
                {
                    if (info.CollectionAlias == mru.CollectionAlias)
                    {
                        coll.CollectionName = info.CollectionName;
                    }
                }
                ProfileInformation[] profiles = coll.GetCollectionProfiles();
                if (profiles != null)
                {
                    foreach (ProfileInformation pi in profiles)
                    {
                        // Names are compared ignoring case; when several match, the last one wins.
                        if (string.Equals(pi.ProfileName, mru.ProfileName, StringComparison.OrdinalIgnoreCase))
                        {
                            found = pi;
                        }
                    }
                }
                if (found == null)
                {
                    error = ErrorMessages.KeyDoesNotExist;
                }
            }
            catch (Exception ex) when (ex is UriFormatException || ex is NullReferenceException
                                       || ex is IOException || ex is System.Security.SecurityException)
            {
                error = ex.Message;
            }

            // On failure the project is still closed before the error home appears, so the user is
            // left with either the error frame (which carries mru for a retry) or the project that
            // was open if they cancel closing.
            if (found == null)
            {
                if (!CloseProject(true, false))
                {
                    return;
                }
                setHomeFrame(delegate
                {
                    return new FrameHomeError(error, null, server, mru.ProfileName, mru.CollectionAlias, mru);
                });
                return;
            }
            OpenExistingProject(found);
        }

        /// <summary>
        /// Closes the current project and opens profileInfo; a failure shows FrameHomeError with
        /// a retry of the same project.
        /// </summary>
        public void OpenExistingProject(ProfileInformation profileInfo)
        {
            // The current project is closed first, so if this open fails, the user ends up at the
            // error home rather than back in the old project.
            if (!CloseProject(true, false))
            {
                return;
            }
            Cursor = Cursors.WaitCursor;
            try
            {
                // The account stored with the project is the one its collection is read with.
                if (!string.IsNullOrEmpty(profileInfo.Username) && !string.IsNullOrEmpty(profileInfo.Password))
                {
                    profileInfo.ProfileCollection.server.SetCredentials(profileInfo.Username, cdmOptionsGlobal.Decrypt(profileInfo.Password));
                }
                cdmCollection coll = profileInfo.ProfileCollection;
                // The server's collection list gives the home page the other collections, and the
                // name when none is recorded.
                cdmServer server = coll.server;
                // A blocking call: the server's collection list must be loaded before
                // GetCollection below can be asked.
                server.EndGetCollectionInfo(server.BeginGetCollectionInfo(null));
                if (string.IsNullOrEmpty(coll.CollectionName))
                {
                    // If the server does not know the alias, the alias itself becomes the name;
                    // for example, alias "abc" gives the name "abc".
                    cdmCollection named = server.GetCollection(coll.CollectionAlias);
                    coll.CollectionName = named == null ? coll.CollectionAlias : named.CollectionName;
                }
                fetchMetadataFields(coll);
                // Fields are fetched before the profile is loaded, the same order CreateNewProject
                // uses.
                cdmProfile.LoadProfile(profileInfo);
            }
            catch (Exception ex) when (ex is InvalidOperationException || ex is XmlException
                                       || ex is IOException || ex is UnauthorizedAccessException
                                       || ex is TypeInitializationException || ex is ApplicationException
                                       || ex is WebException || ex is ArgumentException)
            {
                Trace.WriteLineIf(tsFormParent.TraceError, string.Format("FormParent::OpenExistingProject {0}", ex.Message));
                Cursor = Cursors.Default;
                // The error home falls back to the alias when the collection has no name.
                string collectionName = profileInfo.ProfileCollection.CollectionName;
                if (string.IsNullOrEmpty(collectionName))
                {
                    collectionName = profileInfo.ProfileCollection.CollectionAlias;
                }
                // Web errors get the readable text. Others show their message plus any inner
                // message, for example "Could not load. Access denied."
                string message = ex is WebException ? CONTENTdmWebAccess.GetWebExceptionErrorMessage((WebException)ex)
                                 : ex.InnerException == null ? ex.Message : ex.Message + " " + ex.InnerException.Message;
                // The MRU record built from profileInfo gives FrameHomeError what it needs to
                // retry this same project.
                cdmOptionsGlobal.MRUProfileInformation mru = new cdmOptionsGlobal.MRUProfileInformation(profileInfo);
                setHomeFrame(delegate
                {
                    return new FrameHomeError(message, null, profileInfo.ProfileCollection.server,
                                              profileInfo.ProfileName, collectionName, mru);
                });
                return;
            }
            Cursor = Cursors.Default;
            projectOpened();
        }

        /// <summary>
        /// Opens a shared project (its profileInformation.xml) or imports an exported one (its
        /// ExportFileInfo.xml) into the local projects, then opens it.
        /// </summary>
        public void OpenSharedProject()
        {
            string file;
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                // The first filter shows only the two recognised information files; the second
                // lets any XML file be picked.
                dialog.Filter = "Project information (profileInformation.xml;ExportFileInfo.xml)|profileInformation.xml;ExportFileInfo.xml|XML files (*.xml)|*.xml";
                dialog.CheckFileExists = true;
                if (DialogResult.OK != dialog.ShowDialog(this))
                {
                    return;
                }
                file = dialog.FileName;
            }
            // Only an accepted dialog reaches the import; cancelling returns with the current
            // project untouched.
            OpenSharedProject(file);
        }

        /// <summary>
        /// Opens the shared project or imports the exported one whose information file is file.
        /// </summary>
        public void OpenSharedProject(string file)
        {
            // The mode is chosen by file name alone, ignoring case, so "exportfileinfo.xml" is
            // treated as an export.
            bool exported = string.Equals(Path.GetFileName(file), "ExportFileInfo.xml", StringComparison.OrdinalIgnoreCase);

            // Credentials start empty and are filled only after the server answers 401 and the
            // user logs in.
            string user = null;
            string pass = null;
            ProfileInformation pi = null;
            // The loop repeats only after a 401 followed by a successful login; every other
            // outcome either sets pi or returns.
            while (pi == null)
            {
                Cursor = Cursors.WaitCursor;
                try
                {
                    if (exported)
                    {
                        string directory = Path.GetDirectoryName(file);
                        // The exported project is first imported under its own name and then
                        // looked up again among the collection's local projects.
                        ProfileInformation exportInfo = cdmProfile.GetExportedProfileInformation(directory, false, user, pass);
                        cdmProfile.ImportProfile(directory, exportInfo.ProfileName, exportInfo);
                        foreach (ProfileInformation local in exportInfo.ProfileCollection.GetCollectionProfiles())
                        {
                            // Unlike the MRU lookup, this comparison is case-sensitive.
                            if (local.ProfileName == exportInfo.ProfileName)
                            {
                                pi = local;
                            }
                        }
                        if (pi == null)
                        {
                            // Thrown so that the catch below reports the missing project in the
                            // same way as other import errors.
                            throw new ProfileException(ErrorMessages.KeyDoesNotExist);
                        }
                    }
                    else
                    {
                        pi = cdmProfile.ImportSharedProfile(file, user, pass);
                    }
                }
                catch (WebException ex)
                {
                    Cursor = Cursors.Default;
                    HttpWebResponse response = ex.Response as HttpWebResponse;
                    if (response != null && HttpStatusCode.Unauthorized == response.StatusCode)
                    {
                        // The server wants an account: ask for one and try again.
                        using (DialogServerLogin login = new DialogServerLogin(response.ResponseUri.GetLeftPart(UriPartial.Authority) + "/"))
                        {
                            if (DialogResult.OK != login.ShowDialog(this))
                            {
                                return;
                            }
                            user = login.UserName;
                            pass = login.Password;
                        }
                        // Retries the import with the new account; the finally block resets the
                        // cursor first.
                        continue;
                    }
                    SOLRINORMessageBox.ShowError(CONTENTdmWebAccess.GetWebExceptionErrorMessage(ex));
                    return;
                }
                catch (Exception ex) when (ex is ProfileException || ex is IOException || ex is XmlException
                                           || ex is UnauthorizedAccessException || ex is ArgumentException
                                           || ex is FormatException || ex is ApplicationException)
                {
                    Cursor = Cursors.Default;
                    SOLRINORMessageBox.ShowError(ex.Message);
                    return;
                }
                finally
                {
                    // Runs on every exit from the try, including the returns and the continue
                    // above.
                    Cursor = Cursors.Default;
                }
            }
            // The current project is closed only here, inside OpenExistingProject, after the
            // import has succeeded.
            OpenExistingProject(pi);
        }

        /// <summary>
        /// Closes the open project: item tabs first (asking to save when prompt), then the
        /// project frames and the profile. False when the user cancelled.
        /// </summary>
        internal bool CloseProject(bool prompt, bool showClosedHome)
        {
            // The pages are copied first because CloseFrame removes them from the collection, and
            // changing a collection while iterating it in foreach throws.
            TabPage[] pages = new TabPage[tabControlMain.TabPages.Count];
            for (int i = 0; i < pages.Length; i++)
            {
                pages[i] = tabControlMain.TabPages[i];
            }
            foreach (TabPage page in pages)
            {
                // Only item tabs are closed here. The first cancel stops the whole job, leaving
                // the tabs closed so far gone and the profile still open.
                if (getEditor(page) != null && !CloseFrame(page, prompt))
                {
                    return false;
                }
            }
            if (tabPageAdministration != null)
            {
                // The administration tab has no editor, so closing it never prompts; the result is
                // not needed.
                CloseFrame(tabPageAdministration, false);
            }
            if (workspace != null)
            {
                workspace.Dispose();
                workspace = null;
            }
            if (p_Find != null)
            {
                p_Find.Dispose();
                p_Find = null;
            }
            // Removing a page that is not in the control does nothing, so this is safe when no
            // project was open.
            tabControlMain.TabPages.Remove(tabPageProject);
            tabControlMain.TabPages.Remove(tabPageFind);

            // Remembered before the profile is dropped, so the closed-project home is shown only
            // if a project was really open.
            bool wasOpen = cdmProfile.Instance != null;
            if (wasOpen)
            {
                cdmProfile.Instance.Dispose();
                cdmProfile.Instance = null;
            }
            Text = Application.ProductName;
            closeProjectToolStripMenuItem.Enabled = false;
            projectSettingsToolStripMenuItem.Enabled = false;
            importEadToolStripMenuItem.Enabled = false;
            // Callers that pass false go on to show their own home frame.
            if (showClosedHome && wasOpen)
            {
                setHomeFrame(delegate { return new FrameHomeClose(); });
            }
            return true;
        }

        /// <summary>
        /// Puts up the frames of the project that cdmProfile.Instance now holds.
        /// </summary>
        private void projectOpened()
        {
            // Assumes a profile has just been created or loaded; every caller reaches this only
            // after that succeeded.
            cdmProfile profile = cdmProfile.Instance;
            Text = string.Format("{0} - {1}", profile.ProfileName, Application.ProductName);

            // Inserted at fixed positions right after Home, ahead of any administration tab that
            // is still open.
            tabControlMain.TabPages.Insert(1, tabPageProject);
            tabControlMain.TabPages.Insert(2, tabPageFind);
            // Fresh frames are made each time, because CloseProject disposed the previous ones.
            workspace = new FrameWorkspace();
            hostFrame(workspace, tabPageProject);
            workspace.LoadView();
            p_Find = new FrameFind();
            hostFrame(p_Find, tabPageFind);

            closeProjectToolStripMenuItem.Enabled = true;
            projectSettingsToolStripMenuItem.Enabled = true;
            importEadToolStripMenuItem.Enabled = true;
            // Hosting the FrameHome selects the Home tab last, so the menus end up in their Home
            // state.
            setHomeFrame(delegate { return new FrameHome(this); });
        }

        /// <summary>
        /// base raises FormClosing first; if a handler already cancelled, the project is left
        /// alone. Otherwise a cancel while closing keeps the window open.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (!e.Cancel && !CloseProject(true, false))
            {
                e.Cancel = true;
            }
        }

        #endregion

        #region Menu handlers

        private void newProjectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateNewProject(null);
        }

        private void openProjectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenExistingProjectDialog();
        }

        private void openSharedProjectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenSharedProject();
        }

        /// <summary>
        /// Passing true shows the closed-project home, but only if a project was actually open.
        /// </summary>
        private void closeProjectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CloseProject(true, true);
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Goes through OnFormClosing, so unsaved items are prompted for before the window
            // exits.
            Close();
        }

        /// <summary>
        /// The focused control inside the active tab (the grid's editing box while a cell is
        /// being edited).
        /// </summary>
        private Control focusedControl
        {
            // Walks down through nested containers (the form, a hosted frame, any user control) to
            // the innermost active control; the walk ends at a non-container such as a text box.
            get
            {
                Control c = ActiveControl;
                while (c is ContainerControl && ((ContainerControl)c).ActiveControl != null)
                {
                    c = ((ContainerControl)c).ActiveControl;
                }
                return c;
            }
        }

        /// <summary>
        /// The spreadsheet takes the command whenever its tab is selected; otherwise only a focused
        /// text box reacts, and anything else does nothing.
        /// </summary>
        private void cutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (activeWorkspace != null)
            {
                activeWorkspace.Cut();
                return;
            }
            TextBoxBase box = focusedControl as TextBoxBase;
            if (box != null)
            {
                box.Cut();
            }
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (activeWorkspace != null)
            {
                activeWorkspace.Copy();
                return;
            }
            // Besides text boxes, copy also handles a focused grid that has at least one selected
            // cell.
            Control c = focusedControl;
            if (c is TextBoxBase)
            {
                ((TextBoxBase)c).Copy();
            }
            else if (c is DataGridView && ((DataGridView)c).GetCellCount(DataGridViewElementStates.Selected) > 0)
            {
                // The one-argument SetDataObject does not ask the clipboard to keep the data once
                // the application exits.
                Clipboard.SetDataObject(((DataGridView)c).GetClipboardContent());
            }
        }

        private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (activeWorkspace != null)
            {
                activeWorkspace.Paste();
                return;
            }
            TextBoxBase box = focusedControl as TextBoxBase;
            if (box != null)
            {
                box.Paste();
            }
        }

        private void fillToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The spreadsheet is the only frame that enables this command.
            if (activeWorkspace != null)
            {
                activeWorkspace.FillSelectedCells();
            }
        }

        private void findAndReplaceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (activeWorkspace != null)
            {
                activeWorkspace.FindAndReplace();
            }
        }

        /// <summary>
        /// Item commands reach the selected tab's editor; on any other tab activeEditor is null and
        /// the click does nothing.
        /// </summary>
        private void saveItemToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (activeEditor != null)
            {
                activeEditor.SaveItems();
            }
        }

        private void spellCheckToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (activeEditor != null)
            {
                activeEditor.SpellCheckItem();
            }
        }

        private void ocrToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (activeEditor != null)
            {
                activeEditor.OcrItem();
            }
        }

        private void addTextFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (activeEditor != null)
            {
                activeEditor.AddTextFile();
            }
        }

        private void replaceItemToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (activeEditor != null)
            {
                activeEditor.ReplaceItem();
            }
        }

        private void replaceMultipleItemsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (activeWorkspace != null)
            {
                activeWorkspace.ReplaceMultipleItems();
            }
        }

        private void uploadForApprovalToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Uses workspace rather than activeWorkspace, so it acts whenever a project is open,
            // whichever tab is selected.
            if (workspace != null)
            {
                workspace.UploadSelectedItemsForApproval();
            }
        }

        private void importEadToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The wizard is disposed as soon as StartWizard returns.
            using (cdmBatchAddEAD wizard = new cdmBatchAddEAD(cdmProfile.Instance, this))
            {
                wizard.StartWizard();
            }
            // The spreadsheet is reloaded and shown whatever the wizard's outcome. workspace is
            // set here, because this command is enabled only between projectOpened and
            // CloseProject.
            workspace.LoadView();
            GotoProjectSpreadsheetTab();
        }

        private void projectSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // An ApplicationException from building or showing the dialog is reported instead of
            // escaping the click.
            try
            {
                using (DialogProjectSettings dialog = new DialogProjectSettings())
                {
                    dialog.ShowDialog(this);
                }
            }
            catch (ApplicationException ex)
            {
                SOLRINORMessageBox.ShowError(ex.Message);
            }
        }

        private void uploadManagerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Flips the current visibility; before OnLoad, IsUploadManagerVisible is false, so the
            // first click asks to show the pane.
            ShowUploadManager(!IsUploadManagerVisible);
        }

        private void checkForUpdatesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // CheckOnClick has already flipped Checked before Click is raised, so the new state is
            // stored and saved at once.
            cdmOptionsGlobal.Instance.CheckForUpdates = checkForUpdatesToolStripMenuItem.Checked;
            cdmOptionsGlobal.Instance.SaveUserGlobalOptions();
        }

        #endregion

        /// <summary>
        /// Top-level menus pass a null handler and only open their drop-downs.
        /// </summary>
        private static ToolStripMenuItem menuItem(string text, EventHandler click)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text);
            if (click != null)
            {
                item.Click += click;
            }
            return item;
        }

        /// <summary>
        /// The layout is built by hand. Only the File and Tools menus start usable; Edit, Item,
        /// Close Project, Project Settings and every item command start disabled until a project or
        /// tab enables them. Project and Find pages are created but not added, so only Home is
        /// present. The tab control is added before the menu strip, so the strip takes the top edge
        /// and the tabs fill what is left. Opening Tools rereads the update setting.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();

            newProjectToolStripMenuItem = menuItem("&New Project...", newProjectToolStripMenuItem_Click);
            openProjectToolStripMenuItem = menuItem("&Open Project...", openProjectToolStripMenuItem_Click);
            openSharedProjectToolStripMenuItem = menuItem("Open &Shared Project...", openSharedProjectToolStripMenuItem_Click);
            closeProjectToolStripMenuItem = menuItem("&Close Project", closeProjectToolStripMenuItem_Click);
            closeProjectToolStripMenuItem.Enabled = false;
            exitToolStripMenuItem = menuItem("E&xit", exitToolStripMenuItem_Click);
            fileToolStripMenuItem = menuItem("&File", null);
            fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                newProjectToolStripMenuItem, openProjectToolStripMenuItem, openSharedProjectToolStripMenuItem,
                closeProjectToolStripMenuItem, new ToolStripSeparator(), exitToolStripMenuItem });

            cutToolStripMenuItem = menuItem("Cu&t", cutToolStripMenuItem_Click);
            cutToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.X;
            copyToolStripMenuItem = menuItem("&Copy", copyToolStripMenuItem_Click);
            copyToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.C;
            pasteToolStripMenuItem = menuItem("&Paste", pasteToolStripMenuItem_Click);
            pasteToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.V;
            fillToolStripMenuItem = menuItem("&Fill", fillToolStripMenuItem_Click);
            findAndReplaceToolStripMenuItem = menuItem("Find and &Replace...", findAndReplaceToolStripMenuItem_Click);
            findAndReplaceToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.H;
            cutToolStripMenuItem.Enabled = copyToolStripMenuItem.Enabled = pasteToolStripMenuItem.Enabled = false;
            fillToolStripMenuItem.Enabled = false;
            editToolStripMenuItem = menuItem("&Edit", null);
            editToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                cutToolStripMenuItem, copyToolStripMenuItem, pasteToolStripMenuItem,
                new ToolStripSeparator(), fillToolStripMenuItem, findAndReplaceToolStripMenuItem });
            editToolStripMenuItem.Enabled = false;

            saveItemToolStripMenuItem = menuItem("&Save", saveItemToolStripMenuItem_Click);
            saveItemToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.S;
            spellCheckToolStripMenuItem = menuItem("Spell C&heck", spellCheckToolStripMenuItem_Click);
            spellCheckToolStripMenuItem.ShortcutKeys = Keys.F7;
            ocrToolStripMenuItem = menuItem("&OCR", ocrToolStripMenuItem_Click);
            addTextFileToolStripMenuItem = menuItem("Add &Text File...", addTextFileToolStripMenuItem_Click);
            replaceItemToolStripMenuItem = menuItem("&Replace Item...", replaceItemToolStripMenuItem_Click);
            replaceMultipleItemsToolStripMenuItem = menuItem("Replace &Multiple Items...", replaceMultipleItemsToolStripMenuItem_Click);
            uploadForApprovalToolStripMenuItem = menuItem("&Upload for Approval", uploadForApprovalToolStripMenuItem_Click);
            importEadToolStripMenuItem = menuItem("Import &EAD Finding Aid...", importEadToolStripMenuItem_Click);
            saveItemToolStripMenuItem.Enabled = spellCheckToolStripMenuItem.Enabled = ocrToolStripMenuItem.Enabled = false;
            addTextFileToolStripMenuItem.Enabled = replaceItemToolStripMenuItem.Enabled = false;
            replaceMultipleItemsToolStripMenuItem.Enabled = uploadForApprovalToolStripMenuItem.Enabled = false;
            importEadToolStripMenuItem.Enabled = false;
            itemToolStripMenuItem = menuItem("&Item", null);
            itemToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                saveItemToolStripMenuItem, spellCheckToolStripMenuItem, ocrToolStripMenuItem,
                addTextFileToolStripMenuItem, replaceItemToolStripMenuItem, new ToolStripSeparator(),
                replaceMultipleItemsToolStripMenuItem, uploadForApprovalToolStripMenuItem, importEadToolStripMenuItem });
            itemToolStripMenuItem.Enabled = false;

            projectSettingsToolStripMenuItem = menuItem("&Project Settings...", projectSettingsToolStripMenuItem_Click);
            projectSettingsToolStripMenuItem.Enabled = false;
            uploadManagerToolStripMenuItem = menuItem("&Upload Manager", uploadManagerToolStripMenuItem_Click);
            checkForUpdatesToolStripMenuItem = menuItem("&Check for Updates at Start-up", checkForUpdatesToolStripMenuItem_Click);
            checkForUpdatesToolStripMenuItem.CheckOnClick = true;
            checkForUpdatesToolStripMenuItem.Checked = cdmOptionsGlobal.Instance.CheckForUpdates;
            toolsToolStripMenuItem = menuItem("&Tools", null);
            // The update dialog may have changed the setting since the menu was made.
            toolsToolStripMenuItem.DropDownOpening += delegate { checkForUpdatesToolStripMenuItem.Checked = cdmOptionsGlobal.Instance.CheckForUpdates; };
            toolsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                projectSettingsToolStripMenuItem, uploadManagerToolStripMenuItem,
                new ToolStripSeparator(), checkForUpdatesToolStripMenuItem });

            menuStripMain = new MenuStrip();
            menuStripMain.Name = "menuStripMain";
            menuStripMain.Items.AddRange(new ToolStripItem[] {
                fileToolStripMenuItem, editToolStripMenuItem, itemToolStripMenuItem, toolsToolStripMenuItem });

            tabPageHome = new TabPage("Home");
            tabPageHome.Name = "tabPageHome";
            tabPageProject = new TabPage("Project");
            tabPageProject.Name = "tabPageProject";
            tabPageFind = new TabPage("Find");
            tabPageFind.Name = "tabPageFind";

            tabControlMain = new TabControl();
            tabControlMain.Name = "tabControlMain";
            tabControlMain.Dock = DockStyle.Fill;
            tabControlMain.TabPages.Add(tabPageHome);
            tabControlMain.SelectedIndexChanged += tabControlMain_SelectedIndexChanged;

            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1000, 720);
            Controls.Add(tabControlMain);
            Controls.Add(menuStripMain);
            MainMenuStrip = menuStripMain;
            Name = "FormParent";
            StartPosition = FormStartPosition.CenterScreen;
            Text = Application.ProductName;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
