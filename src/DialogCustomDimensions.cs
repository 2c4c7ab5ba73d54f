/*
 * Lets the user enter a display image width and height, each from 16 to 20000 pixels, which the
 * caller reads back through ImageWidth and ImageHeight after the dialog closes. The constructor
 * starts from the class defaults and uses the profile's derivative image settings only when both
 * of its sizes are above zero.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SOLRINOR
{
    /// <summary>
    /// Asks for the width and height, in pixels, of the display image made for each item.
    /// Opens with the project's current display size.
    /// </summary>
    public class DialogCustomDimensions : Form
    {
        private Label labelInstructions;
        private Label labelWidth;
        private NumericUpDown numericUpDownWidth;
        private Label labelHeight;
        private NumericUpDown numericUpDownHeight;
        private Label labelPixels;
        private Button buttonOK;
        private Button buttonCancel;

        public int ImageWidth
        {
            // The range of 16 to 20000 fits in an int, so the cast holds.
            get { return (int)numericUpDownWidth.Value; }
        }

        public int ImageHeight
        {
            get { return (int)numericUpDownHeight.Value; }
        }

        public DialogCustomDimensions()
        {
            Font f = SystemFonts.MessageBoxFont;
            this.Font = new Font(f.Name, f.SizeInPoints, f.Style);
            InitializeComponent();

            uint width = cdmDerivativeImageSettings.DisplayWidthDefault;
            uint height = cdmDerivativeImageSettings.DisplayHeightDefault;
            // If only one stored size is positive, both fall back to the defaults.
            if (cdmProfile.Instance != null && cdmProfile.Instance.DerivativeImageSettings != null
                && cdmProfile.Instance.DerivativeImageSettings.DisplayWidth > 0
                && cdmProfile.Instance.DerivativeImageSettings.DisplayHeight > 0)
            {
                width = cdmProfile.Instance.DerivativeImageSettings.DisplayWidth;
                height = cdmProfile.Instance.DerivativeImageSettings.DisplayHeight;
            }
            // Setting Value outside Minimum..Maximum throws, so the start values are clamped
            // first: a stored width of 25000 opens as 20000, and 10 opens as 16.
            numericUpDownWidth.Value = Math.Max(numericUpDownWidth.Minimum, Math.Min(numericUpDownWidth.Maximum, width));
            numericUpDownHeight.Value = Math.Max(numericUpDownHeight.Minimum, Math.Min(numericUpDownHeight.Maximum, height));
        }

        private void InitializeComponent()
        {
            labelInstructions = new Label();
            labelWidth = new Label();
            numericUpDownWidth = new NumericUpDown();
            labelHeight = new Label();
            numericUpDownHeight = new NumericUpDown();
            labelPixels = new Label();
            buttonOK = new Button();
            buttonCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)numericUpDownWidth).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDownHeight).BeginInit();
            SuspendLayout();

            labelInstructions.Location = new Point(12, 12);
            labelInstructions.Size = new Size(276, 40);
            labelInstructions.Text = "Enter the largest width and height of the display images.";

            labelWidth.Location = new Point(12, 58);
            labelWidth.Size = new Size(70, 20);
            labelWidth.Text = "&Width:";
            numericUpDownWidth.Location = new Point(88, 56);
            numericUpDownWidth.Size = new Size(90, 23);
            numericUpDownWidth.Minimum = 16;
            numericUpDownWidth.Maximum = 20000;

            labelHeight.Location = new Point(12, 90);
            labelHeight.Size = new Size(70, 20);
            labelHeight.Text = "&Height:";
            numericUpDownHeight.Location = new Point(88, 88);
            numericUpDownHeight.Size = new Size(90, 23);
            numericUpDownHeight.Minimum = 16;
            numericUpDownHeight.Maximum = 20000;

            labelPixels.Location = new Point(184, 90);
            labelPixels.Size = new Size(60, 20);
            labelPixels.Text = "pixels";

            buttonOK.Location = new Point(132, 128);
            buttonOK.Size = new Size(75, 26);
            buttonOK.Text = "OK";
            buttonOK.UseVisualStyleBackColor = true;
            buttonOK.DialogResult = DialogResult.OK;

            buttonCancel.Location = new Point(213, 128);
            buttonCancel.Size = new Size(75, 26);
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.DialogResult = DialogResult.Cancel;

            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            ClientSize = new Size(300, 166);
            Controls.AddRange(new Control[] { labelInstructions, labelWidth, numericUpDownWidth, labelHeight, numericUpDownHeight, labelPixels, buttonOK, buttonCancel });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "DialogCustomDimensions";
            Text = "Custom Size";
            ((System.ComponentModel.ISupportInitialize)numericUpDownWidth).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDownHeight).EndInit();
            ResumeLayout(false);
        }
    }
}
