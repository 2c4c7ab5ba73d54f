using System;
using System.Net;
using System.Xml;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SOLRINOR
{
	/// <summary>
	/// Displays the CONTENTdm Community for the Home tab.
	/// </summary>
	public class FrameCommunity : Form 
	{ 
		const int SpaceBetweenTasksLabels = 3;
		const int BottomMargin = 20;

		static TraceSwitch tsCommunity = new TraceSwitch("tsCommunity", "Community class");

		// Size of the link labels.
		SizeF sizeLinkLabelCommunity1;
		SizeF sizeLinkLabelCommunity2;
		SizeF sizeLinkLabelCommunity3;
		SizeF sizeLinkLabelCommunity4;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label labelCommunity;
		private System.Windows.Forms.LinkLabel linkLabelCommunity3;
		private System.Windows.Forms.LinkLabel linkLabelCommunity2;
		private System.Windows.Forms.LinkLabel linkLabelCommunity1;
		private System.Windows.Forms.Label labelFeaturedCollections;
		private System.Windows.Forms.LinkLabel linkLabelCommunity4;

		/// <summary>
		/// Creating this shared instance runs the constructor, which starts the fetch when the
		/// class is first used.
		/// </summary>
		public static FrameCommunity Instance = new FrameCommunity();

        public delegate void CommunityLoaded();
        private CommunityLoaded fd;
        public event CommunityLoaded OnCommunityLoaded
        {
            add
            {
                CommunityLoaded dPrev;
                // The add accessor is lock-free. It combines onto a snapshot of fd and retries
                // whenever another thread changed fd in the meantime, so concurrent subscriptions
                // are never lost.
                CommunityLoaded dCur = fd;
                do
                {
                    dPrev = dCur;
                    CommunityLoaded dNext = (CommunityLoaded)Delegate.Combine(dPrev, value);
                    dCur = System.Threading.Interlocked.CompareExchange(ref fd, dNext, dPrev);
                }
                while (dCur != dPrev);
            }
            remove
            {
                CommunityLoaded dPrev;
                // The remove accessor uses the same compare-and-retry loop. Removing a handler
                // that was never added leaves the list unchanged.
                CommunityLoaded dCur = fd;
                do
                {
                    dPrev = dCur;
                    CommunityLoaded dNext = (CommunityLoaded)Delegate.Remove(dPrev, value);
                    dCur = System.Threading.Interlocked.CompareExchange(ref fd, dNext, dPrev);
                }
                while (dCur != dPrev);
            }
        }

		/// <summary>
		/// Calculate the preferred height of this frame.
		/// </summary>
		public int PreferredHeight
		{
			get
			{
				// Layout runs first so the height reflects the current titles. BottomMargin adds
				// 20 pixels below.
				LayoutTasks();
				return PreferredSize.Height + BottomMargin;
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public FrameCommunity()
		{
			Font systemFont = SystemFonts.MessageBoxFont;
			// A new Font built from the message-box font's name, size and style is used for the
			// form.
			Font = new Font(systemFont.Name, systemFont.SizeInPoints, systemFont.Style);

			InitializeComponent();
			labelFeaturedCollections.ForeColor = Color.FromArgb(69, 85, 96);
			labelFeaturedCollections.Font = new Font(systemFont.Name, 9f, FontStyle.Bold);
			labelCommunity.Font = new Font(systemFont.Name, 9f, FontStyle.Bold);

			// Reading Handle creates the window handle here. This is what lets IsHandleCreated
			// pass later in the background callback.
			Graphics graphics = Graphics.FromHwnd(Handle);

			linkLabelCommunity1.Padding = FormParent.PaddingIcons;
			linkLabelCommunity2.Padding = FormParent.PaddingIcons;
			linkLabelCommunity3.Padding = FormParent.PaddingIcons;
			linkLabelCommunity4.Padding = FormParent.PaddingIcons;
			
			SizeF sizeLabelCommunity = graphics.MeasureString(labelCommunity.Text, labelCommunity.Font);
			graphics.Dispose();
			// Header height is the measured text height rounded, plus 5 pixels.
			labelCommunity.Height = Convert.ToInt32(sizeLabelCommunity.Height) + 5;

			try
			{
				cdmCommunity.BeginFetchCommunityInformation(new AsyncCallback(DisplayCommunity));
			}
			// The expected exceptions are dealt with silently. The other
			// exceptions should be raised so that the top-level handler can
			// deal with them as it sees fit.
			catch(WebException e)
			{
				Trace.WriteLineIf(tsCommunity.TraceError, String.Format("FrameCommunity::FrameCommunity WebException - {0}", e.Message));

				// Show the error message in the first link.
				linkLabelCommunity1.MouseEnter -= new EventHandler(linkLabelCommunity_MouseEnter);
				linkLabelCommunity1.MouseLeave -= new EventHandler(linkLabelCommunity_MouseLeave);
				linkLabelCommunity1.Cursor = Cursors.Default;
				linkLabelCommunity1.Text = SOLRINOR.Resources.ErrorMessages.CommunityError;
				// An empty LinkArea makes no part of the message clickable. Tag stays null, so a
				// click falls through the null check in linkLabelCommunity_LinkClicked.
				linkLabelCommunity1.Links.Clear();
				linkLabelCommunity1.Image = null;
				// The first link stretches to the bottom of the third so the error text has room
				// to wrap.
				linkLabelCommunity1.Height = linkLabelCommunity3.Bottom - linkLabelCommunity1.Top;

				// Hide the other links.
				linkLabelCommunity2.Visible = false;
				linkLabelCommunity3.Visible = false;
				linkLabelCommunity4.Visible = false;
			}
		}

		/// <summary>
		/// Async callback from EndFetchCommunityInformation.
		/// </summary>
		/// <param name="async"></param>
		void DisplayCommunity(IAsyncResult async)
		{
			try
			{
				// The WebException and XmlException caught below are expected to come from this
				// call.
				cdmCommunity.CommunityLink[] communities = cdmCommunity.EndFetchCommunityInformation(async);

				// Invoke the cross-thread control manipulations if our handle still exists.

				if(IsHandleCreated)
				{
					// The callback runs off the UI thread. BeginInvoke queues the control updates
					// there without blocking the worker.
					BeginInvoke(new MethodInvoker(
						delegate
						{
							// First, check if there is any information at all.
							if(null == communities)
								return;

							// Links are filled in order up to the end of the array. Entries past
							// the fourth are ignored.
							if(0 == communities.Length)
								return;

							linkLabelCommunity1.Text = communities[0].Title;
							linkLabelCommunity1.Tag = communities[0];

							if(1 < communities.Length)
							{
								linkLabelCommunity2.Text = communities[1].Title;
								linkLabelCommunity2.Tag = communities[1];
							}

							if(2 < communities.Length)
							{
								linkLabelCommunity3.Text = communities[2].Title;
								linkLabelCommunity3.Tag = communities[2];
							}

							if(3 < communities.Length)
							{
								linkLabelCommunity4.Text = communities[3].Title;
								linkLabelCommunity4.Tag = communities[3];
							}

							// All four titles are measured together, after every Text is set, so
							// LayoutTasks sees the final sizes.
							using(Graphics graphics = Graphics.FromHwnd(Handle))
							{
								sizeLinkLabelCommunity1 = graphics.MeasureString(linkLabelCommunity1.Text, linkLabelCommunity1.Font);
								sizeLinkLabelCommunity2 = graphics.MeasureString(linkLabelCommunity2.Text, linkLabelCommunity2.Font);
								sizeLinkLabelCommunity3 = graphics.MeasureString(linkLabelCommunity3.Text, linkLabelCommunity3.Font);
								sizeLinkLabelCommunity4 = graphics.MeasureString(linkLabelCommunity4.Text, linkLabelCommunity4.Font);
							}

							// Layout all the tasks again.
							LayoutTasks();


							// Notify whoever cares, we're done!
							//
							// This event will be called on the current UI thread, which in this case is
							// the same as the main UI thread (the only thread in which frames can be added
							// to the frame collection.
							//
							// It is critical that the assigner of this delegate doesn't perform modal
							// operations as that would cause invokes to execute, leading to reentrancy.
							if(fd != null)
								fd();

							// Force the refresh of the control.
							Invalidate();
						}
					));
				}
			}
			// The expected exceptions are dealt with silently. The other
			// exceptions should be raised so that the top-level handler can
			// deal with them as it sees fit.
			catch(WebException e)
			{
				// This is a fetch failure reported in the callback. The constructor's error
				// display is reused on the UI thread.
				Trace.WriteLineIf(tsCommunity.TraceError, String.Format("FrameCommunity::DisplayCommunity WebException - {0}", e.Message));

				// Invoke the cross-thread control manipulations if our handle still exists.
				if(IsHandleCreated)
				{
					BeginInvoke(new MethodInvoker(
						delegate
						{
							// Show the error message in the first link.
							linkLabelCommunity1.MouseEnter -= new EventHandler(linkLabelCommunity_MouseEnter);
							linkLabelCommunity1.MouseLeave -= new EventHandler(linkLabelCommunity_MouseLeave);
							linkLabelCommunity1.Cursor = Cursors.Default;
							linkLabelCommunity1.Text = SOLRINOR.Resources.ErrorMessages.CommunityError;
							linkLabelCommunity1.Links.Clear();
							linkLabelCommunity1.Image = null;
							linkLabelCommunity1.Height = linkLabelCommunity3.Bottom - linkLabelCommunity1.Top;

							// Hide the other links.
							linkLabelCommunity2.Visible = false;
							linkLabelCommunity3.Visible = false;
							linkLabelCommunity4.Visible = false;
						}
					));
				}
			}
			// The server served something outside the API.
			// For now, simply hide the links.
			catch(XmlException e)
			{
				// A response that is not the expected XML gets the same error display as a network
				// failure.
				Trace.WriteLineIf(tsCommunity.TraceError, String.Format("FrameCommunity::DisplayCommunity XmlException - {0}", e.Message));

				// Invoke the cross-thread control manipulations if our handle still exists.
				if(IsHandleCreated)
				{
					BeginInvoke(new MethodInvoker(
						delegate
						{
							// Show the error message in the first link.
							linkLabelCommunity1.MouseEnter -= new EventHandler(linkLabelCommunity_MouseEnter);
							linkLabelCommunity1.MouseLeave -= new EventHandler(linkLabelCommunity_MouseLeave);
							linkLabelCommunity1.Cursor = Cursors.Default;
							linkLabelCommunity1.Text = SOLRINOR.Resources.ErrorMessages.CommunityError;
							linkLabelCommunity1.Links.Clear();
							linkLabelCommunity1.Image = null;
							linkLabelCommunity1.Height = linkLabelCommunity3.Bottom - linkLabelCommunity1.Top;

							// Hide the other links.
							linkLabelCommunity2.Visible = false;
							linkLabelCommunity3.Visible = false;
							linkLabelCommunity4.Visible = false;
						}
					));
				}
			}
		}

		/// <summary>
		/// Rearrange the links to fit with the new label sizes.
		/// </summary>
		private void LayoutTasks()
		{
			// This is shared by all four links and reassigned in every branch before it is read.
			int numberOfLines = 1;

			// Determine the correct size for the first label link.
			if(sizeLinkLabelCommunity1.Width > linkLabelCommunity1.Width - linkLabelCommunity1.Padding.Left)
			{
				// Line count is width over usable width plus one, truncated. For example, 500
				// measured over 220 - 20 usable gives 2.5 + 1 = 3.5, so 3 lines and a height of 27
				// + 16 * 3 = 75.
				numberOfLines = (int)(sizeLinkLabelCommunity1.Width / (linkLabelCommunity1.Width - linkLabelCommunity1.Padding.Left) + 1);
				// Goal: get it down to about 4 lines.
				linkLabelCommunity1.Height = 27 + (16 * numberOfLines);
			}
			else
				linkLabelCommunity1.Height = 27;


			// Each link is placed below the bottom of the previous one with a 3 pixel gap, so
			// heights must be settled in order from 1 to 4.
			linkLabelCommunity2.Top = linkLabelCommunity1.Bottom + SpaceBetweenTasksLabels;
			// Determine the correct size for the second label link.
			if(sizeLinkLabelCommunity2.Width > linkLabelCommunity2.Width - linkLabelCommunity2.Padding.Left)
			{
				numberOfLines = (int)(sizeLinkLabelCommunity2.Width / (linkLabelCommunity2.Width - linkLabelCommunity2.Padding.Left) + 1);
				// Goal: get it down to about 4 lines.
				linkLabelCommunity2.Height = 27 + (16 * numberOfLines);
			}
			else
				linkLabelCommunity2.Height = 27;


			linkLabelCommunity3.Top = linkLabelCommunity2.Bottom + SpaceBetweenTasksLabels;
			// Determine the correct size for the third label link.
			if(sizeLinkLabelCommunity3.Width > linkLabelCommunity3.Width - linkLabelCommunity3.Padding.Left)
			{
				numberOfLines = (int)(sizeLinkLabelCommunity3.Width / (linkLabelCommunity3.Width - linkLabelCommunity3.Padding.Left) + 1);
				// Goal: get it down to about 4 lines.
				linkLabelCommunity3.Height = 27 + (16 * numberOfLines);
			}
			else
				linkLabelCommunity3.Height = 27;

			linkLabelCommunity4.Top = linkLabelCommunity3.Bottom + SpaceBetweenTasksLabels;
			// Determine the correct size for the fourth label link.
			if(sizeLinkLabelCommunity4.Width > linkLabelCommunity4.Width - linkLabelCommunity4.Padding.Left)
			{
				numberOfLines = (int)(sizeLinkLabelCommunity4.Width / (linkLabelCommunity4.Width - linkLabelCommunity4.Padding.Left) + 1);
				// Goal: get it down to about 4 lines.
				linkLabelCommunity4.Height = 27 + (16 * numberOfLines);
			}
			else
				linkLabelCommunity4.Height = 37;
		}

		/// <summary>
		/// Jump to a link when the label is clicked.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void linkLabelCommunity_LinkClicked(object sender, EventArgs e)
		{
			LinkLabel link = (LinkLabel) sender;
			cdmCommunity.CommunityLink communityLink = (cdmCommunity.CommunityLink) link.Tag;
			if(communityLink != null)
			{
				// Only absolute http or https addresses are passed on, since Process.Start would
				// also launch files and other schemes.
				if(!IsWebLink(communityLink.Link))
				{
					Trace.WriteLineIf(tsCommunity.TraceError, String.Format("FrameCommunity::linkLabelCommunity_LinkClicked unsupported link - {0}", communityLink.Link));
					return;
				}

				try
				{
					// The shell opens the address with the default browser. A Win32Exception is
					// raised when nothing can handle it.
					System.Diagnostics.Process.Start(communityLink.Link);
				}
				catch(System.ComponentModel.Win32Exception ex)
				{
					Trace.WriteLineIf(tsCommunity.TraceError, String.Format("FrameCommunity::linkLabelCommunity_LinkClicked Win32Exception - {0}", ex.Message));
				}
			}
		}

		/// <summary>
		/// Check that a link is an absolute http or https address.
		/// </summary>
		private static bool IsWebLink(string link)
		{
			Uri uri;
			// TryCreate returns false for null, relative or malformed strings. Uri.Scheme is lower
			// case, matching the constants.
			return Uri.TryCreate(link, UriKind.Absolute, out uri)
				&& (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
		}

		/// <summary>
		/// Handle MouseEnter to add color.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void linkLabelCommunity_MouseEnter(object sender, EventArgs e)
		{
			LinkLabel link = (LinkLabel) sender;
			link.BackColor = Color.FromArgb(207, 241, 198);
			link.LinkColor = Color.FromArgb(040, 120, 35);
		}

		/// <summary>
		/// Handle MouseLeave to remove color.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void linkLabelCommunity_MouseLeave(object sender, EventArgs e)
		{
			LinkLabel link = (LinkLabel) sender;
			// These values must match the designer's White background and the link color so that
			// leaving undoes MouseEnter.
			link.BackColor = Color.White;
			link.LinkColor = Color.FromArgb(0, 0, 255);
		}

		/// <summary>
		/// Paint the card header using GDI+
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void labelCommunity_Paint(object sender, PaintEventArgs e)
		{
			// A 90 degree gradient runs from top to bottom across the header.
			Rectangle rect = new Rectangle(0, 0, labelCommunity.Width, labelCommunity.Height);

			Brush gradientBrush = new LinearGradientBrush(
				rect,
				FrameHome.GradientStart,
				FrameHome.GradientEnd,
				90f);

			e.Graphics.FillRectangle(gradientBrush, rect);

			e.Graphics.DrawString(SOLRINOR.Resources.ApplicationStrings.CONTENTdmCommunity,
				labelCommunity.Font, Brushes.Black, 5, 2);

			gradientBrush.Dispose();
		}

		/// <summary>
		/// Layout the tasks when the form is resized.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FrameCommunity_Resize(object sender, EventArgs e)
		{
			// fd is raised after relayout so listeners can read the new PreferredHeight.
			LayoutTasks();
			Invalidate();

			if(fd != null)
				fd();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrameCommunity));
			this.labelCommunity = new System.Windows.Forms.Label();
			this.linkLabelCommunity3 = new System.Windows.Forms.LinkLabel();
			this.linkLabelCommunity2 = new System.Windows.Forms.LinkLabel();
			this.linkLabelCommunity1 = new System.Windows.Forms.LinkLabel();
			this.labelFeaturedCollections = new System.Windows.Forms.Label();
			this.linkLabelCommunity4 = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// labelCommunity
			// 
			this.labelCommunity.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
			resources.ApplyResources(this.labelCommunity, "labelCommunity");
			this.labelCommunity.Name = "labelCommunity";
			this.labelCommunity.Paint += new System.Windows.Forms.PaintEventHandler(this.labelCommunity_Paint);
			// 
			// linkLabelCommunity3
			// 
			resources.ApplyResources(this.linkLabelCommunity3, "linkLabelCommunity3");
			this.linkLabelCommunity3.BackColor = System.Drawing.Color.White;
			this.linkLabelCommunity3.Cursor = System.Windows.Forms.Cursors.Hand;
			this.linkLabelCommunity3.Image = SOLRINOR.Properties.Resources.collection;
			this.linkLabelCommunity3.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.linkLabelCommunity3.Name = "linkLabelCommunity3";
			this.linkLabelCommunity3.TabStop = true;
			this.linkLabelCommunity3.MouseLeave += new System.EventHandler(this.linkLabelCommunity_MouseLeave);
			this.linkLabelCommunity3.Click += new System.EventHandler(this.linkLabelCommunity_LinkClicked);
			this.linkLabelCommunity3.MouseEnter += new System.EventHandler(this.linkLabelCommunity_MouseEnter);
			// 
			// linkLabelCommunity2
			// 
			resources.ApplyResources(this.linkLabelCommunity2, "linkLabelCommunity2");
			this.linkLabelCommunity2.BackColor = System.Drawing.Color.White;
			this.linkLabelCommunity2.Cursor = System.Windows.Forms.Cursors.Hand;
			this.linkLabelCommunity2.Image = SOLRINOR.Properties.Resources.collection;
			this.linkLabelCommunity2.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.linkLabelCommunity2.Name = "linkLabelCommunity2";
			this.linkLabelCommunity2.TabStop = true;
			this.linkLabelCommunity2.MouseLeave += new System.EventHandler(this.linkLabelCommunity_MouseLeave);
			this.linkLabelCommunity2.Click += new System.EventHandler(this.linkLabelCommunity_LinkClicked);
			this.linkLabelCommunity2.MouseEnter += new System.EventHandler(this.linkLabelCommunity_MouseEnter);
			// 
			// linkLabelCommunity1
			// 
			resources.ApplyResources(this.linkLabelCommunity1, "linkLabelCommunity1");
			this.linkLabelCommunity1.BackColor = System.Drawing.Color.White;
			this.linkLabelCommunity1.Cursor = System.Windows.Forms.Cursors.Hand;
			this.linkLabelCommunity1.Image = SOLRINOR.Properties.Resources.collection;
			this.linkLabelCommunity1.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.linkLabelCommunity1.Name = "linkLabelCommunity1";
			this.linkLabelCommunity1.TabStop = true;
			this.linkLabelCommunity1.MouseLeave += new System.EventHandler(this.linkLabelCommunity_MouseLeave);
			this.linkLabelCommunity1.Click += new System.EventHandler(this.linkLabelCommunity_LinkClicked);
			this.linkLabelCommunity1.MouseEnter += new System.EventHandler(this.linkLabelCommunity_MouseEnter);
			// 
			// labelFeaturedCollections
			// 
			resources.ApplyResources(this.labelFeaturedCollections, "labelFeaturedCollections");
			this.labelFeaturedCollections.ForeColor = System.Drawing.Color.FromArgb(69, 85, 96);
			this.labelFeaturedCollections.Name = "labelFeaturedCollections";
			// 
			// linkLabelCommunity4
			// 
			resources.ApplyResources(this.linkLabelCommunity4, "linkLabelCommunity4");
			this.linkLabelCommunity4.BackColor = System.Drawing.Color.White;
			this.linkLabelCommunity4.Cursor = System.Windows.Forms.Cursors.Hand;
			this.linkLabelCommunity4.Image = SOLRINOR.Properties.Resources.collection;
			this.linkLabelCommunity4.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.linkLabelCommunity4.Name = "linkLabelCommunity4";
			this.linkLabelCommunity4.TabStop = true;
			this.linkLabelCommunity4.MouseLeave += new System.EventHandler(this.linkLabelCommunity_MouseLeave);
			this.linkLabelCommunity4.Click += new System.EventHandler(this.linkLabelCommunity_LinkClicked);
			this.linkLabelCommunity4.MouseEnter += new System.EventHandler(this.linkLabelCommunity_MouseEnter);
			// 
			// FrameCommunity
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(226, 235, 240);
			this.ControlBox = false;
			this.Controls.Add(this.linkLabelCommunity4);
			this.Controls.Add(this.linkLabelCommunity3);
			this.Controls.Add(this.linkLabelCommunity2);
			this.Controls.Add(this.linkLabelCommunity1);
			this.Controls.Add(this.labelFeaturedCollections);
			this.Controls.Add(this.labelCommunity);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrameCommunity";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.labelCommunity_Paint);
			this.Resize += new System.EventHandler(this.FrameCommunity_Resize);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
