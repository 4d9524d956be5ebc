namespace Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.FirmwareModules.SATA
{
	/// <summary>
	/// Realtek SATA Naming Ruler
	/// </summary>
	internal static class RealTekSataNamingRuler
	{
		/// <summary>
		/// Revision number entry
		/// </summary>
		/// <param name="sourceRevisionNumber"></param>
		/// <param name="destinationInfo"></param>
		public static void To(string sourceRevisionNumber, out RealTekSataFirmwareVersion destinationInfo)
		{
			RealTekSataFirmwareVersion tempChipInfo = null;

			destinationInfo = null;

			// 如果為空值或是空白字串
			if (string.IsNullOrEmpty(sourceRevisionNumber) || string.IsNullOrWhiteSpace(sourceRevisionNumber))
			{
				return;
			}

			// Generate RealTek Revision
			tempChipInfo = new RealTekSataFirmwareVersion(sourceRevisionNumber);

			// If Model is Unknown, then return immediately
			if (tempChipInfo.Model == RealTekControllerChipModels.Unknown)
			{
				return;
			}

			// A clone is returned so the caller never gets the instance built here.
			destinationInfo = (RealTekSataFirmwareVersion)tempChipInfo.Clone();
		}
	}
}
