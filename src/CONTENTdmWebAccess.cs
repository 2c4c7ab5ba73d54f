/*
 * Provides static helpers for talking to a CONTENTdm server and handling text that goes to or from
 * XML. CheckResponse and IsResponseText inspect a received response, and
 * GetCONTENTdmOldStyleResults pulls the payload out of the server's marked-up reply or throws on a
 * non-success code. GetWebExceptionErrorMessage turns a failed request into a message string and
 * never throws. The escape, unescape and scrub helpers are independent string transforms: each
 * returns null or empty input unchanged and keeps no shared state.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml;

namespace SOLRINOR
{
	/// <summary>
	/// Utility functions for CONTENTdm webaccess interface
	/// </summary>
	public static class CONTENTdmWebAccess
	{
        #region Header constants
        public const string HeaderStart = "<!--start of data-->";
        public const string HeaderEnd = "<!--end of data-->";
        #endregion
        public const int BUFFER_SIZE_1024 = 1024;

        #region CheckResponse
        /// <summary>
        /// Check a response from a CONTENTdm server to determine if it is an error
        /// response rather than a real response.
        /// </summary>
        /// <remarks>
        /// Currently, this means checking that the headers don't indicate a file called
        /// 404.txt
        /// </remarks>
        /// <param name="response">Response</param>
        /// <exception cref="WebException">Response was an error response</exception>
        public static void CheckResponse(System.Net.HttpWebResponse response)
        {
            // The header collection is searched as one flattened string, so the marker is found
            // whichever header carries it. Only a match throws; every other response passes
            // silently.
            if (response.Headers.ToString().Contains("filename=404.txt"))
            {
                // Reports this as a ProtocolError WebException carrying the response, so it takes
                // the ProtocolError branch of GetWebExceptionErrorMessage like an HTTP error
                // would.
                throw new WebException(
                    string.Format(SOLRINOR.Resources.ErrorMessages.InternalCONTENTdmServerError, response.ResponseUri),
                    null, WebExceptionStatus.ProtocolError, response);
            }

        }
        #endregion

        #region IsResponseText
        public static bool IsResponseText(System.Net.WebResponse response)
        {
            // A substring test, so a content type such as "text/html; charset=utf-8" still counts
            // as text; any other type returns false.
            if (response.ContentType.Contains("text/html"))
            {
                return true;
            }
            return false;
        }
        #endregion


        #region ProcessResponse

        /// <summary>
        /// Expects the start marker, a line break, a one-digit return code, the data and then the
        /// end marker. For "&lt;!--start of data--&gt;\n0abc&lt;!--end of data--&gt;" the code is 0
        /// and "0abc" is returned, with the code digit kept at the front.
        /// </summary>
        public static string GetCONTENTdmOldStyleResults(string rawData)
        {
            int startingIndex =
                rawData.IndexOf(HeaderStart) + HeaderStart.Length;

            // Only the presence of "\r\n" anywhere in the data decides whether one or two
            // characters are skipped after the marker.
            if (-1 == rawData.IndexOf("\r\n"))
                startingIndex++;
            else
                startingIndex = startingIndex += "\r\n".Length;

            string returnValueString;

            try
            {
                // The single character after the line break is the return code; a non-digit raises
                // FormatException, which the catch below rethrows unchanged.
                int rc =
                        Convert.ToInt32(rawData.Substring(startingIndex, 1));
                // Codes 0 and 1 mean success, and the text runs from the code digit up to the end
                // marker.
                if (0 == rc || 1 == rc)
                {
                    int endingIndex = rawData.IndexOf(HeaderEnd);
                    returnValueString =
                        rawData.Substring(startingIndex, endingIndex - startingIndex);
                }
                else
                {
                    try
                    {
                        char[] lineBreaks = new char[] { '\n', '\r' };
                        int endingIndex = rawData.IndexOf(HeaderEnd);
                        // The message starts one character later so the code digit is left out,
                        // and surrounding line breaks are trimmed.
                        returnValueString = rawData.Substring(
                            startingIndex + 1, endingIndex - startingIndex - 1).Trim(lineBreaks);
                    }
                    catch (Exception)
                    {
                        // If the markers cannot be located, the whole raw reply is put into the
                        // error message instead.
                        returnValueString = rawData;
                    }

                    // Any code other than 0 or 1 always ends in this exception, carrying the code
                    // and the server's text.
                    throw new ApplicationException(
                        String.Format(SOLRINOR.Resources.ErrorMessages.ServerErrorCodeOldStyle, rc, returnValueString));
                }
            }
            catch (System.FormatException)
            {
                throw;
            }
            return returnValueString;
        }
        #endregion

        #region GetWebExceptionErrorMessage

        /// <summary>
        /// Chooses a message from the exception's status and, for protocol errors, from the HTTP
        /// status code; each branch fills the resource template with the response URI.
        /// </summary>
        public static string GetWebExceptionErrorMessage(WebException webException)
        {
            string message = "";

            // Any exception while building the message, for example reading ResponseUri when
            // Response is null, is caught and replaced by a fixed generic message, so callers
            // always get a string.
            try
            {
                WebExceptionStatus webStatus = webException.Status;

                if (WebExceptionStatus.ProtocolError == webStatus)
                {
                    string s = webException.Response.ResponseUri.ToString();
                    System.Net.HttpStatusCode responseStatusCode =
                        ((System.Net.HttpWebResponse)webException.Response).StatusCode;
                    if (System.Net.HttpStatusCode.Forbidden == responseStatusCode)
                    {
                        message = String.Format(SOLRINOR.Resources.ErrorMessages.WebExceptionForbidden,
                            webException.Response.ResponseUri);
                    }
                    else if (System.Net.HttpStatusCode.InternalServerError == responseStatusCode)
                    {
                        message = String.Format(SOLRINOR.Resources.ErrorMessages.WebExceptionInternalServer,
                            webException.Response.ResponseUri);
                    }
                    else if (System.Net.HttpStatusCode.NotFound == responseStatusCode)
                    {
                        message = String.Format(SOLRINOR.Resources.ErrorMessages.WebExceptionNotFound,
                            webException.Response.ResponseUri);
                    }
                    else if (System.Net.HttpStatusCode.Unauthorized == responseStatusCode)
                    {
                        message = String.Format(SOLRINOR.Resources.ErrorMessages.WebExceptionNotAuthorized,
                            webException.Response.ResponseUri);
                    }
                    else
                    {
                        message = String.Format(SOLRINOR.Resources.ErrorMessages.WebExceptionProtocolErrorGeneric,
                            webException.Response.ResponseUri);
                    }
                }
                else if (WebExceptionStatus.Timeout == webStatus)
                {
                    message = String.Format(SOLRINOR.Resources.ErrorMessages.WebExceptionTimeOut,
                        webException.Response.ResponseUri);
                }
                else if (WebExceptionStatus.NameResolutionFailure == webStatus)
                {
                    // Name resolution fails before any response exists, so the URI placeholder is
                    // filled with an empty string when Response is null.
                    if (webException.Response == null)
                        message = String.Format(SOLRINOR.Resources.ErrorMessages.WebExceptionNameResolve, "");
                    else
                    message = String.Format(SOLRINOR.Resources.ErrorMessages.WebExceptionNameResolve,
                        webException.Response.ResponseUri);
                }
                else if (WebExceptionStatus.SendFailure == webStatus)
                {
                    message = String.Format(SOLRINOR.Resources.ErrorMessages.WebExceptionSendFailure,
                        webException.Response.ResponseUri);
                }
                else if (WebExceptionStatus.ConnectFailure == webStatus)
                {
                    // Connection failures use the exception's own message instead of a resource
                    // template.
                    message = String.Format(
                        webException.Message);
                }
                else
                {
                    message = String.Format(SOLRINOR.Resources.ErrorMessages.WebExceptionUnknownError,
                        webException.Response.ResponseUri);
                }
            }
            catch (Exception)
            {
                message =  SOLRINOR.Resources.ErrorMessages.WebExceptionGotExceptionProcessing;
            }

            return message;
        }
        #endregion

        #region un escape xml

        public static string UnescapeXml(string s)
        {
            string result = s;
            //&  ampersand  &#160; escape the ampersand character first!!!!
            //' apostrophe  '   &#039;
            //&quot; quotation mark   "
            //< less-than  <  &lt;
            //> greater-than  >  &gt;
            if (!string.IsNullOrEmpty(result))
            {
                result = result.Replace("&apos;", "'");
                result = result.Replace("&quot;", "\"");
                result = result.Replace("&gt;", ">");
                result = result.Replace("&lt;", "<");
                // Ampersand is decoded last so that "&amp;lt;" becomes "&lt;" and not "<";
                // decoding it first would unescape text twice.
                result = result.Replace("&amp;", "&");
            }
            return result;
        }

        #endregion

        #region escape xml

        public static string EscapeXml(string s)
        {
            string result = s;
            //&  ampersand  &#160; escape the ampersand character first!!!!
            //' apostrophe  '   &#039;
            //&quot; quotation mark   "
            //< less-than  <  &lt;
            //> greater-than  >  &gt;
            if (!String.IsNullOrEmpty(result))
            {
                // & must be escaped first; otherwise the & in the entities added below would be
                // escaped again, e.g. "<" would become "&amp;lt;".
                result = result.Replace("&", "&amp;");
                result = result.Replace("'", "&apos;");
                result = result.Replace("\"", "&quot;");
                result = result.Replace(">", "&gt;");
                result = result.Replace("<", "&lt;");
            }
            return result;
        }
        #endregion

        #region Scrub Xml
        /// <summary>
        /// Remove weird characters from a string because it wreaks havoc on output in alot of
        /// places and causes strange out of memory errors in IC DDE
        /// </summary>
        /// <param name="s">string to scrub</param>
        /// <returns>scrubbed string</returns>
        public static string ScrubXml(string s)
        {
            // check for empty string
            if (string.IsNullOrEmpty(s))
                return s;

            // unicode characters
            string pattern = "([\\u0000-\\u001f-[\\u000A\\u000D\\u0009]]|[\\u007f-\\u0084]"
                    + "|[\\u0086-\\u009F]|[\\uFDD0-\\uFDEF])";
            
            // The pattern matches C0 control characters except tab, line feed and carriage return,
            // the range 0x7F to 0x9F except 0x85, and the range FDD0 to FDEF.
            System.Text.RegularExpressions.Regex r =
                    new System.Text.RegularExpressions.Regex(
                    pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            // When nothing matches, the original string instance is returned; otherwise each
            // matched character becomes one space, so the length is unchanged.
            if (r.IsMatch(s))
            {
                string replacedString = r.Replace(s, " ");
                return replacedString;
            }
            return s;

        }

        #endregion

    }
}
