/*
 * A modal dialog for editing a block of text in a rich text box, which copies the text into
 * PageText when OK is pressed and the text is at most 128000 characters. When background spell
 * checking is on, the constructor builds an option mask from the profile. The text box handle and
 * that mask then go to the spelling engine on load, enter, selection change, text change and
 * right-click. TextModified tells the caller whether the text changed after the initial text was
 * loaded.
 */
namespace SOLRINOR
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing;
    using Sentry;

    /// <summary>
    /// A form for editing a large amount of text.
    /// </summary>
    /// <remarks>
    /// This form is designed to handle metadata field data and provide only basic text editing operations.
    /// </remarks>
    public class DialogMetadataBigEditor : Form
    {
        private cdmProfile p_profile;
        /// <summary>
        /// Bit mask passed to every spelling engine call; it is built only when background checking
        /// is enabled and otherwise stays 0.
        /// </summary>
        private uint p_SpellCheckOptions;
        private string p_PageText;
        private bool p_doBackgroundSpellCheck;

        /// <summary>
        /// Set by the TextChanged handler and cleared in the constructor after the initial text is
        /// loaded.
        /// </summary>
        private bool p_TextModified;

        private IContainer components;
        private RichTextBox txtMetadata;
        private Button cmdOk;
        private Button cmdCancel;

        public bool TextModified
        {
            get { return p_TextModified; }
            private set { p_TextModified = value; }
        }

        public string PageText
        {
            get
            {
                return p_PageText;
            }
            set
            {
                // The limit is inclusive: 128000 characters are accepted and 128001 throw, leaving
                // the stored text unchanged.
                if (128000 < value.Length)
                {
                    throw new ArgumentOutOfRangeException("value", String.Format(Resources.ErrorMessages.MaxFieldSizeExceeded, value.Length, 128000));
                }
                p_PageText = value;
            }
        }

        private bool doBackgroundSpellCheck
        {
            get { return p_doBackgroundSpellCheck; }
            set { p_doBackgroundSpellCheck = value; }
        }

        /// <summary>
        /// Constructs a new instance of the <see cref="SOLRINOR.DialogMetadataBigEditor"/> class.
        /// </summary>
        /// <param name="textData"></param>
        /// <param name="performBackgroundSpellCheck"></param>
        /// <param name="prof"></param>
        public DialogMetadataBigEditor(string textData, bool performBackgroundSpellCheck, cdmProfile prof)
        {
            Font curLaunchFont = SystemFonts.MessageBoxFont;
            Font = new Font(curLaunchFont.Name, curLaunchFont.SizeInPoints, curLaunchFont.Style);
            InitializeComponent();
            // Every shown read of the profile is guarded by doBackgroundSpellCheck, so the
            // profile's flags are only consulted when spell checking is on.
            p_profile = prof;

            TextModified = false;

            doBackgroundSpellCheck = performBackgroundSpellCheck;
            if (doBackgroundSpellCheck)
            {
                // The base mask is widened by one bit per profile flag; for example, italics plus
                // underline gives 49 | 4 | 8 = 61.
                p_SpellCheckOptions = 49u;
                if (p_profile.MisspellItalics)
                    p_SpellCheckOptions |= 4u;
                if (p_profile.MisspellBold)
                    p_SpellCheckOptions |= 2u;
                if (p_profile.MisspellUnderline)
                    p_SpellCheckOptions |= 8u;
            }
            txtMetadata.Text = textData;
            // Assigning Text raises TextChanged, which sets TextModified, so it is cleared again
            // here to report only user edits.
            TextModified = false;
            // Sizes the text box once before the form is shown; the handler ignores its sender and
            // arguments.
            DialogMetadataBigEditor_Resize(txtMetadata, null);
        }

        private void cmdOk_Click(object sender, EventArgs e)
        {
            try
            {
                // Goes through the PageText setter so the length limit applies; on failure the
                // message is shown and DialogResult stays unset, which keeps the dialog open.
                PageText = txtMetadata.Text;
            }
            catch (ArgumentOutOfRangeException aore)
            {
                SOLRINORMessageBox.ShowError(aore.Message);
                return;
            }
            // Setting DialogResult closes the modal dialog and reports OK to the caller.
            this.DialogResult = DialogResult.OK;
        }


        private void txtMetadata_Enter(object sender, EventArgs e)
        {
            if (doBackgroundSpellCheck)
                SpellingCheckerEngine.CheckCtrlBackgroundNotify(this.txtMetadata.Handle, p_SpellCheckOptions, p_profile.MisspellColor);
        }

        private void txtMetadata_SelectionChanged(object sender, EventArgs e)
        {
            if (doBackgroundSpellCheck)
                SpellingCheckerEngine.CheckCtrlBackgroundNotify(this.txtMetadata.Handle, p_SpellCheckOptions, p_profile.MisspellColor);
        }

        private void txtMetadata_TextChanged(object sender, EventArgs e)
        {
            // Any change to Text sets this flag, including programmatic ones.
            TextModified = true;
            if (doBackgroundSpellCheck)
                SpellingCheckerEngine.CheckCtrlBackgroundNotify(this.txtMetadata.Handle, p_SpellCheckOptions, p_profile.MisspellColor);
        }

        private void txtMetadata_MouseUp(object sender, MouseEventArgs e)
        {
            // Only a right-click with checking enabled asks the engine for its menu, at the click
            // position relative to the text box.
            if (doBackgroundSpellCheck)
                if (e.Button == MouseButtons.Right)
                    SpellingCheckerEngine.CheckCtrlBackgroundMenu(
                        this.txtMetadata.Handle, e.X, e.Y,
                        p_SpellCheckOptions, p_profile.MisspellColor);
        }

        private void FormMetadataBigEditor_Load(object sender, EventArgs e)
        {
            // Rechecks the whole text once when the form loads, since the initial text was set
            // before any incremental notifications.
            if (doBackgroundSpellCheck)
                SpellingCheckerEngine.CheckCtrlBackgroundRecheckAll(txtMetadata.Handle, p_SpellCheckOptions, p_profile.MisspellColor);
        }

        private void DialogMetadataBigEditor_Resize(object sender, EventArgs e)
        {
            // Fills the space between the text box top and the Cancel button, leaving a 17-pixel
            // gap; for example, Cancel at top 300 and the text box at 12 gives a height of 271.
            this.txtMetadata.Height = cmdCancel.Top - 17 - txtMetadata.Top;
        }

        private void txtMetadata_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Only shows a message for an oversized Ctrl+V paste; the paste itself still goes
            // ahead, and the length limit is enforced again when OK assigns PageText.
            if (e.Control && (e.KeyCode == Keys.V) && Clipboard.ContainsText() && (Clipboard.GetText().Length > 128000))
            {
                SOLRINORMessageBox.ShowError(String.Format(Resources.ErrorMessages.MaxFieldSizeExceeded, Clipboard.GetText().Length, 128000));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sizes and positions come from the form's resources; the Cancel button closes the dialog
        /// through its own DialogResult without a handler, while OK goes through cmdOk_Click.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogMetadataBigEditor));
            this.txtMetadata = new RichTextBox();
            this.cmdOk = new Button();
            this.cmdCancel = new Button();
            this.SuspendLayout();
            // 
            // txtMetadata
            // 
            resources.ApplyResources(this.txtMetadata, "txtMetadata");
            this.txtMetadata.BorderStyle = BorderStyle.FixedSingle;
            this.txtMetadata.Name = "txtMetadata";
            this.txtMetadata.MouseUp += new MouseEventHandler(this.txtMetadata_MouseUp);
            this.txtMetadata.SelectionChanged += new EventHandler(this.txtMetadata_SelectionChanged);
            this.txtMetadata.Enter += new EventHandler(this.txtMetadata_Enter);
            this.txtMetadata.PreviewKeyDown += new PreviewKeyDownEventHandler(this.txtMetadata_PreviewKeyDown);
            this.txtMetadata.TextChanged += new EventHandler(this.txtMetadata_TextChanged);
            // 
            // cmdOk
            // 
            resources.ApplyResources(this.cmdOk, "cmdOk");
            this.cmdOk.Name = "cmdOk";
            this.cmdOk.UseVisualStyleBackColor = true;
            this.cmdOk.Click += new EventHandler(this.cmdOk_Click);
            // 
            // cmdCancel
            // 
            resources.ApplyResources(this.cmdCancel, "cmdCancel");
            this.cmdCancel.DialogResult = DialogResult.Cancel;
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.UseVisualStyleBackColor = true;
            // 
            // DialogMetadataBigEditor
            // 
            this.AcceptButton = this.cmdOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cmdCancel;
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOk);
            this.Controls.Add(this.txtMetadata);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogMetadataBigEditor";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new EventHandler(this.FormMetadataBigEditor_Load);
            this.Resize += new EventHandler(this.DialogMetadataBigEditor_Resize);
            this.ResumeLayout(false);
        }
    }
}
