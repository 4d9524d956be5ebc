/*
 * Gets the number from a fan config file name of the form FanConfig<n>.xml, ignoring case in the
 * prefix and extension, and returns -1 for any name that does not fit or whose middle part is not
 * an integer.
 */
using System;
using System.Globalization;
using System.IO;

namespace Norrano.SIV.Profile.CoolingDevice.Fan.Depositary
{
	public static class FileNameIndexParser
	{
		private const string STR_PREFIX_FAN	= "FanConfig";
		private const string STR_POSTFIX_EXTENSION = ".xml";

		#region Public Method
		public static int GetFanFileIndex(string fileName)
		{
			int nReturn = -1;
			int nFileIndexLength = 0;

			if (string.IsNullOrEmpty(fileName) || string.IsNullOrWhiteSpace(fileName))
			{
				return nReturn;
			}

			FileInfo fileInfo = new FileInfo(fileName);
			if (string.Compare(fileInfo.Extension, STR_POSTFIX_EXTENSION, true, CultureInfo.InvariantCulture) != 0)
			{
				return nReturn;
			}

			if (fileInfo.Name.IndexOf(STR_PREFIX_FAN, StringComparison.InvariantCultureIgnoreCase) != 0)
			{
				return nReturn;
			}

			// Length of the part between prefix and extension; for FanConfig12.xml it is 15 - 9 -
			// 4 = 2, and Substring(9, 2) gives "12", so the result is 12.
			nFileIndexLength = fileInfo.Name.Length - STR_PREFIX_FAN.Length - STR_POSTFIX_EXTENSION.Length;
			if (nFileIndexLength == 0)
			{
				return nReturn;
			}

			try
			{
				nReturn = Convert.ToInt32(fileInfo.Name.Substring(STR_PREFIX_FAN.Length, nFileIndexLength));
			}
			catch (Exception)
			{
			}

			return nReturn;
		}
		#endregion
	}
}
