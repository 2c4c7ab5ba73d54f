using System;
using System.IO;
using System.Collections;
using System.Xml;
using System.Collections.Generic;  // For List
using System.Text;

using System.Net;
using System.Threading;
using System.Diagnostics;  // For Trace
using System.Windows.Forms;

using System.ComponentModel;  // For working with TypeConverter
using SOLRINOR.Localization;  // For working with Localized EnumConverter

namespace SOLRINOR.MetadataTemplates {


  /// <summary>
  /// A collection of metadata field templates whose values are applied
  /// to items of the matching file types.
  /// </summary>

  public class cdmTemplateCollection : ICollection {
    // Trace switch for debuging/trace statements
    protected static TraceSwitch tsTemplateCollection = new TraceSwitch("tsTemplateCollection","Tracing in template collections");

    // Global constants
    protected const string FileTypeElementTag = "FileType";
    private const string GetTemplateURL = "cgi-bin/admin/getfile.exe?CISOFILE=";
    private const string GetTemplateURLParameter = "/index/settings/templates/";
    private const string TemplateDirectory = "template";

    // this lock Monitor lock to make sure only 1 group of templates is being downloaded/parsed at a time
    private static Object p_BeginTemplateDownloadSync = new Object();
    private static Object p_ReadTextCallbackSync = new Object();
    private static Object p_GetTextPageCallbackSync = new Object();
    private static Object p_ParseMetadataSync = new Object();
    private static Object p_EndTemplateDownloadSync = new Object();
    private static Object p_OpenTemplateSync = new Object();
    private static Object lockObject = new Object();
    // end lock

    // Protected Member Variables
    protected List<AbstractTemplateFieldDataType> p_DefaultTextTypes;
    protected List<AbstractTemplateFieldDataType> p_DefaultDateTypes;
    protected List<AbstractTemplateFieldDataType> p_DefaultFullTextTypes;

    private ITemplateFieldEx[] templateFieldArray;
    private bool p_Active;
    private AbstractTemplateFieldDataType p_DefaultTemplateFieldTextDataType;
    private AbstractTemplateFieldDataType p_DefaultTemplateFieldFullTextDataType;
    private AbstractTemplateFieldDataType p_DefaultTemplateFieldDateDataType;
  
    [TypeConverterAttribute(typeof(LocalizedEnumConverter))]
    public enum TemplateDateFieldTypes : int
    {
        Date = 0,
    }

    [TypeConverterAttribute(typeof(LocalizedEnumConverter))]
    public enum TemplateFullTextFieldTypes : int
    {
        Text = 0,
        OCR = 1,
        DirectoryImport = 2,
    }

    [TypeConverterAttribute(typeof(LocalizedEnumConverter))]
    public enum TemplateNames : int 
    {
      Default,
      Image,
      CPD,
      TIF,
      PDF,
      JPG,
      JPEG2000,
      Video,
      Audio,
      URL
    }

    protected cdmFileType.FileType[] p_FileTypes;
    protected TemplateNames p_TemplateName;

    public AbstractTemplateFieldDataType[] DefaultTextTypes
    {
      get
      {
          return p_DefaultTextTypes.ToArray();
      }
    }

    public AbstractTemplateFieldDataType[] DefaultDateTypes
    {
        get
        {
            return p_DefaultDateTypes.ToArray();
        }
    }

    public AbstractTemplateFieldDataType[] DefaultFullTextTypes
    {
        get
        {
            return p_DefaultFullTextTypes.ToArray();
        }
    }


    /// <summary>
    /// Gets the number of items contained in the collection.
    /// </summary>
    public int Count
    {
      get
      {
        return templateFieldArray.Length;
      }
    }

    /// <summary>
    /// Gets whether the TemplateCollection is in an active state.  If the Template
    /// is active, the ApplyTemplate method will apply it's attributes to the item
    /// passed into the method.
    /// </summary>
    public bool Active 
    {
      get
      {
        return p_Active;
      }

      set
      {
        p_Active = value;
      }
    }


    /// <summary>
    /// Gets whether access to the collection is synchronized (thread safe).
    /// </summary>
    public bool IsSynchronized 
    {
      get
      {
        return false;
      }
    }


    /// <summary>
    /// Gets an object that can be used to synchronize access to the collection.
    /// </summary>
    public object SyncRoot {
      get
      {
        // The collection itself is the sync root. IsSynchronized is false, so callers must lock it
        // themselves.
        return this;
      }
    }


    /// <summary>
    /// Gets the list of applicable file types.
    /// </summary>
    public cdmFileType.FileType[] FileTypes {
        get {
            return p_FileTypes;
        }
    }

    /// <summary>
    /// Gets the name of this Template
    /// </summary>
    public TemplateNames TemplateName 
    {
      get
      {
        return p_TemplateName;
      }
    }

    /// <summary>
    /// makes the template fields accessible through an indexer.
    /// </summary>
    /// <param name="index">the index of the template field</param>
    /// <returns>the template field at the index</returns>
    public ITemplateFieldEx this[int index] {
      get
      {
        try
        {
          // Any failure here is reported as an out-of-range index.
          if( index < templateFieldArray.Length )
            return templateFieldArray[ index ];
          else
            throw new Exception();
        }
        catch
        {
          throw new Exception( string.Format( "Index {0} is out of the range of the objects collection with the count of {1}", index.ToString(), templateFieldArray.Length.ToString() ) );
        }
      }
    }
    
    /// <summary>
    /// Constructor1 - takes an array of cdmMetadata fields to initialize
    /// the collection.
    /// </summary>
    /// <param name="metadataFields">The fields to initialize the collection with.</param>
    public cdmTemplateCollection( cdmMetadata[] metadataFields )
    {
      if( metadataFields == null )
        throw new ArgumentNullException();


      // These must run before initialize, which reads the default data types they set. Swapping
      // the order would give fields a null DefaultType.
      CreateTextDataTypes();
      CreateFullTextDataTypes();
      CreateDateDataTypes();

      p_TemplateName = TemplateNames.Default;
      initialize(metadataFields);

      // Template is active unless we never find a template to be parsed, and this is what
      // the activate boolean is false in other constructors
      Active = true;
    }


    /// <summary>
    /// Constructor2
    /// </summary>
    public cdmTemplateCollection()
    {
      CreateTextDataTypes();
      CreateDateDataTypes();
      CreateFullTextDataTypes();
    }


    /// <summary>
    /// This methods creates and set up the available text types
    /// </summary>
    private void CreateTextDataTypes()
    {
      p_DefaultTextTypes = new List<AbstractTemplateFieldDataType>();

      p_DefaultTextTypes.Add( new cdmTemplateFieldDataTypeText() );
      p_DefaultTextTypes.Add( new cdmTemplateFieldDataTypeMimeType() );
      p_DefaultTextTypes.Add( new cdmTemplateFieldDataTypeChecksum() );
      p_DefaultTextTypes.Add( new cdmTemplateFieldDataTypeFileSize() );
      p_DefaultTextTypes.Add( new cdmTemplateFieldDataTypeFileName() );
      p_DefaultTextTypes.Add( new cdmTemplateFieldDataTypeWindowsUserName() );
      p_DefaultTextTypes.Add( new cdmTemplateFieldDataTypeDirectoryImport() );
      p_DefaultTextTypes.Add(new cdmTemplateFieldDataTypeFileExtension());

      // Index 0 (plain text) is the fallback type for new text fields, so it must stay first in
      // the list.
      p_DefaultTemplateFieldTextDataType = p_DefaultTextTypes[0];
    }

    /// <summary>
    /// This methods creates and set up the available full type types
    /// </summary>
    private void CreateFullTextDataTypes()
    {
      p_DefaultFullTextTypes = new List<AbstractTemplateFieldDataType>();

      p_DefaultFullTextTypes.Add(new cdmTemplateFieldDataTypeText());
      p_DefaultFullTextTypes.Add(new cdmTemplateFieldDataTypeDirectoryImport());
      p_DefaultFullTextTypes.Add(new cdmTemplateFieldDataTypeOCR());
      // Index 0 (plain text) is the default type for new full-text fields.
      p_DefaultTemplateFieldFullTextDataType = p_DefaultFullTextTypes[0];
    }

    /// <summary>
    /// This methods creates and set up the available date types
    /// </summary>
    private void CreateDateDataTypes()
    {
      p_DefaultDateTypes = new List<AbstractTemplateFieldDataType>();

      p_DefaultDateTypes.Add( new cdmTemplateFieldDataTypeDate() );
      p_DefaultTemplateFieldDateDataType = p_DefaultDateTypes[0];

    }


    /// <summary>
    /// Initializes the TemplateCollection
    /// </summary>
    /// <param name="metadataFields">Metadata fields that the TemplateCollection will
    /// contain templates for.</param>
    private void initialize( cdmMetadata[] metadataFields )
    {
      // Fields are built with the p_DefaultTemplateField*DataType members, so the Create*DataTypes
      // methods must run before this.
      if( metadataFields == null )
        throw new ArgumentNullException();

      // Create temporary object collection
      ITemplateFieldEx[] tempTemplateFieldArray = new ITemplateFieldEx[ metadataFields.Length ];
      int counter = 0;

      // populate the template fields
      foreach( cdmMetadata metadata in metadataFields )
      {
        // Template fields should exclude admin and read only fields.
        if( metadata.Admin || metadata.ReadOnly )
          continue;

        if( metadata is cdmDateMetadata  )  // Date Fields
        {
            tempTemplateFieldArray[counter] = new cdmTemplateDateField(metadata, p_DefaultTemplateFieldDateDataType);
        }
        else if( metadata is cdmFullTextMetadata ) // Full Text Fields
        {
            tempTemplateFieldArray[counter] = new cdmTemplateFullTextField(metadata, p_DefaultTemplateFieldFullTextDataType);
        }
        else // for text fields
        {
            tempTemplateFieldArray[counter] = new cdmTemplateTextField(metadata, p_DefaultTemplateFieldTextDataType);
        }
        counter ++;
      }

      // initialize and populate the templateFieldArray
      templateFieldArray = new ITemplateFieldEx[counter];
      // Trims to the fields actually kept. For example, 10 metadata fields with 3 admin or
      // read-only leaves counter = 7, and templateFieldArray has length 7. An empty input gives an
      // empty array, not null.
      Array.Copy(tempTemplateFieldArray, templateFieldArray, counter);
    }


    /// <summary>
    /// Removes all items from the collection.
    /// </summary>
    public void Clear() 
    {
      templateFieldArray = null;
    }


    /// <summary>
    /// Returns an enumerator that iterates through the template fields.
    /// </summary>
    /// <returns>
    /// An IEnumerator over the template fields.
    /// </returns>
    public IEnumerator GetEnumerator()
    {
      return new cdmTemplateEnumerator( templateFieldArray );
    }


    /// <summary>
    /// Determines whether the specified template field is in the collection.
    /// </summary>
    /// <param name="field">
    /// The template field to find in the collection.
    /// </param>
    /// <returns>
    /// true if the field is found in the collection, otherwise it is false.
    /// </returns>
    public bool Contains(cdmTemplateTextField field)
    {
      if( field == null )
        throw new ArgumentNullException();

      foreach( cdmTemplateTextField f in templateFieldArray )
        if( f == field )
          return true;

      return false;
    }


    /// <summary>
    /// Copies the entire collection to a compatible one-dimensional Array, starting
    /// at the specified index of the target array.
    /// </summary>
    /// <param name="array">
    /// The one-dimensional Array that is the destination of the template fields copied
    /// from the collection.
    /// </param>
    /// <param name="arrayIndex">
    /// The zero-based relative index in array at which copying begins.
    /// </param>
    public void CopyTo( Array array, int arrayIndex )
    {
      templateFieldArray.CopyTo( array, arrayIndex );
    }


    /// <summary>
    /// Save the template to disk.
    /// </summary>
    /// <param name="path">
    /// The path to save the template.  The name of the template file is based on
    /// the TemplateName member variable.
    /// </param>
    public void Save( string path )
    {
      string savePath = Path.Combine(path, TemplateDirectory);
      if (!Directory.Exists(savePath))
      {
        Directory.CreateDirectory(savePath);
      }

      // The enum name becomes both the file name and the Type attribute. OpenTemplate relies on
      // the same naming to find the file.
      string fileName = Path.Combine( savePath , TemplateName.ToString() + ".xml" );
      
      XmlWriterSettings writerSettings = new XmlWriterSettings();
      writerSettings.Encoding = Encoding.UTF8;
      writerSettings.ConformanceLevel = ConformanceLevel.Document;
      writerSettings.Indent = true;

      XmlWriter writer = XmlWriter.Create(fileName, writerSettings);

      writer.WriteStartDocument();

      // beginning template element
      writer.WriteStartElement( "Template" );
      // parseMetadata reads this as the root's first attribute, so it must stay the first
      // attribute written.
      writer.WriteAttributeString( "Type" , TemplateName.ToString() );

      // write Active element
      writer.WriteElementString( "active" , Active.ToString() );

      // Write out FileType element
      if( FileTypes!= null )
        foreach( cdmFileType.FileType fileType in FileTypes )
        {
          writer.WriteStartElement( FileTypeElementTag );
          writer.WriteString( fileType.ToString() );
          writer.WriteEndElement();
        }

      // Write out Field Elements
      foreach( ITemplateFieldEx templateFieldText in templateFieldArray )
        templateFieldText.Save( writer );

      writer.WriteEndElement(); // end on Template Element

      writer.WriteEndDocument();

      writer.Close();
    }

    /// <summary>
    /// The values passed to Apply are ordered [field value, source file path]. The data type
    /// implementations rely on this order.
    /// </summary>
    protected virtual string applyTextFieldTemplate(ITemplateFieldEx field, string srcFile)
    {
      if (field.DefaultType == null)
      {
        throw new System.ApplicationException(String.Format(Resources.ErrorMessages.TemplateCreatorNullFieldType, Path.GetFileName(srcFile), field.FieldName));
      }

      FileInfo fileInfo = new FileInfo(srcFile);

      // just to be safe, let's tell the template where the file is
      field.DefaultType.File = srcFile;

      string[] values = { field.FieldValue, srcFile };

      return field.DefaultType.Apply(values);
    }

    /// <summary>
    /// Applies the templates of the class to the passed cdmItem object
    /// </summary>
    /// <param name="item"> the item to be changed </param>
    public void ApplyTemplate(cdmItem item, string srcFile)
    {
        ApplyTemplate(item, srcFile, false);
    }

    /// <summary>
    /// Applies the templates of the class to the passed cdmItem object
    /// </summary>
    /// <param name="item"> the item to be changed </param>
    public void ApplyTemplate(cdmItem item, string srcFile, bool overwrite)
    {
      if( item == null )
        throw new ArgumentNullException( "item" );

      // A static lock serializes template application across all collections. Setting
      // DefaultType.File and then calling Apply must not interleave with another thread using the
      // same data type object.
      lock (lockObject)
      {
          string temp = "";
          foreach (ITemplateFieldEx templateFieldText in templateFieldArray)
          {
              temp = applyTextFieldTemplate(templateFieldText, srcFile);

              // In overwrite mode only non-empty results replace existing values. In append mode
              // every result, including "", is passed to AppendMetadata.
              if (overwrite == true)
              {
                  // If there is a null or empty return of value from the above method, do nothing.
                  // This allows a parent directory to override it's children directories.  If, say,
                  // the parent has a title metadata field, while the child doesn't, we don't want
                  // to delete the parent's title nickname from our items.
                  if (!String.IsNullOrEmpty(temp))
                  {
                      // overwrite whatever we have before with this new value
                      item.SetMetadata(templateFieldText.NickName, temp, true);
                  }
              }
              else
              {
                  // just append the value to the existing metadata
                  item.AppendMetadata(templateFieldText.NickName, temp);
              }
          }
      }
    }

    #region Threading functions for downloading templates
    /// <summary>
    /// Begins an asynchronous download of the template file from the server.
    /// </summary>
    /// <param name="name">The name of the template to download.</param>
    /// <param name="profile">The profile holding the server and collection.</param>
    /// <param name="callback"> The method to call when the download is complete.</param>
    /// <returns>An object implementing the IAsyncResult interface, which represents the
    /// asynchronous operation.</returns>
    public IAsyncResult BeginDownloadTemplates( TemplateNames name, cdmProfile profile , AsyncCallback callback )
    {
      // Builds the server URL by plain concatenation, so serverURL needs its own trailing
      // separator. For example, alias "abc" and name Image give serverURL +
      // "cgi-bin/admin/getfile.exe?CISOFILE=abc/index/settings/templates/Image.xml".
      string url = string.Format("{0}{1}{2}{3}{4}.xml", profile.Collection.serverURL, GetTemplateURL, profile.Collection.CollectionAlias, GetTemplateURLParameter, name.ToString());
      Trace.WriteLineIf( tsTemplateCollection.TraceInfo , String.Format("cdmTemplateCollection::BeginDownloadTemplates Template={0} using url {1}" ,name.ToString(), url));

      AsyncResultNoResult requestResult; 
      RequestState rs = new RequestState();

      // The caller gets this AsyncResultNoResult, not the web request's IAsyncResult. It is passed
      // as state through every callback so that a single SetAsCompleted ends the operation.
      requestResult = new AsyncResultNoResult( callback , rs );

      Uri Url = new Uri( url );
      
      // Create the web request

      HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
      
      // Adding authentication
        request.Credentials = profile.Collection.server.Authentication;
      
      rs.Request  = request;
      
      // The instance that parseMetadata fills is this collection, through the callbacks' "this".
      rs.Obj = this;
      
      // Getting the data
      // Start the asynchronous request.
      IAsyncResult result = (IAsyncResult)
                      request.BeginGetResponse( new AsyncCallback( GetTextPageCallback ), requestResult);

      return requestResult;
    }

    #region Private Async Stuff

    /// <summary>
    /// This method aids the parsing of dowloaded file chunks.
    /// </summary>
    /// <param name="async"> the async object </param>
    protected void GetTextPageCallback( IAsyncResult async)
    {
        // The async state chain is AsyncResultNoResult, whose state is the RequestState created in
        // BeginDownloadTemplates.
        AsyncResultNoResult requestResult = (AsyncResultNoResult)async.AsyncState;
        RequestState rs = (RequestState) requestResult.AsyncState;
        try
        {
            WebRequest theRequest = rs.Request;

            rs.Response = theRequest.EndGetResponse( async );

            // A failing HTTP status is raised here and routed to the catch. The operation then
            // completes with that exception instead of parsing an error page.
            CONTENTdmWebAccess.CheckResponse((HttpWebResponse)rs.Response);
            Stream responseStream = rs.Response.GetResponseStream();
            rs.DataBufferSize = 0;
            rs.StreamResponse = responseStream;
            // Reads in chunks of BUFFER_SIZE_1024 bytes. Each completed read schedules the next in
            // ReadTextCallback until a read returns 0.
            responseStream.BeginRead(rs.BufferRead, 0, CONTENTdmWebAccess.BUFFER_SIZE_1024,
                new AsyncCallback(ReadTextCallback), requestResult);
        }
        catch (Exception e)
        {
            if (tsTemplateCollection.TraceError)
            {
                if( e is WebException )
                {
                    Trace.WriteLine( "cdmTemplateCollection::GetTextPageCallback WebException Raised: " + e.Message + 
                        " Status: " + ((WebException)e).Status );
                }
                else
                {
                    Trace.WriteLine( "cdmTemplateCollection::GetTextPageCallback Exception Raised: " + e.Message );
                }
            }
            requestResult.SetAsCompleted( e , false );
        }
    }

    /// <summary>
    /// This method handles the despooling to text from the stream response.
    /// </summary>
    /// <param name="asyncResult">The async background thread's result.</param>
    protected void ReadTextCallback( IAsyncResult asyncResult )
    {
        AsyncResultNoResult requestResult = (AsyncResultNoResult) asyncResult.AsyncState;
        RequestState rs = (RequestState) requestResult.AsyncState;

        try
        {
            // get the responseStream
            Stream responseStream = rs.StreamResponse;
            // retrieve the N of bytes read
            int bytesRead = responseStream.EndRead(asyncResult);

            // if there are bytes to obtain
            if( bytesRead > 0 )
            {
                // if there is no current downloaded data then initiate the StringBuilder
                if( rs.requestData.Length == 0 )
                {
                    rs.requestData = new StringBuilder( rs.DecodeRead( bytesRead ) );
                }
                else // add the currently read text to the existing data
                {
                    rs.requestData.Append( rs.DecodeRead( bytesRead ) );
                }
                // Restart the read again on the stream.
                responseStream.BeginRead( rs.BufferRead , 
                                          0 , 
                                          CONTENTdmWebAccess.BUFFER_SIZE_1024 , 
                                          new AsyncCallback( ReadTextCallback ), 
                                          requestResult );                         
            }
            else // all the stream has been read
            {
                // parse the Xml text reader and populate the template collection with data
                parseMetadata( rs.requestData.ToString() , this );
                // end the async operation
                requestResult.SetAsCompleted( null, false );
            }
        }
        catch( Exception e )
        {
            if( tsTemplateCollection.TraceError)
            {
                if( e is WebException )
                {
                    Trace.WriteLine( "cdmTemplateCollection::ReadTextCallback WebException Raised: " + e.Message + 
                        " Status: " + ((WebException)e).Status );
                }
                else
                {
                    Trace.WriteLine( "cdmTemplateCollection::ReadTextCallback Exception Raised: " + e.Message );
                }
            }
            // Parsing runs before SetAsCompleted, so an exception may arrive either before or
            // after completion. The check keeps the operation from being completed twice.
            if( !requestResult.IsCompleted )
            {
                requestResult.SetAsCompleted(e, false);
            }
        }

    }

    /// <summary>
    /// Terminates the sync background thread begin.
    /// </summary>
    /// <param name="asyncParam">The async thread that triggered this method.</param>
    public void EndDownloadTemplates( IAsyncResult asyncParam  )
    {
        AsyncResultNoResult asyncResult = (AsyncResultNoResult)asyncParam;
        RequestState rs = (RequestState)asyncResult.AsyncState;
        try
        {
            // obtain any exceptions raised during the async execution;
            asyncResult.EndInvoke();
        }
        catch( WebException e )
        {
            Trace.WriteLineIf( tsTemplateCollection.TraceError,
                                String.Format( "cdmTemplateCollection::EndDownloadTemplates {0}",e.Message ) );
        }
        finally
        {
            // close the response and the stream
            if( rs.Response != null )
            {
                rs.Response.Close();
            }
            if( rs.StreamResponse != null )
            {
                rs.StreamResponse.Close();
            }
        }

    }

    #endregion

    /// <summary>
    /// Opens the appropriate template from a file
    /// </summary>
    /// <param name="name"> The name of the template to open.</param>
    /// <returns> a cdmTemplateCollection with the templates specified in the downloaded template 
    /// with the given name</returns>
    public static cdmTemplateCollection OpenTemplate(TemplateNames name, cdmProfile profile)
    {
        // Static lock, so only one template file is opened and parsed at a time in the process.
        lock (p_OpenTemplateSync)
        {
      Trace.WriteLineIf( tsTemplateCollection.TraceInfo , String.Format("cdmTemplateCollection::OpenTemplate Opening Template={0}" ,name.ToString() ));

      // The path must match the one Save writes: <ProfileLocation>\template\<TemplateName>.xml.
      // Renaming an enum member changes the file name looked up.
      string templateFullName = String.Format("{0}\\{1}.xml",
                                              System.IO.Path.Combine(profile.ProfileLocation, TemplateDirectory),
                                              name.ToString());

      // check if the file exists
      if( !File.Exists( templateFullName ) )
        throw new FileNotFoundException();
      
      // initiateCollection
      cdmTemplateCollection retval = TemplateCollectionFactory.Instance.CreateTemplateCollection(name, profile.Collection.MetadataFields);

      // Open File
      // readTemplate
      string text = File.ReadAllText(templateFullName);
      if (retval == null)
      {
          throw new ApplicationException();
      }

      retval.parseMetadata( text, retval );

      return retval;
        }
    }


    /// <summary>
    /// Looks up the field by nickname, then picks its data type by Identifier from the list that
    /// matches the field's kind. Full-text and date fields fall back to the list default when
    /// nothing matches.
    /// </summary>
    public virtual void SetField( string nickname, int fieldType, string Value, string subType ) 
    {
      AbstractTemplateFieldDataType fieldValueType = null;
      ITemplateFieldEx foundTemplateField = Array.Find<ITemplateFieldEx>( templateFieldArray, 
                                          delegate(ITemplateFieldEx t){if (t.NickName==nickname){return true;}else{return false;}} );

      
      // Check that the field type was assigned correctly

      if( foundTemplateField == null )
      {
        Trace.WriteLineIf( tsTemplateCollection.TraceError , 
                            string.Format("cdmTemplateCollection.SetField could not find field with nickname {0}",nickname) );
        return;
      }

      // Get matching field
      if( foundTemplateField  is  cdmTemplateFullTextField  )
      {
          fieldValueType = Array.Find<AbstractTemplateFieldDataType>( DefaultFullTextTypes ,
                                                                delegate(AbstractTemplateFieldDataType a){if(a.Identifier == fieldType)return true ;else return false;});
        if( fieldValueType == null )
          fieldValueType = p_DefaultTemplateFieldFullTextDataType;
      }
      else if( foundTemplateField  is  cdmTemplateDateField  )
      {
          fieldValueType = Array.Find<AbstractTemplateFieldDataType>( DefaultDateTypes , 
                                                                 delegate(AbstractTemplateFieldDataType a){if(a.Identifier == fieldType)return true ;else return false;});
        if( fieldValueType == null )
        {
          fieldValueType = p_DefaultTemplateFieldDateDataType;
        }
      }
      else
      {
          fieldValueType = Array.Find<AbstractTemplateFieldDataType>( DefaultTextTypes , 
                                                                delegate(AbstractTemplateFieldDataType a){if(a.Identifier == fieldType)return true ;else return false;});
        if( fieldValueType == null )
        {
          // For text fields, fieldType may instead name a parent type whose children are in the
          // list, as the CPD and image subclasses add. The parent is taken and then resolved
          // through subType below.
          foreach( AbstractTemplateFieldDataType f in DefaultTextTypes )
          {
            if( f.Parent != null && f.Parent.Identifier == fieldType )
            {
              fieldValueType = f.Parent;
              break;
            }
          }
        }
      }
      
      // check for nested fields for Tech Metadata
      if( fieldValueType.HasChildren )
      {
          fieldValueType = Array.Find<AbstractTemplateFieldDataType>(fieldValueType.GetChildren() , 
                                                                      delegate(AbstractTemplateFieldDataType a){if(a.Identifier == Convert.ToInt32(subType))return true ;else return false;});
      }

      foundTemplateField.DefaultType = fieldValueType;

      foundTemplateField.FieldValue = Value;
    }

    /// <summary>
    /// Parses template XML and pushes each &lt;field&gt; into newTemplate through SetField. The
    /// lock is static, so only one parse runs at a time across every collection. Fields whose
    /// nickname is not in templateFieldArray are skipped inside SetField, so a template made for
    /// another field set loads partially and does not fail.
    /// </summary>
    private void parseMetadata( string xmldata , cdmTemplateCollection newTemplate )
    {
      lock(p_ParseMetadataSync)
      {
        XmlReaderSettings xmlRdrs = new XmlReaderSettings();

        Trace.WriteLineIf( tsTemplateCollection.TraceVerbose, "cdmTemplateCollection::parseMetadata(String xmldata) Entering" );
          

        // ensure metadata string is no longer null
        if( xmldata == null )
        {
          throw new System.ArgumentNullException("xmldata");
        }
        // initialize reader with metadata string
        StringReader stringReader = new StringReader( xmldata );

        xmlRdrs.ConformanceLevel = ConformanceLevel.Document;
        xmlRdrs.IgnoreComments = true;
        xmlRdrs.IgnoreWhitespace = true;

        XmlReader reader = XmlReader.Create( stringReader  , xmlRdrs );

        reader.MoveToContent();
        // Reads the root's first attribute, which Save writes as "Type". A root with no attributes
        // throws here, outside the try. The value is overwritten at the first element and not
        // otherwise used.
        string element = reader.GetAttribute(0);

        //Test to see if the root is <template>
        // Next, loop through everything in the file collecting metadata if it exists
        // Finally, return the default metadata
        // for the initial template
        try
        {
          // The "continue" statements jump to the while test at the bottom, not the top, so cases
          // that already moved the reader (ReadElementString, Read) skip the extra Read below.
          // Without that, every other node would be skipped.
          do  
          {
            // Check that node is an element
            if (reader.NodeType == XmlNodeType.Element)
            {
              element = reader.Name;

              switch( element )
              {
                case "active":
                  if( reader.IsEmptyElement )
                  {
                    reader.Read();
                    continue;
                  }
                  string text = reader.ReadElementString();
                  newTemplate.Active = Convert.ToBoolean( text );
                  continue;
                // FileType elements are stepped over and not read back. File types always come
                // from the subclass constructor, so editing them in the XML has no effect.
                case FileTypeElementTag:
                  reader.Read();
                  continue;
                // Entered on the <field> start tag itself. Its name hits the inner default case,
                // whose Read steps into the children. The inner loop stops on </field>, and the
                // outer loop then reads past it as a non-element node.
                case "field":
                    string nickname = "";
                    string value = "";
                    string subType = null;
                    // Missing children keep these defaults. For example, a field with no <type> is
                    // looked up with Identifier 0, and a missing SubType stays null.
                    int type = 0;

                    while (XmlNodeType.EndElement != reader.NodeType)
                    {
                      element = reader.Name;

                      switch ( element )
                      {
                        case "nickname":
                          nickname = reader.ReadElementString();
                          continue;
                        case "type":
                          // The type must be an integer. Non-numeric content throws here and
                          // aborts the whole parse.
                          type = reader.ReadElementContentAsInt();
                          continue;
                        case "Value":
                          // An empty <Value/> has no end tag, so ReadElementString is avoided and
                          // the value stays "".
                          if (!reader.IsEmptyElement)
                          {
                            value = reader.ReadElementString();
                            continue;
                          }
                          else
                          {
                              reader.Read();
                              continue;
                          }
                        case "SubType":
                          if (reader.IsEmptyElement)
                          {
                              reader.Read();
                              continue;
                          }
                          subType = reader.ReadElementString();
                          continue;
                       default:
                          reader.Read();
                        continue;
                      }

                    }
                    newTemplate.SetField(nickname, type, value, subType);
                  continue;
                default:
                  reader.Read();
                  continue;
              }
            }
            // element was not element so move on
            reader.Read();  
          }while( !reader.EOF );
        }
        catch( XmlException ex )
        {
          // Logged and rethrown, so callers of OpenTemplate and the download callback still see
          // malformed XML.
          Trace.WriteLineIf( tsTemplateCollection.TraceError , string.Format( "cdmTemplateCollection::parseMetadata XmlException raised - {0}." , ex.Message ) );
          throw;
        }
        finally
        {
          stringReader.Close();
          reader.Close();
        }
      }
    }

    #endregion

  }

  public class cdmTemplateCollectionCpd : cdmTemplateCollection
  {
    /// <summary>
    /// The base constructor sets Active to true, so it is switched off here afterwards.
    /// </summary>
    public cdmTemplateCollectionCpd( cdmMetadata[] metadataFields ) : base( metadataFields )
    {
        AssignDefaultFileTypes();
        AddDefaultTypes();
        Active = false;
    }


    /// <summary>
    /// Constructor2
    /// </summary>
    public cdmTemplateCollectionCpd(  )
    {
      AssignDefaultFileTypes();
      AddDefaultTypes();
      Active = false;
    }


    /// <summary>
    /// This method is called to add the compound object fields to the 
    /// text types available.
    /// </summary>
    private void AddDefaultTypes()
    {
      TemplateFieldCpdDataType cpdTemplateField = new TemplateFieldCpdDataType();

      // Adds the CPD child data types as top-level text types. This lets SetField match their
      // Identifiers directly.
      p_DefaultTextTypes.AddRange( cpdTemplateField.GetChildren() );
    }

    /// <summary>
    /// This method is called in the constructors to set the appropriate
    /// defaults.
    /// </summary>
    private void AssignDefaultFileTypes()
    {
      p_TemplateName = TemplateNames.CPD;
      p_FileTypes = new cdmFileType.FileType[1] { cdmFileType.FileType.CPD };
    }

  }

  public class cdmTemplateCollectionImage : cdmTemplateCollection
  {
    public cdmTemplateCollectionImage( cdmMetadata[] metadataFields ) : base( metadataFields )
    {
        AssignDefaultImageFileTypes();
        Active = false;
        AddDefaultTypes();
    }


    /// <summary>
    /// Unlike the other constructor, Active is not set here. It keeps the field default, false.
    /// </summary>
    public cdmTemplateCollectionImage(  )
    {
        AssignDefaultImageFileTypes();
        AddDefaultTypes();
    }


    /// <summary>
    /// This method is called to add the image fields to the 
    /// text types available.
    /// </summary>
    private void AddDefaultTypes()
    {
      TemplateFieldImageDataType imageTemplateField = new TemplateFieldImageDataType();

      // Adds the image child data types as top-level text types.
      p_DefaultTextTypes.AddRange( imageTemplateField.GetChildren() );
    }

    /// <summary>
    /// This method is called in the constructors to set the appropriate
    /// defaults.
    /// </summary>
    private void AssignDefaultImageFileTypes()
    {
      p_TemplateName = TemplateNames.Image;
      p_FileTypes = new cdmFileType.FileType[6]{ 
        cdmFileType.FileType.JPEG,
        cdmFileType.FileType.BMP,
        cdmFileType.FileType.GIF,
        cdmFileType.FileType.TIF,
        cdmFileType.FileType.JPEG2000,
        cdmFileType.FileType.PNG,
      };
    }

  }

  public sealed class cdmTemplateCollectionJpeg : cdmTemplateCollectionImage
  {
    /// <summary>
    /// The base Image constructor has already run its own AssignDefaultImageFileTypes and
    /// AddDefaultTypes. These private methods do not override those, so JPEG ends up with the image
    /// child types plus EXIF and IPTC, and with the name and file type set below.
    /// </summary>
    public cdmTemplateCollectionJpeg( cdmMetadata[] metadataFields ) : base( metadataFields )
    {
      p_FileTypes = new cdmFileType.FileType[1] { cdmFileType.FileType.JPEG };
      Active = false;

      p_TemplateName = TemplateNames.JPG;

      AssignDefaultImageFileTypes();
      Active = false;
      AddDefaultTypes();
    }


    /// <summary>
    /// Constructor2 - Used when initializing the TemplateCollection.
    /// </summary>
    public cdmTemplateCollectionJpeg(  )
    {
      Active = false;
      AssignDefaultImageFileTypes();
      Active = false;
      AddDefaultTypes();
    }


    /// <summary>
    /// This method is called in the constructors to set the appropriate
    /// defaults.
    /// </summary>
    private void AssignDefaultImageFileTypes()
    {
      p_TemplateName = TemplateNames.JPG;
      p_FileTypes = new cdmFileType.FileType[1] { cdmFileType.FileType.JPEG };
    }

    
    
    /// <summary>
    /// This method is called to add the EXIF and IPTC fields to the 
    /// text types avaialble for JPEG.
    /// </summary>
    private void AddDefaultTypes()
    {
      TemplateFieldExifDataType exifTemplateField = new TemplateFieldExifDataType();
      // EXIF and IPTC are added as parent types. SetField reaches their children through
      // HasChildren and subType.
      p_DefaultTextTypes.Add( exifTemplateField );

      TemplateFieldIptcDataType iptcTemplateField = new TemplateFieldIptcDataType();
      p_DefaultTextTypes.Add( iptcTemplateField );
    }

  }

  public sealed class cdmTemplateCollectionJpeg2000 : cdmTemplateCollectionImage {
      /// <summary>
      /// The base Image constructor sets name, file types and image data types first. Only the name
      /// and file types are replaced here.
      /// </summary>
      public cdmTemplateCollectionJpeg2000(cdmMetadata[] metadataFields)
          : base(metadataFields) {
          AssignDefaultImageFileTypes();
          Active = false;
      }

      /// <summary>
      /// Constructor2 - Used when initializing the TemplateCollection.
      /// </summary>
      public cdmTemplateCollectionJpeg2000() {
          AssignDefaultImageFileTypes();
          Active = false;
      }

      /// <summary>
      /// This method is called in the constructors to set the appropriate
      /// defaults.
      /// </summary>
      private void AssignDefaultImageFileTypes() {
          p_TemplateName = TemplateNames.JPEG2000;
          p_FileTypes = new cdmFileType.FileType[1] { cdmFileType.FileType.JPEG2000 };

      }


      /// <summary>
      /// This method adds the JPEG2000 fields to the 
      /// text types available.
      /// </summary>
      private void AddDefaultTypes() {
          TemplateFieldJpeg2000DataType jpeg2000 = new TemplateFieldJpeg2000DataType();

          p_DefaultTextTypes.AddRange(jpeg2000.GetChildren());
      }

  }

  public sealed class cdmTemplateCollectionTiff : cdmTemplateCollectionImage
  {
    /// <summary>
    /// Like JPEG, TIFF keeps the image child types added by the base constructor and adds EXIF and
    /// IPTC on top.
    /// </summary>
    public cdmTemplateCollectionTiff( cdmMetadata[] metadataFields ) : base( metadataFields )
    {
        AssignDefaultImageFileTypes();
        AddDefaultTypes();
        Active = false;
    }


    /// <summary>
    /// Constructor2 - Used when initializing the TemplateCollection.
    /// </summary>
    public cdmTemplateCollectionTiff(  )
    {
        AssignDefaultImageFileTypes();
        AddDefaultTypes();
        Active = false;
    }


    /// <summary>
    /// This method is called in the constructors to set the appropriate
    /// defaults.
    /// </summary>
    private void AssignDefaultImageFileTypes()
    {
      p_TemplateName = TemplateNames.TIF;
      p_FileTypes = new cdmFileType.FileType[1] { cdmFileType.FileType.TIF };
    }


    /// <summary>
    /// This method is called to add the EXIF and IPTC fields to the 
    /// text types available for TIFF.
    /// </summary>
    private void AddDefaultTypes()
    {
      TemplateFieldExifDataType exifTemplateField = new TemplateFieldExifDataType();
      p_DefaultTextTypes.Add( exifTemplateField );

      TemplateFieldIptcDataType iptcTemplateField = new TemplateFieldIptcDataType();
      p_DefaultTextTypes.Add( iptcTemplateField );
    }

  }

}
