/*
 * Shows one item either as a zoomable image in a scrolled picture box or in an embedded web
 * browser. The browser is used for items that are not images and when the image library fails.
 * LoadItem chooses the mode, and zoomImage starts an asynchronous fetch at a percentage.
 * displayImageCallback waits for the form's handle and discards results for an item that is no
 * longer current. It then queues the picture update and scroll bar setup onto the UI thread with
 * BeginInvoke. currentZoomIndex is shared by the zoom buttons, the combo box and reloads. Flip and
 * rotate rewrite the item's local file in place, regenerate its thumbnail and fetch the image
 * again.
 */
namespace SOLRINOR
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;
    using SOLRINOR.ImageRights;
    using CaldaLix;
    using System.IO;

    /// <summary>
    /// A form for display of an individual item.
    /// </summary>
    public class FormItemViewer : Form
    {
        /// <summary>
        /// Index 3 selects 25 percent from ZOOM_LVLS.
        /// </summary>
        private const int DefaultZoomIndex = 3;
        private static TraceSwitch tsFormItemViewer
            = new TraceSwitch("tsFormItemViewer", "FormItemViewer");
        /// <summary>
        /// The combo box entries are built from this array in the same order, so a combo
        /// SelectedIndex is also an index here.
        /// </summary>
        private double[] ZOOM_LVLS = new double[] { 3.12, 6.25, 12.5, 25, 50, 100 };
        private cdmItem p_CurrentItem;
        /// <summary>
        /// Index into ZOOM_LVLS used by the buttons, the combo box and LoadItem; the buttons are
        /// disabled at index 0 and at the last index.
        /// </summary>
        private int currentZoomIndex;

        private IContainer components;
        private WebBrowser webBrowserItemViewer;
        private ToolStripButton toolStripButtonZoomIn;
        private ToolStripButton toolStripButtonZoomOut;
        private ToolStripComboBox toolStripComboBoxZoomLvl;
        private VScrollBar vScrollBarImg;
        private HScrollBar hScrollBarImg;
        private PictureBox pictureBoxItemViewer;
        private Panel panelImage;
        private ToolStrip toolStripItemViewer;
        private ToolStripButton toolStripButtonFlipHorizantal;
        private ToolStripButton toolStripButtonFlipVertical;
        private ToolStripButton toolStripButtonRotate90;
        private ToolStripButton toolStripButtonEditImageRights;

        /// <summary>
        /// Initializes a new instance of <see cref="SOLRINOR.FormItemViewer"/> class.
        /// </summary>
        /// <param name="it"></param>
        public FormItemViewer(cdmItem it)
        {
            Font curLaunchFont = SystemFonts.MessageBoxFont;
            Font = new Font(curLaunchFont.Name, curLaunchFont.SizeInPoints, curLaunchFont.Style);
            InitializeComponent();
            currentZoomIndex = DefaultZoomIndex;
            // Labels such as "12.5%" are later parsed back by stripping the last character, so the
            // trailing percent sign must stay.
            foreach (double cur in ZOOM_LVLS)
            {
                toolStripComboBoxZoomLvl.Items.Add(cur.ToString() + "%");
            }
            // Wheel events on the form scroll the image vertically only.
            MouseWheel += new MouseEventHandler(OnMouseWheel);
            // The item is only stored here; LoadItem must be called to display anything.
            p_CurrentItem = it;
        }
        
        /// <summary>
        /// Handles the MouseWheel event.
        /// </summary>
        /// <param name="sender">The owner object.</param>
        /// <param name="e"></param>
        void OnMouseWheel(object sender, MouseEventArgs e)
        {
            // A positive Delta scrolls up one LargeChange, clamped at 0 (Value 50 with LargeChange
            // 80 becomes 0); otherwise it scrolls down, clamped at Maximum.
            int val;
            if (0 < e.Delta)
            {
                // scrolling up
                val = vScrollBarImg.Value - vScrollBarImg.LargeChange;
                // handle range
                if (0 > val)
                    vScrollBarImg.Value = 0;
                else 
                    vScrollBarImg.Value = val;
            }
            else
            {
                // scrolling down
                val = vScrollBarImg.Value + vScrollBarImg.LargeChange;
                if (vScrollBarImg.Maximum < val)
                    val = vScrollBarImg.Maximum;
                vScrollBarImg.Value = val;
            }
            // Moving the picture box up by the scroll value inside the panel is what makes the
            // scroll visible.
            pictureBoxItemViewer.Top = -vScrollBarImg.Value;
        }

        /// <summary>
        /// Loads the specified item into this form to view.
        /// </summary>
        /// <param name="it">The item to view in the viewer form.</param>
        /// <returns>true when the item is successfully loaded.</returns>
        public bool LoadItem(cdmItem it)
        {
            // The new item replaces the current one before any fetch, which lets a late callback
            // for the previous item recognise itself as stale.
            p_CurrentItem = it;
            // Images use the picture panel and toolbar; any other item is shown by URL in the
            // browser.
            if (p_CurrentItem is cdmImage)
            {
                webBrowserItemViewer.Visible = false;
                pictureBoxItemViewer.Visible = true;
                panelImage.Visible = true;
                toolStripItemViewer.Visible = true;
                // The file type is judged from the extension alone. The name only carries that
                // extension. Flip and rotate are offered only for JPEG.
                string tempFileName = "temp" + ((cdmImage)p_CurrentItem).Extension;
                if (cdmFileType.FileType.JPEG == cdmFileType.GetFileType(tempFileName))
                {
                    toolStripButtonFlipHorizantal.Enabled = true;
                    toolStripButtonFlipVertical.Enabled = true;
                    toolStripButtonRotate90.Enabled = true;
                }
                else
                {
                    toolStripButtonFlipHorizantal.Enabled = false;
                    toolStripButtonFlipVertical.Enabled = false;
                    toolStripButtonRotate90.Enabled = false;
                }
                // The fetch uses the current zoom index, so a newly loaded image keeps the zoom
                // level of the previous one.
                bool zoomed = zoomImage(ZOOM_LVLS[currentZoomIndex]);
                if (!zoomed)
                    throw new ApplicationException("unable to zoom image");
            }
            else
            {
                toolStripItemViewer.Visible = false;
                webBrowserItemViewer.Visible = true;
                panelImage.Visible = false;
                pictureBoxItemViewer.Visible = false;
                vScrollBarImg.Visible = false;
                hScrollBarImg.Visible = false;
                string url = p_CurrentItem.GetItemURL();
                // A null or empty item URL throws instead of navigating.
                if (String.IsNullOrEmpty(url))
                    throw new ApplicationException("URL of item is not found.");
                webBrowserItemViewer.Url = new Uri(url);
            }
            return true;
        }

        /// <summary>
        /// Starts an asynchronous fetch at the given percentage, passing the item as state for
        /// displayImageCallback. An ImageLibraryException switches to browser mode, while
        /// null-argument and missing-file errors only show a message. Every shown path returns
        /// true.
        /// </summary>
        private bool zoomImage(double perc)
        {
            try
            {
                ((cdmImage)p_CurrentItem).BeginGetImage(perc, new AsyncCallback(displayImageCallback), p_CurrentItem);
            }
            catch (ImageLibraryException ile)
            {
                // There was a problem displaying the image.
                // Shows the item in Web browser.
                Trace.WriteLineIf(tsFormItemViewer.TraceError, String.Format("FormItemViewer::zoomImage ImageLibraryException - {0}", ile.Message));
                // This mirrors the non-image branch of LoadItem, so the item is shown in the
                // browser instead.
                toolStripItemViewer.Visible = false;
                webBrowserItemViewer.Visible = true;
                panelImage.Visible = false;
                pictureBoxItemViewer.Visible = false;
                vScrollBarImg.Visible = false;
                hScrollBarImg.Visible = false;
                SOLRINORMessageBox.ShowError(String.Format(SOLRINOR.Resources.ErrorMessages.UnableToDisplayImage, ile.Message));
                webBrowserItemViewer.Url = new Uri(p_CurrentItem.GetItemURL());
            }
            catch (ArgumentNullException ane)
            {
                SOLRINORMessageBox.ShowError(ane.Message);
            }
            catch (FileNotFoundException fnfe)
            {
                SOLRINORMessageBox.ShowError(fnfe.Message);
            }
            // The combo text follows currentZoomIndex, not perc, so callers must keep the index in
            // step with the value they pass.
            toolStripComboBoxZoomLvl.Text = ZOOM_LVLS[currentZoomIndex].ToString() + "%";
            return true;
        }

        /// <summary>
        /// Displays the image.
        /// </summary>
        /// <param name="img">The Image to display.</param>
        public void displayImage(Image img)
        {
            // Called on the UI thread through BeginInvoke from displayImageCallback.
            pictureBoxItemViewer.Image = img;
            this.Invalidate();
        }

        /// <summary>
        /// This callback may run off the UI thread, so it touches controls only through
        /// BeginInvoke.
        /// </summary>
        private void displayImageCallback(IAsyncResult async)
        {
            // Waits for completion of binding this form. 
            int asyncDelay = 0;
            // Polls every 250 ms; after the 13th sleep the total is 3250, which exceeds 3000, and
            // the callback returns without ending the request or displaying anything.
            while (!IsHandleCreated)
            {
                Thread.Sleep(250);
                asyncDelay += 250;
                if (asyncDelay > 3000)
                {
                    return;
                }
            }
            // The state arrives as a RequestState whose Obj is read as the image that was
            // requested.
            cdmImage requested = (cdmImage)((RequestState)async.AsyncState).Obj;
            Image fetched = requested.EndGetImage(async);
            // If LoadItem switched to another item while this fetch ran, the result is dropped
            // instead of overwriting the newer display.
            if (!ReferenceEquals(requested, p_CurrentItem))
            {
                return;
            }
            // Both calls are queued in order, so the scroll bar setup runs after the new image is
            // in the picture box.
            BeginInvoke(new UPDATEIMAGE(displayImage), fetched);
            BeginInvoke(new UPDATESCROLLBARS(displayAndConfigureScrollbars));
        }
        private delegate void UPDATEIMAGE(Image img);
        private delegate void UPDATESCROLLBARS();

        /// <summary>
        /// For example, a 1000x900 image in an 800x600 client area with a 25-pixel toolbar and a
        /// 17-pixel horizontal bar gives an horizontal Maximum of 200, a vertical bar height of 600
        /// - 17 - 25 = 558, and a vertical Maximum of 900 - (600 - 25 - 17 - 8) = 350.
        /// </summary>
        private void displayAndConfigureScrollbars()
        {
            // With no image yet, both bars are hidden and no sizes are computed.
            if (pictureBoxItemViewer.Image == null)
            {
                hScrollBarImg.Visible = false;
                vScrollBarImg.Visible = false;
                return;
            }
            if (this.ClientRectangle.Width < pictureBoxItemViewer.Image.Width)
            {
                hScrollBarImg.Visible = true;
                hScrollBarImg.Maximum = pictureBoxItemViewer.Image.Width - this.ClientRectangle.Width;
            }
            else
            {
                hScrollBarImg.Visible = false;
                // When the image fits horizontally, its offset is reset so it is not left scrolled
                // out of view.
                pictureBoxItemViewer.Left = 0;
            }
            if (this.ClientRectangle.Height < pictureBoxItemViewer.Image.Height)
            {
                vScrollBarImg.Visible = true;
                if (hScrollBarImg.Visible)
                {
                    vScrollBarImg.Height = this.ClientRectangle.Height
                        - hScrollBarImg.Height - toolStripItemViewer.Height;
                    vScrollBarImg.Maximum = pictureBoxItemViewer.Image.Height
                        - (this.ClientRectangle.Height
                        - toolStripItemViewer.Height
                        - hScrollBarImg.Height - 8);
                }
                else
                {
                    vScrollBarImg.Height = this.ClientRectangle.Height
                        - toolStripItemViewer.Height;
                    vScrollBarImg.Maximum = pictureBoxItemViewer.Image.Height
                        - (this.ClientRectangle.Height - toolStripItemViewer.Height
                        - 8);
                }
                // reset width
                hScrollBarImg.Width = this.ClientRectangle.Width - vScrollBarImg.Width;
                // Places the vertical bar directly below the toolbar.
                vScrollBarImg.Top = toolStripItemViewer.Height;
            }
            else
            {
                vScrollBarImg.Visible = false;
                // reset width
                hScrollBarImg.Width = this.ClientRectangle.Width;
                // When the image fits vertically, its vertical offset is reset to the top.
                pictureBoxItemViewer.Top = 0;
            }
        }

        //--------------------------------------------------------------------
        // START OF Event handlers
        private void toolStripButtonZoomIn_Click(object sender, EventArgs e)
        {
            // Zoom buttons do nothing for items shown in the browser.
            if (!((p_CurrentItem) is cdmImage))
            {
                return;
            }
            if (ZOOM_LVLS.Length > currentZoomIndex)
            {
                // The pre-increment moves to the next level before fetching; the button is
                // disabled once the index reaches the last entry, 100 percent.
                zoomImage(ZOOM_LVLS[++currentZoomIndex]);
                toolStripButtonZoomOut.Enabled = true;
                if (ZOOM_LVLS.Length - 1 == currentZoomIndex)
                    toolStripButtonZoomIn.Enabled = false;
            }
        }

        private void toolStripButtonZoomOut_Click(object sender, EventArgs e)
        {
            if (!((p_CurrentItem) is cdmImage))
            {
                return;
            }
            if (0 < currentZoomIndex)
            {
                // The pre-decrement moves to the previous level; reaching index 0 disables this
                // button.
                zoomImage(ZOOM_LVLS[--currentZoomIndex]);
                toolStripButtonZoomIn.Enabled = true;
                if (0 == currentZoomIndex)
                    toolStripButtonZoomOut.Enabled = false;
            }
        }

        private void toolStripComboBoxZoomLvl_SelectedIndexChanged(object sender, EventArgs e)
        {
            double selectedValue = 0.0;
            string currentText = toolStripComboBoxZoomLvl.Text;
            try
            {
                // Strips the trailing percent sign, so "12.5%" parses to 12.5.
                selectedValue = Convert.ToDouble(currentText.Substring(0, currentText.Length - 1));
            }
            catch (InvalidCastException)
            {
                SOLRINORMessageBox.ShowError(String.Format(Resources.ErrorMessages.IllegalZoomPercentage, currentText));
                return;
            }
            // When zoomImage writes the combo text for the current index, the selected index
            // already matches, so no second fetch starts.
            if (currentZoomIndex != toolStripComboBoxZoomLvl.SelectedIndex)
            {
                currentZoomIndex = toolStripComboBoxZoomLvl.SelectedIndex;
                // Button states are recomputed from the new index, because the user can jump
                // straight to either end of the list.
                if (ZOOM_LVLS.Length - 1 == currentZoomIndex)
                    toolStripButtonZoomIn.Enabled = false;
                else
                    toolStripButtonZoomIn.Enabled = true;

                if (0 == currentZoomIndex)
                    toolStripButtonZoomOut.Enabled = false;
                else
                    toolStripButtonZoomOut.Enabled = true;

                zoomImage(selectedValue);
            }
        }

        /// <summary>
        /// The picture box is shifted left by the scroll value to reveal its right-hand part.
        /// </summary>
        private void hScrollBarImg_Scroll(object sender, ScrollEventArgs e)
        {
            pictureBoxItemViewer.Left = -hScrollBarImg.Value;
        }

        private void vScrollBarImg_Scroll(object sender, ScrollEventArgs e)
        {
            pictureBoxItemViewer.Top = -vScrollBarImg.Value;
        }

        /// <summary>
        /// Resizing changes the visible area, so the scroll bar ranges are recomputed.
        /// </summary>
        private void frameItemViewer_Resize(object sender, EventArgs e)
        {
            displayAndConfigureScrollbars();
        }

        private void FormItemViewer_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Flips the item's local file in place, regenerates its thumbnail and fetches it again at
        /// the zoom shown in the combo box. An image library error is reported, but the fetch still
        /// runs.
        /// </summary>
        private void toolStripButtonFlipHorizantal_Click(object sender, EventArgs e)
        {
            if (p_CurrentItem is cdmImage)
            {
                double selectedValue = 0.0;
                string currentText = toolStripComboBoxZoomLvl.Text;
                bool generated;
                // Ending the request straight after beginning it blocks until the local file name
                // is available.
                IAsyncResult async = p_CurrentItem.BeginGetItem(null);
                string fn = p_CurrentItem.EndGetItem(async);
                try
                {
                    dmImageLibWrapper.FlipHorizontal(fn, fn);
                    try
                    {
                        // Thumbnail failures of any kind are swallowed, so the view still
                        // refreshes.
                        cdmThumbnailCreator.GenerateThumbnail(fn, p_CurrentItem.IconFileName, out generated);
                    }
                    catch (Exception)
                    {
                    }
                }
                catch (ImageLibraryException imle)
                {
                    SOLRINORMessageBox.ShowError(imle.Message);
                }
                try
                {
                    // The zoom is read back from the combo label instead of the index, with the
                    // percent sign stripped.
                    selectedValue = Convert.ToDouble(currentText.Substring(0, currentText.Length - 1));
                }
                catch (InvalidCastException)
                {
                    SOLRINORMessageBox.ShowError(String.Format(Resources.ErrorMessages.IllegalZoomPercentage, currentText));
                    return;
                }
                zoomImage(selectedValue);
            }
        }

        /// <summary>
        /// Same sequence as the horizontal flip, but flipping vertically.
        /// </summary>
        private void toolStripButtonFlipVertical_Click(object sender, EventArgs e)
        {
            if (p_CurrentItem is cdmImage)
            {
                bool generated;
                double selectedValue = 0.0;
                string currentText = toolStripComboBoxZoomLvl.Text;
                IAsyncResult async = p_CurrentItem.BeginGetItem(null);
                string fn = p_CurrentItem.EndGetItem(async);
                try
                {
                    dmImageLibWrapper.FlipVertical(fn, fn);
                    try
                    {
                        cdmThumbnailCreator.GenerateThumbnail(fn, p_CurrentItem.IconFileName, out generated);
                    }
                    catch (Exception)
                    {
                    }
                }
                catch (ImageLibraryException imle)
                {
                    SOLRINORMessageBox.ShowError(imle.Message);
                }
                try
                {
                    selectedValue = Convert.ToDouble(currentText.Substring(0, currentText.Length - 1));
                }
                catch (InvalidCastException)
                {
                    SOLRINORMessageBox.ShowError(String.Format(Resources.ErrorMessages.IllegalZoomPercentage, currentText));
                    return;
                }
                zoomImage(selectedValue);
            }
        }

        /// <summary>
        /// Same sequence as the flips; it also reloads the item's in-memory icon from the
        /// regenerated thumbnail.
        /// </summary>
        private void toolStripButtonRotate90_Click(object sender, EventArgs e)
        {
            if (p_CurrentItem is cdmImage)
            {
                bool generated;
                double selectedValue = 0.0;
                string currentText = toolStripComboBoxZoomLvl.Text;
                // Get a temporary file
                IAsyncResult async = p_CurrentItem.BeginGetItem(null);
                string fn = p_CurrentItem.EndGetItem(async);
                try
                {
                    dmImageLibWrapper.Rotate90(fn, fn);
                    try
                    {
                        cdmThumbnailCreator.GenerateThumbnail(fn, p_CurrentItem.IconFileName, out generated);
                        Image oldIcon = p_CurrentItem.IconImage;
                        // Image.FromFile keeps its file open until disposed, so the icon is copied
                        // into a new Bitmap and the loaded image is disposed, which releases the
                        // thumbnail file.
                        using (Image loadedIcon = Image.FromFile(p_CurrentItem.IconFileName))
                        {
                            p_CurrentItem.IconImage = new Bitmap(loadedIcon);
                        }
                        // The previous icon is disposed only after the replacement is assigned.
                        if (oldIcon != null)
                            oldIcon.Dispose();
                    }
                    catch (Exception)
                    {
                    }
                }
                catch (ImageLibraryException imle)
                {
                    SOLRINORMessageBox.ShowError(imle.Message);
                }
                try
                {
                    selectedValue = Convert.ToDouble(currentText.Substring(0, currentText.Length - 1));
                }
                catch (InvalidCastException)
                {
                    SOLRINORMessageBox.ShowError(String.Format(Resources.ErrorMessages.IllegalZoomPercentage, currentText));
                    return;
                }
                zoomImage(selectedValue);
            }
        }


        /// <summary>
        /// OK with no selected right stores an empty "dmimage" value, while a selection stores its
        /// identifier as text. The image is then fetched again at the current zoom level.
        /// </summary>
        void toolStripButtonEditImageRights_Click(object sender, EventArgs e)
        {
            if (p_CurrentItem is cdmImage)
            {
                DialogApplyImageRights dialogImgRights = new DialogApplyImageRights();
                DialogResult result = dialogImgRights.ShowDialog(this);
                if (DialogResult.OK == result)
                {
                    if (null == dialogImgRights.SelectedImageRight)
                    {
                        p_CurrentItem.SetMetadata("dmimage", String.Empty, false);
                    }
                    else
                    {
                        p_CurrentItem.SetMetadata("dmimage", dialogImgRights.SelectedImageRight.ImageRightsIdentifier.ToString(), false);
                    }
                    zoomImage(ZOOM_LVLS[currentZoomIndex]);
                }
            }
        }
        // END OF Event handlers
        //--------------------------------------------------------------------

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The combo box is left empty here; the constructor fills it after this call. The picture
        /// box sits inside the panel, while both scroll bars are direct children of the form.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormItemViewer));
            this.webBrowserItemViewer = new WebBrowser();
            this.toolStripButtonZoomOut = new ToolStripButton();
            this.toolStripButtonZoomIn = new ToolStripButton();
            this.toolStripComboBoxZoomLvl = new ToolStripComboBox();
            this.vScrollBarImg = new VScrollBar();
            this.hScrollBarImg = new HScrollBar();
            this.pictureBoxItemViewer = new PictureBox();
            this.panelImage = new Panel();
            this.toolStripItemViewer = new ToolStrip();
            this.toolStripButtonFlipHorizantal = new ToolStripButton();
            this.toolStripButtonFlipVertical = new ToolStripButton();
            this.toolStripButtonRotate90 = new ToolStripButton();
            this.toolStripButtonEditImageRights = new ToolStripButton();
            ((ISupportInitialize)(this.pictureBoxItemViewer)).BeginInit();
            this.panelImage.SuspendLayout();
            this.toolStripItemViewer.SuspendLayout();
            this.SuspendLayout();
            // 
            // webBrowserItemViewer
            // 
            resources.ApplyResources(this.webBrowserItemViewer, "webBrowserItemViewer");
            this.webBrowserItemViewer.MinimumSize = new Size(15, 16);
            this.webBrowserItemViewer.Name = "webBrowserItemViewer";
            // 
            // toolStripButtonZoomOut
            // 
            this.toolStripButtonZoomOut.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonZoomOut.Image = SOLRINOR.Properties.Resources._02_Imagebarout16x161;
            resources.ApplyResources(this.toolStripButtonZoomOut, "toolStripButtonZoomOut");
            this.toolStripButtonZoomOut.Name = "toolStripButtonZoomOut";
            this.toolStripButtonZoomOut.Click += new EventHandler(this.toolStripButtonZoomOut_Click);
            // 
            // toolStripButtonZoomIn
            // 
            this.toolStripButtonZoomIn.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonZoomIn.Image = SOLRINOR.Properties.Resources._01_Imagebarin16x161;
            resources.ApplyResources(this.toolStripButtonZoomIn, "toolStripButtonZoomIn");
            this.toolStripButtonZoomIn.Name = "toolStripButtonZoomIn";
            this.toolStripButtonZoomIn.Click += new EventHandler(this.toolStripButtonZoomIn_Click);
            // 
            // toolStripComboBoxZoomLvl
            // 
            this.toolStripComboBoxZoomLvl.DropDownStyle = ComboBoxStyle.DropDownList;
            this.toolStripComboBoxZoomLvl.Name = "toolStripComboBoxZoomLvl";
            resources.ApplyResources(this.toolStripComboBoxZoomLvl, "toolStripComboBoxZoomLvl");
            this.toolStripComboBoxZoomLvl.SelectedIndexChanged += new EventHandler(this.toolStripComboBoxZoomLvl_SelectedIndexChanged);
            // 
            // vScrollBarImg
            // 
            resources.ApplyResources(this.vScrollBarImg, "vScrollBarImg");
            this.vScrollBarImg.Name = "vScrollBarImg";
            this.vScrollBarImg.Scroll += new ScrollEventHandler(this.vScrollBarImg_Scroll);
            // 
            // hScrollBarImg
            // 
            resources.ApplyResources(this.hScrollBarImg, "hScrollBarImg");
            this.hScrollBarImg.Name = "hScrollBarImg";
            this.hScrollBarImg.Scroll += new ScrollEventHandler(this.hScrollBarImg_Scroll);
            // 
            // pictureBoxItemViewer
            // 
            resources.ApplyResources(this.pictureBoxItemViewer, "pictureBoxItemViewer");
            this.pictureBoxItemViewer.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBoxItemViewer.Name = "pictureBoxItemViewer";
            this.pictureBoxItemViewer.TabStop = false;
            // 
            // panelImage
            // 
            resources.ApplyResources(this.panelImage, "panelImage");
            this.panelImage.Controls.Add(this.pictureBoxItemViewer);
            this.panelImage.Name = "panelImage";
            // 
            // toolStripItemViewer
            // 
            this.toolStripItemViewer.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStripItemViewer.Items.AddRange(new ToolStripItem[] {
                this.toolStripButtonZoomIn,
                this.toolStripButtonZoomOut,
                this.toolStripComboBoxZoomLvl,
                this.toolStripButtonFlipHorizantal,
                this.toolStripButtonFlipVertical,
                this.toolStripButtonRotate90,
                this.toolStripButtonEditImageRights});
            resources.ApplyResources(this.toolStripItemViewer, "toolStripItemViewer");
            this.toolStripItemViewer.Name = "toolStripItemViewer";
            this.toolStripItemViewer.Stretch = true;
            // 
            // toolStripButtonFlipHorizantal
            // 
            this.toolStripButtonFlipHorizantal.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonFlipHorizantal, "toolStripButtonFlipHorizantal");
            this.toolStripButtonFlipHorizantal.Name = "toolStripButtonFlipHorizantal";
            this.toolStripButtonFlipHorizantal.Click += new EventHandler(this.toolStripButtonFlipHorizantal_Click);
            // 
            // toolStripButtonFlipVertical
            // 
            this.toolStripButtonFlipVertical.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonFlipVertical, "toolStripButtonFlipVertical");
            this.toolStripButtonFlipVertical.Name = "toolStripButtonFlipVertical";
            this.toolStripButtonFlipVertical.Click += new EventHandler(this.toolStripButtonFlipVertical_Click);
            // 
            // toolStripButtonRotate90
            // 
            this.toolStripButtonRotate90.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonRotate90, "toolStripButtonRotate90");
            this.toolStripButtonRotate90.Name = "toolStripButtonRotate90";
            this.toolStripButtonRotate90.Click += new EventHandler(this.toolStripButtonRotate90_Click);
            // 
            // toolStripButtonEditImageRights
            // 
            this.toolStripButtonEditImageRights.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonEditImageRights, "toolStripButtonEditImageRights");
            this.toolStripButtonEditImageRights.Name = "toolStripButtonEditImageRights";
            this.toolStripButtonEditImageRights.Click += new EventHandler(this.toolStripButtonEditImageRights_Click);
            // 
            // FormItemViewer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panelImage);
            this.Controls.Add(this.hScrollBarImg);
            this.Controls.Add(this.vScrollBarImg);
            this.Controls.Add(this.toolStripItemViewer);
            this.Controls.Add(this.webBrowserItemViewer);
            this.Name = "FormItemViewer";
            this.ShowIcon = false;
            this.Load += new EventHandler(this.FormItemViewer_Load);
            this.Resize += new EventHandler(this.frameItemViewer_Resize);
            ((ISupportInitialize)(this.pictureBoxItemViewer)).EndInit();
            this.panelImage.ResumeLayout(false);
            this.panelImage.PerformLayout();
            this.toolStripItemViewer.ResumeLayout(false);
            this.toolStripItemViewer.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
