/*
 * Edits a single thumbnail map: its extensions, its media type and its thumbnail image file. One
 * constructor starts a new map. The other loads an existing map into the controls and disables the
 * extension and media-type boxes for default maps. Choosing a thumbnail converts the picked JPEG
 * into a file inside the profile's thumbnail mapper directory and points the map at it. OK
 * validates the fields and then writes the normalized extension list and media type into the map,
 * which the caller reads through CurrentMap after the dialog returns OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using CaldaLix;
using SOLRINOR.Resources;

namespace SOLRINOR
{
    public class DialogThumbnailMapperEdit : System.Windows.Forms.Form
    {
        #region General Code

        /// <summary>
        /// The map being built. FileName is set by buttonThumbnail_Click, while Extension and
        /// FileType are written only once OK passes checkSettings.
        /// </summary>
        private cdmThumbnailMapper.Map p_CurrentMap;
        public cdmThumbnailMapper.Map CurrentMap
        {
            get
            {
                return p_CurrentMap;
            }
        }
        /// <summary>
        /// Constructor to create a new map
        /// </summary>
        public DialogThumbnailMapperEdit()
        {
            Font systemFont = SystemFonts.MessageBoxFont;
            Font = new Font(systemFont.Name, systemFont.SizeInPoints, systemFont.Style); 

            InitializeComponent ();
            Text = ApplicationStrings.AddThumbnailDialogTitle;
        }

        /// <summary>
        /// Constructor to edit an existing map
        /// </summary>
        /// <param name="map">Map to be edited</param>
        public DialogThumbnailMapperEdit(cdmThumbnailMapper.Map map)
        {
            InitializeComponent();

            p_CurrentMap = map;
            pictureBoxThumbnail.Image = System.Drawing.Image.FromFile(map.FileName);
            textBoxMediaType.Text = map.FileType;

            // Joins the extensions with ", ", so {".jpg", ".jpeg"} becomes ".jpg, .jpeg", the same
            // form buttonOK_Click splits apart again. With no extensions the box stays empty.
            string ext = null;
            foreach (string s in map.Extension)
            {
                if (string.IsNullOrEmpty(ext))
                {
                    ext = s;
                }
                else
                {
                    ext = string.Format("{0}, {1}", ext, s);
                }
            }
            textBoxExtensions.Text = ext; 

            // For default maps only the thumbnail can be changed.
            if (cdmProfile.Instance.ThumbnailMapper.IsDefault(map))
            {
                textBoxExtensions.Enabled = false;
                textBoxMediaType.Enabled = false;
            }
            else
            {
                textBoxExtensions.Enabled = true;
                textBoxMediaType.Enabled = true;
            }
            Text = ApplicationStrings.EditThumbnailDialogTitle;
        }

        /// <summary>
        /// Checks, in order, the extensions, the media type, the thumbnail name and the thumbnail
        /// file on disk. The first failure shows its message and returns false, which keeps the
        /// dialog open.
        /// </summary>
        private bool checkSettings()
        {
            if (string.IsNullOrEmpty(textBoxExtensions.Text))
            {
                SOLRINORMessageBox.ShowError ( ErrorMessages.NoExtensionsSpeciifiedforThumbnailMap );
                return false;
            }

            if (string.IsNullOrEmpty (textBoxMediaType.Text))
            {
                SOLRINORMessageBox.ShowError ( ErrorMessages.NoMediaTypeSpecifiedForThumbnailMap );
                return false;
            }

            if (string.IsNullOrEmpty (CurrentMap.FileName))
            {
                SOLRINORMessageBox.ShowError ( ErrorMessages.NoThumbnailSpecified );
                return false;
            }

            if (!System.IO.File.Exists(CurrentMap.FileName))
            {
                SOLRINORMessageBox.ShowError ( string.Format(ErrorMessages.FileNotFound , CurrentMap.FileName) );
                return false;
            }

            return true;
        }


        #endregion

        #region Event Handlers

        private void buttonThumbnail_Click(object sender, System.EventArgs e)
        {
            openFileDialogChooseThumbnail.DefaultExt = ".jpg";
            openFileDialogChooseThumbnail.Filter = ApplicationStrings.JPEGFileFilter;
            openFileDialogChooseThumbnail.FileName = p_CurrentMap.FileName;
            System.Windows.Forms.DialogResult result = openFileDialogChooseThumbnail.ShowDialog (this);
			if (System.Windows.Forms.DialogResult.OK == result)
			{
				// The choice is checked with cdmFileType.GetFileType and must be JPEG, whatever
				// the dialog filter allowed.
				if (cdmFileType.FileType.JPEG == cdmFileType.GetFileType(openFileDialogChooseThumbnail.FileName))
				{
					//copy the file into the thumbnail mapper directory

					// check if it's already copied
					string thumbnailLocation = Path.Combine(
						cdmProfile.Instance.ThumbnailMapper.ThumbnailMapperDirectory,
						Path.GetFileName(openFileDialogChooseThumbnail.FileName)
						);
					// While a file of that name exists in the mapper directory, a new name is
					// built from cdmItem.GetUniqueNumber plus the original extension, with a 250
					// ms pause between attempts.
					while (File.Exists(thumbnailLocation))
					{
						Thread.Sleep(250);
						thumbnailLocation = Path.Combine(
							cdmProfile.Instance.ThumbnailMapper.ThumbnailMapperDirectory,
							cdmItem.GetUniqueNumber() + Path.GetExtension(openFileDialogChooseThumbnail.FileName)
							);
					}
					// FileName is set before conversion, so if GetIcon throws, the map still names
					// the new path. checkSettings then blocks OK unless a file exists there.
					p_CurrentMap.FileName = thumbnailLocation;
					try
					{
						// The picked file is the source, and thumbnailLocation is the destination
						// written by the image library. The picture box then shows the written
						// file.
						dmImageLibWrapper.GetIcon(openFileDialogChooseThumbnail.FileName , thumbnailLocation , true);
                        pictureBoxThumbnail.Image = System.Drawing.Image.FromFile(p_CurrentMap.FileName);
					}
					catch (ImageLibraryException ex)
					{
						SOLRINORMessageBox.ShowError (ex.Message);
					}
				}
				else
				{
					SOLRINORMessageBox.ShowError (string.Format (ErrorMessages.ThumbnailIllegalFileType , openFileDialogChooseThumbnail.FileName));
				}
			}
        }

        private void buttonOK_Click(object sender , System.EventArgs e)
        {
            if (!checkSettings())
            {
                return;
            }
			// Splits on commas and trims each entry. Entries not starting with '.' or '*' get a
			// leading dot, so "jpg, .png,*.tif" becomes ".jpg", ".png", "*.tif". An empty entry,
			// as from a trailing comma, stays empty.
			p_CurrentMap.Extension = textBoxExtensions.Text.Split(new char[]{','});

		    for (int i = 0; i < p_CurrentMap.Extension.Length; i++)
		    {
				p_CurrentMap.Extension[i] = p_CurrentMap.Extension[i].Trim();
				if (p_CurrentMap.Extension[i].Length > 0 && p_CurrentMap.Extension[i][0] != '.' && '*' != p_CurrentMap.Extension[i][0])
		        {
					p_CurrentMap.Extension[i] = "." + p_CurrentMap.Extension[i];
		        }
		    }

            p_CurrentMap.FileType = textBoxMediaType.Text;
            // This OK button has no DialogResult set in the designer code, so the dialog closes
            // here, and only after validation passes.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        #endregion

        #region Windows Form Designer generated code

        private IContainer components = null;
        private PictureBox pictureBoxThumbnail;
        private Button buttonCancel;
        private Button buttonOK;
        private TextBox textBoxMediaType;
        /// <summary>
        /// Holds the comma-separated extension list. The designer code turns off its shortcuts.
        /// </summary>
        private TextBox textBoxExtensions;
        private Label labelMediaType;
        private Label labelExtensions;
        private Button buttonThumbnail;
        private OpenFileDialog openFileDialogChooseThumbnail;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogThumbnailMapperEdit));
            this.pictureBoxThumbnail = new System.Windows.Forms.PictureBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.textBoxMediaType = new System.Windows.Forms.TextBox();
            this.textBoxExtensions = new System.Windows.Forms.TextBox();
            this.labelMediaType = new System.Windows.Forms.Label();
            this.labelExtensions = new System.Windows.Forms.Label();
            this.buttonThumbnail = new System.Windows.Forms.Button();
            this.openFileDialogChooseThumbnail = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxThumbnail)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxThumbnail
            // 
            resources.ApplyResources(this.pictureBoxThumbnail, "pictureBoxThumbnail");
            this.pictureBoxThumbnail.Name = "pictureBoxThumbnail";
            this.pictureBoxThumbnail.TabStop = false;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // textBoxMediaType
            // 
            resources.ApplyResources(this.textBoxMediaType, "textBoxMediaType");
            this.textBoxMediaType.Name = "textBoxMediaType";
            // 
            // textBoxExtensions
            // 
            resources.ApplyResources(this.textBoxExtensions, "textBoxExtensions");
            this.textBoxExtensions.Name = "textBoxExtensions";
            this.textBoxExtensions.ShortcutsEnabled = false;
            // 
            // labelMediaType
            // 
            resources.ApplyResources(this.labelMediaType, "labelMediaType");
            this.labelMediaType.Name = "labelMediaType";
            // 
            // labelExtensions
            // 
            resources.ApplyResources(this.labelExtensions, "labelExtensions");
            this.labelExtensions.Name = "labelExtensions";
            // 
            // buttonThumbnail
            // 
            resources.ApplyResources(this.buttonThumbnail, "buttonThumbnail");
            this.buttonThumbnail.Name = "buttonThumbnail";
            this.buttonThumbnail.UseVisualStyleBackColor = true;
            this.buttonThumbnail.Click += new System.EventHandler(this.buttonThumbnail_Click);
            // 
            // openFileDialogChooseThumbnail
            // 
            this.openFileDialogChooseThumbnail.FileName = "openFileDialog1";
            // 
            // DialogThumbnailMapperEdit
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonThumbnail);
            this.Controls.Add(this.labelExtensions);
            this.Controls.Add(this.labelMediaType);
            this.Controls.Add(this.textBoxExtensions);
            this.Controls.Add(this.textBoxMediaType);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.pictureBoxThumbnail);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogThumbnailMapperEdit";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxThumbnail)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
