using System;
using System.Xml.Serialization;
using System.IO;

using Norrano.VeldeNo.DataStructure;

namespace Norrano.VeldeNo.Sensor
{
    /// <summary>
    /// Stores a SmartGuardianFanConfig as an XML file at the path in m_filePath, and leaves that
    /// file hidden after each write.
    /// </summary>
    class SmartGuardianFanConfigFileEx : XmlBaseFile 
    {
        #region Constructors

        public SmartGuardianFanConfigFileEx()
        {
            m_filePath = string.Empty;
        }

        public SmartGuardianFanConfigFileEx(string filePath)
        {
            m_filePath = filePath;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Read data from smart guardian fan config file.
        /// </summary>
        public void Read(ref SmartGuardianFanConfig pSmartGuardianFanConfig)
        {
            // An empty path fails the same way as a missing file, so callers get
            // FileNotFoundException for both.
            if (FilePath.Length == 0)
            {
                throw new FileNotFoundException();
            }

            if (System.IO.File.Exists(FilePath) == false)
            {
                throw new FileNotFoundException();
            }

            //read data from smart guardian fan config file.
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(SmartGuardianFanConfig));

                using (FileStream fileStream = new FileStream(FilePath, FileMode.Open))
                {
                    // The caller's reference is replaced by a new object; if deserializing throws, it
                    // keeps its old value.
                    pSmartGuardianFanConfig = (SmartGuardianFanConfig)serializer.Deserialize(fileStream);
                    fileStream.Close();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Write data to smart guardian fan config file.
        /// </summary>
        public void Write(ref SmartGuardianFanConfig pSmartGuardianFanConfig)
        {
            if (FilePath.Length == 0)
            {
                throw new FileNotFoundException();
            }

            //write smart guardian fan config file.
            try
            {
                // StreamWriter throws UnauthorizedAccessException when creating over a hidden file, so
                // the new content goes to a temporary file and the old file is deleted only after
                // serializing succeeded.
                string tempPath = FilePath + ".tmp";
                XmlSerializer serializer = new XmlSerializer(typeof(SmartGuardianFanConfig));
                System.IO.TextWriter w = new System.IO.StreamWriter(tempPath);
                serializer.Serialize(w, pSmartGuardianFanConfig);
                w.Close();
                if (File.Exists(FilePath)==true)
                {
                    File.Delete(FilePath);
                }
                File.Move(tempPath, FilePath);

                // Set file attributes - Add "Hidden" attribute to the file.
                FileAttributes attrs = File.GetAttributes(FilePath);
                if ((attrs & FileAttributes.Hidden) != FileAttributes.Hidden)
                {
                    File.SetAttributes(FilePath, File.GetAttributes(FilePath) | FileAttributes.Hidden);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
    }
}
