/*
 * Parses a SATA controller firmware revision string into a model and a version. Only 8-character
 * strings are parsed. One that starts with uppercase V gets its model from the second character
 * through ToModel and its version through ToVersion. One that starts with X is fixed to RTS5735DL
 * at version 0.0. Anything else keeps Model Unknown, which RealTekSataNamingRuler treats as a
 * rejection. Unlike the PCIe parser, the prefix checks are case-sensitive, and the SATA inspector
 * compares the major version part as well as the model.
 */
using System;
using System.Globalization;

using Norrano.ComputerSystemHardware.Storage.Controllers.Phison;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.FirmwareModules.SATA
{
	/// <summary>
	/// Realtek SATA Firmware version
	/// </summary>
	internal class RealTekSataFirmwareVersion: RealTekFirmwareVersionBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public RealTekSataFirmwareVersion() : base()
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="sourceFirmwareRevision"></param>
		public RealTekSataFirmwareVersion(string sourceFirmwareRevision) : base()
		{
			// 如果為空值或是空白字串
			if (string.IsNullOrEmpty(sourceFirmwareRevision) || string.IsNullOrWhiteSpace(sourceFirmwareRevision))
			{
				return;
			}

			// Text is set before the length check, so a rejected revision still carries its raw
			// text.
			Text = sourceFirmwareRevision;

			// 長度不符合 8 以外
			if (sourceFirmwareRevision.Length != VAL_DEFAULT_LENGTH)
			{
				return;
			}

			// 以V開頭為 RealTek RTS5733DL、RTS5735DL
			if (sourceFirmwareRevision.IndexOf("V", 0, StringComparison.InvariantCulture) == 0)
			{
				Model = ToModel(sourceFirmwareRevision);
				FirmwareVersion = ToVersion(sourceFirmwareRevision);
				return;
			}

			// X-prefixed revisions are not looked at any further; all of them map to the same
			// model and version.
			if (sourceFirmwareRevision.IndexOf("X", 0, StringComparison.InvariantCulture) == 0)
			{
				Model = RealTekControllerChipModels.RTS5735DL;
				FirmwareVersion = new Version(0,0);
			}
		}

		/// <summary>
		/// Clone
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			// Produces the copy that RealTekSataNamingRuler returns.
			return new RealTekSataFirmwareVersion()
			{
				Text = this.Text,
				FirmwareVersion = this.FirmwareVersion,
				Model = this.Model
			};
		}

		#region For CR.9231D

		/// <summary>
		/// Checks only that the revision is non-blank and exactly 8 characters long; its content is
		/// not inspected.
		/// </summary>
		public static bool IsFormatCorrect(string sourceFirmwareRevision)
		{
			bool result = false;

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

			result = true;

			return result;
		}

		#endregion

		#region Private functions

		/// <summary>
		/// If 2nd character is A, means RTS5733DL, B is RTS5735DL, otherwise RTS5733DL
		/// </summary>
		/// <param name="sourceFirmwareRevision"></param>
		/// <returns></returns>
		private RealTekControllerChipModels ToModel(string sourceFirmwareRevision)
		{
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

			// 以V開頭為 RealTek RTS5733DL、RTS5735DL
			if (sourceFirmwareRevision.IndexOf("V", 0, StringComparison.InvariantCulture) == 0)
			{
				// Example: "VB…" gives RTS5735DL and "VA…" gives RTS5733DL. Any other second
				// character, such as in "VC…", also falls back to RTS5733DL.
				tempControllerSubString = sourceFirmwareRevision.Substring(1, 1);

				if (string.Compare(tempControllerSubString, "A", StringComparison.InvariantCulture) == 0)
				{
					result = RealTekControllerChipModels.RTS5733DL;
				}
				else if (string.Compare(tempControllerSubString, "B", StringComparison.InvariantCulture) == 0)
				{
					result = RealTekControllerChipModels.RTS5735DL;
				}
				else
				{
					result = RealTekControllerChipModels.RTS5733DL;
				}
			}

			return result;
		}

		/// <summary>
		/// Revision number entry
		/// </summary>
		/// <param name="sourceFirmwareRevision"></param>
		/// <returns></returns>
		private Version ToVersion(string sourceFirmwareRevision)
		{
			// Returned unchanged as 0.0 for blank or wrong-length input; the constructor only
			// calls this method for V-prefixed 8-character strings.
			Version result = new Version();
			string tempHighPanelSubString = string.Empty;
			string tempLowPanelSubString = string.Empty;
			int firstNunbericVersion = 0;
			int secondNumericVersion = 0;
			bool secondNumericFireSuccess = false;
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

			// The character at index 5 becomes the major part through PhisonNumeric.TryToInt32. If
			// that conversion fails, the result stays 0.0 and the rest is not parsed.
			if (PhisonNumeric.TryToInt32(sourceFirmwareRevision.Substring(5, 1)[0], out firstNunbericVersion))
			{
				// Characters 6–7 are read as hexadecimal for the minor part, so "5F" gives 95. A
				// pair that is not hexadecimal also leaves 0.0, even when the major part
				// converted.
				secondNumericFireSuccess = int.TryParse(sourceFirmwareRevision.Substring(6, 2), NumberStyles.HexNumber, cultureInfo, out secondNumericVersion);

				if (secondNumericFireSuccess)
				{
					result = new Version(firstNunbericVersion, secondNumericVersion);
				}
			}

			return result;
		}
		#endregion
	}
}
