using System.IO;
using System.Xml.Serialization;

namespace VerticalPlatform.UI.Forms.Core
{
    /// <summary>
    /// A form definition (a lead or registration form): its title and elements, kept as XML (Serialize, Deserialize).
    /// </summary>
    public class Form : FormElement
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(Form));

        [XmlAttribute]
        public string Title { get; set; }

        public static Form Deserialize(string definition)
        {
            using (StringReader reader = new StringReader(definition))
            {
                return (Form)Serializer.Deserialize(reader);
            }
        }

        public string Serialize()
        {
            using (StringWriter writer = new StringWriter())
            {
                Serializer.Serialize(writer, this);
                return writer.ToString();
            }
        }
    }
}
