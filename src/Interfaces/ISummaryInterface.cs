namespace CONTENTdm.Interfaces
{
    /// <summary>
    /// Messages collected by a batch run, shown by DialogSummary. The arrays are never null.
    /// </summary>
    public interface ISummaryInterface
    {
        string[] Errors { get; }

        string[] Warnings { get; }

        string[] Summary { get; }
    }
}
