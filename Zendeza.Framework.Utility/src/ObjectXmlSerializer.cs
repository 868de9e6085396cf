/*
 * Turns an object into an XML string and back with XmlSerializer, building a new serializer for
 * the type on every call.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace Zendeza.Framework.Utility
{
    public static class ObjectXmlSerializer
    {
        public static string ToXml(object value)
        {
            using (var writer = new StringWriter())
            {
                // The serializer is built for the runtime type of value, so a null value throws
                // here.
                new XmlSerializer(value.GetType()).Serialize(writer, value);
                return writer.ToString();
            }
        }

        public static object FromXml(string xml, Type type)
        {
            using (var reader = new StringReader(xml))
            {
                return new XmlSerializer(type).Deserialize(reader);
            }
        }
    }
}
