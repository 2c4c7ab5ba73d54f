/*
 * Represents an image item. It records the OCR word files next to the base item data, renders
 * images from a local file or the server, runs OCR, converts between pixel positions and a 0 to
 * 65535 coordinate space, and imports new image files on pool threads. Images are fetched through
 * Begin/End pairs. BeginGetImage either renders ObjectFileName under lock with the native image
 * library or requests getimage.exe over HTTP. Both paths then fill the RequestState buffer through
 * ReadImageCallback, which decodes the bytes, and EndGetImage hands the image back. Imports start
 * in a static BeginCreateNewImage overload, which validates its inputs under a shared lock and
 * queues CreateImageProc with an argument array whose length shows which overload built it;
 * EndCreateImage blocks until the finished cdmImage is ready.
 */
using System;
using System.Text;
using System.Xml;
using System.Net;
using System.Drawing;
using System.IO;
using System.Diagnostics;
using System.Threading;

using System.Collections.Generic;

using CaldaLix;
using SOLRINOR.ImageRights;
using static CONTENTdm.Interfaces.cdmTypeClass;

using SOLRINOR.Resources;

namespace SOLRINOR {
    #region cdmImage

    /// <summary>
    /// A cdmItem of type image.
    /// </summary>
    [Serializable()]
    public class cdmImage : cdmItem {

        public const string ArticlesFile = "articles.xml";

        /// <summary>
        /// In the WordsFilename is contained all the 
        /// recognized words in the output format 
        /// (default words.txt)
        /// </summary>
        public const string WordsFilename = "words.txt";

        /// <summary>
        /// In the Words2Filename is contained all the 
        /// recognized words in the native format of the OCR program 
        /// (default words2.txt)
        /// </summary>
        public const string Words2Filename = "words2.txt";

        #region Fields

        /// <summary>
        /// Height in image pixels approximating the rendered image as displayed 
        /// by the built-in viewer. Used for export.
        /// </summary>
        [NonSerialized]
        private int p_viewHeight;

        /// <summary>
        /// Width in image pixels approximating the rendered image as displayed 
        /// by the built-in viewer. Used for export.
        /// </summary>
        [NonSerialized]
        private int p_viewWidth;

        /// <summary>
        /// Copy of output from OCR program containing recognized words.
        /// </summary>
        private string p_WordsFile;

        /// <summary>
        /// Copy of output from OCR program containing recognized words in 
        /// the native format.
        /// </summary>
        private string p_Words2File;

        /// <summary>
        /// Location of layout file from OCR program containing 
        /// region coordinates of text.
        /// </summary>
        private string p_LayoutFile;


        #endregion

        #region Properties

        /// <summary>
        /// Unlike WordsFile and Words2File, this property stores any value without checking that
        /// the file exists; the compound-object constructor assigns it only after its own
        /// File.Exists test succeeds.
        /// </summary>
        public string LayoutFile {
            get {
                return p_LayoutFile;
            }
            set {
                p_LayoutFile = value;
            }
        }

        /// <summary>
        /// Gets or sets the ViewHeight.
        /// </summary>
        /// <value></value>
        public int ViewHeight {
            // ViewWidth and ViewHeight size the default crop rectangle of BeginGetImage(zoom,
            // callback, obj). Both backing fields are NonSerialized, so after binary
            // deserialization they read 0 until set again, and the default crop is then 0 by 0.
            get {
                return p_viewHeight;
            }
            set {
                p_viewHeight = value;
            }
        }

        /// <summary>
        /// Gets or sets the ViewWidth.
        /// </summary>
        /// <value></value>
        public int ViewWidth {
            get {
                return p_viewWidth;
            }
            set {
                p_viewWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the filename of the output file from the OCR engine.
        /// </summary>
        /// <value></value>
        public string WordsFile {
            get {
                return p_WordsFile;
            }
            // Null and empty both normalize to an empty string, so readers test with
            // string.IsNullOrEmpty. Any other value must name an existing file; otherwise a
            // FileNotFoundException without message or file name is thrown and the old value is
            // kept.
            set {
                if (string.IsNullOrEmpty(value)) {
                    p_WordsFile = "";
                }
                else if (!File.Exists(value)) {
                    throw new FileNotFoundException();
                }
                else {
                    p_WordsFile = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the filename of the output file from the OCR engine 
        /// in native format.
        /// </summary>
        /// <value></value>
        public string Words2File {
            get {
                return p_Words2File;
            }
            set {
                // Follows the same rule as WordsFile. readTypeSpecificTags relies on it, so item
                // XML naming a words2 file that is absent from the profile location fails with
                // FileNotFoundException.
                if (string.IsNullOrEmpty(value)) {
                    p_Words2File = "";
                }
                else if (!File.Exists(value)) {
                    throw new FileNotFoundException();
                }
                else {
                    p_Words2File = value;
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new cdmItem.
        /// </summary>
        /// <param name="coll"></param>
        /// <param name="file"></param>
        public cdmImage(cdmCollection coll, string file)
            : base(coll) {
            Trace.WriteLineIf(tsItemTrace.TraceVerbose, "cdmImage::cdmImage(coll, file) entering constructor");
            // The constructor itself does no existence check on the file.
            ObjectFileName = file;
        }

        public cdmImage(cdmCollection coll)
            : base(coll) {
            // Leaves ObjectFileName unset; BeginCreateNewImage uses this constructor, and
            // CreateImageProc assigns the files later on the same instance.
            Trace.WriteLineIf(tsItemTrace.TraceVerbose, "cdmImage::cdmImage(coll) entering constructor");
        }

        /// <summary>
        /// Create an existing cdmItem object.
        /// This method is used by the search results.  Provide the file ptr 
        /// (which can be obtained by cdmItem.Ptr)
        /// </summary>
        /// <param name="coll"></param>
        /// <param name="ptr">ptr associated with an item</param>
        public cdmImage(cdmCollection coll, string file, string ptr)
            : base(coll) {
            Trace.WriteLineIf(tsItemTrace.TraceVerbose, "cdmImage::cdmImage(coll, file, ptr) entering constructor");
            // CisoPtr identifies the item on the server; BeginGetImage and PerformOcr fall back to
            // it when no local file is available.
            CisoPtr = ptr;
            ObjectFileName = file;
        }

        public cdmImage(cdmCollection coll, string file, string ptr, cdmCompoundObject parentCpd)
            : base(coll) {
            Trace.WriteLineIf(tsItemTrace.TraceVerbose, "cdmImage::cdmImage(coll, file, ptr) entering constructor");

            // Every companion file is looked up in the parent's CompoundObjectDirectory and
            // assigned only if it exists, so missing files leave the properties at their defaults.
            // Example: directory D, file "p1.tif" and ptr "12" probe D\p1.tif, D\12.desc,
            // D\iconp1.jpg, D\p1.words.txt, D\p1.words2.txt and D\p1.layout.
            CmpdParent = parentCpd;
            CisoPtr = ptr;

            string loc;

            // A null or empty file is stored as given. GetFileNameWithoutExtension then yields
            // null or empty, so the later probes look for "icon.jpg", ".words.txt", ".words2.txt"
            // and ".layout" in the directory.
            if (String.IsNullOrEmpty(file)) {
                ObjectFileName = file;
            }
            else {
                // A file that does not exist in the directory leaves ObjectFileName unchanged
                // rather than pointing at a missing path.
                loc = Path.Combine(CmpdParent.CompoundObjectDirectory, file);
                if (File.Exists(loc)) {
                    ObjectFileName = loc;
                }
            }

            // The metadata file is keyed by CisoPtr, while the icon, word and layout files below
            // are keyed by the image file's base name.
            loc = Path.Combine(CmpdParent.CompoundObjectDirectory, CisoPtr + ".desc");
            if (File.Exists(loc)) {
                MetadataFileName = loc;
            }

            // Same icon naming pattern that CreateImageProc uses when it generates thumbnails.
            loc = Path.Combine(CmpdParent.CompoundObjectDirectory, "icon" + Path.GetFileNameWithoutExtension(file) + ".jpg");
            if (File.Exists(loc)) {
                IconFileName = loc;
            }

            loc = Path.Combine(CmpdParent.CompoundObjectDirectory, Path.GetFileNameWithoutExtension(file) + ".words.txt");
            if (File.Exists(loc)) {
                // Goes through the property setter; the File.Exists test just above keeps the
                // setter's own existence check from throwing in the normal case.
                this.WordsFile = loc;
            }

            loc = Path.Combine(CmpdParent.CompoundObjectDirectory, Path.GetFileNameWithoutExtension(file) + ".words2.txt");
            if (File.Exists(loc)) {
                this.Words2File = loc;
            }

            loc = Path.Combine(CmpdParent.CompoundObjectDirectory, Path.GetFileNameWithoutExtension(file) + ".layout");
            // Assigned directly because the LayoutFile setter does no check of its own.
            if (File.Exists(loc)) {
                this.LayoutFile = loc;
            }
        }

        /// <summary>
        /// Creates a cdmImage from an XmlReader
        /// </summary>
        /// <param name="coll"></param>
        /// <param name="xmlReader"></param>
        public cdmImage(cdmCollection coll, XmlReader xmlReader)
            : base(coll, xmlReader) {
            Trace.WriteLineIf(tsItemTrace.TraceVerbose, "cdmImage::cdmImage(coll, xmlReader) entering constructor");
        }

        #endregion

        #region Methods

        /// <summary>
        /// This method is to be overiden in subclasses of cdmItem.
        /// </summary>
        /// <param name="xmlReader"></param>
        protected override void readTypeSpecificTags(XmlReader xmlReader) {

            // words2 is checked before words because writeCoreItemXML writes them in that order.
            // After the first element is consumed, the reader sits on the next sibling, so both
            // are handled in one call; in the reverse order only one would be consumed here.
            if ("words2".Equals(xmlReader.Name)) {
                // An empty element such as <words2/> has no content, so one Read moves past it and
                // the property keeps its value.
                if (xmlReader.IsEmptyElement) {
                    xmlReader.Read();
                }
                else {
                    // Moves from the start tag onto the text node so ReadContentAsString returns
                    // the stored file name.
                    xmlReader.Read();
                    // Only the file name is stored in XML, so it is resolved against the profile
                    // location: "a.words2.txt" becomes ProfileLocation\a.words2.txt. The setter
                    // throws FileNotFoundException if that file is absent.
                    Words2File = Path.Combine(cdmProfile.Instance.ProfileLocation, xmlReader.ReadContentAsString());
                    xmlReader.ReadEndElement();
                }
            }

            if ("words".Equals(xmlReader.Name)) {
                if (xmlReader.IsEmptyElement) {
                    xmlReader.Read();
                }
                else {
                    xmlReader.Read();
                    // Same handling as words2; ReadEndElement leaves the reader after </words>.
                    WordsFile = Path.Combine(cdmProfile.Instance.ProfileLocation, xmlReader.ReadContentAsString());
                    xmlReader.ReadEndElement();
                }
            }
        }

        /// <summary>
        /// Builds a list of files to upload to the collection.
        /// </summary>
        /// <returns></returns>
        public override string[] GetFilesToUpload() {

            List<string> filesToUpload = new List<string>();

            //add all the fileds from the base class
            string[] baseFilesToUpload = base.GetFilesToUpload();
            // Base files come first, then WordsFile and Words2File in that order, each only when
            // set; the empty string that the setters store for "unset" is skipped.
            filesToUpload.AddRange(baseFilesToUpload);

            if (!string.IsNullOrEmpty(this.WordsFile)) {
                filesToUpload.Add(this.WordsFile);
            }
            if (!string.IsNullOrEmpty(this.Words2File)) {
                filesToUpload.Add(this.Words2File);
            }

            // Returns a new array, so callers can change it without touching the item.
            return filesToUpload.ToArray();
        }

        /// <summary>
        /// This method is used to save the item information to the local server.
        /// </summary>
        /// <param name="xmlWriter">Name of the file where itme information should be serialized into xml</param>
        public override void SaveItemInfoXML(XmlTextWriter xmlWriter) {
            // The check runs before anything is written, so a null writer leaves no partial
            // element.
            if (xmlWriter == null) {
                throw new ArgumentNullException("xmlWriter");
            }

            // All item data, including the words elements from writeCoreItemXML, is nested inside
            // one cdmimage element whose end tag is written last.
            xmlWriter.WriteStartElement("cdmimage", null);

            writeCoreItemXML(xmlWriter);

            xmlWriter.WriteEndElement();
        }

        protected override void writeCoreItemXML(XmlTextWriter xmlWriter) {
            // Base fields are written first, then words2 before words, the order
            // readTypeSpecificTags expects. Only Path.GetFileName is written, e.g.
            // C:\stage\p1.words.txt is saved as p1.words.txt, so the files must sit in the profile
            // location to be found on reading.
            base.writeCoreItemXML(xmlWriter);

            if (!string.IsNullOrEmpty(this.Words2File)) {
                xmlWriter.WriteElementString("words2", Path.GetFileName(this.Words2File));
            }
            if (!string.IsNullOrEmpty(this.WordsFile)) {
                xmlWriter.WriteElementString("words", Path.GetFileName(this.WordsFile));
            }
        }

        /// <summary>
        /// This builds the specific file list for a single item
        /// </summary>
        /// <returns></returns>
        public override CdmUploadFileType[] GetFilesToUploadSingleItem() {

            CdmUploadFileType temp;

            List<CdmUploadFileType> filesToUpload = new List<CdmUploadFileType>();

            // Same selection as GetFilesToUpload, but each entry is wrapped in a
            // CdmUploadFileType, and both word files carry
            // CdmUploadFileTypeEnum.PrimaryObjectPrefix.
            CdmUploadFileType[] baseFilesToUpload = base.GetFilesToUploadSingleItem();
            filesToUpload.AddRange(baseFilesToUpload);

            if (!string.IsNullOrEmpty(this.WordsFile)) {
                // Same order as GetFilesToUpload: WordsFile before Words2File.
                temp = new CdmUploadFileType(this.WordsFile, CdmUploadFileTypeEnum.PrimaryObjectPrefix);
                filesToUpload.Add(temp);
            }

            if (!string.IsNullOrEmpty(this.Words2File)) {
                temp = new CdmUploadFileType(this.Words2File, CdmUploadFileTypeEnum.PrimaryObjectPrefix);
                filesToUpload.Add(temp);
            }

            return filesToUpload.ToArray();
        }

        public override void Move(string destinationDirectory) {
            // The base item is moved first. Then each word file that exists on disk is moved into
            // destinationDirectory under its own file name, and its property is updated to the new
            // path.
            base.Move(destinationDirectory);

            string loc;
            // File.Exists returns false for an empty path, so unset word files are skipped.
            // File.Move throws IOException if a file of that name already exists in the
            // destination, and by then the base move has already happened.
            if (File.Exists(WordsFile)) {
                loc = Path.Combine(destinationDirectory, Path.GetFileName(WordsFile));
                File.Move(WordsFile, loc);
                this.WordsFile = loc;
            }
            if (File.Exists(Words2File)) {
                loc = Path.Combine(destinationDirectory, Path.GetFileName(Words2File));
                File.Move(Words2File, loc);
                this.Words2File = loc;
            }
        }
        #endregion

        #region OCR

        /// <summary>
        /// Performes OCR on the current image and populates the fulltext attribute of the image.
        /// </summary>
        /// <param name="destinationDirectory"></param>
        public void PerformOcr(string destintationDirectory) {

            //determine the file on which to perform OCR
            string filepath = null;
            // A local ObjectFileName is preferred; only when it is empty or missing on disk is the
            // image fetched from the server by CisoPtr.
            if (!String.IsNullOrEmpty(ObjectFileName) && File.Exists(ObjectFileName)) {
                filepath = ObjectFileName;
            }
            if (String.IsNullOrEmpty(filepath)) {
                if (String.IsNullOrEmpty(CisoPtr)) {
                    // With neither a local file nor a CisoPtr there is nothing to OCR, so an
                    // ArgumentException without a message is thrown.
                    throw new ArgumentException();
                }
                else {
                    //asumes that CisoPtr is valid:
                    IAsyncResult result = BeginGetImage(100.0, null, null);
                    // Blocks until the image arrives. The two-argument BeginGetImage crops to
                    // ViewWidth by ViewHeight at 100 percent, so those values decide how much of
                    // the image is fetched.
                    Image img = EndGetImage(result);

                    // The fetched image is saved as <CisoPtr>.jpg in the given directory, e.g. ptr
                    // 12 gives destination\12.jpg.
                    filepath = Path.Combine(destintationDirectory, CisoPtr + ".jpg");
                    img.Save(filepath);
                    // Becomes ObjectFileName, so a later call finds the local file and skips the
                    // download.
                    ObjectFileName = filepath;
                }
            }
            // Delegates to the two-argument overload, which repeats the existence check on the
            // chosen path.
            PerformOcr(filepath, destintationDirectory);
        }

        /// <summary>
        /// Performes OCR on the spec
        /// and populates the fulltext attribute of the image.
        /// 
        /// ocr
        /// </summary>
        /// <param name="src">The source object full image</param>
        /// <param name="destinationDirectory">Location to store staging data (archiver staging foloder)</param>
        public void PerformOcr(string src, string destinationDirectory) {

            // The source is validated before the page-count check and any metadata fetch.
            if (string.IsNullOrEmpty(src)) {
                throw new ArgumentNullException(ErrorMessages.FileNotSpecified);
            }
            if (!File.Exists(src)) {
                throw new FileNotFoundException(string.Format(ErrorMessages.FileNotFound, src));
            }

            string returnText;

            //make sure that the page number does not exceed the maximum allowed
            int pageNumber;
            // CheckPageCount reports the page number that is over the limit through pageNumber,
            // and that number goes into the abort message.
            bool pageCountOk = dmOCRWrapper.CheckPageCount(src, cdmProfile.Instance, this.Title, out pageNumber);
            if (!pageCountOk) {

                string description;
                // The item is named by Title or, with no title, by the file name of ObjectFileName
                // (not of src).
                if (string.IsNullOrEmpty(this.Title)) {
                    description = Path.GetFileName(this.ObjectFileName);
                }
                else {
                    description = this.Title;
                }
                throw new AbortOperationException(string.Format(ErrorMessages.CancelDuetoOCRPageCount, description, pageNumber), false);
            }

            // Metadata is fetched synchronously when it is not loaded yet; CreateImageProc sets
            // MetadataFetched before it calls here, so imports skip this fetch.
            if (!this.MetadataFetched) {
                //need to fetch metadata
                IAsyncResult async = this.BeginGetMetadata(null, cdmMetadata.MetadataTypes.All, null);
                EndGetMetadata(async);
            }

            //call ocr wrapper
            returnText = dmOCRWrapper.Instance.AddPage(src, this, destinationDirectory);
            // The text replaces FullText's value, so FullText must not be null; CreateImageProc
            // only calls here after checking that.
            this.FullText.FieldValue = returnText;
            // Marked dirty so the new full text is saved with the item.
            this.IsItemDirty = true;
        }

        #endregion OCR

        #region PerformOCR Models (New)
        public IAsyncResult BeginPerformOCR(AsyncCallback callback, string destinationDirectory, CONTENTdm.Interfaces.IProgress progressDialog) {
            // The directory and progress object travel as the async state in an object array;
            // PerformOCRProc unpacks them by position (0 directory, 1 progress), so both sides
            // must keep this order.
            AsyncResultNoResult result = new AsyncResultNoResult(callback, new object[] {
                destinationDirectory,
                progressDialog });
            // The work runs on a thread-pool thread; the caller gets the result at once and must
            // call EndPerformOCR to see completion or failure.
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.PerformOCRProc), result);
            return result;
        }

        /// <summary>Performs and OCR for an individual image.  This method must be called 
        /// separatelt for each image that will be OCRed.</summary>
        public void EndPerformOCR(IAsyncResult asyncParam) {
            AsyncResultNoResult result = (AsyncResultNoResult)asyncParam;
            // IsItemDirty is set before waiting in EndInvoke, so it is set whether or not the OCR
            // succeeded.
            this.IsItemDirty = true;
            result.EndInvoke();
        }

        /// <summary>This procedure is exectued on an asynchronous pool thread to perform OCR on an image. This is an internal Procedure.
        /// </summary>
        private void PerformOCRProc(object obj) {

            // Every outcome completes the result: success with no value, or any exception caught
            // here and stored for EndPerformOCR instead of being thrown on the pool thread.
            AsyncResultNoResult result = (AsyncResultNoResult)obj;
            try {
                object[] objArray = (object[])result.AsyncState;

                string str = (string)objArray[0];
                CONTENTdm.Interfaces.IProgress progressInterfaceRef = (CONTENTdm.Interfaces.IProgress)objArray[1];

                //call the non-thread PerformOCR Method.  
                PerformOcr(str);
                // Runs the synchronous single-argument PerformOcr, which works out the source file
                // from ObjectFileName or CisoPtr.
                result.SetAsCompleted(null, false);
            }
            catch (Exception exception) {
                result.SetAsCompleted(exception, false);
            }
        }

        #endregion

        #region BeginGetImage, EndGetImage Methods
        public IAsyncResult BeginGetImage(double zoomPercentage, AsyncCallback callback, object obj) {
            // Crops the full view area from the origin: ViewWidth 800 and ViewHeight 600 give
            // Rectangle(0, 0, 800, 600).
            Rectangle crop = new Rectangle(0, 0, this.ViewWidth, this.ViewHeight);
            return BeginGetImage(zoomPercentage, crop, callback, obj);
        }

        public IAsyncResult BeginGetImage(double zoomPercentage, Rectangle cropRect, AsyncCallback callback, object obj) {
            // The crop is in pixels of the source, applied either by the native library or as DMX,
            // DMY, DMWIDTH and DMHEIGHT on the server request.
            Trace.WriteLineIf(tsItemTrace.TraceVerbose, "cdmImage::BeginGetImage entering");

            cdmServer server;
            IAsyncResult result;
            int id;
            RequestState request;
            string imgloc;

            // The RequestState is the AsyncState of the result, which is how the callbacks and
            // EndGetImage reach the buffer, streams and caller object.
            request = new RequestState();
            request.Obj = obj;
            result = new AsyncResult<Image>(callback, request);

            //check the cache first
            IAsyncResult cached = Collection.Cache.BeginReadItem(callback, this, obj);
            if (cached != null)
                return cached;

            // A local file is rendered here; otherwise the image is requested from the server
            // below.
            if (File.Exists(ObjectFileName)) {

                // All dimema library calls are MT-Unsafe Calls, It was changed to
                // create a derivitive in all cases.  Seems unnecessary, but 
                // when does it expire.  The bug is because the offscreen representation
                // stays in memory.  We must dispose of the value.
                lock (this) {
                    // ExtractWindow renders the crop rectangle at zoomPercentage into a native
                    // image handle. Everything up to DestroyImage stays inside lock(this), so
                    // native calls for the same item never overlap.
                    IntPtr derivative = dmImageLibWrapper.ExtractWindow(ObjectFileName, zoomPercentage,
                        (uint)cropRect.Left, (uint)cropRect.Top, (uint)cropRect.Width, (uint)cropRect.Height);
                    try {
                        cdmImageRights rights = null;
                        // ImageRightsField holds a numeric identifier. An empty field means no
                        // rights are applied, and a negative id is ignored. A non-numeric or
                        // out-of-range value makes Convert.ToInt32 throw FormatException or
                        // OverflowException, which the catches below absorb, so the image is still
                        // written without rights.
                        if (!String.IsNullOrEmpty(ImageRightsField.FieldValue)) {
                            id = System.Convert.ToInt32(ImageRightsField.FieldValue);
                            if (id >= 0) {
                                rights = cdmProfile.Instance.Collection.ImageRights.FindImageRights(id);
                                // When the rights file is not yet on disk it is downloaded
                                // synchronously before it is applied.
                                if (rights != null && !File.Exists(rights.ImageRightsFileName)) {
                                    IAsyncResult async = rights.BeginGetImageRightsFile(null, null);
                                    rights.EndGetImageRightsFile(async);
                                }
                            }
                        }

                        // Watermark also passes the watermark's Opacity, Brand passes only the
                        // file, and any other rights object is cast to cdmBand and applied with
                        // its BackgroundColor. The handle is passed by ref because each call may
                        // replace it.
                        if (rights != null) {
                            if (rights is cdmWatermark) {
                                dmImageLibWrapper.Watermark(ref derivative, rights.ImageRightsFileName, ((cdmWatermark)rights).Opacity);
                            }
                            else if (rights is cdmBrand) {
                                dmImageLibWrapper.Brand(ref derivative, rights.ImageRightsFileName);
                            }
                            else {
                                dmImageLibWrapper.ApplyBand(ref derivative,
                                                            rights.ImageRightsFileName,
                                                            ((cdmBand)rights).BackgroundColor);

                            }
                        }
                    }
                    catch (FormatException) {
                        id = -1;
                    }
                    catch (OverflowException) {
                        id = -1;
                    }

                    // This is the name of the generated file
                    imgloc = Path.Combine(cdmProfile.Instance.ProfileLocation, Guid.NewGuid().ToString() + ".jpg");
                    // The derivative is written to a new GUID-named file in the profile folder, so
                    // two concurrent calls never share an output file. The file is then read back
                    // asynchronously and deleted when its stream is closed.
                    dmImageLibWrapper.WriteFile(imgloc, derivative);
                    // The native image is freed as soon as it is written; the lock ends here, so
                    // reading the written file happens outside it.
                    dmImageLibWrapper.DestroyImage(derivative);
                }

                // FileOptions.Asynchronous lets BeginRead complete on the pool, and
                // ReadImageCallback closes the stream after the final read, which triggers the
                // delete.
                FileStream fs = new FileStream(imgloc,
                        FileMode.Open, FileAccess.Read, FileShare.Read, 1024,
                        FileOptions.Asynchronous | FileOptions.DeleteOnClose);

                // Stored on the request so ReadImageCallback continues reading from the same
                // stream.
                request.StreamResponse = fs;

                // The buffer is sized to the whole file, so the read loop ends once it is full and
                // the next read returns 0.
                request.DataBuffer = new byte[fs.Length];
                // No web response is set on this path, which ReadImageCallback checks before
                // closing one.
                fs.BeginRead(request.DataBuffer, 0, (int)fs.Length, new AsyncCallback(this.ReadImageCallback), result);
                return result;
            }

            //Get the Image from server (fetch image from the server
            server = Collection.server;
            double version;
            try {
                // The first three characters of server.Version become the number: "6.1.2" gives
                // 6.1. An empty or non-numeric version, or one shorter than three characters
                // (Substring throws), falls back to 5.0, which selects the path without admin.
                version = Convert.ToDouble(server.Version.Substring(0, 3));
                //the above substring will not correctly parse a version like 5.12 
            }
            catch (Exception) {
                version = 5.0;
            }

            //simply choose the default
            string urlRedirect;
            // From 6.0 up and from 5.3 up to 6.0 the same admin query is built; only versions
            // below 5.3 use cgi-bin/getimage.exe. Each query passes the collection alias, CisoPtr,
            // the zoom as DMSCALE and the crop as DMWIDTH, DMHEIGHT, DMX and DMY.
            if (version >= 6.0) {
                urlRedirect = "cgi-bin/admin/getimage.exe?CISOROOT=" + this.Collection.CollectionAlias +
                    "&CISOPTR=" + this.CisoPtr + "&DMSCALE=" + zoomPercentage +
                    "&DMWIDTH=" + cropRect.Width + "&DMHEIGHT=" + cropRect.Height +
                    "&DMX=" + cropRect.Left + "&DMY=" + cropRect.Top;
            }
            else if (version >= 5.3) {
                urlRedirect = "cgi-bin/admin/getimage.exe?CISOROOT=" + this.Collection.CollectionAlias +
                    "&CISOPTR=" + this.CisoPtr + "&DMSCALE=" + zoomPercentage + "&DMWIDTH=" + cropRect.Width +
                    "&DMHEIGHT=" + cropRect.Height + "&DMX=" + cropRect.Left + "&DMY=" + cropRect.Top;
            }
            else {
                urlRedirect = "cgi-bin/getimage.exe?CISOROOT=" + this.Collection.CollectionAlias +
                    "&CISOPTR=" + this.CisoPtr + "&DMSCALE=" + zoomPercentage + "&DMWIDTH=" + cropRect.Width +
                    "&DMHEIGHT=" + cropRect.Height + "&DMX=" + cropRect.Left + "&DMY=" + cropRect.Top;
            }

            // The relative path is resolved against serverURL by standard URI rules, so the base
            // keeps its last path segment only if it ends with a slash.
            Uri url = new Uri(new Uri(this.Collection.serverURL), urlRedirect);

            //make the request for the object via http
            try {
                HttpWebRequest req;
                // Credentials come from the server's Authentication; BeginGetResponse continues in
                // GetImageCallback with the result object as its state.
                req = (HttpWebRequest)WebRequest.Create(url);
                req.Credentials = server.Authentication;
                // Kept on the request so GetImageCallback can call EndGetResponse on the same
                // request.
                request.Request = req;
                request.Obj = obj;
                req.BeginGetResponse(new AsyncCallback(GetImageCallback), result);
            }
            catch (WebException e) {
                // Only a WebException raised while starting the request is traced and rethrown
                // here; later failures reach the caller through EndGetImage.
                Trace.WriteLineIf(tsItemTrace.TraceError, "cdmImage::beginGetImage error msg "
                    + e.Message + " Error Status " + e.Status);
                throw;
            }
            return result;
        }

        protected void GetImageCallback(IAsyncResult async) {
            // The web request's async state is the AsyncResult, whose own state is the
            // RequestState prepared in BeginGetImage.
            AsyncResult<Image> result = (AsyncResult<Image>)async.AsyncState;
            RequestState request = (RequestState)result.AsyncState;

            try {
                WebRequest req = request.Request;
                // The response is stored so ReadImageCallback can close it after the body has been
                // read.
                request.Response = req.EndGetResponse(async);
                Stream s = request.Response.GetResponseStream();
                // The buffer is sized from ContentLength. A response without that header reports
                // -1, and allocating the array then throws, which the catch below stores as the
                // result's exception.
                request.DataBuffer = new byte[request.Response.ContentLength];
                // Reset to 0 because ReadImageCallback uses it as the write offset into
                // DataBuffer.
                request.DataBufferSize = 0;
                request.StreamResponse = s;
                s.BeginRead(request.DataBuffer, 0, request.DataBuffer.Length, new AsyncCallback(ReadImageCallback), result);

            }
            catch (Exception e) {
                if (tsItemTrace.TraceError) {
                    if (e is WebException)
                        System.Diagnostics.Trace.WriteLine("cdmItem::GetBinaryPageCallback WebException Raised: " + e.Message + " Status: " + ((WebException)e).Status);
                    else
                        System.Diagnostics.Trace.WriteLine("cdmItem::GetBinaryPageCallback Exception Raised: " + e.Message);
                }
                // Errors are not thrown on the pool thread; they complete the result, so the
                // waiter in EndGetImage receives them.
                result.SetAsCompleted(e, false);

            }
        }

        protected void ReadImageCallback(IAsyncResult async) {
            // Shared by the local-file and HTTP paths. It reads repeatedly into DataBuffer at
            // offset DataBufferSize until a read returns 0.
            AsyncResult<Image> result = (AsyncResult<Image>)async.AsyncState;
            RequestState request = (RequestState)result.AsyncState;

            try {
                Stream response = request.StreamResponse;
                int read = request.StreamResponse.EndRead(async);

                // Each positive read moves the offset forward and requests the rest of the buffer.
                // Example: a 10000-byte buffer filled by reads of 4096, 4096 and 1808 bytes; the
                // next request is for 0 bytes, returns 0 and ends the loop.
                if (read > 0) {
                    request.DataBufferSize += read;
                    response.BeginRead(request.DataBuffer, request.DataBufferSize,
                            request.DataBuffer.Length - request.DataBufferSize,
                            new AsyncCallback(ReadImageCallback), result);
                    return;
                }
                // The stream is closed before decoding; for the local file this also deletes it.
                response.Close();
                // A local file is read the same way, with no web response.
                if (request.Response != null) {
                    // Only the HTTP path has a web response to close.
                    request.Response.Close();
                }

                // Image.FromStream decodes the collected bytes; if decoding fails, the catch
                // completes the result with that exception.
                Image im = Image.FromStream(new MemoryStream(request.DataBuffer));
                result.SetAsCompleted(im, false);
            }
            catch (Exception e) {
                if (tsItemTrace.TraceError) {
                    if (e is WebException) {
                        System.Diagnostics.Trace.WriteLine(
                            "cdmImage::ReadBinaryCallback WebException Raised: " + e.Message
                            + " Status: " + ((WebException)e).Status);
                    }
                    else {
                        System.Diagnostics.Trace.WriteLine("cdmImage::ReadBinaryCallback WebException Raised: " + e.Message);
                    }
                }
                result.SetAsCompleted(e, false);
            }
        }

        /// <summary>
        /// EndGetImage
        /// 
        /// When the BeginGetImage function is called, it can either use the local disk 
        /// representation using the Direct Image Library or it can remotely retrive the 
        /// image from the server.  When the server retrieves the image a cache cannot be 
        /// utilized due to the MT-Unsafe nature of the library.  EndGetImage
        /// </summary>
        /// <param name="callback"></param>
        /// <returns></returns>
        public Image EndGetImage(IAsyncResult async) {
            Trace.WriteLineIf(tsItemTrace.TraceVerbose, "cdmImage::EndGetImage entering");
            RequestState request = (RequestState)async.AsyncState;
            // This cast and the one above work because BeginGetImage built the AsyncResult with
            // the RequestState as its state.
            AsyncResult<Image> result = (AsyncResult<Image>)async;

            //this will block until the image is finally retrieved
            Image im = result.EndInvoke();

            // After a successful wait, the raw bytes rather than the decoded image are written to
            // the collection cache under the fixed name item1.jpg.
            try {
                string name = "item1.jpg";
                Collection.Cache.WriteToCache(name, request.DataBuffer);
                return im;
            }
            catch (Exception e) {
                // A failed cache write is traced and rethrown, so the caller sees an exception
                // even though the image itself was retrieved.
                Trace.WriteLineIf(tsItemTrace.TraceError, "cdmImage::endGetImage error msg "
                    + e.Message);
                throw;
            }
        }

        #endregion

        #region Statics -- Conversion routines for zoom, etc.

        /// <summary>
        /// Largest zoom percentage, equal to the first entry of ZoomLevels.
        /// </summary>
        public const int MaxZoom = 100;

        /// <summary>
        /// Useful for determining the x coordinate of an image view control.
        /// </summary>
        private const int XUniversal = 65535;

        /// <summary>
        /// Useful for determining the y coordinate of an image view conrol.
        /// </summary>
        private const int YUniversal = 65535;

        //used to calculate image frame co-ordinates
        public static double[] ZoomLevels = new double[] { 100, 50, 25, 12.5, 6.25, 3.12 };

        /// <summary>
        /// Converts a pixel x location to a universal x location        
        /// </summary>
        /// <param name="x"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        public static int ToUniversalX(int x, int width) {
            // Maps a pixel position onto 0..65535 with integer arithmetic: x 200 in a width of 800
            // gives 65535*200/800 = 16383. The product is an int, so x must stay at or below 32768
            // to fit Int32, and a width of 0 throws DivideByZeroException.
            return (int)(XUniversal * x / width);
        }

        public static int ToUniversalX(int x, double zoomPerc, int width) {
            // The width is first scaled by the zoom and truncated: width 1000 at 50 percent is
            // 500, so x 250 maps to 65535*250/500 = 32767. A zoom small enough to truncate the
            // width to 0 throws DivideByZeroException.
            int psWidth = (int)(width * zoomPerc / 100.0d);
            return (int)(XUniversal * x / psWidth);
        }

        /// <summary>
        /// Converts a pixel y location to a universal y location
        /// </summary>
        /// <param name="y"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static int ToUniversalY(int y, int height) {
            // Vertical counterpart of ToUniversalX, with the same integer limits.
            return (int)(YUniversal * y / height);
        }

        public static int ToUniversalY(int y, double zoomPerc, int height) {
            // The height is scaled by the zoom and truncated first, e.g. 600 at 25 percent is 150.
            int psHeight = (int)(height * zoomPerc / 100.0d);
            return (int)(YUniversal * y / psHeight);
        }

        /// <summary>
        /// Takes height before width, while ToPixel takes width before height, so callers must
        /// watch the argument order. The rectangle's width and height are scaled the same way as
        /// its position.
        /// </summary>
        public static Rectangle ToUniversal(Rectangle r, int height, int width) {
            Rectangle u = new Rectangle(ToUniversalX(r.X, width), ToUniversalY(r.Y, height),
                                        ToUniversalX(r.Width, width), ToUniversalY(r.Height, height));
            return u;
        }

        public static Rectangle ToUniversal(Rectangle r, double zoomPerc, int height, int width) {
            // Each component goes through the zoomed conversion, so all four share the same
            // truncated scaled size.
            Rectangle u = new Rectangle(ToUniversalX(r.X, zoomPerc, width), ToUniversalY(r.Y, zoomPerc, height),
                            ToUniversalX(r.Width, zoomPerc, width), ToUniversalY(r.Height, zoomPerc, height));
            return u;
        }

        public static int ToPixelX(int x, int width) {
            // Inverse of ToUniversalX with truncation, so round trips can lose a pixel: 200
            // becomes 16383, which comes back as 800*16383/65535 = 199.
            return (int)(width * x / XUniversal);
        }

        public static int ToPixelX(int x, double zoomPercentage, int width) {
            // width*zoomPercentage is computed as a double before truncation: width 1000 at 25
            // percent gives 250, and universal 32767 maps to 250*32767/65535 = 124.
            int imWidth = (int)(width * zoomPercentage / 100);
            return (int)(imWidth * x / XUniversal);
        }

        public static int ToPixelY(int y, int height) {
            // Vertical counterpart of ToPixelX, truncating the same way.
            return (int)(height * y / YUniversal);
        }

        public static int ToPixelY(int y, double zoomPercentage, int height) {
            int imHeight = (int)(height * zoomPercentage / 100);
            return (int)(imHeight * y / YUniversal);
        }

        public static Rectangle ToPixel(Rectangle r, double zoomPerc, int width, int height) {
            // The arguments here are width then height, the reverse of ToUniversal.
            Rectangle pixel = new Rectangle(ToPixelX(r.X, zoomPerc, width), ToPixelY(r.Y, zoomPerc, height),
                    ToPixelX(r.Width, zoomPerc, width), ToPixelY(r.Height, zoomPerc, height));
            return pixel;
        }

        #endregion

        #region Create Image
        /// <summary>
        /// Objects of this type are objects that cannot be imported.  
        /// This method is used when cdmCompoundObjects are being created and 
        /// each individual image must be pushed from a pending compound object 
        /// to an actual image.
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="fileToImport"></param>
        /// <param name="coll"></param>
        /// <param name="destinationDirectory"></param>
        /// <param name="display"></param>
        /// <param name="archiveImage"></param>
        /// <param name="createDerivative"></param>
        /// <param name="decorate"></param>
        /// <param name="transcriptMethod"></param>
        /// <param name="transcriptDirectory"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static IAsyncResult BeginCreateNewImage(AsyncCallback callback, string fileToImport, cdmCollection coll,
                                                string display, bool archiveImage, bool createDerivative, string destinationDirectory,
                                                bool decorate, EnumPageTranscripts transcriptMethod, string transcriptDirectory, object obj) {
            // Every argument is traced, then validation and queueing run under p_LockBeginCreate,
            // so concurrent callers validate and queue one at a time.
            Trace.WriteLineIf(tsItemTrace.TraceVerbose, "cdmImage::BeginCreateNewImage Enter");
            Trace.WriteLineIf(tsItemTrace.TraceVerbose, string.Format("cdmImage::BeginCreateNewImage fileToImport={0}", fileToImport));
            Trace.WriteLineIf(tsItemTrace.TraceVerbose, string.Format("cdmImage::BeginCreateNewImage display={0}", display));
            Trace.WriteLineIf(tsItemTrace.TraceVerbose, string.Format("cdmImage::BeginCreateNewImage archiveImage={0}", archiveImage));
            Trace.WriteLineIf(tsItemTrace.TraceVerbose, string.Format("cdmImage::BeginCreateNewImage createDerivative={0}", createDerivative));
            Trace.WriteLineIf(tsItemTrace.TraceVerbose, string.Format("cdmImage::BeginCreateNewImage destinationDirectory={0}", destinationDirectory));
            Trace.WriteLineIf(tsItemTrace.TraceVerbose, string.Format("cdmImage::BeginCreateNewImage decorate={0}", decorate));
            Trace.WriteLineIf(tsItemTrace.TraceVerbose, string.Format("cdmImage::BeginCreateNewImage transcriptMethod={0}", transcriptMethod));
            Trace.WriteLineIf(tsItemTrace.TraceVerbose, string.Format("cdmImage::BeginCreateNewImage transcriptDirectory={0}", transcriptDirectory));
            lock (p_LockBeginCreate) {
                if (callback == null) {
                    throw new ArgumentNullException("callback");
                }
                // Rejects an empty fileToImport as well as null; the other overloads reject only
                // null and let an empty name fail the File.Exists check.
                if (String.IsNullOrEmpty(fileToImport)) {
                    throw new ArgumentNullException(ErrorMessages.FileNotSpecified);
                }
                if (!File.Exists(fileToImport)) {
                    throw new FileNotFoundException(String.Format(ErrorMessages.FileNotFound, fileToImport));
                }
                if (!Directory.Exists(destinationDirectory)) {
                    throw new DirectoryNotFoundException(String.Format(ErrorMessages.DirectoryNotFound, destinationDirectory));
                }
                // A null display means no custom display image; a non-null one must exist.
                if (display != null && !File.Exists(display)) {
                    throw new FileNotFoundException("Display image specified but the file was not found.", display);
                }

                // A fresh item is created with only its collection; CreateImageProc runs on that
                // instance and fills in its files and metadata.
                cdmImage img = new cdmImage(coll);
                RequestState request = new RequestState();
                // Nine arguments in fixed positions; CreateImageProc reads them by index and
                // treats a nine-element array as having no metadata file and no owner.
                object[] args = { fileToImport, archiveImage, createDerivative, display, obj, destinationDirectory, decorate, transcriptMethod, transcriptDirectory };
                request.Obj = args;
                AsyncResult<cdmImage> result = new AsyncResult<cdmImage>(callback, request);
                // The import runs on a pool thread; the result goes back to the caller at once,
                // and EndCreateImage waits for it.
                ThreadPool.QueueUserWorkItem(new WaitCallback(img.CreateImageProc), result);
                return result;
            }
        }

        public static IAsyncResult BeginCreateNewImage(AsyncCallback callback, string fileToImport, cdmCollection coll,
                                                string display, bool archiveImage, bool createDerivativeImage, string destinationDirectory, string metadataFileName,
                                                bool decorate, EnumPageTranscripts transcriptMethod, string transcriptDirectory, object obj) {
            // Traced at info level, where the nine-argument overload traces at verbose level.
            Trace.WriteLineIf(tsItemTrace.TraceInfo, "cdmImage::BeginCreateNewImage Enter");
            Trace.WriteLineIf(tsItemTrace.TraceInfo, string.Format("cdmImage::BeginCreateNewImage fileToImport={0}", fileToImport));
            Trace.WriteLineIf(tsItemTrace.TraceInfo, string.Format("cdmImage::BeginCreateNewImage display={0}", display));
            Trace.WriteLineIf(tsItemTrace.TraceInfo, string.Format("cdmImage::BeginCreateNewImage archiveImage={0}", archiveImage));
            Trace.WriteLineIf(tsItemTrace.TraceInfo, string.Format("cdmImage::BeginCreateNewImage createDerivativeImage={0}", createDerivativeImage));
            Trace.WriteLineIf(tsItemTrace.TraceInfo, string.Format("cdmImage::BeginCreateNewImage destinationDirectory={0}", destinationDirectory));
            Trace.WriteLineIf(tsItemTrace.TraceInfo, string.Format("cdmImage::BeginCreateNewImage decorate={0}", decorate));
            Trace.WriteLineIf(tsItemTrace.TraceInfo, string.Format("cdmImage::BeginCreateNewImage transcriptMethod={0}", transcriptMethod));
            Trace.WriteLineIf(tsItemTrace.TraceInfo, string.Format("cdmImage::BeginCreateNewImage transcriptDirectory={0}", transcriptDirectory));
            Trace.WriteLineIf(tsItemTrace.TraceInfo, string.Format("cdmImage::BeginCreateNewImage metadataFileName={0}", metadataFileName));
            lock (p_LockBeginCreate) {
                if (callback == null) {
                    throw new ArgumentNullException("callback");
                }
                if (fileToImport == null) {
                    throw new ArgumentNullException("fileToImport");
                }
                if (!File.Exists(fileToImport)) {
                    throw new FileNotFoundException(String.Format(ErrorMessages.FileNotFound, fileToImport));
                }
                // Here the metadata file is required: null or a missing file throws
                // FileNotFoundException.
                if (!File.Exists(metadataFileName)) {
                    throw new FileNotFoundException(String.Format(ErrorMessages.FileNotFound, metadataFileName), metadataFileName);
                }
                if (!Directory.Exists(destinationDirectory)) {
                    throw new DirectoryNotFoundException(String.Format(ErrorMessages.DirectoryNotFound, destinationDirectory));
                }
                if (display != null && !File.Exists(display)) {
                    throw new FileNotFoundException("Display image specified but the file was not found.", display);
                }

                cdmImage img = new cdmImage(coll);
                RequestState request = new RequestState();
                // Ten elements: the metadata file name is appended at index 9.
                object[] args = { fileToImport, archiveImage, createDerivativeImage, display, obj, destinationDirectory, decorate, transcriptMethod, transcriptDirectory, metadataFileName };
                request.Obj = args;
                AsyncResult<cdmImage> result = new AsyncResult<cdmImage>(callback, request);
                ThreadPool.QueueUserWorkItem(new WaitCallback(img.CreateImageProc), result);
                return result;
            }
        }

        public static IAsyncResult BeginCreateNewImageForCpd(AsyncCallback callback, string fileToImport, cdmCollection coll,
                                                string display, bool archiveImage, bool createDerivativeImage, string destinationDirectory, string metadataFileName,
                                                bool decorate, EnumPageTranscripts transcriptMethod, string transcriptDirectory, cdmPendingCompoundObject ownerPendingCpd, object obj) {
            // For pages of a pending compound object: the metadata file is optional, and the owner
            // is passed so CreateImageProc can stop when that owner is aborting.
            Trace.WriteLineIf(tsItemTrace.TraceInfo, "cdmImage::BeginCreateNewImage Enter");
            Trace.WriteLineIf(tsItemTrace.TraceInfo, string.Format("cdmImage::BeginCreateNewImage fileToImport={0}", fileToImport));
            Trace.WriteLineIf(tsItemTrace.TraceInfo, string.Format("cdmImage::BeginCreateNewImage display={0}", display));
            Trace.WriteLineIf(tsItemTrace.TraceInfo, string.Format("cdmImage::BeginCreateNewImage archiveImage={0}", archiveImage));
            Trace.WriteLineIf(tsItemTrace.TraceInfo, string.Format("cdmImage::BeginCreateNewImage createDerivativeImage={0}", createDerivativeImage));
            Trace.WriteLineIf(tsItemTrace.TraceInfo, string.Format("cdmImage::BeginCreateNewImage destinationDirectory={0}", destinationDirectory));
            Trace.WriteLineIf(tsItemTrace.TraceInfo, string.Format("cdmImage::BeginCreateNewImage decorate={0}", decorate));
            Trace.WriteLineIf(tsItemTrace.TraceInfo, string.Format("cdmImage::BeginCreateNewImage transcriptMethod={0}", transcriptMethod));
            Trace.WriteLineIf(tsItemTrace.TraceInfo, string.Format("cdmImage::BeginCreateNewImage transcriptDirectory={0}", transcriptDirectory));
            if (!String.IsNullOrEmpty(metadataFileName)) {
                Trace.WriteLineIf(tsItemTrace.TraceInfo, string.Format("cdmImage::BeginCreateNewImage metadataFileName={0}", metadataFileName));
            }
            lock (p_LockBeginCreate) {
                if (callback == null) {
                    throw new ArgumentNullException("callback");
                }
                if (fileToImport == null) {
                    throw new ArgumentNullException("fileToImport");
                }
                if (!File.Exists(fileToImport)) {
                    throw new FileNotFoundException(String.Format(ErrorMessages.FileNotFound, fileToImport));
                }
                // A null or empty name skips the existence check; CreateImageProc builds metadata
                // from the template only when the value is null.
                if (!String.IsNullOrEmpty(metadataFileName) && !File.Exists(metadataFileName)) {
                    throw new FileNotFoundException(String.Format(ErrorMessages.FileNotFound, metadataFileName), metadataFileName);
                }
                if (!Directory.Exists(destinationDirectory)) {
                    throw new DirectoryNotFoundException(String.Format(ErrorMessages.DirectoryNotFound, destinationDirectory));
                }
                if (display != null && !File.Exists(display)) {
                    throw new FileNotFoundException("Display image specified but the file was not found.", display);
                }

                cdmImage img = new cdmImage(coll);
                RequestState request = new RequestState();
                // Eleven elements: the metadata file at index 9 and the owner at index 10.
                object[] args = { fileToImport, archiveImage, createDerivativeImage, display, obj, destinationDirectory, decorate, transcriptMethod, transcriptDirectory, metadataFileName, ownerPendingCpd };
                request.Obj = args;
                AsyncResult<cdmImage> result = new AsyncResult<cdmImage>(callback, request);
                ThreadPool.QueueUserWorkItem(new WaitCallback(img.CreateImageProc), result);
                return result;
            }
        }



        public static cdmImage EndCreateImage(IAsyncResult async) {

            Trace.WriteLineIf(tsItemTrace.TraceInfo, "cdmImage::EndCreateImage Enter");
            // p_LockEndCreate is held while blocking in EndInvoke, so a second caller waits until
            // the first caller's import has finished, even if its own is already done.
            lock (p_LockEndCreate) {
                AsyncResult<cdmImage> result = (AsyncResult<cdmImage>)async;
                cdmImage img = result.EndInvoke();
                return img;
            }
        }

        /// <summary>
        /// Starting and ending use separate locks, so validating a new import never waits on a
        /// caller blocked in EndCreateImage.
        /// </summary>
        private static object p_LockBeginCreate = new object();
        private static object p_LockEndCreate = new object();

        /// <summary>
        /// This method will perform the items image items while the other items perform the pending 
        /// compound items.
        /// </summary>
        /// <param name="obj"></param>
        private void CreateImageProc(object record) {

            AsyncResult<cdmImage> asyncRes = (AsyncResult<cdmImage>)record;
            // The request's Obj holds the argument array built by one of the BeginCreateNewImage
            // overloads.
            RequestState request = (RequestState)asyncRes.AsyncState;

            // img and this are the same object, created in BeginCreateNewImage; it is the value
            // EndCreateImage returns.
            cdmImage img = this;

            //used to determine what type of processing should be performed
            string derivativeImageUri = null;
            string fullres = null;
            string unique = null;
            object[] args = (object[])request.Obj;
            string metadataFileName = null;

            Trace.WriteLineIf(tsItemTrace.TraceInfo, "cdmImage::CreateImageProc Enter");
            try {
                //args
                string fileToImport = (string)args[0];
                bool archiveImage = (bool)args[1];
                bool createDerivative = (bool)args[2];
                string customDerivativeImage = (string)args[3];
                string destinationDirectory = (string)args[5];
                bool decorate = (bool)args[6];
                EnumPageTranscripts transcriptMethod = (EnumPageTranscripts)args[7];
                string transcriptDirectory = (string)args[8];

                //ownerCpd is so that the thread can be aborted if necessary
                cdmPendingCompoundObject ownerCpd = null;
                // The array length shows which overload queued the work: 9 means no metadata file
                // and no owner, 10 adds the metadata file, 11 also adds the owning pending
                // compound object.
                if (args.Length == 10) {
                    //for backward compatability.  pendingcpd object was added
                    metadataFileName = (string)args[9];
                }
                else if (args.Length == 11) {
                    metadataFileName = (string)args[9];
                    ownerCpd = (cdmPendingCompoundObject)args[10];
                }

                // Checked again on the pool thread because the file may have been removed between
                // validation and this run.
                if (!File.Exists(fileToImport)) {
                    throw new FileNotFoundException(String.Format(ErrorMessages.FileNotFound, fileToImport));
                }

                //needs to perform derivative image before operating since this could 
                //affect the file which is being imported.. Create the mDerivativeImage
                //instance variable.
                if (createDerivative) {
                    Trace.WriteLineIf(tsItemTrace.TraceVerbose, "cdmImage::CreateImageProc Create derivative image for " + fileToImport);
                    // With a JPEG 2000 display type, a JPEG 2000 input gets no derivative. With
                    // any other display type, a JPEG 2000 input gets no derivative plus a warning.
                    // Every other case calls GenerateDisplayImage. Wherever none is made,
                    // derivativeImageUri stays null and the original is copied further down.
                    if (cdmFileType.FileType.JPEG2000 == cdmProfile.Instance.DerivativeImageSettings.DisplayFileType.FileType) {
                        //for display is jpeg2000 cannot copy to out smaller derivative images instead of the original

                        // JPEG's can only be resized by the NDiSup utility, if we want the display image 
                        // to be jpeg200 we must copy jpeg 2000's as the display image.
                        if (cdmFileType.FileType.JPEG2000 != cdmFileType.GetFileType(fileToImport)) {
                            derivativeImageUri = cdmProfile.Instance.DerivativeImageSettings.GenerateDisplayImage(fileToImport, destinationDirectory);
                        }

                    }
                    else {
                        if (cdmFileType.FileType.JPEG2000 == cdmFileType.GetFileType(fileToImport)) {
                            //this display image wont be copied
                            request.Warnings.Add(ApplicationStrings.WarningJPEG2000Display);
                        }
                        else {
                            derivativeImageUri = cdmProfile.Instance.DerivativeImageSettings.GenerateDisplayImage(fileToImport, destinationDirectory);
                        }
                    }
                }
                else {
                    Trace.WriteLineIf(tsItemTrace.TraceVerbose, "cdmImage::CreateImageProc No derivative images created");
                }


                // archiveImage copies the full-resolution source to staging, and that location is
                // stored in FullResolutionField near the end; the display file is either the
                // generated derivative or the custom display image.
                if (archiveImage) {
                    if (string.IsNullOrEmpty(customDerivativeImage)) {
                        Trace.WriteLineIf(tsItemTrace.TraceVerbose, "cdmImage::CreateImageProc Copy full res to staging and use derivative image " + derivativeImageUri);
                        // When createDerivative produced nothing, this sets ObjectFileName to null
                        // for now, and the copy step below supplies the file.
                        ObjectFileName = derivativeImageUri;
                        //copy the src to staging
                        fullres = cdmArchiveFileManager.CopyFullResToStaging(fileToImport);
                    }
                    else {
                        Trace.WriteLineIf(tsItemTrace.TraceVerbose, "cdmImage::CreateImageProc Copy full res to staging and use custom display image " + customDerivativeImage);
                        fullres = cdmArchiveFileManager.CopyFullResToStaging(fileToImport);

                        //use the custom display image instead
                        if (decorate) {
                            // With decorate, the copy gets a generated name made of
                            // GetUniqueNumber and the custom image's extension; without it, the
                            // custom image keeps its own name.
                            unique = string.Format("{0}{1}", GetUniqueNumber(), Path.GetExtension(customDerivativeImage));
                        }
                        else {
                            unique = Path.GetFileName(customDerivativeImage);
                        }

                        derivativeImageUri = Path.Combine(destinationDirectory, unique);
                        // File.Copy without overwrite throws IOException if that name already
                        // exists in destinationDirectory, and the outer catch rewraps it with the
                        // ImportIOException message.
                        File.Copy(customDerivativeImage, derivativeImageUri);
                        ObjectFileName = derivativeImageUri;
                    }
                }


                // Reached when no derivative or custom display image was made: the source itself
                // is copied into destinationDirectory and used as the display file.
                if (null == derivativeImageUri) {
                    Trace.WriteLineIf(tsItemTrace.TraceVerbose, "cdmImage::CreateImageProc Copy Item file to directory for profile");
                    //Copy an item file to a directory for the profile
                    bool written = false;
                    // The loop retries only on UnauthorizedAccessException, and only with
                    // decoration, where each attempt takes a new name. Without decoration every
                    // attempt would target the same file name, so the exception fails the import.
                    do {
                        if (decorate) {
                            unique = string.Format("{0}{1}", GetUniqueNumber(), Path.GetExtension(fileToImport));
                            derivativeImageUri = Path.Combine(destinationDirectory, unique);
                        }
                        else {
                            unique = Path.GetFileName(fileToImport);
                            derivativeImageUri = Path.Combine(destinationDirectory, unique);
                        }

                        // The unique copy location for the file to import may not be unique, 
                        // in which case the copy throws; the exception is caught and the copy retried.
                        try {
                            // Overwrite is enabled, so an existing file of the same name is
                            // replaced rather than raising an IOException.
                            File.Copy(fileToImport, derivativeImageUri, true);
                            written = true;
                        }
                        catch (UnauthorizedAccessException e) {
                            Trace.WriteLineIf(tsItemTrace.TraceWarning, string.Format("cdmImage::CreateImageProc {0}", e.Message));
                            if (!decorate) {
                                throw;
                            }
                        }
                    } while (!written);

                    // In both branches ObjectFileName ends up on the staged copy or the
                    // derivative, never on the source.
                    ObjectFileName = derivativeImageUri;
                }
                else {
                    ObjectFileName = derivativeImageUri;
                }

                try {
                    // Clears a read-only flag the copy may carry over from the source; an access
                    // failure is ignored and the import goes on.
                    UnSetReadOnlyAttribute(ObjectFileName);
                }
                catch (UnauthorizedAccessException) {
                    //nothing, do nothing if failed
                }

                Trace.WriteLineIf(tsItemTrace.TraceVerbose, "cdmImage::CreateImageProc Generate icon");
                // The icon name follows the pattern the compound-object constructor looks for:
                // derivative D\p1.jpg gives D\iconp1.jpg.
                string thumbnailFilepath = Path.Combine(destinationDirectory, "icon" + Path.GetFileNameWithoutExtension(derivativeImageUri) + ".jpg");
                bool success;
                cdmThumbnailCreator.GenerateThumbnail(ObjectFileName, thumbnailFilepath, out success);


                // A failed thumbnail only adds a warning, plus a second one when the source has 0
                // bytes. IconFileName is set to the expected path even when no thumbnail was
                // written.
                if (!success) {
                    request.Warnings.Add(string.Format(
                        ErrorMessages.WarningNoGenerateThumbnail,
                        Path.GetFileName(fileToImport)));
                    FileInfo info = new FileInfo(fileToImport);
                    if (info.Length == 0) {
                        request.Warnings.Add(string.Format(ApplicationStrings.FileContains0Bytes));
                    }
                }
                IconFileName = thumbnailFilepath;


                // A supplied metadata file is loaded first, and then ApplyTemplateCreator runs
                // with the source path. Without one, ApplyTemplateCreator runs with the source's
                // base name and path.
                if (metadataFileName != null) {
                    Trace.WriteLineIf(tsItemTrace.TraceVerbose, string.Format("cdmImage::CreateImageProc Create metadata from {0}", metadataFileName));
                    MetadataFileName = metadataFileName;

                    // The fetch runs after MetadataFileName has been set to the supplied file.
                    IAsyncResult async = BeginGetMetadata(null, cdmMetadata.MetadataTypes.All, null);
                    try {
                        EndGetMetadata(async);
                    }
                    catch (XmlException e) {
                        // XML errors are rethrown with the metadata file's name and the parser's
                        // message, so the malformed file can be identified.
                        throw new XmlException(string.Format(ErrorMessages.ImportXMLException, Path.GetFileName(metadataFileName), e.Message));
                    }
                    try {
                        img.ApplyTemplateCreator(fileToImport);
                    }
                    catch (ApplicationException e) {
                        Trace.WriteLineIf(tsItemTrace.TraceError, e.Message);
                        // Template errors become warnings on the request instead of failing the
                        // import.
                        request.Warnings.Add(e.Message);
                    }

                }
                else {
                    Trace.WriteLineIf(tsItemTrace.TraceVerbose, "cdmImage::CreateImageProc Create new metadata file");
                    //Set up the Submetadata
                    try {
                        img.ApplyTemplateCreator(Path.GetFileNameWithoutExtension(fileToImport), fileToImport);
                    }
                    catch (ApplicationException e) {
                        Trace.WriteLineIf(tsItemTrace.TraceError, e.Message);
                        request.Warnings.Add(e.Message);
                    }
                }

                // Set so that PerformOcr below does not fetch metadata again.
                MetadataFetched = true;

                //Perform OCR if necessary
                if (FullText != null)
                {
                    // Full text is handled only when the item has a FullText field; with neither
                    // OCR nor Directory selected, FullText is left as it is.
                    string fullText = "";

                    if (EnumPageTranscripts.OCR == transcriptMethod) {

                        Trace.WriteLineIf(tsItemTrace.TraceVerbose, "cdmImage::CreateImageProc Perform OCR");

                        //abort this if thes pending compound object is attempting tp be canceled
                        if (ownerCpd != null && ownerCpd.Abort) {
                            // This exception reaches the generic catch, so the result carries it
                            // to EndCreateImage.
                            throw new AbortOperationException(true);
                        }

                        try {
                            // OCR runs on the original source file, not on the staged copy or the
                            // derivative.
                            img.PerformOcr(fileToImport, destinationDirectory);
                        }

                        //OCR Failed, allow it to failsilently
                        catch (OCRLibraryException e) {
                            // OCR library failures become warnings only when the profile allows it
                            // and the image belongs to a pending compound object; otherwise they
                            // fail the import.
                            if (cdmProfile.Instance.OCRTreatErrorsAsWarnings && ownerCpd != null) {
                                string emsg = string.Format("{0} ({1})", e.Message, fileToImport);
                                Trace.WriteLineIf(tsItemTrace.TraceError, emsg);
                                request.Warnings.Add(emsg);
                            }
                            else {
                                throw;
                            }
                        }
                    }
                    else if (EnumPageTranscripts.Directory == transcriptMethod) {
                        //read in content and then apply it (or leave it blank)

                        string loc = Path.Combine(transcriptDirectory, Path.GetFileNameWithoutExtension(fileToImport)) + ".txt";

                        // Example: source C:\scans\p1.tif with transcriptDirectory T reads
                        // T\p1.txt as UTF-8; a missing transcript sets FullText to an empty
                        // string.
                        Trace.WriteLineIf(tsItemTrace.TraceVerbose, "cdmImage::CreateImageProc Import transcript file " + loc);

                        if (File.Exists(loc)) {
                            fullText = File.ReadAllText(loc, Encoding.UTF8);
                        }
                        FullText.FieldValue = fullText;

                    }//end file from directory
                }//end if not null

                // fullres is set only in the archiveImage branch.
                if (!String.IsNullOrEmpty(fullres)) {
                    Trace.WriteLineIf(tsItemTrace.TraceVerbose, string.Format("cdmImage::CreateImageProc append full res data {0}", fullres));
                    this.FullResolutionField.FieldValue = fullres;
                }

                // -1 means no current image rights. Any other identifier is stored as text, which
                // BeginGetImage later parses to apply the rights when rendering.
                if (-1 != cdmProfile.Instance.CurrentImageRightsIdentifier) {
                    Trace.WriteLineIf(tsItemTrace.TraceVerbose, "cdmImage::CreateImageProc Apply image rights");
                    ImageRightsField.FieldValue = cdmProfile.Instance.CurrentImageRightsIdentifier.ToString();
                }

                // The metadata is saved next to the display file, replacing any supplied metadata
                // path: D\p1.jpg gives D\p1.desc.
                MetadataFileName = Path.Combine(destinationDirectory, Path.GetFileNameWithoutExtension(derivativeImageUri) + ".desc");

                Trace.WriteLineIf(tsItemTrace.TraceVerbose, "cdmImage::CreateImageProc Save metadata to " + MetadataFileName);
                SaveMetadata();

                Trace.WriteLineIf(tsItemTrace.TraceVerbose, "cdmImage::CreateImageProc Exiting");
                // On success the item itself becomes the result that EndCreateImage returns.
                asyncRes.SetAsCompleted(img, false);
            }
            catch (IOException e) {
                //return e as the result
                Trace.WriteLineIf(tsItemTrace.TraceError, "cdmImage::CreateImageProc Exception raised " + e.Message);
                Trace.WriteLineIf(tsItemTrace.TraceError, e.StackTrace);
                // IO failures, including missing files and directories since those derive from
                // IOException, are rewrapped with the ImportIOException message; their stack trace
                // is only written to the trace.
                IOException exception = new IOException(String.Format(ErrorMessages.ImportIOException, e.Message));
                asyncRes.SetAsCompleted(exception, false);
            }
            catch (Exception e) {
                //return e as the result
                Trace.WriteLineIf(tsItemTrace.TraceError, "cdmImage::CreateImageProc Exception raised " + e.Message);
                Trace.WriteLineIf(tsItemTrace.TraceError, e.StackTrace);
                // All other exceptions, such as XmlException, are passed on unchanged.
                asyncRes.SetAsCompleted(e, false);
            }
        }
        #endregion
    }
    #endregion
}
