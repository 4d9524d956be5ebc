using System;
using System.Collections.Generic;
using System.IO;

namespace Norrano.IC.Profile
{
    /// <summary>
    /// Keeps a feature's groups of profiles: one file per group, listed in the feature's index.
    /// </summary>
    public class ICFileStream<T>
    {
        private readonly ICAPPTypes m_appSelection;
        private readonly ICDataFormats m_dataFormat;
        private readonly ICFileInfoIndexManagement m_index;

        public ICFileStream(ICAPPTypes appSelection, ICDataFormats dataFormat)
        {
            m_appSelection = appSelection;
            m_dataFormat = dataFormat;
            m_index = ICFileInfoIndexManagement.CreateInstance(appSelection, dataFormat);
        }

        public bool IsSupported
        {
            get { return m_index.IsSupported; }
        }

        public void GetGroup(ref List<ICFileInfoIndex> pGroups)
        {
            pGroups.AddRange(m_index.Read());
        }

        /// <summary>
        /// Writes the group's profiles to a new file, named by the time it is added, and lists the
        /// group in the index.
        /// </summary>
        public bool AddGroup(ICFileInfoIndex newFileInfo, List<T> newConfigs)
        {
            List<ICFileInfoIndex> index = m_index.Read();

            newFileInfo.APPIndex = m_appSelection;
            newFileInfo.FileName = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            while (index.Exists(item => item.FileName == newFileInfo.FileName))
            {
                newFileInfo.FileName += "_";
            }

            string filePath = ICFilePath.ToFilePath(m_appSelection, m_dataFormat, newFileInfo.FileName);
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            ICProfileFile.Write(m_dataFormat, newConfigs, filePath);

            index.Add(newFileInfo);
            m_index.Write(index);

            return true;
        }

        /// <summary>
        /// False when the group's file is missing; a damaged file throws.
        /// </summary>
        public bool ReadProfile(ICFileInfoIndex sourceFileInfo, ref List<T> destinationConfigs)
        {
            string filePath = ICFilePath.ToFilePath(m_appSelection, m_dataFormat, sourceFileInfo.FileName);
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return false;
            }

            destinationConfigs.Clear();
            destinationConfigs.AddRange(ICProfileFile.Read<List<T>>(m_dataFormat, filePath));

            return true;
        }

        /// <summary>
        /// Replaces the index entry of the same file with the given one.
        /// </summary>
        public bool UpdateGroup(ICFileInfoIndex sourceFileInfo)
        {
            List<ICFileInfoIndex> index = m_index.Read();
            int position = index.FindIndex(item => item.FileName == sourceFileInfo.FileName);
            if (position < 0)
            {
                return false;
            }

            index[position] = sourceFileInfo;
            m_index.Write(index);

            return true;
        }

        public void RemoveGroup(ICFileInfoIndex sourceFileInfo)
        {
            List<ICFileInfoIndex> index = m_index.Read();
            if (index.RemoveAll(item => item.FileName == sourceFileInfo.FileName) > 0)
            {
                m_index.Write(index);
            }

            string filePath = ICFilePath.ToFilePath(m_appSelection, m_dataFormat, sourceFileInfo.FileName);
            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }
    }

    /// <summary>
    /// Reads and writes one file in the feature's format.
    /// </summary>
    internal static class ICProfileFile
    {
        public static void Write<TData>(ICDataFormats dataFormat, TData data, string filePath)
        {
            if (dataFormat == ICDataFormats.JSON)
            {
                ICJsonGenerater.SerializeObjectToJSON(data, filePath);
            }
            else
            {
                ICXmlGenerater.SerializeObjectToXML(data, filePath);
            }
        }

        public static TData Read<TData>(ICDataFormats dataFormat, string filePath)
        {
            return dataFormat == ICDataFormats.JSON
                ? ICJsonGenerater.SerializeObjectFromJSON<TData>(filePath)
                : ICXmlGenerater.SerializeObjectFromXML<TData>(filePath);
        }
    }
}
