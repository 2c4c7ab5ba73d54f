/*
 * Wraps a native library for string comparison and regional settings, and fetches a server's
 * locale over HTTP to apply it. BeginFetchLocale starts the request, and GetTextPageCallback then
 * opens the response stream and chains ReadTextCallback. ReadTextCallback reads 1024-byte chunks
 * into the shared RequestState text until the stream ends, then completes the outer async result.
 * The caller then calls EndFetchLocale, which parses the collected XML, passes the locale string
 * to the native library and closes the response and stream. The RequestState travels as the outer
 * result's AsyncState, and the outer result travels as the AsyncState of each inner network call.
 */
using System;
using System.Net;
using System.Diagnostics;
using System.Xml;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;

namespace SOLRINOR
{

    //----------------
    // dmICUWrapper
    //----------------
    public static class dmICUWrapper
    {
        // per international components for unicode
        static TraceSwitch tsICUWrapper = new TraceSwitch("tsICUWrapper", "trace switch for dmICUWrapper");

        //-------
        // externs into the ICU library
        //-------
        [DllImport("dmICU.Dll")]
        private static extern int compare( 
            [MarshalAs(UnmanagedType.LPWStr)]String string1, 
            [MarshalAs(UnmanagedType.LPWStr)]String string2
        );

        [DllImport("dmICU.Dll")]
        private static extern int SetRegionalSettings([MarshalAs(UnmanagedType.LPStr)]String reg);

        /// <summary>
        /// Passes both strings straight to the native comparison and returns its result unchanged,
        /// with no null check here.
        /// </summary>
        public static int Compare(string string1, string string2)
        {
            int g = compare(string1, string2);
            return g;
        }

        /// <summary>
        /// The placeholder is joined directly to the path, so serverurl needs a trailing slash, or
        /// "dmscripts" runs onto its last segment.
        /// </summary>
        static string FetchLocaleUrl = "{0}dmscripts/locale.php";

        public static IAsyncResult BeginFetchLocale(AsyncCallback callback, string serverurl)
        {
            RequestState requestState = new RequestState();
            // The outer result wraps the caller's callback and carries the RequestState, so the
            // callbacks and EndFetchLocale all reach the same buffer, text and response.
            AsyncResultNoResult asyncResult  = new AsyncResultNoResult(callback, requestState);
            string url = String.Format(FetchLocaleUrl, serverurl);
            Uri serverUri = new Uri(url);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(serverUri);
            requestState.Request = request;	
            // Returns at once; the rest of the work runs on the callback thread, with the outer
            // result handed along as the inner call's state.
            request.BeginGetResponse(GetTextPageCallback, asyncResult);
            return asyncResult;
        }

        public static void EndFetchLocale(IAsyncResult asyncParam)
        {
            AsyncResultNoResult asyncResult = (AsyncResultNoResult) asyncParam;
            RequestState requestState = (RequestState) asyncResult.AsyncState;
            try
            {
                asyncResult.EndInvoke();
                parseLocalInfo(requestState.requestData.ToString());
            }
            catch (Exception exception)
            {
                // Every failure here is only traced and not rethrown, including the
                // ArgumentNullException for empty text and XML errors, so the caller gets no error
                // signal.
                Trace.WriteLineIf(tsICUWrapper.TraceError, string.Format("dmICUWrapper::EndFetchLocale Exception - {0}", exception.Message)); 
            }
            finally
            {
                // Closing in finally releases the connection even when parsing fails; both fields
                // stay null if the request failed before GetTextPageCallback stored them.
                if (requestState.Response != null) requestState.Response.Close();
                if (requestState.StreamResponse != null) requestState.StreamResponse.Close();
            }
        }

        private static void parseLocalInfo(string xmlData)
        {
            if (string.IsNullOrEmpty(xmlData))
            {
                throw new ArgumentNullException();
            }
            Trace.WriteLineIf(tsICUWrapper.TraceInfo, "dmICUWrapper::parseLocalInfo(String xmlData) Entering");
            XmlReader xr = null;
            XmlReaderSettings rS = new XmlReaderSettings();
            StringReader stRea = new StringReader(xmlData);
            string ctrl = "";
            // Starting at 1 means a reply with no code element never applies settings; only an
            // explicit 0 does.
            int code = 1;
            bool bRet = false;
            // Fragment conformance accepts input without a single root element.
            rS.ConformanceLevel = ConformanceLevel.Fragment;
            rS.IgnoreComments = true;
            rS.IgnoreWhitespace = true;
            xr = XmlReader.Create(stRea, rS);
            xr.MoveToContent();

            try
            {
                while (!bRet)
                {
                    if (xr.NodeType == XmlNodeType.Element)
                    {
                        string name = xr.Name;
                        // ReadElementContentAs... moves the reader past the element itself, so no
                        // Read is needed on these branches. A later element of the same name
                        // overwrites an earlier one, so codes 0 then 3 leave 3 and nothing is
                        // applied.
                        if (name == "code")
                        {
                            code = xr.ReadElementContentAsInt();
                        }
                        else if (name == "string")
                        {
                            ctrl = xr.ReadElementContentAsString();
                        }
                        else
                        {
                            // Read returns false at the end of input, which ends the loop.
                            bRet = !xr.Read();
                        }
                    }
                    else
                    {
                        bRet = !xr.Read();
                    }
                }
                // For example, code 0 with string "x" calls the native setter, while code 0 with
                // an empty string does nothing.
                if (code == 0 && !string.IsNullOrEmpty(ctrl))
                {
                    SetRegionalSettings(ctrl);
                }
            }
            catch (XmlException ex)
            {
                Trace.WriteLineIf(tsICUWrapper.TraceError, String.Format("dmICUWrapper::parseLocalInfo XmlException raised - {0}.", ex.Message));
                // Rethrown so that EndFetchLocale's catch traces it as well.
                throw;
            }
            finally
            {
                stRea.Close();
                xr.Close();
            }
        }

        static void GetTextPageCallback(IAsyncResult asyncResult)
        {
            // The inner state is the outer result passed in BeginFetchLocale, and its state in
            // turn is the RequestState.
            IAsyncResult externalAsyncResult = (IAsyncResult)asyncResult.AsyncState;
            RequestState requestState = (RequestState)externalAsyncResult.AsyncState;

            try
            {
                WebRequest request = requestState.Request;
                requestState.Response = request.EndGetResponse(asyncResult);
                // Any exception raised here or by EndGetResponse is caught below and ends the
                // operation with that error.
                CONTENTdmWebAccess.CheckResponse((HttpWebResponse) requestState.Response);
                Stream responseStream = requestState.Response.GetResponseStream();
                requestState.DataBufferSize = 0;
                requestState.StreamResponse = responseStream;
                // Each read takes at most 1024 bytes into BufferRead, and ReadTextCallback
                // continues the loop.
                responseStream.BeginRead(requestState.BufferRead, 0, 1024, ReadTextCallback, externalAsyncResult);
            }
            catch (Exception ex)
            {
                if (tsICUWrapper.TraceError)
                {
                    if (ex is WebException)
                    {
                        Trace.WriteLine("dmICUWrapper::GetTextPageCallback WebException Raised: " + ex.Message + " Status: " + ((WebException)ex).Status);
                    }
                    else
                    {
                        Trace.WriteLine("dmICUWrapper::GetTextPageCallback Exception Raised: " + ex.Message);
                    }
                }
                ((AsyncResultNoResult)externalAsyncResult).SetAsCompleted(ex, false);
            }
        }

        static void ReadTextCallback(IAsyncResult asyncResult)
        {
            AsyncResultNoResult externalAsyncResult = (AsyncResultNoResult)asyncResult.AsyncState;
            RequestState requestState = (RequestState)externalAsyncResult.AsyncState;

            try
            {
                Stream responseStream = requestState.StreamResponse;
                // Read the portion of the file that is in the buffer.
                int bytesRead = responseStream.EndRead(asyncResult);
                // Zero bytes means the stream is exhausted; any positive count is decoded and
                // another read is queued.
                if (bytesRead > 0)
                {
                    if (requestState.requestData.Length == 0)
                    {
                        // A multi-byte UTF-8 character split across a 1024-byte boundary is decoded
                        // whole.
                        requestState.requestData = new StringBuilder(requestState.DecodeRead(bytesRead));
                    }
                    else
                    {
                        requestState.requestData.Append(requestState.DecodeRead(bytesRead));
                    }
                    // read the next portion until stream is exhausted
                    responseStream.BeginRead(requestState.BufferRead, 0, 1024, ReadTextCallback, externalAsyncResult);
                }
                else
                { 
                    // A null exception marks success, so EndFetchLocale goes on to parse
                    // requestData.
                    externalAsyncResult.SetAsCompleted(null, false); 
                }
            }
            catch (Exception ex)
            {
                if (tsICUWrapper.TraceError)
                {
                    if (ex is WebException)
                    {
                        Trace.WriteLine("dmICUWrapper::ReadTextCallback WebException Raised: " + ex.Message + " Status: " + ((WebException)ex).Status);
                    }
                    else
                    {
                        Trace.WriteLine("dmICUWrapper::ReadTextCallback Exception Raised: " + ex.Message);
                    }
                }
                // Guards against completing the outer result a second time if it was already
                // completed before the exception was raised.
                if (!externalAsyncResult.IsCompleted)
                {
                    externalAsyncResult.SetAsCompleted(ex, false);
                }
            }
        }


       // end class
    }
}
