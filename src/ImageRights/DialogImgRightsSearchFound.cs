/*
 * Shows how many items a search found for an image right, in a Delete mode or an Edit mode chosen
 * at construction. The constructor stores the image right and result set, builds the designer
 * controls, then sets the buttons, icon and texts for the chosen mode. Close or Yes returns OK, No
 * returns Cancel, and the data set link opens the results on the find tab and returns Abort. The
 * browser link opens a web search and leaves the dialog open.
 */
using System;
using System.Windows.Forms;
using SOLRINOR.Resources;

namespace SOLRINOR.ImageRights {
    public partial class DialogImgRightsSearchFound : Form {
        public enum ImageRightOperation {
            Delete,
            Edit
        }
        /// <summary>
        /// Compared with the image right's name length when the Delete text is built.
        /// </summary>
        const int MaximumCharactersOfImageRightNameToDisplay = 80;
        cdmQueryResultSet p_DataSet;
        cdmImageRights p_ImageRight;

        cdmQueryResultSet DataSet {
            get { return p_DataSet; }
            set { p_DataSet = value; }
        }

        cdmImageRights ImageRight {
            get { return p_ImageRight; }
            set { p_ImageRight = value; }
        }

        public DialogImgRightsSearchFound(cdmImageRights ir, cdmQueryResultSet dataSetParam, ImageRightOperation imgOperation) {
            // Copies the system message box font's name, size and style so the dialog looks like a
            // standard message box.
            System.Drawing.Font messageBoxFont = System.Drawing.SystemFonts.MessageBoxFont;
            this.Font = new System.Drawing.Font(messageBoxFont.Name, messageBoxFont.SizeInPoints, messageBoxFont.Style);
            // Both values must be set before the switch below, because the caption methods read
            // NumItems and the image right's name from them.
            this.DataSet = dataSetParam;
            this.ImageRight = ir;
            this.InitializeComponent();

            // Any value other than Delete, including one outside the enum, gets the Edit layout.
            switch (imgOperation) {
                case ImageRightOperation.Delete:
                    this.buttonCancel.Visible = false;
                    this.buttonCancel.Enabled = false;
                    this.buttonClose.Text = "&Close";
                    formatCaptionDeleteText();
                    break;

                case ImageRightOperation.Edit:
                default:
                    buttonClose.Text = "&" + ApplicationStrings.Yes;
                    buttonCancel.Text = "&" + ApplicationStrings.No;

                    // Swapping the two locations puts Yes where No was placed in the designer, and
                    // No where Yes was.
                    System.Drawing.Point pt = this.buttonClose.Location;
                    this.buttonClose.Location = this.buttonCancel.Location;
                    this.buttonCancel.Location = pt;

                    this.buttonCancel.Visible = true;
                    this.buttonCancel.Enabled = true;
                    formatCaptionEditText();
                    break;
            }//switch
        }


        void formatCaptionDeleteText() {
            this.linkLabelDisplayResultsBrowser.Visible = false;

            this.Text =  ApplicationStrings.ImageRightsDeleteItemsFoundCaption;
            this.pictureBoxStatusIcon.Image = SOLRINOR.Properties.Resources.error;

            if (ImageRight.ImageRightsName.Length > MaximumCharactersOfImageRightNameToDisplay) {
                this.labelInstructions.Text = string.Format(ApplicationStrings.ImageRightDeleteItemsFound, DataSet.NumItems);
            } else {
                this.labelInstructions.Text = string.Format(ApplicationStrings.ImageRightDeleteItemsFound, DataSet.NumItems);
            }

            this.linkLabelDisplayDataSet.Text = string.Format(ApplicationStrings.ImageRightsFoundLinkText, ImageRight.ImageRightsName);
        }

        void formatCaptionEditText() {
            this.Text = ApplicationStrings.ImageRightsEditItemsFoundCaption;
            this.pictureBoxStatusIcon.Image = SOLRINOR.Properties.Resources.warning;


            // The browser link is shown only in Edit mode.
            this.linkLabelDisplayResultsBrowser.Visible = true;
            this.labelInstructions.Text = string.Format(
                ApplicationStrings.ImageRightsEditItemsFound, 
                DataSet.NumItems);
            
            this.linkLabelDisplayDataSet.Text = string.Format(
                ApplicationStrings.ImageRightsFoundLinkText, 
                ImageRight.ImageRightsName);
        }

        private void DialogDeleteImgRightsSearchFound_Load(object sender, EventArgs e) {

        }

        /// <summary>
        /// Used as Close in Delete mode and Yes in Edit mode; No returns Cancel through the
        /// DialogResult set on its button in the designer.
        /// </summary>
        private void buttonClose_Click(object sender, EventArgs e) {
            this.DialogResult = DialogResult.OK;
        }

        private void linkLabelDisplayDataSet_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            FormParent.Instance.gotoFindTab(this.DataSet);
            // Abort lets the caller tell "show the results" apart from OK and Cancel.
            this.DialogResult = DialogResult.Abort;
        }

        private void linkLabelDisplayResultsBrowser_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            string string1 =
                string.Concat(
                          cdmProfile.Instance.Collection.server.WebSiteUrl,
                          "cdm/search/collection/",
                          cdmProfile.Instance.Collection.CollectionAlias,
                          "/searchterm/",
                          ImageRight.ImageRightsIdentifier,
                          "/field/dmimage/mode/all/conn/and/order/nosort");
            // DialogResult is not set here, so the dialog stays open after the browser starts.
            System.Diagnostics.Process.Start(string1);
        }
    }
}
