using System;
using System.Xml;
using System.Diagnostics;

namespace SOLRINOR
{
    /// <summary>
    /// Represents the textual metadata field.
    /// </summary>
    [Serializable]
    public class cdmTextMetadata : cdmMetadata, ICloneable, IMetadata
    {
        private string p_fieldValuePreview;
        private string p_fieldValue;

        /// <summary>
        /// Preview field value
        /// </summary>
        public override string FieldValuePreview
        {
            get
            {
                return p_fieldValuePreview;
            }
            set
            {
                // Values longer than the preview size are cut to that size, then set again through
                // this setter.
                if (cdmMetadata.p_PreviewFieldSize < value.Length)
                    this.FieldValuePreview = value.Substring(0, cdmMetadata.p_PreviewFieldSize);
                else
                    p_fieldValuePreview = value;
            }
        }

        /// <summary>
        /// Gets/sets the object field value
        /// </summary>
        public override string FieldValue
        {
            get
            {
                return p_fieldValue;
            }
            set
            {
                // Null is stored as an empty string, so FieldValue is never null once set.
                if (value == null)
                    value = "";

                // Length is checked before scrubbing, so the limit applies to the text as the
                // caller gave it.
                if (value.Length > MaxFieldSize)
                    throw new ArgumentOutOfRangeException(string.Format(Resources.ErrorMessages.MaxFieldSizeExceeded, MaxFieldSize, value.Length));

                p_fieldValue = CONTENTdmWebAccess.ScrubXml(value);

                // The preview is always taken from the scrubbed value.
                if (cdmMetadata.p_PreviewFieldSize < p_fieldValue.Length)
                    this.FieldValuePreview = p_fieldValue.Substring(0, cdmMetadata.p_PreviewFieldSize);
                else
                    this.FieldValuePreview = p_fieldValue;
            }
        }

        //Constructor
        /// <summary>
        /// Default Text field constructor
        /// </summary>
        public cdmTextMetadata()
        {
            this.FieldValue = "";
            this.MetadataTypeFlag = cdmMetadata.MetadataTypes.Text;
        }
        
        /// <summary>
        /// Retreives the results of the async call
        /// </summary>
        /// <param name="async">Async result</param>
        public void PrefetchVocab(IAsyncResult async)
        {
            try
            {
                ControlledVocabularyObject.EndFetch(async);
            }
            catch (System.Net.WebException webexc)
            {
                // A failed vocabulary fetch is only traced, so the field stays usable without its
                // vocabulary.
                System.Diagnostics.Trace.WriteLineIf(MetadataTraceSwitch.TraceError, 
                    string.Format("cdmTextMetadata::PrefetchVocab WebException - {0}", webexc.Message));
            }
        }

        /// <summary>
        /// Gets default text of its metadata instance
        /// </summary>
        /// <returns>Text of field</returns>

        public override string ToString()
        {
            return FieldValue;
        }

        /// <summary>
        /// Shallow copy metadata field.
        /// In certain situations is it beneficial to copy the property rather than recreate a new metadata field
        /// (ControlledVocabulary is a member of its class)
        /// </summary>
        /// <returns>Clone of the textual field</returns>
        public override object Clone()
        {
            // The field value is not copied, so a clone starts empty. The vocabulary object is
            // shared, not copied.
            return new cdmTextMetadata() 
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

        /// <summary>
        /// Override save to an Xml Writer
        /// </summary>
        /// <param name="xmlWriter">XmlWriter to save field</param>
        public override void Save(XmlWriter xmlWriter)
        {
            try 
            {
                xmlWriter.WriteStartElement(this.NickName);
                xmlWriter.WriteString(this.FieldValue);
                xmlWriter.WriteEndElement();
            }
            catch (ArgumentException argExc)
            {
                // This rethrow names the field, because the writer's own message does not say
                // which field held the bad text.
                throw new ArgumentException(string.Format(Resources.ErrorMessages.IllegalCharacterSaveMetadata, FieldName, argExc.Message));
            }
        }
    }
}
