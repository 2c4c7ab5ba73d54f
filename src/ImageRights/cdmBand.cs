/*
 * Represents an image-rights entry whose image is a band of text, drawn with a given font and
 * colors on a background color. The first constructor copies the font's name, size in points and
 * style flags into fields, then renders the band to a new JPEG in the image-rights folder. The
 * second constructor takes a file and skips rendering. formulatePostRequest later turns the same
 * fields and that file's bytes into a multipart/form-data body, so the fields and
 * ImageRightsFileName must be set before it runs.
 */
using System;
using System.Drawing;
using System.IO;
using System.Diagnostics;
using SOLRINOR;
using SOLRINOR.ImageRights;

namespace SOLRINOR.ImageRights
{
	/// <summary>
	/// cdmImageRights that gets its image data from a text message, font and background color that
	/// P2CE renders to a band. If there was instead, an actual image pass conditions to the constructor
	/// that doesn't call createBand
	/// </summary>
	public class cdmBand : cdmImageRights
	{
		#region Fields

		/// <summary>
		/// The font is kept as separate parts rather than as a Font object. createBand rebuilds a
		/// Font from these parts, and formulatePostRequest sends most of them as separate form
		/// fields.
		/// </summary>
		private uint p_BandHeight;
		private Color p_BackgroundColor;
		private string p_Message;
		private Color p_FontColor;
		private float p_FontSize;
		private bool p_FontBold;
		private bool p_FontItalic;
		private bool p_FontUnderline;
		private bool p_FontStrikeThrough;
		private string p_FontFamily;

		#endregion // Fields

		#region Members

		public uint BandHeight
		{
			get { return p_BandHeight; }
			set { p_BandHeight = value; }
		}

		public Color BackgroundColor
		{
			get { return p_BackgroundColor; }
			set { p_BackgroundColor = value; }
		}

		public string Message
		{
			get { return p_Message; }
			set { p_Message = value; }
		}

		public Color FontColor
		{
			get { return p_FontColor; }
			set { p_FontColor = value; }
		}

		public float FontSize
		{
			get { return p_FontSize; }
			set { p_FontSize = value; }
		}

		public bool FontBold
		{
			get { return p_FontBold; }
			set { p_FontBold = value; }
		}

		public bool FontItalic
		{
			get { return p_FontItalic; }
			set { p_FontItalic = value; }
		}

		public bool FontUnderline
		{
			get { return p_FontUnderline; }
			// The setter is private, so underline and strikeout can only come from the Font passed
			// to a constructor.
			private set { p_FontUnderline = value; }
		}

		public bool FontStrikeThrough
		{
			get { return p_FontStrikeThrough; }
			private set { p_FontStrikeThrough = value; }
		}

		public string FontFamily
		{
			get { return p_FontFamily; }
			set { p_FontFamily = value; }
		}

		#endregion // Members

		#region Constructors

		/// <summary>
		/// The base receives an empty file argument. Every field must be assigned before createBand
		/// runs, because it reads all of them.
		/// </summary>
		public cdmBand(string name, string msg, Font fontToUse,
						Color backgroundColor, Color fontColor, uint bandHeight, string profileFolder)
						: base(name, string.Empty, profileFolder)						
		{
			BandHeight = bandHeight;
			FontColor = fontColor;
			FontFamily = fontToUse.Name;
			FontBold = fontToUse.Bold;
			FontItalic = fontToUse.Italic;
			FontUnderline = fontToUse.Underline;
			FontStrikeThrough = fontToUse.Strikeout;
			FontSize = fontToUse.SizeInPoints;
			BackgroundColor = backgroundColor;
			Message = msg;
			createBand();
		}

		/// <summary>
		/// Constructor to use when we're transferring an image TO P2CE to become an imageRights
		/// We won't need to call createBand, upload will be used
		/// </summary>
		public cdmBand(string name, string file, string msg, Font fontToUse, 
						Color backgroundColor, Color fontColor, uint bandHeight, string profileFolder)
						: base(name, file, profileFolder)
		{
			// createBand is not called here, so nothing is rendered. These values only feed the
			// form fields of the upload.
			BandHeight = bandHeight;
			FontColor = fontColor;
			FontFamily = fontToUse.Name;
			FontBold = fontToUse.Bold;
			FontItalic = fontToUse.Italic;
			FontSize = fontToUse.SizeInPoints;
			FontUnderline = fontToUse.Underline;
			FontStrikeThrough = fontToUse.Strikeout;
			BackgroundColor = backgroundColor;
			Message = msg;
		}

		#endregion // Constructors

		#region Methods

		/// <summary>
		/// createBand uses the contentdm custom image library api (ImageLibWrapper)
		/// to render the message into a band image file in the image rights folder
		/// </summary>
		private void createBand()
		{
			if (tsImageRights != null)
			{
				Trace.WriteLineIf(tsImageRights.TraceInfo, "cdmBand::createBand entering");
			}
			// Regular is zero, so assigning Bold is the same as OR-ing it in. For example, bold
			// plus underline gives Bold | Underline.
			FontStyle eFontStyle;
			eFontStyle = FontStyle.Regular;
			if (FontBold)
			{
				eFontStyle = FontStyle.Bold;
			}
			if (FontItalic)
			{
				eFontStyle |= FontStyle.Italic;
			}
			if (FontUnderline)
			{
				eFontStyle |= FontStyle.Underline;
			}
			if (FontStrikeThrough)
			{
				eFontStyle |= FontStyle.Strikeout;
			}
			// This Font constructor measures size in points, which matches SizeInPoints copied in
			// the constructor, so the size round-trips unchanged.
			Font fontToUse = new Font(FontFamily, FontSize, eFontStyle);
			string strFileName;
			// A fresh GUID name gives each rendered band its own file, so earlier bands in the
			// folder are not overwritten.
			strFileName = Guid.NewGuid().ToString() + ".jpg";
			ImageRightsFileName = Path.Combine(ImageRightsFolder, strFileName);
			CaldaLix.dmImageLibWrapper.CreateBand(ImageRightsFileName, Message,
															BackgroundColor, BandHeight,
															fontToUse, FontColor, false);
		}

		protected override byte[] formulatePostRequest(string boundary)
		{
			byte[] request;

			#region Form The POST Request

			// Each part is a delimiter line, a Content-Disposition header, a blank line, the
			// value, then CRLF. The collection alias comes from the profile singleton.
			string strBoundaryCode = string.Format("--{0}\r\nContent-Disposition: form-data; name=\"CISODB\"\r\n\r\n{1}\r\n", boundary, cdmProfile.Instance.Collection.CollectionAlias);
			string strTypeCode = string.Format("--{0}\r\nContent-Disposition: form-data; name=\"type\"\r\n\r\nband\r\n", boundary);

			// call only if not a new image right
			string strCollectionCode = null;
			// When IsNewImageRight is true this part stays null and is not concatenated below.
			if (!IsNewImageRight)
			{
				strCollectionCode = string.Format("--{0}\r\nContent-Disposition: form-data; name=\"iri\"\r\n\r\n{1}\r\n", boundary, this.ImageRightsIdentifier);
			}

			string strNameCode = string.Format("--{0}\r\nContent-Disposition: form-data; name=\"name\"\r\n\r\n{1}\r\n", boundary, ImageRightsName);
			string strMessageCode = string.Format("--{0}\r\nContent-Disposition: form-data; name=\"message\"\r\n\r\n{1}\r\n", boundary, Message);
			// ToArgb keeps the alpha byte; for example, opaque white is sent as -1 (0xFFFFFFFF).
			string strBackgroundColorCode = string.Format("--{0}\r\nContent-Disposition: form-data; name=\"backgroundcolor\"\r\n\r\n{1}\r\n", boundary, BackgroundColor.ToArgb());
			string strBandHeightCode = string.Format("--{0}\r\nContent-Disposition: form-data; name=\"height\"\r\n\r\n{1}\r\n", boundary, BandHeight);
			string strFontFamilyCode = string.Format("--{0}\r\nContent-Disposition: form-data; name=\"fontfamily\"\r\n\r\n{1}\r\n", boundary, FontFamily);
			// The shift drops the alpha byte and moves RGB into the upper three bytes. Opaque red,
			// 0xFFFF0000, becomes 0xFF000000, which is sent as -16777216.
			string strFontColorCode = string.Format("--{0}\r\nContent-Disposition: form-data; name=\"fontcolor\"\r\n\r\n{1}\r\n", boundary, FontColor.ToArgb() << 8);
			string strFontSizeCode = string.Format("--{0}\r\nContent-Disposition: form-data; name=\"fontsize\"\r\n\r\n{1}\r\n", boundary, FontSize);

			// nBool is reused, first for bold and then for italic, and is sent as 1 or 0.
			int nBool;
			if (FontBold)
			{
				nBool = 1;
			}
			else
			{
				nBool = 0;
			}

			string strFontBoldCode = string.Format("--{0}\r\nContent-Disposition: form-data; name=\"fontbold\"\r\n\r\n{1}\r\n", boundary, nBool);
			if (FontItalic)
			{
				nBool = 1;
			}
			else
			{
				nBool = 0;
			}
			string strFontItalicCode = string.Format("--{0}\r\nContent-Disposition: form-data; name=\"fontitalic\"\r\n\r\n{1}\r\n", boundary, nBool);

			// The filename is the full path held in ImageRightsFileName. image/jpeg matches the
			// .jpg that createBand writes.
			string strHeader = string.Format("--{0}\r\nContent-Disposition: file; name=\"CISOBROWSE\"; filename=\"{1}\"\r\nContent-Type: image/jpeg\r\n\r\n",
								boundary, ImageRightsFileName
								);
			FileStream oFileStream = null;
			byte[] fileData;
			try
			{
				// The whole file is read into memory. The finally block closes the stream even if
				// opening or reading throws.
				oFileStream = new FileStream(ImageRightsFileName, FileMode.Open, FileAccess.Read);

				fileData = new byte[oFileStream.Length];
				oFileStream.Read(fileData, 0, (int)oFileStream.Length);
			}
			finally
			{
				if (oFileStream != null)
				{
					oFileStream.Close();
				}
			}

			byte[] sectionTwo;
			// Both branches differ only by the iri part. The file header must come last in either
			// case, because the file bytes follow it directly.
			if (IsNewImageRight)
			{
				sectionTwo = System.Text.Encoding.UTF8.GetBytes(
					strBoundaryCode + strTypeCode + strNameCode + strMessageCode + strBackgroundColorCode +
					strBandHeightCode + strFontFamilyCode + strFontColorCode + strFontSizeCode + strFontBoldCode +
					strFontItalicCode + strHeader
				);
			}
			else
			{
				sectionTwo = System.Text.Encoding.UTF8.GetBytes(
					strBoundaryCode + strTypeCode + strNameCode + strMessageCode + strBackgroundColorCode +
					strBandHeightCode + strFontFamilyCode + strFontColorCode + strFontSizeCode + strFontBoldCode +
					strFontItalicCode + strCollectionCode + strHeader
				);
			}
			// The closing delimiter ends with "--", the final multipart close.
			byte[] sectionThree = System.Text.Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");

			// The body is laid out as the text parts, then the file bytes, then the closing
			// delimiter. With 500 header bytes and a 2000-byte file, the file starts at offset 500
			// and the delimiter at offset 2500.
			request = new byte[sectionTwo.Length + fileData.Length + sectionThree.Length];

			System.Array.Copy(sectionTwo, request, sectionTwo.Length);
			fileData.CopyTo(request, sectionTwo.Length);
			sectionThree.CopyTo(request, (sectionTwo.Length + fileData.Length));

			#endregion

			// Only the text parts are logged, leaving out the binary image data.
			Trace.WriteLineIf(tsImageRights.TraceVerbose, string.Format("cdmBand::formulatePostRequest Post Header minus file data - {0}", System.Text.Encoding.UTF8.GetString(sectionTwo)));
			return request;
		}

		#endregion // Methods
	}
}
