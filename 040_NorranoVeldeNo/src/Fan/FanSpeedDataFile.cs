using Norrano.Xml;
using System;
using System.Xml.Linq;
using System.IO;
using Norrano.VeldeNo.XML;

namespace Norrano.VeldeNo.Fan
{
    /// <summary>
    /// The class defines fan speed data file in HW monitor module.
    /// </summary>
	internal class FanSpeedDataFile
    {
        #region member variables
        private string     m_filePath = string.Empty;
        #endregion

        #region constructor and destructor of the class

        public FanSpeedDataFile()
        {
            m_filePath = string.Empty;
        }

        public FanSpeedDataFile(string filePath)
        {
            m_filePath = filePath;
        }
        #endregion

        #region properties

        public string FilePath
        {
            get { return m_filePath; }
            set { m_filePath = value; }
        }

        public bool FileExist
        {
            get
            {
                if (FilePath.Length == 0) return false;
                return File.Exists(FilePath);
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Read fan speed datas.
        /// </summary>
        /// <param name="pFanSpeedDatas">The fan speed data kept in file will read to this collection.</param>
        public void Read(ref FanSpeedDataCollection pFanSpeedDatas)
        {
            // Throws FileNotFoundException when the path is empty or the file is missing, before
            // the collection is touched, so the caller's collection keeps its old items in that
            // case.
            if (!FileExist) 
                throw new FileNotFoundException();

            // we need to clear collection first.
            if (pFanSpeedDatas.Count > 0)
                pFanSpeedDatas.Clear();

            try
            {
                // Each child element of the root is deserialized as one FanSpeedData, in file
                // order; the root's own name is not checked.
                XElement FanSpeedDatas = XElement.Load(FilePath);

                foreach (XElement xElement in FanSpeedDatas.Elements())
                {
                    FanSpeedData fanSpeedData = xElement.FromXElement<FanSpeedData>();
                    pFanSpeedDatas.Add(fanSpeedData);
                }
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Write fan speed datas.
        /// </summary>
        /// <param name="pFanSpeedDatas">The fan speed data will write to file.</param>
        public void Write(ref FanSpeedDataCollection pFanSpeedDatas)
        {
            // Only an empty path is rejected here; a path whose directory does not exist fails
            // later at Save.
            if (this.FilePath.Length == 0)
                throw new FileNotFoundException();

            try
            {
                XElement FanSpeedElements = new XElement("FanSpeedDatas");
                foreach (FanSpeedData fanSpeedData in pFanSpeedDatas)
                {
                    XElement xElement = fanSpeedData.ToXElement<FanSpeedData>();
                    FanSpeedElements.Add(xElement);
                }
                // The old file is replaced only after the new content was saved, so an exception
                // during serialization or Save leaves it in place.
                string tempPath = FilePath + ".tmp";
                FanSpeedElements.Save(tempPath);
                if (File.Exists(FilePath))
                    File.Delete(FilePath);
                File.Move(tempPath, FilePath);
            }
            catch (Exception) { throw; }
        }

        public void Delete()
        {
            // Deleting is a no-op for an empty path or a missing file, so it can be called
            // repeatedly.
            if (FilePath.Length == 0) return;
            if (!File.Exists(FilePath)) return;
            File.Delete(FilePath);
        }
        #endregion
    }
}
