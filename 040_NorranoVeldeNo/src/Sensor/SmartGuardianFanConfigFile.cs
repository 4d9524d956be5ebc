/*
 * Stores a list of SmartGuardianFanConfig entries as one XML file with one child element per fan.
 * Write builds the tree by hand with LINQ to XML, saves it to a sibling .tmp file, swaps it in and
 * marks it hidden. Read hands each child to XmlSerializer, so Write's element names must match the
 * property names for the round trip to work.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Xml.Serialization;

using Norrano.VeldeNo.DataStructure;
using Norrano.VeldeNo.XML;

namespace Norrano.VeldeNo.Sensor
{
    class SmartGuardianFanConfigFile : XmlBaseFile
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SmartGuardianFanConfigFile()
        {
            this.m_filePath = string.Empty;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="filePath">file path</param>
        public SmartGuardianFanConfigFile(string filePath)
        {
            this.m_filePath = filePath;
        }

        /// <summary>
        /// Read
        /// </summary>
        /// <param name="pSmartGuardianFanConfigs"></param>
        public void  Read(ref SmartGuardianFanConfigCollection pSmartGuardianFanConfigs)
        {
            if (this.FilePath.Length == 0)
                throw new System.IO.FileNotFoundException();

            if (!System.IO.File.Exists(this.FilePath))
                throw new System.IO.FileNotFoundException();

            // Clearing comes after the path checks, so a bad path leaves the caller's entries
            // intact; a parse failure later leaves the collection empty or partly filled.
            if (pSmartGuardianFanConfigs.Count > 0)
                pSmartGuardianFanConfigs.Clear();

            try
            {
                XElement xmlDoc = XElement.Load(this.FilePath);
                // The root element's name is not checked, and each direct child is deserialized in
                // document order, so list indexes follow the order Write saved.
                foreach (XElement nodeOfElement in xmlDoc.Elements())
                {
                    SmartGuardianFanConfig fanConfig = this.DeSerializer(nodeOfElement);
                    pSmartGuardianFanConfigs.Add(fanConfig);
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Write
        /// </summary>
        /// <param name="pSmartGuardianFanConfigs"></param>
        public void Write(ref SmartGuardianFanConfigCollection pSmartGuardianFanConfigs)
        {
            if (this.FilePath.Length == 0)
                throw new System.IO.FileNotFoundException();

            // An empty collection is rejected before anything touches the disk, so this method
            // never writes a root without entries.
            if (pSmartGuardianFanConfigs.Count == 0)
                throw new System.ArgumentException();

            try
            {
                XElement root = new XElement("SmartGuardianFanConfigs");
                foreach (SmartGuardianFanConfig fanConfig in pSmartGuardianFanConfigs)
                {
                    // Byte values are written as decimal text, so StartPWM 128 is stored as the
                    // text 128; the float Slope is formatted by XmlConvert, so 0.5 stays 0.5 under
                    // any culture. FanSpeed is not written, so it reads back as 0.
                    XElement elem = new XElement("SmartGuardianFanConfig"
                    , new XElement("TemperatureLimitValueOfFanOff", fanConfig.TemperatureLimitValueOfFanOff)
                    , new XElement("TemperatureLimitValueOfFanStart", fanConfig.TemperatureLimitValueOfFanStart)
                    , new XElement("TemperatureLimitValueOfFanFullSpeed", fanConfig.TemperatureLimitValueOfFanFullSpeed)                  
                    , new XElement("StartPWM", fanConfig.StartPWM)                    
                    , new XElement("Slope", fanConfig.Slope)
                    , new XElement("DeltaTemperature", fanConfig.DeltaTemperature)
                    , new XElement("TargetZoneBoundary", fanConfig.TargetZoneBoundary));
                    root.Add(elem);
                }
                // The old file is deleted only after the XML was saved to a temporary file.
                string tempPath = this.FilePath + ".tmp";
                root.Save(tempPath);
                if (System.IO.File.Exists(this.FilePath))
                    System.IO.File.Delete(this.FilePath);
                // File.Move throws if the destination exists, which is why the old file is deleted
                // first.
                System.IO.File.Move(tempPath, this.FilePath);

                {
                    // file is hidden?
                    FileAttributes attributes = System.IO.File.GetAttributes(FilePath);

                    // The new file does not inherit the deleted file's attributes, so Hidden is
                    // reapplied after every save.
                    if ((attributes & FileAttributes.Hidden) != FileAttributes.Hidden)
                        System.IO.File.SetAttributes(FilePath, System.IO.File.GetAttributes(FilePath) | FileAttributes.Hidden);
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Deserializer by XmlSerializer
        /// </summary>
        /// <param name="element">the XML element </param>
        /// <returns></returns>
        private SmartGuardianFanConfig DeSerializer(XElement element)
        {
            // XmlSerializer expects the element to be named after the class,
            // SmartGuardianFanConfig, as Write names each child; any other name makes Deserialize
            // throw InvalidOperationException.
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(SmartGuardianFanConfig));
            return (SmartGuardianFanConfig)xmlSerializer.Deserialize(element.CreateReader());
        }
    }
}
