/*
 * Extension helpers that serialize objects to XML and back with XmlSerializer, either as an
 * XElement through a UTF-8 memory buffer or as a string.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Norrano.EasyFunctions.XML
{
    internal static class XmlGenerater
    {
        /// <summary>
        /// Serializes as T, not the runtime type; if obj is not a T the serializer throws
        /// InvalidOperationException.
        /// </summary>
        public static XElement ToXElement<T>(this object obj)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (TextWriter streamWriter = new StreamWriter(memoryStream))
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                    xmlSerializer.Serialize(streamWriter, obj);
                    // Flush before ToArray, or buffered text is missing and Parse gets incomplete
                    // XML.
                    streamWriter.Flush();
                    return XElement.Parse(Encoding.UTF8.GetString(memoryStream.ToArray()));
                }
            }
        }

        /// <summary>
        /// The element's name must match what XmlSerializer expects for T, else Deserialize throws.
        /// </summary>
        public static T FromXElement<T>(this XElement xElement)
        {
            using (var memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(xElement.ToString())))
            {
                var xmlSerializer = new XmlSerializer(typeof(T));
                return (T)xmlSerializer.Deserialize(memoryStream);
            }
        }

        public static string XmlSerializeToString(this object objectInstance)
        {
            // Uses the runtime type, so a null instance throws at GetType.
            XmlSerializer xmlSerializer = new XmlSerializer(objectInstance.GetType());
            StringBuilder stringBuilder = new StringBuilder();

            // StringWriter reports UTF-16, so the XML declaration in the result says utf-16.
            using (var stringWriter = new StringWriter(stringBuilder))
            {
                xmlSerializer.Serialize(stringWriter, objectInstance);
            }

            return stringBuilder.ToString();
        }

        public static T XmlDeserializeFromString<T>(string objectData)
        {
            return (T)XmlDeserializeFromString(objectData, typeof(T));
        }

        public static object XmlDeserializeFromString(string objectData, Type type)
        {
            var serializer = new XmlSerializer(type);
            object result;

            using (var reader = new StringReader(objectData))
            {
                result = serializer.Deserialize(reader);
            }

            return result;
        }
    }
}
