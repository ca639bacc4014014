using System.Xml.Serialization;

namespace VerticalPlatform.UI.Forms.Core
{
    /// <summary>
    /// An element of a form definition: the form, its pages, sections, panels and fields. A form, page or panel holds its elements in
    /// Children; a field holds none.
    /// </summary>
    public abstract class FormElement
    {
        [XmlAttribute]
        public string CssClass { get; set; }

        [XmlArrayItem(typeof(Page))]
        [XmlArrayItem(typeof(Section))]
        [XmlArrayItem(typeof(Panel))]
        [XmlArrayItem(typeof(Field))]
        public FormElement[] Children { get; set; }
    }
}
