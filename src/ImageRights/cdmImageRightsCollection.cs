using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Net;
using System.Text;
using System.Diagnostics;
using System.Drawing;
using SOLRINOR.Resources;


namespace SOLRINOR.ImageRights {

    /// <summary>
    /// Factory for camparing and creating cdmImageRights objects.  This factory is internal
    /// since access should only be allowed through the cdmImageRightsCollection object.
    /// </summary>
    internal static class cdmImageRightsFactory {
        public static cdmImageRights CreateImageRights(XmlReader reader, string profileLocation) {
            string element;
            string fileName = "";
            string type = "";
            string name = "";
            string text = "";
            string fontName = "Tahoma";
            int fontColor = 0;
            int backgroundColor = 255;
            int fontBold = 0;
            int fontItalic = 0;
            float fontSize = 8f;
            uint height = 30;
            int opacity = 50;
            cdmImageRights newImageRights;
            int iri = -1;

            // Reads sibling elements until the end tag of the enclosing element. Each case either
            // consumes a whole element or calls Read, so the reader always advances; elements not
            // listed here are stepped over one node at a time.
            while (XmlNodeType.EndElement != reader.NodeType) {
                element = reader.Name;

                switch (element) {
                    case "type":
                        type = reader.ReadElementContentAsString();
                        break;
                    case "iri":
                        iri = reader.ReadElementContentAsInt();
                        break;
                    case "name":
                        name = reader.ReadElementContentAsString();
                        break;
                    case "properties":
                        // Same loop one level down for the children of properties. It stops on the
                        // end tag of properties, and that end tag is stepped past here so the outer
                        // loop goes on with any later siblings.
                        while (XmlNodeType.EndElement != reader.NodeType) {
                            element = reader.Name;

                            switch (element) {
                                case "imagefile":
                                    fileName = reader.ReadElementContentAsString();
                                    break;
                                case "opacity":
                                    opacity = reader.ReadElementContentAsInt();
                                    break;
                                case "height":
                                    height = (uint)reader.ReadElementContentAsInt();
                                    break;
                                case "backgroundcolor":
                                    backgroundColor = reader.ReadElementContentAsInt();
                                    break;
                                case "message":
                                    text = reader.ReadElementContentAsString();
                                    break;
                                case "fontfamily":
                                    fontName = reader.ReadElementContentAsString();
                                    break;
                                case "fontcolor":
                                    fontColor = reader.ReadElementContentAsInt();
                                    break;
                                case "fontsize":
                                    string readData = reader.ReadElementContentAsString();
                                    // The server may send the size with a comma as the decimal
                                    // mark; swapping it for a dot and parsing with the invariant
                                    // culture gives the same value on any machine locale, so "8,5"
                                    // and "8.5" both become 8.5.
                                    fontSize = float.Parse(readData.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                                    break;
                                case "fontbold":
                                    fontBold = reader.ReadElementContentAsInt();
                                    break;
                                case "fontitalic":
                                    fontItalic = reader.ReadElementContentAsInt();
                                    break;
                                default:
                                    reader.Read();
                                    break;

                            }
                        }
                        if ("properties" == reader.Name) {
                            reader.Read();
                        }
                        break;
                    default:
                        reader.Read();
                        break;
                }
            }

            // Anything whose type is neither watermark nor brand, including a missing type,
            // becomes a band built from the font and colour values or their defaults.
            if ("watermark" == type) {
                newImageRights = new cdmWatermark(name, fileName, opacity, profileLocation);
            } else if ("brand" == type) {
                newImageRights = new cdmBrand(name, fileName,profileLocation );
            } else {
                FontStyle fontStyle = FontStyle.Regular;

                // Only the value 1 turns a style on; any other value leaves it off. Bold and
                // italic combine, so both set to 1 gives Bold | Italic.
                if (1 == fontBold) {
                    fontStyle = FontStyle.Bold;
                }

                if (1 == fontItalic) {
                    fontStyle |= FontStyle.Italic;
                }

                Font font = new Font(fontName, fontSize, fontStyle);

                // The integer is taken as packed ARGB. The default background of 255 has a zero
                // alpha byte, so it yields a fully transparent blue rather than white.
                Color backgroundColorValue = Color.FromArgb(backgroundColor);
                Color fontColorValue = Color.FromArgb(fontColor);
                newImageRights = new cdmBand(name, fileName, text, font, backgroundColorValue, fontColorValue, height, cdmProfile.Instance.ProfileLocation );
            }

            // Overlays read from the server are marked as existing and keep their server
            // identifier; iri stays -1 when the element is absent.
            newImageRights.IsNewImageRight = false;
            newImageRights.ImageRightsIdentifier = iri;

            return newImageRights;
        }


        /// <summary>
        /// Builds a new overlay from user input. paramArray must hold, in order: for Band, message,
        /// Font, background Color, font Color and uint height; for Brand, the file path; for
        /// anything else, the file path and an int opacity. A wrong count throws ArgumentException
        /// and a wrong element type throws InvalidCastException.
        /// </summary>
        public static cdmImageRights CreateImageRights(ImageRightsType imageRightsType, string profileLocation, string imageRightsName, object[] paramArray) {
            if (null == paramArray) {
                throw new ArgumentNullException();
            }

            cdmImageRights newImageRights;

            if (ImageRightsType.Band == imageRightsType) {
                if (5 != paramArray.Length) {
                    throw new ArgumentException("Incorrect number of arguments");
                }

                newImageRights = new cdmBand(imageRightsName, 
                                             (string)paramArray[0],     //message
                                             (Font)paramArray[1],       //font
                                             (Color)paramArray[2],      //background color
                                             (Color)paramArray[3],      //font color
                                             (uint)paramArray[4],       //height
                                             profileLocation );
            } else if (ImageRightsType.Brand == imageRightsType) {
                if (1 != paramArray.Length ) {
                    throw new ArgumentException("Incorrect number of arguments");
                }

                string fileName = (string)paramArray[0];
                // The file is checked before construction so a missing image fails here with a
                // readable message rather than later during upload.
                if (false == System.IO.File.Exists(fileName)) {
                    throw new System.IO.FileNotFoundException(String.Format(ErrorMessages.FileNotFound, fileName));
                }
                newImageRights = new cdmBrand(imageRightsName, fileName, profileLocation);

            } else {
                if (2 != paramArray.Length) {
                    throw new ArgumentException("Incorrect number of arguments");
                }

                string fileName = (string)paramArray[0];
                if (false == System.IO.File.Exists(fileName)) {
                    throw new System.IO.FileNotFoundException(String.Format(ErrorMessages.FileNotFound, fileName));
                }
                newImageRights = new cdmWatermark(imageRightsName, fileName, (int)paramArray[1], profileLocation);
            }

            // Marks the overlay as not yet on the server; its identifier is not set here.
            newImageRights.IsNewImageRight = true;

            return newImageRights;

        }
    }

    /// <summary>
    /// Collection of cdmImageRights objects.
    /// </summary>
    public class cdmImageRightsCollection : ICollection<cdmImageRights> {
        
        private static TraceSwitch tsImageRightsCollection = new TraceSwitch("tsImageRightsCollection", "Trace for image rights colleciton object");

        private const string GetIRIList = "dmscripts/admin/listiri.php?CISOROOT=";

        /// <summary>
        /// List for storing the cdmImageRights
        /// </summary>
        private List<cdmImageRights> innerCollection;

        // The project that asked for the list; a project being created is not yet cdmProfile.Instance
        // when its list arrives.
        private string p_ProfileLocation;

        /// <summary>
        /// Returns the maximum number of ImageRights that are allowed.
        /// </summary>
        public const uint MaximumNumberOfImageRights=100;

        /// <summary>
        /// Construct new cdmImageRightsCollection
        /// </summary>
        public cdmImageRightsCollection () {
            innerCollection = new List<cdmImageRights>();
        }

        /// <summary>
        /// Retreive the number of cdmImageRights in the collection
        /// </summary>
        public int Count {
            get {
                return innerCollection.Count;
            }
        }

        /// <summary>
        /// Indicates whether the ICollection(Of cdmImageRights) is read only.  This value
        /// will always be false.
        /// </summary>
        public bool IsReadOnly {
            get {
                return false;
            }
        }

        /// <summary>
        /// Allows the modification of the collection of image rights.
        /// </summary>
        /// <param name="index">The index to the item in the collection</param>
        /// <returns>An cdmImageRights objects that exists at the specified index.</returns>
        public cdmImageRights this[int index] {
            get {
                return innerCollection[index];
            }
            set {
                innerCollection[index] = value;
            }
        }

        /// <summary>
        /// Returns the cdmImageRights that matches the identifier given.
        /// </summary>
        /// <param name="iri">The identifier of the cdmImageRights to retrieve</param>
        /// <returns>A reference to the cdmImageRights value with the identifier given.</returns>
        public cdmImageRights FindImageRights(int iri) {
            // Negative identifiers never match, so an overlay still holding -1 is never returned.
            if (0 > iri) {
                return null;
            } else {
                foreach (cdmImageRights imageRights in innerCollection) {
                    if (imageRights.ImageRightsIdentifier == iri) {
                        return imageRights;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Starts the asynchronous download of the overlay list for the profile's collection. The
        /// callback chain fills the request state and completes the returned result; call
        /// EndGetImageRights with it to parse the data into this collection.
        /// </summary>
        public IAsyncResult BeginGetImageRights(cdmProfile profile, AsyncCallback callback) {
            p_ProfileLocation = profile.ProfileLocation;

            // The server URL is joined directly with the script path, so it has to end with a
            // slash for the address to be valid.
            string requestURL = String.Format("{0}{1}{2}", profile.Collection.serverURL, GetIRIList, profile.Collection.CollectionAlias);
            
            if (tsImageRightsCollection.TraceInfo) {
                Trace.WriteLine(String.Format("cdmImageRightsCollection::BeginGetImageRights from url {0}", requestURL));
            }

            AsyncResultNoResult asyncResult;
            RequestState state = new RequestState();

            asyncResult = new AsyncResultNoResult(callback, state);

            Uri pageURL;

            pageURL = new Uri(requestURL);

            System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(pageURL);
            request.Credentials = profile.Collection.server.Authentication;
            // Sends the credentials with the first request instead of waiting for an
            // authentication challenge.
            request.PreAuthenticate = true;

            state.Request = request;
            state.Obj = this;

            request.BeginGetResponse(new AsyncCallback(GetTextPageCallback), asyncResult);

            return asyncResult;
        }

        /// <summary>
        /// Blocks until the download finishes and rethrows any error recorded by the callbacks. The
        /// response and stream are closed even when the download or the parse fails.
        /// </summary>
        public void EndGetImageRights(IAsyncResult asyncParam) {

            AsyncResultNoResult asyncResult = (AsyncResultNoResult)asyncParam;
            RequestState state = (RequestState)asyncResult.AsyncState;

            try {
                asyncResult.EndInvoke();

                // Parsed overlays are added to whatever this collection already holds; it is not
                // cleared first.
                parseImageRightsList(state.requestData.ToString());

            } finally {
                if (null != state.Response) {
                    state.Response.Close();
                }
                if (null != state.StreamResponse) {
                    state.StreamResponse.Close();
                }
            }
        }

        private void parseImageRightsList(string xmlData) {
            string element;

            XmlReader reader;
            XmlReaderSettings settings = new XmlReaderSettings();

            // An empty download is reported as ArgumentNullException, not as an empty list.
            if (String.IsNullOrEmpty(xmlData)) {
                throw new ArgumentNullException();
            }

            if (tsImageRightsCollection.TraceVerbose) {
                Trace.WriteLine("cdmImageRightsCollection::parseImageRightsList(String xmlData) Entering");
            }

            System.IO.StringReader stringReader = new System.IO.StringReader(xmlData);

            // Fragment conformance lets the reply hold several top-level elements, such as a code
            // element beside the overlay elements.
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;
            reader = XmlReader.Create(stringReader, settings);
            reader.MoveToContent();

            try {
                do {

                    if (XmlNodeType.Element == reader.NodeType) {
                        element = reader.Name;

                        // A leading code element is read and its value discarded; this also moves
                        // the reader on, so the name is read again below.
                        if ("code" == element) {
                            reader.ReadElementContentAsInt();
                        }

                        element = reader.Name;

                        switch (element) {
                            case "imagerights":
                                try {
                                    // The subtree reader confines the factory to a single overlay
                                    // element, so a malformed entry cannot move the main reader
                                    // past its siblings.
                                    XmlReader subTree = reader.ReadSubtree();
                                    cdmImageRights imageRights = cdmImageRightsFactory.CreateImageRights(subTree, p_ProfileLocation);

                                    Add(imageRights);
                                } catch (ArgumentOutOfRangeException ex) {
                                    if (tsImageRightsCollection.TraceError) {
                                        Trace.WriteLine(String.Format("cdmImageRightsCollection::parseImageRightsList ArgumentOutOfRangeException - {0}", ex.Message));
                                    }
                                }
                                break;
                        }
                    }
                } while (reader.Read());
            } catch (XmlException xmlEx) {
                if (tsImageRightsCollection.TraceError) {
                    Trace.WriteLine(String.Format("cdmImageRightsCollection::parseImageRightsList XmlException raised - {0}.", xmlEx.Message));
                }
                XmlException ex = new XmlException(
                    String.Format("Unable to parse file that describes image rights. {0}", xmlEx.Message),
                    xmlEx);
                throw ex;
            } finally {
                stringReader.Close();
                reader.Close();
            }

            // Sorting relies on cdmImageRights being comparable; the list is sorted once every
            // entry has been added, in the order that comparison defines.
            innerCollection.Sort();
        }

        protected void GetTextPageCallback(IAsyncResult asyncResult) {
            AsyncResultNoResult asyncResultParam = (AsyncResultNoResult)asyncResult.AsyncState;
            RequestState state = (RequestState)asyncResultParam.AsyncState;

            try {
                System.Net.WebRequest request = state.Request;
                state.Response = request.EndGetResponse(asyncResult);

                // Called before the body is read, so an error status is reported through the catch
                // below and completes the result with that exception.
                CONTENTdmWebAccess.CheckResponse((HttpWebResponse)state.Response);

                Stream stream = state.Response.GetResponseStream();

                state.DataBufferSize = 0;
                state.StreamResponse = stream;
                // Reads the body in chunks of 1024 bytes, which assumes BufferRead holds at least
                // that many bytes.
                stream.BeginRead(state.BufferRead, 0, 1024, new AsyncCallback(ReadTextCallback), asyncResultParam);

            } catch (Exception ex) {
                if (tsImageRightsCollection.TraceError) {
                    if (ex is System.Net.WebException) {
                        Trace.WriteLine("cdmImageRightsCollection::GetTextPageCallback WebException Raised: " + ex.Message
                            + " Status: " + ((System.Net.WebException)ex).Status);
                    } else {
                        Trace.WriteLine("cdmImageRightsCollection::GetTextPageCallback Exception Raised: " + ex.Message);
                    }
                }

                asyncResultParam.SetAsCompleted(ex, false);
            }
        }

        protected void ReadTextCallback(IAsyncResult asyncResult) {
            AsyncResultNoResult asyncResultParam = (AsyncResultNoResult)asyncResult.AsyncState;
            RequestState state = (RequestState)asyncResultParam.AsyncState;

            try {
                Stream streamResponse = state.StreamResponse;
                int bytesRead = streamResponse.EndRead(asyncResult);

                if (bytesRead > 0) {
                    // The decoder keeps the bytes of a multibyte UTF-8 character split across two
                    // chunks until the rest arrives.
                    if (0 == state.requestData.Length) {
                        state.requestData = new StringBuilder(state.DecodeRead(bytesRead));
                    } else {
                        state.requestData.Append(state.DecodeRead(bytesRead));
                    }

                    streamResponse.BeginRead(state.BufferRead, 0, 1024, new AsyncCallback(ReadTextCallback), asyncResultParam);
                } else {
                    // Zero bytes means end of stream; the result completes without an exception
                    // and EndGetImageRights can parse the text.
                    asyncResultParam.SetAsCompleted(null, false);
                }
            } catch (Exception ex) {

                if (tsImageRightsCollection.TraceError) {
                    if (ex is System.Net.WebException) {
                        Trace.WriteLine("cdmImageRightsCollection::ReadTextCallback WebException Raised: " + ex.Message
                            + " Status: " + ((System.Net.WebException)ex).Status);
                    } else {
                        Trace.WriteLine("cdmImageRightsCollection::ReadTextCallback Exception Raised: " + ex.Message);
                    }
                }

                // Guards against completing twice if the exception is raised after the result has
                // already been marked complete.
                if (!asyncResultParam.IsCompleted) {
                    asyncResultParam.SetAsCompleted(ex, false);
                }
            }
        }

        /// <summary>
        /// Add an image rights to the collection
        /// </summary>
        /// <param name="imageRightsToAdd">The image rights that will be added to the collection.</param>
        public void Add (cdmImageRights imageRightsToAdd) {
            // Equality rather than greater-than is enough while every addition goes through this
            // method; the indexer setter replaces items and cannot raise the count.
            if (MaximumNumberOfImageRights == innerCollection.Count) {
                throw new ArgumentOutOfRangeException(String.Format("Currently a maximum of {0} image rights already exists for the collection.", MaximumNumberOfImageRights));
            }

            innerCollection.Add(imageRightsToAdd);
        }

        /// <summary>
        /// Remove all image rights.
        /// </summary>
        public void Clear() {
            innerCollection.Clear();
        }

        /// <summary>
        /// Check to see if a cdmImageRights exists in the collection.
        /// </summary>
        /// <param name="imageRightsToFind">The cdmImageRights to look for in the collection.</param>
        /// <returns>Returns true if the item exists in the collection otherwise false.</returns>
        public bool Contains(cdmImageRights imageRightsToFind) {
            return innerCollection.Contains(imageRightsToFind);
        }

        /// <summary>
        /// Check to see if an cdmImageRights with the given name exists in the collection.
        /// </summary>
        /// <param name="imageRightsToFind">The name of the cdmImageRights to look for in the collection.</param>
        /// <returns>Returns true if the item exists in the collection otherwise false.</returns>
        public bool IsImageRightWithName (string imageRightsToFind) {

            foreach (cdmImageRights imageRights in innerCollection) {
                // Case-insensitive, so "Logo" and "logo" count as the same name.
                if (0 == String.Compare(imageRights.ImageRightsName, imageRightsToFind, true)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Remove an image rights from the collection.
        /// </summary>
        /// <param name="imageRightsToRemove">The cdmImageRights to remove from the collection.</param>
        /// <returns>Returns true if the item was found and removed; otherwise false</returns>
        public bool Remove(cdmImageRights imageRightsToRemove) {
            return innerCollection.Remove(imageRightsToRemove);
        }

        /// <summary>
        /// Copies the elements of the ICollection(Of cdmImageRights) to an Array,
        /// starting at a particular Array index.
        /// </summary>
        /// <param name="array">The one-dimensional Array that is the destination 
        /// of the elements copied from ICollection(Of cdmImageRights). The Array 
        /// must have zero-based indexing.</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins</param>
        public void CopyTo(cdmImageRights[] array, int arrayIndex) {
            innerCollection.CopyTo(array,arrayIndex);
        }

   
        #region IEnumerable<cdmImageRights> Members

        /// <summary>
        /// The enumerator reads through the indexer, so changes made during enumeration are not
        /// detected: removed items may be skipped and added ones visited.
        /// </summary>
        public IEnumerator<cdmImageRights> GetEnumerator() {
            return new cdmImageRightsEnumerator(this);
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator() {
            return new cdmImageRightsEnumerator(this);
        }

        #endregion
    }

    /// <summary>
    /// Enumerator for CONTENTdm ImageRights - CONTENTdm image rights definitions
    ///                                        cannot be changed during enumeration.
    /// </summary>
    public class cdmImageRightsEnumerator : IEnumerator<cdmImageRights> {
        private cdmImageRights p_Current;
        private cdmImageRightsCollection p_Collection;
        private int p_index;

        /// <summary>
        /// Construct a new cdmImageRights enumerate.
        /// </summary>
        /// <param name="arrayImageRights">The cdmImageRightsCollection to enumerate</param>
        public cdmImageRightsEnumerator(cdmImageRightsCollection arrayImageRights) {
            Collection = arrayImageRights;
            p_Current = null;
            index = -1;
        }

        #region IEnumerator<cdmImageRights> Members

        /// <summary>
        /// Returns the current cdmImageRights
        /// </summary>
        public cdmImageRights Current {
            get {
                return p_Current;
            }
            private set {
                p_Current = value;
            }
        }

        #endregion

        #region IEnumerator Members

        /// <summary>
        /// Advance to the next element in the collection.
        /// </summary>
        /// <returns>Returns true if there are more elements in the collection to enumerate.</returns>
        public bool MoveNext() {
            // Starts from -1, so the first call moves to index 0; once past the end, every later
            // call keeps returning false.
            index++;
            if (index < Collection.Count) {
                Current = (cdmImageRights)Collection[index];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reset the enumeration to start over.
        /// </summary>
        public void Reset() {
            index = -1;
            Current = null;
        }

        object IEnumerator.Current {
            get {
                // Returns null before the first MoveNext and after Reset rather than throwing.
                return p_Current;
            }
        }

        #endregion

        /// <summary>
        /// Collection being enumerated
        /// </summary>
        private cdmImageRightsCollection Collection {
            get {
                return p_Collection;
            }
            set {
                p_Collection = value;
            }
        }
        
        /// <summary>
        /// Current index for the enumeration
        /// </summary>
        private int index {
            get {
                return p_index;
            }
            set {
                p_index = value;
            }
        }

        #region IDisposable Members

        public void Dispose() {
            // After Dispose the collection reference is null, so calling MoveNext throws
            // NullReferenceException.
            Collection = null;
            Current = null;
            index = -1;
        }

        #endregion
    }
}
