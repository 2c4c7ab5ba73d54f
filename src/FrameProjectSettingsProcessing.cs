/*
 * Lets the user choose whether PDFs are converted, at which print quality and with which page
 * naming, and whether finding aids use the default XSL or a custom file. The constructor fills the
 * controls from the shared cdmProfile instance and then sets which controls are enabled. Every
 * radio button change repeats that enabling step. SaveSettings writes the choices back to the same
 * profile. It returns false after showing an error, and ConvertPDF has already been written by
 * then.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using OCLC.PDFWrapper;

namespace SOLRINOR
{
	public partial class FrameProjectSettingsProcessing : FrameTemplate
	{
		public FrameProjectSettingsProcessing()
		{
			// The frame font comes from the system message box font and is set before
			// InitializeComponent, so the designer controls pick it up.
			Font defaultFont = SystemFonts.MessageBoxFont;
			this.Font = new Font(defaultFont.Name, defaultFont.SizeInPoints, defaultFont.Style);

			InitializeComponent();

            labelTitle.Text = String.Format(global::SOLRINOR.Resources.ApplicationStrings.ProjectSettingsFrameProcessing, cdmProfile.Instance.ProfileNameWithEscapedAmpersand);
			labelTitle.Font = new Font(defaultFont.Name, defaultFont.SizeInPoints+2, FontStyle.Bold);

            // The explicit setRadioButtonStates call is needed. If loadSettings checks a button
            // that was already checked by default, no CheckedChanged event fires, and the enabled
            // states would never be set.
            loadSettings();
            setRadioButtonStates();
		}

        /// <summary>
        /// Both groups are recomputed from the current Checked values on each call, so the result
        /// does not depend on which button changed or in what order.
        /// </summary>
        private void setRadioButtonStates()
        {
            if (radioButtonPDFConvert.Checked)
            {
                buttonPDFPageNaming.Enabled = true;
            }
            else
            {
                buttonPDFPageNaming.Enabled = false;
            }

            if (radioButtonCustomXSL.Checked)
            {
                textBoxCustomXSL.Enabled = true;
                buttonBrowse.Enabled = true;
            }
            else
            {
                textBoxCustomXSL.Enabled = false;
                buttonBrowse.Enabled = false;
            }
        }
        
        private void loadSettings()
        {
            cdmProfile profile = cdmProfile.Instance;

            if (profile.ConvertPDF)
            {
                radioButtonPDFConvert.Checked = true;
            }
            else
            {
                radioButtonPDFNoConvert.Checked = true;
            }

            if (profile.FindingAidsUseDefaultXSL)
            {
                radioButtonUseDefaultXSL.Checked = true;
            }
            else
            {
                radioButtonCustomXSL.Checked = true;
            }
            
            // Index and enum value are treated as the same number. This holds only while the
            // PDFPrintQuality values run 0, 1, 2 and so on in order. With that layout, a stored
            // PDFQuality of 2 selects the third item.
            comboBoxPrintQuality.DataSource = Enum.GetValues(typeof(PDFPrintQuality));
            comboBoxPrintQuality.SelectedIndex = (int)profile.PDFQuality;

            textBoxCustomXSL.Text = profile.FindingAidsCustomXML;
        }

        /// <summary>
        /// Returns true once every setting has been written to the profile. Returns false after an
        /// error message, and the caller must then keep the frame open.
        /// </summary>
        public bool SaveSettings()
        {
            cdmProfile profile = cdmProfile.Instance;

            if (radioButtonPDFConvert.Checked)
            {
                profile.ConvertPDF = true;
            }
            else
            {
                profile.ConvertPDF = false;
            }

            if (radioButtonUseDefaultXSL.Checked)
            {
                profile.FindingAidsUseDefaultXSL = true;
            }
            else
            {
                // A custom XSL must be a non-empty path to an existing file. An empty box fails
                // here, and a path that does not exist fails on the next check, before any
                // finding-aid setting is changed.
                if (String.IsNullOrEmpty(textBoxCustomXSL.Text))
                {
                    SOLRINORMessageBox.ShowError(global::SOLRINOR.Resources.ErrorMessages.FileNotSpecified);
                    return false;
                }
                else if (!File.Exists(textBoxCustomXSL.Text))
                {
                    SOLRINORMessageBox.ShowError(String.Format(global::SOLRINOR.Resources.ErrorMessages.FileNotFound, textBoxCustomXSL.Text));
                    return false;
                }

                profile.FindingAidsUseDefaultXSL = false;
                profile.FindingAidsCustomXML = textBoxCustomXSL.Text;
            }

            // Casting an int to an enum never throws, so this catch only covers exceptions raised
            // by the profile's PDFQuality setter.
            try
            {
                profile.PDFQuality = (PDFPrintQuality)comboBoxPrintQuality.SelectedIndex;
            }
            catch (Exception e)
            {
                SOLRINORMessageBox.ShowError(e.Message);
                return false;
            }

            return true;
        }

        private void FrameProjectSettingsProcessing_Load(object sender, EventArgs e)
        {
            labelInstructions.ForeColor = GrayTextColor;
            labelPDFSection.ForeColor = BlueTextColor;
            labelFindingAidsSection.ForeColor = BlueTextColor;

            labelPDFInstructions.ForeColor = GrayTextColor;
            labelFindingAidInstructions.ForeColor = GrayTextColor;
        }

        private void FrameProjectSettingsProcessing_Paint(object sender, PaintEventArgs e)
        {
            Pen pen = new Pen(GrayTextColor);
            pen.DashStyle = DashStyle.Solid;
            // The line runs at the label's vertical middle, from its right edge to 15 pixels short
            // of the frame's right edge. For example, a label with Top 10 and Height 20 gives y =
            // 20.
            Point p1 = new Point(labelFindingAidsSection.Right, labelFindingAidsSection.Top + labelFindingAidsSection.Height / 2);
            Point p2 = new Point(this.Right-15, p1.Y);
            e.Graphics.DrawLine(pen, p1, p2);
            pen.Dispose();
        }

        private void panelPDFConversion_Paint(object sender, PaintEventArgs e)
        {
            Pen pen = new Pen(GrayTextColor);
            pen.DashStyle = DashStyle.Solid;
            // labelPDFSection is a child of the panel, so p1 is in panel coordinates, while
            // this.Right is the frame's own right edge.
            Point p1 = new Point(labelPDFSection.Right, labelPDFSection.Top + labelPDFSection.Height / 2);
            Point p2 = new Point(this.Right - 15, p1.Y);
            e.Graphics.DrawLine(pen, p1, p2);
            pen.Dispose();
        }

        private void buttonPDFPageNaming_Click(object sender, EventArgs e)
        {
            DialogPDfDocumentPageNaming dialog = new DialogPDfDocumentPageNaming();
            dialog.ShowDialog(this);
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            // The dialog starts at the current path, and the text box only changes when the user
            // confirms with OK.
            openFileDialog1.FileName = textBoxCustomXSL.Text;
            DialogResult result = openFileDialog1.ShowDialog(this);

            if (DialogResult.OK == result)
            {
                textBoxCustomXSL.Text = openFileDialog1.FileName;
            }
        }

        /// <summary>
        /// Changing the selection fires CheckedChanged on both buttons of a pair, so the enabling
        /// step runs twice per change.
        /// </summary>
        private void radioButtonPDFNoConvert_CheckedChanged(object sender, EventArgs e)
        {
            setRadioButtonStates();
        }

        private void radioButtonPDFConvert_CheckedChanged(object sender, EventArgs e)
        {
            setRadioButtonStates();
        }

        private void radioButtonUseDefaultXSL_CheckedChanged(object sender, EventArgs e)
        {
            setRadioButtonStates();
        }

        private void radioButtonCustomXSL_CheckedChanged(object sender, EventArgs e)
        {
            setRadioButtonStates();
        }
	}
}
