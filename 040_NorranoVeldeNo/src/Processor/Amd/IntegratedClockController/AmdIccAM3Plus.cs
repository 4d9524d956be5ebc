using System;
using System.Linq;

using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;

namespace Norrano.VeldeNo.Processor.Amd.IntegratedClockController
{
	/// <summary>
	/// AMD AM3+ platform ICC class
	/// </summary>
	internal class AmdIccAM3Plus : AmdIcc
	{
		/// <summary>
		/// Default ctor.
		/// </summary>
		public AmdIccAM3Plus()
			: this(null)
		{
		}

		/// <summary>
		/// Revision 4770 DIV index table.
		/// </summary>
		protected uint[] RS4770_DIV = new uint[8] { 2, 3, 5, 9, 4, 6, 10, 18 };
		/// <summary>
		/// Overide ctor.
		/// </summary>
		/// <param name="oEasySetupTableManager"></param>
		public AmdIccAM3Plus(EasySetupTableManagement oEasySetupTableManager)
			: base(oEasySetupTableManager)
		{

		}

		#region ICC methods

		public override void GetBaseClock(out float pClockValue, out IccBaseClockRanges pClockRange)
		{
			uint bclkFrequency = 0;

			//output clock value.
			pClockValue = 0f;
			//output based clock range
			pClockRange = new IccBaseClockRanges();
			// Precision 2 matches the setup table, which stores the clock times 100.
			pClockRange.Precision = 2;

			//This version platform did not have internal clock generator, so can not to reading based clock form 
			//internal clock. no code to invoke "RetrieveBaseClock4InternalClockGen".
			if (InernalClockGen)
				return;
			
			try
			{
				RetrieveBaseClock4ExternalClockGen(out bclkFrequency);
				//
				pClockValue = bclkFrequency;
			}
			catch
			{
				throw;
			}
		}

		public override void SetBaseClock(float clockValue, out bool bRebootSystem)
		{
			bRebootSystem = false;

			//This version platform did not have internal clock generator, so can not to setting based clock form 
			//internal clock. no code to invoke "UpdateBaseClock4InternalClockGen".
			if (InernalClockGen)
				return;

			try
			{
				if (!UpdateBaseClock4ExternalClockGen(Convert.ToUInt32(clockValue)))
					throw new InvalidOperationException("Failed to update the base clock.");
			}
			catch
			{
				bRebootSystem = false;
				throw;
			}
		}

		public override bool IsCauseSystemInstability(float clockValue)
		{
			return false;
		}

		public override bool IsRequireIncreaseDdrVoltage(float clockValue)
		{
			return false;
		}
		#endregion ICC methods

		#region protected methods
		//AMD external clock generator(AM3+)
		protected override bool RetrieveBaseClock4ExternalClockGen(out uint pBclkFrequency)
		{
			bool bResult = false;
			byte nClockDiv = 0;
			byte sRegisterValue = 0;
			byte buffer0 = 0;
			byte buffer1 = 0;
			uint nTmpValue = 0;
			uint nFrequency = 0;
			SMBusCommand smBusCommand = new SMBusCommand(this.SMBusIoPort);

			pBclkFrequency = 0;

			try
			{
				//Command code: 0x8c
				bResult = smBusCommand.ReadByte(0xD2
												, 0x8C
												, out buffer0);
				if (!bResult)
					return bResult;

				// When bit 7 of register 0x8C is clear, the clock is reported as 200 and no
				// divider is read.
				if ((buffer0 & 0x80) != 0x80)
				{
					nFrequency = 200;
					pBclkFrequency = nFrequency;
					bResult = true;
					return bResult;
				}
				//
				//
				//Command code: 0x94
				bResult = smBusCommand.ReadByte(0xD2
										, 0x94
										, out sRegisterValue);
				if (!bResult)
					return bResult;

				// Six bits are kept here, but RS4850_DIV has only eight entries, so an index of 8
				// or more throws and the catch returns false.
				sRegisterValue &= 0x3F;
				nClockDiv = Convert.ToByte(RS4850_DIV[sRegisterValue]);

				//Command code: 0x90
				bResult = smBusCommand.ReadByte(0xD2
										, 0x90
										, out buffer0);
				if (!bResult)
					return bResult;
				//Command code: 0x91
				bResult = smBusCommand.ReadByte(0xD2
										, 0x91
										, out buffer1);
				if (!bResult)
					return bResult;

				int nTmpBytes01 = ((buffer1 << 8) | buffer0);
				nFrequency = Convert.ToUInt32(nTmpBytes01);

				nTmpValue = Convert.ToByte((buffer0 & 0x3F));
				nTmpValue = nTmpValue * 100000;
				nFrequency = Convert.ToUInt32(((UInt64)((nTmpBytes01 >> 5) & 0x7FF) * 5000000) / nTmpValue / nClockDiv);
				pBclkFrequency = nFrequency;
				//
				bResult = true;
			}
			catch
			{
				bResult = false;
			}
			//
			return bResult;
		}

		//AMD external clock generator(AM3+)
		protected override bool UpdateBaseClock4ExternalClockGen(uint nBclkFrequency)
		{
			bool bResult = false;
			byte nClockDiv = 0;
			byte sRegisterValue = 0;
			byte buffer0 = 0;
			byte buffer1 = 0;
			ushort nValue = 0;
			SMBusCommand smBusCommand = null;

			//
			if (nBclkFrequency == 0)
			{
				return bResult;
			}
			//
			smBusCommand = new SMBusCommand(this.SMBusIoPort);
			//Command code: 0x8c
			bResult = smBusCommand.ReadByte(0xD2
											, 0x8C
											, out buffer0);
			if (!bResult)
				return bResult;

			// Bit 7 of 0x8C is set first, the same bit the read path checks, before the new
			// frequency is written.
			buffer0 |= 0x80;

			bResult = smBusCommand.WriteByte(0xD2
											, 0x8C
											, buffer0);
			if (!bResult)
				return bResult;
			//
			//Command code: 0x94
			bResult = smBusCommand.ReadByte(0xD2
										, 0x94
										, out sRegisterValue);
			if (!bResult)
				return bResult;

			sRegisterValue &= 0x3F;
			// An index past the eight-entry table stops here; bResult is still true from the last
			// write, so this returns true without writing the frequency.
			if (sRegisterValue >= RS4850_DIV.Count())
				return bResult;

			nClockDiv = Convert.ToByte(RS4850_DIV[sRegisterValue]);
			//
			buffer1 = 50;
			// The frequency word is built with 50 in its low bits and the computed value shifted
			// left by five above them.
			nValue = Convert.ToUInt16((Convert.ToUInt16(((UInt64)nBclkFrequency * nClockDiv * buffer1 * 100000) / 5000000) << 5) | buffer1);
			//Command code: 0x90
			bResult = smBusCommand.WriteWord(0xD2
											, 0x90
											, nValue);
			//
			return bResult;
		}
		#endregion protected methods
	}// internal class AmdIccAM3Plus : AmdIcc
}
