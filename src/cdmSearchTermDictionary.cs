using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.IO;
using System.Windows.Forms;

using System.Web;

namespace SOLRINOR
{
    internal class cdmSearchTermDictionary
    {
        static TraceSwitch tsSearchTermDictionary = new TraceSwitch("tsSearchTermDictionary", "Trace for search term dictionary");

        /// <summary>
        /// Sent as CISOMAX, which caps how many terms the server is asked to return.
        /// </summary>
        const int MaximumDictionaryTerms = 10;
        private const string dictionaryUrl = "cgi-bin/dict.exe?CISOROOT={0}&CISONICK={1}&CISOMAX={2}&CISOTERM={3}";

        /// <summary>
        /// Gets the search term dictionary used for the auto-autocomplete and
        /// suggestions function. See the document/specification for this
        /// information for more details in the format.
        /// </summary>
        /// <returns>An async result; EndGetSearchDictionary gives the words which the CONTENTdm 
        /// dictionary returned for this current search term request.</returns>
        public IAsyncResult BeginGetSearchDictionary(AsyncCallback callback, string term, string nickname, object obj)
        {
            cdmCollection col = cdmProfile.Instance.Collection;
            RequestState s = new RequestState();
            // Stores the RequestState as the result's AsyncState so the callbacks can reach it.
            AsyncResult<string[]> result = new AsyncResult<string[]>(callback, s);
            // For example, alias "/abc", nickname "title" and term "map" give
            // "cgi-bin/dict.exe?CISOROOT=/abc&CISONICK=title&CISOMAX=10&CISOTERM=map".
            string newurlpart = String.Format(dictionaryUrl, col.CollectionAlias, nickname, MaximumDictionaryTerms, term);
            // serverURL is joined directly to the path, so it has to end with '/' for the result
            // to be a usable URL.
            string getUrl = String.Format("{0}{1}", col.serverURL, newurlpart);

            Uri getUri = new Uri(getUrl);
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(getUri);
            req.Credentials = col.server.Authentication;
            req.PreAuthenticate = true;

            //set-up the request state object.
            s.Request = req;
            s.Obj = obj;
           
            // The AsyncResult is passed as state, not the RequestState. Each callback gets the
            // RequestState back through the result's AsyncState.
            req.BeginGetResponse(new AsyncCallback(GetTextPageCallback), result);
            return result;
        }

        public String[] EndGetSearchDictionary(IAsyncResult asyncParam)
        {
            AsyncResult<string[]> result = (AsyncResult<string[]>)asyncParam;
            return result.EndInvoke();
        }

        protected void GetTextPageCallback(IAsyncResult async)
        {
            AsyncResult<string[]> result = (AsyncResult<string[]>)async.AsyncState;
            RequestState myRequestState = (RequestState)result.AsyncState;

            try
            {
                WebRequest myWebRequest = myRequestState.Request;
                myRequestState.Response = myWebRequest.EndGetResponse(async);
                CONTENTdmWebAccess.CheckResponse((HttpWebResponse)myRequestState.Response);

                Stream responseStream = myRequestState.Response.GetResponseStream();

                myRequestState.DataBufferSize = 0;
                // Reading starts from an empty buffer count. ReadTextCallback then chains each
                // further read until the stream is drained.
                myRequestState.StreamResponse = responseStream;

                // Begin the Reading
                IAsyncResult asyncRead = responseStream.BeginRead(myRequestState.BufferRead, 0, 1024, new AsyncCallback(ReadTextCallback), result);
            }
            catch (Exception e)
            {
                if (tsSearchTermDictionary.TraceError) {
                    if (e is System.Net.WebException)
                    {
                        WebResponse errorResponse = ((WebException)e).Response;
                        Trace.WriteLine("cdmSearchTermDictionary::GetTextPageCallback WebException Raised: " + e.Message + " Status: " + ((WebException)e).Status + " URI: " + (errorResponse != null ? errorResponse.ResponseUri : null));
                    }
                    else
                        Trace.WriteLine("cdmSearchTermDictionary::GetTextPageCallback Exception Raised: " + e.Message); 
                }

                // Any failure, including one raised by CheckResponse, completes the result with
                // the exception instead of throwing on the callback thread.
                result.SetAsCompleted(e, false);
                return;
            }
        }

        protected void ReadTextCallback(IAsyncResult asyncResult)
        {
            AsyncResult<string[]> result = (AsyncResult<string[]>)asyncResult.AsyncState;
            RequestState myRequestState = (RequestState)result.AsyncState;

            try
            {
                Stream responseStream = myRequestState.StreamResponse;
                int read = responseStream.EndRead(asyncResult);
                // A read of zero bytes marks the end of the stream. Any positive count is appended
                // and the next read is started.
                if (read > 0)
                {
                    //set or append the StringBuilder
                    if (myRequestState.requestData.Length == 0)
                        myRequestState.requestData = new StringBuilder(myRequestState.DecodeRead(read));
                    else
                        myRequestState.requestData.Append(myRequestState.DecodeRead(read));

                    // Continue reading
                    IAsyncResult asyncRead = responseStream.BeginRead(myRequestState.BufferRead, 0, 1024, new AsyncCallback(ReadTextCallback), result);
                    // Returning here means the result is completed only once, after the final
                    // empty read.
                    return;
                }

                //there will be no more reads. We are done!
                //at this point, we have the whole string in the myRequestState.requestData

                string[] resultArray;
                //parse the result.
                resultArray= parseResult(myRequestState.requestData.ToString());

                //set the result
                result.SetAsCompleted(resultArray, false);
            }
            catch (Exception ex)
            {
                if (tsSearchTermDictionary.TraceError)
                {
                    if (ex is System.Net.WebException)
                        Trace.WriteLine("cdmSearchTermDictionary::ReadTextCallback WebException Raised: " + ex.Message + " Status: " + ((WebException)ex).Status);
                    else
                        Trace.WriteLine("cdmSearchTermDictionary::ReadTextCallback Exception Raised: " + ex.Message); 
                }

                // Completing with the exception means the request still finishes when a read or
                // the parse fails.
                result.SetAsCompleted(ex, false);
                return;
            }
        }

        /// <summary>
        /// Takes a result raw string from a CONTENTdm search term dictionary and parses it into a string array.
        /// </summary>
        /// <param name="rawData">Raw string result from the search term dictionary</param>
        /// <returns></returns>
        private string[] parseResult(String rawData)
        {
            //parse the result. This is TEXT always!
            try
            {
                string tempBuffer = CONTENTdmWebAccess.GetCONTENTdmOldStyleResults(rawData);

                //now split it by newlines.
                string[] resultArray = tempBuffer.Split('\n');
                // Only '\n' splits the text, so any '\r' stays on the entries, and a trailing
                // newline leaves an empty last entry.
                return resultArray;
            }
            catch (System.FormatException)
            {
                // Format and application errors give null instead of an array, and the result then
                // completes with null. Any other exception reaches ReadTextCallback's catch.
                return null;
            }
            catch (System.ApplicationException)
            {
                return null;
            }
        }
    }
}
