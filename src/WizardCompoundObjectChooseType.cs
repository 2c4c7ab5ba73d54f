/*
 * Wizard page that lets the user pick the compound object type (document, monograph, picture cube
 * or postcard) and whether to import from a tab-delimited file. LoadSettings selects the radio
 * buttons from the batch's stored values, and SaveSettings writes the choices back.
 */
using System;
using System.Windows.Forms;

using SOLRINOR.Resources;

namespace SOLRINOR
{
	public partial class WizardCompoundObjectChooseType : WizardTemplate
	{
		cdmBatchAddWizardSingleCompoundObject p_batchAddWiz;

		/// <summary>
		/// Constructor
		/// </summary>
		public WizardCompoundObjectChooseType(cdmBatchAddWizardBaseClass batch)
			:
			base(batch)
		{
			//Apply the current font (remove if using a custom font)
			System.Drawing.Font ff = System.Drawing.SystemFonts.MessageBoxFont;
			this.Font = new System.Drawing.Font(ff.Name,
				ff.SizeInPoints, ff.Style);

			InitializeComponent();
			// The cast throws InvalidCastException unless the batch is a
			// cdmBatchAddWizardSingleCompoundObject.
			p_batchAddWiz = (cdmBatchAddWizardSingleCompoundObject)batch;
			SetDialogTitle(batch.WizardName, ApplicationStrings.ChooseTypeTitle);
		}

		protected override bool SaveSettings()
		{
			// If none of the four type buttons is checked, CompoundObjectType keeps its previous
			// value.
			if (radioButtonDocument.Checked)
			{
				p_batchAddWiz.CompoundObjectType = cdmCompoundObject.CompoundObjectType.Document;
			}
			else if (radioButtonMonograph.Checked)
			{
				p_batchAddWiz.CompoundObjectType = cdmCompoundObject.CompoundObjectType.Monograph;
			}
			else if (radioButtonPictureCube.Checked)
			{
				p_batchAddWiz.CompoundObjectType = cdmCompoundObject.CompoundObjectType.PictureCube;
			}
			else if (radioButtonPostcard.Checked)
			{
				p_batchAddWiz.CompoundObjectType = cdmCompoundObject.CompoundObjectType.Postcard;
			}

			if (radioButtonTabDelimitedYes.Checked)
			{
				p_batchAddWiz.ImportUsingAscii = true;
			}
			else
			{
				// Without a tab-delimited file, items are imported as objects, so ObjectType is
				// forced to Object here.
				p_batchAddWiz.ImportUsingAscii = false;
				p_batchAddWiz.ObjectType = cdmBatchAddWizardBaseClass.EnumObjectType.Object;
			}
			
			return true;
		}

		protected override void LoadSettings()
		{
			switch (p_batchAddWiz.CompoundObjectType)
			{
				case cdmCompoundObject.CompoundObjectType.Document:
					radioButtonDocument.Checked = true;
					break;
				case cdmCompoundObject.CompoundObjectType.Monograph:
					radioButtonMonograph.Checked = true;
					break;
				case cdmCompoundObject.CompoundObjectType.PictureCube:
					radioButtonPictureCube.Checked = true;
					break;
				case cdmCompoundObject.CompoundObjectType.Postcard:
					radioButtonPostcard.Checked = true;
					break;
				// Any other stored type falls back to Document, so one type button is always
				// checked after loading.
				default:
					radioButtonDocument.Checked = true;
					break;
			}
			// Exactly one of the yes/no buttons is checked here, so SaveSettings reads a defined
			// choice.
			if (p_batchAddWiz.ImportUsingAscii)
			{
				radioButtonTabDelimitedYes.Checked = true;
			}
			else
			{
				radioButtonTabDelimitedNo.Checked = true;
			}
		}

		private void WizardCompoundObjectChooseType_Load(object sender, EventArgs e)
		{
			panelWizard.Location = MainTextPanelLocation;
			panelWizard.Size = MainTextPanelSize;
		}
		
	}
}
