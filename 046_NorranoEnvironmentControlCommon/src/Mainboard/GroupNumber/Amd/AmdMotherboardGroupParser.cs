/*
 * Turns an AMD motherboard group number into an enum value, a platform series or a filled
 * description, and copies one description into another. A number counts as supported only when it
 * equals a defined AmdMotherboardGroupIdentification member, and To and GetDescription both check
 * this first. GetDescription takes the counts from MotherboardGroupBasicParser and adds a code
 * name and socket for two platform series.
 */
#region ... Using ...

using System;

using Norrano.EnvironmentControl.Common.Mainboard;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;

using Norrano.Processor;
using Norrano.Processor.Amd;

#endregion ~Using ...

namespace Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd
{
	public static class AmdMotherboardGroupParser
	{
		/// <summary>
		/// Zero is rejected outright; otherwise the number, cast to the enum, is compared with
		/// every defined member and the scan stops at the first equal one.
		/// </summary>
		public static bool IsSupported(UInt64 targetGroupNumber)
		{
			var isSupported = false;

			var motherboardGroupIdentification = AmdMotherboardGroupIdentification.MGID_Unknown;

			if (targetGroupNumber == 0)
			{
				return isSupported;
			}

			motherboardGroupIdentification = (AmdMotherboardGroupIdentification)targetGroupNumber;

			foreach (AmdMotherboardGroupIdentification identification in Enum.GetValues(typeof(AmdMotherboardGroupIdentification)))
			{
				if (motherboardGroupIdentification == identification)
				{
					isSupported = true;

					break;
				}
			}

			return isSupported;
		}

		/// <summary>
		/// True for exactly one group identification, MGID_4308090B; every other value gives false.
		/// </summary>
		public static bool IsSystemComputer(AmdMotherboardGroupIdentification targetGroupNumber)
		{
			var isSupported = false;

			if (targetGroupNumber == AmdMotherboardGroupIdentification.MGID_4308090B)
			{
				isSupported = true;
			}

			return isSupported;
		}

		/// <summary>
		/// Unsupported numbers, zero included, map to MGID_Unknown rather than an undefined enum
		/// value.
		/// </summary>
		public static AmdMotherboardGroupIdentification To(UInt64 targetGroupNumber)
		{
			var groupIdentification = AmdMotherboardGroupIdentification.MGID_Unknown;

			if (!AmdMotherboardGroupParser.IsSupported(targetGroupNumber))
			{
				return groupIdentification;
			}

			groupIdentification = (AmdMotherboardGroupIdentification)targetGroupNumber;

			return groupIdentification;
		}

		/// <summary>
		/// Accepts only the ten listed series values; any other integer gives Unknown.
		/// </summary>
		public static AmdMotherboardPlatformSeries To(int targetPlatformNumber)
		{
			var platformSeries = AmdMotherboardPlatformSeries.Unknown;

			switch (targetPlatformNumber)
			{
				case (int)AmdMotherboardPlatformSeries.X300:
					platformSeries = AmdMotherboardPlatformSeries.X300;
					break;
				case (int)AmdMotherboardPlatformSeries.X399:
					platformSeries = AmdMotherboardPlatformSeries.X399;
					break;
				case (int)AmdMotherboardPlatformSeries.X400:
					platformSeries = AmdMotherboardPlatformSeries.X400;
					break;
				case (int)AmdMotherboardPlatformSeries.X500:
					platformSeries = AmdMotherboardPlatformSeries.X500;
					break;
				case (int)AmdMotherboardPlatformSeries.X599:
					platformSeries = AmdMotherboardPlatformSeries.X599;
					break;
				case (int)AmdMotherboardPlatformSeries.B550:
					platformSeries = AmdMotherboardPlatformSeries.B550;
					break;
				case (int)AmdMotherboardPlatformSeries.A520:
					platformSeries = AmdMotherboardPlatformSeries.A520;
					break;
				case (int)AmdMotherboardPlatformSeries.X500s:
					platformSeries = AmdMotherboardPlatformSeries.X500s;
					break;
				case (int)AmdMotherboardPlatformSeries.X600:
					platformSeries = AmdMotherboardPlatformSeries.X600;
					break;
				case (int)AmdMotherboardPlatformSeries.X800:
					platformSeries = AmdMotherboardPlatformSeries.X800;
					break;
			}

			return platformSeries;
		}

		/// <summary>
		/// Widens the enum to its numeric value and uses the numeric overload.
		/// </summary>
		public static void GetDescription(AmdMotherboardGroupIdentification targetGroupID, out AmdMotherboardGroupIdentificationDescription pNewDescription)
		{
			GetDescription((UInt64)targetGroupID, out pNewDescription);
		}

		/// <summary>
		/// Filled in stages: an unsupported number leaves all defaults, and a null basic
		/// description or one with group number 0 leaves only GroupNumber set. Only X300 and X399
		/// receive a code name and socket type; other series keep those defaults but still get
		/// platform, special case and the three counts. Any exception is swallowed, so the caller
		/// may get a partly filled object.
		/// </summary>
		public static void GetDescription(UInt64 targetGroupNumber, out AmdMotherboardGroupIdentificationDescription pNewDescription)
		{
			MotherboardGroupIdentificationBasicDescription motherboardGroupIdentificationBasicDescription = null;

			pNewDescription = null;

			try
			{
				// Created before the support check, so the out value is non-null on every path
				// except a constructor failure.
				pNewDescription = new AmdMotherboardGroupIdentificationDescription();

				if (!IsSupported(targetGroupNumber))
				{
					return;
				}

				pNewDescription.GroupNumber = targetGroupNumber;

				// Step1. Determine Platform Series
				MotherboardGroupBasicParser.ToDescription(
					targetGroupNumber,
					out motherboardGroupIdentificationBasicDescription);

				if (motherboardGroupIdentificationBasicDescription == null)
				{
					return;
				}

				if (motherboardGroupIdentificationBasicDescription.GroupNumber == 0)
				{
					return;
				}

				// Step2. Parsing table information and get each value
				pNewDescription.PlatformNumber = motherboardGroupIdentificationBasicDescription.PlatformNumber;

				switch (motherboardGroupIdentificationBasicDescription.PlatformNumber)
				{
					case (int)AmdMotherboardPlatformSeries.X300:
						pNewDescription.CodeName = AmdCodeNames.Vermer_Threadripper;
						pNewDescription.SocketType = AmdSocketTypes.Socket_TRX4;
						break;
					case (int)AmdMotherboardPlatformSeries.X399:
						pNewDescription.CodeName = AmdCodeNames.Vermer_Threadripper2;
						pNewDescription.SocketType = AmdSocketTypes.Socket_sTRX4;
						break;
				}

				pNewDescription.SpecialCaseNumber = motherboardGroupIdentificationBasicDescription.SpecialCaseNumber;

				pNewDescription.FanControlCount = motherboardGroupIdentificationBasicDescription.FanControlCount;
				pNewDescription.TemperatureInputCount = motherboardGroupIdentificationBasicDescription.TemperatureInputCount;
				pNewDescription.VoltageInputCount = motherboardGroupIdentificationBasicDescription.VoltageInputCount;
			}
			catch { }
		}

		/// <summary>
		/// Writes the eight values into the existing destination object instead of replacing it, so
		/// the destination must already be an AmdMotherboardGroupIdentificationDescription; a null
		/// source, a null destination or a destination of another type returns false with nothing
		/// written.
		/// </summary>
		public static bool Copy(AmdMotherboardGroupIdentificationDescription sourceData, ref MotherboardGroupIdentificationBasicDescription destinationData)
		{
			var bRet = false;

			AmdMotherboardGroupIdentificationDescription castingDestinationData = null;

			if (sourceData == null)
			{
				return bRet;
			}

			if (destinationData == null)
			{
				return bRet;
			}

			castingDestinationData = (destinationData as AmdMotherboardGroupIdentificationDescription);

			if (castingDestinationData == null)
			{
				return bRet;
			}

			try
			{
				castingDestinationData.CodeName = sourceData.CodeName;
				castingDestinationData.SocketType = sourceData.SocketType;
				castingDestinationData.GroupNumber = sourceData.GroupNumber;
				castingDestinationData.PlatformNumber = sourceData.PlatformNumber;
				castingDestinationData.SpecialCaseNumber = sourceData.SpecialCaseNumber;
				castingDestinationData.FanControlCount = sourceData.FanControlCount;
				castingDestinationData.TemperatureInputCount = sourceData.TemperatureInputCount;
				castingDestinationData.VoltageInputCount = sourceData.VoltageInputCount;

				bRet = true;
			}
			catch
			{
				bRet = false;
			}

			return bRet;
		}
	}
}
