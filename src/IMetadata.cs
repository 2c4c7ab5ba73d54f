using System.Xml;

namespace SOLRINOR
{
    /// <summary>
    /// One metadata field of an item: its nickname, name and value, and how it is written out.
    /// Implemented by the cdmMetadata field classes.
    /// </summary>
    public interface IMetadata
    {
        string NickName { get; set; }

        string FieldName { get; set; }

        string FieldValue { get; set; }

        void Save(XmlWriter xmlWriter);
    }
}
