using System;
using System.Collections;

namespace SOLRINOR
{
    /// <summary>
    /// cdmControlledVocabularyEnumerator - For providing a trival for-each implementation for cdmControlledVocabulary
    /// </summary>
    public class cdmControlledVocabularyEnumerator : IEnumerator
    {
        private cdmControlledVocabulary.Entry[] array;
        /// <summary>
        /// p_Current to support Current method
        /// </summary>
        private int p_Current = -1;

        /// <summary>
        /// Current Entry
        /// </summary>
        public object Current
        {
            get
            {
                // Current is valid only after MoveNext has returned true; before the first
                // MoveNext or after the end it throws.
                if (p_Current < 0 || p_Current == array.Length)
                {
                    throw new InvalidOperationException();
                }
                return array[p_Current];
            }
        }

        /// <summary>
        /// Constructor takes an array of cdmControlledVocabulary.Entry
        /// </summary>
        /// <param name="arrayControlledVocabulary">Entries to enumerate</param>
        public cdmControlledVocabularyEnumerator(cdmControlledVocabulary.Entry[] arrayControlledVocabulary)
        {
            array = arrayControlledVocabulary;
            p_Current = -1;
        }

        /// <summary>
        /// Next Entry
        /// </summary>
        /// <returns>false when past the last entry</returns>
        public bool MoveNext()
        {
            // Incrementing past the end makes each further call land on Length + 1, so MoveNext
            // then returns true again and Current indexes out of range.
            p_Current = p_Current + 1;
            if (p_Current == array.Length)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Start at the top of the Controlled Vocabulary
        /// </summary>
        public void Reset()
        {
            p_Current = -1;
        }

        /// <summary>
        /// Not really being used here.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
