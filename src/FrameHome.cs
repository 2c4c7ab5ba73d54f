/*
 * Builds the home page shown while a project is open: a collection summary with the open project's
 * details, a list of the server's other collections and their projects, help links, an embedded
 * community frame and a live upload status box. When the form is first shown, ProfileOpened
 * rebuilds the side task pane, starts two asynchronous collection requests and redraws both lists.
 * The request callbacks wait for the window handle and then hand their label updates to the UI
 * thread with BeginInvoke. Layout is worked out by hand: panel heights follow their content, and
 * row 0 of tableLayoutPanelHome is sized to whichever side column reaches lower. Upload manager
 * events are marshalled the same way before any control is touched, and two show-all flags keep
 * the expand/collapse choices across reloads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Net;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ProjectClient.AutoUpdate;
using System.Reflection;
using System.Xml;
using JoesWindowsControls;
using CONTENTdm.Interfaces;
using System.Drawing.Text;


namespace SOLRINOR
{
    public partial class FrameHome : Form
    {    
        /// <summary>
        /// Gates the verbose trace lines written in OnUploadManagerUpdate; as with any TraceSwitch,
        /// its level is read from application configuration under the name "tsFrameHome".
        /// </summary>
        private static TraceSwitch tsFrameHome = new TraceSwitch("tsFrameHome", "");

        private const int LabelCollectionNameTopDefault = 11;
        private const int LinkLabelViewCollectionTopDefault = 79;
        private const int LabelCollectionDescriptionTopDefault = 46;
        private const int PanelOtherCollectionsTopDefault = 514;
        private const int PanelUploadManagerTopDefault = 102;
        private const int PanelSoftwareUpdatesTopDefault = 750;
        private const int PanelHelpTopDefault = 319;
        private const int PanelCommunityTopDefault = 534;
        private const int PanelCollectionInfoTopDefault = 102;

        /// <summary>
        /// Frame docked into the left pane of splitContainerHome. ProfileOpened disposes any
        /// earlier instance before creating a new one, so reopening a profile leaves only one frame
        /// in Panel1.
        /// </summary>
        private FrameHomeProjectOpen p_HomeTaskPane;
        private FormParent p_Parent;
        /// <summary>
        /// Container for the list of the current collection's other projects. LoadOtherProjects
        /// rebuilds it, and DisplayOtherProjects adds it to panelCollectionInfo or removes it
        /// again.
        /// </summary>
        private Panel panelOtherProjects;
        private TableLayoutPanel tablePanelOtherProjects;
        /// <summary>
        /// Expand state of the other-projects list, flipped by linkLabelOtherProjects and reapplied
        /// by ProfileOpened so a reopened profile keeps the user's choice.
        /// </summary>
        private bool p_ShowAllOtherProjects;
        /// <summary>
        /// Expand state of the other-collections list. When false, LoadOtherCollections looks at
        /// only the first two collections on the server.
        /// </summary>
        private bool p_ShowAllOtherCollections = false;

        /// <summary>
        /// Shared by every header Paint handler. With the 90 degree angle used there, the fill runs
        /// from GradientStart at the top of the header to GradientEnd at the bottom.
        /// </summary>
        public static Color GradientStart = Color.FromArgb(230, 236, 241);
        public static Color GradientEnd = Color.FromArgb(183, 221, 233);
        
        /// <summary>
        /// Compared case-insensitively with the trimmed nickname of each metadata field in
        /// testIfHaveReservedKeywords. The array order also fixes the order of the warning text,
        /// where the last entry is preceded by "and".
        /// </summary>
        private readonly string[] reservedKeywords = new string[]{"item", "parent", "child", "data", "previous", "next", "nodetreeversion"};

        /// <summary>
        /// Takes the system message-box font so the page text matches dialog text, then wires the
        /// parent's upload manager events. Those handlers check IsHandleCreated because events can
        /// fire before this form has a window.
        /// </summary>
        public FrameHome(FormParent par)
        {
            Font messageBoxFont = SystemFonts.MessageBoxFont;
            this.Font = new Font(messageBoxFont.Name, messageBoxFont.SizeInPoints, messageBoxFont.Style);

            p_Parent = par;
            // Controls exist only after this call, so every control tweak in the rest of the
            // constructor has to follow it.
            InitializeComponent();

            // Upload state changes feed OnUploadManagerUpdate, while show/hide of the upload
            // manager only repaints the header text through FrameHome_UploadManagerChangeState.
            p_Parent.UploadManager.OnUploadManagerStateChange += OnUploadManagerUpdate;
            p_Parent.OnUploadManagerChangeState += FrameHome_UploadManagerChangeState;

            labelOtherCollectionsOn.ForeColor = Color.FromArgb(69, 85, 96);
            labelOtherCollectionsOn.Font = new Font(messageBoxFont.Name, 9, FontStyle.Bold);

            // These assignments replace the images and font set by the designer code, so changing
            // the designer alone will not alter these three controls.
            linkLabelCreateProject.Image = global::SOLRINOR.Properties.Resources.new_16x16;
            linkLabelOtherProjects.Font = new Font(messageBoxFont.Name, messageBoxFont.Size, messageBoxFont.Style);
            linkLabelProjectSettings.Image = global::SOLRINOR.Properties.Resources.project_settings;

            labelUploadSizeOfLastBatch.ForeColor = FrameTemplate.GrayTextColor;
            // Needs the message-box font passed in because the headers are rebuilt from its family
            // name at a fixed 9 point bold.
            formatPanelLabels(messageBoxFont);
        }

        /// <summary>
        /// Gives the five section headers the same bold font and one shared height, then embeds the
        /// community frame. Only labelCollectionInfo's text is measured; the other headers copy its
        /// height.
        /// </summary>
        private void formatPanelLabels(Font sysFont)
        {

            labelCollectionInfo.Font = new Font(sysFont.Name, 9, FontStyle.Bold);
            labelUSC.Font = new Font(sysFont.Name, 9, FontStyle.Bold);
            labelUploadManager.Font = new Font(sysFont.Name, 9, FontStyle.Bold);
            labelOtherCollections.Font = new Font(sysFont.Name, 9, FontStyle.Bold);
            labelProjectName.Font = new Font(sysFont.Name, 9, FontStyle.Bold);

            // Reading Handle creates the window handle if it does not exist yet, so the form gets
            // its handle here, during construction.
            Graphics g = Graphics.FromHwnd(this.Handle);
            SizeF size = g.MeasureString(labelCollectionInfo.Text, labelCollectionInfo.Font);

            g.Dispose();
            // Height is the measured text height rounded to an int plus 5 pixels of margin; for
            // example a measured height of 14.6 becomes 15, giving a header 20 pixels tall.
            labelCollectionInfo.Height = Convert.ToInt32(size.Height) + 5;
            labelUSC.Height = labelCollectionInfo.Height;
            labelUploadManager.Height = labelCollectionInfo.Height;
            labelOtherCollections.Height = labelCollectionInfo.Height;
            labelProjectName.Height = labelCollectionInfo.Height;

            // A Form can only be placed inside another control once it is no longer top-level, so
            // TopLevel must be cleared before Parent is set to panelCommunity.
            FrameCommunity.Instance.TopLevel = false;
            FrameCommunity.Instance.Parent = panelCommunity;
            FrameCommunity.Instance.Dock = DockStyle.Fill;
            FrameCommunity.Instance.Show();
            // This height is only a first estimate; OnCommunityLoaded and FrameHome_Resize set it
            // again from PreferredHeight once the frame has content.
            panelCommunity.Height = FrameCommunity.Instance.PreferredHeight;
            labelUploadingNow.Font = new Font(sysFont.Name, labelUploadingNow.Font.Size,
                                              FontStyle.Bold);
            labelQueueStatus.Font = new Font(sysFont.Name, labelQueueStatus.Font.Size,
                                              FontStyle.Bold);
        }

        /// <summary>
        /// Turns off the main window's Edit and Item menus while the home page is active and puts
        /// keyboard focus on the create-project link.
        /// </summary>
        public void EnableItems()
        {
            var mainForm = FormParent.Instance;

            mainForm.EnableEditMenu = false;
            mainForm.EnableItemMenu = false;
            linkLabelCreateProject.Focus();
        }



        /// <summary>
        /// Refreshes everything tied to the open profile. Without a window handle it returns at
        /// once, since the callbacks and event handlers it sets up all depend on BeginInvoke;
        /// FrameHome_Shown calls it once the handle exists.
        /// </summary>
        public void ProfileOpened()
        {
            if (!IsHandleCreated)
                return;
            cdmProfile profile = cdmProfile.Instance;

            if (p_HomeTaskPane != null)
            {
                p_HomeTaskPane.Dispose();
                p_HomeTaskPane = null;
            }

            // Both requests finish through callbacks that block until the handle exists and then
            // update labels with BeginInvoke, so the labels keep their old text until the replies
            // arrive.
            profile.Collection.BeginGetCollectionInformation(
                UpdateCollectionInformation);

            profile.Collection.BeginGetCollectionDescription(
                UpdateCollectionDescription);

            // The new pane is sized from the split panels before it is docked with Fill, which
            // then lets it track Panel1's size.
            p_HomeTaskPane = new FrameHomeProjectOpen(p_Parent);
            p_HomeTaskPane.Height = splitContainerHome.Panel1.Height;
            p_HomeTaskPane.Width = splitContainerHome.Panel2.Width;
            p_HomeTaskPane.TopLevel = false;
            p_HomeTaskPane.Parent = splitContainerHome.Panel1;
            p_HomeTaskPane.Dock = System.Windows.Forms.DockStyle.Fill;
            p_HomeTaskPane.Show();

            // Sets the link text from whatever WebSiteUrl the server holds right now;
            // ServerInfoFetchedEventHandler rewrites the same text once server info has been
            // fetched.
            linkLabelViewCollection.Text = string.Format(
                Resources.ApplicationStrings.ViewCollection,
                profile.Collection.CollectionNameWithEscapedAmpersand,
                cdmProfile.Instance.Collection.server.WebSiteUrl);

            profile.Collection.server.ServerInfoFetchedEvent +=
                ServerInfoFetchedEventHandler;

            // Setting 1 shows whether the profile is shared or local, setting 2 its item count,
            // and setting 3 the logged-in user name.
            if (profile.ProfileType == cdmProfile.PROFILE_TYPE.shared)
                labelProjectSetting1.Text = Resources.ApplicationStrings.Shared;
            else
                labelProjectSetting1.Text = Resources.ApplicationStrings.Local;

            labelProjectName.Text = profile.ProfileNameWithEscapedAmpersand;
            UpdateItemsInProject(profile);

            labelProjectSetting3.Text = string.Format(
                Resources.ApplicationStrings.LoggedInUser,
                profile.Collection.server.UserName);

            // The order matters: DisplayOtherProjects moves panelOtherCollections, and
            // LoadOtherCollections then sizes the page row from that panel's new Bottom.
            DisplayOtherProjects(p_ShowAllOtherProjects);
            DisplayOtherCollections(p_ShowAllOtherCollections);

            // Asks the upload manager to raise its state event straight away, so the upload box
            // shows the current state instead of waiting for the next real change.
            FormParent.Instance.UploadManager.ForceUploadManagerStateChangeEvent();
            
        }

        #region Community and Other Collection implementation

        /// <summary>
        /// Called once the community frame has its content. Resizes its panel and sets row 0 to the
        /// lower of the two side panels' bottoms plus 25 pixels; for example, a community bottom of
        /// 600 and an other-collections bottom of 700 give a row height of 725.
        /// </summary>
        public void OnCommunityLoaded()
        {
            panelCommunity.Height = FrameCommunity.Instance.PreferredHeight;

            if (panelCommunity.Bottom < panelOtherCollections.Bottom)
                tableLayoutPanelHome.RowStyles[0] =
                            new RowStyle(SizeType.Absolute,
                                         panelOtherCollections.Bottom + 25);
            else
                tableLayoutPanelHome.RowStyles[0] =
                            new RowStyle(SizeType.Absolute,
                                         panelCommunity.Bottom + 25);
        }

        #endregion

        public void UpdateItemsInProject(cdmProfile profile)
        {
            // Shows the profile's item count in project setting 2; it can be called again whenever
            // that count changes.
            labelProjectSetting2.Text = profile.ItemCount.ToString();
        }

        /// <summary>
        /// Rebuilds the other-collections table from scratch: one panel per server collection other
        /// than the current one, each holding the collection name and a link for each of its
        /// projects. The cap of 2 applies to server positions, not to shown panels, so when the
        /// current collection is among the first two, the collapsed view shows only one.
        /// </summary>
        public void LoadOtherCollections(bool showAll)
        {
            List<Panel> listPanel = new List<Panel>();

            // Scrolls the page table back to the collection info panel before the rows below are
            // cleared and rebuilt.
            tableLayoutPanelHome.ScrollControlIntoView(panelCollectionInfo);

            // The "on" label names the server URL of the current collection, matching the
            // collections listed below it.
            labelOtherCollectionsOn.Text = string.Format(Resources.ApplicationStrings.CollectionsOn, cdmProfile.Instance.Collection.serverURL);

            // Link text and icon reflect the state being shown, so in the expanded state the link
            // offers to collapse.
            if (showAll)
            {
                this.linkLabelAllCollections.Text = Resources.ApplicationStrings.CollapseCollections;
                this.linkLabelAllCollections.Image = Properties.Resources.collapse;
            }
            else
            {
                this.linkLabelAllCollections.Text = Resources.ApplicationStrings.ExpandCollections;
                this.linkLabelAllCollections.Image = Properties.Resources.expand;
            }

            // Adjusting the joining of check and Title labe
            labelOtherCollectionsOn.Height = labelOtherCollectionsOn.PreferredHeight;
            // Resets the table to a single empty row; the row logic further down reuses that row
            // for the first panel instead of adding one.
            tableLayoutCollection.RowStyles.Clear();
            tableLayoutCollection.Controls.Clear();
            tableLayoutCollection.CellBorderStyle = TableLayoutPanelCellBorderStyle.None;
            tableLayoutCollection.RowCount = 1;
            Panel newPanel;
            LinkLabel newLinkLabel;
            LinkLabel newProfileLinkLabel;
            int topPos;
            int maxToDisplay = (int)cdmProfile.Instance.Collection.server.CollectionCount;

            // When collapsed, only server positions 0 and 1 are checked; with 5 collections on the
            // server, positions 2 to 4 are skipped entirely.
            if (!showAll)
            {
                if (maxToDisplay > 2)
                    maxToDisplay = 2;
            }

            cdmCollection newCollection;
            ProfileInformation[] profiles;
            int row = 0;
            int countRow = 0;
            for (uint i = 0; i < maxToDisplay; i++)
            {
                newCollection = cdmProfile.Instance.Collection.server.GetCollection(i);

                // The current collection is left out by its alias: a project opened from its
                // record holds a collection of its own, not the server list's instance.
                if (newCollection.CollectionAlias != cdmProfile.Instance.Collection.CollectionAlias)
                {
                    // Adding Panel to Table Layout
                    listPanel.Add(new Panel());
                    newPanel = listPanel[listPanel.Count - 1];

                    // 35 pixels is the height of a collection that has no projects; once a project
                    // link is added, the height follows that link's Bottom instead.
                    newPanel.Height = 35;
                    newPanel.BackColor = Color.White;
                    // The links are measured in the font they are shown in, before the panel joins the table.
                    newPanel.Font = tableLayoutCollection.Font;

                    newLinkLabel = new LinkLabel();
                    newLinkLabel.Padding = FormParent.PaddingIcons;
                    newLinkLabel.Image = global::SOLRINOR.Properties.Resources.collection;
                    newLinkLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
                    // An empty link area makes the collection name plain text with an icon; only
                    // the project links below it can be clicked.
                    newLinkLabel.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
                    newLinkLabel.AutoSize = true;
                    newLinkLabel.Text = newCollection.CollectionNameWithEscapedAmpersand;
                    newLinkLabel.Tag = newCollection;
                    newLinkLabel.Left = 10;
                    newLinkLabel.Top = 4;

                    newPanel.Controls.Add(newLinkLabel);

                    // topPos is the running bottom edge, so each project link is placed directly
                    // under the previous one, starting just below the collection name.
                    topPos = newLinkLabel.Bottom;

                    profiles = newCollection.GetCollectionProfiles();
                    if (profiles != null)
                    {
                        foreach (ProfileInformation profInfo in profiles)
                        {
                            countRow++;
                            newProfileLinkLabel = new LinkLabel();
                            newProfileLinkLabel.AutoSize = true;
                            // The visible prefix ">> " takes 3 characters, so the link area begins
                            // at 3 and spans the name; for a project named Maps the text is ">>
                            // Maps" and only "Maps" is clickable.
                            newProfileLinkLabel.Text = string.Format(">> {0}", profInfo.ProfileName).Replace("&", "&&");
                            newProfileLinkLabel.LinkArea = new LinkArea(3, profInfo.ProfileName.Length);
                            newProfileLinkLabel.Tag = profInfo;
                            // A click opens the project stored in Tag through
                            // linkLabelOpenAnotherProject_LinkClicked.
                            newProfileLinkLabel.LinkClicked += linkLabelOpenAnotherProject_LinkClicked;
                            newProfileLinkLabel.LinkBehavior = LinkBehavior.NeverUnderline;

                            newProfileLinkLabel.Left = 50;
                            newProfileLinkLabel.Top = topPos;
                            // Added first, the link takes the panel's font and its height with it.
                            newPanel.Controls.Add(newProfileLinkLabel);

                            topPos = newProfileLinkLabel.Bottom;
                            newPanel.Height = topPos;
                        }
                    }

                    row++;
                    // The first panel lands in the row left by the reset; each later panel first
                    // raises RowCount. The first panel therefore goes to row 0, and the second
                    // raises RowCount to 2 and goes to row 1.
                    if (tableLayoutCollection.RowStyles.Count == 0)
                    {
                        tableLayoutCollection.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                    }
                    else
                    {
                        tableLayoutCollection.RowCount = tableLayoutCollection.RowCount + 1;
                        tableLayoutCollection.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                    }
                    tableLayoutCollection.Controls.Add(newPanel, 0, tableLayoutCollection.RowCount - 1);
                    // Docking fills the AutoSize row, whose height comes from the panel height
                    // worked out above.
                    newPanel.Dock = System.Windows.Forms.DockStyle.Fill;
                }
                // Set on every pass, including passes that skip the current collection, so the
                // table height always matches its content.
                tableLayoutCollection.Height = tableLayoutCollection.PreferredSize.Height;
            }

            // The outer panel leaves room below the table for the expand link plus a 10 pixel
            // margin; a 200 pixel table bottom and a 20 pixel link give 230.
            panelOtherCollections.Height = tableLayoutCollection.Bottom + this.linkLabelAllCollections.Height + 10;

            // Same row sizing as OnCommunityLoaded: row 0 must reach 25 pixels past whichever side
            // column is taller.
            if (panelCommunity.Bottom < panelOtherCollections.Bottom)
                tableLayoutPanelHome.RowStyles[0] =
                        new RowStyle(SizeType.Absolute, panelOtherCollections.Bottom + 25);
            else
                tableLayoutPanelHome.RowStyles[0] =
                        new RowStyle(SizeType.Absolute, panelCommunity.Bottom + 25);
        }
        
        /// <summary>
        /// Builds a fresh panel with a one-column table listing the current collection's projects
        /// other than the open one. Each project gets a 27 pixel panel in a 29 pixel row; with
        /// three projects, one of them open, there are 2 rows and topl becomes 58. The panel is
        /// positioned here but only shown once DisplayOtherProjects adds it.
        /// </summary>
        public void LoadOtherProjects()
        {
            tablePanelOtherProjects = new TableLayoutPanel();
            ProfileInformation[] profiles = cdmProfile.Instance.Collection.GetCollectionProfiles();

            int rowi = 0;
            int topl = 0;

            tablePanelOtherProjects.ColumnStyles.Clear();
            tablePanelOtherProjects.ColumnCount = 1;
            tablePanelOtherProjects.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, (float)100));

            tablePanelOtherProjects.RowStyles.Clear();

            // Disposing the old panel also disposes the controls inside it, including the table
            // from the previous build.
            if (panelOtherProjects != null)
                panelOtherProjects.Dispose();

            panelOtherProjects = new Panel();

            panelOtherProjects.Name = "panelOtherProject";

            // A single profile can only be the open one, so the list and its expand link are both
            // hidden and the new panel stays empty.
            if (1 == profiles.Length)
            {
                panelOtherProjects.Visible = false;
                linkLabelOtherProjects.Visible = false;
                return;
            }
            else
            {
                panelOtherProjects.Visible = true;
                linkLabelOtherProjects.Visible = true;
            }

            Panel newPanel;

            foreach (ProfileInformation item in profiles)
            {
                // Projects are matched by name, so the open project is left out by name alone.
                if (item.ProfileName != cdmProfile.Instance.ProfileName)
                {
                    newPanel = new Panel();
                    LinkLabel newLinkLabel1 = new LinkLabel();
                    newPanel.BackColor = Color.FromArgb(226, 235, 240);
                    newPanel.Height = 27;
                    newLinkLabel1.Top = 2;
                    newLinkLabel1.Text = item.ProfileName;
                    newLinkLabel1.Tag = item;

                    newLinkLabel1.BackColor = Color.Transparent;
                    newLinkLabel1.AutoSize = false;
                    // Auto-size is switched off and the height fixed to the preferred height; Dock
                    // Fill then stretches the link across the row.
                    newLinkLabel1.Height = newLinkLabel1.PreferredHeight;
                    newLinkLabel1.LinkBehavior = LinkBehavior.NeverUnderline;

                    // RowCount grows by one per added project, and the panel goes into the newest
                    // row at index RowCount - 1.
                    tablePanelOtherProjects.RowCount = tablePanelOtherProjects.RowCount + 1;

                    newPanel.Controls.Add(newLinkLabel1);
                    newLinkLabel1.Dock = System.Windows.Forms.DockStyle.Fill;

                    // Hover uses the project-settings colours, whose restore colour matches the
                    // pale blue background of these panels.
                    newLinkLabel1.MouseEnter += linkLabelProjectSettings_MouseEnter;
                    newLinkLabel1.MouseLeave += linkLabelProjectSettings_MouseLeave;

                    topl += newPanel.Height + 2;
                    tablePanelOtherProjects.Height = topl;

                    tablePanelOtherProjects.RowStyles.Add(new RowStyle(SizeType.Absolute, newPanel.Height + 2));

                    tablePanelOtherProjects.Controls.Add(newPanel, 0, tablePanelOtherProjects.RowCount - 1);
                    newPanel.Dock = System.Windows.Forms.DockStyle.Fill;
                    newLinkLabel1.LinkClicked += linkLabelOpenAnotherProject_LinkClicked;

                    rowi++;
                }
            }

            // Placed directly under panelProjectInfo and matching its width; the anchors let it
            // widen with panelCollectionInfo once added there.
            panelOtherProjects.Top = panelProjectInfo.Bottom;
            panelOtherProjects.Left = panelProjectInfo.Left; 
            panelOtherProjects.Width = panelProjectInfo.Width;
            panelOtherProjects.Height = topl;
            panelOtherProjects.BackColor = Color.White;
            panelOtherProjects.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            panelOtherProjects.Controls.Add(tablePanelOtherProjects);
            tablePanelOtherProjects.Top = 2;
            tablePanelOtherProjects.Left = 4;
            tablePanelOtherProjects.Width = panelOtherProjects.Width - 8;
            tablePanelOtherProjects.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        }

        /// <summary>
        /// Shows or hides the other-projects panel and recomputes panelCollectionInfo's height. For
        /// example, with panelProjectInfo.Bottom 180 and panelCollectionInfo.Top 102, the collapsed
        /// height is 180 - 102 + 15 = 93, and a 58 pixel list gives 151 when expanded.
        /// </summary>
        private void DisplayOtherProjects(bool showAll)
        {
            if (showAll)
            {
                panelCollectionInfo.Controls.Add(panelOtherProjects);
                panelCollectionInfo.Height = panelProjectInfo.Bottom - panelCollectionInfo.Top + 15;
                panelCollectionInfo.Height = panelCollectionInfo.Height +
                                                panelOtherProjects.Height;

                linkLabelOtherProjects.Image = Properties.Resources.projectDetailsCollapse;
                linkLabelOtherProjects.Text = Resources.ApplicationStrings.FrameHomeCollapseOtherProjects;
                panelOtherProjects.Width = panelProjectInfo.Width;
            }
            else
            {
                linkLabelOtherProjects.Text = Resources.ApplicationStrings.FrameHomeOtherProjects;
                panelCollectionInfo.Controls.Remove(panelOtherProjects);
                panelCollectionInfo.Height = panelProjectInfo.Bottom - panelCollectionInfo.Top + 15;
                linkLabelOtherProjects.Image = Properties.Resources.projectDetailsExpand;
            }

            // Keeps the other-collections panel 9 pixels below collection info after the height
            // change; FrameHome_Resize uses a 23 pixel gap instead.
            panelOtherCollections.Top = panelCollectionInfo.Bottom + 9;
        }

        private void DisplayOtherCollections(bool showAll)
        {
            // Always a full rebuild through LoadOtherCollections, which also recomputes the page
            // row height.
            LoadOtherCollections(showAll);
        }
        
        /// <summary>
        /// Callback for the collection information request; the collection comes back in the
        /// request state's Obj. A web, IO or XML failure shows the error message in place of the
        /// build date and hides both item counts. Any other exception type leaves the callback
        /// unhandled.
        /// </summary>
        private void UpdateCollectionInformation(IAsyncResult async)
        {
            var rs = (RequestState)async.AsyncState;
            var coll = (cdmCollection)rs.Obj;

            try
            {
                coll.EndGetCollectionInformation(async);
            }
            catch (WebException webE)
            {
                // BeginInvoke needs a window handle, so the worker thread polls every 250 ms until
                // the form has one.
                while (IsHandleCreated != true)
                    System.Threading.Thread.Sleep(250);

                BeginInvoke(new MethodInvoker(delegate
                {
                    labelLastIndexedInstructions.Text =
                        string.Format(Resources.ErrorMessages.CantGetCollectionInfo);
                    labelLastBuildDate.Text = string.Format("{0}", webE.Message);

                    labelItemsInCollection.Visible = false;
                    labelItemsInPendingQueue.Visible = false;
                }));
                return;
            }
            catch (IOException ioE)
            {
                while (IsHandleCreated != true)
                    System.Threading.Thread.Sleep(250);

                BeginInvoke(new MethodInvoker(delegate
                {
                    labelLastIndexedInstructions.Text =
                        string.Format(Resources.ErrorMessages.CantGetCollectionInfo);
                    labelLastBuildDate.Text = string.Format("{0}", ioE.Message);

                    labelItemsInCollection.Visible = false;
                    labelItemsInPendingQueue.Visible = false;
                }));
                return;
            }
            catch (XmlException xmlE)
            {
                while (IsHandleCreated != true)
                    System.Threading.Thread.Sleep(250);

                BeginInvoke(new MethodInvoker(delegate
                {
                    labelLastIndexedInstructions.Text =
                        string.Format(Resources.ErrorMessages.CantGetCollectionInfo);
                    labelLastBuildDate.Text = string.Format("{0}", xmlE.Message);

                    labelItemsInCollection.Visible = false;
                    labelItemsInPendingQueue.Visible = false;
                }));
                return;
            }

            while (IsHandleCreated != true)
                System.Threading.Thread.Sleep(250);

            // On success the build date and both counts are filled in and the count labels made
            // visible again, undoing any earlier failure state.
            BeginInvoke(new MethodInvoker(delegate
            {
                labelLastBuildDate.Text = coll.LastBuild;
                labelItemsInCollection.Text = string.Format(Resources.ApplicationStrings.HomeItemsInCollections, coll.CollectionItemCount);
                labelItemsInPendingQueue.Text = string.Format(Resources.ApplicationStrings.HomeItemsInPendingQ, coll.ApprovalItemCount);

                labelItemsInCollection.Visible = true;
                labelItemsInPendingQueue.Visible = true;
            }));
        }

        /// <summary>
        /// Callback for the description request. It reads the profile's current collection rather
        /// than the request state, and waits for the handle before ending the call. Only web and IO
        /// failures are caught, and they put an error text in the description label.
        /// </summary>
        private void UpdateCollectionDescription(IAsyncResult async)
        {
            var coll = cdmProfile.Instance.Collection;

            while (IsHandleCreated != true)
                System.Threading.Thread.Sleep(250);
            try
            {
                coll.EndGetCollectionDescription(async);
                MethodInvoker updateUI = delegate
                {
                    labelCollectionDescription.Text = coll.CollectionDescription;
                };
                BeginInvoke(updateUI);
            }
            catch (WebException webE)
            {
                BeginInvoke(new MethodInvoker(delegate
                {
                    labelCollectionDescription.Text =
                        string.Format(Resources.ErrorMessages.NoCollectionDescription, webE.Message.ToString());
                }));

            }
            catch (IOException ioE)
            {
                BeginInvoke(new MethodInvoker(delegate
                {
                    labelCollectionDescription.Text =
                        string.Format(Resources.ErrorMessages.NoCollectionDescription, ioE.Message.ToString());
                }));
            }
        }

        /// <summary>
        /// The sender is the server whose info was fetched, and its WebSiteUrl replaces the URL in
        /// the view-collection link. Events arriving before the form has a handle are dropped.
        /// </summary>
        public void ServerInfoFetchedEventHandler(object sender, EventArgs e)
        {
            var nr = (cdmServer)sender;

            if (IsHandleCreated == false)
                return;

            this.BeginInvoke(new MethodInvoker(
                    delegate
                    {
                        linkLabelViewCollection.Text = string.Format(
                        Resources.ApplicationStrings.ViewCollection,
                        cdmProfile.Instance.Collection.CollectionNameWithEscapedAmpersand,
                        nr.WebSiteUrl);
                    }));
        }

        /// <summary>
        /// Builds both lists before the form is shown. The splitter is set to 210 pixels, and
        /// because the designer fixes Panel1, that width holds when the form resizes.
        /// </summary>
        private void FrameHome_Load(object sender, EventArgs e)
        {
            panelOtherProjects = new System.Windows.Forms.Panel();
            
            LoadOtherProjects();
            LoadOtherCollections(false);
            this.splitContainerHome.SplitterDistance = 210;
        }

        /// <summary>
        /// Paints the header background as a vertical gradient and draws the collection's ToString
        /// text at offset (5, 2) in the header's bold font.
        /// </summary>
        private void labelCollectionInfo_Paint(object sender, PaintEventArgs e)
        {
            var rect = new Rectangle(0, 0, this.labelCollectionInfo.Width, this.labelCollectionInfo.Height);
            var grayBrush = new LinearGradientBrush(rect, GradientStart, GradientEnd, 90.0f);

            e.Graphics.FillRectangle(grayBrush, rect);
                    e.Graphics.DrawString(
                        cdmProfile.Instance.Collection.ToString(),
                        labelCollectionInfo.Font, Brushes.Black, new Point(5, 2));

            grayBrush.Dispose();
        }

        private void labelGettingStarted_Paint(object sender, PaintEventArgs e)
        {
            var rect = new Rectangle(0, 0, this.labelUploadManager.Width, this.labelUploadManager.Height);
            var grayBrush = new LinearGradientBrush(rect, GradientStart, GradientEnd, 90.0f);

            e.Graphics.FillRectangle(grayBrush, rect);
            e.Graphics.DrawString(Resources.ApplicationStrings.GettingStarted,
                        labelCollectionInfo.Font, Brushes.Black, new Point(5, 2));

            grayBrush.Dispose();
        }

        private void labelSoftwareUpdates_Paint(object sender, PaintEventArgs e)
        {
            var rect = new Rectangle(0, 0, this.labelUploadManager.Width, this.labelUploadManager.Height);
            var grayBrush = new LinearGradientBrush(rect, GradientStart, GradientEnd, 90.0f);

            e.Graphics.FillRectangle(grayBrush, rect);
            e.Graphics.DrawString(Resources.ApplicationStrings.SoftwareUpdates,
                        labelCollectionInfo.Font, Brushes.Black, new Point(5, 2));

            grayBrush.Dispose();
        }

        /// <summary>
        /// Same gradient header, drawn with the other-collections caption.
        /// </summary>
        private void labelOtherCollections_Paint(object sender, PaintEventArgs e)
        {
            var rect = new Rectangle(0, 0, this.labelOtherCollections.Width, this.labelOtherCollections.Height);
            var grayBrush = new LinearGradientBrush(rect, GradientStart, GradientEnd, 90.0f);

            e.Graphics.FillRectangle(grayBrush, rect);
            e.Graphics.DrawString(Resources.ApplicationStrings.OtherCollections,
                        labelOtherCollections.Font, Brushes.Black, new Point(5, 2));

            grayBrush.Dispose();
        }

        /// <summary>
        /// Draws the caption on the left and a Show/Hide details hint right-aligned; for a 300
        /// pixel header and an 80 pixel hint, the hint starts at x = 220. The hint follows
        /// IsUploadManagerVisible, which is why FrameHome_UploadManagerChangeState forces a
        /// repaint.
        /// </summary>
        private void labelUploadManager_Paint(object sender, PaintEventArgs e)
        {
            var rect = new Rectangle(0, 0, this.labelUploadManager.Width, this.labelUploadManager.Height);
            var grayBrush = new LinearGradientBrush(rect, GradientStart, GradientEnd, 90.0f);

            e.Graphics.FillRectangle(grayBrush, rect);
            e.Graphics.DrawString(Resources.ApplicationStrings.UploadManagerHomeSummaryLabel,
                        labelUploadManager.Font, Brushes.Black, new Point(5, 2));
            Font sysFont = SystemFonts.MessageBoxFont;

            if (FormParent.Instance.IsUploadManagerVisible)
            {
                var size = e.Graphics.MeasureString(Resources.ApplicationStrings.HideDetails, sysFont);
                e.Graphics.DrawString(Resources.ApplicationStrings.HideDetails,
                            sysFont, Brushes.Blue, new Point(labelUploadManager.Width - 
                                (int)size.Width, 2));
            }
            else
            {
                var size = e.Graphics.MeasureString(Resources.ApplicationStrings.ShowDetails, sysFont);
                e.Graphics.DrawString(Resources.ApplicationStrings.ShowDetails,
                            sysFont, Brushes.Blue, new Point(labelUploadManager.Width -
                                (int)size.Width, 2));
            }

            grayBrush.Dispose();
        }

        /// <summary>
        /// Same gradient header, drawn with the user support center caption.
        /// </summary>
        private void labelUSC_Paint(object sender, PaintEventArgs e)
        {
            var rect = new Rectangle(0, 0, this.labelUSC.Width, this.labelUSC.Height);
            var grayBrush = new LinearGradientBrush(rect, GradientStart, GradientEnd, 90.0f);

            e.Graphics.FillRectangle(grayBrush, rect);
            e.Graphics.DrawString(Resources.ApplicationStrings.UserSupportCenter,
                        labelUSC.Font, Brushes.Black, new Point(5, 2));

            grayBrush.Dispose();
        }

        /// <summary>
        /// Opens the collection's browse URL with the system's default handler. A Win32Exception,
        /// such as having no application registered for the address, is ignored.
        /// </summary>
        private void linkLabelViewCollection_LinkClicked(object sender, EventArgs e)
        {
            var browseUrl = cdmProfile.Instance.Collection.CollectionBrowseUrl;

            try
            {
                Process.Start(browseUrl);
            }
            catch (System.ComponentModel.Win32Exception)
            {
                //do nothing
            }
        }

        private void linkLabelCreateProject_LinkClicked(object sender, EventArgs e)
        {
            // Starts a new project tied to the current collection, whereas
            // buttonOtherCollectionsNewProject_Click passes null.
            FormParent.Instance.CreateNewProject(SOLRINOR.cdmProfile.Instance.Collection);
        }

        private void labelItemCount_Click(object sender, EventArgs e)
        {
            DialogCollectionItemStats dialog = new DialogCollectionItemStats();
            dialog.ShowDialog(this);
        }

        //THis is the code that tells the user if they are using reserved keywords in their CONTENTdm collection.
        private void testIfHaveReservedKeywords()
        {
            //this function will get the one of the profiles from projects list and check if they have bad metadata
            //if they have one they get a message box builder to let the users know they are using a system name

            cdmMetadata[] g = p_Parent.workspace.getCurrentConfigMetadata();

            // With no configuration metadata there are no field nicknames to check, so no warning
            // is shown.
            if (g == null)
            {
                return;
            }
            //checking each field if it a system key word array and displaying error message  
            for (int i = 0; i < g.Length; i++)
            {
                cdmMetadata Field = g[i];
                foreach (string restrictedTerm in reservedKeywords)
                {
                    // Only the first matching field triggers a warning, and the method returns
                    // right after it, so at most one message box appears.
                    if (Field.NickName.Trim().ToLower().Equals(restrictedTerm.Trim().ToLower()))
                    {
                        string messageForKeyWord = "";
                        // Joins all keywords, with "and" before the last; for the current list
                        // this gives "item, parent, child, data, previous, next, and
                        // nodetreeversion".
                        for (int z = 0; z < reservedKeywords.Length; z++)
                        {
                            if (z < (reservedKeywords.Length - 1))
                            {
                                messageForKeyWord = messageForKeyWord + reservedKeywords[z] + ", ";
                            }
                            else
                                messageForKeyWord = messageForKeyWord + "and " + reservedKeywords[z];
                        }
                        MessageBox.Show("The CONTENTdm collection this project is linked to uses one of the following reserved keywords in the field properties: "
                            + messageForKeyWord + ". Please contact Customer Support at support@helpdesk.example to troubleshoot this issue.", "Collection Contains Reserved Keyword", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                }

            }



        }
        /// <summary>
        /// Runs on Shown because the window handle exists by then, which ProfileOpened needs. The
        /// keyword check runs after the page has been filled in.
        /// </summary>
        private void FrameHome_Shown(object sender, EventArgs e)
        {
            ProfileOpened();
            testIfHaveReservedKeywords();
        }

        /// <summary>
        /// Refits the community panel to its preferred height, moves the other-collections panel 23
        /// pixels below collection info, and widens the inner table to the outer table's width.
        /// </summary>
        private void FrameHome_Resize(object sender, EventArgs e)
        {
            panelCommunity.Height = FrameCommunity.Instance.PreferredHeight;
            panelOtherCollections.Top = panelCollectionInfo.Bottom + 23;
            tableLayoutPanelHome.Width = tableLayoutPanelGlobalHome.Width;
        }

        private void linkLabelOtherProjectMore_LinkClicked(object sender, EventArgs e)
        {
            p_ShowAllOtherProjects = !p_ShowAllOtherProjects;
            DisplayOtherProjects(p_ShowAllOtherProjects);
        }

        private void linkLabelAllCollections_LinkClicked(object sender, EventArgs e)
        {
            // Flips the collections expand state and rebuilds that list with the new state.
            p_ShowAllOtherCollections = !p_ShowAllOtherCollections;
            DisplayOtherCollections(p_ShowAllOtherCollections);
        }

        /// <summary>
        /// Used by both the project links in other collections and the other-projects list. Tags
        /// that are not ProfileInformation, such as a collection object, are ignored.
        /// </summary>
        private void linkLabelOpenAnotherProject_LinkClicked(object sender, EventArgs e)
        {
            LinkLabel link = (LinkLabel)sender;
            if (link.Tag is ProfileInformation)
            {
                ProfileInformation infor = (ProfileInformation)link.Tag;
                FormParent.Instance.OpenExistingProject(infor);
            }
        }

        private void buttonOtherCollectionsNewProject_Click(object sender, EventArgs e)
        {
            //Create a new project
            FormParent.Instance.CreateNewProject(null);
        }

        private void linkLabelOpenProject_LinkClicked(object sender, EventArgs e)
        {
            FormParent.Instance.OpenSharedProject();
        }

        private void buttonOtherCollectionsSharedProject_Click(object sender, EventArgs e)
        {
            FormParent.Instance.OpenSharedProject();
        }

        private void pictureBoxCreateNewProject_Click(object sender, EventArgs e)
        {
            FormParent.Instance.CreateNewProject(SOLRINOR.cdmProfile.Instance.Collection);
        }

        private void pictureBoxOpenSharedProject_Click(object sender, EventArgs e)
        {
            FormParent.Instance.OpenSharedProject();
        }

        private void linkLabelUploadManager_LinkClicked(object sender, EventArgs e)
        {
            FormParent.Instance.ShowUploadManager(true);
        }

        /// <summary>
        /// Skips painting while the panel has zero width or height, because a gradient brush cannot
        /// be built over an empty rectangle.
        /// </summary>
        private void panelViewCollectionLabel_Paint(object sender, PaintEventArgs e)
        {
            //Don't paint when the label is hidden
            if (panelViewCollectionLabel.Width == 0 || panelViewCollectionLabel.Height == 0)
                return;

            var rect = new Rectangle(0, 0, this.panelViewCollectionLabel.Width, this.panelViewCollectionLabel.Height);
            var grayBrush = new LinearGradientBrush(rect, GradientStart, GradientEnd, 90.0f);

            Graphics g = e.Graphics;

            g.FillRectangle(grayBrush, rect);

            grayBrush.Dispose();
        }

        /// <summary>
        /// Hover handlers come in three pairs with the same green highlight and blue link colour on
        /// leave. They differ only in the background restored on leave, which matches the panel
        /// each group of links sits on.
        /// </summary>
        private void linkLabelProjectSettings_MouseEnter(object sender, EventArgs e)
        {
            LinkLabel item = (LinkLabel)sender;
            item.BackColor = Color.FromArgb(207, 241, 198);
            item.LinkColor = Color.FromArgb(40, 120, 35);
        }

        private void linkLabelProjectSettings_MouseLeave(object sender, EventArgs e)
        {
            LinkLabel item = (LinkLabel)sender;
            item.BackColor = Color.FromArgb(226, 235, 240);
            item.LinkColor = Color.FromArgb(0, 0, 255);
        }

        private void linkLabelBottomLabels_MouseEnter(object sender, EventArgs e)
        {
            LinkLabel item = (LinkLabel)sender;
            item.BackColor = Color.FromArgb(207, 241, 198);
            item.LinkColor = Color.FromArgb(40, 120, 35);
        }

        /// <summary>
        /// Restores the pale blue used by the expand links at the bottom of the collection panels.
        /// </summary>
        private void linkLabelBottomLabels_MouseLeave(object sender, EventArgs e)
        {
            LinkLabel item = (LinkLabel)sender;
            item.BackColor = Color.FromArgb(183, 221, 233);
            item.LinkColor = Color.FromArgb(0, 0, 255);
        }

        private void linkLabelHomeItem_MouseEnter(object sender, EventArgs e)
        {
            LinkLabel item = (LinkLabel)sender;
            item.BackColor = Color.FromArgb(207, 241, 198);
            item.LinkColor = Color.FromArgb(40, 120, 35);
        }

        /// <summary>
        /// Restores white, the background of the action and help links.
        /// </summary>
        private void linkLabelHomeItem_MouseLeave(object sender, EventArgs e)
        {
            LinkLabel item = (LinkLabel)sender;
            item.BackColor = Color.White;
            item.LinkColor = Color.FromArgb(0, 0, 255);
        }

        /// <summary>
        /// Toggles the other-projects list, which changes where the collections panel ends.
        /// </summary>
        private void linkLabelOtherProjects_LinkClicked(object sender, EventArgs e)
        {
            p_ShowAllOtherProjects = !p_ShowAllOtherProjects;
            DisplayOtherProjects(p_ShowAllOtherProjects);
            // The page's height follows the moved other-collections panel.
            DisplayOtherCollections(p_ShowAllOtherCollections);
        }

        /// <summary>
        /// Shows the project settings dialog modally and disposes it afterwards. An
        /// ApplicationException raised by the dialog ends the click without any message.
        /// </summary>
        private void linkLabelProjectSettings_LinkClicked(object sender, EventArgs e)
        {
            try
            {
                using (DialogProjectSettings dialog = new DialogProjectSettings())
                {
                    dialog.ShowDialog(this);
                }
            }
            catch (ApplicationException)
            {
                return;
            }
        }

        private void linkLabelOpenProjectTab_LinkClicked(object sender, EventArgs e)
        {
            FormParent.Instance.GotoProjectSpreadsheetTab();
        }

        /// <summary>
        /// Repainting the header is enough, because labelUploadManager_Paint reads the current
        /// visibility to choose between the Show and Hide details text.
        /// </summary>
        public void FrameHome_UploadManagerChangeState(bool show)
        {
            this.labelUploadManager.Refresh();

        }

        /// <summary>
        /// Maps each upload manager state to a set of visible controls and texts. Work runs through
        /// BeginInvoke because these events come from the upload manager, and it is skipped
        /// entirely while the form has no handle. Paused, Uploading, Error and StatsUpdated are
        /// handled separately; every other state shows the summary of the last completed upload.
        /// </summary>
        private void OnUploadManagerUpdate(FrameUploadManager.UploadManagerState uploadState, 
            object obj)
        {
            if (IsHandleCreated == false)
                return;

            // Paused only shows the paused label and turns the bar red; the rest of the upload box
            // keeps its last state.
            if (FrameUploadManager.UploadManagerState.Paused == uploadState)
            {
                this.BeginInvoke((MethodInvoker)(() =>
                {
                    Trace.WriteLineIf(tsFrameHome.TraceVerbose, "FrameHome::OnUploadManagerUpdate Pause method passed.");

                    this.labelPaused.Visible = true;

                    progressBarUploadItemStatus.ProgressBarColor = Color.Red;
                }));
            }
            else if (FrameUploadManager.UploadManagerState.Uploading == uploadState)
            {
                // The event object for Uploading is the item being sent, and it is cast before the
                // UI work is queued.
                CONTENTdm.Interfaces.IGetUploadFiles itemBeingUploaded = (CONTENTdm.Interfaces.IGetUploadFiles)obj;

                BeginInvoke((MethodInvoker)(() =>
                {
                    // A pause by the user may be requested before this queued update runs;
                    // returning here keeps a late Uploading update from hiding the paused label
                    // again.
                    if (FormParent.Instance.UploadManager.UserPaused)
                        return;
                    Trace.WriteLineIf(tsFrameHome.TraceVerbose, "FrameHome::OnUploadManagerUpdate Uploading method passed.");
                    labelPaused.Visible = false;

                    this.labelUploadingNow.Image = null;
                    this.labelUploadingNow.Padding = new Padding(0, 0, 0, 0);
                    this.labelUploadingNow.Text = Resources.ApplicationStrings.UploadManagerHomeWorkingState;
                    this.progressBarUploadItemStatus.Visible = true;
                    this.labelUploadCurrentItemSize.Visible = true;
                    this.labelUploadItemProgress.Visible = true;
                    this.labelUploadTotalSize.Visible = true;
                    this.labelUploadingNow.Visible = true;
                    this.labelQueueStatus.Visible = true;
                    this.labelUploadCurrentItem.Visible = true;
                    this.labelUploadSizeOfLastBatch.Visible = false;
                    this.labelUploadCompletedLast.Visible = false;

                    this.progressBarUploadItemStatus.ProgressBarColor = Color.FromArgb(0,192, 0);

                    // The bar's range is the pending item count and its position the count already
                    // uploaded, so 7 of 10 items fills 70 percent.
                    this.progressBarUploadItemStatus.Maximum = FormParent.Instance.UploadManager.ItemsPendingCount;
                    this.progressBarUploadItemStatus.Value = FormParent.Instance.UploadManager.ItemsUploaded;

                    labelUploadCurrentItem.Text = itemBeingUploaded.Title;
                    labelUploadCurrentItemSize.Text = string.Format(Resources.ApplicationStrings.UploadManagerHomeInProgressSize,
                        FrameUploadManager.GetFormattedSize(itemBeingUploaded.TotalBytesTransferred), 
                        FrameUploadManager.GetFormattedSize(itemBeingUploaded.GetTotalBytes()));
                    // Right-aligns the size label with the progress bar; a bar ending at 280 and a
                    // 90 pixel label give Left = 190.
                    this.labelUploadCurrentItemSize.Left = this.progressBarUploadItemStatus.Right - 
                        this.labelUploadCurrentItemSize.Width;

                    this.labelUploadItemProgress.Text = string.Format(Resources.ApplicationStrings.UploadManagerTotalItems,
                        FormParent.Instance.UploadManager.ItemsUploaded, FormParent.Instance.UploadManager.ItemsPendingCount);

                    this.labelUploadTotalSize.Text = string.Format(Resources.ApplicationStrings.UploadManagerTotalSize, FrameUploadManager.GetFormattedSize(FormParent.Instance.UploadManager.TotalSize));
                    this.labelUploadTotalSize.Left = this.progressBarUploadItemStatus.Right - this.labelUploadTotalSize.Width;

                    // The separator lines are drawn straight onto the panel outside any Paint
                    // handler, so they stay only until the panel next repaints and are drawn again
                    // on each Uploading update.
                    Point fromPos, toPos;
                    Pen penGray = new Pen(FrameTemplate.GrayTextColor);
                    penGray.DashStyle = DashStyle.Solid;
                    fromPos = new Point(10, this.labelUploadCurrentItem.Top - 5);
                    toPos = new Point(this.panelUploadManager.Width - 10, this.labelUploadCurrentItem.Top - 5);
                    Graphics graf = Graphics.FromHwnd(this.panelUploadManager.Handle);
                    graf.DrawLine(penGray, fromPos, toPos);
                    fromPos = new Point(10, this.labelUploadCurrentItem.Bottom + 6);
                    toPos = new Point(this.panelUploadManager.Width - 10, this.labelUploadCurrentItem.Bottom + 6);
                    graf.DrawLine(penGray, fromPos, toPos);
                }
                ));
            }
            else if (FrameUploadManager.UploadManagerState.Error == uploadState)
            {
                if (IsHandleCreated == false)
                    return;
                BeginInvoke((MethodInvoker)(() =>
                {
                    Refresh();
                    this.labelPaused.Visible = false; 
                    // In the Error state the event object is an object array whose element 1 holds
                    // a file name.
                    object[] values = (object[])obj;
                    string filename = (string)values[1];

                    this.labelUploadCurrentItem.Visible = false;
                    this.labelUploadCurrentItemSize.Visible = false;
                    this.progressBarUploadItemStatus.Visible = true;
                    this.labelUploadItemProgress.Visible = true;
                    this.labelUploadTotalSize.Visible = true;
                    this.labelUploadingNow.Visible = true;
                    this.labelQueueStatus.Visible = true;
                    this.labelUploadSizeOfLastBatch.Visible = false;
                    this.labelUploadCompletedLast.Visible = false;
                    this.labelUploadingNow.Padding = FormParent.PaddingIcons;
                    Bitmap warnImage = Properties.Resources.Control_ErrorProvider;
                    warnImage.MakeTransparent(Color.Magenta);
                    this.labelUploadingNow.ImageAlign = ContentAlignment.MiddleLeft;
                    this.labelUploadingNow.Image = warnImage;                         
                    // The message reports how many items are still outstanding, pending minus
                    // uploaded; with 10 pending and 7 uploaded it reports 3.
                    this.labelUploadingNow.Text = string.Format(Resources.ApplicationStrings.UploadManagerHomeErrorStateMsg, FormParent.Instance.UploadManager.ItemsPendingCount -
                        FormParent.Instance.UploadManager.ItemsUploaded);

                    this.progressBarUploadItemStatus.ProgressBarColor = Color.Red;
                }
                ));
            }
            else if (FrameUploadManager.UploadManagerState.StatsUpdated == uploadState)
            {
                if (IsHandleCreated == false)
                    return;
                // StatsUpdated only refreshes the counts and the total size, without changing
                // which controls are visible.
                BeginInvoke((MethodInvoker)(() =>
                {
                    progressBarUploadItemStatus.Maximum = FormParent.Instance.UploadManager.ItemsPendingCount;
                    progressBarUploadItemStatus.Value = FormParent.Instance.UploadManager.ItemsUploaded;

                    labelUploadTotalSize.Text = string.Format(Resources.ApplicationStrings.UploadManagerTotalSize, FrameUploadManager.GetFormattedSize(FormParent.Instance.UploadManager.TotalSize));
                    labelUploadTotalSize.Left = progressBarUploadItemStatus.Right - labelUploadTotalSize.Width;

                    labelUploadItemProgress.Text = string.Format(Resources.ApplicationStrings.UploadManagerTotalItems, FormParent.Instance.UploadManager.ItemsUploaded, FormParent.Instance.UploadManager.ItemsPendingCount);
                }
                ));
            }
            else
            {
                BeginInvoke((MethodInvoker)(() =>
                {
                    labelPaused.Visible = false;
                    this.progressBarUploadItemStatus.Visible = false;
                    this.labelUploadCurrentItemSize.Visible = false;
                    this.labelUploadItemProgress.Visible = false;
                    this.labelUploadTotalSize.Visible = false;
                    this.labelUploadingNow.Visible = false;
                    this.labelQueueStatus.Visible = false;
                    this.labelUploadCurrentItem.Visible = false;
                    this.labelUploadCompletedLast.Visible = true;
                    this.labelUploadSizeOfLastBatch.Visible = true;
                    // DateTime.MinValue marks a profile with no completed upload; the size line is
                    // then hidden and a no-uploads message shown.
                    if (DateTime.MinValue == cdmProfile.Instance.LastCompletedUpload)
                    {
                        this.labelUploadSizeOfLastBatch.Visible = false;
                        this.labelUploadCompletedLast.Text = Resources.ApplicationStrings.UploadManagerHomeNoItemsUploaded;
                    }
                    else
                    {
                        this.labelUploadCompletedLast.Text = string.Format(Resources.ApplicationStrings.StatusStripUploadManagerNoItems, cdmProfile.Instance.LastCompletedUpload.ToLongDateString(),
                            cdmProfile.Instance.LastCompletedUpload.ToLongTimeString());
                        this.labelUploadSizeOfLastBatch.Text = string.Format(Resources.ApplicationStrings.UploadManagerHomeLastUploadedSize,
                            cdmProfile.Instance.NumberOfItemsInLastCompletedUpload, 
                            FrameUploadManager.GetFormattedSize(cdmProfile.Instance.SizeOfLastCompletedUpload));
                    }

                }));
            }
        }

        /// <summary>
        /// Clicking the header toggles the upload manager's visibility.
        /// </summary>
        private void labelUploadManager_Click(object sender, EventArgs e)
        {
            if (FormParent.Instance.IsUploadManagerVisible)
                FormParent.Instance.ShowUploadManager(false);
            else
                FormParent.Instance.ShowUploadManager(true);
        }

        /// <summary>
        /// The three help links open fixed web addresses with the default handler and ignore a
        /// Win32Exception if none can be opened.
        /// </summary>
        private void linkLabelUSC_LinkClicked(object sender, EventArgs e)
        {
            try
            {
                Process.Start(@"http://support.example/USC");
            }
            catch (System.ComponentModel.Win32Exception)
            {
                //do nothing
            }
        }

        private void linkLabelTutorials_LinkClicked(object sender, EventArgs e)
        {
            try
            {
                Process.Start(@"http://support.example/USC/tutorials/index.asp");
            }
            catch (System.ComponentModel.Win32Exception)
            {
                //do nothing
            }
        }

        private void linkLabelUSCHelp_LinkClicked(object sender, EventArgs e)
        {
            try
            {
                Process.Start("http://www.support.example/help6/projectclient/index.asp");
            }
            catch (System.ComponentModel.Win32Exception)
            {
                //do nothing
            }
        }

        private void linkLabelOtherProjects_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {

        }

        /// <summary>
        /// Detaches the shared community frame first. Disposing a control also disposes its
        /// children, so leaving the frame attached would dispose the single instance the next home
        /// page reuses.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            FrameCommunity.Instance.Parent = null;
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The description label truncates with an ellipsis, so a click shows the full text in a
        /// message box; an empty or null description shows nothing.
        /// </summary>
        private void labelCollectionDescription_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(cdmProfile.Instance.Collection.CollectionDescription))
            {
                MessageBox.Show(cdmProfile.Instance.Collection.CollectionDescription,
                    Application.ProductName);
            }
        }
    }
}
