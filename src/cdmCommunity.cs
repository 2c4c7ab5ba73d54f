/*
 * Downloads a roster of community collections over HTTP and turns its XML into CommunityLink
 * entries. BeginFetchCommunityInformation creates the request and wraps a RequestState in an
 * AsyncResultNoResult. GetTextPageCallback obtains the response and starts 1024-byte reads, and
 * ReadTextCallback keeps appending decoded text until a read returns zero. Both callbacks complete
 * the result, passing any caught exception to it. EndFetchCommunityInformation must receive the
 * IAsyncResult from Begin; it closes the stream and response, then parses the text with
 * ParseResults and parseItem.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;

namespace SOLRINOR
{
    public static class cdmCommunity
    {
        #region Private Fields
        
        /// <summary>
        /// The configured level decides what is traced: errors in the begin method and both
        /// callbacks, and at verbose level the whole downloaded text.
        /// </summary>
        private static TraceSwitch tsCommunity = new TraceSwitch("tsCommunity", "TraceSwitch for cdmCommunity class");
        
        #endregion

        #region Class Constants

        /// <summary>
        /// The default address of the roster; the appSettings key CommunityURL (CommunityUrlSetting)
        /// in SOLRINOR.exe.config names another. Both the request and its parsing depend on the
        /// document found at this address.
        /// </summary>
        private const string communityURL = @"http://www.community-collections.example/contentdm/collections/collections.xml";

        /// <summary>
        /// Key looked up in appSettings; when the key is absent the lookup yields null and the
        /// constant default address is used instead.
        /// </summary>
        public const string CommunityUrlSetting = "CommunityURL";

        #endregion

        #region Inner Classes

        /// <summary>
        /// One roster entry; any of the link, source or title children missing from an item leaves
        /// the matching field null.
        /// </summary>
        public class CommunityLink
        {
            #region Public Fields

            public string Organization;
            public string Title;
            public string Link;

            #endregion

            public override string ToString()
            {
                // Concatenation treats a null field as empty, so an item with only a title gives "
                // - Title".
                return Organization + " - " + Title;
            }
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Asynchronous method to begin the calls to get the community information.  The results
        /// should be obtained by calling EndFetchCommunityInformation.
        /// </summary>
        /// <param name="callback">The method to call once the asynchronous operation has been completed.</param>
        /// <returns>An AsyncResult Corresponding to the operation.</returns>
        public static IAsyncResult BeginFetchCommunityInformation(AsyncCallback callback)
        {
            //create a Request State Object and AsyncResult to store the information for the call to the webserver
            RequestState requestState = new RequestState();
            AsyncResultNoResult result;

            // The Uri is built outside the try block, so a setting that is not a valid absolute
            // URI throws straight to the caller without being traced.
            Uri uri = new Uri(System.Configuration.ConfigurationManager.AppSettings[CommunityUrlSetting] ?? communityURL);
            try
            {
                // The cast fails for a scheme whose WebRequest.Create result is not an
                // HttpWebRequest; that exception is traced and rethrown below.
                System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(uri);
                requestState.Request = request;

                //create the asyncresult and store it in the state of the request
                result = new AsyncResultNoResult(callback, requestState);

                //make the asynchronous call to the webserver
                request.BeginGetResponse(GetTextPageCallback, result);
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(tsCommunity.TraceError, string.Format("cdmCommunity::BeginGetCollectionDescription {0}", e.Message));
                // Rethrowing keeps the stack trace; the caller gets the failure synchronously and
                // no callback runs.
                throw;
            }
            return result;
        }

        /// <summary>
        /// Finish the asynchronous operation and recieve the results of the operation to fetch the
        /// community information.
        /// </summary>
        /// <param name="asyncParam">The IAsyncResult corresponding to the operation.</param>
        /// <returns>An array of objects of type CommunityLink which describe the known community collections.</returns>
        public static CommunityLink[] EndFetchCommunityInformation(IAsyncResult asyncParam)
        {
            AsyncResultNoResult result = (AsyncResultNoResult)asyncParam;
            RequestState myRequestState = (RequestState)result.AsyncState;

            string requestData;
            try
            {
                // The finally block closes the stream and response whether EndInvoke or the read
                // of requestData throws.
                result.EndInvoke();
                requestData = myRequestState.requestData.ToString();
            }
            finally
            {
                if (myRequestState.StreamResponse != null) myRequestState.StreamResponse.Close();
                if (myRequestState.Response != null) myRequestState.Response.Close();
            }

            Trace.WriteLineIf(tsCommunity.TraceVerbose, string.Format("cdmCommunity::EndFetchCommunityInformation returned data = {0}", requestData));

            // Parsing runs after the network resources are closed, so an XmlException from
            // malformed data reaches the caller with nothing left open.
            CommunityLink[] returnData = ParseResults(requestData);
            return returnData;
        }

        #endregion

        #region Private Static Methods

        /// <summary>
        /// Fragment conformance accepts several top-level elements. The scan ignores nesting, so
        /// every "item" element at any depth is collected: for a root, a channel, then an item, the
        /// loop reads into the root and channel and hands the item to parseItem.
        /// </summary>
        private static CommunityLink[] ParseResults(string xmlData)
        {
            if (xmlData == null)
            {
                throw new ArgumentNullException("xmlData");
            }

            System.IO.StringReader sr = new System.IO.StringReader(xmlData);
            System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();

            settings.ConformanceLevel = System.Xml.ConformanceLevel.Fragment;
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;

            System.Xml.XmlReader cdmResults = System.Xml.XmlReader.Create(sr, settings);
            List<CommunityLink> retVal = new List<CommunityLink>();

            try
            {
                cdmResults.MoveToContent();
                while (!cdmResults.EOF)
                {
                    if ((cdmResults.NodeType == System.Xml.XmlNodeType.Element))
                    {
                        string elemName = cdmResults.Name;
                        switch (elemName)
                        {
                            case "item":
                                {
                                    System.Xml.XmlReader itemReader = cdmResults.ReadSubtree();
                                    CommunityLink tempLink = parseItem(itemReader);
                                    // An item with none of the recognised children still adds a
                                    // CommunityLink whose fields are all null.
                                    retVal.Add(tempLink);
                                }
                                break;
                            default:
                                // Read steps into the element's children rather than skipping
                                // them, which is how nested item elements are reached.
                                cdmResults.Read();
                                break;
                        }
                    }
                    else
                    {
                        cdmResults.Read();
                    }
                }
            }
            finally
            {
                sr.Close();
                // Both readers are closed even when parsing throws part way.
                cdmResults.Close();
            }
            return retVal.ToArray();
        }

        /// <summary>
        /// For an item whose title is A and source is B, the result has Title "A", Organization
        /// "B", a null Link, and displays as "B - A".
        /// </summary>
        private static CommunityLink parseItem(System.Xml.XmlReader reader)
        {
            CommunityLink tempLink = new CommunityLink();
            reader.MoveToContent();

            // The loop stops at the closing "item" tag. A self-closing <item/> never yields
            // an EndElement, so the loop also stops when the subtree reader reaches EOF.
            while (!reader.EOF && ((reader.NodeType != System.Xml.XmlNodeType.EndElement)||(reader.Name != "item")))
            {
                if (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    string elemName = reader.Name;
                    switch (elemName)
                    {
                        case "link":
                            // ReadElementContentAsString consumes the whole element and moves past
                            // its end tag, so no extra Read is needed; it throws if the child
                            // holds element content. A repeated child overwrites the earlier
                            // value.
                            tempLink.Link = reader.ReadElementContentAsString();
                            break;
                        case "source":
                            tempLink.Organization = reader.ReadElementContentAsString();
                            break;
                        case "title":
                            tempLink.Title = reader.ReadElementContentAsString();
                            break;
                        default:
                            // Unrecognised elements are stepped into, so a recognised child nested
                            // inside one is still read.
                            reader.Read();
                            break;
                    }
                }
                else
                {
                    reader.Read();
                }
            }
            return tempLink;
        }

        /// <summary>
        /// Runs when the response arrives; EndGetResponse throws a WebException for connection
        /// failures and for error status codes, which the catch block records.
        /// </summary>
        private static void GetTextPageCallback(IAsyncResult async)
        {
            AsyncResultNoResult result = (AsyncResultNoResult)async.AsyncState;
            RequestState myRequestState = (RequestState)result.AsyncState;
            try
            {
                System.Net.WebRequest myHttpWebRequest = myRequestState.Request;

                myRequestState.Response = myHttpWebRequest.EndGetResponse(async);

                System.IO.Stream responseStream = myRequestState.Response.GetResponseStream();

                myRequestState.DataBufferSize = 0;
                myRequestState.StreamResponse = responseStream;

                // The same count of 1024 is used for every later read in ReadTextCallback.
                responseStream.BeginRead(myRequestState.BufferRead, 0, 1024, ReadTextCallback, result);
            }
            catch (Exception e)
            {
                if (tsCommunity.TraceError)
                {
                    if (e is System.Net.WebException)
                    {
                        Trace.WriteLine("cdmCommunity::GetTextPageCallback WebException Raised: " + e.Message
                             + " Status: " + (e as System.Net.WebException).Status);
                    }
                    else
                    {
                        Trace.WriteLine("cdmCommunity::GetTextPageCallback Exception Raised: " + e.Message);
                    }
                }
                // Throwing here would not reach the caller, so the exception is stored in the
                // result for the End method to deal with.
                result.SetAsCompleted(e, false);
                return;
            }
        }

        private static void ReadTextCallback(IAsyncResult asyncResult)
        {
            AsyncResultNoResult result = (AsyncResultNoResult)asyncResult.AsyncState;
            RequestState myRequestState = (RequestState)result.AsyncState;

            try
            {
                System.IO.Stream responseStream =
                    myRequestState.StreamResponse;

                // A count of zero marks the end of the response body and ends the chain of reads.
                int read = responseStream.EndRead(asyncResult);

                if (read > 0)
                {
                    // The first chunk starts a new builder; later chunks are appended in arrival
                    // order, since each read starts only after the previous one finishes.
                    if (myRequestState.requestData.Length == 0)
                    {
                        // A multi-byte UTF-8 character split across a 1024-byte boundary is decoded
                        // whole.
                        myRequestState.requestData = new StringBuilder(myRequestState.DecodeRead(read));
                    }
                    else
                    {
                        myRequestState.requestData.Append(myRequestState.DecodeRead(read));
                    }

                    // The next read reuses the same buffer and callback, forming a chain that
                    // lasts until the stream is exhausted.
                    responseStream.BeginRead(myRequestState.BufferRead, 0,
                        1024,
                        ReadTextCallback, result);

                    return;
                }
                else
                {
                    // Completing with a null exception signals success; the End method then reads
                    // the accumulated requestData.
                    result.SetAsCompleted(null, false);
                    return;
                }
            }
            catch (Exception e)
            {
                if (tsCommunity.TraceError)
                {
                    if (e is System.Net.WebException)
                    {
                        Trace.WriteLine("cdmCommunity::ReadTextCallback WebException Raised: " + e.Message
                             + " Status: " + (e as System.Net.WebException).Status);
                    }
                    else
                    {
                        Trace.WriteLine("cdmCommunity::ReadTextCallback Exception Raised: " + e.Message);
                    }
                }
                // Errors raised mid-download complete the result the same way, and any partly read
                // text is left unparsed.
                result.SetAsCompleted(e, false);
                return;
            }
        }
        #endregion
    }
}
