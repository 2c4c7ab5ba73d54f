using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Resources;
using System.Text;

namespace SOLRINOR.Tests
{
    /// <summary>
    /// Small helpers of the model, native and PDF tests: folders, pictures, PDFs, messages.
    /// </summary>
    internal static class ModelSupport
    {
        /// <summary>
        /// A new empty folder under the temp folder.
        /// </summary>
        public static string NewDirectory(string prefix = "solrinor-test-")
        {
            string dir = Path.Combine(Path.GetTempPath(), prefix + Guid.NewGuid().ToString("N").Substring(0, 12));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// One of the program's error messages, from its string resources.
        /// </summary>
        public static string ErrorMessage(string name)
        {
            return new ResourceManager("SOLRINOR.Resources.ErrorMessages", typeof(cdmProfile).Assembly).GetString(name);
        }

        /// <summary>
        /// A JPEG of one colour.
        /// </summary>
        public static void WriteJpeg(string file, int width, int height, Color color)
        {
            using (Bitmap bmp = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(color);
                }
                bmp.Save(file, ImageFormat.Jpeg);
            }
        }

        /// <summary>
        /// Puts an EXIF block (APP1) holding one IFD0 text tag right after the JPEG's start marker.
        /// </summary>
        public static void AddExifText(string jpeg, ushort tag, string text)
        {
            byte[] value = Encoding.ASCII.GetBytes(text + "\0");
            MemoryStream tiff = new MemoryStream();
            BinaryWriter w = new BinaryWriter(tiff);
            w.Write(new byte[] { (byte)'I', (byte)'I', 42, 0 });
            w.Write(8u);                // IFD0 offset
            w.Write((ushort)1);         // one entry
            w.Write(tag);
            w.Write((ushort)2);         // ASCII
            w.Write((uint)value.Length);
            w.Write(26u);               // value offset: 8 + 2 + 12 + 4
            w.Write(0u);                // no next IFD
            w.Write(value);
            w.Flush();

            byte[] body = tiff.ToArray();
            byte[] original = File.ReadAllBytes(jpeg);
            int length = 2 + 6 + body.Length;
            using (FileStream f = File.Create(jpeg))
            {
                f.Write(original, 0, 2);
                f.Write(new byte[] { 0xFF, 0xE1, (byte)(length >> 8), (byte)length }, 0, 4);
                f.Write(Encoding.ASCII.GetBytes("Exif\0\0"), 0, 6);
                f.Write(body, 0, body.Length);
                f.Write(original, 2, original.Length - 2);
            }
        }

        /// <summary>
        /// A folder of page scans page1.jpg ... pageN.jpg, each showing its number.
        /// </summary>
        public static string MakePageImages(string dir, int count)
        {
            Directory.CreateDirectory(dir);
            for (int i = 1; i <= count; i++)
            {
                using (Bitmap page = new Bitmap(60, 80))
                using (Graphics g = Graphics.FromImage(page))
                {
                    g.Clear(Color.White);
                    g.DrawString(i.ToString(), SystemFonts.DefaultFont, Brushes.Black, 10, 10);
                    page.Save(Path.Combine(dir, "page" + i + ".jpg"), ImageFormat.Jpeg);
                }
            }
            return dir;
        }

        /// <summary>
        /// The text of a PDF made of the objects (numbered from 1, the first the catalog) with
        /// its cross-reference table; trailerEntries go into the trailer after /Root.
        /// </summary>
        public static string PdfFromObjects(IList<string> objects, string trailerEntries = "")
        {
            StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
            List<int> offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.AppendFormat("{0} 0 obj\n{1}\nendobj\n", i + 1, objects[i]);
            }
            int xref = pdf.Length;
            pdf.AppendFormat("xref\n0 {0}\n0000000000 65535 f \n", objects.Count + 1);
            foreach (int offset in offsets)
            {
                pdf.AppendFormat("{0:D10} 00000 n \n", offset);
            }
            pdf.AppendFormat("trailer\n<< /Size {0} /Root 1 0 R{1} >>\nstartxref\n{2}\n%%EOF\n", objects.Count + 1, trailerEntries, xref);
            return pdf.ToString();
        }
    }
}
