/*
 * Models one remote collection: its names, counts, publish state, permissions and metadata field
 * definitions, plus the per-user profiles kept for it. Collection info, description and field
 * lists come from three Begin/End pairs. Each Begin sends an HTTP GET whose response
 * GetTextPageCallback and then ReadTextCallback drain into the RequestState text buffer, and the
 * matching End parses that text into properties. The field lookups read MetadataFields, which
 * stays null until EndFetchMetadataFields has run. Profiles live as registry keys under server
 * URL, then alias, then profile name, and each save also rewrites profileInformation.xml in the
 * profile folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Diagnostics;
using SOLRINOR.ImageRights;
using SOLRINOR.Resources;

namespace SOLRINOR
{
    /// <summary>
    /// Each instance is built from a cdmServer, and every request and URL here is derived from that
    /// server's URL, version, web site URL and credentials. The alias identifies the collection on
    /// that server and also names its registry key.
    /// </summary>
    public class cdmCollection
    {
        /// <summary>
        /// CreateProfileInformation refuses a new profile once the collection already holds more
        /// than this many.
        /// </summary>
        public const int MaxProfilesPerCollection = 20; 
        public const int PAGE_TITLE_MAX_LENGTH = 256;
        /// <summary>
        /// Shared by all instances; its level decides which Trace.WriteLineIf calls in this class
        /// produce output.
        /// </summary>
        private static TraceSwitch tsCollection = new TraceSwitch("tsCollection", "TraceSwitch for cdmCollection class");
        private string p_collectionName;
        private string p_collectionAlias;
        private string p_CollectionLocation;
        private string p_CollectionDescription;
        public cdmServer server;
        /// <summary>
        /// Filled only by parseMetadataFields and null until a field fetch completes, so
        /// FieldCount, GetTitle and the other lookups throw NullReferenceException before then.
        /// </summary>
        private cdmMetadata[] p_metadataFields;

        /// <summary>
        /// Null until SetupCache runs; the Cache property exposes it as it is.
        /// </summary>
        private cdmCache p_cache;
        private cdmDataSet p_resultSet;
        private DateTime p_lastAccessed;
        /// <summary>
        /// Keeps DateTime's default (year 1) until a buildtime value parses; LastBuild treats year
        /// 1 as never built.
        /// </summary>
        private DateTime p_LastBuild;
        private int p_CollectionItemCount;
        private int p_ApprovalItemCount;
        private string p_CollectionItemBreakDown;
        private bool p_IsPublished;
        private string p_CollectionPermissions;
        private cdmImageRightsCollection p_ImageRights;

        /// <summary>
        /// Relative path with no leading slash, so it resolves under the path of serverURL rather
        /// than at the host root; the alias is joined on by plain concatenation.
        /// </summary>
        const string ConfigFile = "dmscripts/admin/fields.php?CISOROOT=";

        public String CollectionName { get { return p_collectionName; } set { p_collectionName = value; } }


        /// <summary>
        /// returns strings suitable for printing on screen
        /// 
        /// Takes in a string and outputs it with amperands escaped using two ampersands.
        /// This is so the string can be used in a Windows Control without having 
        /// the characters disappear.  See the MSDN for more information on controls.
        /// </summary>
        /// <returns>A string with ampersands escaped.</returns>
        public String CollectionNameWithEscapedAmpersand
        {
            get
            {
                // Null and empty names come back unchanged rather than as an empty string.
                if (string.IsNullOrEmpty(p_collectionName))
                {
                    return p_collectionName;
                }

                string tmpString = p_collectionName;

                
                // For example, 'Maps & Plans' becomes 'Maps && Plans'; every ampersand is doubled,
                // so 'A&&B' becomes 'A&&&&B'.
                tmpString = tmpString.Replace("&", "&&");
                       
           
                
                return tmpString;

            }
        }

        public string CollectionAlias { get { return p_collectionAlias; } set { p_collectionAlias = value; } }
        public string CollectionLocation { get { return p_CollectionLocation; } set { p_CollectionLocation = value; } }
        public cdmCache Cache { get { return p_cache; } }
        public string CollectionDescription { get { return p_CollectionDescription; } set { p_CollectionDescription = value; } }
        public int FieldCount { get { return p_metadataFields.Length; } }
        public cdmMetadata[] MetadataFields { get { return p_metadataFields; } private set { p_metadataFields = value; } }
        public string serverURL { get { return server.URL; } }
        public cdmDataSet resultSet { get { return p_resultSet; } set { p_resultSet = value; } }
        public DateTime LastAccessed { get { return p_lastAccessed; } private set { p_lastAccessed = value; } }
        public int CollectionItemCount { get { return p_CollectionItemCount; } set { p_CollectionItemCount = value; } }
        public int ApprovalItemCount { get { return p_ApprovalItemCount; } set { p_ApprovalItemCount = value; } }
        public string CollectionItemBreakDown { get { return p_CollectionItemBreakDown; } set { p_CollectionItemBreakDown = value; } }
        /// <summary>
        /// Year 1 is the default that p_LastBuild keeps when no buildtime was parsed or TryParse
        /// failed; otherwise the value is the full month name, two-digit day and four-digit year,
        /// then the short time, all in the current culture.
        /// </summary>
        public string LastBuild { get { if (1 == p_LastBuild.Year) { return ApplicationStrings.CollectionNoBuilt; } return String.Format("{0} {1}", p_LastBuild.ToString("MMMM dd, yyyy"), p_LastBuild.ToShortTimeString()); } }
        public bool IsPublished { get { return p_IsPublished; } set { p_IsPublished = value; } }
        public string CollectionPermissions { get { return p_CollectionPermissions; } set { p_CollectionPermissions = value; } }
        public cdmImageRightsCollection ImageRights { get { return p_ImageRights; } private set { p_ImageRights = value; } }

        public string CollectionBrowseUrl
        {
            get
            {
                // Only the first character of server.Version is converted, so a version string
                // starting with 6 through 9 selects the newer search path, and one starting with a
                // non-digit makes Convert.ToInt32 throw FormatException.
                if(Convert.ToInt32(server.Version.Substring(0, 1)) >= 6)
                {
                    // The slash is added only when the alias lacks one, so '/abc' and 'abc' both
                    // give a URL ending in 'cdm/search/collection/abc'; no slash is inserted
                    // between WebSiteUrl and 'cdm'.
                    if (CollectionAlias.StartsWith("/"))
                    { return string.Format("{0}cdm/search/collection{1}", server.WebSiteUrl, CollectionAlias); }
                    else
                    { return string.Format("{0}cdm/search/collection/{1}", server.WebSiteUrl, CollectionAlias); }
                }
                else
                { return string.Format("{0}cdm4/browse.php?CISOROOT={1}", server.WebSiteUrl, CollectionAlias); }
            }
        }

        /// <summary>
        /// Sets the owning server and an empty image-rights collection; names, alias, fields and
        /// cache stay unset until assigned or fetched.
        /// </summary>
        public cdmCollection(cdmServer serv)
        {
            server = serv;
            ImageRights = new cdmImageRightsCollection();
        }


        public void SetupCache(cdmProfile profile)
        {
            // The alias is checked before the cache is built, and a missing one raises
            // NullReferenceException; the profile is handed to the cdmCache constructor.
            if (CollectionAlias == null)
            {
                throw new NullReferenceException("Collection alias is null");
            }

            p_cache = new cdmCache(profile);

        }

        public override string ToString()
        {
            return CollectionName; //list only title
        }

        /// <summary>
        /// Starts an asynchronous request to the server to get the collection Information
        /// </summary>
        /// <param name="callback">method called when (if) the server call or subsequent processing throws an exception</param>
        /// <returns>an IAsyncResult with details on the call for use in EndGetCollectionInformation following the
        /// callback (if exceptions are raised)</returns>
        public IAsyncResult BeginGetCollectionInformation(AsyncCallback callback)
        {
            // The leading slash makes this an absolute path reference, so resolving it against
            // serverURL drops any path the server URL carries: with a base path of /a/ the request
            // still goes to /cgi-bin/admin/collinfo.exe on that host.
            string dmCollInfoRequest = "/cgi-bin/admin/collinfo.exe?CISODB=" + this.CollectionAlias;
            // Built outside the try block, so an invalid serverURL throws UriFormatException
            // without the error trace below.
            Uri urlCollectionRequest = new Uri(new Uri(serverURL), dmCollInfoRequest);
            
            try
            {
                // The cast needs an http or https URL; another scheme fails here, and the catch
                // traces and rethrows it.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(urlCollectionRequest);
                request.Credentials = server.Authentication;

                RequestState asynchRequest = new RequestState();
                asynchRequest.Request = request;
                asynchRequest.Obj = this;

                

                // The caller's callback travels inside this AsyncResultNoResult together with the
                // request state; the two callbacks later recover both from it, and completing it
                // is what ends the operation.
                AsyncResultNoResult async = new AsyncResultNoResult(callback, asynchRequest);
                // Hits REST API GET request: /cgi-bin/admin/collinfo.exe?CISODB=<collection alias>
                request.BeginGetResponse(new AsyncCallback(GetTextPageCallback), async);

                // Returns as soon as the request is started; the response is handled later in
                // GetTextPageCallback.
                return async;
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(cdmCollection.tsCollection.TraceError, string.Format("cdmCollection::BeginGetCollectionInformation {0}", ex.Message));
                throw;
            }
        }

        public void EndGetCollectionInformation(IAsyncResult asyncParam)
        {
            // The casts accept only the IAsyncResult returned by BeginGetCollectionInformation;
            // any other object throws InvalidCastException.
            AsyncResultNoResult async = (AsyncResultNoResult)asyncParam;
            RequestState asynchRequest = (RequestState)async.AsyncState;

            try
            {
                async.EndInvoke();
           
                // Parses the whole body gathered by ReadTextCallback; the values land in this
                // object's properties, so nothing is returned.
                parseCollectionInformation(asynchRequest.requestData.ToString());
            }
            finally
            {
                // Response and stream are closed whether parsing succeeded or threw; either may
                // still be null if the request failed before GetTextPageCallback stored it.
                if (asynchRequest.Response != null)
                    asynchRequest.Response.Close();
                if (asynchRequest.StreamResponse != null)
                    asynchRequest.StreamResponse.Close();
            }
        }

        private void parseCollectionInformation(string buffer)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            Trace.WriteLineIf(cdmCollection.tsCollection.TraceVerbose, "cdmCollection::parseCollectionInformation() Entering");

            // An empty string is rejected with ArgumentNullException just like null, so an empty
            // response body surfaces as an argument error.
            if (String.IsNullOrEmpty(buffer))
            {
                throw new ArgumentNullException("buffer");
            }

            // The raw response passes through CONTENTdmWebAccess.ScrubXml before parsing;
            // parseMetadataFields has no such step.
            string scrubbedBuffer = CONTENTdmWebAccess.ScrubXml(buffer);
            StringReader stringReader = new StringReader(scrubbedBuffer);
            // Fragment conformance lets the reader accept a body with several top-level elements
            // and no single root.
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;
            XmlReader metaReader = XmlReader.Create(stringReader, settings);

            String name;
            try
            {
                // Each recognised case reads its whole element and moves past it; the default and
                // non-element branches step one node forward, which enters unknown elements, so
                // matching tags nested at any depth are still found.
                metaReader.MoveToContent();
                while (!metaReader.EOF)
                {
                    if (metaReader.NodeType == XmlNodeType.Element)
                    {
                        name = metaReader.Name;
                     
                        switch (name)
                        {
                            case "numitems":
                                // The element body must be an integer, or ReadElementContentAsInt
                                // throws and the parse stops.
                                CollectionItemCount = metaReader.ReadElementContentAsInt();
                                break;
                            case "pending":
                                ApprovalItemCount = metaReader.ReadElementContentAsInt();
                                break;
                            case "types":
                                // ReadOuterXml keeps the element's own tags and all its children
                                // as markup, so CollectionItemBreakDown holds raw XML rather than
                                // parsed counts.
                                CollectionItemBreakDown = metaReader.ReadOuterXml();
                                break;
                            case "buildtime": //2011-09-20 16:04:33
                                // ReadString returns only the element's text content.
                                string dateString = metaReader.ReadString();
                                if (!string.IsNullOrEmpty(dateString))
                                {//Hack cause for some reason date calcualted from database is screwed up
                                    // Two dashes go in at fixed positions: an eight-digit run
                                    // YYYYMMDD becomes YYYY-MMDD after the first insert and
                                    // YYYY-MM-DD after the second. A value shorter than six
                                    // characters makes Insert throw ArgumentOutOfRangeException.
                                    dateString = dateString.Insert(4, "-");
                                    dateString = dateString.Insert(7, "-");
                                    // On failure TryParse sets p_LastBuild to DateTime.MinValue,
                                    // so LastBuild then shows the not-built text; parsing follows
                                    // the current culture.
                                    bool isDate = DateTime.TryParse(dateString, out p_LastBuild);
                                    if (!isDate)
                                    {
                                        Trace.WriteLineIf(cdmCollection.tsCollection.TraceError, string.Format("cdmCollection::parseCollectionInformation The Last Build Date from the server '{0}' is not a correctly formatted date", dateString));
                                    }
                                }
                                break;
                            case "publish":
                                // A publish value of 0 sets IsPublished true, and every other
                                // integer sets it false.
                                int collectionIsPublished = metaReader.ReadElementContentAsInt();
                                if (collectionIsPublished == 0)
                                {
                                    IsPublished = true;
                                }
                                else
                                { IsPublished = false; }
                                break;
                            case "collperm":

                              CollectionPermissions = metaReader.ReadElementContentAsString();
                                break;
                            
                            default:
                                metaReader.Read();
                                break;
                        }
                    }
                    else
                    { metaReader.Read(); }
                }
            }
            catch (XmlException ex)
            {
                // Only XmlException is traced here; other exceptions, such as one from the date
                // inserts, leave the method untraced. Both readers are closed either way.
                Trace.WriteLineIf(cdmCollection.tsCollection.TraceError, string.Format("cdmCollection::parseCollectionInformation XmlException raised - {0}.", ex.Message));
                throw;
            }
            finally
            {
                stringReader.Close();
                metaReader.Close();
            }
        }

        /// <summary>
        /// Starts an asynchronous request to the server to get the collection Description
        /// </summary>
        /// <param name="callback">method called when (if) the server call or subsequent processing throws an exception</param>
        /// <returns>an IAsyncResult with details on the call for use in EndGetCollectionDescription following the
        /// callback (if exceptions are raised)</returns>
        public IAsyncResult BeginGetCollectionDescription(AsyncCallback callback)
        {
            // Hits REST API GET request: /cgi-bin/admin/getfile.exe?CISOFILE=<collection alias>/index/etc/about.txt
            string dmCollInfoRequest = string.Format("/cgi-bin/admin/getfile.exe?CISOFILE={0}/index/etc/about.txt", CollectionAlias);
            // As with the info request, the leading slash anchors the path at the host root of
            // serverURL. The alias is spliced into the file path as it stands, so '/abc' gives
            // 'CISOFILE=/abc/index...' while 'abc' gives 'CISOFILE=abc/index...'.
            Uri urlCollectionRequest = new Uri(new Uri(serverURL), dmCollInfoRequest);

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(urlCollectionRequest);
                request.Credentials = server.Authentication;

                // Unlike the info request, Obj is not set; only the web request is stored for the
                // callbacks.
                RequestState asynchRequest = new RequestState();
                asynchRequest.Request = request;

                AsyncResultNoResult async = new AsyncResultNoResult(callback, asynchRequest);
                // Uses the same callback chain, so the description text is gathered in requestData
                // just as collection info is.
                request.BeginGetResponse(new AsyncCallback(GetTextPageCallback), async);

                return async;
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(cdmCollection.tsCollection.TraceError, string.Format("cdmCollection::BeginGetCollectionDescription {0}", ex.Message));
                throw;
            }
        }

        /// <summary>
        /// Ends an asynchronous request to get the collection description from the server.
        /// </summary>
        /// <param name="asyncParam">The IAsyncResult returned by the call to BeginGetCollectionDesription.</param>
        /// <returns>The collection description.</returns>
        public String EndGetCollectionDescription(IAsyncResult asyncParam)
        {
            string coll_desc;
            AsyncResultNoResult async = (AsyncResultNoResult)asyncParam;
            RequestState asynchRequest = (RequestState)async.AsyncState;
            try
            {
                async.EndInvoke();
                coll_desc = asynchRequest.requestData.ToString();

                // Everything up to and including the first newline is dropped: 'Title\nAbout the
                // maps' gives 'About the maps'. With no newline, IndexOf returns -1, and
                // Substring(0) keeps the whole text.
                int first_return = coll_desc.IndexOf('\n');
                CollectionDescription = coll_desc.Substring(first_return + 1);

                // App default for no collection description = Collection description undefined
                if ("Collection description undefined" == CollectionDescription)
                { CollectionDescription = ""; }

                // The result is also kept in CollectionDescription for later reads.
                return this.CollectionDescription;
            }
            finally
            {
                if (asynchRequest.Response != null)
                    asynchRequest.Response.Close();
                if (asynchRequest.StreamResponse != null)
                    asynchRequest.StreamResponse.Close();
            }
        }

        #region private methods

        /// <summary>
        /// First stage of every request in this class: it finishes the response, stores the
        /// response and its stream on the RequestState, and starts the first chunk read. Failures
        /// here end the operation through SetAsCompleted instead of being thrown, since this runs
        /// as an AsyncCallback with no caller frame to catch them.
        /// </summary>
        protected void GetTextPageCallback(IAsyncResult async)
        {
            // Two levels of state: the IAsyncResult from BeginGetResponse carries the
            // AsyncResultNoResult, whose own AsyncState is the RequestState. The metadata
            // request's AsyncResult<cdmMetadata[]> also passes this cast, as
            // EndFetchMetadataFields assigns that type to an AsyncResultNoResult variable.
            AsyncResultNoResult asyncResult = (AsyncResultNoResult)async.AsyncState;
            RequestState asyncRequest = (RequestState)asyncResult.AsyncState;

            try
            {
                WebRequest webRequest = asyncRequest.Request;
                // For HttpWebRequest, an error status such as 404 or 500 makes EndGetResponse
                // throw WebException, which the catch turns into a failed completion.
                asyncRequest.Response = webRequest.EndGetResponse(async);

                // required to get valid error handling
                CONTENTdmWebAccess.CheckResponse((HttpWebResponse)asyncRequest.Response);

                Stream responseStream = asyncRequest.Response.GetResponseStream();
                // The byte count is reset before the first read; requestData is not touched here,
                // so the empty check in ReadTextCallback decides whether a new builder starts.
                asyncRequest.DataBufferSize = 0;
                asyncRequest.StreamResponse = responseStream;

                // Each call reads at most 1024 bytes into BufferRead; ReadTextCallback keeps
                // asking for more until the stream is drained.
                responseStream.BeginRead(asyncRequest.BufferRead, 0, 1024, new AsyncCallback(ReadTextCallback), asyncResult);

            }
            catch (Exception ex)
            {
                if (cdmCollection.tsCollection.TraceError)
                {
                    if (ex is WebException)
                    {
                        Trace.WriteLine("cdmCollection::GetTextPageCallback WebException Raised: " + ex.Message + " Status: " + ((WebException)ex).Status);
                    }
                    else
                    {
                        Trace.WriteLine("cdmCollection::GetTextPageCallback Exception Raised: " + ex.Message);
                    }
                }
                // The exception is recorded on the async result rather than rethrown, and false
                // reports that the operation did not complete synchronously.
                asyncResult.SetAsCompleted(ex, false);
            }
        }

        /// <summary>
        /// This reads 1024-byte chunks one after another until EndRead returns 0, then completes
        /// the AsyncResult. A multi-byte UTF-8 character split between two chunks is decoded whole,
        /// because DecodeRead keeps its first bytes until the next chunk.
        /// </summary>
        protected void ReadTextCallback(IAsyncResult asyncResult)
        {
            // Unwraps the same two levels of state as GetTextPageCallback.
            AsyncResultNoResult async = (AsyncResultNoResult)asyncResult.AsyncState;
            RequestState asyncRequest = (RequestState)async.AsyncState;

            try
            {
                Stream parentStream = asyncRequest.StreamResponse;
                // EndRead gives the number of bytes actually read, which may be fewer than 1024;
                // zero marks the end of the response body.
                int read = parentStream.EndRead(asyncResult);
                if (read > 0)
                {
                    if (asyncRequest.requestData.Length == 0)
                    {//subsequent reads overwite this if it already exists
                        asyncRequest.requestData = new StringBuilder(asyncRequest.DecodeRead(read));
                    }
                    else
                    {
                        asyncRequest.requestData.Append(asyncRequest.DecodeRead(read));
                    }
                    // Each chunk starts the next read from inside its own callback, so chunks
                    // arrive strictly in order with one read outstanding per request.
                    parentStream.BeginRead(asyncRequest.BufferRead, 0, 1024, new AsyncCallback(ReadTextCallback), async);
                    return;
                }

                // A null exception marks success; the full text is now in requestData for the End
                // method to parse.
                async.SetAsCompleted(null, false);
            }
            catch (Exception ex)
            {
                if (cdmCollection.tsCollection.TraceError)
                {
                    if (ex is WebException)
                    {
                        Trace.WriteLine("cdmCollection::ReadTextCallback WebException Raised: " + ex.Message + " Status: " + ((WebException)ex).Status);
                    }
                    else
                    {
                        Trace.WriteLine("cdmCollection::ReadTextCallback Exception Raised: " + ex.Message);
                    }
                }
                // Failures while reading end the operation the same way as in GetTextPageCallback;
                // requestData may then hold only the part read so far.
                async.SetAsCompleted(ex, false);
            }
        }
        #endregion private methods
        #region metadata fields

        /// <summary>
        /// Asynchronous method to get a collections fields
        /// </summary>
        /// <param name="callback">method called when (if) the server call or subsequent processing throws an exception</param>
        /// <returns>an IAsyncResult with details on the call for use in EndFetchMetadataFields following the
        /// callback (if exceptions are raised)</returns>
        public IAsyncResult BeginFetchMetadataFields(AsyncCallback callback)
        {
            // Unlike the other Begin methods, this one uses a typed AsyncResult<cdmMetadata[]> and
            // has no try/catch, so a failure creating or starting the request reaches the caller
            // with no trace line.
            RequestState asyncRequestState = new RequestState();
            AsyncResult<cdmMetadata[]> AsyncResult;
            AsyncResult = new AsyncResult<cdmMetadata[]>(callback, asyncRequestState);

            string dmQuery = ConfigFile + CollectionAlias;

            // ConfigFile has no leading slash, so it resolves relative to serverURL's path: a base
            // path of /a/ gives /a/dmscripts/admin/fields.php, while a base path of /a with no
            // trailing slash replaces the last segment and gives /dmscripts/admin/fields.php.
            Uri uri = new Uri(new Uri(serverURL), dmQuery);

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            request.Credentials = server.Authentication;
            request.PreAuthenticate = true;

            asyncRequestState.Request = request;
            // Hits REST API GET request: /dmscripts/admin/fields.php?CISOROOT=<collection alias>
            request.BeginGetResponse(new AsyncCallback(GetTextPageCallback), AsyncResult);
            return AsyncResult;
        }

        /// <summary>
        /// Ends the asynchronous request started by BeginFetchMetadataFields.
        /// </summary>
        /// <param name="asyncParam">The IAsyncResult returned by the application from the call to BeginFetchMetaDataFields</param>
        /// <returns>the array of metadata fields generated by the call</returns>
        public cdmMetadata[] EndFetchMetadataFields(IAsyncResult asyncParam)
        {
            // The typed result is used through its AsyncResultNoResult base; the returned array
            // comes from MetadataFields after parsing, not from the async result.
            AsyncResultNoResult async = (AsyncResult<cdmMetadata[]>)asyncParam;
            RequestState asynchRequest = (RequestState)async.AsyncState;
            try
            {
                async.EndInvoke();
                parseMetadataFields(asynchRequest.requestData.ToString());

                // Returns the same array that MetadataFields now exposes, so callers and this
                // collection share it.
                return this.MetadataFields;
            }
            finally
            {
                if (asynchRequest.Response != null)
                    asynchRequest.Response.Close();
                if (asynchRequest.StreamResponse != null)
                    asynchRequest.StreamResponse.Close();
            }
        }
        /// <summary>
        /// Used to parse the xml data returned by the server data which has been read from the server into an XmlDocument
        /// and from there into the metadata array (p_metadataFields)
        /// </summary>
        /// <param name="xmldata"></param>
        private void parseMetadataFields(string xmldata)
        {
            List<cdmMetadata> lstMetadata = new List<cdmMetadata>();
            string name;
 
            
            Trace.WriteLineIf(cdmCollection.tsCollection.TraceVerbose, "cdmCollection::parseMetadataFields(String buffer) Entering");

            // Only null is rejected; an empty string goes on to the reader, and the text is not
            // scrubbed first.
            if (xmldata == null) {
                throw new ArgumentNullException("xmldata");
            }
            StringReader strReader = new StringReader(xmldata);
            XmlReaderSettings settings = new XmlReaderSettings();

            settings.ConformanceLevel = ConformanceLevel.Fragment;
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;
            XmlReader metaReader = XmlReader.Create(strReader, settings);

            try
            {

                metaReader.MoveToContent();
                while (!metaReader.EOF)
                {
                    if (metaReader.NodeType == XmlNodeType.Element)
                    {
                        name = metaReader.Name;

                        switch(name)
                        {
                            // A nonzero code in the response aborts the whole parse with an
                            // ApplicationException that has no message, and the previous
                            // MetadataFields stays in place.
                            case "code":
                                int returnCode = metaReader.ReadElementContentAsInt();
                                if (returnCode != 0)
                                {
                                    throw new ApplicationException();
                                }
                                break;
                            // The container is stepped into so that the loop reaches its field
                            // children.
                            case "fields":
                                metaReader.Read();
                                break;
                            case "field":
                                // ReadSubtree gives a reader bounded to this one field element, so
                                // parseMetadataSubTree cannot read past it into the next field.
                                XmlReader subtree = metaReader.ReadSubtree();

                                cdmMetadata metaData = parseMetadataSubTree(subtree);
                                lstMetadata.Add(metaData);
                                break;

                            default:
                                metaReader.Read();
                                break;
                        }

                    }
                    else
                    {
                        metaReader.Read();
                    }
                }

            }
            catch (XmlException ex)
            {
                Trace.WriteLineIf(cdmCollection.tsCollection.TraceError, string.Format("XmlException raised - {0}.", ex.Message));
                throw;
            }
            finally
            {
                strReader.Close();
                metaReader.Close();
            }
            // Assigned only after the loop ends without throwing, so a failed parse keeps the
            // earlier field list. Fields keep their order in the response, which the index-based
            // lookups rely on.
            MetadataFields = lstMetadata.ToArray();
        }

        /// <summary>
        /// Gathers the child values of one field element, then picks the cdmMetadata subclass and
        /// copies the values onto it; a missing child keeps its default above, an empty string or
        /// false.
        /// </summary>
        private cdmMetadata parseMetadataSubTree(XmlReader reader)
        {
            string type = "";
            string NickName = "";
            string dmMap = "";
            string tag = "";
            string FieldName = "";
            string name = "";
            string vocdb = "";
            bool admin = false;
            bool search = false;
            bool hidden = false;
            bool big = false;
            bool vocab = false;
            bool require = false;
            bool readOnly = false;

            reader.MoveToContent();

            // Loops until the closing field tag; each recognised child is read whole, and unknown
            // elements are stepped into.
            while (!(reader.NodeType == XmlNodeType.EndElement && "field" == reader.Name))
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    name = reader.Name;
                    switch (name)
                    {
                        case "admin":
                            // Every flag child follows the same rule: exactly '0' gives false, and
                            // any other text, including an empty element, gives true.
                            if ("0" == reader.ReadElementContentAsString())
                            {
                                admin = false;
                            }
                            else
                            {
                                admin = true;
                            }
                            break;
                        case "nickname":
                            NickName = reader.ReadElementContentAsString();
                            break;
                        case "name":
                            FieldName = reader.ReadElementContentAsString();
                            break;
                        case "type":
                            type = reader.ReadElementContentAsString();
                            break;
                        case "size":
                            // Only whether size is '0' matters; its numeric value is reduced to
                            // the Big flag.
                            if ("0" == reader.ReadElementContentAsString())
                            {
                                big = false;
                            }
                            else
                            {
                                big = true;
                            }
                            break;
                        case "search":
                            if ("0" == reader.ReadElementContentAsString())
                            {
                                search = false;
                            }
                            else
                            {
                                search = true;
                            }
                            break;
                        case "hidden":
                            if ("0" == reader.ReadElementContentAsString())
                            {
                                hidden = false;
                            }
                            else
                            {
                                hidden = true;
                            }
                            break;
                        case "vocab":
                            if ("0" == reader.ReadElementContentAsString())
                            {
                                vocab = false;
                            }
                            else
                            {
                                vocab = true; 
                            }
                            break;
                        case "vocdb":
                            // The vocabulary source is used only when vocab is on, and then only
                            // for text fields.
                            vocdb = reader.ReadElementContentAsString();
                            break;
                        case "dcmap":
                            dmMap = reader.ReadElementContentAsString();
                            break;
                        case "req":
                            if ("0" == reader.ReadElementContentAsString())
                            {
                                require = false;
                            }
                            else
                            {
                                require = true;
                            }
                            break;
                        case "readonly":
                            if ("0" == reader.ReadElementContentAsString())
                            {
                                readOnly = false;
                            }
                            else
                            {
                                readOnly = true;
                            }
                            break;
                        case "tag":
                            tag = reader.ReadElementContentAsString();
                            break;

                        default:
                            reader.Read();
                            break;
                    }
                }
            }
            cdmMetadata mdata;
            // The type is tested before the nickname, so a dmoclcno field of type DATE, FTS or
            // FULLRES becomes that type's class; only otherwise does the dmoclcno nickname pick
            // cdmOCLCNumberMetadata. All comparisons are exact and case-sensitive.
            if ("DATE" == type)
            {
                mdata = new cdmDateMetadata();
            }
            else if ("FTS" == type)
            {
                mdata = new cdmFullTextMetadata();
            }
            else if ("FULLRES" == type)
            {
                mdata = new cdmFullResMetadata();
            }
            else if ("dmoclcno" == NickName)
            {
                mdata = new cdmOCLCNumberMetadata();
            }
            else
            {
                mdata = new cdmTextMetadata();
            }

            mdata.NickName = NickName;
            mdata.FieldName = FieldName;
            mdata.Searchable = search;
            mdata.Required = require;
            mdata.ReadOnly = readOnly;
            mdata.Big = big;
            mdata.Hidden = hidden;
            mdata.Admin = admin;
            mdata.DublinCoreMap = dmMap;
            mdata.ControlledVocabulary = vocab;
            // A controlled vocabulary on any field that is not a cdmTextMetadata aborts the whole
            // parse, with a message naming the field.
            if (vocab)
            {
                if(mdata is cdmTextMetadata)
                { ((cdmTextMetadata)mdata).InitializeControlledVocabulary(vocdb); }
                else
                {
                    throw new ApplicationException(string.Format("Only text fields can have controlled vocabularies. Please turn off controlled vocabulary for the '{0}' field.", mdata.FieldName));
                }
            }

            return mdata;
        }


        #endregion metadata fields

        #region Get Collection Details
        /// <summary>
        /// Returns the cdmMetadata for the first occurance of Title in the Collection
        /// </summary>
        /// <returns></returns>
        public cdmMetadata GetTitle()
        {
            // Scans in field order and returns the first match; if no field is flagged it throws
            // InvalidOperationException rather than returning null.
            foreach (cdmMetadata mdata in this.MetadataFields)
            {
                if (mdata.IsTitle)
                {
                    return mdata;
                }
            }
            throw new InvalidOperationException("No Title field in collection");
        }


        /// <summary>
        /// Returns the position of the first full-text field in MetadataFields, or -1 if there is
        /// none: for fields text, date, full text the result is 2.
        /// </summary>
        public int GetFullTextField()
        {
            int count = 0;
            int retValue;
            foreach (cdmMetadata mdata in this.MetadataFields)
            {
                if (mdata is cdmFullTextMetadata)
                {
                    retValue = count;
                    return retValue;
                }
                count++;
            }
            return -1;

        }

        /// <summary>
        /// Only an index at or beyond FieldCount gives null; a negative index still reaches the
        /// array and throws IndexOutOfRangeException.
        /// </summary>
        public cdmMetadata GetMetadataField(int i)
        {
            if (i >= this.FieldCount)
            {
                return null;
            }
            else

                return this.MetadataFields[i];
        }
        #region GetMetadataField(string nick)

        /// <summary>
        /// Returns the cdmMetadata element which has a NickName property the same as the passed in parameter
        /// </summary>
        /// <param name="nick"></param>
        /// <returns>cdmMetadata</returns>
        public cdmMetadata GetMetadataField(string nick)
        {
            if (nick == null)
            {
                throw new ArgumentNullException("nick");
            }
            cdmMetadata metadata; 

            // The match is exact and case-sensitive, and the first field with that nickname wins.
            foreach (cdmMetadata mdata in p_metadataFields)
            {
                if (nick == mdata.NickName)
                {
                    metadata = mdata;    
                    
                    return metadata;
                }
            }
            
            Trace.WriteLineIf(cdmCollection.tsCollection.TraceError, string.Format("The nickname, '{0}' does not exist in the collection.", nick));
            // A missing nickname is traced and then raised as ApplicationException, so a caller
            // that only probes for a field must catch it.
            throw new ApplicationException(String.Format("The nickname, '{0}' does not exist in the collection.", nick));
        }

        #endregion GetMetadataField(string nick)

        /// <summary>
        /// Returns an array of cdmMetadata which includes all the metadata
        /// fields in the collection which do not have the admin attribute set
        /// </summary>
        /// <param name="includeOCLCNumber">If true add the OCLCNumber field to the fields which are retured</param>
        /// <returns>An array of metadata fields which don't have the admin property set</returns>
        public cdmMetadata[] GetNonAdministrativeMetadataFields(bool includeOCLCNumber)
        {
            //alocate an array of cdmMetadata large enough to hold all the metadata fields
            cdmMetadata[] retFields = new cdmMetadata[this.p_metadataFields.Length];
            cdmMetadata[] retValue;
            // retFields is sized for the worst case and trimmed at the end. With five fields, two
            // of them admin and one of those dmoclcno, the result holds three fields when
            // includeOCLCNumber is false and four when it is true.
            int FillCount = 0;
            foreach (cdmMetadata mdata in p_metadataFields)
            {
                if (!mdata.Admin)
                {
                    // Each selected slot is filled through cdmItem.assignMetadata, which receives
                    // the slot as an out parameter.
                    cdmItem.assignMetadata(out retFields[FillCount],mdata);
                    FillCount++;
                }
                // An admin dmoclcno field is added only when includeOCLCNumber is true; a
                // non-admin one is already added above.
                else if (includeOCLCNumber && ("dmoclcno" == mdata.NickName))
                {
                    cdmItem.assignMetadata(out retFields[FillCount],mdata);
                    FillCount++;
                }
            }
            // Array.Copy keeps only the first FillCount slots, in the original field order.
            retValue = new cdmMetadata[FillCount];
            Array.Copy(retFields, retValue, retValue.Length);
            return retValue;
        }

        public cdmMetadata[] GetMetadataFields(cdmMetadata.MetadataTypes flags)
        {
            //alocate an array of cdmMetadata large enough to hold all the metadata fields
            cdmMetadata[] retFields = new cdmMetadata[this.p_metadataFields.Length];
            cdmMetadata[] retValue;
            int FillCount = 0;
            foreach (cdmMetadata mdata in p_metadataFields)
            {
                // A field is chosen when its type flag shares at least one bit with flags, so
                // combined flags return the union of those kinds, and flags with no bits set
                // return an empty array.
                if (0 < (mdata.MetadataTypeFlag & flags))
                {
                    cdmItem.assignMetadata(out retFields[FillCount], mdata);
                    FillCount++;
                }
            }
            retValue = new cdmMetadata[FillCount];
            Array.Copy(retFields, retValue, retValue.Length);
            return retValue;
        }

        #endregion Get Collection Details

        #region Retrieve supplemental file

        /// <summary>
        /// Builds a path under the item's supp folder from the alias, the item's CisoPtr and the
        /// file name, and returns the code from server.GetTextPage, with the text in buffer.
        /// </summary>
        public int RetrieveTextSuppFile(cdmItem item,String file, out string buffer)
        {
            int returnCode;

            // This path has no leading slash, unlike the other requests here; GetTextPage decides
            // how it is joined to the server.
            string dmSuppRequest = "cgi-bin/admin/getfile.exe?CISOFILE=" + CollectionAlias + "/supp/" + item.CisoPtr + "/" + file;
            returnCode = server.GetTextPage(dmSuppRequest, out buffer);

            return returnCode;
        }
        #endregion Retrieve supplemental file

        #region profiles


        /// <summary>
        /// Reads the profiles stored for this collection from the registry and sorts them when
        /// there are two or more; returns null when the collection has no key. Reading has side
        /// effects: a missing server key is created, and LastAccessed is refreshed.
        /// </summary>
        public ProfileInformation[] GetCollectionProfiles()
        {
            RegistryKey rkApp;
            RegistryKey currentUserKey = Registry.CurrentUser;
            RegistryKey rkServer;
            string[] names;
            ProfileInformation[] retvalue = null;

            try
            {
                rkApp = cdmOptionsGlobal.OpenProjectRegistryKey();
                rkServer = rkApp.OpenSubKey(serverURL, false);

                // no registry entries 
                if (null == rkServer)
                {
                    // When the project key has no entry for this server, the method walks
                    // Software, CompanyName and ProductName under the current user with write
                    // access and creates the server key. A missing level gives null and makes the
                    // next call throw NullReferenceException, which is traced and rethrown.
                    rkApp.Close();
                    rkApp = currentUserKey.OpenSubKey("Software", true);
                    rkApp = rkApp.OpenSubKey(Application.CompanyName, true);
                    rkApp = rkApp.OpenSubKey(Application.ProductName, true);
                    rkApp = rkApp.CreateSubKey(serverURL);
                }
                else
                {
                    rkApp = rkServer;
                }

                // Leading slashes are trimmed, so '/abc' and 'abc' address the same collection
                // key; this open is read-only.
                rkApp = rkApp.OpenSubKey(CollectionAlias.TrimStart('/'), false);
            }
            catch (NullReferenceException ex)
            {
                Trace.WriteLineIf(cdmCollection.tsCollection.TraceError, string.Format("Unable to open key to get profiles for '{0}'. Exception error is {1}.", CollectionName, ex.Message));
                throw;
            }
            // A server key with no key for this collection, including one just created above, ends
            // here.
            if (null == rkApp)
            {//No Keys Created
                return null;
            }
            //get last updated information.
            try
            {
                // A missing value comes back as null, which Convert.ToDateTime turns into
                // DateTime.MinValue; only text that cannot be parsed falls back to the current
                // time.
                LastAccessed = Convert.ToDateTime(rkApp.GetValue("Last Accessed"));
            }
            catch (FormatException)
            {
                LastAccessed = DateTime.Now;
            }

            names = rkApp.GetSubKeyNames();
            if (null != names)
            {
                retvalue = new ProfileInformation[names.Length];
                int i = 0;
                RegistryKey keyColl;
                foreach (string name in names)
                {
                    keyColl = rkApp.OpenSubKey(name);
                    // Each profile subkey is opened read-only and handed to ProfileInformation
                    // together with this collection.
                    retvalue[i] = new ProfileInformation(keyColl, this);
                    i++;
                }
            }
            if (1 < retvalue.Length)
            {
                // The first element serves as the IComparer, so the order is whatever
                // ProfileInformation's comparison defines.
                Array.Sort(retvalue, retvalue[0]);
            }
            return retvalue;
        }

        /// <summary>
        /// This method is used to add profile to the registry
        /// </summary>
        /// <param name="profileToSave">the profile to create</param>
        public void CreateProfileInformation(cdmProfile profileToSave)
        {
            RegistryKey rkApp  = null;
            RegistryKey rkPRoject = null;

            // Reading the profiles first gives the count for the limit check and can also create
            // the server key that the writable open below expects.
            ProfileInformation[] profiles = GetCollectionProfiles();
            Trace.WriteLineIf(cdmCollection.tsCollection.TraceInfo, string.Format("cdmCollection::CreateProfileInformation Entering profile={0}",profileToSave.ProfileFileName));

            //Important to check profile length right off the bat!!!!!
            if ((profiles != null) && (profiles.Length > MaxProfilesPerCollection))
            {
                // With exactly MaxProfilesPerCollection profiles stored, the new one is still
                // written; the exception comes only once more than that already exist.
                throw new ArgumentOutOfRangeException(ErrorMessages.MaxNumberOfProfilesExceeded);
            }

            try
            {
                rkApp = cdmOptionsGlobal.OpenProjectRegistryKey();
                rkPRoject = rkApp.OpenSubKey(serverURL, true);

                // The collection key is opened writable and created under the slash-trimmed alias
                // if absent; the two values stamp the last use time and the display name.
                rkApp = rkPRoject.OpenSubKey(CollectionAlias.TrimStart('/'), true);
                if (rkApp == null)
                {
                    rkApp = rkPRoject.CreateSubKey(CollectionAlias.TrimStart('/'));
                }
                rkApp.SetValue("Last Accessed", DateTime.Now);
                rkApp.SetValue("Collection Name", CollectionName);

                // CreateSubKey opens the profile key if it already exists, so saving under an
                // existing name overwrites its values instead of failing.
                rkApp = rkApp.CreateSubKey(profileToSave.ProfileName);
                ProfileInformation.CreateProfileInformation(rkApp, profileToSave);

                // A new profile's summary file records an item count of 0.
                writeProfileInformation(profileToSave.ProfileLocation, profileToSave.ProfileName,0);
            }
            finally
            {
                if (null != rkPRoject)
                {
                    rkPRoject.Close();
                }
                if (null != rkApp)
                {
                    rkApp.Close();
                }
            }

        }


        /// <summary>
        /// This method is used to udpate the profile informtaiton in the registry.
        /// </summary>
        /// <param name="profileToUpdate"></param>
        public void UpdateProfileInformation(cdmProfile profileToUpdate)
        {
            // Updates the collection and profile keys, creating either if missing, then rewrites
            // the XML summary with the workspace item count. The server key must already exist,
            // since this overload creates only the two lower keys.
            RegistryKey hkcu = Registry.CurrentUser;
            RegistryKey rkApp = null;
            RegistryKey rkProject = null;
            RegistryKey rkCollection =null;
            try
            {
                rkApp = cdmOptionsGlobal.OpenProjectRegistryKey();
                rkProject = rkApp.OpenSubKey(serverURL, true);
                rkCollection = rkProject.OpenSubKey(CollectionAlias.TrimStart('/'), true);
                if (rkCollection == null)
                {
                    rkApp = rkProject.CreateSubKey(CollectionAlias.TrimStart('/'));
                }
                else
                {
                    rkApp = rkCollection;
                }
                rkApp.SetValue("Last Accessed", DateTime.Now);
                rkApp.SetValue("Collection Name", CollectionName);
                this.LastAccessed = DateTime.Now;

                // rkCollection is reused to look for the profile key, and becomes rkApp if found.
                rkCollection = rkApp.OpenSubKey(profileToUpdate.ProfileName, true);
                if (rkCollection == null)
                {
                    rkApp = rkApp.CreateSubKey(profileToUpdate.ProfileName);
                }
                else
                {
                    rkApp = rkCollection;
                }
                // Stays 0 when the profile has no WorkspaceItems.
                uint projectItemCount = 0;
                if (null != profileToUpdate.WorkspaceItems)
                {
                    projectItemCount = profileToUpdate.WorkspaceItems.NumItems;
                }
                ProfileInformation.UpdateProfileInformation(rkApp, profileToUpdate, this);
                writeProfileInformation(profileToUpdate.ProfileLocation, profileToUpdate.ProfileName, projectItemCount);
            }
            finally
            {
                hkcu.Close();
                if (rkProject != null)
                {
                    rkProject.Close();
                }
                if (rkApp != null)
                {
                    rkApp.Close();
                }

            }


        }

        /// <summary>
        /// Replaces an old profile entry with a new one: the old registry key is removed first,
        /// then the server, collection and profile keys are opened or created again, and the new
        /// information and XML summary are written.
        /// </summary>
        public void UpdateProfileInformation(ProfileInformation profileToUpdate, ProfileInformation oldProfileInformation)
        {
            RegistryKey rkApp = null;
            RegistryKey rkServer = null;
            RegistryKey rkCollection = null;

            try
            {
                // Removal comes before the opens below, because RemoveProfile deletes the
                // collection and server keys when the old profile was their last child, and the
                // null checks that follow then recreate them.
                RemoveProfile(oldProfileInformation);


                rkApp = cdmOptionsGlobal.OpenProjectRegistryKey();
                rkServer = rkApp.OpenSubKey(serverURL, true);

                if (null == rkServer)
                {//must be the first time.
                    // When the server key had to be created, the server URL is added to the URL
                    // history, matching its removal in RemoveProfile when the last collection
                    // goes. That creates the key and closes its own handle, which under Mono's
                    // registry would close every open handle of the key, so the key is opened after.
                    cdmOptionsGlobal.Instance.AddURLtoHistory(new Uri(serverURL), false);
                    rkServer = rkApp.CreateSubKey(serverURL);
                }

                rkCollection = rkServer.OpenSubKey(CollectionAlias.TrimStart('/'), true);
                if (rkCollection == null)
                {
                    rkApp = rkServer.CreateSubKey(CollectionAlias.TrimStart('/'));
                }
                else
                {
                    rkApp = rkCollection;
                }

                //Set up the LastAccessed
                rkApp.SetValue("Last Accessed", DateTime.Now);
                rkApp.SetValue("Collection Name", CollectionName);
                this.LastAccessed = DateTime.Now;

                // Same open-or-create step for the profile key as in the other overload.
                rkCollection = rkApp.OpenSubKey(profileToUpdate.ProfileName, true);
                if (rkCollection == null)
                {
                    rkApp = rkApp.CreateSubKey(profileToUpdate.ProfileName);
                }
                else
                {
                    rkApp = rkCollection;
                }

                profileToUpdate.SaveProfileInformation(rkApp);
                // The profile's Count is cast to uint for the summary file.
                writeProfileInformation(profileToUpdate.ProfilePath, profileToUpdate.ProfileName, (uint)profileToUpdate.Count);
            }
            finally
            {
                if (rkServer != null)
                {
                    rkServer.Close();
                }
                if (rkApp != null)
                {
                    rkApp.Close();
                }

            }


        }

        /// <summary>
        /// Overwrites profileInformation.xml in the profile folder with six sibling elements:
        /// server URL, alias, profile name, last access time, current user name and item count.
        /// </summary>
        private void writeProfileInformation(string profileLocation, string profileName, uint profileItemCount)
        {
            string filepath = Path.Combine(profileLocation, "profileInformation.xml");

            XmlWriter writer = null;
            XmlWriterSettings settings = new XmlWriterSettings();

            // FileMode.Create truncates an existing file, and FileShare.None keeps other openers
            // out until it is closed. A missing folder makes this constructor throw before the try
            // block, so nothing is left open.
            FileStream fileout = new FileStream(filepath, FileMode.Create, FileAccess.Write, FileShare.None, 1024, FileOptions.Asynchronous);
            try
            {
                settings.Indent = true;
                // Fragment conformance lets the six elements be written without one root element.
                settings.ConformanceLevel = ConformanceLevel.Fragment;
                writer = XmlWriter.Create(fileout, settings);

                writer.WriteElementString("server-url", this.serverURL);
                writer.WriteElementString("collection-alias", CollectionAlias);
                writer.WriteElementString("profile_name", profileName);
                // The timestamp uses the current culture's default format, so its text differs
                // between machines with different settings.
                writer.WriteElementString("last_accessed", DateTime.Now.ToString());
                writer.WriteElementString("last_accessed_by", Environment.UserName);
                writer.WriteElementString("num_items", profileItemCount.ToString());

            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
                fileout.Close();
            }
        }
        
        /// <summary>
        /// Deletes one profile's registry key and prunes emptied parents: the collection key when
        /// no profiles remain, then the server key when no collections remain, also dropping that
        /// server from the URL history. Being static, it works only from the collection the profile
        /// refers to.
        /// </summary>
        public  static void RemoveProfile(ProfileInformation profileToDelete)
        {
            RegistryKey hkcu = Registry.CurrentUser;
            RegistryKey rkApp = null;
            RegistryKey rkServer = null;
            RegistryKey rkProject = null;
            RegistryKey rkSoftware = null;
            
            //Check to see if this instance of profile is the last uploaded profile. If it is remove it from the registry

            cdmOptionsGlobal.MRUProfileInformation mruInstance = cdmOptionsGlobal.GetMRUProfile(profileToDelete.ProfileCollection.serverURL);

            // When the profile being deleted is the most recently used one for its server, matched
            // by alias, name and URL, that server's MRU entry is cleared first.
            if ((mruInstance.CollectionAlias == profileToDelete.ProfileCollection.CollectionAlias) &&
                (mruInstance.ProfileName == profileToDelete.ProfileName) &&
                (mruInstance.ServerUrl == profileToDelete.ProfileCollection.serverURL))
            {
                cdmOptionsGlobal.saveServerMRUProject(null, profileToDelete.ProfileCollection.serverURL);
            }
          
            try
            {
                // The path is walked by hand under the current user: Software, CompanyName,
                // ProductName, server URL, slash-trimmed alias. A missing level gives null, and
                // the next call throws NullReferenceException, which is caught below.
                rkSoftware = hkcu.OpenSubKey("Software", false);

                rkSoftware = rkSoftware.OpenSubKey(Application.CompanyName, false);

                rkProject = rkSoftware.OpenSubKey(Application.ProductName, true);

                rkServer = rkProject.OpenSubKey(profileToDelete.ProfileCollection.serverURL, true);

                rkApp = rkServer.OpenSubKey(profileToDelete.ProfileCollection.CollectionAlias.TrimStart('/'), true);

                // Removes the profile key together with all of its subkeys.
                rkApp.DeleteSubKeyTree(profileToDelete.ProfileName);

                string[] names = rkApp.GetSubKeyNames();

                if (names.Length == 0)
                {
                    rkApp.Close();
                    // The handle is closed and nulled before its key is deleted, so the finally
                    // block does not close it again.
                    rkApp = null;

                    rkServer.DeleteSubKey(profileToDelete.ProfileCollection.CollectionAlias.TrimStart('/'));
                }
                // The server check runs even when the collection key survived, and then finds that
                // collection still listed.
                names = rkServer.GetSubKeyNames();
                if (names.Length == 0)
                {
                    rkServer.Close();
                    rkServer = null;
                    rkProject.DeleteSubKey(profileToDelete.ProfileCollection.serverURL);

                    // The URL leaves the history only once the last collection under that server
                    // is gone.
                    cdmOptionsGlobal.Instance.RemoveUrlFromHistory(profileToDelete.ProfileCollection.serverURL);

                }
            }
            catch (NullReferenceException ex)
            {
                // The error is only traced; the caller is not told that nothing was removed.
                Trace.WriteLineIf(cdmCollection.tsCollection.TraceError, string.Format("cdmCollection::RemoveProfile NullReferenceException {0}", ex.Message));
            }            
            finally
            {
                hkcu.Close();
                if (rkServer != null)
                {
                    rkServer.Close();
                }
                if (rkApp != null)
                {
                    rkApp.Close();
                }
                if (rkProject != null)
                {
                    rkProject.Close();
                }
                if (rkSoftware != null)
                {
                    rkSoftware.Close();
                }
            }

        }

        /// <summary>
        /// Appends 1, 2, 3 and so on to the configured root until a name is free: with root
        /// 'Project' and profiles 'Project 1' and 'Project 2' stored, it returns 'Project 3'. Each
        /// candidate rereads every profile from the registry.
        /// </summary>
        public string GetDefaultProfileName()
        {
            int i = 1;
            string retValue;
            string root= cdmOptionsGlobal.Instance.DefaultProjectNameRoot;
            do
            {
                retValue = string.Format("{0} {1}",root, i);
                i++;
            }
            while (this.IsProjectExist(retValue));

            return retValue;
        }

        /// <summary>
        /// Uses ordinal, case-sensitive equality, so 'project 1' does not match 'Project 1'; a
        /// collection with no profile key gives false.
        /// </summary>
        public bool IsProjectExist(string projName)
        {
            ProfileInformation[] collProfiles = GetCollectionProfiles();
            if (collProfiles == null)
            {
                return false;
            }

            foreach (ProfileInformation profile in collProfiles)
            {
                if (profile.ProfileName == projName)
                {
                    return true;
                }
            }
            return false;
            
        }
        #endregion profiles
    }
}
