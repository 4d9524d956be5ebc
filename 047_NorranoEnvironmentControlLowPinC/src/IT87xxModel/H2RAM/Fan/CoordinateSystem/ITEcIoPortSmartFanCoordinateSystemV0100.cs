/*
 * Serves the H2RAM smart-fan coordinate system through an EC I/O port rather than mapped shared
 * memory. The constructor accepts only the IT8791E. It then points the function offset at the fan
 * base, fixes the input counts, reads the content version, and enables itself only if the version
 * check passes. Shared-memory hooks are stubs that report success. All reads and writes funnel
 * through ReadByteEx and WriteByteEx, which add the function offset to each space offset. The 16-
 * and 32-bit forms are built from single bytes in little-endian order.
 */
using System;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.CoordinateSystem
{
	public class ITEcIoPortSmartFanCoordinateSystemV0100 : ITH2RamSmartFanCoordinateSystemV0100
	{
		/// <summary>
		/// Stays null when the chip is rejected, so every ReadByteEx then returns zero with valid
		/// false.
		/// </summary>
		private IT879xECIoPort        m_ioPortManager;

		// h2ramAddress: see ITE document "A328_A338_EC_Datasheet_V0.2.pdf"
		public ITEcIoPortSmartFanCoordinateSystemV0100 (ChipModels chip, ushort baseAddress, uint h2ramAddressBits, byte version)
		: base()
		{
			Boolean supportBaseAddress=false;
			Int32 mainVersion=0, subVersion=0;
			IT879x2H2RAMBaseAddressRegisterValue   ihb;
			
			m_ioPortManager = null;
			// Only the IT8791E continues. Any other chip returns here, leaving the port accessor
			// null and the counts and version unset.
			switch (chip)
			{
			case ChipModels.IT8795E   :
			
				supportBaseAddress = false;
				break;
			
			case ChipModels.IT8791E   :
			
				supportBaseAddress = true;
				break;
			
			default                   :
			
				supportBaseAddress = false;
				break;
			
			}
			
			if (!supportBaseAddress)
				return;
			
			ECAddressMap.BaseAddress = baseAddress;
			ChipModel = chip;
			Version = version;
			
			this.IsSupported = false;
			
			ihb = this.H2RAMBaseAddressSet.RegisterValue as IT879x2H2RAMBaseAddressRegisterValue;
			
			if (ihb!=null)
				ihb.ChipModel = chip;
			
			// Every ReadByteEx and WriteByteEx adds this offset to its space offset, e.g. space
			// offset 0x02 becomes port address 0x902.
			this.H2RAMBaseAddressSet.RegisterValue.Value = h2ramAddressBits;
			this.H2RAMBaseAddressSet.RegisterValue.FunctionOffset = ITEcIoPortInfoParser.EC_SPACE_FAN_OFFSET_BASE;
			this.H2RAMBaseAddressSet.PhysicalMemoryMap.Reset();
			
			this.FanControlRegisterCount   = 3;
			this.ActualFanControlRegisterCount = 3;
			this.FanTachometerInputCount   = this.ActualFanControlRegisterCount;
			this.TemperatureInputCount     = 3;
			this.VoltageInputCount         = 0;
			this.MaxPwmValue = 255;
			
			this.IsSupported = false;
			
			// Created before RetrieveVersion and InitSymbolSpaceOffsets run, so byte accesses from
			// this point on reach the port instead of returning invalid.
			m_ioPortManager = new IT879xECIoPort();
			
			this.RetrieveVersion(out mainVersion, out subVersion);
			this.ContentVersion = new System.Version(mainVersion, subVersion);
			
			// A failed version check leaves IsSupported false and skips the offset setup, though
			// ContentVersion is still recorded.
			if (!this.CheckSupport2FeatureVersion(mainVersion, subVersion))
				return;
			
			this.IsSupported = true;
			this.InitSymbolSpaceOffsets();
		}
		
		/// <summary>
		/// With no shared memory to map, these hooks do nothing and report success, including an
		/// enabled previous state.
		/// </summary>
		protected override Boolean EnableShareMemory(Boolean bEnable)
		{
			return true;
		}
		
		protected override Boolean EnableShareMemory(Boolean bEnable, out Boolean pPreviousEnableStatus)
		{
			pPreviousEnableStatus = true;
			return true;
		}
		
		protected override Boolean MountShareMemory(UInt32 shareMemorySize)
		{
			return true;
		}

		protected override void UnmountShareMemory()
		{
		}
		
		protected override Byte ReadByteEx(Int32 spaceOffset, out Boolean valid)
		{
			Byte value=0;
			UInt32 address=0;
			
			valid = false;
			
			// No port accessor means no access: the result is zero with valid false.
			if (m_ioPortManager==null)
				return value;

			// Any exception from the address sum or the port read yields zero with valid false.
			try {
				address = (UInt32)(this.H2RAMBaseAddressSet.RegisterValue.FunctionOffset + spaceOffset);
				
				valid = m_ioPortManager.Read(address, out value);
			}
			catch (System.Exception) {
				value = 0;
			}
			
			return value;
		}

		protected override Boolean WriteByteEx(Int32 spaceOffset, Byte value)
		{
			Boolean bRet=false;
			UInt32 address=0;
			
			// There is no null check here; a missing accessor throws inside the try and is
			// reported as false.
			try {
				address = (UInt32)(this.H2RAMBaseAddressSet.RegisterValue.FunctionOffset + spaceOffset);
				
				bRet = m_ioPortManager.Write(address, value);
			}
			catch (System.Exception) {
				bRet = false;
			}
			
			return bRet;
		}
		
		/// <summary>
		/// Reads the low byte, then the high byte at the next offset, e.g. 0x34 then 0x12 give
		/// 0x1234. If the first read fails, the result is zero and invalid; otherwise valid comes
		/// from the second read.
		/// </summary>
		protected override UInt16 ReadUInt16Ex(Int32 spaceOffset, out Boolean valid)
		{
			UInt16 value=0;
			Int32  tempOffset=0;
			Byte   tempByte=0;
			
			valid = false;
			tempOffset = spaceOffset;
			tempByte = this.ReadByteEx(tempOffset, out valid);
			
			if (valid)
			{
				if (tempByte!=0)
				{
					value = tempByte;
				}
				
				valid = false;
				tempOffset++;
				tempByte = this.ReadByteEx(tempOffset, out valid);
				
				if (tempByte!=0)
				{
					value |= (UInt16)(tempByte << 8);
				}
			}
			
			return value;
		}

		/// <summary>
		/// Writes the low byte first and stops if that write fails, e.g. 0x1234 writes 0x34 then
		/// 0x12; a value of zero writes two zero bytes.
		/// </summary>
		protected override Boolean WriteUInt16Ex(Int32 spaceOffset, UInt16 value)
		{
			Boolean bRet=false;
			Int32  tempOffset=0;
			Byte   tempByte=0;
			
			tempOffset = spaceOffset;
			
			if (value>0)
				tempByte = (Byte)((Byte)value & 0x00FF);
				
			bRet = this.WriteByteEx(tempOffset, tempByte);
			
			if (!bRet)
				return bRet;
				
			tempOffset++;
			
			if (value>0)
				tempByte = (Byte)((value & 0xFF00)>>8);
				
			bRet = this.WriteByteEx(tempOffset, tempByte);
			
			return bRet;
		}

		/// <summary>
		/// Assembles four bytes little-endian, e.g. 0x78, 0x56, 0x34, 0x12 give 0x12345678. A
		/// failed read stops the loop with valid false and keeps the bytes gathered so far.
		/// </summary>
		protected override UInt32 ReadUInt32Ex(Int32 spaceOffset, out Boolean valid)
		{
			UInt32 longValue=0;
			Int32  tempOffset=0;
			Byte   tempByte=0;
			Int32  shiftNumber=0;
			
			valid = false;

			try
			{
				for (Int32 i=0; i<sizeof(UInt32); i++)
				{
					tempOffset = spaceOffset + i;

					tempByte = this.ReadByteEx(tempOffset, out valid);
				
					if (!valid)
						break;
					
					if (tempByte!=0)
					{
						if (i==0)
						{
							longValue = tempByte;
						}
						else
						{
							shiftNumber = (8 * i);
							
							longValue |= ((UInt32)tempByte << shiftNumber);
						}
					}
				}
			}
			catch (System.Exception)
			{
				longValue = 0;
			}
			
			return longValue;
		}
		
		/// <summary>
		/// Writes the four bytes lowest first and stops at the first failed write, leaving earlier
		/// bytes already written.
		/// </summary>
		protected override Boolean WriteUInt32Ex(Int32 spaceOffset, UInt32 value)
		{
			Boolean bRet=false;
			Int32  tempOffset=0;
			Byte   tempByte=0;
			Int32  shiftNumber=0;
			
			try {
				for (Int32 i=0; i<sizeof(UInt32); i++)
				{
					tempOffset = spaceOffset + i;

					if (value>0)
					{
						if (i==0)
						{
							tempByte = (Byte)((Byte)value & 0xFF);
						}
						else
						{
							shiftNumber = (8 * i);

							tempByte = (Byte)((value >> shiftNumber) & 0xFF);
						}
					}

					bRet = this.WriteByteEx(tempOffset, tempByte);
				
					if (!bRet)
						break;
				}
			}
			catch (System.Exception)
			{
				bRet = false;
			}
			
			return bRet;
		}
	}
}
