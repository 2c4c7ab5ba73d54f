/*
 * Tests drive the native wrappers with files made on the spot. System.Drawing pictures are
 * re-saved with a set resolution and read back through GetFileInfo, then turned into an icon, a
 * scaled copy and a JPEG 2000 display image. Templates fill item fields from EXIF, image width and
 * a crc32. ICU comparisons are set against ordinal ones, OCR without a licence refuses a page, and
 * the spelling engine lists misspellings. Each test writes into its own new temp folder, and the
 * collection comes from the fixture that xUnit shares across the "Project" collection.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using CaldaLix;
using SOLRINOR;
using SOLRINOR.MetadataTemplates;
using Xunit;

namespace SOLRINOR.Tests
{
    /// <summary>
    /// The native libraries through the first commit's wrappers: image library, ICU collation,
    /// crc32, OCR licence and spelling engine.
    /// </summary>
    [Collection("Project")]
    public class NativeTests
    {
        /// <summary>
        /// Injected by xUnit and shared with the other classes of the "Project" collection; it
        /// gives the open project and its collection.
        /// </summary>
        private readonly ProjectFixture p_Project;

        public NativeTests(ProjectFixture project)
        {
            p_Project = project;
        }

        /// <summary>
        /// A 640 x 480 picture written by System.Drawing in the given format.
        /// </summary>
        private static string NewPicture(string dir, string name, ImageFormat format)
        {
            string file = Path.Combine(dir, name);
            using (Bitmap bitmap = new Bitmap(640, 480))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.White);
                    g.FillEllipse(Brushes.DarkBlue, 100, 80, 300, 200);
                }
                bitmap.Save(file, format);
            }
            return file;
        }

        /// <summary>
        /// GetFileInfo hands back height before width, so this wrapper reorders them into width and
        /// height and drops the colour space, vertical resolution, bit depth and sample count.
        /// </summary>
        private static void Info(string file, out int width, out int height, out int xRes, out dmImageLibWrapper.ResolutionUnit unit)
        {
            string colorSpace;
            int yRes, bits, samples;
            dmImageLibWrapper.GetFileInfo(file, out height, out width, out colorSpace, out xRes, out yRes, out unit, out bits, out samples);
        }

        [Fact]
        public void JpegAndTiffReadBackWithSizeAndResolutionAndBecomeThumbnailAndJpeg2000()
        {
            string dir = ModelSupport.NewDirectory();
            int width, height, xRes;
            dmImageLibWrapper.ResolutionUnit unit;

            string jpeg = Path.Combine(dir, "photo300.jpg");
            // SetResolution reads the new picture and writes a copy to jpeg carrying 300 in the
            // given unit; the pixel size must come through unchanged as 640 x 480.
            dmImageLibWrapper.SetResolution(NewPicture(dir, "photo.jpg", ImageFormat.Jpeg), jpeg, 300, dmImageLibWrapper.ResolutionUnit.InchesPerPixel);
            Info(jpeg, out width, out height, out xRes, out unit);
            Assert.Equal(new[] { 640, 480, 300 }, new[] { width, height, xRes });
            Assert.Equal(dmImageLibWrapper.ResolutionUnit.InchesPerPixel, unit);

            string tiff = Path.Combine(dir, "scan118.tif");
            // The TIFF case uses the other unit, so both unit values are seen to survive a write
            // and a read.
            dmImageLibWrapper.SetResolution(NewPicture(dir, "scan.tif", ImageFormat.Tiff), tiff, 118, dmImageLibWrapper.ResolutionUnit.CentimetersPerPixel);
            Info(tiff, out width, out height, out xRes, out unit);
            Assert.Equal(new[] { 640, 480, 118 }, new[] { width, height, xRes });
            Assert.Equal(dmImageLibWrapper.ResolutionUnit.CentimetersPerPixel, unit);

            // The item icon keeps the picture's shape within the icon size.
            string icon = Path.Combine(dir, "iconscan.jpg");
            bool generated;
            cdmThumbnailCreator.GenerateThumbnail(tiff, icon, out generated);
            Assert.True(generated);
            Info(icon, out width, out height, out xRes, out unit);
            // Kept as integer products with no division so rounding cannot hide a change of shape:
            // a 4:3 icon of 120 x 90 gives 4 * 90 = 3 * 120 = 360.
            Assert.Equal(4 * height, 3 * width);
            Assert.True(width < 640 && width > 0);

            string small = Path.Combine(dir, "small.jpg");
            // 160 x 120 is a quarter of each side, and the asserts require exactly the size asked
            // for.
            dmImageLibWrapper.ScaleImage(jpeg, small, 160, 120);
            Info(small, out width, out height, out xRes, out unit);
            Assert.Equal(new[] { 160, 120 }, new[] { width, height });

            // The display image of the collection's default settings is a JPEG 2000 file.
            cdmDerivativeImageSettings settings = new cdmDerivativeImageSettings();
            settings.TileWidth = 256;
            settings.TileHeight = 256;
            // GenerateDisplayImage writes into dir and returns the path of the file it made, whose
            // extension shows the format.
            string jp2 = settings.GenerateDisplayImage(tiff, dir);
            Assert.Equal(".jp2", Path.GetExtension(jp2));
            Info(jp2, out width, out height, out xRes, out unit);
            Assert.Equal(new[] { 640, 480 }, new[] { width, height });
            int tileHeight, tileWidth, precinctHeight, precinctWidth, levels, layers;
            string order;
            // The tile sizes come back height first; the assert below lists them width first to
            // match the settings, and the layer count must equal settings.Layers.
            dmImageLibWrapper.GetJpeg2000Info(jp2, out tileHeight, out tileWidth, out precinctHeight, out precinctWidth, out levels, out layers, out order);
            Assert.Equal(new[] { 256, 256, (int)settings.Layers }, new[] { tileWidth, tileHeight, layers });
            Assert.False(string.IsNullOrEmpty(order));

            // A missing source file surfaces as FileNotFoundException, not as a native error code.
            Assert.Throws<FileNotFoundException>(() => dmImageLibWrapper.ScaleImage(Path.Combine(dir, "none.jpg"), small, 10, 10));
        }

        [Fact]
        public void TemplatesFillFieldsFromExifImageSizeAndChecksum()
        {
            cdmCollection coll = p_Project.Profile.Collection;
            string dir = ModelSupport.NewDirectory();
            string jpeg = NewPicture(dir, "camera.jpg", ImageFormat.Jpeg);
            // Tag 0x013B is written into IFD0 as an ASCII value by ModelSupport.AddExifText.
            ModelSupport.AddExifText(jpeg, 0x013B, "Ansel Adams");   // Artist
            string plain = NewPicture(dir, "plain.jpg", ImageFormat.Jpeg);
            string digits = Path.Combine(dir, "digits.txt");
            File.WriteAllText(digits, "123456789");

            cdmTemplateCollection template = new cdmTemplateCollectionJpeg(coll.MetadataFields);
            template.SetField("creato", 50, "", "561");   // EXIF Artist
            template.SetField("descri", 100, "", "10");   // image width

            cdmItem item = new cdmItem(coll);
            // ApplyTemplate reads the file and writes each set field's value into the item.
            template.ApplyTemplate(item, jpeg, true);
            Assert.Equal("Ansel Adams", item.GetMetadata("creato").FieldValue);
            Assert.Equal("640", item.GetMetadata("descri").FieldValue);

            // A picture without EXIF leaves the field as it was.
            cdmItem other = new cdmItem(coll);
            // A new item's field starts as "", so an unchanged field still reads "" here.
            template.ApplyTemplate(other, plain, true);
            Assert.Equal("", other.GetMetadata("creato").FieldValue);

            // crc32 of "123456789" is 0xCBF43926 (zlib's check value).
            cdmTemplateCollection any = new cdmTemplateCollection(coll.MetadataFields);
            any.SetField("subjec", 2, "", null);          // checksum
            cdmItem text = new cdmItem(coll);
            any.ApplyTemplate(text, digits, true);
            // The checksum is stored as an unsigned decimal string, so the expected text is
            // 3421780262, not the hex form.
            Assert.Equal(0xCBF43926u.ToString(), text.GetMetadata("subjec").FieldValue);
        }

        [Fact]
        public void IcuOrdersStringsByCollationNotByCodePoint()
        {
            // Collation compares letters before case, so apple sorts before Zebra, while ordinal
            // order puts 'Z' (0x5A) ahead of 'a' (0x61).
            Assert.True(dmICUWrapper.Compare("apple", "Zebra") < 0);
            Assert.True(string.CompareOrdinal("apple", "Zebra") > 0);
            // Accents are weighed from the left: at the second letter the plain o of coté ranks
            // below the ô of côte.
            Assert.True(dmICUWrapper.Compare("coté", "côte") < 0);
            // With equal letters, the accented string sorts after the plain one.
            Assert.True(dmICUWrapper.Compare("résumé", "resume") > 0);
            // On letters alone, lower case sorts first.
            Assert.True(dmICUWrapper.Compare("a", "A") < 0);
            Assert.Equal(0, dmICUWrapper.Compare("same", "same"));
        }

        [Fact]
        public void OcrHasNoLicenceAndTheEngineRefusesAPage()
        {
            // The wrapper is a single shared instance, and with no licence entered it is inactive
            // and has no pages left.
            dmOCRWrapper ocr = dmOCRWrapper.Instance;
            Assert.False(ocr.Active);
            Assert.Equal(0, ocr.PagesRemaining);
            Assert.Equal("", ocr.LicenseCode);
            Assert.False(dmOCRWrapper.CheckSerialNumberEntered());

            string dir = ModelSupport.NewDirectory();
            string jpeg = NewPicture(dir, "page.jpg", ImageFormat.Jpeg);
            cdmImage image = new cdmImage(p_Project.Profile.Collection, jpeg);
            // The error code of the refusal is read from ReturnCode and compared with the enum
            // value.
            OCRLibraryException refused = Assert.Throws<OCRLibraryException>(() => ocr.AddPage(jpeg, image, dir));
            Assert.Equal((int)OCRErrors.OCR_Inactive_License, refused.ReturnCode);
            // The refused page must leave no words file in the output folder.
            Assert.False(File.Exists(Path.Combine(dir, "page.words.txt")));
        }

        [Fact]
        public void SpellCheckFindsEachMisspeltWordOnce()
        {
            // Initialize is called before CheckString; each test calls it again.
            SpellCheck.Instance.Initialize();
            // The word qiuck appears twice but is listed once, and the expected array puts jumpd
            // first although qiuck comes first in the sentence.
            Assert.Equal(new[] { "jumpd", "qiuck" }, SpellCheck.Instance.CheckString("The qiuck brown fox jumpd over the qiuck dog."));
            Assert.Empty(SpellCheck.Instance.CheckString("The quick brown fox jumped over the lazy dog."));
            Assert.Empty(SpellCheck.Instance.CheckString(""));
        }
    }
}
