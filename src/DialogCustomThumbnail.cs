/*
 * Replaces an item's thumbnail. The user picks an image file, the image library writes a reduced
 * JPEG into the profile folder, and a preview appears next to the current thumbnail. OK passes
 * that file's path to the item's ReplaceIcon and closes only if the call raises no I/O or access
 * error. The generated file is tracked in p_NewIconFile; choosing another image or closing the
 * form deletes it, unless it is the item's own icon file. Both previews are copies held in memory
 * and are disposed with the form.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CaldaLix;
using SOLRINOR.Resources;

namespace SOLRINOR
{
    /// <summary>
    /// Changes an item's thumbnail: the user picks an image, the image library makes a thumbnail
    /// of it, and OK hands that to cdmItem.ReplaceIcon.
    /// </summary>
    public class DialogCustomThumbnail : Form
    {
        private static TraceSwitch tsDialogCustomThumbnail =
            new TraceSwitch("tsDialogCustomThumbnail", "Trace switch for the custom thumbnail dialog.");

        private cdmItem p_Item;
        /// <summary>
        /// Holds the path of the thumbnail made for the last accepted choice. It stays null until
        /// one is made, and OK is enabled only while it is set.
        /// </summary>
        private string p_NewIconFile;

        private Label labelInstructions;
        private Label labelCurrent;
        private PictureBox pictureBoxCurrent;
        private Label labelNew;
        private PictureBox pictureBoxNew;
        private Button buttonChoose;
        private Button buttonOk;
        private Button buttonCancel;

        public DialogCustomThumbnail(cdmItem item)
        {
            if (null == item)
            {
                throw new ArgumentNullException("item");
            }
            Font f = SystemFonts.MessageBoxFont;
            this.Font = new Font(f.Name, f.SizeInPoints, f.Style);

            p_Item = item;
            InitializeComponent();

            Text = string.Format("Change Thumbnail - {0}", item.Title);
            // A copy, since ReplaceIcon disposes the item's image.
            if (null != item.IconImage)
            {
                pictureBoxCurrent.Image = new Bitmap(item.IconImage);
            }
            else if (!string.IsNullOrEmpty(item.IconFileName) && File.Exists(item.IconFileName))
            {
                // With no image in memory, the current icon file is shown if it exists; otherwise
                // the box stays empty.
                pictureBoxCurrent.Image = loadImage(item.IconFileName);
            }
            buttonOk.Enabled = false;
        }

        /// <summary>
        /// Reads an image without keeping its file open.
        /// </summary>
        private static Image loadImage(string fileName)
        {
            using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(fileName)))
            {
                // Image.FromStream needs its stream for the image's whole lifetime, so the
                // returned Bitmap is a copy that no longer depends on the stream or the file.
                return new Bitmap(Image.FromStream(stream));
            }
        }

        private void deleteNewIcon()
        {
            // The item's own icon path is never deleted here. A failed delete is only traced, and
            // the path is dropped anyway.
            if (null != p_NewIconFile && p_NewIconFile != p_Item.IconFileName && File.Exists(p_NewIconFile))
            {
                try
                {
                    File.Delete(p_NewIconFile);
                }
                catch (IOException ioe)
                {
                    Trace.WriteLineIf(tsDialogCustomThumbnail.TraceWarning,
                        string.Format("DialogCustomThumbnail::deleteNewIcon {0}", ioe.Message));
                }
            }
            p_NewIconFile = null;
        }

        private void buttonChoose_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Multiselect = false;
                dialog.CheckFileExists = true;
                dialog.Filter = "Image files (*.jpg;*.jpeg;*.gif;*.png;*.tif;*.tiff;*.bmp;*.jp2)|*.jpg;*.jpeg;*.gif;*.png;*.tif;*.tiff;*.bmp;*.jp2|All files (*.*)|*.*";
                if (DialogResult.OK != dialog.ShowDialog(this))
                {
                    return;
                }

                // This is reached only after a file is chosen, so cancelling the picker keeps the
                // earlier thumbnail; otherwise the earlier file is removed first.
                deleteNewIcon();
                string iconFile = Path.Combine(cdmProfile.Instance.ProfileLocation,
                    "icon" + cdmItem.GetUniqueNumber() + ".jpg");
                Cursor = Cursors.WaitCursor;
                try
                {
                    // If the library throws, p_NewIconFile stays null, because deleteNewIcon
                    // cleared it just above.
                    dmImageLibWrapper.GetIcon(dialog.FileName, iconFile, false);
                    p_NewIconFile = iconFile;
                    if (null != pictureBoxNew.Image)
                    {
                        pictureBoxNew.Image.Dispose();
                    }
                    pictureBoxNew.Image = loadImage(iconFile);
                }
                catch (ImageLibraryException ile)
                {
                    SOLRINORMessageBox.ShowError(ile.Message);
                }
                catch (IOException ioe)
                {
                    SOLRINORMessageBox.ShowError(ioe.Message);
                }
                catch (ArgumentException)
                {
                    SOLRINORMessageBox.ShowError(string.Format(ErrorMessages.ThumbnailIllegalFileType, dialog.FileName));
                }
                finally
                {
                    Cursor = Cursors.Default;
                }
                buttonOk.Enabled = null != p_NewIconFile;
            }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            try
            {
                // On an I/O or access error the dialog stays open with the same thumbnail, so the
                // user can retry or cancel; only success sets OK and closes the form.
                p_Item.ReplaceIcon(p_NewIconFile);
            }
            catch (IOException ioe)
            {
                SOLRINORMessageBox.ShowError(ioe.Message);
                return;
            }
            catch (UnauthorizedAccessException uae)
            {
                SOLRINORMessageBox.ShowError(uae.Message);
                return;
            }
            DialogResult = DialogResult.OK;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // ReplaceIcon copied the new thumbnail, so the temporary one goes either way.
            deleteNewIcon();
            base.OnFormClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            // The form created these bitmaps, so it disposes them here.
            if (disposing)
            {
                if (null != pictureBoxCurrent.Image)
                {
                    pictureBoxCurrent.Image.Dispose();
                }
                if (null != pictureBoxNew.Image)
                {
                    pictureBoxNew.Image.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// OK has no DialogResult of its own. Enter reaches buttonOk_Click through AcceptButton,
        /// and that handler decides whether to close.
        /// </summary>
        private void InitializeComponent()
        {
            labelInstructions = new Label();
            labelCurrent = new Label();
            pictureBoxCurrent = new PictureBox();
            labelNew = new Label();
            pictureBoxNew = new PictureBox();
            buttonChoose = new Button();
            buttonOk = new Button();
            buttonCancel = new Button();
            SuspendLayout();

            labelInstructions.Location = new Point(12, 12);
            labelInstructions.Size = new Size(396, 36);
            labelInstructions.Text = "Choose an image for the thumbnail of this item. It is reduced to thumbnail size.";

            labelCurrent.Location = new Point(12, 52);
            labelCurrent.Size = new Size(180, 20);
            labelCurrent.Text = "Current thumbnail:";
            pictureBoxCurrent.Location = new Point(12, 74);
            pictureBoxCurrent.Size = new Size(180, 180);
            pictureBoxCurrent.BorderStyle = BorderStyle.FixedSingle;
            pictureBoxCurrent.SizeMode = PictureBoxSizeMode.CenterImage;

            labelNew.Location = new Point(228, 52);
            labelNew.Size = new Size(180, 20);
            labelNew.Text = "New thumbnail:";
            pictureBoxNew.Location = new Point(228, 74);
            pictureBoxNew.Size = new Size(180, 180);
            pictureBoxNew.BorderStyle = BorderStyle.FixedSingle;
            pictureBoxNew.SizeMode = PictureBoxSizeMode.CenterImage;

            buttonChoose.Location = new Point(228, 260);
            buttonChoose.Size = new Size(150, 26);
            buttonChoose.Text = "&Choose Image...";
            buttonChoose.Click += buttonChoose_Click;

            buttonOk.Location = new Point(252, 300);
            buttonOk.Size = new Size(75, 26);
            buttonOk.Text = "OK";
            buttonOk.Click += buttonOk_Click;
            buttonCancel.Location = new Point(333, 300);
            buttonCancel.Size = new Size(75, 26);
            buttonCancel.Text = "Cancel";
            buttonCancel.DialogResult = DialogResult.Cancel;

            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            ClientSize = new Size(420, 338);
            Controls.AddRange(new Control[] {
                labelInstructions, labelCurrent, pictureBoxCurrent, labelNew, pictureBoxNew,
                buttonChoose, buttonOk, buttonCancel });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "DialogCustomThumbnail";
            ResumeLayout(false);
        }
    }
}
