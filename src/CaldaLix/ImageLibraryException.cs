#region Using directives

using System;
using System.Text;
using System.Diagnostics;

#endregion

namespace CaldaLix
{
	public class ImageLibraryException : System.ApplicationException
	{
		/// <summary>
		/// The switch level is read from the application configuration under this name, so error
		/// tracing can be turned on without rebuilding.
		/// </summary>
		static TraceSwitch			tsImageLibraryException		= new TraceSwitch("tsImageLibraryException", "Trace switch for image library exception");
		private const int			MaxErrorLength	= 1024;

		private int					p_ReturnCode;
		private	string				p_Message;

		#region Public properties
		/// <summary>
		/// Declared without override, so this hides Exception.Message; the base message is given
		/// the same text when the exception is constructed.
		/// </summary>
		public string Message
		{
			get { return p_Message; }
			set { p_Message = value; }
		}

		public int ReturnCode
		{
			get { return p_ReturnCode; }
			set { p_ReturnCode = value; }
		}
		#endregion

		#region Constructors
		public ImageLibraryException(int ret) : base(GetLibraryError(ret))
		{
			Trace.WriteLineIf(tsImageLibraryException.TraceError, String.Format("ImageLibraryException::ImageLibraryException Entering - Error Code {0}", ret));
			ReturnCode = ret;
			Message = base.Message;
		}
		/// <summary>
		/// Initialize the ImageLibraryException with the specified message and return code from the library.
		/// </summary>
		/// <param name="msg">Message to be initialized with.</param>
		/// <param name="ret">Return code from the library to be used to retrieve associated error message.</param>
		public ImageLibraryException(string msg, int ret) : base(string.Format("{0} {1}.", msg, GetLibraryError(ret)))
		{
			Trace.WriteLineIf(tsImageLibraryException.TraceError, String.Format("ImageLibraryException::ImageLibraryException Entering - Error Code {0}, Msg ={1}", ret, msg));
			ReturnCode = ret;
			// Caller text comes first, then the library text, then a period.
			Message = base.Message;
		}

		private static string GetLibraryError(int ret)
		{
			StringBuilder	sb  = new StringBuilder(MaxErrorLength);
			// Setting Length fills the builder with null characters up to 1024.
			sb.Length = MaxErrorLength;
			// The native call fills sb with the library's text for this code, up to the 1024 size
			// passed.
			dmImageLibWrapper.dmImgGetError(ret, sb, 1024);
			return sb.ToString();
		}
		#endregion
	}
}
