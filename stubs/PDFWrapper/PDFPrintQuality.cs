// A stand-in replacing the outside OCLC PDF wrapper library (OCLC.PDFWrapper), for this project's
// Linux/Mono build.
namespace OCLC.PDFWrapper
{
    /// <summary>
    /// Print quality of a PDF built from page images. The values run 0..n-1 in this order, because
    /// the settings combo box casts its SelectedIndex to this type; profiles store the names.
    /// </summary>
    public enum PDFPrintQuality
    {
        Low,
        Medium,
        High
    }
}
