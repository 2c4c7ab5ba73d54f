using System.Xml;

namespace SOLRINOR.MetadataTemplates
{
    /// <summary>
    /// One field of a metadata template: a default value and the data type that applies it to a file.
    /// Saved as &lt;field&gt;&lt;nickname/&gt;&lt;type/&gt;[&lt;SubType/&gt;]&lt;Value/&gt;&lt;/field&gt;.
    /// </summary>
    public interface ITemplateFieldEx
    {
        AbstractTemplateFieldDataType DefaultType { get; set; }

        string FieldValue { get; set; }

        string NickName { get; }

        string FieldName { get; }

        void Save(XmlWriter xmlWriter);
    }
}
