using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SOLRINOR
{
    public class DialogAdvancedJPEG2000Settings : Form
    {
        private IContainer components;
        private Button buttonCancel;
        private Button buttonOK;
        private Label labelLevels;
        private Label labelLayers;
        private Label labelTileSize;
        private Label labelInstructions;
        private ComboBox comboBoxLevels;
        private ComboBox comboBoxLayers;
        private ComboBox comboBoxTileSize;

        public DialogAdvancedJPEG2000Settings()
        {
            Font f = SystemFonts.MessageBoxFont;
            this.Font = new Font(f.Name, f.SizeInPoints, f.Style );
            InitializeComponent();
            loadSettings();
        }

        private void loadSettings()
        {
            cdmDerivativeImageSettings settings = cdmProfile.Instance.DerivativeImageSettings;
            uint tileSize = settings.TileHeight;

            uint levels = settings.Levels;

            uint layers = (uint)settings.Layers; 

            if( 0 == levels )
                comboBoxLevels.SelectedIndex = 0;
            else
                comboBoxLevels.SelectedItem = levels.ToString();

            comboBoxLayers.SelectedItem = layers.ToString();
            if ( null == comboBoxLayers.SelectedItem )
                comboBoxLayers.SelectedItem = "20";

            if( 512 == tileSize )
                comboBoxTileSize.SelectedIndex = 0;
            else if( 2048 == tileSize )
                comboBoxTileSize.SelectedIndex = 2;
            else
                comboBoxTileSize.SelectedIndex = 1;
        }

        private bool saveSettings()
        {
            cdmDerivativeImageSettings settings = cdmProfile.Instance.DerivativeImageSettings;

            if ( 0 == comboBoxLevels.SelectedIndex )
                settings.Levels = 0;
            else
                settings.Levels = Convert.ToUInt32(comboBoxLevels.SelectedItem);

            settings.Layers = Convert.ToUInt32(comboBoxLayers.SelectedItem);

            if ( 0 == comboBoxTileSize.SelectedIndex )
            {
                settings.TileWidth = 512;
                settings.TileHeight = 512;
            }
            else if( 2 == comboBoxTileSize.SelectedIndex )
            {
                settings.TileWidth = 2048;
                settings.TileHeight = 2048;
            }
            else
            {
                settings.TileWidth = 1024;
                settings.TileHeight = 1024;
            }
          
            return true;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if( !saveSettings() ) DialogResult = DialogResult.Cancel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogAdvancedJPEG2000Settings));
            this.buttonCancel = new Button();
            this.buttonOK = new Button();
            this.labelLevels = new Label();
            this.labelLayers = new Label();
            this.labelTileSize = new Label();
            this.labelInstructions = new Label();
            this.comboBoxLevels = new ComboBox();
            this.comboBoxLayers = new ComboBox();
            this.comboBoxTileSize = new ComboBox();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            // 
            // labelLevels
            // 
            resources.ApplyResources(this.labelLevels, "labelLevels");
            this.labelLevels.Name = "labelLevels";
            // 
            // labelLayers
            // 
            resources.ApplyResources(this.labelLayers, "labelLayers");
            this.labelLayers.Name = "labelLayers";
            // 
            // labelTileSize
            // 
            resources.ApplyResources(this.labelTileSize, "labelTileSize");
            this.labelTileSize.Name = "labelTileSize";
            // 
            // labelInstructions
            // 
            resources.ApplyResources(this.labelInstructions, "labelInstructions");
            this.labelInstructions.Name = "labelInstructions";
            // 
            // comboBoxLevels
            // 
            this.comboBoxLevels.FormattingEnabled = true;
            this.comboBoxLevels.Items.AddRange(new object[] {
                resources.GetString("comboBoxLevels.Items"),
                resources.GetString("comboBoxLevels.Items1"),
                resources.GetString("comboBoxLevels.Items2"),
                resources.GetString("comboBoxLevels.Items3"),
                resources.GetString("comboBoxLevels.Items4"),
                resources.GetString("comboBoxLevels.Items5"),
                resources.GetString("comboBoxLevels.Items6"),
                resources.GetString("comboBoxLevels.Items7")});
            resources.ApplyResources(this.comboBoxLevels, "comboBoxLevels");
            this.comboBoxLevels.Name = "comboBoxLevels";
            // 
            // comboBoxLayers
            // 
            this.comboBoxLayers.FormattingEnabled = true;
            this.comboBoxLayers.Items.AddRange(new object[] {
                resources.GetString("comboBoxLayers.Items"),
                resources.GetString("comboBoxLayers.Items1"),
                resources.GetString("comboBoxLayers.Items2"),
                resources.GetString("comboBoxLayers.Items3"),
                resources.GetString("comboBoxLayers.Items4"),
                resources.GetString("comboBoxLayers.Items5"),
                resources.GetString("comboBoxLayers.Items6"),
                resources.GetString("comboBoxLayers.Items7"),
                resources.GetString("comboBoxLayers.Items8"),
                resources.GetString("comboBoxLayers.Items9"),
                resources.GetString("comboBoxLayers.Items10"),
                resources.GetString("comboBoxLayers.Items11"),
                resources.GetString("comboBoxLayers.Items12"),
                resources.GetString("comboBoxLayers.Items13"),
                resources.GetString("comboBoxLayers.Items14"),
                resources.GetString("comboBoxLayers.Items15"),
                resources.GetString("comboBoxLayers.Items16"),
                resources.GetString("comboBoxLayers.Items17"),
                resources.GetString("comboBoxLayers.Items18"),
                resources.GetString("comboBoxLayers.Items19"),
                resources.GetString("comboBoxLayers.Items20")});
            resources.ApplyResources(this.comboBoxLayers, "comboBoxLayers");
            this.comboBoxLayers.Name = "comboBoxLayers";
            // 
            // comboBoxTileSize
            // 
            this.comboBoxTileSize.FormattingEnabled = true;
            this.comboBoxTileSize.Items.AddRange(new object[] {
                resources.GetString("comboBoxTileSize.Items"),
                resources.GetString("comboBoxTileSize.Items1"),
                resources.GetString("comboBoxTileSize.Items2")});
            resources.ApplyResources(this.comboBoxTileSize, "comboBoxTileSize");
            this.comboBoxTileSize.Name = "comboBoxTileSize";
            // 
            // DialogAdvancedJPEG2000Settings
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.comboBoxTileSize);
            this.Controls.Add(this.comboBoxLayers);
            this.Controls.Add(this.comboBoxLevels);
            this.Controls.Add(this.labelInstructions);
            this.Controls.Add(this.labelTileSize);
            this.Controls.Add(this.labelLayers);
            this.Controls.Add(this.labelLevels);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogAdvancedJPEG2000Settings";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
