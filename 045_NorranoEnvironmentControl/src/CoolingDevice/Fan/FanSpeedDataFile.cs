/*
 * Loads and saves a FanSpeedDataCollection as an XML file whose root holds one child element per
 * FanSpeedData, converting each through XmlGenerater. The file path is the only state. FileExist,
 * Read, Write and Delete all read it, and an empty path counts as no file.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using Norrano.Xml;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
    class FanSpeedDataFile
    {
        private string m_filePath = string.Empty;

        /// <summary>
        /// Without a path, FileExist stays false, and Read and Write throw until FilePath is set.
        /// </summary>
        public FanSpeedDataFile()
        {
            m_filePath = string.Empty;
        }

        public FanSpeedDataFile(string filePath)
        {
            m_filePath = filePath;
        }


        public string FilePath
        {
            get
            {
                return m_filePath;
            }
            set
            {
                m_filePath = value;
            }
        }

        public Boolean FileExist
        {
            get
            {
                if (FilePath.Length == 0)
                {
                    return false;
                }

                return File.Exists(FilePath);
            }
        }

        #region Operation
        /// <summary>
        /// Throws FileNotFoundException before touching the collection when the file is missing.
        /// Otherwise the collection is cleared first, so a parse failure part-way leaves it holding
        /// only the elements read so far, and the exception propagates.
        /// </summary>
        public void Read(ref FanSpeedDataCollection pFanSpeedDatas)
        {
            if (!FileExist)
            {
                throw new FileNotFoundException();
            }

            if (pFanSpeedDatas.Count > 0)
            {
                pFanSpeedDatas.Clear();
            }

            try
            {
                XmlReaderSettings readerSettings = new XmlReaderSettings();
                // DTDs are rejected and no resolver is set, so the reader never fetches external
                // entities.
                readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                readerSettings.XmlResolver = null;

                using (XmlReader reader = XmlReader.Create(FilePath, readerSettings))
                {
                    XElement rootFanSpeedData = XElement.Load(reader);
                    FanSpeedData tmpFanSpeedData;

                    // Only the root's direct children are read, so a root with no children yields
                    // an empty collection.
                    foreach(XElement element in rootFanSpeedData.Elements())
                    {
                        tmpFanSpeedData = XmlGenerater.FromXElement<FanSpeedData>(element);
                        pFanSpeedDatas.Add(tmpFanSpeedData);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The new contents are saved to a temporary file first, and the existing file is replaced
        /// only after that save succeeded.
        /// </summary>
        public void Write(ref FanSpeedDataCollection pFanSpeedDatas)
        {
            if (FilePath.Length == 0)
            {
                throw new FileNotFoundException();
            }

            try
            {
                XElement rootFanSpeedData = new XElement("FanSpeedDatas");
                XElement elment;

                foreach (FanSpeedData fanSpeedData in pFanSpeedDatas)
                {
                    elment = XmlGenerater.ToXElement<FanSpeedData>(fanSpeedData);
                    rootFanSpeedData.Add(elment);
                }

                // XElement.Save overwrites any .tmp file left behind by an earlier run.
                string tempPath = FilePath + ".tmp";
                rootFanSpeedData.Save(tempPath);

                if (File.Exists(FilePath))
                {
                    File.Delete(FilePath);
                }

                File.Move(tempPath, FilePath);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Does nothing when the path is empty or the file is absent, so a second call just
        /// returns.
        /// </summary>
        public void Delete()
        { 
            if(FilePath.Length == 0)
            {
                return;
            }

            if(!File.Exists(FilePath))
            {
                return;
            }

            File.Delete(FilePath);
        }

        #endregion
    }
}
