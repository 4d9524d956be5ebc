namespace Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.FirmwareModules.PCIe
{
	/// <summary>
	/// Realtek PCIe Naming Ruler
	/// </summary>
	internal class RealTekPCIeNamingRuler
	{
		/// <summary>
		/// Revision number entry
		/// </summary>
		/// <param name="sourceRevisionNumber"></param>
		/// <param name="destinationInfo"></param>
		public static void To(string sourceRevisionNumber, out RealTekPCIeFirmwareVersion destinationInfo)
		{
			RealTekPCIeFirmwareVersion chipInfo = null;

			destinationInfo = null;

			// 如果為空值或是空白字串
			if (string.IsNullOrEmpty(sourceRevisionNumber) || string.IsNullOrWhiteSpace(sourceRevisionNumber))
			{
				return;
			}

			// Generate RealTek Revision
			chipInfo = new RealTekPCIeFirmwareVersion(sourceRevisionNumber);

			// If Model is Unknown, then return immediately
			if (chipInfo.Model == RealTekControllerChipModels.Unknown)
			{
				return;
			}

			// A clone is returned so the caller never gets the instance built here.
			destinationInfo = (RealTekPCIeFirmwareVersion)chipInfo.Clone();
		}
	}
}
