using System.Xml;
using VELTARIX.PDFWrapper;

namespace SOLRINOR
{
	/// <summary>
	/// This metadata holds the full resolution information of a file.
	/// </summary>
	public class cdmFullResMetadata : cdmMetadata
	{
		private string p_FieldValue;

		public cdmArchiveFileManager FRM
		{
			get
			{
				// Read from the profile singleton on every access, never stored in the field.
				return cdmProfile.Instance.ArchiveFileManager;
			}
		}

		/// <summary>
		/// Gets and sets the value of the full resolution field.
		/// </summary>
		public override string FieldValue
		{ 
			get
			{
				return p_FieldValue;
			}
			set
			{
				this.p_FieldValue = value;
			}
		}
	
		/// <summary>
		/// Builds a new cdmFullResMetadata object and the appropriate
		/// member variables.
		/// </summary>
		public cdmFullResMetadata()
		{
			// Assigning NickName also sets IsTitle, which is false for "fullrs". The flag setters
			// that follow update MetadataTypeFlag.
			this.NickName = "fullrs";
			this.Big = false;
			this.Hidden = true;
			this.Admin = true;
			this.FieldName = "Full Resolution";
		}
		
		/// <summary>
		/// Returns the text of the FieldValue property.
		/// </summary>
		/// <returns>The text inside the FieldValue property.</returns>
		public override string ToString()
		{
			return FieldValue;
		}

		public override void Save(System.Xml.XmlWriter xmlWriter)
		{
			xmlWriter.WriteStartElement(this.NickName);
			xmlWriter.WriteString(ToString());
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Clones this object's field settings and returns a new cdmFullResMetadata.
		/// </summary>
		/// <returns>A cloned copy of this object.</returns>
		public override object Clone()
		{
			// Only the field settings are copied. FieldValue, ReadOnly, Required and the
			// vocabulary object keep the constructor's values.
			cdmFullResMetadata metadata = new cdmFullResMetadata();
			metadata.NickName = this.NickName;
			metadata.FieldName = this.FieldName;
			metadata.Big = this.Big;
			metadata.ControlledVocabulary = this.ControlledVocabulary;
			metadata.Hidden = this.Hidden;
			metadata.Searchable = this.Searchable;
			metadata.Admin = this.Admin;
			metadata.DublinCoreMap = this.DublinCoreMap;
			return metadata;
		}

	}
}
