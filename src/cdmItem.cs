using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using CONTENTdm.Interfaces;
using System.Threading;
using SOLRINOR.Resources;
using SOLRINOR.MetadataTemplates;
using System.Text.RegularExpressions;
using SOLRINOR;
using ItemType = CONTENTdm.Interfaces.cdmTypeClass.ItemType;


namespace SOLRINOR
{
    /// <summary>
    /// Represents a non-metadata item to be loaded into the database
    /// </summary>
    [Serializable()]
    public class cdmItem : IGetUploadFiles
    {
        /// <summary>
        /// URL used to fetch the object file of an item from the server
        /// </summary>
        public const string ShowFile = "cgi-bin/admin/showfile.exe?CISOROOT={0}&CISOPTR={1}";
        /// <summary>
        /// URL used to fetch the metadata of an item from the server
        /// </summary>
        protected const string GetMetadataCall = "dmscripts/admin/dmGetMetadata.php?CISOROOT=";
        /// <summary>
        /// root tag of the metadata XML file
        /// </summary>
        protected const string RootMetadataXMLTag = "itemmetadata";
        /// <summary>
        /// Counter appended to unique numbers.
        /// </summary>
        static volatile int fileNameCounter = 0; // used to get a unique number
        /// <summary>
        /// object used for locking when creating unique number
        /// </summary>
        static object p_UniqueName = new object();
        /// <summary>
        /// switch to assign the trace level for the interface
        /// </summary>
        protected static TraceSwitch tsItemTrace = new TraceSwitch("tsItemTrace", "Trace for cdmItem object");
        /// <summary>
        /// image of the icon for this item
        /// </summary>
        [NonSerialized()]
        Image p_iconImage;
        /// <summary>
        /// flag indicating whether icon has been fetched
        /// </summary>
        bool p_iconFetched;
        /// <summary>
        /// CISOPTR (or unique record identifier) which is used by CONTENTdm to uniquely identify a record within the database.
        /// </summary>
        protected string p_cisoptr;
        /// <summary>
        /// Title of the item
        /// </summary>
        string p_title;
        /// <summary>
        /// Title to display with page transcripts
        /// </summary>
        string p_pageTitle;
        /// <summary>
        /// Collection that this item refers to.
        /// </summary>
        [NonSerialized()]
        cdmCollection p_collection;
        /// <summary>
        /// If object is a compound object stores the parent object for this page.  If this is null, object is not a CPD page, it is a whole object.
        /// </summary>
        [NonSerialized()]
        cdmCompoundObject p_cmpdParent;
        /// <summary>
        /// Overall array of metadata which makes up the item.
        /// </summary>
        [NonSerialized()]
        protected cdmFullTextMetadata fts;
        /// <summary>
        /// Name of the object file that is associated with this item.
        /// </summary>
        string p_ObjectFileName;
        /// <summary>
        /// boolean flag indicating whether the icon for this item is being fetched already.
        /// </summary>
        [NonSerialized()]
        volatile bool p_fetchingIcon;
        /// <summary>
        /// boolean object indicating whether item is currently being fetched
        /// </summary>
        [NonSerialized()]
        volatile bool p_fetchingMetadata;
        /// <summary>
        /// metadata fields for this item
        /// </summary>
        [NonSerialized()]
        cdmMetadata[] p_metadataFields;
        /// <summary>
        /// filename containing metadata fields for this item
        /// </summary>
        string p_MetadataFileName;

        /// <summary>
        /// flag whether metadata was fetched using preview
        /// </summary>
        [NonSerialized()]
        bool p_MetadataPreviewFetched;
        /// <summary>
        /// flag whether the metadata information fully fetched
        /// </summary>
        [NonSerialized()]
        bool p_MetadataFetched;
        /// <summary>
        /// flag whether item has been updated
        /// </summary>
        [NonSerialized()]
        bool p_IsItemDirty;
        /// <summary>
        /// filename for the icon associated with this item
        /// </summary>
        string p_IconFileName;
        /// <summary>
        /// extension of the object in this item
        /// </summary>
        string p_extension;
        /// <summary>
        /// flag indicating whether the item is locked from editing.
        /// </summary>
        bool p_locked;
        /// <summary>
        /// amount of the file that has been processed for upload, 0 to 100.
        /// </summary>
        int p_PercentCompleted;
        /// <summary>
        /// boolean flag indicating whether a thread has grabbed the object already.
        /// </summary>
        bool p_GrabbedByThread;
        /// <summary>
        /// boolean flag indicating whether error was raised
        /// </summary>
        bool p_HaveError;
        /// <summary>
        /// contains the error message if error was detected
        /// </summary>
        string p_ErrorMessage;
        /// <summary>
        /// Temporary location for the local CDOC folder item pieces
        /// </summary>
        string p_LocalCDOCfolder;
        /// <summary>
        /// indicates whether full resolution file should be generated for image or not.
        /// </summary>
        bool p_GenerateFullFile;
        /// <summary>
        /// Current rate that image is being uploaded
        /// </summary>
        double p_CurrentRate;
        /// <summary>
        /// CDMCRED item to use in upload
        /// </summary>
        ICDMCRED p_credItem;
        /// <summary>
        /// cache total number of bytes
        /// </summary>
        private long p_TotalBytesCache;
        /// <summary>
        /// total bytes transferred in upload
        /// </summary>
        long p_TotalBytesTransferred;

        /// <summary>
        /// Event which is raised when item has been replaced.
        /// </summary>
        [field: NonSerialized()]
        public event ItemReplaced OnItemReplaced;

        /// <summary>
        /// Event that's raised when metadata is updated
        /// </summary>
        [field: NonSerialized()]
        public event MetadataUpdatedDelegate OnMetadataUpdated;

        /// <summary>
        /// Event raised when icon was replaced
        /// </summary>
        [field: NonSerialized()]
        public event EventHandler IconReplaced;
        
        
        /// <summary>
        /// tells what page transcripts should be generated from this item
        /// </summary>
        public enum EnumPageTranscripts
        {
            /// <summary>
            /// no transcripts should be generated
            /// </summary>
            NoTranscripts = 0,
            /// <summary>
            /// transcripts should only be generated for OCR
            /// </summary>
            OCR,
            /// <summary>
            /// transcripts should only be generated for Directory
            /// </summary>
            Directory,
        }

        /// <summary>
        /// Delegate used to handle replacement of the object within the item
        /// </summary>
        /// <param name="replacementItem">the item that has replaced the old item</param>
        public delegate void ItemReplaced(cdmItem replacementItem);
        /// <summary>
        /// Delegate used when metadata of the item is updated
        /// </summary>
        public delegate void MetadataUpdatedDelegate();
        /// <summary>
        /// Contains the byte[] representing the icon for this item
        /// </summary>
        public Image IconImage
        {
            get { return p_iconImage; }

            set
            {
                // Only assigning null disposes the previous image.
                if(value == null && p_iconImage != null)
                {
                    p_iconImage.Dispose();
                }
                p_iconImage = value;
            }
        }

        /// <summary>
        /// flag indicating whether icon has been fetched
        /// </summary>
        public bool IconFetched
        {
            get { return p_iconFetched; }
            set { p_iconFetched = value; }
        }

        /// <summary>
        /// name of the compound object file associated with the item
        /// </summary>
        public string ObjectFileName
        {
            get { return p_ObjectFileName; }

            set 
            { 
                p_ObjectFileName = value;
                // Extension always follows the object file name and includes the leading dot. For
                // example, "12.tif" gives ".tif", and "" gives "".
                Extension = Path.GetExtension(p_ObjectFileName);
            }
        }

        /// <summary>
        /// Flag indicating whether the metadata preview has been fetched for this item.
        /// </summary>
        public bool MetadataPreviewFetched
        {
            get { return p_MetadataPreviewFetched; }
            set { p_MetadataPreviewFetched = value; }
        }

        /// <summary>
        /// Returns flag indicating whether metadata is currently being fetched on this item.
        /// </summary>
        public bool IsFetchingMetadata
        {
            get { return p_fetchingMetadata; }
        }

        /// <summary>
        /// retrieves the full-resolution field from the metadata, null if this field wasn't found
        /// </summary>
        /// 
        public cdmFullResMetadata FullResolutionField
        {
            get
            {
                foreach (cdmMetadata md in p_metadataFields)
                {
                    if (md is cdmFullResMetadata)
                    {
                        cdmFullResMetadata md2 = (cdmFullResMetadata)md;
                        return md2;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Retrieves the fulltext field from the metadata
        /// </summary>
        /// <returns>cdmFullTextMetadata object with the fulltext information in it, null if field is not found</returns>
        public cdmFullTextMetadata FullText
        {
            get
            {
                return fts;
            }
        }


        /// <summary>
        /// Returns the image rights field from the metadata.  It performs a complete metadata fetch so that it can get all of the metadata fields.
        /// </summary>
        public cdmTextMetadata ImageRightsField
        {
            get
            {
                IAsyncResult iar;
                if (!MetadataFetched)
                {
                    iar = null;
                    /* workaround to background thread problem */
                    while (iar == null)  /* background thread errors occur when updating from the caption correction's help page */
                    {
                        // Null means another fetch for this item is running; the loop asks again.
                        iar = BeginGetMetadata(null, cdmMetadata.MetadataTypes.All, null);
                        if (iar != null)
                            EndGetMetadata(iar);
                    }
                }
                foreach (cdmMetadata md in p_metadataFields)
                {
                    if ("dmimage" == md.NickName)
                    {
                        cdmTextMetadata iri = (cdmTextMetadata)md;
                        return iri;
                    }
                }
                return null; /* apparently this collection does not have image rights metadata field as it's restricted by specific user */
            }
        }


        /// <summary>
        /// Returns the dmaccess field from the metadata object
        /// </summary>
        public cdmTextMetadata PermissionsField
        {
            get
            {
                IAsyncResult iar;
                if (!MetadataFetched)
                {
                    // Null means another fetch for this item is running; there is nothing to end.
                    iar = BeginGetMetadata(null, cdmMetadata.MetadataTypes.All, null);
                    if (iar != null)
                        EndGetMetadata(iar);
                }
                foreach (cdmMetadata md in p_metadataFields)
                {
                    if ("dmaccess" == md.NickName)
                    {
                        cdmTextMetadata dma = (cdmTextMetadata)md;
                        return dma;
                    }
                }
                // A collection without a dmaccess field is treated as a configuration error.
                throw new ApplicationException(SOLRINOR.Resources.ErrorMessages.NoPermissionFieldIllegalConfig);
            }
        }

        /// <summary>
        /// flag indicating whether metadata has been fetched or not
        /// </summary>
        public bool MetadataFetched
        {
            get { return p_MetadataFetched; }

            set 
            { 
                // Setting the flag either way clears the dirty state. Setting it to true also
                // marks the preview as fetched.
                IsItemDirty = false;  /* we are getting metadata fetched flag so we are linking to item, so we say it's not dirty  */
                p_MetadataFetched = value;
                if (p_MetadataFetched)
                {
                    MetadataPreviewFetched = value;
                }
            }
        }

        /// <summary>
        /// The metadata file associated with this item
        /// </summary>
        public string MetadataFileName
        {
            get { return p_MetadataFileName; }

            set { p_MetadataFileName = value; }
        }

        /// <summary>
        /// Contains the metadata fields that makes up this item.
        /// </summary>
        public cdmMetadata[] MetadataFields
        {
            set { p_metadataFields = value; }
            get { return p_metadataFields; }
        }

        /// <summary>
        /// Filename containing the icon for this item
        /// </summary>
        public string IconFileName
        {
            set
            {
                // Null or empty clears the icon without any check. Any other path must already
                // exist, or FileNotFoundException is thrown.
                if (string.IsNullOrEmpty(value))
                {
                    p_IconFileName = value;
                    return;
                }
                if (!File.Exists(value))
                {
                    throw new FileNotFoundException(string.Format(ErrorMessages.ThumbnailNoExist, value));
                }
                p_IconFileName = value;
            }
            get { return p_IconFileName; }
        }

        /// <summary>
        /// Extension of the object
        /// </summary>
        public string Extension
        {
            set { p_extension = value; }
            get { return p_extension; }
        }

        /// <summary>
        /// Parent compound object if this item is a page, null otherwise
        /// </summary>
        public cdmCompoundObject CmpdParent
        {
            get { return p_cmpdParent; }
            set { p_cmpdParent = value; }
        }
        /// <summary>
        /// Returns the title of this page
        /// </summary>  
        public string PageTitle
        {
            get { return p_pageTitle; }
            set { p_pageTitle = value; }

        }

        /// <summary>
        /// Accesses the unique CISOPTR for the record
        /// </summary>
        /// 
        public string CisoPtr
        {
            set { p_cisoptr = value; }
            get { return p_cisoptr; }
        }

        /// <summary>
        /// Collection that this item belongs to.
        /// </summary>
        public cdmCollection Collection
        {
            set { p_collection = value; }
            get { return p_collection; }
        }
        /// <summary>
        /// ObjectPath location used if object is stored locally
        /// </summary>
        public string ObjectPath
        {
            get
            {
                if (CmpdParent != null)
                {
                    return CmpdParent.CompoundObjectDirectory;
                }
                // Stand-alone items live in the profile location; pages live in their parent's
                // directory.
                return cdmProfile.Instance.ProfileLocation;
            }
        }

        /// <summary>
        /// The total bytes in the cache
        /// </summary>
        protected long TotalBytesCache
        {
            set { p_TotalBytesCache = value; }
            get { return p_TotalBytesCache; }
        }

        /// <summary>
        /// Name of the application being used for transfer.  In this case the application
        /// is SOLRINOR.
        /// </summary>
        public string Application
        {
            get { return "SOLRINOR"; }
        }

        /// <summary>
        /// Alias for the collection in CONTENTdm.
        /// </summary>
        public string CollectionAlias
        {
            get
            {
                // Items with no collection fall back to the profile's current collection.
                if (Collection == null)
                {
                    return cdmProfile.Instance.Collection.CollectionAlias;
                }				
				return Collection.CollectionAlias;
            }
        }
        /// <summary>
        /// This returns the location of the items that are stored in the local repository.
        /// </summary>
        public string ProfileLocation
        {
            get { return cdmProfile.Instance.ProfileLocation; }
        }

        /// <summary>
        /// URL to the CONTENTdm site
        /// </summary>
        public string ServerURL
        {
            get
            {
                if (Collection == null)
                {
                    return cdmProfile.Instance.Collection.serverURL;
                }				
                return Collection.serverURL;
            }
        }

        /// <summary>
        /// Flag indicating whether this is a new item, or an update to an existing item.
        /// </summary>
        public bool IsUpdate
        {
            get
            {
                if (string.IsNullOrEmpty(CisoPtr))
                {
                    return false;
                }
                return true;
            }
        }      
  
        /// <summary>
        /// Value indicating whether item is a compound object or not
        /// </summary>
        public bool IsCompoundObject
        {
            get
            {
                if (this is cdmCompoundObject)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// The username for the server.
        /// </summary>
        public string Username
        {
            get
            {
                if (Collection == null)
                {
                    return cdmProfile.Instance.Collection.server.UserName;
                }
                return Collection.server.UserName;
            }
        }
        /// <summary>
        /// The password on the server.
        /// </summary>
        public string Password
        {
            get
            {
                if (Collection == null)
                {
                    return cdmProfile.Instance.Collection.server.Password;
                }				
				return Collection.server.Password;
            }
        }

        /// <summary>
        /// Calls GetItemType routine to retrieve item type for this item.
        /// </summary>
        public ItemType GetCDMType
        {
            get { return GetItemType(ObjectFileName); }
        }

         public cdmTypeClass.UploadMethod UploadMethod
        {
            get { return cdmProfile.Instance.UploadMethod; }
        }

        /// <summary>
        /// Returns the title of the item.  May use a blocking call to fetch using HTTP.
        /// </summary>
        public string Title
        {
            get { return ReturnTitle(); }
        }

        /// <summary>
        /// Returns the title of the item.  If preview information can't be fetched with
        /// pageimage 0 (non-blocking), then routine will perform a normal fetch.
        /// </summary>
        /// <returns>Title of the item</returns>
        public string TitlePreview
        {
            get { return ReturnTitle(true); }
        }

        /// <summary>
        /// Number of bytes of current object that have been transferred.
        /// </summary>
        public int PercentCompleted
        {
            get { return p_PercentCompleted; }
            set { p_PercentCompleted = value; }
        }

        /// <summary>
        /// Flag indicating whether item has been grabbed for processing.
        /// </summary>
        public bool GrabbedByThread
        {
            get { return p_GrabbedByThread; }
            set { p_GrabbedByThread = value; }
        }

        /// <summary>
        /// Flag indicating whether error was raised or not.
        /// </summary>
        public bool HaveError
        {
            get { return p_HaveError; }
            set { p_HaveError = value; }
        }

        /// <summary>
        /// Error message returned from HTTPUpload routine
        /// </summary>
        public string ErrorMessage
        {
            get { return p_ErrorMessage; }
            set { p_ErrorMessage = value; }
        }

        /// <summary>
        /// Local location for the CDOC item
        /// </summary>
        public virtual string LocalCDOCfolder
        {
            set { p_LocalCDOCfolder = value; }
            get { return p_LocalCDOCfolder; }

        }

        /// <summary>
        /// The number of pages this object has.  Non-compounds will 
        /// only have 1 page.
        /// </summary>
        public virtual int PageCount
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// accesses flag indicating whether full-resolution file should be generated if item is cdmImage object
        /// </summary>
        public bool GenerateFullFile
        {
            set { p_GenerateFullFile = value; }
            get { return p_GenerateFullFile; }
        }

        /// <summary>
        /// current transfer rate
        /// </summary>
        public double CurrentRate
        {
            get { return p_CurrentRate; }
            set { p_CurrentRate = value; }
        }

        /// <summary>
        /// directory where stagingdir exists
        /// </summary>
        public string GetFileCopyLocation
        {
            get { return cdmProfile.Instance.SharedDirectory; }
        }
        /// <summary>
        /// CDMCRED from cdmHttpUpload object
        /// </summary>
        public ICDMCRED credItem
        {
            get { return p_credItem; }
            set { p_credItem = value; }
        }
        /// <summary>
        /// total bytes transferred during upload then completion
        /// </summary>
        public long TotalBytesTransferred
        {
            get { return p_TotalBytesTransferred; }
            set { p_TotalBytesTransferred = value; }
        }

        /// <summary>
        /// flag indicating whether item has been locked.
        /// </summary>
        public bool Locked
        {
            get { return p_locked; }
            set { p_locked = value; }
        }

        /// <summary>
        /// flag indicating whether this item is in its respective collection or not
        /// </summary>
        public bool IsInCollection
        {
            get
            {
                if (string.IsNullOrEmpty(CisoPtr))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// flag indicating whether item has been updated or not
        /// </summary>
        public bool IsItemDirty
        {
            get { return p_IsItemDirty; }
            set { p_IsItemDirty = value; }
        }

        /// <summary>
        /// cdmItem object default constructor.  This constructor will create a blank item with just the collection default attached.
        /// </summary>
        public cdmItem()
        {
            if (tsItemTrace.TraceInfo) Trace.WriteLineIf(tsItemTrace.TraceInfo, "cdmItem::cdmItem() Entering");
            IsItemDirty = false;
            GenerateFullFile = true;
            ObjectFileName = "";
            p_title = "";
            Collection = cdmProfile.Instance.Collection;
            MetadataFetched = false;
            IconFetched = false;
            TotalBytesTransferred = 0;
            MetadataPreviewFetched = false;
            initializeMetadataFields(Collection.MetadataFields);
            if (tsItemTrace.TraceVerbose) Trace.WriteLineIf(tsItemTrace.TraceVerbose, "cdmItem::cdmItem() Exiting");
        }
        
        /// <summary>
        /// cdmItem object constructor.  This constructor will create an empty item for a new record in the collection
        /// specified using the parameter.
        /// </summary>
        /// <param name="collectionForItem">cdmCollection to which this item refers</param>
        public cdmItem(cdmCollection collectionForItem)
        {
            if (tsItemTrace.TraceInfo) Trace.WriteLineIf(tsItemTrace.TraceInfo, "cdmItem::cdmItem(cdmCollection coll) Entering");
            if (collectionForItem == null)
            {
                throw new ArgumentNullException("collectionForItem");
            }            
            TotalBytesTransferred = 0;
            IsItemDirty = false;
            GenerateFullFile = true;
            ObjectFileName = "";
            p_title = "";
            Collection = collectionForItem;
            MetadataFetched = false;
            IconFetched = false;
            MetadataPreviewFetched = false;
            TotalBytesCache = 0;
            initializeMetadataFields(Collection.MetadataFields);
            if (tsItemTrace.TraceVerbose) Trace.WriteLineIf(tsItemTrace.TraceVerbose, "cdmItem::cdmItem(cdmCollection collectionForItem) Exiting");
        }

        /// <summary>
        /// cdmItem object constructor.  This constructor will create an existing cdmItem based off of the data contained in the
        /// xmlInformation string parameter.
        /// </summary>
        /// <param name="coll">cdmCollection to which this item refers</param>
        /// <param name="xmlReader">XmlReader containing xml string with item information</param>
        public cdmItem(cdmCollection coll, XmlReader xmlReader)
        {
            string title = null;

            if (tsItemTrace.TraceVerbose) Trace.WriteLineIf(tsItemTrace.TraceVerbose, "cdmItem::cdmItem(cdmCollection coll, String xmlInformation) Entering");

            if (coll == null)
            {
                throw new ArgumentNullException("cdmCollection coll");
            }
            if (xmlReader == null)
            {
                throw new ArgumentNullException("XmlReader xmlReader");
            }

            ObjectFileName = "";
            TotalBytesTransferred = 0;
            IconFileName = "";
            p_title = "";
            GenerateFullFile = true;
            Collection = coll;
            MetadataFetched = false;
            IconFetched = false;
            MetadataPreviewFetched = false;
            IsItemDirty = false;
            TotalBytesCache = 0;
            initializeMetadataFields(Collection.MetadataFields);
            try
            {
                // Elements must appear in this fixed order: title, cisoptr, objectfilename,
                // metadatafilename, iconfilename, then subclass tags. An empty element is stepped
                // over with a single Read.
                xmlReader.Read();  // read past itemmetadata
                xmlReader.Read();  // read past cdmitem
                if (!xmlReader.IsEmptyElement)
                {
                    xmlReader.Read();  // read past title
                    title = xmlReader.ReadContentAsString();
                    xmlReader.ReadEndElement();
                }
                else
                {
                    xmlReader.Read();
                }
                if (!xmlReader.IsEmptyElement)
                {
                    xmlReader.Read(); // read past cisoptr
                    CisoPtr = xmlReader.ReadContentAsString();
                    xmlReader.ReadEndElement();
                }
                else
                {
                    xmlReader.Read();
                }
                if (!xmlReader.IsEmptyElement)
                {
                    xmlReader.Read();  // read past objectfilename                
                    ObjectFileName = Path.Combine(cdmProfile.Instance.ProfileLocation, xmlReader.ReadContentAsString());
                    xmlReader.ReadEndElement();
                }
                else
                {
                    xmlReader.Read();  // read past null element
                }
                if (!xmlReader.IsEmptyElement)
                {
                    xmlReader.Read();  // read past metadatafilename                
                    MetadataFileName = Path.Combine(cdmProfile.Instance.ProfileLocation, xmlReader.ReadContentAsString());
                    xmlReader.ReadEndElement();
                }
                else
                {
                    xmlReader.Read();  // read past null element                    
                }
                if (!xmlReader.IsEmptyElement)
                {
                    xmlReader.Read();  // read past iconfilename                
                    // The icon setter checks that the file exists, so a missing icon raises
                    // FileNotFoundException here.
                    IconFileName = Path.Combine(cdmProfile.Instance.ProfileLocation, xmlReader.ReadContentAsString());
                    xmlReader.ReadEndElement();
                }
                else
                {
                    xmlReader.Read();  // read past null element
                }
                readTypeSpecificTags(xmlReader);
            }
            catch (FileNotFoundException fnfe)
            {
                // When the title is already known, the error is rethrown with the title prepended.
                if (string.IsNullOrEmpty(title))
                {
                    throw;
                }
                FileNotFoundException ex = new FileNotFoundException(string.Format("Unable to load {0}. {1}", title, fnfe.Message), fnfe);
                throw ex;
            }
        }

        /// <summary>
        /// Virtual function for subordinate objects to read their information from the xmlReader before the ending tag.
        /// </summary>
        /// <param name="xmlReader">node to load the data for this object from</param>
        protected virtual void readTypeSpecificTags(XmlReader xmlReader)
        {
        }

        /// <summary>
        /// cdmItem object constructor.  This constructor will create an existing cdmItem based off of the data in the 
        /// file contained in the @file string parameter.
        /// </summary>
        /// <param name="coll">cdmCollection to which this item refers</param>
        /// <param name="file">File containing the object</param>
        public cdmItem(cdmCollection coll, string file)
        {
            if (tsItemTrace.TraceVerbose) Trace.WriteLineIf(tsItemTrace.TraceVerbose, "cdmItem::cdmItem(coll, file) entering constructor");
            if (coll == null)
            {
                throw new ArgumentNullException("coll");
            }
            TotalBytesTransferred = 0;
            IsItemDirty = false;
            GenerateFullFile = true;
            p_title = "";
            Collection = coll;
            MetadataFetched = false;
            IconFetched = false;
            MetadataPreviewFetched = false;
            initializeMetadataFields(Collection.MetadataFields);
            ObjectFileName = file;
            TotalBytesCache = 0;
        }

        /// <summary>
        /// cdmItem object constructor.  This constructor will create an existing cdmItem based off of the data in the 
        /// file contained in the file string parameter.
        /// </summary>
        /// <param name="coll">cdmCollection to which this item refers</param>
        /// <param name="file">File containing the object</param>
        /// <param name="ptr">CISOPTR associated with object</param>
        /// <param name="parentCpd">cdmCompoundObject which belongs to this item</param>
        public cdmItem(cdmCollection coll, string file, string ptr, cdmCompoundObject parentCpd)
        {
            string tempFile;

            if (tsItemTrace.TraceVerbose) Trace.WriteLineIf(tsItemTrace.TraceVerbose, "cdmItem::cdmItem(coll, file, ptr) entering constructor");
            if (coll == null)
            {
                throw new ArgumentNullException("coll");
            }
            TotalBytesTransferred = 0;
            IsItemDirty = false;
            GenerateFullFile = true;
            p_title = "";
            Collection = coll;
            MetadataFetched = false;
            IconFetched = false;
            MetadataPreviewFetched = false;
            initializeMetadataFields(Collection.MetadataFields);
            CmpdParent = parentCpd;
            TotalBytesCache = 0;
            CmpdParent = parentCpd;
            CisoPtr = ptr;
            
            // The page's .desc file is located by CisoPtr inside the parent's directory, so
            // parentCpd must not be null.
            tempFile = Path.Combine(CmpdParent.CompoundObjectDirectory, CisoPtr +".desc");
            if (File.Exists(tempFile))
            {
                MetadataFileName = tempFile;
            }
            if(string.IsNullOrEmpty(file))
            {
                ObjectFileName = file;
            }
            else
            {
                tempFile = Path.Combine(CmpdParent.CompoundObjectDirectory, file);
                if (File.Exists(tempFile))
                {
                    ObjectFileName = tempFile;
                }
            }
            tempFile = Path.Combine(CmpdParent.CompoundObjectDirectory, CisoPtr +".desc");
            if(File.Exists(tempFile))
            {
                MetadataFileName = tempFile;
            }
            // The page icon is looked up as "icon" + the object's base name + ".jpg" in the parent
            // directory.
            tempFile = Path.Combine(CmpdParent.CompoundObjectDirectory, "icon" + Path.GetFileNameWithoutExtension(file) + ".jpg");
            if (File.Exists(tempFile))
            {
                IconFileName = tempFile;
            }
        }

        /// <summary>
        /// function returns the object and metadata files that need to be uploaded to CONTENTdm
        /// </summary>
        /// <returns>String array containing the files that need to be uploaded</returns>
        public virtual string[] GetFilesToUpload()
        {
            if (tsItemTrace.TraceInfo) Trace.WriteLineIf(tsItemTrace.TraceInfo, "cdmItem::GetFilesToUpload() Entering");
            List<String> tempArray = new List<string>();

            if (!string.IsNullOrEmpty(ObjectFileName))
            {
                // For pages of a compound object, the object file is listed only if it exists on
                // disk. Stand-alone items list it whenever the name is set.
                if (CmpdParent != null)
                {
                    if (File.Exists(ObjectFileName))
                    {
                        tempArray.Add(ObjectFileName);
                    }
                }
                else
                {
                    tempArray.Add(ObjectFileName);
                }
            }
            if (!string.IsNullOrEmpty(MetadataFileName))
            {
                tempArray.Add(MetadataFileName);
            }
            if (!string.IsNullOrEmpty(IconFileName))
            {
                tempArray.Add(IconFileName);
            }
            if (tsItemTrace.TraceVerbose)
            {
                Trace.WriteLine(string.Format(@"cdmItem::GetFilesToUpload() Files to upload for - {0}", Title));
                foreach (string file in tempArray)
                {
                    Trace.WriteLine(string.Format("cdmItem::GetFilesToUpload File - {0}", file));
                }
            }
            return tempArray.ToArray();
        }

        /// <summary>
        /// function returns the object and metadata files that need to be uploaded to CONTENTdm
        /// </summary>
        /// <returns>String array containing the files that need to be uploaded</returns>
        public virtual cdmTypeClass.CdmUploadFileType[] GetFilesToUploadSingleItem()
        {
            if (tsItemTrace.TraceInfo) Trace.WriteLineIf(tsItemTrace.TraceInfo, "cdmItem::GetFilesToUpload() Entering");
            List<cdmTypeClass.CdmUploadFileType> tempArray = new List<cdmTypeClass.CdmUploadFileType>();
            cdmTypeClass.CdmUploadFileType newObject;

            if (!string.IsNullOrEmpty(ObjectFileName))
            {
                // This follows the same page rule as GetFilesToUpload, but each file is tagged as
                // Object, Metadata or Thumbnail.
                if (CmpdParent != null)
                {
                    if (File.Exists(ObjectFileName))
                    {
                        newObject = new cdmTypeClass.CdmUploadFileType(ObjectFileName, cdmTypeClass.CdmUploadFileTypeEnum.Object);
                        tempArray.Add(newObject);
                    }
                }
                else
                {
                    newObject = new cdmTypeClass.CdmUploadFileType(ObjectFileName, cdmTypeClass.CdmUploadFileTypeEnum.Object);
                    tempArray.Add(newObject);
                }
            }
            if (!string.IsNullOrEmpty(MetadataFileName))
            {
                newObject = new cdmTypeClass.CdmUploadFileType(MetadataFileName, cdmTypeClass.CdmUploadFileTypeEnum.Metadata);
                tempArray.Add(newObject);
            }
            if (!string.IsNullOrEmpty(IconFileName))
            {
                newObject = new cdmTypeClass.CdmUploadFileType(IconFileName, cdmTypeClass.CdmUploadFileTypeEnum.Thumbnail);
                tempArray.Add(newObject);
            }
            if (tsItemTrace.TraceVerbose)
            {
                Trace.WriteLine(string.Format(@"cdmItem::GetFilesToUpload() Files to upload for - {0}", Title));
                foreach (cdmTypeClass.CdmUploadFileType file in tempArray)
                {
                    Trace.WriteLine(string.Format("cdmItem::GetFilesToUpload File - {0}", file.file));
                }
            }
            return tempArray.ToArray();
        }
        /// <summary>
        /// function totals the number of uploads for a specified object.
        /// </summary>
        /// <returns>Long of total bytes needed for this item.</returns>
        public long GetTotalBytes()
        {
            FileInfo fi;
            long totalBytes = 0;

            if (tsItemTrace.TraceInfo) Trace.WriteLineIf(tsItemTrace.TraceInfo, "cdmItem::GetTotalBytes() Entering");
            
            // Zero means the total has not been computed yet. Once set, the total is reused even
            // if files change, and an item whose files total 0 bytes is recounted on every call.
            if (0 == TotalBytesCache)
            {
                string[] tempArray = GetFilesToUpload();
                foreach (string file in tempArray)
                {
                    fi = new FileInfo(file);
                    totalBytes += fi.Length;
                }
                if (tsItemTrace.TraceVerbose) Trace.WriteLineIf(tsItemTrace.TraceVerbose, string.Format("cdmItem::GetTotalBytes() Total # of bytes is {0}", totalBytes));
                TotalBytesCache = totalBytes;
            }
            return TotalBytesCache;
        }

        /// <summary>
        /// function returns array of objects that need to be uploaded.  In the base class 
        /// cdmItem it's just the file we are returning, but in the cdmCompoundObject it's the
        /// parent and child records for the compound object.
        /// </summary>
        /// <returns>Array of objects that need to be uploaded for this object</returns>
        public virtual IGetUploadFiles[] CompoundObjectUploadPages()
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Routine will return the referral URL that should be used to link back into CONTENTdm.  If
        /// item has not been loaded into CONTENTdm, this object will return the URL to the file.
        /// </summary>
        /// <returns>string containing the reference URL</returns>
        public virtual string GetReferenceUri()
        {
            string retUri;

            // Items without a CisoPtr have no server reference, so the local object path is
            // returned instead.
            if (!IsInCollection)
            {
                return ObjectFileName;
            }

            if (string.IsNullOrEmpty(Collection.server.Version))
            {
                 retUri = string.Format("{0}u?{1},{2}", Collection.server.WebSiteUrl, Collection.CollectionAlias, CisoPtr);
            }
            else if ("5" == Collection.server.Version.Substring(0, 1))
            {
                retUri = string.Format("{0}u?{1},{2}", Collection.server.WebSiteUrl, Collection.CollectionAlias, CisoPtr);
            }
            else
            {
                retUri = string.Format("{0}cdm/ref/collection{1}/id/{2}", Collection.server.WebSiteUrl, Collection.CollectionAlias, CisoPtr);
            }
            return retUri;
        }

        public virtual cdmItem Clone(cdmItem item)
        {
            item.CisoPtr = this.CisoPtr;
            item.CmpdParent = this.CmpdParent;
            item.ObjectFileName = this.ObjectFileName;
            // The metadata array is shared by reference, so field edits on the clone also show on
            // this item.
            item.MetadataFields = this.MetadataFields;
            item.MetadataFileName = this.MetadataFileName;
            item.p_title = this.p_title;
            item.MetadataPreviewFetched = this.MetadataPreviewFetched;
            item.MetadataFetched = this.MetadataFetched;
            item.IsItemDirty = this.IsItemDirty;
            // The setter's existence check applies here too, so cloning an item whose icon file
            // has been removed throws.
            item.IconFileName = this.IconFileName;
            item.Locked = this.Locked;
            return item;
        }

        /// <summary>
        /// Function moves an item to a new directory.  This routine can throw exceptions if destination
        /// directory is not available.  If ObjectFileName and MetadataFileName are null, then nothing will
        /// be transferred.
        /// </summary>
        /// <param name="destinationDirectory">Directory that files should be moved to.</param>
        public virtual void Move(string destinationDirectory)
        {
            string newPath;

            if (String.IsNullOrEmpty(destinationDirectory))
            {
                throw new ArgumentNullException(ErrorMessages.NoDirectorySpecified);
            }
            if (!Directory.Exists(destinationDirectory))
            {
                throw new DirectoryNotFoundException(string.Format(ErrorMessages.DirectoryNotFound, destinationDirectory));
            }
            if (File.Exists(ObjectFileName))
            {
                newPath = Path.Combine(destinationDirectory, Path.GetFileName(ObjectFileName));
                File.Move(ObjectFileName, newPath);
                ObjectFileName = newPath;
            }
            if (File.Exists(IconFileName))
            {
                newPath = Path.Combine(destinationDirectory,Path.GetFileName(IconFileName));
                File.Move(IconFileName, newPath);
                IconFileName = newPath;
            }
            if (File.Exists(MetadataFileName))
            {
                newPath = Path.Combine(destinationDirectory, Path.GetFileName(MetadataFileName));
                File.Move(MetadataFileName, newPath);
                MetadataFileName = newPath;
            }			
        }
        
        /// <summary>
        /// Function replaces the existing object with the new object, creating the icon file and optionally applying the template
        /// </summary>
        /// <param name="replaceFileNameOriginal">Object file that contains the new object</param>
        /// <param name="applyTemplate">flag indicating whether template should be applied</param>
        /// <param name="autoGenerateDerivative">flag indicating whether a display image should be generated for images</param>
        /// <returns>the item that replaces this item</returns>
        public virtual cdmItem ReplaceItem(string replaceFileNameOriginal, bool applyTemplate, bool autoGenerateDerivative)
        {
            string newObjectFileName;
            string newIconFileName;
            string ObjectFileNameActual;
            ItemType itt;
            cdmImage tempImageItem;
            cdmItem replaceItem;
            cdmPDFItem tempPdfItem;
            cdmUrl tempUrlItem;
            bool error;

            if (tsItemTrace.TraceInfo) Trace.WriteLineIf(tsItemTrace.TraceInfo, "cdmItem::ReplaceItem Entering");

            if (string.IsNullOrEmpty(replaceFileNameOriginal))
            {
                throw new ArgumentNullException(ErrorMessages.FileNotSpecified);
            }

            ObjectFileNameActual = replaceFileNameOriginal;

            // this needs to  be our own object with appropriate derivatives as we are replacing this object, not actually creating a new one.

            itt = GetItemType(replaceFileNameOriginal);
            switch (itt)
            {
                case ItemType.Image:
                    tempImageItem = new cdmImage(Collection);
                    tempImageItem = (cdmImage)Clone(tempImageItem);
                    if (autoGenerateDerivative)
                    {
                        // When a display derivative is made, the derivative is what gets copied.
                        // The template at the end still reads the original file.
                        ObjectFileNameActual = cdmProfile.Instance.DerivativeImageSettings.GenerateDisplayImage(replaceFileNameOriginal, cdmProfile.Instance.ProfileLocation);
                    }
                    replaceItem = tempImageItem;
                    break;
                case ItemType.Text:
                    tempPdfItem = new cdmPDFItem (Collection);
                    tempPdfItem = (cdmPDFItem)Clone(tempPdfItem);
                    replaceItem = tempPdfItem;
                    break;
                case ItemType.URL:
                    tempUrlItem = new cdmUrl(Collection);
                    tempUrlItem = (cdmUrl)Clone(tempUrlItem);
                    replaceItem = tempUrlItem;
                    break;
                default:
                    replaceItem = new cdmItem(Collection);
                    replaceItem = Clone(replaceItem);
                    break;
            }

            if (!string.IsNullOrEmpty(ObjectFileName))
            {
                // The old directory and base name are kept and the new extension is used. For
                // example, "C:\w\12.tif" replaced by "a.jpg" gives "C:\w\12.jpg".
                newObjectFileName = Path.Combine(Path.GetDirectoryName(ObjectFileName), Path.GetFileNameWithoutExtension(ObjectFileName) + Path.GetExtension(ObjectFileNameActual));
            }
            else if (!string.IsNullOrEmpty(CisoPtr))
            {
                 
                // An item with no local file but a CisoPtr is placed in the profile location as
                // CisoPtr + the new extension.
                newObjectFileName = Path.Combine(cdmProfile.Instance.ProfileLocation, CisoPtr + Path.GetExtension(ObjectFileNameActual));
            }
            else
            {
                throw new System.ApplicationException();
            }
            // Overwrite is allowed, so an existing file at that name is replaced.
            File.Copy(ObjectFileNameActual, newObjectFileName, true);
            if (ObjectFileNameActual != replaceFileNameOriginal)
            {
                File.Delete(ObjectFileNameActual);
            }
            replaceItem.ObjectFileName = newObjectFileName;
            // The icon path is "<dir>\icon<base>.jpg", built from the new object name.
            newIconFileName = string.Format(@"{0}\{1}{2}.{3}", Path.GetDirectoryName(newObjectFileName), @"icon", Path.GetFileNameWithoutExtension(newObjectFileName), @"jpg");
            cdmThumbnailCreator.GenerateThumbnail(newObjectFileName, newIconFileName, out error);  
            
            // This is assigned after the thumbnail step because the setter requires the file to
            // exist.
            replaceItem.IconFileName = newIconFileName;
            IconFetched = false;
            IconImage = null;
            // fetch the metadata so that template substitution happens properly.  otherwise we could have metatagname00 with unprocessed data.
            if (applyTemplate)
            {
                // Full metadata is loaded first so template substitution works on real values.
                if (!MetadataFetched)
                {
                    IAsyncResult iar = BeginGetMetadata(null, cdmMetadata.MetadataTypes.All, null);
                    if (iar != null)
                        EndGetMetadata(iar);
                }
                replaceItem.ApplyTemplateCreator(replaceFileNameOriginal, true); 
                replaceItem.SaveMetadata();
            }
            if (OnItemReplaced != null)
            {
                // On a thread-pool thread the handler is posted to the UI thread and runs later.
                // Otherwise it runs before this method returns.
                if (Thread.CurrentThread.IsThreadPoolThread)
                {
                    FormParent.Instance.BeginInvoke((MethodInvoker)delegate
                    {
                        OnItemReplaced(replaceItem);
                    });
                }
                else
                {
                    OnItemReplaced(replaceItem);
                }
            }

            return replaceItem;
        }

        /// <summary>
        /// Function replaces the existing object with the new object using the URL that was provided as an object
        /// </summary>
        /// <param name="urlToReplace">URL that the new object refers to</param>
        /// <returns>the URL item that replaces this item</returns>
        public virtual cdmUrl ReplaceItemWithUrl(string urlToReplace)
        {
            cdmUrl savedItem;
            string newObjectFileName;
            string newIconFileName;
            string extension;
            bool error;


            if (tsItemTrace.TraceInfo) Trace.WriteLineIf(tsItemTrace.TraceInfo, "cdmItem::ReplaceItem Entering");

            if (string.IsNullOrEmpty(urlToReplace))
            {
                throw new ArgumentNullException(ErrorMessages.FileNotSpecified);
            }

            savedItem = new cdmUrl(Collection);
            savedItem = (cdmUrl)Clone(savedItem);
            // The URL file takes the first extension registered for the URL file type.
            extension = cdmFileType.FindFileTypeInformation(cdmFileType.FileType.URL).FileExtensions[0];
            if (!string.IsNullOrEmpty(ObjectFileName))
            {
                newObjectFileName = Path.Combine(Path.GetDirectoryName(ObjectFileName), Path.GetFileNameWithoutExtension(ObjectFileName) + extension);
            }
            else if (!string.IsNullOrEmpty(CisoPtr))
            {
                newObjectFileName = Path.Combine(cdmProfile.Instance.ProfileLocation, CisoPtr + extension);
            }
            else
            {
                throw new System.ApplicationException();
            }

            cdmUrl.CreateUrlFile(urlToReplace, newObjectFileName);
            savedItem.ObjectFileName = newObjectFileName;
            newIconFileName = string.Format(@"{0}\{1}{2}.{3}", Path.GetDirectoryName(newObjectFileName), @"icon", Path.GetFileNameWithoutExtension(newObjectFileName), @"jpg");
            cdmThumbnailCreator.GenerateThumbnail(newObjectFileName, newIconFileName, out error);

            savedItem.IconFileName = newIconFileName;
            IconFetched = false;
            IconImage = null;
            if (OnItemReplaced != null)
            {
                if (Thread.CurrentThread.IsThreadPoolThread)
                {
                    FormParent.Instance.BeginInvoke((MethodInvoker)delegate
                    {
                        OnItemReplaced(savedItem);
                    });
                }
                else
                {
                    OnItemReplaced(savedItem);
                }
            }
            return savedItem;
        }

        /// <summary>
        /// Returns the URL that can reference this item from CONTENTdm
        /// </summary>
        /// <returns>an URL which will display this object from the CONTENTdm server.</returns>
        public virtual string GetItemURL()
        {
            // A local object file takes precedence. Otherwise the public showfile URL on the
            // server is built.
            if (ObjectFileName.Length > 0 && File.Exists(ObjectFileName))
            {
                return (ObjectFileName);
            }
            else
            {
                string itemURL = Collection.serverURL + "cgi-bin/showfile.exe?CISOROOT=" + Collection.CollectionAlias + "&CISOPTR=" + CisoPtr;
                return itemURL;
            }
        }

        /// <summary>
        /// Function fetches the item from CONTENTdm to the local file system
        /// </summary>
        /// <param name="callback">AsyncCallback object to invoke when function is completed</param>
        /// <returns>IAsyncResult containing error status</returns>
        public IAsyncResult BeginGetItem(AsyncCallback callback)
        {
            RequestState rs = new RequestState();
            AsyncResultNoResult async = new AsyncResultNoResult(callback, rs);

            if (string.IsNullOrEmpty(ObjectFileName))
            {
                string cgiItem = string.Format(ShowFile, Collection.CollectionAlias, CisoPtr);
                string itemURL = string.Format("{0}{1}", ServerURL, cgiItem);
                try
                {
                    Uri uri = new Uri(itemURL);
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
                    // Basic credentials with PreAuthenticate make the first request carry the
                    // authorization header.
                    request.Credentials = Collection.server.Authentication.GetCredential(new Uri(ServerURL), "Basic");
                    request.PreAuthenticate = true;
                    rs.Request = request;
                    request.BeginGetResponse(new AsyncCallback(GetBinaryPageCallback), async);
                    return async;

                }
                catch (WebException webex)
                {
                    if (tsItemTrace.TraceError)
                    {
                        Trace.WriteLineIf(tsItemTrace.TraceError, "cdmItem::BeginGetItem WebException Raised: " + webex.Message + " Status: " + webex.Status.ToString());
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (tsItemTrace.TraceError)
                    {
                        Trace.WriteLineIf(tsItemTrace.TraceError, "cdmItem::BeginGetItem Exception Raised: " + ex.Message);
                    }
                    throw;
                }
            }

            if (File.Exists(ObjectFileName))
            {
                // An existing local file completes on a thread-pool thread, so the callback never
                // runs on the caller's thread.
                ThreadPool.QueueUserWorkItem((o) =>
                {
                    async.SetAsCompleted(null, false);
                });
            }
            else
            {
                // A named file that is gone completes with the error, which EndGetItem rethrows.
                async.SetAsCompleted(new FileNotFoundException(String.Format(ErrorMessages.FileNotFound, ObjectFileName), ObjectFileName), true);
            }
            return async;
        }
        /// <summary>
        /// function writes the item to a file
        /// </summary>
        /// <param name="asyncParam">asynchronous result for the operation</param>
        /// <returns>string containing destination file (in temp or object destination)</returns>
        public string EndGetItem(IAsyncResult asyncParam)
        {
            AsyncResultNoResult async = (AsyncResultNoResult)asyncParam;
            RequestState rs = (RequestState)async.AsyncState;
            FileStream newObject;
            string destinationFile;

            try
            {                
                async.EndInvoke();
                if (rs.StreamResponse != null)
                {                   
                    string extension;
                    if (string.IsNullOrEmpty(Extension))
                    {
                        if (this is cdmImage)
                        {
                            extension =".jpg";
                        }
                        else if (this is cdmCompoundObject)
                        {
                            extension = ".cpd";
                        }
                        else if (this is cdmPDFItem)
                        {
                            extension = ".pdf";
                        }
                        else if (this is cdmUrl)
                        {
                            extension = ".url";
                        }
                        else
                        {
                            extension = ".jpg";
                        }
                    }
                    else if ('.' == Extension[0])
                    {
                        extension = Extension;
                    }
                    else
                    {
                        extension = "." + Extension;
                    }
                    // The downloaded file is saved as CisoPtr + extension in the parent's
                    // directory for pages, or in the profile location otherwise.
                    destinationFile = Path.Combine(ObjectPath, CisoPtr + extension);
                    newObject = new System.IO.FileStream(destinationFile, FileMode.Create, FileAccess.Write, FileShare.None, 1024, true);
                    newObject.Write(rs.DataBuffer, 0, rs.DataBuffer.Length);
                    newObject.Close();
                    ObjectFileName = destinationFile;
                }
            }
            finally
            {
                if (rs.Response != null)
                {
                    rs.Response.Close();
                }
                if (rs.StreamResponse != null)
                {
                    rs.StreamResponse.Close();
                }
            }
            return ObjectFileName;
        }

        /// <summary>
        /// Routine to replace the item's icon
        /// </summary>
        /// <param name="replacementIcon">file to copy into item's object</param>
        public void ReplaceIcon(string replacementIcon)
        {
            if (IconImage != null)
            {
                IconImage.Dispose();
                IconImage = null;
                IconFetched = false;
            }
            // Without a current icon, a name is made from the CisoPtr, or from a unique number
            // when there is no CisoPtr.
            if (string.IsNullOrEmpty(IconFileName))
            {
                string newFileName;
                if(string.IsNullOrEmpty(CisoPtr))
                {
                    newFileName = Path.Combine(cdmProfile.Instance.ProfileLocation, "icon" + GetUniqueNumber() + Path.GetFileName(replacementIcon));
                }
                else
                {
                    newFileName = Path.Combine(cdmProfile.Instance.ProfileLocation, "icon" + CisoPtr + Path.GetExtension(replacementIcon));
                }
                if (!string.IsNullOrEmpty(replacementIcon))
                {
                    File.Copy(replacementIcon, newFileName, true);
                    IconFileName = newFileName;
                }
                // The workspace is saved so the new icon path is persisted.
                cdmProfile.Instance.WorkspaceItems.Save();
            }
            else if (replacementIcon != IconFileName)
            {
                // An existing icon file is overwritten in place, keeping its name.
                File.Copy(replacementIcon, IconFileName, true);
            }
            if (IconReplaced != null)
            {
                EventArgs einfo = new EventArgs();
                IconReplaced(this, einfo);
            }
        }
        /// <summary>
        /// routing checks for errors that might prevent item from being indexed and sent to CONTENTdm successfully
        /// </summary>
        /// <returns>array of error messages or null if no errors detected</returns>
        public virtual string[] CheckForErrors()
        {
            List<string> errors = new List<string>();

            // Metadata is loaded only when a metadata file exists, so unsaved items are checked
            // against their in-memory fields.
            if (!MetadataFetched && !string.IsNullOrEmpty(MetadataFileName))
            {
                IAsyncResult iar = BeginGetMetadata(null, cdmMetadata.MetadataTypes.All, null);
                if (iar != null)
                    EndGetMetadata(iar);
            }

            /* check for the required fields */
            foreach (cdmMetadata md in p_metadataFields)
            {
                // Admin fields are exempt from the required-value check.
                if (md.Required && !md.Admin && string.IsNullOrEmpty(md.FieldValue))
                {
                    errors.Add(string.Format(SOLRINOR.Resources.ErrorMessages.RequiredFieldBlank, md.FieldName));
                }
            }
      
            // Items not yet on the server (no CisoPtr) must have object, icon and metadata files.
            if (string.IsNullOrEmpty(CisoPtr))
            {
                if (string.IsNullOrEmpty(ObjectFileName))
                {
                    errors.Add(SOLRINOR.Resources.ErrorMessages.NoObjectFile);
                }
                if (string.IsNullOrEmpty(IconFileName))
                {
                    errors.Add(SOLRINOR.Resources.ErrorMessages.NoIconSpecified);
                }
                if (string.IsNullOrEmpty(MetadataFileName))
                {
                    errors.Add(SOLRINOR.Resources.ErrorMessages.NoMetdataFileSpecified);
                }
            }
            // When there are no errors the result is null, not an empty array.
            if (0 == errors.Count)
            {
                return null;
            }
            return errors.ToArray();
        }

        /// <summary>
        /// checks for warnings which may be indications that values in metadata fields are not legal
        /// </summary>
        /// <returns>string array containing warnings</returns>
        public virtual string[] CheckForWarnings()
        {
            List<string> warnings = new List<string>();
            string[] cvFieldValueSplit;
            bool exact;
            bool found;
            IAsyncResult iar;
            uint FoundIndex;
            string tempString;
            
            foreach (cdmMetadata md in MetadataFields)
            {
                if (md is cdmDateMetadata)
                {
                    tempString = md.CheckField();
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        warnings.Add(tempString);
                    }
                }
                else
                {
                    tempString = md.CheckField();
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        warnings.Add(tempString);
                    }
                    if (md.ControlledVocabulary && !string.IsNullOrEmpty(md.FieldValue))
                    {
                        // Field values are split on the vocabulary delimiter with empty pieces
                        // dropped. Each trimmed term is looked up separately.
                        cvFieldValueSplit = md.FieldValue.Split(cdmControlledVocabulary.ControlledVocabularyDelimiter, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string cvString in cvFieldValueSplit)
                        {
                            iar = md.ControlledVocabularyObject.BeginFindTerm(cvString.Trim(), null);
                            // A term whose lookup could not be started yields no warning.
                            if (iar != null)
                            {
                                // Lookup failures become warnings instead of aborting the check.
                                try
                                {
                                    found = md.ControlledVocabularyObject.EndFindTerm(iar, out FoundIndex, out exact);
                                    if (!found)
                                    {
                                        warnings.Add(string.Format(ApplicationStrings.ControlledVocabularyTermNotFound, cvString));
                                    }
                                }
                                catch (ApplicationException ex)
                                {
                                    warnings.Add(ex.Message);
                                }
                                catch (IOException ex)
                                {
                                    warnings.Add(ex.Message);
                                }
                                catch (WebException ex)
                                {
                                    warnings.Add(CONTENTdmWebAccess.GetWebExceptionErrorMessage(ex));
                                }
                                catch (System.Net.Sockets.SocketException ex)
                                {
                                    warnings.Add(ex.Message);
                                }
                            }
                        }
                    }
                } 
            }
            return warnings.ToArray();
        }
        /// <summary>
        /// function returns the title of this object
        /// </summary>
        /// <returns></returns>
        public string ReturnTitle()
        {
            return ReturnTitle(false);
        }

        /// <summary>
        /// function returns the value of the title of object.  may use a blocking call to fetch using HTTP
        /// </summary>
        /// <param name="previewOkay">bool value indicating whether preview to title should be fetched instead of calling BeginGetMetadata if values aren't available</param>
        /// <returns>title of object</returns>
        public string ReturnTitle(bool previewOkay)
        {
            IAsyncResult iar; 
            
            if (string.IsNullOrEmpty(p_title))
            {
                if (previewOkay)
                {
                    if (!MetadataPreviewFetched)
                    {
                        // When another thread is already fetching, this waits in 500 ms steps
                        // until it finishes instead of starting a second fetch.
                        if (p_fetchingMetadata)
                        {
                            while (p_fetchingMetadata)
                            {
                                Thread.Sleep(500);
                            }
                        }
                        else
                        {
                            iar = BeginGetMetadataPreview(null, null);
                            EndGetMetadataPreview(iar);
                        }
                    }

                    // A preview title is returned only when previewOkay is set. Otherwise the
                    // cached title is returned, and it may be empty.
                    foreach (cdmMetadata md in p_metadataFields)
                    {
                        if ("title" == md.NickName)
                        {
                            string fieldValuePreview = md.FieldValuePreview;
                            return fieldValuePreview;                      
                        }
                    }                
                }
            }
            return p_title;
        }

        /// <summary>
        /// Initial sets up the array of metadata fields that the item has.
        /// </summary>
        private void initializeMetadataFields(cdmMetadata[] meta)
        {
            if (meta == null)
            {
                throw new ArgumentNullException("meta");
            }
            int loopCount = 0;
            this.p_metadataFields = new cdmMetadata[meta.Length];
            foreach (cdmMetadata md in meta)
            {
                // Each field is cloned so edits never touch the collection's field definitions.
                // fts ends up referring to the last full-text field.
                p_metadataFields[loopCount] = (cdmMetadata)md.Clone();
                if (p_metadataFields[loopCount] is cdmFullTextMetadata)
                {
                    fts = (cdmFullTextMetadata)p_metadataFields[loopCount];
                }
                loopCount++;
            }
        }

        /// <summary>
        /// Called to set up a preview for a single metadata item.  This function it notably faster than calling SetMetadata
        /// because it doesn't need to parse the xml.
        /// </summary>
        /// <param name="nick">nickname for the field we need to set</param>
        /// <param name="value">value that we are using for the otherwise null field.</param>
        public void SetMetadataPreview(string nick, string value)
        {
            foreach (cdmMetadata md in p_metadataFields)
            {
                if (nick == md.NickName)
                {
                    if (md is cdmTextMetadata)
                    {
                        ((cdmTextMetadata)md).FieldValuePreview = value;
                        return;
                    }
                    else if (md is cdmFullTextMetadata)
                    {
                        ((cdmFullTextMetadata)md).FieldValuePreview = value;
                        return;
                    }
                    else if (md is cdmDateMetadata)
                    {
                        ((cdmDateMetadata)md).SetDate(value);
                        return;
                    }
                }
            }
            MetadataPreviewFetched = true;
        }

        /// <summary>
        /// Function sets the value of the metadata field referenced by fieldName to the value given by
        /// value.
        /// </summary>
        /// <param name="nick">nickname for field you need to alter</param>
        /// <param name="value">Value to set field to.</param>
        public void SetMetadata(string nick, string value, bool suppressUpdateEvent = true)
        {
            if(nick == null)
            {
                throw new ArgumentNullException("nick");
            }
            if(value == null)
            {
                throw new ArgumentNullException("value");
            }
            IsItemDirty = true;

            foreach (cdmMetadata md in p_metadataFields)
            {
                // The title cache is updated whenever the nick is "title", whether or not a
                // matching field exists.
                if ("title" == nick)
                {
                    p_title = value;
                }
                if (nick == md.NickName)
                {
                    if (md is cdmTextMetadata)
                    {
                        ((cdmTextMetadata)md).FieldValue = CONTENTdmWebAccess.ScrubXml(value);
                        break;
                    }
                    else if (md is cdmFullTextMetadata)
                    {
                        ((cdmFullTextMetadata)md).FieldValue = value;
                        break;
                    }
                    else if (md is cdmFullResMetadata)
                    {
                        ((cdmFullResMetadata)md).FieldValue = value;
                        break;
                    }
                    else if (md is cdmDateMetadata)
                    {
                        ((cdmDateMetadata)md).SetDate(value);
                    }
                }
            }
            // The update event fires only when the caller passes suppressUpdateEvent as false.
            if(OnMetadataUpdated != null && !suppressUpdateEvent)
            {
                OnMetadataUpdated();
            }
        }

        /// <summary>
        /// Function sets the value of the metadata field referenced by fieldIndex to the value given by value
        /// </summary>
        /// <param name="fieldIndex">index of the field within the metadata collection for this item</param>
        /// <param name="value">value to set the field value to</param>
        public void SetMetadata(int fieldIndex, string value, bool suppressUpdateEvent = true)
        {
            // Unlike the nick overload, a null value here is stored as empty text rather than
            // rejected.
            if (value == null)
            {
                value = "";
            }
            IsItemDirty = true;
            cdmMetadata md = p_metadataFields[fieldIndex];
            if (md is cdmTextMetadata)
            {
                ((cdmTextMetadata)md).FieldValue = CONTENTdmWebAccess.ScrubXml(value);
                if ("title" == md.NickName)
                {
                    p_title = value;
                }
            }
            else if (md is cdmFullTextMetadata)
            {
                ((cdmFullTextMetadata)md).FieldValue = value;
            }
            else if (md is cdmDateMetadata)
            {
                ((cdmDateMetadata)md).SetDate(value);
            }
            else if (md is cdmFullResMetadata)
            {
                ((cdmFullResMetadata)md).FieldValue = value;
            }
            if (OnMetadataUpdated != null && !suppressUpdateEvent)
            {
                OnMetadataUpdated();
            }
        }

        /// <summary>
        /// Function sets or appends the value of the metadata field referenced by fieldName.  If this item
        /// has a non-null value for the metadata field, the value is appended using semicolons as separators.
        /// </summary>
        /// <param name="nick">nick name tag identifying the field to update</param>
        /// <param name="value">value to set or append to the field</param>
        public void AppendMetadata(string nick, string value)
        {
            if (string.IsNullOrEmpty(nick))
            {
                throw new ArgumentNullException("nick");
            }
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            // An empty value is ignored and leaves the item unchanged.
            if (0 == value.Length)
            {
                return;
            }
            foreach (cdmMetadata md in p_metadataFields)
            {
                if (nick == md.NickName)
                {
                    IsItemDirty = true;
                    if (md is cdmTextMetadata)
                    {
                        // The first value is stored as is; later values are joined with "; ". For
                        // example, "a" then "b" gives "a; b".
                        if (string.IsNullOrEmpty(((cdmTextMetadata)md).FieldValue))
                        {
                            ((cdmTextMetadata)md).FieldValue = value;
                        }
                        else
                        {
                            ((cdmTextMetadata)md).FieldValue = ((cdmTextMetadata)md).FieldValue + "; " + value;
                        }
                    }
                    else if (md is cdmFullTextMetadata)
                    {
                        if (string.IsNullOrEmpty(((cdmFullTextMetadata)md).FieldValue))
                        {
                            ((cdmFullTextMetadata)md).FieldValue = value;
                        }
                        else
                        {
                            ((cdmFullTextMetadata)md).FieldValue = ((cdmFullTextMetadata)md).FieldValue + "; " + value;
                        }
                    }
                    else if (md is cdmDateMetadata)
                    {
                        ((cdmDateMetadata)md).FieldValue = ((cdmDateMetadata)md).FieldValue + "; " + value;
                    }
                    if ("title" == nick)
                    {
                        p_title = md.FieldValue;
                    }
                }
            }
        }

        /// <summary>
        /// function returns the metadata object referenced by the fieldIndex
        /// </summary>
        /// <param name="index">index to retrieve</param>
        /// <returns>cdmMetadata object at that index</returns>
        public cdmMetadata GetMetadata(uint index)
        {
            // The index is unsigned, so only the upper bound needs checking.
            if (p_metadataFields.Length <= index)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            return MetadataFields[index];
        }
        /// <summary>
        /// function returns the metadata field by referring it to the nickname (from Collection Layout)
        /// </summary>
        /// <param name="nick">nickname from Collection Layout</param>
        /// <returns>cdmMetadata object with nickname matching the nick field</returns>
        public cdmMetadata GetMetadata(string nick)
        {
            if (string.IsNullOrEmpty(nick))
            {
                throw new ArgumentNullException();
            }
            foreach (cdmMetadata md in MetadataFields)
            {
                if (md.NickName == nick)
                {
                    return md;
                }
            }
            // An unknown nick throws rather than returning null.
            throw new ArgumentOutOfRangeException();
        }

        public cdmFullTextMetadata GetFullTextField()
        {
            // The index comes from the collection layout. It matches this item's array because
            // initializeMetadataFields copies the fields in the same order.
            int index = Collection.GetFullTextField();
            if (-1 == index)
            {
                return null;
            }
            return (cdmFullTextMetadata)p_metadataFields[index];
        }

        /// <summary>
        /// Virtual function to be overidden by outside classes to save items included with this particular one
        /// in the XML workspace common in workspace folders.
        /// </summary>
        /// <param name="xmlWriter">node to place the data for this object within</param>
        public virtual void SaveItemInfoXML(XmlTextWriter xmlWriter)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }
            xmlWriter.WriteStartElement("cdmitem");
            writeCoreItemXML(xmlWriter);
            xmlWriter.WriteEndElement();
        }

        protected virtual void writeCoreItemXML(XmlTextWriter xmlWriter)
        {
            xmlWriter.WriteElementString("title", ReturnTitle());
            xmlWriter.WriteElementString("cisoptr", CisoPtr);            
            // Only file names are written, and the XML constructor joins them back onto
            // ProfileLocation when reading.
            xmlWriter.WriteElementString("objectfilename", Path.GetFileName(ObjectFileName));
            xmlWriter.WriteElementString("metadatafilename", Path.GetFileName(MetadataFileName));
            xmlWriter.WriteElementString("iconfilename", Path.GetFileName(IconFileName));
        }

        /// <summary>
        /// helper routine used to create and save the metadata XML file for this item.
        /// </summary>
        public void SaveMetadata()
        {
            string destinationFile;

            if (tsItemTrace.TraceInfo) Trace.WriteLineIf(tsItemTrace.TraceInfo, @"cdmItem::SaveMetadata Entering");
            try
            {
                XmlWriterSettings xmlSettings = new XmlWriterSettings();
                // The UTF-8 encoding is constructed without a byte-order mark.
                Encoding enc = new UTF8Encoding(false);

                xmlSettings.Encoding = enc;
                xmlSettings.Indent = true;
                xmlSettings.CheckCharacters = true;
                xmlSettings.ConformanceLevel = ConformanceLevel.Document;
                // With no metadata file name, the name is derived as CisoPtr + ".desc". An item
                // with neither a name nor a CisoPtr cannot be saved.
                if (string.IsNullOrEmpty(MetadataFileName))
                {
                    if (string.IsNullOrEmpty(CisoPtr))
                    {
                        throw new ArgumentOutOfRangeException("cisoptr");
                    }
                    MetadataFileName = CisoPtr + ".desc";
                    // The workspace is saved so the new metadata file name is persisted.
                    cdmProfile.Instance.WorkspaceItems.Save();
                }
                // Compound objects write into their own directory, creating it if none exists yet.
                // Pages write into their parent's directory, and other items write into the
                // profile location.
                if (this is cdmCompoundObject)
                {
                    if (string.IsNullOrEmpty(((cdmCompoundObject)this).CompoundObjectDirectory))
                    {
                        if (tsItemTrace.TraceError) Trace.WriteLineIf(tsItemTrace.TraceError, "cdmItem::SaveMetadata CompoundObjectDirectory is null or empty throwing exception");
                        ((cdmCompoundObject)this).CompoundObjectDirectory = cdmCompoundObject.CreateCompoundObjectDirectory();
                    }
                    // If MetadataFileName is already rooted, Path.Combine returns it unchanged, so
                    // saving twice does not nest directories.
                    destinationFile = Path.Combine(((cdmCompoundObject)this).CompoundObjectDirectory, MetadataFileName);
                    MetadataFileName = destinationFile;
                }
                else if (CmpdParent == null)
                {
                    destinationFile = Path.Combine(cdmProfile.Instance.ProfileLocation, MetadataFileName);
                    MetadataFileName = destinationFile;
                }
                else
                {
                    destinationFile = Path.Combine(CmpdParent.CompoundObjectDirectory, MetadataFileName);
                    MetadataFileName = destinationFile;
                }
                if (tsItemTrace.TraceInfo) Trace.WriteLineIf(tsItemTrace.TraceInfo, String.Format("cdmItem::SaveMetadata Creating XML file {0}", destinationFile));

                using (XmlWriter xmlWriter = XmlWriter.Create(destinationFile, xmlSettings))
                {
                    xmlWriter.WriteStartElement(SOLRINOR.cdmItem.RootMetadataXMLTag);
                    foreach (cdmMetadata md in p_metadataFields)
                    {
                        md.Save(xmlWriter);
                    }
                    xmlWriter.WriteEndElement();
                }
                // Dirty is cleared only after the file has been written and closed.
                IsItemDirty = false;
            }
            catch (Exception ex)
            {
                if (tsItemTrace.TraceError) Trace.WriteLineIf(tsItemTrace.TraceError, String.Format("cdmItem::SaveMetadata exception raised - {0}", ex.Message));
                throw;
            }
        }

        /// <summary>
        /// returns a unique number
        /// </summary>
        /// <returns></returns>
        public static string GetUniqueNumber()
        {
            string retVal;
            // The lock serializes the read and increment of fileNameCounter, so two calls in the
            // same millisecond still differ in the final counter part.
            lock (p_UniqueName)
            {
                if (tsItemTrace.TraceInfo) Trace.WriteLineIf(tsItemTrace.TraceInfo, "cdmItem::GetUniqueNumber Entering");

                DateTime timeNow = DateTime.Now;
                // The random generator is seeded from the current millisecond, so the random part
                // alone does not guarantee uniqueness; the counter does that within one process.
                Random rnNbr = new Random(timeNow.Millisecond);
                System.Net.IPHostEntry hostBits = System.Net.Dns.GetHostByName(System.Net.Dns.GetHostName());
                // The host's first address, with dots replaced by underscores, makes names
                // distinct across machines sharing a directory.
                string IPString = hostBits.AddressList[0].ToString().Replace('.', '_');
                // The layout is IP_year-month-day_hour, minute, second and millisecond run
                // together without padding, then -random and the counter.
                retVal = String.Format("{0}_{1}-{2}-{3}_{4}{5}{6}{7}-{8}{9}", IPString, timeNow.Year.ToString(), timeNow.Month.ToString(),
                    timeNow.Day.ToString(), timeNow.Hour.ToString(), timeNow.Minute.ToString(), timeNow.Second.ToString(),
                    timeNow.Millisecond.ToString(), rnNbr.Next().ToString(), fileNameCounter);
                fileNameCounter++;
                if (tsItemTrace.TraceVerbose) Trace.WriteLineIf(tsItemTrace.TraceVerbose, String.Format("cdmItem::GetUniqueNumber unique number is {0}", retVal));
            }
            return retVal;
        }

        /// <summary>
        /// function returns a preview of metadata.
        /// </summary>
        /// <param name="fieldIndex">index for the field name that we want a preview of</param>
        /// <returns></returns>
        public string ReturnMetadataPreview(int fieldIndex)
        {
            string retVal;

            // Null is returned until a preview has been fetched.
            if (!MetadataPreviewFetched)
            {
                return null;
            }

            if (p_metadataFields[fieldIndex] is cdmTextMetadata)
            {
                if ("dmaccess" == p_metadataFields[fieldIndex].NickName)
                {
                    // An empty dmaccess value means the collection's permissions apply; any value
                    // means item-level permissions.
                    if (string.IsNullOrEmpty(((cdmTextMetadata)p_metadataFields[fieldIndex]).FieldValuePreview))
                    {
                        retVal = ApplicationStrings.CollectionPermissions;
                    }
                    else
                    {
                        retVal = ApplicationStrings.ItemPermissions;
                    }
                }
                else if ("dmimage" == p_metadataFields[fieldIndex].NickName)
                {
                    retVal = ((cdmTextMetadata)p_metadataFields[fieldIndex]).FieldValuePreview;
                    if (!string.IsNullOrEmpty(retVal))
                    {
                        try
                        {
                            int id = Convert.ToInt32(retVal);
                            // A numeric rights value is shown by its rights name. Any lookup or
                            // conversion failure leaves the raw value.
                            retVal = cdmProfile.Instance.Collection.ImageRights.FindImageRights(id).ImageRightsName;
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                else
                {
                    retVal = ((cdmTextMetadata)p_metadataFields[fieldIndex]).FieldValuePreview;
                }
            }
            else if (p_metadataFields[fieldIndex] is cdmFullTextMetadata)
            {
                retVal = ((cdmFullTextMetadata)p_metadataFields[fieldIndex]).FieldValuePreview;
            }
            else if (p_metadataFields[fieldIndex] is cdmDateMetadata)
            {
                retVal = ((cdmDateMetadata)p_metadataFields[fieldIndex]).ToString();
            }
            else if (p_metadataFields[fieldIndex] is cdmFullResMetadata)
            {
                retVal = ((cdmFullResMetadata)p_metadataFields[fieldIndex]).FieldValue;
            }
            else
            {
                retVal = "";
            }
            return retVal;
        }

        /// <summary>
        /// function returns a preview of metadata.
        /// </summary>
        /// <param name="nick">nickname of field to return metadata preview for</param>
        /// <returns>StringBuilder containing text needed for metadata</returns>
        public string ReturnMetadataPreview(string nick)
        {
            for (int loopcount = 0; loopcount < p_metadataFields.Length; loopcount++)
            {
                if (nick == p_metadataFields[loopcount].NickName)
                {
                    return ReturnMetadataPreview(loopcount);
                }
            }
            throw new ArgumentOutOfRangeException(ErrorMessages.NicknameNoExist, nick);
        }

        /// <summary>
        /// function returns metadata field index by name
        /// </summary>
        /// <param name="fieldIndex">Index into metadata field array to returnn field for.</param>
        /// <returns>StringBuilder object containing concatany of objects field value for metadata field</returns>
        public string ReturnMetadataField(uint fieldIndex)
        {
            string retVal;
            // Null is returned until the full metadata has been fetched.
            if (!MetadataFetched)
            {
                return null;
            }

            if (p_metadataFields.Length <= fieldIndex)
            {
                throw new ArgumentOutOfRangeException(string.Format(ErrorMessages.FieldIndexBeyondMaximum, fieldIndex));
            }

            if (p_metadataFields[fieldIndex] is cdmTextMetadata)
            {
                retVal = ((cdmTextMetadata)p_metadataFields[fieldIndex]).FieldValue;
            }
            else if (p_metadataFields[fieldIndex] is cdmFullTextMetadata)
            {
                retVal = ((cdmFullTextMetadata)p_metadataFields[fieldIndex]).FieldValue;
            }
            else if (p_metadataFields[fieldIndex] is cdmFullResMetadata)
            {
                retVal = ((cdmFullResMetadata)p_metadataFields[fieldIndex]).FieldValue;
            }
            else if (p_metadataFields[fieldIndex] is cdmDateMetadata)
            {
                retVal = ((cdmDateMetadata)p_metadataFields[fieldIndex]).FieldValue;
            }
            else
            {
                retVal = "";
            }
            return retVal;
        }

        /// <summary>
        /// function fetches the title from the server (if not already
        /// available).  After function returns you can check the Title
        /// attribute for the title of this image.
        /// </summary>
        /// <param name="callback">AsyncCallback object that is invoked when function is completed</param>        
        /// <returns>IAsyncResult object containing status of operation</returns>
        public IAsyncResult BeginGetMetadataPreview(AsyncCallback callback, object obj)
        {
            RequestState rs = new RequestState();

            if (MetadataPreviewFetched)
            {
                // The third element records whether the preview was already complete.
                // EndGetMetadataPreview uses it to pick the matching completion.
                object[] tempObject = { obj, this, true};
                rs.Obj = cdmMetadata.MetadataTypes.All;
                rs.Obj2 = tempObject;
               
                AsyncResultNoResult async = new AsyncResultNoResult(callback, rs);
                
               async.SetAsCompleted(null, false);
                return async;
            }
            else
            {
                object[] tempObject = { obj, this, false };
                rs.Obj2 = tempObject;
                // When no preview is available, a full fetch is started instead.
                return BeginGetMetadata(callback, cdmMetadata.MetadataTypes.All, tempObject);
            }
        }
        /// <summary>
        /// helper unction that is used after a BeginGetMetadataPreview to finish processing.  When the 
        /// process is finished, the value can be accessed in the Title property of the item.
        /// </summary>
        /// <param name="asyncParam">AsyncResult containing status of operation</param>
        /// <returns>string array containing preview values of metadata fields</returns>
        public string[] EndGetMetadataPreview(IAsyncResult asyncParam)
        {
            AsyncResultNoResult async = (AsyncResultNoResult)asyncParam;
            RequestState rs = (RequestState)async.AsyncState;
            // An already-complete preview only needs EndInvoke. Otherwise the full fetch must be
            // finished through EndGetMetadata.
            bool realComplete = (bool)((object[])rs.Obj2)[2];
            if (realComplete)
            {
                async.EndInvoke();
            }
            else
            {
                EndGetMetadata(asyncParam);
            }
            string[] retArray;
            int counter = 0;

            retArray = new string[p_metadataFields.Length];
            foreach (cdmMetadata md in p_metadataFields)
            {
                // Only text and full-text fields have preview values; every other field reports
                // "".
                if (p_metadataFields[counter] is cdmTextMetadata)
                {
                    retArray[counter] = ((cdmTextMetadata)p_metadataFields[counter]).FieldValuePreview;
                }
                else if (p_metadataFields[counter] is cdmFullTextMetadata)
                {
                    retArray[counter] = ((cdmFullTextMetadata)p_metadataFields[counter]).FieldValuePreview;
                }
                else
                {
                    retArray[counter] = "";
                }
                counter++;
            }
            return retArray;
        }

        void parseMetadata(string buffer)
        {
            string tempItemName;
            string tempItemContent;
            bool firstRecord = true;

            if (tsItemTrace.TraceVerbose) Trace.WriteLineIf(tsItemTrace.TraceVerbose, @"cdmItem::parseMetadata() Entering");

            if (string.IsNullOrEmpty(buffer))
            {
                throw new ArgumentNullException("buffer");
            }
            
            // The buffer is scrubbed before parsing so the XML reader accepts the server text.
            string scrubbed = CONTENTdmWebAccess.ScrubXml(buffer);

            StringReader oneFile = new StringReader(scrubbed);

            XmlReaderSettings rs = new XmlReaderSettings();

            // Fragment conformance accepts text with more than one top-level element.
            rs.ConformanceLevel = ConformanceLevel.Fragment;
            rs.IgnoreComments = true;
            rs.IgnoreWhitespace = true;

            XmlReader reader = XmlReader.Create(oneFile, rs);
            try
            {
                reader.MoveToContent();
                do
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        tempItemName = reader.Name;
                        switch (tempItemName)
                        {                                
                            case "item":
                                // The first "item" element is treated as a wrapper and skipped;
                                // later "item" elements are stored as fields of that nick.
                                if (!firstRecord)
                                {
                                    tempItemContent = CONTENTdmWebAccess.UnescapeXml(reader.ReadString());
                                    SetMetadata(tempItemName, tempItemContent);
                                }
                                firstRecord = false;
                                break;
                            case RootMetadataXMLTag:
                                firstRecord = false;
                                break;
                            case "dmRecord":
                                // The record number from the response becomes this item's CisoPtr.
                                tempItemContent = reader.ReadString();
                                CisoPtr = tempItemContent;
                                break;
                            case "parent":
                                // The parent value is read to move the reader past it and is not
                                // stored.
                                tempItemContent = reader.ReadString();
                                break;
                            case "xml":
                                if ((!firstRecord) && reader.NodeType != XmlNodeType.EndElement)
                                {
                                    tempItemContent = CONTENTdmWebAccess.UnescapeXml(reader.ReadString());
                                    SetMetadata(tempItemName, tempItemContent);
                                }
                                break;                                
                            default:
                                // Every other element name is taken as a field nick, with its text
                                // unescaped before being stored.
                                tempItemContent = CONTENTdmWebAccess.UnescapeXml(reader.ReadString());
                                SetMetadata(tempItemName, tempItemContent);
                                firstRecord = false;
                                break;
                        }
                    }
                }
                while (reader.Read());
                // This runs after all SetMetadata calls, which had marked the item dirty. A
                // freshly parsed item therefore ends up not dirty.
                MetadataFetched = true;
                // Metadata that came from the server and has no local file is saved once, so later
                // loads come from disk.
                if (string.IsNullOrEmpty(MetadataFileName))
                {
                    SaveMetadata();
                }
            }
            catch (XmlException Xmlex)
            {
                if (tsItemTrace.TraceError) Trace.WriteLineIf(tsItemTrace.TraceError, string.Format("cdmItem::parseMetadata XmlException raised - {0}.",Xmlex.Message));
                throw;
            }
            finally
            {
                oneFile.Close();
                reader.Close();
            }
        }

        /// <summary>
        /// function begins asynchronous fetch of metadata from CONTENTdm.
        /// </summary>
        /// <param name="callback">AsyncCallback object invoked when operation completes</param>
        /// <param name="obj">object passed by user invoking operation that is not used in this context</param>
        /// <returns>IAsyncResult containing status of routine</returns>
        public IAsyncResult BeginGetMetadata(AsyncCallback callback, cdmMetadata.MetadataTypes flags, object obj)
        {
            if (tsItemTrace.TraceVerbose) Trace.WriteLineIf(tsItemTrace.TraceVerbose, "cdmItem::BeginGetMetadata(AsyncCallback) Entering");

            RequestState rs = new RequestState(this);
            AsyncResultNoResult async = new AsyncResultNoResult(callback, rs);
            string metadataCmd;
            cdmServer server;

            // Only one metadata fetch may run per item at a time. While one is running this
            // returns null, so callers must be ready for a null result.
            if (p_fetchingMetadata == true)
            {
                return null;
            }
            // EndGetMetadata clears this flag on both the failure path and the success path.
            p_fetchingMetadata = true;
            rs.Obj = flags;
            rs.Obj2 = obj;

            // A local metadata file always takes precedence over the server, and no server request
            // is built in that case.
            if (File.Exists(MetadataFileName))
            {
                FileStream filestream = new System.IO.FileStream(MetadataFileName, FileMode.Open, FileAccess.Read, FileShare.Read, 1024, FileOptions.Asynchronous);
                rs.StreamResponse = filestream;
                filestream.BeginRead(rs.BufferRead, 0, 1024, new AsyncCallback(ReadTextCallback), async);
                return async;
            }

            /* added this try/catch because #wow64 object would give Exception raised by delegate from Form1:Page_Count_Test_Click", so #wow64 
             * object seems to not be actually an item but thought it was item as per interfaces.cs:272.  want to trap where 
             * these conversion errors are being made */
            try
            {
                if(CisoPtr != null)
                {
                    // The result is discarded. The conversion only checks that CisoPtr is numeric,
                    // so FormatException or OverflowException is raised before any URL is built.
                    Convert.ToInt32(CisoPtr);
                }
            }
            catch (FormatException fe)
            {
                Trace.WriteLineIf(tsItemTrace.TraceError, "Attempting to convert cisoptr to int raised FormatException cisoptr is '" + CisoPtr + "' and exception message is " + fe.Message  + " Stack Trace is " + fe.StackTrace);
                throw;
            }
            catch (OverflowException ofe)
            {
                Trace.WriteLineIf(tsItemTrace.TraceError, "Attempting to convert cisoptr to int raised OverflowException cisoptr is '" + CisoPtr + "' and exception message is " + ofe.Message + " Stack Trace is " + ofe.StackTrace);
                throw;
            }

            server = Collection.server;
            metadataCmd = GetMetadataCall + Collection.CollectionAlias + @"&CISOPTR=" + CisoPtr;
            Uri uri = new Uri(new Uri(Collection.serverURL), metadataCmd);

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            request.Credentials = server.Authentication;
            rs.Request = request;

            // The response is read in 1024-byte chunks by ReadTextCallback, which grows DataBuffer
            // until the stream ends.
            request.BeginGetResponse(new AsyncCallback(GetTextPageCallback), async);
            return async;
        }

        /// <summary>
        /// Function completes asynchronouse call to server to fetch page using HTTP GET and gets back the metadata
        /// returned as XML
        /// </summary>
        /// <param name="async">AsyncResult containing the information about the page to get using HTTP GET</param>
        /// <returns>cdmMetadata[] of metadata fields that are associated with this item</returns>
        public cdmMetadata[] EndGetMetadata(IAsyncResult async)
        {
            AsyncResultNoResult asyncResult = (AsyncResultNoResult)async;
            RequestState rs = (RequestState)async.AsyncState;
            cdmMetadata[] myArray;
            cdmMetadata[] toReturn;
            cdmMetadata.MetadataTypes flags;

            try
            {
                asyncResult.EndInvoke();
            }
            catch (Exception)
            {
                p_fetchingMetadata = false;
                if (tsItemTrace.TraceError) Trace.WriteLineIf(tsItemTrace.TraceError, "cdmItem::EndGetMetadata Exception raised by calling routine.");
                throw;
            }
            finally
            {
                if (rs.Response != null)
                {
                    rs.Response.Close();
                }
                if (rs.StreamResponse != null)
                {
                    rs.StreamResponse.Close();
                }
            }
            string tempString;

            try
            {
                if (null == rs.requestData)
                    throw new ArgumentNullException("rs.requestData");
                if (null == rs.Obj)
                    throw new ArgumentNullException("rs.Obj");
                    
                tempString = rs.requestData.ToString();
                flags = (cdmMetadata.MetadataTypes)rs.Obj;
                parseMetadata(tempString.Trim());
                if (string.IsNullOrEmpty(MetadataFileName))
                {
                    SaveMetadata();
                }
            }
            finally
            {
                p_fetchingMetadata = false;
            }

            myArray = new cdmMetadata[p_metadataFields.Length];
            int loopCount = 0;

            foreach (cdmMetadata md in p_metadataFields)
            {
                // A field is kept when its type flag shares no bit with flags, or when flags is
                // All; with All every field is kept.
                if ((0 == (md.MetadataTypeFlag & flags)) || (cdmMetadata.MetadataTypes.All == flags))
                {
                    assignMetadata(out myArray[loopCount], md);
                    loopCount++;
                }
            }
            toReturn = new cdmMetadata[loopCount];
            // Only the first loopCount slots were filled, so only those are copied into the
            // returned array.
            Array.Copy(myArray, toReturn, toReturn.Length);
            if (tsItemTrace.TraceInfo) Trace.WriteLineIf(tsItemTrace.TraceInfo, "cdmItem::EndGetMetadata() Exiting");
            if (myArray.Length == 0)
            {
                return null;
            }
            if (myArray[0] == null)
            {
                return null;
            }
            return toReturn;
        }


        /// <summary>
        /// routine determines how to copy over cdmMetadata object based on the way it's stored in repository's list
        /// </summary>
        /// <param name="metaDest">destination cdmMetadata object (passed as out)</param>
        /// <param name="metaSrc">source cdmMetadata object (form repository)</param>
        public static void assignMetadata(out cdmMetadata metaDest, cdmMetadata metaSrc)
        {
            if (null == metaSrc)
            {
                throw new ArgumentNullException("metaSrc");
            }
            if (metaSrc is cdmDateMetadata)
            {
                metaDest = (cdmDateMetadata)metaSrc;
            }
            else if (metaSrc is cdmFullTextMetadata)
            {
                metaDest = (cdmFullTextMetadata)metaSrc;
            }
            else if (metaSrc is cdmFullResMetadata)
            {
                metaDest = (cdmFullResMetadata)metaSrc;
            }
            else
            {
                metaDest = (cdmTextMetadata)metaSrc;
            }
        }
        /// <summary>
        /// Function is used to find tags within the metadata for this item, then replace them with the new values
        /// </summary>
        /// <param name="findTerm">Term to find</param>
        /// <param name="replaceTerm">Term to use in place of the term specified in fndTerm</param>
        /// <param name="field">If field name is null, routine will replace the term in any non-admin metadata field,
        /// otherwise it will only replace the term in the metadata field specified.</param>
        /// <returns>number of matches for the term that were replaced.</returns>
        public int FindAndReplaceAll(Regex findTerm, string replaceTerm, cdmMetadata field)
        {
            int retVal;

            retVal = 0;
                 
            if (!MetadataFetched)
            {
                // Full metadata is loaded first so replacements act on complete field values.
                IAsyncResult async = this.BeginGetMetadata(null, cdmMetadata.MetadataTypes.All, null);
                EndGetMetadata(async);
            }

            if (null == field)
            {
                foreach (cdmMetadata md in p_metadataFields)
                {
                    // Without a field argument, only non-admin fields are searched. With one,
                    // fields are matched by nick alone, admin or not.
                    if (!md.Admin)
                    {
                        retVal += findTerm.Matches(md.FieldValue).Count;
                        md.FieldValue = findTerm.Replace(md.FieldValue, replaceTerm);
                    }
                }
            }
            else
            {
                foreach (cdmMetadata md in p_metadataFields)
                {
                    if (md.NickName == field.NickName)
                    {
                        retVal += findTerm.Matches(md.FieldValue).Count;
                        md.FieldValue = findTerm.Replace(md.FieldValue, replaceTerm);
                    }
                }
            }
            return retVal;
        }


        /// <summary>
        /// function used to apply the metadata template creator type fields
        /// </summary>
        /// <param name="defaultTitle"></param>
        /// <param name="srcFile"></param>
        public void ApplyTemplateCreator(string defaultTitle, string srcFile)
        {
            // make sure the source file is a file
            if (string.IsNullOrEmpty(srcFile))
            {
                throw new ArgumentNullException(ErrorMessages.FileNotSpecified);
            }
            if (!File.Exists(srcFile))
            {
                throw new FileNotFoundException(string.Format(ErrorMessages.FileNotFound, srcFile));
            }
            bool haveTitleIssue = true;
            cdmFileType.FileType ftype;
            cdmTemplateCollection collectionTemplate;

            foreach (cdmMetadata md1 in p_metadataFields)
            {
                // Only the first title field is handled. A template title value wins and clears
                // the field so the template can fill it; otherwise defaultTitle is used.
                if (md1.IsTitle)  /* find the title nickname candidate by accessing the metadata fields themselves */
                {
                    ftype = cdmFileType.GetFileType(srcFile);
                    collectionTemplate = cdmProfile.Instance.GetTemplateCollection(ftype);
                    foreach (MetadataTemplates.ITemplateFieldEx cdmTF in collectionTemplate)
                    {
                        if (cdmTF.NickName == md1.NickName && !string.IsNullOrEmpty(cdmTF.FieldValue))
                        {
                            md1.FieldValue = "";
                            haveTitleIssue = false;
                            p_title = cdmTF.FieldValue;
                            break;
                        }
                    }
                    if (haveTitleIssue)
                    {
                        md1.FieldValue = defaultTitle;
                        p_title = defaultTitle;                        
                    }
                    break;
                }
            }
            // The template is then applied without overwriting values already set.
            ApplyTemplateCreator(srcFile);    
        }

        public void ApplyTemplateCreator(string srcFile)
        {
            ApplyTemplateCreator(srcFile, false);
        }

        /// <summary>
        /// function applies the template for the file type of the source file to this item
        /// </summary>
        /// <param name="srcFile">source file whose type selects the template</param>
        /// <param name="overwrite">flag indicating whether existing values should be overwritten</param>
        public void ApplyTemplateCreator(string srcFile, bool overwrite)
        {
            cdmFileType.FileType ft = cdmFileType.GetFileType(srcFile);
            cdmTemplateCollection templates = cdmProfile.Instance.GetTemplateCollection(ft);
            templates.ApplyTemplate(this, srcFile, overwrite);
        }

        /// <summary>
        /// begins fetching or replacing the icon for this item.
        /// </summary>
        /// <param name="callback">AsyncCallback invoked when operation has completed </param>
        /// <param name="obj">FetchIconArg object used to contain the results</param>
        /// <returns></returns>
        public IAsyncResult BeginReturnIcon(AsyncCallback callback, object obj)
        {
            if (tsItemTrace.TraceInfo) Trace.WriteLineIf(tsItemTrace.TraceInfo, String.Format("cdmItem::BeginReturnIcon Entering Fetching icon for {0}", Title));
            string icon;
            cdmServer server;
            IAsyncResult iar = null;
            RequestState rs = new RequestState();
            AsyncResultNoResult asyncTest = new AsyncResultNoResult(callback, rs);
            rs.Obj = obj;
            rs.Obj2 = this;

            // A second request while an icon fetch is running gets null rather than a second
            // request.
            if (p_fetchingIcon)
            {
                if (tsItemTrace.TraceVerbose) Trace.WriteLineIf(tsItemTrace.TraceVerbose, "cdmItem::BeginReturnIcon currently fetching icon so just exit");
                return null;
            }

            p_fetchingIcon = true;
            try
            {
                // The collection cache is tried first. Any exception from it is treated as a cache
                // miss, and the code falls through to the local file or the server.
                iar = Collection.Cache.BeginReadIcon(callback, this, obj);
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(tsItemTrace.TraceWarning, string.Format("cdmItem::BeginReturnIcon Exception trying to start read item from cache - {0}", e.Message));
                iar = null;
            }
            if (iar != null)
            {
                if (tsItemTrace.TraceVerbose) Trace.WriteLineIf(tsItemTrace.TraceVerbose, "cdmItem::BeginReturnIcon Icon is cached, so fetching it from there");
                return iar;
            }
            if (File.Exists(IconFileName))
            {
                if (tsItemTrace.TraceVerbose) Trace.WriteLineIf(tsItemTrace.TraceVerbose, "cdmItem::BeginReturnIcon icon is stored locally");
                FileStream fs2 = new FileStream(IconFileName, FileMode.Open, FileAccess.Read, FileShare.Read, 1024, FileOptions.Asynchronous);
                // The buffer is sized to the whole icon file, so ReadBinaryCallback can fill it in
                // one or more reads.
                byte[] data2 = new byte[fs2.Length];
                rs.StreamResponse = fs2;
                rs.DataBufferSize = 0;
                rs.DataBuffer = data2;
                fs2.BeginRead(data2, 0, data2.Length, new System.AsyncCallback(ReadBinaryCallback), asyncTest);
                return asyncTest;
            }
            if (tsItemTrace.TraceVerbose) Trace.WriteLineIf(tsItemTrace.TraceVerbose, "cdmItem::BeginReturnIcon fetch icon from server");
            server = Collection.server;
            double serverVersion;
            try
            {
                // Only the first three characters are parsed; for example, "5.4.1" gives 5.4. Any
                // parse failure falls back to 5.0, which selects the older thumbnail path.
                serverVersion = Convert.ToDouble(server.Version.Substring(0, 3));
            }
            catch (Exception)
            {
                serverVersion = 5.0;
            }
            // Servers at 5.3 or later use the admin thumbnail path; earlier versions use the
            // public one.
            if (5.3 <= serverVersion)
            {
                icon = @"cgi-bin/admin/thumbnail.exe?CISOROOT=" + Collection.CollectionAlias + @"&CISOPTR=" + CisoPtr;
            }
            else
            {
                icon = @"cgi-bin/thumbnail.exe?CISOROOT=" + Collection.CollectionAlias + @"&CISOPTR=" + CisoPtr;
            }
            Uri uri = new Uri(new Uri(Collection.serverURL), icon);
            if (tsItemTrace.TraceVerbose) Trace.WriteLineIf(tsItemTrace.TraceVerbose, String.Format("cdmItem::BeginReturnIcon fetch icon from url {0}", uri.ToString()));
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
                request.Credentials = server.Authentication;
                rs.Request = request;
                rs.Obj = obj; // have to put it in here because BeginGetMetaData uses obj as it's param
                rs.Obj2 = this;
                request.BeginGetResponse(new AsyncCallback(GetBinaryPageCallback), asyncTest);
                return asyncTest;
            }
            catch (WebException webex)
            {
                if (tsItemTrace.TraceError)
                {
                    Trace.WriteLineIf(tsItemTrace.TraceError, "cdmItem::beginReturnIcon WebException Raised: " + webex.Message + " Status: " + webex.Status.ToString());
                }
                throw;
            }
            catch (Exception ex)
            {
                if (tsItemTrace.TraceError)
                {
                    Trace.WriteLineIf(tsItemTrace.TraceError, "cdmItem::beginReturnIcon Exception Raised: " + ex.Message);
                }
                throw;
            }
        }
        /// <summary>
        /// Finishes fetching icon for this item.
        /// </summary>
        /// <param name="asyncParam">AsyncResult containing result of operation</param>
        /// <returns>Image containing icon</returns>
        public Image EndReturnIcon(IAsyncResult asyncParam)
        {
            if (asyncParam == null)
            {
                throw new ArgumentNullException("async");
            }
            AsyncResultNoResult async = (AsyncResultNoResult)asyncParam;
            RequestState rs = (RequestState)async.AsyncState;
            Stream stream = rs.StreamResponse;
            try
            {
                async.EndInvoke();
                // The source decides how the image is built: the cache, a local file stream, or a
                // downloaded byte buffer.
                if (rs.Cached)
                {
                    IconImage = Collection.Cache.EndReadIcon(async);
                }
                else if (stream is System.IO.FileStream)
                {
                    // The image is copied, because an image read from a stream needs that stream
                    // open for its whole life, and the stream is closed below.
                    using (Image loaded = Image.FromStream(stream))
                    {
                        IconImage = new Bitmap(loaded);
                    }
                }
                else
                {
                    // Icons downloaded from the server are written to the cache as "icon" +
                    // CisoPtr + ".jpg".
                    string localFileName = "icon" + CisoPtr + ".jpg";
                    IconImage = Image.FromStream(new System.IO.MemoryStream(rs.DataBuffer));
                    Collection.Cache.WriteToCache(localFileName, rs.DataBuffer);
                }              
            }
            finally
            {
                if (rs.StreamResponse != null)
                {
                    rs.StreamResponse.Close();
                }
                if (rs.Response != null)
                {
                    rs.Response.Close();
                }
                // These run in finally, so a failed decode still clears the in-progress flag and
                // marks the icon as fetched.
                p_fetchingIcon = false;
                IconFetched = true;
            }
            return IconImage;
        }
        /// <summary>
        /// helper callback function to read binary data from destination server
        /// </summary>
        /// <param name="asyncParam">async result from function we need to async</param>
        protected virtual void GetBinaryPageCallback(IAsyncResult asyncParam)
        {
            if (asyncParam == null)
            {
                if (tsItemTrace.TraceError) Trace.WriteLineIf(tsItemTrace.TraceError, "cdmItem::GetBinaryPageCallback parameter async passed as null");
                throw new ArgumentNullException("asyncParam");
            }
            AsyncResultNoResult async = (AsyncResultNoResult)asyncParam.AsyncState;
            RequestState readItemState = (RequestState)async.AsyncState;
            try
            {
                WebRequest myWebRequest1 = readItemState.Request;
                readItemState.Response = myWebRequest1.EndGetResponse(asyncParam);
                Stream streamResponse = readItemState.Response.GetResponseStream();
                // The buffer is sized from ContentLength, so a response of unknown length (-1)
                // cannot be read by this path.
                if (-1 == readItemState.Response.ContentLength)
                {
                    throw new ApplicationException(String.Format(ErrorMessages.BinaryPageCanNotReceive, readItemState.Request.RequestUri.ToString()));
                }
                readItemState.DataBuffer = new Byte[readItemState.Response.ContentLength];
                readItemState.DataBufferSize = 0;
                readItemState.StreamResponse = streamResponse;
                streamResponse.BeginRead(readItemState.DataBuffer, 0, readItemState.DataBuffer.Length, new AsyncCallback(ReadBinaryCallback),async);
            }
            catch (Exception e)
            {
                if (tsItemTrace.TraceError)
                {
                    if (e is System.Net.WebException)
                    {
                        Trace.WriteLine("cdmItem::GetBinaryPageCallback WebException Raised: " + e.Message + " Status: " + ((System.Net.WebException)e).Status);
                    }
                    else
                    {
                        Trace.WriteLine("cdmItem::GetBinaryPageCallback Exception Raised: " + e.Message);
                    }
                }
                async.SetAsCompleted(e, false);
            }
        }

        /// <summary>
        /// helper callback function to read binary data from destination server
        /// </summary>
        /// <param name="asyncParam">async result from function we need to async</param>
        protected virtual void ReadBinaryCallback(IAsyncResult asyncParam)
        {
            AsyncResultNoResult async = (AsyncResultNoResult)asyncParam.AsyncState;
            RequestState readItemState = (RequestState)async.AsyncState;
            try
            {
                Stream responseStream = readItemState.StreamResponse;
                int read = readItemState.StreamResponse.EndRead(asyncParam);
                if (read > 0)
                {                    
                    readItemState.DataBufferSize += read;
                    // Each read continues at the current offset into the remaining space. Once the
                    // buffer is full, the next read asks for 0 bytes, returns 0 and completes the
                    // operation.
                    responseStream.BeginRead(readItemState.DataBuffer, readItemState.DataBufferSize, readItemState.DataBuffer.Length - readItemState.DataBufferSize, new AsyncCallback(ReadBinaryCallback), async);
                }
                else
                {                    
                    async.SetAsCompleted(null, false);
                }
            }
            catch (Exception e)
            {
                if (tsItemTrace.TraceError)
                {
                    if (e is System.Net.WebException)
                    {
                        Trace.WriteLine("cdmItem::ReadBinaryCallback WebException Raised: " + e.Message + " Status: " + ((System.Net.WebException)e).Status);
                    }
                    else
                    {
                        Trace.WriteLine("cdmItem::ReadBinaryCallback Exception Raised: " + e.Message);
                    }
                }
                async.SetAsCompleted(e, false);
            }
        }

        /// <summary>
        /// helper callback from BeginGetContentPage
        /// </summary>
        /// <param name="async">AsyncResult object containing return status of operation</param>
        protected void GetTextPageCallback(IAsyncResult async)
        {
            AsyncResultNoResult asyncResult = (AsyncResultNoResult)async.AsyncState;
            RequestState GetMetadataState = (RequestState)asyncResult.AsyncState;
            try
            {
                WebRequest myWebRequest1 = GetMetadataState.Request;
                GetMetadataState.Response = myWebRequest1.EndGetResponse(async);
                CONTENTdmWebAccess.CheckResponse((HttpWebResponse)GetMetadataState.Response);
                Stream streamResponse = GetMetadataState.Response.GetResponseStream();
                GetMetadataState.DataBufferSize = 0;
                GetMetadataState.StreamResponse = streamResponse;
                streamResponse.BeginRead(GetMetadataState.BufferRead, 0, 1024, new AsyncCallback(ReadTextCallback), asyncResult);
            }
            catch (Exception e)
            {
                if (tsItemTrace.TraceError)
                {
                    if (e is System.Net.WebException)
                    {
                        Trace.WriteLine("cdmItem::GetTextPageCallback WebException Raised: " + e.Message + " Status: " + ((System.Net.WebException)e).Status);
                    }
                    else
                    {
                        Trace.WriteLine("cdmItem::GetTextPageCallback Exception Raised: " + e.Message);
                    }
                }
                asyncResult.SetAsCompleted(e, false);
            }
        }

        /// <summary>
        /// helper routine to use when BeginGetContentPage gets the response
        /// </summary>
        /// <param name="asyncResult">AsyncResult containing status of operation</param>
        protected void ReadTextCallback(IAsyncResult asyncResult)
        {
            AsyncResultNoResult async = (AsyncResultNoResult)asyncResult.AsyncState;
            RequestState rs = (RequestState)async.AsyncState;
            try
            {
                Stream responseStream = rs.StreamResponse;
                int read = responseStream.EndRead(asyncResult);
                if (read > 0)
                {
                    // The buffer grows by exactly the bytes just read. For example, after reads of
                    // 1024 and 300 bytes, DataBuffer holds 1324 bytes and DataBufferSize is 1324.
                    if (0 < rs.DataBufferSize)
                    {
                        byte[] temp = rs.DataBuffer;
                        rs.DataBuffer = new byte[rs.DataBufferSize + read];
                        Array.Copy(temp, rs.DataBuffer, rs.DataBufferSize);
                    }
                    else
                    {
                        rs.DataBuffer = new byte[read];
                    }
                    Array.Copy(rs.BufferRead, 0, rs.DataBuffer, rs.DataBufferSize, read);
                    rs.DataBufferSize += read;
                    responseStream.BeginRead(rs.BufferRead, 0, 1024, new AsyncCallback(ReadTextCallback), async);
                }
                else
                {
                    // The text is decoded as UTF-8 only once the stream reports 0 bytes, so
                    // multi-byte characters split across chunks are decoded whole.
                    // A saved document starts with the UTF-8 byte order mark, which Trim() no
                    // longer removes on .NET 4, so it is dropped here.
                    rs.requestData = new StringBuilder(Encoding.UTF8.GetString(rs.DataBuffer, 0, rs.DataBufferSize).TrimStart('\uFEFF'));
                    async.SetAsCompleted(null, false);
                }
            }
            catch (Exception e)
            {
                if (tsItemTrace.TraceError)
                {
                    if (e is System.Net.WebException)
                    {
                        Trace.WriteLine("cdmItem::ReadTextCallback WebException Raised: " + e.Message + " Status: " + ((System.Net.WebException)e).Status);
                    }
                    else
                    {
                        Trace.WriteLine("cdmItem::ReadTextCallback Exception Raised: " + e.Message);
                    }
                }
                async.SetAsCompleted(e, false);
            }
        }

        /// <summary>
        /// Overrides default behavior of ToString(). This allow the situation where its a page of
        /// a compound object display the proper page title.
        /// </summary>
        /// <returns>Title of this object</returns>
        public override string ToString()
        {
            if (p_cmpdParent != null)
            {
                return p_pageTitle;
            }
            else
            {
                return ReturnTitle();
            }
        }

        /// <summary>
        /// Deletes the files associated with this item.
        /// </summary>
        public virtual void Delete()
        {
            // An IO or access error stops deletion partway, and the remaining file names then stay
            // as they were.
            try
            {
                if (!string.IsNullOrEmpty(ObjectFileName))
                {
                    File.Delete(ObjectFileName);
                }
                if (!string.IsNullOrEmpty(MetadataFileName))
                {
                    File.Delete(MetadataFileName);
                }
                if (!string.IsNullOrEmpty(IconFileName))
                {
                    File.Delete(IconFileName);
                }
                if (IconImage != null)
                {
                    IconImage.Dispose();
                }
                // Empty is assigned, which the IconFileName setter accepts without an existence
                // check.
                IconFileName = "";
                ObjectFileName = "";
                MetadataFetched = false;
                MetadataFileName = "";
            }
            catch (IOException ioex)
            {
                Trace.WriteLineIf(tsItemTrace.TraceWarning, string.Format("cdmItem::Delete  Unable to delete item IOException - {0}", ioex.Message));
            }
            catch (UnauthorizedAccessException uaex)
            {
                Trace.WriteLineIf(tsItemTrace.TraceWarning, string.Format("cdmItem::Delete  Unable to delete item UnauthorizedAccessException - {0}", uaex.Message));
            }
            IconImage = null;
        }

        static object p_LockBeginCreate = new object();
        static object p_LockEndCreate = new object();

        /// <summary>
        /// This function creates a new item object.
        /// </summary>
        /// <param name="fileToImport">FIle to import</param>
        /// <param name="coll">Collection that object should belong to</param>
        /// <param name="destinationDirectory">location to save item on local system</param>
        /// <param name="archiveItem">flag indicating whether full resolution file should be archived</param>
        /// <param name="decorate">apply decorate template in applicable</param>
        /// <returns>IAsyncResult item corresponding to request</returns>
        public static IAsyncResult BeginCreateNewItem(AsyncCallback callback, string fileToImport, cdmCollection coll, string destinationDirectory, bool archiveItem, bool decorate, Object obj)
        {
            if (tsItemTrace.TraceInfo) Trace.WriteLineIf(tsItemTrace.TraceInfo, "cdmItem::BeginCreateNewItem Enter");
            // The lock serializes argument checks and queueing only. The actual work runs later on
            // a thread-pool thread in CreateItemProc.
            lock (p_LockBeginCreate)
            {
            if (string.IsNullOrEmpty(fileToImport))
            {
                throw new ArgumentNullException(ErrorMessages.FileNotSpecified);
            }
            if (!File.Exists(fileToImport))
            {
                throw new FileNotFoundException(string.Format(ErrorMessages.FileNotFound, fileToImport));
            }
            if (!Directory.Exists(destinationDirectory))
            {
                throw new DirectoryNotFoundException(string.Format(ErrorMessages.DirectoryNotFound, destinationDirectory));
            }

            if (tsItemTrace.TraceVerbose) Trace.WriteLineIf(tsItemTrace.TraceVerbose, String.Format("cdmItem::BeginCreateNewImage fileToImport={0}", fileToImport));
            if (tsItemTrace.TraceVerbose) Trace.WriteLineIf(tsItemTrace.TraceVerbose, String.Format("cdmItem::BeginCreateNewImage archiveItem={0}", archiveItem)); 
            if (tsItemTrace.TraceVerbose) Trace.WriteLineIf(tsItemTrace.TraceVerbose, String.Format("cdmItem::BeginCreateNewImage destinationDirectory={0}", destinationDirectory)); 
            if (tsItemTrace.TraceVerbose) Trace.WriteLineIf(tsItemTrace.TraceVerbose, String.Format("cdmItem::BeginCreateNewImage decorate={0}", decorate));

            RequestState requestState = new RequestState();
            Object[] tempArgs = { fileToImport, obj, archiveItem, destinationDirectory, decorate };

            requestState.Obj = tempArgs;
            requestState.Obj2 = null;
            // A fresh item is created for each request, and CreateItemProc fills it in and returns
            // it through the async result.
            cdmItem instanceItem = new cdmItem(coll);
            AsyncResult<cdmItem> async = new AsyncResult<cdmItem>(callback, requestState);

            ThreadPool.QueueUserWorkItem(instanceItem.CreateItemProc, async);
            return async;
            }
        }

        public static IAsyncResult BeginCreateNewItem(AsyncCallback callback, string fileToImport, cdmCollection coll, string metaFile, string destinationDirectory, bool archiveItem, bool decorate, Object obj)
        {
            if (tsItemTrace.TraceInfo) Trace.WriteLineIf(tsItemTrace.TraceInfo, "cdmItem::BeginCreateNewItem Enter");
            lock (p_LockBeginCreate)
            {
                if (callback == null)
                {
                    throw new ArgumentNullException("callback");
                }
                if (string.IsNullOrEmpty(fileToImport))
                {
                    throw new ArgumentNullException("fileToImport");
                }
                if (!File.Exists(fileToImport))
                {
                    throw new FileNotFoundException(string.Format(ErrorMessages.FileNotFound, fileToImport));
                }
                if (!Directory.Exists(destinationDirectory))
                {
                    throw new DirectoryNotFoundException(string.Format(ErrorMessages.DirectoryNotFound, destinationDirectory));
                }

                if (tsItemTrace.TraceVerbose) Trace.WriteLineIf(tsItemTrace.TraceVerbose, String.Format("cdmItem::BeginCreateNewImage fileToImport={0}", fileToImport));
                if (tsItemTrace.TraceVerbose) Trace.WriteLineIf(tsItemTrace.TraceVerbose, String.Format("cdmItem::BeginCreateNewImage archiveItem={0}", archiveItem));
                if (tsItemTrace.TraceVerbose) Trace.WriteLineIf(tsItemTrace.TraceVerbose, String.Format("cdmItem::BeginCreateNewImage destinationDirectory={0}", destinationDirectory));
                if (tsItemTrace.TraceVerbose) Trace.WriteLineIf(tsItemTrace.TraceVerbose, String.Format("cdmItem::BeginCreateNewImage decorate={0}", decorate));
                if (tsItemTrace.TraceVerbose) Trace.WriteLineIf(tsItemTrace.TraceVerbose, String.Format("cdmItem::BeginCreateNewImage metaFile={0}", metaFile));


                RequestState requestState = new RequestState();
                Object[] tempArgs = { fileToImport, obj, archiveItem, destinationDirectory, decorate, metaFile };
                requestState.Obj = tempArgs;
                cdmItem instanceItem = new cdmItem(coll);
                AsyncResult<cdmItem> async = new AsyncResult<cdmItem>(callback, requestState);

                ThreadPool.QueueUserWorkItem(instanceItem.CreateItemProc, async);
                return async;
            }
        }

        /// <summary>
        /// function must be called to finish initialization of instance of cdmItem
        /// </summary>
        /// <param name="async">IAsyncResult from BeginCreateItem</param>
        /// <returns></returns>
        public static cdmItem EndCreateItem(IAsyncResult async)
        {
            // The lock serializes completion. EndInvoke rethrows any exception recorded by
            // CreateItemProc.
            lock (p_LockEndCreate)
            {
                AsyncResult<cdmItem> temp = (AsyncResult<cdmItem>)async;
                cdmItem retVal = temp.EndInvoke();
                return retVal;
            }
        }

        private void CreateItemProc(object record)
        {
            string destinationFile;
            string destinationIcon;
            string destinationMetaData=null;
            string imageFileNameTemp;
            string imageNameActual;
            bool archiveItem;
            string destinationDirectory;
            bool decorateItem;
            bool thumbnailGenerated;
            if (tsItemTrace.TraceInfo) Trace.WriteLineIf(tsItemTrace.TraceInfo, "cdmItem::CreateItemProc Enter");
            AsyncResult<cdmItem> async = (AsyncResult<cdmItem>)record;
            RequestState rs = (RequestState)async.AsyncState;
            cdmItem instanceObject = this;
            Object[] objArray = (object[])rs.Obj;
            try
            {
                imageNameActual = (string)objArray[0];
                if (!File.Exists(imageNameActual))
                {
                    throw new FileNotFoundException(String.Format(ErrorMessages.FileNotFound, imageNameActual), imageNameActual);
                }
                archiveItem = (bool)objArray[2];
                destinationDirectory = (string)objArray[3];
                decorateItem = (bool)objArray[4];
                // A six-entry argument array means the overload taking a metadata file was used,
                // and that file must exist.
                if (objArray.Length == 6)
                {
                    destinationMetaData = (string)objArray[5];
                    if (!File.Exists(destinationMetaData))
                    {
                        throw new FileNotFoundException(string.Format(ErrorMessages.FileNotFound, destinationMetaData), destinationMetaData);
                    }
                }
            // With decorate set, the copy gets a generated unique name. Otherwise the source file
            // name is kept, and File.Copy fails if that name is already in the destination.
            if (decorateItem)
            {
                imageFileNameTemp = String.Format("{0}{1}", GetUniqueNumber(), Path.GetExtension(imageNameActual));
                destinationFile = Path.Combine(destinationDirectory, imageFileNameTemp);
                    // The name is regenerated until no file of that name exists. The short sleep
                    // lets the clock move so the time part changes.
                    while (File.Exists(destinationFile))
                    {
                        Thread.Sleep(10);
                        imageFileNameTemp = Path.Combine(cdmProfile.Instance.ProfileLocation, GetUniqueNumber());
                        destinationFile = Path.Combine(destinationDirectory, imageFileNameTemp);
                    }
                }
                else
                {
                    imageFileNameTemp = Path.GetFileName(imageNameActual);
                    destinationFile = Path.Combine(destinationDirectory, imageFileNameTemp);
                }
                if (tsItemTrace.TraceVerbose) Trace.WriteLineIf(tsItemTrace.TraceVerbose, String.Format("cdmItem::CreateItemProc Copy file to destination directory-{0}", destinationFile));
                // No copy is made when the source already sits at the destination path.
                if (imageNameActual != destinationFile)
                {
                    File.Copy(imageNameActual, destinationFile);
                }
                instanceObject.ObjectFileName = destinationFile;
                // The read-only bit is cleared so the copied object can later be overwritten or
                // deleted. An access failure here is ignored.
                try  /* downloaded files inherit read-only permission from website, so we need to unset it; we shouldn't be working with any system files here */
                {
                    UnSetReadOnlyAttribute(instanceObject.ObjectFileName); 
                }
                catch (UnauthorizedAccessException) { }
                // The icon is named "icon" + the object's base name + ".jpg", beside the object.
                // For example, object "abc.tif" gets icon "iconabc.jpg".
                destinationIcon = Path.Combine(destinationDirectory, "icon" + Path.GetFileNameWithoutExtension(destinationFile) + ".jpg");
                if (tsItemTrace.TraceVerbose) Trace.WriteLineIf(tsItemTrace.TraceVerbose, String.Format("cdmItem::CreateItemProc generate thumbnail destination icon-{0}", destinationIcon));
                // The thumbnail is made from the original source file, not the copy.
                cdmThumbnailCreator.GenerateThumbnail(imageNameActual, destinationIcon, out thumbnailGenerated);
                if (!thumbnailGenerated)
                {
                    if (tsItemTrace.TraceVerbose) Trace.WriteLineIf(tsItemTrace.TraceVerbose, String.Format("cdmItem::CreateItemProc Warning thumbnail not generated", ""));
                    // A missing thumbnail is reported as a warning and the item is still created.
                    rs.Warnings.Add(string.Format(ErrorMessages.WarningNoGenerateThumbnail, Path.GetFileName(imageNameActual)));
                    // IconFileName throws FileNotFoundException for a non-empty path that does not
                    // exist, so the item is left without an icon.
                    destinationIcon = string.Empty;
            }
            instanceObject.IconFileName = destinationIcon;
            
            if (tsItemTrace.TraceVerbose) Trace.WriteLineIf(tsItemTrace.TraceVerbose, String.Format("cdmItem::CreateItemProc Create metadata", ""));
            
            // When a metadata file was given, it is loaded first and the template is applied
            // afterwards without overwriting.
            if (destinationMetaData != null)  /* gather the metadata from an actual file; all metadata field group combinations */
            {
                if (tsItemTrace.TraceVerbose) Trace.WriteLineIf(tsItemTrace.TraceVerbose, String.Format("cdmItem::CreateItemProc creating metadatafile from metaFile {0}", destinationMetaData));
                MetadataFileName = destinationMetaData;
                IAsyncResult iar = BeginGetMetadata(null, cdmMetadata.MetadataTypes.All, null);
                try
                {
                    EndGetMetadata(iar);
                }
                catch (XmlException xe)
                {
                    throw new XmlException(string.Format(ErrorMessages.ImportXMLException, Path.GetFileName(destinationMetaData), xe.Message));
                }
                instanceObject.ApplyTemplateCreator(imageNameActual);
            }
            else /* build it on the fly; let CreateFullTextMetadata see blank field and attempt the bulk loader txt operation */
            {
                if (tsItemTrace.TraceVerbose) Trace.WriteLineIf(tsItemTrace.TraceVerbose, String.Format("cdmItem::CreateItemProc creating metadatafile", ""));
                // Without a metadata file, the source file's base name is the default title when
                // the template supplies none.
                instanceObject.ApplyTemplateCreator(Path.GetFileNameWithoutExtension(imageNameActual), imageNameActual);
            }
            // The name is set only after loading and applying the template, so SaveMetadata writes
            // the result beside the object as <base>.desc rather than back into the imported file.
            instanceObject.MetadataFileName = Path.Combine(destinationDirectory, Path.GetFileNameWithoutExtension(destinationFile) + ".desc");
            if (archiveItem)
            {
                // Archiving copies the full-resolution source to staging and records the returned
                // value in the full-resolution field.
                instanceObject.FullResolutionField.FieldValue = cdmArchiveFileManager.CopyFullResToStaging(imageNameActual);
            }
            instanceObject.SaveMetadata();
            async.SetAsCompleted(instanceObject, false);
            }
            catch (IOException e)
            {
                Trace.WriteLineIf(tsItemTrace.TraceError, "cdmItem::CreateItemProc Exception raised " + e.Message);
                Trace.WriteLineIf(tsItemTrace.TraceError, e.StackTrace);
                IOException e2 = new IOException(String.Format(ErrorMessages.ImportIOException, e.Message));
                async.SetAsCompleted(e2, false);
            }
            catch (Exception e)
            {
                async.SetAsCompleted(e, false);
            }
        }

        /// <summary>
        /// this function unsets the readonly attribute for a file
        /// </summary>
        /// <param name="file">file to turn off read-only attribute</param>
        public static void UnSetReadOnlyAttribute(string file)
        {
            if (string.IsNullOrEmpty(file))
            {
                throw new ArgumentNullException(ErrorMessages.FileNotSpecified);
            }
            if (!File.Exists(file))
            {
                throw new FileNotFoundException(string.Format(ErrorMessages.FileNotFound, file));
            }
            FileAttributes attr = File.GetAttributes(file);
            // Only the read-only bit is cleared; all other attributes are kept.
            File.SetAttributes(file, attr & ~FileAttributes.ReadOnly);    
        }

        /// <summary>
        /// function returns the ItemType object assigned to a specific string value.
        /// </summary>
        /// <param name="extParam">string value that we need to return ItemType object for.</param>
        /// <returns>ItemType object corresponding to enum</returns>
        public static ItemType AssignItemType(String extParam)
        {
            // Dots are trimmed from both ends and the comparison is case-sensitive; GetItemType
            // lowercases the name before calling this.
            string ext = extParam.Trim(new char[] { '.' });

            switch (ext)
            {
                case @"jpg":
                case @"jpeg":
                case @"tif":
                case @"tiff":
                case @"gif":
                case @"jp2":
                case @"png":
                    return ItemType.Image;
                case @"cpd":
                    return ItemType.Compound;
                case @"mpg":
                case @"mpeg":
                case @"mov":
                // Movie extensions are grouped with URL items, not with Video.
                case @"url":
                    return ItemType.URL;
                case @"avi":
                    return ItemType.Video;
                case @"pdf":
                    return ItemType.Text;
                default:
                    return ItemType.DontCare;
            }
        }
        /// <summary>
        /// function returns the object type based off of the source filename (not
        /// actual filename)
        /// </summary>
        /// <param name="filename">file name that we need to get the type for.</param>
        /// <returns></returns>
        public static ItemType GetItemType(string filename)
        {
            string ext;
            
            // for composite types which imagename might be null.
            if (filename == null)
            {
                // A null file name is treated as an image.
                return ItemType.Image;
            }

            ext = System.IO.Path.GetExtension(filename.ToLower());
            return AssignItemType(ext);
        }
        /// <summary>
        /// function checks whether the file provided is a URL that contains "about:blank."
        /// </summary>
        /// <param name="filename">file name that we need to get the type for.</param>
        /// <returns></returns>
        public static bool IsItemNullItem(string filename)
        {
            if (string.IsNullOrEmpty(filename))
            {
                throw new ArgumentNullException(ErrorMessages.FileNotSpecified);
            }
            if (!File.Exists(filename))
            {
                throw new FileNotFoundException(ErrorMessages.FileNotFound, filename);
            }

            string ext = System.IO.Path.GetExtension(filename.ToLower());
            ItemType type = AssignItemType(ext);
            if (ItemType.URL == type)
            {
                string s = System.IO.File.ReadAllText(filename);
                // Any occurrence of "about:blank" in the file's text marks it as a blank URL item.
                if (-1 != s.IndexOf("about:blank") )
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// helper function which is used to parse the bounding box from the format that it's provided in.
        /// </summary>
        /// <param name="s">string containing the format of the text box we need to parse</param>
        /// <returns></returns>
        protected static System.Drawing.Rectangle parseBoundingBox(string s)
        {
            int start;
            int end;
            System.Drawing.Rectangle rectRet;
            rectRet = new Rectangle();
            start = 0;
            // The expected format is "X:Y:W:H"; for example, "10:20:300:40" gives X=10, Y=20,
            // Width=300, Height=40. A missing colon makes IndexOf return -1, and Substring then
            // throws.
            end = s.IndexOf(@":", start);
            rectRet.X = Convert.ToInt32(s.Substring(start, end - start));
            start = end + 1;

            end = s.IndexOf(@":", start);
            rectRet.Y = Convert.ToInt32(s.Substring(start, end - start));
            start = end + 1;

            end = s.IndexOf(@":", start);
            rectRet.Width = Convert.ToInt32(s.Substring(start, end - start));
            start = end + 1;

            end = s.Length;
            rectRet.Height = Convert.ToInt32(s.Substring(start, end - start));
            return rectRet;
        }
        
    }
}
