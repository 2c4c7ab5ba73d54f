namespace SOLRINOR
{
    /// <summary>
    /// Return codes of the OCR engine library (dmOCR) besides 0 for success. The library's
    /// stand-in must return the same value.
    /// </summary>
    public enum OCRErrors
    {
        /// <summary>
        /// No OCR licence is active: a normal state, OCR is then unavailable.
        /// </summary>
        OCR_Inactive_License = 1000
    }
}
