using System.Xml.Serialization;

namespace VerticalPlatform.UI.Forms.Core
{
    /// <summary>
    /// A part of a form: a page, a section, a panel or a field. The designers' scripts name each part's class in its __type.
    /// </summary>
    [XmlInclude(typeof(Page))]
    [XmlInclude(typeof(Section))]
    [XmlInclude(typeof(Panel))]
    [XmlInclude(typeof(Field))]
    public abstract class FormElement
    {
    }
}
