using System.ComponentModel;
using System.Windows.Forms;
using SOLRINOR.Properties;

namespace SOLRINOR
{
    partial class FrameHomeNew
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FrameHomeNew));
            this.splitContainerHomeNew = new System.Windows.Forms.SplitContainer();
            this.linkLabelTaskBarHelp = new System.Windows.Forms.LinkLabel();
            this.linkLabelOpenExisting = new System.Windows.Forms.LinkLabel();
            this.linkLabelCreateProject = new System.Windows.Forms.LinkLabel();
            this.labelGettingStarted = new System.Windows.Forms.Label();
            this.labelWelcome = new System.Windows.Forms.Label();
            this.tableLayoutPanelNewHome = new System.Windows.Forms.TableLayoutPanel();
            this.panelHelp = new System.Windows.Forms.Panel();
            this.linkLabelUSC = new System.Windows.Forms.LinkLabel();
            this.linkLabelTutorials = new System.Windows.Forms.LinkLabel();
            this.linkLabelUSCHelp = new System.Windows.Forms.LinkLabel();
            this.labelUSC = new System.Windows.Forms.Label();
            this.panelCommunity = new System.Windows.Forms.Panel();
            this.panelFirstSteps = new System.Windows.Forms.Panel();
            this.linkLabelSharedProject = new System.Windows.Forms.LinkLabel();
            this.labelSharedInstructions = new System.Windows.Forms.Label();
            this.linkLabelNewProject = new System.Windows.Forms.LinkLabel();
            this.labelNewProjectInstructions = new System.Windows.Forms.Label();
            this.labelSharedProject = new System.Windows.Forms.Label();
            this.labelNewProject = new System.Windows.Forms.Label();
            this.labelChooseTask = new System.Windows.Forms.Label();
            this.panelInstructions = new System.Windows.Forms.Panel();
            this.linkLabelGettingStarted = new System.Windows.Forms.LinkLabel();
            this.labelInstructions = new System.Windows.Forms.Label();
            this.labelGettingStartedMain = new System.Windows.Forms.Label();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.splitContainerHomeNew.Panel1.SuspendLayout();
            this.splitContainerHomeNew.Panel2.SuspendLayout();
            this.splitContainerHomeNew.SuspendLayout();
            this.tableLayoutPanelNewHome.SuspendLayout();
            this.panelHelp.SuspendLayout();
            this.panelFirstSteps.SuspendLayout();
            this.panelInstructions.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainerHomeNew
            // 
            resources.ApplyResources(this.splitContainerHomeNew, "splitContainerHomeNew");
            this.splitContainerHomeNew.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainerHomeNew.Name = "splitContainerHomeNew";
            // 
            // splitContainerHomeNew.Panel1
            // 
            this.splitContainerHomeNew.Panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(187)))), ((int)(((byte)(218)))));
            this.splitContainerHomeNew.Panel1.Controls.Add(this.linkLabelTaskBarHelp);
            this.splitContainerHomeNew.Panel1.Controls.Add(this.linkLabelOpenExisting);
            this.splitContainerHomeNew.Panel1.Controls.Add(this.linkLabelCreateProject);
            this.splitContainerHomeNew.Panel1.Controls.Add(this.labelGettingStarted);
            this.splitContainerHomeNew.Panel1.Controls.Add(this.labelWelcome);
            this.splitContainerHomeNew.Panel1.Resize += new System.EventHandler(this.splitContainerHomeNew_Panel1_Resize);
            // 
            // splitContainerHomeNew.Panel2
            // 
            resources.ApplyResources(this.splitContainerHomeNew.Panel2, "splitContainerHomeNew.Panel2");
            this.splitContainerHomeNew.Panel2.BackColor = System.Drawing.Color.White;
            this.splitContainerHomeNew.Panel2.Controls.Add(this.tableLayoutPanelNewHome);
            // 
            // linkLabelTaskBarHelp
            // 
            resources.ApplyResources(this.linkLabelTaskBarHelp, "linkLabelTaskBarHelp");
            this.linkLabelTaskBarHelp.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(217)))), ((int)(((byte)(234)))));
            this.linkLabelTaskBarHelp.CausesValidation = false;
            this.linkLabelTaskBarHelp.Cursor = System.Windows.Forms.Cursors.Hand;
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
            this.linkLabelOpenExisting.Click += new System.EventHandler(this.linkLabelSharedProject_LinkClicked);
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
            this.linkLabelCreateProject.Click += new System.EventHandler(this.linkLabelNewProject_LinkClicked);
            this.linkLabelCreateProject.MouseEnter += new System.EventHandler(this.linkLabelTaskItem_MouseEnter);
            // 
            // labelGettingStarted
            // 
            resources.ApplyResources(this.labelGettingStarted, "labelGettingStarted");
            this.labelGettingStarted.BackColor = System.Drawing.Color.Transparent;
            this.labelGettingStarted.Name = "labelGettingStarted";
            // 
            // labelWelcome
            // 
            resources.ApplyResources(this.labelWelcome, "labelWelcome");
            this.labelWelcome.BackColor = System.Drawing.Color.Transparent;
            this.labelWelcome.Name = "labelWelcome";
            // 
            // tableLayoutPanelNewHome
            // 
            resources.ApplyResources(this.tableLayoutPanelNewHome, "tableLayoutPanelNewHome");
            this.tableLayoutPanelNewHome.Controls.Add(this.panelHelp, 3, 2);
            this.tableLayoutPanelNewHome.Controls.Add(this.panelCommunity, 1, 2);
            this.tableLayoutPanelNewHome.Controls.Add(this.panelFirstSteps, 1, 1);
            this.tableLayoutPanelNewHome.Controls.Add(this.panelInstructions, 1, 0);
            this.tableLayoutPanelNewHome.Name = "tableLayoutPanelNewHome";
            this.tableLayoutPanelNewHome.Paint += new System.Windows.Forms.PaintEventHandler(this.tableLayoutPanelNewHome_Paint);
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
            this.linkLabelUSCHelp.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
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
            // panelFirstSteps
            // 
            this.panelFirstSteps.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(235)))), ((int)(((byte)(240)))));
            this.panelFirstSteps.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tableLayoutPanelNewHome.SetColumnSpan(this.panelFirstSteps, 3);
            this.panelFirstSteps.Controls.Add(this.linkLabelSharedProject);
            this.panelFirstSteps.Controls.Add(this.labelSharedInstructions);
            this.panelFirstSteps.Controls.Add(this.linkLabelNewProject);
            this.panelFirstSteps.Controls.Add(this.labelNewProjectInstructions);
            this.panelFirstSteps.Controls.Add(this.labelSharedProject);
            this.panelFirstSteps.Controls.Add(this.labelNewProject);
            this.panelFirstSteps.Controls.Add(this.labelChooseTask);
            resources.ApplyResources(this.panelFirstSteps, "panelFirstSteps");
            this.panelFirstSteps.Name = "panelFirstSteps";
            this.panelFirstSteps.Paint += new System.Windows.Forms.PaintEventHandler(this.panelFirstSteps_Paint);
            // 
            // linkLabelSharedProject
            // 
            resources.ApplyResources(this.linkLabelSharedProject, "linkLabelSharedProject");
            this.linkLabelSharedProject.BackColor = System.Drawing.Color.White;
            this.linkLabelSharedProject.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabelSharedProject.Image = global::SOLRINOR.Properties.Resources.open_16x16;
            this.linkLabelSharedProject.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelSharedProject.Name = "linkLabelSharedProject";
            this.linkLabelSharedProject.TabStop = true;
            this.linkLabelSharedProject.MouseLeave += new System.EventHandler(this.linkLabelHomeItem_MouseLeave);
            this.linkLabelSharedProject.Click += new System.EventHandler(this.linkLabelSharedProject_LinkClicked);
            this.linkLabelSharedProject.MouseEnter += new System.EventHandler(this.linkLabelHomeItem_MouseEnter);
            // 
            // labelSharedInstructions
            // 
            resources.ApplyResources(this.labelSharedInstructions, "labelSharedInstructions");
            this.labelSharedInstructions.Name = "labelSharedInstructions";
            // 
            // linkLabelNewProject
            // 
            resources.ApplyResources(this.linkLabelNewProject, "linkLabelNewProject");
            this.linkLabelNewProject.BackColor = System.Drawing.Color.White;
            this.linkLabelNewProject.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabelNewProject.Image = global::SOLRINOR.Properties.Resources.new_16x16;
            this.linkLabelNewProject.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelNewProject.Name = "linkLabelNewProject";
            this.linkLabelNewProject.TabStop = true;
            this.linkLabelNewProject.MouseLeave += new System.EventHandler(this.linkLabelHomeItem_MouseLeave);
            this.linkLabelNewProject.Click += new System.EventHandler(this.linkLabelNewProject_LinkClicked);
            this.linkLabelNewProject.MouseEnter += new System.EventHandler(this.linkLabelHomeItem_MouseEnter);
            // 
            // labelNewProjectInstructions
            // 
            resources.ApplyResources(this.labelNewProjectInstructions, "labelNewProjectInstructions");
            this.labelNewProjectInstructions.Name = "labelNewProjectInstructions";
            // 
            // labelSharedProject
            // 
            resources.ApplyResources(this.labelSharedProject, "labelSharedProject");
            this.labelSharedProject.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(120)))), ((int)(((byte)(181)))));
            this.labelSharedProject.Name = "labelSharedProject";
            // 
            // labelNewProject
            // 
            resources.ApplyResources(this.labelNewProject, "labelNewProject");
            this.labelNewProject.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(120)))), ((int)(((byte)(181)))));
            this.labelNewProject.Name = "labelNewProject";
            // 
            // labelChooseTask
            // 
            this.labelChooseTask.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.labelChooseTask.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.labelChooseTask, "labelChooseTask");
            this.labelChooseTask.Name = "labelChooseTask";
            this.labelChooseTask.Paint += new System.Windows.Forms.PaintEventHandler(this.labelFirstSteps_Paint);
            // 
            // panelInstructions
            // 
            this.tableLayoutPanelNewHome.SetColumnSpan(this.panelInstructions, 3);
            this.panelInstructions.Controls.Add(this.linkLabelGettingStarted);
            this.panelInstructions.Controls.Add(this.labelInstructions);
            this.panelInstructions.Controls.Add(this.labelGettingStartedMain);
            resources.ApplyResources(this.panelInstructions, "panelInstructions");
            this.panelInstructions.Name = "panelInstructions";
            // 
            // linkLabelGettingStarted
            // 
            resources.ApplyResources(this.linkLabelGettingStarted, "linkLabelGettingStarted");
            this.linkLabelGettingStarted.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelGettingStarted.Name = "linkLabelGettingStarted";
            this.linkLabelGettingStarted.TabStop = true;
            // 
            // labelInstructions
            // 
            resources.ApplyResources(this.labelInstructions, "labelInstructions");
            this.labelInstructions.Name = "labelInstructions";
            // 
            // labelGettingStartedMain
            // 
            resources.ApplyResources(this.labelGettingStartedMain, "labelGettingStartedMain");
            this.labelGettingStartedMain.Name = "labelGettingStartedMain";
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Black;
            this.imageList1.Images.SetKeyName(0, "");
            // 
            // FrameHomeNew
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.splitContainerHomeNew);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FrameHomeNew";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.FrameHomeNew_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FrameHomeNew_Paint);
            this.Resize += new System.EventHandler(this.FrameHomeNew_Resize);
            this.splitContainerHomeNew.Panel1.ResumeLayout(false);
            this.splitContainerHomeNew.Panel1.PerformLayout();
            this.splitContainerHomeNew.Panel2.ResumeLayout(false);
            this.splitContainerHomeNew.ResumeLayout(false);
            this.tableLayoutPanelNewHome.ResumeLayout(false);
            this.panelHelp.ResumeLayout(false);
            this.panelFirstSteps.ResumeLayout(false);
            this.panelFirstSteps.PerformLayout();
            this.panelInstructions.ResumeLayout(false);
            this.panelInstructions.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private ToolTip toolTip1;
        private ImageList imageList1;
        private SplitContainer splitContainerHomeNew;
        private LinkLabel linkLabelOpenExisting;
        private LinkLabel linkLabelCreateProject;
        private Label labelGettingStarted;
        private Label labelWelcome;
        private LinkLabel linkLabelTaskBarHelp;
        private TableLayoutPanel tableLayoutPanelNewHome;
        private Panel panelInstructions;
        private Panel panelHelp;
        private LinkLabel linkLabelUSC;
        private LinkLabel linkLabelTutorials;
        private LinkLabel linkLabelUSCHelp;
        private Label labelUSC;
        private Panel panelCommunity;
        private Panel panelFirstSteps;
        private LinkLabel linkLabelSharedProject;
        private Label labelSharedInstructions;
        private LinkLabel linkLabelNewProject;
        private Label labelNewProjectInstructions;
        private Label labelSharedProject;
        private Label labelNewProject;
        private Label labelChooseTask;
        private LinkLabel linkLabelGettingStarted;
        private Label labelInstructions;
        private Label labelGettingStartedMain;
        
        
    }
}
