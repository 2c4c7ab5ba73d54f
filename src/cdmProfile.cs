/*
 * Holds one user's working profile for a collection on a server: its settings, its local and
 * upload data sets, its metadata template tree, and the helpers for archive files, thumbnails,
 * image rights and PDF settings. A profile is created from a template XML file or from defaults,
 * opened by deserializing a saved profile file, or imported from an exported folder; creating and
 * opening both make it the static Instance and record it with its collection. Creating starts
 * server downloads that finish in callbacks, several of which set the loaded flags that
 * ProjectLoaded combines, while opening rebuilds most parts from local files. Callback failures
 * are traced and passed as messages to ProfileFailedToOpenEvent subscribers. Saving serializes the
 * public settings back into the profile file, whose stream stays open from load or first save
 * until Dispose.
 */
namespace SOLRINOR {
  using System;
  using System.Data;
  using System.Drawing;
  using System.Diagnostics;
  using System.Text;
  using System.Globalization;
  using System.Xml;
  using System.Xml.Serialization;
  using System.Web;
  using System.Security;
  using System.Windows.Forms;
  using System.Threading;
  using System.Net;
  using System.IO;
  using System.Xml.XPath;

  using CONTENTdm.Interfaces;

  using Common;

  using dmUploadManager;
  using MetadataTemplates;
  using OCLC.PDFWrapper;

  /// <summary>
  /// The profile file is written and read with XmlSerializer, so its content is the public
  /// read/write properties not marked XmlIgnore; collaborators such as Collection, Templates and
  /// ThumbnailMapper are not saved and are rebuilt by InitializeOpenProfile after deserialization.
  /// </summary>
  public class cdmProfile : IDisposable {
    /// <summary>
    /// Trace switch named tsProfile; its level decides which of the Trace.WriteLineIf calls in this
    /// class produce output.
    /// </summary>
    static private TraceSwitch tsProfile = new TraceSwitch("tsProfile", "Trace for cdmProfile");

    /// <summary>
    /// One saved query kept in the SavedSearches array; a slot whose Name is null or empty counts
    /// as free to AddSavedSearch.
    /// </summary>
    public struct SavedSearch {
      public string Name;
      public string[] SearchStrings;
      public uint ResultsPerPage;
      public int SearchType;

      /// <summary>
      /// Returns only the name, so controls that show items through ToString list saved searches by
      /// name.
      /// </summary>
      public override string ToString() {
        return Name;
      }
    }

    /// <summary>
    /// Composite format where {0} is the server URL and {1} the collection alias; the URL is joined
    /// to the path with no separator added, so it has to end in a slash.
    /// </summary>
    private const string FetchPDFSettingsURL = "{0}dmscripts/admin/pdf.php?CISOROOT={1}";
    /// <summary>
    /// Default for CollectionMaxBatchSearch, applied by the constructor that takes a collection.
    /// </summary>
    private const int DefaultCollectionMaxBatchQuerySize = 1000;
    /// <summary>
    /// Default for CollectionMaxBatchLocal, applied by the same constructor.
    /// </summary>
    private const int DefaultCollectionMaxBatchLocalSize = 5000;
    private const int DefaultSearchableHighlightColor = 0xFF0000; //blue for whatever reason in COM it was FF0000
    private const int DefaultNumberOfCharactersInPreview = 256;
    /// <summary>
    /// Name of the small XML file that Export writes next to the exported profile and that the
    /// import methods read to learn the server, collection and profile name.
    /// </summary>
    private const string ExportFileInformationFileName = "ExportFileInfo.xml";
    /// <summary>
    /// Value CVocabTermsToDownload falls back to when it is set below
    /// MinNumControlledVocabularyTermsToDownload.
    /// </summary>
    private const int DefaultNumberOfControlledVocabTermsToDownload = 15000;
    /// <summary>
    /// Default for MaxCharactersForTemplateCreator; the PDF settings download also uses it as the
    /// byte count of each read, so RequestState.BufferRead must hold at least that many bytes, and
    /// writeExportInformation uses it as its file buffer size.
    /// </summary>
    private const int DefaultNumberofCharactersInTemplateCreator = 1024;
    
    /// <summary>
    /// Size of the SavedSearches array that AddSavedSearch creates; once every slot holds a name,
    /// adding a further new name throws.
    /// </summary>
    private const int MaxNumberOfSavedSearches = 10;
    public const string TagCollectionAlias = "collection-alias"; //MUST BE: Server/dmWebServices/dmProfile.cs
    public const string TagServerURL = "server-url"; //most be lower case due to this issue http://support.microsoft.com/default.aspx?scid=kb;en-us;893441
    /// <summary>
    /// With server-url and collection-alias, these element names are written by
    /// writeExportInformation in the order server-url, collection-alias, profile_name,
    /// last_accessed, last_accessed_by, and the import readers expect exactly that order.
    /// </summary>
    public const string TagProfileName = "profile_name";
    public const string TagLastAccessed = "last_accessed";
    public const string TagLastAccessedBy = "last_accessed_by";
    public const string TagNumberOfItems = "num_items"; //part of export file information not in ProfileInformationClass
    /// <summary>
    /// ProfileName rejects names longer than this: an 80-character name is accepted and an
    /// 81-character one throws.
    /// </summary>
    public const int MaxProfileNameLength = 80;
    public const uint MaxFindTerms = 5;
    public const uint MaxReplaceTerms = 5;
    /// <summary>
    /// Smallest CVocabTermsToDownload value stored as given; anything smaller is replaced by the
    /// default of 15000.
    /// </summary>
    public const UInt32 MinNumControlledVocabularyTermsToDownload = 5;
    /// <summary>
    /// Returned by BatchAddDirectoryStructureScansDirectoryName while no name has been set.
    /// </summary>
    private const string DefaultDirectoryStructureScanDirectory = "scans";
    private const string DefaultDirectoryStructureTranscriptDirectory = "transcripts";


    /// <summary>
    /// Backing delegate for the static ProfileFailedToOpenEvent; the download callbacks read it and
    /// call it with a formatted message when a request fails.
    /// </summary>
    private static ProfileFailedToOpen es;
    /// <summary>
    /// Static, so subscribers hear about failures of any profile, including ones raised on callback
    /// threads after the creating or opening call has returned.
    /// </summary>
    public static event ProfileFailedToOpen ProfileFailedToOpenEvent {
      add {
        ProfileFailedToOpen currentEventHandler = es;
        ProfileFailedToOpen prevEventHandler;

        // Lock-free add: combine with the value read, then publish with CompareExchange only if es
        // still holds that value; if another thread changed it meanwhile, CompareExchange returns
        // the newer delegate and the loop retries from it, so no concurrent subscription is lost.
        do {
          prevEventHandler = currentEventHandler;
          ProfileFailedToOpen newEventHandler = (ProfileFailedToOpen)Delegate.Combine(prevEventHandler, value);
          currentEventHandler = Interlocked.CompareExchange(ref es, newEventHandler, prevEventHandler);
        } while (currentEventHandler != prevEventHandler);
      }
      remove {
        ProfileFailedToOpen currentEventHandler = es;
        ProfileFailedToOpen prevEventHandler;

        // Same compare-and-retry loop as add, using Delegate.Remove, so a concurrent add or remove
        // is never overwritten.
        do {
          prevEventHandler = currentEventHandler;
          ProfileFailedToOpen newEventHandler = (ProfileFailedToOpen)Delegate.Remove(prevEventHandler, value);
          currentEventHandler = Interlocked.CompareExchange(ref es, newEventHandler, prevEventHandler);
        } while (currentEventHandler != prevEventHandler);
      }
    }
    
    /// <summary>
    /// Where the profile lives: local profiles sit under the user's application data folder, shared
    /// ones under a caller-given path; shared profiles also start with the [Shared] staging area.
    /// </summary>
    public enum PROFILE_TYPE {
      local=0,
      shared=1
    };

    /// <summary>
    /// Signature of ProfileFailedToOpenEvent handlers; message is an error text already formatted
    /// by the callback.
    /// </summary>
    public delegate void ProfileFailedToOpen(string message);

    /// <summary>
    /// Current profile: CreateNewLocalProfile and CreateNewSharedProfile set it, and LoadProfile
    /// swaps it in, putting the previous value back if opening fails with one of the exceptions it
    /// handles.
    /// </summary>
    static public cdmProfile Instance = null;
    /// <summary>
    /// Set by the first Dispose so later calls, including the one from the finalizer, do nothing.
    /// </summary>
    private bool disposed = false;

    private cdmMCOW p_MCOW;

    //Profile
    private String p_profileName;
    private PROFILE_TYPE p_profileType;
    private String p_ProfileLocation;
    private String p_ProfileFileName;

    //workspace profile
    private cdmCollection p_collection = null;
    private cdmDerivativeImageSettings p_DerivativeImageSettings;

    private Stream p_ProfileFileStream; //Pointer to the opened file stream.

    /// <summary>
    /// Replaced by the two initialize methods; volatile so a thread reading it sees the newest
    /// instance rather than a cached one.
    /// </summary>
    private volatile cdmLocalDataSet p_workspaceItems;

    private int p_collectionMaxBatchLocal;

    /// <summary>
    /// Volatile for the same reason as p_workspaceItems.
    /// </summary>
    private volatile cdmUploadDataSet p_uploadItems;

    private int p_CVocabTermsToDownload;
    private bool p_SpellCheckFullText;
    private bool p_SpellCheckBackground;
    private string p_SharedDirectory;
    private cdmTypeClass.UploadMethod p_UploadMethod;
    private bool p_ConvertPDF;
    private PDFPrintQuality p_PDFQuality;

    private bool p_FindingAidsUseDefaultXSL;
    private string p_FindingAidsCustomXML;

    private bool p_OCRFastMode;
    private dmOCRWrapper.OCRLanguagesEnum[] p_SelectedOCRLanguageKeys;
    private bool p_ShowOCRPageCountWarnings;
    private bool p_OCRTreatErrorsAsWarnings;


    private string p_usernameCollection;
    private string p_passwordCollection;
    private int p_collectionMaxBatchSearch;
    private int p_searchHighlightColor;

    private int p_NumberOfCharactersInPreview;
    private string[] p_ResultMetadataFields;
    private bool p_DisplayThumbnailInQueryResults;
    private bool p_GetSuggestions;

    /// <summary>
    /// Null until the first AddSavedSearch, then a fixed array of MaxNumberOfSavedSearches slots.
    /// </summary>
    private SavedSearch[] p_SavedSearches;

    private string[] p_SortFields;
    private bool p_SortByRelevency;

    private cdmDateMetadata.DatePattern p_DateTimeViewPattern;

    private ITree p_templates;
    private int p_MaxCharactersForTemplateCreator;
    private Color p_MisspellColor;
    private bool p_MisspellItalics;
    private bool p_MisspellBold;
    private bool p_MisspellUnderline;

    private bool p_TabDelimitedIsUtf8;

    private bool p_SingleItemsFullResAutoGenerate;
    private string p_SingleItemFullResDisplayFiles;

    private string p_BatchAddItemsImportDirectory;
    private string p_BatchAddItemsAsciiImportDirectory;
    private string p_BatchAddItemsAsciiFile;
    private bool p_BatchAddItemsUseAscii;
    private cdmBatchAddWizardBaseClass.EnumObjectType p_BatchAdditemsObjectType;

    private bool p_BatchAddItemsFullResAutoGenerate;
    private string p_BatchAddItemsFullResDisplayDirectory;
    private bool p_BatchAddItemsUseArchiveAsDisplay;

    private cdmCompoundObject.CompoundObjectType p_BatchAddCompoundObjectCpdType;
    private string p_BatchAddCompoundObjectImportDirectory;
    private string p_BatchAddCompoundObjectAsciiImportDirectory;
    private string p_BatchAddCompoundObjectAsciiFile;
    private bool p_BatchAddCompoundObjectUseAscii;
    private cdmBatchAddWizardBaseClass.EnumObjectType p_BatchAddCompoundObjectObjectType;
    private bool p_BatchAddCompoundObjectUseArchiveAsDisplay;

    private bool p_BatchAddCompoundObjectFullResAutoGenerate;
    private string p_BatchAddCompoundObjectFullResDisplayDirectory;
    private cdmBatchAddWizardCompoundObjects.EnumPageTitles p_BatchAddCompoundObjectPageTitles;
    private string p_BatchAddCompoundObjectPageSequence;
    private uint p_BatchAddCompoundObjectPageStart;
    private string p_BatchAddCompoundObjectPageTranscriptDirectory;
    private cdmItem.EnumPageTranscripts p_BatchAddCompoundObjectPageTranscripts;
    private bool p_BatchAddCompoundObjectCreatePDF;
    private bool p_BatchAddCompoundObjectPageIgnorePrefix;

    private cdmCompoundObject.CompoundObjectType p_BatchAddDirectoryStructureCpdType;
    private string p_BatchAddDirectoryStructureImportDirectory;
    private bool p_BatchAddDirectoryStructureFullResAutoGenerate;
    private string p_BatchAddDirectoryStructureFullResDisplayDirectoryName;
    private cdmBatchAddWizardCompoundObjects.EnumPageTitles p_BatchAddDirectoryStructurePageTitles;
    private string p_BatchAddDirectoryStructurePageSequence;
    private uint p_BatchAddDirectoryStructurePageStart;
    private string p_BatchAddDirectoryStructureTranscriptDirectoryName;
    private cdmItem.EnumPageTranscripts p_BatchAddDirectoryStructurePageTranscripts;
    private bool p_BatchAddDirectoryStructureCreatePDF;
    private bool p_BatchAddDirectoryStructurePageIgnorePrefix;
    private string p_BatchAddDirectoryStructureScansDirectoryName;

    private cdmCompoundObject.CompoundObjectType p_BatchAddObjectListCpdType;
    private string p_BatchAddObjectListObjectListFile;
    private string p_BatchAddObjectListImportDirectory;
    private bool p_BatchAddObjectListFullResAutoGenerate;
    private string p_BatchAddObjectListFullResDisplayDirectory;
    private cdmBatchAddWizardCompoundObjects.EnumPageTitles p_BatchAddObjectListPageTitles;
    private string p_BatchAddObjectListPageSequence;
    private uint p_BatchAddObjectListPageStart;
    private string p_BatchAddObjectListTranscriptDirectory;
    private cdmItem.EnumPageTranscripts p_BatchAddObjectListPageTranscripts;
    private bool p_BatchAddObjectListCreatePDF;
    private bool p_BatchAddObjectListPageIgnorePrefix;


    private string p_BatchAddEadFile;
    private bool p_BatchAddEadUseDefaultThumbnail;
    private string p_BatchAddEadCustomThumbnailName;
    private bool p_BatchAddEadIsCollectionLevelSinglePage;
    private bool p_BatchAddEadIsContainerListSinglePage;
    private string p_BatchAddEadDefaultMaps;

    private bool p_PDFDocumentTitlePagesUsingSeries;
    private int p_PDFDocumentSeriesBeginWith;
    private string p_PDFDocumentSeriesRoot;

    private int p_PDFDocumentFilenameSeriesBeginWith;


    private String[] p_FindTerms;
    private String[] p_ReplaceTerms;

    private cdmThumbnailMapper p_ThumbnailMapper;
    /// <summary>
    /// Starts at -1 when built by the constructor that takes a collection.
    /// </summary>
    private int p_CurrentImageRightsIdentifier;

    /// <summary>
    /// Progress flags read by ProjectLoaded; InitializeNewProfile clears them and the matching
    /// callbacks set them, while InitializeOpenProfile sets three of them directly.
    /// </summary>
    private bool p_ThumbnailMapperLoaded;
    private bool p_FullResLoaded;
    private bool p_ImageRightsLoaded;
    private bool p_TemplatesLoaded;

    /// <summary>
    /// Staging area path or placeholder token; the collection constructor sets [My Documents] and
    /// new shared profiles get [Shared].
    /// </summary>
    private string p_StagingArea = null;
    private string p_CurrentVolume;
    private cdmArchiveFileManager p_ArchiveFileManager;
    private Boolean p_ArchiveFileManagerEnabled;

    private DateTime p_LastCompletedUpload;
    private long p_SizeOfLastCompletedUpload;
    private int p_NumberOfItemsInLastCompletedUpload;

    //
    // Properties
    //   
    [XmlIgnore]
    public cdmCollection Collection {
      get { return p_collection; }
      set { p_collection = value; }
    }

    public cdmMCOW MCOW
    {
        get { return p_MCOW; }
        set { p_MCOW = value; }
    }

    [XmlIgnore]
    public cdmArchiveFileManager ArchiveFileManager {
      get { return p_ArchiveFileManager; }
      set { p_ArchiveFileManager = value; }
    }

    [XmlIgnore]
    public bool ArchiveFileManagerEnabled {
      get { return p_ArchiveFileManagerEnabled; }
      set { p_ArchiveFileManagerEnabled = value; }
    }

    /// <summary>
    /// Gets or sets the derivative image settings for the selected collection.
    /// </summary>
    public cdmDerivativeImageSettings DerivativeImageSettings
    {
      get { return p_DerivativeImageSettings; }
      set { p_DerivativeImageSettings = value; }
    }
    /// <summary>
    /// Setting it forwards the value to ArchiveFileManager when one exists, keeping the manager and
    /// the saved setting in step; before the archive callback assigns a manager, only the field
    /// changes.
    /// </summary>
    public string ArchiveFileManagerStagingArea {
      get {
        return p_StagingArea;
      }
      set {
        p_StagingArea = value;
        if (ArchiveFileManager != null) {
          ArchiveFileManager.StagingArea = value;
        }
      }
    }
    public string ArchiveFileManagerCurrentVolume {
      get {
        return p_CurrentVolume;
      }
      set {
        p_CurrentVolume = value;
      }
    }
    /// <summary>
    /// Validated because the name becomes a folder and file name: creation makes the profile folder
    /// and &lt;name&gt;.xml from it, and Export names its folder after it.
    /// </summary>
    public String ProfileName {
      get { return p_profileName; }
      set {
        // Characters the platform forbids in file names; any one of them in the name throws
        // ArgumentException listing the whole set.
        char[] rgiIll = System.IO.Path.GetInvalidFileNameChars();

        //check for illegal filename characters
        if (-1 != value.IndexOfAny(rgiIll)) {
          string sillegalchars = new string(rgiIll);
          string smsg = string.Format("{0} contains an illegal character. The following characters are illegal {1}", value, sillegalchars);
          Trace.WriteLineIf(tsProfile.TraceError, smsg);
          throw new System.ArgumentException(smsg);
        }

        //check for profile name length
        if (MaxProfileNameLength < value.Length) {
          // The length check comes after the character check, so a name that fails both reports
          // the illegal character.
          string smsg = string.Format("Profile name {0} is {1} characters and must be less then the max profile length of {2} characters.", value, value.Length, MaxProfileNameLength);
          Trace.WriteLineIf(tsProfile.TraceError, smsg);
          throw new System.IO.PathTooLongException(smsg);
        }

        p_profileName = value;
      }
    } //ProfileName
    

    /// <summary>
    /// Doubles each ampersand so a Windows Forms caption shows it literally instead of treating it
    /// as a mnemonic marker, e.g. R&amp;D becomes R&amp;&amp;D; null or empty names are returned
    /// unchanged.
    /// </summary>
    public String ProfileNameWithEscapedAmpersand {
      get {
        if (String.IsNullOrEmpty(p_profileName)) {
          return p_profileName;
        }
        string sreturn = p_profileName;
        sreturn = sreturn.Replace("&", "&&");
        return sreturn;
      }
    }

    public PROFILE_TYPE ProfileType {
      get { return p_profileType; }
      set { p_profileType = value; }
    }

    public String ProfileLocation {
      get { return p_ProfileLocation; }
      set { p_ProfileLocation = value; }
    }

    public String ProfileFileName {
      get { return p_ProfileFileName; }
      set { p_ProfileFileName = value; }
    }

    /// <summary>
    /// Holds the profile file open between load or first save and Dispose; the setter rejects null,
    /// so null is only ever set directly on the field, as the collection constructor does.
    /// </summary>
    [XmlIgnore]
    private Stream ProfileFileStream {
      get { return p_ProfileFileStream; }
      set
      {
        if (value == null) {
          throw new System.ArgumentNullException("value");
        }
        p_ProfileFileStream = value;
      }
    }

    /// <summary>
    /// Gets or sets the number of controlled vocabulary terms to download with each file.
    /// </summary>
    public int CVocabTermsToDownload
    {
      get { return p_CVocabTermsToDownload; }
      set
      {
        // Example: setting 3 stores 15000, while setting 5 stores 5 and setting 200 stores 200.
        if (value < MinNumControlledVocabularyTermsToDownload)
        {
          p_CVocabTermsToDownload = DefaultNumberOfControlledVocabTermsToDownload;
        }
        else
        {
          p_CVocabTermsToDownload = value;
        }
      }
    }

    /// <summary>
    /// Gets or sets whether full text fields are spell checked
    /// </summary>
    public bool SpellCheckFullText
    {
      get { return p_SpellCheckFullText; }
      set { p_SpellCheckFullText = value; }
    }

    /// <summary>
    /// Gets or sets whether full text fields are spell checked in the background
    /// </summary>
    public bool SpellCheckBackground
    {
      get { return p_SpellCheckBackground; }
      set { p_SpellCheckBackground = value; }
    }


    /// <summary>
    /// Gets or sets the directory to share off of for exporting and importing the profile between users.
    /// </summary>
    public string SharedDirectory
    {
      // Returns an empty string in place of null so callers can use the value without a null
      // check.
      get {
        if (string.IsNullOrEmpty(p_SharedDirectory))
        {
          return "";
        }
        else
        {
          return p_SharedDirectory;
        }
      }
      set { p_SharedDirectory = value; }
    }

    public cdmTypeClass.UploadMethod UploadMethod
    {
      get { return p_UploadMethod; }
      set { p_UploadMethod = value; }
    }

    public bool ConvertPDF
    {
      get { return p_ConvertPDF; }
      set { p_ConvertPDF = value; }
    }

    public PDFPrintQuality PDFQuality
    {
      get { return p_PDFQuality; }
      set { p_PDFQuality = value; }
    }


    public bool FindingAidsUseDefaultXSL
    {
      get { return p_FindingAidsUseDefaultXSL; }
      set { p_FindingAidsUseDefaultXSL = value; }
    }
    public string FindingAidsCustomXML
    {
      get { return p_FindingAidsCustomXML; }
      set { p_FindingAidsCustomXML = value; }
    }

    /// <summary>
    /// Gets or sets whether the ocr fase mode is on or not.
    /// </summary>
    public bool OCRFastMode
    {
      get { return p_OCRFastMode; }
      set { p_OCRFastMode = value; }
    }

    public dmOCRWrapper.OCRLanguagesEnum[] SelectedOCRLanguageKeys
    {
      get { return p_SelectedOCRLanguageKeys; }
      set { p_SelectedOCRLanguageKeys = value; }
    }

    public bool ShowOCRPageCountWarnings
    {
      get { return p_ShowOCRPageCountWarnings; }
      set { p_ShowOCRPageCountWarnings = value; }
    }

    public bool OCRTreatErrorsAsWarnings
    {
      get { return p_OCRTreatErrorsAsWarnings; }
      set { p_OCRTreatErrorsAsWarnings = value; }
    }

      //Local Items

    public cdmLocalDataSet WorkspaceItems {
        get { return p_workspaceItems; }
      }

    public cdmUploadDataSet UploadItems {
      get { return p_uploadItems; }
    }

    /// <summary>
    /// Zero while no workspace data set exists; otherwise the data set's own count.
    /// </summary>
    public uint ItemCount {
      get { 
        if (WorkspaceItems == null) {
          return 0;
        }
        return WorkspaceItems.NumItems; 
      }
    }

    public string UsernameCollection
    {
      get { return p_usernameCollection; }
      set { p_usernameCollection = value; }
    }
    // Kept out of the profile file and its exported copies, so no password is written there.
    [XmlIgnore]
    public string PasswordCollection
    {
      get { return p_passwordCollection; }
      set { p_passwordCollection = value; }
    }

    public string[] ResultMetadataFields
    {
      get
      {
        // Filled lazily with the nicknames of the collection's first five metadata fields, so
        // Collection must be set and hold at least five fields or the indexing throws; once filled
        // or assigned, the array is returned as is.
        if (p_ResultMetadataFields == null)
        {
          p_ResultMetadataFields = new string[5];

          for (int i = 0; i < 5; i++)
          {
            p_ResultMetadataFields[i] = Collection.MetadataFields[i].NickName;
          }
        }
        return p_ResultMetadataFields;
      }
      set
      {
        p_ResultMetadataFields = value;
      }
    }

    public bool DisplayThumbnailInQueryResults
    {
      get { return p_DisplayThumbnailInQueryResults; }
      set { p_DisplayThumbnailInQueryResults = value; }
    }

    public bool GetSuggestions
    {
      get { return p_GetSuggestions; }
      set { p_GetSuggestions = value; }
    }

    public int CollectionMaxBatchSearch
    {
      get { return p_collectionMaxBatchSearch; }
      set { p_collectionMaxBatchSearch = value; }
    }

    public int CollectionMaxBatchLocal
    {
      get { return p_collectionMaxBatchLocal; }
      set { p_collectionMaxBatchLocal = value; }
    }

    public int SearchHighlightColor
    {
      get { return p_searchHighlightColor; }
      set { p_searchHighlightColor = value; }
    }

    public int NumberOfCharactersInPreview
    {
      get { return p_NumberOfCharactersInPreview; }
      set {
        // Only an upper bound is checked: 128000 is accepted and 128001 throws
        // ArgumentOutOfRangeException.
        if (value > 128000)
        { //don't know what should be max
          throw new System.ArgumentOutOfRangeException("NumberOfCharactersInPreview");
        }

        p_NumberOfCharactersInPreview = value;
        // Also pushes the value into the static cdmMetadata.PreviewFieldSize, which every profile
        // in the process shares, so the most recent assignment wins.
        cdmMetadata.PreviewFieldSize = value;
      }
    }

    public SavedSearch[] SavedSearches
    {
      get { return p_SavedSearches; }
      set { p_SavedSearches = value; }
    }

    public string[] SortFields
    {
      get { return p_SortFields; }
      set { p_SortFields = value; }
    }

    public bool SortByRelevency
    {
      get { return p_SortByRelevency; }
      set { p_SortByRelevency = value; }
    }

    /// <summary>
    /// Internal, so XmlSerializer skips it and the pattern is not kept in the profile file.
    /// </summary>
    internal cdmDateMetadata.DatePattern DateTimeViewPattern
    {
      get { return p_DateTimeViewPattern; }
      set {
        p_DateTimeViewPattern = value;

        // Applies the new pattern to each date field of the current collection, so Collection must
        // be set before this setter runs.
        foreach (cdmMetadata met in Collection.MetadataFields) {
          if (met is cdmDateMetadata) {
            ((cdmDateMetadata)met).OutputDatePattern = p_DateTimeViewPattern;
          }
        }
      }
    }

    /// <summary>
    ///  Gets or sets the profile templates.
    /// </summary>
    [XmlIgnore]
    public Common.ITree Templates
    {
      get { return p_templates; }
      set { p_templates = value; }
    }

    /// <summary>
    ///  Gets or sets the number of characters to display in the template creator
    /// </summary>
    public int MaxCharactersForTemplateCreator
    {
      get { return p_MaxCharactersForTemplateCreator; }
      set {
        // Same 128000 ceiling as NumberOfCharactersInPreview, but nothing outside the field is
        // updated.
        if (value > 128000)
        { //don't know what should be max

          throw new System.ArgumentOutOfRangeException("MaxCharactersForTemplateCreator");
        }

        p_MaxCharactersForTemplateCreator = value;
      }
    }

    /// <summary>
    ///  Gets or sets the misspell color
    /// </summary>
    [XmlIgnore]
    public Color MisspellColor
    {
      get { return p_MisspellColor; }
      set { p_MisspellColor = value; }
    }

    /// <summary>
    ///  Gets or sets the misspell attribute to italics
    /// </summary>
    public bool MisspellItalics
    {
      get { return p_MisspellItalics; }
      set { p_MisspellItalics = value; }
    }

    /// <summary>
    ///  Gets or sets the misspell attribute to bold
    /// </summary>
    public bool MisspellBold
    {
      get { return p_MisspellBold; }
      set { p_MisspellBold = value; }
    }

    /// <summary>
    ///  Gets or sets the misspell attribute to underline
    /// </summary>
    public bool MisspellUnderline
    {
      get { return p_MisspellUnderline; }
      set { p_MisspellUnderline = value; }
    }

    /// <summary>
    ///  Gets or sets the misspell color for serialization
    /// </summary>
    [XmlElement("MisspellColor")]
    public string MisspellColorHtml
    {
      // MisspellColor is XmlIgnore, so this string stands in for it in the file under the element
      // name MisspellColor; ColorTranslator turns a known color into its name, e.g. Red, and
      // FromHtml turns that name back into the color.
      get { return System.Drawing.ColorTranslator.ToHtml(MisspellColor); }
      set { MisspellColor = System.Drawing.ColorTranslator.FromHtml(value); }
    }

    public bool PDFDocumentTitlePagesUsingSeries
    {
      get { return p_PDFDocumentTitlePagesUsingSeries; }
      set { p_PDFDocumentTitlePagesUsingSeries = value; }
    }

    public int PDFDocumentSeriesBeginWith
    {
      get { return p_PDFDocumentSeriesBeginWith; }
      set { p_PDFDocumentSeriesBeginWith = value; }
    }

    public string PDFDocumentSeriesRoot
    {
      get { return p_PDFDocumentSeriesRoot; }
      set { p_PDFDocumentSeriesRoot = value; }
    }

    public int PDFDocumentFilenameSeriesBeginWith
    {
      get { return p_PDFDocumentFilenameSeriesBeginWith; }
      set { p_PDFDocumentFilenameSeriesBeginWith = value; }
    }

    /// <summary>
    ///  Gets or sets whether the tab delimited file is to be encoded with utf8
    /// </summary>
    public bool TabDelimitedIsUtf8
    {
      get { return p_TabDelimitedIsUtf8; }
      set { p_TabDelimitedIsUtf8 = value; }
    }



    public bool SingleItemsFullResAutoGenerate
    {
      get { return p_SingleItemsFullResAutoGenerate; }
      set { p_SingleItemsFullResAutoGenerate = value; }
    }

    public string SingleItemFullResDisplayFiles
    {
      get { return p_SingleItemFullResDisplayFiles; }
      set { p_SingleItemFullResDisplayFiles = value; }
    }

    public string BatchAddItemsImportDirectory
    {
      get { return p_BatchAddItemsImportDirectory; }
      set { p_BatchAddItemsImportDirectory = value; }
    }
    public string BatchAddItemsAsciiImportDirectory
    {
      get { return p_BatchAddItemsAsciiImportDirectory; }
      set { p_BatchAddItemsAsciiImportDirectory = value; }
    }
    public string BatchAddItemsAsciiFile
    {
      get { return p_BatchAddItemsAsciiFile; }
      set { p_BatchAddItemsAsciiFile = value; }
    }
    public bool BatchAddItemsUseAscii
    {
      get { return p_BatchAddItemsUseAscii; }
      set { p_BatchAddItemsUseAscii = value; }
    }
    public cdmBatchAddWizardBaseClass.EnumObjectType BatchAdditemsObjectType
    {
      get { return p_BatchAdditemsObjectType; }
      set { p_BatchAdditemsObjectType = value; }
    }
    public bool BatchAddItemsFullResAutoGenerate
    {
      get { return p_BatchAddItemsFullResAutoGenerate; }
      set { p_BatchAddItemsFullResAutoGenerate = value; }
    }
    public string BatchAddItemsFullResDisplayDirectory
    {
      get { return p_BatchAddItemsFullResDisplayDirectory; }
      set { p_BatchAddItemsFullResDisplayDirectory = value; }
    }
    public bool BatchAddItemsUseArchiveAsDisplay
    {
      get { return p_BatchAddItemsUseArchiveAsDisplay; }
      set { p_BatchAddItemsUseArchiveAsDisplay = value; }
    }

    public cdmCompoundObject.CompoundObjectType BatchAddCompoundObjectCpdType
    {
      get { return p_BatchAddCompoundObjectCpdType; }
      set { p_BatchAddCompoundObjectCpdType = value; }
    }
    public bool BatchAddCompoundObjectUseAscii
    {
      get { return p_BatchAddCompoundObjectUseAscii; }
      set { p_BatchAddCompoundObjectUseAscii = value; }
    }
    public bool BatchAddCompoundObjectUseArchiveAsDisplay
    {
      get { return p_BatchAddCompoundObjectUseArchiveAsDisplay; }
      set { p_BatchAddCompoundObjectUseArchiveAsDisplay = value; }
    }
    public bool BatchAddCompoundObjectFullResAutoGenerate
    {
      get { return p_BatchAddCompoundObjectFullResAutoGenerate; }
      set { p_BatchAddCompoundObjectFullResAutoGenerate = value; }
    }
    public string BatchAddCompoundObjectFullResDisplayDirectory
    {
      get { return p_BatchAddCompoundObjectFullResDisplayDirectory; }
      set { p_BatchAddCompoundObjectFullResDisplayDirectory = value; }
    }
    public cdmBatchAddWizardBaseClass.EnumObjectType BatchAddCompoundObjectType
    {
      get { return p_BatchAddCompoundObjectObjectType; }
      set { p_BatchAddCompoundObjectObjectType = value; }
    }
    public string BatchAddCompoundObjectImportDirectory
    {
      get { return p_BatchAddCompoundObjectImportDirectory; }
      set { p_BatchAddCompoundObjectImportDirectory = value; }
    }
    public string BatchAddCompoundObjectAsciiImportDirectory
    {
      get { return p_BatchAddCompoundObjectAsciiImportDirectory; }
      set { p_BatchAddCompoundObjectAsciiImportDirectory = value; }
    }
    public string BatchAddCompoundObjectAsciiFile
    {
      get { return p_BatchAddCompoundObjectAsciiFile; }
      set { p_BatchAddCompoundObjectAsciiFile = value; }
    }
    public cdmBatchAddWizardCompoundObjects.EnumPageTitles BatchAddCompoundObjectPageTitles
    {
      get { return p_BatchAddCompoundObjectPageTitles; }
      set { p_BatchAddCompoundObjectPageTitles = value; }
    }
    public cdmItem.EnumPageTranscripts BatchAddCompoundObjectPageTranscripts
    {
      get { return p_BatchAddCompoundObjectPageTranscripts; }
      set { p_BatchAddCompoundObjectPageTranscripts = value; }
    }
    public bool BatchAddCompoundObjectCreatePDF
    {
      get { return p_BatchAddCompoundObjectCreatePDF; }
      set { p_BatchAddCompoundObjectCreatePDF = value; }
    }
    public string BatchAddCompoundObjectPageSequence
    {
      get { return p_BatchAddCompoundObjectPageSequence; }
      set { p_BatchAddCompoundObjectPageSequence = value; }
    }
    public uint BatchAddCompoundObjectPageStart
    {
      get { return p_BatchAddCompoundObjectPageStart; }
      set { p_BatchAddCompoundObjectPageStart = value; }
    }
    public string BatchAddCompoundObjectPageTranscriptDirectory
    {
      get { return p_BatchAddCompoundObjectPageTranscriptDirectory; }
      set { p_BatchAddCompoundObjectPageTranscriptDirectory = value; }
    }
    /// <summary>
    ///  Gets or sets the page prefixes to ignore
    /// </summary>
    public bool BatchAddCompoundObjectPageIgnorePrefix
    {
      get { return p_BatchAddCompoundObjectPageIgnorePrefix; }
      set { p_BatchAddCompoundObjectPageIgnorePrefix = value; }
    }

    public cdmCompoundObject.CompoundObjectType BatchAddDirectoryStructureObjectType
    {
      get { return p_BatchAddDirectoryStructureCpdType; }
      set { p_BatchAddDirectoryStructureCpdType = value; }
    }
    public string BatchAddDirectoryStructureImportDirectory
    {
      get { return p_BatchAddDirectoryStructureImportDirectory; }
      set { p_BatchAddDirectoryStructureImportDirectory = value; }
    }
    public bool BatchAddDirectoryStructureFullResAutoGenerate
    {
      get { return p_BatchAddDirectoryStructureFullResAutoGenerate; }
      set { p_BatchAddDirectoryStructureFullResAutoGenerate = value; }
    }
    public string BatchAddDirectoryStructureFullResDisplayDirectoryName
    {
      get { return p_BatchAddDirectoryStructureFullResDisplayDirectoryName; }
      set { p_BatchAddDirectoryStructureFullResDisplayDirectoryName = value; }
    }
    public cdmBatchAddWizardCompoundObjects.EnumPageTitles BatchAddDirectoryStructurePageTitles
    {
      get { return p_BatchAddDirectoryStructurePageTitles; }
      set { p_BatchAddDirectoryStructurePageTitles = value; }
    }
    public string BatchAddDirectoryStructurePageSequence
    {
      get { return p_BatchAddDirectoryStructurePageSequence; }
      set { p_BatchAddDirectoryStructurePageSequence = value; }
    }
    public uint BatchAddDirectoryStructurePageStart
    {
      get { return p_BatchAddDirectoryStructurePageStart; }
      set { p_BatchAddDirectoryStructurePageStart = value; }
    }
    public string BatchAddDirectoryStructureTranscriptDirectoryName
    {
      get { return p_BatchAddDirectoryStructureTranscriptDirectoryName; }
      set { p_BatchAddDirectoryStructureTranscriptDirectoryName = value; }
    }
    public cdmItem.EnumPageTranscripts BatchAddDirectoryStructurePageTranscripts
    {
      get { return p_BatchAddDirectoryStructurePageTranscripts; }
      set { p_BatchAddDirectoryStructurePageTranscripts = value; }
    }
    public bool BatchAddDirectoryStructureCreatePDF
    {
      get { return p_BatchAddDirectoryStructureCreatePDF; }
      set { p_BatchAddDirectoryStructureCreatePDF = value; }
    }
    public bool BatchAddDirectoryStructurePageIgnorePrefix
    {
      get { return p_BatchAddDirectoryStructurePageIgnorePrefix; }
      set { p_BatchAddDirectoryStructurePageIgnorePrefix = value; }
    }
    public string BatchAddDirectoryStructureScansDirectoryName
    {
      get {
        // Null means never set, so the default scans folder name is returned; an explicitly set
        // empty string is returned as is.
        if (p_BatchAddDirectoryStructureScansDirectoryName == null) {
          return DefaultDirectoryStructureScanDirectory;
        }
        return p_BatchAddDirectoryStructureScansDirectoryName;
      }
      set { p_BatchAddDirectoryStructureScansDirectoryName = value; }
    }

    public cdmCompoundObject.CompoundObjectType BatchAddObjectListObjectType
    {
      get { return p_BatchAddObjectListCpdType; }
      set { p_BatchAddObjectListCpdType = value; }
    }
    public string BatchAddObjectListImportDirectory
    {
      get { return p_BatchAddObjectListImportDirectory; }
      set { p_BatchAddObjectListImportDirectory = value; }
    }
    public string BatchAddObjectListObjectListFile
    {
      get { return p_BatchAddObjectListObjectListFile; }
      set { p_BatchAddObjectListObjectListFile = value; }
    }
    public bool BatchAddObjectListFullResAutoGenerate
    {
      get { return p_BatchAddObjectListFullResAutoGenerate; }
      set { p_BatchAddObjectListFullResAutoGenerate = value; }
    }
    public string BatchAddObjectListFullResDisplayDirectory
    {
      get { return p_BatchAddObjectListFullResDisplayDirectory; }
      set { p_BatchAddObjectListFullResDisplayDirectory = value; }
    }
    public cdmBatchAddWizardCompoundObjects.EnumPageTitles BatchAddObjectListPageTitles
    {
      get { return p_BatchAddObjectListPageTitles; }
      set { p_BatchAddObjectListPageTitles = value; }
    }
    public string BatchAddObjectListPageSequence
    {
      get { return p_BatchAddObjectListPageSequence; }
      set { p_BatchAddObjectListPageSequence = value; }
    }
    public uint BatchAddObjectListPageStart
    {
      get { return p_BatchAddObjectListPageStart; }
      set { p_BatchAddObjectListPageStart = value; }
    }
    public string BatchAddObjectListTranscriptDirectory
    {
      get { return p_BatchAddObjectListTranscriptDirectory; }
      set { p_BatchAddObjectListTranscriptDirectory = value; }
    }
    public cdmItem.EnumPageTranscripts BatchAddObjectListPageTranscripts
    {
      get { return p_BatchAddObjectListPageTranscripts; }
      set { p_BatchAddObjectListPageTranscripts = value; }
    }
    public bool BatchAddObjectListCreatePDF
    {
      get { return p_BatchAddObjectListCreatePDF; }
      set { p_BatchAddObjectListCreatePDF = value; }
    }
    public bool BatchAddObjectListPageIgnorePrefix
    {
      get { return p_BatchAddObjectListPageIgnorePrefix; }
      set { p_BatchAddObjectListPageIgnorePrefix = value; }
    }

    public string BatchAddEadDefaultMaps
    {
      get { return p_BatchAddEadDefaultMaps; }
      set { p_BatchAddEadDefaultMaps = value; }
    }
    public string BatchAddEadFile
    {
      get { return p_BatchAddEadFile; }
      set { p_BatchAddEadFile = value; }
    }
    public bool BatchAddEadUseDefaultThumbnail
    {
      get { return p_BatchAddEadUseDefaultThumbnail; }
      set { p_BatchAddEadUseDefaultThumbnail = value; }
    }
    public string BatchAddEadCustomThumbnailName
    {
      get { return p_BatchAddEadCustomThumbnailName; }
      set { p_BatchAddEadCustomThumbnailName = value; }
    }
    public bool BatchAddEadIsCollectionLevelSinglePage
    {
      get { return p_BatchAddEadIsCollectionLevelSinglePage; }
      set { p_BatchAddEadIsCollectionLevelSinglePage = value; }
    }
    public bool BatchAddEadIsContainerListSinglePage
    {
      get { return p_BatchAddEadIsContainerListSinglePage; }
      set { p_BatchAddEadIsContainerListSinglePage = value; }
    }

    public string[] FindTerms
    {
      get { return p_FindTerms; }
      set { p_FindTerms = value; }
    }

    public string[] ReplaceTerms
    {
      get { return p_ReplaceTerms; }
      set { p_ReplaceTerms = value; }
    }

    [XmlIgnore]
    public cdmThumbnailMapper ThumbnailMapper
    {
      get { return p_ThumbnailMapper; }
      set { p_ThumbnailMapper = value; }
    }

    public  int CurrentImageRightsIdentifier
    {
      get { return p_CurrentImageRightsIdentifier; }
      set { p_CurrentImageRightsIdentifier = value; }
    }

    public Boolean ProjectLoaded
    {
      get {
        // True only when all four flags are set; the image rights, thumbnail and archive callbacks
        // set theirs in finally blocks, so for those a failed download still counts as finished.
        if (!p_ThumbnailMapperLoaded ||
            !p_FullResLoaded ||  //Just because we tried to load it does not mean it finished.
        !p_ImageRightsLoaded ||
            !p_TemplatesLoaded) {
          return false;
        }
        return true;
      }
    }

    /// <summary>
    /// Gets or sets when the last profile upload was completed.  Used for reporting.
    /// </summary>
    public DateTime LastCompletedUpload
    {
      get { return p_LastCompletedUpload; }
      set { p_LastCompletedUpload = value; }
    }

    /// <summary>
    /// Gets or sets how many bytes were uploaded during the last completed profile upload.  Used for reporting.
    /// </summary>
    public long SizeOfLastCompletedUpload
    {
      get { return p_SizeOfLastCompletedUpload; }
      set { p_SizeOfLastCompletedUpload = value; }
    }

    /// <summary>
    /// Gets or sets the number of local records there were in the project after the last complete upload.  Used for reporting.
    /// </summary>
    public int NumberOfItemsInLastCompletedUpload
    {
      get { return p_NumberOfItemsInLastCompletedUpload; }
      set { p_NumberOfItemsInLastCompletedUpload = value; }
    }

    /// <summary>
    /// The cdmProfile class constructor
    /// </summary>
    /// <param name="coll">The cdmCollection that is associated with this profile.</param>
    private cdmProfile(cdmCollection coll) {
      // Builds a profile with default settings for coll, used when no template file is found;
      // p_collection is assigned before the two data sets are created, and both data sets receive
      // this profile.
      if (coll == null) {
        System.ArgumentNullException ane = new System.ArgumentNullException("cdmCollection coll");
        throw ane;
      }

      //Initialize variables
      CollectionMaxBatchSearch = DefaultCollectionMaxBatchQuerySize;
      CollectionMaxBatchLocal = DefaultCollectionMaxBatchLocalSize;
      // Goes through the property setter, which also sets the shared cdmMetadata.PreviewFieldSize.
      NumberOfCharactersInPreview = DefaultNumberOfCharactersInPreview;

      DisplayThumbnailInQueryResults = true;

      MaxCharactersForTemplateCreator = DefaultNumberofCharactersInTemplateCreator;

      p_collection = coll;
      p_workspaceItems = new cdmLocalDataSet(this);
      p_uploadItems = new cdmUploadDataSet(this);

      SingleItemsFullResAutoGenerate = true;

      GetSuggestions = true;

      p_ProfileFileStream = null;

      MisspellColor = Color.Red;
      BatchAddCompoundObjectPageSequence = "";
      BatchAddCompoundObjectPageStart = 1;

      BatchAddCompoundObjectPageTranscriptDirectory = "";

      // Goes through the property, but ArchiveFileManager is still null here, so only the field is
      // set.
      ArchiveFileManagerStagingArea = "[My Documents]";

      UploadMethod = cdmTypeClass.UploadMethod.ftp;
      CurrentImageRightsIdentifier = -1;

      PDFQuality = PDFPrintQuality.Medium;
      PDFDocumentFilenameSeriesBeginWith = 1;
      PDFDocumentSeriesBeginWith = 1;
      PDFDocumentSeriesRoot = "Page";
      PDFDocumentTitlePagesUsingSeries = true;
      TabDelimitedIsUtf8 = true;
      ShowOCRPageCountWarnings = true;
      OCRTreatErrorsAsWarnings = false;

      LastCompletedUpload = DateTime.MinValue;
      SizeOfLastCompletedUpload = 0;
      NumberOfItemsInLastCompletedUpload = 0;
    }


    /// <summary>
    /// The cdmProfile constructor is private use serialization or static methods to instantiate.
    /// </summary>
    private cdmProfile() {

    } //cdmProfile


    #region IDisposable Members
    /// <summary>
    /// Finalizer; runs Dispose so the profile file stream and the collection cache are closed if
    /// the owner never called it.
    /// </summary>
    ~cdmProfile() {
      Dispose();
    }


    /// <summary>
    /// Does its work once: the disposed flag and SuppressFinalize are set in a finally block, so a
    /// second call or the finalizer skips everything even if closing the stream threw; the cache is
    /// disposed after the flag is set.
    /// </summary>
    public void Dispose() {

      if (!disposed) {
        try {
          //Dispose resources
          if (ProfileFileStream != null) {
            ProfileFileStream.Close();
          }
        } finally {
          disposed = true;
          GC.SuppressFinalize(this);
        }

        //Managed resources here
        if (Collection != null && Collection.Cache != null) {
          // The collection's cache is the one both initialize methods set up through SetupCache.
          Collection.Cache.Dispose();
        }

      }
    } //Dispose()

    #endregion

    /// <summary>
    /// Rebuilds the unsaved parts of a profile just deserialized by LoadProfile: data sets given
    /// ProfileLocation, templates read from disk, MCOW loaded, cache and thumbnail mapper built and
    /// OCR languages applied. Only the archive settings, locale and image rights are fetched
    /// asynchronously. It expects the deserialized settings and ProfileLocation to be in place
    /// already.
    /// </summary>
    public void InitializeOpenProfile(cdmCollection coll) {
      if (coll == null) {
        throw new System.ArgumentNullException("cdmCollection coll");
      }

      Collection = coll;
      // Unlike InitializeNewProfile, these data sets are given ProfileLocation.
      p_workspaceItems = new cdmLocalDataSet(this, ProfileLocation);
      p_uploadItems = new cdmUploadDataSet(this, ProfileLocation);

      // false marks an existing project, so the archive callback leaves
      // BatchAddCompoundObjectUseArchiveAsDisplay as saved.
      initializeFullResolutionManager(false);

      // Reads template files saved with the profile instead of downloading them; a missing file
      // ends the tree early and is only traced.
      openTemplates();
      MCOW = cdmMCOW.LoadMCOW();
      //Setup the cache
      Collection.SetupCache(this);
      // Built synchronously here, whereas InitializeNewProfile uses the asynchronous
      // BeginCreateThumbnailMapper.
      ThumbnailMapper = new cdmThumbnailMapper(this);

      // Set here, so on this path ProjectLoaded waits only on ImageRightsListCallback, which sets
      // p_ImageRightsLoaded when the rights request ends.
      this.p_ThumbnailMapperLoaded = true;
      p_FullResLoaded = true;
      this.p_TemplatesLoaded = true;

      // Hands the OCR languages read from the profile file to the shared OCR wrapper instance.
      dmOCRWrapper.Instance.SetOCRLanguages(SelectedOCRLanguageKeys);

      dmICUWrapper.BeginFetchLocale(new System.AsyncCallback(fetchLocaleCallback), coll.serverURL);
      // The image rights arrive later through ImageRightsListCallback, which sets the last of the
      // four flags.
      Collection.ImageRights.BeginGetImageRights(this, ImageRightsListCallback);

    } //InitializeOpenProfile()

    /// <summary>
    /// Prepares a newly created profile: clears the loaded flags, creates empty data sets and
    /// starts the server requests for archive settings, derivative images, templates, PDF settings,
    /// thumbnails, image rights and locale. It returns before these finish, and each callback
    /// updates the profile later on a callback thread. ProfileType must be set first because it
    /// decides the staging area.
    /// </summary>
    private void InitializeNewProfile(cdmCollection coll) {
      if (coll == null) {
          throw new ArgumentNullException("coll");
      }
      // Cleared so ProjectLoaded reports false until the callbacks below set the flags again.
      p_ThumbnailMapperLoaded = false;
      p_FullResLoaded = false;
      p_ImageRightsLoaded = false;
      p_TemplatesLoaded = false;
      ShowOCRPageCountWarnings = true;
      OCRTreatErrorsAsWarnings = false;

      this.Collection = coll;
      this.p_workspaceItems = new cdmLocalDataSet(this);
      this.p_uploadItems = new cdmUploadDataSet(this);


      // Shared profiles replace the staging area before the archive request, which receives
      // ArchiveFileManagerStagingArea as an argument.
      if (PROFILE_TYPE.shared == this.ProfileType) {
        ArchiveFileManagerStagingArea = "[Shared]";
      }

      // true marks a new project, which makes the archive callback turn on
      // BatchAddCompoundObjectUseArchiveAsDisplay when archiving is enabled.
      initializeFullResolutionManager(true);
      DerivativeImageSettings = new cdmDerivativeImageSettings();
      // The settings object is created before the request starts because
      // initializeDerivativeImageSettings ends the request on this same instance.
      DerivativeImageSettings.BeginGetDerivativeImageSettings(initializeDerivativeImageSettings, coll);

      // Starts nine template downloads, each finishing in initializeTemplateCallback.
      InitializeTemplates();
      BeginGetPDFSettings(GetPDFSettingsProc);      //Get PDF Settings... Uses Template.
      // ThumbnailMapper stays null until initializeThumbnailManagerCallback assigns the mapper.
      cdmThumbnailMapper.BeginCreateThumbnailMapper(this, initializeThumbnailManagerCallback);
      Collection.ImageRights.BeginGetImageRights(this, ImageRightsListCallback);
      Collection.SetupCache(this);
      dmICUWrapper.BeginFetchLocale(new System.AsyncCallback(fetchLocaleCallback), coll.serverURL);
      MCOW = new SOLRINOR.cdmMCOW();
    } //InitializeNewProfile

    #region PDF Settings
    /// <summary>
    /// Starts an asynchronous GET of the collection's PDF settings. The returned
    /// AsyncResultNoResult carries a new RequestState and is also the web request's state, so
    /// GetTextPageCallback and ReadTextCallback can reach both; on completion callback runs, and
    /// GetPDFSettingsProc then calls EndGetPDFSettings.
    /// </summary>
    private System.IAsyncResult BeginGetPDFSettings(System.AsyncCallback callback) {
      RequestState rsState = new RequestState();
      AsyncResultNoResult aResult = new AsyncResultNoResult(callback, rsState);
      // The server URL and collection alias are placed straight into FetchPDFSettingsURL.
      string url = string.Format(FetchPDFSettingsURL, Collection.serverURL, Collection.CollectionAlias);
      HttpWebRequest wrRequest = (HttpWebRequest)HttpWebRequest.Create(url);
      wrRequest.Credentials = Collection.server.Authentication;
      wrRequest.PreAuthenticate = true;

      rsState.Request = wrRequest;

      wrRequest.BeginGetResponse(new AsyncCallback(GetTextPageCallback), aResult);
      return aResult;
    }

    /// <summary>
    /// Finishes the download, parses the collected text, and closes the response and its stream in
    /// a finally block even when EndInvoke or parsing throws; exceptions go on to the caller,
    /// GetPDFSettingsProc.
    /// </summary>
    private void EndGetPDFSettings(IAsyncResult asyncParam) {

      AsyncResultNoResult ar = (AsyncResultNoResult)asyncParam;
      RequestState rsState = (RequestState)ar.AsyncState;
      try {
        ar.EndInvoke();

        this.ParsePDFSettings(rsState.requestData.ToString());
      } finally {
        if (rsState.Response != null) {
          rsState.Response.Close();
        }

        if (rsState.StreamResponse != null) {
          rsState.StreamResponse.Close();
        }

      }
    }

    ///<Summary>
    ///Call back for the async operation that downloads the PDF settings page.
    ///</Summary>
    protected void GetTextPageCallback(IAsyncResult async) {

      // Second step of the PDF settings chain: ends GetResponse, checks the HTTP response and
      // starts the first read; any exception completes the operation with that exception instead
      // of leaving it pending.
      AsyncResultNoResult ar = (AsyncResultNoResult)async.AsyncState;
      RequestState rsState = (RequestState)ar.AsyncState;
      try {
        WebRequest wrRequest = rsState.Request;

        rsState.Response = wrRequest.EndGetResponse(async);

        CONTENTdmWebAccess.CheckResponse((HttpWebResponse)rsState.Response);

        Stream responseStream = rsState.Response.GetResponseStream();

        rsState.DataBufferSize = 0;

        // Stored so ReadTextCallback can keep reading from it and EndGetPDFSettings can close it.
        rsState.StreamResponse = responseStream;

        // Reads at most 1024 bytes, the value of DefaultNumberofCharactersInTemplateCreator, into
        // BufferRead and passes the same AsyncResultNoResult on as state.
        responseStream.BeginRead(rsState.BufferRead, 0, DefaultNumberofCharactersInTemplateCreator, new AsyncCallback(ReadTextCallback), ar);

      } catch (Exception exp) {
        if (tsProfile.TraceError) {
          if (exp is WebException) {
            Trace.WriteLine("cdmProfile::GetTextPageCallback WebException Raised: " + exp.Message + " Status: " + ((WebException)exp).Status);
          } else {
            Trace.WriteLine("cdmProfile::GetTextPageCallback Exception Raised: " + exp.Message);
          }
        }
        ar.SetAsCompleted(exp, false);
      }
    } //GetTextPageCallback

    /// <summary>
    /// ReadTextCallback method is the callback method used to read the response from the web server in.
    /// </summary>
    /// <param name="asyncResult"></param>
    protected void ReadTextCallback(IAsyncResult asyncResult) {
      // Get the RequestState object from AsyncResult.
      AsyncResultNoResult ar = (AsyncResultNoResult)asyncResult.AsyncState;
      // Third step: appends each chunk of decoded text to requestData and starts the next read
      // until a read returns zero bytes, which marks the end of the response and completes the
      // operation with no exception.
      RequestState rsState = (RequestState)ar.AsyncState;
      try {

        // Retrieve the ResponseStream that was set in RequestState by the main thread.
        Stream responseStream = rsState.StreamResponse;

        // Read rsState.BufferRead to verify that it contains data.
        int bytesRead = responseStream.EndRead(asyncResult);
        // Example: a 2500-byte reply might arrive as reads of 1024, 1024 and 452 bytes, followed
        // by a read of 0 that ends the loop.
        if (bytesRead > 0) {
          // An empty requestData is replaced by a builder seeded with the first chunk; later
          // chunks are appended.
          if (rsState.requestData.Length == 0) {
            rsState.requestData = new StringBuilder(rsState.DecodeRead(bytesRead));
          } else {
            rsState.requestData.Append(rsState.DecodeRead(bytesRead));
          }

          // Continue reading data until responseStream.EndRead returns 0.
          responseStream.BeginRead(rsState.BufferRead, 0, DefaultNumberofCharactersInTemplateCreator, new AsyncCallback(ReadTextCallback), ar);

        } else {
          ar.SetAsCompleted(null, false);
        }
      } catch (Exception exp) {
        if (tsProfile.TraceError) {
          if (exp is WebException) {
            Trace.WriteLine("cdmProfile::ReadTextCallback WebException Raised: " + exp.Message + " Status: " + ((WebException)exp).Status);
          } else {
            Trace.WriteLine("cdmProfile::ReadTextCallback Exception Raised: " + exp.Message);
          }
        }
        ar.SetAsCompleted(exp, false);
      }
    } //ReadTextCallback

    /// <summary>
    /// Reads the PDF settings reply as an XML fragment and copies recognized element values into
    /// the PDF properties; unknown elements are stepped into with Read rather than skipped, so
    /// recognized elements nested inside them are still reached.
    /// </summary>
    private void ParsePDFSettings(string xmldata) {
      Trace.WriteLineIf(tsProfile.TraceVerbose, "cdmProfile::ParsePDFSettings(String buffer) Entering");

      if (xmldata == null) {
        throw new System.ArgumentNullException("xmldata");
      }

      string nodeType;
      StringReader sr = new StringReader(xmldata);

      XmlReaderSettings settings = new XmlReaderSettings();
      // Fragment conformance accepts a reply with several top-level elements and no single root.
      settings.ConformanceLevel = ConformanceLevel.Fragment;
      settings.IgnoreComments = true;
      settings.IgnoreWhitespace = true;
      XmlReader xmlReader = XmlReader.Create(sr, settings);
      //
      try {
        // Moves past any declaration, comments or whitespace to the first content node.
        xmlReader.MoveToContent();
        //
        while (!xmlReader.EOF) {
          if (xmlReader.NodeType == XmlNodeType.Element) {
            nodeType = xmlReader.Name;

            switch (nodeType) {
              case "type":
                // ReadElementContentAsString consumes the whole element and leaves the reader on
                // the next node, so these cases need no Read; only the text page turns on title
                // pages using series, and any other value turns it off.
                switch (xmlReader.ReadElementContentAsString()) {
                  case "page":
                    PDFDocumentTitlePagesUsingSeries = true;
                    break;
                  default:
                    PDFDocumentTitlePagesUsingSeries = false;
                    break;
                }
                break;
              case "enabled":
                // Only the exact text 0 disables conversion; any other content, including an empty
                // element, enables it.
                if ("0" == xmlReader.ReadElementContentAsString()) {
                  ConvertPDF = false;
                } else {
                  ConvertPDF = true;
                }
                break;
              case "pagetext":
                PDFDocumentSeriesRoot = xmlReader.ReadElementContentAsString();
                break;
              case "start":
                // One value sets both series starts, e.g. <start>3</start> makes each 3;
                // non-numeric text makes the read throw.
                PDFDocumentSeriesBeginWith = xmlReader.ReadElementContentAsInt();
                PDFDocumentFilenameSeriesBeginWith = PDFDocumentSeriesBeginWith;
                break;
              case "code":
                // A nonzero status code throws ApplicationException, which GetPDFSettingsProc
                // traces; settings from elements read before it have already been applied.
                int code = xmlReader.ReadElementContentAsInt();
                if (code != 0) {
                  throw new ApplicationException();
                }
                break;
              default:
                xmlReader.Read();
                break;
            }
          } else {
            // Text nodes, end tags and other non-element nodes are passed over one at a time until
            // EOF.
            xmlReader.Read();
          }
        }
      } catch (FormatException fexc) {
        // A FormatException ends parsing quietly, keeping whatever values were set so far.
        Trace.WriteLineIf(tsProfile.TraceError, string.Format("cdmProfile::ParsePDFSettings XmlException raised - {0}.", fexc.Message));
      } catch (XmlException exc) {
        Trace.WriteLineIf(tsProfile.TraceError, string.Format("cdmProfile::ParsePDFSettings XmlException raised - {0}.", exc.Message));
        // XmlException is rethrown after tracing; the finally block still closes both readers.
        throw;
      } finally {
        sr.Close();
        xmlReader.Close();
      }
    }

    /// <summary>
    /// Completion callback for BeginGetPDFSettings running on a callback thread; the four expected
    /// exception types are only traced, and on failure the PDF properties keep their constructor or
    /// template values.
    /// </summary>
    private void GetPDFSettingsProc(IAsyncResult async) {
      try {
        EndGetPDFSettings(async);
      } catch (System.Net.WebException exc) {
        Trace.WriteLineIf(tsProfile.TraceError, string.Format("cdmProfile::GetPdFSettingsProc Exception - {0}", exc.Message));
      } catch (System.FormatException exc) {
        Trace.WriteLineIf(tsProfile.TraceError, string.Format("cdmProfile::GetPdFSettingsProc Exception - {0}", exc.Message));
      } catch (System.Xml.XmlException exc) {
        Trace.WriteLineIf(tsProfile.TraceError, string.Format("cdmProfile::GetPdFSettingsProc Exception - {0}", exc.Message));
      } catch (System.ApplicationException exc) {
        Trace.WriteLineIf(tsProfile.TraceError, string.Format("cdmProfile::GetPdFSettingsProc Exception - {0}", exc.Message));
      }
    }
    #endregion
    

    /// <summary>
    /// Starts the archive settings request; a DirectoryNotFoundException raised synchronously is
    /// rethrown unless a manager already exists and is disabled, so with no manager assigned yet it
    /// propagates.
    /// </summary>
    private void initializeFullResolutionManager(bool isNewProject) {
      try {
        cdmArchiveFileManager.BeginGetArchiveFileManagerSettings(initializeArchiveFileManagerCallback, this, ArchiveFileManagerStagingArea, ArchiveFileManagerCurrentVolume, isNewProject);
      } catch (System.IO.DirectoryNotFoundException) {
        if (ArchiveFileManager == null) {
          throw;
        } else {
          if (ArchiveFileManager.Enabled) {
            throw;
          }
        }
      }
    } //initializeFullResolutionManager()

    /// <summary>
    /// Completes the image rights request; a WebException becomes a formatted message for
    /// ProfileFailedToOpenEvent subscribers, and the finally block sets p_ImageRightsLoaded
    /// whatever the outcome so ProjectLoaded is not held up by a failed download.
    /// </summary>
    private void ImageRightsListCallback(IAsyncResult async) {
      string smsg;
      try {
        Collection.ImageRights.EndGetImageRights(async);
      } catch (System.Net.WebException exc) {
        smsg = string.Format(SOLRINOR.Resources.ErrorMessages.UnableToDownloadImageRights, CONTENTdmWebAccess.GetWebExceptionErrorMessage(exc));
        Trace.WriteLineIf(tsProfile.TraceError, string.Format("cdmProfile::ImageRightsListCallback {0}", smsg));
        if (es != null) {
          es(smsg);
        }
      } finally {
        p_ImageRightsLoaded = true;
      }
    } //ImageRightsListCallback

    /// <summary>
    /// Completes BeginCreateThumbnailMapper and stores the mapper; on a WebException
    /// ThumbnailMapper keeps its previous value and subscribers are told, and
    /// p_ThumbnailMapperLoaded is set in every case.
    /// </summary>
    private void initializeThumbnailManagerCallback(IAsyncResult async) {
      string smsg;
      try {
        RequestState rsState = (RequestState)async.AsyncState;
        ThumbnailMapper = cdmThumbnailMapper.EndCreateThumbnailMapper(async);
      } catch (System.Net.WebException exc) {
        smsg = string.Format(SOLRINOR.Resources.ErrorMessages.UnableToDownloadThumbnailManagerSettings, CONTENTdmWebAccess.GetWebExceptionErrorMessage(exc));
        Trace.WriteLineIf(tsProfile.TraceError, string.Format("cdmProfile::initializeThumbnailManagerCallback {0}", smsg));
        if (es != null) {
          es(smsg);
        }
      } finally {
        p_ThumbnailMapperLoaded = true;
      }
    } //initializeThumbnailManagerCallback()

    /// <summary>
    /// Completes the archive settings request: reads the boolean carried in RequestState.Obj2,
    /// stores the manager and its Enabled value, and when archiving is enabled makes sure a current
    /// volume exists. WebException, FormatException and ApplicationException each produce their own
    /// message for subscribers, and p_FullResLoaded is set in every case.
    /// </summary>
    private void initializeArchiveFileManagerCallback(IAsyncResult async) {
      string smsg;

      try {
        RequestState rsState = (RequestState)async.AsyncState;
        bool createBatchAddObjectsData = (bool)rsState.Obj2;

        ArchiveFileManager = cdmArchiveFileManager.EndGetArchiveFileManagerSettings(async);

        ArchiveFileManagerEnabled = ArchiveFileManager.Enabled;

        //Get first volume
        if (ArchiveFileManager.Enabled) {

          // When the carried flag is true, compound object batches default to using the archive
          // file as display.
          if (createBatchAddObjectsData) {
            BatchAddCompoundObjectUseArchiveAsDisplay = true;
          }

          // BeginGetNextVolume is ended at once, so this callback thread blocks until the volume
          // request completes.
          if (string.IsNullOrEmpty(ArchiveFileManager.CurrentVolumePath)) {
            IAsyncResult iar = ArchiveFileManager.BeginGetNextVolume(null, this);
            ArchiveFileManager.EndGetNextVolume(iar);
          }
        }
      } catch (System.Net.WebException exc) {
        smsg = string.Format(SOLRINOR.Resources.ErrorMessages.NoDownloadArchiveFileManagerSettings, CONTENTdmWebAccess.GetWebExceptionErrorMessage(exc));
        Trace.WriteLineIf(tsProfile.TraceError, string.Format("cdmProfile::initializeFullResolutionManagerCallback {0}", smsg));
        if (es != null) {
          es(smsg);
        }
      } catch (System.FormatException exc) {
        smsg = string.Format(SOLRINOR.Resources.ErrorMessages.FormatProblemArchiveFileManagerSettings, exc.Message);
        Trace.WriteLineIf(tsProfile.TraceError, string.Format("cdmProfile::initializeFullResolutionManagerCallback {0}", smsg));
        if (es != null) {
          es(smsg);
        }
      } catch (System.ApplicationException exa) {
        smsg = string.Format(SOLRINOR.Resources.ErrorMessages.NoDownloadArchiveFileManagerSettings, exa.Message);
        Trace.WriteLineIf(tsProfile.TraceError, string.Format("cdmProfile::initializeFullResolutionManagerCallback ApplicationException - {0}", smsg));
        if (es != null) {
          es(smsg);
        }
      } finally {
        p_FullResLoaded = true;
      }
    } //initializeFullResolutionManagerCallback()

    /// <summary>
    /// Completes the locale fetch started by both initialize methods; nothing from the result is
    /// kept here.
    /// </summary>
    private void fetchLocaleCallback(IAsyncResult async) {
      dmICUWrapper.EndFetchLocale(async);
    }

    /// <summary>
    /// Completes the derivative image settings request on the instance InitializeNewProfile
    /// created; only WebException is reported to subscribers, and no loaded flag tracks this
    /// request, so ProjectLoaded does not wait for it.
    /// </summary>
    private void initializeDerivativeImageSettings(IAsyncResult async) {
      string smsg;
      try {
        DerivativeImageSettings.EndGetDerivativeImageSettings(async);
      } catch (WebException excWeb) {
        smsg = string.Format(SOLRINOR.Resources.ErrorMessages.UnableToDownloadDerivative, CONTENTdmWebAccess.GetWebExceptionErrorMessage(excWeb));
        Trace.WriteLineIf(tsProfile.TraceError, string.Format("cdmProfile::initializeDerivativeImageSettings {0}", smsg));

        if (es != null) {
          es(smsg);
        }
      }
    } //endfunction

    /// <summary>
    /// Function to initialize templates.  It creates the template tree and downloads each template from the web server.
    /// </summary>
    private void InitializeTemplates() {
      // Builds the template tree for a new profile: the default template under the root, the
      // image, PDF, CPD, audio, URL and video templates under it, and JPEG, JPEG 2000 and TIFF
      // under image. Each download starts before its node is inserted and finishes in
      // initializeTemplateCallback; GetTemplateCollection also calls this when no tree exists.
      Trace.WriteLineIf(tsProfile.TraceInfo, "cdmProfile::InitializeTemplates Entering");

      // Replaces any existing tree, so templates already loaded or edited in memory are dropped.
      p_templates = NodeTree.NewTree(typeof(MetadataTemplates.cdmTemplateCollection));

      //Add the default template
      MetadataTemplates.cdmTemplateCollection defaulttemplate = new MetadataTemplates.cdmTemplateCollection(Collection.MetadataFields);
      defaulttemplate.BeginDownloadTemplates(MetadataTemplates.cdmTemplateCollection.TemplateNames.Default, this, initializeTemplateCallback);
      INode NodeDefault = p_templates.InsertChild(defaulttemplate);

      //Add the image template
      MetadataTemplates.cdmTemplateCollection docimagetemplate = new MetadataTemplates.cdmTemplateCollectionImage(Collection.MetadataFields);
      docimagetemplate.BeginDownloadTemplates(MetadataTemplates.cdmTemplateCollection.TemplateNames.Image, this, initializeTemplateCallback);
      INode NodeFileTypes = NodeDefault.InsertChild(docimagetemplate);

      //Add the jpeg template
      MetadataTemplates.cdmTemplateCollection jpegtemplate = new MetadataTemplates.cdmTemplateCollectionJpeg(Collection.MetadataFields);
      jpegtemplate.BeginDownloadTemplates(MetadataTemplates.cdmTemplateCollection.TemplateNames.JPG, this, initializeTemplateCallback);
      NodeFileTypes.InsertChild(jpegtemplate);

      //Add jpeg2000 template
      MetadataTemplates.cdmTemplateCollection jpeg2000template = new MetadataTemplates.cdmTemplateCollectionJpeg2000(Collection.MetadataFields);
      jpeg2000template.BeginDownloadTemplates(MetadataTemplates.cdmTemplateCollection.TemplateNames.JPEG2000, this, initializeTemplateCallback);
      NodeFileTypes.InsertChild(jpeg2000template);

      //Add the tiff template
      MetadataTemplates.cdmTemplateCollection tifftemplate = new MetadataTemplates.cdmTemplateCollectionTiff(Collection.MetadataFields);
      tifftemplate.BeginDownloadTemplates(MetadataTemplates.cdmTemplateCollection.TemplateNames.TIF, this, initializeTemplateCallback);
      NodeFileTypes.InsertChild(tifftemplate);

      //Add the pdf template
      MetadataTemplates.cdmTemplateCollection pdftemplate = new MetadataTemplates.cdmTemplateCollectionPdf(Collection.MetadataFields);
      pdftemplate.BeginDownloadTemplates(MetadataTemplates.cdmTemplateCollection.TemplateNames.PDF, this, initializeTemplateCallback);
      NodeDefault.InsertChild(pdftemplate);

      //Add the CPD template
      MetadataTemplates.cdmTemplateCollection CPDTemplate = new MetadataTemplates.cdmTemplateCollectionCpd(Collection.MetadataFields);
      CPDTemplate.BeginDownloadTemplates(MetadataTemplates.cdmTemplateCollection.TemplateNames.CPD, this, initializeTemplateCallback);
      NodeDefault.InsertChild(CPDTemplate);

      //Add the AUDIO Template
      MetadataTemplates.cdmTemplateCollection AudioTemplate = new MetadataTemplates.cdmTemplateCollectionAudioEx(Collection.MetadataFields);
      AudioTemplate.BeginDownloadTemplates(MetadataTemplates.cdmTemplateCollection.TemplateNames.Audio, this, initializeTemplateCallback);
      NodeDefault.InsertChild(AudioTemplate);


      //Add the URL Template
      MetadataTemplates.cdmTemplateCollection URLTemplate = new MetadataTemplates.cdmTemplateCollectionUrlEx(Collection.MetadataFields);
      URLTemplate.BeginDownloadTemplates(MetadataTemplates.cdmTemplateCollection.TemplateNames.URL, this, initializeTemplateCallback);
      NodeDefault.InsertChild(URLTemplate);

      //Add the Video Template
      MetadataTemplates.cdmTemplateCollection VideoTemplate = new MetadataTemplates.cdmTemplateCollectionVideoEx(Collection.MetadataFields);
      VideoTemplate.BeginDownloadTemplates(MetadataTemplates.cdmTemplateCollection.TemplateNames.Video, this, initializeTemplateCallback);
      NodeDefault.InsertChild(VideoTemplate);
    }

    /// <summary>
    /// Each of the nine template downloads ends here with its own collection in RequestState.Obj;
    /// the first to finish sets p_TemplatesLoaded, and a call whose EndDownloadTemplates throws
    /// does not reach the flag.
    /// </summary>
    private void initializeTemplateCallback(IAsyncResult async) {
      RequestState rsState = (RequestState)async.AsyncState;
      MetadataTemplates.cdmTemplateCollection templates = (MetadataTemplates.cdmTemplateCollection)rsState.Obj;
      templates.EndDownloadTemplates(async);
      p_TemplatesLoaded = true;
    }

    /// <summary>
    /// Rebuilds the same tree shape as InitializeTemplates from files saved with the profile,
    /// without any network request. Templates are opened in tree order and the first missing file
    /// is traced and ends the method, so the templates after it are left out; if the default
    /// template is missing, the tree stays empty.
    /// </summary>
    private void openTemplates() {
      p_templates = NodeTree.NewTree(typeof(MetadataTemplates.cdmTemplateCollection));

      MetadataTemplates.cdmTemplateCollection template;
      INode nodeOfDefaultNode;
      INode fileTypesImageNode;

      try {
        template = MetadataTemplates.cdmTemplateCollection.OpenTemplate(MetadataTemplates.cdmTemplateCollection.TemplateNames.Default, this);
        nodeOfDefaultNode = p_templates.AddChild(template);
      } catch (System.IO.FileNotFoundException exc) {
        Trace.WriteLineIf(tsProfile.TraceError, string.Format("cdmProfile::openTemplate {0}", exc.Message));
        // Nothing can be attached without the default node, so the method stops here.
        return;
      }

      try {
        template = MetadataTemplates.cdmTemplateCollection.OpenTemplate(MetadataTemplates.cdmTemplateCollection.TemplateNames.Image, this);
        // The image template becomes the parent of the JPEG, JPEG 2000 and TIFF templates opened
        // next.
        fileTypesImageNode = nodeOfDefaultNode.InsertChild(template);
      } catch (System.IO.FileNotFoundException exc) {
        Trace.WriteLineIf(tsProfile.TraceError, string.Format("cdmProfile::openTemplate {0}", exc.Message));
        return;
      }

      try {
        template = MetadataTemplates.cdmTemplateCollection.OpenTemplate(MetadataTemplates.cdmTemplateCollection.TemplateNames.JPG, this);
        fileTypesImageNode.InsertChild(template);
      } catch (System.IO.FileNotFoundException exc) {
        Trace.WriteLineIf(tsProfile.TraceError, string.Format("cdmProfile::openTemplate {0}", exc.Message));
        return;
      }

      try {
        template = MetadataTemplates.cdmTemplateCollection.OpenTemplate(MetadataTemplates.cdmTemplateCollection.TemplateNames.JPEG2000, this);
        fileTypesImageNode.InsertChild(template);
      } catch (System.IO.FileNotFoundException exc) {
        Trace.WriteLineIf(tsProfile.TraceError, string.Format("cdmProfile::openTemplate {0}", exc.Message));
        return;
      }

      try {
        template = MetadataTemplates.cdmTemplateCollection.OpenTemplate(MetadataTemplates.cdmTemplateCollection.TemplateNames.TIF, this);
        fileTypesImageNode.InsertChild(template);
      } catch (System.IO.FileNotFoundException exc) {
        Trace.WriteLineIf(tsProfile.TraceError, string.Format("cdmProfile::openTemplate {0}", exc.Message));
        return;
      }

      try {
        template = MetadataTemplates.cdmTemplateCollection.OpenTemplate(MetadataTemplates.cdmTemplateCollection.TemplateNames.PDF, this);
        nodeOfDefaultNode.InsertChild(template);
      } catch (System.IO.FileNotFoundException exc) {
        Trace.WriteLineIf(tsProfile.TraceError, string.Format("cdmProfile::openTemplate {0}", exc.Message));
        return;
      }

      try {
        template = MetadataTemplates.cdmTemplateCollection.OpenTemplate(MetadataTemplates.cdmTemplateCollection.TemplateNames.CPD, this);
        nodeOfDefaultNode.InsertChild(template);
      } catch (System.IO.FileNotFoundException exc) {
        Trace.WriteLineIf(tsProfile.TraceError, string.Format("cdmProfile::openTemplate {0}", exc.Message));
        return;
      }

      try {
        template = MetadataTemplates.cdmTemplateCollection.OpenTemplate(MetadataTemplates.cdmTemplateCollection.TemplateNames.Audio, this);
        nodeOfDefaultNode.InsertChild(template);
      } catch (System.IO.FileNotFoundException exc) {
        Trace.WriteLineIf(tsProfile.TraceError, string.Format("cdmProfile::openTemplate {0}", exc.Message));
        return;
      }

      try {
        template = MetadataTemplates.cdmTemplateCollection.OpenTemplate(MetadataTemplates.cdmTemplateCollection.TemplateNames.URL, this);
        nodeOfDefaultNode.InsertChild(template);
      } catch (System.IO.FileNotFoundException exc) {
        Trace.WriteLineIf(tsProfile.TraceError, string.Format("cdmProfile::openTemplate {0}", exc.Message));
        return;
      }

      try {
        template = MetadataTemplates.cdmTemplateCollection.OpenTemplate(MetadataTemplates.cdmTemplateCollection.TemplateNames.Video, this);
        nodeOfDefaultNode.InsertChild(template);
      } catch (System.IO.FileNotFoundException exc) {
        Trace.WriteLineIf(tsProfile.TraceError, string.Format("cdmProfile::openTemplate {0}", exc.Message));
      }
    } //openTemplates()

    /// <summary>
    /// Enumerates the whole tree and returns the first template with the given name, throwing
    /// ArgumentOutOfRangeException when none matches; with no tree yet it first calls
    /// InitializeTemplates, which only starts the downloads, so the returned collection may still
    /// be loading.
    /// </summary>
    public MetadataTemplates.cdmTemplateCollection GetTemplateCollection(MetadataTemplates.cdmTemplateCollection.TemplateNames TemplateName) {

      if (p_templates == null) {
        InitializeTemplates();
      }

      foreach (INode node in p_templates) {
        if (((MetadataTemplates.cdmTemplateCollection)node.Data).TemplateName == TemplateName) {
          return (MetadataTemplates.cdmTemplateCollection)node.Data;
        }
      }
      throw new System.ArgumentOutOfRangeException("TemplateName");
    }

    /// <summary>
    /// Starts from the node directly under the tree root, the default template, so Templates must
    /// exist; getTemplateCollection decides how inactive templates fall back to a parent.
    /// </summary>
    public MetadataTemplates.cdmTemplateCollection GetTemplateCollection(cdmFileType.FileType ft) {
      MetadataTemplates.cdmTemplateCollection ret = getTemplateCollection(Templates.Root.Child, ft);

      return ret;
    }
    /// <summary>
    /// Searches the children of node for one whose FileTypes contain ft and returns the most
    /// specific active template on that branch, or node's own template when nothing active matches;
    /// only the first matching child is followed. Example: for a file type listed by the image node
    /// and one of its children, the child is returned if active, the image template if only image
    /// is active, and the default template if neither is.
    /// </summary>
    private MetadataTemplates.cdmTemplateCollection getTemplateCollection(INode node, cdmFileType.FileType ft) {
      if (node == null) {
        throw new System.ArgumentNullException();
      }

      MetadataTemplates.cdmTemplateCollection tmp, thisnode = (MetadataTemplates.cdmTemplateCollection)node.Data;

      foreach (INode n in node.Nodes) {
        tmp = (MetadataTemplates.cdmTemplateCollection)n.Data;
        cdmFileType.FileType[] fts = tmp.FileTypes;

        bool thisnodehasft = Array.Exists(fts, delegate(cdmFileType.FileType ft2) {
          if (ft == ft2) {
            return true;
          }
          return false;
        });
        if (thisnodehasft) {
          if (tmp.Active) {
            if (n.HasChild) {
              return getTemplateCollection(n, ft);
            } else {
              return tmp;
            }            
          } else {
            if (n.HasChild) {
              tmp = getTemplateCollection(n, ft);
              // The recursive call returns n's own template when nothing active was found beneath
              // it; since n is inactive, the search falls back to this node's template instead.
              if (tmp == n.Data) {
                return thisnode;
              } else {
                return tmp;
              }
            } else {
              return thisnode;
            }
          }
        }
      }
      // No child lists ft, so this node's template is the answer.
      return thisnode;

    }
    /// <summary>
    /// Saves every template below NodeToAdd, depth first, into saveDirectory; NodeToAdd's own data
    /// is not saved, which lets callers pass the tree root.
    /// </summary>
    private void SaveTemplates(INode NodeToAdd, string saveDirectory) {
      foreach (INode node in NodeToAdd.Nodes) {
        MetadataTemplates.cdmTemplateCollection tmp = (MetadataTemplates.cdmTemplateCollection)node.Data;
        tmp.Save(saveDirectory);

        if (node.HasChild) {
          SaveTemplates(node, saveDirectory);
        }


      }
    } //SaveTemplates()

    //
    // Saved Search Routines
    //
    public void AddSavedSearch(String searchName, String[] searchStrings, uint numResults, int searchType) {

      // First use creates all ten slots and fills slot 0 with a copy of the search strings.
      if (SavedSearches == null) {
        SavedSearches = new SavedSearch[MaxNumberOfSavedSearches];
        SavedSearches[0].Name = searchName;
        SavedSearches[0].ResultsPerPage = numResults;
        SavedSearches[0].SearchStrings = new string[searchStrings.Length];
        Array.Copy(searchStrings, SavedSearches[0].SearchStrings, searchStrings.Length);
        SavedSearches[0].SearchType = searchType;
        return;
      }

      // Slots are checked in index order, and the first one that either has this name or is empty
      // is used.
      for (int i = 0; i < SavedSearches.Length; i++) {
        if (searchName == SavedSearches[i].Name) {
          SavedSearches[i].Name = searchName;
          // An existing entry gets a fresh copy, so later changes to the caller's array do not
          // reach it.
          SavedSearches[i].SearchStrings = new string[searchStrings.Length];
          Array.Copy(searchStrings, SavedSearches[i].SearchStrings, searchStrings.Length);
          SavedSearches[i].ResultsPerPage = numResults;
          SavedSearches[i].SearchType = searchType;

          return;
        }

        if (String.IsNullOrEmpty(SavedSearches[i].Name)) {
          SavedSearches[i].Name = searchName;
          // A free slot stores the caller's array itself, not a copy.
          SavedSearches[i].SearchStrings = searchStrings;
          SavedSearches[i].ResultsPerPage = numResults;
          SavedSearches[i].SearchType = searchType;
          return;
        }
      }
      // Reached only when every slot holds a different name.
      throw new ArgumentOutOfRangeException(SOLRINOR.Resources.ErrorMessages.NoRoomForSavedSearch);
    }

    /// <summary>
    /// Matches by Name and clears the first matching slot; ResultsPerPage and SearchType stay, but
    /// the null Name makes the slot free for AddSavedSearch. Nothing happens when no searches exist
    /// or no name matches.
    /// </summary>
    public void DeleteSavedSearch(SavedSearch searchToDelete) {
      if (SavedSearches == null) {
        return;
      }

      for (int i = 0; i < SavedSearches.Length; i++) {
        if (searchToDelete.Name == SavedSearches[i].Name) {
          SavedSearches[i].Name = null;
          SavedSearches[i].SearchStrings = null;
          return;
        }
      }
    }

    /// <summary>
    /// ProfileName, so lists of profiles display their names.
    /// </summary>
    public override string ToString() {
      return ProfileName;
    }

    /// <summary>
    /// Folder holding this user's local profiles for a collection: Application.UserAppDataPath with
    /// its last segment removed, joined with the collection alias minus any leading slashes.
    /// </summary>
    public static string GetLocalProfileLocation(cdmCollection collectionForProfile) {
      string loc, user;

      //Get the local profile location
      user = Application.UserAppDataPath;
      // Example: <root>\a\b becomes <root>\a, and an alias of /photos then gives <root>\a\photos.
      loc = user.Substring(0, user.LastIndexOf(System.IO.Path.DirectorySeparatorChar));
      loc = System.IO.Path.Combine(loc, collectionForProfile.CollectionAlias.TrimStart('/'));

      return loc;
    }

    /// <summary>
    /// Function to create a new profile.  It will create the profile directory structure and save the serialized profile to the xml file.
    /// </summary>
    /// <param name="collectionForProfile">cdmCollection collectionForProfile the collection that this profile is for</param>
    /// <param name="profName">string profName the name of the profile to be created.</param>
    /// <returns>cdmProfile the profile that was created.</returns>
    public static cdmProfile CreateNewLocalProfile(cdmCollection collectionForProfile, string profName) {
      // Creates a local profile from the default template; a null or empty name fails here with
      // ArgumentNullException or ArgumentException before the overload runs.
      if (collectionForProfile == null) {
        throw new ArgumentNullException("collectionForProfile");
      }
      if (profName == null) {
        throw new ArgumentNullException("profName");
      }
      if (profName.Length <= 0) {
        throw new System.ArgumentException("profName needs to be specified.");
      }

      ProfileInformation profInfo = new ProfileInformation();
      // This name is a marker that the overload replaces with the template file in the
      // application's startup folder.
      profInfo.ProfileName = "Default Profile Template";

      return CreateNewLocalProfile(collectionForProfile, profName, profInfo);
    }

    /// <summary>
    /// Creates, initializes, registers and saves a local profile and makes it the current one, in
    /// this order: uniqueness and count checks, template or defaults, name and location, folder,
    /// InitializeNewProfile, registration, save, Instance, recent projects, spell check. It all
    /// runs under a lock on the type so two creations cannot both pass the name check.
    /// </summary>
    public static cdmProfile CreateNewLocalProfile(cdmCollection collectionForProfile, string profName, ProfileInformation profileTemplate) {
      if (string.IsNullOrEmpty(profName)) {
        throw new System.ArgumentNullException("profName");
      }
      if (collectionForProfile == null) {
        throw new System.ArgumentNullException("collectionForProfile");
      }

      // The same type lock guards CreateNewSharedProfile and LoadProfile.
      lock (typeof(cdmProfile)) {
        if (DoesProfileNameExist(collectionForProfile, profName)) {
          throw new System.ApplicationException(string.Format(SOLRINOR.Resources.ErrorMessages.UniqueProfileName, profName));
        }

        ProfileInformation[] profiles = collectionForProfile.GetCollectionProfiles();
        if (profiles != null) {
          // A collection already holding 20 profiles refuses another; with 19 one more is allowed.
          if (profiles.Length >= 20) {
            throw new System.ApplicationException(SOLRINOR.Resources.ErrorMessages.MaxNumberOfProfilesExceeded);
          }
        }

        // The marker name means <startup folder>\Default Profile Template.xml; any other template
        // is read from its own ProfilePath and name.
        if ("Default Profile Template" == profileTemplate.ProfileName) {
          profileTemplate = new ProfileInformation();
          profileTemplate.ProfileCollection = collectionForProfile;
          profileTemplate.ProfileName = "Default Profile Template";
          profileTemplate.ProfilePath = Application.StartupPath;
        }
        string filePath = Path.Combine(profileTemplate.ProfilePath, profileTemplate.ProfileName + ".xml");

        // The template file is deserialized into a cdmProfile whose settings become the new
        // profile's starting values.
        XmlSerializer x = new XmlSerializer(typeof(cdmProfile));
        //Read serialization from default template
        cdmProfile newProf;

        Stream tFS = null;
        try {
          tFS = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
          newProf = (cdmProfile)x.Deserialize(tFS);
        } catch (System.IO.FileNotFoundException) {
          // No template file means a profile built with the collection constructor's defaults.
          newProf = new cdmProfile(collectionForProfile);
        } finally {
          if (tFS != null) {
            tFS.Close();
          }
        }

        // Setting ProfileName validates it, so an illegal or too long name throws before any
        // folder is created.
        newProf.ProfileName = profName;
        newProf.ProfileFileName = profName + ".xml";
        newProf.ProfileType = cdmProfile.PROFILE_TYPE.local;

        //Get the local profile location
        string loc, user = Application.UserAppDataPath;
        loc = user.Substring(0, user.LastIndexOf(System.IO.Path.DirectorySeparatorChar));
        loc = System.IO.Path.Combine(loc, collectionForProfile.CollectionAlias.TrimStart('/'));
        // Same computation as GetLocalProfileLocation, plus a folder named after the profile.
        newProf.ProfileLocation = System.IO.Path.Combine(loc, profName);


        //
        // Create the profile directory
        //
        if (!System.IO.Directory.Exists(newProf.ProfileLocation)) {
          System.IO.Directory.CreateDirectory(newProf.ProfileLocation);
        }

        // Must follow the ProfileType and ProfileLocation assignments, since it chooses the
        // staging area from the type.
        newProf.InitializeNewProfile(collectionForProfile);

        // If the collection rejects registration with ArgumentOutOfRangeException, the new folder
        // is removed, ignoring any delete error, and the exception is rethrown.
        try {
          collectionForProfile.CreateProfileInformation(newProf);
        } catch (ArgumentOutOfRangeException) {
          //cleanup profile directory
          try {
            System.IO.Directory.Delete(newProf.ProfileLocation, true);
          } catch (Exception) {

          }
          throw;
        }

        // No stream is open yet, so this creates <ProfileLocation>\<name>.xml and keeps it open.
        newProf.SaveProfile();

        //Set the current Profile
        cdmProfile.Instance = newProf;
        // Adds the profile to the recent projects kept for its server.
        cdmOptionsGlobal.saveServerMRUProject(newProf, newProf.Collection.serverURL);

        SpellCheck.InitializeNew(newProf);


        return newProf;
      }
    }

    /// <summary>
    /// Compares proposedName with each registered profile name exactly, so names differing only in
    /// case count as different; null or empty arguments throw.
    /// </summary>
    public static bool DoesProfileNameExist(cdmCollection coll, string proposedName) {
      if (coll == null) {
        throw new System.ArgumentNullException(SOLRINOR.Resources.ErrorMessages.NoCollectionSpecified);
      }
      if (string.IsNullOrEmpty(proposedName)) {
        throw new System.ArgumentNullException(SOLRINOR.Resources.ErrorMessages.ProjectNameIsNull);
      }

      ProfileInformation[] profiles = coll.GetCollectionProfiles();
      if (profiles == null) { return false; }

      foreach (ProfileInformation pi in coll.GetCollectionProfiles()) {
        if (proposedName == pi.ProfileName) {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Function to create a new profile.  It will create the profile directory structure and save the serialized profile to the xml file.
    /// </summary>
    /// <param name="profilePath">string profilePath the location of the profile</param>
    /// <param name="collectionForProfile">cdmCollection collectionForProfile the collection that this profile is for</param>
    /// <param name="profName">string profName the name of the profile to be created.</param>
    /// <returns>cdmProfile the profile that was created.</returns>
    public static cdmProfile CreateNewSharedProfile(cdmCollection collectionForProfile, string profilePath, string profName) {
      // Creates a shared profile from the default template; this overload takes the path before
      // the name, while the one it calls takes the name first.
      Trace.WriteLineIf(tsProfile.TraceInfo, "cdmProfile::CreateNewSharedProfile Entering");

      ProfileInformation profInfo = new ProfileInformation();
      profInfo.ProfileName = "Default Profile Template";

      return CreateNewSharedProfile(collectionForProfile, profName, profilePath, profInfo);
    }
    /// <summary>
    /// Shared counterpart of CreateNewLocalProfile: the profile folder is profilePath\alias\name
    /// instead of under application data, and the type is shared.
    /// </summary>
    public static cdmProfile CreateNewSharedProfile(cdmCollection collectionForProfile, string profName, string profilePath, ProfileInformation profileTemplate) {
      if (profName == null) {
        throw new System.ArgumentNullException("profName");
      }
      if (collectionForProfile == null) {
        throw new System.ArgumentNullException("collectionForProfile");
      }
      if (profName.Length <= 0) {
        throw new System.ArgumentException(SOLRINOR.Resources.ErrorMessages.ProjectNameNotSpecified, "profName");
      }
      Trace.WriteLineIf(tsProfile.TraceInfo, "cdmProfile::CreateNewSharedProfile Entering");

      lock (typeof(cdmProfile)) {
        if (DoesProfileNameExist(collectionForProfile, profName)) {
          throw new System.ApplicationException(string.Format(SOLRINOR.Resources.ErrorMessages.NonUniqueProjectName, profName));
        }

        if ("Default Profile Template" == profileTemplate.ProfileName) {
          Trace.WriteLineIf(tsProfile.TraceVerbose, "cdmProfile::CreateNewSharedProfile using default profile template");
          profileTemplate = new ProfileInformation();
          profileTemplate.ProfileCollection = collectionForProfile;
          profileTemplate.ProfileName = "Default Profile Template";
          profileTemplate.ProfilePath = Application.StartupPath;
        }
        string filePath = Path.Combine(profileTemplate.ProfilePath, profileTemplate.ProfileName + ".xml");

        XmlSerializer x = new XmlSerializer(typeof(cdmProfile));
        //Read serialization from default template
        cdmProfile newProf;
        Stream tFS = null;
        try {
          // The template is opened without sharing, so the open fails while another handle on that
          // file is held.
          tFS = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.None);
          newProf = (cdmProfile)x.Deserialize(tFS);
        } catch (System.IO.FileNotFoundException) {
          newProf = new cdmProfile(collectionForProfile);
        } finally {
          if (tFS != null) {
            tFS.Close();
          }
        }

        newProf.ProfileName = profName;
        newProf.ProfileFileName = profName + ".xml";
        // Set before InitializeNewProfile so the staging area becomes [Shared].
        newProf.ProfileType = cdmProfile.PROFILE_TYPE.shared;

        //Get the profile location
        string loc = profilePath;
        // Example: profilePath X:\p, alias /photos and name Scans give X:\p\photos\Scans.
        loc = System.IO.Path.Combine(loc, collectionForProfile.CollectionAlias.TrimStart('/'));
        newProf.ProfileLocation = System.IO.Path.Combine(loc, profName);

        //
        // Create the profile directory
        //
        if (!System.IO.Directory.Exists(newProf.ProfileLocation)) {
          System.IO.Directory.CreateDirectory(newProf.ProfileLocation);
        }

        newProf.InitializeNewProfile(collectionForProfile);
        collectionForProfile.CreateProfileInformation(newProf);
        newProf.SaveProfile();

        //Set the current Profile
        cdmProfile.Instance = newProf;
        cdmOptionsGlobal.saveServerMRUProject(newProf, newProf.Collection.serverURL);

        SpellCheck.InitializeNew(newProf);

        return newProf;
      }
    }

    /// <summary>
    /// Opens a saved profile: deserializes its file, keeps that file locked open as the profile
    /// stream, applies stored credentials, makes it Instance and rebuilds it with
    /// InitializeOpenProfile. The previous Instance is disposed only after the new one initializes;
    /// if initialization throws one of the three handled types, Instance is restored and the error
    /// rethrown.
    /// </summary>
    public static cdmProfile LoadProfile(ProfileInformation profileInfo) {
      cdmProfile tProfConf;
      cdmProfile tCP;

      string filePath = System.IO.Path.Combine(profileInfo.ProfilePath, profileInfo.ProfileFileName);
      lock (typeof(cdmProfile)) {
        Trace.WriteLineIf(tsProfile.TraceVerbose, string.Format("cdmProfile::LoadProfile Entereing"));

        XmlSerializer x = new XmlSerializer(typeof(cdmProfile));
        Stream stream;
        try {
          // ReadWrite with FileShare.None: the stream is kept for SaveProfile, and no other handle
          // can open the file while the profile is open.
          stream = new FileStream(filePath,
                                                  System.IO.FileMode.Open,
                                                  System.IO.FileAccess.ReadWrite,
                                                  System.IO.FileShare.None);
          tProfConf = (cdmProfile)x.Deserialize(stream);
        } catch (InvalidOperationException excIO) {
          Trace.WriteLineIf(tsProfile.TraceError, string.Format("cdmProfile::LoadProfile InvalidOperationException attempting to deserialize {0} error is {1}", filePath, excIO.Message));
          // XmlSerializer reports bad content as InvalidOperationException; the file path is
          // attached under the key filename for the caller.
          excIO.Data.Add("filename", filePath);
          throw;
        }

        tProfConf.ProfileFileStream = stream;
        // Name, location and file name come from profileInfo and override whatever the file held;
        // the ProfileName setter validates the name again.
        tProfConf.ProfileName = profileInfo.ProfileName;
        tProfConf.ProfileLocation = profileInfo.ProfilePath;
        tProfConf.ProfileFileName = profileInfo.ProfileFileName;

        //Fixup credentials
        if (!string.IsNullOrEmpty(profileInfo.Username) && !string.IsNullOrEmpty(profileInfo.Password)) {
          // Applied only when both a user name and a stored password exist; the stored password is
          // decrypted before it goes to the server.
          profileInfo.ProfileCollection.server.SetCredentials(profileInfo.Username, cdmOptionsGlobal.Decrypt(profileInfo.Password));
        }
        //Set the profileInfo's last access information to this;
        profileInfo.ProfileCollection.UpdateProfileInformation(tProfConf);

        // The old profile is remembered so a failed open can put it back.
        tCP = cdmProfile.Instance;
        cdmProfile.Instance = tProfConf;

        try {
          tProfConf.InitializeOpenProfile(profileInfo.ProfileCollection);
        } catch (System.Xml.XmlException excXml) {
          Trace.WriteLineIf(tsProfile.TraceError, string.Format("cdmProfile::LoadProfile {0}", excXml.Message));
          // Each handler restores the previous profile as Instance before rethrowing.
          cdmProfile.Instance = tCP;
          throw;
        } catch (System.IO.FileNotFoundException excFNF) {
          Trace.WriteLineIf(tsProfile.TraceError, string.Format("cdmProfile::LoadProfile {0}", excFNF.Message));
          cdmProfile.Instance = tCP;
          throw;
        } catch (TypeInitializationException excTInit) {
          Trace.WriteLineIf(tsProfile.TraceError, string.Format("cdmProfile::LoadProfile {0}", excTInit.Message));
          cdmProfile.Instance = tCP;
          throw;
        }
        //Dispose of the current profile that is opened
        if (tCP != null) {
          // Disposed only now, closing its profile file, after the new profile has opened.
          tCP.Dispose();
        }

        // The recent-projects entry and the URL history are updated last, still under the type
        // lock.
        cdmOptionsGlobal.saveServerMRUProject(tProfConf, tProfConf.Collection.serverURL);


        cdmOptionsGlobal.Instance.AddURLtoHistory(new System.Uri(tProfConf.Collection.serverURL), true);

      }


      return tProfConf;
    }

    /// <summary>
    /// Deletes the profile folder recursively and then unregisters the profile; a missing folder or
    /// denied access is only traced, so the registration is removed even when files remain.
    /// </summary>
    public static void DeleteProfile(ProfileInformation profileToDelete) {
      Trace.WriteLineIf(tsProfile.TraceInfo, "cdmProfile::DeleteProfile Entering");

      if (string.IsNullOrEmpty(profileToDelete.ProfilePath)) {
        throw new System.ArgumentNullException(profileToDelete.ProfilePath);
      }

      try {
        System.IO.Directory.Delete(profileToDelete.ProfilePath, true);
      } catch (System.IO.DirectoryNotFoundException exDNF) {
        Trace.WriteLineIf(tsProfile.TraceWarning, exDNF.Message);
      } catch (System.UnauthorizedAccessException exUA) {
        Trace.WriteLineIf(tsProfile.TraceWarning, exUA.Message);
      }

      cdmCollection.RemoveProfile(profileToDelete);
    }


    /// <summary>
    /// Import Shared Profile
    /// </summary>
    /// <param name="ProfileSettings"></param>
    /// <param name="user"></param>
    /// <param name="pass"></param>
    /// <returns></returns>
    public static ProfileInformation ImportSharedProfile(string ProfileSettings, string user, string pass) {
      // Reads an exported profile's information file, connects to its server, finds the collection
      // and returns a ProfileInformation pointing at the file's folder. Throws ProfileException
      // when the collection is missing or a registered profile already has the same path or name.
      Trace.WriteLineIf(tsProfile.TraceInfo, "cdmProfile::ImportSharedProfile Entering");
      Trace.WriteLineIf(tsProfile.TraceVerbose, string.Format("cdmProfile::ImportSharedProfile ProfileSettings-{0}", ProfileSettings));

      if (string.IsNullOrEmpty(ProfileSettings)) {
        throw new System.ArgumentNullException(SOLRINOR.Resources.ErrorMessages.FileNotSpecified);
      }
      if (!File.Exists(ProfileSettings)) {
        throw new System.IO.FileNotFoundException(string.Format(SOLRINOR.Resources.ErrorMessages.FileNotFound, ProfileSettings));
      }

      string serverurl;
      string collectionAlias;
      XmlReader xmlR = null;
      XmlReaderSettings xmlRS = new XmlReaderSettings();

      ProfileInformation pi = new ProfileInformation();

      // The file is read as a fragment: five sibling elements with no root.
      FileStream fs = new FileStream(ProfileSettings, FileMode.Open, FileAccess.Read, FileShare.Read);
      Trace.WriteLineIf(tsProfile.TraceVerbose, "cdmProfile::ImportSharedProfile ProfileSettings Profile Settings file opened");

      try {
        xmlRS.ConformanceLevel = ConformanceLevel.Fragment;
        xmlR = XmlReader.Create(fs, xmlRS);

        xmlR.MoveToElement();
        // ReadElementString checks each element name, so the elements must come in the order
        // writeExportInformation writes them; any other order throws XmlException.
        serverurl = xmlR.ReadElementString(TagServerURL);
        collectionAlias = xmlR.ReadElementString(TagCollectionAlias);
        pi.ProfileName = xmlR.ReadElementString(TagProfileName);
        // This is parsed with the current culture; the sortable date written at export reads the
        // same in any culture.
        pi.LastAccessed = Convert.ToDateTime(xmlR.ReadElementString(TagLastAccessed));
        pi.LastAccessedBy = xmlR.ReadElementString(TagLastAccessedBy);

        // The profile folder is the one holding the chosen settings file.
        pi.ProfilePath = System.IO.Path.GetDirectoryName(ProfileSettings);
      } finally {
        if (xmlR != null) {
          xmlR.Close();
        }
        if (fs != null) {
          fs.Close();
        }
      }
      Trace.WriteLineIf(tsProfile.TraceVerbose, "cdmProfile::ImportSharedProfile ProfileSettings finished reading settings");

      if (!string.IsNullOrEmpty(user) && !string.IsNullOrEmpty(pass)) {
        // Credentials are stored globally for the server URL only when both user and password are
        // given.
        cdmOptionsGlobal.SetCredentials(new Uri(serverurl), user, pass);
      }

      cdmServer svr = new cdmServer(serverurl);

      // Begin followed at once by End makes this a blocking wait for the server's collection list.
      IAsyncResult iar = svr.BeginGetCollectionInfo(null);
      svr.EndGetCollectionInfo(iar);
      Trace.WriteLineIf(tsProfile.TraceVerbose, "cdmProfile::ImportSharedProfile got collection info");


      pi.ProfileCollection = svr.GetCollection(collectionAlias);
      if (pi.ProfileCollection == null) {
        throw new ProfileException(string.Format("Collection with alias {0} does not exist on {1}.", collectionAlias, serverurl));
      }

      ProfileInformation[] CurProfs = pi.ProfileCollection.GetCollectionProfiles();

      Trace.WriteLineIf(tsProfile.TraceVerbose, "cdmProfile::ImportSharedProfile checking for already existing projects");
      if (CurProfs != null) {
        foreach (ProfileInformation profile in CurProfs) {
          Trace.WriteLineIf(tsProfile.TraceVerbose, string.Format("cdmProfile::ImportSharedProfile checking project {0}", profile.ProfileName));
          // A match on either the folder or the name counts as a duplicate.
          if (profile.ProfilePath == pi.ProfilePath || profile.ProfileName == pi.ProfileName) {
            throw new ProfileException(string.Format(SOLRINOR.Resources.ErrorMessages.ProjectExists, pi.ProfileName));
          }
        }
      }
      Trace.WriteLineIf(tsProfile.TraceVerbose, "cdmProfile::ImportSharedProfile End");

      return pi;
    }

    /// <summary>
    /// Copies an exported profile folder into this user's local profile area under projectName and
    /// registers it in the current user's registry. The file whose base name equals the exported
    /// profile name is copied as projectName.xml; other top-level files and the files of each
    /// direct subfolder keep their names, and deeper folders are not copied. Copies never
    /// overwrite, so an existing target file makes File.Copy throw.
    /// </summary>
    public static void ImportProfile(string profileDirectoryToImport, string projectName, ProfileInformation profInfo) {
      if (string.IsNullOrEmpty(profileDirectoryToImport)) {
        throw new System.ArgumentNullException("profileDirectoryToImport");
      }
      if (!System.IO.Directory.Exists(profileDirectoryToImport)) {
        throw new System.IO.DirectoryNotFoundException();
      }

      string profileExportInformationFile = System.IO.Path.Combine(profileDirectoryToImport, ExportFileInformationFileName);
      XmlReaderSettings xmlRS = new XmlReaderSettings();
      // Only the first three elements, server-url, collection-alias and profile_name, are read, in
      // that order.
      FileStream fs = new FileStream(profileExportInformationFile, FileMode.Open, FileAccess.Read, FileShare.Read);

      xmlRS.ConformanceLevel = ConformanceLevel.Fragment;
      XmlReader xmlR = XmlReader.Create(fs, xmlRS);
      string serverurl, collection, profName;

      xmlR.MoveToElement();
      serverurl = xmlR.ReadElementString("server-url");
      collection = xmlR.ReadElementString("collection-alias");
      profName = xmlR.ReadElementString("profile_name");

      fs.Close();

      //get project name
      string proj = projectName;
      string loc;

      //Create directory and copy files
      string user = Application.UserAppDataPath;
      loc = user.Substring(0, user.LastIndexOf(System.IO.Path.DirectorySeparatorChar));
      // Substring(1) drops the first character of the alias, expecting one leading slash, e.g.
      // /photos gives photos.
      loc = System.IO.Path.Combine(loc, collection.Substring(1));
      loc = System.IO.Path.Combine(loc, proj);

      if (!System.IO.Directory.Exists(loc)) {
        System.IO.Directory.CreateDirectory(loc);
      }

      //Copy Files over
      string[] files = System.IO.Directory.GetFiles(profileDirectoryToImport);
      string tfile;

      foreach (string file in files) {
        // Example: with exported profile name Old and projectName New, Old.xml is copied as
        // New.xml.
        if (System.IO.Path.GetFileNameWithoutExtension(file) == profName) {
          tfile = System.IO.Path.Combine(loc, proj + ".xml");
        } else {
          tfile = System.IO.Path.Combine(loc, System.IO.Path.GetFileName(file));
        }
        System.IO.File.Copy(file, tfile);
      }

      string[] dirs = System.IO.Directory.GetDirectories(profileDirectoryToImport);
      string tloc;
      foreach (string dir in dirs) {
        tloc = System.IO.Path.Combine(loc, System.IO.Path.GetFileName(dir));
        System.IO.Directory.CreateDirectory(tloc);

        foreach (string file in System.IO.Directory.GetFiles(dir)) {
          tfile = System.IO.Path.Combine(tloc, System.IO.Path.GetFileName(file));
          System.IO.File.Copy(file, tfile);
        }
      }


      //Update registry
      Microsoft.Win32.RegistryKey reg = Microsoft.Win32.Registry.CurrentUser;
      Microsoft.Win32.RegistryKey regsoft = null;
      Microsoft.Win32.RegistryKey regServer = null;
      Microsoft.Win32.RegistryKey regSubKey = null;

      try {
        // Keys run HKCU\Software\<company>\<product>\<server URL>\<alias>, with company and
        // product names taken from Application; the server key must already exist, and the alias
        // key is created when missing.
        regsoft = reg.OpenSubKey("Software");
        regsoft = regsoft.OpenSubKey(Application.CompanyName);
        regsoft = regsoft.OpenSubKey(Application.ProductName);


        regServer = regsoft.OpenSubKey(serverurl, true);
        regSubKey = regServer.OpenSubKey(collection.TrimStart('/'), true);
        if (regSubKey == null) {
          regSubKey = regServer.CreateSubKey(collection.TrimStart('/'));
        }
        // SetValue stores a DateTime as its string form, since the registry has no date type.
        regSubKey.SetValue("Last Accessed", DateTime.Now);
        if (profInfo.ProfileCollection != null) {
          regSubKey.SetValue("Collection Name", profInfo.ProfileCollection.CollectionName);
        }
        // A subkey per project records its name, its local folder and the access time.
        regSubKey = regSubKey.CreateSubKey(proj);
        regSubKey.SetValue("Profile Name", proj);
        regSubKey.SetValue("Path", loc);
        regSubKey.SetValue("Last Accessed", DateTime.Now);

        cdmOptionsGlobal.Instance.AddURLtoHistory(new System.Uri(serverurl), false);
      } finally {
        reg.Close();
        if (regServer != null) {
          regServer.Close();
        }
        if (regSubKey != null) {
          regSubKey.Close();
        }
      }
    } //ImportProfile()

    /// <summary>
    /// Same reading and lookup as ImportSharedProfile, except that credentials go only to this
    /// server object and the duplicate check can be skipped with ignoreDuplicateName.
    /// </summary>
    public static ProfileInformation GetExportedProfileInformation(string profileDirectory, Boolean ignoreDuplicateName, string user, string pass) {
      string serverurl;
      string collectionAlias;
      XmlReader xmlR;
      XmlReaderSettings xmlRS = new XmlReaderSettings();

      ProfileInformation pi = new ProfileInformation();

      string fn = System.IO.Path.Combine(profileDirectory, ExportFileInformationFileName);

      FileStream fs = new FileStream(fn, FileMode.Open, FileAccess.Read, FileShare.Read);

      xmlRS.ConformanceLevel = ConformanceLevel.Fragment;
      xmlR = XmlReader.Create(fs, xmlRS);
      try {


        xmlR.MoveToElement();
        serverurl = xmlR.ReadElementString(TagServerURL);
        collectionAlias = xmlR.ReadElementString(TagCollectionAlias);
        pi.ProfileName = xmlR.ReadElementString(TagProfileName);
        pi.LastAccessed = Convert.ToDateTime(xmlR.ReadElementString(TagLastAccessed));
        pi.LastAccessedBy = xmlR.ReadElementString(TagLastAccessedBy);

        pi.ProfilePath = System.IO.Path.GetDirectoryName(fn);
      } finally {
        xmlR.Close();
        fs.Close();
      }

      cdmServer svr = new cdmServer(serverurl);
      if (!string.IsNullOrEmpty(user) && !string.IsNullOrEmpty(pass)) {
        // Credentials apply just to svr, not to the global store that ImportSharedProfile writes.
        svr.SetCredentials(user, pass);
      }
      IAsyncResult iar = svr.BeginGetCollectionInfo(null);
      svr.EndGetCollectionInfo(iar);

      pi.ProfileCollection = svr.GetCollection(collectionAlias);

      //Check that we don't have a profile with the same name in the targeted directory
      if (!ignoreDuplicateName) {
        // A registered profile with the same folder or name throws ProfileException.
        ProfileInformation[] CurProfs = pi.ProfileCollection.GetCollectionProfiles();
        if (CurProfs != null) {
          foreach (ProfileInformation profile in CurProfs) {
            if (profile.ProfilePath == pi.ProfilePath || profile.ProfileName == pi.ProfileName) {
              throw new ProfileException(string.Format(SOLRINOR.Resources.ErrorMessages.ProjectExists, pi.ProfileName));
            }
          }
        }
      }

      return pi;
    }

    /// <summary>
    /// Updates the profile account information in the registry.
    /// </summary>
    /// <param name="collectionAlias"></param>
    /// <param name="profileName"></param>
    /// <param name="serverURL"></param>
    /// <param name="user"></param>
    /// <param name="pass"></param>
    public static void UpdateProfileAccountInformation(string collectionAlias, string profileName, string serverURL, string user, string pass) {
      // Stores a profile's user name and encrypted password under
      // HKCU\Software\<company>\<product>\<server URL>\<alias>\<profile>; every key on that path
      // must already exist.
      Microsoft.Win32.RegistryKey reg = Microsoft.Win32.Registry.CurrentUser;
      Microsoft.Win32.RegistryKey regsoft = null;

      try {
        regsoft = reg.OpenSubKey("Software", false);
        regsoft = regsoft.OpenSubKey(Application.CompanyName, false);
        regsoft = regsoft.OpenSubKey(Application.ProductName, false);

        regsoft = regsoft.OpenSubKey(serverURL, true);
        regsoft = regsoft.OpenSubKey(collectionAlias.TrimStart('/'), true);
        regsoft = regsoft.OpenSubKey(profileName, true);


        regsoft.SetValue("username", user);
        // The password is encrypted before it is written, and GetProfileAccountInformation
        // decrypts it on the way back.
        regsoft.SetValue("password", cdmOptionsGlobal.EncryptPassword(pass));

      } finally {
        reg.Close();

        if (regsoft != null) {
          regsoft.Close();
        }

      }
    } //UpdateProfileAccountInformation()

    /// <summary>
    /// Gets the profile account information from the registry.
    /// </summary>
    /// <param name="collectionAlias"></param>
    /// <param name="profileName"></param>
    /// <param name="serverURL"></param>
    /// <param name="user"></param>
    /// <param name="pass"></param>
    public static void GetProfileAccountInformation(string collectionAlias, string profileName, string serverURL, out string user, out string pass) {
      // Reads back what UpdateProfileAccountInformation stored, decrypting the password; the same
      // key path must exist.
      Microsoft.Win32.RegistryKey reg = Microsoft.Win32.Registry.CurrentUser;
      Microsoft.Win32.RegistryKey regsoft = null;

      try {
        regsoft = reg.OpenSubKey("Software", false);
        regsoft = regsoft.OpenSubKey(Application.CompanyName, false);
        regsoft = regsoft.OpenSubKey(Application.ProductName, false);

        regsoft = regsoft.OpenSubKey(serverURL, true);
        regsoft = regsoft.OpenSubKey(collectionAlias.TrimStart('/'), true);
        regsoft = regsoft.OpenSubKey(profileName, true);


        user = (string)regsoft.GetValue("username");
        pass = cdmOptionsGlobal.Decrypt((string)regsoft.GetValue("password"));

      } finally {
        reg.Close();

        if (regsoft != null) {
          regsoft.Close();
        }

      }
    } //GetProfileAccountInformation()

    /// <summary>
    /// Exports the current profile to the specified directory
    /// </summary>
    /// <param name="directoryToExportTo">string directoryToExportTo the directory to export the profile to</param>
    public void Export(string directoryToExportTo) {
      // Writes a portable copy of the profile into a new folder named after the profile:
      // information file, serialized settings, every template and the thumbnail mapper files. The
      // folder must not exist yet; if it does, UnauthorizedAccessException is thrown before
      // anything is written.
      if (string.IsNullOrEmpty(directoryToExportTo)) {
        throw new System.ArgumentNullException("directoryToExportTo");
      }

      if (!System.IO.Directory.Exists(directoryToExportTo)) {
        throw new System.IO.DirectoryNotFoundException(string.Format(SOLRINOR.Resources.ErrorMessages.DirectoryNotFound, directoryToExportTo));
      }

      string exportDirectory = System.IO.Path.Combine(directoryToExportTo, ProfileName.Trim());
      if (System.IO.Directory.Exists(exportDirectory)) {
        throw new System.UnauthorizedAccessException(string.Format(SOLRINOR.Resources.ErrorMessages.ExportDirectoryExists, exportDirectory));
      }
      System.IO.Directory.CreateDirectory(exportDirectory);
      // The information file goes first, in the format ImportProfile, ImportSharedProfile and
      // GetExportedProfileInformation read.
      writeExportInformation(exportDirectory);

      string saveProfileLocation = System.IO.Path.Combine(exportDirectory, ProfileFileName.Trim());
      // A separate stream from ProfileFileStream, so exporting leaves the open profile file
      // untouched.
      FileStream fs = new FileStream(saveProfileLocation, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
      XmlSerializer serializer;
      try {
        serializer = new XmlSerializer(typeof(cdmProfile));
        serializer.Serialize(fs, this);
      } finally {
        fs.Close();
      }

      // Templates land in the same folder as the exported profile file, as SaveProfile does for
      // the live profile.
      if (Templates != null) {
        SaveTemplates(Templates.Root, exportDirectory);
      }

      //Copy over the thumbnailmapper directory
      string thumbnailMapperDirectory = System.IO.Path.Combine(exportDirectory, System.IO.Path.GetFileName(ThumbnailMapper.ThumbnailMapperDirectory));
      // Only the top-level files of the mapper folder are copied, into a folder with the same last
      // name; ThumbnailMapper must be set.
      System.IO.Directory.CreateDirectory(thumbnailMapperDirectory);
      foreach (string tfile in System.IO.Directory.GetFiles(ThumbnailMapper.ThumbnailMapperDirectory)) {
        System.IO.File.Copy(tfile, System.IO.Path.Combine(thumbnailMapperDirectory, System.IO.Path.GetFileName(tfile)));
      }
    } //Export()

    /// <summary>
    /// Function to write the ExportFileInformation.xml file
    /// </summary>
    /// <param name="directoryToExportTo">string directoryToExportTo the profile directory</param>
    private void writeExportInformation(string directoryToExportTo) {
      // Writes the five export information elements in the order the import readers require.
      if (string.IsNullOrEmpty(directoryToExportTo)) {
        throw new System.ArgumentNullException();
      }

      string exportFileInformation = System.IO.Path.Combine(directoryToExportTo, ExportFileInformationFileName);
      // Created fresh, replacing any earlier file, opened for asynchronous I/O with a 1024-byte
      // buffer.
      FileStream xmlFS = new FileStream(exportFileInformation, FileMode.Create, FileAccess.Write, FileShare.None, DefaultNumberofCharactersInTemplateCreator, FileOptions.Asynchronous);
      XmlWriterSettings xmlWS = new XmlWriterSettings();
      xmlWS.Indent = true;
      xmlWS.ConformanceLevel = ConformanceLevel.Fragment;
      XmlWriter xmlW = XmlWriter.Create(xmlFS, xmlWS);
      try {
        xmlW.WriteElementString(TagServerURL, Collection.serverURL);
        xmlW.WriteElementString(TagCollectionAlias, Collection.CollectionAlias);
        xmlW.WriteElementString(TagProfileName, ProfileName);
        // The date is written in the culture-independent sortable form, which readers parse the
        // same in any culture.
        xmlW.WriteElementString(TagLastAccessed, DateTime.Now.ToString("s", CultureInfo.InvariantCulture));
        // The exporting account's user name is recorded as last_accessed_by.
        xmlW.WriteElementString(TagLastAccessedBy, Environment.UserName);
      } finally {
        xmlW.Close();
        xmlFS.Close();
      }
    }


    /// <summary>
    /// Saves into ProfileLocation.
    /// </summary>
    public void SaveProfile() {
      SaveProfile(ProfileLocation);
    }

    /// <summary>
    /// Serializes the settings into the profile file and saves the templates under an instance lock
    /// so two saves never interleave. The first save creates the file in path and keeps the stream
    /// open; later saves truncate and rewrite that same stream, so path matters only the first
    /// time. Last, the collection's record of this profile is updated.
    /// </summary>
    private void SaveProfile(string path) {
      Trace.WriteLineIf(tsProfile.TraceInfo, string.Format("cdmProfile::SaveProfile Entering path={0}", path));

      lock (p_SaveProfileLock) {
        XmlSerializer ser = new XmlSerializer(typeof(cdmProfile));

        if (ProfileFileStream == null) {
          string saveProfileLocation = System.IO.Path.Combine(path, ProfileFileName);
          ProfileFileStream = new FileStream(saveProfileLocation, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
        } else {
          // Truncating first keeps leftover bytes of a longer earlier version from trailing the
          // new XML.
          ProfileFileStream.SetLength(0);
        }

        // The stream stays open after writing; Dispose closes it.
        ser.Serialize(ProfileFileStream, this);

        if (Templates != null) {
          // Templates are written to ProfileLocation even when a different path was passed.
          SaveTemplates(Templates.Root, ProfileLocation);
        }

        // Refreshes the collection's stored information for this profile after each save.
        Collection.UpdateProfileInformation(this);
      }
    } //SaveProfile()
    /// <summary>
    /// Per-instance lock used only by SaveProfile.
    /// </summary>
    private object p_SaveProfileLock = new object();


  } //cdmProfile

} //NameSpace
