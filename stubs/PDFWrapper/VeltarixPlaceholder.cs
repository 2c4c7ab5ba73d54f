// A stand-in replacing the outside PDF wrapper library, for this project's Linux/Mono build.
// Some files name the namespace VELTARIX.PDFWrapper in a using directive but use nothing from it;
// this one type only makes the namespace exist. The working types are in OCLC.PDFWrapper.
namespace VELTARIX.PDFWrapper
{
    /// <summary>
    /// Holds no members; it only lets "using VELTARIX.PDFWrapper;" compile.
    /// </summary>
    public static class Placeholder
    {
    }
}
