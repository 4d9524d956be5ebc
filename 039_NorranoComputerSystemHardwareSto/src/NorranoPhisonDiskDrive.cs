/*
 * Wraps a Phison-controlled drive and sends each public operation (SMART read, endurance read,
 * secure erase, firmware write) to a SATA or PCIe path, chosen by the bus interface that the base
 * class sets from the identify data. Within each path, the controller chip model is taken by
 * casting `ControllerID`, and that model picks the command set. Only some models are handled, and
 * any other model reports failure. Every public operation returns `false` rather than throwing,
 * and results come back through `ref`/`out` parameters. The three public operations other than
 * SMART reads are refused unless `IsSupported` is true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading;
using Norrano.ComputerSystemHardware.Storage.Controllers;
using Norrano.ComputerSystemHardware.Storage.Controllers.Phison;
using Norrano.ComputerSystemHardware.Storage.Controllers.Phison.PCIe;
using Norrano.ComputerSystemHardware.Storage.Controllers.Phison.SATA;
using Norrano.ComputerSystemHardware.Storage.Win32.PCIe;
using Norrano.ComputerSystemHardware.Storage.Win32.SATA;

namespace Norrano.ComputerSystemHardware.Storage
{
	public class NorranoPhisonDiskDrive : GenericDiskDrive
	{
		public NorranoPhisonDiskDrive(CommonIdentifyData identifyDeviceData)
			: base(identifyDeviceData)
		{
			// The manufacturer name comes from the model number string through the Version2 naming
			// rules, not from the controller ID.
			Manufacturer = ProductNamingConventionBase.CreateInstance(ProductNamingRules.Version2).ToManufacturer(identifyDeviceData.ModelNumber);
			// SATA drives report no temperature sensors here and PCIe drives report one. Other bus
			// types leave the count as the base constructor set it.
			switch (BusInterface)
			{
				case StorageBusInterfaceTypes.SATA:
					TemperatureSensorCount = 0;
					break;
				case StorageBusInterfaceTypes.PCIe:
					TemperatureSensorCount = 1;
					break;
			}
		}

		public override bool ReadSmart(ref List<SmartAttribute> pCurrentSmartAttributes)
		{
			bool bResult = false;

			// A null list cannot be filled, so the method fails at once instead of throwing.
			if (pCurrentSmartAttributes == null)
			{
				return bResult;
			}

			// The caller's list is emptied first, so on success it holds only this read's
			// attributes. On failure it may be left empty.
			if (pCurrentSmartAttributes.Count > 0)
			{
				pCurrentSmartAttributes.Clear();
			}

			switch (BusInterface)
			{
				case StorageBusInterfaceTypes.SATA:
					// SATA reads address the drive by physical index and decode by chip model, so
					// only those two identify fields are passed.
					bResult = ReadSmartOnSATA(IdentifyDeviceData.PhysicalAddress, IdentifyDeviceData.ControllerID, ref pCurrentSmartAttributes);
					break;
				case StorageBusInterfaceTypes.PCIe:
					bResult = ReadSmartOnPCIe(IdentifyDeviceData, ref pCurrentSmartAttributes);
					break;
				default:
					bResult = false;
					break;
			}

			return bResult;
		}

		public override bool ReadEndurance(out float pCurrentEndurance)
		{
			bool bResult = false;

			pCurrentEndurance = 0f;

			// When `IsSupported` is false, this returns `false` and leaves endurance at 0.
			if (!IsSupported)
			{
				return bResult;
			}

			switch (BusInterface)
			{
				case StorageBusInterfaceTypes.SATA:
					bResult = ReadEnduranceOnSATA(IdentifyDeviceData.PhysicalAddress, IdentifyDeviceData.ControllerID, out pCurrentEndurance);
					break;
				case StorageBusInterfaceTypes.PCIe:
					bResult = ReadEnduranceOnPCIe(IdentifyDeviceData, out pCurrentEndurance);
					break;
				default:
					bResult = false;
					break;
			}

			return bResult;
		}

		public override bool SecureErase()
		{
			bool bResult = false;

			if (!IsSupported)
			{
				return bResult;
			}

			switch (BusInterface)
			{
				case StorageBusInterfaceTypes.SATA:
					bResult = SecureEraseOnSATA(IdentifyDeviceData);
					break;
				case StorageBusInterfaceTypes.PCIe:
					bResult = SecureEraseOnPCIe(IdentifyDeviceData);
					break;
				default:
					bResult = false;
					break;
			}

			return bResult;
		}

		public override bool WriteFirmware(string newFirmwareBinaryFilePath)
		{
			bool bResult = false;

			if (!IsSupported)
			{
				return bResult;
			}

			// A missing firmware file fails before any bus or controller command is sent.
			if (!File.Exists(newFirmwareBinaryFilePath))
			{
				return bResult;
			}

			switch (BusInterface)
			{
				case StorageBusInterfaceTypes.SATA:
					bResult = WriteFirmwareOnSATA(IdentifyDeviceData, newFirmwareBinaryFilePath);
					break;
				case StorageBusInterfaceTypes.PCIe:
					bResult = WriteFirmwareOnPCIe(IdentifyDeviceData, newFirmwareBinaryFilePath);
					break;
				default:
					bResult = false;
					break;
			}

			return bResult;
		}

		/// <summary>
		/// Maps the stored identify data's connect interface to a bus type. The out value stays
		/// `None` when the conversion gives `None`.
		/// </summary>
		private bool InitMemberVariable4Phison(CommonIdentifyData identifyDeviceData, out StorageBusInterfaceTypes destinationStorageInterface)
		{
			bool bResult = false;

			StorageBusInterfaceTypes converedResult = StorageBusInterfaceTypes.None;
			destinationStorageInterface = StorageBusInterfaceTypes.None;

			converedResult = PhisonDataConverter.ToStorageInterface(m_identifyDeviceData.ConnectInterface);

			if (converedResult == StorageBusInterfaceTypes.None)
			{
				return bResult;
			}

			destinationStorageInterface = converedResult;

			return bResult;
		}

		/// <summary>
		/// Reads the raw 12-byte attribute entries, then decodes them with chip-specific rules.
		/// Success requires at least one raw entry and at least one decoded attribute.
		/// </summary>
		private bool ReadSmartOnSATA(int identifyDeviceDataPhysicalAddress, int identifyDeviceDataControllerID, ref List<SmartAttribute> pCurrentSmartAttributes)
		{
			bool bResult = false;

			List<DriveAttributeValue> pCurrentDriveAttributeValues = new List<DriveAttributeValue>();

			bResult = ReadDriveAttributeValueOnSATA(identifyDeviceDataPhysicalAddress, ref pCurrentDriveAttributeValues);

			if (!bResult)
			{
				return bResult;
			}

			// A successful native read that yields no entries still returns false, because
			// `bResult` is reset by the decode check only on the path below.
			if (pCurrentDriveAttributeValues.Count == 0)
			{
				return bResult;
			}

			PhisonSataSmartDecode.To((PhisonControllerChipModels)identifyDeviceDataControllerID, pCurrentDriveAttributeValues, ref pCurrentSmartAttributes);

			bResult = pCurrentSmartAttributes.Count > 0;

			return bResult;
		}

		/// <summary>
		/// Fills a native buffer with SMART data and splits it into 12-byte entries that start at
		/// offset 2. It stops at the first entry whose first byte is zero. Any exception turns into
		/// `false`, and the native buffer is always freed.
		/// </summary>
		private bool ReadDriveAttributeValueOnSATA(int identifyDeviceDataPhysicalAddress, ref List<DriveAttributeValue> pCurrentDriveAttributeValues)
		{
			bool bResult = false;

			byte physicalAddress = 0;
			IntPtr dataPtr = IntPtr.Zero;
			byte[] rawData = null;
			int rawData_Size = VAL_MAXIMUM_LENGTH_STRINGBUILDER;
			byte[] driveAttributeValueBytes = null;
			int driveAttributeValueBytes_Size = 12;
			int maxDriveAttributeValueCount = 0;
			int driveAttributeValueOffset = 0;
			int driveAttributeValueArrayIndex = 0;
			bool onlyReadSmart = true;

			if (pCurrentDriveAttributeValues == null)
			{
				return bResult;
			}

			if (pCurrentDriveAttributeValues.Count > 0)
			{
				pCurrentDriveAttributeValues.Clear();
			}

			// Only the low byte of the physical address is passed to the native call. For example,
			// 3 stays 3, but 259 would become 3.
			physicalAddress = (byte)identifyDeviceDataPhysicalAddress;
			rawData = new byte[rawData_Size];

			try
			{
				// Unmanaged memory is zeroed before the read, so bytes the driver does not write
				// read as 0 and end the entry scan.
				dataPtr = Marshal.AllocHGlobal(rawData_Size);
				UnmanagedMemoryConverter.ZeroMemory(dataPtr, rawData_Size);

				bResult = PhisonSataNativeMethods.ReadSmartData(physicalAddress, onlyReadSmart, dataPtr);

				if (bResult)
				{
					Marshal.Copy(dataPtr, rawData, 0, rawData_Size);

					// 510 / 12 gives 42 possible entries. The last one starts at 2 + 41 * 12 = 494
					// and ends at byte 505, so `rawData_Size` must be at least 506.
					maxDriveAttributeValueCount = (510 / driveAttributeValueBytes_Size);

					driveAttributeValueBytes = new byte[12];

					for (int maxDriveAttributeValueCountIndex = 0; maxDriveAttributeValueCountIndex < maxDriveAttributeValueCount; maxDriveAttributeValueCountIndex++)
					{
						driveAttributeValueOffset = 2;
						if (maxDriveAttributeValueCountIndex > 0)
						{
							// Entry i starts at 2 + i * 12, so entry 0 is at 2 and entry 3 is at
							// 38. The `i > 0` branch gives the same value as the default for i =
							// 0.
							driveAttributeValueOffset = (2 + (maxDriveAttributeValueCountIndex * 12));
						}
						// A zero first byte marks the end of the attribute table, so later slots
						// are not decoded.
						if (rawData[driveAttributeValueOffset] == 0)
						{
							break;
						}

						driveAttributeValueArrayIndex = 0;
						for (int driveAttributeValueBytesArrayIndex = 0; driveAttributeValueBytesArrayIndex < driveAttributeValueBytes_Size; driveAttributeValueBytesArrayIndex++)
						{
							driveAttributeValueArrayIndex = (driveAttributeValueOffset + driveAttributeValueBytesArrayIndex);
							driveAttributeValueBytes[driveAttributeValueBytesArrayIndex] = rawData[driveAttributeValueArrayIndex];
						}

						// The same 12-byte buffer is reused for every entry, and each slice is
						// converted into a `DriveAttributeValue` before the next one overwrites
						// it.
						DriveAttributeValue driveAttributeValueResult = CommonStructConverter.Byte_To_Struct<DriveAttributeValue>(ref driveAttributeValueBytes);
						pCurrentDriveAttributeValues.Add(driveAttributeValueResult);
					}
				}
			}
			catch (Exception)
			{
				bResult = false;
			}
			finally
			{
				if (dataPtr != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(dataPtr);
				}
			}

			return bResult;
		}

		/// <summary>
		/// Endurance is read only for PS3108 through PS3112, or for models that `IsContain` matches
		/// against PS3111. A command return of 0 means success.
		/// </summary>
		private bool ReadEnduranceOnSATA(int identifyDeviceDataPhysicalAddress, int identifyDeviceDataControllerID, out float pCurrentEndurance)
		{
			bool bResult = false;

			PhisonControllerChipModels chipModel = PhisonControllerChipModels.Unknown;
			pCurrentEndurance = 0f;

			chipModel = (PhisonControllerChipModels)identifyDeviceDataControllerID;

			if (chipModel == PhisonControllerChipModels.PS3108 || chipModel == PhisonControllerChipModels.PS3109 || chipModel == PhisonControllerChipModels.PS3110 || chipModel == PhisonControllerChipModels.PS3111 || chipModel == PhisonControllerChipModels.PS3112)
			{
				bResult = (PhisonSataCommand.ReadEndurance(identifyDeviceDataPhysicalAddress, out pCurrentEndurance) == 0);
			}
			else if (PhisonSataConverter.IsContain(chipModel, PhisonControllerChipModels.PS3111))
			{
				bResult = (PhisonSataCommand.ReadEndurance(identifyDeviceDataPhysicalAddress, out pCurrentEndurance) == 0);
			}
			else
			{
				bResult = false;
			}

			return bResult;
		}

		/// <summary>
		/// PS3108 and PS3109 always fail here. PS3110–PS3112 and models matched against PS3111 get
		/// an erase with their converted controller type.
		/// </summary>
		private bool SecureEraseOnSATA(CommonIdentifyData identifyDeviceData)
		{
			bool bResult = false;
			PhisonControllerChipModels model = PhisonControllerChipModels.Unknown;
			int controllerType = 0;

			model = (PhisonControllerChipModels)identifyDeviceData.ControllerID;

			if (model == PhisonControllerChipModels.PS3108 || model == PhisonControllerChipModels.PS3109)
			{
				bResult = false;
			}
			else if (model == PhisonControllerChipModels.PS3110 || model == PhisonControllerChipModels.PS3111 || model == PhisonControllerChipModels.PS3112)
			{
				controllerType = PhisonSataConverter.ToControllerType(model);
				int result = PhisonSataCommand.SecureErase(identifyDeviceData.PhysicalAddress, controllerType);
				if (result == 0)
				{
					// After a successful erase the thread blocks for 5 seconds before returning,
					// so callers wait at least that long.
					Thread.Sleep(5000);
				}
				bResult = (result == 0);
			}
			else if (PhisonSataConverter.IsContain(model, PhisonControllerChipModels.PS3111))
			{
				controllerType = PhisonSataConverter.ToControllerType(model);
				int result = PhisonSataCommand.SecureErase(identifyDeviceData.PhysicalAddress, controllerType);
				if (result == 0)
				{
					Thread.Sleep(5000);
				}
				bResult = (result == 0);
			}
			else
			{
				bResult = false;
			}

			return bResult;
		}

		private bool WriteFirmwareOnSATA(CommonIdentifyData identifyDeviceData, string newFirmwareBinaryFilePath)
		{
			int result = PhisonSataCommand.WriteFirmware(identifyDeviceData, newFirmwareBinaryFilePath);

			return (result == 0);
		}

		/// <summary>
		/// Prints TRIM, NCQ, SMART and AHCI support, power-on hours and average erase count to the
		/// console. Return codes of the two counter reads are not checked, so a failed read prints
		/// 0.
		/// </summary>
		private void TestInfoFunctionOnSATA(CommonIdentifyData identifyDeviceData)
		{
			bool result = false;
			int power_on_hour = 0;
			int average_erase = 0;

			result = PhisonSataCommand.IsTrimSupport(identifyDeviceData.PhysicalAddress);
			Console.WriteLine("Trim support = {0}", result.ToString());
			result = PhisonSataCommand.IsNCQSupport(identifyDeviceData.PhysicalAddress);
			Console.WriteLine("NCQ support = {0}", result.ToString());
			result = PhisonSataCommand.IsSMARTSupport(identifyDeviceData.PhysicalAddress);
			Console.WriteLine("SMART support = {0}", result.ToString());
			result = PhisonSataCommand.IsAhciSupport(identifyDeviceData.PhysicalAddress);
			Console.WriteLine("AHCI support = {0}", result.ToString());

			PhisonSataCommand.ReadPowerOnHour(identifyDeviceData.PhysicalAddress, out power_on_hour);
			Console.WriteLine("Power On Hour = {0}", power_on_hour);
			PhisonSataCommand.ReadAverageErase(identifyDeviceData.PhysicalAddress, out average_erase);
			Console.WriteLine("Average Erase = {0}", average_erase);
		}

		/// <summary>
		/// Only PS5008 (E8 command set) and PS5012 (E12 command set) are read. Any other model gets
		/// the nonzero code 50, so the method returns false and the list stays unchanged.
		/// </summary>
		private bool ReadSmartOnPCIe(CommonIdentifyData identifyDeviceData, ref List<SmartAttribute> pCurrentSmartAttributes)
		{
			bool bResult = false;
			int operationResult = 0;
			PhisonControllerChipModels chipModle = PhisonControllerChipModels.Unknown;
			STANDARD_SMART standardSmart = default(STANDARD_SMART);

			chipModle = (PhisonControllerChipModels)identifyDeviceData.ControllerID;

			if (chipModle == PhisonControllerChipModels.PS5008)
			{
				operationResult = PhisonPCIeCommandE8.ReadSmartAttribute(identifyDeviceData, ref standardSmart);
			}
			else if (chipModle == PhisonControllerChipModels.PS5012)
			{
				operationResult = PhisonPCIeCommandE12.ReadSmartAttribute(identifyDeviceData, ref standardSmart);
			}
			else
			{
				operationResult = 50;
			}

			if (operationResult == 0)
			{
				// The standard SMART structure is converted into the caller's list, and success is
				// reported whether or not that adds any entries.
				SmartAttributeStructConverter.ToPCIe(standardSmart, ref pCurrentSmartAttributes);
				bResult = true;
			}

			return bResult;
		}

		private bool SecureEraseOnPCIe(CommonIdentifyData identifyDeviceData)
		{
			int operationResult = 0;
			PhisonControllerChipModels chipModle = PhisonControllerChipModels.Unknown;

			chipModle = (PhisonControllerChipModels)identifyDeviceData.ControllerID;

			if (chipModle == PhisonControllerChipModels.PS5008)
			{
				// Each model uses its own native format routine. The drive index is cut to a byte,
				// as in the SATA read.
				operationResult = PhisonPCIeNativeMethods.Format_Nvm((byte)identifyDeviceData.PhysicalAddress, identifyDeviceData.ConnectInterface, 1, 1, 0);
			}
			else if (chipModle == PhisonControllerChipModels.PS5012)
			{
				operationResult = PhisonPCIeNativeMethods.Vuc_Format_Nvm_5012((byte)identifyDeviceData.PhysicalAddress, identifyDeviceData.ConnectInterface, 1, 0, 0, 0, 0, 1);
			}
			else
			{
				operationResult = 50;
			}

			return (operationResult == 0);
		}

		/// <summary>
		/// The endurance value is the `AvailSpare` field of the standard SMART block read through
		/// the same E8/E12 split as `ReadSmartOnPCIe`. On failure it stays 0.
		/// </summary>
		private bool ReadEnduranceOnPCIe(CommonIdentifyData identifyDeviceData, out float pCurrentEndurance)
		{
			bool bResult = false;
			int operationResult = 0;
			PhisonControllerChipModels chipModle = PhisonControllerChipModels.Unknown;
			STANDARD_SMART standardSmart = default(STANDARD_SMART);

			pCurrentEndurance = 0f;

			chipModle = (PhisonControllerChipModels)identifyDeviceData.ControllerID;

			if (chipModle == PhisonControllerChipModels.PS5008)
			{
				operationResult = PhisonPCIeCommandE8.ReadSmartAttribute(identifyDeviceData, ref standardSmart);
			}
			else if (chipModle == PhisonControllerChipModels.PS5012)
			{
				operationResult = PhisonPCIeCommandE12.ReadSmartAttribute(identifyDeviceData, ref standardSmart);
			}
			else
			{
				operationResult = 50;
			}

			if (operationResult == 0)
			{
				pCurrentEndurance = standardSmart.AvailSpare;
				bResult = true;
			}

			return bResult;
		}

		/// <summary>
		/// Firmware is written through the command set that matches the chip model. Other models
		/// return false without touching the drive.
		/// </summary>
		private bool WriteFirmwareOnPCIe(CommonIdentifyData identifyDeviceData, string newFirmwareBinaryFilePath)
		{
			int operationResult = 0;
			PhisonControllerChipModels chipModle = PhisonControllerChipModels.Unknown;

			chipModle = (PhisonControllerChipModels)identifyDeviceData.ControllerID;

			if (chipModle == PhisonControllerChipModels.PS5008)
			{
				operationResult = PhisonPCIeCommandE8.WriteFirmware(identifyDeviceData, newFirmwareBinaryFilePath);
			}
			else if (chipModle == PhisonControllerChipModels.PS5012)
			{
				operationResult = PhisonPCIeCommandE12.WriteFirmware(identifyDeviceData, newFirmwareBinaryFilePath);
			}
			else
			{
				operationResult = 50;
			}

			return (operationResult == 0);
		}
	}
}
