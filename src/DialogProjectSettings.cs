/*
 * Runs the project settings dialog, whose left-hand list picks one of eight settings frames shown
 * in the right-hand panel. p_ListOrder and p_ListCaptions are parallel arrays that map a list
 * position to a frame and its caption, while p_Frames holds each frame at the slot given by its
 * enum value. The constructor builds the starting frame at once and shows it on Load; every other
 * frame is created by showFrame on first selection. OK calls SaveSettings on the created frames in
 * list order, then writes the profile.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SOLRINOR.Resources;

namespace SOLRINOR
{
    /// <summary>
    /// The project settings dialog. A list on the left picks one of the settings frames, which
    /// are Forms hosted as children in the panel on the right. A frame is created the first time
    /// it is shown; OK saves every frame created so far, then the profile.
    /// </summary>
    public class DialogProjectSettings : Form
    {
        public enum SettingsFrame
        {
            General,
            ImagesAndIcons,
            MetadataFieldTypes,
            OCR,
            Preferences,
            PreferencesFind,
            Processing,
            MetadataTemplates
        }

        /// <summary>
        /// Order and captions of the frames in the list.
        /// </summary>
        private static readonly SettingsFrame[] p_ListOrder = new SettingsFrame[]
        {
            SettingsFrame.General,
            SettingsFrame.ImagesAndIcons,
            SettingsFrame.MetadataFieldTypes,
            SettingsFrame.MetadataTemplates,
            SettingsFrame.Processing,
            SettingsFrame.OCR,
            SettingsFrame.PreferencesFind,
            SettingsFrame.Preferences
        };

        /// <summary>
        /// Must stay the same length and order as p_ListOrder: the list box index is used as the
        /// index into p_ListOrder, so caption 3, "Metadata Templates", selects
        /// SettingsFrame.MetadataTemplates.
        /// </summary>
        private static readonly string[] p_ListCaptions = new string[]
        {
            "General",
            "Images and Thumbnails",
            "Metadata Field Types",
            "Metadata Templates",
            "Processing",
            "OCR",
            "Search/Browse",
            "Options"
        };

        /// <summary>
        /// Indexed by (int)SettingsFrame, not by list position; a null slot means that frame has
        /// never been shown, and OK skips it.
        /// </summary>
        private Form[] p_Frames = new Form[Enum.GetValues(typeof(SettingsFrame)).Length];
        private Form p_CurrentFrame;
        /// <summary>
        /// -1 until the first showFrame on Load; used to undo a list selection whose frame failed
        /// to build.
        /// </summary>
        private int p_CurrentListIndex = -1;
        /// <summary>
        /// Set while showFrame or the error path changes SelectedIndex, so the SelectedIndexChanged
        /// handler does not build or show a frame a second time.
        /// </summary>
        private bool p_Selecting;

        private ListBox listBoxFrames;
        private Panel panelFrame;
        private Button buttonOK;
        private Button buttonCancel;

        public DialogProjectSettings() : this(SettingsFrame.General)
        {
        }

        /// <summary>
        /// Opens the dialog at the given frame. Throws ApplicationException when no project is
        /// open or the frame cannot be built from the project's settings.
        /// </summary>
        public DialogProjectSettings(SettingsFrame start)
        {
            if (cdmProfile.Instance == null || cdmProfile.Instance.Collection == null)
            {
                throw new ApplicationException(ErrorMessages.SettingsNotLoaded);
            }

            Font f = SystemFonts.MessageBoxFont;
            this.Font = new Font(f.Name, f.SizeInPoints, f.Style);
            InitializeComponent();

            this.Text = string.Format("Project Settings - {0}", cdmProfile.Instance.ProfileName);
            foreach (string caption in p_ListCaptions)
            {
                listBoxFrames.Items.Add(caption);
            }

            // Every enum value appears in p_ListOrder, so this index is never -1.
            int index = Array.IndexOf(p_ListOrder, start);
            try
            {
                // The first frame is built here, so its ApplicationException reaches the caller. It
                // is shown as the dialog loads: under Mono a frame shown before its dialog opens
                // stays disabled while the dialog is up.
                p_Frames[(int)start] = createFrame(start);
            }
            catch (ApplicationException)
            {
                // The half-built dialog is disposed before the exception is rethrown, because the
                // caller never receives a reference to it.
                Dispose();
                throw;
            }
            // The frame is already stored in p_Frames, so showFrame only embeds and shows it here.
            Load += delegate { showFrame(index); };
        }

        /// <summary>
        /// Closes the dialog without saving any frame, e.g. after the image rights dialog has
        /// moved the user to the find tab.
        /// </summary>
        public void CloseDialogNoSave()
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// General falls to the default branch. Only the images frame receives this dialog.
        /// </summary>
        private Form createFrame(SettingsFrame frame)
        {
            switch (frame)
            {
                case SettingsFrame.ImagesAndIcons:
                    return new FrameProjectSettingsImagesAndIcons(this);
                case SettingsFrame.MetadataFieldTypes:
                    return new FrameProjectSettingsMetadataFieldTypes();
                case SettingsFrame.OCR:
                    return new FrameProjectSettingsOCR();
                case SettingsFrame.Preferences:
                    return new FrameProjectSettingsPreferences();
                case SettingsFrame.PreferencesFind:
                    return new FrameProjectSettingsPreferencesFind();
                case SettingsFrame.Processing:
                    return new FrameProjectSettingsProcessing();
                case SettingsFrame.MetadataTemplates:
                    return new FrameProjectSettingsMetadataTemplates();
                default:
                    return new FrameProjectSettingsGeneral();
            }
        }

        /// <summary>
        /// Shows the frame at a list position, creating it the first time. The list selection
        /// follows.
        /// </summary>
        private void showFrame(int listIndex)
        {
            // An ApplicationException from createFrame leaves p_Frames unchanged, so a later
            // selection tries again.
            SettingsFrame which = p_ListOrder[listIndex];
            Form frame = p_Frames[(int)which];
            if (frame == null)
            {
                frame = createFrame(which);
                p_Frames[(int)which] = frame;
            }
            if (frame.Parent == null)
            {
                // A Form must stop being top-level before it can be added to another control's
                // Controls collection; the Parent check makes this set-up run once per frame.
                frame.TopLevel = false;
                frame.FormBorderStyle = FormBorderStyle.None;
                frame.AutoScroll = true;
                frame.Dock = DockStyle.Fill;
                frame.Visible = false;
                panelFrame.Controls.Add(frame);
            }

            if (p_CurrentFrame != null && p_CurrentFrame != frame)
            {
                p_CurrentFrame.Hide();
            }
            p_CurrentFrame = frame;
            p_CurrentListIndex = listIndex;
            frame.Show();
            frame.BringToFront();

            // Without the flag, setting SelectedIndex would raise SelectedIndexChanged and
            // re-enter showFrame.
            p_Selecting = true;
            listBoxFrames.SelectedIndex = listIndex;
            p_Selecting = false;
        }

        private void listBoxFrames_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores selections made by the code itself, a cleared selection (-1), and a click on
            // the entry already shown.
            if (p_Selecting || listBoxFrames.SelectedIndex < 0 || listBoxFrames.SelectedIndex == p_CurrentListIndex)
            {
                return;
            }
            try
            {
                showFrame(listBoxFrames.SelectedIndex);
            }
            catch (ApplicationException ex)
            {
                // The error is shown and the list returns to the frame still on display, since
                // p_CurrentFrame was not changed.
                SOLRINORMessageBox.ShowError(ex.Message);
                p_Selecting = true;
                listBoxFrames.SelectedIndex = p_CurrentListIndex;
                p_Selecting = false;
            }
        }

        /// <summary>
        /// Calls the SaveSettings of one created frame. Frames without settings to save count as
        /// saved.
        /// </summary>
        private bool saveFrame(Form frame)
        {
            // General and MetadataFieldTypes have no branch and always count as saved.
            if (frame is FrameProjectSettingsImagesAndIcons)
                return ((FrameProjectSettingsImagesAndIcons)frame).SaveSettings();
            if (frame is FrameProjectSettingsOCR)
                return ((FrameProjectSettingsOCR)frame).SaveSettings();
            if (frame is FrameProjectSettingsPreferences)
                return ((FrameProjectSettingsPreferences)frame).SaveSettings();
            if (frame is FrameProjectSettingsPreferencesFind)
                return ((FrameProjectSettingsPreferencesFind)frame).SaveSettings();
            if (frame is FrameProjectSettingsProcessing)
                return ((FrameProjectSettingsProcessing)frame).SaveSettings();
            if (frame is FrameProjectSettingsMetadataTemplates)
                return ((FrameProjectSettingsMetadataTemplates)frame).SaveSettings();
            return true;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Walks in list order, so the first refusing frame in the list is the one brought
            // forward. SaveSettings of frames before it has already run; the profile is written
            // only when every created frame returns true.
            foreach (SettingsFrame which in p_ListOrder)
            {
                Form frame = p_Frames[(int)which];
                if (frame == null)
                {
                    continue;
                }
                bool saved;
                try
                {
                    saved = saveFrame(frame);
                }
                catch (Exception ex) when (ex is FormatException || ex is OverflowException)
                {
                    // A parse error from a frame is reported and counts as a refusal, so the
                    // dialog stays open on that frame.
                    SOLRINORMessageBox.ShowError(ex.Message);
                    saved = false;
                }
                if (!saved)
                {
                    // The frame that refused stays on show so the user can correct it.
                    showFrame(Array.IndexOf(p_ListOrder, which));
                    return;
                }
            }

            Cursor = Cursors.WaitCursor;
            try
            {
                // On an I/O, access or invalid-operation error the cursor is restored and
                // DialogResult is left unset, so the dialog stays open.
                cdmProfile.Instance.SaveProfile();
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is InvalidOperationException)
            {
                Cursor = Cursors.Default;
                SOLRINORMessageBox.ShowError(ex.Message);
                return;
            }
            Cursor = Cursors.Default;
            // Setting DialogResult closes the modal dialog and returns OK to ShowDialog.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// The list stretches vertically, the panel in both directions and the buttons stay at the
        /// bottom right when resized. Cancel closes through its DialogResult without calling any
        /// SaveSettings.
        /// </summary>
        private void InitializeComponent()
        {
            listBoxFrames = new ListBox();
            panelFrame = new Panel();
            buttonOK = new Button();
            buttonCancel = new Button();
            SuspendLayout();

            listBoxFrames.Location = new Point(12, 12);
            listBoxFrames.Size = new Size(190, 520);
            listBoxFrames.IntegralHeight = false;
            listBoxFrames.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            listBoxFrames.SelectedIndexChanged += listBoxFrames_SelectedIndexChanged;

            panelFrame.Location = new Point(212, 12);
            panelFrame.Size = new Size(540, 520);
            panelFrame.BorderStyle = BorderStyle.FixedSingle;
            panelFrame.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            buttonOK.Location = new Point(596, 542);
            buttonOK.Size = new Size(75, 26);
            buttonOK.Text = "OK";
            buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOK.Click += buttonOK_Click;

            buttonCancel.Location = new Point(677, 542);
            buttonCancel.Size = new Size(75, 26);
            buttonCancel.Text = "Cancel";
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.DialogResult = DialogResult.Cancel;

            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            ClientSize = new Size(764, 580);
            MinimumSize = new Size(600, 400);
            Controls.AddRange(new Control[] { listBoxFrames, panelFrame, buttonOK, buttonCancel });
            FormBorderStyle = FormBorderStyle.Sizable;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "DialogProjectSettings";
            ResumeLayout(false);
        }
    }
}
