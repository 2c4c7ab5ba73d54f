using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace SOLRINOR
{
    /// <summary>
    /// Compares Controlled Vocabularies - cdmControlledVocabulary
    /// </summary>
    public class EntryCompare : System.Collections.IComparer
    {
        /// <summary>
        /// Converts x, y to lower case strings and compares that
        /// </summary>
        /// <param name="x">First String to Compare</param>
        /// <param name="y">Second string to compare against first</param>
        /// <returns>-1 if x<y +1 if x>y</returns>
        public int Compare(Object x, Object y)
        {
            // x must be an Entry and y a string, matching Array.BinarySearch with a string key;
            // arguments of other types throw InvalidCastException.
            cdmControlledVocabulary.Entry t_x = (cdmControlledVocabulary.Entry)x;
            string t_y = ((string)y).Trim();
            // Both sides are lowercased and only y is trimmed before the ICU comparison.
            return dmICUWrapper.Compare(t_x.ToString().ToLower(), t_y.ToLower());
        }
    }
}
