namespace CONTENTdm.Interfaces
{
    /// <summary>
    /// Marker for the credentials object an upload hands to an item (cdmItem.credItem).
    /// Items are serializable, so implementers must be serializable too.
    /// </summary>
    public interface ICDMCRED
    {
    }
}
