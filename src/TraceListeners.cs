namespace SOLRINOR
{
    
    /// <summary>
    /// Performance Test Text Trace Listener
    /// </summary>
    public class PerformanceTextTraceListener : System.Diagnostics.TextWriterTraceListener
    {
        /// <summary>
        /// Initializes a new instance of the PerformanceTextTraceListener
        /// class.
        /// </summary>
        /// <param name="file">File.</param>
        public PerformanceTextTraceListener(string file) :
                base(file)
        {
        }
        
        /// <summary>
        /// Writes the line.
        /// </summary>
        /// <param name="o">An Object.</param>
        public override void WriteLine(object o)
        {
            string test;
            // Expects an object array of name, call count and total; the mean is total divided by
            // count, e.g. 10 calls totalling 250 give 25.
            object[] exe = ((object[])(o));
            string name = ((string)(exe[0]));
            int count = int.Parse(exe[1].ToString());
            int total = int.Parse(exe[2].ToString());
            // Float division means a count of 0 gives Infinity or NaN rather than throwing.
            float tmean = ((float)(total)) / ((float)(count));
            test = string.Format("{0}\t{1}\t{2}\t{3}\t{4}",
                        System.DateTime.Now.ToString(), name, count, total, tmean);
            base.WriteLine(test);
        }
    }
    
    /// <summary>
    /// Custom text trace listener that prefixes each line with a timestamp.
    /// </summary>
    public class cdmTextWriterTraceListener : System.Diagnostics.TextWriterTraceListener
    {
        /// <summary>
        /// New Constructor.
        /// </summary>
        /// <param name="file">file.</param>
        public cdmTextWriterTraceListener(string file) :
                base(file)
        {
        }
        
        /// <summary>
        /// WriteLine method.
        /// </summary>
        /// <param name="message">message.</param>
        public override void WriteLine(string message)
        {
            string messages;
            // Each line is prefixed with the local time in the current culture's default format
            // followed by a colon.
            messages = string.Format("{0}: {1}", System.DateTime.Now.ToString(),
                        message);
            base.WriteLine(messages);
        }
    }
}
