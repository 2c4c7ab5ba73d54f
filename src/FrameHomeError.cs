/*
 * A borderless, non-taskbar form reports that a project could not be opened and offers ways to
 * recover. The constructor fills in the error text and stores the profile information that Retry
 * later hands back to FormParent. It also lays out the links and embeds the shared FrameCommunity
 * instance inside panelCommunity. Load then sizes the instructions label from the measured text.
 * Resize and OnCommunityLoaded keep the community panel's height in step with that instance.
 * Dispose detaches the instance again before the form's own controls are torn down.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;


namespace SOLRINOR
{
    public class FrameHomeError : Form
    {
        /// <summary>
        /// Kept from the constructor and passed unchanged to
        /// FormParent.Instance.OpenExistingProject when Retry is clicked.
        /// </summary>
        cdmOptionsGlobal.MRUProfileInformation p_profileInfo;

        /// <summary>
        /// The form font is set before InitializeComponent, so the designer code runs with the
        /// message box font already in place.
        /// </summary>
        public FrameHomeError(string error, string errorRecoveryInstructions, cdmServer serv, string profileName, 
                              string collectionName, cdmOptionsGlobal.MRUProfileInformation profileInfo)
        {
            //get the default message box font (set in the display properties)
            Font defaultFont = SystemFonts.MessageBoxFont;

            //set the form to the same font as the message box
            this.Font = new System.Drawing.Font(defaultFont.Name, defaultFont.SizeInPoints, defaultFont.Style);

            InitializeComponent();

            labelErrorTitle.Font = new Font(defaultFont.Name, 12, FontStyle.Bold);
            // The resource string is a format pattern; profileName fills its placeholder to make
            // the bold title.
            labelErrorTitle.Text = string.Format(SOLRINOR.Resources.ApplicationStrings.HomeErrorCantOpenProject, profileName);
            // Aligns the title's top edge with the error icon beside it.
            labelErrorTitle.Top = pictureBoxErrorIcon.Top;

            labelInstructions.Text = error;

            // When no recovery text is given, the label keeps the text the designer resources gave
            // it.
            if (!string.IsNullOrEmpty(errorRecoveryInstructions))
            {
                labelErrorRecoveryInstructions.Text = errorRecoveryInstructions;
            }

            p_profileInfo = profileInfo; // record the mru information so that we can retry opening the project

            splitContainerHomeError.SplitterDistance = 210;
            
            labelGettingStarted.Font = new Font(defaultFont.Name, defaultFont.Size, FontStyle.Bold);

            // All eight links here get the same padding value taken from FormParent.
            linkLabelCreateProject.Padding = FormParent.PaddingIcons;            
            linkLabelNewProject.Padding = FormParent.PaddingIcons;
            linkLabelOpenExisting.Padding = FormParent.PaddingIcons;
            linkLabelSharedProject.Padding = FormParent.PaddingIcons;
            linkLabelTaskBarHelp.Padding = FormParent.PaddingIcons;
            linkLabelTutorials.Padding = FormParent.PaddingIcons;
            linkLabelUSC.Padding = FormParent.PaddingIcons;
            linkLabelUSCHelp.Padding = FormParent.PaddingIcons;

            // Must run after InitializeComponent, because it reads control fonts and text and uses
            // this.Handle, which creates the window handle if it does not exist yet.
            formatPanelLabels(defaultFont);
        }

        /// <summary>
        /// Some setup to format our labels to have a nice gradiant
        /// </summary>
        private void formatPanelLabels(Font sysFont)
        {
            labelErrorInfo.Font = new Font(sysFont.Name, 9, FontStyle.Bold);
            labelUSC.Font = new Font(sysFont.Name, 9, FontStyle.Bold);

            // determine the appropriate height for our labels based on the font
            Graphics g = Graphics.FromHwnd(this.Handle);
            // Measures the header text in its new bold 9-point font so the label height follows
            // the system font size rather than a fixed value.
            SizeF sz = g.MeasureString(labelErrorInfo.Text, labelErrorInfo.Font);
            g.Dispose();
            
            // Adds 5 pixels of room to the measured height; labelUSC copies it so both section
            // headers match.
            labelErrorInfo.Height = Convert.ToInt32(sz.Height) + 5;
            labelUSC.Height = labelErrorInfo.Height;

            // A Form must stop being top-level before it can be given a parent control, so
            // TopLevel is cleared before Parent is set.
            FrameCommunity.Instance.TopLevel = false;
            FrameCommunity.Instance.Parent = panelCommunity;
            FrameCommunity.Instance.Dock = DockStyle.Fill;
            FrameCommunity.Instance.Show();

            // This is only the initial height; OnCommunityLoaded and the Resize handler set it
            // again later.
            panelCommunity.Height = FrameCommunity.Instance.PreferredHeight;

        }

        /// <summary>
        /// Re-reads the community content height, then sizes table row 2, which holds
        /// panelCommunity and panelHelp, to the lower of the two bottoms plus 25. For example, help
        /// bottom 300 and community bottom 260 gives a row of 325.
        /// </summary>
        public void OnCommunityLoaded()
        {
            panelCommunity.Height = FrameCommunity.Instance.PreferredHeight;
            if (panelCommunity.Bottom < panelHelp.Bottom)
            {
                tableLayoutPanelHomeError.RowStyles[2] = new RowStyle(SizeType.Absolute, panelHelp.Bottom + 25);
            }
            else
            {
                tableLayoutPanelHomeError.RowStyles[2] = new RowStyle(SizeType.Absolute, panelCommunity.Bottom + 25);
            }
        }

        /// <summary>
        /// Passes null to the parent's CreateNewProject; this form holds no project data of its
        /// own.
        /// </summary>
        private void createNewProject()
        {
            // delegate this to the parent
            FormParent.Instance.CreateNewProject(null);
        }

        #region Paint functions for the background Gradient and underscore line
        private void splitContainer1_Panel1_Paint(object sender, PaintEventArgs e)
        {
            //draw the gradient background
            Rectangle grdThemeBackgroundRect = new Rectangle(0, 0, this.Width, this.Height);
            // A 90-degree angle makes the gradient run top to bottom, from white to light blue,
            // across the whole form's size.
            Brush grdBackground = new System.Drawing.Drawing2D.LinearGradientBrush(grdThemeBackgroundRect, Color.White, Color.LightBlue, 90f);

            //find the points to render the underscore line
            int yCoord = labelGettingStarted.Bottom;
            int leftXCoord = labelGettingStarted.Left;
            // Mirrors the left margin on the right: with a 210-pixel panel and a label at x = 12,
            // the line runs from 12 to 198.
            int rightXCoord = splitContainerHomeError.Panel1.ClientRectangle.Right - leftXCoord;

            //render the gradient and the underscore line
            e.Graphics.FillRectangle(grdBackground, grdThemeBackgroundRect);
            e.Graphics.DrawLine(new Pen(Color.DarkBlue), new Point(leftXCoord, yCoord), 
                new Point(rightXCoord, yCoord));
        }

        /// <summary>
        /// Paints over the whole label, covering its designer BackColor. It then redraws the text
        /// itself at an inset of (5, 2).
        /// </summary>
        private void labelUSC_Paint(object sender, PaintEventArgs e)
        {
            //draw the gradient background
            Rectangle lblLabelRect = new Rectangle(0, 0, labelUSC.Width, labelUSC.Height);
            Brush grdBackground = new System.Drawing.Drawing2D.LinearGradientBrush(lblLabelRect, Color.White, Color.LightGray, 90f);
 
            //render the gradient and the text
            e.Graphics.FillRectangle(grdBackground, lblLabelRect);
            e.Graphics.DrawString(labelUSC.Text, labelUSC.Font, Brushes.Black, new Point(5,2));
            grdBackground.Dispose();            
        }

        #endregion


        #region Events for initializing the form, and formatting Controls

        private void FrameHomeError_Load(object sender, EventArgs e)
        {
            // set our images
            linkLabelSharedProject.Image = Properties.Resources.open_16x16;
            linkLabelNewProject.Image = Properties.Resources.new_16x16;
            linkLabelRetry.Image = Properties.Resources.ref_16x16;

            // Stretches the instructions label to the width of the error info panel below it, so
            // the wrap estimate uses that width.
            labelInstructions.Left = panelErrorInfo.Left;
            labelInstructions.Width = panelErrorInfo.Width;

            Graphics wizG = Graphics.FromHwnd(labelInstructions.Handle);
            SizeF textWizSize = wizG.MeasureString(labelInstructions.Text, labelInstructions.Font);
            wizG.Dispose();

            // Integer division estimates how many extra wrapped lines the one-line text needs: a
            // 950-pixel string in a 400-pixel label gives 2, so the height becomes three times
            // PreferredHeight.
            int extraWizRows = (int)textWizSize.Width / labelInstructions.Width;
            labelInstructions.Height = labelInstructions.PreferredHeight * (extraWizRows + 1);

            //----- Lets set the images
            linkLabelCreateProject.Image = Properties.Resources.new_16x16;
            linkLabelOpenExisting.Image = Properties.Resources.open_16x16;

            // Panel1 is the fixed panel, so this 210-pixel width holds when the form resizes.
            splitContainerHomeError.SplitterDistance = 210;
        }

        /// <summary>
        /// Wired both to linkLabelCreateProject's LinkClicked and to linkLabelNewProject's Click
        /// event.
        /// </summary>
        private void linkLabelCreateProject_LinkClicked(object sender, EventArgs e)
        {
            createNewProject();
        }

        private void panelErrorInfo_Paint(object sender, PaintEventArgs e)
        {
            // Draws a gray rule one pixel below the recovery instructions, inset on the right by
            // the label's left offset.
            int lineYCoord = labelErrorRecoveryInstructions.Bottom + 1;
            int leftCorCoord = labelErrorRecoveryInstructions.Left;
            int rightCorCoord = panelErrorInfo.Right - labelErrorRecoveryInstructions.Left;
            e.Graphics.DrawLine(new Pen(FrameTemplate.GrayTextColor), new Point(leftCorCoord, lineYCoord), new Point(rightCorCoord, lineYCoord));
            return;
        }

        #endregion

        #region Events triggered by the ProfileControls

        /// <summary>
        /// Retries with the exact profile information that failed, without asking the user again.
        /// </summary>
        private void linkLabelRetry_LinkClicked(object sender, EventArgs e)
        {
            FormParent.Instance.OpenExistingProject(p_profileInfo);
        }

        /// <summary>
        /// Also handles clicks on linkLabelSharedProject, so both links open the same dialog.
        /// </summary>
        private void linkLabelOpenExisting_LinkClicked(object sender, EventArgs e)
        {
            FormParent.Instance.OpenExistingProjectDialog();
        }

        #endregion

        #region Events to format labels when the mouse moves over them

        /// <summary>
        /// Shared by the left task-bar links; the green highlight is undone in
        /// linkLabelTaskItem_MouseLeave.
        /// </summary>
        private void linkLabelTaskItem_MouseEnter(object sender, EventArgs e)
        {
            LinkLabel selectedLink = (LinkLabel)sender;
            selectedLink.BackColor = Color.FromArgb(207, 241, 198);
            selectedLink.LinkColor = Color.FromArgb(40, 120, 35);
        }

        private void linkLabelTaskItem_MouseLeave(object sender, EventArgs e)
        {
            LinkLabel selectedLink = (LinkLabel)sender;
            // Restores the task-bar blue the designer gives these links; if that designer colour
            // changes, this value must change too.
            selectedLink.BackColor = Color.FromArgb(193, 217, 234);
            selectedLink.LinkColor = Color.FromArgb(0, 0, 255);
        }

        private void linkLabelHomeItem_MouseEnter(object sender, EventArgs e)
        {
            LinkLabel selectedLink = (LinkLabel)sender;
            selectedLink.BackColor = Color.FromArgb(207, 241, 198);
            selectedLink.LinkColor = Color.FromArgb(40, 120, 35);
        }

        /// <summary>
        /// Shared by the links on white panels, so leaving restores White, their designer
        /// BackColor.
        /// </summary>
        private void linkLabelHomeItem_MouseLeave(object sender, EventArgs e)
        {
            LinkLabel selectedLink = (LinkLabel)sender;
            selectedLink.BackColor = Color.White;
            selectedLink.LinkColor = Color.FromArgb(0, 0, 255);
        }

        #endregion

        #region LinkClicked Events to open the websites for the help docs.

        private void linkLabelUSC_LinkClicked(object sender, EventArgs e)
        {
            try
            {
                // Starting a URL opens it with the system's default handler; a Win32Exception from
                // a missing handler is swallowed so the click does nothing.
                Process.Start("http://docs.example/USC");
            }
            catch (System.ComponentModel.Win32Exception)
            {
                //Nothing to do if the user doesn't have a browser set
            }
        }

        private void linkLabelTutorials_LinkClicked(object sender, EventArgs e)
        {
            try
            {
                Process.Start("http://docs.example/USC/tutorials/index.asp");
            }
            catch (System.ComponentModel.Win32Exception)
            {
                //Nothing to do if the user doesn't have a browser set
            }

        }

        /// <summary>
        /// Also the Click handler for linkLabelTaskBarHelp, so both help links open the same page.
        /// </summary>
        private void linkLabelUSCHelp_LinkClicked(object sender, EventArgs e)
        {
            try
            {
                Process.Start("http://www.docs.example/help6/projectclient/index.asp");
            }
            catch (System.ComponentModel.Win32Exception)
            {
                //Nothing to do if the user doesn't have a browser set
            }
        }

        #endregion

        private void FrameHomeError_Resize(object sender, EventArgs e)
        {
            // Keeps the community panel as tall as the embedded instance wants after every resize.
            panelCommunity.Height = FrameCommunity.Instance.PreferredHeight;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The community instance is shared, so it is unparented first; otherwise disposing
            // this form would dispose it along with panelCommunity's other children.
            FrameCommunity.Instance.Parent = null;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrameHomeError));
            this.splitContainerHomeError = new System.Windows.Forms.SplitContainer();
            this.labelGettingStarted = new System.Windows.Forms.Label();
            this.linkLabelTaskBarHelp = new System.Windows.Forms.LinkLabel();
            this.linkLabelOpenExisting = new System.Windows.Forms.LinkLabel();
            this.linkLabelCreateProject = new System.Windows.Forms.LinkLabel();
            this.tableLayoutPanelHomeError = new System.Windows.Forms.TableLayoutPanel();
            this.panelHelp = new System.Windows.Forms.Panel();
            this.linkLabelUSC = new System.Windows.Forms.LinkLabel();
            this.linkLabelTutorials = new System.Windows.Forms.LinkLabel();
            this.linkLabelUSCHelp = new System.Windows.Forms.LinkLabel();
            this.labelUSC = new System.Windows.Forms.Label();
            this.panelCommunity = new System.Windows.Forms.Panel();
            this.panelErrorInfo = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelErrorRecoveryInstructions = new System.Windows.Forms.Label();
            this.linkLabelRetry = new System.Windows.Forms.LinkLabel();
            this.linkLabelSharedProject = new System.Windows.Forms.LinkLabel();
            this.linkLabelNewProject = new System.Windows.Forms.LinkLabel();
            this.labelErrorInfo = new System.Windows.Forms.Label();
            this.panelErrorDescription = new System.Windows.Forms.Panel();
            this.pictureBoxErrorIcon = new System.Windows.Forms.PictureBox();
            this.labelInstructions = new System.Windows.Forms.Label();
            this.labelErrorTitle = new System.Windows.Forms.Label();
            this.splitContainerHomeError.Panel1.SuspendLayout();
            this.splitContainerHomeError.Panel2.SuspendLayout();
            this.splitContainerHomeError.SuspendLayout();
            this.tableLayoutPanelHomeError.SuspendLayout();
            this.panelHelp.SuspendLayout();
            this.panelErrorInfo.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panelErrorDescription.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxErrorIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainerHomeError
            // 
            resources.ApplyResources(this.splitContainerHomeError, "splitContainerHomeError");
            this.splitContainerHomeError.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainerHomeError.Name = "splitContainerHomeError";
            // 
            // splitContainerHomeError.Panel1
            // 
            this.splitContainerHomeError.Panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(187)))), ((int)(((byte)(218)))));
            this.splitContainerHomeError.Panel1.Controls.Add(this.labelGettingStarted);
            this.splitContainerHomeError.Panel1.Controls.Add(this.linkLabelTaskBarHelp);
            this.splitContainerHomeError.Panel1.Controls.Add(this.linkLabelOpenExisting);
            this.splitContainerHomeError.Panel1.Controls.Add(this.linkLabelCreateProject);
            // 
            // splitContainerHomeError.Panel2
            // 
            resources.ApplyResources(this.splitContainerHomeError.Panel2, "splitContainerHomeError.Panel2");
            this.splitContainerHomeError.Panel2.BackColor = System.Drawing.Color.White;
            this.splitContainerHomeError.Panel2.Controls.Add(this.tableLayoutPanelHomeError);
            // 
            // labelGettingStarted
            // 
            resources.ApplyResources(this.labelGettingStarted, "labelGettingStarted");
            this.labelGettingStarted.BackColor = System.Drawing.Color.Transparent;
            this.labelGettingStarted.Name = "labelGettingStarted";
            // 
            // linkLabelTaskBarHelp
            // 
            resources.ApplyResources(this.linkLabelTaskBarHelp, "linkLabelTaskBarHelp");
            this.linkLabelTaskBarHelp.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(217)))), ((int)(((byte)(234)))));
            this.linkLabelTaskBarHelp.CausesValidation = false;
            this.linkLabelTaskBarHelp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabelTaskBarHelp.Image = global::SOLRINOR.Properties.Resources.help1;
            this.linkLabelTaskBarHelp.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelTaskBarHelp.Name = "linkLabelTaskBarHelp";
            this.linkLabelTaskBarHelp.TabStop = true;
            this.linkLabelTaskBarHelp.MouseLeave += new System.EventHandler(this.linkLabelTaskItem_MouseLeave);
            this.linkLabelTaskBarHelp.Click += new System.EventHandler(this.linkLabelUSCHelp_LinkClicked);
            this.linkLabelTaskBarHelp.MouseEnter += new System.EventHandler(this.linkLabelTaskItem_MouseEnter);
            // 
            // linkLabelOpenExisting
            // 
            resources.ApplyResources(this.linkLabelOpenExisting, "linkLabelOpenExisting");
            this.linkLabelOpenExisting.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(217)))), ((int)(((byte)(234)))));
            this.linkLabelOpenExisting.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabelOpenExisting.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelOpenExisting.Name = "linkLabelOpenExisting";
            this.linkLabelOpenExisting.TabStop = true;
            this.linkLabelOpenExisting.MouseLeave += new System.EventHandler(this.linkLabelTaskItem_MouseLeave);
            this.linkLabelOpenExisting.Click += new System.EventHandler(this.linkLabelOpenExisting_LinkClicked);
            this.linkLabelOpenExisting.MouseEnter += new System.EventHandler(this.linkLabelTaskItem_MouseEnter);
            // 
            // linkLabelCreateProject
            // 
            resources.ApplyResources(this.linkLabelCreateProject, "linkLabelCreateProject");
            this.linkLabelCreateProject.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(217)))), ((int)(((byte)(234)))));
            this.linkLabelCreateProject.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabelCreateProject.ForeColor = System.Drawing.SystemColors.ControlLight;
            this.linkLabelCreateProject.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelCreateProject.Name = "linkLabelCreateProject";
            this.linkLabelCreateProject.TabStop = true;
            this.linkLabelCreateProject.MouseLeave += new System.EventHandler(this.linkLabelTaskItem_MouseLeave);
            this.linkLabelCreateProject.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelCreateProject_LinkClicked);
            this.linkLabelCreateProject.MouseEnter += new System.EventHandler(this.linkLabelTaskItem_MouseEnter);
            // 
            // tableLayoutPanelHomeError
            // 
            resources.ApplyResources(this.tableLayoutPanelHomeError, "tableLayoutPanelHomeError");
            this.tableLayoutPanelHomeError.Controls.Add(this.panelHelp, 3, 2);
            this.tableLayoutPanelHomeError.Controls.Add(this.panelCommunity, 1, 2);
            this.tableLayoutPanelHomeError.Controls.Add(this.panelErrorInfo, 1, 1);
            this.tableLayoutPanelHomeError.Controls.Add(this.panelErrorDescription, 1, 0);
            this.tableLayoutPanelHomeError.Name = "tableLayoutPanelHomeError";
            // 
            // panelHelp
            // 
            resources.ApplyResources(this.panelHelp, "panelHelp");
            this.panelHelp.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(235)))), ((int)(((byte)(240)))));
            this.panelHelp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelHelp.Controls.Add(this.linkLabelUSC);
            this.panelHelp.Controls.Add(this.linkLabelTutorials);
            this.panelHelp.Controls.Add(this.linkLabelUSCHelp);
            this.panelHelp.Controls.Add(this.labelUSC);
            this.panelHelp.Name = "panelHelp";
            // 
            // linkLabelUSC
            // 
            resources.ApplyResources(this.linkLabelUSC, "linkLabelUSC");
            this.linkLabelUSC.BackColor = System.Drawing.Color.White;
            this.linkLabelUSC.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabelUSC.Image = global::SOLRINOR.Properties.Resources.information;
            this.linkLabelUSC.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelUSC.Name = "linkLabelUSC";
            this.linkLabelUSC.TabStop = true;
            this.linkLabelUSC.MouseLeave += new System.EventHandler(this.linkLabelHomeItem_MouseLeave);
            this.linkLabelUSC.Click += new System.EventHandler(this.linkLabelUSC_LinkClicked);
            this.linkLabelUSC.MouseEnter += new System.EventHandler(this.linkLabelHomeItem_MouseEnter);
            // 
            // linkLabelTutorials
            // 
            resources.ApplyResources(this.linkLabelTutorials, "linkLabelTutorials");
            this.linkLabelTutorials.BackColor = System.Drawing.Color.White;
            this.linkLabelTutorials.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabelTutorials.Image = global::SOLRINOR.Properties.Resources.information;
            this.linkLabelTutorials.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelTutorials.Name = "linkLabelTutorials";
            this.linkLabelTutorials.TabStop = true;
            this.linkLabelTutorials.MouseLeave += new System.EventHandler(this.linkLabelHomeItem_MouseLeave);
            this.linkLabelTutorials.Click += new System.EventHandler(this.linkLabelTutorials_LinkClicked);
            this.linkLabelTutorials.MouseEnter += new System.EventHandler(this.linkLabelHomeItem_MouseEnter);
            // 
            // linkLabelUSCHelp
            // 
            resources.ApplyResources(this.linkLabelUSCHelp, "linkLabelUSCHelp");
            this.linkLabelUSCHelp.BackColor = System.Drawing.Color.White;
            this.linkLabelUSCHelp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabelUSCHelp.Image = global::SOLRINOR.Properties.Resources.help1;
            this.linkLabelUSCHelp.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabelUSCHelp.Name = "linkLabelUSCHelp";
            this.linkLabelUSCHelp.TabStop = true;
            this.linkLabelUSCHelp.MouseLeave += new System.EventHandler(this.linkLabelHomeItem_MouseLeave);
            this.linkLabelUSCHelp.Click += new System.EventHandler(this.linkLabelUSCHelp_LinkClicked);
            this.linkLabelUSCHelp.MouseEnter += new System.EventHandler(this.linkLabelHomeItem_MouseEnter);
            // 
            // labelUSC
            // 
            this.labelUSC.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            resources.ApplyResources(this.labelUSC, "labelUSC");
            this.labelUSC.Name = "labelUSC";
            this.labelUSC.Paint += new System.Windows.Forms.PaintEventHandler(this.labelUSC_Paint);
            // 
            // panelCommunity
            // 
            resources.ApplyResources(this.panelCommunity, "panelCommunity");
            this.panelCommunity.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(235)))), ((int)(((byte)(240)))));
            this.panelCommunity.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelCommunity.Name = "panelCommunity";
            // 
            // panelErrorInfo
            // 
            this.panelErrorInfo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(235)))), ((int)(((byte)(240)))));
            this.panelErrorInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tableLayoutPanelHomeError.SetColumnSpan(this.panelErrorInfo, 3);
            this.panelErrorInfo.Controls.Add(this.panel1);
            this.panelErrorInfo.Controls.Add(this.linkLabelRetry);
            this.panelErrorInfo.Controls.Add(this.linkLabelSharedProject);
            this.panelErrorInfo.Controls.Add(this.linkLabelNewProject);
            this.panelErrorInfo.Controls.Add(this.labelErrorInfo);
            resources.ApplyResources(this.panelErrorInfo, "panelErrorInfo");
            this.panelErrorInfo.Name = "panelErrorInfo";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.labelErrorRecoveryInstructions);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // labelErrorRecoveryInstructions
            // 
            resources.ApplyResources(this.labelErrorRecoveryInstructions, "labelErrorRecoveryInstructions");
            this.labelErrorRecoveryInstructions.Name = "labelErrorRecoveryInstructions";
            // 
            // linkLabelRetry
            // 
            resources.ApplyResources(this.linkLabelRetry, "linkLabelRetry");
            this.linkLabelRetry.BackColor = System.Drawing.Color.White;
            this.linkLabelRetry.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabelRetry.Image = global::SOLRINOR.Properties.Resources.Retry;
            this.linkLabelRetry.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelRetry.Name = "linkLabelRetry";
            this.linkLabelRetry.TabStop = true;
            this.linkLabelRetry.MouseLeave += new System.EventHandler(this.linkLabelHomeItem_MouseLeave);
            this.linkLabelRetry.Click += new System.EventHandler(this.linkLabelRetry_LinkClicked);
            this.linkLabelRetry.MouseEnter += new System.EventHandler(this.linkLabelHomeItem_MouseEnter);
            // 
            // linkLabelSharedProject
            // 
            resources.ApplyResources(this.linkLabelSharedProject, "linkLabelSharedProject");
            this.linkLabelSharedProject.BackColor = System.Drawing.Color.White;
            this.linkLabelSharedProject.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabelSharedProject.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelSharedProject.Name = "linkLabelSharedProject";
            this.linkLabelSharedProject.TabStop = true;
            this.linkLabelSharedProject.MouseLeave += new System.EventHandler(this.linkLabelHomeItem_MouseLeave);
            this.linkLabelSharedProject.Click += new System.EventHandler(this.linkLabelOpenExisting_LinkClicked);
            this.linkLabelSharedProject.MouseEnter += new System.EventHandler(this.linkLabelHomeItem_MouseEnter);
            // 
            // linkLabelNewProject
            // 
            resources.ApplyResources(this.linkLabelNewProject, "linkLabelNewProject");
            this.linkLabelNewProject.BackColor = System.Drawing.Color.White;
            this.linkLabelNewProject.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabelNewProject.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelNewProject.Name = "linkLabelNewProject";
            this.linkLabelNewProject.TabStop = true;
            this.linkLabelNewProject.MouseLeave += new System.EventHandler(this.linkLabelHomeItem_MouseLeave);
            this.linkLabelNewProject.Click += new System.EventHandler(this.linkLabelCreateProject_LinkClicked);
            this.linkLabelNewProject.MouseEnter += new System.EventHandler(this.linkLabelHomeItem_MouseEnter);
            // 
            // labelErrorInfo
            // 
            this.labelErrorInfo.BackColor = System.Drawing.Color.Red;
            this.labelErrorInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.labelErrorInfo, "labelErrorInfo");
            this.labelErrorInfo.Name = "labelErrorInfo";
            // 
            // panelErrorDescription
            // 
            this.tableLayoutPanelHomeError.SetColumnSpan(this.panelErrorDescription, 3);
            this.panelErrorDescription.Controls.Add(this.pictureBoxErrorIcon);
            this.panelErrorDescription.Controls.Add(this.labelInstructions);
            this.panelErrorDescription.Controls.Add(this.labelErrorTitle);
            resources.ApplyResources(this.panelErrorDescription, "panelErrorDescription");
            this.panelErrorDescription.Name = "panelErrorDescription";
            // 
            // pictureBoxErrorIcon
            // 
            this.pictureBoxErrorIcon.Image = global::SOLRINOR.Properties.Resources.error;
            resources.ApplyResources(this.pictureBoxErrorIcon, "pictureBoxErrorIcon");
            this.pictureBoxErrorIcon.Name = "pictureBoxErrorIcon";
            this.pictureBoxErrorIcon.TabStop = false;
            // 
            // labelInstructions
            // 
            resources.ApplyResources(this.labelInstructions, "labelInstructions");
            this.labelInstructions.Name = "labelInstructions";
            // 
            // labelErrorTitle
            // 
            resources.ApplyResources(this.labelErrorTitle, "labelErrorTitle");
            this.labelErrorTitle.Name = "labelErrorTitle";
            // 
            // FrameHomeError
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.splitContainerHomeError);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrameHomeError";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.FrameHomeError_Load);
            this.Resize += new System.EventHandler(this.FrameHomeError_Resize);
            this.splitContainerHomeError.Panel1.ResumeLayout(false);
            this.splitContainerHomeError.Panel1.PerformLayout();
            this.splitContainerHomeError.Panel2.ResumeLayout(false);
            this.splitContainerHomeError.ResumeLayout(false);
            this.tableLayoutPanelHomeError.ResumeLayout(false);
            this.panelHelp.ResumeLayout(false);
            this.panelErrorInfo.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panelErrorDescription.ResumeLayout(false);
            this.panelErrorDescription.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxErrorIcon)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// The null check in Dispose skips disposal while this container is unset.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        private SplitContainer splitContainerHomeError;
        private LinkLabel linkLabelOpenExisting;
        private LinkLabel linkLabelCreateProject;
        private LinkLabel linkLabelTaskBarHelp;
        private Label labelGettingStarted;
        private TableLayoutPanel tableLayoutPanelHomeError;
        private Panel panelErrorDescription;
        private Panel panelHelp;
        private LinkLabel linkLabelUSC;
        private LinkLabel linkLabelTutorials;
        private LinkLabel linkLabelUSCHelp;
        private Label labelUSC;
        /// <summary>
        /// Host panel for the shared FrameCommunity instance, placed in column 1 of row 2.
        /// </summary>
        private Panel panelCommunity;
        private Panel panelErrorInfo;
        private LinkLabel linkLabelRetry;
        private LinkLabel linkLabelSharedProject;
        private LinkLabel linkLabelNewProject;
        private Label labelErrorInfo;
        private PictureBox pictureBoxErrorIcon;
        private Label labelInstructions;
        private Label labelErrorTitle;
        /// <summary>
        /// White backing panel that holds the recovery instructions inside panelErrorInfo.
        /// </summary>
        private Panel panel1;
        private Label labelErrorRecoveryInstructions;

        #endregion
    }
}
