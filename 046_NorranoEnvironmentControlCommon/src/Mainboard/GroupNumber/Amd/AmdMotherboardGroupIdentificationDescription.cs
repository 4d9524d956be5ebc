/*
 * Describes an AMD motherboard group: the shared counts and numbers of the base description plus a
 * processor code name and socket type, with copying and field-wise comparison.
 */
namespace Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd
{
	using Processor;
	using Processor.Amd;

	public class AmdMotherboardGroupIdentificationDescription : MotherboardGroupIdentificationBasicDescription
	{
		public AmdCodeNames CodeName
		{
			get;
			set;
		}

		public AmdSocketTypes SocketType
		{
			get;
			set;
		}

        /// <summary>
        /// Builds a new instance holding the six inherited values and the two AMD-specific ones.
        /// </summary>
        public override object Clone()
        {
            return new AmdMotherboardGroupIdentificationDescription
			{
				GroupNumber = base.GroupNumber,
				PlatformNumber = base.PlatformNumber,
				SpecialCaseNumber = base.SpecialCaseNumber,
				FanControlCount = base.FanControlCount,
				TemperatureInputCount = base.TemperatureInputCount,
				VoltageInputCount = base.VoltageInputCount,
				CodeName = this.CodeName,
				SocketType = this.SocketType,
			};
		}

		/// <summary>
		/// Equal only when all eight values match, checked in turn with an early false on the first
		/// difference; this overload takes the AMD type directly.
		/// </summary>
		public bool Equals(AmdMotherboardGroupIdentificationDescription other)
		{
			var bRet = false;

			if (this.GroupNumber != other.GroupNumber)
			{
				return bRet;
			}

			if (this.PlatformNumber != other.PlatformNumber)
			{
				return bRet;
			}

			if (this.SpecialCaseNumber != other.SpecialCaseNumber)
			{
				return bRet;
			}

			if (this.FanControlCount != other.FanControlCount)
			{
				return bRet;
			}

			if (this.TemperatureInputCount != other.TemperatureInputCount)
			{
				return bRet;
			}

			if (this.VoltageInputCount != other.VoltageInputCount)
			{
				return bRet;
			}

			if (this.CodeName != other.CodeName)
			{
				return bRet;
			}

			if (this.SocketType != other.SocketType)
			{
				return bRet;
			}

			bRet = true;

			return bRet;
		}
	}
}
