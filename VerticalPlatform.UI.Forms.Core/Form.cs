using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace VerticalPlatform.UI.Forms.Core
{
    /// <summary>
    /// A form as the designers build it: its parts in order (fields, or pages of panels and fields), kept as XML.
    /// </summary>
    public class Form
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(Form));

        public Form()
        {
            this.Children = new FormElement[0];
        }

        public FormElement[] Children { get; set; }

        /// <summary>
        /// The form as XML.
        /// </summary>
        public string Serialize()
        {
            using (StringWriter writer = new StringWriter())
            {
                Serializer.Serialize(writer, this);
                return writer.ToString();
            }
        }

        /// <summary>
        /// The form that the XML of Serialize describes; none for no text.
        /// </summary>
        public static Form Deserialize(string definition)
        {
            if (string.IsNullOrEmpty(definition))
            {
                return null;
            }

            using (XmlReader reader = XmlReader.Create(new StringReader(definition)))
            {
                return (Form)Serializer.Deserialize(reader);
            }
        }
    }
}
