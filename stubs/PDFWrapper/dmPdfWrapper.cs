// A stand-in replacing the outside OCLC PDF wrapper library (OCLC.PDFWrapper), for this project's
// Linux/Mono build. The original held the native PDF library; here the work is done by PdfPig,
// PDFsharp and poppler-utils' pdftoppm, and this singleton only owns the scratch folder used for
// rendering page images.
using System;
using System.IO;

namespace OCLC.PDFWrapper
{
    /// <summary>
    /// Process-wide PDF library state. Program disposes and destroys it at exit.
    /// </summary>
    public sealed class dmPdfWrapper : IDisposable
    {
        private static readonly object p_syncObject = new object();
        private static dmPdfWrapper p_instance = new dmPdfWrapper();

        private string p_workDirectory;

        private dmPdfWrapper()
        {
        }

        /// <summary>
        /// The library instance, or null once Destroy has run.
        /// </summary>
        public static dmPdfWrapper Instance
        {
            get { return p_instance; }
        }

        /// <summary>
        /// Releases the instance. Safe to call more than once.
        /// </summary>
        public static void Destroy()
        {
            dmPdfWrapper instance;
            lock (p_syncObject)
            {
                instance = p_instance;
                p_instance = null;
            }
            if (null != instance)
                instance.Dispose();
        }

        /// <summary>
        /// The resolution in dots per inch used for a PDF of the given print quality.
        /// </summary>
        public static int GetPDFResolutionValue(PDFPrintQuality quality)
        {
            switch (quality)
            {
                case PDFPrintQuality.Low:
                    return 96;
                case PDFPrintQuality.High:
                    return 300;
                default:
                    return 150;
            }
        }

        /// <summary>
        /// JPEG quality (0..100) used for page images of a PDF of the given print quality.
        /// </summary>
        internal static int GetJpegQualityValue(PDFPrintQuality quality)
        {
            switch (quality)
            {
                case PDFPrintQuality.Low:
                    return 50;
                case PDFPrintQuality.High:
                    return 90;
                default:
                    return 75;
            }
        }

        /// <summary>
        /// A private scratch folder, made on first use and removed by Dispose. Without an
        /// instance (after Destroy) a fresh folder under the system temp path is given.
        /// </summary>
        internal static string GetWorkDirectory()
        {
            lock (p_syncObject)
            {
                dmPdfWrapper instance = p_instance;
                if (null != instance && null != instance.p_workDirectory && Directory.Exists(instance.p_workDirectory))
                    return instance.p_workDirectory;

                string dir = Path.Combine(Path.GetTempPath(), "PDFWrapper-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                if (null != instance)
                    instance.p_workDirectory = dir;
                return dir;
            }
        }

        public void Dispose()
        {
            string dir;
            lock (p_syncObject)
            {
                dir = p_workDirectory;
                p_workDirectory = null;
            }
            if (null != dir)
            {
                try
                {
                    Directory.Delete(dir, true);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }
}
