/*
 * Base for paged result sets. It keeps the total row count, a 1-based window StartView..EndView,
 * and ItemList, which holds only the items of that window and is read by GetItem. Subclasses fetch
 * a batch with BeginGetNext and EndGetNext and fill these values in parseResults. Each instance
 * also gets a random number as text in CacheRootFileName. The collection reference is left out of
 * serialization.
 */
namespace SOLRINOR
{
  using System;

  [Serializable]
  public abstract class cdmDataSet
  {
    private const int MAX_RAND = 2147483647;
    /// <summary>
    /// Index 0 holds the row at StartView, not row 1 of the whole result.
    /// </summary>
    private volatile cdmItem[] p_ItemList;
    [NonSerialized]
    private cdmCollection p_Collection;
    private uint p_maxBatch;
    private uint p_startView;
    private uint p_endView;
    private uint p_numItems;
    private string p_cacheRootFileName;

    public abstract IAsyncResult BeginGetNext(uint start, AsyncCallback callback);

    public abstract void EndGetNext(IAsyncResult @async);

    protected abstract void parseResults(string resultPage);

    protected cdmItem[] ItemList {
      get { return p_ItemList; }
      set { p_ItemList = value; }
    }

    public uint StartView {
      get { return p_startView; }
      set {
        // Rows are 1-based, so 0 is stored as 1. The constructors' StartView = 0u therefore leaves
        // StartView at 1.
        if (value < 1u)
        {
          p_startView = 1u;
          return;
        }
        p_startView = value;
      }
    }

    public uint EndView {
      get { return p_endView; }
      set { p_endView = value; }
    }

    public virtual uint NumItems {
      get { return p_numItems; }
      set { p_numItems = value; }
    }

    public string CacheRootFileName {
      get { return p_cacheRootFileName; }
    }

    public uint MaxBatch {
      get { return p_maxBatch; }
      set { p_maxBatch = value; }
    }

    protected cdmCollection Collection {
      get { return p_Collection; }
      set { p_Collection = value; }
    }

    public cdmDataSet(cdmProfile profile)
    {
      Random random = new Random();
      if (profile.Collection == null)
        throw new ArgumentNullException("profile.Collection");
      Collection = profile.Collection;
      MaxBatch = (uint)profile.CollectionMaxBatchSearch;
      StartView = 0u;
      EndView = 0u;
      NumItems = 0u;
      // MaxBatch ends at 100 when this constructor returns; the cdmQueryResultSet constructor then
      // sets it from the profile again.
      MaxBatch = 100u;
      // Next(MAX_RAND) yields 0 to 2147483646, which fits in a uint, so the name is at most ten
      // decimal digits.
      uint cacheRoot = (uint)random.Next(MAX_RAND);
      p_cacheRootFileName = cacheRoot.ToString();
    }

    public cdmDataSet()
    {
      Random random = new Random();
      StartView = 0u;
      EndView = 0u;
      NumItems = 0u;
      uint cacheRoot = (uint)random.Next(MAX_RAND);
      p_cacheRootFileName = cacheRoot.ToString();
    }

    /// <summary>
    /// Rows are 1-based. NumItems is checked first, so a row above the total gives null. Row 0
    /// throws, even when NumItems is 0.
    /// </summary>
    public virtual cdmItem GetItem(uint i)
    {
      if (i > NumItems)
        return null;
      if (i == 0u)
        throw new ArgumentOutOfRangeException("invalid row");
      // Example: with StartView 101 and EndView 200, row 150 reads ItemList[49].
      if (i <= EndView && i >= StartView)
        return ItemList[i - StartView];
      // Rows before or after the window give null.
      return null;
    }

    public enum SortOrder
    {
      Ascending = 0,
      Descending = 1,
    }
  }
}
