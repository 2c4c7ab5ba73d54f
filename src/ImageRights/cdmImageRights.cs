using System;
using System.IO;
using System.Net;
using System.Text;
using System.Diagnostics;
using System.Drawing;
using SOLRINOR.Resources;

namespace SOLRINOR.ImageRights
{
    /// <summary>
    /// Abstract class that represents all the functionality 
    /// of supertype for class that represents Image Rights (Brand and Watermark)
    /// and all the behaviors common to both. Image Right is a thumbnail that is applied
    /// to an image when it is viewed through CONTENTdm public or admin pages. Brand is the term
    /// used in image rights. It represents a logo that is applied to an image. Watermark
    /// is the second type of image right, it represents a watermark that is applied
    /// to an image.
    /// </summary>
    public abstract class cdmImageRights : IComparable<cdmImageRights>
    {

        /// <summary>
        /// Gives access to the URL of the storeir.php page that is used by dmscripts to store image rights.
        /// </summary>
        public const String StoreIRUrl = "dmscripts/admin/storeir.php";

        /// <summary>
        /// URL of the editir.php page. BeginSave posts here instead of StoreIRUrl when
        /// IsNewImageRight is false.
        /// </summary>
        public const String EditIRUrl = "dmscripts/admin/editir.php";

        /// <summary>
        /// Gives access to the URL of the deleteir.php page that is used by dmscripts to delete image rights.
        /// </summary>
        public const String DeleteIRUrl = "dmscripts/admin/deleteir.php?CISOROOT={0}&CISOIRI={1}";

        /// <summary>
        /// Gives access to the URL of the irimage.exe page that is used by dmscripts to download the image of image rights.
        /// </summary>
        private const String GetImageRightsFile = "cgi-bin/admin/irimage.exe?CISODB={0}&CISOID={1}";

        /// <summary>
        /// The foldername in the profilefolder where Image Rights are being saved.
        /// </summary>
        private const String IRFolderName = "ir";

        /// <summary>
        /// represents the TraceSwitch that is active for every cdmImageRights instance 
        /// </summary>
        protected static TraceSwitch tsImageRights = new TraceSwitch("tsImageRights", "Trace Switch for image rights");

        /// <summary>
        /// Represents the MaximumImageRightsNameLength that the image rights name can be
        /// </summary>
        public const uint MaximumImageRightsNameLength = 256;

        /// <summary>
        /// Represents the identifier of this image rights. Is used for retrieving
        /// images from the servers.
        /// </summary>
        private int p_ImageRightsIdentifier;

        /// <summary>
        /// Represents the filename of this image rights.
        /// </summary>
        private String p_ImageRightsFileName;

        /// <summary>
        /// Represents the name of this image rights.
        /// </summary>
        private String p_ImageRightsName;

        /// <summary>
        /// Represents the foldername of this image rights.
        /// </summary>
        private String p_ImageRightsFolder;

        /// <summary>
        /// Represens if this image rights is new.
        /// </summary>
        private Boolean p_IsNewImageRight;

        /// <summary>
        /// Builds the whole multipart body for BeginSave. It must use the same boundary that goes
        /// in the ContentType header. The length of the returned array becomes ContentLength, so
        /// the array must be exactly the bytes written to the request stream.
        /// </summary>
        protected abstract Byte[] formulatePostRequest(String boundary);

        /// <summary>
        /// Server-side identifier. It is sent as the "iri" field when editing, goes into the delete
        /// and download query strings, and names the cached file after a download.
        /// </summary>
        public int ImageRightsIdentifier
        {
            get { return p_ImageRightsIdentifier; }
            set { p_ImageRightsIdentifier = value; }
        }

        public String ImageRightsFileName
        {
            get { return p_ImageRightsFileName; }
            protected set { p_ImageRightsFileName = value;}
        }

        /// <summary>
        /// The name is validated in the setter, so the constructor throws before an instance with a
        /// bad name can exist.
        /// </summary>
        public String ImageRightsName
        {
            get { return p_ImageRightsName; }
            protected set
            {
                // A null or empty name gives ArgumentNullException. More than 256 characters gives
                // ArgumentOutOfRangeException, while exactly 256 is accepted.
                if (String.IsNullOrEmpty(value))
                    throw new ArgumentNullException(ErrorMessages.NoImageRightsNameSpecified);
                else if (value.Length > MaximumImageRightsNameLength)
                    throw new ArgumentOutOfRangeException(String.Format(ErrorMessages.ImageRightsNameExceedsMaxLength, MaximumImageRightsNameLength));

                p_ImageRightsName = value;
            }
        }

        /// <summary>
        /// Derived from the runtime type only. cdmWatermark is tested before cdmBrand.
        /// </summary>
        public String ImageRightsType
        {
            get
            {
                if (this is cdmWatermark)
                    return ApplicationStrings.ImageRightWatermark;
                else if (this is cdmBrand)
                    return ApplicationStrings.ImageRightBrand;

                return ApplicationStrings.ImageRightBand;
            }

        }

        public Boolean IsNewImageRight
        {
            get { return p_IsNewImageRight; }
            set { p_IsNewImageRight = value; }
        }

        /// <summary>
        /// On every read the getter falls back to the profile's "ir" folder when unset and creates
        /// the directory if it is absent. Callers that combine a file name with it can rely on the
        /// folder existing.
        /// </summary>
        public String ImageRightsFolder
        {
            get
            {
                if (String.IsNullOrEmpty(p_ImageRightsFolder))     //  Verify if p_Imagefolder is null, if so, assign a default value
                    p_ImageRightsFolder = Path.Combine(cdmProfile.Instance.ProfileLocation, IRFolderName);

                if (!Directory.Exists(p_ImageRightsFolder))
                    Directory.CreateDirectory(p_ImageRightsFolder); 

                return p_ImageRightsFolder;
            }
            private set
            {   p_ImageRightsFolder = value;    }
        }

        /// <summary>
        /// Creates a new instance of cdmImageRights
        /// </summary>
        /// <param name="NameOfRight">Gives the name of the image Right</param>
        /// <param name="File">Gives the file of the image right</param>
        /// <param name="profileFolder">Gives the profileFolder for image rights</param>
        public cdmImageRights(String NameOfRight, String File, String profileFolder)
        {
            // The file name is stored unchecked. The name may throw. The folder setter only stores
            // the path, and the directory is created on first read.
            this.ImageRightsFileName = File;
            this.ImageRightsName = NameOfRight;
            this.ImageRightsFolder = Path.Combine(profileFolder, IRFolderName);
        }

        /// <summary>
        /// Compares this cdmImageRights with the instance of cdmImageRights specified
        /// </summary>
        /// <param name="other">the instance of cdmImageRights to compare yourself to</param>
        /// <returns></returns>
        public int CompareTo(cdmImageRights other)
        {
            // Orders rights by name with culture-sensitive string comparison. A null other, or a
            // right whose name was never set, throws NullReferenceException.
            return this.ImageRightsName.CompareTo(other.ImageRightsName);
        }

        /// <summary>
        /// Save the image right to the server
        /// </summary>
        /// <param name="callback">gives the callback that is called when save is finished</param>
        /// <returns></returns>
        public IAsyncResult BeginSave(AsyncCallback callback)
        {
            Trace.WriteLineIf(tsImageRights.TraceVerbose, "cdmImageRights::BeginSave(callback) Entering");
            String url;

            // New rights go to storeir.php and existing ones to editir.php. serverURL is
            // concatenated directly, so it must already end with a separator.
            if (IsNewImageRight)
                url = String.Format("{0}{1}", cdmProfile.Instance.Collection.serverURL, cdmImageRights.StoreIRUrl);
            else
                url = String.Format("{0}{1}", cdmProfile.Instance.Collection.serverURL, cdmImageRights.EditIRUrl);

            Trace.WriteLineIf(tsImageRights.TraceVerbose, "cdmImageRights::BeginSave URL is {0}", url);
            
            AsyncResultNoResult asyncResultNoRes = null;
            Uri uri = new Uri(url);
            
            try
            {
                String boundary;
                HttpWebRequest myRequest;
                RequestState myrequestState;
                Byte[] message;

                // A GUID without dashes gives a 32-character hex boundary, which is very unlikely
                // to appear inside the image bytes.
                boundary = Guid.NewGuid().ToString().Replace("-", "");
                myRequest = (HttpWebRequest)WebRequest.Create(uri);
                myRequest.Credentials = cdmProfile.Instance.Collection.server.Authentication;
                myRequest.PreAuthenticate = true;
                myRequest.ContentType = String.Format("multipart/form-data, boundary={0}", boundary);
                myRequest.Method = "POST";

                myrequestState = new RequestState();
                myrequestState.Request = myRequest;

                // The body is built before the request stream is opened so that ContentLength is
                // known up front. File errors from here are not WebExceptions, so they reach the
                // caller untraced.
                message = formulatePostRequest(boundary);
                myrequestState.Obj = message;

                myRequest.ContentLength = message.Length;


                // The RequestState travels as AsyncState through every callback. The caller's
                // callback fires when SetAsCompleted is called.
                asyncResultNoRes = new AsyncResultNoResult(callback, myrequestState);
                myRequest.BeginGetRequestStream(CallbackRequest, asyncResultNoRes);

                return asyncResultNoRes;
            }
            catch (WebException e)
            {
                Trace.WriteLineIf(tsImageRights.TraceError, String.Format("cdmWatermark::BeginSave {0}", e.Message));
                throw;
            }
        }

        /// <summary>
        /// EndInvoke rethrows any exception captured by the callbacks. The right is marked as no
        /// longer new only on success, so the next save goes to the edit page. The response and
        /// stream are always closed.
        /// </summary>
        public cdmImageRights EndSave(IAsyncResult asyncParam)
        {

            AsyncResultNoResult asyncResultNoRes = (AsyncResultNoResult)asyncParam;
            RequestState myRequestState = (RequestState)asyncResultNoRes.AsyncState;

            try
            {
                asyncResultNoRes.EndInvoke();
                IsNewImageRight = false;
                return this;
            }
            finally
            {
                if (myRequestState.Response != null)
                    myRequestState.Response.Close();
                if (myRequestState.StreamResponse != null)
                    myRequestState.StreamResponse.Close();
            }
        }

        /// <summary>
        /// Callback method for begin Get Request Stream
        /// </summary>
        /// <param name="asyncParam"></param>
        private void CallbackRequest(IAsyncResult asyncParam)
        {
            // Runs on an I/O thread, where nothing would catch a throw. Every failure is handed to
            // SetAsCompleted instead, and EndSave surfaces it.
            AsyncResultNoResult asyncResultNoRes = (AsyncResultNoResult)asyncParam.AsyncState;
            try
            {
                RequestState myrequestState = (RequestState)asyncResultNoRes.AsyncState;
                Byte[] sendData = (Byte[])myrequestState.Obj;
                HttpWebRequest myRequest = (HttpWebRequest)myrequestState.Request;

                Stream stream = myRequest.EndGetRequestStream(asyncParam);
                stream.Write(sendData, 0, sendData.Length);
                stream.Flush();
                // Close the Stream object.
                stream.Close();
                // The reply is read as text by the shared text callbacks.
                myRequest.BeginGetResponse(GetTextPageCallback, asyncResultNoRes);

            }
            catch (Exception ex)
            {
                asyncResultNoRes.SetAsCompleted(ex, false);
            }
            return;
        }

        /// <summary>
        /// Protected callback for begin Get Response and End Get Response for begin save method
        /// </summary>
        /// <param name="async"></param>
        protected void GetTextPageCallback(IAsyncResult async)
        {
            AsyncResultNoResult asyncResultNoRes = (AsyncResultNoResult)async.AsyncState;
            RequestState myrequestState = (RequestState)asyncResultNoRes.AsyncState;

            try
            {
                WebRequest myRequest = myrequestState.Request;
                myrequestState.Response = myRequest.EndGetResponse(async);

                // CheckResponse may throw. The catch below delivers that to EndSave or
                // EndDeleteImageRights.
                CONTENTdmWebAccess.CheckResponse((HttpWebResponse)myrequestState.Response);


                Stream responseStream = myrequestState.Response.GetResponseStream();
                myrequestState.DataBufferSize = 0;
                myrequestState.StreamResponse = responseStream;


                // Begin the Reading of the contents of the Web response
                responseStream.BeginRead(myrequestState.BufferRead, 0, 1024, ReadTextCallback, asyncResultNoRes);


            }
            catch (Exception ex)
            {
                if (tsImageRights.TraceError)
                    if (ex is WebException)
                        Trace.WriteLine("cdmImageRights::GetTextPageCallback WebException Raised: " + ex.Message + " Status: " + ((WebException)ex).Status);
                    else
                        Trace.WriteLine("cdmImageRights::GetTextPageCallback Exception Raised: " + ex.Message);

                asyncResultNoRes.SetAsCompleted(ex, false);
            }
        }

        /// <summary>
        /// Protected callback for EndRead
        /// </summary>
        /// <param name="asyncResult"></param>
        protected void ReadTextCallback(IAsyncResult asyncResult)
        {
            // Reads the reply in 1024-byte chunks, re-arming BeginRead until EndRead returns 0.
            AsyncResultNoResult asyncResultNoRes = (AsyncResultNoResult)asyncResult.AsyncState;
            RequestState myrequestState = (RequestState)asyncResultNoRes.AsyncState;

            try
            {
                Stream responseStream = myrequestState.StreamResponse;
                Int32 read = responseStream.EndRead(asyncResult);

                if (read > 0)
                {
                    // The first chunk replaces the builder and later chunks are appended. A UTF-8
                    // character split between two chunks is decoded whole.
                    if (myrequestState.requestData.Length == 0)     // Do a check to see if the StringBuilder does not contain data
                    {
                        myrequestState.requestData = new StringBuilder(myrequestState.DecodeRead(read));
                    }
                    else
                    {
                        myrequestState.requestData.Append(myrequestState.DecodeRead(read));
                    }
                    // Continue reading from the stream until it is finished.
                    responseStream.BeginRead(myrequestState.BufferRead, 0, 1024, ReadTextCallback, asyncResultNoRes);
                }
                else
                {   // Close down the response stream and set the task as completed
                    // Zero bytes read marks the end of the stream. The stream itself is closed
                    // later in the End method.
                    asyncResultNoRes.SetAsCompleted(null, false);
                }
            }
            catch (Exception ex)
            {
                if (tsImageRights.TraceError)
                    if (ex is WebException)
                        Trace.WriteLine("cdmImageRights::ReadTextCallback WebException Raised: " + ex.Message + " Status: " + ((WebException)ex).Status);
                    else
                        Trace.WriteLine("cdmImageRights::ReadTextCallback Exception Raised: " + ex.Message);

                // The guard keeps an operation that already completed from being completed a
                // second time.
                if (!asyncResultNoRes.IsCompleted)
                    asyncResultNoRes.SetAsCompleted(ex, false);
            }
        }

        /// <summary>
        /// Begins the operation to get the file of the image rights
        /// </summary>
        /// <param name="callback">hold the callback for this method</param>
        /// <param name="obj">the object that is passed along the operation</param>
        /// <returns></returns>
        public IAsyncResult BeginGetImageRightsFile(AsyncCallback callback, object obj)
        {
            // Completes with an Image. The state carries this right and the caller's object.
            AsyncResult<Image> asyncResult;
            RequestState requestState = new RequestState();
            requestState.Obj = this;
            requestState.Obj2 = obj;

            asyncResult = new AsyncResult<Image>(callback, requestState);

            String localFile = Path.Combine(this.ImageRightsFolder, this.ImageRightsFileName);
            // Cache hit: the local file is read asynchronously into a buffer sized to its length,
            // and no request is made.
            if (File.Exists(localFile)) // the file is already on disk
            {
                // ReadBinaryCallback recognises this cache path by the stream being a FileStream.
                this.ImageRightsFileName = localFile;
                FileStream readerOpen = new FileStream(localFile, FileMode.Open, FileAccess.Read, FileShare.Read, 1024, FileOptions.Asynchronous);
                Byte[] dataBuffer = new Byte[readerOpen.Length];

                requestState.StreamResponse = readerOpen;
                requestState.DataBufferSize = 0;
                requestState.DataBuffer = dataBuffer;
                readerOpen.BeginRead(dataBuffer, 0, dataBuffer.Length, ReadBinaryCallback, asyncResult);
                return asyncResult;
            }
            else    // download the file from the server
            {

                cdmServer server = cdmProfile.Instance.Collection.server;
                String url = server.URL + String.Format(cdmImageRights.GetImageRightsFile, cdmProfile.Instance.Collection.CollectionAlias, this.ImageRightsIdentifier);
                Uri uri = new Uri(url);
                try
                {
                    HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(uri);
                    // Uses only the Basic credential for the server root URL.
                    myRequest.Credentials = cdmProfile.Instance.Collection.server.Authentication.GetCredential(new Uri(server.URL), "Basic");
                    myRequest.PreAuthenticate = true;

                    requestState.Request = myRequest;
                    // Exceptions raised before the request starts are traced and rethrown to the
                    // caller. Later ones arrive through EndGetImageRightsFile.
                    myRequest.BeginGetResponse(GetBinaryPageCallback, asyncResult);

                    return asyncResult;
                }
                catch (WebException ex)
                {
                    Trace.WriteLineIf(tsImageRights.TraceError, "cdmImageRights::beginReturnIcon WebException Raised: " + ex.Message + " Status: " + ex.Status);
                    throw;
                }
                catch (Exception ex)
                {
                    Trace.WriteLineIf(tsImageRights.TraceError, "cdmImageRights::beginReturnIcon Exception Raised: " + ex.Message);
                    throw;
                }
            }
        }



        /// <summary>
        /// Represents the endinvoke of the beginGetImageRights. The method returns the image from the
        /// server. Then method throws a System.Net.Webexception or generic exception.
        /// </summary>
        /// <param name="asyncParam"></param>
        /// <returns></returns>
        public Image EndGetImageRightsFile(IAsyncResult asyncParam)
        {
            // EndInvoke rethrows failures from the callbacks. The response and stream are closed
            // either way.
            AsyncResult<Image> asyncResultIcon = (AsyncResult<Image>)asyncParam;
            RequestState myRequestState = (RequestState)asyncResultIcon.AsyncState;
            Image returnimg = null;

            try
            {
                returnimg = asyncResultIcon.EndInvoke();
                String localFile = Path.Combine(this.ImageRightsFolder, this.ImageRightsFileName);
            }
            finally
            {
                if (myRequestState.Response != null)
                    myRequestState.Response.Close();
                if (myRequestState.StreamResponse != null)
                    myRequestState.StreamResponse.Close();
            }
            return returnimg;
        }


        /// <summary>
        /// Delete this image rights on the server
        /// </summary>
        /// <param name="callback">gives the callback that is called when the operation to delete this server is finished</param>
        /// <returns></returns>
        public IAsyncResult BeginDeleteImageRights(AsyncCallback callback)
        {
            AsyncResultNoResult asyncResultNoRes;

            RequestState myrequestState = new RequestState();
            myrequestState.Obj = this;

            asyncResultNoRes = new AsyncResultNoResult(callback, myrequestState);

            cdmServer server = cdmProfile.Instance.Collection.server;
            // Collection alias and identifier go in the query string, and the delete is a plain
            // GET.
            String url = server.URL + String.Format(cdmImageRights.DeleteIRUrl, cdmProfile.Instance.Collection.CollectionAlias, this.ImageRightsIdentifier);
            Uri uri = new Uri(url);

            try
            {
                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(uri);
                myRequest.Credentials = server.Authentication;
                myRequest.PreAuthenticate = true;

                myrequestState.Request = myRequest;
                // Shares the text reply callbacks with BeginSave.
                myRequest.BeginGetResponse(GetTextPageCallback, asyncResultNoRes);

                return asyncResultNoRes;
            }
            catch (WebException ex)
            {
                Trace.WriteLineIf(tsImageRights.TraceError, "cdmImageRights::BeginDeleteImageRights WebException Raised: " + ex.Message + " Status: " + ex.Status);
                throw;
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(tsImageRights.TraceError, "cdmImageRights::BeginDeleteImageRights Exception Raised: " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// represents endDeleteImageRights Method 
        /// </summary>
        /// <param name="asyncParam"></param>
        public void EndDeleteImageRights(IAsyncResult asyncParam)
        {
            AsyncResultNoResult asyncResultNoRes = (AsyncResultNoResult)asyncParam;
            RequestState myRequestState = (RequestState)asyncResultNoRes.AsyncState;
            try
            {
                asyncResultNoRes.EndInvoke();
            }
            finally
            {
                if (myRequestState.Response != null)
                    myRequestState.Response.Close();
                if (myRequestState.StreamResponse != null)
                    myRequestState.StreamResponse.Close();
            }
        }

        /// <summary>
        /// CallBack for getting image rights file.. Protected method that receives the image rights file from the server
        /// </summary>
        /// <param name="asyncParam">hold the informationstate of the request state to the server</param>
        protected virtual void GetBinaryPageCallback(IAsyncResult asyncParam)
        {
            if (asyncParam == null)
            {
                Trace.WriteLineIf(tsImageRights.TraceError, "cdmImageRights::GetBinaryPageCallback parameter async passed as null");
                throw new System.ArgumentNullException("asyncParam");
            }

            AsyncResult<Image> asyncResult = (AsyncResult<Image>)asyncParam.AsyncState;
            RequestState myrequestState = (RequestState)asyncResult.AsyncState;

            try
            {
                WebRequest myRequest = myrequestState.Request;
                myrequestState.Response = myRequest.EndGetResponse(asyncParam);

                // A text reply means the server sent an error page instead of image data.
                if (CONTENTdmWebAccess.IsResponseText(myrequestState.Response))
                    throw new ApplicationException(String.Format(ErrorMessages.UnableToLoadImageRight, myrequestState.Response.ResponseUri, " "));

                Stream responseStream = myrequestState.Response.GetResponseStream();
                // ContentLength is -1 when the server omits the header. The buffer needs a known
                // size, so that case is rejected.
                if (0 > myrequestState.Response.ContentLength)
                {
                    throw new ArgumentException();
                }
                myrequestState.DataBuffer = new Byte[myrequestState.Response.ContentLength];

                myrequestState.DataBufferSize = 0;
                myrequestState.StreamResponse = responseStream;
                responseStream.BeginRead(myrequestState.DataBuffer, 0, myrequestState.DataBuffer.Length, ReadBinaryCallback, asyncResult);

            }
            catch (Exception ex)
            {
                if (tsImageRights.TraceError)
                    if (ex is WebException)
                        Trace.WriteLine("cdmImageRights::GetBinaryPageCallback WebException Raised: " + ex.Message + " Status: " + ((WebException)ex).Status);
                    else
                        Trace.WriteLine("cdmImageRights::GetBinaryPageCallback Exception Raised: " + ex.Message);

                asyncResult.SetAsCompleted(ex, false);
            }
        }

        /// <summary>
        /// CallBack for reading the image data of the image rights file
        /// </summary>
        /// <param name="asyncParam">holds the informationstate of the request state to the server</param>
        protected virtual void ReadBinaryCallback(IAsyncResult asyncParam)
        {
            // Shared by the cache path (FileStream) and the download path (network stream).
            AsyncResult<Image> asyncResult = (AsyncResult<Image>)asyncParam.AsyncState;
            RequestState myRequestState = (RequestState)asyncResult.AsyncState;
            try
            {
                Stream responseStream = myRequestState.StreamResponse;
                Int32 read = myRequestState.StreamResponse.EndRead(asyncParam);
                Image img;

                if (read > 0)
                {
                    // Each read asks for the remainder at the running offset. For example, after
                    // 3000 of 5000 bytes the next read requests 2000 bytes at offset 3000.
                    myRequestState.DataBufferSize += read;
                    responseStream.BeginRead(myRequestState.DataBuffer, myRequestState.DataBufferSize, myRequestState.DataBuffer.Length - myRequestState.DataBufferSize, ReadBinaryCallback, asyncResult);
                }
                else
                {   // End of reading
                    // A FileStream means the bytes came from the cache, so there is no response to
                    // check and no rewrite.
                    if (!(responseStream is FileStream))
                    {
                        responseStream.Close();
                        if (CONTENTdmWebAccess.IsResponseText(myRequestState.Response))
                            throw new ApplicationException(String.Format(ErrorMessages.UnableToLoadImageRight, myRequestState.Response.ResponseUri, Encoding.UTF8.GetString(myRequestState.DataBuffer)));

                        // The cache file becomes the identifier plus the original extension, for
                        // example id 12 with "logo.png" gives "12.png" in the folder.
                        // ImageRightsFileName now holds that full path, so the next call finds the
                        // cache.
                        this.ImageRightsFileName = Path.Combine(this.ImageRightsFolder, this.ImageRightsIdentifier.ToString() + Path.GetExtension(this.ImageRightsFileName));
                        try
                        {
                            // FileShare.None makes a concurrent writer of the same file fail with
                            // the IOException handled below.
                            FileStream writerStream = new FileStream(this.ImageRightsFileName, FileMode.Create, FileAccess.Write, FileShare.None, 1024, FileOptions.Asynchronous);
                            myRequestState.StreamResponse = writerStream;
                            writerStream.BeginWrite(myRequestState.DataBuffer, 0, myRequestState.DataBuffer.Length, writeBinaryCallback, asyncResult);
                        }
                        catch (IOException ex)
                        {
                            // We can ignore IO exceptions because sometimes more than 1 image right is downloaded,
                            // and that creates the possibility of both instances of this sub-routine trying to write
                            // the same file.  Since IO Exceptions are related to accessing the disk, maybe the Cache
                            // Controller, Project Client or the IO from the server is doing something with the file.
                            // In any case, we can ignore this error.
                            Trace.WriteLineIf(tsImageRights.TraceWarning, String.Format("cdmImageRights::ReadBinaryCallback IOException - this probably happens because the file is already open for writing by another instance of this routine - {0}",ex.Message));

                            // The image is still returned from memory even though the cache write
                            // failed.
                            img = Image.FromStream(new MemoryStream(myRequestState.DataBuffer));
                            asyncResult.SetAsCompleted(img, false);
                        }
                    }
                    else
                    {
                        img = Image.FromStream(new MemoryStream(myRequestState.DataBuffer));

                        asyncResult.SetAsCompleted(img, false);
                    }
                }
            }
            catch (Exception ex)
            {
                if (tsImageRights.TraceError)
                    if (ex is WebException)
                        Trace.WriteLine("cdmImageRights::ReadBinaryCallback WebException Raised: " + ex.Message + " Status: " + ((WebException)ex).Status);
                    else
                        Trace.WriteLine("cdmImageRights::ReadBinaryCallback Exception Raised: " + ex.Message);

                asyncResult.SetAsCompleted(ex, false);
            }

        }

        /// <summary>
        /// Private method for storage of the image rights file. 
        /// </summary>
        /// <param name="asyncParam">the parameter that is filled with requestState that we need to complete the 
        /// request
        /// </param>
        /// <comment>completes writing the file into the image rights folder of the profile for display to 
        /// the user.</comment>
        private void writeBinaryCallback(IAsyncResult asyncParam)
        {
            // The image is completed only after the cache write has finished.
            AsyncResult<Image> asyncResult = (AsyncResult<Image>)asyncParam.AsyncState;
            RequestState myrequestState = (RequestState)asyncResult.AsyncState;
            try
            {
                Stream responseStream = myrequestState.StreamResponse;
                myrequestState.StreamResponse.EndWrite(asyncParam);
                if (CONTENTdmWebAccess.IsResponseText(myrequestState.Response))
                    throw new ApplicationException(String.Format(ErrorMessages.UnableToLoadImageRight, myrequestState.Response.ResponseUri, Encoding.UTF8.GetString(myrequestState.DataBuffer)));

                Image img = Image.FromStream(new MemoryStream(myrequestState.DataBuffer));
                asyncResult.SetAsCompleted(img, false);
            }
            catch (Exception ex)
            {
                if (tsImageRights.TraceError)
                    Trace.WriteLine("cdmImageRights::writeBinaryCallback exception Raised: " + ex.Message);

                asyncResult.SetAsCompleted(ex, false);
            }

        }
    }
}
