/*
 * Lets the user review and change the list of thumbnail maps, each tying a thumbnail image file
 * and a media type to a set of file extensions, plus the auto-generate setting. The constructor
 * copies the profile's maps into a working list, and loadSettings rebuilds the grid from that list
 * after every change. Add and Edit open DialogThumbnailMapperEdit and reject an extension already
 * used by another map. Delete refuses default maps. Nothing reaches the profile until OK writes
 * the checkbox and the whole list back, so Cancel discards every change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CaldaLix;

namespace SOLRINOR
{
	public class DialogThumbnailMapper : System.Windows.Forms.Form
	{
		#region General Codes

		/// <summary>
		/// Working copy of the profile's maps. Grid row Tags are indexes into this list, so any
		/// insert or removal must be followed by loadSettings to renumber them.
		/// </summary>
		private System.Collections.Generic.List<cdmThumbnailMapper.Map> ThumbMap;

		public DialogThumbnailMapper()
		{
            Font systemFont = SystemFonts.MessageBoxFont;
            Font = new Font(systemFont.Name, systemFont.SizeInPoints, systemFont.Style); 

			InitializeComponent();
			cdmThumbnailMapper result = cdmProfile.Instance.ThumbnailMapper;
			// A new list is built, so adding and removing maps here leaves the profile's
			// ThumbnailMaps untouched until OK.
			ThumbMap = new System.Collections.Generic.List<cdmThumbnailMapper.Map>(result.ThumbnailMaps);
			loadSettings(false);
		}

		/// <summary>
		/// Rebuilds every grid row from ThumbMap in list order. With justThumbnails false it also
		/// reloads the checkbox from the profile. The click handlers pass true, so an unsaved
		/// checkbox change survives a refresh.
		/// </summary>
		private void loadSettings(bool justThumbnails)
		{
			// Images from the previous fill are disposed before the rows are cleared, because
			// Image.FromFile keeps its source file open until the image is disposed.
			foreach (System.Windows.Forms.DataGridViewRow oldRow in dataGridViewThumbnailMapper.Rows)
			{
				System.Drawing.Image oldImage = oldRow.Cells[0].Value as System.Drawing.Image;
				if (oldImage != null)
				{
					oldImage.Dispose();
				}
			}
			dataGridViewThumbnailMapper.Rows.Clear();
			System.Windows.Forms.DataGridViewRow item;
			int rowNum;

			int count = 0;
			if (!justThumbnails)
			{
				checkBoxAutoGenerate.Checked = cdmProfile.Instance.ThumbnailMapper.AutoGenerate;
			}
			foreach (cdmThumbnailMapper.Map map in ThumbMap)
			{
				rowNum = dataGridViewThumbnailMapper.Rows.Add();
				item = dataGridViewThumbnailMapper.Rows[rowNum];
				// Image.FromFile throws if the thumbnail file is missing or is not a readable
				// image; the row is then shown without a thumbnail.
				try
				{
					item.Cells[0].Value = System.Drawing.Image.FromFile(map.FileName);
				}
				catch (System.IO.IOException)
				{
					item.Cells[0].Value = null;
				}
				catch (OutOfMemoryException)
				{
					item.Cells[0].Value = null;
				}
				item.Cells[1].Value = map.FileType;
				// Extensions are appended with no separator, so ".jpg" and ".jpeg" show as
				// ".jpg.jpeg". The first += works on a null cell value.
				foreach (string ext in map.Extension)
				{
					item.Cells[2].Value += ext;
				}
				// Tag holds the map's index in ThumbMap, which Edit and Delete use to find the map
				// behind the selected row.
				item.Tag = count;
				count++;
			}
		}

		#endregion

		#region Event Handlers

		private void buttonAdd_Click (object sender , System.EventArgs e)
		{
			DialogThumbnailMapperEdit ThumbMapEdit = new DialogThumbnailMapperEdit();
			System.Windows.Forms.DialogResult result = ThumbMapEdit.ShowDialog (this);
			if (System.Windows.Forms.DialogResult.OK == result)
			{
				//make sure the extension is not already mapped.
				foreach (cdmThumbnailMapper.Map map in ThumbMap)
				{
					foreach (string current in map.Extension)
					{
                        foreach (string newExtension in ThumbMapEdit.CurrentMap.Extension)
						{
							// String == is an exact, case-sensitive match, so ".JPG" and ".jpg"
							// count as different extensions.
							if (current == newExtension)
							{
								SOLRINORMessageBox.ShowError (
									string.Format ("{0} extension is already mapped. You must first " +
									"remove the extension before adding a new thumbnail map for the extension." , current)
								);
								return;
							}
						}
					}
				}
				ThumbMap.Add (ThumbMapEdit.CurrentMap);
				loadSettings (true);
			}
			ThumbMapEdit.Dispose();
		}

		/// <summary>
		/// Edits the map whose index is the selected row's Tag and replaces it in place if its
		/// extensions clash with no other map.
		/// </summary>
		private void buttonEdit_Click(object sender , System.EventArgs e)
		{
			System.Windows.Forms.DataGridViewRow row = dataGridViewThumbnailMapper.SelectedRows[0];
			DialogThumbnailMapperEdit ThumbMapEdit = new DialogThumbnailMapperEdit(ThumbMap[(int)row.Tag]);
			System.Windows.Forms.DialogResult result = ThumbMapEdit.ShowDialog (this);
			if(System.Windows.Forms.DialogResult.OK == result)
			{
				//make sure the extension is not already mapped.
				for(int i = 0 ; i < ThumbMap.Count ; i++)
				{
					// The edited map's own slot is skipped, so keeping its current extensions is
					// not reported as a clash.
					if (i != (int) row.Tag)
					{
						cdmThumbnailMapper.Map map = ThumbMap[i];
						foreach (string current in map.Extension)
						{
							foreach (string newExtension in ThumbMapEdit.CurrentMap.Extension)
							{
								if (current == newExtension)
								{
									SOLRINORMessageBox.ShowError (
										string.Format ("{0} extension is already mapped. You must first " +
										"remove the extension before adding a new thumbnail map for the extension." , current)
									);
									return;
								}
							}
						}
					}
				}
				ThumbMap[(int) row.Tag] = ThumbMapEdit.CurrentMap;
				loadSettings (true);
			}
			ThumbMapEdit.Dispose();
		}

		private void buttonDelete_Click (object sender , System.EventArgs e)
		{
			System.Windows.Forms.DataGridViewRow row = dataGridViewThumbnailMapper.SelectedRows[0];
			// Maps the profile reports as default cannot be removed.
			if (cdmProfile.Instance.ThumbnailMapper.IsDefault(ThumbMap[(int)row.Tag]))
			{
				SOLRINORMessageBox.ShowError ("Unable to delete default icon.");
				return;
			}
			// RemoveAt shifts every later map down one index, which is why the rebuild below
			// renumbers the row Tags.
			ThumbMap.RemoveAt ((int) row.Tag);
			loadSettings(true);
		}

		/// <summary>
		/// The only step that reaches the profile: the checkbox value and the full working list, as
		/// an array, go to the profile's ThumbnailMapper.
		/// </summary>
		private void buttonOK_Click(object sender , System.EventArgs e)
		{
			cdmProfile.Instance.ThumbnailMapper.AutoGenerate = checkBoxAutoGenerate.Checked;
			cdmProfile.Instance.ThumbnailMapper.UpdateThumbnails (ThumbMap.ToArray());
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
		}

		#endregion

		/// <summary>
		/// Draws a gray rule beside the label at its vertical middle. For example, with label Top
		/// 20 and Height 14, Y is 27, and the line runs at that height to the group box's right
		/// edge.
		/// </summary>
		private void DialogThumbnailMapper_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Draw line from the middle of the right edge of the "Thumbnail Generation" label to the
			// right edge of the groupbox.
			System.Drawing.Point pt1 = new Point(
				this.labelThumbnailGeneration.Right,
				this.labelThumbnailGeneration.Top + (this.labelThumbnailGeneration.Height/2));
			System.Drawing.Point pt2 = new Point(
				this.groupBoxThumbnailMapper.Right,
				pt1.Y);
			e.Graphics.DrawLine(new Pen(FrameTemplate.GrayTextColor), pt1, pt2);

			e.Graphics.Dispose();
		}

		#region Windows Form Designer generated code

		private IContainer components = null;
		private Button buttonCancel;
		private Button buttonOK;
		private GroupBox groupBoxThumbnailMapper;
		private Label labelThumbnailGeneration;
		private CheckBox checkBoxAutoGenerate;
		private DataGridView dataGridViewThumbnailMapper;
		private Button buttonDelete;
		private Button buttonEdit;
		private Button buttonAdd;
		private DataGridViewImageColumn Thumbnail;
		private DataGridViewTextBoxColumn MediaType;
		private DataGridViewTextBoxColumn FileExtensions;
		private DataGridViewImageColumn dataGridViewImageColumn1;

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
			ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogThumbnailMapper));
			DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.groupBoxThumbnailMapper = new System.Windows.Forms.GroupBox();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonEdit = new System.Windows.Forms.Button();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.dataGridViewThumbnailMapper = new System.Windows.Forms.DataGridView();
			this.Thumbnail = new System.Windows.Forms.DataGridViewImageColumn();
			this.MediaType = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.FileExtensions = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.labelThumbnailGeneration = new System.Windows.Forms.Label();
			this.checkBoxAutoGenerate = new System.Windows.Forms.CheckBox();
			this.dataGridViewImageColumn1 = new System.Windows.Forms.DataGridViewImageColumn();
			this.labelInstructions = new System.Windows.Forms.Label();
			this.labelInstructions2 = new System.Windows.Forms.Label();
			this.groupBoxThumbnailMapper.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewThumbnailMapper)).BeginInit();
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
			// groupBoxThumbnailMapper
			// 
			resources.ApplyResources(this.groupBoxThumbnailMapper, "groupBoxThumbnailMapper");
			this.groupBoxThumbnailMapper.Controls.Add(this.buttonDelete);
			this.groupBoxThumbnailMapper.Controls.Add(this.buttonEdit);
			this.groupBoxThumbnailMapper.Controls.Add(this.buttonAdd);
			this.groupBoxThumbnailMapper.Controls.Add(this.dataGridViewThumbnailMapper);
			this.groupBoxThumbnailMapper.ForeColor = System.Drawing.SystemColors.ActiveCaption;
			this.groupBoxThumbnailMapper.Name = "groupBoxThumbnailMapper";
			this.groupBoxThumbnailMapper.TabStop = false;
			// 
			// buttonDelete
			// 
			resources.ApplyResources(this.buttonDelete, "buttonDelete");
			this.buttonDelete.ForeColor = System.Drawing.SystemColors.ControlText;
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.UseVisualStyleBackColor = true;
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// buttonEdit
			// 
			resources.ApplyResources(this.buttonEdit, "buttonEdit");
			this.buttonEdit.ForeColor = System.Drawing.SystemColors.ControlText;
			this.buttonEdit.Name = "buttonEdit";
			this.buttonEdit.UseVisualStyleBackColor = true;
			this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
			// 
			// buttonAdd
			// 
			resources.ApplyResources(this.buttonAdd, "buttonAdd");
			this.buttonAdd.ForeColor = System.Drawing.SystemColors.ControlText;
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.UseVisualStyleBackColor = true;
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			// 
			// dataGridViewThumbnailMapper
			// 
			this.dataGridViewThumbnailMapper.AllowUserToAddRows = false;
			this.dataGridViewThumbnailMapper.AllowUserToDeleteRows = false;
			resources.ApplyResources(this.dataGridViewThumbnailMapper, "dataGridViewThumbnailMapper");
			this.dataGridViewThumbnailMapper.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridViewThumbnailMapper.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Thumbnail,
            this.MediaType,
            this.FileExtensions});
			dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = SystemColors.Window;
            dataGridViewCellStyle1.Font = new Font("Microsoft Sans Serif", 7.8F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = SystemColors.ActiveCaption;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridViewThumbnailMapper.DefaultCellStyle = dataGridViewCellStyle1;
			this.dataGridViewThumbnailMapper.Name = "dataGridViewThumbnailMapper";
			this.dataGridViewThumbnailMapper.ReadOnly = true;
			this.dataGridViewThumbnailMapper.RowHeadersVisible = false;
			this.dataGridViewThumbnailMapper.RowTemplate.Height = 120;
			this.dataGridViewThumbnailMapper.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			// 
			// Thumbnail
			// 
			resources.ApplyResources(this.Thumbnail, "Thumbnail");
			this.Thumbnail.Name = "Thumbnail";
			this.Thumbnail.ReadOnly = true;
			// 
			// MediaType
			// 
			resources.ApplyResources(this.MediaType, "MediaType");
			this.MediaType.Name = "MediaType";
			this.MediaType.ReadOnly = true;
			// 
			// FileExtensions
			// 
			resources.ApplyResources(this.FileExtensions, "FileExtensions");
			this.FileExtensions.Name = "FileExtensions";
			this.FileExtensions.ReadOnly = true;
			// 
			// labelThumbnailGeneration
			// 
			resources.ApplyResources(this.labelThumbnailGeneration, "labelThumbnailGeneration");
			this.labelThumbnailGeneration.ForeColor = System.Drawing.SystemColors.ActiveCaption;
			this.labelThumbnailGeneration.Name = "labelThumbnailGeneration";
			// 
			// checkBoxAutoGenerate
			// 
			resources.ApplyResources(this.checkBoxAutoGenerate, "checkBoxAutoGenerate");
			this.checkBoxAutoGenerate.Name = "checkBoxAutoGenerate";
			this.checkBoxAutoGenerate.UseVisualStyleBackColor = true;
			// 
			// dataGridViewImageColumn1
			// 
			resources.ApplyResources(this.dataGridViewImageColumn1, "dataGridViewImageColumn1");
			this.dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
			// 
			// labelInstructions
			// 
			resources.ApplyResources(this.labelInstructions, "labelInstructions");
			this.labelInstructions.Name = "labelInstructions";
			// 
			// labelInstructions2
			// 
			resources.ApplyResources(this.labelInstructions2, "labelInstructions2");
			this.labelInstructions2.Name = "labelInstructions2";
			// 
			// DialogThumbnailMapper
			// 
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.labelInstructions2);
			this.Controls.Add(this.labelInstructions);
			this.Controls.Add(this.checkBoxAutoGenerate);
			this.Controls.Add(this.labelThumbnailGeneration);
			this.Controls.Add(this.groupBoxThumbnailMapper);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DialogThumbnailMapper";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.DialogThumbnailMapper_Paint);
			this.groupBoxThumbnailMapper.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewThumbnailMapper)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

        private Label labelInstructions;
        private Label labelInstructions2;
	}
}
