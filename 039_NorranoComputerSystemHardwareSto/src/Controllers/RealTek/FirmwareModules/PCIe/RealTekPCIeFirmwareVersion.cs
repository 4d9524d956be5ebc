/*
 * Parses a PCIe controller firmware revision string into a model and a version. The string
 * constructor takes an 8-character revision as is, or cuts a longer one at its first underscore.
 * Anything that does not end up exactly 8 characters long leaves Model Unknown and FirmwareVersion
 * at 0.0. ToModel reads the model from a leading V and the second character, and ToVersion reads
 * the major number from the last two characters as hexadecimal. RealTekPCIeNamingRuler builds an
 * instance, rejects Unknown models and hands out a Clone.
 */
using System;
using System.Globalization;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.FirmwareModules.PCIe
{
	/// <summary>
	/// Realtek PCIe Firmware version
	/// </summary>
	internal class RealTekPCIeFirmwareVersion: RealTekFirmwareVersionBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public RealTekPCIeFirmwareVersion() : base()
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="sourceFirmwareRevision"></param>
		public RealTekPCIeFirmwareVersion(string sourceFirmwareRevision) : base()
		{
			string newFirmwareRevision = string.Empty;

			if (string.IsNullOrEmpty(sourceFirmwareRevision) || string.IsNullOrWhiteSpace(sourceFirmwareRevision))
			{
				return;
			}

			// Text keeps the full input, including any suffix after an underscore, even when
			// parsing fails later.
			Text = sourceFirmwareRevision;

			if (sourceFirmwareRevision.Length > 8)
			{
				// Example: "VB1234A5_xyz" is cut to "VB1234A5". With no underscore, or one at
				// index 0, the whole longer string comes back and fails the length check below.
				ExtractFirmwareRevision(sourceFirmwareRevision, out newFirmwareRevision);
				if (newFirmwareRevision.Length != 8)
				{
					return;
				}
			}
			else
			{
				newFirmwareRevision = sourceFirmwareRevision;
			}

			// RTS5763DL is the fallback for a V-prefixed revision whose second character is
			// neither B nor F. A string shorter than 8 characters also reaches this line, but
			// ToModel's length check turns it into Unknown.
			Model = ToModel(newFirmwareRevision, RealTekControllerChipModels.RTS5763DL);
			FirmwareVersion = ToVersion(newFirmwareRevision);
		}

		/// <summary>
		/// If 2nd character is B, means RTS5762, F is RTS5772, otherwise the default model
		/// </summary>
		/// <param name="sourceFirmwareRevision"></param>
		/// <param name="defaultModelIfNotRecognize"></param>
		/// <returns></returns>
		public static RealTekControllerChipModels ToModel(string sourceFirmwareRevision, RealTekControllerChipModels defaultModelIfNotRecognize)
		{
			StringComparison defaultStringComparison = StringComparison.InvariantCultureIgnoreCase;
			RealTekControllerChipModels result = RealTekControllerChipModels.Unknown;
			string tempControllerSubString = string.Empty;

			// 如果為空值或是空白字串
			if (string.IsNullOrEmpty(sourceFirmwareRevision) || string.IsNullOrWhiteSpace(sourceFirmwareRevision))
			{
				return result;
			}

			// 長度不符合 8 以外
			if (sourceFirmwareRevision.Length != VAL_DEFAULT_LENGTH)
			{
				return result;
			}

			// 以V開頭為 RealTek PCIe 控制器
			if (sourceFirmwareRevision.IndexOf("V", 0, defaultStringComparison) == 0)
			{
				// The comparisons here ignore case, so "vb…" maps the same way as "VB…". A string
				// that does not start with V stays Unknown whatever default is passed in.
				tempControllerSubString = sourceFirmwareRevision.Substring(1, 1);

				if (string.Compare(tempControllerSubString, "B", defaultStringComparison) == 0)
				{
					result = RealTekControllerChipModels.RTS5762;
				}
				else if (string.Compare(tempControllerSubString, "F", defaultStringComparison) == 0)
				{
					result = RealTekControllerChipModels.RTS5772;
				}
				else
				{
					result = defaultModelIfNotRecognize;
				}
			}

			return result;
		}

		/// <summary>
		/// Clone
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			// Copies the three properties into a new instance; the naming ruler returns this copy
			// rather than the object it parsed.
			return new RealTekPCIeFirmwareVersion()
			{
				Text = this.Text,
				FirmwareVersion = this.FirmwareVersion,
				Model = this.Model
			};
		}

		#region Private functions

		/// <summary>
		/// Revision number entry
		/// </summary>
		/// <param name="sourceFirmwareRevision"></param>
		/// <returns></returns>
		private Version ToVersion(string sourceFirmwareRevision)
		{
			// Stays 0.0 for blank input, wrong-length input or a last pair that is not
			// hexadecimal.
			Version result = new Version();
			string tempHighPanelSubString = string.Empty;
			string tempLowPanelSubString = string.Empty;
			int tempNunbericVersion = 0;
			int secondNumericVersion = 0;
			CultureInfo cultureInfo = null;

			// 如果為空值或是空白字串
			if (string.IsNullOrEmpty(sourceFirmwareRevision) || string.IsNullOrWhiteSpace(sourceFirmwareRevision))
			{
				return result;
			}

			// 長度不符合 8 以外
			if (sourceFirmwareRevision.Length != VAL_DEFAULT_LENGTH)
			{
				return result;
			}

			cultureInfo = new CultureInfo("en-US");

			// Only characters 6–7 are parsed, as hexadecimal, and the minor part is always 0.
			// Example: "VB1234A5" gives "A5" = 165, so the version is 165.0.
			if (int.TryParse(sourceFirmwareRevision.Substring(6, 2), NumberStyles.HexNumber, cultureInfo, out tempNunbericVersion))
			{
				result = new Version(tempNunbericVersion, secondNumericVersion);
			}

			return result;
		}

		/// <summary>
		/// Extract the firmware revision in front of the first underscore
		/// </summary>
		/// <param name="firmwareRevision"></param>
		/// <param name="newFirmwareRevision"></param>
		private void ExtractFirmwareRevision(string firmwareRevision, out string newFirmwareRevision)
		{
			int index = 0;
			newFirmwareRevision = firmwareRevision;

			if (string.IsNullOrEmpty(firmwareRevision) || string.IsNullOrWhiteSpace(firmwareRevision))
			{
				return;
			}

			if (firmwareRevision.Length <= 8)
			{
				return;
			}

			// Cuts at the first underscore only; "VB1234A5_01_X" becomes "VB1234A5".
			index = firmwareRevision.IndexOf("_");

			// An underscore at index 0 would leave an empty revision, so the input is returned
			// unchanged in that case, as it is when there is no underscore.
			if (index == -1 || index == 0)
			{
				return;
			}
			
			newFirmwareRevision = firmwareRevision.Substring(0, index);
		}
		#endregion
	}
}
