// A stand-in replacing the outside OCLC PDF wrapper library (OCLC.PDFWrapper), for this project's
// Linux/Mono build.
using System;

namespace OCLC.PDFWrapper
{
    /// <summary>
    /// Raised when a PDF cannot be read, written or rendered. Derives from ApplicationException
    /// (not IOException): callers catch it before ApplicationException and after IOException.
    /// </summary>
    [Serializable]
    public class PdfLibraryException : ApplicationException
    {
        public PdfLibraryException(string message)
            : base(message)
        {
        }

        public PdfLibraryException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
