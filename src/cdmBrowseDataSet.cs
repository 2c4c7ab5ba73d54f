/*
 * Requests one batch of a collection sorted by title. BeginGetNext builds a query URL from a start
 * row, the batch size, the preview length and the result metadata fields, then sends an
 * asynchronous GET. The inherited CallbackGetNext and CallbackReadText gather the reply into the
 * request state. EndGetNext hands that text to the inherited parseResults, which fills the item
 * window, so each BeginGetNext is paired with an EndGetNext on the result it returned.
 */
namespace SOLRINOR
{
  using System;
  using System.Diagnostics;
  using System.Net;

  public sealed class cdmBrowseDataSet : cdmQueryResultSet
  {
    public cdmBrowseDataSet(cdmProfile profile)
      : base(profile)
    {
      Trace.WriteLineIf(tsQueryResultSet.TraceVerbose, "cdmBrowseDataSet::cdmBrowseDataSet(cdmProfile profile) Entering");
    }

    public override IAsyncResult BeginGetNext(uint start, AsyncCallback callback)
    {
      Trace.WriteLineIf(tsQueryResultSet.TraceVerbose, "cdmBrowseDataSet::BeginGetNext(int Start= " + start.ToString() + ",callback) Entering");
      // Set before sending so that parseResults can work out EndView from the reply's count. A
      // start of 0 is stored as 1.
      StartView = start;
      string url = string.Format("{0}{1}{2}&CISOMAX={3}&CISOSTART={4}&CISOSORT={5}&CISOTRUNC={6}&CISOSUPPRESS=1",
        Collection.serverURL, QueryURL, Collection.CollectionAlias, MaxBatch, start, "title", cdmProfile.Instance.NumberOfCharactersInPreview);
      string[] fields = cdmProfile.Instance.ResultMetadataFields;
      bool first = true;
      // The first field adds &CISOMETA= and later ones add a comma, so fields {title, subject}
      // append "&CISOMETA=title,subject". An empty array adds nothing.
      foreach (string field in fields)
      {
        if (first)
        {
          url = string.Format("{0}&CISOMETA={1}", url, field);
          first = false;
        }
        else
        {
          url = string.Format("{0},{1}", url, field);
        }
      }
      Trace.WriteLineIf(tsQueryResultSet.TraceVerbose, "cdmBrowseDataSet::BeginGetNext URL is {0}", url);
      Uri uri = new Uri(url);
      try
      {
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
        request.Credentials = (ICredentials)Collection.server.Authentication;
        RequestState state = new RequestState();
        state.Request = request;
        state.Obj = this;
        // This object is the AsyncState that CallbackGetNext receives, and it is also the value
        // returned for EndGetNext.
        AsyncResultNoResult asyncResult = new AsyncResultNoResult(callback, state);
        request.BeginGetResponse(new AsyncCallback(CallbackGetNext), asyncResult);
        return asyncResult;
      }
      catch (WebException ex)
      {
        Trace.WriteLineIf(tsQueryResultSet.TraceError, string.Format("cdmBrowseDataSet::BeginGetNext {0}", ex.Message));
        throw;
      }
    }

    public override void EndGetNext(IAsyncResult @async)
    {
      ((AsyncResultNoResult)@async).EndInvoke();
      RequestState state = (RequestState)@async.AsyncState;
      string resultPage = state.requestData.ToString();
      parseResults(resultPage);
    }
  }
}
