using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;

namespace SOLRINOR
{
    /// <summary>
    /// ProfileInformation provides a means to encapsulate profile information from
    /// the registry database for use in the system profile management binding to a gui
    /// list control.
    /// </summary>
    public class ProfileInformation : IComparer<ProfileInformation>
    {
        /// <summary>
        /// ProfileName is the name of the profile (should be t least the same as the basename of the file being stored in the profile subdir.
        /// </summary>
        private string p_ProfileName;
        /// <summary>
        /// ProfilePath is the path of the profile file.
        /// </summary>
        private string p_ProfilePath;
        private string p_ProfileFileName;

        public string ProfileFileName
        {
            // When no file name is set, it defaults to the profile name plus ".xml", e.g. "Maps"
            // gives "Maps.xml". Setting null or empty restores that default.
            get { return (string.IsNullOrEmpty(this.p_ProfileFileName)) ? this.ProfileName + ".xml" : this.p_ProfileFileName; }
            set { this.p_ProfileFileName = value; }
        }
        /// <summary>
        /// The collection this profile is for.  This is set when the
        /// initial profile catalog database is initially loaded.
        /// ProfileName must be unique within a collection.
        /// </summary>
        private cdmCollection p_ProfileCollection;
        /// <summary>
        /// LastAccessed is a date/time construct of the last time this profile was accessed.
        /// </summary>
        private DateTime p_LastAccessed;
        /// <summary>
        /// The machine name of the machine that last accesssed this profile.
        /// </summary>
        private string p_LastAccessedBy;
        /// <summary>
        /// The number of objects this profile contains.  This number
        /// is determined when the profile is last saved.
        /// </summary>
        private int p_Count;

        private string p_username;
        private string p_password;

        private static TraceSwitch tsProfileInformation = new TraceSwitch("tsProfileInformation", "TraceSwitch for cdmProfileInformation class");

        #region Properties
        /// <summary>
        /// The name of the profile which must agree with a profile XML site root 
        /// element's FileId attribute.
        /// e.g. the FileId attribute of the cdmProfile element in a file like <profilename.xml>
        /// the value profilename must match the ProfileName property of this structure.
        /// </summary>
        public string ProfileName
        {
            get { return this.p_ProfileName; }
            set { this.p_ProfileName = value; }
        }
        /// <summary>
        /// The file path of profile. 
        /// </summary>
        public string ProfilePath
        {
            get { return p_ProfilePath; }
            set { p_ProfilePath = value; }
        }

        public string LastAccessedBy
        {
            get { return p_LastAccessedBy; }
            set { p_LastAccessedBy = value; }
        }
        public string Username
        {
            get { return this.p_username; }
            set { this.p_username = value; }
        }
        public string Password
        {
            get { return this.p_password; }
            set { this.p_password = value; }
        }
        public cdmCollection ProfileCollection
        {
            get { return this.p_ProfileCollection; }
            set { this.p_ProfileCollection = value; }
        }
        /// <summary>
        /// Read/Write property of the last number of items stored in the profile.
        /// </summary>
        public int Count
        {
            get { return p_Count; }
            set { p_Count = value; }
        }
        /// <summary>
        /// Read/Write property of the last date and time this profile was accessed.
        /// </summary>
        public DateTime LastAccessed
        {
            get { return p_LastAccessed; }
            set { p_LastAccessed = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// ProfileInformation constructor that initializes instance values from
        /// the profile key database in the registry.  
        /// </summary>
        /// <param name="profileKey">RegistryKey entry for this profile entry in the registry.</param>
        /// <param name="profCollection">The profile collection this profile entry is to be associated with.</param>
        public ProfileInformation(RegistryKey profileKey, cdmCollection profCollection)
        {
            // Set first because the trace messages below read ProfileCollection.CollectionName.
            this.ProfileCollection = profCollection;

            // Now build the other values from the registry. These are optional carried
            // around for informational purposes.  Note that these are entered additional
            // manually on the same registry key while the name and path are entered at the
            // time the profile is initially set up.
            try
            {
                // A missing registry value makes GetValue return null, and casting null to string
                // does not throw. These NullReferenceException handlers therefore fire only when
                // profileKey itself is null. Name and path rethrow; the other values only trace.
                ProfileName = (string)profileKey.GetValue(ProfileNameTag);
            }
            catch (NullReferenceException)
            {
                if (tsProfileInformation.TraceError)
                    Trace.WriteLine(string.Format("Unable to get Profile Name from registry for project stored at {0} in collection {1}.",
                        profileKey.Name, ProfileCollection.CollectionName));
				
                throw;
            }
            try
            {
                ProfilePath = (string)profileKey.GetValue(ProfilePathTag);
            }
            catch (NullReferenceException)
            {
                if (tsProfileInformation.TraceError)
                    Trace.WriteLine(string.Format("Unable to get Path from registry for profile {0} in collection {1}.",
                        this.ProfileName, ProfileCollection.CollectionName));
				
                throw;
            }
            try
            {
                string tnow = (string)profileKey.GetValue(LastAccessedTag);
                try
                {
                    // Convert.ToDateTime returns DateTime.MinValue for a null string, so a missing
                    // value gives MinValue. Only text that fails to parse falls back to the
                    // current time. The value is written as DateTime text in the current culture,
                    // and it is parsed the same way here.
                    LastAccessed = Convert.ToDateTime(tnow);
                }
                catch (FormatException)
                {
                    LastAccessed = DateTime.Now;
                }

            }
            catch (NullReferenceException)
            {
                if (tsProfileInformation.TraceError)
                    Trace.WriteLine(string.Format("Unable to get Date Last Accessed from registry for profile {0} in collection {1}.",
                        this.ProfileName, ProfileCollection.CollectionName));

                LastAccessed = DateTime.Now;
            }
            try
            {
                // Convert.ToInt32 turns null into 0. It accepts both the DWORD that
                // SaveProfileInformation writes and the text that UpdateProfileInformation writes
                // for its uint. A value outside the Int32 range throws OverflowException, which is
                // not caught here.
                int n = Convert.ToInt32(profileKey.GetValue(CountTag));
                Count = n;
            }
            catch (NullReferenceException)
            {
                if (tsProfileInformation.TraceError)
                    Trace.WriteLine(string.Format("Unable to get Date Last Accessed from registry for profile {0} in collection {1}.",
                        this.ProfileName, ProfileCollection.CollectionName));
            }
            try
            {
                Username = (string)profileKey.GetValue(UsernameTag);
            }
            catch (NullReferenceException)
            {
                if (tsProfileInformation.TraceError)
                    Trace.WriteLine(string.Format("Unable to get Username from registry for profile {0} in collection {1}.",
                        this.ProfileName, ProfileCollection.CollectionName));
            }
            try
            {
                Password = (string)profileKey.GetValue(PasswordTag);
            }
            catch (NullReferenceException)
            {
                if (tsProfileInformation.TraceError)
                    Trace.WriteLine(string.Format("Unable to get Password from registry for profile {0} in collection {1}.",
                        this.ProfileName, ProfileCollection.CollectionName));
            }

            try
            {
                // A missing value leaves this null, so the getter falls back to ProfileName plus
                // ".xml".
                ProfileFileName = (string)profileKey.GetValue(ProfileFileTag);
            }
            catch (NullReferenceException)
            {
                if (tsProfileInformation.TraceError)
                    Trace.WriteLine(string.Format("Unable to get Profile File from registry for profile {0} in collection {1}.",
                        this.ProfileName, ProfileCollection.CollectionName));
            }
        }

        /// <summary>
        /// Constructor for creation of a new ProfileInformation object.
        /// </summary>
        public ProfileInformation()
        {
            
        }

        #endregion

        #region Public Interface
        /// <summary>
        /// override of the cdmProfileInformation ToString method.
        /// </summary>
        /// <returns>ProfileName (so it can be displayed in a list control)</returns>
        public override string ToString()
        {
            return ProfileName;
        }
        public ProfileInformation Clone()
        {
            ProfileInformation info = new ProfileInformation();
            info.ProfileName = ProfileName;
            info.ProfilePath = ProfilePath;
            // The clone shares the same cdmCollection instance rather than a copy.
            info.ProfileCollection = ProfileCollection;
            info.LastAccessed = LastAccessed;
            info.LastAccessedBy = LastAccessedBy;
            info.Count = Count;
            info.Username = Username;
            info.Password = Password;
            // This copies through the getter, so a defaulted name becomes an explicit one in the
            // clone.
            info.ProfileFileName = ProfileFileName;
            return info;
        }

        #endregion

        #region IComparer<ProfileInformation> Members

        /// <summary>
        /// Used to sort items of this kind in whatever list it resides in.  The default lists
        /// that use this are the recent profile list in the options dialog and the profile manager's
        /// list view. 
        /// </summary>
        /// <param name="p1">ProfileInformation object 1</param>
        /// <param name="p2">ProfileInformation object 2</param>
        /// <returns>the results of the string compare of p1.ProfileName/p2.ProfileName or if the strings end in an
        /// integer after a space, the integer comparison value.</returns>
        public int Compare(ProfileInformation p1, ProfileInformation p2)
        {
            try
            {
                // Ordering rule: when p1's name has a space, only the text after the last space in
                // each name is compared, as integers. So "Batch 9" sorts before "Batch 10", where
                // a plain string compare would put "Batch 10" first. Any text before that space is
                // ignored: "A 2" sorts after "B 1".
                int last = p1.ProfileName.LastIndexOf(' ');
                if (-1 == last)
                {
                    return String.Compare(p1.ProfileName, p2.ProfileName);
                }
                else
                {
                    int i = Convert.ToInt32(p1.ProfileName.Substring(last + 1));
                    last = p2.ProfileName.LastIndexOf(' ');
                    // If p2 has no space, LastIndexOf gives -1 and Substring(0) takes the whole
                    // name. That parses only if the whole name is a number.
                    int j = Convert.ToInt32(p2.ProfileName.Substring(last + 1));
                    if (i == j)
                    {
                        return 0;
                    }
                    else if (i < j)
                    {
                        return -1;
                    }
                    else
                    {
                        return 1;
                    }
                }
            }
            catch (Exception)
            {
            }
            // A null name, or a suffix that is not an integer, ends up here. String.Compare sorts
            // a null name before any other name.
            return String.Compare(p1.ProfileName, p2.ProfileName);
        }
        #endregion


        #region RegistryKey Load/Save Functions

        /// <summary>
        /// Set the values of this profile into a registry key.
        /// </summary>
        /// <param name="key"></param>
        public void SaveProfileInformation(RegistryKey key)
        {
            // RegistryKey.SetValue rejects a null value, so ProfileName, ProfilePath and Username
            // must be set before saving.
            key.SetValue(ProfileNameTag, ProfileName);
            key.SetValue(ProfilePathTag, ProfilePath);
            // The current time is written, not the LastAccessed property.
            key.SetValue(LastAccessedTag, DateTime.Now);
            key.SetValue(CountTag, Count);
            key.SetValue(UsernameTag, Username);
            // Only the password goes through EncryptPassword; the other values are written as
            // plain registry values.
            key.SetValue(PasswordTag, cdmOptionsGlobal.EncryptPassword(Password));
            key.SetValue(ProfileFileTag, ProfileFileName);
        }

        /// <summary>
        /// Create in the registry a new profile key in the catalog database and set its
        /// appropriate values from the informati the profile to save.
        /// </summary>
        /// <param name="profileCreationKey"></param>
        /// <param name="profileToSave"></param>
        public static void CreateProfileInformation(RegistryKey profileCreationKey, cdmProfile profileToSave)
        {
            // Only these four values are written. A later load reads the absent count as 0 and the
            // absent username and password as null.
            profileCreationKey.SetValue(ProfileNameTag, profileToSave.ProfileName);
            profileCreationKey.SetValue(ProfilePathTag, profileToSave.ProfileLocation);
            profileCreationKey.SetValue(LastAccessedTag, DateTime.Now);
            profileCreationKey.SetValue(ProfileFileTag, profileToSave.ProfileFileName);
        }

        /// <summary>
        /// Update an existing profile key in the registry.
        /// </summary>
        /// <param name="profileKey"></param>
        /// <param name="profileToUpdate"></param>
        /// <param name="collection"></param>
        public static void UpdateProfileInformation(RegistryKey profileKey, cdmProfile profileToUpdate, cdmCollection collection)
        {
            profileKey.SetValue(ProfileNameTag, profileToUpdate.ProfileName);
            profileKey.SetValue(ProfilePathTag, profileToUpdate.ProfileLocation);
            profileKey.SetValue(LastAccessedTag, DateTime.Now);
            profileKey.SetValue(ProfileFileTag, profileToUpdate.ProfileFileName);

            // A profile with no workspace items is recorded with a count of 0.
            uint count = 0;
            if (profileToUpdate.WorkspaceItems != null)
            {
                count = profileToUpdate.WorkspaceItems.NumItems;
            }
            profileKey.SetValue(CountTag, count);
            // The login comes from the collection's server, not from the profile being updated.
            profileKey.SetValue(UsernameTag, collection.server.UserName);
            profileKey.SetValue(PasswordTag, cdmOptionsGlobal.EncryptPassword(collection.server.Password));
        }
        #endregion

        #region registry value names
        private const string ProfileNameTag = "Profile Name";
        private const string ProfilePathTag = "Path";
        private const string ProfileFileTag = "Profile File";
        private const string LastAccessedTag = "Last Accessed";
        private const string LastAccessedByTag = "Last Accessed By";
        private const string CountTag = "Count";
        private const string UsernameTag = "username";
        private const string PasswordTag = "password";

        #endregion
    }
}
