namespace SOLRINOR
{
    partial class FrameHome
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrameHome));
            this.splitContainerHome = new System.Windows.Forms.SplitContainer();
            this.tableLayoutPanelGlobalHome = new System.Windows.Forms.TableLayoutPanel();
            this.panelViewCollection = new System.Windows.Forms.Panel();
            this.panelViewCollectionLabel = new System.Windows.Forms.Panel();
            this.linkLabelViewCollection = new System.Windows.Forms.LinkLabel();
            this.tableLayoutPanelHome = new System.Windows.Forms.TableLayoutPanel();
            this.panelLeft = new System.Windows.Forms.Panel();
            this.panelOtherCollections = new System.Windows.Forms.Panel();
            this.buttonOtherCollectionsNewProject = new System.Windows.Forms.Button();
            this.tableLayoutCollection = new System.Windows.Forms.TableLayoutPanel();
            this.linkLabelAllCollections = new System.Windows.Forms.LinkLabel();
            this.buttonOtherCollectionsSharedProject = new System.Windows.Forms.Button();
            this.labelOtherCollectionsOn = new System.Windows.Forms.Label();
            this.labelOtherCollections = new System.Windows.Forms.Label();
            this.panelCollectionInfo = new System.Windows.Forms.Panel();
            this.panelProjectInfo = new System.Windows.Forms.Panel();
            this.labelLoggedInAs = new System.Windows.Forms.Label();
            this.labelItemsInProject = new System.Windows.Forms.Label();
            this.labelProjectType = new System.Windows.Forms.Label();
            this.linkLabelProjectSettings = new System.Windows.Forms.LinkLabel();
            this.linkLabelOpenProjectTab = new System.Windows.Forms.LinkLabel();
            this.linkLabelOtherProjects = new System.Windows.Forms.LinkLabel();
            this.labelProjectSetting3 = new System.Windows.Forms.Label();
            this.labelProjectSetting2 = new System.Windows.Forms.Label();
            this.labelProjectSetting1 = new System.Windows.Forms.Label();
            this.labelProjectName = new System.Windows.Forms.Label();
            this.labelItemsInCollection = new System.Windows.Forms.Label();
            this.labelItemsInPendingQueue = new System.Windows.Forms.Label();
            this.labelLastBuildDate = new System.Windows.Forms.Label();
            this.labelLastIndexedInstructions = new System.Windows.Forms.Label();
            this.linkLabelOpenProject = new System.Windows.Forms.LinkLabel();
            this.labelCollectionInfo = new System.Windows.Forms.Label();
            this.linkLabelCreateProject = new System.Windows.Forms.LinkLabel();
            this.panelRight = new System.Windows.Forms.Panel();
            this.panelCommunity = new System.Windows.Forms.Panel();
            this.panelHelp = new System.Windows.Forms.Panel();
            this.linkLabelUSC = new System.Windows.Forms.LinkLabel();
            this.linkLabelTutorials = new System.Windows.Forms.LinkLabel();
            this.linkLabelUSCHelp = new System.Windows.Forms.LinkLabel();
            this.labelUSC = new System.Windows.Forms.Label();
            this.panelUploadManager = new System.Windows.Forms.Panel();
            this.labelPaused = new System.Windows.Forms.Label();
            this.labelUploadingNow = new System.Windows.Forms.LinkLabel();
            this.labelUploadSizeOfLastBatch = new System.Windows.Forms.Label();
            this.labelUploadCompletedLast = new System.Windows.Forms.Label();
            this.panelUploadStatus = new System.Windows.Forms.Panel();
            this.labelUploadTotalSize = new System.Windows.Forms.Label();
            this.progressBarUploadItemStatus = new JoesWindowsControls.JoesProgressBar();
            this.labelUploadItemProgress = new System.Windows.Forms.Label();
            this.labelUploadCurrentItemSize = new System.Windows.Forms.Label();
            this.labelUploadCurrentItem = new System.Windows.Forms.Label();
            this.labelQueueStatus = new System.Windows.Forms.Label();
            this.labelUploadManager = new System.Windows.Forms.Label();
            this.panelCollectionDescription = new System.Windows.Forms.Panel();
            this.labelCollectionDescription = new System.Windows.Forms.Label();
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.splitContainerHome.Panel2.SuspendLayout();
            this.splitContainerHome.SuspendLayout();
            this.tableLayoutPanelGlobalHome.SuspendLayout();
            this.panelViewCollection.SuspendLayout();
            this.panelViewCollectionLabel.SuspendLayout();
            this.tableLayoutPanelHome.SuspendLayout();
            this.panelLeft.SuspendLayout();
            this.panelOtherCollections.SuspendLayout();
            this.panelCollectionInfo.SuspendLayout();
            this.panelProjectInfo.SuspendLayout();
            this.panelRight.SuspendLayout();
            this.panelHelp.SuspendLayout();
            this.panelUploadManager.SuspendLayout();
            this.panelUploadStatus.SuspendLayout();
            this.panelCollectionDescription.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainerHome
            // 
            this.splitContainerHome.BackColor = System.Drawing.Color.FromArgb(144, 187, 218);
            resources.ApplyResources(this.splitContainerHome, "splitContainerHome");
            this.splitContainerHome.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainerHome.Name = "splitContainerHome";
            // 
            // splitContainerHome.Panel2
            // 
            this.splitContainerHome.Panel2.BackColor = System.Drawing.Color.White;
            this.splitContainerHome.Panel2.Controls.Add(this.tableLayoutPanelGlobalHome);
            // 
            // tableLayoutPanelGlobalHome
            // 
            resources.ApplyResources(this.tableLayoutPanelGlobalHome, "tableLayoutPanelGlobalHome");
            this.tableLayoutPanelGlobalHome.Controls.Add(this.panelViewCollection, 3, 0);
            this.tableLayoutPanelGlobalHome.Controls.Add(this.tableLayoutPanelHome, 0, 1);
            this.tableLayoutPanelGlobalHome.Controls.Add(this.panelCollectionDescription, 1, 0);
            this.tableLayoutPanelGlobalHome.Name = "tableLayoutPanelGlobalHome";
            // 
            // panelViewCollection
            // 
            this.panelViewCollection.Controls.Add(this.panelViewCollectionLabel);
            resources.ApplyResources(this.panelViewCollection, "panelViewCollection");
            this.panelViewCollection.Name = "panelViewCollection";
            this.panelViewCollection.Click += new System.EventHandler(this.linkLabelViewCollection_LinkClicked);
            // 
            // panelViewCollectionLabel
            // 
            resources.ApplyResources(this.panelViewCollectionLabel, "panelViewCollectionLabel");
            this.panelViewCollectionLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelViewCollectionLabel.Controls.Add(this.linkLabelViewCollection);
            this.panelViewCollectionLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.panelViewCollectionLabel.Name = "panelViewCollectionLabel";
            this.panelViewCollectionLabel.Paint += new System.Windows.Forms.PaintEventHandler(this.panelViewCollectionLabel_Paint);
            this.panelViewCollectionLabel.Click += new System.EventHandler(this.linkLabelViewCollection_LinkClicked);
            // 
            // linkLabelViewCollection
            // 
            resources.ApplyResources(this.linkLabelViewCollection, "linkLabelViewCollection");
            this.linkLabelViewCollection.BackColor = System.Drawing.Color.Transparent;
            this.linkLabelViewCollection.Image = global::SOLRINOR.Properties.Resources.collection_24x24;
            this.linkLabelViewCollection.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelViewCollection.Name = "linkLabelViewCollection";
            this.linkLabelViewCollection.TabStop = true;
            this.linkLabelViewCollection.Click += new System.EventHandler(this.linkLabelViewCollection_LinkClicked);
            // 
            // tableLayoutPanelHome
            // 
            resources.ApplyResources(this.tableLayoutPanelHome, "tableLayoutPanelHome");
            this.tableLayoutPanelGlobalHome.SetColumnSpan(this.tableLayoutPanelHome, 6);
            this.tableLayoutPanelHome.Controls.Add(this.panelLeft, 1, 0);
            this.tableLayoutPanelHome.Controls.Add(this.panelRight, 3, 0);
            this.tableLayoutPanelHome.Name = "tableLayoutPanelHome";
            // 
            // panelLeft
            // 
            this.panelLeft.Controls.Add(this.panelOtherCollections);
            this.panelLeft.Controls.Add(this.panelCollectionInfo);
            resources.ApplyResources(this.panelLeft, "panelLeft");
            this.panelLeft.Name = "panelLeft";
            // 
            // panelOtherCollections
            // 
            resources.ApplyResources(this.panelOtherCollections, "panelOtherCollections");
            this.panelOtherCollections.BackColor = System.Drawing.Color.FromArgb(226, 235, 240);
            this.panelOtherCollections.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelOtherCollections.Controls.Add(this.buttonOtherCollectionsNewProject);
            this.panelOtherCollections.Controls.Add(this.tableLayoutCollection);
            this.panelOtherCollections.Controls.Add(this.linkLabelAllCollections);
            this.panelOtherCollections.Controls.Add(this.buttonOtherCollectionsSharedProject);
            this.panelOtherCollections.Controls.Add(this.labelOtherCollectionsOn);
            this.panelOtherCollections.Controls.Add(this.labelOtherCollections);
            this.panelOtherCollections.Name = "panelOtherCollections";
            // 
            // buttonOtherCollectionsNewProject
            // 
            resources.ApplyResources(this.buttonOtherCollectionsNewProject, "buttonOtherCollectionsNewProject");
            this.buttonOtherCollectionsNewProject.FlatAppearance.BorderSize = 0;
            this.buttonOtherCollectionsNewProject.Image = global::SOLRINOR.Properties.Resources.new_16x16;
            this.buttonOtherCollectionsNewProject.Name = "buttonOtherCollectionsNewProject";
            this.buttonOtherCollectionsNewProject.UseVisualStyleBackColor = true;
            this.buttonOtherCollectionsNewProject.Click += new System.EventHandler(this.buttonOtherCollectionsNewProject_Click);
            // 
            // tableLayoutCollection
            // 
            resources.ApplyResources(this.tableLayoutCollection, "tableLayoutCollection");
            this.tableLayoutCollection.Name = "tableLayoutCollection";
            // 
            // linkLabelAllCollections
            // 
            this.linkLabelAllCollections.BackColor = System.Drawing.Color.FromArgb(183, 221, 233);
            this.linkLabelAllCollections.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.linkLabelAllCollections, "linkLabelAllCollections");
            this.linkLabelAllCollections.Image = global::SOLRINOR.Properties.Resources.expand;
            this.linkLabelAllCollections.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelAllCollections.Name = "linkLabelAllCollections";
            this.linkLabelAllCollections.TabStop = true;
            this.linkLabelAllCollections.MouseLeave += new System.EventHandler(this.linkLabelBottomLabels_MouseLeave);
            this.linkLabelAllCollections.Click += new System.EventHandler(this.linkLabelAllCollections_LinkClicked);
            this.linkLabelAllCollections.MouseEnter += new System.EventHandler(this.linkLabelBottomLabels_MouseEnter);
            // 
            // buttonOtherCollectionsSharedProject
            // 
            resources.ApplyResources(this.buttonOtherCollectionsSharedProject, "buttonOtherCollectionsSharedProject");
            this.buttonOtherCollectionsSharedProject.FlatAppearance.BorderSize = 0;
            this.buttonOtherCollectionsSharedProject.Image = global::SOLRINOR.Properties.Resources.open_16x16;
            this.buttonOtherCollectionsSharedProject.Name = "buttonOtherCollectionsSharedProject";
            this.buttonOtherCollectionsSharedProject.UseVisualStyleBackColor = true;
            this.buttonOtherCollectionsSharedProject.Click += new System.EventHandler(this.buttonOtherCollectionsSharedProject_Click);
            // 
            // labelOtherCollectionsOn
            // 
            resources.ApplyResources(this.labelOtherCollectionsOn, "labelOtherCollectionsOn");
            this.labelOtherCollectionsOn.Name = "labelOtherCollectionsOn";
            // 
            // labelOtherCollections
            // 
            this.labelOtherCollections.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            resources.ApplyResources(this.labelOtherCollections, "labelOtherCollections");
            this.labelOtherCollections.Name = "labelOtherCollections";
            this.labelOtherCollections.Paint += new System.Windows.Forms.PaintEventHandler(this.labelOtherCollections_Paint);
            // 
            // panelCollectionInfo
            // 
            resources.ApplyResources(this.panelCollectionInfo, "panelCollectionInfo");
            this.panelCollectionInfo.BackColor = System.Drawing.Color.FromArgb(226, 235, 240);
            this.panelCollectionInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelCollectionInfo.Controls.Add(this.panelProjectInfo);
            this.panelCollectionInfo.Controls.Add(this.labelItemsInCollection);
            this.panelCollectionInfo.Controls.Add(this.labelItemsInPendingQueue);
            this.panelCollectionInfo.Controls.Add(this.labelLastBuildDate);
            this.panelCollectionInfo.Controls.Add(this.labelLastIndexedInstructions);
            this.panelCollectionInfo.Controls.Add(this.linkLabelOpenProject);
            this.panelCollectionInfo.Controls.Add(this.labelCollectionInfo);
            this.panelCollectionInfo.Controls.Add(this.linkLabelCreateProject);
            this.panelCollectionInfo.ForeColor = System.Drawing.Color.FromArgb(69, 85, 96);
            this.panelCollectionInfo.Name = "panelCollectionInfo";
            // 
            // panelProjectInfo
            // 
            resources.ApplyResources(this.panelProjectInfo, "panelProjectInfo");
            this.panelProjectInfo.BackColor = System.Drawing.Color.White;
            this.panelProjectInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelProjectInfo.Controls.Add(this.labelLoggedInAs);
            this.panelProjectInfo.Controls.Add(this.labelItemsInProject);
            this.panelProjectInfo.Controls.Add(this.labelProjectType);
            this.panelProjectInfo.Controls.Add(this.linkLabelProjectSettings);
            this.panelProjectInfo.Controls.Add(this.linkLabelOpenProjectTab);
            this.panelProjectInfo.Controls.Add(this.linkLabelOtherProjects);
            this.panelProjectInfo.Controls.Add(this.labelProjectSetting3);
            this.panelProjectInfo.Controls.Add(this.labelProjectSetting2);
            this.panelProjectInfo.Controls.Add(this.labelProjectSetting1);
            this.panelProjectInfo.Controls.Add(this.labelProjectName);
            this.panelProjectInfo.Name = "panelProjectInfo";
            // 
            // labelLoggedInAs
            // 
            resources.ApplyResources(this.labelLoggedInAs, "labelLoggedInAs");
            this.labelLoggedInAs.Name = "labelLoggedInAs";
            // 
            // labelItemsInProject
            // 
            resources.ApplyResources(this.labelItemsInProject, "labelItemsInProject");
            this.labelItemsInProject.Name = "labelItemsInProject";
            // 
            // labelProjectType
            // 
            resources.ApplyResources(this.labelProjectType, "labelProjectType");
            this.labelProjectType.Name = "labelProjectType";
            // 
            // linkLabelProjectSettings
            // 
            resources.ApplyResources(this.linkLabelProjectSettings, "linkLabelProjectSettings");
            this.linkLabelProjectSettings.BackColor = System.Drawing.Color.FromArgb(226, 235, 240);
            this.linkLabelProjectSettings.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabelProjectSettings.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelProjectSettings.Name = "linkLabelProjectSettings";
            this.linkLabelProjectSettings.TabStop = true;
            this.linkLabelProjectSettings.MouseLeave += new System.EventHandler(this.linkLabelProjectSettings_MouseLeave);
            this.linkLabelProjectSettings.Click += new System.EventHandler(this.linkLabelProjectSettings_LinkClicked);
            this.linkLabelProjectSettings.MouseEnter += new System.EventHandler(this.linkLabelProjectSettings_MouseEnter);
            // 
            // linkLabelOpenProjectTab
            // 
            resources.ApplyResources(this.linkLabelOpenProjectTab, "linkLabelOpenProjectTab");
            this.linkLabelOpenProjectTab.BackColor = System.Drawing.Color.FromArgb(226, 235, 240);
            this.linkLabelOpenProjectTab.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabelOpenProjectTab.Image = global::SOLRINOR.Properties.Resources.open_16x16;
            this.linkLabelOpenProjectTab.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelOpenProjectTab.Name = "linkLabelOpenProjectTab";
            this.linkLabelOpenProjectTab.TabStop = true;
            this.linkLabelOpenProjectTab.MouseLeave += new System.EventHandler(this.linkLabelProjectSettings_MouseLeave);
            this.linkLabelOpenProjectTab.Click += new System.EventHandler(this.linkLabelOpenProjectTab_LinkClicked);
            this.linkLabelOpenProjectTab.MouseEnter += new System.EventHandler(this.linkLabelProjectSettings_MouseEnter);
            // 
            // linkLabelOtherProjects
            // 
            this.linkLabelOtherProjects.BackColor = System.Drawing.Color.FromArgb(183, 221, 233);
            this.linkLabelOtherProjects.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.linkLabelOtherProjects, "linkLabelOtherProjects");
            this.linkLabelOtherProjects.Image = global::SOLRINOR.Properties.Resources.projectDetailsExpand;
            this.linkLabelOtherProjects.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelOtherProjects.Name = "linkLabelOtherProjects";
            this.linkLabelOtherProjects.TabStop = true;
            this.linkLabelOtherProjects.MouseLeave += new System.EventHandler(this.linkLabelBottomLabels_MouseLeave);
            this.linkLabelOtherProjects.Click += new System.EventHandler(this.linkLabelOtherProjects_LinkClicked);
            this.linkLabelOtherProjects.MouseEnter += new System.EventHandler(this.linkLabelBottomLabels_MouseEnter);
            // 
            // labelProjectSetting3
            // 
            resources.ApplyResources(this.labelProjectSetting3, "labelProjectSetting3");
            this.labelProjectSetting3.Name = "labelProjectSetting3";
            // 
            // labelProjectSetting2
            // 
            resources.ApplyResources(this.labelProjectSetting2, "labelProjectSetting2");
            this.labelProjectSetting2.Name = "labelProjectSetting2";
            // 
            // labelProjectSetting1
            // 
            resources.ApplyResources(this.labelProjectSetting1, "labelProjectSetting1");
            this.labelProjectSetting1.Name = "labelProjectSetting1";
            // 
            // labelProjectName
            // 
            this.labelProjectName.BackColor = System.Drawing.Color.FromArgb(183, 221, 233);
            resources.ApplyResources(this.labelProjectName, "labelProjectName");
            this.labelProjectName.ForeColor = System.Drawing.Color.FromArgb(33, 120, 181);
            this.labelProjectName.Name = "labelProjectName";
            // 
            // labelItemsInCollection
            // 
            resources.ApplyResources(this.labelItemsInCollection, "labelItemsInCollection");
            this.labelItemsInCollection.Name = "labelItemsInCollection";
            // 
            // labelItemsInPendingQueue
            // 
            resources.ApplyResources(this.labelItemsInPendingQueue, "labelItemsInPendingQueue");
            this.labelItemsInPendingQueue.Name = "labelItemsInPendingQueue";
            // 
            // labelLastBuildDate
            // 
            resources.ApplyResources(this.labelLastBuildDate, "labelLastBuildDate");
            this.labelLastBuildDate.BackColor = System.Drawing.Color.Transparent;
            this.labelLastBuildDate.ForeColor = System.Drawing.Color.FromArgb(69, 85, 96);
            this.labelLastBuildDate.Name = "labelLastBuildDate";
            // 
            // labelLastIndexedInstructions
            // 
            resources.ApplyResources(this.labelLastIndexedInstructions, "labelLastIndexedInstructions");
            this.labelLastIndexedInstructions.BackColor = System.Drawing.Color.Transparent;
            this.labelLastIndexedInstructions.ForeColor = System.Drawing.Color.FromArgb(69, 85, 96);
            this.labelLastIndexedInstructions.Name = "labelLastIndexedInstructions";
            // 
            // linkLabelOpenProject
            // 
            resources.ApplyResources(this.linkLabelOpenProject, "linkLabelOpenProject");
            this.linkLabelOpenProject.BackColor = System.Drawing.Color.White;
            this.linkLabelOpenProject.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabelOpenProject.Image = global::SOLRINOR.Properties.Resources.open_16x16;
            this.linkLabelOpenProject.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelOpenProject.Name = "linkLabelOpenProject";
            this.linkLabelOpenProject.TabStop = true;
            this.linkLabelOpenProject.MouseLeave += new System.EventHandler(this.linkLabelHomeItem_MouseLeave);
            this.linkLabelOpenProject.Click += new System.EventHandler(this.linkLabelOpenProject_LinkClicked);
            this.linkLabelOpenProject.MouseEnter += new System.EventHandler(this.linkLabelHomeItem_MouseEnter);
            // 
            // labelCollectionInfo
            // 
            this.labelCollectionInfo.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            resources.ApplyResources(this.labelCollectionInfo, "labelCollectionInfo");
            this.labelCollectionInfo.Name = "labelCollectionInfo";
            this.labelCollectionInfo.Paint += new System.Windows.Forms.PaintEventHandler(this.labelCollectionInfo_Paint);
            // 
            // linkLabelCreateProject
            // 
            resources.ApplyResources(this.linkLabelCreateProject, "linkLabelCreateProject");
            this.linkLabelCreateProject.BackColor = System.Drawing.Color.White;
            this.linkLabelCreateProject.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabelCreateProject.Image = global::SOLRINOR.Properties.Resources.new_16x16;
            this.linkLabelCreateProject.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelCreateProject.Name = "linkLabelCreateProject";
            this.linkLabelCreateProject.TabStop = true;
            this.linkLabelCreateProject.MouseLeave += new System.EventHandler(this.linkLabelHomeItem_MouseLeave);
            this.linkLabelCreateProject.Click += new System.EventHandler(this.linkLabelCreateProject_LinkClicked);
            this.linkLabelCreateProject.MouseEnter += new System.EventHandler(this.linkLabelHomeItem_MouseEnter);
            // 
            // panelRight
            // 
            this.panelRight.Controls.Add(this.panelCommunity);
            this.panelRight.Controls.Add(this.panelHelp);
            this.panelRight.Controls.Add(this.panelUploadManager);
            resources.ApplyResources(this.panelRight, "panelRight");
            this.panelRight.Name = "panelRight";
            // 
            // panelCommunity
            // 
            resources.ApplyResources(this.panelCommunity, "panelCommunity");
            this.panelCommunity.BackColor = System.Drawing.Color.FromArgb(226, 235, 240);
            this.panelCommunity.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelCommunity.Name = "panelCommunity";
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
            // panelUploadManager
            // 
            resources.ApplyResources(this.panelUploadManager, "panelUploadManager");
            this.panelUploadManager.BackColor = System.Drawing.Color.FromArgb(226, 235, 240);
            this.panelUploadManager.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelUploadManager.Controls.Add(this.labelPaused);
            this.panelUploadManager.Controls.Add(this.labelUploadingNow);
            this.panelUploadManager.Controls.Add(this.labelUploadSizeOfLastBatch);
            this.panelUploadManager.Controls.Add(this.labelUploadCompletedLast);
            this.panelUploadManager.Controls.Add(this.panelUploadStatus);
            this.panelUploadManager.Controls.Add(this.labelUploadCurrentItemSize);
            this.panelUploadManager.Controls.Add(this.labelUploadCurrentItem);
            this.panelUploadManager.Controls.Add(this.labelQueueStatus);
            this.panelUploadManager.Controls.Add(this.labelUploadManager);
            this.panelUploadManager.Name = "panelUploadManager";
            // 
            // labelPaused
            // 
            resources.ApplyResources(this.labelPaused, "labelPaused");
            this.labelPaused.Name = "labelPaused";
            // 
            // labelUploadingNow
            // 
            resources.ApplyResources(this.labelUploadingNow, "labelUploadingNow");
            this.labelUploadingNow.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.labelUploadingNow.LinkColor = System.Drawing.SystemColors.ControlText;
            this.labelUploadingNow.Name = "labelUploadingNow";
            this.labelUploadingNow.UseCompatibleTextRendering = true;
            // 
            // labelUploadSizeOfLastBatch
            // 
            resources.ApplyResources(this.labelUploadSizeOfLastBatch, "labelUploadSizeOfLastBatch");
            this.labelUploadSizeOfLastBatch.Name = "labelUploadSizeOfLastBatch";
            // 
            // labelUploadCompletedLast
            // 
            resources.ApplyResources(this.labelUploadCompletedLast, "labelUploadCompletedLast");
            this.labelUploadCompletedLast.Name = "labelUploadCompletedLast";
            // 
            // panelUploadStatus
            // 
            resources.ApplyResources(this.panelUploadStatus, "panelUploadStatus");
            this.panelUploadStatus.BackColor = System.Drawing.Color.FromArgb(183, 221, 233);
            this.panelUploadStatus.Controls.Add(this.labelUploadTotalSize);
            this.panelUploadStatus.Controls.Add(this.progressBarUploadItemStatus);
            this.panelUploadStatus.Controls.Add(this.labelUploadItemProgress);
            this.panelUploadStatus.Name = "panelUploadStatus";
            // 
            // labelUploadTotalSize
            // 
            resources.ApplyResources(this.labelUploadTotalSize, "labelUploadTotalSize");
            this.labelUploadTotalSize.BackColor = System.Drawing.Color.Transparent;
            this.labelUploadTotalSize.Name = "labelUploadTotalSize";
            // 
            // progressBarUploadItemStatus
            // 
            resources.ApplyResources(this.progressBarUploadItemStatus, "progressBarUploadItemStatus");
            this.progressBarUploadItemStatus.ForeColor = System.Drawing.Color.FromArgb(0, 192, 0);
            this.progressBarUploadItemStatus.Name = "progressBarUploadItemStatus";
            // 
            // labelUploadItemProgress
            // 
            resources.ApplyResources(this.labelUploadItemProgress, "labelUploadItemProgress");
            this.labelUploadItemProgress.BackColor = System.Drawing.Color.Transparent;
            this.labelUploadItemProgress.Name = "labelUploadItemProgress";
            // 
            // labelUploadCurrentItemSize
            // 
            resources.ApplyResources(this.labelUploadCurrentItemSize, "labelUploadCurrentItemSize");
            this.labelUploadCurrentItemSize.Name = "labelUploadCurrentItemSize";
            // 
            // labelUploadCurrentItem
            // 
            resources.ApplyResources(this.labelUploadCurrentItem, "labelUploadCurrentItem");
            this.labelUploadCurrentItem.Name = "labelUploadCurrentItem";
            // 
            // labelQueueStatus
            // 
            resources.ApplyResources(this.labelQueueStatus, "labelQueueStatus");
            this.labelQueueStatus.BackColor = System.Drawing.Color.Transparent;
            this.labelQueueStatus.Name = "labelQueueStatus";
            // 
            // labelUploadManager
            // 
            this.labelUploadManager.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.labelUploadManager.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.labelUploadManager, "labelUploadManager");
            this.labelUploadManager.Name = "labelUploadManager";
            this.labelUploadManager.Paint += new System.Windows.Forms.PaintEventHandler(this.labelUploadManager_Paint);
            this.labelUploadManager.Click += new System.EventHandler(this.labelUploadManager_Click);
            // 
            // panelCollectionDescription
            // 
            this.panelCollectionDescription.Controls.Add(this.labelCollectionDescription);
            resources.ApplyResources(this.panelCollectionDescription, "panelCollectionDescription");
            this.panelCollectionDescription.Name = "panelCollectionDescription";
            // 
            // labelCollectionDescription
            // 
            resources.ApplyResources(this.labelCollectionDescription, "labelCollectionDescription");
            this.labelCollectionDescription.AutoEllipsis = true;
            this.labelCollectionDescription.Name = "labelCollectionDescription";
            this.labelCollectionDescription.Click += new System.EventHandler(this.labelCollectionDescription_Click);
            // 
            // imageList2
            // 
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.White;
            this.imageList2.Images.SetKeyName(0, "document_2_add_32.ico");
            this.imageList2.Images.SetKeyName(1, "folder_add_32.ico");
            // 
            // FrameHome
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.ControlBox = false;
            this.Controls.Add(this.splitContainerHome);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FrameHome";
            this.Load += new System.EventHandler(this.FrameHome_Load);
            this.Shown += new System.EventHandler(this.FrameHome_Shown);
            this.Resize += new System.EventHandler(this.FrameHome_Resize);
            this.splitContainerHome.Panel2.ResumeLayout(false);
            this.splitContainerHome.ResumeLayout(false);
            this.tableLayoutPanelGlobalHome.ResumeLayout(false);
            this.panelViewCollection.ResumeLayout(false);
            this.panelViewCollectionLabel.ResumeLayout(false);
            this.tableLayoutPanelHome.ResumeLayout(false);
            this.panelLeft.ResumeLayout(false);
            this.panelOtherCollections.ResumeLayout(false);
            this.panelOtherCollections.PerformLayout();
            this.panelCollectionInfo.ResumeLayout(false);
            this.panelCollectionInfo.PerformLayout();
            this.panelProjectInfo.ResumeLayout(false);
            this.panelProjectInfo.PerformLayout();
            this.panelRight.ResumeLayout(false);
            this.panelHelp.ResumeLayout(false);
            this.panelUploadManager.ResumeLayout(false);
            this.panelUploadManager.PerformLayout();
            this.panelUploadStatus.ResumeLayout(false);
            this.panelUploadStatus.PerformLayout();
            this.panelCollectionDescription.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.SplitContainer splitContainerHome;
        private System.Windows.Forms.ImageList imageList2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelGlobalHome;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelHome;
        private System.Windows.Forms.Panel panelLeft;
        private System.Windows.Forms.Panel panelOtherCollections;
        private System.Windows.Forms.TableLayoutPanel tableLayoutCollection;
        private System.Windows.Forms.LinkLabel linkLabelAllCollections;
        private System.Windows.Forms.Button buttonOtherCollectionsSharedProject;
        private System.Windows.Forms.Button buttonOtherCollectionsNewProject;
        private System.Windows.Forms.Label labelOtherCollectionsOn;
        private System.Windows.Forms.Label labelOtherCollections;
        private System.Windows.Forms.Panel panelCollectionInfo;
        private System.Windows.Forms.LinkLabel linkLabelCreateProject;
        private System.Windows.Forms.LinkLabel linkLabelOpenProject;
        private System.Windows.Forms.Label labelCollectionInfo;
        private System.Windows.Forms.Panel panelRight;
        private System.Windows.Forms.Panel panelCommunity;
        private System.Windows.Forms.Panel panelHelp;
        private System.Windows.Forms.LinkLabel linkLabelUSC;
        private System.Windows.Forms.LinkLabel linkLabelTutorials;
        private System.Windows.Forms.LinkLabel linkLabelUSCHelp;
        private System.Windows.Forms.Label labelUSC;
        private System.Windows.Forms.Panel panelUploadManager;
        private System.Windows.Forms.Label labelUploadManager;
        private System.Windows.Forms.Panel panelViewCollection;
        private System.Windows.Forms.Panel panelViewCollectionLabel;
        private System.Windows.Forms.LinkLabel linkLabelViewCollection;
        private System.Windows.Forms.Panel panelCollectionDescription;
        private System.Windows.Forms.Label labelCollectionDescription;
        private System.Windows.Forms.Label labelItemsInCollection;
        private System.Windows.Forms.Label labelItemsInPendingQueue;
        private System.Windows.Forms.Label labelLastBuildDate;
        private System.Windows.Forms.Label labelLastIndexedInstructions;
        private System.Windows.Forms.Panel panelProjectInfo;
        private System.Windows.Forms.LinkLabel linkLabelOtherProjects;
        private System.Windows.Forms.Label labelProjectSetting3;
        private System.Windows.Forms.Label labelProjectSetting2;
        private System.Windows.Forms.Label labelProjectSetting1;
        private System.Windows.Forms.Label labelProjectName;
        private System.Windows.Forms.LinkLabel linkLabelProjectSettings;
        private System.Windows.Forms.LinkLabel linkLabelOpenProjectTab;
        private System.Windows.Forms.Label labelLoggedInAs;
        private System.Windows.Forms.Label labelItemsInProject;
        private System.Windows.Forms.Label labelProjectType;
        private System.Windows.Forms.Panel panelUploadStatus;
        private System.Windows.Forms.Label labelUploadTotalSize;
        private JoesWindowsControls.JoesProgressBar progressBarUploadItemStatus;
        private System.Windows.Forms.Label labelUploadItemProgress;
        private System.Windows.Forms.Label labelUploadCurrentItemSize;
        private System.Windows.Forms.Label labelUploadCurrentItem;
        private System.Windows.Forms.Label labelQueueStatus;
        private System.Windows.Forms.Label labelUploadCompletedLast;
        private System.Windows.Forms.Label labelUploadSizeOfLastBatch;
        private System.Windows.Forms.LinkLabel labelUploadingNow;
        private System.Windows.Forms.Label labelPaused;
    }
}
