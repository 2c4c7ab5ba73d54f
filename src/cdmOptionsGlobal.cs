using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.Security.Cryptography;
using Microsoft.Win32;
using SOLRINOR.Resources;
using System.IO;

namespace SOLRINOR
{
    /// <summary>
    /// Holds the per-user settings kept under
    /// HKCU\Software\&lt;CompanyName&gt;\&lt;ProductName&gt;. The "Global" subkey keeps the shared
    /// options, and one subkey per server URL keeps that server's collections, profiles, "mru"
    /// value and credentials.
    /// </summary>
    public sealed class cdmOptionsGlobal
    {
        private const string CheckForUpdatesTag = "CheckForUpdates";
        private bool p_CheckForUpdates;
        public bool CheckForUpdates
        {
            get { return p_CheckForUpdates; }
            set { p_CheckForUpdates = value; }
        }
        private List<string> p_uriHistory;

        private List<MRUProfileInformation> p_MruProjectList;
        private string p_DefaultProjectNameRoot;

        /// <summary>
        /// These two locks are static but are created in the instance constructor. The type
        /// initializer runs that constructor for Instance before any static method can use them.
        /// </summary>
        private static object AccessRegistryLock;
        private static object EncryptionLock;

        /// <summary>
        /// Gets and sets the default, sort of year-based name for a new project.
        /// </summary>
        public string DefaultProjectNameRoot
        {
            get { return p_DefaultProjectNameRoot; }
            set { p_DefaultProjectNameRoot = value;  }
        }

        /// <summary>
        /// A simple class to store some information about a
        /// profile in the Most Recently Used (MRU) list.
        /// </summary>
        public struct MRUProfileInformation : IComparer<MRUProfileInformation>, IComparer<string>
        {
            /// <summary>
            /// The alias of the collection the profile is in.
            /// </summary>
            public string CollectionAlias;
            /// <summary>
            /// The name of the profile (while we don't
            /// actually need both of these properties
            /// right now, it's plausible that we 
            /// eventually would, hence grouping them
            /// into a struct rather than just a string).
            /// </summary>
            public string ProfileName;

            public string ServerUrl;

            /// <summary>
            /// Copies the collection alias and server URL out of the profile's collection so the
            /// MRU entry does not depend on the profile object staying alive.
            /// </summary>
            public MRUProfileInformation(ProfileInformation profileInfo)
            {
                CollectionAlias = profileInfo.ProfileCollection.CollectionAlias;
                ProfileName = profileInfo.ProfileName;
                ServerUrl = profileInfo.ProfileCollection.serverURL;
            }

            //sorts profiles by number so that 'ProfileName 10' comes after 'ProfileName 9'
            public int Compare(MRUProfileInformation p1, MRUProfileInformation p2)
            {
                try
                {
                    //see if profile name ends with a number
                    int idx = p1.ProfileName.LastIndexOf(' ');
                    // Only p1 is checked for a space. If p2 has none, LastIndexOf gives -1 and
                    // Substring(0) is the whole name.
                    if (-1 == idx)
                    {
                        return String.Compare(p1.ProfileName, p2.ProfileName);
                    }
                    int nm1 = Convert.ToInt32(p1.ProfileName.Substring(idx + 1));

                    idx = p2.ProfileName.LastIndexOf(' ');
                    int nm2 = Convert.ToInt32(p2.ProfileName.Substring(idx + 1));

                    if (nm1 == nm2) return 0;
                    if (nm1 < nm2) return -1;
                    return 1;
                }
                catch (Exception)
                {
                    //assume there was some data conversion issue
                }

                return String.Compare(p1.ProfileName, p2.ProfileName);
            }

            /// <summary>
            /// Same ordering as the struct overload, applied to bare names so Array.Sort can use it
            /// on a string[].
            /// </summary>
            public int Compare(string s1, string s2)
            {
                try
                {
                    //see if profile name ends with a number
                    int idx = s1.LastIndexOf(' ');
                    if (-1 == idx)
                    {
                        return String.Compare(s1, s2);
                    }
                    int nm1 = Convert.ToInt32(s1.Substring(idx + 1));

                    idx = s2.LastIndexOf(' ');
                    int nm2 = Convert.ToInt32(s2.Substring(idx + 1));

                    if (nm1 == nm2) return 0;
                    if (nm1 < nm2) return -1;
                    return 1;
                }
                catch (Exception)
                {
                    //assume there was some data conversion issue
                }

                return String.Compare(s1, s2);
            }
        }

        /// <summary>
        /// A simple structure to store information about a collection,
        /// for use in the collections list.
        /// </summary>
        public struct CollectionInfo
        {
            /// <summary>
            /// The alias of the collection
            /// </summary>
            public String CollectionAlias;
            /// <summary>
            /// The display name of the collection
            /// </summary>
            public String CollectionName;

            /// <summary>
            /// Converts the object instance to its textual
            /// representation.
            /// </summary>
            /// <returns>a string representing the instance.</returns>
            public override string ToString()
            {
                if (String.IsNullOrEmpty(CollectionName))
                {
                    return CollectionAlias;
                }
                else
                {
                    return CollectionName;
                }
            }
        }

        /// <summary>
        /// Constructor for options object.  Shouldn't be called -
        /// use the Instance field instead.
        /// </summary>
        private cdmOptionsGlobal()
        {
            AccessRegistryLock = new object();
            EncryptionLock = new object();

            CheckForUpdates = true;

            p_uriHistory = new List<string>();
            p_MruProjectList = new List<MRUProfileInformation>();
            ReadGlobalOptions();
        }

        public static RegistryKey OpenProjectRegistryKey()
        {
            RegistryKey CurrentUser = Registry.CurrentUser;
            RegistryKey application = CurrentUser.OpenSubKey("Software", false);
            application = application.OpenSubKey(Application.CompanyName, false);
            application = application.OpenSubKey(Application.ProductName, true);
            return application;
        }

        /// <summary>
        /// Returns null rather than an empty array when there is no history, so callers must check
        /// for null.
        /// </summary>
        public System.Uri[] GetServerURLHistory()
        {
            if (p_uriHistory.Count == 0)
            {
                return null;
            }

            Uri[] t = new Uri[p_uriHistory.Count];
            for (int i = 0; i < t.Length; i++)
            {
                t[i] = new Uri(p_uriHistory[i]);
            }
            return t;
        }


        /// <summary>
        /// Retrieves a list of the collections available on the given server.
        /// </summary>
        /// <param name="serverurl">The server to query.  Must exactly match
        /// the URL in the options for that server.</param>
        /// <returns>an array of cdmOptionsGlobal.CollectionInfo structures
        /// containing information about the collections on that server.</returns>
        public static CollectionInfo[] GetCollections(string serverurl)
        {
            lock (AccessRegistryLock)
            {
                RegistryKey savedCollections = null;
                RegistryKey appKey1 = null;
                RegistryKey CurrentUser = Registry.CurrentUser;

                CollectionInfo[] colls;
                try
                {
                    savedCollections = CurrentUser.OpenSubKey("Software", false);
                    savedCollections = savedCollections.OpenSubKey(Application.CompanyName, false);
                    appKey1 = savedCollections.OpenSubKey(Application.ProductName, false);
                    savedCollections = appKey1.OpenSubKey(serverurl);

                    if (null == savedCollections)
                    {
                        return new CollectionInfo[0];
                    }

                    // Each subkey name is a collection alias. Its optional "Collection Name" value
                    // becomes the display name used by CollectionInfo.ToString.
                    int numSubkeys = savedCollections.SubKeyCount;
                    colls = new CollectionInfo[numSubkeys];
                    string[] subkeynames = savedCollections.GetSubKeyNames();

                    //fill in the structure from the registry subkeys
                    int i = 0;
                    foreach (string tmps in subkeynames)
                    {
                        colls[i].CollectionAlias = "/" + tmps;
                        appKey1 = savedCollections.OpenSubKey(tmps);
                        colls[i].CollectionName = (String)appKey1.GetValue("Collection Name");
                        appKey1.Close();

                        i++;
                    }
                }
                finally
                {
                    if (appKey1 != null)
                    {
                        appKey1.Close();
                    }

                    if (savedCollections != null)
                    {
                        savedCollections.Close();
                    }
                }
                return colls;
            }

        }

        /// <summary>
        /// looks in the registry and returns an array of profile names for the given collection
        /// at the given server.
        /// </summary>
        /// <param name="serverurl">the server URL to search in.</param>
        /// <param name="collectionAlias">the alias of the collection to search.</param>
        /// <returns>an array of profile names, sorted by their trailing number where present</returns>
        public static string[] GetProfiles(string serverurl, string collectionAlias)
        {
            lock (AccessRegistryLock)
            {
                RegistryKey savedCollections = null;
                RegistryKey appKey1 = null;
                RegistryKey CurrentUser = Registry.CurrentUser;
                string[] profname;
                try
                {
                    savedCollections = CurrentUser.OpenSubKey("Software", false);
                    savedCollections = savedCollections.OpenSubKey(Application.CompanyName, false);
                    appKey1 = savedCollections.OpenSubKey(Application.ProductName, false);
                    savedCollections = appKey1.OpenSubKey(serverurl);
                    savedCollections = savedCollections.OpenSubKey(collectionAlias.TrimStart('/'));
                    int numSubkeys = savedCollections.SubKeyCount;
                    profname = new string[numSubkeys];
                    profname = savedCollections.GetSubKeyNames();
                    // Mono's registry keeps key names in lower case: the name as typed is the
                    // key's "Profile Name" value.
                    for (int i = 0; i < profname.Length; i++)
                    {
                        using (RegistryKey profileKey = savedCollections.OpenSubKey(profname[i]))
                        {
                            profname[i] = (profileKey == null ? null : profileKey.GetValue("Profile Name") as string) ?? profname[i];
                        }
                    }
                }
                finally
                {
                    appKey1.Close();
                    savedCollections.Close();
                }

                // Sorts with the trailing-number comparer so that "X 10" follows "X 9".
                Array.Sort(profname, new cdmOptionsGlobal.MRUProfileInformation());
                return profname;
            }
        }

        /// <summary>
        /// Reads from the registry to find out the last-selected profile
        /// on the given server.
        /// </summary>
        public static MRUProfileInformation GetMRUProfile(string serverUrl)
        {
            //logic: look for a key of type REG_SZ called "mru"
            //that specifies the most recently used collection and
            //profile, separated by a tab.

            lock (AccessRegistryLock)
            {
                RegistryKey savedCollections = null;
                RegistryKey CurrentUser = Registry.CurrentUser;
                MRUProfileInformation mru = new MRUProfileInformation();
                mru.ProfileName = null;

                try
                {
                    savedCollections = CurrentUser.OpenSubKey("Software", false);
                    savedCollections = savedCollections.OpenSubKey(Application.CompanyName, false);
                    savedCollections = savedCollections.OpenSubKey(Application.ProductName, false);

                    if (null == savedCollections)
                    {
                        return mru; //profile name = null 
                    }

                    //we've got a valid product name node; see if this server is in it
                    savedCollections = savedCollections.OpenSubKey(serverUrl, false);

                    if (null == savedCollections)
                    {
                        return mru;
                    }

                    string mrustr = (string)savedCollections.GetValue("mru");
                    if (null != mrustr)
                    {
                        // The value is stored as "alias<TAB>profile" by saveServerMRUProject, so
                        // tmp[0] is the alias and tmp[1] is the profile.
                        string[] tmp = mrustr.Split('\t');
                        mru.CollectionAlias = tmp[0];
                        mru.ProfileName = tmp[1];
                        mru.ServerUrl = serverUrl;
                    }
                }
                finally
                {
                    if (savedCollections != null)
                    {
                        savedCollections.Close();
                    }
                }

                return mru;
            }
        }

        /// <summary>
        /// With UpdateAccessed, a URL already in the list is swapped with the first entry rather
        /// than shifted. For [a, b, c], using c gives [c, b, a]. A new URL is inserted at the
        /// front. Without UpdateAccessed, the URL is appended, which keeps the stored order when
        /// loading.
        /// </summary>
        public void AddURLtoHistory(Uri url, bool UpdateAccessed)
        {
            if (null == url)
            {
                throw new ArgumentNullException("url");
            }

            if (UpdateAccessed)
            {
                //put URL at top of history
                for (int i = 0; i < p_uriHistory.Count; i++)
                {
                    // Matching is exact string comparison of Uri.ToString, so URLs that differ
                    // only in form count as different entries.
                    if (url.ToString() == p_uriHistory[i].ToString())
                    {
                        if (i != 0)
                        {
                            //move to top of history
                            string s = p_uriHistory[i].ToString();
                            p_uriHistory[i] = p_uriHistory[0];
                            p_uriHistory[0] = s;
                        }

                        //By definition, there's nothing left to add in the registry
                        //since the URL was in the list.
                        SaveUserGlobalOptions();
                        return;
                    }
                }

                p_uriHistory.Insert(0, url.ToString());
            }
            else
            {
                p_uriHistory.Add(url.ToString());
            }

            // Creates the per-server key that GetCollections, credentials and the MRU value are
            // stored under.
            addServerRegistryKey(url.ToString());

            SaveUserGlobalOptions();
        }

        public void RemoveUrlFromHistory(string urlToRemove)
        {
            // Removes the in-memory entry, saves, then drops the stale last stored value.
            p_uriHistory.Remove(urlToRemove);
            SaveUserGlobalOptions();
            lock (AccessRegistryLock)
            {
                using (RegistryKey globalParam = OpenProjectRegistryKey().CreateSubKey("Global"))
                {
                    globalParam.DeleteValue("url" + p_uriHistory.Count.ToString(), false);
                }
            }
        }

        private void addServerRegistryKey(string url)
        {
            lock (AccessRegistryLock)
            {
                RegistryKey app = null;
                RegistryKey CurrentUser = Registry.CurrentUser;
                app = CurrentUser.OpenSubKey("Software", true);
                app = app.CreateSubKey(Application.CompanyName);
                app = app.CreateSubKey(Application.ProductName);
                app = app.CreateSubKey(url);
                app.Close();
            }
        }

        /// <summary>
        /// Creates the company, product and Global keys on first run. It then loads the key and IV,
        /// the project name root (default "Project"), the update flag (default "1") and the URL
        /// history.
        /// </summary>
        private void ReadGlobalOptions()
        {
            lock (this)
            {
                RegistryKey globalParam = null;
                RegistryKey globalParam2 = null;
                RegistryKey CurrentUser = Registry.CurrentUser;
                try
                {
                    globalParam = CurrentUser.OpenSubKey("Software", false);
                    globalParam2 = globalParam.OpenSubKey(Application.CompanyName, false);
                    if (null == globalParam2)
                    {
                        globalParam.Close();
                        globalParam = CurrentUser.OpenSubKey("Software", true);
                        globalParam = globalParam.CreateSubKey(Application.CompanyName);
                    }
                    else
                    {
                        globalParam = globalParam2;
                    }

                    globalParam2 = globalParam.OpenSubKey(Application.ProductName, false);
                    if (null == globalParam2)
                    {
                        globalParam.Close();
                        globalParam = CurrentUser.OpenSubKey("Software", true);
                        globalParam = globalParam.OpenSubKey(Application.CompanyName, true);
                        globalParam = globalParam.CreateSubKey(Application.ProductName);
                        globalParam = globalParam.CreateSubKey("Global");
                    }
                    else
                    {
                        globalParam = globalParam2;
                        globalParam2 = globalParam.OpenSubKey("Global", false);
                        if (null == globalParam2)
                        {
                            globalParam.Close();
                            globalParam = CurrentUser.OpenSubKey("Software", true);
                            globalParam = globalParam.OpenSubKey(Application.CompanyName, true);
                            globalParam = globalParam.OpenSubKey(Application.ProductName, true);
                            globalParam = globalParam.CreateSubKey("Global");
                        }
                        else
                        {
                            globalParam = globalParam2;
                        }
                    }

                    // The encryption IV and key are loaded here from the values named "mia" and
                    // "rui". If either is absent, the matching field stays null and is generated
                    // on first encryption.
                    savedIV = (byte[])globalParam.GetValue("mia");
                    savedKey = (byte[])globalParam.GetValue("rui");

                    DefaultProjectNameRoot = (String)globalParam.GetValue("DefaultProjectNameRoot", "Project");

                    string check = (String)globalParam.GetValue(CheckForUpdatesTag, "1");
                    if ("1" == check)
                    {
                        CheckForUpdates = true;
                    }
                    else
                    {
                        CheckForUpdates = false;
                    }

                    int i = 0;
                    bool done = false;
                    // Reads url0, url1, … in order and stops at the first missing index, so a gap
                    // hides every later entry.
                    while (!done)
                    {
                        string valuestr = "url" + i.ToString();
                        Object uri = globalParam.GetValue(valuestr);
                        if (uri != null)
                        {
                            Uri u = new Uri(uri.ToString());
                            // Each URL loaded this way also calls addServerRegistryKey and
                            // SaveUserGlobalOptions, so the registry is rewritten during loading.
                            AddURLtoHistory(u, false);
                            i++;
                        }
                        else
                        {
                            done = true;
                        }
                    }
                }
                finally
                {
                    if (globalParam != null)
                    {
                        globalParam.Close();
                    }

                    if (globalParam2 != null)
                    {
                        globalParam.Close();
                    }
                }
            }


        }

        public void SaveUserGlobalOptions()
        {
            lock (AccessRegistryLock)
            {
                RegistryKey globalParam = null;
                try
                {
                    RegistryKey CurrentUser = Registry.CurrentUser;
                    globalParam = CurrentUser.OpenSubKey("Software", true);
                    globalParam = globalParam.CreateSubKey(Application.CompanyName);
                    globalParam = globalParam.CreateSubKey(Application.ProductName);
                    globalParam = globalParam.CreateSubKey("Global");

                    // URLs are written as url0..url(n-1) in history order, matching how
                    // ReadGlobalOptions reads them back.
                    System.Uri[] uris = GetServerURLHistory();
                    if (uris != null)
                    {
                        for (int i = 0; i < uris.Length; i++)
                        {
                            String valuestr = "url" + i.ToString();
                            globalParam.SetValue(valuestr, p_uriHistory[i]);
                        }
                    }

                    globalParam.SetValue("DefaultProjectNameRoot", DefaultProjectNameRoot);

                    // The flag is stored as the string "1" or "0", which is the form
                    // ReadGlobalOptions expects.
                    if (CheckForUpdates)
                    {
                        globalParam.SetValue(CheckForUpdatesTag, "1");
                    }
                    else
                    {
                        globalParam.SetValue(CheckForUpdatesTag, "0");
                    }
                }
                finally
                {
                    if (globalParam != null)
                    {
                        globalParam.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Always call this AFTER the settings for the collection that prof is in
        /// have been saved, since that is what sets up the subkeys of the registry where
        /// this value is stored. 
        /// In other words, if prof.Collection.CollectionAlias returns "photos", the subkey
        /// ServerUrl\\photos must exist in the registry.
        /// </summary>
        /// <param name="prof"></param>
        public static void saveServerMRUProject(cdmProfile prof, string serverURL)
        {
            lock (AccessRegistryLock)
            {
                RegistryKey globalParam = null;
                RegistryKey CurrentUser = Registry.CurrentUser;

                try
                {
                    globalParam = CurrentUser.OpenSubKey("Software", true);
                    globalParam = globalParam.CreateSubKey(Application.CompanyName);
                    globalParam = globalParam.CreateSubKey(Application.ProductName);
                    globalParam = globalParam.CreateSubKey(serverURL);

                    //don't need to create alias key since it will already exist if prof is valid

                    //store mru profile as a string containing alias and
                    //profile name separated by a tab.
                    if (prof == null)
                    {
                        //remove mru value entirely
                        globalParam.DeleteValue("mru", false);
                    }
                    else
                    {
                        // Tab-separated alias and profile name, as parsed by GetMRUProfile.
                        globalParam.SetValue("mru", String.Format("{0}\t{1}", prof.Collection.CollectionAlias, prof.ProfileName));
                    }
                }
                finally
                {
                    if (globalParam != null)
                    {
                        globalParam.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Sets a username and password for a given URL.  (Usernames
        /// and passwords are stored per-url, not per-alias.)
        /// 
        /// If you only want to set the URL and not update username and password, use
        /// AddURLtoHistory(Uri myuri, false).
        /// </summary>
        /// <param name="url"></param>
        /// <param name="user"></param>
        /// <param name="pass"></param>
        public static void SetCredentials(Uri url, String user, String pass)
        {
            lock (AccessRegistryLock)
            {
                RegistryKey serverparam = null;
                RegistryKey CurrentUser = Registry.CurrentUser;

                try
                {
                    serverparam = CurrentUser.OpenSubKey("Software", true);

                    serverparam = serverparam.OpenSubKey(Application.CompanyName, true);
                    if (null == serverparam)
                    {
                        throw new ApplicationException(String.Format(ErrorMessages.RegistryKeyNotFound, Application.CompanyName));
                    }

                    serverparam = serverparam.OpenSubKey(Application.ProductName, true);
                    if (null == serverparam)
                    {
                        throw new ApplicationException(String.Format(ErrorMessages.RegistryKeyNotFound, Application.ProductName));
                    }

                    RegistryKey tempServer = serverparam.OpenSubKey(url.ToString(), true);
                    if (null == tempServer)
                    {
                        serverparam = serverparam.CreateSubKey(url.ToString());
                    }
                    else
                    {
                        serverparam = tempServer;
                    }

                    // A null or empty user or password leaves the stored value unchanged.
                    if (!String.IsNullOrEmpty(user))
                    {
                        serverparam.SetValue("username", user);
                    }

                    if (!String.IsNullOrEmpty(pass))
                    {
                        // Only the base64 ciphertext is stored. Decrypt needs the same saved key
                        // and IV to read it back.
                        serverparam.SetValue("password", EncryptPassword(pass));
                    }
                }
                finally
                {
                    if (serverparam != null)
                    {
                        serverparam.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Gets a username for a given URL (as last saved with SetCredentials)
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static String GetUserName(String url)
        {
            // Returns null when any key on the path is missing.
            if (String.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException();
            }

            lock (AccessRegistryLock)
            {
                RegistryKey openkeys = null;
                RegistryKey CurrentUser = Registry.CurrentUser;
                try
                {
                    openkeys = CurrentUser.OpenSubKey("Software", false);

                    openkeys = openkeys.OpenSubKey(Application.CompanyName, false);
                    if (null == openkeys)
                    {
                        return null;
                    }
                    openkeys = openkeys.OpenSubKey(Application.ProductName, false);
                    if (null == openkeys)
                    {
                        return null;
                    }
                    openkeys = openkeys.OpenSubKey(url, false);
                    if (null == openkeys)
                    {
                        return null;
                    }

                    String uname = (String)openkeys.GetValue("username");
                    return uname;
                }
                finally
                {
                    if (openkeys != null)
                    {
                        openkeys.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Gets a password for a given URL (as last saved with SetCredentials)
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static String GetPassword(String url)
        {
            lock (AccessRegistryLock)
            {
                // Returns "" for an empty URL and null when a key on the path is missing.
                if (String.IsNullOrEmpty(url))
                {
                    return "";
                }

                RegistryKey openkeys = null;
                RegistryKey CurrentUser = Registry.CurrentUser;
                try
                {
                    openkeys = CurrentUser.OpenSubKey("Software", false);

                    openkeys = openkeys.OpenSubKey(Application.CompanyName, false);
                    if (null == openkeys)
                    {
                        return null;
                    }
                    openkeys = openkeys.OpenSubKey(Application.ProductName, false);
                    if (null == openkeys)
                    {
                        return null;
                    }
                    openkeys = openkeys.OpenSubKey(url, false);
                    if (null == openkeys)
                    {
                        return null;
                    }

                    String upass = Decrypt((String)openkeys.GetValue("password"));
                    return upass;

                }
                finally
                {
                    if (openkeys != null)
                    {
                        openkeys.Close();
                    }
                }

            }
        }

        
        /// <summary>
        /// These must be declared before Instance. Static initializers run in text order, and the
        /// constructor's ReadGlobalOptions fills these fields. If they were declared after
        /// Instance, their null initializers would run later and wipe the loaded values.
        /// </summary>
        private static byte[] savedKey = null;
        private static byte[] savedIV = null;

        public static cdmOptionsGlobal Instance = new cdmOptionsGlobal();

        /// <summary>
        /// Writes the key, and the IV once it exists. It is called once after each is generated.
        /// </summary>
        private static void writeEncryptionKeys()
        {
            lock (AccessRegistryLock)
            {
                RegistryKey globalParam = null;
                RegistryKey CurrentUser = Registry.CurrentUser;
                try
                {
                    globalParam = CurrentUser.OpenSubKey("Software", true);
                    globalParam = globalParam.CreateSubKey(Application.CompanyName);
                    globalParam = globalParam.CreateSubKey(Application.ProductName);
                    globalParam = globalParam.CreateSubKey("Global");

                    globalParam.SetValue("rui", savedKey, RegistryValueKind.Binary);
                    if (null != savedIV)
                    {
                        globalParam.SetValue("mia", savedIV, RegistryValueKind.Binary);
                    }
                }
                finally
                {
                    if (globalParam != null)
                    {
                        globalParam.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Generates a 256-bit key and saves it in the registry,
        /// unless a key has already been saved.
        /// </summary>
        private static void RdGenerateSecretKey(RijndaelManaged rdProvider)
        {
            lock (EncryptionLock)
            {
                if (null == savedKey)
                {
                    rdProvider.KeySize = 256;
                    rdProvider.GenerateKey();
                    savedKey = rdProvider.Key;
                    writeEncryptionKeys();
                }
            }
        }

        /// <summary>
        /// The provider's default block size is 128 bits, so the generated IV is 16 bytes.
        /// </summary>
        private static void RdGenerateSecretInitVector(RijndaelManaged rdProvider)
        {
            lock (EncryptionLock)
            {
                if (null == savedIV)
                {
                    rdProvider.GenerateIV();
                    savedIV = rdProvider.IV;
                    writeEncryptionKeys();
                }
            }
        }

        //not sure that we like the padding with nulls, but since the number of
        //characters in the password changes with the encryption, this is what we're 
        //stuck with.  Note that the Trim function also trims nulls, so don't try that
        //to remove the nulls.
        public static String EncryptPassword(String pass)
        {
            lock (EncryptionLock)
            {
                if (String.IsNullOrEmpty(pass))
                {
                    throw new ArgumentNullException();
                }

                // The UTF-8 bytes are encrypted with the persisted key and IV and returned as
                // base64.
                byte[] plainBytes = Encoding.UTF8.GetBytes(pass);
                byte[] encBytes = new byte[0];
                using (MemoryStream ms = new MemoryStream(plainBytes.Length))
                {
                    using (RijndaelManaged encrypter = new RijndaelManaged())
                    {
                        //Fills in saved* keys if they don't already exist.
                        RdGenerateSecretKey(encrypter);
                        RdGenerateSecretInitVector(encrypter);

                        // Encrypt the data and write it to the memory stream.
                        if (null == savedKey || null == savedIV)
                        {
                            throw new NullReferenceException("savedKey and savedIV must be non-null.");
                        }


                        using (ICryptoTransform encryptor =
                            encrypter.CreateEncryptor((byte[])savedKey.Clone(),
                                                      (byte[])savedIV.Clone()))
                        {
                            using (CryptoStream cs = new CryptoStream(ms, encryptor,
                                                                            CryptoStreamMode.Write))
                            {
                                cs.Write(plainBytes, 0, plainBytes.Length);
                                // Writes the final padded block. Without it, ms would be missing
                                // the last block.
                                cs.FlushFinalBlock();
                                encBytes = ms.ToArray();
                            }
                        }
                    }
                }

                return Convert.ToBase64String(encBytes);
            }
        }

        public static String Decrypt(String encryptedStr)
        {
            lock (EncryptionLock)
            {
                // Empty or null input returns "" without touching the key.
                if (String.IsNullOrEmpty(encryptedStr))
                {
                    return "";
                }
                byte[] encryptedBytes = Convert.FromBase64String(encryptedStr);
                // The buffer is sized to the ciphertext, which is at least as long as the
                // plaintext, so trailing bytes stay zero.
                byte[] plainBytes = new byte[encryptedBytes.Length];

                

                // now decrypt the data
                using (RijndaelManaged encrypter = new RijndaelManaged())
                {
                    using (MemoryStream memStream = new MemoryStream(encryptedBytes))
                    {
                        if (null == savedKey || null == savedIV)
                        {
                            throw new NullReferenceException("savedKey and savedIV must be non-null.");
                        }
                        using (ICryptoTransform decryptor = encrypter.CreateDecryptor((byte[])savedKey.Clone(),
                                                                                      (byte[])savedIV.Clone()))
                        {
                            using (CryptoStream cryptoStream = new CryptoStream(memStream, decryptor,
                                                                                      CryptoStreamMode.Read))
                            {
                                cryptoStream.Read(plainBytes, 0, (int)plainBytes.Length);
                            }
                        }
                    }
                }
                return Encoding.ASCII.GetString(plainBytes);
            }
        }
    }
}
