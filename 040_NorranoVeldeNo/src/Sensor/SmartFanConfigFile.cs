/*
 * Loads and saves a whole SmartFanConfig through XmlGenerater at FilePath. Read needs an existing
 * file and replaces the caller's reference, while Write stages the XML in a sibling .tmp file,
 * swaps it in for the old file and marks the result hidden.
 */
using Norrano.Xml;
using System;
using System.IO;
using Norrano.VeldeNo.DataStructure;
using Norrano.VeldeNo.XML;

namespace Norrano.VeldeNo.Sensor
{
    class SmartFanConfigFile : XmlBaseFile
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SmartFanConfigFile()
        {
            this.m_filePath = String.Empty;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="filePath">file path</param>
        public SmartFanConfigFile(string filePath)
        {
            this.m_filePath = filePath;
        }

        /// <summary>
        /// The instance passed in is not filled; pFanConfig is replaced by the object the
        /// XmlGenerater call returns, so use the variable after the call.
        /// </summary>
        public void Read(ref SmartFanConfig pFanConfig)
        {
            if (this.FilePath.Length == 0)
                throw new System.IO.FileNotFoundException();

            if (!System.IO.File.Exists(this.FilePath))
                throw new System.IO.FileNotFoundException();

            try
            {
                pFanConfig = XmlGenerater.SerializeObjectFromXML<SmartFanConfig>(FilePath);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public void Write(ref SmartFanConfig pFanConfig)
        {
            if (this.FilePath.Length == 0)
                throw new System.IO.FileNotFoundException();

            try
            {
                // The old file is removed only after the new one was serialized to a temporary file.
                string tempPath = FilePath + ".tmp";
                XmlGenerater.SerializeObjectToXML<SmartFanConfig>(pFanConfig, tempPath);
                if (System.IO.File.Exists(this.FilePath))
                    System.IO.File.Delete(this.FilePath);
                // Deleting first is needed because File.Move throws when the destination already
                // exists.
                System.IO.File.Move(tempPath, FilePath);

                FileAttributes attributes = System.IO.File.GetAttributes(FilePath);

                // The moved-in file does not keep the deleted file's attributes, so Hidden is
                // added again after every write.
                if ((attributes & FileAttributes.Hidden) != FileAttributes.Hidden)
                    System.IO.File.SetAttributes(FilePath, System.IO.File.GetAttributes(FilePath) | FileAttributes.Hidden);
            }
            catch (Exception ex)
            {
                throw;
            }

        }
    }

}
