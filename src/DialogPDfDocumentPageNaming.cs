/*
 * Shows a dialog for choosing how the title pages and navigation pages of a PDF document are
 * named: either as a series with a root text and a start number, or as a filename series with its
 * own start number. The constructor fills the controls from cdmProfile.Instance. The radio button
 * handler keeps only the fields of the chosen mode enabled. On OK, saveSettings writes the values
 * back to the profile; if a start number cannot be parsed, the OK handler resets DialogResult so
 * the form stays open. Cancel closes the form without writing anything to the profile.
 */
using System;
using System.Collections.Generic;
using System.Configuration.Provider;
using System.Drawing;
using System.Web.Security;
using System.Windows.Forms;

using JoesWindowsControls;
using VELTARIX.PDFWrapper;
using SOLRINOR.Resources;

namespace SOLRINOR
{
    #region PdfForm
    // This is used to get title pages and navigation pages for the PDF document.
    /// <summary>
    /// This is the dialog box that asks for the title pages and navigation pages.
    /// </summary>
    public class DialogPDfDocumentPageNaming : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.RadioButton radioButtonSeries;
        private System.Windows.Forms.RadioButton radioButtonFilenameSeries;
        private System.Windows.Forms.Label labelInstructions;
        private System.Windows.Forms.Label labelSeriesBeginWith;
        private System.Windows.Forms.Label labelFilenameBeginsWith;
        private System.Windows.Forms.TextBox textBoxSeries;
        private System.Windows.Forms.TextBox textBoxFilenameSeries;
        /// <summary>
        /// This label is enabled and disabled together with the filename series box by
        /// enableFilenameSeries.
        /// </summary>
        private System.Windows.Forms.Label labelInstructions2;
        private System.Windows.Forms.TextBox textBoxSeriesRoot;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Creates the dialog box.  It loads in the appropriate values from the stored profile.
        /// </summary>
        public DialogPDfDocumentPageNaming()
        {
            // Copying the message box font makes the dialog match system dialogs. It is set before
            // InitializeComponent because AutoScaleMode.Font scales the layout from the form's
            // font.
            Font f = System.Drawing.SystemFonts.MessageBoxFont;
            this.Font = new Font(f.Name, f.SizeInPoints, f.Style);

            InitializeComponent();
            // This must follow InitializeComponent, because loadSettings writes to controls that
            // InitializeComponent creates.
            loadSettings();
        }

        /// <summary>
        /// Loads all the settings.
        /// </summary>
        private void loadSettings()
        {
            cdmProfile prof = cdmProfile.Instance;

            textBoxSeriesRoot.Text = prof.PDFDocumentSeriesRoot;
            // The start values are stored as integers and shown as text. saveSettings turns them
            // back with Convert.ToInt32, so a value saved here reloads unchanged.
            textBoxSeries.Text = prof.PDFDocumentSeriesBeginWith.ToString();
            textBoxFilenameSeries.Text = prof.PDFDocumentFilenameSeriesBeginWith.ToString();
            // Only the fields of the chosen naming mode are enabled.
            // radioButtonSeries_CheckedChanged keeps the same pairing later.
            if (prof.PDFDocumentTitlePagesUsingSeries)
            {
                radioButtonSeries.Checked = true;
                enableFilenameSeries(false);
                enableSeries(true);
            }
            else
            {
                // Checking this button need not change radioButtonSeries, so no CheckedChanged
                // event may fire. The explicit calls below set the fields either way.
                radioButtonFilenameSeries.Checked = true;
                enableFilenameSeries(true);
                enableSeries(false);
            }
        }

        /// <summary>
        /// Saves the settings.
        /// </summary>
        /// <returns></returns>
        private bool saveSettings()
        {
            cdmProfile prof = cdmProfile.Instance;

            // The mode and series root are stored before the numbers are parsed. If a number
            // fails, these stay saved while the start values keep their old stored values.
            if (radioButtonFilenameSeries.Checked)
            {
                prof.PDFDocumentTitlePagesUsingSeries = false;
            }
            else
            {
                prof.PDFDocumentTitlePagesUsingSeries = true;
            }

            prof.PDFDocumentSeriesRoot = textBoxSeriesRoot.Text;

            try
            {
                // Empty or non-numeric text raises FormatException. This is reported, and the
                // dialog is kept open through buttonOK_Click.
                prof.PDFDocumentSeriesBeginWith = Convert.ToInt32(textBoxSeries.Text);
            }
            catch (FormatException)
            {
                SOLRINORMessageBox.ShowError(ErrorMessages.PageStartInvalid);
                return false;
            }
            catch (OverflowException)
            {
                // Text that parses but lies beyond the Int32 range, such as 3000000000, lands here
                // and shows the same message as non-numeric text.
                SOLRINORMessageBox.ShowError(ErrorMessages.PageStartInvalid);
                return false;
            }
            // This parse runs only after the first one succeeds. If the series start is invalid,
            // the filename start is not saved even when its own text is valid.
            try
            {
                // Both start numbers are parsed whichever mode is chosen. Invalid text left in the
                // disabled box still blocks OK.
                prof.PDFDocumentFilenameSeriesBeginWith = Convert.ToInt32(textBoxFilenameSeries.Text);
            }
            catch (FormatException)
            {
                SOLRINORMessageBox.ShowError(ErrorMessages.PageStartInvalid);
                return false;
            }
            catch (OverflowException)
            {
                SOLRINORMessageBox.ShowError(ErrorMessages.PageStartInvalid);
                return false;
            }

            // Returning true lets buttonOK_Click close the form with OK.
            return true;
        }

        /// <summary>
        /// The series root and the start box are enabled together, because both belong to the
        /// series mode.
        /// </summary>
        private void enableSeries(bool enable)
        {
            labelSeriesBeginWith.Enabled = enable;
            textBoxSeries.Enabled = enable;
            textBoxSeriesRoot.Enabled = enable;
        }
        private void enableFilenameSeries(bool enable)
        {
            textBoxFilenameSeries.Enabled = enable;
            labelFilenameBeginsWith.Enabled = enable;
            labelInstructions2.Enabled = enable;
        }
        #region UI handlers

        /// <summary>
        /// The two radio buttons share a container, so they toggle together. One handler on the
        /// series button covers both changes.
        /// </summary>
        private void radioButtonSeries_CheckedChanged(object sender, System.EventArgs e)
        {
            if (radioButtonSeries.Checked)
            {
                enableFilenameSeries(false);
                enableSeries(true);
            }
            else
            {
                enableFilenameSeries(true);
                enableSeries(false);
            }
        }
        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            // A false return means an error message has already been shown, so nothing more is
            // reported here.
            if (!saveSettings())
            {
                // buttonOK carries DialogResult.OK, which would close the form. Resetting to None
                // keeps it open so the user can correct the entry.
                this.DialogResult = DialogResult.None;
                return;
            }
            // On success the form closes with OK, which the caller can test after ShowDialog.
            this.DialogResult = DialogResult.OK;
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only a managed dispose releases the designer container. A call with false skips it
            // and goes straight to the base class.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.  Modify using the Windows Forms Designer.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogPDfDocumentPageNaming));
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.radioButtonSeries = new RadioButton();
            this.radioButtonFilenameSeries = new System.Windows.Forms.RadioButton();
            this.labelInstructions = new System.Windows.Forms.Label();
            this.labelSeriesBeginWith = new System.Windows.Forms.Label();
            this.labelFilenameBeginsWith = new System.Windows.Forms.Label();
            this.textBoxSeries = new System.Windows.Forms.TextBox();
            this.textBoxFilenameSeries = new System.Windows.Forms.TextBox();
            this.labelInstructions2 = new System.Windows.Forms.Label();
            this.textBoxSeriesRoot = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            //
            // buttonCancel
            //
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            //
            // buttonOK
            //
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            //
            // radioButtonSeries
            //
            resources.ApplyResources(this.radioButtonSeries, "radioButtonSeries");
            this.radioButtonSeries.Name = "radioButtonSeries";
            this.radioButtonSeries.TabStop = true;
            this.radioButtonSeries.UseVisualStyleBackColor = true;
            this.radioButtonSeries.CheckedChanged += new System.EventHandler(this.radioButtonSeries_CheckedChanged);
            //
            // radioButtonFilenameSeries
            //
            resources.ApplyResources(this.radioButtonFilenameSeries, "radioButtonFilenameSeries");
            this.radioButtonFilenameSeries.Name = "radioButtonFilenameSeries";
            this.radioButtonFilenameSeries.TabStop = true;
            this.radioButtonFilenameSeries.UseVisualStyleBackColor = true;
            //
            // labelInstructions
            //
            resources.ApplyResources(this.labelInstructions, "labelInstructions");
            this.labelInstructions.Name = "labelInstructions";
            //
            // labelSeriesBeginWith
            //
            resources.ApplyResources(this.labelSeriesBeginWith, "labelSeriesBeginWith");
            this.labelSeriesBeginWith.Name = "labelSeriesBeginWith";
            //
            // labelFilenameBeginsWith
            //
            resources.ApplyResources(this.labelFilenameBeginsWith, "labelFilenameBeginsWith");
            this.labelFilenameBeginsWith.Name = "labelFilenameBeginsWith";
            //
            // textBoxSeries
            //
            resources.ApplyResources(this.textBoxSeries, "textBoxSeries");
            this.textBoxSeries.Name = "textBoxSeries";
            //
            // textBoxFilenameSeries
            //
            resources.ApplyResources(this.textBoxFilenameSeries, "textBoxFilenameSeries");
            this.textBoxFilenameSeries.Name = "textBoxFilenameSeries";
            //
            // labelInstructions2
            //
            resources.ApplyResources(this.labelInstructions2, "labelInstructions2");
            this.labelInstructions2.Name = "labelInstructions2";
            //
            // textBoxSeriesRoot
            //
            resources.ApplyResources(this.textBoxSeriesRoot, "textBoxSeriesRoot");
            this.textBoxSeriesRoot.Name = "textBoxSeriesRoot";
            //
            // DialogPDfDocumentPageNaming
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.textBoxSeriesRoot);
            this.Controls.Add(this.labelInstructions2);
            this.Controls.Add(this.textBoxFilenameSeries);
            this.Controls.Add(this.textBoxSeries);
            this.Controls.Add(this.labelFilenameBeginsWith);
            this.Controls.Add(this.labelSeriesBeginWith);
            this.Controls.Add(this.labelInstructions);
            this.Controls.Add(this.radioButtonFilenameSeries);
            this.Controls.Add(this.radioButtonSeries);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogPDfDocumentPageNaming";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
    #endregion
}
