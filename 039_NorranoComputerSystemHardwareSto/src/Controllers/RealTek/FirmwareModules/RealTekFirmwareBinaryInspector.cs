/*
 * Routes the question of whether a firmware image fits a controller's current firmware to the SATA
 * or PCIe inspector, chosen by chip model. RTS5733DL and RTS5735DL go to the SATA path, and
 * RTS5762, RTS5763DL and RTS5772 go to the PCIe path. Every other model, including Unknown,
 * returns false. Blank revision or path strings return false before any file is opened.
 */
using Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.FirmwareModules.PCIe;
using Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.FirmwareModules.SATA;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.FirmwareModules
{
	/// <summary>
	/// Realtek firmware binary inspector
	/// </summary>
	public static class RealTekFirmwareBinaryInspector
	{
		/// <summary>
		/// Check if binary file is suitable for the current firmware of the chip model
		/// </summary>
		/// <param name="sourceChipModel"></param>
		/// <param name="currentFirmwareRevision"></param>
		/// <param name="newBinaryFilePath"></param>
		/// <returns></returns>
		public static bool IsSameModel(RealTekControllerChipModels sourceChipModel, string currentFirmwareRevision, string newBinaryFilePath)
		{
			bool result = false;

			if (string.IsNullOrEmpty(currentFirmwareRevision) || string.IsNullOrWhiteSpace(currentFirmwareRevision))
			{
				return result;
			}

			if (string.IsNullOrEmpty(newBinaryFilePath) || string.IsNullOrWhiteSpace(newBinaryFilePath))
			{
				return result;
			}

			switch(sourceChipModel)
			{
				case RealTekControllerChipModels.RTS5733DL:
				case RealTekControllerChipModels.RTS5735DL:
					result = RealTekSataFirmwareBinaryInspector.IsSameModel(sourceChipModel, currentFirmwareRevision, newBinaryFilePath);
					break;
				case RealTekControllerChipModels.RTS5762:
				case RealTekControllerChipModels.RTS5763DL:
				case RealTekControllerChipModels.RTS5772:
					result = RealTekPCIeFirmwareBinaryInspector.IsSameModel(sourceChipModel, currentFirmwareRevision, newBinaryFilePath);
					break;
				// Models with no inspector of their own are rejected here.
				default:
					result = false;
					break;
			}

			return result;
		}
	}
}
