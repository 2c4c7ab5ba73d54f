/*
 * Shows a borderless home page with a task bar on the left and a table of panels on the right.
 * Clicks on the project links are passed to FormParent.Instance, and the help links open pages in
 * the default browser. The shared FrameCommunity.Instance is embedded in panelCommunity during
 * construction. That panel is resized on Resize and when OnCommunityLoaded is called, and the
 * frame is detached again in Dispose. Hover handlers recolor each link label and restore the
 * background its group was given in the designer.
 */
using System;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms.VisualStyles;
using System.Drawing.Text;
using System.Diagnostics;
using SOLRINOR.Properties;

namespace SOLRINOR
{
    public partial class FrameHomeClose : System.Windows.Forms.Form
    {
        public FrameHomeClose()
        {
            //set application font before initializing components
            Font sysAppFont = System.Drawing.SystemFonts.MessageBoxFont;
            // The form font is set before InitializeComponent so that AutoScaleMode.Font scales
            // the designer layout against the system message box font.
            Font = new Font(sysAppFont.Name, sysAppFont.SizeInPoints, sysAppFont.Style);
            InitializeComponent();
            labelWelcome.Font = new Font(sysAppFont.Name, 12, FontStyle.Bold);
            // Every link label, in both the task bar and the panels, gets the same padding from
            // FormParent.
            linkLabelCreateProject.Padding = FormParent.PaddingIcons;
            linkLabelNewProject.Padding = FormParent.PaddingIcons;
            linkLabelOpenExisting.Padding = FormParent.PaddingIcons;
            linkLabelSharedProject.Padding = FormParent.PaddingIcons;
            linkLabelTaskBarHelp.Padding = FormParent.PaddingIcons;
            linkLabelTutorials.Padding = FormParent.PaddingIcons;
            linkLabelUSC.Padding = FormParent.PaddingIcons;
            linkLabelUSCHelp.Padding = FormParent.PaddingIcons;
            formatPanelLabels(sysAppFont);
        }

        /// <summary>
        /// Sizes the two gradient header labels and embeds the community frame; the constructor
        /// calls it only after InitializeComponent, because it needs the labels, panels and Handle.
        /// </summary>
        private void formatPanelLabels(System.Drawing.Font sysFont)
        {
            labelChooseTask.Font = new Font(sysFont.Name, 9.0f, FontStyle.Bold);
            labelUSC.Font = new Font(sysFont.Name, 9.0f, FontStyle.Bold);

            //calculate correct label height
            Graphics g = Graphics.FromHwnd(Handle);
            // Reading Handle creates the window handle if it doesn't exist yet, so text can be
            // measured with the form's own Graphics.
            SizeF size = g.MeasureString(labelUSC.Text, labelUSC.Font);
            g.Dispose();
            // The measured height is rounded and given 5 pixels of margin; for example, 15.2
            // becomes 15 + 5 = 20. labelChooseTask copies this height so both headers line up.
            labelUSC.Height = Convert.ToInt32(size.Height)+5;
            labelChooseTask.Height = labelUSC.Height;

            // TopLevel must be false before Parent is set, since WinForms refuses to parent a
            // top-level form inside another control.
            FrameCommunity.Instance.TopLevel = false;
            FrameCommunity.Instance.Parent = panelCommunity;
            FrameCommunity.Instance.Dock = DockStyle.Fill;
            FrameCommunity.Instance.Show();
            panelCommunity.Height = FrameCommunity.Instance.PreferredHeight;
        
        }

        /// <summary>
        /// Makes row 2 tall enough for whichever of the help and community panels reaches lower,
        /// plus 25 pixels. For example, a community bottom of 300 and a help bottom of 340 give a
        /// row height of 365.
        /// </summary>
        public void OnCommunityLoaded()
        {
            panelCommunity.Height = FrameCommunity.Instance.PreferredHeight;
            if (panelCommunity.Bottom < panelHelp.Bottom)
            {
                tableLayoutPanelHome.RowStyles[2] = new RowStyle(SizeType.Absolute, panelHelp.Bottom + 25);
            }
            else
            {
                tableLayoutPanelHome.RowStyles[2] = new RowStyle(SizeType.Absolute, panelCommunity.Bottom + 25);
            }
        }

        private void pictureBoxOpenSharedProject_Click(object sender, EventArgs e)
        {
            FormParent.Instance.OpenSharedProject();
        }

        /// <summary>
        /// Paints a vertical (90 degree) gradient over the whole label, then draws the text at
        /// (5,2) over the label's own drawing.
        /// </summary>
        private void labelUSC_Paint(object sender, PaintEventArgs e)
        {
            Rectangle r = new Rectangle(0, 0, labelUSC.Width, labelUSC.Height);
            Brush b = new System.Drawing.Drawing2D.LinearGradientBrush(r, FrameHome.GradientStart, FrameHome.GradientEnd, 90.0f);
            e.Graphics.FillRectangle(b, r);
            e.Graphics.DrawString(labelUSC.Text, labelUSC.Font, Brushes.Black, new Point(5, 2));
            b.Dispose();
        }

        private void labelChooseTask_Paint(object sender, PaintEventArgs e)
        {
            Rectangle r = new Rectangle(0, 0, labelChooseTask.Width, labelChooseTask.Height);
            Brush b = new System.Drawing.Drawing2D.LinearGradientBrush(r, Color.White, Color.LightBlue, 90.0f);
            e.Graphics.FillRectangle(b, r);
            e.Graphics.DrawString(labelChooseTask.Text, labelChooseTask.Font, Brushes.Black, new Point(5, 2));
            b.Dispose();
        }

        /// <summary>
        /// The task bar and home hover pairs differ only in the leave background: the task bar's
        /// blue-grey versus the panels' white.
        /// </summary>
        private void linkLabelTaskItem_MouseEnter(object sender, EventArgs e)
        {
            LinkLabel ll = ((LinkLabel)sender);
            ll.BackColor = Color.FromArgb(207, 241, 198);
            ll.LinkColor = Color.FromArgb(40, 120, 35);
        }

        private void linkLabelTaskItem_MouseLeave(object sender, EventArgs e)
        {
            LinkLabel ll = ((LinkLabel)sender);
            ll.BackColor = Color.FromArgb(193, 217, 234);
            ll.LinkColor = Color.Blue;
        }

        private void linkLabelHomeItem_MouseEnter(object sender, EventArgs e)
        {
            LinkLabel ll = ((LinkLabel)sender);
            ll.BackColor = Color.FromArgb(207, 241, 198);
            ll.LinkColor = Color.FromArgb(40, 120, 35);
        }

        private void linkLabelHomeItem_MouseLeave(object sender, EventArgs e)
        {
            LinkLabel ll = ((LinkLabel)sender);
            ll.BackColor = Color.White;
            ll.LinkColor = Color.Blue;
        }

        private void linkLabelSharedProject_LinkClicked(object sender, EventArgs e)
        {
            FormParent.Instance.OpenSharedProject();
        }

        private void pictureBoxCreateNewProject_Click(object sender, EventArgs e)
        {
            FormParent.Instance.CreateNewProject(null);
        }

        private void linkLabelOpenExisting_Click(object sender, EventArgs e)
        {
            FormParent.Instance.OpenExistingProjectDialog();
        }

        private void linkLabelNewProject_LinkClicked(object sender, EventArgs e)
        {
            FormParent.Instance.CreateNewProject(null);
        }

        
        /// <summary>
        /// The Win32Exception that Process.Start throws when the address can't be opened is
        /// swallowed, so the click then does nothing.
        /// </summary>
        private void linkLabelUSC_LinkClicked(object sender, EventArgs e)
        {
            try { Process.Start("http://usercenter.example/USC"); }
            catch(Win32Exception) { }
        }

        private void linkLabelTutorials_LinkClicked(object sender, EventArgs e)
        {
            try { Process.Start("http://usercenter.example/USC/tutorials/index.asp"); }
            catch(Win32Exception) { }
        }

        private void linkLabelUSCHelp_LinkClicked(object sender, EventArgs e)
        {
            try { Process.Start("http://www.usercenter.example/help6/projectclient/index.asp"); }
            catch(Win32Exception) { }
        }

        private void linkLabelNewProject_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {

        }

        /// <summary>
        /// Keeps the community panel's height matched to the embedded frame's preferred height
        /// whenever the form resizes.
        /// </summary>
        private void FrameHomeClose_Resize(object sender, EventArgs e)
        {
            panelCommunity.Height = FrameCommunity.Instance.PreferredHeight;
        }

        protected override void Dispose(bool disposing)
        {
            // The shared community frame is unparented first; otherwise disposing this form's
            // controls would dispose it along with panelCommunity.
            FrameCommunity.Instance.Parent = null;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
