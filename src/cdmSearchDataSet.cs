/*
 * Runs collection searches. BeginSearchExact and BeginSearch build the full query URL into
 * SearchString. BeginGetNext then posts it for one batch, sending the query part as a form body
 * and adding the start row to the URL. The reply passes through the inherited CallbackGetNext and
 * CallbackReadText chain, and EndGetNext parses it into the item window. Later pages reuse
 * SearchString by calling BeginGetNext with another start. GetSearchTerms pulls the CISOBOX values
 * back out of such a string.
 */
namespace SOLRINOR
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.IO;
  using System.Net;
  using System.Text;
  using System.Web;

  public sealed class cdmSearchDataSet : cdmQueryResultSet
  {
    public const string SearchAcrossAll = "CISOSEARCHALL";
    private string p_SearchString;

    /// <summary>
    /// Full query URL of the last search. The BeginGetNext overloads need a search method to have
    /// set it first.
    /// </summary>
    public string SearchString {
      get { return p_SearchString; }
      private set { p_SearchString = value; }
    }

    public cdmSearchDataSet(cdmProfile profile)
      : base(profile)
    {
    }

    public IAsyncResult BeginSearchExact(string phrase, string fieldNick, AsyncCallback callback)
    {
      Trace.WriteLineIf(tsQueryResultSet.TraceVerbose, string.Format("cdmSearchDataSet::BeginSearchExact Enter searching for {0} in field {1}", phrase, fieldNick));
      // Passes null as the state object that is carried in Obj2.
      return BeginSearchExact(phrase, fieldNick, callback, null);
    }

    public IAsyncResult BeginSearchExact(string phrase, string fieldNick, AsyncCallback callback, object obj)
    {
      Trace.WriteLineIf(tsQueryResultSet.TraceVerbose, string.Format("cdmSearchDataSet::BeginSearchExact Enter searching for {0} in field {1}", phrase, fieldNick));
      string sortFields = "";
      // Sorting by relevance, or having no sort fields, sends an empty CISOSORT. Otherwise the
      // fields are comma-joined: {title, date} gives "title,date".
      if (cdmProfile.Instance.SortByRelevency)
      {
        sortFields = "";
      }
      else if (cdmProfile.Instance.SortFields == null)
      {
        sortFields = "";
      }
      else
      {
        foreach (string field in cdmProfile.Instance.SortFields)
        {
          if (string.IsNullOrEmpty(sortFields))
            sortFields = field;
          else
            sortFields = string.Format("{0},{1}", sortFields, field);
        }
      }
      SearchString = string.Format("{0}{1}{2}&CISOMAX={3}&CISOSORT={4}&CISOTRUNC={5}&CISOSUPPRESS=1&CISOFIELD1={6}&CISOBOX1={7}&CISOOP1={8}",
        Collection.serverURL, QueryURL, Collection.CollectionAlias, MaxBatch, sortFields, cdmProfile.Instance.NumberOfCharactersInPreview, fieldNick, phrase, SearchMode.exact.ToString());
      string[] metadataFields = cdmProfile.Instance.ResultMetadataFields;
      bool first = true;
      // Same metadata list as browsing: {title, subject} adds "&CISOMETA=title,subject".
      foreach (string field in metadataFields)
      {
        if (first)
        {
          SearchString = string.Format("{0}&CISOMETA={1}", SearchString, field);
          first = false;
        }
        else
        {
          SearchString = string.Format("{0},{1}", SearchString, field);
        }
      }
      // Every new search starts at row 1, and obj travels along in Obj2.
      return BeginGetNext(1u, callback, obj);
    }

    public IAsyncResult BeginSearch(string[] searchStrings, AsyncCallback callback)
    {
      Trace.WriteLineIf(tsQueryResultSet.TraceVerbose, "cdmSearchDataSet::BeginSearch Enter");
      string sortFields = "";
      if (cdmProfile.Instance.SortByRelevency || cdmProfile.Instance.SortFields == null)
      {
        sortFields = "";
      }
      else
      {
        foreach (string field in cdmProfile.Instance.SortFields)
        {
          if (string.IsNullOrEmpty(sortFields))
            sortFields = field;
          else
            sortFields = string.Format("{0},{1}", sortFields, field);
        }
      }
      // Without sort fields, CISOSORT is left out of the URL, unlike BeginSearchExact, which sends
      // it empty.
      if (string.IsNullOrEmpty(sortFields))
      {
        SearchString = string.Format("{0}{1}{2}&CISOMAX={3}&CISOTRUNC={4}&CISOSUPPRESS=1",
          Collection.serverURL, QueryURL, Collection.CollectionAlias, MaxBatch, cdmProfile.Instance.NumberOfCharactersInPreview);
      }
      else
      {
        SearchString = string.Format("{0}{1}{2}&CISOMAX={3}&CISOSORT={4}&CISOTRUNC={5}&CISOSUPPRESS=1",
          Collection.serverURL, QueryURL, Collection.CollectionAlias, MaxBatch, sortFields, cdmProfile.Instance.NumberOfCharactersInPreview);
      }
      // Parts are appended with no separator, so each must carry its own leading &. Null or empty
      // parts are skipped.
      foreach (string searchPart in searchStrings)
      {
        if (!string.IsNullOrEmpty(searchPart))
          SearchString = string.Format("{0}{1}", SearchString, searchPart);
      }
      string[] metadataFields = cdmProfile.Instance.ResultMetadataFields;
      bool first = true;
      foreach (string field in metadataFields)
      {
        if (first)
        {
          SearchString = string.Format("{0}&CISOMETA={1}", SearchString, field);
          first = false;
        }
        else
        {
          SearchString = string.Format("{0},{1}", SearchString, field);
        }
      }
      return BeginGetNext(1u, callback);
    }

    private void SearchRequestCallback(IAsyncResult asyncParam)
    {
      Trace.WriteLineIf(tsQueryResultSet.TraceVerbose, "cdmSearchDataSet::SearchRequestCallback Enter");
      AsyncResultNoResult asyncResult = (AsyncResultNoResult)asyncParam.AsyncState;
      try
      {
        RequestState state = (RequestState)asyncResult.AsyncState;
        WebRequest request = state.Request;
        // The body is everything after the first '?': "…query.php?CISOROOT=abc&CISOMAX=100" posts
        // "CISOROOT=abc&CISOMAX=100". CISOSTART appears only in the URL built by BeginGetNext.
        string postData = SearchString.Substring(SearchString.IndexOf('?') + 1);
        Stream requestStream = request.EndGetRequestStream(asyncParam);
        byte[] bytes = Encoding.UTF8.GetBytes(postData);
        requestStream.Write(bytes, 0, bytes.Length);
        requestStream.Close();
        request.BeginGetResponse(new AsyncCallback(CallbackGetNext), asyncResult);
      }
      catch (Exception ex)
      {
        // Errors complete the operation with the exception so that the caller sees them through
        // the result.
        asyncResult.SetAsCompleted(ex, false);
      }
    }

    public override IAsyncResult BeginGetNext(uint start, AsyncCallback callback)
    {
      Trace.WriteLineIf(tsQueryResultSet.TraceVerbose, "cdmSearchDataSet::BeginGetNext(int Start= " + start.ToString() + ",callback) Entering");
      return BeginGetNext(start, callback, null);
    }

    public IAsyncResult BeginGetNext(uint start, AsyncCallback callback, object obj)
    {
      Trace.WriteLineIf(tsQueryResultSet.TraceVerbose, "cdmSearchDataSet::BeginGetNext(int Start= " + start.ToString() + ",callback) Entering");
      // Set before sending so that parseResults can derive EndView from the reply's count.
      StartView = start;
      string url = string.Format("{0}&CISOSTART={1}", SearchString, start);
      Trace.WriteLineIf(tsQueryResultSet.TraceVerbose, "cdmSearchDataSet::BeginGetNext URL is {0}", url);
      AsyncResultNoResult asyncResult;
      Uri uri = new Uri(url);
      try
      {
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
        request.Credentials = (ICredentials)Collection.server.Authentication;
        request.PreAuthenticate = true;
        request.ContentType = "application/x-www-form-urlencoded";
        request.Method = "POST";
        RequestState state = new RequestState();
        state.Request = request;
        state.Obj = this;
        // The caller's object travels in Obj2 of the request state.
        state.Obj2 = obj;
        asyncResult = new AsyncResultNoResult(callback, state);
        request.BeginGetRequestStream(new AsyncCallback(SearchRequestCallback), asyncResult);
        return asyncResult;
      }
      catch (WebException ex)
      {
        Trace.WriteLineIf(tsQueryResultSet.TraceError, string.Format("cdmSearchDataSet::BeginGetNext {0}", ex.Message));
        throw;
      }
    }

    public override void EndGetNext(IAsyncResult @async)
    {
      Trace.WriteLineIf(tsQueryResultSet.TraceVerbose, "cdmSearchDataSet::EndGetNext Enter");
      ((AsyncResultNoResult)@async).EndInvoke();
      RequestState state = (RequestState)@async.AsyncState;
      string resultPage = state.requestData.ToString();
      parseResults(resultPage);
    }

    /// <summary>
    /// Collects the value of every CISOBOX parameter in order, URL-decoded. Each match is advanced
    /// 9 characters, the length of "CISOBOX" plus one digit and '=', so
    /// "…&amp;CISOBOX1=civil%20war&amp;CISOOP1=all" yields "civil war". Null or empty input throws.
    /// </summary>
    public static string[] GetSearchTerms(string searchString)
    {
      int termEnd = 0;
      Trace.WriteLineIf(tsQueryResultSet.TraceVerbose, string.Format("cdmSearchDataSet::GetSearchTerms Enter - searchString is {0}", searchString));
      if (string.IsNullOrEmpty(searchString))
        throw new ArgumentNullException("searchString");
      List<string> terms = new List<string>();
      int termStart = searchString.IndexOf("CISOBOX");
      // Ends when IndexOf returns -1 after the last term.
      while (termStart > 0)
      {
        termStart += 9;
        // Each term ends at the next &, or at the end of the string when it is the last
        // parameter.
        termEnd = searchString.IndexOf("&", termStart);
        if (termEnd < 0)
          termEnd = searchString.Length;
        terms.Add(HttpUtility.UrlDecode(searchString.Substring(termStart, termEnd - termStart)));
        termStart = searchString.IndexOf("CISOBOX", termEnd);
      }
      return terms.ToArray();
    }

    /// <summary>
    /// Member names are sent as text: BeginSearchExact puts exact.ToString(), "exact", into
    /// CISOOP1.
    /// </summary>
    public enum SearchMode
    {
      all = 0,
      any = 1,
      exact = 2,
      none = 3,
    }
  }
}
