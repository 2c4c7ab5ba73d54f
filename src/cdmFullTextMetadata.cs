using System;
using System.Diagnostics;
using System.Xml;

namespace SOLRINOR
{
    /// <summary>
    /// Summary description for cdmFullTextMetadata.
    /// </summary>
    public class cdmFullTextMetadata : cdmMetadata, ICloneable, IMetadata
    {
        /// <summary>
        /// Used for controlling trace messages for the cdmFullTextMetadata class.
        /// </summary>
        private static TraceSwitch tsFullTrace = new TraceSwitch("tsFullText", "Trace for FullText object");
        /// <summary>
        /// private storage for the FieldValue Property
        /// </summary>
        private string p_FieldValue;
        /// <summary>
        /// private storage for the FieldValuePreview Property
        /// </summary>
        private string p_FieldValuePreview;

        /// <summary>
        /// Stores a shortened version of the FieldValue data.  This prevents
        /// very large metadata values from causing excessive memory usage and is
        /// what the rest of the client uses to display Metadata.
        /// </summary>
        public override string FieldValuePreview
        {
            get
            {
                return p_FieldValuePreview;
            }
            set
            {
                p_FieldValuePreview = value;
            }
        }

        /// <summary>
        /// The full Metadata Field value. Not used for Tif or Jpeg metadata since
        /// it will be the file name in that case.
        /// </summary>
        public override string FieldValue
        {
            get
            {
                return p_FieldValue;
            }
            set
            {
                if (MaxFieldSize < value.Length)
                {
                    throw new ArgumentOutOfRangeException("value",
                        string.Format(SOLRINOR.Resources.ErrorMessages.MaxFieldSizeExceeded, value.Length, MaxFieldSize));
                }
                // The length check runs on the raw text before ScrubXml, so the limit applies to
                // unscrubbed input; a null value throws on value.Length before anything is stored.
                p_FieldValue = CONTENTdmWebAccess.ScrubXml(value);
                // The preview keeps at most p_PreviewFieldSize characters of the scrubbed text, so
                // with a preview size of 100 a 5000-character value is cut to its first 100
                // characters.
                if (p_PreviewFieldSize < p_FieldValue.Length)
                {
                    p_FieldValuePreview = p_FieldValue.Substring(0, p_PreviewFieldSize);
                }
                else
                {
                    // Short values are reused whole as the preview, so FieldValuePreview always
                    // matches the current FieldValue after each assignment.
                    FieldValuePreview = p_FieldValue;

                }
            }
        }

        /// <summary>
        /// Creates an empty full-text metadata value.
        /// </summary>
        public cdmFullTextMetadata()
            : base()
        {
            Trace.WriteLineIf(tsFullTrace.TraceInfo, "FullTextImage::FullTextImage() Entering");
            MetadataTypeFlag = MetadataTypes.FullText;
            // Assigning through the property rather than the field also sets the preview, so both
            // start as empty strings instead of null.
            FieldValue = "";
            Trace.WriteLineIf(tsFullTrace.TraceInfo, "FullTextImage::FullTextImage() Exiting");
        }

        /// <summary>
        /// Clones the existing object
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The copy gets every field setting but not the text; its FieldValue and preview stay
            // as set by the constructor.
            return new cdmFullTextMetadata()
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
                DublinCoreMap = this.DublinCoreMap
                // We don't want to re-assign the value, just copy the object, create a new
                // empty FullTextMetadata Object that is a copy of this one.
            };
        }

        /// <summary>
        /// Override ToString() 
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.FieldValue;
        }

        /// <summary>
        /// Save this metadata value to the xml writer provided
        /// </summary>
        /// <param name="xmlWriter"></param>
        public override void Save(XmlWriter xmlWriter)
        {
            // NickName is used as the element name, so it has to be a valid XML name or
            // WriteStartElement throws.
            xmlWriter.WriteStartElement(NickName);
            // The stored value is passed through ScrubXml again at write time.
            xmlWriter.WriteString(CONTENTdmWebAccess.ScrubXml(FieldValue));
            xmlWriter.WriteEndElement();
        }
    }
}
