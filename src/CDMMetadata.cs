using System;
using System.Diagnostics;
using System.Xml;
using VELTARIX.PDFWrapper;

namespace SOLRINOR
{
	/// <summary>
	/// This class represents a generic CONTENTdm metadata field.
	/// </summary>
	[Serializable]
	public abstract class cdmMetadata : System.ICloneable
	{
		#region Constans and Read-Only Variables
		/// <summary>
		/// The limit on field sizes (128 K).
		/// </summary>
		public const int MaxFieldSize = 128000;
			
		/// <summary>
		/// The specific NickName for the Title field.
		/// </summary>
		public const string TitleFieldNickName = "title";

		/// <summary>
		/// The nick name for the dmaccess field.
		/// </summary>
		public const string AccessPermissionField = "dmaccess";
		/// <summary>
		/// The nick name for the dmimage field.
		/// </summary>
		public const string ImageRightsField = "dmimage";

		#endregion

  		#region Flag Enumeration
		/// <summary>
		/// Each value is a distinct power of two so the flags can be combined. All, 65535, sets
		/// every bit in the low 16, including bits no named flag uses.
		/// </summary>
		[Flags()]
		public enum MetadataTypes : int
		{
			ReadOnly = 1,
			Date = 2,
			FullText = 4,
			Searchable = 8,
			Hidden = 16,
			Administrative = 32,
			Text = 64,
			Required = 128,
			ControlledVocabulary = 256,
			All = 65535
		};
		#endregion

		#region Protected, Static Fields
		/// <summary>
		/// This value is shared by all metadata objects. Every cdmMetadata constructor resets it to
		/// 256, overwriting any value set earlier through PreviewFieldSize.
		/// </summary>
		protected static int p_PreviewFieldSize;
		#endregion

		#region Private Fields
		private string p_nickname;
		private string p_fieldname;
		private bool p_big;
		private bool p_controlledVocabulary;
		private bool p_hidden;
		private bool p_searchable;
		private bool p_admin;
		private bool p_ReadOnly;
		private bool p_Required;
		private bool p_IsTitle;
		private string p_DublinCoreMap;
		private MetadataTypes p_MetadataTypeFlag;   // various flags about the metadata field
		private cdmControlledVocabulary p_ControlledVocabularyObject;
		#endregion

		/// <summary>
		/// Gets and sets the text that will be in the CONTENTdm field.
		/// </summary>
		public abstract string FieldValue { get; set; }

		/// <summary>
		/// A trace switch for the metadata
		/// </summary>
		protected static System.Diagnostics.TraceSwitch MetadataTraceSwitch
		{
			get
			{
				return p_MetadataTraceSwitch;
			}
		}

		static System.Diagnostics.TraceSwitch p_MetadataTraceSwitch = new System.Diagnostics.TraceSwitch("tsMetadataTrace", "Trace for cdmMetadata objects and its decendents");

		/// <summary>
		/// Gets and sets the internal CONTENTdm field name for this field.  The field 
		/// name for the Title is always "title" per standards so setting it directly
		/// for title has no effect.
		/// </summary>
		public string NickName
		{
			get
			{
				return this.p_nickname;
			}

			set
			{
				// IsTitle is recomputed on every assignment by a case-sensitive match with
				// "title". A value set directly on IsTitle is overwritten by the next NickName
				// assignment.
				p_nickname = value;

				// if the name is "title", then this is the title field
				if( TitleFieldNickName == p_nickname )
				{
					IsTitle = true;
				}
				else
				{
					IsTitle = false;
				}
			}
		}

		/// <summary>
		/// This updates the dcFile's preview field size, this effectively is a static
		/// variable that all dcFile objects refer to.
		/// </summary>
		public static int PreviewFieldSize
		{
			get
			{
				return p_PreviewFieldSize;
			}
			set
			{
				p_PreviewFieldSize = value;
			}
		}

		/// <summary>
		/// Gets and sets the longer description name for the field, often times these fields
		/// are the friendly name of the field.  If an unfriendly name can be used (no spaces,
		/// all lowercase letters), then the NickName field is used instead.
		/// </summary>
		public string FieldName
		{
			get
			{
				return this.p_fieldname;
			}
			set
			{
				this.p_fieldname = value;
			}
		}

		/// <summary>
		/// Gets and sets the field value preview text.
		/// </summary>
		public virtual string FieldValuePreview
		{
			get
			{
				// By default the preview is the full value, and assignments to the preview are
				// ignored.
				return this.FieldValue;
			}
			set
			{
				// intentionally empty, if a preview field has no purpose this
				// member will be read-only (i.e. get only)
			}
		}

		/// <summary>
		/// Gets and sets whether this field can contain large quantities of data.
		/// </summary>
		public bool Big
		{
			get
			{
				return p_big;
			}
			set
			{
				p_big = value;
			}
		}

		/// <summary>
		/// Gets and sets whether this field is a controlled vocabulary field.
		/// </summary>
		public bool ControlledVocabulary
		{
			get
			{
				return p_controlledVocabulary;
			}
			set 
			{ 
				// Each flag setter keeps its bool field and the matching MetadataTypeFlag bit in
				// step.
				if( value )
				{
					MetadataTypeFlag |= MetadataTypes.ControlledVocabulary;
				}
				else
				{
					MetadataTypeFlag &= ~MetadataTypes.ControlledVocabulary;
				}
				p_controlledVocabulary = value;
			}
		}

		public cdmControlledVocabulary ControlledVocabularyObject
		{
			get
			{
				return this.p_ControlledVocabularyObject;
			}
			set
			{
				this.p_ControlledVocabularyObject = value;
			}
		}

		/// <summary>
		/// Gets and sets whether this field is hidden from being
		/// viewed in the CONTENTdm search interface.
		/// </summary>
		public bool Hidden
		{
			get
			{
				return p_hidden;
			}
			set
			{
				if( value )
				{
					MetadataTypeFlag |= MetadataTypes.Hidden;
				}
				else
				{
					MetadataTypeFlag &= ~MetadataTypes.Hidden;
				}
				p_hidden = value;
			}
		}

		/// <summary>
		/// Gets and sets whether this field can be searched on for items in
		/// the CONTENTdm database.
		/// </summary>
		public bool Searchable
		{
			get
			{
				return p_searchable;
			}
			set
			{
				if( value )
				{
					MetadataTypeFlag |= MetadataTypes.Searchable;
				}
				else
				{
					MetadataTypeFlag &= ~MetadataTypes.Searchable;
				}
				p_searchable = value;
			}
		}

		/// <summary>
		/// Gets and sets whether this field is an administrator-only field (i.e. only
		/// administrators can view this field).
		/// </summary>
		public bool Admin
		{
			get
			{
				return p_admin;
			}
			set
			{
				if( value )
				{
					MetadataTypeFlag |= MetadataTypes.Administrative;
				}
				else
				{
					MetadataTypeFlag &= ~MetadataTypes.Administrative;
				}
				p_admin = value;
			}
		}

		/// <summary>
		/// Gets and sets whether this field is considered read-only.  Note, since
		/// CONTENTdm 4, the access field has been read-only.
		/// </summary>
		public bool ReadOnly
		{
			get
			{
				return p_ReadOnly;
			}
			set
			{
				if( value )
				{
					MetadataTypeFlag |= MetadataTypes.ReadOnly;
				}
				else
				{
					MetadataTypeFlag &= ~MetadataTypes.ReadOnly;
				}
				p_ReadOnly = value;
			}
		}

		/// <summary>
		/// Gets and Sets whether this field is a required field.
		/// </summary>
		public bool Required
		{
			get
			{
				return p_Required;
			}
			set
			{
				if( value )
				{
					MetadataTypeFlag |= MetadataTypes.Required;
				}
				else
				{
					MetadataTypeFlag &= ~MetadataTypes.Required;
				}
				p_Required = value;
			}
		}
		
		/// <summary>
		/// Gets and sets the DublinCore mapping for this field.  The values of these fields 
		/// are friendly names for DublinCore fields, which is then mapped to a field in the
		/// Dublin Core specification.  For example, the title field is mapped to the dc:title
		/// element in XML.
		/// </summary>
		public string DublinCoreMap
		{
			get
			{
				return this.p_DublinCoreMap;
			}
			set
			{
				this.p_DublinCoreMap = value;
			}
		}

		/// <summary>
		/// Gets and sets whether this field is the title field. Title fields are registered
		/// with the title nick name.  There should be no more than one title field
		/// per collection.
		/// </summary>
		public bool IsTitle
		{
			get
			{ 
				return p_IsTitle;
			}
			set
			{
				p_IsTitle = value;
			}
		}
		
		/// <summary>
		/// Gets and sets the type of this metadata.  These flags include
		/// 
		/// ReadOnly
		/// Date
		/// FullText
		/// Searchable
		/// Hidden
		/// Administrative
		/// Text
		/// Required
		/// ControlledVocabulary
		/// All
		/// 
		/// </summary>
		public MetadataTypes MetadataTypeFlag
		{
			get
			{
				return p_MetadataTypeFlag;
			}
			set
			{
				// Assigning the whole flag set does not update the separate bool properties, so
				// the two can disagree afterward.
				p_MetadataTypeFlag = value;
			}
		}

		/// <summary>
		/// Builds a cdmMetadata object and sets default member variables.
		/// </summary>
		public cdmMetadata()
		{
			// These go through the setters so the matching flag bits are cleared. Searchable and
			// ControlledVocabulary are left at their defaults.
			this.Admin = false;
			this.Hidden = false;
			this.ReadOnly = false;
			this.Required = false;
			// Creating any metadata object resets the shared preview size for all of them.
			p_PreviewFieldSize = 256;
		}

		/// <summary>
		/// Clone function makes a copy of this object.
		/// </summary>
		/// <returns>A cloned copy of this object.</returns>
		public abstract object Clone();
	
		/// <summary>
		/// Saves the current cdmMetadata object to an XML document specified by the 
		/// given XmlWriter object.
		/// </summary>
		/// <param name="xmlWriter"></param>
		public abstract void Save(XmlWriter xmlWriter);

		/// <summary>
		/// Checks the entire contents of the FieldValue property.
		/// </summary>
		/// <returns>Empty string upon success, otherwise a string explaining what went wrong.</returns>
		public string CheckField()
		{
			// Delegating to the virtual overload lets subclass checks apply to the current value.
			return CheckField(this.FieldValue);
		}

		/// <summary>
		/// Check the value pointed to by checkString to make sure it is of proper length or any other
		/// criteria.
		/// </summary>
		/// <param name="checkString">A string to check.</param>
		/// <returns>Empty string upon success, otherwise a string explaining what went wrong.</returns>
		public virtual string CheckField(string checkString)
		{
			// This function will generally be overriden in order to perform decendent-specific
			// checking of the FieldValue member.
			return String.Empty;
		}

		/// <summary>
		/// Instantiates a new controlled vocabulary object for this metadata.
		/// </summary>
		/// <param name="databaseID">The database id which indicates where the controlled
		/// vocabulary terms reside.</param>
		public void InitializeControlledVocabulary(string databaseID)
		{
			// Any existing vocabulary object is replaced, not reused.
			this.ControlledVocabularyObject = new cdmControlledVocabulary(this, databaseID);
		}
	}	
}
