using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
	internal partial class ITH2RamBase
	{
		/// <summary>
		/// The ITE chip vendor id.
		/// </summary>
		protected const byte ITE_VENDOR_ID = 0x90;
		protected const byte ADDRESS_REGISTER_OFFSET = 0x05;
		protected const byte DATA_REGISTER_OFFSET = 0x06;

		/// <summary>
		/// The CONFIGURATION REGISTER.
		/// The CHIP ID BYTE 1 REGISTER.
		/// According ITE IT8708E/IT8705F/IT8755E V0.5.1 22.7 Configuration Register (Index 00h)
		/// Section: Logical Device Configuration Registers
		/// </summary>
		protected const byte CONFIGURATION_REGISTER = 0x00;

		/// <summary>
		/// The Vendor ID REGISTER.
		/// According ITE IT8708E/IT8705F/IT8755E v0.5.1
		/// 22.10 Vendor ID Register (Index 58h)
		/// Bit[7:0] Vendor ID = 90h (read only)
		/// </summary>
		protected const byte VENDOR_ID_REGISTER = 0x58;

		private ISABridgeBase m_isaBridgeMgr;

		#region private methods

		/// <summary>
		/// Initializes an instances of ISABridgeBase abstract class inheritor.
		/// </summary>
		/// <returns></returns>
		private bool InitIsaBridgeObject()
		{
			// Any vendor other than Intel or AMD leaves the result false, so share-memory calls
			// fail rather than run without a bridge.
			bool bRet = false;
			Norrano.Processor.ProcessorVendors cpuVendor = Norrano.Processor.ProcessorVendors.AMD;
			uint cpuSpeedMHz = 0;
			Norrano.Processor.Intel.IntelCodeNames targetIntelCodeName = default(Norrano.Processor.Intel.IntelCodeNames);
			Norrano.Processor.Amd.AmdCodeNames targetAmdCodeName = default(Norrano.Processor.Amd.AmdCodeNames);
			Norrano.Processor.Amd.AmdSocketTypes targetAmdSocketType = default(Norrano.Processor.Amd.AmdSocketTypes);

			// The bridge object is created once and reused; later calls skip processor detection
			// entirely.
			if (m_isaBridgeMgr != null)
			{
				bRet = true;
				return bRet;
			}

			// The processor vendor and speed decide which ISA bridge class is built, so detection
			// must run before any bridge access.
			Norrano.Processor.ProcessorInterpretor.GetProcessorManufacturerByPreparation(out cpuVendor, out cpuSpeedMHz);
			switch (cpuVendor)
			{
				case Norrano.Processor.ProcessorVendors.Intel:
					Norrano.Processor.Intel.IntelCPUParser.ToCodeName(cpuSpeedMHz, out targetIntelCodeName);
					bRet = InitIsaBridgeObject(targetIntelCodeName);
					break;
				case Norrano.Processor.ProcessorVendors.AMD:
					Norrano.Processor.Amd.AmdCPUParser.ToCodeName(cpuSpeedMHz, out targetAmdCodeName, out targetAmdSocketType);
					bRet = InitIsaBridgeObject(targetAmdCodeName);
					break;
			}

			return bRet;
		}

		/// <summary>
		/// Initializes an instances of ISABridgeBase abstract class inheritor.
		/// </summary>
		/// <param name="targetCodeName"></param>
		/// <returns></returns>
		private bool InitIsaBridgeObject(Norrano.Processor.Intel.IntelCodeNames targetCodeName)
		{
			bool bRet = false;
			try
			{
				// Only the listed Intel code names get a bridge; any other name returns false and
				// leaves the field null.
				switch (targetCodeName)
				{
				case Norrano.Processor.Intel.IntelCodeNames.Skylake:
				case Norrano.Processor.Intel.IntelCodeNames.Kabylake:
					m_isaBridgeMgr = new Norrano.EnvironmentControl.LowPinCount.Intel.SkylakeISABridge();
					bRet = true;
					break;
				case Norrano.Processor.Intel.IntelCodeNames.Haswell:
				case Norrano.Processor.Intel.IntelCodeNames.BroadwellDT:
				case Norrano.Processor.Intel.IntelCodeNames.HaswellRefresh:
				case Norrano.Processor.Intel.IntelCodeNames.BroadwellFCBGA1168Desktop:
					m_isaBridgeMgr = new Norrano.EnvironmentControl.LowPinCount.Intel.ISABridge();
					bRet = true;
					break;
				default:
					break;
				}
			}
			catch
			{
				bRet = false;
			}

			return bRet;
		}

		/// <summary>
		/// Initializes an instances of ISABridgeBase abstract class inheritor.
		/// </summary>
		/// <param name="targetCodeName"></param>
		/// <returns></returns>
		private bool InitIsaBridgeObject(Norrano.Processor.Amd.AmdCodeNames targetCodeName)
		{
			bool bRet = false;
			try
			{
				// Only the two listed AMD code names get a bridge; any other name returns false
				// and leaves the field null.
				switch (targetCodeName)
				{
				case Norrano.Processor.Amd.AmdCodeNames.Ryzen_Ridge:
				case Norrano.Processor.Amd.AmdCodeNames.Ryzen_Summit:
					m_isaBridgeMgr = new Norrano.EnvironmentControl.LowPinCount.Amd.AmdISABridge();
					bRet = true;
					break;
				default:
					break;
				}
			}
			catch
			{
				bRet = false;
			}

			return bRet;
		}

		/// <summary>
		/// Enables Share Memory or Disables Share Memory.
		/// </summary>
		/// <param name="bEnable"></param>
		/// <returns></returns>
		protected bool EnableShareMemory(bool bEnable)
		{
			bool bPreviousEnableStatus = false;

			return EnableShareMemory(bEnable, out bPreviousEnableStatus);
		}

		/// <summary>
		/// Enables Share Memory or Disables Share Memory.
		/// </summary>
		/// <param name="bEnable"></param>
		/// <param name="pPreviousEnableStatus"></param>
		/// <returns></returns>
		protected bool EnableShareMemory(bool bEnable, out bool pPreviousEnableStatus)
		{
			bool bRet = false;
			pPreviousEnableStatus = false;

			try
			{
				// The bridge is created lazily here, so the first call also pays for processor
				// detection.
				bRet = InitIsaBridgeObject();
				if (!bRet)
				{
					return bRet;
				}

				// The previous enable state comes back through the out parameter so a caller can
				// restore it afterwards.
				bRet = m_isaBridgeMgr.EnableShareMemory(bEnable, out pPreviousEnableStatus);
			}
			catch
			{
				bRet = false;
			}

			return bRet;
		}

		/// <summary>
		/// Make sure the PnP Mode is supported before calling this method.
		/// </summary>
		/// <param name="shareMemorySize"></param>
		/// <returns></returns>
		protected bool MountShareMemory(uint shareMemorySize)
		{
			bool bRet = false;
			// A zero base address means no window was configured, so there is nothing to map.
			if (H2RamBaseAddress == 0)
			{
				return bRet;
			}

			// A nonzero mapped address means the window is already mounted; mounting twice is
			// refused instead of remapping.
			if (H2RamPhysicalAddress != 0)
			{
				return bRet;
			}

			// A zero size is rejected before any native mapping call is made.
			if (shareMemorySize == 0)
			{
				return bRet;
			}

			try
			{
				// The mapped address is stored here; the Ex read and write helpers dereference it
				// directly.
				H2RamPhysicalAddress = Norrano.NativeFunctions.NativeYccMethods.MapMemEx(H2RamBaseAddress, shareMemorySize);
				bRet = true;
			}
			catch
			{
				bRet = false;
			}

			return bRet;
		}

		/// <summary>
		/// Clears the mapped address even when unmapping throws, so a later mount is not blocked by
		/// a stale value.
		/// </summary>
		protected void UnmountShareMemory()
		{
			if (H2RamPhysicalAddress == 0)
			{
				return;
			}

			try
			{
				Norrano.NativeFunctions.NativeYccMethods.UnMapMemEx(H2RamPhysicalAddress);
				H2RamPhysicalAddress = 0;
			}
			catch
			{
				H2RamPhysicalAddress = 0;
			}
		}

		/// <summary>
		/// Index/data port pair: the register index goes to the address port, then the value is
		/// read from the data port.
		/// </summary>
		protected byte ReadByte(byte register, out bool valid)
		{
			byte val = 0x00;
			valid = false;
			try
			{
				// IT8708 LRM v0.5.1
				// PAGE 21 of 217
				// 3.1.1. ADD - ADDRESS REGISTER ($xx05)
				Norrano.NativeFunctions.NativeYccMethods.gb_outp(this.AddressRegister, register);

				val = Norrano.NativeFunctions.NativeYccMethods.gb_inp(this.DataRegister);
				// Reading the address port back checks that the index written is still latched; if
				// it differs, the read is reported invalid.
				valid = register == Norrano.NativeFunctions.NativeYccMethods.gb_inp(this.AddressRegister);
			}
			catch
			{
				val = 0x00;
				valid = false;
			}

			return val;
		}

		protected bool WriteByte(byte register, byte value)
		{
			bool bRet = false;

			try
			{
				// IT8708 LRM v0.5.1
				// PAGE 21 of 217
				// 3.1.1. ADD - ADDRESS REGISTER ($xx05)
				Norrano.NativeFunctions.NativeYccMethods.gb_outp(this.AddressRegister, register);

				Norrano.NativeFunctions.NativeYccMethods.gb_outp(this.DataRegister, value);
				// As in ReadByte, success means the address port still holds the register index
				// after the write.
				bRet = register == Norrano.NativeFunctions.NativeYccMethods.gb_inp(this.AddressRegister);
			}
			catch
			{
				bRet = false;
			}

			return bRet;
		}

		/// <summary>
		/// Reads one byte of EC space from the mounted share memory.
		/// Make sure the share memory is mounted before calling this method.
		/// </summary>
		/// <param name="spaceOffset"></param>
		/// <param name="valid"></param>
		/// <returns></returns>
		protected unsafe byte ReadByteEx(int spaceOffset, out bool valid)
		{
			byte ret = 0x00;
			UInt64 offset = 0;
			byte* pVal = null;

			valid = false;
			if (H2RamBaseAddress == 0)
			{
				return ret;
			}

			if (H2RamPhysicalAddress == 0)
			{
				return ret;
			}

			try
			{
				// The offset is added to the mapped address with no bounds check, so callers must
				// keep it inside the mounted size.
				offset = (UInt64)spaceOffset;
				pVal = (byte*)(H2RamPhysicalAddress + offset);
				ret = *pVal;
				valid = true;
			}
			catch
			{
				ret = 0x00;
			}

			return ret;
		}

		/// <summary>
		/// Writes one byte to EC space in the mounted share memory.
		/// Make sure the share memory is mounted before calling this method.
		/// </summary>
		/// <param name="spaceOffset"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		protected unsafe bool WriteByteEx(int spaceOffset, byte value)
		{
			bool bRet = false;
			UInt64 offset = 0;
			byte* pVal = null;

			if (H2RamBaseAddress == 0)
			{
				return bRet;
			}

			if (H2RamPhysicalAddress == 0)
			{
				return bRet;
			}

			try
			{
				offset = (UInt64)spaceOffset;
				// The offset must lie inside the mounted window; nothing here limits it.
				pVal = (byte*)(H2RamPhysicalAddress + offset);
				*pVal = value;
				bRet = true;
			}
			catch
			{
				bRet = false;
			}

			return bRet;
		}

		/// <summary>
		/// Reads four bytes at the offset; the offset plus four must stay inside the mounted
		/// window.
		/// </summary>
		protected unsafe UInt32 ReadUInt32Ex(int spaceOffset, out bool valid)
		{
			UInt32 ret = 0;
			UInt32* pVal = null;
			ulong offset = 0;

			valid = false;
			if (H2RamBaseAddress == 0)
			{
				return ret;
			}

			if (H2RamPhysicalAddress == 0)
			{
				return ret;
			}

			try
			{
				offset = (UInt64)spaceOffset;
				pVal = (UInt32*)(H2RamPhysicalAddress + offset);
				ret = *pVal;
				valid = true;
			}
			catch
			{
				ret = 0x00;
			}

			return ret;
		}

		/// <summary>
		/// Writes four bytes at the offset; the offset plus four must stay inside the mounted
		/// window.
		/// </summary>
		protected unsafe bool WriteUInt32Ex(int spaceOffset, UInt32 value)
		{
			bool bRet = false;
			UInt32* pVal = null;
			ulong offset = 0;

			if (H2RamBaseAddress == 0)
			{
				return bRet;
			}

			if (H2RamPhysicalAddress == 0)
			{
				return bRet;
			}

			try
			{
				offset = (UInt64)spaceOffset;
				pVal = (UInt32*)(H2RamPhysicalAddress + offset);
				*pVal = value;
				bRet = true;
			}
			catch
			{
				bRet = false;
			}

			return bRet;
		}

		#endregion
	}
}
namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    internal partial class ITH2RamBase
    {
		/// <summary>
		/// Each subclass may replace this mutex name with its own.
		/// </summary>
		public ITH2RamBase()
		{
			this.MutexName = "ITH2RamBaseMutex";
		}

		#region public properties

		public ChipModels ChipModel { get; protected set; }
		public byte Version { get; protected set; }

		/// <summary>
		/// Indicates if the specific slave address supports the Extra Features.
		/// </summary>
		public bool Supported { get; protected set; }

		public ushort BaseAddress { get; protected set; }
		public ushort AddressRegister { get; protected set; }
		public ushort DataRegister { get; protected set; }
		public ushort GpioAddress { get; protected set; }

		public UInt32 H2RamBaseAddress { get; protected set; }
		public UInt64 H2RamPhysicalAddress { get; protected set; }
		/// <summary>
		/// IT879X support 3-bit H2RAM address bits.
		/// IT876X support 7-bit H2RAM address bits.
		/// </summary>
		public UInt16 H2RamAddressBits { get; protected set; }

		public string MutexName { get; protected set; }

		#endregion
	}
}
