/*
 * Holds where one fan control sits: its index, title, tachometer input, chip model, speed control
 * mode and temperature input. The constructor marks both indexes as -1 and the chip as Unknown
 * until a caller assigns them.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data
{
	internal class FanControlPlacement
	{
		public FanControlPlacement()
			: base()
		{
			this.Index = -1;
			this.Title = string.Empty;
			this.FanTachometerInputIndex = -1;
			this.ChipModel = ChipModels.Unknown;
			this.Mode = default(Norrano.EnvironmentControl.Common.CoolingDevice.Fan.FanSpeedControlModes);
			this.TemperatureInputIndex = -1;
		}

		public int Index { get; set; }

		public string Title { get; set; }

		public int FanTachometerInputIndex { get; set; }

		public ChipModels ChipModel { get; set; }

		public Norrano.EnvironmentControl.Common.CoolingDevice.Fan.FanSpeedControlModes Mode { get; set; }

		public int TemperatureInputIndex { get; set; }
	}
}
