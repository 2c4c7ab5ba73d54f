/*
 * A modal form that collects the settings for one image right of three kinds (watermark, brand or
 * band) and saves it through cdmImageRightsFactory. The constructor fills the band background
 * color list and loads defaults with the watermark group active. LoadImageRight, used for editing,
 * copies an existing right into the controls and stores it in ImageRightToEdit. That stored right
 * makes buttonOK_Click take the edit path instead of the add path. The radio buttons decide which
 * group box is enabled and which text boxes TypeOfRight, ImageRightsName and Filename read. Every
 * edit handler sets DidSettingsChange, which the edit path checks before doing any work.
 */
using System;
using System.IO;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;
using SOLRINOR.ImageRights;

namespace SOLRINOR
{
  /// <summary>
  /// Dialog used to add a new image right or edit an existing one.
  /// </summary>
  public class DialogImageRightsEdit : System.Windows.Forms.Form
  {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label labelInstructions;
    private System.Windows.Forms.GroupBox groupBoxBrand;
    private System.Windows.Forms.GroupBox groupBoxBand;
    private System.Windows.Forms.OpenFileDialog openFileDialog1;
    private System.Windows.Forms.Label labelDoesNotDisplay3;
    private System.Windows.Forms.TextBox textBoxBandName;
    private System.Windows.Forms.Label labelBandName;
    private System.Windows.Forms.Label labelBandColor;
    private System.Windows.Forms.Label labelBandText;
    private System.Windows.Forms.Label labelBandHeight;
    private System.Windows.Forms.Label labelPixels;
    private System.Windows.Forms.TextBox textBoxBandHeight;
    private System.Windows.Forms.CheckBox checkBoxAutoAdjustFontSize;
    private System.Windows.Forms.ColorDialog colorDialog1;
    private System.Windows.Forms.RichTextBox richTextBoxBandText;
    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.Button buttonOK;
    private System.Windows.Forms.Button buttonBrandBrowse;
    private System.Windows.Forms.Label labelDoesNotDisplay2;
    private System.Windows.Forms.TextBox textBoxBrandImageFile;
    private System.Windows.Forms.TextBox textBoxBrandName;
    private System.Windows.Forms.Label labelBrandImageFile;
    private System.Windows.Forms.Label labelBrandName;
    private System.Windows.Forms.RadioButton radioButtonBand;
    private System.Windows.Forms.RadioButton radioButtonWatermark;
    private System.Windows.Forms.GroupBox groupBoxWatermark;
    private System.Windows.Forms.Button buttonWatermarkBrowse;
    private System.Windows.Forms.Label labelDoesNotDisplay;
    private System.Windows.Forms.TrackBar trackBarWatermarkOpacity;
    private System.Windows.Forms.TextBox textBoxWatermarkImageFile;
    private System.Windows.Forms.TextBox textBoxWatermarkOpacity;
    private System.Windows.Forms.TextBox textBoxWatermarkName;
    private System.Windows.Forms.Label labelWatermarkOpacity;
    private System.Windows.Forms.Label labelWatermarkImageFile;
    private System.Windows.Forms.Label labelWatermarkName;
    private System.Windows.Forms.RadioButton radioButtonBrand;
    private System.Windows.Forms.Button buttonFont;
    private System.Windows.Forms.FontDialog fontDialog1;
    /// <summary>
    /// Backing field for ImageRightToEdit: null while adding, the loaded right while editing, and
    /// after a successful edit save the newly saved object.
    /// </summary>
    private SOLRINOR.ImageRights.cdmImageRights p_ImageRightToEdit;
    /// <summary>
    /// Backing field for BandFont: the dialog font by default, then the loaded band's font or the
    /// font dialog's choice; passed to the factory for bands.
    /// </summary>
    private System.Drawing.Font p_BandFont;
    /// <summary>
    /// Backing field for FontColor. Nothing in the defaults sets it, so for a new band it keeps the
    /// default Color value unless the font dialog or LoadImageRight sets it.
    /// </summary>
    private System.Drawing.Color p_FontColor;
    /// <summary>
    /// Backing field for BandBackgroundColor, written by LoadImageRight and by
    /// SetBandBackgroundColor just before a band is built for saving.
    /// </summary>
    private System.Drawing.Color p_BandBackgroundColor;
    private System.Windows.Forms.ComboBox comboBoxBandBackgroundColor;
    private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
    /// <summary>
    /// Dirty flag shared by every change handler; only SaveEditImageRight reads it, and
    /// LoadImageRight resets it after filling the controls.
    /// </summary>
    private bool p_DidSettingsChange = false;

    /// <summary>
    /// Default opacity written to the opacity text box by loadDefaultSettings; it matches the
    /// slider's designer value of 30, so text and slider agree from the start.
    /// </summary>
    private int DefaultOpacity = 30;
    /// <summary>
    /// Default band height in pixels, shown in the height text box and later parsed back with
    /// Convert.ToUInt32.
    /// </summary>
    private uint DefaultBandHeight = 30;

    /// <summary>
    /// Only the catch blocks of SaveEditImageRight write through this switch, and only when its
    /// level includes Info; the switch is looked up by its name in the application configuration.
    /// </summary>
    private static System.Diagnostics.TraceSwitch tsDialogImageRightsEdit = new System.Diagnostics.TraceSwitch("tsDialogImageRightsEdit", "Trace Switch for image rights edit dialog");

    /// <summary>
    /// The null test on this property is what sends buttonOK_Click to SaveNewImageRight or to
    /// SaveEditImageRight.
    /// </summary>
    private SOLRINOR.ImageRights.cdmImageRights ImageRightToEdit
    {
      get
      {
        return this.p_ImageRightToEdit;
      }
      set
      {
        this.p_ImageRightToEdit = value;
      }
    }

    private System.Drawing.Font BandFont
    {
      get
      {
        return this.p_BandFont;
      }
      set
      {
        this.p_BandFont = value;
      }
    }

    /// <summary>
    /// Watermark is the fallback, so this returns Watermark whenever neither the band nor the brand
    /// button is checked, whatever state the watermark button is in.
    /// </summary>
    public SOLRINOR.ImageRights.ImageRightsType TypeOfRight
    {
      get
      {
        if (radioButtonBand.Checked)
        {
          return SOLRINOR.ImageRights.ImageRightsType.Band;
        }
        else if (radioButtonBrand.Checked)
        {
          return SOLRINOR.ImageRights.ImageRightsType.Brand;
        }
        else
        {
          return SOLRINOR.ImageRights.ImageRightsType.Watermark;
        }
      }
    }

    /// <summary>
    /// Reads only the name box of the selected type; text typed in another group's name box stays
    /// on screen but is neither checked for uniqueness nor saved.
    /// </summary>
    public string ImageRightsName
    {
      get
      {
        if (TypeOfRight == SOLRINOR.ImageRights.ImageRightsType.Watermark)
        {
          return textBoxWatermarkName.Text;
        }
        else if (SOLRINOR.ImageRights.ImageRightsType.Brand == TypeOfRight)
        {
          return textBoxBrandName.Text;
        }
        else
        {
          return textBoxBandName.Text;
        }
      }
    }

    /// <summary>
    /// Returns null for a band, which carries text, font and colors instead of an image file.
    /// </summary>
    public string Filename
    {
      get
      {
        if (TypeOfRight == SOLRINOR.ImageRights.ImageRightsType.Watermark)
        {
          return textBoxWatermarkImageFile.Text;
        }
        else if (SOLRINOR.ImageRights.ImageRightsType.Brand == TypeOfRight)
        {
          return textBoxBrandImageFile.Text;
        }
        else
        {
          return null;
        }
      }
    }

    public int WatermarkOpacity
    {
      get
      {
        // The saved opacity comes from the text box, not the slider. Text that is not a whole
        // number makes Convert.ToInt32 throw FormatException, which the save methods show.
        return System.Convert.ToInt32(textBoxWatermarkOpacity.Text);
      }
    }

    public System.Drawing.Color FontColor
    {
      get
      {
        return p_FontColor;
      }
      set
      {
        p_FontColor = value;
      }
    }

    public System.Drawing.Color BandBackgroundColor
    {
      get
      {
        return p_BandBackgroundColor;
      }
      set
      {
        p_BandBackgroundColor = value;
      }
    }

    public bool DidSettingsChange
    {
      get
      {
        return p_DidSettingsChange;
      }
      set
      {
        p_DidSettingsChange = value;
      }
    }

    /// <summary>
    /// This class is used to edit or add a new image right
    /// </summary>
    public DialogImageRightsEdit()
    {
      //
      // Set the dialog font.  All controls will recieve this font when the dialog is initialized
      //
      System.Drawing.Font messageBoxFont = System.Drawing.SystemFonts.MessageBoxFont;
      this.Font = new System.Drawing.Font(messageBoxFont.Name, messageBoxFont.SizeInPoints, messageBoxFont.Style);

      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      // Add mode is the starting state; only LoadImageRight switches the dialog to edit mode.
      ImageRightToEdit = null;
      // The list holds Color values, not strings. comboBoxBandBackgroundColor_DrawItem,
      // selectColorInComboBox and SetBandBackgroundColor all cast items back to Color, so anything
      // else added here would throw InvalidCastException. The first entry becomes the default
      // selection.
      this.comboBoxBandBackgroundColor.Items.Add(Color.AliceBlue);
      this.comboBoxBandBackgroundColor.Items.Add(Color.AntiqueWhite);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Aqua);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Aquamarine);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Azure);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Beige);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Bisque);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Black);
      this.comboBoxBandBackgroundColor.Items.Add(Color.BlanchedAlmond);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Blue);
      this.comboBoxBandBackgroundColor.Items.Add(Color.BlueViolet);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Brown);
      this.comboBoxBandBackgroundColor.Items.Add(Color.BurlyWood);
      this.comboBoxBandBackgroundColor.Items.Add(Color.CadetBlue);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Chartreuse);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Chocolate);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Coral);
      this.comboBoxBandBackgroundColor.Items.Add(Color.CornflowerBlue);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Cornsilk);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Crimson);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Cyan);
      this.comboBoxBandBackgroundColor.Items.Add(Color.DarkBlue);
      this.comboBoxBandBackgroundColor.Items.Add(Color.DarkCyan);
      this.comboBoxBandBackgroundColor.Items.Add(Color.DarkGoldenrod);
      this.comboBoxBandBackgroundColor.Items.Add(Color.DarkGray);
      this.comboBoxBandBackgroundColor.Items.Add(Color.DarkGreen);
      this.comboBoxBandBackgroundColor.Items.Add(Color.DarkKhaki);
      this.comboBoxBandBackgroundColor.Items.Add(Color.DarkMagenta);
      this.comboBoxBandBackgroundColor.Items.Add(Color.DarkOliveGreen);
      this.comboBoxBandBackgroundColor.Items.Add(Color.DarkOrange);
      this.comboBoxBandBackgroundColor.Items.Add(Color.DarkOrchid);
      this.comboBoxBandBackgroundColor.Items.Add(Color.DarkRed);
      this.comboBoxBandBackgroundColor.Items.Add(Color.DarkSalmon);
      this.comboBoxBandBackgroundColor.Items.Add(Color.DarkSeaGreen);
      this.comboBoxBandBackgroundColor.Items.Add(Color.DarkSlateBlue);
      this.comboBoxBandBackgroundColor.Items.Add(Color.DarkSlateGray);
      this.comboBoxBandBackgroundColor.Items.Add(Color.DarkTurquoise);
      this.comboBoxBandBackgroundColor.Items.Add(Color.DarkViolet);
      this.comboBoxBandBackgroundColor.Items.Add(Color.DeepPink);
      this.comboBoxBandBackgroundColor.Items.Add(Color.DeepSkyBlue);
      this.comboBoxBandBackgroundColor.Items.Add(Color.DimGray);
      this.comboBoxBandBackgroundColor.Items.Add(Color.DodgerBlue);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Firebrick);
      this.comboBoxBandBackgroundColor.Items.Add(Color.FloralWhite);
      this.comboBoxBandBackgroundColor.Items.Add(Color.ForestGreen);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Fuchsia);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Gainsboro);
      this.comboBoxBandBackgroundColor.Items.Add(Color.GhostWhite);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Gold);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Goldenrod);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Gray);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Green);
      this.comboBoxBandBackgroundColor.Items.Add(Color.GreenYellow);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Honeydew);
      this.comboBoxBandBackgroundColor.Items.Add(Color.HotPink);
      this.comboBoxBandBackgroundColor.Items.Add(Color.IndianRed);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Indigo);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Ivory);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Khaki);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Lavender);
      this.comboBoxBandBackgroundColor.Items.Add(Color.LavenderBlush);
      this.comboBoxBandBackgroundColor.Items.Add(Color.LawnGreen);
      this.comboBoxBandBackgroundColor.Items.Add(Color.LemonChiffon);
      this.comboBoxBandBackgroundColor.Items.Add(Color.LightBlue);
      this.comboBoxBandBackgroundColor.Items.Add(Color.LightCoral);
      this.comboBoxBandBackgroundColor.Items.Add(Color.LightCyan);
      this.comboBoxBandBackgroundColor.Items.Add(Color.LightGoldenrodYellow);
      this.comboBoxBandBackgroundColor.Items.Add(Color.LightGray);
      this.comboBoxBandBackgroundColor.Items.Add(Color.LightGreen);
      this.comboBoxBandBackgroundColor.Items.Add(Color.LightPink);
      this.comboBoxBandBackgroundColor.Items.Add(Color.LightSalmon);
      this.comboBoxBandBackgroundColor.Items.Add(Color.LightSeaGreen);
      this.comboBoxBandBackgroundColor.Items.Add(Color.LightSkyBlue);
      this.comboBoxBandBackgroundColor.Items.Add(Color.LightSlateGray);
      this.comboBoxBandBackgroundColor.Items.Add(Color.LightSteelBlue);
      this.comboBoxBandBackgroundColor.Items.Add(Color.LightYellow);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Lime);
      this.comboBoxBandBackgroundColor.Items.Add(Color.LimeGreen);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Linen);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Magenta);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Maroon);
      this.comboBoxBandBackgroundColor.Items.Add(Color.MediumAquamarine);
      this.comboBoxBandBackgroundColor.Items.Add(Color.MediumBlue);
      this.comboBoxBandBackgroundColor.Items.Add(Color.MediumOrchid);
      this.comboBoxBandBackgroundColor.Items.Add(Color.MediumPurple);
      this.comboBoxBandBackgroundColor.Items.Add(Color.MediumSeaGreen);
      this.comboBoxBandBackgroundColor.Items.Add(Color.MediumSlateBlue);
      this.comboBoxBandBackgroundColor.Items.Add(Color.MediumSpringGreen);
      this.comboBoxBandBackgroundColor.Items.Add(Color.MediumTurquoise);
      this.comboBoxBandBackgroundColor.Items.Add(Color.MediumVioletRed);
      this.comboBoxBandBackgroundColor.Items.Add(Color.MidnightBlue);
      this.comboBoxBandBackgroundColor.Items.Add(Color.MintCream);
      this.comboBoxBandBackgroundColor.Items.Add(Color.MistyRose);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Moccasin);
      this.comboBoxBandBackgroundColor.Items.Add(Color.NavajoWhite);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Navy);
      this.comboBoxBandBackgroundColor.Items.Add(Color.OldLace);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Olive);
      this.comboBoxBandBackgroundColor.Items.Add(Color.OliveDrab);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Orange);
      this.comboBoxBandBackgroundColor.Items.Add(Color.OrangeRed);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Orchid);
      this.comboBoxBandBackgroundColor.Items.Add(Color.PaleGoldenrod);
      this.comboBoxBandBackgroundColor.Items.Add(Color.PaleGreen);
      this.comboBoxBandBackgroundColor.Items.Add(Color.PaleTurquoise);
      this.comboBoxBandBackgroundColor.Items.Add(Color.PaleVioletRed);
      this.comboBoxBandBackgroundColor.Items.Add(Color.PapayaWhip);
      this.comboBoxBandBackgroundColor.Items.Add(Color.PeachPuff);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Peru);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Pink);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Plum);
      this.comboBoxBandBackgroundColor.Items.Add(Color.PowderBlue);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Purple);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Red);
      this.comboBoxBandBackgroundColor.Items.Add(Color.RosyBrown);
      this.comboBoxBandBackgroundColor.Items.Add(Color.RoyalBlue);
      this.comboBoxBandBackgroundColor.Items.Add(Color.SaddleBrown);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Salmon);
      this.comboBoxBandBackgroundColor.Items.Add(Color.SandyBrown);
      this.comboBoxBandBackgroundColor.Items.Add(Color.SeaGreen);
      this.comboBoxBandBackgroundColor.Items.Add(Color.SeaShell);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Sienna);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Silver);
      this.comboBoxBandBackgroundColor.Items.Add(Color.SkyBlue);
      this.comboBoxBandBackgroundColor.Items.Add(Color.SlateBlue);
      this.comboBoxBandBackgroundColor.Items.Add(Color.SlateGray);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Snow);
      this.comboBoxBandBackgroundColor.Items.Add(Color.SpringGreen);
      this.comboBoxBandBackgroundColor.Items.Add(Color.SteelBlue);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Tan);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Teal);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Thistle);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Tomato);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Turquoise);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Violet);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Wheat);
      this.comboBoxBandBackgroundColor.Items.Add(Color.White);
      this.comboBoxBandBackgroundColor.Items.Add(Color.WhiteSmoke);
      this.comboBoxBandBackgroundColor.Items.Add(Color.Yellow);
      this.comboBoxBandBackgroundColor.Items.Add(Color.YellowGreen);
  
      // Must run after the colors are added, because it sets SelectedIndex to 0, and ComboBox
      // throws ArgumentOutOfRangeException for that index on an empty list.
      loadDefaultSettings();
      // Limit the length that the Rich Text Box will accept.
      richTextBoxBandText.MaxLength = 512;
    }

    /// <summary>
    /// Fills the controls on the dialog with the default values.
    /// </summary>
    private void loadDefaultSettings()
    {
      // Setting these values fires the change handlers and leaves DidSettingsChange true. That is
      // harmless here, because the add path never reads the flag.
      comboBoxBandBackgroundColor.SelectedIndex = 0;
      // The band font starts as the same Font object the constructor gave the dialog.
      BandFont = this.Font;
      textBoxBandHeight.Text = DefaultBandHeight.ToString();
      textBoxWatermarkOpacity.Text = DefaultOpacity.ToString();
      // The designer already checks this button, so CheckedChanged may not fire; the three enable
      // calls below set the groups directly either way.
      radioButtonWatermark.Checked = true;
      enableWatermark(true);
      enableBrand(false);
      enableBand(false);
    }

    /// <summary>
    /// Loads the image right into the dialog when editing
    /// </summary>
    /// <param name="imageRight"></param>
    public void LoadImageRight(SOLRINOR.ImageRights.cdmImageRights imageRight){
      // Storing the right here is what later makes buttonOK_Click save through SaveEditImageRight.
      ImageRightToEdit = imageRight;

      // All three groups are disabled first, and only the branch matching the right's runtime type
      // enables its own group.
      enableBand(false);
      enableBrand(false);
      enableWatermark(false);

      // The caption is a resource format string with the right's name as its single argument.
      this.Text = String.Format(Resources.ApplicationStrings.DialogEditImageRightsEditModeCaption,imageRight.ImageRightsName);

      // Type tests run band first, then brand. Any other right falls to the last branch, which
      // casts it to cdmWatermark to read the opacity.
      if(imageRight is cdmBand){
        // Band
        enableBand(true);
        radioButtonBand.Checked = true;
        // The dialog opens with the band's button focused: a radio button that gets the focus
        // while none in its group box is checked checks itself, and would switch the type.
        ActiveControl = radioButtonBand;
        textBoxBandName.Text = imageRight.ImageRightsName;
        
        cdmBand band = (cdmBand)imageRight;
        // The height goes back in as text and is parsed again with Convert.ToUInt32 when saving.
        textBoxBandHeight.Text = band.BandHeight.ToString();                           
        richTextBoxBandText.Text = band.Message;
        BandBackgroundColor = band.BackgroundColor;

       System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular; 
       fontStyle = System.Drawing.FontStyle.Regular;
        // Each saved flag is OR-ed into the style, so a band saved as bold and italic yields
        // FontStyle.Bold | FontStyle.Italic, and one with no flags stays Regular.
        if( band.FontBold ){
          fontStyle |= System.Drawing.FontStyle.Bold;
        }

        if( band.FontItalic ){
          fontStyle |= System.Drawing.FontStyle.Italic;
        }
          
        if( band.FontStrikeThrough ){
          fontStyle |= System.Drawing.FontStyle.Strikeout;
        }

        if( band.FontUnderline ){
          fontStyle |= System.Drawing.FontStyle.Underline;
        }

        // Only BandFont changes here; the band text box's own font changes only when a font is
        // chosen in buttonFont_Click.
        BandFont  = new Font( band.FontFamily, band.FontSize, fontStyle);
        // The saved font color loses its alpha and is matched by R, G and B against the background
        // list; a match returns the named list color. For example, a saved ARGB of 128,255,0,0
        // becomes 255,0,0, which returns Color.Red from the list.
        FontColor = selectColorInComboBox( this.comboBoxBandBackgroundColor, translateFontColor(band.FontColor));
        // Matching by RGB returns the combo's own item when one exists, so the stored background
        // appears selected even if its alpha or name differ from the list entry.
        comboBoxBandBackgroundColor.SelectedItem = selectColorInComboBox( this.comboBoxBandBackgroundColor, BandBackgroundColor);

      }else if(imageRight is cdmBrand){
        enableBrand(true);

        // Brand
        radioButtonBrand.Checked = true;
        // A right read from the server names its picture only; the right's own loading code
        // fetches it into the project's folder and names that file.
        imageRight.EndGetImageRightsFile(imageRight.BeginGetImageRightsFile(null, null));
        // Shows the file name the right reports once the fetch above has completed.
        textBoxBrandImageFile.Text = imageRight.ImageRightsFileName;
        textBoxBrandName.Text = imageRight.ImageRightsName;
      }else{
        // Watermark
        radioButtonWatermark.Checked = true;
        enableWatermark(true);

        // Begin and End are called back to back, so the dialog waits here until the watermark file
        // is available before filling the fields.
        imageRight.EndGetImageRightsFile(imageRight.BeginGetImageRightsFile(null, null));
        textBoxWatermarkImageFile.Text = imageRight.ImageRightsFileName;
        textBoxWatermarkName.Text      = imageRight.ImageRightsName;
        // Setting the opacity text fires textBoxWatermarkOpacity_TextChanged, which moves the
        // slider to the same value when that value is in range.
        textBoxWatermarkOpacity.Text   = ((SOLRINOR.ImageRights.cdmWatermark)imageRight).Opacity.ToString();
      }
      // Cleared last because filling the controls above fired TextChanged and CheckedChanged
      // handlers that set the flag; only changes made after loading should count.
      DidSettingsChange = false;
    }

    /// <summary>
    /// Returns the translated font color.
    /// </summary>
    /// <param name="savedFontColor"></param>
    /// <returns></returns>
    private static Color translateFontColor(Color savedFontColor){
      //
      // When the font color is loaded, we need to remove the alpha value to get a match in the color picker
      //
      return Color.FromArgb((int)savedFontColor.R,(int)savedFontColor.G,(int)savedFontColor.B);
    }

    /// <summary>
    /// Select the color from a combo box.  This is so we can paint the color in the combo
    /// box in the correct color.
    /// </summary>
    /// <param name="comboColor"></param>
    /// <param name="colorToSelect"></param>
    /// <returns></returns>
    private static Color selectColorInComboBox(ComboBox comboColor, Color colorToSelect){
      // A linear scan that compares R, G and B only, ignoring alpha, and returns the first match.
      // Returning the list's own instance lets callers select it in the combo.
      foreach( object o in comboColor.Items){
        Color item = (Color) o;
        if( item.B == colorToSelect.B && 
            item.G == colorToSelect.G &&
            item.R == colorToSelect.R ){
          return item;
        }
      }
      // With no RGB match the input color comes back unchanged, so the caller still gets a usable
      // color.
      return colorToSelect;
    }

    /// <summary>
    /// Enables and disables the correct controls for when the user selects a watermark
    /// </summary>
    /// <param name="enabled"></param>
    private void enableWatermark(bool enabled){
      // Only the Enabled state changes; the values in the group's controls are kept, so switching
      // types and back restores what was typed.
      this.textBoxWatermarkImageFile.Enabled = enabled;
      this.textBoxWatermarkName.Enabled = enabled;
      this.textBoxWatermarkOpacity.Enabled = enabled;
      this.trackBarWatermarkOpacity.Enabled = enabled;
      this.labelDoesNotDisplay.Enabled = enabled;
      this.buttonWatermarkBrowse.Enabled = enabled;
      this.labelWatermarkImageFile.Enabled = enabled;
      this.labelWatermarkName.Enabled = enabled;
      this.labelWatermarkOpacity.Enabled = enabled;
    }

    /// <summary>
    /// Enables and disabled the correct controls for when the user selects a brand
    /// </summary>
    /// <param name="enabled"></param>
    private void enableBrand(bool enabled){
      // Toggles the brand group's inputs and labels; their text is left as it is.
      this.textBoxBrandImageFile.Enabled = enabled;
      this.textBoxBrandName.Enabled = enabled;
      this.labelBrandImageFile.Enabled = enabled;
      this.labelBrandName.Enabled = enabled;
      this.labelDoesNotDisplay2.Enabled = enabled;
      this.buttonBrandBrowse.Enabled = enabled;
    }

    /// <summary>
    /// Enables and disables the correct controls for when the user selects a band
    /// </summary>
    /// <param name="enabled"></param>
    private void enableBand(bool enabled){
      // Toggles every band input, including the background combo, whose Enabled state the save
      // methods test before calling SetBandBackgroundColor.
      this.labelDoesNotDisplay3.Enabled = enabled;
      this.labelBandColor.Enabled = enabled;
      this.labelBandHeight.Enabled = enabled;
      this.labelBandName.Enabled = enabled;
      this.labelBandText.Enabled = enabled;
      this.textBoxBandName.Enabled = enabled;
      this.checkBoxAutoAdjustFontSize.Enabled = enabled;
      this.textBoxBandHeight.Enabled = enabled;
      this.labelPixels.Enabled = enabled;
      this.comboBoxBandBackgroundColor.Enabled = enabled;
      this.richTextBoxBandText.Enabled = enabled;
      this.buttonFont.Enabled = enabled;
    }

    /// <summary>
    /// Adds a new right: checks that the name is unique, collects type-specific values, builds the
    /// right through the factory and saves it. Any failure shows a message and returns false, which
    /// keeps the dialog open with the user's input.
    /// </summary>
    private bool SaveNewImageRight()
    {
      // Now that we have gathered the information, lets attempt to save the information to the server

      // Check to be sure the name is unique
      if(cdmProfile.Instance.Collection.ImageRights.IsImageRightWithName(ImageRightsName)){
        // Not unique, display error
        SOLRINORMessageBox.ShowError(String.Format(SOLRINOR.Resources.ErrorMessages.ImageRightNameNotUnique,ImageRightsName));
        // The duplicate check runs before any parsing, so a taken name is reported even when other
        // fields are invalid.
        return false;
      }

      IAsyncResult result;
      try{

        cdmImageRights newImageRight;

        object[] o2;
        // The band background is resolved from the combo right before it is used, so a color typed
        // as text is parsed at save time.
        if( TypeOfRight == ImageRights.ImageRightsType.Band ){
          if( this.comboBoxBandBackgroundColor.Enabled ){
            if( ! SetBandBackgroundColor() ){
              return false;
            }
          }
          // Positional argument list for the factory, in the same order as in SaveEditImageRight.
          // Convert.ToUInt32 throws FormatException for non-numeric height text and
          // OverflowException for values such as "-5" or anything above 4294967295; both are
          // caught below.
          o2= new object[]{richTextBoxBandText.Text,
                             BandFont, 
                             BandBackgroundColor, 
                             FontColor, 
                             System.Convert.ToUInt32( textBoxBandHeight.Text )};

        }else if( ImageRights.ImageRightsType.Watermark == TypeOfRight ){

          // WatermarkOpacity parses the text box here, so a non-numeric opacity surfaces as the
          // FormatException handled below.
          o2= new object[]{Filename, 
                           WatermarkOpacity};

        }else{
          // A brand carries only its file.
          o2 = new object[]{Filename};
        }

        // The new object takes the profile location from cdmProfile.Instance and the name from the
        // selected group.
        newImageRight = SOLRINOR.ImageRights.cdmImageRightsFactory.CreateImageRights( TypeOfRight, // What kind of image right is it
                                                                                   cdmProfile.Instance.ProfileLocation, // Where is the profile
                                                                                   ImageRightsName, // The name of the right
                                                                                   o2);

        // EndSave is called straight after BeginSave, so the save finishes, or throws, before this
        // method returns.
        result = newImageRight.BeginSave(null);
        newImageRight.EndSave(result);

      }catch(System.Net.WebException we){
        SOLRINORMessageBox.ShowError(CONTENTdmWebAccess.GetWebExceptionErrorMessage(we ) );
        return false;
      }catch(System.ArgumentOutOfRangeException eOutOfRange){
        SOLRINORMessageBox.ShowError(eOutOfRange.Message);
        return false;
      }catch(System.ArgumentNullException eNull){
        SOLRINORMessageBox.ShowError(eNull.Message);
        return false;
      }catch(System.ArgumentException eArgument){
        SOLRINORMessageBox.ShowError(eArgument.Message);
        return false;
      }catch(System.NullReferenceException eNullRef){
        SOLRINORMessageBox.ShowError(eNullRef.Message);
        return false;
      }catch(System.IO.FileNotFoundException eFileNotFound){
        SOLRINORMessageBox.ShowError(eFileNotFound.Message);
        return false;
      }catch(CaldaLix.ImageLibraryException ie){
        SOLRINORMessageBox.ShowError(ie.Message);
        return false;
      }catch(System.FormatException eFormat){
        SOLRINORMessageBox.ShowError(eFormat.Message);
        return false;
      }catch(System.OverflowException eOverflow){
        SOLRINORMessageBox.ShowError(eOverflow.Message);
        return false;
      }
      // Reaching here means the save completed, and buttonOK_Click then sets DialogResult.OK.
      return true;
    }

    /// <summary>
    /// Edits an existing right in two phases: first it looks for items that use the right and lets
    /// the user confirm, then it builds a replacement right from the controls and saves it.
    /// </summary>
    private bool SaveEditImageRight()
    {
      // An unchanged dialog counts as a success, so OK closes it without any server work.
      if( ! DidSettingsChange ) return true; // If nothing changed, don't bother saving.

      IAsyncResult result;
      try{

        // Search for items that use the selected image right.
        cdmSearchDataSet itemsUsingImageRight = new cdmSearchDataSet(cdmProfile.Instance);

        // Searches for items that reference the right's identifier, passing the right as the state
        // object; EndGetNext is called immediately, so the search completes before the count is
        // read.
        IAsyncResult asynchResult = 
          itemsUsingImageRight.BeginSearchExact(ImageRightToEdit.ImageRightsIdentifier.ToString(),
                                                "dmimage",null,
                                                ImageRightToEdit);
        itemsUsingImageRight.EndGetNext(asynchResult);

        // Only when some item uses the right does the user see DialogImgRightsSearchFound in Edit
        // mode; with no matches the save proceeds silently.
        if(itemsUsingImageRight.NumItems > 0){

          // We have some items that are using the image right, lets see if we need to show the
          // find dialog and tell the user something
          SOLRINOR.ImageRights.DialogImgRightsSearchFound dlgImageRightsSearchFound = new SOLRINOR.ImageRights.DialogImgRightsSearchFound(ImageRightToEdit,
                                                                                                                                     itemsUsingImageRight,
                                                                                                                                     SOLRINOR.ImageRights.DialogImgRightsSearchFound.ImageRightOperation.Edit);
          // Abort throws AbortOperationException, which none of this method's catch blocks handle,
          // so it reaches buttonOK_Click. Cancel returns false and keeps the dialog open; any
          // other result continues to the save.
          DialogResult dr =  dlgImageRightsSearchFound.ShowDialog(this);
          if( DialogResult.Abort == dr ){

            // Abort Operation, display a message to the user
            throw new AbortOperationException(true);
          }else if( DialogResult.Cancel == dr ){
            return false;
          }
        }
      }catch(System.Net.WebException we){
        // Failures of the search phase are traced and shown, and nothing is saved.
        Trace.WriteLineIf(tsDialogImageRightsEdit.TraceInfo,String.Format("DialogImageRightsEdit::SaveEditImageRight Exception - {0}",we.Message));
        SOLRINORMessageBox.ShowError(we.Message);
        return false;
      }catch(System.Xml.XmlException xe){
        Trace.WriteLineIf(tsDialogImageRightsEdit.TraceInfo,String.Format("DialogImageRightsEdit::SaveEditImageRight Exception - {0}",xe.Message));
        SOLRINORMessageBox.ShowError(String.Format(SOLRINOR.Resources.ErrorMessages.SearchUnabletoParseResults,xe.Message));
        return false;
      }catch(System.IO.IOException eio){
        Trace.WriteLineIf(tsDialogImageRightsEdit.TraceInfo,String.Format("DialogImageRightsEdit::SaveEditImageRight Exception - {0}",eio.Message));
        SOLRINORMessageBox.ShowError(String.Format(SOLRINOR.Resources.ErrorMessages.SearchWebError,eio.Message));
        return false;
      }

      // The second phase builds the replacement right exactly as SaveNewImageRight does; the name
      // uniqueness check is not repeated here.
      try{

        object[] o2;
        if( TypeOfRight == ImageRights.ImageRightsType.Band ){
          if( this.comboBoxBandBackgroundColor.Enabled ){
            if( ! SetBandBackgroundColor() ){
              return false;
            }
          }
          o2= new object[]{richTextBoxBandText.Text,
                             BandFont, 
                             BandBackgroundColor, 
                             FontColor,
                             System.Convert.ToUInt32( textBoxBandHeight.Text )};

        }else if( ImageRights.ImageRightsType.Watermark == TypeOfRight ){

          o2= new object[]{Filename, 
                           WatermarkOpacity};

        }else{
          o2 = new object[]{Filename};
        }

        // A fresh object is built from the controls rather than changing the loaded one, so fields
        // of the old right that the dialog does not show carry over only through the two
        // assignments below.
        cdmImageRights imageRight = SOLRINOR.ImageRights.cdmImageRightsFactory.CreateImageRights( TypeOfRight, // What kind of image right is it
                                                                                               cdmProfile.Instance.ProfileLocation, // Where is the profile
                                                                                               ImageRightsName, // The name of the right
                                                                                               o2);

        // Put some stuff from the original image right into our new image right
        imageRight.ImageRightsIdentifier = ImageRightToEdit.ImageRightsIdentifier;
        imageRight.IsNewImageRight       = false;
        
        // Save and wait in one step, as in the add path.
        result = imageRight.BeginSave(null);
        imageRight.EndSave(result);
        // Replacing the field means later reads of ImageRightToEdit see the saved version.
        ImageRightToEdit=imageRight;

      }catch(System.Net.WebException we){
        SOLRINORMessageBox.ShowError(CONTENTdmWebAccess.GetWebExceptionErrorMessage(we ) );
        return false;
      }catch(System.ArgumentOutOfRangeException eOutOfRange){
        SOLRINORMessageBox.ShowError(eOutOfRange.Message);
        return false;
      }catch(System.ArgumentNullException eNull){
        SOLRINORMessageBox.ShowError(eNull.Message);
        return false;
      }catch(System.ArgumentException eArgument){
        SOLRINORMessageBox.ShowError(eArgument.Message);
        return false;
      }catch(System.NullReferenceException eNullRef){
        SOLRINORMessageBox.ShowError(eNullRef.Message);
        return false;
      }catch(System.IO.FileNotFoundException eFileNotFound){
        SOLRINORMessageBox.ShowError(eFileNotFound.Message);
        return false;
      }catch(CaldaLix.ImageLibraryException ie){
        SOLRINORMessageBox.ShowError(ie.Message);
        return false;
      }catch(System.FormatException eFormat){
        SOLRINORMessageBox.ShowError(eFormat.Message);
        return false;
      }catch(System.OverflowException eOverflow){
        SOLRINORMessageBox.ShowError(eOverflow.Message);
        return false;
      }

      return true;
    }

    /// <summary>
    /// The three radio buttons sit in different group boxes, so WinForms does not uncheck the
    /// others automatically; each handler does it by hand. The Checked guard makes the resulting
    /// CheckedChanged calls on the unchecked buttons do nothing.
    /// </summary>
    private void radioButtonWatermark_CheckedChanged(object sender, System.EventArgs e)
    {
      if(radioButtonWatermark.Checked){
        radioButtonBrand.Checked = false;
        radioButtonBand.Checked = false;
        enableWatermark(true);
        enableBand(false);
        enableBrand(false);
        DidSettingsChange = true;
      }
    }

    /// <summary>
    /// Same pattern as the watermark handler, activating the brand group.
    /// </summary>
    private void radioButtonBrand_CheckedChanged(object sender, System.EventArgs e)
    {
      if(radioButtonBrand.Checked){
        radioButtonBand.Checked = false;
        radioButtonWatermark.Checked = false;
        enableWatermark(false);
        enableBand(false);
        enableBrand(true);
        DidSettingsChange = true;
      }
    }

    /// <summary>
    /// Same pattern, activating the band group.
    /// </summary>
    private void radioButtonBand_CheckedChanged(object sender, System.EventArgs e)
    {
      if(radioButtonBand.Checked){
        radioButtonBrand.Checked = false;
        radioButtonWatermark.Checked = false;
        enableWatermark(false);
        enableBand(true);
        enableBrand(false);
        DidSettingsChange = true;
      }
    }

    /// <summary>
    /// Setting DialogResult closes the modal dialog. When a save returns false, DialogResult stays
    /// None and the dialog remains open for corrections.
    /// </summary>
    private void buttonOK_Click(object sender, System.EventArgs e)
    {
      try{
        if(ImageRightToEdit == null){
          // Saving for the first time
          if(SaveNewImageRight()){
            DialogResult = DialogResult.OK;
          }
        }else{
          // Editing an existing image right
          if(SaveEditImageRight()){
            DialogResult = DialogResult.OK;
          }
        }
      }catch(AbortOperationException){
        // Raised only by SaveEditImageRight when the usage dialog returns Abort; the caller sees
        // DialogResult.Abort.
        DialogResult = DialogResult.Abort;
      }      
    }

    /// <summary>
    /// This method will set the "BandBackgroundColor" proeprty with the value in the "comboBoxBandBackgroundColor"
    /// combo box.  If there is an error parsing the string this method will return false and display an error to 
    /// the user.
    /// </summary>
    /// <returns></returns>
    private bool SetBandBackgroundColor(){
      // A null SelectedItem means no list color is selected, so the combo text is parsed as R,G,B.
      // For example, "255, 128,0" splits into three parts and trims to 255,128,0; "255,,0" drops
      // the empty entry, leaves two parts and is rejected.
      if( this.comboBoxBandBackgroundColor.SelectedItem == null ){
        char [] sep = { ',' };
        string [] colorTripletInText = this.comboBoxBandBackgroundColor.Text.Split(sep,StringSplitOptions.RemoveEmptyEntries );
        if( colorTripletInText.Length != 3 ){
          SOLRINORMessageBox.ShowError( SOLRINOR.Resources.ErrorMessages.InvalidColor);
          return false;
        }
        try{
          // Color.FromArgb throws ArgumentException for a component outside 0 to 255, for example
          // "300,0,0". That exception is not caught here but by the save methods'
          // ArgumentException handler.
          this.BandBackgroundColor= Color.FromArgb( System.Convert.ToInt32(colorTripletInText[0].Trim()),
                                                    System.Convert.ToInt32(colorTripletInText[1].Trim()), 
                                                    System.Convert.ToInt32(colorTripletInText[2].Trim()));
        }catch(System.FormatException){
          SOLRINORMessageBox.ShowError( SOLRINOR.Resources.ErrorMessages.InvalidColor);
          return false;
        }catch(System.OverflowException){
          SOLRINORMessageBox.ShowError( SOLRINOR.Resources.ErrorMessages.InvalidColor);
          return false;
        }
      }else{
        // A selected item is always a Color, because the constructor added only Color values.
        BandBackgroundColor = (Color)this.comboBoxBandBackgroundColor.SelectedItem;
      }
      return true;
    }

    /// <summary>
    /// Called when the user clicks on the watermark file selection brows button
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void buttonWatermarkBrowse_Click(object sender, System.EventArgs e)
    {
      // Clearing FileName stops the designer's placeholder name, or the previous choice, from
      // appearing in the dialog, which the brand browse button shares.
      this.openFileDialog1.FileName = "";
      this.openFileDialog1.Filter = SOLRINOR.Resources.ApplicationStrings.JPEGFileFilter;
      DialogResult dr =  this.openFileDialog1.ShowDialog(this);
      if( DialogResult.OK == dr ){
        // The flag is set as soon as a file is chosen, even if the color check below rejects it
        // and the text box keeps its old value.
        DidSettingsChange = true;
        string filename = this.openFileDialog1.FileName;
        try{
          int width;
          int height;
          string colorType;
          int bitsPerPixel;
          int bitsPerComponet;
          CaldaLix.dmImageLibWrapper.ResolutionUnit resolutionUnits;
          int horizontalResolution;
          int verticalResolution;

          // Only colorType is used from the file information; the other out values are required by
          // the call's signature.
          CaldaLix.dmImageLibWrapper.GetFileInfo(filename,
                                                           out width,
                                                           out height,   
                                                           out colorType,   
                                                           out bitsPerPixel,
                                                           out bitsPerComponet,
                                                           out resolutionUnits,   
                                                           out horizontalResolution,   
                                                           out verticalResolution);
          // Only files the image library reports as "Grayscale" are accepted; any other type shows
          // an error with the file name and that type, leaving the text box unchanged.
          if( "Grayscale" == colorType ){
            this.textBoxWatermarkImageFile.Text = filename;
          }else{
            SOLRINORMessageBox.ShowError(String.Format(SOLRINOR.Resources.ErrorMessages.WatermarkColorspace,filename,colorType));
          }
        }catch(CaldaLix.ImageLibraryException ie){
          SOLRINORMessageBox.ShowError(ie.Message);
        }
      }
    }

    /// <summary>
    /// This method gets called when the user clicks on the Brand browse button, opens a file dialog
    /// box and the user selects a brand file
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void buttonBrandBrowse_Click(object sender, System.EventArgs e)
    {
      // The brand file is taken without any image check; problems with it surface when the save
      // runs.
      this.openFileDialog1.FileName = "";
      this.openFileDialog1.Filter = SOLRINOR.Resources.ApplicationStrings.JPEGFileFilter;
      DialogResult dr =  this.openFileDialog1.ShowDialog(this);
      if( DialogResult.OK == dr ){
        DidSettingsChange = true;
        this.textBoxBrandImageFile.Text = this.openFileDialog1.FileName;
      }
    }

    /// <summary>
    /// ShowColor lets one dialog return both the font and its color.
    /// </summary>
    private void buttonFont_Click(object sender, System.EventArgs e)
    {
      this.fontDialog1.ShowColor=true;
      // The current values are loaded into the dialog only when editing; when adding, the shared
      // FontDialog instance keeps whatever it held from its last use.
      if(ImageRightToEdit != null){
        this.fontDialog1.Color = FontColor;
        this.fontDialog1.Font  = BandFont;
      }
      DialogResult dr = this.fontDialog1.ShowDialog(this);
      // Cancel leaves font, color and flag as they were; any other result is accepted.
      if(DialogResult.Cancel == dr){
        return;
      }
      DidSettingsChange = true;
      BandFont  = this.fontDialog1.Font;
      FontColor = this.fontDialog1.Color;
      // The chosen font is previewed in the band text box; the chosen color is stored but not
      // applied to the preview.
      this.richTextBoxBandText.Font  = BandFont;
    }

    /// <summary>
    /// Keeps the slider in step with typed text. The slider's range is -100 to 100, so "150" stays
    /// in the box, does not move the slider, and is saved as 150. Text "030" moves the slider to
    /// 30, whose ValueChanged rewrites the text as "30"; that fires this handler again, but the
    /// slider is already at 30, so the loop stops.
    /// </summary>
    private void textBoxWatermarkOpacity_TextChanged(object sender, System.EventArgs e)
    {
      try{
        // The flag is set before the conversion, so even text that does not convert counts as a
        // change.
        DidSettingsChange = true;
        this.trackBarWatermarkOpacity.Value = System.Convert.ToInt32( this.textBoxWatermarkOpacity.Text);
      }catch(System.FormatException){
        // Ignore text that does not convert to a number.
      }catch(System.OverflowException){
        // Ignore numbers too large for an int.
      }catch(ArgumentOutOfRangeException){
        // Ignore values outside the track bar's range.
      }
    }

    /// <summary>
    /// The combo is owner-drawn, so each item is painted here as a color square followed by the
    /// color's name.
    /// </summary>
    private void comboBoxBandBackgroundColor_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e){
      Graphics g = e.Graphics;
      e.DrawBackground();

      Brush colorBrush = new SolidBrush((Color)comboBoxBandBackgroundColor.Items[e.Index]);
      // The square starts 2 pixels from the left, is as wide as the item is high and 4 pixels
      // shorter; a 16-pixel item gets a 16 by 12 square at the top plus 2, and its text starts 17
      // pixels right of the item's left edge.
      Rectangle itemRect = new Rectangle(2,e.Bounds.Top + 2, e.Bounds.Height,e.Bounds.Height - 4);
      g.FillRectangle(colorBrush,itemRect);
      // Draw a black line around the color square
      g.DrawRectangle(new Pen(Color.Black),itemRect);

      // Draw the text portion of the color
      e.Graphics.DrawString(((Color)comboBoxBandBackgroundColor.Items[e.Index]).Name,
                            comboBoxBandBackgroundColor.Font, 
                            System.Drawing.Brushes.Black, 
                            new RectangleF(e.Bounds.X + itemRect.Width + 1, 
                                           e.Bounds.Y, 
                                           e.Bounds.Width, 
                                           e.Bounds.Height));
    }

    private void trackBarWatermarkOpacity_ValueChanged(object sender, System.EventArgs e)
    {
      // Slider to text; the text box handler sets the slider back to the same value, which raises
      // no further ValueChanged, so the pair settles after one round.
      this.textBoxWatermarkOpacity.Text = System.Convert.ToString(this.trackBarWatermarkOpacity.Value);
    }

    /// <summary>
    /// These change handlers only mark the dialog as changed; they also fire when code sets the
    /// text, which is why LoadImageRight clears the flag after filling the controls.
    /// </summary>
    private void textBoxBandName_TextChanged(object sender, System.EventArgs e)
    {
  	  DidSettingsChange = true;
    }

    private void textBoxBandHeight_TextChanged(object sender, System.EventArgs e)
    {
      DidSettingsChange = true;
    }

    /// <summary>
    /// Fires for programmatic selections too, including the default selection in
    /// loadDefaultSettings and the selection made in LoadImageRight.
    /// </summary>
    private void comboBoxBandBackgroundColor_SelectedIndexChanged(object sender, System.EventArgs e)
    {
  	  DidSettingsChange = true;
    }

    private void richTextBoxBandText_TextChanged(object sender, System.EventArgs e)
    {	
   	  DidSettingsChange = true;
    }

    private void textBoxBrandName_TextChanged(object sender, System.EventArgs e)
    {
  	  DidSettingsChange = true;
    }

    /// <summary>
    /// Also fires when the browse button writes a chosen file name into the box.
    /// </summary>
    private void textBoxBrandImageFile_TextChanged(object sender, System.EventArgs e)
    {
      DidSettingsChange = true;
    }

    private void textBoxWatermarkImageFile_TextChanged(object sender, System.EventArgs e)
    {
     DidSettingsChange = true;
    }

    private void textBoxWatermarkName_TextChanged(object sender, System.EventArgs e)
    {
     DidSettingsChange = true;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      // Releases the designer component container, when there is one, before the base form
      // disposes its controls.
      if( disposing && (components != null) ){
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager( typeof(DialogImageRightsEdit) );
      this.labelInstructions = new System.Windows.Forms.Label();
      this.groupBoxBrand = new System.Windows.Forms.GroupBox();
      this.radioButtonBrand = new System.Windows.Forms.RadioButton();
      this.buttonBrandBrowse = new System.Windows.Forms.Button();
      this.labelDoesNotDisplay2 = new System.Windows.Forms.Label();
      this.textBoxBrandImageFile = new System.Windows.Forms.TextBox();
      this.textBoxBrandName = new System.Windows.Forms.TextBox();
      this.labelBrandImageFile = new System.Windows.Forms.Label();
      this.labelBrandName = new System.Windows.Forms.Label();
      this.groupBoxBand = new System.Windows.Forms.GroupBox();
      this.comboBoxBandBackgroundColor = new System.Windows.Forms.ComboBox();
      this.buttonFont = new System.Windows.Forms.Button();
      this.radioButtonBand = new System.Windows.Forms.RadioButton();
      this.labelPixels = new System.Windows.Forms.Label();
      this.textBoxBandHeight = new System.Windows.Forms.TextBox();
      this.checkBoxAutoAdjustFontSize = new System.Windows.Forms.CheckBox();
      this.labelBandColor = new System.Windows.Forms.Label();
      this.labelBandText = new System.Windows.Forms.Label();
      this.labelBandHeight = new System.Windows.Forms.Label();
      this.labelDoesNotDisplay3 = new System.Windows.Forms.Label();
      this.textBoxBandName = new System.Windows.Forms.TextBox();
      this.labelBandName = new System.Windows.Forms.Label();
      this.richTextBoxBandText = new System.Windows.Forms.RichTextBox();
      this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
      this.colorDialog1 = new System.Windows.Forms.ColorDialog();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.buttonOK = new System.Windows.Forms.Button();
      this.radioButtonWatermark = new System.Windows.Forms.RadioButton();
      this.groupBoxWatermark = new System.Windows.Forms.GroupBox();
      this.buttonWatermarkBrowse = new System.Windows.Forms.Button();
      this.labelDoesNotDisplay = new System.Windows.Forms.Label();
      this.textBoxWatermarkImageFile = new System.Windows.Forms.TextBox();
      this.textBoxWatermarkOpacity = new System.Windows.Forms.TextBox();
      this.textBoxWatermarkName = new System.Windows.Forms.TextBox();
      this.labelWatermarkOpacity = new System.Windows.Forms.Label();
      this.labelWatermarkImageFile = new System.Windows.Forms.Label();
      this.labelWatermarkName = new System.Windows.Forms.Label();
      this.trackBarWatermarkOpacity = new System.Windows.Forms.TrackBar();
      this.fontDialog1 = new System.Windows.Forms.FontDialog();
      this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
      this.groupBoxBrand.SuspendLayout();
      this.groupBoxBand.SuspendLayout();
      this.groupBoxWatermark.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.trackBarWatermarkOpacity)).BeginInit();
      this.SuspendLayout();
      // 
      // labelInstructions
      // 
      resources.ApplyResources(this.labelInstructions, "labelInstructions");
      this.labelInstructions.Name = "labelInstructions";
      // 
      // groupBoxBrand
      // 
      resources.ApplyResources(this.groupBoxBrand, "groupBoxBrand");
      this.groupBoxBrand.Controls.Add(this.radioButtonBrand);
      this.groupBoxBrand.Controls.Add(this.buttonBrandBrowse);
      this.groupBoxBrand.Controls.Add(this.labelDoesNotDisplay2);
      this.groupBoxBrand.Controls.Add(this.textBoxBrandImageFile);
      this.groupBoxBrand.Controls.Add(this.textBoxBrandName);
      this.groupBoxBrand.Controls.Add(this.labelBrandImageFile);
      this.groupBoxBrand.Controls.Add(this.labelBrandName);
      this.groupBoxBrand.Name = "groupBoxBrand";
      this.groupBoxBrand.TabStop = false;
      // 
      // radioButtonBrand
      // 
      resources.ApplyResources(this.radioButtonBrand, "radioButtonBrand");
      this.radioButtonBrand.Name = "radioButtonBrand";
      this.radioButtonBrand.TabStop = true;
      this.radioButtonBrand.UseVisualStyleBackColor = true;
      this.radioButtonBrand.CheckedChanged += new System.EventHandler(this.radioButtonBrand_CheckedChanged);
      // 
      // buttonBrandBrowse
      // 
      resources.ApplyResources(this.buttonBrandBrowse, "buttonBrandBrowse");
      this.buttonBrandBrowse.Name = "buttonBrandBrowse";
      this.buttonBrandBrowse.UseVisualStyleBackColor = true;
      this.buttonBrandBrowse.Click += new System.EventHandler(this.buttonBrandBrowse_Click);
      // 
      // labelDoesNotDisplay2
      // 
      resources.ApplyResources(this.labelDoesNotDisplay2, "labelDoesNotDisplay2");
      this.labelDoesNotDisplay2.Name = "labelDoesNotDisplay2";
      // 
      // textBoxBrandImageFile
      // 
      resources.ApplyResources(this.textBoxBrandImageFile, "textBoxBrandImageFile");
      this.textBoxBrandImageFile.Name = "textBoxBrandImageFile";
      this.textBoxBrandImageFile.TextChanged += new System.EventHandler(this.textBoxBrandImageFile_TextChanged);
      // 
      // textBoxBrandName
      // 
      resources.ApplyResources(this.textBoxBrandName, "textBoxBrandName");
      this.textBoxBrandName.Name = "textBoxBrandName";
      this.textBoxBrandName.TextChanged += new System.EventHandler(this.textBoxBrandName_TextChanged);
      // 
      // labelBrandImageFile
      // 
      resources.ApplyResources(this.labelBrandImageFile, "labelBrandImageFile");
      this.labelBrandImageFile.Name = "labelBrandImageFile";
      // 
      // labelBrandName
      // 
      resources.ApplyResources(this.labelBrandName, "labelBrandName");
      this.labelBrandName.Name = "labelBrandName";
      // 
      // groupBoxBand
      // 
      resources.ApplyResources(this.groupBoxBand, "groupBoxBand");
      this.groupBoxBand.Controls.Add(this.comboBoxBandBackgroundColor);
      this.groupBoxBand.Controls.Add(this.buttonFont);
      this.groupBoxBand.Controls.Add(this.radioButtonBand);
      this.groupBoxBand.Controls.Add(this.labelPixels);
      this.groupBoxBand.Controls.Add(this.textBoxBandHeight);
      this.groupBoxBand.Controls.Add(this.checkBoxAutoAdjustFontSize);
      this.groupBoxBand.Controls.Add(this.labelBandColor);
      this.groupBoxBand.Controls.Add(this.labelBandText);
      this.groupBoxBand.Controls.Add(this.labelBandHeight);
      this.groupBoxBand.Controls.Add(this.labelDoesNotDisplay3);
      this.groupBoxBand.Controls.Add(this.textBoxBandName);
      this.groupBoxBand.Controls.Add(this.labelBandName);
      this.groupBoxBand.Controls.Add(this.richTextBoxBandText);
      this.groupBoxBand.Name = "groupBoxBand";
      this.groupBoxBand.TabStop = false;
      // 
      // comboBoxBandBackgroundColor
      // 
      resources.ApplyResources(this.comboBoxBandBackgroundColor, "comboBoxBandBackgroundColor");
      this.comboBoxBandBackgroundColor.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
      this.comboBoxBandBackgroundColor.FormattingEnabled = true;
      this.comboBoxBandBackgroundColor.Name = "comboBoxBandBackgroundColor";
      this.comboBoxBandBackgroundColor.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.comboBoxBandBackgroundColor_DrawItem);
      this.comboBoxBandBackgroundColor.SelectedIndexChanged += new System.EventHandler(this.comboBoxBandBackgroundColor_SelectedIndexChanged);
      // 
      // buttonFont
      // 
      resources.ApplyResources(this.buttonFont, "buttonFont");
      this.buttonFont.Name = "buttonFont";
      this.buttonFont.UseVisualStyleBackColor = true;
      this.buttonFont.Click += new System.EventHandler(this.buttonFont_Click);
      // 
      // radioButtonBand
      // 
      resources.ApplyResources(this.radioButtonBand, "radioButtonBand");
      this.radioButtonBand.Name = "radioButtonBand";
      this.radioButtonBand.TabStop = true;
      this.radioButtonBand.UseVisualStyleBackColor = true;
      this.radioButtonBand.CheckedChanged += new System.EventHandler(this.radioButtonBand_CheckedChanged);
      // 
      // labelPixels
      // 
      resources.ApplyResources(this.labelPixels, "labelPixels");
      this.labelPixels.Name = "labelPixels";
      // 
      // textBoxBandHeight
      // 
      resources.ApplyResources(this.textBoxBandHeight, "textBoxBandHeight");
      this.textBoxBandHeight.Name = "textBoxBandHeight";
      this.textBoxBandHeight.TextChanged += new System.EventHandler(this.textBoxBandHeight_TextChanged);
      // 
      // checkBoxAutoAdjustFontSize
      // 
      resources.ApplyResources(this.checkBoxAutoAdjustFontSize, "checkBoxAutoAdjustFontSize");
      this.checkBoxAutoAdjustFontSize.Name = "checkBoxAutoAdjustFontSize";
      this.checkBoxAutoAdjustFontSize.UseVisualStyleBackColor = true;
      // 
      // labelBandColor
      // 
      resources.ApplyResources(this.labelBandColor, "labelBandColor");
      this.labelBandColor.Name = "labelBandColor";
      // 
      // labelBandText
      // 
      resources.ApplyResources(this.labelBandText, "labelBandText");
      this.labelBandText.Name = "labelBandText";
      // 
      // labelBandHeight
      // 
      resources.ApplyResources(this.labelBandHeight, "labelBandHeight");
      this.labelBandHeight.Name = "labelBandHeight";
      // 
      // labelDoesNotDisplay3
      // 
      resources.ApplyResources(this.labelDoesNotDisplay3, "labelDoesNotDisplay3");
      this.labelDoesNotDisplay3.Name = "labelDoesNotDisplay3";
      // 
      // textBoxBandName
      // 
      resources.ApplyResources(this.textBoxBandName, "textBoxBandName");
      this.textBoxBandName.Name = "textBoxBandName";
      this.textBoxBandName.TextChanged += new System.EventHandler(this.textBoxBandName_TextChanged);
      // 
      // labelBandName
      // 
      resources.ApplyResources(this.labelBandName, "labelBandName");
      this.labelBandName.Name = "labelBandName";
      // 
      // richTextBoxBandText
      // 
      resources.ApplyResources(this.richTextBoxBandText, "richTextBoxBandText");
      this.richTextBoxBandText.Name = "richTextBoxBandText";
      this.richTextBoxBandText.TextChanged += new System.EventHandler(this.richTextBoxBandText_TextChanged);
      // 
      // openFileDialog1
      // 
      this.openFileDialog1.FileName = "openFileDialog1";
      // 
      // colorDialog1
      // 
      this.colorDialog1.SolidColorOnly = true;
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
      this.buttonOK.Name = "buttonOK";
      this.buttonOK.UseVisualStyleBackColor = true;
      this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
      // 
      // radioButtonWatermark
      // 
      resources.ApplyResources(this.radioButtonWatermark, "radioButtonWatermark");
      this.radioButtonWatermark.Checked = true;
      this.radioButtonWatermark.Name = "radioButtonWatermark";
      this.radioButtonWatermark.TabStop = true;
      this.radioButtonWatermark.UseVisualStyleBackColor = true;
      this.radioButtonWatermark.CheckedChanged += new System.EventHandler(this.radioButtonWatermark_CheckedChanged);
      // 
      // groupBoxWatermark
      // 
      resources.ApplyResources(this.groupBoxWatermark, "groupBoxWatermark");
      this.groupBoxWatermark.Controls.Add(this.radioButtonWatermark);
      this.groupBoxWatermark.Controls.Add(this.buttonWatermarkBrowse);
      this.groupBoxWatermark.Controls.Add(this.labelDoesNotDisplay);
      this.groupBoxWatermark.Controls.Add(this.textBoxWatermarkImageFile);
      this.groupBoxWatermark.Controls.Add(this.textBoxWatermarkOpacity);
      this.groupBoxWatermark.Controls.Add(this.textBoxWatermarkName);
      this.groupBoxWatermark.Controls.Add(this.labelWatermarkOpacity);
      this.groupBoxWatermark.Controls.Add(this.labelWatermarkImageFile);
      this.groupBoxWatermark.Controls.Add(this.labelWatermarkName);
      this.groupBoxWatermark.Controls.Add(this.trackBarWatermarkOpacity);
      this.groupBoxWatermark.Name = "groupBoxWatermark";
      this.groupBoxWatermark.TabStop = false;
      // 
      // buttonWatermarkBrowse
      // 
      resources.ApplyResources(this.buttonWatermarkBrowse, "buttonWatermarkBrowse");
      this.buttonWatermarkBrowse.Name = "buttonWatermarkBrowse";
      this.buttonWatermarkBrowse.UseVisualStyleBackColor = true;
      this.buttonWatermarkBrowse.Click += new System.EventHandler(this.buttonWatermarkBrowse_Click);
      // 
      // labelDoesNotDisplay
      // 
      resources.ApplyResources(this.labelDoesNotDisplay, "labelDoesNotDisplay");
      this.labelDoesNotDisplay.Name = "labelDoesNotDisplay";
      // 
      // textBoxWatermarkImageFile
      // 
      resources.ApplyResources(this.textBoxWatermarkImageFile, "textBoxWatermarkImageFile");
      this.textBoxWatermarkImageFile.Name = "textBoxWatermarkImageFile";
      this.textBoxWatermarkImageFile.TextChanged += new System.EventHandler(this.textBoxWatermarkImageFile_TextChanged);
      // 
      // textBoxWatermarkOpacity
      // 
      resources.ApplyResources(this.textBoxWatermarkOpacity, "textBoxWatermarkOpacity");
      this.textBoxWatermarkOpacity.Name = "textBoxWatermarkOpacity";
      this.textBoxWatermarkOpacity.TextChanged += new System.EventHandler(this.textBoxWatermarkOpacity_TextChanged);
      // 
      // textBoxWatermarkName
      // 
      resources.ApplyResources(this.textBoxWatermarkName, "textBoxWatermarkName");
      this.textBoxWatermarkName.Name = "textBoxWatermarkName";
      this.textBoxWatermarkName.TextChanged += new System.EventHandler(this.textBoxWatermarkName_TextChanged);
      // 
      // labelWatermarkOpacity
      // 
      resources.ApplyResources(this.labelWatermarkOpacity, "labelWatermarkOpacity");
      this.labelWatermarkOpacity.Name = "labelWatermarkOpacity";
      // 
      // labelWatermarkImageFile
      // 
      resources.ApplyResources(this.labelWatermarkImageFile, "labelWatermarkImageFile");
      this.labelWatermarkImageFile.Name = "labelWatermarkImageFile";
      // 
      // labelWatermarkName
      // 
      resources.ApplyResources(this.labelWatermarkName, "labelWatermarkName");
      this.labelWatermarkName.Name = "labelWatermarkName";
      // 
      // trackBarWatermarkOpacity
      // 
      resources.ApplyResources(this.trackBarWatermarkOpacity, "trackBarWatermarkOpacity");
      this.trackBarWatermarkOpacity.Maximum = 100;
      this.trackBarWatermarkOpacity.Minimum = -100;
      this.trackBarWatermarkOpacity.Name = "trackBarWatermarkOpacity";
      this.trackBarWatermarkOpacity.TickFrequency = 10;
      this.trackBarWatermarkOpacity.Value = 30;
      this.trackBarWatermarkOpacity.ValueChanged += new System.EventHandler(this.trackBarWatermarkOpacity_ValueChanged);
      // 
      // DialogImageRightsEdit
      // 
      this.AcceptButton = this.buttonOK;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.buttonCancel;
      this.Controls.Add(this.buttonOK);
      this.Controls.Add(this.buttonCancel);
      this.Controls.Add(this.groupBoxBand);
      this.Controls.Add(this.groupBoxBrand);
      this.Controls.Add(this.groupBoxWatermark);
      this.Controls.Add(this.labelInstructions);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "DialogImageRightsEdit";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.groupBoxBrand.ResumeLayout(false);
      this.groupBoxBrand.PerformLayout();
      this.groupBoxBand.ResumeLayout(false);
      this.groupBoxBand.PerformLayout();
      this.groupBoxWatermark.ResumeLayout(false);
      this.groupBoxWatermark.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.trackBarWatermarkOpacity)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion
  }
}
