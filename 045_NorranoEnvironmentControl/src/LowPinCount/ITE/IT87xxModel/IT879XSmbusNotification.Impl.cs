/*
 * Reads and writes register 0x29 through an address/data port pair, with the data port at base+1,
 * using SuperIO's ReadByte and WriteByte. EnableSMBusFlag rewrites bit 0, IsEnableSMBusFlag reads
 * bit 0, and IsEnableECReadyFlag reads bit 1. Each method returns false without touching the ports
 * when either port is 0.
 */
using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel
{
	internal class IT879XSmbusNotification : SuperIO
	{
		/// <summary>
		/// 29h: IT8786 SMBus Select (R/W)
		/// Bit[7:2] Reserved
		/// Bit1 IT8686SMBus_ECReady
		/// Bit0 EnableIT8686SMBusSlave
		/// </summary>
		private const byte OFFSET_29H_BIOS_ENABLE8686SMBUS = 0x29;

        /// <summary>
        /// For IT879X.
        /// </summary>
        /// <param name="chip"></param>
        /// <param name="baseAddress"></param>
		public IT879XSmbusNotification(ChipModels chip, ushort baseAddress)
		{
			this.AddressRegister = baseAddress;
			// Convert.ToUInt16 throws for a base of 0xFFFF, because base+1 does not fit.
			this.DataRegister = Convert.ToUInt16(baseAddress + 1);
			this.MutexName = "IT879XBRAMMutex";
		}

		#region public properties

		public ushort AddressRegister { get; protected set; }

		public ushort DataRegister { get; protected set; }

		#endregion

		#region public methods

		/// <summary>
		/// Switch SMBus Path.
		/// 0: IT8786 controls SMBus unconditionally
		/// 1: EC controls SMBus controller by itself
		/// </summary>
		/// <param name="bEnableIT8686SMBusSlave"></param>
		/// <returns></returns>
		public bool EnableSMBusFlag(bool bEnableIT8686SMBusSlave)
		{
			bool bRet = false;
			byte cOffset29hSMBusSelectValue = 0;
			byte cNewValue = 0;

			if(this.AddressRegister == 0 || this.DataRegister == 0)
			{
				return bRet;
			}

			cOffset29hSMBusSelectValue = this.ReadByte(this.AddressRegister, this.DataRegister, OFFSET_29H_BIOS_ENABLE8686SMBUS);
			// For a nonzero value, the other bits are kept and only bit 0 changes: 0x06 becomes
			// 0x07 when enabling, and 0x07 becomes 0x06 when disabling.
			if(cOffset29hSMBusSelectValue > 0x00)
			{
				if(bEnableIT8686SMBusSlave)
				{
					cNewValue = Convert.ToByte((cOffset29hSMBusSelectValue & 0xFE) + 0x01);
				}
				else
				{
					cNewValue = Convert.ToByte(cOffset29hSMBusSelectValue & 0xFE);
				}
			}
			else
			{
				// For a zero value, the register is written as 0x01 when enabling and stays 0x00
				// otherwise.
				if(bEnableIT8686SMBusSlave)
				{
					cNewValue = 0x01;
				}
			}

			// The write is issued in every case, and the method reports true without checking the
			// write's result.
			this.WriteByte(this.AddressRegister, this.DataRegister, OFFSET_29H_BIOS_ENABLE8686SMBUS, cNewValue);
			bRet = true;
			return bRet;
		}

		/// <summary>
		/// 0: IT8786 controls SMBus unconditionally
		/// 1: EC controls SMBus controller by itself
		/// </summary>
		/// <returns></returns>
		public bool IsEnableSMBusFlag()
		{
			bool bRet = false;
			byte cOffset29hSMBusSelectValue = 0;

			if (this.AddressRegister == 0 || this.DataRegister == 0)
			{
				return bRet;
			}

			cOffset29hSMBusSelectValue = this.ReadByte(this.AddressRegister, this.DataRegister, OFFSET_29H_BIOS_ENABLE8686SMBUS);
			// Bit 0 set means the EC controls the SMBus controller.
			bRet = (cOffset29hSMBusSelectValue & 0x01) == 0x01;
			return bRet;
		}

		
		public bool IsEnableECReadyFlag()
		{
			bool bRet = false;
			byte cOffset29hSMBusSelectValue = 0;

			if (this.AddressRegister == 0 || this.DataRegister == 0)
			{
				return bRet;
			}

			cOffset29hSMBusSelectValue = this.ReadByte(this.AddressRegister, this.DataRegister, OFFSET_29H_BIOS_ENABLE8686SMBUS);
			// Bit 1 is polled by IT879XSynchronizationManagement after bit 0 is cleared.
			bRet = (cOffset29hSMBusSelectValue & 0x02) == 0x02;
			return bRet;
		}

		#endregion
	}
}
