using System;

namespace SOLRINOR
{
    /// <summary>
    /// Indicates that an exception has occurred during the processing of a compound object, and
    /// a special MessageBox should be shown to the user since the MessageBox contains "Skipping"
    /// as a button, and the web status has been obtained with the exception.
    /// </summary>
    public class CompoundObjectException : ApplicationException
    {
        #region Constructor

        public CompoundObjectException()
            : base()
        {
        }

        public CompoundObjectException(string msg)
            : base(msg)
        {
        } 

        #endregion
    }
}
