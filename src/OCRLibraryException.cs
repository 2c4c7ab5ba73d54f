using System;
using System.Text;

namespace SOLRINOR
{
  /// <summary>
  /// Carries the OCR library's numeric result plus a readable message; the message is filled in at
  /// construction, so the library's last error must still be current when this is built.
  /// </summary>
  public class OCRLibraryException : ApplicationException
  {
    // Define the maximum length of the last error string.
    const int MaxErrorLength = 1024;
    // Return code reported by the OCR library for an unsupported language combination.
    const int E_FAIL = unchecked((int)0x80004005);
    private int p_ReturnCode;
    private string p_Message;
    public string Message
    {
      get
      {
        return p_Message;
      }
      set
      {
        p_Message = value;
      }
    }

    public int ReturnCode
    {
      get
      {
        return p_ReturnCode;
      }

      set
      {
        p_ReturnCode = value;
      }
    }

    public OCRLibraryException(int ret)
      : base(GetErrorText(ret))
    {
      ReturnCode = ret;
      Message = base.Message;
    }

    private static string GetErrorText(int ret)
    {
      // Create a buffer to get the last error from the OCR library.
      StringBuilder buf = new StringBuilder(MaxErrorLength);
      // Setting Length fills the buffer with null characters so the native call has the full
      // capacity to write into.
      buf.Length = MaxErrorLength;

      if(E_FAIL == ret)      // OCR for Other Language, not supported language combination
      {
        // E_FAIL skips the library call and uses the fixed resource text instead.
        buf = new StringBuilder(SOLRINOR.Resources.ErrorMessages.OCRInvalidLangCombo);
      }
      else
      {
        dmOCRWrapper.dmOCRGetLastError(buf, MaxErrorLength);
      }
      return buf.ToString();
    }

    public OCRLibraryException(string message, int ret)
      : base(FormatLastError(message))
    {
      ReturnCode = ret;
      Message = base.Message;
    }

    private static string FormatLastError(string message)
    {
      // Create a buffer to get the last error from the OCR library.
      StringBuilder buf = new StringBuilder(MaxErrorLength);

      // Retrieve the OCR library's last error message.
      dmOCRWrapper.dmOCRGetLastError(buf, MaxErrorLength);
      // Example: "Load failed" with library text "bad page" gives "Load failed. bad page".
      return string.Format("{0}. {1}", message, buf.ToString());
    }
  }
}
