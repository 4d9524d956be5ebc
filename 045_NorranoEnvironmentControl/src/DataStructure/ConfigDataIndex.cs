/*
 * Extracts the numeric index from a fan profile file name of the form FanConfig<number>.xml and
 * returns -1 for any name that does not fit that pattern.
 */
using System;
using System.IO;

namespace Norrano.EnvironmentControl.DataStructure
{
    /// <summary>
    /// Extracting fan data profile index.
    /// </summary>
    public static class ConfigDataIndex
    {
        private const string STR_PREFIX_FAN = "FanConfig";
        private const string STR_POSTFIX_EXTENSION = ".xml";

        public static int GetFanFileIndex(string fileName)
        {
            int index = -1;
            int prefixIndex = 0;
            int subStringLength = 0;
            string indexValue = string.Empty;

            // fileName must not be null, because Length is read directly. An empty name returns
            // -1.
            if (fileName.Length == 0)
            {
                return index;
            }

            // Only the file-name part of the path is examined, so a directory prefix is allowed.
            // The extension check ignores case, but the prefix must start the name with exactly
            // this casing.
            FileInfo detail = new FileInfo(fileName);
            if (string.Compare(detail.Extension, STR_POSTFIX_EXTENSION, true) != 0)
            {
                return index;
            }

            prefixIndex = detail.Name.IndexOf(STR_PREFIX_FAN);
            if (prefixIndex != 0)
            {
                return index;
            }

            subStringLength = detail.Name.Length - STR_PREFIX_FAN.Length - STR_POSTFIX_EXTENSION.Length;
            if (subStringLength == 0)
            {
                return index;
            }

            // Example: FanConfig12.xml yields 12. FanConfigA.xml makes Convert.ToInt32 throw,
            // which is written to the console, and the method returns -1. A leading sign is
            // accepted, so FanConfig-3.xml yields -3.
            try
            {
                indexValue = detail.Name.Substring(STR_PREFIX_FAN.Length, subStringLength);
                index = Convert.ToInt32(indexValue);
            }
            catch (Exception exception)
            {
                Console.WriteLine("Error: {0}", exception.Message);
            }

            return index;
        }
    }
}
