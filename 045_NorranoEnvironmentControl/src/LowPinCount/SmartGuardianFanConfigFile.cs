using System;
using System.Linq;
using Norrano.Xml;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

namespace Norrano.EnvironmentControl.LowPinCount
{
    /// <summary>
    /// Stores a list of curve points as one root element with a child element per point, written by
    /// hand and read back with XmlSerializer.
    /// </summary>
    class SmartGuardianFanConfigFile : XmlBaseFile
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SmartGuardianFanConfigFile()
        {
            this.FilePath = String.Empty;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="filePath">A file path is full path to read / write a SmartFanConfig.</param>
        public SmartGuardianFanConfigFile(string filePath)
        {
            this.FilePath = filePath;
        }

        /// <summary>
        /// Read a SmartGuardianFanConfig from a config file.
        /// </summary>
        /// <param name="pSmartGuardianFanConfigs">Point to a SmartFanconfig object.</param>
        /// <remarks>
        /// Try..Catch..
        /// The options for file exist and non exist would be handled from special log or default config content.
        /// </remarks>
        public void Read(ref SmartGuardianFanConfigCollection pSmartGuardianFanConfigs)
        {
            if (FilePath.Length == 0)
            {
                // debug: no valid target file path.
                throw new System.IO.FileNotFoundException();
            }

            // The caller's list is only cleared once the file is known to exist, so a missing file
            // leaves the list untouched.
            if (!System.IO.File.Exists(FilePath))
            {
                // debug: no valid config file.
                throw new System.IO.FileNotFoundException();
            }

            // SmartGuardianFanConfig's count must be 0.
            if (pSmartGuardianFanConfigs.Count > 0)
            {
                // Removed all Item.
                pSmartGuardianFanConfigs.Clear();
            }

            try
            {
                XmlReaderSettings readerSettings = new XmlReaderSettings();
                // DTDs are refused and no resolver is set, so the file cannot pull in external
                // entities or outside documents.
                readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                readerSettings.XmlResolver = null;

                XElement rootElement;
                using (XmlReader xmlReader = XmlReader.Create(FilePath, readerSettings))
                {
                    // The whole file is loaded before any item is added. A parse error leaves the
                    // list empty, but a bad child can leave it partly filled.
                    rootElement = XElement.Load(xmlReader);
                }

                // Load & Deserializer Item one by one.
                foreach (XElement element in rootElement.Elements())
                {
                    SmartGuardianFanConfig newItem = DeSerializer(element);
                    pSmartGuardianFanConfigs.Add(newItem);
                }
                
            }
            catch
            {
                throw;
            }

        }

        /// <summary>
        /// Write a SmartGuardianFanConfig to a config file.
        /// </summary>
        /// <param name="pSmartGuardianFanConfigs">Point to a SmartGuardianFanconfig object.</param>
        /// <remarks>
        /// Try..Catch..
        /// <br>
        /// Serialize will generate a file in a hidden attribut. 
        /// If you want to re-write to this file, please remember to clear operational attribut.
        /// </br>
        /// </remarks>
        public void Write(ref SmartGuardianFanConfigCollection pSmartGuardianFanConfigs)
        {
            if (FilePath.Length == 0)
            {
                // debug: no valid target file path.
                throw new System.IO.FileNotFoundException();
            }

            // An empty list is refused before the delete, so the existing file stays when there is
            // nothing to write.
            if (pSmartGuardianFanConfigs.Count == 0)
            {
                // debug: SmartGuardianFanConfig's count is 0.
                throw new System.ArgumentException();
            }

            try
            {
                XElement rootElement = new XElement("SmartGuardianFanConfigs");

                foreach (SmartGuardianFanConfig newItem in pSmartGuardianFanConfigs)
                {
                    // FanSpeed is not written. Items read back get it from the constructor, which
                    // sets 0.
                    XElement newElement = new XElement("SmartGuardianFanConfig",
                                                                      new XElement("TemperatureLimitValueOfFanOff", newItem.TemperatureLimitValueOfFanOff),
                                                                      new XElement("TemperatureLimitValueOfFanStart", newItem.TemperatureLimitValueOfFanStart),
                                                                      new XElement("TemperatureLimitValueOfFanFullSpeed", newItem.TemperatureLimitValueOfFanFullSpeed),
                                                                      new XElement("StartPWM", newItem.StartPWM),
                                                                      new XElement("Slope", newItem.Slope),
                                                                      new XElement("DeltaTemperature", newItem.DeltaTemperature),
                                                                      new XElement("TargetZoneBoundary", newItem.TargetZoneBoundary));

                    rootElement.Add(newElement);
                }

                // The old file is deleted only after the new one was saved to a temporary file.
                string tempPath = FilePath + ".tmp";
                rootElement.Save(tempPath);
                if (System.IO.File.Exists(FilePath))
                {
                    System.IO.File.Delete(FilePath);
                }
                System.IO.File.Move(tempPath, FilePath);

                // Set this file to be hidden file.
                System.IO.FileAttributes attributes = System.IO.File.GetAttributes(FilePath);
                if ((attributes & System.IO.FileAttributes.Hidden) != System.IO.FileAttributes.Hidden)
                {
                    System.IO.File.SetAttributes(FilePath, System.IO.File.GetAttributes(FilePath) | System.IO.FileAttributes.Hidden);
                }

            }
            catch
            {
                throw;
            }
        }

        private SmartGuardianFanConfig DeSerializer(XElement element)
        { 
            // A new serializer is built for every item. The root element of each child must be
            // SmartGuardianFanConfig, the default root name for this type.
            XmlSerializer serializer = new XmlSerializer(typeof(SmartGuardianFanConfig));

            return (SmartGuardianFanConfig)serializer.Deserialize(element.CreateReader());
        } 
    }
}
