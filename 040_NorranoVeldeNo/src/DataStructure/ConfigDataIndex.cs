/*
 * Parses the number out of a smart-fan config file name. It returns -1 whenever the name does not
 * fit the pattern or the number cannot be parsed.
 */
using System;
using System.IO;

namespace Norrano.VeldeNo.DataStructure
{
    //////////////////////////////////////////////////////////////////////////////////////////
    //for Smart Fan file name : FanConfigXX.xml
    // XX  : number
    //for no index

    public static class ConfigDataIndex
    {
        private const string STR_PREFIX_FAN = "FanConfig";
        private const string STR_POSTFIX_EXTENSION = ".xml";

        public static int GetFanFileIndex(string fileName)
        {
            int index = -1;
            int nameStart = 0;
            int nameLength = 0;
            string strNumber = string.Empty;

            if (fileName.Length == 0)
            {
                return index;
            }

            FileInfo configFile = new FileInfo(fileName);

            // Only the file name is examined, not the directory. The extension test ignores case,
            // but the prefix test below does not.
            if (string.Compare(configFile.Extension, STR_POSTFIX_EXTENSION, true) != 0)
            {
                return index;
            }

            nameStart = configFile.Name.IndexOf(STR_PREFIX_FAN);

            if (nameStart != 0)
            {
                return index;
            }

            // Counts the characters between prefix and extension: for FanConfig12.xml that is 15 -
            // 9 - 4 = 2, giving the substring 12 and index 12.
            nameLength = configFile.Name.Length - STR_PREFIX_FAN.Length - STR_POSTFIX_EXTENSION.Length;

            if (nameLength == 0)
            {
                return index;
            }

            try
            {
                strNumber = configFile.Name.Substring(STR_PREFIX_FAN.Length, nameLength);
                // Non-numeric text, as in FanConfigab.xml, throws FormatException, which is caught
                // and logged to the console, leaving -1. A signed number, as in FanConfig-3.xml,
                // parses to -3.
                index = Convert.ToInt32(strNumber);
            }
            catch (Exception exception)
            {
                Console.WriteLine("Error: {0}", exception.Message);
            }

            return index;
        }

        public static int GetOverclockFileIndex(string fileName)
        {
            int index = 0;

            return index;
        }
    } //end of class ConfigDataIndex
} //end of namespace Norrano.VeldeNo.DataStructure
