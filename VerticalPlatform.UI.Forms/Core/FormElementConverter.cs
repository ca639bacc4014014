using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web.Script.Serialization;

namespace VerticalPlatform.UI.Forms.Core
{
    /// <summary>
    /// Reads and writes a form and its parts as JSON for the designers' scripts, each with its class in "__type" (Form, Page,
    /// Section, Panel, Field), as ASP.NET's script services do for the types that a service names with GenerateScriptType; Mono's read no
    /// "__type" but use the converters that Web.config names (system.web.extensions jsonSerialization).
    /// </summary>
    public class FormElementConverter : JavaScriptConverter
    {
        /// <summary>
        /// Each part is written with its class's full name under this key. On reading, either the
        /// full name or the short name is accepted.
        /// </summary>
        private const string TypeKey = "__type";

        private static readonly Type[] PartTypes = { typeof(Form), typeof(Page), typeof(Section), typeof(Panel), typeof(Field) };

        public override IEnumerable<Type> SupportedTypes
        {
            get { return new[] { typeof(FormElement) }.Concat(PartTypes).ToArray(); }
        }

        public override object Deserialize(IDictionary<string, object> dictionary, Type type, JavaScriptSerializer serializer)
        {
            object typeName;
            // Only the five part classes can be named in "__type". Without the key, the type the
            // serializer asked for is built instead, and an abstract one is refused below.
            Type partType = dictionary.TryGetValue(TypeKey, out typeName)
                ? PartTypes.FirstOrDefault(t => t.FullName == typeName as string || t.Name == typeName as string)
                : type;
            if (partType == null || partType.IsAbstract)
            {
                throw new InvalidOperationException("A part of a form names no class of a form's parts in " + TypeKey + ".");
            }

            object part = Activator.CreateInstance(partType);
            // Only writable properties present in the JSON are set; the rest keep the values the
            // parameterless constructor gives. Each value goes through the serializer, so nested
            // parts come back through this converter too.
            foreach (PropertyInfo property in partType.GetProperties().Where(p => p.CanWrite && dictionary.ContainsKey(p.Name)))
            {
                property.SetValue(part, serializer.ConvertToType(dictionary[property.Name], property.PropertyType), null);
            }

            return part;
        }

        public override IDictionary<string, object> Serialize(object obj, JavaScriptSerializer serializer)
        {
            Dictionary<string, object> values = new Dictionary<string, object> { { TypeKey, obj.GetType().FullName } };
            foreach (PropertyInfo property in obj.GetType().GetProperties().Where(p => p.CanRead))
            {
                values[property.Name] = property.GetValue(obj, null);
            }

            return values;
        }
    }
}
