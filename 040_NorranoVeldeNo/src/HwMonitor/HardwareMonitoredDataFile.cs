using System;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.IO;
using Norrano.VeldeNo.XML;
using Norrano.VeldeNo.DataStructure;

namespace Norrano.VeldeNo.HwMonitor
{
    /// <summary>
    /// The class provides several methods to process hardware monitored data file (contain monitored data for 3 sensor types)
    /// </summary>
    class HardwareMonitoredDataFile : XmlBaseFile
    {
        #region constructor and destructor of the class

        /// <summary>
        /// m_filePath and FilePath come from XmlBaseFile.
        /// </summary>
        public HardwareMonitoredDataFile() { m_filePath = string.Empty; }
        public HardwareMonitoredDataFile(string filePath) { m_filePath = filePath; }
        #endregion

        #region public methods

        /// <summary>
        /// Read hardware monitor data from file and then save to memeory.
        /// </summary>
        /// <param name="pHwMonitoredDatas">The memory contain the monitored data, you should allocated memory before use this function.</param>
        public void Read(ref HardwareMonitoredDataCollection pHwMonitoredDatas)
        {
            if (this.FilePath.Length == 0) throw new FileNotFoundException();
            if (!File.Exists(this.FilePath)) throw new FileNotFoundException();
            // Path checks come before clearing, so a missing file leaves the caller's collection
            // as it was.
            if (pHwMonitoredDatas.Count > 0) pHwMonitoredDatas.Clear();

            try
            {
                XElement xHardwareMonitoredDatas = XElement.Load(this.FilePath);

                HardwareMonitoredData pHwMonitoredData;
                foreach (XElement xElement in xHardwareMonitoredDatas.Elements())
                {
                    pHwMonitoredData = DeSerializer(xElement);
                    pHwMonitoredDatas.Add(pHwMonitoredData);
                }
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Write monitored data to file which kept in memory.
        /// </summary>
        /// <param name="pHwMonitoredDatas">Monitored datas which kept in memory, user should allocate memory before call this function.</param>
        public void Write(ref HardwareMonitoredDataCollection pHwMonitoredDatas)
        {
            if (this.FilePath.Length == 0) throw new FileNotFoundException();
            // An empty collection is rejected rather than written out as an empty file.
            if (pHwMonitoredDatas.Count == 0) throw new ArgumentException();

            try
            {
                XElement HardwareMonitoredDatas = new XElement("HardwareMonitoredDatas");

                XElement xElement;
                foreach (HardwareMonitoredData item in pHwMonitoredDatas)
                {
                    // Element names match the property names so that DeSerializer's XmlSerializer
                    // can read these elements back.
                    xElement = new XElement("HardwareMonitoredData",
                                           new XElement("Type", item.Type),
                                           new XElement("Title", item.Title),
                                           new XElement("Value", item.Value),
                                           new XElement("Unit", item.Unit),
                                           new XElement("DetectionTime", item.DetectionTime),
                                           new XElement("DeviceUUID", item.DeviceUUID),
                                           new XElement("DisplayItem", item.DisplayItem));

                    HardwareMonitoredDatas.Add(xElement);
                }
                // The old file is deleted only after the new one was saved to a temporary file.
                string tempPath = this.FilePath + ".tmp";
                HardwareMonitoredDatas.Save(tempPath);
                if (File.Exists(this.FilePath)) File.Delete(this.FilePath);
                File.Move(tempPath, this.FilePath);


                // The file is marked hidden after each save; the old file is replaced by a new one, so
                // the attribute is set again every time.
                FileAttributes fileAttributes = File.GetAttributes(this.FilePath);
                if ((fileAttributes & FileAttributes.Hidden) != FileAttributes.Hidden)
                    File.SetAttributes(this.FilePath, File.GetAttributes(this.FilePath) | FileAttributes.Hidden);
            }
            catch (Exception) { throw; }
        }

        public void ConvertToXmlFormat(ref HardwareMonitoredDataCollection sourceCollection, out string xmlDataBuffer)
        {
            xmlDataBuffer = string.Empty;
            if (sourceCollection.Count == 0) throw new ArgumentException();

            try
            {
                XElement HardwareMonitoredDatas = new XElement("HardwareMonitoredDatas");

                xmlDataBuffer = string.Empty;
                XElement xElement;
                foreach (HardwareMonitoredData item in sourceCollection)
                {
                    xElement = new XElement("HardwareMonitoredData",
                                           new XElement("Type", item.Type),
                                           new XElement("Title", item.Title),
                                           new XElement("Value", item.Value),
                                           new XElement("Unit", item.Unit),
                                           new XElement("DetectionTime", item.DetectionTime),
                                           new XElement("DeviceUUID", item.DeviceUUID),
                                           new XElement("DisplayItem", item.DisplayItem));
                    HardwareMonitoredDatas.Add(xElement);
                }
                xmlDataBuffer = HardwareMonitoredDatas.ToString();
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Items are appended without clearing the target collection, and malformed XML throws from
        /// Parse.
        /// </summary>
        public void ConvertXmlToCollection(string xmlDataBuffer, ref HardwareMonitoredDataCollection pHwMonitoredDatas)
        {
            XElement xHardwareMonitoredDatas = XElement.Parse(xmlDataBuffer);

            HardwareMonitoredData pHwMonitoredData;
            foreach (XElement xElement in xHardwareMonitoredDatas.Elements())
            {
                pHwMonitoredData = DeSerializer(xElement);
                pHwMonitoredDatas.Add(pHwMonitoredData);
            }
        }
        #endregion

        #region private methods

        private HardwareMonitoredData DeSerializer(XElement element)
        {
            // XmlSerializer expects the root element name HardwareMonitoredData, which matches
            // what Write produces.
            XmlSerializer deSerializer = new XmlSerializer(typeof(HardwareMonitoredData));
            return (HardwareMonitoredData)deSerializer.Deserialize(element.CreateReader());
        }
        #endregion
    }
}
