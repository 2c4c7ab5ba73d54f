namespace SOLRINOR {
    public partial class FrameHomeClose
    {
        private System.ComponentModel.IContainer components;
        
        private System.Windows.Forms.SplitContainer splitContainerHomeClose;
        private System.Windows.Forms.LinkLabel linkLabelTaskBarHelp;
        private System.Windows.Forms.LinkLabel linkLabelOpenExisting;
        private System.Windows.Forms.LinkLabel linkLabelCreateProject;
        private System.Windows.Forms.Label labelGettingStarted;
        private System.Windows.Forms.Label labelWelcome;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelHome;
        private System.Windows.Forms.Panel panelHelp;
        private System.Windows.Forms.LinkLabel linkLabelUSC;
        private System.Windows.Forms.LinkLabel linkLabelTutorials;
        private System.Windows.Forms.LinkLabel linkLabelUSCHelp;
        private System.Windows.Forms.Label labelUSC;
        private System.Windows.Forms.Panel panelCommunity;
        private System.Windows.Forms.Panel panelFirstSteps;
        private System.Windows.Forms.LinkLabel linkLabelSharedProject;
        private System.Windows.Forms.Label labelSharedInstructions;
        private System.Windows.Forms.LinkLabel linkLabelNewProject;
        private System.Windows.Forms.Label labelNewProjectInstructions;
        private System.Windows.Forms.Label labelSharedProject;
        private System.Windows.Forms.Label labelNewProject;
        private System.Windows.Forms.Label labelChooseTask;
        private System.Windows.Forms.Panel panelInstructions;
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrameHomeClose));
            this.splitContainerHomeClose = new System.Windows.Forms.SplitContainer();
            this.linkLabelTaskBarHelp = new System.Windows.Forms.LinkLabel();
            this.linkLabelOpenExisting = new System.Windows.Forms.LinkLabel();
            this.linkLabelCreateProject = new System.Windows.Forms.LinkLabel();
            this.labelGettingStarted = new System.Windows.Forms.Label();
            this.labelWelcome = new System.Windows.Forms.Label();
            this.tableLayoutPanelHome = new System.Windows.Forms.TableLayoutPanel();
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
            this.splitContainerHomeClose.Panel1.SuspendLayout();
            this.splitContainerHomeClose.Panel2.SuspendLayout();
            this.splitContainerHomeClose.SuspendLayout();
            this.tableLayoutPanelHome.SuspendLayout();
            this.panelHelp.SuspendLayout();
            this.panelFirstSteps.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainerHomeClose
            // 
            resources.ApplyResources(this.splitContainerHomeClose, "splitContainerHomeClose");
            this.splitContainerHomeClose.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainerHomeClose.Name = "splitContainerHomeClose";
            // 
            // splitContainerHomeClose.Panel1
            // 
            this.splitContainerHomeClose.Panel1.BackColor = System.Drawing.Color.FromArgb(144, 187, 218);
            this.splitContainerHomeClose.Panel1.Controls.Add(this.linkLabelTaskBarHelp);
            this.splitContainerHomeClose.Panel1.Controls.Add(this.linkLabelOpenExisting);
            this.splitContainerHomeClose.Panel1.Controls.Add(this.linkLabelCreateProject);
            this.splitContainerHomeClose.Panel1.Controls.Add(this.labelGettingStarted);
            this.splitContainerHomeClose.Panel1.Controls.Add(this.labelWelcome);
            // 
            // splitContainerHomeClose.Panel2
            // 
            resources.ApplyResources(this.splitContainerHomeClose.Panel2, "splitContainerHomeClose.Panel2");
            this.splitContainerHomeClose.Panel2.BackColor = System.Drawing.Color.White;
            this.splitContainerHomeClose.Panel2.Controls.Add(this.tableLayoutPanelHome);
            // 
            // linkLabelTaskBarHelp
            // 
            resources.ApplyResources(this.linkLabelTaskBarHelp, "linkLabelTaskBarHelp");
            this.linkLabelTaskBarHelp.BackColor = System.Drawing.Color.FromArgb(193, 217, 234);
            this.linkLabelTaskBarHelp.CausesValidation = false;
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
            this.linkLabelOpenExisting.BackColor = System.Drawing.Color.FromArgb(193, 217, 234);
            this.linkLabelOpenExisting.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelOpenExisting.Name = "linkLabelOpenExisting";
            this.linkLabelOpenExisting.TabStop = true;
            this.linkLabelOpenExisting.MouseLeave += new System.EventHandler(this.linkLabelTaskItem_MouseLeave);
            this.linkLabelOpenExisting.Click += new System.EventHandler(this.linkLabelOpenExisting_Click);
            this.linkLabelOpenExisting.MouseEnter += new System.EventHandler(this.linkLabelTaskItem_MouseEnter);
            // 
            // linkLabelCreateProject
            // 
            resources.ApplyResources(this.linkLabelCreateProject, "linkLabelCreateProject");
            this.linkLabelCreateProject.BackColor = System.Drawing.Color.FromArgb(193, 217, 234);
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
            // tableLayoutPanelHome
            // 
            resources.ApplyResources(this.tableLayoutPanelHome, "tableLayoutPanelHome");
            this.tableLayoutPanelHome.Controls.Add(this.panelHelp, 3, 2);
            this.tableLayoutPanelHome.Controls.Add(this.panelCommunity, 1, 2);
            this.tableLayoutPanelHome.Controls.Add(this.panelFirstSteps, 1, 1);
            this.tableLayoutPanelHome.Controls.Add(this.panelInstructions, 1, 0);
            this.tableLayoutPanelHome.Name = "tableLayoutPanelHome";
            // 
            // panelHelp
            // 
            resources.ApplyResources(this.panelHelp, "panelHelp");
            this.panelHelp.BackColor = System.Drawing.Color.FromArgb(226, 235, 240);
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
            this.panelCommunity.BackColor = System.Drawing.Color.FromArgb(226, 235, 240);
            this.panelCommunity.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelCommunity.Name = "panelCommunity";
            // 
            // panelFirstSteps
            // 
            resources.ApplyResources(this.panelFirstSteps, "panelFirstSteps");
            this.panelFirstSteps.BackColor = System.Drawing.Color.FromArgb(226, 235, 240);
            this.panelFirstSteps.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tableLayoutPanelHome.SetColumnSpan(this.panelFirstSteps, 3);
            this.panelFirstSteps.Controls.Add(this.linkLabelSharedProject);
            this.panelFirstSteps.Controls.Add(this.labelSharedInstructions);
            this.panelFirstSteps.Controls.Add(this.linkLabelNewProject);
            this.panelFirstSteps.Controls.Add(this.labelNewProjectInstructions);
            this.panelFirstSteps.Controls.Add(this.labelSharedProject);
            this.panelFirstSteps.Controls.Add(this.labelNewProject);
            this.panelFirstSteps.Controls.Add(this.labelChooseTask);
            this.panelFirstSteps.Name = "panelFirstSteps";
            // 
            // linkLabelSharedProject
            // 
            resources.ApplyResources(this.linkLabelSharedProject, "linkLabelSharedProject");
            this.linkLabelSharedProject.BackColor = System.Drawing.Color.White;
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
            this.labelSharedProject.ForeColor = System.Drawing.Color.FromArgb(33, 120, 181);
            this.labelSharedProject.Name = "labelSharedProject";
            // 
            // labelNewProject
            // 
            resources.ApplyResources(this.labelNewProject, "labelNewProject");
            this.labelNewProject.ForeColor = System.Drawing.Color.FromArgb(33, 120, 181);
            this.labelNewProject.Name = "labelNewProject";
            // 
            // labelChooseTask
            // 
            this.labelChooseTask.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.labelChooseTask.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.labelChooseTask, "labelChooseTask");
            this.labelChooseTask.Name = "labelChooseTask";
            this.labelChooseTask.Paint += new System.Windows.Forms.PaintEventHandler(this.labelChooseTask_Paint);
            // 
            // panelInstructions
            // 
            this.tableLayoutPanelHome.SetColumnSpan(this.panelInstructions, 3);
            resources.ApplyResources(this.panelInstructions, "panelInstructions");
            this.panelInstructions.Name = "panelInstructions";
            // 
            // FrameHomeClose
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.splitContainerHomeClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrameHomeClose";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Resize += new System.EventHandler(this.FrameHomeClose_Resize);
            this.splitContainerHomeClose.Panel1.ResumeLayout(false);
            this.splitContainerHomeClose.Panel1.PerformLayout();
            this.splitContainerHomeClose.Panel2.ResumeLayout(false);
            this.splitContainerHomeClose.ResumeLayout(false);
            this.tableLayoutPanelHome.ResumeLayout(false);
            this.panelHelp.ResumeLayout(false);
            this.panelFirstSteps.ResumeLayout(false);
            this.panelFirstSteps.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
