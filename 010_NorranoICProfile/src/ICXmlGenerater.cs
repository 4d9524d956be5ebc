using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace Norrano.IC.Profile
{
    /// <summary>
    /// XmlSerializer helpers; exceptions reach the caller.
    /// </summary>
    public static class ICXmlGenerater
    {
        public static void SerializeObjectToXML<T>(T item, string FilePath)
        {
            XmlSerializer cu = new XmlSerializer(typeof(T));

            // append:false overwrites any existing file.
            using (StreamWriter writer = new StreamWriter(FilePath, false))
            {
                cu.Serialize(writer, item);
                writer.Flush();
            }
        }

        public static T SerializeObjectFromXML<T>(string FilePath)
        {
            XmlSerializer cu = new XmlSerializer(typeof(T));

            // FileShare.ReadWrite allows the read while another handle has the file open for
            // writing. The file is decoded as UTF-8, as SerializeObjectToXML writes it, unless the
            // XML declaration or a byte order mark says otherwise.
            using (FileStream fs = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (StreamReader streamReader = new StreamReader(fs, Encoding.UTF8))
                {
                    return (T)cu.Deserialize(streamReader);
                }
            }
        }
    }
}
