/*
 * Holds the shared request and parsing code for query-driven result sets. A Begin method creates
 * the HttpWebRequest and an AsyncResultNoResult that carries a RequestState. POSTs first pass
 * through a request-stream callback that writes the body. CallbackGetNext then gets the response,
 * and CallbackReadText reads it in 1024-byte chunks into state.requestData until the stream ends,
 * then completes the operation. The End methods work on that text: parseResults turns the XML
 * reply into NumItems, EndView, ItemList and Suggestions, and EndLockRecords uses parseLockResults
 * to split the requested items into newly locked and already locked ones.
 */
namespace SOLRINOR
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.IO;
  using System.Net;
  using System.Text;
  using System.Xml;

  public abstract class cdmQueryResultSet : cdmDataSet
  {
    /// <summary>
    /// Ends with CISOROOT= so the collection alias can be appended directly.
    /// </summary>
    public const string QueryURL = "dmscripts/admin/query.php?CISOROOT=";
    private const string LockCGI = "cgi-bin/admin/locksubset.exe";
    /// <summary>
    /// Cleared and refilled for each parsed result set, so it holds only the latest batch's
    /// suggestions.
    /// </summary>
    private List<string> p_Suggestions;

    /// <summary>
    /// Static, so one switch controls tracing for every query result set.
    /// </summary>
    protected static TraceSwitch tsQueryResultSet = new TraceSwitch("tsQueryResultSet", "Trace for cdmBrowseDataSet object");

    public string[] Suggestions {
      get { return p_Suggestions.ToArray(); }
    }

    public cdmQueryResultSet(cdmProfile profile)
      : base(profile)
    {
      p_Suggestions = new List<string>();
      // Replaces the 100 left by the base constructor with the profile's batch size.
      MaxBatch = (uint)profile.CollectionMaxBatchSearch;
    }

    /// <summary>
    /// Posts a lock request for the given items. The array travels in Obj2, so LockRequestCallback
    /// and EndLockRecords see the same items. Pass the returned result to EndLockRecords.
    /// </summary>
    public IAsyncResult BeginLockRecords(cdmItem[] cisoPtrs, AsyncCallback callback)
    {
      Trace.WriteLineIf(tsQueryResultSet.TraceVerbose, "cdmQueryResultSet::BeginLockRecords(cisoPtrs,callback) Entering");
      string url = Collection.serverURL + LockCGI;
      Trace.WriteLineIf(tsQueryResultSet.TraceVerbose, "cdmQueryResultSet::BeginLockRecords URL is {0}", url);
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
        state.Obj2 = cisoPtrs;
        asyncResult = new AsyncResultNoResult(callback, state);
        // The body is written in LockRequestCallback once the request stream is available.
        request.BeginGetRequestStream(new AsyncCallback(LockRequestCallback), asyncResult);
        return asyncResult;
      }
      catch (WebException ex)
      {
        Trace.WriteLineIf(tsQueryResultSet.TraceError, string.Format("cdmBrowseDataSet::BeginLockRecords {0}", ex.Message));
        throw;
      }
    }

    public void LockRequestCallback(IAsyncResult asyncParam)
    {
      Trace.WriteLineIf(tsQueryResultSet.TraceVerbose, "cdmQueryResultSet::LockRequestCallback Enter");
      // This AsyncState is the AsyncResultNoResult passed to BeginGetRequestStream, which carries
      // the RequestState.
      AsyncResultNoResult asyncResult = (AsyncResultNoResult)asyncParam.AsyncState;
      try
      {
        RequestState state = (RequestState)asyncResult.AsyncState;
        WebRequest request = state.Request;
        string postData = "CISODB=" + Collection.CollectionAlias + "&CISOOP=lock&CISOPTRLIST=";
        cdmItem[] items = (cdmItem[])state.Obj2;
        bool first = true;
        // Pointers are comma-joined: items with CisoPtr 12 and 40 give
        // "CISODB=alias&CISOOP=lock&CISOPTRLIST=12,40". An empty array leaves the list empty.
        foreach (cdmItem item in items)
        {
          if (first)
          {
            postData = string.Format("{0}{1}", postData, item.CisoPtr);
            first = false;
          }
          else
          {
            postData = string.Format("{0},{1}", postData, item.CisoPtr);
          }
        }
        Trace.WriteLineIf(tsQueryResultSet.TraceVerbose, "cdmQueryResultSet::BeginLockRecords URL is {0}", postData);
        Stream requestStream = request.EndGetRequestStream(asyncParam);
        byte[] bytes = Encoding.UTF8.GetBytes(postData);
        requestStream.Write(bytes, 0, bytes.Length);
        requestStream.Close();
        // The reply goes through the same CallbackGetNext and CallbackReadText chain as queries,
        // so EndLockRecords finds it in requestData.
        request.BeginGetResponse(new AsyncCallback(CallbackGetNext), asyncResult);
      }
      catch (Exception ex)
      {
        // Any failure, including one while building the body, completes the operation with the
        // exception instead of escaping on the callback thread. The caller learns of it through
        // the result object.
        asyncResult.SetAsCompleted(ex, false);
      }
    }

    /// <summary>
    /// Three outcomes. It returns false with both outputs null when the reply gives no pointer
    /// list. It returns false with alreadyLockedItems set to the requested array when the count of
    /// reported pointers equals the count requested. Otherwise it returns true, with
    /// checkedOutItems marked Locked, and alreadyLockedItems is null only if every lock succeeded.
    /// </summary>
    public bool EndLockRecords(IAsyncResult @async, out cdmItem[] checkedOutItems, out cdmItem[] alreadyLockedItems)
    {
      Trace.WriteLineIf(tsQueryResultSet.TraceVerbose, "cdmQueryResultSet::EndLockRecords Enter");
      ((AsyncResultNoResult)@async).EndInvoke();
      Trace.WriteLineIf(tsQueryResultSet.TraceVerbose, "cdmQueryResultSet::EndLockRecords EndInvoked");
      int[] lockedPointers;
      RequestState state = (RequestState)@async.AsyncState;
      string resultPage = state.requestData.ToString();
      bool allLocked = parseLockResults(resultPage, out lockedPointers);
      if (allLocked)
      {
        checkedOutItems = (cdmItem[])state.Obj2;
        alreadyLockedItems = null;
        foreach (cdmItem item in checkedOutItems)
          item.Locked = true;
      }
      else
      {
        Trace.WriteLineIf(tsQueryResultSet.TraceError, "cdmQueryResultSet::EndLockRecords lock record request failed");
        cdmItem[] requestedItems = (cdmItem[])state.Obj2;
        // Null means the reply was not a status-1 list of locked pointers, so no item can be
        // sorted into either array.
        if (null == lockedPointers)
        {
          checkedOutItems = null;
          alreadyLockedItems = null;
          return false;
        }
        alreadyLockedItems = new cdmItem[lockedPointers.Length];
        int indexLocked = 0;
        int indexChecked = 0;
        // Equal counts mean every requested item is taken as already locked, without matching the
        // pointers.
        if (requestedItems.Length == alreadyLockedItems.Length)
        {
          checkedOutItems = null;
          alreadyLockedItems = requestedItems;
          return false;
        }
        // Example: 5 requested items with 2 reported locked leave 3 slots for the items this call
        // locked.
        checkedOutItems = new cdmItem[requestedItems.Length - alreadyLockedItems.Length];
        foreach (cdmItem item in requestedItems)
        {
          // CisoPtr is trimmed and converted, so " 12" matches 12. A non-numeric pointer makes
          // Convert throw FormatException.
          int position = Array.IndexOf<int>(lockedPointers, Convert.ToInt32(item.CisoPtr.Trim()));
          if (-1 != position)
          {
            alreadyLockedItems[indexLocked] = item;
            indexLocked++;
          }
          else if (indexChecked < checkedOutItems.Length)
          {
            checkedOutItems[indexChecked] = item;
            item.Locked = true;
            indexChecked++;
          }
          else
          {
            // More unmatched items than free slots means a reported pointer matched no requested
            // item. Example: with 3 requested and {7, 99} reported, where only 7 was requested,
            // there is 1 slot and 2 unmatched items, so the second unmatched item throws.
            Trace.WriteLineIf(tsQueryResultSet.TraceError, "cdmQueryResultSet::EndLockRecords !(indexChecked < checkedOutItems.Length)");
            throw new ApplicationException(SOLRINOR.Resources.ErrorMessages.ParsingLockResults);
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Reads the lock reply after the start-of-data marker. Status 0 returns true. Status 1 is
    /// followed by a count line and that many pointer lines, which are stored in alreadyLockedItems
    /// before returning false. Any other digit is passed to
    /// CONTENTdmWebAccess.GetCONTENTdmOldStyleResults, and the method returns false.
    /// </summary>
    private bool parseLockResults(string resultPage, out int[] alreadyLockedItems)
    {
      Trace.WriteLineIf(tsQueryResultSet.TraceInfo, "cdmQueryResultSet::parseLockResults Enter");
      Trace.WriteLineIf(tsQueryResultSet.TraceVerbose, string.Format("cdmQueryResultSet::parseLockResults string to parse\n {0}", resultPage));
      string startOfData = "<!--start of data-->";
      alreadyLockedItems = null;
      // This exact reply comes from a server script that accepts only GET, and it gets its own
      // error message.
      if ("This script should be referenced with a method of GET.\r\n" == resultPage)
        throw new ApplicationException(SOLRINOR.Resources.ErrorMessages.OldLockSubSet);
      int index = resultPage.IndexOf(startOfData);
      if (-1 == index)
        throw new ApplicationException(SOLRINOR.Resources.ErrorMessages.ParsingLockResults);
      index += startOfData.Length;
      // Line breaks after the marker are skipped so that the status digit is read.
      while ('\n' == resultPage[index] || '\r' == resultPage[index])
        index++;
      try
      {
        int status = Convert.ToInt32(resultPage.Substring(index, 1));
        if (status == 0)
          return true;
        if (1 == status)
        {
          index++;
          // Moves past the status digit and its line break to reach the count.
          while ('\n' == resultPage[index] || '\r' == resultPage[index])
            index++;
          int lineEnd = resultPage.IndexOf("\r\n", index);
          if (-1 == lineEnd)
            lineEnd = resultPage.IndexOf("\n", index);
          // Example: the text "1\r\n2\r\n17\r\n40\r\n" after the marker gives status 1 and count
          // 2.
          int count = Convert.ToInt32(resultPage.Substring(index, lineEnd - index));
          alreadyLockedItems = new int[count];
          // Moves from the start of the count past one digit and "\r\n". In the example above this
          // lands on "17", which gives pointers {17, 40}.
          index += 3;
          int parsed = 0;
          while (parsed < count)
          {
            lineEnd = resultPage.IndexOf("\r\n", index);
            // A bare \n line end is accepted when no \r\n follows.
            if (-1 == lineEnd)
              lineEnd = resultPage.IndexOf("\n", index);
            if (-1 == lineEnd)
              lineEnd = resultPage.Length - 1;
            alreadyLockedItems[parsed] = Convert.ToInt32(resultPage.Substring(index, lineEnd - index));
            parsed++;
            // Steps past the line end and any further breaks; the length check stops at the end of
            // the text.
            index = lineEnd + 1;
            while (index < resultPage.Length && ('\n' == resultPage[index] || '\r' == resultPage[index]))
              index++;
          }
          return false;
        }
        CONTENTdmWebAccess.GetCONTENTdmOldStyleResults(resultPage);
        return false;
      }
      catch (FormatException)
      {
        // A non-numeric status, count or pointer ends parsing with false.
        return false;
      }
    }

    /// <summary>
    /// Walks the reply's elements at any depth. total sizes ItemList and sets NumItems, count sets
    /// EndView, and each result element goes to parseResultSet. total has to appear before result,
    /// because the items are written into the array allocated there. Null or empty text throws.
    /// </summary>
    protected override void parseResults(string resultPage)
    {
      Trace.WriteLineIf(tsQueryResultSet.TraceVerbose, "cdmQueryResultSet::parseResults(String results={0}) Entering", resultPage);
      if (string.IsNullOrEmpty(resultPage))
        throw new ArgumentNullException();
      // The batch size is taken from the profile instance again on every parse.
      MaxBatch = (uint)cdmProfile.Instance.CollectionMaxBatchSearch;
      XmlReaderSettings settings = new XmlReaderSettings();
      settings.IgnoreComments = true;
      // With CheckCharacters off, characters that are invalid in XML pass through instead of
      // failing the read. Fragment accepts several top-level elements.
      settings.CheckCharacters = false;
      settings.ConformanceLevel = ConformanceLevel.Fragment;
      StringReader stringReader = new StringReader(resultPage);
      XmlReader reader = XmlReader.Create(stringReader, settings);
      reader.MoveToContent();
      try
      {
        while (!reader.EOF)
        {
          // Each branch has to advance the reader. The ReadElementContentAs calls move past their
          // element, which is the only reason code and start are read. The default branch's Read
          // keeps the loop from stalling.
          switch (reader.Name)
          {
            case "code":
              reader.ReadElementContentAsInt();
              break;
            case "total":
              {
                int total = reader.ReadElementContentAsInt();
                ItemList = new cdmItem[total];
                NumItems = (uint)total;
                break;
              }
            case "start":
              reader.ReadElementContentAsInt();
              break;
            case "count":
              // The window end is start plus count minus one, in uint: StartView 101 with count 50
              // gives 150. Count 0 with StartView 1 gives 0, which is below StartView, so GetItem
              // returns null for every row.
              EndView = (uint)reader.ReadElementContentAsInt() + StartView - 1u;
              break;
            case "result":
              // ReadOuterXml hands over the whole result subtree and moves past it.
              parseResultSet(reader.ReadOuterXml());
              break;
            default:
              reader.Read();
              break;
          }
        }
      }
      finally
      {
        stringReader.Close();
        reader.Close();
      }
    }

    /// <summary>
    /// Fills ItemList from index 0 with one item per item element. It also collects the non-empty
    /// suggest texts, replacing the previous suggestions.
    /// </summary>
    private void parseResultSet(string results)
    {
      Trace.WriteLineIf(tsQueryResultSet.TraceVerbose, "cdmQueryResultSet::parseResultSet(String results={0}) Entering", results);
      if (string.IsNullOrEmpty(results))
        throw new ArgumentNullException();
      StringReader stringReader = new StringReader(results);
      XmlReader reader = XmlReader.Create(stringReader);
      reader.MoveToContent();
      int itemIndex = 0;
      p_Suggestions.Clear();
      // Steps inside the root element so that its children are visited.
      reader.Read();
      while (!reader.EOF)
      {
        string name = reader.Name;
        if ("item" == name)
        {
          string itemXml = reader.ReadOuterXml();
          // Index 0 is row StartView, matching GetItem's ItemList[i - StartView].
          ItemList[itemIndex] = parseItem(itemXml);
          itemIndex++;
        }
        else if ("suggest" == name)
        {
          string suggestion = reader.ReadElementContentAsString();
          if (!string.IsNullOrEmpty(suggestion))
            p_Suggestions.Add(suggestion);
        }
        else
          reader.Read();
      }
    }

    /// <summary>
    /// Builds one item in two passes. The first pass pulls pointer, extension, lock flag, compound
    /// type and the metadata markup from the item XML. The second picks the item class from the
    /// extension and fills the metadata previews.
    /// </summary>
    private cdmItem parseItem(string itemString)
    {
      Trace.WriteLineIf(tsQueryResultSet.TraceVerbose, "cdmQueryResultSet::parseItem(String results={0}) Entering", itemString);
      if (string.IsNullOrEmpty(itemString))
        throw new ArgumentNullException();
      cdmItem item;
      string pointer = "";
      string extension;
      string metadata = "";
      string compoundType = "";
      int locked = 0;
      // These settings are used only by the metadata reader further down; the item reader is
      // created with defaults.
      XmlReaderSettings settings = new XmlReaderSettings();
      settings.IgnoreWhitespace = true;
      settings.IgnoreComments = true;
      settings.ConformanceLevel = ConformanceLevel.Fragment;
      StringReader stringReader = new StringReader(itemString);
      XmlReader reader = XmlReader.Create(stringReader);
      try
      {
        reader.MoveToContent();
        // This value stays when the item has no ext element.
        extension = "unknown";
        reader.Read();
        while (!reader.EOF)
        {
          switch (reader.Name)
          {
            case "pointer":
              pointer = reader.ReadElementContentAsString();
              break;
            case "ext":
              extension = reader.ReadElementContentAsString();
              break;
            case "lock":
              locked = reader.ReadElementContentAsInt();
              break;
            case "cpdtype":
              compoundType = reader.ReadElementContentAsString();
              break;
            case "metadata":
              metadata = reader.ReadInnerXml();
              break;
            default:
              reader.Read();
              break;
          }
        }
      }
      finally
      {
        stringReader.Close();
        reader.Close();
      }
      // The lookup takes a file name, so the extension is appended to "a.": "jp2" becomes "a.jp2".
      string fileName = "a." + extension;
      cdmFileType.FileTypeInformation fileType = cdmFileType.GetFileTypeInformation(fileName);
      switch (fileType.MimeType)
      {
        case cdmFileType.MimeType.Image:
          item = new cdmImage(Collection);
          break;
        case cdmFileType.MimeType.PDF:
          item = new cdmPDFItem(Collection);
          break;
        case cdmFileType.MimeType.URL:
          item = new cdmUrl(Collection);
          break;
        case cdmFileType.MimeType.CompoundObject:
          // The compound subtype is compared in lower case, so "Monograph" also matches. Unknown
          // subtypes become cdmDocument.
          if ("monograph" == compoundType.ToLower())
            item = new cdmMonograph(Collection);
          else if ("picture cube" == compoundType.ToLower())
            item = new cdmPictureCube(Collection);
          else if ("postcard" == compoundType.ToLower())
            item = new cdmPostCard(Collection);
          else if ("document-pdf" == compoundType.ToLower())
            item = new cdmPDFDocument(Collection);
          else if ("document-ead" == compoundType.ToLower())
            item = new cdmEad(Collection);
          else
            item = new cdmDocument(Collection);
          break;
        case cdmFileType.MimeType.Video:
        // Video and every other type get the plain cdmItem.
        default:
          item = new cdmItem(Collection);
          break;
      }
      item.CisoPtr = pointer;
      item.Extension = extension;
      // Only a lock value of 1 counts as locked.
      if (1 == locked)
        item.Locked = true;
      else
        item.Locked = false;
      // The metadata inner XML is parsed as a fragment. Each child element becomes a preview field
      // that maps its name to its unescaped text.
      stringReader = new StringReader(metadata);
      reader = XmlReader.Create(stringReader, settings);
      reader.MoveToContent();
      bool finished = false;
      try
      {
        do
        {
          // IsStartElement moves to the next content node. Reading the element moves past it;
          // otherwise Read steps on until it returns false at the end, which also ends an empty
          // metadata block.
          if (reader.IsStartElement())
          {
            string fieldName = reader.Name;
            string fieldValue = CONTENTdmWebAccess.UnescapeXml(reader.ReadElementContentAsString());
            item.SetMetadataPreview(fieldName, fieldValue);
          }
          else
          {
            finished = !reader.Read();
          }
        } while (!finished);
        // Set only after every field is read, so an exception leaves it unset.
        item.MetadataPreviewFetched = true;
      }
      finally
      {
        stringReader.Close();
        reader.Close();
      }
      return item;
    }

    /// <summary>
    /// Second step of every request. It finishes getting the response, checks it with
    /// CONTENTdmWebAccess.CheckResponse, keeps the response stream in the state and starts the
    /// first read. Errors complete the operation with the exception.
    /// </summary>
    protected void CallbackGetNext(IAsyncResult asyncParam)
    {
      Trace.WriteLineIf(tsQueryResultSet.TraceVerbose, "cdmQueryResultSet::CallbackGetNext Enter");
      AsyncResultNoResult asyncResult = (AsyncResultNoResult)asyncParam.AsyncState;
      try
      {
        RequestState state = (RequestState)asyncResult.AsyncState;
        WebRequest request = state.Request;
        state.Response = request.EndGetResponse(asyncParam);
        CONTENTdmWebAccess.CheckResponse((HttpWebResponse)state.Response);
        Stream responseStream = state.Response.GetResponseStream();
        state.StreamResponse = responseStream;
        // Each read asks for at most 1024 bytes into state.BufferRead, so that buffer must hold at
        // least 1024 bytes.
        responseStream.BeginRead(state.BufferRead, 0, 1024, new AsyncCallback(CallbackReadText), asyncResult);
      }
      catch (Exception ex)
      {
        Trace.WriteLineIf(tsQueryResultSet.TraceError, string.Format("cdmQueryResultSet::CallbackGetNext {0}", ex.Message));
        asyncResult.SetAsCompleted(ex, false);
      }
    }

    /// <summary>
    /// Reads the body chunk by chunk. Each callback appends the decoded bytes and starts the next
    /// read. A read of 0 bytes marks the end, closes the stream and completes the operation without
    /// an exception.
    /// </summary>
    protected void CallbackReadText(IAsyncResult asyncParam)
    {
      Trace.WriteLineIf(tsQueryResultSet.TraceVerbose, "cdmQueryResultSet::CallbackReadText Enter");
      AsyncResultNoResult asyncResult = (AsyncResultNoResult)asyncParam.AsyncState;
      try
      {
        RequestState state = (RequestState)asyncResult.AsyncState;
        Stream responseStream = state.StreamResponse;
        int bytesRead = responseStream.EndRead(asyncParam);
        if (bytesRead > 0)
        {
          // The decoder keeps state between reads, so a multi-byte character split across two
          // reads decodes correctly.
          state.requestData.Append(state.DecodeRead(bytesRead));
          responseStream.BeginRead(state.BufferRead, 0, 1024, new AsyncCallback(CallbackReadText), asyncResult);
        }
        else
        {
          responseStream.Close();
          asyncResult.SetAsCompleted(null, false);
        }
      }
      catch (Exception ex)
      {
        // If the operation has already completed, the exception is rethrown instead of completing
        // it a second time.
        if (!asyncResult.IsCompleted)
          asyncResult.SetAsCompleted(ex, false);
        else
          throw;
      }
    }
  }
}
