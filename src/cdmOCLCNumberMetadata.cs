using System;

namespace SOLRINOR
{
    /// <summary>
    /// Represent OCLC metadata units that are easier to handle than generic metdataunits
    /// </summary>
    [Serializable]
    public class cdmOCLCNumberMetadata : cdmTextMetadata
    {
        #region Public Methods

        /// <summary>
        /// Gets the OCLC Number Nick Name
        /// </summary>
        public const string OCLCNumberNickName = "dmoclcno";

        /// <summary>
        /// OCLC field valid verification
        /// </summary>
        /// <param name="checkString">OCLC Number to check</param>
        /// <returns>Empty string if OCLC field is valid, a validation description if not valid</returns>
        public override string CheckField(string checkString)
        {
            string returnString = string.Empty;
            // An empty value passes, so only filled-in values must be numbers.
            if (string.IsNullOrEmpty(checkString))
                return returnString;

            try
            {
                // Any text that does not convert to an unsigned 64-bit integer is rejected,
                // including negative values and values too large for it.
                System.Convert.ToUInt64(checkString);
            }
            catch (System.Exception)
            {
                returnString = Resources.ErrorMessages.OCLCNumberInvalid;
            }
            return returnString;
        }

        /// <summary>
        /// Override class for metadata for CompoundObjects
        /// Need to create a different type of field
        /// </summary>
        /// <returns>Clone of the OCLC field</returns>
        public override object Clone()
        {
            // This builds the OCLC type, so a clone keeps this CheckField; as in the base class,
            // the value is not copied.
            return new cdmOCLCNumberMetadata() 
            { 
                NickName = this.NickName,
                FieldName = this.FieldName, 
                Big = this.Big, 
                ControlledVocabulary = this.ControlledVocabulary, 
                Hidden = this.Hidden, 
                Searchable = this.Searchable, 
                Admin = this.Admin, 
                ReadOnly = this.ReadOnly, 
                Required = this.Required, 
                MetadataTypeFlag = this.MetadataTypeFlag,
                ControlledVocabularyObject = this.ControlledVocabularyObject,
                DublinCoreMap = this.DublinCoreMap
            };
        }
        #endregion

    }
}
