using System;
using System.Linq;
using Norrano.Xml;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

namespace Norrano.EnvironmentControl.LowPinCount
{
    /// <summary>
    /// Stores one SmartFanConfig as an XML file that is marked hidden after each write.
    /// </summary>
    class SmartFanConfigFile : XmlBaseFile
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SmartFanConfigFile()
        {
            this.FilePath = String.Empty;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="filePath">A file path is full path to read / write a SmartFanConfig.</param>
        public SmartFanConfigFile(string filePath)
        {
            this.FilePath = filePath;
        }

        /// <summary>
        /// Read a SmartFanConfig from a config file.
        /// </summary>
        /// <param name="pFanConfig">Point to a SmartFanconfig object.</param>
        /// <remarks>
        /// Try..Catch..
        /// The options for file exist and non exist would be handled from special log or default config content.
        /// </remarks>
        public void Read(ref SmartFanConfig pFanConfig)
        {
            // An empty path gives FileNotFoundException, the same as a missing file, so callers
            // cannot tell the two apart.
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
                // pFanConfig is replaced with a new object, not filled in, so other references to
                // the old object keep the old values.
                pFanConfig = XmlGenerater.SerializeObjectFromXML<SmartFanConfig>(FilePath);
            }
            catch
            {
                throw;
            }

        }

        /// <summary>
        /// Write a SmartFanConfig to a config file.
        /// </summary>
        /// <param name="pFanConfig">Point to a SmartFanconfig object.</param>
        /// <remarks>
        /// Try..Catch..
        /// <br>
        /// Serialize will generate a file in a hidden attribut. 
        /// If you want to re-write to this file, please remember to clear operational attribut.
        /// </br>
        /// </remarks>
        public void Write(ref SmartFanConfig pFanConfig)
        {
            if (FilePath.Length == 0)
            {
                // debug: no valid target file path.
                throw new System.IO.FileNotFoundException();
            }

            try
            {
                // The old file is deleted only after the new config was serialized to a temporary
                // file. If serialization fails, the old config stays on disk.
                string tempPath = FilePath + ".tmp";
                XmlGenerater.SerializeObjectToXML<SmartFanConfig>(pFanConfig, tempPath);
                if (System.IO.File.Exists(FilePath))
                {
                    System.IO.File.Delete(FilePath);
                }
                System.IO.File.Move(tempPath, FilePath);

                // Set this file to be hidden file.
                System.IO.FileAttributes attributes = System.IO.File.GetAttributes(FilePath);
                // Hidden is only added, so other attributes already set on the new file are kept.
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
