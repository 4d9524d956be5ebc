/*
 * Turns an Intel motherboard group number into an enum value, a platform series or a description,
 * and copies one description into another. Support means equality with a defined
 * MotherboardGroupIdentification member. Descriptions combine counts from
 * MotherboardGroupBasicParser with a processor code name and socket, taken from the caller or,
 * when unknown, looked up through ProcessorInterpretor and IntelCPUParser; the voltage count
 * depends on both the group number and the code name.
 */
#region ... Using ...

using System;

using Norrano.Processor;
using Norrano.Processor.Intel;

#endregion ~Using ...

namespace Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel
{
	public static class MotherboardGroupParser
	{
		/// <summary>
		/// Zero is rejected; otherwise the number, cast to the enum, must equal one of its defined
		/// members.
		/// </summary>
		public static bool IsSupported(UInt64 targetGroupNumber)
		{
			var isSupported = false;

			var motherboardGroupIdentification = MotherboardGroupIdentification.MGID_Unknown;

			if (targetGroupNumber == 0)
			{
				return isSupported;
			}

			motherboardGroupIdentification = (MotherboardGroupIdentification)targetGroupNumber;

			foreach (MotherboardGroupIdentification identification in Enum.GetValues(typeof(MotherboardGroupIdentification)))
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
		/// True only for MGID_730A090B.
		/// </summary>
		public static bool IsSystemComputer(MotherboardGroupIdentification targetGroupNumber)
		{
			var isSupported = false;

			if (targetGroupNumber == MotherboardGroupIdentification.MGID_730A090B)
			{
				isSupported = true;
			}

			return isSupported;
		}

		/// <summary>
		/// Unsupported numbers, zero included, map to MGID_Unknown.
		/// </summary>
		public static MotherboardGroupIdentification To(UInt64 targetGroupNumber)
        {
			var groupIdentification = MotherboardGroupIdentification.MGID_Unknown;

			if (!MotherboardGroupParser.IsSupported(targetGroupNumber))
			{
				return groupIdentification;
			}

			groupIdentification = (MotherboardGroupIdentification)targetGroupNumber;

			return groupIdentification;
		}

		/// <summary>
		/// Six series values are recognised; any other integer gives Unknown.
		/// </summary>
		public static MotherboardPlatformSeries To(int targetPlatformNumber)
		{
			var platformSeries = MotherboardPlatformSeries.Unknown;

			switch (targetPlatformNumber)
			{
				case (int)MotherboardPlatformSeries.Z200:
					platformSeries = MotherboardPlatformSeries.Z200;
					break;
				case (int)MotherboardPlatformSeries.X299:
					platformSeries = MotherboardPlatformSeries.X299;
					break;
				case (int)MotherboardPlatformSeries.Z300:
					platformSeries = MotherboardPlatformSeries.Z300;
					break;
				case (int)MotherboardPlatformSeries.Z390:
					platformSeries = MotherboardPlatformSeries.Z390;
					break;
				case (int)MotherboardPlatformSeries.X299G:
					platformSeries = MotherboardPlatformSeries.X299G;
					break;
				case (int)MotherboardPlatformSeries.Z490:
					platformSeries = MotherboardPlatformSeries.Z490;
					break;
			}

			return platformSeries;
		}

		public static void GetDescription(MotherboardGroupIdentification targetGroupID, out MotherboardGroupIdentificationDescription pNewDescription)
		{
			GetDescription((UInt64)targetGroupID, out pNewDescription);
		}

		/// <summary>
		/// Looks up the processor first and hands its code name and socket to the full overload; if
		/// either comes back Unknown, that overload performs the lookup a second time.
		/// </summary>
		public static void GetDescription(UInt64 targetGroupNumber, out MotherboardGroupIdentificationDescription pNewDescription)
		{
			var codeID = 0u;
            var cpuCodeName = IntelCodeNames.Unknown;
            var socketType = IntelSocketTypes.Unknown;

			MotherboardGroupParser.RetrieveProcessorCodeName(out codeID, out cpuCodeName, out socketType);

			MotherboardGroupParser.GetDescription(
				targetGroupNumber: targetGroupNumber,
				targetProcessorCodeName: cpuCodeName,
				targetProcessorSocketType: socketType,
				pNewDescription: out pNewDescription);
		}

		/// <summary>
		/// Unsupported numbers leave all defaults, and a null basic description or one with group
		/// number 0 leaves only GroupNumber set. Exceptions are swallowed, which can leave the
		/// description partly filled.
		/// </summary>
		public static void GetDescription(UInt64 targetGroupNumber, IntelCodeNames targetProcessorCodeName, IntelSocketTypes targetProcessorSocketType, out MotherboardGroupIdentificationDescription pNewDescription)
		{
			MotherboardGroupIdentificationBasicDescription motherboardGroupIdentificationBasicDescription = null;

			var codeID = 0u;
			var cpuCodeName = IntelCodeNames.Unknown;
			var socketType = IntelSocketTypes.Unknown;

			pNewDescription = null;

			try
			{
				// Created before validation, so the early returns never hand the caller null.
				pNewDescription = new MotherboardGroupIdentificationDescription();

				if (!MotherboardGroupParser.IsSupported(targetGroupNumber))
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

				// Caller-supplied processor data is used only when both the code name and the
				// socket are known; a single Unknown discards both and triggers a fresh lookup.
				if (targetProcessorCodeName == IntelCodeNames.Unknown || targetProcessorSocketType == IntelSocketTypes.Unknown)
				{
					MotherboardGroupParser.RetrieveProcessorCodeName(
						pSignature: out codeID,
						pCodeName: out cpuCodeName,
						pSocketType: out socketType);
				}
				else
				{
					cpuCodeName = targetProcessorCodeName;
					socketType = targetProcessorSocketType;
				}

				// Step2. Parsing table information and get each value
				pNewDescription.PlatformNumber = motherboardGroupIdentificationBasicDescription.PlatformNumber;

				// Every branch, the default included, copies the same code name and socket, so the
				// platform number does not change them.
				switch (motherboardGroupIdentificationBasicDescription.PlatformNumber)
				{
					case (int)MotherboardPlatformSeries.Z200:
						pNewDescription.CodeName = cpuCodeName;
						pNewDescription.SocketType = socketType;
						break;
					case (int)MotherboardPlatformSeries.X299:
						pNewDescription.CodeName = cpuCodeName;
						pNewDescription.SocketType = socketType;
						break;
					default:
						pNewDescription.CodeName = cpuCodeName;
						pNewDescription.SocketType = socketType;
						break;
				}

				pNewDescription.SpecialCaseNumber = motherboardGroupIdentificationBasicDescription.SpecialCaseNumber;

				pNewDescription.FanControlCount = motherboardGroupIdentificationBasicDescription.FanControlCount;
				pNewDescription.TemperatureInputCount = motherboardGroupIdentificationBasicDescription.TemperatureInputCount;

				// Group number 0x20050809 keeps the basic voltage count whatever the processor;
				// for other groups a RocketLake processor gets one input fewer, e.g. a basic count
				// of 7 becomes 6.
				if (targetGroupNumber == 0x20050809)
				{
					pNewDescription.VoltageInputCount = motherboardGroupIdentificationBasicDescription.VoltageInputCount;
				}
				else
				{
					if (cpuCodeName == IntelCodeNames.RocketLake)
					{
						pNewDescription.VoltageInputCount = (motherboardGroupIdentificationBasicDescription.VoltageInputCount - 1);
					}
					else
					{
						pNewDescription.VoltageInputCount = motherboardGroupIdentificationBasicDescription.VoltageInputCount;
					}
				}
			}
			catch { }
		}

		/// <summary>
		/// Copies the eight values into the existing destination, which must already be a
		/// MotherboardGroupIdentificationDescription at run time; a null argument or a destination
		/// of another type returns false and writes nothing.
		/// </summary>
		public static bool Copy(MotherboardGroupIdentificationDescription sourceData, ref MotherboardGroupIdentificationBasicDescription destinationData)
		{
			var bRet = false;

			MotherboardGroupIdentificationDescription castingDestinationData = null;

			if (sourceData == null)
			{
				return bRet;
			}

			if (destinationData == null)
			{
				return bRet;
			}

			castingDestinationData = (destinationData as MotherboardGroupIdentificationDescription);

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

		/// <summary>
		/// Outputs start as 0 and Unknown; ProcessorInterpretor supplies the processor signature,
		/// which IntelCPUParser maps to a code name and socket type.
		/// </summary>
		private static void RetrieveProcessorCodeName(out uint pSignature, out IntelCodeNames pCodeName, out IntelSocketTypes pSocketType)
		{
			var manufacture = ProcessorVendors.Unknown;

			pSignature = 0;
			pCodeName = IntelCodeNames.Unknown;
			pSocketType = IntelSocketTypes.Unknown;

			ProcessorInterpretor.GetManuature(out manufacture, out pSignature);
			IntelCPUParser.ToCodeName(pSignature, out pCodeName, out pSocketType);
		}
	}
}
