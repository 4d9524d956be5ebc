using System;
using System.IO;

namespace Norrano.IC.Profile
{
    /// <summary>
    /// The folder of each feature's files: [CommonApplicationData]\Norrano\IC\[feature].
    /// </summary>
    public static class ICFilePath
    {
        public static string ToDirectoryPath(ICAPPTypes appSelection, bool bCreateIfMissing)
        {
            if (appSelection == ICAPPTypes.None || !Enum.IsDefined(typeof(ICAPPTypes), appSelection))
            {
                return string.Empty;
            }

            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                       "Norrano", "IC", appSelection.ToString());
            if (bCreateIfMissing && !Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return path;
        }

        public static string ToFilePath(ICAPPTypes appSelection, ICDataFormats dataFormat, string fileName)
        {
            string folder = ToDirectoryPath(appSelection, false);
            if (string.IsNullOrEmpty(folder) || string.IsNullOrWhiteSpace(fileName))
            {
                return string.Empty;
            }

            switch (dataFormat)
            {
                case ICDataFormats.XML:
                    return Path.Combine(folder, fileName + ".xml");
                case ICDataFormats.JSON:
                    return Path.Combine(folder, fileName + ".json");
                default:
                    return string.Empty;
            }
        }
    }
}
