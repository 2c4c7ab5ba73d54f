namespace SOLRINOR {

    /// <summary>
    /// This class is used to generate a summary of what transpired during an export.
    /// </summary>
    public class cdmSummaryProcess : CONTENTdm.Interfaces.ISummaryInterface
    {
        private System.Collections.Generic.List<string> p_Warnings;
        
        private System.Collections.Generic.List<string> p_Errors;
        
        private System.Collections.Generic.List<string> p_Summary;
        
        /// <summary>
        /// Warnings during the export process
        /// </summary>
        public string[] Warnings
        {
            get
            {
                return p_Warnings.ToArray();
            }
        }
        
        /// <summary>
        /// Errors encountered while doing the export
        /// </summary>
        public string[] Errors
        {
            get
            {
                return p_Errors.ToArray();
            }
        }
        
        /// <summary>
        /// User defined summary.
        /// </summary>
        public string[] Summary
        {
            get
            {
                return p_Summary.ToArray();
            }
        }
        
        /// <summary>
        /// This class is used to generate a summary of what transpired during the export
        /// </summary>
        public cdmSummaryProcess()
        {
            p_Warnings = new System.Collections.Generic.List<string>();
            p_Summary = new System.Collections.Generic.List<string>();
            p_Errors = new System.Collections.Generic.List<string>();
        }
        
        /// <summary>
        /// AddError
        /// </summary>
        /// <param name="error">error</param>
        public void AddError(string error)
        {
            p_Errors.Add(error);
        }
        
        /// <summary>
        /// AddWarning
        /// </summary>
        /// <param name="warning">warning.</param>
        public void AddWarning(string warning)
        {
            p_Warnings.Add(warning);
        }
        
        /// <summary>
        /// AddSummary
        /// </summary>
        /// <param name="summary">summary</param>
        public void AddSummary(string summary)
        {
            p_Summary.Add(summary);
        }
    }
}
