/*
 * Builds the borderless home panel shown while a project is open: a collection title, the profile
 * name with a local or shared icon, and two columns of task links that open wizards, dialogs or
 * tabs of the parent form. The constructor sets fonts, icons and padding, subscribes to the
 * parent's upload-manager state event and syncs that link's text at once. When the form loads,
 * each link's text is measured once into the size fields. Every resize then runs LayoutTasks,
 * which uses those sizes to give each link a one- or two-line height and stack the links. The
 * mouse enter and leave handlers swap each link between a green highlight and the blue base
 * colors.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace SOLRINOR
{
    public class FrameHomeProjectOpen : System.Windows.Forms.Form
    {
        /// <summary>
        /// Vertical gap in pixels that LayoutTasks leaves between one link's Bottom and the next
        /// link's Top.
        /// </summary>
        private const int SpaceBetweenTasksLabels = 3;

        /// <summary>
        /// Parent form, stored by the constructor. The add handlers use it to reload the workspace
        /// view and switch tabs, while other handlers go through FormParent.Instance instead.
        /// </summary>
        private FormParent p_Parent;
        /// <summary>
        /// Text sizes measured in FrameHomeProjectOpen_Load and read by LayoutTasks. Until Load has
        /// run they are zero, so any layout before then gives every link the one-line height.
        /// </summary>
        private SizeF sizeLinkLabelAddItem;
        private SizeF sizeLinkLabelAddMultipleItems;
        private SizeF sizeLinkLabelAddCpds;
        private SizeF sizeLinkLabelEditItems;
        private SizeF sizeLinkLabelUploadManager;
        private SizeF sizeLinkLabelTemplateCreator;
        private SizeF sizeLinkLabelEditProjectSettings;
        private SizeF sizeLinkLabelAdministration;


        private Label labelCollectionName;
        private Label labelCommonTasks;
        private Label labelOtherTasks;
        private LinkLabel linkLabelAddCpds;
        private LinkLabel linkLabelAddMultipleItems;
        private LinkLabel linkLabelAddItem;

        private LinkLabel linkLabelAdministration;
        private Label labelAdministration;
        private LinkLabel linkLabelUploadManager;
        private LinkLabel linkLabelEditItems;
        private LinkLabel linkLabelTemplateCreator;
        private LinkLabel linkLabelEditProjectSettings;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// A LinkLabel rather than a Label, so clicking the project name can raise LinkClicked and
        /// jump to the spreadsheet tab.
        /// </summary>
        private LinkLabel labelProjectName;


        public FrameHomeProjectOpen(FormParent par)
        {
           System.Drawing.Font dialogFont = System.Drawing.SystemFonts.MessageBoxFont;  // Matches font used in dialog boxes
            // Builds a new Font from the message box font's name, point size and style, and makes
            // it the form default. Controls whose font is not set explicitly take it from the
            // form.
            this.Font = new System.Drawing.Font(dialogFont.Name, dialogFont.SizeInPoints, dialogFont.Style);  // Match form default to dialog box font

            InitializeComponent();

            // Set up collection info labels
            labelCollectionName.AutoSize = false;
            // Uses the escaped-ampersand form of the name, because a Label by default treats a
            // single '&' as a mnemonic prefix and would hide it.
            labelCollectionName.Text = cdmProfile.Instance.Collection.CollectionNameWithEscapedAmpersand;
            labelCollectionName.Font = new System.Drawing.Font(dialogFont.Name, 10, System.Drawing.FontStyle.Bold);
            labelAdministration.Font = new System.Drawing.Font(dialogFont.Name, dialogFont.Size, System.Drawing.FontStyle.Bold);
            labelCommonTasks.Font = new System.Drawing.Font(dialogFont.Name, dialogFont.Size, System.Drawing.FontStyle.Bold);
            labelOtherTasks.Font = new System.Drawing.Font(dialogFont.Name, dialogFont.Size, System.Drawing.FontStyle.Bold);

            // Set up project info labels
            // Set image
            if (cdmProfile.Instance.ProfileType == cdmProfile.PROFILE_TYPE.local)
            {
                // Local profiles show the user icon, and every other profile type shows the group
                // icon.
                this.labelProjectName.Image = global::SOLRINOR.Properties.Resources.user_16x16;
            }
            else
            {
                this.labelProjectName.Image = global::SOLRINOR.Properties.Resources.group_16x16;
            }
            this.labelProjectName.Text = cdmProfile.Instance.ProfileNameWithEscapedAmpersand;
            labelProjectName.Font = new System.Drawing.Font(dialogFont.Name, 10, dialogFont.Style);


            // p_Parent must be assigned before the subscription and the IsUploadManagerVisible
            // check below, since both dereference it. The direct handler call that follows sets
            // the link text for the current state, because the event only reports later changes.
            p_Parent = par;

            //subscribes to event
            this.p_Parent.OnUploadManagerChangeState += new FormParent.UploadManagerChangeState(this.FrameHomeProjectOpen_UploadManagerChangeState);

            //update whether the upload manager is show
            if (p_Parent.IsUploadManagerVisible)
            {
                this.FrameHomeProjectOpen_UploadManagerChangeState(true);
            }
            else
            {
                this.FrameHomeProjectOpen_UploadManagerChangeState(false);
            }

            // Set the icon padding
            this.linkLabelAddItem.Padding                 = FormParent.PaddingIcons;
            // LayoutTasks subtracts Padding.Left from each link's width before comparing it with
            // the measured text. This padding is the space kept for the icon, and it shrinks the
            // room the text has on one line.
            this.linkLabelAddMultipleItems.Padding        = FormParent.PaddingIcons;
            this.linkLabelAddCpds.Padding                 = FormParent.PaddingIcons;
            this.linkLabelEditItems.Padding               = FormParent.PaddingIcons;

            this.linkLabelUploadManager.Padding           = FormParent.PaddingIcons;
            this.linkLabelTemplateCreator.Padding         = FormParent.PaddingIcons;
            this.linkLabelEditProjectSettings.Padding     = FormParent.PaddingIcons;
            this.linkLabelAdministration.Padding          = FormParent.PaddingIcons;

        }

        /// <summary>
        /// Gives each task link a height of 39 when its measured text is wider than the link's
        /// width minus its left padding, and 23 otherwise. It then places each following link 3
        /// pixels below the previous one. Example: width 200, Padding.Left 20 and text width 190
        /// gives 190 &gt; 180, so the height is 39, and if that link's Top is 10 the next link's
        /// Top is 10 + 39 + 3 = 52.
        /// </summary>
        private void LayoutTasks()
        {
            // Layout common tasks links
            if (sizeLinkLabelAddItem.Width > linkLabelAddItem.Width - linkLabelAddItem.Padding.Left)
                linkLabelAddItem.Height = 39; // 2 lines
            else
                linkLabelAddItem.Height = 23; // 1 line

            // These steps must run top to bottom, because each Top reads the Bottom of the link
            // whose height was set just before it. Reordering them would place links from stale
            // heights.
            linkLabelAddMultipleItems.Top = linkLabelAddItem.Bottom + SpaceBetweenTasksLabels;
            if (sizeLinkLabelAddMultipleItems.Width > linkLabelAddMultipleItems.Width - linkLabelAddMultipleItems.Padding.Left)
                linkLabelAddMultipleItems.Height = 39; // 2 lines
            else
                linkLabelAddMultipleItems.Height = 23; // 1 line

            linkLabelAddCpds.Top = linkLabelAddMultipleItems.Bottom + SpaceBetweenTasksLabels;
            if (sizeLinkLabelAddCpds.Width > linkLabelAddCpds.Width - linkLabelAddCpds.Padding.Left)
                linkLabelAddCpds.Height = 39; // 2 lines
            else
                linkLabelAddCpds.Height = 23; // 1 line

            linkLabelEditItems.Top = linkLabelAddCpds.Bottom + SpaceBetweenTasksLabels;
            if (sizeLinkLabelEditItems.Width > linkLabelEditItems.Width - linkLabelEditItems.Padding.Left)
                linkLabelEditItems.Height = 39; // 2 lines
            else
                linkLabelEditItems.Height = 23; // 1 line

            // Layout other tasks links
            if (sizeLinkLabelUploadManager.Width > linkLabelUploadManager.Width - linkLabelUploadManager.Padding.Left)
                linkLabelUploadManager.Height = 39; // 2 lines
            else
                linkLabelUploadManager.Height = 23; // 1 lines

            // The second column is anchored at linkLabelUploadManager, which keeps its designer
            // Top. Only the links under it are moved.
            linkLabelTemplateCreator.Top = linkLabelUploadManager.Bottom + SpaceBetweenTasksLabels;
            if (sizeLinkLabelTemplateCreator.Width > linkLabelTemplateCreator.Width - linkLabelTemplateCreator.Padding.Left)
                linkLabelTemplateCreator.Height = 39; // 2 lines
            else
                linkLabelTemplateCreator.Height = 23; // 1 line

            linkLabelEditProjectSettings.Top = linkLabelTemplateCreator.Bottom + SpaceBetweenTasksLabels;
            if (sizeLinkLabelEditProjectSettings.Width > linkLabelEditProjectSettings.Width - linkLabelEditProjectSettings.Padding.Left)
                linkLabelEditProjectSettings.Height = 39; // 2 lines
            else
                linkLabelEditProjectSettings.Height = 23; // 1 line

           

            // linkLabelAdministration is never repositioned here; only its height changes, so its
            // Top stays at the designer or resource value.
            if (sizeLinkLabelAdministration.Width > linkLabelAdministration.Width - linkLabelAdministration.Padding.Left)
                linkLabelAdministration.Height = 39; // 2 lines
            else
                linkLabelAdministration.Height = 23; // 1 line

        }

        /// <summary>
        /// Splits the label text at single spaces and adds up the measured width of each word, with
        /// the spaces not measured. Words go on the first row until the running total exceeds the
        /// label width. A "\n" is then added, and that word and all later words go into a second
        /// string with no further wrapping. Example: label width 100 and word widths 40, 50 and 30
        /// give totals 40, 90 and then 120 &gt; 100, so the result is "w1 w2\nw3".
        /// </summary>
        private string wrapIt(System.Windows.Forms.PaintEventArgs e, Label label1)
        {
            string[] words = Regex.Split(label1.Text, " ");
            int sumwidth = 0;
            string text = string.Empty;
            // Text (capitalized) holds the second row, and text (lowercase) holds the first row
            // plus the line break. These are two separate locals that differ only in case.
            string Text = string.Empty;
            Boolean secondrow = false;
            foreach (string _s in words)
            {
                sumwidth += (int)(e.Graphics.MeasureString(_s, label1.Font).Width);
                if (!secondrow)
                {
                    // If the first word alone is wider than the label, the result starts with "\n"
                    // and every word lands on the second row.
                    if (label1.Size.Width < sumwidth)
                    {
                        sumwidth -= (int)(e.Graphics.MeasureString(_s, label1.Font).Width);
                        text += "\n";
                        secondrow = true;
                        if (Text != string.Empty)
                        {
                            Text += " " + _s;
                        }
                        else
                        {
                            Text += _s;
                        }
                    }
                    else
                    {
                        if (text != string.Empty)
                        {
                            text += " " + _s;
                        }
                        else
                        {
                            text += _s;
                        }
                    }
                }
                else
                {
                    if (Text != string.Empty)
                    {
                        Text += " " + _s;
                    }
                    else
                    {
                        Text += _s;
                    }
                }
            }
            // Text is non-empty only after an overflow, so the first branch returns both rows
            // joined and the second returns the first row alone.
            if (Text != string.Empty)
            {
               return (text + Text);
            }
            else
            {
                return (text);
            }
        }

       
        #region Events

        /// <summary>
        /// Updates the upload manager link text to match its visibility
        /// </summary>
        /// <param name="show">true if the upload manager is visible</param>
        public void FrameHomeProjectOpen_UploadManagerChangeState(bool show)
        {
            // Called directly by the constructor for the initial state and later by the parent's
            // OnUploadManagerChangeState event.
            if (show)
            {
                linkLabelUploadManager.Text = SOLRINOR.Resources.ApplicationStrings.HideUploadManager;
            }
            else
            {
                linkLabelUploadManager.Text = SOLRINOR.Resources.ApplicationStrings.ShowUploadManager;

            }
        }

        private void linkLabelAddCpds_LinkClicked(object sender, System.EventArgs e)
        {
            // ShowDialog is modal, so the view reload and tab switch only run after the wizard
            // closes, whatever its result.
            DialogMCOW AddCPDWizard = new DialogMCOW(cdmProfile.Instance, p_Parent);
            AddCPDWizard.ShowDialog(p_Parent);
            p_Parent.workspace.LoadView();
            p_Parent.GotoProjectSpreadsheetTab();
        }

        private void linkLabelAddMultipleItems_LinkClicked(object sender, System.EventArgs e)
        {
            cdmBatchAddWizardItems batchWizard = new cdmBatchAddWizardItems(cdmProfile.Instance, p_Parent);
            // The wizard is disposed as soon as StartWizard returns, then the workspace view is
            // reloaded and the spreadsheet tab shown.
            batchWizard.StartWizard();
            batchWizard.Dispose();
            p_Parent.workspace.LoadView();
            p_Parent.GotoProjectSpreadsheetTab();
        }

        private void FrameHomeProjectOpen_Resize(object sender, System.EventArgs e)
        {
            // Re-stacks the links for the new width, since wrapping depends on each link's current
            // Width, then invalidates the form so it repaints.
            LayoutTasks();
            Invalidate();
        }

        private void labelProjectName_Click(object sender, System.EventArgs e)
        {
        }

        private void linkLabelUploadManager_LinkClicked(object sender, EventArgs e)
        {
            // Only asks the parent to toggle visibility. The link text here is changed by
            // FrameHomeProjectOpen_UploadManagerChangeState when the parent raises its event.
            if (FormParent.Instance.IsUploadManagerVisible)
            {
                FormParent.Instance.ShowUploadManager(false);
            }
            else
            {
                FormParent.Instance.ShowUploadManager(true);
            }
        }

        private void linkLabelAddItem_LinkClicked(object sender, EventArgs e)
        {

            cdmAddSingleItem addSingleItem = new cdmAddSingleItem();
            // An ApplicationException from the wizard is shown to the user and returns early, so
            // the view is not reloaded. Other exception types are not caught here.
            try
            {
                 addSingleItem.StartWizard(FormParent.Instance);
            }
            catch ( System.ApplicationException ap )
            {
                 SOLRINORMessageBox.ShowError(ap.Message);
                 return;
            }
            p_Parent.workspace.LoadView();
            p_Parent.GotoProjectSpreadsheetTab();

        }

        private void linkLabelAdministration_LinkClicked(object sender, EventArgs e)
        {
            FormParent.Instance.LoadAdminTab();
        }

        private void linkLabelEditProjectSettings_LinkClicked(object sender, EventArgs e)
        {
            // Here an ApplicationException is caught and dropped with no message, unlike
            // linkLabelTemplateCreator_LinkClicked, which shows it.
            try
            {
                using (DialogProjectSettings projectSettingsDialog = new DialogProjectSettings())
                {
                    projectSettingsDialog.ShowDialog(this);
                }
            }
            catch (System.ApplicationException )
            {
            }

        }

        private void linkLabelTemplateCreator_LinkClicked(object sender, EventArgs e)
        {
            try
            {
                // Opens the same project settings dialog, but starting on its MetadataTemplates
                // frame. The using block disposes it after the modal call returns.
                using (DialogProjectSettings projectSettingsDialog = new DialogProjectSettings(DialogProjectSettings.SettingsFrame.MetadataTemplates))
                {
                    projectSettingsDialog.ShowDialog(this);
                }
            }
            catch (System.ApplicationException ex)
            {
                SOLRINORMessageBox.ShowError(ex.Message);
                return;
            }

        }

        private void linkLabelEditItems_LinkClicked(object sender, EventArgs e)
        {

            // Switches the parent to its find tab; no dialog is opened.
            FormParent.Instance.gotoFindTab();
        }

        #endregion
        
        private void linkLabelAddCpds_MouseEnter(object sender, EventArgs e)
        {
            // Hover highlight: a light green background and dark green link text. Each MouseLeave
            // handler restores the same background as the designer BackColor and a pure blue link
            // color.
            this.linkLabelAddCpds.BackColor = Color.FromArgb(207, 241, 198); 
            this.linkLabelAddCpds.LinkColor = Color.FromArgb(40, 120, 35);
        }

        private void linkLabelAddCpds_MouseLeave(object sender, EventArgs e)
        {
            // Restores the base background set in InitializeComponent, so the link blends back
            // into its column.
            this.linkLabelAddCpds.BackColor = Color.FromArgb(193, 217, 234);
            this.linkLabelAddCpds.LinkColor = Color.FromArgb(0, 0, 255);
        }

        private void linkLabelAddItem_MouseLeave(object sender, EventArgs e)
        {
            this.linkLabelAddItem.BackColor = Color.FromArgb(193, 217, 234);
            this.linkLabelAddItem.LinkColor = Color.FromArgb(0, 0, 255);
        }

        private void linkLabelAddItem_MouseEnter(object sender, EventArgs e)
        {
            linkLabelAddItem.BackColor = Color.FromArgb(207, 241, 198);
            linkLabelAddItem.LinkColor = Color.FromArgb(40, 120, 35);
        }

        private void linkLabelAddMultipleItems_MouseEnter(object sender, EventArgs e)
        {
            linkLabelAddMultipleItems.BackColor = Color.FromArgb(207, 241, 198);
            linkLabelAddMultipleItems.LinkColor = Color.FromArgb(40, 120, 35);
        }

        private void linkLabelEditItems_MouseEnter(object sender, EventArgs e)
        {
            this.linkLabelEditItems.BackColor = Color.FromArgb(207, 241, 198);            
            this.linkLabelEditItems.LinkColor = Color.FromArgb(40, 120, 35);
        }

        private void linkLabelEditItems_MouseLeave(object sender, EventArgs e)
        {
            this.linkLabelEditItems.BackColor = Color.FromArgb(193, 217, 234);
            this.linkLabelEditItems.LinkColor = Color.FromArgb(0, 0, 255);
        }

        private void linkLabelAddMultipleItems_MouseLeave(object sender, EventArgs e)
        {
            this.linkLabelAddMultipleItems.BackColor = Color.FromArgb(193, 217, 234);
            this.linkLabelAddMultipleItems.LinkColor = Color.FromArgb(0, 0, 255);
        }

        private void linkLabelUploadManager_MouseEnter(object sender, EventArgs e)
        {
            linkLabelUploadManager.BackColor = Color.FromArgb(207, 241, 198);
            linkLabelUploadManager.LinkColor = Color.FromArgb(40, 120, 35);
        }

        private void linkLabelTemplateCreator_MouseEnter(object sender, EventArgs e)
        {
            this.linkLabelTemplateCreator.BackColor = Color.FromArgb(207, 241, 198);
            this.linkLabelTemplateCreator.LinkColor = Color.FromArgb(40, 120, 35);
        }

        private void linkLabelEditProjectSettings_MouseEnter(object sender, EventArgs e)
        {
            this.linkLabelEditProjectSettings.BackColor = Color.FromArgb(207, 241, 198);
            this.linkLabelEditProjectSettings.LinkColor = Color.FromArgb(40, 120, 35);
        }

        private void linkLabelAdministration_MouseEnter(object sender, EventArgs e)
        {
            linkLabelAdministration.BackColor = Color.FromArgb(207, 241, 198);
            linkLabelAdministration.LinkColor = Color.FromArgb(40, 120, 35);
        }

        private void linkLabelAdministration_MouseLeave(object sender, EventArgs e)
        {
            this.linkLabelAdministration.BackColor = Color.FromArgb(193, 217, 234);
            this.linkLabelAdministration.LinkColor = Color.FromArgb(0, 0, 255);
        }

        private void linkLabelEditProjectSettings_MouseLeave(object sender, EventArgs e)
        {
            this.linkLabelEditProjectSettings.BackColor = Color.FromArgb(193, 217, 234);
            this.linkLabelEditProjectSettings.LinkColor = Color.FromArgb(0, 0, 255);
        }

        private void linkLabelTemplateCreator_MouseLeave(object sender, EventArgs e)
        {
            this.linkLabelTemplateCreator.BackColor = Color.FromArgb(193, 217, 234);
            this.linkLabelTemplateCreator.LinkColor = Color.FromArgb(0, 0, 255);
        }

        private void linkLabelUploadManager_MouseLeave(object sender, EventArgs e)
        {
            this.linkLabelUploadManager.BackColor = Color.FromArgb(193, 217, 234);
            this.linkLabelUploadManager.LinkColor = Color.FromArgb(0, 0, 255);
        }

        private void FrameHomeProjectOpen_Load(object sender, EventArgs e)
        {

            // Sleeps in 250 ms steps on the UI thread until the window handle exists, because
            // Graphics.FromHwnd below needs this.Handle.
            while (!this.IsHandleCreated)
            {
                System.Threading.Thread.Sleep(250);
            }

            
            // The Graphics object is released by the using block. Each link's text is measured
            // once with that link's own font, so later text changes, such as the upload manager
            // link switching between show and hide, are not measured again.
            using ( Graphics g = Graphics.FromHwnd(this.Handle) )
            {

                this.sizeLinkLabelAddItem = g.MeasureString(linkLabelAddItem.Text, this.linkLabelAddItem.Font);
                this.sizeLinkLabelAddMultipleItems = g.MeasureString(linkLabelAddMultipleItems.Text, this.linkLabelAddMultipleItems.Font);
                this.sizeLinkLabelAddCpds = g.MeasureString(linkLabelAddCpds.Text, this.linkLabelAddCpds.Font);
                this.sizeLinkLabelEditItems = g.MeasureString(linkLabelEditItems.Text, this.linkLabelEditItems.Font);
                this.sizeLinkLabelUploadManager = g.MeasureString(linkLabelUploadManager.Text, this.linkLabelUploadManager.Font);
                this.sizeLinkLabelTemplateCreator = g.MeasureString(linkLabelTemplateCreator.Text, this.linkLabelTemplateCreator.Font);
                this.sizeLinkLabelEditProjectSettings = g.MeasureString(linkLabelEditProjectSettings.Text, this.linkLabelEditProjectSettings.Font);
                this.sizeLinkLabelAdministration = g.MeasureString(linkLabelAdministration.Text, this.linkLabelAdministration.Font);
            }
        }


        private void labelProjectName_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Clicking the project name goes straight to the project spreadsheet tab.
            FormParent.Instance.GotoProjectSpreadsheetTab();
        }


        /// <summary>
        /// Standard disposal: designer components are released only on explicit disposal, then the
        /// base Form cleans up.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Generated code


        /// <summary>
        /// Designer layout code. Layout is suspended while ApplyResources loads the per-control
        /// position, size and text, then resumed. The task links wire Click, not LinkClicked, to
        /// their _LinkClicked handlers, so a click anywhere on the label fires them.
        /// labelProjectName alone uses LinkClicked.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrameHomeProjectOpen));
            this.labelCollectionName = new System.Windows.Forms.Label();
            this.labelCommonTasks = new System.Windows.Forms.Label();
            this.labelOtherTasks = new System.Windows.Forms.Label();
            this.linkLabelAddCpds = new System.Windows.Forms.LinkLabel();
            this.linkLabelAddMultipleItems = new System.Windows.Forms.LinkLabel();
            this.linkLabelAddItem = new System.Windows.Forms.LinkLabel();
            this.linkLabelAdministration = new System.Windows.Forms.LinkLabel();
            this.labelAdministration = new System.Windows.Forms.Label();
            this.linkLabelUploadManager = new System.Windows.Forms.LinkLabel();
            this.linkLabelEditItems = new System.Windows.Forms.LinkLabel();
            this.linkLabelTemplateCreator = new System.Windows.Forms.LinkLabel();
            this.linkLabelEditProjectSettings = new System.Windows.Forms.LinkLabel();
            this.labelProjectName = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // labelCollectionName
            // 
            resources.ApplyResources(this.labelCollectionName, "labelCollectionName");
            this.labelCollectionName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(217)))), ((int)(((byte)(234)))));
            this.labelCollectionName.Name = "labelCollectionName";
            // 
            // labelCommonTasks
            // 
            resources.ApplyResources(this.labelCommonTasks, "labelCommonTasks");
            this.labelCommonTasks.BackColor = System.Drawing.Color.Transparent;
            this.labelCommonTasks.Name = "labelCommonTasks";
            // 
            // labelOtherTasks
            // 
            resources.ApplyResources(this.labelOtherTasks, "labelOtherTasks");
            this.labelOtherTasks.BackColor = System.Drawing.Color.Transparent;
            this.labelOtherTasks.Name = "labelOtherTasks";
            // 
            // linkLabelAddCpds
            // 
            resources.ApplyResources(this.linkLabelAddCpds, "linkLabelAddCpds");
            this.linkLabelAddCpds.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(217)))), ((int)(((byte)(234)))));
            this.linkLabelAddCpds.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabelAddCpds.Image = global::SOLRINOR.Properties.Resources.add_compound_objects;
            this.linkLabelAddCpds.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelAddCpds.Name = "linkLabelAddCpds";
            this.linkLabelAddCpds.TabStop = true;
            this.linkLabelAddCpds.MouseLeave += new System.EventHandler(this.linkLabelAddCpds_MouseLeave);
            this.linkLabelAddCpds.Click += new System.EventHandler(this.linkLabelAddCpds_LinkClicked);
            this.linkLabelAddCpds.MouseEnter += new System.EventHandler(this.linkLabelAddCpds_MouseEnter);
            // 
            // linkLabelAddMultipleItems
            // 
            resources.ApplyResources(this.linkLabelAddMultipleItems, "linkLabelAddMultipleItems");
            this.linkLabelAddMultipleItems.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(217)))), ((int)(((byte)(234)))));
            this.linkLabelAddMultipleItems.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabelAddMultipleItems.Image = global::SOLRINOR.Properties.Resources.add_multiple_items;
            this.linkLabelAddMultipleItems.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelAddMultipleItems.Name = "linkLabelAddMultipleItems";
            this.linkLabelAddMultipleItems.TabStop = true;
            this.linkLabelAddMultipleItems.MouseLeave += new System.EventHandler(this.linkLabelAddMultipleItems_MouseLeave);
            this.linkLabelAddMultipleItems.Click += new System.EventHandler(this.linkLabelAddMultipleItems_LinkClicked);
            this.linkLabelAddMultipleItems.MouseEnter += new System.EventHandler(this.linkLabelAddMultipleItems_MouseEnter);
            // 
            // linkLabelAddItem
            // 
            resources.ApplyResources(this.linkLabelAddItem, "linkLabelAddItem");
            this.linkLabelAddItem.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(217)))), ((int)(((byte)(234)))));
            this.linkLabelAddItem.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabelAddItem.Image = global::SOLRINOR.Properties.Resources.add_item;
            this.linkLabelAddItem.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelAddItem.Name = "linkLabelAddItem";
            this.linkLabelAddItem.TabStop = true;
            this.linkLabelAddItem.MouseLeave += new System.EventHandler(this.linkLabelAddItem_MouseLeave);
            this.linkLabelAddItem.Click += new System.EventHandler(this.linkLabelAddItem_LinkClicked);
            this.linkLabelAddItem.MouseEnter += new System.EventHandler(this.linkLabelAddItem_MouseEnter);
            // 
            // linkLabelAdministration
            // 
            resources.ApplyResources(this.linkLabelAdministration, "linkLabelAdministration");
            this.linkLabelAdministration.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(217)))), ((int)(((byte)(234)))));
            this.linkLabelAdministration.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabelAdministration.Image = global::SOLRINOR.Properties.Resources.administration;
            this.linkLabelAdministration.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelAdministration.Name = "linkLabelAdministration";
            this.linkLabelAdministration.TabStop = true;
            this.linkLabelAdministration.MouseLeave += new System.EventHandler(this.linkLabelAdministration_MouseLeave);
            this.linkLabelAdministration.Click += new System.EventHandler(this.linkLabelAdministration_LinkClicked);
            this.linkLabelAdministration.MouseEnter += new System.EventHandler(this.linkLabelAdministration_MouseEnter);
            // 
            // labelAdministration
            // 
            resources.ApplyResources(this.labelAdministration, "labelAdministration");
            this.labelAdministration.BackColor = System.Drawing.Color.Transparent;
            this.labelAdministration.Name = "labelAdministration";
            // 
            // linkLabelUploadManager
            // 
            resources.ApplyResources(this.linkLabelUploadManager, "linkLabelUploadManager");
            this.linkLabelUploadManager.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(217)))), ((int)(((byte)(234)))));
            this.linkLabelUploadManager.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabelUploadManager.Image = global::SOLRINOR.Properties.Resources.upload_manager;
            this.linkLabelUploadManager.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelUploadManager.Name = "linkLabelUploadManager";
            this.linkLabelUploadManager.TabStop = true;
            this.linkLabelUploadManager.MouseLeave += new System.EventHandler(this.linkLabelUploadManager_MouseLeave);
            this.linkLabelUploadManager.Click += new System.EventHandler(this.linkLabelUploadManager_LinkClicked);
            this.linkLabelUploadManager.MouseEnter += new System.EventHandler(this.linkLabelUploadManager_MouseEnter);
            // 
            // linkLabelEditItems
            // 
            resources.ApplyResources(this.linkLabelEditItems, "linkLabelEditItems");
            this.linkLabelEditItems.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(217)))), ((int)(((byte)(234)))));
            this.linkLabelEditItems.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabelEditItems.Image = global::SOLRINOR.Properties.Resources.edit;
            this.linkLabelEditItems.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelEditItems.Name = "linkLabelEditItems";
            this.linkLabelEditItems.TabStop = true;
            this.linkLabelEditItems.MouseLeave += new System.EventHandler(this.linkLabelEditItems_MouseLeave);
            this.linkLabelEditItems.Click += new System.EventHandler(this.linkLabelEditItems_LinkClicked);
            this.linkLabelEditItems.MouseEnter += new System.EventHandler(this.linkLabelEditItems_MouseEnter);
            // 
            // linkLabelTemplateCreator
            // 
            resources.ApplyResources(this.linkLabelTemplateCreator, "linkLabelTemplateCreator");
            this.linkLabelTemplateCreator.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(217)))), ((int)(((byte)(234)))));
            this.linkLabelTemplateCreator.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabelTemplateCreator.Image = global::SOLRINOR.Properties.Resources.edit;
            this.linkLabelTemplateCreator.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelTemplateCreator.Name = "linkLabelTemplateCreator";
            this.linkLabelTemplateCreator.TabStop = true;
            this.linkLabelTemplateCreator.MouseLeave += new System.EventHandler(this.linkLabelTemplateCreator_MouseLeave);
            this.linkLabelTemplateCreator.Click += new System.EventHandler(this.linkLabelTemplateCreator_LinkClicked);
            this.linkLabelTemplateCreator.MouseEnter += new System.EventHandler(this.linkLabelTemplateCreator_MouseEnter);
            // 
            // linkLabelEditProjectSettings
            // 
            resources.ApplyResources(this.linkLabelEditProjectSettings, "linkLabelEditProjectSettings");
            this.linkLabelEditProjectSettings.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(217)))), ((int)(((byte)(234)))));
            this.linkLabelEditProjectSettings.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabelEditProjectSettings.Image = global::SOLRINOR.Properties.Resources.project_settings;
            this.linkLabelEditProjectSettings.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelEditProjectSettings.Name = "linkLabelEditProjectSettings";
            this.linkLabelEditProjectSettings.TabStop = true;
            this.linkLabelEditProjectSettings.MouseLeave += new System.EventHandler(this.linkLabelEditProjectSettings_MouseLeave);
            this.linkLabelEditProjectSettings.Click += new System.EventHandler(this.linkLabelEditProjectSettings_LinkClicked);
            this.linkLabelEditProjectSettings.MouseEnter += new System.EventHandler(this.linkLabelEditProjectSettings_MouseEnter);
            // 
            // labelProjectName
            // 
            resources.ApplyResources(this.labelProjectName, "labelProjectName");
            this.labelProjectName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(207)))), ((int)(((byte)(241)))), ((int)(((byte)(198)))));
            this.labelProjectName.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.labelProjectName.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(154)))), ((int)(((byte)(60)))));
            this.labelProjectName.Name = "labelProjectName";
            this.labelProjectName.TabStop = true;
            this.labelProjectName.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelProjectName_LinkClicked);
            // 
            // FrameHomeProjectOpen
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(187)))), ((int)(((byte)(218)))));
            this.Controls.Add(this.labelProjectName);
            this.Controls.Add(this.linkLabelEditProjectSettings);
            this.Controls.Add(this.linkLabelTemplateCreator);
            this.Controls.Add(this.linkLabelEditItems);
            this.Controls.Add(this.linkLabelUploadManager);
            this.Controls.Add(this.linkLabelAdministration);
            this.Controls.Add(this.labelAdministration);
            this.Controls.Add(this.linkLabelAddItem);
            this.Controls.Add(this.linkLabelAddMultipleItems);
            this.Controls.Add(this.linkLabelAddCpds);
            this.Controls.Add(this.labelOtherTasks);
            this.Controls.Add(this.labelCommonTasks);
            this.Controls.Add(this.labelCollectionName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "FrameHomeProjectOpen";
			this.Load += new System.EventHandler(this.FrameHomeProjectOpen_Load);
			this.Resize += new System.EventHandler(this.FrameHomeProjectOpen_Resize);
			this.ResumeLayout(false);
			this.PerformLayout();
        }
        #endregion
    }
}
