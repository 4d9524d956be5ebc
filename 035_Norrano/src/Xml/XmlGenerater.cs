using System.IO;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Norrano.Xml
{
    /// <summary>
    /// 提供 XML 資料序列化/反序列化工具類別。
    /// </summary>
    public static class XmlGenerater
    {
        #region [ Methodss ]
        #region [ XML 檔案版本  ]
        /// <summary>
        /// 取得該物件的 XML 文件物件。
        /// </summary>
        /// <typeparam name="T">Serializable 型別。</typeparam>
        /// <param name="obj">指定物件。</param>
        /// <returns>XML 文件物件 (XElement)。</returns>
        public static XElement ToXElement<T>(this object obj)
        {
            using (var memoryStream = new MemoryStream())
            {
                using (TextWriter streamWriter = new StreamWriter(memoryStream))
                {
                    // Serializes as T, not as the runtime type of obj, so obj must be assignable
                    // to T.
                    var xmlSerializer = new XmlSerializer(typeof(T));
                    xmlSerializer.Serialize(streamWriter, obj);
                    // StreamWriter writes UTF-8 with a byte order mark, and the buffer is read
                    // before the writer is flushed, so the parsed text may be incomplete or start
                    // with that mark.
                    return XElement.Parse(Encoding.UTF8.GetString(memoryStream.ToArray()));
                }
            }
        }

        /// <summary>
        /// 將該 XML 文件物件反序列化為泛型資料類別物件。
        /// </summary>
        /// <typeparam name="T">Serializable 類別。</typeparam>
        /// <param name="xElement">XML 文件物件。</param>
        /// <returns>反序列化泛型資料類別物件。</returns>
        public static T FromXElement<T>(this XElement xElement)
        {
            // The bytes are re-encoded as UTF-8 to match the encoding that ToXElement produces.
            using (var memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(xElement.ToString())))
            {
                var xmlSerializer = new XmlSerializer(typeof(T));
                return (T) xmlSerializer.Deserialize(memoryStream);
            }
        }
        #endregion

        #region [ XML 文字版本 ]
        /// <summary>
        /// 將泛型資料類別序列化為 XML 文件字串。
        /// </summary>
        /// <typeparam name="T">Serializable 類別。</typeparam>
        /// <param name="input">待序列化之物件。</param>
        /// <returns>XML 文本。</returns>
        public static string ToXmlString<T>(this T input)
        {
            using (var writer = new StringWriter())
            {
                input.ToXml(writer);
                return (writer.ToString());
            }
        }

        /// <summary>
        /// 將泛型資料類別序列化為 XML 文件串流內容。
        /// </summary>
        /// <typeparam name="T">Serializable 類別。</typeparam>
        /// <param name="objectToSerialize">待序列化之物件。</param>
        /// <param name="stream">資料載具 (Data Carrier)。</param>
        public static void ToXml<T>(this T objectToSerialize, Stream stream)
        {
            new XmlSerializer(typeof(T)).Serialize(stream, objectToSerialize);
        }

        /// <summary>
        /// 將泛型資料類別序列化為 XML 文件串流內容。
        /// </summary>
        /// <typeparam name="T">Serializable 類別。</typeparam>
        /// <param name="objectToSerialize">待序列化之物件。</param>
        /// <param name="writer">資料載具 (Data Carrier)。</param>
        /// <remarks>
        /// 內部會使用資料載具參數，回傳 writer.ToString() 作為字串長度最終值。
        /// using(var writer = new StringWriter())
        /// </remarks>
        public static void ToXml<T>(this T objectToSerialize, StringWriter writer)
        {
            // The XML declaration states UTF-16 because StringWriter reports that encoding.
            new XmlSerializer(typeof(T)).Serialize(writer, objectToSerialize);
        }

        /// <summary>
        /// 將泛型資料類別序列化內容寫入 XML 文件參數內。
        /// </summary>
        /// <typeparam name="T">Serializable 類別。</typeparam>
        /// <param name="item">待序列化之物件。</param>
        /// <param name="FilePath">資料載具 (Data Carrier)。</param>
        public static void SerializeObjectToXML<T>(T item, string FilePath)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            // The false argument truncates any existing file instead of appending to it.
            using (StreamWriter writer = new StreamWriter(FilePath, false))
            {
                serializer.Serialize(writer, item);
            }
        }

        /// <summary>
        /// 將泛型資料類別寫入 XML 文件內容進行反序列化作業。
        /// </summary>
        /// <typeparam name="T">Serializable 類別。</typeparam>
        /// <param name="FilePath">資料載具 (Data Carrier)。</param>
        /// <returns>反序列化之物件。</returns>
        public static T SerializeObjectFromXML<T>(string FilePath)
        {
            XmlSerializer deserializer = new XmlSerializer(typeof(T));
            using (StreamReader reader = new StreamReader(FilePath))
            {
                return ((T) deserializer.Deserialize(reader));
            }
        }
        #endregion

        #region [ 資料類別序列化 ]
        /// <summary>
        /// 將該資料類別序列化為字串。
        /// </summary>
        /// <param name="objectInstance">XML 之 Serializable 類別實體。</param>
        /// <returns>序列化字串結果。</returns>
        public static string XmlSerializeToString(this object objectInstance)
        {
            // Uses the runtime type of the instance, so a null instance throws before any output
            // is written.
            XmlSerializer serializer = new XmlSerializer(objectInstance.GetType());
            StringBuilder builder = new StringBuilder();

            using(TextWriter writer = new StringWriter(builder))
            {
                serializer.Serialize(writer, objectInstance);
            }

            return (builder.ToString());
        }
        #endregion

        #region [ XML 文字反序列化 ]
        /// <summary>
        /// 將 XML 文件序列化內容反序列化為資料類別物件。
        /// </summary>
        /// <typeparam name="T">XML 之 Serializable 類別型別。</typeparam>
        /// <param name="objectData">XML 字串內容。</param>
        /// <returns>XML Serializable 類別內容。</returns>
        public static T XmlDeserializeFromString<T>(this string objectData)
        {
            return ((T)XmlDeserializeFromString(objectData, typeof(T)));
        }

        /// <summary>
        /// 將 XML 文件序列化內容反序列化為資料類別物件。
        /// </summary>
        /// <param name="objectData">XML 字串內容。</param>
        /// <param name="type">XML Serializable 類別型態。</param>
        /// <returns>XML Serializable 類別實體。</returns>
        public static object XmlDeserializeFromString(this string objectData, System.Type type)
        {
            // A new XmlSerializer is created on every call; only type-based constructors like this
            // one are cached by the framework.
            var serializer = new XmlSerializer(type);
            object result;

            using(TextReader reader = new StringReader(objectData))
            {
                result = serializer.Deserialize(reader);
            }

            return (result);
        }
        #endregion
        #endregion

    }
}
