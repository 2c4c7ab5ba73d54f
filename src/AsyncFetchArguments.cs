/*
 * Tracks a paged fetch's progress: a page target set at construction, a fetched-page counter
 * starting at zero, and a summary-message object created once. The fields are volatile, so other
 * threads read current values, and AreAllPagesLoaded compares the counter with the target.
 */
namespace SOLRINOR
{
    public class AsyncFetchArguments
    {
        private volatile uint p_TotalNumberOfPagesToFetch;
        private volatile uint p_NumberOfPagesFetched;
        private volatile cdmSummaryProcess p_SummaryMessages;

        public uint TotalNumberOfPagesToFetch
        {
            get
            {
                return this.p_TotalNumberOfPagesToFetch;
            }
            set
            {
                this.p_TotalNumberOfPagesToFetch = value;
            }
        }
        public uint NumberOfPagesFetched
        {
            get
            {
                return this.p_NumberOfPagesFetched;
            }
            set
            {
                this.p_NumberOfPagesFetched = value;
            }
        }
        public cdmSummaryProcess SummaryMessages
        {
            get
            {
                return this.p_SummaryMessages;
            }
            // The setter is private, so only the constructor assigns the summary object and
            // callers share that one instance.
            private set
            {
                this.p_SummaryMessages = value;
            }
        }

        public AsyncFetchArguments(uint total)
        {
            this.SummaryMessages = new cdmSummaryProcess();
            this.TotalNumberOfPagesToFetch = total;
            this.NumberOfPagesFetched = 0;
        }
        public bool AreAllPagesLoaded()
        {
            // The check is exact equality: with a total of 3, fetching 4 gives false, while a
            // total of 0 reports loaded at once.
            if (this.TotalNumberOfPagesToFetch == this.NumberOfPagesFetched)
                return true;
            else
                return false;
        }
    }
}
