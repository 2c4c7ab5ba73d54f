using System;
using System.Text;
using System.IO;
using System.Net;
using System.Diagnostics;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace SOLRINOR
{
    /// <summary>
    /// Handle the CONTENTdm standard for archiving binary image files that are
    /// larger than the CONTENTdm max database filesize.  We want to have "smart"
    /// behavior whereby we can specify a max volume size, query for the working
    /// volume, query the current volume's filesize, and all note which volume we
    /// are building so that we can package them up for archiving.
    /// </summary>
    public class cdmArchiveFileManager : IDisposable
    {
        /// <summary>
        /// Trace switch for this class
        /// </summary>
        static TraceSwitch tsArchiveFileManager = new TraceSwitch("tsArchiveFileManager", "Trace switch for archive file manager class");

        // ========================================================
        //  CONTENTdm Administration WebRequest Strings and Paths
        // ========================================================
        /// <summary>
        /// Path to CONTENTdm ContentAdmin GetNextVolume
        /// </summary>
        private const string GetNextVolumeURLPath = "cgi-bin/admin/getvol.exe?CISODB=";

        /// <summary>
        /// Used when no volumes for veltarix sip available for archive file manager operations.
        /// </summary>
        private const string CustomVolumeName = "&CISOVOLNAME="; 

        /// <summary>
        /// Path to CONTENTdm ContentAdmin ArchivalVolumeSettings
        /// </summary>
        private const string GetArchiveFileManagerSettings = "dmscripts/admin/archival.php?CISOROOT=";
        
        /// <summary>
        /// Filename of manifest file.
        /// </summary>
        private const string ManifestFile = "manifest.txt";
        
        /// <summary>
        /// A static fake directory that maps to My Documents.
        /// </summary>
        public const string MyDocuments = "[My Documents]"; 
        
        /// <summary>
        /// A static fake directory that maps to SharedStaging.
        /// </summary>
        public const string SharedStaging = "[Shared]";

        /// <summary>
        /// Enabled flag
        /// </summary>
        private bool p_enabled = false;

        /// <summary>
        /// @public setting from /cgi-bin/admin/archival.exe (see prop.Inifile for details)
        /// </summary>
        private bool p_IsPublic;

        /// <summary>
        /// @volsize setting from /cgi-bin/admin/archival.exe
        /// </summary>
        private long p_volumeSize = 0;

        /// <summary>
        /// @volprefix setting from /cgi-bin/admin/archival.exe
        /// </summary>
        private string p_volumePrefix = null;

        /// <summary>
        /// The user's personal staging area
        /// </summary>
        private string p_StagingArea = null;

        /// <summary>
        /// @current setting from /cgi-bin/admin/archival.exe
        /// </summary>
        private string p_CurrentVolume = null;

        /// <summary>
        /// Accumulated volume of items in @current volume.
        /// </summary>
        private long p_CurrentVolumeSize = 0;

        /// <summary>
        /// Path to the current volume on disk
        /// </summary>
        private string p_CurrentVolumePath = null;

        /// <summary>
        /// VELTARIX symbol
        /// </summary>
        private string p_VELTARIXSymbol = null;

        /// <summary>
        /// Serializer for the directory path
        /// </summary>
        public string StagingArea
        {
            get 
            {
                return p_StagingArea; 
            }
            set
            {
                // Values beginning with the [My Documents] or [Shared] tokens are mapped to real
                // folders without checking that the folder exists. Only a literal path is checked,
                // so the constructor must create the mapped directories itself.
                if (value.StartsWith(MyDocuments))
                {
                    // this is a made up directory that needs
                    // to get mapped back to My Documents
                    // to get to the user's private staging area
                    string subDir = value.Substring(MyDocuments.Length);
                    // The remainder after the token is combined onto the Personal folder. If that
                    // remainder starts with a backslash, Path.Combine treats it as rooted and
                    // drops the Personal folder.
                    p_StagingArea = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), subDir);
                }
                else if (value.StartsWith(SharedStaging))
                {
                    // this is a made up directory that needs
                    // to get mapped back to the local profiles
                    // location to get to the shared staging directory
                    string subDir = value.Substring(SharedStaging.Length);
                    // The [Shared] token resolves against the singleton profile's location, not
                    // against any profile passed in elsewhere.
                    p_StagingArea = Path.Combine(cdmProfile.Instance.ProfileLocation, subDir);
                }
                else
                {
                    if (!Directory.Exists(value))
                    {
                        // A missing literal path throws DirectoryNotFoundException.
                        // BeginGetArchiveFileManagerSettings catches this to let the user pick
                        // another folder.
                        throw new DirectoryNotFoundException(String.Format(Resources.ErrorMessages.StagingAreaNoExist, value));
                    }
                    p_StagingArea = value;
                }
            }
        }

        /// <summary>
        /// Return the path to the Manifest.txt file in the CurrentVolume path, or
        /// null if the CurrentVolumePath is not set.
        /// </summary>
        private string ManifestPath
        {
            get
            {
                // A null ManifestPath tells callers that no volume is open.
                if (String.IsNullOrEmpty(CurrentVolumePath))
                {
                    return null;
                }
                return Path.Combine(CurrentVolumePath, ManifestFile);
            }
        }

        /// <summary>
        /// Enabler/Disabler
        /// </summary>
        [XmlIgnore]
        public bool Enabled
        {
            get { return p_enabled; }
            set { p_enabled = value; }
        }

        /// <summary>
        /// Accessor for @public setting from /cgi-bin/admin/archival.exe
        /// </summary>
        public bool IsPublic { 
            get { return p_IsPublic; }
            private set { p_IsPublic = value; }        
        }

        /// <summary>
        /// Accessor for @volsize setting from /cgi-bin/admin/archival.exe
        /// </summary>
        public long VolumeSize { 
            get { return p_volumeSize; }
            set { p_volumeSize = value; }        
        }

        /// <summary>
        /// Accessor for @volprefix setting from /cgi-bin/admin/archival.exe
        /// </summary>
        public string VolumePrefix { 
            get { return p_volumePrefix; }
            set { p_volumePrefix = value; }        
        }

        /// <summary>
        /// Accessor for current volume id setting
        /// </summary>
        public string CurrentVolume {
            get { return p_CurrentVolume; }
            private set { p_CurrentVolume = value; }
        }

        /// <summary>
        /// Accessor for current volume setting
        /// </summary>
        public string CurrentVolumePath
        {
            get { return p_CurrentVolumePath;}
            set { 
                // Assigning null is silently ignored, so a volume path once set can't be cleared
                // this way and the previous path stays in place.
                if (null == value )
                {
                    return;
                }
                if (!Directory.Exists(value))
                {
                    // The directory must already exist, so a caller has to create the volume
                    // folder before assigning it.
                    throw new DirectoryNotFoundException(String.Format(Resources.ErrorMessages.DirectoryNotFound, value));
                }
                p_CurrentVolumePath = value;
            }
        }

        /// <summary>
        /// Accessor for accumulating sizes of items in current volume
        /// </summary>
        [XmlIgnore]
        public long CurrentVolumeSize
        {
            get { return p_CurrentVolumeSize; }
            set { p_CurrentVolumeSize = value; }
        }

        /// <summary>
        /// VELTARIX Symbol will be needed when generating manifest files
        /// </summary>
        public string VELTARIXSymbol
        {
            get { return p_VELTARIXSymbol; }
            set { p_VELTARIXSymbol = value; }
        }

        /// <summary>
        /// cdmArchiveFileManger Constructor.
        /// </summary>
        public cdmArchiveFileManager(cdmCollection Collection, cdmProfile profile, string staging)
        {
            if (MyDocuments == staging)
            {
                // The token prefix stays on here so the StagingArea setter maps it. The result is
                // Personal\<product name>\<alias without leading '/'>.
                string subDir = MyDocuments + Application.ProductName + "\\" + Collection.CollectionAlias.TrimStart(new char[] { '/' });
                StagingArea = subDir;
                // This check is made after StagingArea has mapped the token, so it tests and
                // creates the real folder.
                if (!Directory.Exists(StagingArea))
                {
                    Directory.CreateDirectory(StagingArea);
                }
                return;
            }
            else if (SharedStaging == staging)
            {
                // Shared staging is always the "staging" subfolder of the profile location passed
                // in. It is created before assignment because the setter requires a literal path
                // to exist.
                string SharedPath = Path.Combine(profile.ProfileLocation, "staging");
                if (!Directory.Exists(SharedPath))
                {
                    Directory.CreateDirectory(SharedPath);
                }
                StagingArea = SharedPath;
                return;
            }
            // Any other value is treated as a literal path and throws DirectoryNotFoundException
            // if that folder is missing.
            StagingArea = staging;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Execute async call to retrieve the current volume from the CONTENTdmServer
        /// </summary>
        /// <param name="callback">Async call</param>
        /// <param name="profile">profile to use for collection alias</param>
        /// <returns>IAsycResult</returns>
        public IAsyncResult BeginGetNextVolume(AsyncCallback callback, cdmProfile profile)
        {
            Trace.WriteLineIf(tsArchiveFileManager.TraceInfo, "cdmArchiveFileManager::BeginGetNextVolume Entering");

            if (null == profile)
            {
                throw new ArgumentNullException();
            }

            cdmCollection collection = profile.Collection;
            // The collection alias is appended without URL encoding.
            string PathAndQuery = GetNextVolumeURLPath + collection.CollectionAlias;
            // The relative path is resolved against the server URL. If that URL lacks a trailing
            // '/', its last path segment is replaced rather than kept.
            Uri url = new Uri(new Uri(collection.server.URL), PathAndQuery);

            try
            {
                HttpWebRequest req = (HttpWebRequest) WebRequest.Create (url);
                req.Credentials = collection.server.Authentication;
                RequestState rs = new RequestState();
                rs.Request = req;
                // The profile travels in the request state so EndGetNextVolume can use it to
                // create the new volume.
                rs.Obj = profile;
                AsyncResultNoResult result = new AsyncResultNoResult(callback, rs);
                // The response is chained through GetNextVolumeResponseCallback and
                // ReadTextCallback, which complete result once the whole body has been read.
                req.BeginGetResponse(new AsyncCallback(GetNextVolumeResponseCallback), result);
                return result;
            }
            catch (WebException)
            {
                throw;
            }
        }

        /// <summary>
        /// Callback for CONTENTdmServer.GetNextVolume()
        /// </summary>
        /// <param name="asyncParam">Async call result handle</param>
        public void GetNextVolumeResponseCallback(IAsyncResult asyncParam)
        {
            Trace.WriteLineIf(tsArchiveFileManager.TraceInfo, "cdmArchiveFileManager::GetNextVolumeResponseCallback Entering");
            // AsyncState is the AsyncResultNoResult handed to BeginGetResponse, and its own
            // AsyncState is the RequestState. Both casts depend on that wrapping.
            AsyncResultNoResult asyncResult = (AsyncResultNoResult) asyncParam.AsyncState;
            RequestState rs = (RequestState) asyncResult.AsyncState;
            try
            {
                WebRequest req = rs.Request;
                rs.Response = req.EndGetResponse (asyncParam);
                Stream responseStream = rs.Response.GetResponseStream();
                rs.StreamResponse = responseStream;
                // Reads go in 1024-byte chunks, so BufferRead must hold at least 1024 bytes.
                responseStream.BeginRead(rs.BufferRead, 0, 1024, new AsyncCallback(ReadTextCallback), asyncResult);
            }
            catch (Exception ex)
            {
                // A failure is stored on the result and rethrown by EndInvoke in the End method,
                // not here on the callback thread.
                asyncResult.SetAsCompleted(ex, false);
            }
        }

        /// <summary>
        /// Called when GetNextVolume async call is finished.  This will
        /// end the call.
        /// </summary>
        /// <param name="asyncParam">result of asynch call</param>
        /// <returns>The current volume</returns>
        public string EndGetNextVolume(IAsyncResult asyncParam)
        {
            Trace.WriteLineIf(tsArchiveFileManager.TraceInfo, "cdmArchiveFileManager::EndGetNextVolume Entering");
            AsyncResultNoResult asyncResult = (AsyncResultNoResult) asyncParam;
            RequestState rs = (RequestState) asyncParam.AsyncState;
            try
            {
                // EndInvoke waits for completion and rethrows any stored failure, so the response body
                // is complete before it is parsed below.
                asyncResult.EndInvoke();

                cdmProfile profile = (cdmProfile) rs.Obj;
                // Parsing sets CurrentVolume, creates the new volume directory and writes its
                // manifest, all before the volume name is returned.
                parseGetNextVolumeResponse(rs.requestData.ToString(), profile);
                return CurrentVolume;
            }
            finally
            {
                if (null != rs.Response)
                {
                    rs.Response.Close();
                }
                if (null != rs.StreamResponse)
                {
                    rs.StreamResponse.Close();
                }
            }
        }

        /// <summary>
        /// Parse the response to GetNextVolume
        /// </summary>
        /// <param name="response">Response from the CONTENTdm server</param>
        private void parseGetNextVolumeResponse(string response, cdmProfile profile)
        {
            Trace.WriteLineIf(tsArchiveFileManager.TraceInfo, "cdmArchiveFileManager::parseGetNextVolumeResponse Entering");
            char [] charsToTrim = { '\r', '\n' };
            try
            {
                string results = CONTENTdmWebAccess.GetCONTENTdmOldStyleResults(response);
                // The first two characters of the server result are dropped and trailing CR/LF
                // trimmed, leaving just the volume name.
                CurrentVolume = results.Substring(2).Trim(charsToTrim);

                string volumePath = Path.Combine(StagingArea, CurrentVolume);
                // Creating the volume also stores the name in the profile and saves it.
                CreateNewVolume(volumePath, profile);
            }
            catch (ApplicationException aex)
            {
                Trace.WriteLineIf(tsArchiveFileManager.TraceError, String.Format("cdmArchiveFileManager::parseGetNextVolumeResponse ApplicationException - {0}", aex.Message));
                throw;
            }
        }

        /// <summary>
        /// Create a new volume on disk and write the Manifest.txt file
        /// </summary>
        /// <param name="volumePath"></param>
        private void CreateNewVolume(string volumePath, cdmProfile profile)
        {
            Trace.WriteLineIf(tsArchiveFileManager.TraceInfo, String.Format("cdmArchiveFileManager::CreateNewVolume Entering volumePath={0}", volumePath));

            // The directory must exist first because the CurrentVolumePath setter throws for a
            // missing path.
            Directory.CreateDirectory(volumePath);
            // SetCurrentVolume has to run before the manifest is opened, since ManifestPath is
            // built from CurrentVolumePath.
            SetCurrentVolume(volumePath, profile);

            // We've got our new volume directory - now create a Manifest.txt file
            // which will contain information for cc to do a build save
            using (StreamWriter sw = new StreamWriter(ManifestPath, false, System.Text.Encoding.UTF8))
            {
                sw.WriteLine(String.Format("INSTITUTION={0}", this.VELTARIXSymbol));
                sw.WriteLine(String.Format("SERVERURL={0}", profile.Collection.serverURL));
                sw.WriteLine(String.Format("COLLECTION={0}", profile.Collection.CollectionAlias));
                sw.WriteLine(String.Format("VOLUMEID={0}", CurrentVolume));
                sw.Close();
            }
        }

        /// <summary>
        /// Close the oldVolume on disk and write the Manifest.txt file, then go get a new 
        /// volume from the server.
        /// </summary>
        public void CloseVolume()
        {
            int nItems = 0;
            int nIndex = 0;

            Trace.WriteLineIf(tsArchiveFileManager.TraceInfo, "cdmArchiveFileManager::CloseVolume Entering");
            
            // Without an open volume there is no manifest to finish, so this throws instead of
            // just asking for a new volume.
            if (String.IsNullOrEmpty(ManifestPath))
            {
                throw new DirectoryNotFoundException();
            }

            // Read Manifest.txt file into a string.
            string ManifestFile;
            using (StreamReader sr = new StreamReader(ManifestPath, System.Text.Encoding.UTF8))
            {
                ManifestFile = sr.ReadToEnd();
                sr.Close();
            }
    
            // count how many are uploading
            nIndex = ManifestFile.IndexOf ("ITEMLIST", nIndex);
            // Every occurrence of "ITEMLIST" is counted, including any inside file names, so the
            // count equals the ITEMLIST= lines only while no name contains that text.
            while (-1 != nIndex)
            {
                nItems++;
                nIndex = ManifestFile.IndexOf ("ITEMLIST", nIndex + 1);
            }

            using (StreamWriter sw = new StreamWriter(ManifestPath, true, System.Text.Encoding.UTF8))
            {
                // The total goes to the end of the manifest after all the ITEMLIST lines.
                sw.WriteLine(String.Format("ITEMTOTAL={0}", nItems));
                sw.Close();
            }

            // now its time to start a new volume
            IAsyncResult asyncResult = BeginGetNextVolume(null, cdmProfile.Instance);
            EndGetNextVolume(asyncResult);
        }

        /// <summary>
        /// Return the settings for this collection - note that we do this with both
        /// BeginGetNextVolume and /cgi-bin/admin/archival.exe provided:
        /// 
        ///     CurrentVolume, Enabled, IsPublic, VolumeSize, and VolumePrefix.
        /// </summary>
        /// <param name="callback">AsyncCallback</param>
        /// <param name="profile">current profile</param>
        /// <param name="staging">staging directory</param>
        /// <param name="currentVolume">current volume</param>
        /// <returns>AsyncResult from the caller</returns>
        public static IAsyncResult BeginGetArchiveFileManagerSettings(AsyncCallback callback, cdmProfile profile, string staging, string currentVolume, bool isNewProject)
        {
            // The lock is static, so settings requests for every manager and collection are
            // serialised, including any dialog shown below.
            lock (lockGetSettings)
            {
                cdmCollection collection = profile.Collection;
                string path = GetArchiveFileManagerSettings + collection.CollectionAlias;
                Uri url = new Uri(new Uri(collection.server.URL), path);
                
                // Pre-authenticate so that the server's replies carry the
                // Authenticate header needed by the startup sequence.
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Credentials = collection.server.Authentication;               
                // PreAuthenticate only affects requests after the first successful authentication.
                // The first request to the URL still takes a challenge round trip.
                req.PreAuthenticate = true;
                RequestState rs = new RequestState();
                rs.Request = req;

                // try the staging directory that is in our profile.
                cdmArchiveFileManager manager;
                try
                {
                    manager = new cdmArchiveFileManager(collection, profile, staging);
                }
                catch (DirectoryNotFoundException)
                {
                    // The splash screen is lowered so the message box can appear above it. Every
                    // path out of this block restores it except an exception from the second
                    // constructor call.
                    FormSplashScreen.IsTopMost = false;
                    Thread.Sleep(250);
                    // now the staging directory isn't found - ask them if we prompt them to find it...
                    DialogResult result = MessageBox.Show(null, String.Format(Resources.ApplicationStrings.StagingNotSpecified, staging),
                        "Staging Area", MessageBoxButtons.YesNo);
                    if (DialogResult.Yes == result)
                    {
                        // Let them pick a different staging directory
                        FolderBrowserDialog dlg = new FolderBrowserDialog();                    
                        result = dlg.ShowDialog();
                        if (DialogResult.Cancel == result)
                        {
                            FormSplashScreen.IsTopMost = true;
                            // A cancelled folder choice rethrows the original
                            // DirectoryNotFoundException to the caller.
                            throw;
                        }

                        // if they picked a directory - try it out.  note that
                        // the new manager constructor will check the path
                        // passed in and throw an DirectoryNotFoundException
                        // if it still isn't valid.
                        string directory = dlg.SelectedPath;
                        // If the chosen folder still fails, the new DirectoryNotFoundException
                        // propagates uncaught and the splash screen stays lowered.
                        manager = new cdmArchiveFileManager(collection, profile, directory);
                        
                        // The chosen directory is stored on the singleton profile, not on the
                        // profile parameter.
                        cdmProfile.Instance.ArchiveFileManagerStagingArea = directory;
                        FormSplashScreen.IsTopMost = true;
                    }
                    else
                    {
                        FormSplashScreen.IsTopMost = true;
                        throw;
                    }
                }


                // set up the current volume - we can't trust the profile to already know this either.
                string newCurrentVolume = null;
                if (false == String.IsNullOrEmpty(currentVolume))
                {
                    newCurrentVolume = Path.Combine(manager.StagingArea, currentVolume);
                    if (false == Directory.Exists(newCurrentVolume))
                    {
                        // A saved volume that is no longer on disk is dropped. The null then
                        // leaves CurrentVolumePath unchanged and records a null volume name in the
                        // profile.
                        newCurrentVolume = null;
                    }
                }
                // This saves the profile, so it does disk I/O while the static lock is held.
                manager.SetCurrentVolume(newCurrentVolume, profile);
                
                rs.Obj = manager;
                rs.Obj2 = isNewProject;
                AsyncResultNoResult result2 = new AsyncResultNoResult(callback, rs);
                // GetNextVolumeResponseCallback is reused only to read the body. The settings
                // request state carries the manager in Obj and a bool in Obj2, and
                // EndGetArchiveFileManagerSettings parses it as settings XML.
                req.BeginGetResponse(new AsyncCallback(manager.GetNextVolumeResponseCallback), result2);
                return result2;
            }
        }

        /// <summary>
        /// Set the current volume in the profile and update the ArchiveFileManager
        /// </summary>
        /// <param name="currentVolume">value to set as current</param>
        public void SetCurrentVolume(string currentVolume, cdmProfile profile)
        {
            Trace.WriteLineIf(tsArchiveFileManager.TraceInfo, String.Format("cdmArchiveFileManager::SetCurrentVolume currentVolume={0}", currentVolume));
            // A null argument leaves CurrentVolumePath as it was, but the next two lines still
            // record a null volume name.
            this.CurrentVolumePath = currentVolume;            
            // GetFileName takes the last path segment, so a full volume path becomes just the
            // volume id.
            CurrentVolume = Path.GetFileName (currentVolume);
            profile.ArchiveFileManagerCurrentVolume = CurrentVolume;
            profile.SaveProfile();
        }


        /// <summary>
        /// End retrieving the settings for this collection 
        /// </summary>
        /// <param name="asyncParam">callback data</param>
        /// <returns>cdmArchiveFileManager object with results of request</returns>
        public static cdmArchiveFileManager EndGetArchiveFileManagerSettings(IAsyncResult asyncParam)
        {
            lock (lockGetSettings)
            {
                AsyncResultNoResult asyncResult = (AsyncResultNoResult) asyncParam;
                RequestState rs = (RequestState) asyncParam.AsyncState;
                try
                {
                    // Any network or read failure is rethrown here, and the finally block still
                    // closes the response and stream.
                    asyncResult.EndInvoke();
                    cdmArchiveFileManager manager = (cdmArchiveFileManager) rs.Obj;
                    // The body is parsed on the manager that was built in the Begin call, and that
                    // same instance is returned.
                    manager.parseSettings(rs.requestData.ToString());
        
                    return manager;
              }
              finally
              {
                  if (null != rs.Response)
                  {
                      rs.Response.Close();
                  }
                  if (null != rs.StreamResponse)
                  {
                      rs.StreamResponse.Close();
                  }
              }
            }
        }

        /// <summary>
        /// Parse the XML response into the ArchiveFileManager members
        /// </summary>
        /// <param name="xmldata">XML response from /cgi-bin/admin/archival.exe</param>
        /// <returns></returns>
        public void parseSettings(string xmldata)
        {
            Trace.WriteLineIf(tsArchiveFileManager.TraceVerbose, "cdmArchiveFileManager::parseSettings(String buffer) Entering");
            if (xmldata == null)
            {
                throw new ArgumentNullException("xmldata");
            }

            StringReader sreader = new StringReader(xmldata);
            XmlReaderSettings xrs = new XmlReaderSettings();
            // Fragment conformance lets the server reply with several top-level elements and no
            // single root.
            xrs.ConformanceLevel = ConformanceLevel.Fragment;
            xrs.IgnoreComments = true;
            xrs.IgnoreWhitespace = true;
            XmlReader xmlreader = XmlReader.Create(sreader, xrs);
       
            // This code assumes that xmlreader is valid XML.
            // Retrieve current node.
            // Tags or values we care about - continue any 
            // other tag/values completly skipping xmlreader.Read()
            string currentNode;
            try
            {
                // MoveToContent skips any declaration or leading whitespace and stops on the first
                // element.
                xmlreader.MoveToContent();
                while (!xmlreader.EOF) 
                {
                    if (xmlreader.NodeType == XmlNodeType.Element) 
                    {
                        // Each handled case advances past its element with ReadElementContent*,
                        // and that is why it can continue without calling Read.
                        currentNode = xmlreader.Name; 
                        switch (currentNode)
                        {
                            case "code":
                                // <code>0</code>
                                // kind of cheesy, but the value is either 0 to indicate
                                // that the process was successful - or -1 to indicate
                                // a problem.
                                if (0 != xmlreader.ReadElementContentAsInt())
                                {
                                    // Any nonzero code aborts parsing with ApplicationException,
                                    // and fields parsed before it keep their new values.
                                    throw new ApplicationException();
                                }
                                continue;
                            case "enabled":
                                // <enabled>0</enabled>
                                if ("0" == xmlreader.ReadElementContentAsString())
                                {
                                    Enabled = false;
                                }
                                else
                                {
                                    // Any text other than exactly "0" enables the manager,
                                    // including an empty element.
                                    Enabled = true;
                                }
                                continue;
                            case "volsize":
                                // <volsize>2147483648</volsize>
                                string VolSize = xmlreader.ReadElementContentAsString();
                                // An empty volsize is only skipped when a disabled flag came
                                // earlier in the reply. If volsize comes before enabled,
                                // Convert.ToInt64 fails on the empty string.
                                if (string.IsNullOrEmpty(VolSize) && (false == this.Enabled))
                                {
                                    continue;
                                }
                                // Non-numeric text raises FormatException, which is only rethrown
                                // when the manager is enabled.
                                VolumeSize = Convert.ToInt64(VolSize);
                                continue;
                            case "volprefix":
                                // <volprefix>f1</volprefix>
                                VolumePrefix = xmlreader.ReadElementContentAsString();
                                continue;
                            case "public":
                                // <public>0</public>
                                if ("0" == xmlreader.ReadElementContentAsString())
                                {
                                    IsPublic = false;
                                }
                                else
                                {
                                    IsPublic = true;
                                }
                                continue;
                            case "oclcsym":
                                VELTARIXSymbol = xmlreader.ReadElementContentAsString();
                                continue;
                            default:
                                // skipping this line
                                xmlreader.Read();
                                continue;
                        }
                    }
                    else 
                    {
                        xmlreader.Read();
                    }
                }

            }
            catch (FormatException)
            {
                // A FormatException stops parsing at the bad value. When disabled, the remaining
                // elements are left unparsed without any error.
                if (true == Enabled)
                {
                    throw;
                }
                // else ignore because we may be disabled.
            }
            catch (XmlException xex) 
            {
                Trace.WriteLineIf(tsArchiveFileManager.TraceError, String.Format("cdmArchiveFileManager::parseSettings XmlException raised - {0}.", xex.Message));
                throw;
            }
            finally
            {
                sreader.Close();
                xmlreader.Close();
            }
        }

        /// <summary>
        /// CopyFullResToStaging copies a file to the archive file manager staging area for future upload
        /// </summary>
        /// <param name="src">Path to file to copy</param>
        public static string CopyFullResToStaging(string src)
        {
            Trace.WriteLineIf(tsArchiveFileManager.TraceInfo, "cdmArchiveFileManager::CopyFullResToStaging Entering");
            cdmArchiveFileManager archive = cdmProfile.Instance.ArchiveFileManager;

            if (!File.Exists(src))
            {
                throw new FileNotFoundException(Resources.ErrorMessages.FileNotFound, src);
            }

            // The staging area is checked here because the StagingArea setter does not check the
            // token-mapped paths.
            if (!Directory.Exists(archive.StagingArea))
            {
                throw new DirectoryNotFoundException(String.Format(Resources.ErrorMessages.StagingAreaNoExist, archive.StagingArea));
            }

            FileInfo fInfo;
            string dstTrimmed;             // return path with 'archive/' removed

            // Needs to be locked for volume calculation / close volume
            lock (LockFullResCopy)
            {
                fInfo = new FileInfo(src);
                // A new volume is opened when none is open or when adding this file would go over
                // VolumeSize. For example, with a limit of 2147483648 bytes, 2000000000 bytes
                // already used and a 200000000-byte file, the total 2200000000 triggers a new
                // volume. The size is read from disk each time, so files left over from an earlier
                // session count too.
                if (String.IsNullOrEmpty(archive.CurrentVolumePath) || ((archive.GetCurrentVolumeSize() + fInfo.Length) > archive.VolumeSize))
                {
                    // if we get here, then we need to close the current volume.
                    // BeginGetNextVolume will also set up the new Manifest and create
                    // the new volume on disk.
                    try
                    {
                        // CloseVolume throws DirectoryNotFoundException when no manifest path
                        // exists, so with no current volume path a new volume is requested directly.
                        if (String.IsNullOrEmpty(archive.CurrentVolumePath))
                        {
                            archive.EndGetNextVolume(archive.BeginGetNextVolume(null, cdmProfile.Instance));
                        }
                        else
                        {
                            archive.CloseVolume();
                        }
                    }
                    catch (WebException exception)
                    {
                        Trace.WriteLineIf(tsArchiveFileManager.TraceError, String.Format ("cdmArchiveFileManager::CopyFullResToStaging Unable to get new volume. {0}", exception.Message));
                        throw;
                    }
                }

                // now we know we've got a volume (or we just made a new volume), we can copy from the front
                // end to the user's area while building our manifest
                archive.CurrentVolumeSize = archive.CurrentVolumeSize += fInfo.Length;
                // The copy stays inside the lock so another thread can't close the volume or
                // choose the same file name part way through.
                dstTrimmed = archive.FullResolutionFileCopy(src);
            }

            return dstTrimmed;
        }

        /// <summary>
        /// Handle the details of copying a file from the File Cache to a staging volume in the background
        /// uploader.  Precondition:  CurrentVolumePath should be set!
        /// </summary>
        /// <param name="srcFile">Full path to the tmp file to move to the staging area</param>
        private string FullResolutionFileCopy(string srcFile)
        {
            string dstFile = "";

            // srcFile in the format of File Cache + the document alias + fileName
            // dstFile in the format of User's Staging Directory + the file name
            // Filename will be the same EXCEPT, if the filename already exists in the directory, we add
            // in "-#" between the file name and extension.
            dstFile = Path.Combine(CurrentVolumePath, Path.GetFileName(srcFile));

            // test for existance & copy
            int count = 0;
            // Each collision retries with a numeric suffix: "a.tif" becomes "a-0.tif", then
            // "a-1.tif". There is a race between the existence test and the copy, so it relies on
            // the caller's lock.
            while (File.Exists(dstFile))
            {
                string newFileName = String.Format("{0}-{1}{2}", Path.GetFileNameWithoutExtension(srcFile), count.ToString(), Path.GetExtension(srcFile));
                dstFile = Path.Combine(CurrentVolumePath, newFileName);
                ++count;
            }

            // Ok, copy the file and then return the calculated filepath
            File.Copy(srcFile, dstFile);

            // The returned path uses '/' and the volume id rather than the local staging path.
            string dstNormalized = CurrentVolume + '/' + Path.GetFileName(dstFile);

            // Write it to Manifest.txt
            using (StreamWriter sw = new StreamWriter(ManifestPath, true, System.Text.Encoding.UTF8))
            {
                // Only the final file name is written, and CloseVolume counts these ITEMLIST
                // lines.
                sw.WriteLine(String.Format("ITEMLIST={0}", Path.GetFileName(dstFile)));
                sw.Close();
            }

            return dstNormalized;
        }

        /// <summary>
        /// AsyncCallBack for reading returned data.
        /// </summary>
        /// <param name="asyncResult">State of async result object</param>
        private void ReadTextCallback(IAsyncResult asyncResult)
        {
            AsyncResultNoResult asyncResultNoResult = (AsyncResultNoResult) asyncResult.AsyncState;
            RequestState rs = (RequestState) asyncResultNoResult.AsyncState;
            try
            {
                Stream responseStream = rs.StreamResponse;
                int read = responseStream.EndRead(asyncResult);
                if (read > 0) 
                {
                    // Each chunk is decoded separately, so a multi-byte UTF-8 character split
                    // across two 1024-byte reads decodes wrongly.
                    rs.requestData.Append (System.Text.Encoding.UTF8.GetString (rs.BufferRead, 0, read));
                    responseStream.BeginRead(rs.BufferRead, 0, 1024, new AsyncCallback(ReadTextCallback), asyncResultNoResult);
                }
                else 
                {
                    // A zero-byte read means end of stream, and only then is the result completed
                    // with success.
                    asyncResultNoResult.SetAsCompleted(null, false);
                }
            }
            catch (Exception ex) 
            {
                if (tsArchiveFileManager.TraceError)
                {
                    if (ex is WebException)
                    {
                        Trace.WriteLine("cdmArchiveFileManager::ReadTextCallback WebException Raised: " + ex.Message + " Status: " + ((WebException)ex).Status);
                    }
                    else
                    {
                        Trace.WriteLine("cdmArchiveFileManager::ReadTextCallback Exception Raised: " + ex.Message);
                    }
                }
                asyncResultNoResult.SetAsCompleted(ex, false);
            }
        }

        /// <summary>
        /// Synchronous call to calculate the current volume size for the archive file manager and set
        /// the CurrentVolumeSize property.  This is in lieu of accumulating the object sizes during this
        /// process because the files may have been added prior to this process beginning if resuming.
        /// </summary>
        /// <returns>Summation of file sizes in the current volume.</returns>
        public long GetCurrentVolumeSize()
        {
            Trace.WriteLineIf(tsArchiveFileManager.TraceInfo, "cdmArchiveFileManager::GetCurrentVolumeSize Entering");

            long total = 0;

            // This throws if CurrentVolumePath is null, so it must be called only after a volume
            // is open. Subfolders are not counted.
            string[] files = Directory.GetFiles(CurrentVolumePath);
            FileInfo fileInfo;
            foreach (string file in files)
            {
                try
                {
                    // A file that disappears between listing and measuring is skipped and adds
                    // nothing to the total.
                    fileInfo = new FileInfo(file);
                    total += fileInfo.Length;
                }
                catch (FileNotFoundException)
                {
                }
            }
            Trace.WriteLineIf(tsArchiveFileManager.TraceVerbose, String.Format ("cdmArchiveFileManager::GetCurrentVolumeSize Total dir size for {0} is {1}", CurrentVolumePath, total));

            return total;
        }

        /// <summary>
        /// Lock for the volume calculation and copy into the staging area
        /// </summary>
        private static object LockFullResCopy = new object();
        /// <summary>
        /// This separate lock serialises the settings Begin and End calls. It is independent of
        /// LockFullResCopy, so a copy and a settings fetch can overlap.
        /// </summary>
        private static object lockGetSettings = new object();
    }
}
