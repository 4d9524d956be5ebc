using System;
using System.Linq;
using Norrano.Xml;
using System.Xml.Serialization;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

namespace Norrano.EnvironmentControl.LowPinCount
{
    /// <summary>
    /// Stores a single curve point through XmlSerializer, including FanSpeed, unlike the list file.
    /// </summary>
    class SmartGuardianFanConfigFileEx : XmlBaseFile
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SmartGuardianFanConfigFileEx()
        {
            this.FilePath = String.Empty;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="filePath">A file path is full path to read / write a SmartFanConfig.</param>
        public SmartGuardianFanConfigFileEx(string filePath)
        {
            this.FilePath = filePath;
        }

        /// <summary>
        /// Read a SmartGuardianFanConfig from a config file.
        /// </summary>
        /// <param name="pSmartGuardianFanConfig">Point to a SmartFanconfig object.</param>
        /// <remarks>
        /// Try..Catch..
        /// The options for file exist and non exist would be handled from special log or default config content.
        /// </remarks>
        public void Read(ref SmartGuardianFanConfig pSmartGuardianFanConfig)
        {
            if (FilePath.Length == 0)
            {
                // debug: no valid target file path.
                throw new System.IO.FileNotFoundException();
            }

            if (!System.IO.File.Exists(FilePath))
            {
                // debug: no valid config file.
                throw new System.IO.FileNotFoundException();
            }

            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(SmartGuardianFanConfig));
                // The stream is closed also when Deserialize throws.
                using (System.IO.Stream reader = new System.IO.FileStream(FilePath, System.IO.FileMode.Open))
                {
                    pSmartGuardianFanConfig = (SmartGuardianFanConfig)xmlSerializer.Deserialize(reader);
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
        /// <param name="pSmartGuardianFanConfig">Point to a SmartFanconfig object.</param>
        /// <remarks>
        /// Try..Catch..
        /// <br>
        /// Serialize will generate a file in a hidden attribut. 
        /// If you want to re-write to this file, please remember to clear operational attribut.
        /// </br>
        /// </remarks>
        public void Write(ref SmartGuardianFanConfig pSmartGuardianFanConfig)
        {
            if (FilePath.Length == 0)
            {
                // debug: no valid target file path.
                throw new System.IO.FileNotFoundException();
            }

            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(SmartGuardianFanConfig));
                // If Serialize throws, the writer is not closed and the partly written file stays
                // locked.
                // The old file is deleted only after the new one was written to a temporary file.
                string tempPath = FilePath + ".tmp";
                System.IO.TextWriter writer = new System.IO.StreamWriter(tempPath);
                xmlSerializer.Serialize(writer, pSmartGuardianFanConfig);
                writer.Close();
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
    }
}
