using System.Xml.Serialization;

namespace VerticalPlatform.UI.Forms.Core
{
    /// <summary>
    /// A group of a form's elements, in one or two columns, that may collapse.
    /// </summary>
    public class Panel : FormElement
    {
        [XmlAttribute]
        public bool Collapsible { get; set; }

        [XmlAttribute]
        public int Columns { get; set; }
    }
}
