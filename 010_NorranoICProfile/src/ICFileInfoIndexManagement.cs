using System.Collections.Generic;
using System.IO;

namespace Norrano.IC.Profile
{
    /// <summary>
    /// Reads and writes the index file ("index") that lists a feature's groups.
    /// </summary>
    public class ICFileInfoIndexManagement
    {
        private const string TXT_FILE_NAME_INDEX = "index";

        private ICFileInfoIndexManagement(ICAPPTypes appSelection, ICDataFormats dataFormat)
        {
            DataAccessInfo = new ICDataAccessInfo
            {
                APPIndex = appSelection,
                DataFormat = dataFormat,
                FilePath = ICFilePath.ToFilePath(appSelection, dataFormat, TXT_FILE_NAME_INDEX),
            };
        }

        public static ICFileInfoIndexManagement CreateInstance(ICAPPTypes appSelection, ICDataFormats dataFormat)
        {
            return new ICFileInfoIndexManagement(appSelection, dataFormat);
        }

        public ICDataAccessInfo DataAccessInfo { get; private set; }

        public bool IsSupported
        {
            get { return !string.IsNullOrEmpty(DataAccessInfo.FilePath); }
        }

        /// <summary>
        /// A missing index is an empty one; a damaged one throws.
        /// </summary>
        public List<ICFileInfoIndex> Read()
        {
            if (!IsSupported || !File.Exists(DataAccessInfo.FilePath))
            {
                return new List<ICFileInfoIndex>();
            }

            return ICProfileFile.Read<List<ICFileInfoIndex>>(DataAccessInfo.DataFormat, DataAccessInfo.FilePath);
        }

        public void Write(List<ICFileInfoIndex> index)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(DataAccessInfo.FilePath));
            ICProfileFile.Write(DataAccessInfo.DataFormat, index, DataAccessInfo.FilePath);
        }
    }
}
