/*
 * Wraps one HTTP or HTTPS server for a desktop client. It validates and stores the base URL, keeps
 * the user name and password in a credential cache that every request uses, and fetches text pages
 * from fixed paths under the server root. Each public Begin method builds a request and passes an
 * AsyncResultNoResult that carries a RequestState to GetTextPageCallback, which hands off to
 * ReadTextCallBack until the whole body is in requestData. The caller then calls the matching End
 * method, which collects the result, parses the text into Version, LicenseCode, WebSiteUrl or the
 * collections array, and closes the response. GetTextPage does the same fetch synchronously.
 */
namespace SOLRINOR {
    
    /// <summary>
    /// Represents a server: its address, credentials, version information and collections.
    /// </summary>
    public class cdmServer
    {
        /// <summary>
        /// Maximum number of collections on a server.
        /// </summary>
        public const int MaximumNumberOfCollections = 200;
        
        private const string LoginToServerPath = "cgi-bin/admin/pwtest.exe?CISOVERS=60";
        
        /// <summary>
        /// Requested by BeginGetVersion; parseVersionInfo expects the version text in the reply
        /// between the start-of-data and end-of-data comment markers.
        /// </summary>
        private const string VersionPath = "cgi-bin/version.exe";
        
        /// <summary>
        /// Path of the collection information script.
        /// </summary>
        public const string GetCollectionInfo = "dmscripts/admin/dmCollectionInfo.php";
        
        /// <summary>
        /// Path of the server information script.
        /// </summary>
        public const string GetServerInfo = "dmscripts/admin/server.php";
        
        /// <summary>
        /// EndGetVersion stores this in LicenseCode when the registry holds no usable value; a code
        /// equal to it is never written back to the registry.
        /// </summary>
        private const string DefaultLicenseCode = "XXXXX-XXXXX-XXXXX-XXXXX";
        
        /// <summary>
        /// Configured by the switch name tsServer in the application configuration; TraceInfo gates
        /// the entry messages and TraceError gates the messages logged before exceptions are
        /// rethrown or ignored.
        /// </summary>
        private static System.Diagnostics.TraceSwitch tsServer = new System.Diagnostics.TraceSwitch("tsServer", "Trace Switch for cdmServer");
        
        /// <summary>
        /// Base for every request URI; it is assigned only through the URL setter, whose checks
        /// require an http or https scheme and no path.
        /// </summary>
        private System.Uri p_serverURL;
        
        private string p_WebSiteUrl;
        
        /// <summary>
        /// Shared by all requests from this instance; SetCredentials and BeginLogin replace its
        /// entries, which are keyed by the server URL and the authentication type.
        /// </summary>
        private System.Net.CredentialCache p_authentication;
        
        /// <summary>
        /// Written only by GetTextPage when a WebException occurs, just before the exception is
        /// rethrown.
        /// </summary>
        private string P_lastErrorMsg;
        
        /// <summary>
        /// Null until EndGetCollectionInfo parses a reply; CollectionCount and both GetCollection
        /// overloads treat null as no collections.
        /// </summary>
        private cdmCollection[] collections;
        
        private string p_username;
        
        private string p_password;
        
        private string p_Version;
        
        private string p_LicenseCode;
        
        private bool p_IsServerInformationFetched;
        
        /// <summary>
        /// Specifies OS type for which program is running
        /// </summary>
        public enum OPERATING_SYSTEM
        {
            UNIX = 0,
            WINDOWS = 1
        }
        
        /// <summary>
        /// Event fires when Server Information has been fetched and info is available.
        /// </summary>
        public event System.EventHandler ServerInfoFetchedEvent;
        
        /// <summary>
        /// Gets or sets the server URL.  Only http and https without a path are allowed.
        /// </summary>
        public string URL
        {
            get
            {
                return this.p_serverURL.ToString();
            }
            set
            {
                this.p_serverURL = new System.Uri(value);
                if (!(System.Uri.UriSchemeHttps == this.p_serverURL.Scheme) && !(System.Uri.UriSchemeHttp == this.p_serverURL.Scheme))
                {
                    throw new System.UriFormatException(string.Format(SOLRINOR.Resources.ErrorMessages.IllegalProtocol, this.p_serverURL.Scheme));
                }
                if (this.p_serverURL.PathAndQuery.Length > 1)
                {
                    throw new System.UriFormatException(string.Format(SOLRINOR.Resources.ErrorMessages.IllegalURLPathAndQuery, this.p_serverURL.PathAndQuery));
                }
            }
        }
        
        /// <summary>
        /// Gets the web site URL, always ending with a slash.  Falls back to the server URL.
        /// </summary>
        public string WebSiteUrl
        {
            get
            {
                // When the server info supplied no website URL, the server URL is returned;
                // Uri.ToString of a bare-host URI already ends in a slash.
                if (string.IsNullOrEmpty(this.p_WebSiteUrl))
                {
                    return this.URL;
                }
                if (this.p_WebSiteUrl.EndsWith("/"))
                {
                    return this.p_WebSiteUrl;
                }
                return this.p_WebSiteUrl + "/";
            }
            private set
            {
                this.p_WebSiteUrl = value;
            }
        }
        
        /// <summary>
        /// Gets the user name.
        /// </summary>
        public string UserName
        {
            get
            {
                return this.p_username;
            }
            private set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.p_username = value;
                    return;
                }
                this.p_username = value.Replace('/', '\\').Trim('\0');
            }
        }
        
        /// <summary>
        /// Gets the password.
        /// </summary>
        public string Password
        {
            get
            {
                return this.p_password;
            }
            private set
            {
                // Handled like UserName but without the slash replacement: only NUL characters at
                // either end are removed.
                if (string.IsNullOrEmpty(value))
                {
                    this.p_password = value;
                    return;
                }
                this.p_password = value.Trim('\0');
            }
        }
        
        /// <summary>
        /// Gets the credentials used for the server.
        /// </summary>
        public System.Net.CredentialCache Authentication
        {
            get
            {
                return this.p_authentication;
            }
        }
        
        /// <summary>
        /// Gets the number of collections.
        /// </summary>
        public uint CollectionCount
        {
            get
            {
                // Zero until collection info has been parsed. After that it is the array length,
                // which is the count the server reported even if fewer collection elements
                // followed.
                if (this.collections == null)
                {
                    return 0u;
                }
                return (uint)this.collections.Length;
            }
        }
        
        /// <summary>
        /// Gets the server version.
        /// </summary>
        public string Version
        {
            get
            {
                return this.p_Version;
            }
            private set
            {
                this.p_Version = value;
            }
        }
        
        /// <summary>
        /// Gets the license code.
        /// </summary>
        public string LicenseCode
        {
            get
            {
                return this.p_LicenseCode;
            }
            private set
            {
                this.p_LicenseCode = value;
            }
        }
        
        private bool IsServerInformationFetched
        {
            get
            {
                return this.p_IsServerInformationFetched;
            }
            set
            {
                this.p_IsServerInformationFetched = value;
            }
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="cdmServer"/> class.
        /// </summary>
        /// <param name="urlOfServer">The URL of the server.</param>
        public cdmServer(string urlOfServer)
        {
            // Setting URL first validates the address, so a bad address throws before any stored
            // credentials are looked up.
            this.URL = urlOfServer;
            this.p_authentication = new System.Net.CredentialCache();
            // Stored credentials are looked up by the normalized URL string; any exception from
            // the lookup falls back to empty strings instead of failing construction.
            try
            {
                this.UserName = cdmOptionsGlobal.GetUserName(this.URL);
                this.Password = cdmOptionsGlobal.GetPassword(this.URL);
            }
            catch (System.Exception)
            {
                this.UserName = string.Empty;
                this.Password = string.Empty;
            }
            // SetCredentials throws on empty values, so it is called only when both stored values
            // are present; otherwise the cache stays empty until SetCredentials or BeginLogin
            // fills it.
            if (!string.IsNullOrEmpty(this.UserName) && !string.IsNullOrEmpty(this.Password))
            {
                this.SetCredentials(this.UserName, this.Password);
            }
            this.collections = null;
        }
        
        /// <summary>
        /// Sets the port of the server URL.
        /// </summary>
        /// <param name="portNumber">The port number.</param>
        public void SetPort(uint portNumber)
        {
            System.Diagnostics.Trace.WriteLineIf(tsServer.TraceInfo, "cdmServer::SetPort Entering");
            string port = System.Convert.ToString(portNumber);
            string currentPort = ":" + this.p_serverURL.Port;
            string newUrl = this.URL.TrimEnd(new char[] { '\\', '/' });
            int index = this.URL.LastIndexOf(currentPort);
            if (-1 == index)
            {
                newUrl = newUrl + ":" + port;
            }
            else
            {
                newUrl = this.URL.Substring(0, index) + ":" + port;
            }
            // Assigning through URL parses and validates the new address again.
            this.URL = newUrl;
        }
        
        private void getStoredAuthentication()
        {
        }
        
        /// <summary>
        /// Begins logging in to the server.
        /// </summary>
        public System.IAsyncResult BeginLogin(System.AsyncCallback callback, object obj)
        {
            System.Diagnostics.Trace.WriteLineIf(tsServer.TraceInfo, "cdmServer::BeginLogin Entering");
            // Only the Basic entry is refreshed, using the current UserName and Password. Remove
            // runs first because CredentialCache.Add throws when an entry for the same URI and
            // type exists, and Remove on a missing entry does nothing.
            this.p_authentication.Remove(this.p_serverURL, "Basic");
            this.p_authentication.Add(this.p_serverURL, "Basic", new System.Net.NetworkCredential(this.UserName, this.Password));
            System.Uri uri = new System.Uri(this.p_serverURL, LoginToServerPath);
            try
            {
                System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(uri);
                request.Credentials = this.p_authentication;
                // The RequestState carries the request and the caller's object through the
                // callbacks. The AsyncResultNoResult that wraps it is both the value returned to
                // the caller and the state given to BeginGetResponse.
                RequestState state = new RequestState();
                state.Request = request;
                state.Obj = obj;
                AsyncResultNoResult result = new AsyncResultNoResult(callback, state);
                System.Diagnostics.Trace.WriteLineIf(tsServer.TraceInfo, string.Format("cdmServer::BeginLogin Calling {0}", uri.PathAndQuery));
                // Reading the body continues in GetTextPageCallback and ReadTextCallBack; that
                // chain completes the result with which the caller's callback was registered, and
                // the caller then calls EndLogin.
                request.BeginGetResponse(new System.AsyncCallback(this.GetTextPageCallback), result);
                return result;
            }
            catch (System.Net.WebException ex)
            {
                // Only a WebException raised while creating or starting the request is logged here
                // and rethrown; failures after this point are recorded on the result by the
                // callbacks.
                System.Diagnostics.Trace.WriteLineIf(tsServer.TraceError, string.Format("cdmServer::BeginLogin {0}", ex.Message));
                throw;
            }
        }
        
        /// <summary>
        /// Ends logging in to the server.
        /// </summary>
        public void EndLogin(System.IAsyncResult asyncParam)
        {
            // The response text is not examined; a login counts as done once the request and the
            // read have completed.
            AsyncResultNoResult result = (AsyncResultNoResult)asyncParam;
            RequestState state = (RequestState)result.AsyncState;
            try
            {
                result.EndInvoke();
            }
            finally
            {
                // The read chain may already have closed the stream, and Stream.Close may be
                // called again. This cleanup runs even when EndInvoke throws, so the response is
                // always released.
                if (state.StreamResponse != null)
                {
                    state.StreamResponse.Close();
                }
                if (state.Response != null)
                {
                    state.Response.Close();
                }
            }
        }
        
        /// <summary>
        /// Begins fetching the server version.
        /// </summary>
        public System.IAsyncResult BeginGetVersion(System.AsyncCallback callback, object obj)
        {
            // Sets up the request like BeginLogin but leaves the credential cache alone, so it
            // uses whatever SetCredentials or BeginLogin last stored.
            System.Uri uri = new System.Uri(this.p_serverURL, VersionPath);
            try
            {
                System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(uri);
                request.Credentials = this.p_authentication;
                RequestState state = new RequestState();
                state.Request = request;
                state.Obj = obj;
                AsyncResultNoResult result = new AsyncResultNoResult(callback, state);
                request.BeginGetResponse(new System.AsyncCallback(this.GetTextPageCallback), result);
                return result;
            }
            catch (System.Net.WebException ex)
            {
                System.Diagnostics.Trace.WriteLineIf(tsServer.TraceError, string.Format("cdmServer::BeginGetVersion {0}", ex.Message));
                throw;
            }
        }
        
        /// <summary>
        /// Ends fetching the server version.  The license code is read from and stored in the registry.
        /// </summary>
        public void EndGetVersion(System.IAsyncResult asyncParam)
        {
            AsyncResultNoResult result = (AsyncResultNoResult)asyncParam;
            RequestState state = (RequestState)result.AsyncState;
            Microsoft.Win32.RegistryKey key = null;
            Microsoft.Win32.RegistryKey localMachine = Microsoft.Win32.Registry.LocalMachine;
            try
            {
                result.EndInvoke();
                // The body is parsed before any registry access, so a parse failure leaves
                // LicenseCode unchanged and the registry unread.
                this.parseVersionInfo(state.requestData.ToString());
                // The registry is read only when no license code is known yet, for example when
                // parseServerInfo has not run or its license element was empty.
                if (string.IsNullOrEmpty(this.LicenseCode))
                {
                    try
                    {
                        // Opens HKLM\Software\<CompanyName>\<ProductName> read-only. A missing key
                        // yields null, and a missing key or a non-string value makes the next step
                        // throw; the catch below logs and ignores that exception.
                        key = localMachine.OpenSubKey("Software", false);
                        key = key.OpenSubKey(System.Windows.Forms.Application.CompanyName, false);
                        key = key.OpenSubKey(System.Windows.Forms.Application.ProductName, false);
                        this.LicenseCode = (string)key.GetValue("License Code");
                        // An absent or empty value and a value that starts with '<' both become
                        // the default code.
                        if (string.IsNullOrEmpty(this.LicenseCode))
                        {
                            this.LicenseCode = DefaultLicenseCode;
                        }
                        if ('<' == this.LicenseCode[0])
                        {
                            this.LicenseCode = DefaultLicenseCode;
                        }
                        // A non-default value is written back through keys reopened for writing;
                        // if that throws, the error is logged and ignored, and LicenseCode keeps
                        // the value already assigned.
                        if (this.LicenseCode != DefaultLicenseCode)
                        {
                            key = localMachine.OpenSubKey("Software", false);
                            key = key.OpenSubKey(System.Windows.Forms.Application.CompanyName, true);
                            key = key.OpenSubKey(System.Windows.Forms.Application.ProductName, true);
                            key.SetValue("License Code", this.LicenseCode);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLineIf(tsServer.TraceError, string.Format("cdmServer::EndGetVersion Exception getting value from registry ignoring error. Exception is: {0}", ex.Message));
                    }
                    finally
                    {
                        if (key != null)
                        {
                            key.Close();
                        }
                    }
                }
            }
            finally
            {
                if (state.StreamResponse != null)
                {
                    state.StreamResponse.Close();
                }
                if (state.Response != null)
                {
                    state.Response.Close();
                }
            }
        }
        
        /// <summary>
        /// Begins fetching the server information.
        /// </summary>
        public System.IAsyncResult BeginGetServerInfo(System.AsyncCallback callback, object obj)
        {
            // Requests the server information script under the server root; parseServerInfo reads
            // the reply as XML.
            System.Uri uri = new System.Uri(this.p_serverURL, GetServerInfo);
            try
            {
                System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(uri);
                request.Credentials = this.p_authentication;
                RequestState state = new RequestState();
                state.Request = request;
                state.Obj = obj;
                AsyncResultNoResult result = new AsyncResultNoResult(callback, state);
                request.BeginGetResponse(new System.AsyncCallback(this.GetTextPageCallback), result);
                return result;
            }
            catch (System.Net.WebException ex)
            {
                System.Diagnostics.Trace.WriteLineIf(tsServer.TraceError, string.Format("cdmServer::BeginGetServerInfo {0}", ex.Message));
                throw;
            }
        }
        
        /// <summary>
        /// Ends fetching the server information and raises <see cref="ServerInfoFetchedEvent"/>.
        /// </summary>
        public void EndGetServerInfo(System.IAsyncResult asyncParam)
        {
            AsyncResultNoResult result = (AsyncResultNoResult)asyncParam;
            RequestState state = (RequestState)result.AsyncState;
            try
            {
                // Parsing runs inside the try, so the response is closed even when EndInvoke or
                // parseServerInfo throws; the exception then propagates and the event below is not
                // raised.
                result.EndInvoke();
                this.parseServerInfo(state.requestData.ToString());
            }
            finally
            {
                if (state.StreamResponse != null)
                {
                    state.StreamResponse.Close();
                }
                if (state.Response != null)
                {
                    state.Response.Close();
                }
            }
            // Copying the delegate to a local stops a handler that is removed on another thread
            // between the check and the call from causing a null reference; handlers run on the
            // thread that called EndGetServerInfo.
            System.EventHandler handler = this.ServerInfoFetchedEvent;
            if (handler != null)
            {
                handler(this, new System.EventArgs());
            }
        }
        
        private void parseVersionInfo(string buffer)
        {
            // An empty reply is rejected with ArgumentNullException before any search for the
            // markers.
            if (string.IsNullOrEmpty(buffer))
            {
                throw new System.ArgumentNullException();
            }
            char[] lineEnds = new char[] { '\r', '\n' };
            // Data starts after the start marker plus one line break, which counts as two
            // characters when the page contains \r\n anywhere and one otherwise. For "<!--start of
            // data-->\r\nV\r\n<!--end of data-->", start lands on V and the substring "V\r\n" is
            // trimmed to "V".
            int start = buffer.IndexOf("<!--start of data-->") + "<!--start of data-->".Length;
            if (-1 == buffer.IndexOf("\r\n"))
            {
                start++;
            }
            else
            {
                start += 2;
            }
            int end = buffer.IndexOf("<!--end of data-->");
            // Trim removes any CR and LF left at either end, so a blank line before the end marker
            // does not reach Version.
            this.Version = buffer.Substring(start, end - start).Trim(lineEnds);
        }
        
        private void parseServerInfo(string buffer)
        {
            if (string.IsNullOrEmpty(buffer))
            {
                throw new System.ArgumentNullException();
            }
            // Document conformance requires a single root. Whitespace-only nodes and comments are
            // skipped, so an element's text node follows its start tag directly.
            System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
            System.Xml.XmlReader reader = null;
            System.IO.StringReader stringReader = null;
            settings.ConformanceLevel = System.Xml.ConformanceLevel.Document;
            settings.IgnoreWhitespace = true;
            settings.IgnoreComments = true;
            try
            {
                stringReader = new System.IO.StringReader(buffer);
                reader = System.Xml.XmlReader.Create(stringReader, settings);
                // MoveToContent positions the reader on the root element and Read steps to its
                // first child, so the root's own name is never checked.
                reader.MoveToContent();
                reader.Read();
                do
                {
                    // Elements are matched by name at any depth, and later duplicates overwrite
                    // earlier ones. For a match, Read moves to the element's text node and its
                    // Value is stored; for an element with no text, the next node is an element or
                    // end tag whose Value is empty.
                    if (reader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        switch (reader.Name)
                        {
                            case "version":
                                reader.Read();
                                this.Version = reader.Value;
                                break;
                            case "license":
                                reader.Read();
                                this.LicenseCode = reader.Value;
                                break;
                            case "websiteurl":
                                reader.Read();
                                // The private setter stores the text exactly as sent; the
                                // WebSiteUrl getter adds the trailing slash.
                                this.WebSiteUrl = reader.Value;
                                break;
                        }
                    }
                } while (reader.Read());
            }
            finally
            {
                if (stringReader != null)
                {
                    stringReader.Close();
                }
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }
        
        /// <summary>
        /// Sets the credentials used for the server.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="pass">The password.</param>
        public void SetCredentials(string user, string pass)
        {
            // Null and empty arguments are rejected before anything changes, so a failed call
            // leaves the old credentials in place.
            if (user == null)
            {
                throw new System.ArgumentNullException("user");
            }
            if (pass == null)
            {
                throw new System.ArgumentNullException("pass");
            }
            if (0 >= user.Length)
            {
                throw new System.ArgumentException("user");
            }
            if (0 >= pass.Length)
            {
                throw new System.ArgumentException("pass");
            }
            this.UserName = user;
            this.Password = pass;
            // Entries for all three schemes are removed and added again so that Basic, Digest and
            // Negotiate each carry the new credential; Add would throw while an entry for the same
            // URI and type existed. The values come from the properties, so NUL trimming and slash
            // replacement apply.
            this.p_authentication.Remove(this.p_serverURL, "Basic");
            this.p_authentication.Remove(this.p_serverURL, "Digest");
            this.p_authentication.Remove(this.p_serverURL, "Negotiate");
            this.p_authentication.Add(this.p_serverURL, "Basic", new System.Net.NetworkCredential(this.UserName, this.Password));
            this.p_authentication.Add(this.p_serverURL, "Digest", new System.Net.NetworkCredential(this.UserName, this.Password));
            this.p_authentication.Add(this.p_serverURL, "Negotiate", new System.Net.NetworkCredential(this.UserName, this.Password));
        }
        
        /// <summary>
        /// Begins fetching the collection information.
        /// </summary>
        public System.IAsyncResult BeginGetCollectionInfo(System.AsyncCallback callback)
        {
            // Unlike the other Begin methods, this one takes no caller object; BeginGetTextPage
            // records this instance as Sender instead.
            return this.BeginGetTextPage(GetCollectionInfo, callback);
        }
        
        /// <summary>
        /// Ends fetching the collection information.
        /// </summary>
        public void EndGetCollectionInfo(System.IAsyncResult asyncResult)
        {
            if (asyncResult == null)
            {
                throw new System.ArgumentNullException("asyncResult");
            }
            AsyncResultNoResult result = (AsyncResultNoResult)asyncResult;
            RequestState state = (RequestState)asyncResult.AsyncState;
            try
            {
                result.EndInvoke();
                string page = state.requestData.ToString();
                // The collections array is replaced as soon as num_collections is read, so an
                // error after that point leaves a new, partly filled array.
                this.ParseCollectionInfo(page);
            }
            finally
            {
                if (state.Response != null)
                {
                    state.Response.Close();
                }
                if (state.StreamResponse != null)
                {
                    state.StreamResponse.Close();
                }
            }
        }
        
        /// <summary>
        /// Expects a root element whose first child is num_collections, followed by collection
        /// elements that may appear at any depth below the root.
        /// </summary>
        private void ParseCollectionInfo(string resultPage)
        {
            System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
            System.Xml.XmlReader reader = null;
            int index = 0;
            settings.ConformanceLevel = System.Xml.ConformanceLevel.Document;
            settings.IgnoreWhitespace = true;
            settings.IgnoreComments = true;
            System.IO.StringReader stringReader = new System.IO.StringReader(resultPage);
            try
            {
                reader = System.Xml.XmlReader.Create(stringReader, settings);
                // MoveToContent lands on the root and Read lands on its first child;
                // ReadStartElement then throws XmlException unless that child is num_collections.
                reader.MoveToContent();
                reader.Read();
                reader.ReadStartElement("num_collections");
                // ReadString returns the element's text, and Convert.ToInt32 throws
                // FormatException for non-numeric text. The array is sized from this count: with a
                // count of 2 and three collection elements, the third assignment throws
                // IndexOutOfRangeException; with a count of 3 and two elements, the last slot
                // stays null.
                int count = System.Convert.ToInt32(reader.ReadString());
                this.collections = new cdmCollection[count];
                while (reader.Read())
                {
                    // Each collection element fills the next slot in document order, and index
                    // counts the collections seen so far.
                    if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.Name == "collection")
                    {
                        this.collections[index] = new cdmCollection(this);
                        // Walks from the collection start tag to its matching end tag. Each
                        // matched child's value comes from the text node after its start tag, and
                        // unmatched children are stepped over one node at a time.
                        while (reader.NodeType != System.Xml.XmlNodeType.EndElement || reader.Name != "collection")
                        {
                            if (System.Xml.XmlNodeType.Element == reader.NodeType)
                            {
                                switch (reader.Name)
                                {
                                    case "collection_name":
                                        reader.Read();
                                        this.collections[index].CollectionName = reader.Value;
                                        break;
                                    case "collection_alias":
                                        reader.Read();
                                        this.collections[index].CollectionAlias = reader.Value;
                                        break;
                                    case "collection_path":
                                        reader.Read();
                                        this.collections[index].CollectionLocation = reader.Value;
                                        break;
                                    // collection_fullres is skipped up to its own end tag; the
                                    // extra Read after fullres_enabled steps over that element's
                                    // text without using it.
                                    case "collection_fullres":
                                        while (reader.NodeType != System.Xml.XmlNodeType.EndElement || reader.Name != "collection_fullres")
                                        {
                                            if (System.Xml.XmlNodeType.Element == reader.NodeType && reader.Name == "fullres_enabled")
                                            {
                                                reader.Read();
                                            }
                                            reader.Read();
                                        }
                                        break;
                                }
                            }
                            // Advances one node per pass; after a matched field, this moves from
                            // its text node to its end tag.
                            reader.Read();
                        }
                        index++;
                    }
                }
            }
            finally
            {
                stringReader.Close();
                reader.Close();
            }
        }
        
        /// <summary>
        /// Gets the collection at the given index.
        /// </summary>
        public cdmCollection GetCollection(uint index)
        {
            // CollectionCount is 0 when nothing has been loaded, so every index throws then; with
            // 3 collections the valid indexes are 0 to 2.
            if (index >= this.CollectionCount)
            {
                throw new System.ArgumentOutOfRangeException();
            }
            return this.collections[index];
        }
        
        /// <summary>
        /// Gets the collection with the given alias, or null.
        /// </summary>
        public cdmCollection GetCollection(string collectionAlias)
        {
            if (this.collections == null)
            {
                return null;
            }
            // A linear search that returns the first match; string == compares ordinally and
            // case-sensitively, so "Photos" does not match "photos".
            foreach (cdmCollection collection in this.collections)
            {
                if (collection.CollectionAlias == collectionAlias)
                {
                    return collection;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Gets a text page from the server synchronously.
        /// </summary>
        /// <param name="path">The path relative to the server.</param>
        /// <param name="resultPage">The page text.</param>
        /// <returns>0 on success.</returns>
        public int GetTextPage(string path, out string resultPage)
        {
            // The path resolves against the server root like the asynchronous requests do, but
            // PreAuthenticate is not set and the call blocks until the whole body is read.
            System.Uri uri = new System.Uri(this.p_serverURL, path);
            resultPage = "";
            try
            {
                System.Net.WebRequest request = System.Net.WebRequest.Create(uri);
                request.Credentials = this.p_authentication;
                System.Net.WebResponse response = request.GetResponse();
                System.IO.Stream stream = response.GetResponseStream();
                // The body is always decoded as UTF-8, whatever charset the response declares. It
                // is read 256 characters at a time and appended, so a 600-character page takes
                // reads of 256, 256 and 88 characters, then a final 0.
                System.Text.Encoding encoding = System.Text.Encoding.GetEncoding("utf-8");
                System.IO.StreamReader streamReader = new System.IO.StreamReader(stream, encoding);
                char[] buffer = new char[256];
                int count = streamReader.Read(buffer, 0, 256);
                while (count > 0)
                {
                    string chunk = new string(buffer, 0, count);
                    resultPage = resultPage + chunk;
                    count = streamReader.Read(buffer, 0, 256);
                }
                response.Close();
                // Success always returns 0; failures come back as exceptions, never as other
                // return values.
                return 0;
            }
            catch (System.Net.WebException ex)
            {
                // Only a WebException records a message in P_lastErrorMsg before being rethrown;
                // other exceptions propagate without one.
                this.P_lastErrorMsg = CONTENTdmWebAccess.GetWebExceptionErrorMessage(ex);
                throw;
            }
        }
        
        private System.IAsyncResult BeginGetTextPage(string path, System.AsyncCallback callback)
        {
            System.Uri uri = new System.Uri(this.p_serverURL, path);
            try
            {
                System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(uri);
                request.Credentials = this.p_authentication;
                // After the first successful authentication to this URI, PreAuthenticate makes
                // later requests under the same prefix send the Authorization header without
                // waiting for a challenge.
                request.PreAuthenticate = true;
                RequestState state = new RequestState();
                // This method sets Sender and leaves Obj unset, which is the reverse of the public
                // Begin methods.
                state.Sender = this;
                state.Request = request;
                AsyncResultNoResult result = new AsyncResultNoResult(callback, state);
                request.BeginGetResponse(new System.AsyncCallback(this.GetTextPageCallback), result);
                return result;
            }
            catch (System.Net.WebException ex)
            {
                System.Diagnostics.Trace.WriteLineIf(tsServer.TraceError, string.Format("cdmServer::BeginGetTextPage {0}", ex.Message));
                throw;
            }
        }
        
        private void GetTextPageCallback(System.IAsyncResult asyncResult)
        {
            // The IAsyncResult here comes from HttpWebRequest. Its AsyncState is the
            // AsyncResultNoResult passed to BeginGetResponse, and that object's AsyncState is the
            // RequestState.
            AsyncResultNoResult result = (AsyncResultNoResult)asyncResult.AsyncState;
            RequestState state = (RequestState)result.AsyncState;
            try
            {
                System.Net.WebRequest request = state.Request;
                // EndGetResponse throws WebException for HTTP error statuses such as 401 or 404
                // and for connection failures; the catch passes the exception to SetAsCompleted
                // instead of letting it escape on the callback thread.
                state.Response = request.EndGetResponse(asyncResult);
                System.IO.Stream stream = state.Response.GetResponseStream();
                state.StreamResponse = stream;
                // The stream is kept in the state so that ReadTextCallBack and the End methods can
                // reach it; each read asks for up to 1024 bytes into BufferRead, which must hold
                // at least that many.
                stream.BeginRead(state.BufferRead, 0, 1024, new System.AsyncCallback(this.ReadTextCallBack), result);
            }
            catch (System.Exception ex)
            {
                result.SetAsCompleted(ex, false);
            }
        }
        
        private void ReadTextCallBack(System.IAsyncResult asyncResult)
        {
            // Unwraps the same objects as GetTextPageCallback and passes the result on to the next
            // read, so every read in the chain reaches the same RequestState.
            AsyncResultNoResult result = (AsyncResultNoResult)asyncResult.AsyncState;
            RequestState state = (RequestState)result.AsyncState;
            System.IO.Stream stream = state.StreamResponse;
            try
            {
                int read = stream.EndRead(asyncResult);
                if (read > 0)
                {
                    // Each block is decoded and appended, with partial characters carried to the
                    // next block; zero bytes read means end of
                    // stream, which closes the stream and completes the result.
                    state.requestData.Append(state.DecodeRead(read));
                    stream.BeginRead(state.BufferRead, 0, 1024, new System.AsyncCallback(this.ReadTextCallBack), result);
                }
                else
                {
                    // The stream is closed before completion is signalled, so the End methods may
                    // find it already closed.
                    stream.Close();
                    result.SetAsCompleted(null, false);
                }
            }
            catch (System.Exception ex)
            {
                // A failed read or decode completes the result with the exception; any text
                // already appended stays in requestData.
                result.SetAsCompleted(ex, false);
            }
        }
    }
}
