using System.Xml.Serialization;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.UI.Forms.Core
{
    /// <summary>
    /// A field of a form: a field of the site (Id, table field) shown as FieldType says, with its texts, whether it must be
    /// filled, and the columns of its options.
    /// </summary>
    public class Field : FormElement
    {
        [XmlAttribute]
        public int Id { get; set; }

        [XmlAttribute]
        public FieldType FieldType { get; set; }

        [XmlAttribute]
        public string FieldTitle { get; set; }

        [XmlAttribute]
        public string FieldText { get; set; }

        [XmlAttribute]
        public string PlaceHolder { get; set; }

        [XmlAttribute]
        public bool IsRequired { get; set; }

        [XmlAttribute]
        public int Columns { get; set; }
    }
}
