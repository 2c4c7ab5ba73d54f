/*
 * Builds the start page: a sidebar of task links on the left, and a table on the right holding
 * instructions, first-step links, a help box and a community panel. The shared FrameCommunity
 * singleton is embedded in panelCommunity, where its preferred height sets the panel's height at
 * construction, on resize and through OnCommunityLoaded; the designer's Dispose detaches it again.
 * Link clicks hand project work to the FormParent singleton or open help pages in the shell.
 * Header labels and the form background are painted here with gradients.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using SOLRINOR.Properties;
using System.Diagnostics;

namespace SOLRINOR
{
    public partial class FrameHomeNew : Form
    {
        public FrameHomeNew(FormParent parent)
        {
            // Copies the message box font and sets it before InitializeComponent, so the form's
            // font is in place while its controls are built and laid out.
            Font sysFont = SystemFonts.MessageBoxFont;
            Font = new Font(sysFont.Name, sysFont.SizeInPoints, sysFont.Style);
            InitializeComponent();
            
            labelGettingStarted.Font = new Font(sysFont.Name, 9, FontStyle.Bold);
            labelGettingStartedMain.Font = new Font(sysFont.Name, 12, FontStyle.Bold);
            labelWelcome.Font = new Font(sysFont.Name, 10, FontStyle.Bold);
            // This must follow InitializeComponent, because it uses the labels and panelCommunity
            // that it creates.
            formatPanelLabels(sysFont);

            // The eight link labels all get the same icon padding from FormParent, so their text
            // lines up.
            linkLabelCreateProject.Padding = FormParent.PaddingIcons;
            linkLabelNewProject.Padding = FormParent.PaddingIcons;
            linkLabelOpenExisting.Padding = FormParent.PaddingIcons;
            linkLabelSharedProject.Padding = FormParent.PaddingIcons;
            linkLabelTaskBarHelp.Padding = FormParent.PaddingIcons;
            linkLabelTutorials.Padding = FormParent.PaddingIcons;
            linkLabelUSC.Padding = FormParent.PaddingIcons;
            linkLabelUSCHelp.Padding = FormParent.PaddingIcons;
        }

        /// <summary>
        /// Row 2 holds both panelHelp and panelCommunity, so it is sized to the lower bottom edge
        /// plus 25 pixels. For example, a help bottom of 300 and a community bottom of 420 give an
        /// absolute row height of 445.
        /// </summary>
        public void OnCommunityLoaded()
        {
            panelCommunity.Height = FrameCommunity.Instance.PreferredHeight; 
            
            if(panelCommunity.Bottom < panelHelp.Bottom)
                tableLayoutPanelNewHome.RowStyles[2] = new RowStyle(SizeType.Absolute,
                                                                    panelHelp.Bottom + 25);
            else
                tableLayoutPanelNewHome.RowStyles[2] = new RowStyle(SizeType.Absolute,
                                                                    panelCommunity.Bottom + 25);
        }

        /// <summary>
        /// Measuring text needs a window handle, so reading Handle here creates the form's handle
        /// if it does not exist yet.
        /// </summary>
        private void formatPanelLabels(Font sysFont)
        {
            labelChooseTask.Font = new Font(sysFont.Name, 9, FontStyle.Bold);
            labelUSC.Font = new Font(sysFont.Name, 9, FontStyle.Bold);

            Graphics g = Graphics.FromHwnd(this.Handle);
            SizeF size = g.MeasureString(labelUSC.Text, labelUSC.Font);
            g.Dispose();
            
            // The measured height is rounded, then 5 pixels are added as margin. labelChooseTask
            // copies this height so both header bars match.
            labelUSC.Height = Convert.ToInt32(size.Height) + 5;

            labelChooseTask.Height = labelUSC.Height;

            // TopLevel must be false before a form can be given a parent control, because WinForms
            // refuses to add a top-level form as a child.
            FrameCommunity.Instance.TopLevel = false;
            FrameCommunity.Instance.Parent = panelCommunity;
            FrameCommunity.Instance.Dock = DockStyle.Fill;
            FrameCommunity.Instance.Show();
            panelCommunity.Height = FrameCommunity.Instance.PreferredHeight;
        }

        private void createNewProject()
        {
            FormParent.Instance.CreateNewProject(null);
        }
      
        /// <summary>
        /// Fills the whole form with a vertical white-to-light-blue gradient, then draws a dark
        /// blue rule under labelGettingStarted, inset on the right by the same amount as the
        /// label's left edge.
        /// </summary>
        private void FrameHomeNew_Paint(object sender, PaintEventArgs e)
        {
            Rectangle r = new Rectangle(0, 0, this.Width, this.Height);
            Brush myBrush = new System.Drawing.Drawing2D.LinearGradientBrush(r, 
                                                                             Color.White, 
                                                                             Color.LightBlue, 
                                                                             90.0f);

            int bottom = labelGettingStarted.Bottom;
            int startPoint = labelGettingStarted.Left;
            int endPoint = splitContainerHomeNew.Panel1.ClientRectangle.Right - startPoint;

            e.Graphics.FillRectangle(myBrush, r);
            e.Graphics.DrawLine(new Pen(Color.DarkBlue), 
                                new Point(startPoint, bottom), 
                                new Point(endPoint, bottom));
        }

        /// <summary>
        /// The gradient covers the whole label, including the text it drew itself, so the text is
        /// drawn again in black at offset (5, 2).
        /// </summary>
        private void labelFirstSteps_Paint(object sender, PaintEventArgs e)
        {
            Rectangle r = new Rectangle(0, 0, labelChooseTask.Width, labelChooseTask.Height);
            Brush myBrush = new System.Drawing.Drawing2D.LinearGradientBrush(r,
                                                                             FrameHome.GradientStart,
                                                                             FrameHome.GradientEnd,
                                                                             90.0f);
            
            e.Graphics.FillRectangle(myBrush, r);
            e.Graphics.DrawString(labelChooseTask.Text, 
                                  labelChooseTask.Font, 
                                  Brushes.Black, 
                                  new PointF(5, 2));
            myBrush.Dispose();
        }

        /// <summary>
        /// Same gradient header as labelFirstSteps_Paint, applied to labelUSC.
        /// </summary>
        private void labelUSC_Paint(object sender, PaintEventArgs e)
        {
            Rectangle r = new Rectangle(0, 0, labelUSC.Width, labelUSC.Height);
            Brush myBrush = new System.Drawing.Drawing2D.LinearGradientBrush(r, 
                                                                             FrameHome.GradientStart,
                                                                             FrameHome.GradientEnd,
                                                                             90.0f);

            e.Graphics.FillRectangle(myBrush, r);
            e.Graphics.DrawString(labelUSC.Text, 
                                  labelUSC.Font, 
                                  Brushes.Black, 
                                  new PointF(5, 2));
            myBrush.Dispose();
        }

        /// <summary>
        /// Draws a gray rule one pixel below each of labelNewProject and labelSharedProject,
        /// starting at labelNewProject's left edge.
        /// </summary>
        private void panelFirstSteps_Paint(object sender, PaintEventArgs e)
        {
            int yPos = labelNewProject.Bottom + 1;
            int start = labelNewProject.Left;
            int end = panelFirstSteps.Right - labelNewProject.Left;
            
            e.Graphics.DrawLine(new Pen(FrameTemplate.GrayTextColor),
                                new Point(start, yPos),
                                new Point(end, yPos));

            yPos = labelSharedProject.Bottom + 1;
            e.Graphics.DrawLine(new Pen(FrameTemplate.GrayTextColor),
                                 new Point(start, yPos),
                                 new Point(end, yPos));
        }

        /// <summary>
        /// The designer attaches this handler to the Click events of both linkLabelNewProject and
        /// the sidebar's linkLabelCreateProject.
        /// </summary>
        private void linkLabelNewProject_LinkClicked(object sender, EventArgs e)
        {
            FormParent.Instance.CreateNewProject(null);
        }

        /// <summary>
        /// The designer also attaches this handler to the Click of the sidebar's
        /// linkLabelOpenExisting.
        /// </summary>
        private void linkLabelSharedProject_LinkClicked(object sender, EventArgs e)
        {
            FormParent.Instance.OpenSharedProject();
        }

        /// <summary>
        /// Estimates how many lines the instruction text wraps to by dividing its single-line width
        /// by the label width. For example, 900 / 400 gives 2 (integer division), so the height
        /// becomes three times PreferredHeight.
        /// </summary>
        private void FrameHomeNew_Load(object sender, EventArgs e)
        {
            Graphics g = Graphics.FromHwnd(labelInstructions.Handle);
            SizeF size = g.MeasureString(labelInstructions.Text, labelInstructions.Font);
            g.Dispose();
            int lines = (int)size.Width / labelInstructions.Width;

            labelInstructions.Height = (labelInstructions.PreferredHeight) * (lines + 1);
        }

        private void splitContainerHomeNew_Panel1_Resize(object sender, EventArgs e)
        {
        }

        private void pictureBoxCreateNewProject_Click(object sender, EventArgs e)
        {
            createNewProject();
        }

        private void linkLabelOpenExisting_Click(object sender, EventArgs e)
        {
            FormParent.Instance.OpenExistingProjectDialog();
        }

        private void pictureBoxOpenSharedProject_Click(object sender, EventArgs e)
        {
            FormParent.Instance.OpenSharedProject();
        }

        /// <summary>
        /// Sidebar task links turn green on hover.
        /// </summary>
        private void linkLabelTaskItem_MouseEnter(object sender, EventArgs e)
        {
            LinkLabel l = (LinkLabel)sender;
            l.BackColor = Color.FromArgb(207, 241, 198);
            l.LinkColor = Color.FromArgb(40, 120, 35);
        }

        /// <summary>
        /// Restores the light blue background the designer gives the sidebar links, along with a
        /// blue link colour.
        /// </summary>
        private void linkLabelTaskItem_MouseLeave(object sender, EventArgs e)
        {
            LinkLabel l = (LinkLabel)sender;
            l.BackColor = Color.FromArgb(193, 217, 234);
            l.LinkColor = Color.FromArgb(0, 0, 255);
        }

        private void linkLabelHomeItem_MouseEnter(object sender, EventArgs e)
        {
            LinkLabel l = (LinkLabel)sender;
            l.BackColor = Color.FromArgb(207, 241, 198);
            l.LinkColor = Color.FromArgb(40, 120, 35);
        }

        /// <summary>
        /// Home-area links have a white designer background, so this leave handler restores white
        /// instead of the sidebar's blue.
        /// </summary>
        private void linkLabelHomeItem_MouseLeave(object sender, EventArgs e)
        {
            LinkLabel l = (LinkLabel)sender;
            l.BackColor = Color.White;
            l.LinkColor = Color.FromArgb(0, 0, 255);
        }

        /// <summary>
        /// Process.Start opens the address with the shell's default handler. A Win32Exception is
        /// caught and ignored, so a failed launch leaves the click with no effect.
        /// </summary>
        private void linkLabelUSC_LinkClicked(object sender, EventArgs e)
        {
            try
            {
                Process.Start("http://support.example/USC");
            }
            catch (System.ComponentModel.Win32Exception) { }
        }

        private void linkLabelTutorials_LinkClicked(object sender, EventArgs e)
        {
            try
            {
                Process.Start("http://support.example/USC/tutorials/index.asp");
            }
            catch (System.ComponentModel.Win32Exception) { }
        }

        /// <summary>
        /// The designer also attaches this handler to the sidebar's linkLabelTaskBarHelp.
        /// </summary>
        private void linkLabelUSCHelp_LinkClicked(object sender, EventArgs e)
        {
            try
            {
                Process.Start("http://www.support.example/help6/projectclient/index.asp");
            }
            catch (System.ComponentModel.Win32Exception) { }
        }

        private void tableLayoutPanelNewHome_Paint(object sender, PaintEventArgs e)
        {

        }

        private void linkLabelNewProject_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {

        }

        /// <summary>
        /// The community panel's height is reapplied whenever the form is resized.
        /// </summary>
        private void FrameHomeNew_Resize(object sender, EventArgs e)
        {
            panelCommunity.Height = FrameCommunity.Instance.PreferredHeight; 
        }
    }
}
