using System;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Norrano.EnvironmentControl.Common.Mainboard
{
    /// <summary>
    /// A MemoryInfoCollection to and from an XML text with a "MemoryInfos" root and one "MemoryInfo"
    /// child per module (045's SystemInfoWinRegistry caches it so); as 040's converter for its own
    /// types, with this MemoryInfo's part and serial numbers.
    /// </summary>
    public static class MemoryInfoConverter
    {
        /// <summary>
        /// A null or empty collection leaves destinationData as it was.
        /// </summary>
        public static void ToXml(ref MemoryInfoCollection sourceData, ref string destinationData)
        {
            if (sourceData == null || sourceData.Count == 0)
            {
                return;
            }

            destinationData = string.Empty;

            XElement root = new XElement("MemoryInfos");
            foreach (MemoryInfo memoryInfo in sourceData)
            {
                // The element names are MemoryInfo's members, as ToMemoryInfos reads them back.
                root.Add(new XElement("MemoryInfo",
                    new XElement("Title", memoryInfo.Title),
                    new XElement("Capacity", memoryInfo.Capacity),
                    new XElement("Date", memoryInfo.Date),
                    new XElement("Manufacture", memoryInfo.Manufacture),
                    new XElement("MaxFrequency", memoryInfo.MaxFrequency),
                    new XElement("Type", memoryInfo.Type),
                    new XElement("PartNumber", memoryInfo.PartNumber),
                    new XElement("SerialNumber", memoryInfo.SerialNumber)));
            }

            destinationData = root.ToString();
        }

        /// <summary>
        /// An empty text or a null collection leaves the collection as it was; otherwise it is
        /// emptied and refilled with one entry per child of the root.
        /// </summary>
        public static void ToMemoryInfos(string xmlText, ref MemoryInfoCollection pMemoryInfos)
        {
            if (xmlText.Length == 0 || pMemoryInfos == null)
            {
                return;
            }

            if (pMemoryInfos.Count > 0)
            {
                pMemoryInfos.Clear();
            }

            XmlSerializer serializer = new XmlSerializer(typeof(MemoryInfo));
            foreach (XElement element in XElement.Parse(xmlText).Elements())
            {
                pMemoryInfos.Add((MemoryInfo)serializer.Deserialize(element.CreateReader()));
            }
        }
    }
}
