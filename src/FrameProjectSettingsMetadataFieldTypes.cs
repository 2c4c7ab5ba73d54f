/*
 * Shows the metadata fields of the current profile's collection, grouped by field type. The
 * constructor fills a sorted, drop-down-only combo with the nine entries of fieldTypes and
 * preselects Searchable, which raises the selection handler and fills the list on first display.
 * Each selection takes the type number stored in the chosen item, fetches that type's fields,
 * shows the matching description and lists the field names. The Paint handler draws a frame from
 * the combo's vertical midpoint down.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SOLRINOR {
	public class FrameProjectSettingsMetadataFieldTypes : FrameTemplate {

		/// <summary>
		/// Combo item that contains the field type name and index.
		/// </summary>
		private struct ItemUnitType {
			/// <summary>
			/// Type number that the selection switch matches against; it stays with the item, so
			/// sorting the combo does not change which type an entry selects.
			/// </summary>
			public int index;
			private string p_item;

			public ItemUnitType(string s, int i) {
				this.p_item = s;
				this.index = i;
			}

			/// <summary>
			/// The combo displays this text and, because Sorted is set, orders its entries by it.
			/// </summary>
			public override string ToString() {
				return this.p_item;
			}
		}

		/// <summary>
		/// Field type list
		/// </summary>
		static ItemUnitType[] fieldTypes = {
			new ItemUnitType("Administrative",1),
			new ItemUnitType("Controlled Vocabulary",2),
			new ItemUnitType("Date",3),
			new ItemUnitType("Full Text",4),
			new ItemUnitType("Hidden",5),
			new ItemUnitType("Read Only",6),
			new ItemUnitType("Required",7),
			new ItemUnitType("Searchable",8),
			new ItemUnitType("Text",9)
		};

		#region Designer
		private System.ComponentModel.IContainer components = null;
		private Label labelTitle;
		private ComboBox comboBoxFieldTypes;
		private Label labelInstructions;
		private GroupBox groupBoxFieldTypeDescription;
		private ListBox listBoxFields;
		private Label labelFieldDescription;
		/// <summary>
		/// These constants are the case labels in the selection switch and must equal the numbers
		/// given in fieldTypes; an unmatched number leaves the field list unchanged.
		/// </summary>
		private const int AdministrativeIndex = 1;
		private const int ControlledVocabularyIndex = 2;
		private const int DateIndex = 3;
		private const int FullTextIndex = 4;
		private const int HiddenIndex = 5;
		private const int ReadOnlyIndex = 6;
		private const int RequiredIndex = 7;
		private const int SearchableIndex = 8;
		private const int TextIndex = 9;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrameProjectSettingsMetadataFieldTypes));
			this.labelTitle = new System.Windows.Forms.Label();
			this.comboBoxFieldTypes = new System.Windows.Forms.ComboBox();
			this.labelInstructions = new System.Windows.Forms.Label();
			this.groupBoxFieldTypeDescription = new System.Windows.Forms.GroupBox();
			this.labelFieldDescription = new System.Windows.Forms.Label();
			this.listBoxFields = new System.Windows.Forms.ListBox();
			this.groupBoxFieldTypeDescription.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelTitle
			// 
			resources.ApplyResources(this.labelTitle, "labelTitle");
			this.labelTitle.Name = "labelTitle";
			// 
			// comboBoxFieldTypes
			// 
			this.comboBoxFieldTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxFieldTypes.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxFieldTypes, "comboBoxFieldTypes");
			this.comboBoxFieldTypes.Name = "comboBoxFieldTypes";
			this.comboBoxFieldTypes.Sorted = true;
			this.comboBoxFieldTypes.SelectedIndexChanged += new System.EventHandler(this.comboBoxFieldTypes_SelectedIndexChanged);
			// 
			// labelInstructions
			// 
			resources.ApplyResources(this.labelInstructions, "labelInstructions");
			this.labelInstructions.Name = "labelInstructions";
			// 
			// groupBoxFieldTypeDescription
			// 
			resources.ApplyResources(this.groupBoxFieldTypeDescription, "groupBoxFieldTypeDescription");
			this.groupBoxFieldTypeDescription.Controls.Add(this.labelFieldDescription);
			this.groupBoxFieldTypeDescription.Name = "groupBoxFieldTypeDescription";
			this.groupBoxFieldTypeDescription.TabStop = false;
			// 
			// labelFieldDescription
			// 
			resources.ApplyResources(this.labelFieldDescription, "labelFieldDescription");
			this.labelFieldDescription.Name = "labelFieldDescription";
			// 
			// listBoxFields
			// 
			resources.ApplyResources(this.listBoxFields, "listBoxFields");
			this.listBoxFields.FormattingEnabled = true;
			this.listBoxFields.Name = "listBoxFields";
			// 
			// FrameProjectSettingsMetadataFieldTypes
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.listBoxFields);
			this.Controls.Add(this.groupBoxFieldTypeDescription);
			this.Controls.Add(this.labelInstructions);
			this.Controls.Add(this.comboBoxFieldTypes);
			this.Controls.Add(this.labelTitle);
			this.Name = "FrameProjectSettingsMetadataFieldTypes";
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.FrameProjectSettingsMetadataFieldTypes_Paint);
			this.groupBoxFieldTypeDescription.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion Designer

		/// <summary>
		/// Constructor
		/// </summary>
		public FrameProjectSettingsMetadataFieldTypes() {
			Font f = SystemFonts.MessageBoxFont;
			// Builds the frame font from the system message box font's name, point size and style;
			// the title later uses the same face two points larger and bold.
			this.Font = new Font(f.Name, f.SizeInPoints, f.Style);
			// Must run before the combo is filled, since it creates the controls and attaches the
			// selection handler that the preselection below relies on.
			this.InitializeComponent();

			this.labelInstructions.ForeColor = GrayTextColor;
			this.labelTitle.Text = String.Format(Resources.ApplicationStrings.ProjectSettingsFrameMetadataFieldTypes, cdmProfile.Instance.ProfileNameWithEscapedAmpersand);
			this.labelTitle.Font = new Font(f.Name, f.SizeInPoints + 2, FontStyle.Bold);

			// Sorted reorders entries by name, but the names are already alphabetical, so position
			// 7 (SearchableIndex - 1) still holds Searchable.
			foreach(ItemUnitType item in fieldTypes) {
				this.comboBoxFieldTypes.Items.Add(item);
			}
			// combobox positions are zero based, type indexes start at one
			this.comboBoxFieldTypes.SelectedIndex = SearchableIndex - 1;
		}

		/// <summary>
		/// Paint metadata field types frame
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FrameProjectSettingsMetadataFieldTypes_Paint(object sender, PaintEventArgs e) {
			Pen darkBluePen = new Pen(GrayTextColor);
			darkBluePen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;

			// The frame starts at the title's left edge and the combo's midline, keeps equal side
			// margins and stops 15 pixels above the bottom; e.g. Left 10, Width 400, combo Top 40,
			// Height 20 gives x 10, y 50, width 380, height Height - 65.
			Rectangle rect = new Rectangle(this.labelTitle.Left,
				this.comboBoxFieldTypes.Top + this.comboBoxFieldTypes.Height / 2,
				this.Width - (this.labelTitle.Left * 2),
				this.Height - (this.comboBoxFieldTypes.Top + this.comboBoxFieldTypes.Height / 2 + 15));
			e.Graphics.DrawRectangle(darkBluePen, rect);

			// A new pen is created on every paint, so it is released here each time.
			darkBluePen.Dispose();
		}

		/// <summary>
		/// Handle index changed event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void comboBoxFieldTypes_SelectedIndexChanged(object sender, System.EventArgs e) {
			cdmMetadata[] fields = null;
			// Reads the type number from the selected item rather than the combo position.
			int selectedIndex = ((ItemUnitType)this.comboBoxFieldTypes.SelectedItem).index;

			// type index is stored in the selected item
			switch (selectedIndex) {
				case SearchableIndex:
					fields = cdmProfile.Instance.Collection.GetMetadataFields(cdmMetadata.MetadataTypes.Searchable);
					this.labelFieldDescription.Text = Resources.ApplicationStrings.SearchableDescription;
					break;
				case AdministrativeIndex:
					fields = cdmProfile.Instance.Collection.GetMetadataFields(cdmMetadata.MetadataTypes.Administrative);
					this.labelFieldDescription.Text = Resources.ApplicationStrings.AdministrativeDescription;
					break;
				case HiddenIndex:
					fields = cdmProfile.Instance.Collection.GetMetadataFields(cdmMetadata.MetadataTypes.Hidden);
					this.labelFieldDescription.Text = Resources.ApplicationStrings.HiddenDescription;
					break;
				case DateIndex:
					fields = cdmProfile.Instance.Collection.GetMetadataFields(cdmMetadata.MetadataTypes.Date);
					this.labelFieldDescription.Text = Resources.ApplicationStrings.DateDescription;
					break;
				case ReadOnlyIndex:
					fields = cdmProfile.Instance.Collection.GetMetadataFields(cdmMetadata.MetadataTypes.ReadOnly);
					this.labelFieldDescription.Text = Resources.ApplicationStrings.ReadOnlyDescription;
					break;
				case TextIndex:
					fields = cdmProfile.Instance.Collection.GetMetadataFields(cdmMetadata.MetadataTypes.Text);
					this.labelFieldDescription.Text = Resources.ApplicationStrings.TextDescription;
					break;
				case ControlledVocabularyIndex:
					fields = cdmProfile.Instance.Collection.GetMetadataFields(cdmMetadata.MetadataTypes.ControlledVocabulary);
					this.labelFieldDescription.Text = Resources.ApplicationStrings.ControlledVocabularyDescription;
					break;
				case RequiredIndex:
					fields = cdmProfile.Instance.Collection.GetMetadataFields(cdmMetadata.MetadataTypes.Required);
					this.labelFieldDescription.Text = Resources.ApplicationStrings.RequiredDescription;
					break;
				case FullTextIndex:
					fields = cdmProfile.Instance.Collection.GetMetadataFields(cdmMetadata.MetadataTypes.FullText);
					this.labelFieldDescription.Text = Resources.ApplicationStrings.FullTextDescription;
					break;
			}

			// Returning before the list is cleared keeps the previous names visible when no case
			// matched.
			if(fields == null) {
				return;
			}

			this.listBoxFields.Items.Clear();
			foreach(cdmMetadata item in fields) {
				// Fields whose nickname is "dmimage" are left out; the others are listed by
				// FieldName in the order the collection returns them.
				if ("dmimage" != item.NickName) {
					this.listBoxFields.Items.Add(item.FieldName);
				}
			}
		}
	}
}
