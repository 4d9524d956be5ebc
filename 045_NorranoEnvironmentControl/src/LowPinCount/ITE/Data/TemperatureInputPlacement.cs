/*
 * Holds a temperature input's index, title and chip model; -1 and Unknown mean unset.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data
{
	internal class TemperatureInputPlacement
	{
		public TemperatureInputPlacement()
		{
			this.Index = -1;
			this.Title = string.Empty;
			this.ChipModel = ChipModels.Unknown;
		}

		public int Index { get; set; }

		public string Title { get; set; }

		public ChipModels ChipModel { get; set; }
	}
}
