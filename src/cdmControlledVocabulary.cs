using System;
using System.Diagnostics;
using System.Resources;
using System.IO;
using System.Collections;
using System.Threading;
using System.Text;
using System.Net;

using SOLRINOR.Resources;

namespace SOLRINOR
{
    /// <summary>
    /// cdmControlledVocabulary class - Gets an alphabetized list of terms for a collections field metadata
    /// </summary>
    public class cdmControlledVocabulary : ICollection, IDisposable
    {
        /// <summary>
        /// Default OCLC Terminology Services request
        /// </summary>
        private const string DefaultTerminologyServicesURL = @"http://webservices.oclc.org/authorities/terminologies_v1_0/ContentDmQueryServlet?username=YOUR_USERNAME&password=YOUR_PASSWORD&database={0}&index=ar%3a&queryText={1}&format=tgyb";
        /// <summary>
        /// OCLC REST request for the merged Getty AAT & TGM Vocab
        /// </summary>
        private static string TerminologyServicesURL = @"http://webservices.oclc.org/authorities/terminologies_v1_0/ContentDmQueryServlet?username=YOUR_USERNAME&password=YOUR_PASSWORD&database={0}&index=ar%3a&queryText={1}&format=tgyb";
        /// <summary>
        /// The servers browsevocab.php URL for copying Local Controlled Vocabulariess for metadata fields
        /// </summary>
        private const string BrowseVocabUrl = "{0}dmscripts/admin/browsevocab.php?CISOROOT={1}&CISOFIELD={2}";

        #region OCLC Terminology Services Response strings
        /// <summary>
        /// Markers bounding the payload in the collection server response;
        /// parseControlledVocabulary depends on their exact text.
        /// </summary>
        private const string StartOfData = "<!--start of data-->";
        private const string EndOfData = "<!--end of data-->";
        private const string StartRecordsTerminologyServices = @"<records>";
        private const string EndRecordsTerminologyServices = @"</records>";
        #endregion

        /// <summary>
        /// aDelimiter for string of multiple <see cref="cdmControlledVocabulary.Entry"/>.
        /// String.Split on this string.
        /// </summary>
        public static char[] ControlledVocabularyDelimiter = new char[] { ';' };
        #region struct Entry
        /// <summary>
        /// CDM Controlled Vocabulary Entry
        /// Entry is equal to the response String.Split'd on a semicolon.
        /// A typical Entry looks like this:
        ///    #300012349#USE#Moody clouds	
        /// This means #300012349 holds a preferred TERM of Moody clouds.
        /// Many olde grookes will use this to get the TERM
        ///    values = EntryVariable.ToString().Split('#');
        ///    string ControlledVocabularyDesiredTERM = values[3];
        /// </summary>
        /// <remarks>
        /// unknown collections produce an #0##{Original Term}
        /// </remarks>
        public struct Entry
        { 
            /// <summary>
            /// Controlled vocabulary entry
            /// </summary>
            public string Term;

            /// <summary>
            /// OCLC TERM RecordID
            /// </summary>
            public string RecordID
            {
                get
                {
                    // Entries may carry a tab-separated RecordID after the term text; with no tab
                    // there is no RecordID and null is returned.
                    int n = Term.IndexOf('\t');
                    if (-1 == n) return null;
                    else return Term.Substring(n + 1);
                }
            }
     
            /// <summary>
            /// Return the Term's string up to the OCLC RecordID
            /// </summary>
            /// <returns>Term text without the RecordID</returns>
            public override string ToString()
            {
                int n = Term.IndexOf('\t');
                if (-1 == n) return Term;
                else return Term.Substring(0, n);
            }

            /// <summary>
            /// Gets the useful part of the term
            /// For example, #0##ORIGINAL TERM USE PREFERRED TERM returns PREFERRED TERM
            /// Use this term where you want to apply the controlled vocab term to metadata.
            ///     Utilized in SyncTemplate.cs
            /// </summary>
            /// <returns>Preferred term</returns>
            public string GetPreferredTerm()
            {
                string result = this.ToString();
                // For "#0##Clouds USE Moody clouds" the text after " USE " is returned, giving
                // "Moody clouds"; a term without " USE " is returned unchanged.
                if (result.Contains(" USE "))
                {
                    int n = result.IndexOf(" USE ");
                    result = result.Substring(n + 5); //5 = " USE ".Length
                }
                return result;
            }
        }

        #endregion

        private string p_DatabaseID;
        public string DatabaseID
        {
            get { return p_DatabaseID; }
            set { p_DatabaseID = value; }
        }
        private cdmMetadata MetadataField
        {
            get { return p_MetadataField; }
            set { p_MetadataField = value; }
        }
        private cdmMetadata p_MetadataField;

        private Entry[] p_ControlledVocabulary;
        public Entry[] ControlledVocabulary
        {
            get { return p_ControlledVocabulary; }
            set { p_ControlledVocabulary = value; }
        }

        private uint p_Start;
        /// <summary>
        /// Start and End are 1-based positions in the server's full term list for the loaded block;
        /// BeginFindTerm compares them against TotalTerms to decide on a refetch.
        /// </summary>
        public uint Start //control the index of ControlledVocabulary in ControlledVocabulary's Code
        {
            get { return p_Start; }
            private set { p_Start = value; }
        }

        private uint p_End;
        public uint End //control the end index of ControlledVocabulary in ControlledVocabulary's Code
        { 
            get { return p_End; }
            private set
            {
                // End must not exceed TotalTerms, so parseControlledVocabulary sets TotalTerms
                // before End.
                if (value > TotalTerms) throw new ArgumentOutOfRangeException();
                p_End = value;
            }
        }

        private uint p_TotalTerms;
        public uint TotalTerms
        {
            get { return p_TotalTerms; }
            private set { p_TotalTerms = value; }
        }

        private cdmCollection Collection
        {
            get { return cdmProfile.Instance.Collection; }
        }

        /// <summary>
        /// Volatile because fetches finish on thread-pool callbacks while BeginFindTerm reads the
        /// flag from the calling thread.
        /// </summary>
        private volatile bool p_Fetching;
        private bool FetchingControlledVocabulary
        {
            get { return p_Fetching; }
            set { p_Fetching = value; }
        }
        #region Trace
        protected static TraceSwitch tsControlledVocabulary = new TraceSwitch("tsControlledVocabulary ", "Tracing in Controlled Vocabulary collection");
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor with a reference to a Metadata field
        /// </summary>
        /// <param name="meta">Metadata field</param>
        /// <param name="dbaseID">Collection Alias</param>
        public cdmControlledVocabulary(
            cdmMetadata meta
            , string dbaseID)
        {
            Trace.WriteLineIf(tsControlledVocabulary.TraceInfo
                , String.Format("cdmControlledVocabulary::cdmControlledVocabulary Entering {0} field.", meta.NickName));
            this.MetadataField = meta;
            DatabaseID = dbaseID;
            // The URL is static, so each construction replaces it for every instance; an empty
            // result falls back to the default template.
            TerminologyServicesURL = cdmGlobalWebServices.GetTerminologyServicesURL();
            if (string.IsNullOrEmpty(TerminologyServicesURL))
            {
                TerminologyServicesURL = DefaultTerminologyServicesURL;
            }
        }
        #endregion

        #region Implementation IEnumerator
        /// <summary>
        /// Implementation of trivial for-each loop support for ControlledVocabulary Array
        /// </summary>
        /// <returns>Enumerator over the ControlledVocabulary entries</returns>
        public IEnumerator GetEnumerator()
        {
            return new cdmControlledVocabularyEnumerator(ControlledVocabulary);
        }

        /// <summary>
        /// Not really a place for CopyTo of an ICollection so we throw an exception.
        /// </summary>
        /// <param name="array">Destination array</param>
        /// <param name="arrayIndex">Destination index</param>
        public void CopyTo(Array array, int arrayIndex)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Count of ControlledVocabulary items in ControlledVocabulary
        /// </summary>
        public int Count
        {
            // Throws NullReferenceException until a fetch has loaded ControlledVocabulary.
            get { return this.ControlledVocabulary.Length; }
        }

        /// <summary>
        /// false. This collection is not thread-safe.
        /// </summary>
        public bool IsSynchronized
        {
            get { return false; }
        }

        /// <summary>
        /// SyncRoot to support pseudo thread-safe calls in the future
        /// </summary>
        public object SyncRoot
        {
            get { return this; }
        }
        #endregion

        #region Implementation of IDisposable
        /// <summary>
        /// Clean up
        /// </summary>
        public void Dispose()
        {
            Trace.WriteLineIf(tsControlledVocabulary.TraceInfo
                , String.Format("cdmControlledVocabulary::Dispose Entering {0} field.", this.MetadataField.NickName));
            this.MetadataField = null;
        }
        #endregion

        #region Asyncronous Find and Fetch support.

        /// <summary>
        /// Async calls to find a Term. Calls the FetchTerms when the term is outside the loaded range.
        /// </summary>
        /// <param name="termToTest">Term to seek</param>
        /// <param name="callback">AsyncCallback for caller to get results</param>
        /// <returns>asyncResult, or null while a fetch is in progress</returns>
        /// <example>
        /// Below is a code snippet from a WinForm that shows how to do an asyncronous fetch:
        /// <code>
        ///    IAsyncResult result;
        ///    uint newIndex;
        ///          
        ///    if (true == (result = metadataField.Vocabulary.BeginFindTerm(controlledTerm.Text, delegate(IAsyncResult asyncResult)
        ///    {
        ///        bool newTableLoad;
        ///        System.Diagnostics.Trace.WriteLine("ControlledVocabularyForm::EventHandler Entering newTermsLoad");
        ///        progressSync.BeginInvoke(new MethodInvoker(delegate()
        ///        {
        ///            progressSync.Visible = false;
        ///        }),null);
        ///        
        ///        metadataField.Vocabulary.EndFindTerm(asyncResult,out newIndex, out newTableLoad);
        ///        controlledVocabularyView.BeginInvoke(new MethodInvoker(delegate()
        ///        {
        ///            controlledVocabularyView.FirstDisplayedScrollingRowIndex = (int)newIndex;
        ///            controlledVocabularyView.Rows[(int)newIndex].Selected = true;
        ///            controlledVocabulary_SelectionChanged(controlledVocabularyView, null);
        ///        }), null);
        ///    }))
        ///    {
        ///        progressSync.Visible = true;
        ///        int oldControlledVocabulary = -1;
        ///        controlledVocabulary_SelectionChanged(controlledVocabularyView, null);
        ///    }
        ///    else
        ///    {
        ///        metadataField.Vocabulary.EndFindTerm(result, out newIndex, out newLoad);
        ///        int oldControlledVocabulary = -1;
        ///        if (controlledVocabularyView.SelectedRows.Count > 0) 
        ///        {
        ///            oldControlledVocabulary = controlledVocabularyView.SelectedRows[0].Index;
        ///        }
        ///        controlledVocabularyView.FirstDisplayedScrollingRowIndex = (int)newIndex;
        ///        if (oldControlledVocabulary != (int)newIndex)
        ///        {
        ///            controlledVocabularyView.Rows[(int)newIndex].Selected = true;
        ///            controlledVocabulary_SelectionChanged(controlledVocabularyView, null);
        ///        }
        ///    }
        ///    return;
        /// </code>
        /// </example>
        public IAsyncResult BeginFindTerm(string termToTest, AsyncCallback callback)
        {
            Trace.WriteLineIf(tsControlledVocabulary.TraceInfo
                , String.Format("cdmControlledVocabulary::BeginFindTerm Entering {0} field.", this.MetadataField.NickName));
            if (this.ControlledVocabulary == null)
            {
                // Nothing is loaded yet, so the term's neighbourhood has to be downloaded first.
                return this.BeginFetch(termToTest, callback);
            }
            if (this.FetchingControlledVocabulary)
            {
                // A null return means a fetch is already running; callers must handle null instead
                // of calling EndFindTerm.
                return null;
            }
            // The term sorts before the first loaded entry and earlier terms exist on the server,
            // so a new block is fetched.
            if ((String.Compare(termToTest, ControlledVocabulary[0].ToString(), StringComparison.InvariantCultureIgnoreCase) < 0)
                && (1 < Start))
            {
                return this.BeginFetch(termToTest, callback);
            }
            // The term sorts after the last loaded entry and more terms exist beyond End, so a new
            // block is fetched.
            if ((Start <= End) &&
                 (String.Compare(termToTest, ControlledVocabulary[End - Start].ToString(), StringComparison.InvariantCultureIgnoreCase) > 0)
                && (End < TotalTerms))
            {
                return this.BeginFetch(termToTest, callback);
            }

            // The term falls inside the loaded block: complete synchronously, leaving Request null
            // so EndFindTerm skips EndFetch.
            RequestState requestState = new RequestState();
            AsyncResultNoResult result = new AsyncResultNoResult(callback, requestState);
            requestState.Obj = MetadataField;
            requestState.Obj2 = termToTest;
            // Completing synchronously invokes the callback before this method returns.
            result.SetAsCompleted(null, true);
            return result;
        }

        /// <summary>
        /// EndFindTerm determines if a new controlled vocabulary has to be loaded to hold the
        /// the selected item
        /// </summary>
        /// <param name="asyncParam">Uses results from BeginFindTerm</param>
        /// <param name="indexOfClosestTerm">Returns index of closest term</param>
        /// <param name="IsNewLoad">if true then a new list has been downloaded</param>
        /// <returns>true if the exact term was found</returns>
        public bool EndFindTerm(IAsyncResult asyncParam, out uint indexOfClosestTerm, out bool IsNewLoad)
        {
            Trace.WriteLineIf(tsControlledVocabulary.TraceInfo
                , String.Format("cdmControlledVocabulary::EndFindTerm Entering {0} field.", MetadataField.NickName));
            AsyncResultNoResult ar = (AsyncResultNoResult)asyncParam;
            RequestState state = (RequestState)ar.AsyncState;
            // Request is non-null only for results from BeginFetch, so this is how a new download
            // is recognised.
            if (state.Request != null)
            {
                EndFetch(ar);
                IsNewLoad = true;
            }
            else
            {
                IsNewLoad = false;
            }
            string termToTest = (string)state.Obj2;
            EntryCompare compare = new EntryCompare();
            // The binary search assumes ControlledVocabulary is sorted in the order EntryCompare
            // uses.
            int i = Array.BinarySearch(ControlledVocabulary, termToTest, compare);
            if (0 > i)
            {
                // The bitwise complement of a negative result is the insertion point; past the end
                // it is clamped to the last row so the grid index stays valid.
                indexOfClosestTerm = (uint)~i;
                if (ControlledVocabulary.Length <= indexOfClosestTerm)
                {
                    indexOfClosestTerm = (uint)ControlledVocabulary.Length - 1;
                }
                return false;
            }
            indexOfClosestTerm = (uint)i;
            return true;
        }

        /// <summary>
        /// Asynchronous BeginFetch from metadata field index
        /// Demonstration in the GUI
        /// </summary>
        /// <param name="startIndex">start index</param>
        /// <param name="callback">AsyncCallback</param>
        /// <returns>AsyncResult to pass to EndFetch</returns>
        public IAsyncResult BeginFetch(int startIndex, AsyncCallback callback)
        {
            Trace.WriteLineIf(tsControlledVocabulary.TraceInfo
                , String.Format("cdmControlledVocabulary::BeginFetch Entering {0} field.", MetadataField.NickName));
            AsyncResultNoResult result;
            RequestState requestState;

            requestState = new RequestState();
            // Set before the request is sent so that BeginFindTerm refuses overlapping calls;
            // EndFetch clears it.
            FetchingControlledVocabulary = true;
            result = new AsyncResultNoResult(callback, requestState);
            requestState.Obj = MetadataField;
            // for server /cgi-bin/admin/authget.exe?CISOROOT=coll6&CISONICK=other&CISOSTART=1&CISOMAX=100
            string server = String.Format("{0}/cgi-bin/admin/authget.exe?CISOROOT={1}&CISONICK={2}&CISOSTART={3}&CISOMAX={4}"
                , Collection.serverURL, Collection.CollectionAlias, MetadataField.NickName, startIndex.ToString()
                , cdmProfile.Instance.CVocabTermsToDownload);
            Uri target = new Uri(server);
            WebRequest webRequest;
            webRequest = WebRequest.Create(target);
            ((HttpWebRequest)webRequest).Credentials = cdmProfile.Instance.Collection.server.Authentication;
            requestState.Request = webRequest;
            webRequest.BeginGetResponse(new AsyncCallback(GetTextPageCallback), result);
            return result;
        }

        /// <summary>
        /// Fetch Controlled Vocabulary Terms from metadata field
        /// Demonstration in the GUI
        /// </summary>
        /// <param name="term">Term to find in list</param>
        /// <param name="callback">AsyncCallback to know when it's downloaded</param>
        /// <returns>AsyncResult you don't care about :-)</returns>
        public IAsyncResult BeginFetch(string term, AsyncCallback callback)
        {
            Trace.WriteLineIf(tsControlledVocabulary.TraceInfo
                , String.Format("cdmControlledVocabulary::BeginFetch Entering {0} field.", MetadataField.NickName));
            AsyncResultNoResult result;
            RequestState requestState;

            requestState = new RequestState();
            // Set before the request is sent; EndFetch clears it in finally, even when parsing
            // throws.
            FetchingControlledVocabulary = true;
            result = new AsyncResultNoResult(callback, requestState);
            requestState.Obj = MetadataField;
            requestState.Obj2 = term;
            // /cgi-bin/admin/authlookup.exe?CISOROOT=“CollectionAlias"&CISONICK="CVocabNickName"&CISOOP=verify&CISOMAX="200"&CISOTERM="StringToVerify"
            string server = String.Format("{0}cgi-bin/admin/authlookup.exe?CISOROOT={1}&CISONICK={2}&CISOOP=verify&CISOMAX={3}&CISOTERM={4}"
                , Collection.serverURL, Collection.CollectionAlias, MetadataField.NickName, cdmProfile.Instance.CVocabTermsToDownload
                , Uri.EscapeDataString(term ?? ""));
            Uri target = new Uri(server);
            WebRequest webRequest;
            webRequest = WebRequest.Create(target);
            ((HttpWebRequest)webRequest).PreAuthenticate = true;
            ((HttpWebRequest)webRequest).Credentials = cdmProfile.Instance.Collection.server.Authentication;
            requestState.Request = webRequest;
            webRequest.BeginGetResponse(new AsyncCallback(GetTextPageCallback), result);
            return result;
        }

        /// <summary>
        /// Complete the Asynchronous p_ControlledVocabulary download request by parsing the return data
        /// </summary>
        /// <param name="asyncParam">Use BeginFetch to pass this in</param>
        /// <returns>p_ControlledVocabulary</returns>
        public Entry[] EndFetch(IAsyncResult asyncParam)
        {
            Trace.WriteLineIf(tsControlledVocabulary.TraceInfo
                , String.Format("cdmControlledVocabulary::EndFetch Entering {0} field.", this.MetadataField.NickName));
            AsyncResultNoResult result = (AsyncResultNoResult)asyncParam;
            RequestState requestState = (RequestState)result.AsyncState;
            try
            {
                // EndInvoke waits for the download to finish and rethrows any exception recorded
                // by the callbacks.
                result.EndInvoke();
                parseControlledVocabulary(requestState.requestData.ToString());
                return ControlledVocabulary;
            }
            finally
            {
                if (requestState.Response != null)
                {
                    // Closing response and stream here releases the connection whether parsing
                    // succeeds or not.
                    requestState.Response.Close();
                }
                if (requestState.StreamResponse != null)
                {
                    requestState.StreamResponse.Close();
                }
                FetchingControlledVocabulary = false;
            }
        }
        #endregion

        /// <summary>
        /// Private method to break down the Controlled Vocabulary download into an array of Term strings
        /// </summary>
        /// <param name="resultPage">Does not do any checking, just splits on the Controlled Vocabulary delimiter</param>
        /// <example>
        /// &lt;!--start of data--&gt;
        /// 0
        /// 1 256 156
        /// Aardvarks&#8212;Fiction
        /// Aardvarks&#8212;Juvenile fiction
        /// Abandoned&#160;houses&#8212;Fiction
        /// Abandoned&#160;houses&#8212;Juvenile fiction
        /// Abandonment&#160;of&#160;children&#8212;Accidents
        /// Abandonment&#160;of&#160;children&#8212;Death&#32or&#32serious&#32injury&#8212;Fiction
        /// .
        /// .
        /// .
        /// <![CDATA[&lt;style&gt;.to_top_div {text-align: center;}&lt;/style&gt;]]>&lt;!--end of data--&gt;
        /// </example>
        private void parseControlledVocabulary(string resultPage)
        {
            Trace.WriteLineIf(tsControlledVocabulary.TraceInfo
                , String.Format("cdmControlledVocabulary::parseControlledVocabulary Entering {0} field.", this.MetadataField.NickName));
            string termRange;
            string cdmResultLine;
            char[] lineTokens = new char[] {'\n'};
            char[] crlfTokens = new char[] { '\n', '\r' };
            int lineEndIndex;
            int startIndex;

            // The line after the start marker is skipped; the line after that carries the return
            // code, first term index, count and total.
            startIndex = resultPage.IndexOf(StartOfData);
            // cheat and use structured knowledge about what text is, skip to third token for range
            startIndex += StartOfData.Length;
            startIndex = resultPage.IndexOf('\n', startIndex) + 1;
            lineEndIndex = resultPage.IndexOf('\n', startIndex);
            cdmResultLine = resultPage.Substring(startIndex, lineEndIndex - startIndex).Trim(crlfTokens);
            int currentIndex, endIndex;

            // Only the first character is read as the return code, so codes above 9 are read as
            // their first digit.
            int returnCode = Convert.ToInt32(cdmResultLine.Substring(0, 1));
            switch (returnCode)
            {
                case 0:
                case 1:
                    // no error
                    break;
                // Code 2 is reported with its own message; other codes besides 0 and 1 use the
                // generic message.
                case 2:
                    // Metadata field doesn't allow external access
                    throw new ApplicationException(ErrorMessages.ControlledVocabularyCONTENTdmError2);
                default:
                    throw new ApplicationException(String.Format(ErrorMessages.ControlledVocabularyCONTENTdmError, Convert.ToInt32(returnCode)));
            }

            // The range line holds the first term, the total and the count: "0 1 256 156" gives
            // firstTerm 1, TotalTerms 256 and numberWithSameSort 156, so End is 156.
            currentIndex = 2;
            endIndex = cdmResultLine.IndexOf(' ', currentIndex);
            uint firstTerm = Convert.ToUInt32(cdmResultLine.Substring(currentIndex, endIndex - currentIndex));
            currentIndex = endIndex + 1;
            endIndex = cdmResultLine.IndexOf(' ', currentIndex);
            // TotalTerms must be set before End because the End setter checks against it.
            this.TotalTerms = Convert.ToUInt32(cdmResultLine.Substring(currentIndex, endIndex - currentIndex));
            currentIndex = endIndex + 1;
            endIndex = cdmResultLine.Length;
            uint numberWithSameSort = Convert.ToUInt32(cdmResultLine.Substring(currentIndex, endIndex - currentIndex));
            this.Start = firstTerm;
            this.End = firstTerm + numberWithSameSort - 1;

            // now get to CONTENTdm codes
            startIndex = lineEndIndex + 1;
            lineEndIndex = resultPage.IndexOf(EndOfData);
            termRange = resultPage.Substring(startIndex, lineEndIndex - startIndex);
            
            // Leading and trailing newlines are trimmed so the split yields no empty entries at
            // either end; blank lines in between still become empty entries.
            string[] Codes = termRange.Trim(lineTokens).Split(lineTokens);
            ControlledVocabulary = new Entry[Codes.Length];
            int i = 0;
            foreach (string Code in Codes)
            {
                // Trailing carriage returns are removed so CRLF responses match LF ones.
                ControlledVocabulary[i].Term = Code.Trim('\r');
                i++;
            }
        }

        /// <summary>
        /// Get Term details from the OCLC Terminology Service.
        /// </summary>
        /// <param name="entry">Term to retrieve</param>
        /// <param name="callback">AsyncCallback</param>
        /// <returns>AsyncResult to pass to EndGetTermDetails</returns>
        public IAsyncResult BeginGetTermDetails(Entry entry, AsyncCallback callback)
        {
            Trace.WriteLineIf(tsControlledVocabulary.TraceInfo
                , String.Format("cdmControlledVocabulary::BeginGetTermDetails Entering {0} field.", this.MetadataField.NickName));
            AsyncResultNoResult result;
            RequestState requestState;

            requestState = new RequestState();
            result = new AsyncResultNoResult(callback, requestState);
            // The RecordID fills the queryText slot of the template unescaped; an entry with no
            // tab passes null, which formats as an empty string.
            Uri target = new Uri(String.Format(TerminologyServicesURL, DatabaseID, entry.RecordID));
            WebRequest webRequest;
            webRequest = WebRequest.Create(target);
            requestState.Request = webRequest;
            webRequest.BeginGetResponse(new AsyncCallback(GetTextPageCallback), result);
            return result;
        }

        /// <summary>
        /// Dig the Term details out of the <records> node on the response
        /// </summary>
        /// <param name="asyncParam">Use BeginGetTermDetails to get this parameter</param>
        public string EndGetTermDetails(IAsyncResult asyncParam)
        {
            Trace.WriteLineIf(tsControlledVocabulary.TraceInfo
                , String.Format("cdmControlledVocabulary::EndGetTermDetails Entering {0} field.", this.MetadataField.NickName));
            AsyncResultNoResult result = (AsyncResultNoResult)asyncParam;
            result.EndInvoke();
            RequestState requestState = (RequestState)result.AsyncState;
            string response = requestState.requestData.ToString();
            // If the records tags are missing, IndexOf returns -1 and Substring throws.
            int startRecord = response.IndexOf(StartRecordsTerminologyServices) + StartRecordsTerminologyServices.Length;
            int endRecord = response.IndexOf(EndRecordsTerminologyServices, startRecord);
            string terms = response.Substring(startRecord, endRecord - startRecord);
            return terms;
        }

        /// <summary>
        /// Asynchronous Begin CONTENTdm Local Controlled Vocabulary request for the current MetadataField 
        /// </summary>
        /// <param name="callback">AsyncCallback to be called when BeginVocabBrowse result is ready</param>
        /// <returns>AsyncResult to pass to this.EndVocabBrowse</returns>
        /// <example>
        /// <code>
        /// public void AsyncMethodCall(object state)
        /// {
        ///     cdmMetadata metadataField = (cdmMetadata)state;
        ///     lock(metadataField)
        ///     {
        ///         bool waitForResult = false;
        ///         waitOnFinish = true;
        ///         IAsyncResult result = metadataField.Vocabulary.BeginVocabBrowse(
        ///             delegate(IAsyncResult async)
        ///             {
        ///                 lock(metadataField)
        ///                 {
        ///                     // stuff to do when BeginVocabBrowse is completed
        ///                     //  DataReceived holds the response. Call EndVocabBrowse to make it pretty and pass
        ///                     //  the resulting string[] to the function being called.
        ///                     string[] terms = metadataField.Vocabulary.EndVocabBrowse(async);
        ///                     someOtherPossiblyModalWindow.BeginInvoke(new MethodInvoker(delegate()
        ///                     {
        ///                         someOtherPossiblyModalWindow.DataReceived(states[index], terms);
        ///                     }),null);
        ///                     // this last invocation needs to be done in AsyncMethodCall where Monitor.Wait has or will be called;
        ///                     // or it'll hang forever. 
        ///                     finishedSuccessfully = true;
        ///                     waitOnFinish = false;
        ///                     Monitor.Pulse(metadataField);
        ///                 }
        ///             }
        ///        );
        ///        while(waitOnFinish)
        ///        {
        ///            Monitor.Wait(metadataField);
        ///        }
        ///    }
        ///    return;
        ///}
        ///</code>
        /// </example>
        public IAsyncResult BeginVocabBrowse(AsyncCallback callback)
        {
            Trace.WriteLineIf(tsControlledVocabulary.TraceInfo
                , String.Format("cdmControlledVocabulary::BeginVocabBrowse Entering {0} field.", this.MetadataField.NickName));
            cdmCollection cdmCollection = cdmProfile.Instance.Collection;
            string server = String.Format(BrowseVocabUrl, cdmCollection.serverURL, cdmCollection.CollectionAlias, MetadataField.NickName);
            Uri target = new Uri(server);
            HttpWebRequest webRequest = (HttpWebRequest)HttpWebRequest.Create(target);
            webRequest.Credentials = cdmCollection.server.Authentication;
            webRequest.PreAuthenticate = true;
            RequestState requestState = new RequestState();
            requestState.Request = webRequest;
            requestState.Obj = this.MetadataField;
            // A generic AsyncResult is created here, but EndVocabBrowse and the read callbacks
            // cast to AsyncResultNoResult, so this only works if AsyncResult<T> derives from it.
            AsyncResult<String[]> result = new AsyncResult<String[]>(callback, requestState);
            webRequest.BeginGetResponse(new AsyncCallback(GetTextPageCallback), result);
            return result;
        }

        /// <summary>
        /// Ends the vocab browse request to the CONTENTdm server. Returns local Controlled Vocabulary.
        /// </summary>
        /// <param name="asyncParam">Result from BeginVocabBrowse</param>
        /// <returns>Parsed local Controlled Vocabulary entries</returns>
        public string[] EndVocabBrowse(IAsyncResult asyncParam)
        {
            Trace.WriteLineIf(tsControlledVocabulary.TraceInfo
                , String.Format("cdmControlledVocabulary::EndVocabBrowse Entering {0} field.", this.MetadataField.NickName));
            AsyncResultNoResult result = (AsyncResultNoResult)asyncParam;
            result.EndInvoke();
            RequestState requestState = (RequestState)result.AsyncState;
            string[] vocab = parseCVocabBrowseList(requestState.requestData.ToString());
            return vocab;
        }

        /// <summary>
        /// Returns an array of parsed string[] in the form of OPTIONAL_ALTVALUE (TYPE)
        /// </summary>
        /// <param name="buffer">Response text, one tab separated entry per line</param>
        /// <returns>Formatted entries</returns>
        public static string[] parseCVocabBrowseList(string buffer)
        {
            Trace.WriteLineIf(tsControlledVocabulary.TraceInfo, "cdmControlledVocabulary::parseCVocabBrowseList Entering");
            char[] lineTokens = new char[] { '\n' };
            char[] lineTypeTokens = new char[] { '\t' };
            // Lines look like "TYPE\tVALUE" and become "VALUE(TYPE)"; a line without a tab throws
            // IndexOutOfRangeException.
            string[] lines = buffer.Split(lineTokens
                , StringSplitOptions.RemoveEmptyEntries);
            string[] Terms = new string[lines.Length];
            string[] lineType;
            int i = 0;
            for (int _i = 0; _i < Terms.Length; _i++)
            {
                lineType = lines[i].Split(lineTypeTokens);
                Terms[_i] = String.Format("{0}({1})", lineType[1], lineType[0]);
                i++;
            }
            return Terms;
        }

        /// <summary>
        /// Make the call async
        /// </summary>
        /// <param name="async">Result of BeginGetResponse</param>
        protected void GetTextPageCallback(IAsyncResult async)
        {
            // The response callback state is the caller-facing async result, which in turn carries
            // the RequestState.
            IAsyncResult result = (IAsyncResult)async.AsyncState; // "to be continued" result
            RequestState requestState = (RequestState)result.AsyncState;
            try
            {
                WebRequest webRequest = requestState.Request;
                requestState.Response = webRequest.EndGetResponse(async);
                CONTENTdmWebAccess.CheckResponse((HttpWebResponse)requestState.Response);
                Stream stream = requestState.Response.GetResponseStream();
                requestState.DataBufferSize = 0;
                requestState.StreamResponse = stream;
                // Reads in 1024-byte chunks, so BufferRead must hold at least 1024 bytes.
                stream.BeginRead(requestState.BufferRead, 0, 1024, new AsyncCallback(ReadTextCallback), result);
            }
            catch (Exception e)
            {
                if (tsControlledVocabulary.TraceError)
                {
                    if (e is WebException)
                        Trace.WriteLine("cdmControlledVocabulary::GetTextPageCallback WebException Raised: " + e.Message + " Status: " + ((WebException)e).Status);
                    else
                        Trace.WriteLine("cdmControlledVocabulary::GetTextPageCallback Exception Raised: " + e.Message);
                }
                ((AsyncResultNoResult)result).SetAsCompleted(e, false);
            }
        }

        /// <summary>
        /// Read the data after the call to GetTextPageCallback
        /// </summary>
        /// <param name="asyncResult">Result of BeginRead</param>
        protected void ReadTextCallback(IAsyncResult asyncResult)
        {
            AsyncResultNoResult result = (AsyncResultNoResult)asyncResult.AsyncState;
            RequestState requestState = (RequestState)result.AsyncState;
            try
            {
                Stream reader = requestState.StreamResponse;
                int read = reader.EndRead(asyncResult);
                if (read > 0)
                {
                    if (requestState.requestData.Length == 0)
                    {
                        // A multi-byte UTF-8 character split across a 1024-byte boundary is decoded
                        // whole.
                        requestState.requestData = new StringBuilder(requestState.DecodeRead(read));
                    }
                    else
                    {
                        requestState.requestData.Append(requestState.DecodeRead(read));
                    }
                    // Chain the next read; completion is signalled only when a read returns 0
                    // bytes.
                    reader.BeginRead(requestState.BufferRead, 0, 1024, new AsyncCallback(ReadTextCallback), result);
                    return;
                }
                result.SetAsCompleted(null, false);
            }
            catch (Exception e)
            {
                if (tsControlledVocabulary.TraceError)
                {
                    if (e is WebException)
                        Trace.WriteLine("cdmControlledVocabulary::ReadTextCallback WebException Raised: " + e.Message + " Status: " + ((WebException)e).Status);
                    else
                        Trace.WriteLine("cdmControlledVocabulary::ReadTextCallback Exception Raised: " + e.Message);
                }
                // Guards against completing twice if the exception came after completion.
                if (!result.IsCompleted)
                {
                    result.SetAsCompleted(e, false);
                }
            }
        }
    }
}
