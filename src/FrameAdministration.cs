/*
 * Hosts a browser pane that opens administration pages for the current profile's collection,
 * signed in with HTTP Basic credentials. The constructor reads cdmProfile.Instance.Collection
 * once, builds the Authorization header and four page addresses from its server URL and alias, and
 * keeps them in private fields, so later changes to the collection are not picked up. GoTo maps an
 * AdministrationURL value to one of those addresses, and NavigateSignedIn loads it with the header
 * attached. Each of the four toolbar buttons calls GoTo, and nothing is loaded until GoTo is first
 * called.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Text;


namespace SOLRINOR
{
    public class FrameAdministration : Form
    {
        /// <summary>
        /// Selects which stored page GoTo opens.
        /// </summary>
        public enum AdministrationURL
        {
            Home,
            Build,
            Approve,
            FieldProperties
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.WebBrowser webBrowserAdministration;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripButtonHome;
        private System.Windows.Forms.ToolStripButton toolStripButtonApprove;
        private System.Windows.Forms.ToolStripButton toolStripButtonBuild;
        private System.Windows.Forms.ToolStripButton toolStripButtonFieldProperties;

        #region Private Properties
        private string p_HomeURL = "";
        private string p_FieldProperties = "";
        private string p_Approve = "";
        private string p_Build = "";
        /// <summary>
        /// Holds a complete header line ending in CRLF, which is the form the additional-headers
        /// argument of WebBrowser.Navigate expects.
        /// </summary>
        private string p_AuthorizationHeader = "";
        private string HomeURL
        {
            get { return p_HomeURL; }
            set { p_HomeURL = value; }
        }

        private string FieldProperties
        {
            get { return p_FieldProperties; }
            set { p_FieldProperties = value; }
        }

        private string Approve
        {
            get { return p_Approve; }
            set { p_Approve = value; }
        }

        private string Build
        {
            get { return p_Build; }
            set { p_Build = value; }
        }
        #endregion

        #region Public Constructors

        public FrameAdministration()
        {
            cdmCollection c = cdmProfile.Instance.Collection;
            InitializeComponent();

            string url = c.serverURL;
            // Worked example: user name "a" and password "b" give "a:b", whose UTF-8 bytes encode
            // to "YTpi", so the header becomes "Authorization: Basic YTpi" followed by CRLF.
            string credentials = String.Format("{0}:{1}", c.server.UserName, c.server.Password);
            p_AuthorizationHeader = String.Format("Authorization: Basic {0}\r\n",
                Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials)));

            // Each address is the server URL, then a fixed admin program path, then the collection
            // alias as the CISODB query value, inserted as is.
            HomeURL = String.Format(@"{0}/cgi-bin/admin/collections.exe?CISODB={1}", url, (c.CollectionAlias));
            FieldProperties = String.Format(@"{0}/cgi-bin/admin/editconf.exe?CISODB={1}", url, (c.CollectionAlias));
            Approve = String.Format(@"{0}/cgi-bin/admin/selimage.exe?CISODB={1}", url, c.CollectionAlias);
            Build = String.Format(@"{0}/cgi-bin/admin/bld.exe?CISODB={1}", url, c.CollectionAlias);
        }
        #endregion

        #region Public Methods
        public void GoTo(AdministrationURL urlToGoTo)
        {
            switch (urlToGoTo)
            {
                case AdministrationURL.Home:
                    {
                        NavigateSignedIn(HomeURL);

                        break;
                    }
                case AdministrationURL.FieldProperties:
                    {
                        NavigateSignedIn(FieldProperties);
                        break;
                    }
                case AdministrationURL.Approve:
                    {
                        NavigateSignedIn(Approve);
                        break;
                    }
                case AdministrationURL.Build:
                    {
                        NavigateSignedIn(Build);
                        break;
                    }
                // Reached by any cast value that the enum does not name, for example
                // (AdministrationURL)7, which opens the home page.
                default:
                    {
                        NavigateSignedIn(HomeURL);
                        break;
                    }
            }
        }

        /// <summary>
        /// Passing null for both the frame name and the post data makes the browser issue a GET
        /// inside this control, with the stored Authorization header added to the request.
        /// </summary>
        private void NavigateSignedIn(string target)
        {
            webBrowserAdministration.Navigate(target, null, null, p_AuthorizationHeader);
        }
        #endregion

        #region Event Handlrers

        /// <summary>
        /// The toolbar buttons only forward to GoTo, so they share its mapping from page to
        /// address.
        /// </summary>
        private void toolStripButtonHome_Click(object sender, EventArgs e)
        {
            GoTo(AdministrationURL.Home);
        }

        private void toolStripButtonApprove_Click(object sender, EventArgs e)
        {
            GoTo(AdministrationURL.Approve);
        }

        private void toolStripButtonBuild_Click(object sender, EventArgs e)
        {
            GoTo(AdministrationURL.Build);

        }

        private void toolStripButtonFieldProperties_Click(object sender, EventArgs e)
        {
            GoTo(AdministrationURL.FieldProperties);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a toolbar with a hidden grip and four text-only buttons across the top, and a
        /// browser below it anchored on all sides so it resizes with the form. Script errors are
        /// suppressed so that page errors raise no dialogs.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrameAdministration));
            this.webBrowserAdministration = new System.Windows.Forms.WebBrowser();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonHome = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonApprove = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonBuild = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonFieldProperties = new System.Windows.Forms.ToolStripButton();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // webBrowserAdministration
            // 
            this.webBrowserAdministration.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.webBrowserAdministration.Location = new System.Drawing.Point(0, 28);
            this.webBrowserAdministration.MinimumSize = new System.Drawing.Size(18, 20);
            this.webBrowserAdministration.Name = "webBrowserAdministration";
            this.webBrowserAdministration.ScriptErrorsSuppressed = true;
            this.webBrowserAdministration.Size = new System.Drawing.Size(844, 734);
            this.webBrowserAdministration.TabIndex = 0;
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonHome,
            this.toolStripButtonApprove,
            this.toolStripButtonBuild,
            this.toolStripButtonFieldProperties});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(844, 25);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButtonHome
            // 
            this.toolStripButtonHome.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButtonHome.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonHome.Image")));
            this.toolStripButtonHome.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonHome.Name = "toolStripButtonHome";
            this.toolStripButtonHome.Size = new System.Drawing.Size(51, 22);
            this.toolStripButtonHome.Text = "Home";
            this.toolStripButtonHome.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.toolStripButtonHome.Click += new System.EventHandler(this.toolStripButtonHome_Click);
            // 
            // toolStripButtonApprove
            // 
            this.toolStripButtonApprove.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButtonApprove.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonApprove.Image")));
            this.toolStripButtonApprove.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonApprove.Name = "toolStripButtonApprove";
            this.toolStripButtonApprove.Size = new System.Drawing.Size(66, 22);
            this.toolStripButtonApprove.Text = "Approve";
            this.toolStripButtonApprove.Click += new System.EventHandler(this.toolStripButtonApprove_Click);
            // 
            // toolStripButtonBuild
            // 
            this.toolStripButtonBuild.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButtonBuild.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonBuild.Image")));
            this.toolStripButtonBuild.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonBuild.Name = "toolStripButtonBuild";
            this.toolStripButtonBuild.Size = new System.Drawing.Size(41, 22);
            this.toolStripButtonBuild.Text = "Build";
            this.toolStripButtonBuild.Click += new System.EventHandler(this.toolStripButtonBuild_Click);
            // 
            // toolStripButtonFieldProperties
            // 
            this.toolStripButtonFieldProperties.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButtonFieldProperties.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonFieldProperties.Image")));
            this.toolStripButtonFieldProperties.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonFieldProperties.Name = "toolStripButtonFieldProperties";
            this.toolStripButtonFieldProperties.Size = new System.Drawing.Size(109, 22);
            this.toolStripButtonFieldProperties.Text = "Field Properties";
            this.toolStripButtonFieldProperties.Click += new System.EventHandler(this.toolStripButtonFieldProperties_Click);
            // 
            // FrameAdministration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(844, 762);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.webBrowserAdministration);
            this.Font = new System.Drawing.Font("Tahoma", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FrameAdministration";
            this.Text = "FrameAdministration";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
