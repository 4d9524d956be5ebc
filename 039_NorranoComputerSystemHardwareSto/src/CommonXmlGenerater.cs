using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace Norrano.ComputerSystemHardware.Storage
{
    //see http://stackoverflow.com/questions/219917/object-serialization-deserialization-using-xmlserializer
    public static class CommonXmlGenerater
    {
        /// <summary>
        /// Serializes an object.
        /// </summary>
        /// <typeparam name="T">Type of the object to serialize.</typeparam>
        /// <param name="item">Instance of the object to serialize.</param>
        /// <param name="FilePath">Location of the file to create.</param>
        public static void SerializeObjectToXML<T>(T item,string FilePath)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            // The writer is disposed even when serialization throws, so the file handle is
            // released.
            using (StreamWriter streamWriter = new StreamWriter(FilePath, false))
            {
                xmlSerializer.Serialize(streamWriter, item);
                streamWriter.Flush();
            }
        }
        /// <summary>
        /// Deserializes an object.
        /// </summary>
        /// <typeparam name="T">Type of the object to deserialize.</typeparam>
        /// <param name="FilePath">Location of the file to read from.</param>
        /// <returns>The deserialized object.</returns>
        public static T SerializeObjectFromXML<T>(string FilePath)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            // FileShare.ReadWrite lets the settings be read while another process still has the
            // file open for writing.
            using (FileStream fileStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // Reads as UTF-8 unless the file begins with a byte-order
                // mark.
                using (StreamReader streamReader = new StreamReader(fileStream, System.Text.Encoding.UTF8))
                {
                    return (T)xmlSerializer.Deserialize(streamReader);
                }
            }
        }
    }
}
