/*
 * Extracts the number from file names of the form FanConfig<number>.xml and returns -1 for
 * anything else. The extension is matched ignoring case, and the prefix must start the name. The
 * characters between prefix and extension are parsed as an integer. A parse failure is written to
 * the console and also yields -1.
 */
using System;
using System.IO;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    public static class FileNameIndexParser
    {
        #region Constants
        private const string STR_PREFIX_FAN = "FanConfig";
        private const string STR_POSTFIX_EXTENSION = ".xml";
        #endregion

        public static int GetFanFileIndex(string fileName)
        {
            int fileIndex = -1;
            int findIndex = 0;
            int startIndex = 0;
            string numStr = string.Empty;

            if (fileName.Length == 0)
            {
                return fileIndex;
            }

            FileInfo file = new FileInfo(fileName);
            
            if ((string.Compare(file.Extension, STR_POSTFIX_EXTENSION, true)) != 0)
            {
                return fileIndex;
            }

            findIndex = file.Name.IndexOf(STR_PREFIX_FAN);

            if (findIndex != 0)
            {
                return fileIndex;
            }

            // Length of the number part. For FanConfig12.xml this is 15 - 9 - 4 = 2, and
            // Substring(9, 2) then gives "12".
            startIndex = (file.Name.Length - STR_PREFIX_FAN.Length - STR_POSTFIX_EXTENSION.Length);

            if (startIndex == 0)
            {
                return fileIndex;
            }

            try
            { 
                numStr = file.Name.Substring(STR_PREFIX_FAN.Length, startIndex);
                fileIndex = Convert.ToInt32(numStr);
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: {0}", e.Message);
            }

            return fileIndex;
        }
    }
}
