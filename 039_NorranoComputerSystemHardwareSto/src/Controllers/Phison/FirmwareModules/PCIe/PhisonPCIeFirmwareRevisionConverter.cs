/*
 * Maps a four-character firmware revision string whose first character is E (any case) to a Phison
 * controller chip model, returning Unknown for anything else. ToModel first tries a fixed lookup
 * on the second character and, only if that yields Unknown, falls back to a rule that turns a
 * digit there into the enum value 5000 plus that digit.
 */
using System;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.Phison.FirmwareModules.PCIe
{
	/// <summary>
	/// 呈現有關 Phison 的 PCI Express 界介承接編號轉換的訊息。
	/// </summary>
	static class PhisonPCIeFirmwareRevisionConverter
	{
		#region Variables / Constants (Value)

		/// <summary>
		/// 值。起始位置。
		/// </summary>
		private const int VAL_PCIE_MODEL_BEGIN_INDEX = 5000;

		/// <summary>
		/// 值。結束位置。
		/// </summary>
		private const int VAL_PCIE_MODEL_END_INDEX = 5099;

		#endregion

		#region Static Members (Public)

		/// <summary>
		/// 將供轉換的韌體承接編號轉換為型號。
		/// </summary>
		public static PhisonControllerChipModels ToModel(string sourceModelAcronym)
		{
			// 目前出現特別的型號，故採用其他措施來做轉換。
			PhisonControllerChipModels result = PhisonControllerChipModels.Unknown;
			result = ToModelByExample(sourceModelAcronym);
			// A match from the fixed lookup wins, so a letter such as G is never sent to the digit
			// rule.
			if (result != PhisonControllerChipModels.Unknown) { return result; }

			result = ToModelByLooseRule(sourceModelAcronym);

			return result;
		}

		/// <summary>
		/// 將供轉換的韌體承接編號轉換為型號。
		/// </summary>
		public static PhisonControllerChipModels ToModelByExample(string sourceModelAcronym)
		{
			PhisonControllerChipModels result = PhisonControllerChipModels.Unknown;

			string acronym = string.Empty;

			// 硬體情況
			if (string.IsNullOrEmpty(sourceModelAcronym) || (string.IsNullOrWhiteSpace(sourceModelAcronym))) { return result; }
			// Only four-character strings qualify; "E" or "EG123" both return Unknown.
			if (sourceModelAcronym.Length != 4) { return result; }
			if (string.Compare(sourceModelAcronym.Substring(0, 1), "E", true, System.Globalization.CultureInfo.InvariantCulture) != 0) { return result; }

			// Only the second character selects the model; the last two characters are ignored.
			acronym = sourceModelAcronym.Substring(1, 1).ToUpper();

			// Example: "eG12" passes the case-insensitive E check, and G maps to PS5016.
			if (string.Compare(acronym, "G", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
			{
				result = PhisonControllerChipModels.PS5016;
			}
			else if (string.Compare(acronym, "C", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
			{
				result = PhisonControllerChipModels.PS5012;
			}
			else if (string.Compare(acronym, "8", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
			{
				result = PhisonControllerChipModels.PS5008;
			}
			else if (string.Compare(acronym, "7", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
			{
				result = PhisonControllerChipModels.PS5007;
			}

			return result;
		}

		/// <summary>
		/// 將供轉換的韌體承接編號轉換為型號。
		/// </summary>
		public static PhisonControllerChipModels ToModelByLooseRule(string sourceModelAcronym)
		{
			PhisonControllerChipModels result = PhisonControllerChipModels.Unknown;
			System.StringComparison comparison = System.StringComparison.InvariantCultureIgnoreCase;

			int modelID = 0;

			// 硬體情況
			if (string.IsNullOrEmpty(sourceModelAcronym) || (string.IsNullOrWhiteSpace(sourceModelAcronym))) { return result; }
			if (sourceModelAcronym.Length != 4) { return result; }
			// IndexOf searches only the first character, returning 0 when it is E in any case and
			// -1 otherwise.
			if (sourceModelAcronym.IndexOf("E", 0, 1, comparison) != 0) { return result; }

			if (PhisonNumeric.TryToInt32(sourceModelAcronym.Substring(1, 1).ToUpper()[0], out modelID))
			{
				// Example: "E3AB" finds no letter in the lookup, so if PhisonNumeric.TryToInt32
				// accepts '3', the result is the enum value 5003.
				result = (PhisonControllerChipModels)(VAL_PCIE_MODEL_BEGIN_INDEX + modelID);
			}

			return result;
		}

		#endregion
	}
}
