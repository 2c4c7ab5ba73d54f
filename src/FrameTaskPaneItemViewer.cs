/*
 * Shows the pane for one item: its icon, title and type, plus a set of task links (thumbnail,
 * permissions, show image, upload manager, templates, project settings, administration). The
 * constructor stores the top-level item and then calls NewItem. NewItem fills the labels and
 * subscribes to the current item's replacement event, and that event routes back into NewItem.
 * Icons that are not yet available load asynchronously through BeginReturnIcon, and displayIcon is
 * the callback that fills the picture box. Load measures each task link's text into the size
 * fields, and every Resize uses those sizes in LayoutTasks to choose link heights and stack the
 * links. The upload manager link text follows FormParent's visibility event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace SOLRINOR
{
    public partial class FrameTaskPaneItemViewer : Form
    {
        #region instance variables

        /// <summary>
        /// Vertical gap in pixels that LayoutTasks leaves between a stacked link and the one above
        /// it.
        /// </summary>
        private const int SpaceBetweenTasksLabels = 3;

        /// <summary>
        /// CurrentItem is the item whose icon and replacement event are tracked; it can be a page's
        /// item inside a compound object, while MainItem stays the top-level item used for the
        /// title, type and permissions.
        /// </summary>
        private cdmItem p_CurrentItem;
        private cdmItem p_MainItem;
        
        /// <summary>
        /// Text sizes measured in the Load handler. They are empty until then, so a Resize before
        /// Load treats each link as fitting on one line unless the link is narrower than its left
        /// padding.
        /// </summary>
        private SizeF sizeLinkLabelChangeThumbnail;
        private SizeF sizeLinkLabelPermissions;
        private SizeF sizeLinkLabelUploadManager;        
        private SizeF sizeLinkLabelTemplateCreator;
        private SizeF sizeLinkLabelProjectSettings;
        private SizeF sizeLinkLabelAdministration;

        #endregion

        #region constructor

        /// <summary>
        /// Constructor for the item viewer task pane
        /// </summary>
        /// <param name="it">The top level item to view</param>
        public FrameTaskPaneItemViewer(cdmItem it)
        {
            // The pane font is rebuilt from the system message box font's name, size and style;
            // that name is reused below for the bold section headers and the 10-point collection
            // and project names.
            Font font = SystemFonts.MessageBoxFont;
            Font = new Font(font.Name, font.SizeInPoints, font.Style);

            InitializeComponent();

            // MainItem must be set before NewItem runs, because NewItem reads MainItem for the
            // title and type labels and would fail on a null MainItem.
            MainItem = it;
            NewItem(it);

            labelCollectionName.Text = cdmProfile.Instance.Collection.CollectionNameWithEscapedAmpersand;
            // With AutoSize off and AutoEllipsis set in the designer, a long collection name is
            // cut off with an ellipsis instead of widening the label.
            labelCollectionName.AutoSize = false;

            labelCollectionName.Text = cdmProfile.Instance.Collection.CollectionNameWithEscapedAmpersand;
            labelCollectionName.Font = new Font(font.Name, 10.0f, FontStyle.Bold);

            labelAdministration.Font = new Font(font.Name, font.Size, FontStyle.Bold);
            labelItemEditing.Font = new Font(font.Name, font.Size, FontStyle.Bold);
            labelOtherTasks.Font = new Font(font.Name, font.Size, FontStyle.Bold);

            // Local profiles get the single-user icon; every other profile type gets the group
            // icon.
            if (cdmProfile.Instance.ProfileType == cdmProfile.PROFILE_TYPE.local)
                labelProjectName.Image = Properties.Resources.user_16x16;
            else
                labelProjectName.Image = Properties.Resources.group_16x16;

            labelProjectName.Text = cdmProfile.Instance.ProfileNameWithEscapedAmpersand;
            labelProjectName.Font = new Font(font.Name, 10.0f, font.Style);
                                                           
            // The upload manager event reports only later changes, so the link text is set once
            // here from the current visibility.
            if (FormParent.Instance.UploadManager.Visible)
            {
                FrameTaskPaneItemViewer_UploadManagerChangeState(true);
            }
            else
            {
                FrameTaskPaneItemViewer_UploadManagerChangeState(false);
            }

            FormParent.Instance.OnUploadManagerChangeState +=
               new FormParent.UploadManagerChangeState(FrameTaskPaneItemViewer_UploadManagerChangeState);

            // LayoutTasks subtracts Padding.Left from each link's width to get the room left for
            // text beside the icon.
            linkLabelChangeThumbnail.Padding = FormParent.PaddingIcons;
            linkLabelPermissions.Padding = FormParent.PaddingIcons;
            linkLabelProjectSettings.Padding = FormParent.PaddingIcons;
            linkLabelTemplateCreator.Padding = FormParent.PaddingIcons;
            linkLabelUploadManager.Padding = FormParent.PaddingIcons;
            linkLabelAdministration.Padding = FormParent.PaddingIcons;
        }
        #endregion

        #region private properties

        private cdmItem CurrentItem
        {
            get { return p_CurrentItem; }
            set { p_CurrentItem = value; }
        }

        private cdmItem MainItem
        {
            get { return p_MainItem; }
            set { p_MainItem = value; }
        }
        #endregion

       
        #region Form Layout
        /// <summary>
        /// A link is given two lines (39 px) when its measured text is wider than its width minus
        /// left padding, otherwise one line (23 px). For example, width 150 with left padding 24
        /// leaves 126, so a 140-wide text gets 39. Permissions is stacked below ChangeThumbnail,
        /// TemplateCreator below UploadManager, and ProjectSettings below TemplateCreator, each 3
        /// px apart; the other links keep their designer Top. Each Top reads the previous link's
        /// Bottom after that link's height is set, so the order of these steps matters.
        /// </summary>
        void LayoutTasks()
        {
            //
            //Change Thumbnail linklabel
            //
            if (sizeLinkLabelChangeThumbnail.Width > (linkLabelChangeThumbnail.Width - linkLabelChangeThumbnail.Padding.Left))
            {
                linkLabelChangeThumbnail.Height = 39;
            }
            else
            {
                linkLabelChangeThumbnail.Height = 23;
            }

            //
            //Permissions linklabel
            //
            linkLabelPermissions.Top = linkLabelChangeThumbnail.Bottom + SpaceBetweenTasksLabels;
            if (sizeLinkLabelPermissions.Width > (linkLabelPermissions.Width - linkLabelPermissions.Padding.Left))
            {
                linkLabelPermissions.Height = 39;
            }
            else
            {
                linkLabelPermissions.Height = 23;
            }

            //
            //Upload Manager linklabel
            //
            if (sizeLinkLabelUploadManager.Width > (linkLabelUploadManager.Width - linkLabelUploadManager.Padding.Left))
            {
                linkLabelUploadManager.Height = 39;
            }
            else
            {
                linkLabelUploadManager.Height = 23;
            }

            //
            //Template Creator linklabel
            //
            linkLabelTemplateCreator.Top = linkLabelUploadManager.Bottom + SpaceBetweenTasksLabels;
            if (sizeLinkLabelTemplateCreator.Width > (linkLabelTemplateCreator.Width - linkLabelTemplateCreator.Padding.Left))
            {
                linkLabelTemplateCreator.Height = 39;
            }
            else
            {
                linkLabelTemplateCreator.Height = 23;
            }

            //
            //Project Settings linklabel
            //
            linkLabelProjectSettings.Top = linkLabelTemplateCreator.Bottom + SpaceBetweenTasksLabels; ;
            if (sizeLinkLabelProjectSettings.Width > (linkLabelProjectSettings.Width - linkLabelProjectSettings.Padding.Left))
            {
                linkLabelProjectSettings.Height = 39;
            }
            else
            {
                linkLabelProjectSettings.Height = 23;
            }

            //
            //Administration linklabel
            //
            if (sizeLinkLabelAdministration.Width > (linkLabelAdministration.Width - linkLabelAdministration.Padding.Left))
            {
                linkLabelAdministration.Height = 39;
            }
            else
            {
                linkLabelAdministration.Height = 23;
            }
        }
        #endregion


        #region Item Looking/Methods
        /// <summary>
        /// Replaces the item in the task view with the specified item
        /// </summary>
        /// <param name="it">The item to replace the current item with</param>
        public void NewItem(cdmItem it)
        {
            // Detaches from the previous item so its replacement no longer re-enters NewItem for
            // this pane; delegate equality lets a new delegate instance remove the earlier
            // handler.
            if (CurrentItem != null)
            {
                CurrentItem.OnItemReplaced -= new cdmItem.ItemReplaced(FrameTaskPaneItemViewer_OnReplace);
            }
                        
            CurrentItem = it;
                      
            // When the item has no icon yet, the picture is cleared and an asynchronous load is
            // started whose callback fills it; otherwise the existing image is copied into a new
            // Bitmap.
            Image icon = CurrentItem.IconImage;

            if (icon == null)
            {
                pictureBoxIcon.Image = null;
                CurrentItem.BeginReturnIcon(new AsyncCallback(displayIcon), pictureBoxIcon);
            }
            else
            {
                pictureBoxIcon.Image = new Bitmap(icon);
            }

            // The title always comes from MainItem, even when CurrentItem is a page; for compound
            // objects the page's own title goes into labelType2.
            labelItemTitle.Text = MainItem.ReturnTitle(true);

            CurrentItem.OnItemReplaced += new cdmItem.ItemReplaced(FrameTaskPaneItemViewer_OnReplace);

            if (MainItem.IsCompoundObject)
            {
                // For a compound object, labelType shows its type and page count through the
                // format string, and labelType2 is placed one pixel below it to show the current
                // page's title.
                labelType.Text = string.Format(Resources.ApplicationStrings.TypeIndicatorCompoundObject, ((cdmCompoundObject)MainItem).GetCompoundObjectType, ((cdmCompoundObject)MainItem).PageCount);
                labelType2.Top = labelType.Bottom + 1;
                labelType2.Visible = true;
                labelType2.Text = CurrentItem.ReturnTitle(true);
            }
            else
            {
                labelType2.Visible = false;
                labelType.Text = string.Format(Resources.ApplicationStrings.TypeIndicator, MainItem.GetCDMType);
            }


            //the code below is sloppy and hackish, but works to avoid some exceptions
            try
            {
                // The show-image link is visible for updates, hidden when the object file name
                // marks a null item, and visible otherwise; either caught exception below also
                // leaves it visible.
                if (CurrentItem.IsUpdate)
                {                    
                    linkLabelShowImage.Visible = true;
                }
                else if (cdmItem.IsItemNullItem(CurrentItem.ObjectFileName))
                {
                    linkLabelShowImage.Visible = false;
                }
                else
                {
                    linkLabelShowImage.Visible = true;
                }
            }
            catch (ArgumentNullException)            
            {
                linkLabelShowImage.Visible = true;
            }
            catch (System.IO.FileNotFoundException) 
            {
                linkLabelShowImage.Visible = true;
            }
                        
        }

        /// <summary>
        /// Replaces the current item with the item in a page of a compound object
        /// </summary>
        /// <param name="page">The page in the compound object whose only child
        ///                    will be shown in the task view</param>
        public void NewItem(cdmCompoundObject.Page page)
        {            
            // Only the page's item is passed on, so the replacement subscription and icon then
            // belong to that page while MainItem is unchanged.
            NewItem(page.Item);                        
        }


        #endregion

        #region Thumbnails
        /// <summary>
        /// Loads the icon to be displayed in the viewer window
        /// </summary>
        /// <param name="async">AsyncResult returned by BeginReturnIcon</param>
        private void displayIcon(IAsyncResult async)
        {
            try
            {
                // EndReturnIcon must be called with the same IAsyncResult that BeginReturnIcon
                // produced; its image is copied into a new Bitmap before display.
                pictureBoxIcon.Image = new Bitmap(CurrentItem.EndReturnIcon(async));
            }
            catch (Exception e)
            {
                // On failure, the picture is cleared and the exception message is shown as a
                // tooltip. This is marshalled to the UI thread through BeginInvoke, which needs the
                // pane's window: a failure before the pane is shown leaves the picture empty.
                MethodInvoker foo = new MethodInvoker(delegate
                {
                    ToolTip tt = new ToolTip();

                    pictureBoxIcon.Image = null;
                    tt.SetToolTip(pictureBoxIcon, e.Message);
                });

                if (IsHandleCreated)
                {
                    this.BeginInvoke(foo);
                }
            }
        }
        #endregion


        #region Item Functions
        private void Permissions()
        {            
            // The dialog is opened on MainItem. Nothing changes unless it returns OK and the
            // chosen permission string differs from the current field value.
            DialogPermissions dPermissions = new DialogPermissions(MainItem);
            DialogResult dr = dPermissions.ShowDialog(this);

            if (DialogResult.OK == dr)
            {
                if ((MainItem.PermissionsField.FieldValue != dPermissions.PermissionString))
                {
                    // The wait cursor is set on the parent form for the whole update and is
                    // restored at the end of this block.
                    FormParent.Instance.Cursor = Cursors.WaitCursor;

                    MainItem.IsItemDirty = true;
                    MainItem.PermissionsField.FieldValue = dPermissions.PermissionString;

                    if (MainItem is cdmCompoundObject)
                    {
                        IAsyncResult async;

                        // Every page item of a compound object receives the same permission string
                        // and is marked dirty. Pages whose metadata is not fetched yet are loaded
                        // first; calling EndGetMetadata right after BeginGetMetadata waits for
                        // each page in turn.
                        foreach (cdmCompoundObject.Page p in ((cdmCompoundObject)MainItem).Pages)
                        {
                            if (!p.Item.MetadataFetched)
                            {
                                async = p.Item.BeginGetMetadata(null, cdmMetadata.MetadataTypes.All, null);
                                p.Item.EndGetMetadata(async);
                            }
                            
                            p.Item.IsItemDirty = true;
                            p.Item.PermissionsField.FieldValue = dPermissions.PermissionString;
                        }
                    }

                    FormParent.Instance.Cursor = Cursors.Default;
                }
            }
        }

        private void changeThumbnail()
        {
            // The thumbnail dialog works on CurrentItem, so for a compound object it changes the
            // shown page rather than the top-level item.
            DialogCustomThumbnail thumbdlg = new DialogCustomThumbnail(CurrentItem);
            thumbdlg.ShowDialog((IWin32Window)this);

            if (DialogResult.OK == thumbdlg.DialogResult)
            {
                // On OK, the icon is reloaded asynchronously through displayIcon.
                CurrentItem.BeginReturnIcon(new AsyncCallback(displayIcon), pictureBoxIcon);
            }

            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here
            // explicitly.
            thumbdlg.Dispose();
        }
        #endregion
        
        #region events

        /// <summary>
        /// Routes an item replacement into NewItem, which also moves the subscription onto the new
        /// item.
        /// </summary>
        private void FrameTaskPaneItemViewer_OnReplace(cdmItem item)
        {
            NewItem(item);
        }

        /// <summary>
        /// Only toggles visibility; the link text is updated afterwards through the
        /// OnUploadManagerChangeState handler.
        /// </summary>
        private void linkLabelUploadManager_Click(object sender, EventArgs e)
        {
            if (FormParent.Instance.IsUploadManagerVisible)
            {
                FormParent.Instance.ShowUploadManager(false);
            }
            else
            {
                FormParent.Instance.ShowUploadManager(true);
            }
        }

        private void linkLabelShowImage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            FormItemViewer fiv = null;
            try
            {
                // If the viewer's constructor or LoadItem throws ApplicationException, a viewer
                // that was already constructed is closed rather than left open.
                fiv = new FormItemViewer(this.CurrentItem);
                fiv.LoadItem(CurrentItem);
                fiv.Show();
            }
            catch (ApplicationException)
            {
                if (fiv != null)
                    fiv.Close();
            }
        }

        private void linkLabelProjectSettings_Click(object sender, EventArgs e)
        {
            try
            {
                DialogProjectSettings m_dlg = new DialogProjectSettings();
                m_dlg.ShowDialog(this);
            }
            catch (ApplicationException)
            {
                //DONT DO ANYTHING, EXCEPTION IS BEING CAUGHT AND HANDLED ALREADY
            }
        }

        private void linkLabelChangeThumbnail_Click(object sender, EventArgs e)
        {
            changeThumbnail();
        }

        private void linkLabelTemplateCreator_Click(object sender, EventArgs e)
        {
            // The template link opens the project settings dialog directly on its metadata
            // templates frame.
            DialogProjectSettings m_dlg = new DialogProjectSettings(DialogProjectSettings.SettingsFrame.MetadataTemplates);
            m_dlg.ShowDialog(this);
        }

        private void linkLabelAdministration_Click(object sender, EventArgs e)
        {
            FormParent.Instance.LoadAdminTab();
        }

        #region Permissions
        private void linkLabelPermissions_Click(object sender, EventArgs e)
        {
            Permissions();
        }
        #endregion Permissions

        private void linkLabelTaskItem_MouseEnter(object sender, EventArgs e)
        {            
            LinkLabel l = (LinkLabel)sender;
            // On hover the link turns green. On leave it goes back to 0xC1, 0xD9, 0xEA (193, 217,
            // 234 in the designer) with a blue link colour.
            l.BackColor = System.Drawing.Color.FromArgb(0xCF, 0xF1, 0xC6);
            l.LinkColor = System.Drawing.Color.FromArgb(0x28, 0x78, 0x23);
        }

        private void linkLabelTaskItem_MouseLeave(object sender, EventArgs e)
        {            
            LinkLabel l = (LinkLabel)sender;            
            l.BackColor = System.Drawing.Color.FromArgb(0xC1, 0xD9, 0xEA);
            l.LinkColor = System.Drawing.Color.FromArgb(0, 0, 0xFF);
        }

        /// <summary>
        /// Public so FormParent's event can call it; true means the manager is shown, so the link
        /// offers to hide it.
        /// </summary>
        public void FrameTaskPaneItemViewer_UploadManagerChangeState(bool show)
        {
            if (show)
            {
                linkLabelUploadManager.Text = Resources.ApplicationStrings.HideUploadManager;
            }
            else
            {
                linkLabelUploadManager.Text = Resources.ApplicationStrings.ShowUploadManager;
            }
        }


        #region Form Events
        private void FrameTaskPaneItemViewer_Load(object sender, EventArgs e)
        {
            // Graphics.FromHwnd below needs the window handle, so this waits in 250 ms steps until
            // the handle exists.
            while(!IsHandleCreated)
                System.Threading.Thread.Sleep(250);

            using (Graphics g = Graphics.FromHwnd(Handle))
            {
                // Each text is measured once, with that link's own font. Text assigned later, such
                // as the upload manager's show and hide strings, is not re-measured.
                sizeLinkLabelChangeThumbnail = g.MeasureString(linkLabelChangeThumbnail.Text, linkLabelChangeThumbnail.Font);
                sizeLinkLabelPermissions = g.MeasureString(linkLabelPermissions.Text, linkLabelPermissions.Font);
                sizeLinkLabelUploadManager = g.MeasureString(linkLabelUploadManager.Text, linkLabelUploadManager.Font);
                sizeLinkLabelTemplateCreator = g.MeasureString(linkLabelTemplateCreator.Text, linkLabelTemplateCreator.Font);
                sizeLinkLabelProjectSettings = g.MeasureString(linkLabelProjectSettings.Text, linkLabelProjectSettings.Font);
                sizeLinkLabelAdministration = g.MeasureString(linkLabelAdministration.Text, linkLabelAdministration.Font);
            }
        }

        private void FrameTaskPaneItemViewer_Resize(object sender, EventArgs e)
        {
            // Heights and tops are recomputed from the stored sizes, then the pane is invalidated
            // so it repaints with the new layout.
            LayoutTasks();
            Invalidate();
        }
        #endregion

        private void labelProjectName_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Clicking the project name switches the main form to the project spreadsheet tab.
            FormParent.Instance.GotoProjectSpreadsheetTab();
        }

        #endregion

    }
}
