using System.IO;
using System.Xml.Serialization;

namespace VerticalPlatform.Core.Helpers
{
    /// <summary>
    /// Keeps an object as XML text (System.Xml.Serialization), as module settings hold some of their values.
    /// </summary>
    public class XmlSerializerHelper<T>
    {
        private readonly XmlSerializer _serializer = new XmlSerializer(typeof(T));

        public string Serialize(T value)
        {
            using (StringWriter writer = new StringWriter(System.Globalization.CultureInfo.InvariantCulture))
            {
                _serializer.Serialize(writer, value);
                return writer.ToString();
            }
        }

        public T Deserialize(string xml)
        {
            using (StringReader reader = new StringReader(xml))
            {
                return (T)_serializer.Deserialize(reader);
            }
        }
    }
}
