namespace SOLRINOR.MetadataTemplates
{
    
    /// <summary>
    /// Enumerates the field names of a template
    /// </summary>
    public class cdmTemplateEnumerator : System.Collections.IEnumerator
    {
        private ITemplateFieldEx[] array;
        
        private int p_Current = -1;
        
        /// <summary>
        /// The current.
        /// </summary>
        public object Current
        {
            get
            {
                // Current is valid only after MoveNext has returned true and before it returns
                // false.
                if (((this.p_Current < 0) 
                            || (this.p_Current == this.array.Length)))
                {
                    throw new System.InvalidOperationException();
                }
                return this.array[this.p_Current];
            }
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="cdmTemplateEnumerator"/> class.
        /// </summary>
        /// <param name="arrayTemplateFields">The array.</param>
        public cdmTemplateEnumerator(ITemplateFieldEx[] arrayTemplateFields)
        {
            this.array = arrayTemplateFields;
            this.p_Current = -1;
        }
        
        /// <summary>
        /// Moves the next.
        /// </summary>
        /// <returns>
        /// True or false
        /// </returns>
        public bool MoveNext()
        {
            // Once the end is reached further calls move the position past Length and return true
            // again, so callers stop at the first false.
            this.p_Current = (this.p_Current + 1);
            if ((this.p_Current == this.array.Length))
            {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Resets this instance.
        /// </summary>
        public void Reset()
        {
            this.p_Current = -1;
        }
        
        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
        }
    }
    
    /// <summary>
    /// Summary description for cdmTemplateCollectionAudioEx.
    /// </summary>
    public class cdmTemplateCollectionAudioEx : cdmTemplateCollection
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="cdmTemplateCollectionAudioEx"/> class.
        /// </summary>
        /// <param name="metadataFields">metadataFields</param>
        public cdmTemplateCollectionAudioEx(cdmMetadata[] metadataFields) :
                base(metadataFields)
        {
            // Audio templates cover MP3, WAV and WMA files and start inactive.
            this.p_TemplateName = cdmTemplateCollection.TemplateNames.Audio;
            this.p_FileTypes = new cdmFileType.FileType[] {
                    cdmFileType.FileType.MP3, 
                    cdmFileType.FileType.WAV, 
                    cdmFileType.FileType.WMA};
            this.Active = false;
        }
        
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="cdmTemplateCollectionAudioEx"/> class.
        /// </summary>
        public cdmTemplateCollectionAudioEx()
        {
            this.p_TemplateName = cdmTemplateCollection.TemplateNames.Audio;
            this.p_FileTypes = new cdmFileType.FileType[] {
                    cdmFileType.FileType.MP3, 
                    cdmFileType.FileType.WAV, 
                    cdmFileType.FileType.WMA};
            this.Active = false;
        }
    }
    
    /// <summary>
    /// cdmTemplateCollectionUrlEx
    /// </summary>
    public class cdmTemplateCollectionUrlEx : cdmTemplateCollection
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="cdmTemplateCollectionUrlEx"/> class.
        /// </summary>
        /// <param name="metadataFields">metadataFields</param>
        public cdmTemplateCollectionUrlEx(cdmMetadata[] metadataFields) :
                base(metadataFields)
        {
            // Web-link templates cover only the URL file type and start inactive.
            this.p_TemplateName = cdmTemplateCollection.TemplateNames.URL;
            this.p_FileTypes = new cdmFileType.FileType[] {
                    cdmFileType.FileType.URL};
            this.Active = false;
        }
        
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="cdmTemplateCollectionUrlEx"/> class.
        /// </summary>
        public cdmTemplateCollectionUrlEx()
        {
            this.p_TemplateName = cdmTemplateCollection.TemplateNames.URL;
            this.p_FileTypes = new cdmFileType.FileType[] {
                    cdmFileType.FileType.URL};
            this.Active = false;
        }
    }
    
    /// <summary>
    /// Summary description for cdmTemplateCollectionVideoEx.
    /// </summary>
    public class cdmTemplateCollectionVideoEx : cdmTemplateCollection
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="cdmTemplateCollectionVideoEx"/> class.
        /// </summary>
        /// <param name="metadataFields">metadataFields</param>
        public cdmTemplateCollectionVideoEx(cdmMetadata[] metadataFields) :
                base(metadataFields)
        {
            // Video templates cover MPG, MOV, AVI and MP4 files and start inactive.
            this.p_TemplateName = cdmTemplateCollection.TemplateNames.Video;
            this.p_FileTypes = new cdmFileType.FileType[] {
                    cdmFileType.FileType.MPG, 
                    cdmFileType.FileType.MOV, 
                    cdmFileType.FileType.AVI, 
                    cdmFileType.FileType.MP4};
            this.Active = false;
        }
        
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="cdmTemplateCollectionVideoEx"/> class.
        /// </summary>
        public cdmTemplateCollectionVideoEx()
        {
            this.p_TemplateName = cdmTemplateCollection.TemplateNames.Video;
            this.p_FileTypes = new cdmFileType.FileType[] {
                    cdmFileType.FileType.MPG, 
                    cdmFileType.FileType.MOV, 
                    cdmFileType.FileType.AVI, 
                    cdmFileType.FileType.MP4};
            this.Active = false;
        }
    }
    
    /// <summary>
    /// The cdm template full text field.
    /// </summary>
    [System.Serializable()]
    public class cdmTemplateFullTextField : cdmTextMetadata, ITemplateFieldEx, IMetadata
    {
        /// <summary>
        /// The p_ default type.
        /// </summary>
        private AbstractTemplateFieldDataType p_DefaultType;
        
        /// <summary>
        /// Gets or sets the type of the default.
        /// </summary>
        /// <value>
        /// The type of the default.
        /// </value>
        public AbstractTemplateFieldDataType DefaultType
        {
            get
            {
                return this.p_DefaultType;
            }
            set
            {
                this.p_DefaultType = value;
            }
        }
        
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="cdmTemplateFullTextField"/> class.
        /// </summary>
        /// <param name="meta">The meta.</param>
        /// <param name="defaultFieldDataType">The default field data
        /// type.</param>
        public cdmTemplateFullTextField(cdmMetadata meta, AbstractTemplateFieldDataType
                    defaultFieldDataType)
        {
            // Only the nickname, vocabulary and field name are copied from the source metadata;
            // the value starts empty.
            this.NickName = meta.NickName;
            this.ControlledVocabulary = meta.ControlledVocabulary;
            this.FieldName = meta.FieldName;
            this.DefaultType = defaultFieldDataType;
            this.FieldValue = "";
        }
        
        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>
        /// a Clone of this object.
        /// </returns>
        public override object Clone()
        {
            throw new System.Exception("The method or operation is not implemented.");
        }
        
        /// <summary>
        /// Saves to metadata mapping file.
        /// </summary>
        /// <param name="xmlWriter">The xml writer.</param>
        public override void Save(System.Xml.XmlWriter xmlWriter)
        {
            // Writes a field element with nickname, type identifier and value; DefaultType must be
            // set or this throws.
            xmlWriter.WriteStartElement("field");
            xmlWriter.WriteElementString("nickname", this.NickName);
            xmlWriter.WriteElementString("type", this.DefaultType.Identifier.ToString());
            xmlWriter.WriteElementString("Value", this.FieldValue);
            xmlWriter.WriteEndElement();
        }
    }
    
    /// <summary>
    /// The cdm template date field.
    /// </summary>
    [System.Serializable()]
    public class cdmTemplateDateField : cdmDateMetadata, ITemplateFieldEx, IMetadata
    {
        /// <summary>
        /// The p_ default type.
        /// </summary>
        private AbstractTemplateFieldDataType p_DefaultType;
        
        /// <summary>
        /// Gets or sets the type of the default.
        /// </summary>
        /// <value>
        /// The type of the default.
        /// </value>
        public AbstractTemplateFieldDataType DefaultType
        {
            get
            {
                return this.p_DefaultType;
            }
            set
            {
                this.p_DefaultType = value;
            }
        }
        
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="cdmTemplateDateField"/> class.
        /// </summary>
        /// <param name="meta">The meta.</param>
        /// <param name="defaultFieldDataType">The default field data
        /// type.</param>
        public cdmTemplateDateField(cdmMetadata meta, AbstractTemplateFieldDataType
                    defaultFieldDataType)
        {
            // The value is not reset here, unlike the text field types.
            this.NickName = meta.NickName;
            this.ControlledVocabulary = meta.ControlledVocabulary;
            this.FieldName = meta.FieldName;
            this.DefaultType = defaultFieldDataType;
        }
        
        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>
        /// a Clone of this object.
        /// </returns>
        public override object Clone()
        {
            throw new System.Exception("The method or operation is not implemented.");
        }
        
        /// <summary>
        /// Saves to metadata mapping file.
        /// </summary>
        /// <param name="xmlWriter">The xml writer.</param>
        public override void Save(System.Xml.XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("field");
            xmlWriter.WriteElementString("nickname", this.NickName);
            xmlWriter.WriteElementString("type", this.DefaultType.Identifier.ToString());
            xmlWriter.WriteElementString("Value", this.FieldValue);
            xmlWriter.WriteEndElement();
        }
    }
    
    /// <summary>
    /// Text template holder
    /// </summary>
    public class cdmTemplateTextField : cdmTextMetadata, ITemplateFieldEx, IMetadata
    {
        /// <summary>
        /// The p_ default type.
        /// </summary>
        private AbstractTemplateFieldDataType p_DefaultType;
        
        /// <summary>
        /// Gets or sets the type of the default.
        /// </summary>
        /// <value>
        /// The type of the default.
        /// </value>
        public AbstractTemplateFieldDataType DefaultType
        {
            get
            {
                return this.p_DefaultType;
            }
            set
            {
                this.p_DefaultType = value;
            }
        }
        
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="cdmTemplateTextField"/> class.
        /// </summary>
        /// <param name="meta">Metadata</param>
        /// <param name="defaultFieldDataType">Metadata</param>
        public cdmTemplateTextField(cdmMetadata meta, AbstractTemplateFieldDataType
                    defaultFieldDataType)
        {
            if ((meta == null))
            {
                throw new System.ArgumentNullException("meta");
            }
            this.NickName = meta.NickName;
            this.ControlledVocabulary = meta.ControlledVocabulary;
            this.FieldName = meta.FieldName;
            this.DefaultType = defaultFieldDataType;
            this.FieldValue = "";
        }
        
        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>
        /// The Clone()
        /// </returns>
        public override object Clone()
        {
            throw new System.Exception("The method or operation is not implemented.");
        }
        
        /// <summary>
        /// Saves this instance.
        /// </summary>
        /// <param name="xmlWriter">Xml write.</param>
        public override void Save(System.Xml.XmlWriter xmlWriter)
        {
            if ((xmlWriter == null))
            {
                throw new System.ArgumentNullException();
            }
            xmlWriter.WriteStartElement("field");
            xmlWriter.WriteElementString("nickname", this.NickName);
            // A missing type is written as "0"; a type with a parent writes the parent as type and
            // its own identifier as SubType.
            if ((this.DefaultType == null))
            {
                xmlWriter.WriteElementString("type", "0");
            }
            else if ((this.DefaultType.Parent != null))
            {
                xmlWriter.WriteElementString("type", this.DefaultType.Parent.Identifier.ToString());
                xmlWriter.WriteElementString("SubType", this.DefaultType.Identifier.ToString());
            }
            else
            {
                xmlWriter.WriteElementString("type", this.DefaultType.Identifier.ToString());
            }
            xmlWriter.WriteElementString("Value", this.FieldValue);
            xmlWriter.WriteEndElement();
        }
    }
}
