/*
 * A settings page, hosted by a DialogProjectSettings, that edits the derivative image settings
 * held on the cdmProfile singleton: the output file type, the JPEG2000 lossy mode, compression
 * ratio and quality, and the JPEG display dimensions and quality. The constructor builds the
 * controls, and loadSettings then copies the profile's values into them, turning stored numbers
 * into track bar positions and combo box indexes. While the user edits, event handlers keep the
 * paired controls in step. SaveSettings maps the controls back onto the profile and returns false
 * if the JPEG quality text is not a valid number. The loading flag keeps the display dimensions
 * handler from reacting while its items are being filled or replaced by code.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SOLRINOR.Resources;

namespace SOLRINOR
{
	/// <summary>
	/// Summary description for FrameProjectSettingsImagesAndIcons.
	/// </summary>
	public class FrameProjectSettingsImagesAndIcons : FrameTemplate
	{
		/// <summary>
		/// True while code, not the user, is changing the display dimensions combo box, so that its
		/// SelectedIndexChanged handler returns at once and opens no custom dimensions dialog.
		/// </summary>
		private bool loading;
		/// <summary>
		/// The display dimensions index to go back to when the custom dimensions dialog is
		/// cancelled; it is set at load and after a custom size is accepted.
		/// </summary>
		private int p_CurrentDimensionSelectedIndex;
		/// <summary>
		/// Kept so that an Abort from the image rights dialog can close the hosting dialog without
		/// saving.
		/// </summary>
		private DialogProjectSettings p_HostingDialog;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.Label labelInstructions;
		private System.Windows.Forms.GroupBox groupBoxDerivativeImageSettings;
		private System.Windows.Forms.ComboBox comboBoxDerivativeImageType;
		private System.Windows.Forms.Label labelDerivativeInstructions;
		private System.Windows.Forms.Label labelFileType;
		private System.Windows.Forms.Label labelImageRights;
		private System.Windows.Forms.Label labelImageRightsInstructions;
		private System.Windows.Forms.Label labelThumbnailSettings;
		private System.Windows.Forms.Label labelThumbnailSettingsInstructions;
		private System.Windows.Forms.Button buttonImageRights;
		private System.Windows.Forms.Button buttonThumbnails;
		private System.Windows.Forms.Panel panelJPEG2000;
		private System.Windows.Forms.TrackBar trackBarByQuality;
		private System.Windows.Forms.TrackBar trackBarByCompressionRatio;
		private System.Windows.Forms.RadioButton radioButtonQuality;
		private System.Windows.Forms.RadioButton radioButtonCompressionRatio;
		private System.Windows.Forms.CheckBox checkBoxLossy;
		private System.Windows.Forms.TextBox textBoxQuality;
		private System.Windows.Forms.TextBox textBoxCompressionRatio;
		private System.Windows.Forms.Button buttonAdvanced;
		private System.Windows.Forms.Panel panelJpeg;
		private System.Windows.Forms.Label labelJpegDisplayDimensions;
		private System.Windows.Forms.Label labelJpegQuality;
		private System.Windows.Forms.ComboBox comboBoxJpegQuality;
		private System.Windows.Forms.ComboBox comboBoxDisplayDimensions;
		private System.Windows.Forms.TextBox textBoxJPEGQuality;

		public FrameProjectSettingsImagesAndIcons(DialogProjectSettings ParentForm)
		{
			// The font is taken from the system message box font before InitializeComponent, so
			// the controls are laid out with it.
			Font windows = SystemFonts.MessageBoxFont;
			this.Font = new Font(windows.Name, windows.SizeInPoints, windows.Style);

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The hosting dialog and title are set up before loadSettings, which needs every
			// control to exist already.
			p_HostingDialog = ParentForm;

			this.labelInstructions.ForeColor = GrayTextColor;
			this.labelTitle.Text = string.Format(ApplicationStrings.ProjectSettingsFrameImagesThumbnails, cdmProfile.Instance.ProfileNameWithEscapedAmpersand);
			this.labelTitle.Font = new Font(windows.Name, windows.SizeInPoints + 2, FontStyle.Bold);
			
			this.loadSettings();
		} // FrameProjectSettingsImagesAndIcons() //

		/// <summary>
		/// Lossy off disables every JPEG2000 tuning control; lossy on enables both radio buttons
		/// and the advanced button, and enables only the track bar and text box that belong to the
		/// checked radio button. It is called at load and whenever the lossy box or the radio
		/// choice changes.
		/// </summary>
		private void setJPEG2000ControlStates()
		{
			if (!this.checkBoxLossy.Checked)
			{
				this.radioButtonCompressionRatio.Enabled = false;
				this.radioButtonQuality.Enabled = false;

				this.trackBarByCompressionRatio.Enabled = false;
				this.trackBarByQuality.Enabled = false;

				this.textBoxCompressionRatio.Enabled = false;
				this.textBoxQuality.Enabled = false;

				this.buttonAdvanced.Enabled = false;
			}
			else
			{
				this.radioButtonCompressionRatio.Enabled = true;
				this.radioButtonQuality.Enabled = true;

				this.buttonAdvanced.Enabled = true;

				if (this.radioButtonCompressionRatio.Checked == true)
				{
					this.trackBarByCompressionRatio.Enabled = true;
					this.trackBarByQuality.Enabled = false;

					this.textBoxCompressionRatio.Enabled = true;
					this.textBoxQuality.Enabled = false;
				}
				else
				{
					this.trackBarByCompressionRatio.Enabled = false;
					this.trackBarByQuality.Enabled = true;

					this.textBoxCompressionRatio.Enabled = false;
					this.textBoxQuality.Enabled = true;
				}
			}
		} // setJPEG2000ControlStates() //

		private void loadSettings()
		{
			// Set first, because setting the display dimensions SelectedIndex below fires its
			// handler, which must do nothing during load.
			this.loading = true;
			cdmProfile p = cdmProfile.Instance;

			// SETTINGS //
			this.comboBoxDerivativeImageType.Items.Add(cdmFileType.FileType.JPEG2000);
			this.comboBoxDerivativeImageType.Items.Add(cdmFileType.FileType.JPEG);
			// Setting SelectedItem fires comboBoxDerivativeImageType_SelectedIndexChanged, which
			// shows the panel that matches the stored type.
			this.comboBoxDerivativeImageType.SelectedItem = cdmProfile.Instance.DerivativeImageSettings.DisplayFileType.FileType;

			// IMAGE QUALITY //

			// LOSSY //
			this.checkBoxLossy.Checked = p.DerivativeImageSettings.Lossy;

			// COMPRESSION RATIO //
			this.trackBarByCompressionRatio.Value = ((int)p.DerivativeImageSettings.JPEG2000CompressionRatio / 10) - 1;

			// USE COMPRESSION RATIO //
			if (p.DerivativeImageSettings.JPEG2000UseCompressionRatio == true)
			{
				this.radioButtonCompressionRatio.Checked = true;
			}
			else
			{
				this.radioButtonQuality.Checked = false;
			}

			// LABELS //
			if (p.DerivativeImageSettings.JPEG2000UseCompressionRatio == true)
			{		
				this.radioButtonCompressionRatio.Checked = true;
			}
			else
			{
				this.radioButtonQuality.Checked = true;
			}
			this.textBoxCompressionRatio.Text = string.Format("{0}:1", p.DerivativeImageSettings.JPEG2000CompressionRatio);

			// QUALITY //
			if (50 == p.DerivativeImageSettings.JPEG2000Quality)
			{
				this.textBoxQuality.Text = ApplicationStrings.Maximum;
				this.trackBarByQuality.Value = 4;
			}
			else if (25 == p.DerivativeImageSettings.JPEG2000Quality)
			{
				this.textBoxQuality.Text = ApplicationStrings.Minimum;
				this.trackBarByQuality.Value = 0;
			}
			else if (33 > p.DerivativeImageSettings.JPEG2000Quality)
			{
				this.textBoxQuality.Text = ApplicationStrings.Low;
				this.trackBarByQuality.Value = 1;
			}
			else if (41 > p.DerivativeImageSettings.JPEG2000Quality)
			{
				this.textBoxQuality.Text = ApplicationStrings.Medium;
				this.trackBarByQuality.Value = 2;
			}
			else
			{
				this.textBoxQuality.Text = ApplicationStrings.High;
				this.trackBarByQuality.Value = 3;
			}

			// CONTROL STATES //
			this.setJPEG2000ControlStates();

			// JPEG //
			// QUALITY //
			this.comboBoxJpegQuality.Items.Add(ApplicationStrings.Maximum);
			this.comboBoxJpegQuality.Items.Add(ApplicationStrings.High);
			this.comboBoxJpegQuality.Items.Add(ApplicationStrings.Medium);
			this.comboBoxJpegQuality.Items.Add(ApplicationStrings.Low);

			// DISPLAY DIMENSIONS //
			if (640 == p.DerivativeImageSettings.DisplayWidth && 480 == p.DerivativeImageSettings.DisplayHeight)
			{
				this.comboBoxDisplayDimensions.SelectedIndex = 0;
			}
			else if (800 == p.DerivativeImageSettings.DisplayWidth && 600 == p.DerivativeImageSettings.DisplayHeight)
			{
				this.comboBoxDisplayDimensions.SelectedIndex = 1;
			}
			else if (1024 == p.DerivativeImageSettings.DisplayWidth && 768 == p.DerivativeImageSettings.DisplayHeight)
			{
				this.comboBoxDisplayDimensions.SelectedIndex = 2;
			}
			else
			{
				this.comboBoxDisplayDimensions.Items.Add(string.Format("{0} x {1}", p.DerivativeImageSettings.DisplayWidth, p.DerivativeImageSettings.DisplayHeight));
				this.comboBoxDisplayDimensions.SelectedIndex = 3;
			}
			p_CurrentDimensionSelectedIndex = comboBoxDisplayDimensions.SelectedIndex;
			// Custom always goes last, so the list holds 4 items without a custom size and 5 with
			// one; the dimensions handler depends on this.
			this.comboBoxDisplayDimensions.Items.Add(ApplicationStrings.Custom);

			// JPEG QUALITY //
			this.textBoxJPEGQuality.Text = p.DerivativeImageSettings.JPEGQuality.ToString();
			// Chooses the quality preset that matches the stored number.
			this.assignJpegQuality();

			this.loading = false;
		} // loadSettings() //

		/// <summary>
		/// Maps the number typed in the JPEG quality text box to a preset: 80 or more is Maximum,
		/// 60 or more High, 30 or more Medium, anything lower Low. The bounds match the JpegQuality
		/// values, so each preset number maps back to its own index. Text that is empty, not a
		/// number, negative or too large for a uint leaves the combo box as it was.
		/// </summary>
		private void assignJpegQuality()
		{
			try
			{
				uint JpegQuality = Convert.ToUInt32(textBoxJPEGQuality.Text);
				int caretPosition = textBoxJPEGQuality.SelectionStart;
				// Changing SelectedIndex can fire comboBoxJpegQuality_SelectedIndexChanged, which
				// replaces the text with the preset's number; for a typed 75 the text would become
				// 60.
				if (JpegQuality >= 80)
				{
					this.comboBoxJpegQuality.SelectedIndex = 0;
				}
				else if (JpegQuality >= 60)
				{
					this.comboBoxJpegQuality.SelectedIndex = 1;
				}
				else if (JpegQuality >= 30)
				{
					this.comboBoxJpegQuality.SelectedIndex = 2;
				}
				else
					this.comboBoxJpegQuality.SelectedIndex = 3;
				// Puts the parsed number back in place of the preset the combo handler wrote, and
				// restores the caret, which is lost when Text is reset; a typed 75 stays 75 and
				// selects High.
				textBoxJPEGQuality.Text = JpegQuality.ToString();
				textBoxJPEGQuality.SelectionStart = caretPosition;
			}
			catch (FormatException)
			{}
			catch (OverflowException)
			{}

		} // assignJpegQuality //

		/// <summary>
		/// Writes every control value to the profile and returns true, or shows an error and
		/// returns false if the JPEG quality cannot be converted. The JPEG quality is handled last,
		/// so a false return comes after all the other fields have already been written to the
		/// profile.
		/// </summary>
		public bool SaveSettings()
		{
			cdmProfile p = cdmProfile.Instance;

			// SETTINGS //
			p.DerivativeImageSettings.SerializableFileType = cdmFileType.FindFileTypeInformation((cdmFileType.FileType)(this.comboBoxDerivativeImageType.SelectedItem)).Key;

			// IMAGE QUALITY //

			// LOSSY //
			p.DerivativeImageSettings.Lossy = this.checkBoxLossy.Checked;

			// USE COMPRESSION RATIO //
			p.DerivativeImageSettings.JPEG2000UseCompressionRatio = this.radioButtonCompressionRatio.Checked;

			// The reverse of the quality mapping in loadSettings: positions 0 to 4 become 25, 29,
			// 33, 41 and 50.
			if (this.trackBarByQuality.Value == 0)
			{
				p.DerivativeImageSettings.JPEG2000Quality = 25;
			}
			else if (1 == this.trackBarByQuality.Value)
			{
				p.DerivativeImageSettings.JPEG2000Quality = 29;
			}
			else if (2 == this.trackBarByQuality.Value)
			{
				p.DerivativeImageSettings.JPEG2000Quality = 33;
			}
			else if (3 == this.trackBarByQuality.Value)
			{
				p.DerivativeImageSettings.JPEG2000Quality = 41;
			}
			else
			{
				p.DerivativeImageSettings.JPEG2000Quality = 50;
			}

			// A bar position of 0 gives a ratio of 10, and 9 gives 100.
			p.DerivativeImageSettings.JPEG2000CompressionRatio = (uint)(trackBarByCompressionRatio.Value * 10) + 10;

			// DISPLAY DIMENSIONS //
			if (this.comboBoxDisplayDimensions.SelectedIndex == 0)
			{
				p.DerivativeImageSettings.DisplayHeight = 480;
				p.DerivativeImageSettings.DisplayWidth = 640;
			}
			else if (this.comboBoxDisplayDimensions.SelectedIndex == 1)
			{
				p.DerivativeImageSettings.DisplayHeight = 600;
				p.DerivativeImageSettings.DisplayWidth = 800;
			}
			else if (this.comboBoxDisplayDimensions.SelectedIndex == 2)
			{
				p.DerivativeImageSettings.DisplayHeight = 768;
				p.DerivativeImageSettings.DisplayWidth = 1024;
			}
			else
			{
				// A custom entry reads "W x H"; splitting "1280 x 1024" on 'x' gives "1280 " and "
				// 1024", which are trimmed, with width first and height second.
				string[] dimensions = ((string)(this.comboBoxDisplayDimensions.SelectedItem)).Split('x');
				p.DerivativeImageSettings.DisplayHeight = Convert.ToUInt32(dimensions[1].Trim());
				p.DerivativeImageSettings.DisplayWidth = Convert.ToUInt32(dimensions[0].Trim());
			}

			// JPEG QUALITY
			try
			{
				p.DerivativeImageSettings.JPEGQuality = Convert.ToUInt32(this.textBoxJPEGQuality.Text);
			}
			catch (ArgumentException ArgExc)
			{
				// Any ArgumentException thrown while converting or assigning the quality is shown
				// with its own message.
				SOLRINORMessageBox.ShowError(ArgExc.Message);
				return false;
			}
			catch (FormatException)
			{
				// If JPEG quality isn't valid, throw up an error message dialog //
				SOLRINORMessageBox.ShowError(ErrorMessages.JpegQualityIllegal);

				return false;
			}
			catch (OverflowException)
			{
				SOLRINORMessageBox.ShowError(ErrorMessages.JpegQualityIllegal);

				return false;
			}

			return true;

		} // SaveSettings() //

		#region Dispose
		/// <summary>
		/// Disposes the designer's component container along with the control.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if ( components != null ) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		} // Dispose() //
		#endregion Dispose

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrameProjectSettingsImagesAndIcons));
			this.labelTitle = new System.Windows.Forms.Label();
			this.labelInstructions = new System.Windows.Forms.Label();
			this.groupBoxDerivativeImageSettings = new System.Windows.Forms.GroupBox();
			this.panelJpeg = new System.Windows.Forms.Panel();
			this.textBoxJPEGQuality = new System.Windows.Forms.TextBox();
			this.labelJpegQuality = new System.Windows.Forms.Label();
			this.comboBoxJpegQuality = new System.Windows.Forms.ComboBox();
			this.comboBoxDisplayDimensions = new System.Windows.Forms.ComboBox();
			this.labelJpegDisplayDimensions = new System.Windows.Forms.Label();
			this.panelJPEG2000 = new System.Windows.Forms.Panel();
			this.textBoxQuality = new System.Windows.Forms.TextBox();
			this.textBoxCompressionRatio = new System.Windows.Forms.TextBox();
			this.buttonAdvanced = new System.Windows.Forms.Button();
			this.trackBarByQuality = new System.Windows.Forms.TrackBar();
			this.trackBarByCompressionRatio = new System.Windows.Forms.TrackBar();
			this.radioButtonQuality = new System.Windows.Forms.RadioButton();
			this.radioButtonCompressionRatio = new System.Windows.Forms.RadioButton();
			this.checkBoxLossy = new System.Windows.Forms.CheckBox();
			this.labelDerivativeInstructions = new System.Windows.Forms.Label();
			this.labelFileType = new System.Windows.Forms.Label();
			this.comboBoxDerivativeImageType = new System.Windows.Forms.ComboBox();
			this.labelImageRights = new System.Windows.Forms.Label();
			this.labelImageRightsInstructions = new System.Windows.Forms.Label();
			this.labelThumbnailSettings = new System.Windows.Forms.Label();
			this.labelThumbnailSettingsInstructions = new System.Windows.Forms.Label();
			this.buttonImageRights = new System.Windows.Forms.Button();
			this.buttonThumbnails = new System.Windows.Forms.Button();
			this.groupBoxDerivativeImageSettings.SuspendLayout();
			this.panelJpeg.SuspendLayout();
			this.panelJPEG2000.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBarByQuality)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarByCompressionRatio)).BeginInit();
			this.SuspendLayout();
			// 
			// labelTitle
			// 
			resources.ApplyResources(this.labelTitle, "labelTitle");
			this.labelTitle.Name = "labelTitle";
			// 
			// labelInstructions
			// 
			resources.ApplyResources(this.labelInstructions, "labelInstructions");
			this.labelInstructions.Name = "labelInstructions";
			// 
			// groupBoxDerivativeImageSettings
			// 
			resources.ApplyResources(this.groupBoxDerivativeImageSettings, "groupBoxDerivativeImageSettings");
			this.groupBoxDerivativeImageSettings.Controls.Add(this.panelJpeg);
			this.groupBoxDerivativeImageSettings.Controls.Add(this.panelJPEG2000);
			this.groupBoxDerivativeImageSettings.Controls.Add(this.labelDerivativeInstructions);
			this.groupBoxDerivativeImageSettings.Controls.Add(this.labelFileType);
			this.groupBoxDerivativeImageSettings.Controls.Add(this.comboBoxDerivativeImageType);
			this.groupBoxDerivativeImageSettings.Name = "groupBoxDerivativeImageSettings";
			this.groupBoxDerivativeImageSettings.TabStop = false;
			this.groupBoxDerivativeImageSettings.Paint += new System.Windows.Forms.PaintEventHandler(this.groupBoxDerivativeImageSettings_Paint);
			// 
			// panelJpeg
			// 
			resources.ApplyResources(this.panelJpeg, "panelJpeg");
			this.panelJpeg.Controls.Add(this.textBoxJPEGQuality);
			this.panelJpeg.Controls.Add(this.labelJpegQuality);
			this.panelJpeg.Controls.Add(this.comboBoxJpegQuality);
			this.panelJpeg.Controls.Add(this.comboBoxDisplayDimensions);
			this.panelJpeg.Controls.Add(this.labelJpegDisplayDimensions);
			this.panelJpeg.Name = "panelJpeg";
			// 
			// textBoxJPEGQuality
			// 
			resources.ApplyResources(this.textBoxJPEGQuality, "textBoxJPEGQuality");
			this.textBoxJPEGQuality.Name = "textBoxJPEGQuality";
			this.textBoxJPEGQuality.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBoxJPEGQuality_KeyUp);
			// 
			// labelJpegQuality
			// 
			resources.ApplyResources(this.labelJpegQuality, "labelJpegQuality");
			this.labelJpegQuality.Name = "labelJpegQuality";
			// 
			// comboBoxJpegQuality
			// 
			this.comboBoxJpegQuality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxJpegQuality.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxJpegQuality, "comboBoxJpegQuality");
			this.comboBoxJpegQuality.Name = "comboBoxJpegQuality";
			this.comboBoxJpegQuality.SelectedIndexChanged += new System.EventHandler(this.comboBoxJpegQuality_SelectedIndexChanged);
			// 
			// comboBoxDisplayDimensions
			// 
			this.comboBoxDisplayDimensions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDisplayDimensions.FormattingEnabled = true;
			this.comboBoxDisplayDimensions.Items.AddRange(new object[] {
            resources.GetString("comboBoxDisplayDimensions.Items"),
            resources.GetString("comboBoxDisplayDimensions.Items1"),
            resources.GetString("comboBoxDisplayDimensions.Items2")});
			resources.ApplyResources(this.comboBoxDisplayDimensions, "comboBoxDisplayDimensions");
			this.comboBoxDisplayDimensions.Name = "comboBoxDisplayDimensions";
			this.comboBoxDisplayDimensions.SelectedIndexChanged += new System.EventHandler(this.comboBoxDisplayDimensions_SelectedIndexChanged);
			// 
			// labelJpegDisplayDimensions
			// 
			resources.ApplyResources(this.labelJpegDisplayDimensions, "labelJpegDisplayDimensions");
			this.labelJpegDisplayDimensions.Name = "labelJpegDisplayDimensions";
			// 
			// panelJPEG2000
			// 
			resources.ApplyResources(this.panelJPEG2000, "panelJPEG2000");
			this.panelJPEG2000.Controls.Add(this.textBoxQuality);
			this.panelJPEG2000.Controls.Add(this.textBoxCompressionRatio);
			this.panelJPEG2000.Controls.Add(this.buttonAdvanced);
			this.panelJPEG2000.Controls.Add(this.trackBarByQuality);
			this.panelJPEG2000.Controls.Add(this.trackBarByCompressionRatio);
			this.panelJPEG2000.Controls.Add(this.radioButtonQuality);
			this.panelJPEG2000.Controls.Add(this.radioButtonCompressionRatio);
			this.panelJPEG2000.Controls.Add(this.checkBoxLossy);
			this.panelJPEG2000.Name = "panelJPEG2000";
			// 
			// textBoxQuality
			// 
			resources.ApplyResources(this.textBoxQuality, "textBoxQuality");
			this.textBoxQuality.Name = "textBoxQuality";
			this.textBoxQuality.ReadOnly = true;
			// 
			// textBoxCompressionRatio
			// 
			resources.ApplyResources(this.textBoxCompressionRatio, "textBoxCompressionRatio");
			this.textBoxCompressionRatio.Name = "textBoxCompressionRatio";
			this.textBoxCompressionRatio.ReadOnly = true;
			// 
			// buttonAdvanced
			// 
			resources.ApplyResources(this.buttonAdvanced, "buttonAdvanced");
			this.buttonAdvanced.Name = "buttonAdvanced";
			this.buttonAdvanced.UseVisualStyleBackColor = true;
			this.buttonAdvanced.Click += new System.EventHandler(this.buttonAdvanced_Click);
			// 
			// trackBarByQuality
			// 
			resources.ApplyResources(this.trackBarByQuality, "trackBarByQuality");
			this.trackBarByQuality.LargeChange = 3;
			this.trackBarByQuality.Maximum = 4;
			this.trackBarByQuality.Name = "trackBarByQuality";
			this.trackBarByQuality.Scroll += new System.EventHandler(this.trackBarByQuality_Scroll);
			// 
			// trackBarByCompressionRatio
			// 
			resources.ApplyResources(this.trackBarByCompressionRatio, "trackBarByCompressionRatio");
			this.trackBarByCompressionRatio.Maximum = 9;
			this.trackBarByCompressionRatio.Name = "trackBarByCompressionRatio";
			this.trackBarByCompressionRatio.Scroll += new System.EventHandler(this.trackBarByCompressionRatio_Scroll);
			// 
			// radioButtonQuality
			// 
			resources.ApplyResources(this.radioButtonQuality, "radioButtonQuality");
			this.radioButtonQuality.Name = "radioButtonQuality";
			this.radioButtonQuality.TabStop = true;
			this.radioButtonQuality.UseVisualStyleBackColor = true;
			// 
			// radioButtonCompressionRatio
			// 
			resources.ApplyResources(this.radioButtonCompressionRatio, "radioButtonCompressionRatio");
			this.radioButtonCompressionRatio.Name = "radioButtonCompressionRatio";
			this.radioButtonCompressionRatio.TabStop = true;
			this.radioButtonCompressionRatio.UseVisualStyleBackColor = true;
			this.radioButtonCompressionRatio.CheckedChanged += new System.EventHandler(this.radioButtonCompressionRatio_CheckedChanged);
			// 
			// checkBoxLossy
			// 
			resources.ApplyResources(this.checkBoxLossy, "checkBoxLossy");
			this.checkBoxLossy.Name = "checkBoxLossy";
			this.checkBoxLossy.UseVisualStyleBackColor = true;
			this.checkBoxLossy.CheckedChanged += new System.EventHandler(this.checkBoxLossy_CheckedChanged);
			// 
			// labelDerivativeInstructions
			// 
			resources.ApplyResources(this.labelDerivativeInstructions, "labelDerivativeInstructions");
			this.labelDerivativeInstructions.Name = "labelDerivativeInstructions";
			// 
			// labelFileType
			// 
			resources.ApplyResources(this.labelFileType, "labelFileType");
			this.labelFileType.Name = "labelFileType";
			// 
			// comboBoxDerivativeImageType
			// 
			resources.ApplyResources(this.comboBoxDerivativeImageType, "comboBoxDerivativeImageType");
			this.comboBoxDerivativeImageType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDerivativeImageType.FormattingEnabled = true;
			this.comboBoxDerivativeImageType.Name = "comboBoxDerivativeImageType";
			this.comboBoxDerivativeImageType.SelectedIndexChanged += new System.EventHandler(this.comboBoxDerivativeImageType_SelectedIndexChanged);
			// 
			// labelImageRights
			// 
			resources.ApplyResources(this.labelImageRights, "labelImageRights");
			this.labelImageRights.Name = "labelImageRights";
			// 
			// labelImageRightsInstructions
			// 
			resources.ApplyResources(this.labelImageRightsInstructions, "labelImageRightsInstructions");
			this.labelImageRightsInstructions.Name = "labelImageRightsInstructions";
			// 
			// labelThumbnailSettings
			// 
			resources.ApplyResources(this.labelThumbnailSettings, "labelThumbnailSettings");
			this.labelThumbnailSettings.Name = "labelThumbnailSettings";
			// 
			// labelThumbnailSettingsInstructions
			// 
			resources.ApplyResources(this.labelThumbnailSettingsInstructions, "labelThumbnailSettingsInstructions");
			this.labelThumbnailSettingsInstructions.Name = "labelThumbnailSettingsInstructions";
			// 
			// buttonImageRights
			// 
			resources.ApplyResources(this.buttonImageRights, "buttonImageRights");
			this.buttonImageRights.Name = "buttonImageRights";
			this.buttonImageRights.UseVisualStyleBackColor = true;
			this.buttonImageRights.Click += new System.EventHandler(this.buttonImageRights_Click);
			// 
			// buttonThumbnails
			// 
			resources.ApplyResources(this.buttonThumbnails, "buttonThumbnails");
			this.buttonThumbnails.Name = "buttonThumbnails";
			this.buttonThumbnails.UseVisualStyleBackColor = true;
			this.buttonThumbnails.Click += new System.EventHandler(this.buttonThumbnails_Click);
			// 
			// FrameProjectSettingsImagesAndIcons
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.buttonThumbnails);
			this.Controls.Add(this.buttonImageRights);
			this.Controls.Add(this.labelThumbnailSettingsInstructions);
			this.Controls.Add(this.labelThumbnailSettings);
			this.Controls.Add(this.labelImageRightsInstructions);
			this.Controls.Add(this.labelImageRights);
			this.Controls.Add(this.groupBoxDerivativeImageSettings);
			this.Controls.Add(this.labelInstructions);
			this.Controls.Add(this.labelTitle);
			this.Name = "FrameProjectSettingsImagesAndIcons";
			this.Load += new System.EventHandler(this.FrameProjectSettingsImagesAndIcons_Load);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.FrameProjectSettingsImagesAndIcons_Paint);
			this.groupBoxDerivativeImageSettings.ResumeLayout(false);
			this.groupBoxDerivativeImageSettings.PerformLayout();
			this.panelJpeg.ResumeLayout(false);
			this.panelJpeg.PerformLayout();
			this.panelJPEG2000.ResumeLayout(false);
			this.panelJPEG2000.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBarByQuality)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarByCompressionRatio)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion Windows Form Designer generated code

		/// <summary>
		/// Sets the label colours, then sizes the JPEG2000 panel to the group box and gives the
		/// JPEG panel the same width and left edge, so the two panels sit in the same place and
		/// only their visibility changes.
		/// </summary>
		private void FrameProjectSettingsImagesAndIcons_Load(object sender, EventArgs e)
		{
			labelImageRights.ForeColor = BlueTextColor;
			labelThumbnailSettings.ForeColor = BlueTextColor;

			labelImageRightsInstructions.ForeColor = GrayTextColor;
			labelThumbnailSettingsInstructions.ForeColor = GrayTextColor;
			labelInstructions.ForeColor = GrayTextColor;
			labelDerivativeInstructions.ForeColor = GrayTextColor;

			// Size the two panels to fit the group box neatly //
			panelJPEG2000.Width = groupBoxDerivativeImageSettings.Width - panelJPEG2000.Left - groupBoxDerivativeImageSettings.Left;
			panelJpeg.Width = panelJPEG2000.Width;
			panelJpeg.Left = panelJPEG2000.Left;

		} // FrameProjectSettingsImagesAndIcons_Load //

		/// <summary>
		/// Draws a gray rule after the thumbnail settings and image rights headings, from each
		/// label's right edge at its vertical middle to 15 pixels short of the frame's right edge.
		/// </summary>
		private void FrameProjectSettingsImagesAndIcons_Paint(object sender, PaintEventArgs e)
		{
			Point StartingPoint;
			Point EndingPoint;
			Pen GrayPen;

			// GRAY LINE //
			GrayPen = new Pen(GrayTextColor);
			GrayPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;

			StartingPoint = new Point(labelThumbnailSettings.Right, labelThumbnailSettings.Top + (labelThumbnailSettings.Height / 2));
			EndingPoint = new Point(this.Right - 15, StartingPoint.Y);
			e.Graphics.DrawLine(GrayPen, StartingPoint, EndingPoint);

			StartingPoint = new Point(labelImageRights.Right, labelImageRights.Top + (labelImageRights.Height / 2));
			EndingPoint = new Point(this.Right - 15, StartingPoint.Y);
			e.Graphics.DrawLine(GrayPen, StartingPoint, EndingPoint);

			// The pen is made on every paint, so it is disposed here.
			GrayPen.Dispose();
		} // FrameProjectSettingsImagesAndIcons_Paint //

		/// <summary>
		/// Draws a gray rule 5 pixels below the file type combo box, from the file type label's
		/// left edge to 25 pixels short of the group box's right edge.
		/// </summary>
		private void groupBoxDerivativeImageSettings_Paint(object sender, PaintEventArgs e)
		{
			Point StartingPoint;
			Point EndingPoint;
			Pen GrayPen;

			// GRAY LINE //
			GrayPen = new Pen(GrayTextColor);
			GrayPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;

			StartingPoint = new Point(labelFileType.Left, comboBoxDerivativeImageType.Bottom + 5);
			EndingPoint = new Point(groupBoxDerivativeImageSettings.Right - 25, StartingPoint.Y);
			e.Graphics.DrawLine(GrayPen, StartingPoint, EndingPoint);

			GrayPen.Dispose();
		} // groupBoxDerivativeImageSettings_Paint //

		private void buttonThumbnails_Click(object sender, EventArgs e)
		{
			DialogThumbnailMapper thumbnailMapper = new DialogThumbnailMapper();
			thumbnailMapper.ShowDialog(this);
		} // buttonThumbnails_Click //

		/// <summary>
		/// Shows the JPEG2000 panel for JPEG2000 and the JPEG panel for every other type; the two
		/// panels share one place, so only one is visible at a time.
		/// </summary>
		private void comboBoxDerivativeImageType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (((cdmFileType.FileType)this.comboBoxDerivativeImageType.SelectedItem) == cdmFileType.FileType.JPEG2000)
			{
				this.panelJPEG2000.Visible = true;
				this.panelJpeg.Visible = false;
			}
			else
			{
				// This is a JPEG //
				this.panelJPEG2000.Visible = false;
				this.panelJpeg.Visible = true;
			}
		} // comboBoxDerivativeImageType_SelectedIndexChanged //

		private void checkBoxLossy_CheckedChanged(object sender, EventArgs e)
		{
			this.setJPEG2000ControlStates();
		} // checkBoxLossy_CheckedChanged //

		/// <summary>
		/// The two radio buttons share a panel, so checking either one unchecks the other and fires
		/// this handler, which is why radioButtonQuality needs no handler of its own.
		/// </summary>
		private void radioButtonCompressionRatio_CheckedChanged(object sender, EventArgs e)
		{
			this.setJPEG2000ControlStates();
		} // radioButtonCompressionRatio_CheckedChanged //

		private void buttonImageRights_Click(object sender, EventArgs e)
		{
			DialogImageRights dlg = new DialogImageRights();

			DialogResult result = dlg.ShowDialog(this);
			// Abort from the image rights dialog closes the whole settings dialog without saving.
			if (result == DialogResult.Abort)
			{
				p_HostingDialog.CloseDialogNoSave();
			}
		} // buttonImageRights_Click() //

		/// <summary>
		/// Writes the chosen preset's number into the text box: index 0 gives 80, 1 gives 60, 2
		/// gives 30, and any other index gives 10.
		/// </summary>
		private void comboBoxJpegQuality_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.comboBoxJpegQuality.SelectedIndex == 0)
			{
				this.textBoxJPEGQuality.Text = ((int)JpegQuality.JpegQualityMaximum).ToString();
			}
			else if (1 == this.comboBoxJpegQuality.SelectedIndex)
			{
				this.textBoxJPEGQuality.Text = ((int)JpegQuality.JpegQualityHigh).ToString();
			}
			else if (2 == this.comboBoxJpegQuality.SelectedIndex)
			{
				this.textBoxJPEGQuality.Text = ((int)JpegQuality.JpegQualityMedium).ToString();
			}
			else
			{
				this.textBoxJPEGQuality.Text = ((int)JpegQuality.JpegQualityLow).ToString();
			}
		} // comboBoxJpegQuality_SelectedIndexChanged //

		private void textBoxJPEGQuality_TextChanged(object sender, EventArgs e)
		{
		} // textBoxJPEGQuality_TextChanged //

		/// <summary>
		/// Re-evaluates the preset on every key release, so the combo box follows the number as it
		/// is typed.
		/// </summary>
		private void textBoxJPEGQuality_KeyUp(object sender, KeyEventArgs e)
		{
			this.assignJpegQuality();
		} // textBoxJPEGQuality_KeyUp //

		private void buttonAdvanced_Click(object sender, EventArgs e)
		{
			DialogAdvancedJPEG2000Settings settings = new DialogAdvancedJPEG2000Settings();
			settings.ShowDialog(this);
		} // buttonAdvanced_Click //

		private void comboBoxDisplayDimensions_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (loading == true)
			{
				return;
			}
			// Only the last item, Custom, opens the dialog; choosing a preset or an existing
			// custom size does nothing here.
			if (this.comboBoxDisplayDimensions.Items.Count == (this.comboBoxDisplayDimensions.SelectedIndex + 1))
			{
				// Pull up the custom dimensions dialog //
				DialogCustomDimensions dlg = new DialogCustomDimensions();

				DialogResult result = dlg.ShowDialog(this);
				if (result == DialogResult.OK)
				{
					// Set so that the index changes below do not re-enter this handler and reopen
					// the dialog.
					this.loading = true;
					// With 4 items there is no custom entry yet, so the new size is inserted in
					// front of Custom; otherwise the old custom entry at index 3 is replaced.
					if (4 == this.comboBoxDisplayDimensions.Items.Count)
					{
						this.comboBoxDisplayDimensions.Items.Insert(3, string.Format("{0} x {1}", dlg.ImageWidth, dlg.ImageHeight));
						this.comboBoxDisplayDimensions.SelectedIndex = 3;
					}
					else
					{
						this.comboBoxDisplayDimensions.Items.RemoveAt(3);
						this.comboBoxDisplayDimensions.Items.Insert(3, string.Format("{0} x {1}", dlg.ImageWidth, dlg.ImageHeight));
						this.comboBoxDisplayDimensions.SelectedIndex = 3;
					}
					p_CurrentDimensionSelectedIndex = 3;
					this.loading = false;
				}
				else
				{
					// On cancel the selection returns to the remembered index, which is never the
					// Custom item, so this second event opens no dialog.
					this.comboBoxDisplayDimensions.SelectedIndex = p_CurrentDimensionSelectedIndex;
				}
				dlg.Close();
			}
		} // comboBoxDisplayDimensions_SelectedIndexChanged //

		/// <summary>
		/// Uses the same position labels as loadSettings: 0 Minimum, 1 Low, 2 Medium, 3 High, 4
		/// Maximum.
		/// </summary>
		private void trackBarByQuality_Scroll(object sender, EventArgs e)
		{
			if (this.trackBarByQuality.Value == 0)
			{
				this.textBoxQuality.Text = ApplicationStrings.Minimum;
			}
			else if (1 == this.trackBarByQuality.Value)
			{
				this.textBoxQuality.Text = ApplicationStrings.Low;
			}
			else if (2 == this.trackBarByQuality.Value)
			{
				this.textBoxQuality.Text = ApplicationStrings.Medium;
			}
			else if (3 == this.trackBarByQuality.Value)
			{
				this.textBoxQuality.Text = ApplicationStrings.High;
			}
			else
			{
				this.textBoxQuality.Text = ApplicationStrings.Maximum;
			}
		} // trackBarByQuality_Scroll //

		private void trackBarByCompressionRatio_Scroll(object sender, EventArgs e)
		{
			// Shows the ratio that SaveSettings will store; position 3 reads "40:1".
			this.textBoxCompressionRatio.Text = string.Format("{0}:1", (this.trackBarByCompressionRatio.Value * 10) + 10);		
		} // trackBarByCompressionRatio_Scroll //
	}

	// Used for qualitative assignments, enums can't be floats //
	internal enum JpegQuality : int 
	{
		/// <summary>
		/// These numbers are the text written for each JPEG quality preset and also the lower
		/// bounds assignJpegQuality uses to pick a preset back from a number.
		/// </summary>
		JpegQualityMaximum = 80,
		JpegQualityHigh = 60,
		JpegQualityMedium = 30,
		JpegQualityLow = 10
	}
}
