/*
 * Converts a MemoryInfoCollection to an XML string and back. ToXml builds a MemoryInfos root with
 * one MemoryInfo child per item, each holding six named elements. ToMemoryInfos parses the text,
 * clears the target collection, and deserializes every child of the root with XmlSerializer.
 */
using System;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Norrano.VeldeNo.Overclock.Memory
{
    public static class MemoryInfoConverter
    {
        public static void ToXml(ref MemoryInfoCollection sourceData, ref string destinationData)
        {
            // Null or empty input returns before destinationData is touched, so the caller's
            // previous string is kept.
            if (sourceData == null)
            {
                return;
            }

            if (sourceData.Count == 0)
            {
                return;
            }

            // The string is reset only once there is data to write. A failure while building the
            // XML therefore leaves it empty.
            destinationData = string.Empty;

            try
            {
                XElement root = new XElement("MemoryInfos");

                foreach (MemoryInfo memoryInfo in sourceData)
                {
                    XElement element = new XElement("MemoryInfo",
                        new XElement("Title", memoryInfo.Title),
                        new XElement("Capacity", memoryInfo.Capacity),
                        new XElement("Date", memoryInfo.Date),
                        new XElement("Manufacture", memoryInfo.Manufacture),
                        new XElement("MaxFrequency", memoryInfo.MaxFrequency),
                        new XElement("Type", memoryInfo.Type)
                    );

                    root.Add(element);
                }

                destinationData = root.ToString();
            }
            catch
            {
                throw;
            }
        }

        public static void ToMemoryInfos(string xmlText, ref MemoryInfoCollection pMemoryInfos)
        {
            // A null xmlText throws NullReferenceException here, before the collection is checked.
            if (xmlText.Length == 0)
            {
                return;
            }

            if (pMemoryInfos == null)
            {
                return;
            }

            // Existing items are cleared before parsing. A parse failure therefore leaves the
            // collection empty rather than holding its old contents.
            if (pMemoryInfos.Count > 0)
            {
                pMemoryInfos.Clear();
            }

            try
            {
                XElement root = XElement.Parse(xmlText);

                var children = root.Elements();

                // Every direct child of the root is deserialized, whatever its element name.
                foreach (XElement element in children)
                {
                    MemoryInfo memoryInfo = DeSerializer(element);
                    pMemoryInfos.Add(memoryInfo);
                }
            }
            catch
            {
                throw;
            }
        }

        private static MemoryInfo DeSerializer(XElement element)
        {
            // A new XmlSerializer is created for each element.
            XmlSerializer serializer = new XmlSerializer(typeof(MemoryInfo));

            return (MemoryInfo)serializer.Deserialize(element.CreateReader());
        }
    }
}
