/*
 * Reads and changes the base clock (BCLK) on older AMD chipsets. It works either through an
 * on-chip clock generator, reached by mapping physical registers, or through an external
 * generator, reached over SMBus at device address 0xD2. The constructor calls InitObjects, which
 * runs RetrieveClockMode once to set InernalClockGen and SMBusIoPort, and GetBaseClock and
 * SetBaseClock branch on those values afterwards. SetBaseClock writes the hardware directly only
 * when the requested value lies on its mode's side of 135. Otherwise it stores the value, scaled
 * by 100, in the easy setup table and reports that a reboot is needed.
 */
using System;
using System.Linq;

using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;
using Norrano.Win32.YCC;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;

namespace Norrano.VeldeNo.Processor.Amd.IntegratedClockController
{
	/// <summary>
	/// AMD ICC general class
	/// </summary>
	internal class AmdIcc : IccBase
	{
		#region Constants
		/// <summary>
		/// AMD clock generator controller base address
		/// </summary>
		protected const uint AMD_CLKGEN_BASE_ADDRESS = 0xFED80E00;
		/// <summary>
		/// AMD SMBus IO port
		/// </summary>
		protected const uint AMD_SMBUS_IOPORT = 0xB00;

		/// <summary>
		/// Null unless a manager was passed to the constructor; UpdateBaseClockInEasySetupTable
		/// fills it from EasySetupTableManagement.Instance on first use.
		/// </summary>
		protected EasySetupTableManagement m_easySetupMgr;
		#endregion Constants

		/// <summary>
		/// Default Ctor.
		/// </summary>
		public AmdIcc()
			: this(null)
		{
		}
		/// <summary>
		/// Revision 4850 DIV index table.
		/// </summary>
		protected uint[] RS4850_DIV = new uint[8] { 4,5,6,9,8,10,12,18 };

		/// <summary>
		/// Hudson internal clock value mapping table.
		/// </summary>
		protected uint[] AMD_HUDSON_INTERNAL_TABLE = new uint[51] 
		{ 
			24,		1305,	1049,	537,	25,		
			1050,	1050,	538,	26,		26,		
			1051,	795,	27,		27,		1308,	
			796,	284,	28,		1309,	797,	
			285,	29,		1310,	1054,	542,
			30,		1311,	1311,	543,	31,
			1312,	1312,	544,	32,		1313,
			1313,	801,	289,	33,		1314,
			546,	290,	34,		1315,	1059,
			547,	35,		1316,	804,	292,
			36
		};
		
		/// <summary>
		/// Override default Ctor.
		/// </summary>
		/// <param name="oEasySetupTableManager"></param>
		public AmdIcc(EasySetupTableManagement oEasySetupTableManager)
		{
			//
			try
			{
				// InitObjects rethrows whatever it meets, and this catch turns any such failure
				// into Support false instead of letting construction fail.
				InitObjects(oEasySetupTableManager);
			}
			catch
			{
				Support = false;
			}
		}

		/// <summary>
		/// Overclocking using internal clock generator.
		/// </summary>
		public bool InernalClockGen
		{
			get;
			protected set;
		}

		/// <summary>
		/// Port handed to SMBusCommand by the external-generator read and write. RetrieveClockMode
		/// leaves it 0 in internal mode or when detection fails, and sets 0xB00 when
		/// SMBusBaseAddress reports no support.
		/// </summary>
		public uint SMBusIoPort
		{
			get;
			protected set;
		}

		#region ICC methods
		/// <summary>
		/// Precision is fixed at 2 and no range limits are filled in. The internal read yields 0 on
		/// failure and the external read's false result is discarded, so pClockValue comes back 0
		/// whenever nothing could be read.
		/// </summary>
		public override void GetBaseClock(out float pClockValue, out IccBaseClockRanges pClockRange)
		{
			uint bclkFrequency = 0;

			//output clock value.
			pClockValue = 0f;
			//output based clock range
			pClockRange = new IccBaseClockRanges();
			pClockRange.Precision = 2;

			try
			{
				if (this.InernalClockGen)
				{
					RetrieveBaseClock4InternalClockGen(out bclkFrequency);
				}
				else
				{
					RetrieveBaseClock4ExternalClockGen(out bclkFrequency);
				}
				//
				pClockValue = bclkFrequency;
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// In internal mode, values below 135 go straight to the registers and 135 or more go to
		/// the easy setup table; in external mode the split is reversed. For example, internal mode
		/// writes 120 live but sends 140 to the table. Only the table path sets bRebootSystem true.
		/// Convert.ToUInt32 rounds to nearest with ties to even, so 101.5 is written as 102.
		/// </summary>
		public override void SetBaseClock(float clockValue, out bool bRebootSystem)
		{
			bRebootSystem = false;

			try
			{
				if (InernalClockGen)
				{
					if (clockValue < 135.00f)
					{
						UpdateBaseClock4InternalClockGen(Convert.ToUInt32(clockValue));
					}
					else
					{
						UpdateBaseClockInEasySetupTable(clockValue, out bRebootSystem);
					}
				}
				else
				{
					if (clockValue >= 135.00f)
					{
						UpdateBaseClock4ExternalClockGen(Convert.ToUInt32(clockValue));
					}
					else
					{
						UpdateBaseClockInEasySetupTable(clockValue, out bRebootSystem);
					}
				}
			}
			catch 
			{
				throw;
			}
		}

		/// <summary>
		/// Returns false for every clockValue, and IsRequireIncreaseDdrVoltage below does the same,
		/// so callers never get either warning from this class.
		/// </summary>
		public override bool IsCauseSystemInstability(float clockValue)
		{
			return false;
		}

		public override bool IsRequireIncreaseDdrVoltage(float clockValue)
		{
			return false;
		}
		#endregion ICC methods

		#region Protected Methods
		/// <summary>
		/// Retrieve clock mode information.
		/// </summary>
		/// <param name="pbInternalClockGen">Is overclocking using internal(TRUE) or external(FALSE) clock generator.</param>
		/// <param name="pSMBusIoPort">When overclocking using external clock generator, return which SMBUS port that IO controller connects external clock generator. Only works when using external clock generator.</param>
		protected unsafe void RetrieveClockMode(out bool pbInternalClockGen, out uint pSMBusIoPort)
		{
			const uint MAP_AMD_SB_REGS_SIZE	= 0x100;

			uint deviceId = 0;
			System.IntPtr pAmdSbRegsBase = System.IntPtr.Zero;
			uint nAmdSbRegsSize = MAP_AMD_SB_REGS_SIZE;
			SMBusBaseAddress oSMBusBaseAddress = null;
			//
			byte* pointer = null;

			pbInternalClockGen = false;
			pSMBusIoPort = 0;
			//
			try
			{
				// Reads the first dword of PCI configuration space at bus 0, device 20, function
				// 3, which holds the device and vendor IDs together. Any value other than the
				// three listed returns with external mode and port 0.
				RetrievePciDword(0, 20, 3, 0, ref deviceId);
				//
				if (deviceId != 0x780E1022
					&& deviceId != 0x439D1002
					&& deviceId != 0x790E1022)
					return;
				//
				pAmdSbRegsBase = Norrano.Win32.YCC.NativeYccMethodWrapper.MapMem(AMD_CLKGEN_BASE_ADDRESS + 0x80
																			, nAmdSbRegsSize);
				// A failed mapping returns with the same defaults as an unsupported chipset.
				if (pAmdSbRegsBase == IntPtr.Zero) return;
				//
				pointer = (byte*)pAmdSbRegsBase.ToPointer();
				// Bit 4 of the first byte at AMD_CLKGEN_BASE_ADDRESS + 0x80 selects internal mode,
				// where the port stays 0 because no SMBus traffic follows.
				if ((*pointer & 0x10) == 0x10)
				{
					pbInternalClockGen = true;
					pSMBusIoPort = 0;
				}
				else
				{
					pbInternalClockGen = false;
					//Get the configure of SMBUS registers IO port
					oSMBusBaseAddress = SMBusBaseAddress.Instance;
					// The port comes from SMBusBaseAddress when it reports support; otherwise the
					// fixed AMD_SMBUS_IOPORT is assumed.
					if (oSMBusBaseAddress.IsSupported)
					{
						oSMBusBaseAddress.Read(true, out pSMBusIoPort);
					}
					else
					{
						pSMBusIoPort = AMD_SMBUS_IOPORT;
					}
				}
			}
			catch
			{
				// Any exception falls back to external mode with port 0 instead of propagating to
				// InitObjects.
				pbInternalClockGen = false;
				pSMBusIoPort = 0;
			}
			finally
			{
				// Unmaps only a mapping that succeeded, however the try block ended.
				if (pAmdSbRegsBase != System.IntPtr.Zero)
				{
					Norrano.Win32.YCC.NativeYccMethodWrapper.UnMapMem(pAmdSbRegsBase, nAmdSbRegsSize);
				}
			}
		}

		/// <summary>
		/// Retrieve PCI dWord register value
		/// </summary>
		/// <param name="busIndex">Bus number.</param>
		/// <param name="deviceIndex">Device number</param>
		/// <param name="functionIndex">Function number</param>
		/// <param name="offset">Register address</param>
		/// <param name="pDwordValue">Register value</param>
		protected void RetrievePciDword(uint busIndex, uint deviceIndex, uint functionIndex
												, uint offset, ref uint pDwordValue)
		{
			const int ENABLE_BIT = unchecked((int)0x80000000);
			const uint CONFIG_ADDRESS = 0xCF8;
			const uint CONFIG_DATA = 0xCFC;

			int enableBit = ENABLE_BIT;
			uint configAddr = 0;
			pDwordValue = 0;

			configAddr = unchecked((uint)enableBit);
			// Builds a CONFIG_ADDRESS value with bit 31 as enable, the bus in bits 23:16, the
			// device in 15:11, the function in 10:8 and the register offset in the low byte. For
			// bus 0, device 20, function 3, offset 0 this gives 0x80000000 | 0xA000 | 0x300 =
			// 0x8000A300. The arguments are not masked, so callers keep each within its field and
			// pass a dword-aligned offset.
			configAddr |= (busIndex << 16) | (deviceIndex << 11) | (functionIndex << 8) | offset;

			// The address write to 0xCF8 must come first because it selects which register the
			// following read of 0xCFC returns.
			Norrano.Win32.YCC.NativeYccMethodWrapper.gb_outpd(CONFIG_ADDRESS, configAddr);
			pDwordValue = Norrano.Win32.YCC.NativeYccMethodWrapper.gb_inpd(CONFIG_DATA);
		}

		/// <summary>
		/// Get base clock under internal clock generator.
		/// </summary>
		/// <param name="pBclkFrequency"></param>
		protected unsafe void RetrieveBaseClock4InternalClockGen(out uint pBclkFrequency)
		{
			const uint MAP_AMD_SB_REGS_SIZE = 0x100;

			System.IntPtr pAmdSbRegsBase = System.IntPtr.Zero;
			uint nAmdSbRegsSize = MAP_AMD_SB_REGS_SIZE;
			//
			uint* pointer = null;
			uint regValue, nTmpValue, clkValue;

			pBclkFrequency = 0;
			try
			{
				//Get internal based clock value.
				pAmdSbRegsBase = NativeYccMethodWrapper.MapMem(AMD_CLKGEN_BASE_ADDRESS + 0x18, nAmdSbRegsSize);
				if (pAmdSbRegsBase == System.IntPtr.Zero) return;
				//
				pointer = (uint*)pAmdSbRegsBase.ToPointer();
				// Reads one dword at AMD_CLKGEN_BASE_ADDRESS + 0x18;
				// UpdateBaseClock4InternalClockGen writes the same field.
				regValue = *pointer;
				//
				nTmpValue = ((regValue >> 5) & 0xFF);
				// Gathers a field split across the register: bits 12:5 become bits 7:0 and bits
				// 19:16 become bits 11:8. For example, 0x3A0 in bits 12:5 and 0x10000 in bits
				// 19:16 give 0x1D | 0x100 = 285.
				nTmpValue |= ((regValue & 0xF0000) >> 8);
				//
				NativeYccMethodWrapper.UnMapMem(pAmdSbRegsBase, nAmdSbRegsSize);
				// Zeroed after the explicit unmap so the finally block does not unmap it a second
				// time.
				pAmdSbRegsBase = System.IntPtr.Zero;

				//Conversion table of internal based clock value.
				clkValue = 0;
				// The index of the first matching entry is added to 100, so entry 0 (24) gives 100
				// and entry 20 (285) gives 120. Where the table repeats a value, such as 1050 at 5
				// and 6, the lower index wins. With no match clkValue stays 0, which cannot arise
				// from a hit, and the output stays 0.
				for (uint i = 0; i < AMD_HUDSON_INTERNAL_TABLE.Count(); i++)
				{
					if (AMD_HUDSON_INTERNAL_TABLE[i] == nTmpValue)
					{
						clkValue = 100 + i;
						break;
					}
				}
				//
				if (clkValue == 0)
					return;
				//
				pBclkFrequency = clkValue;
			}
			catch
			{
				pBclkFrequency = 0;
			}
			finally
			{
				if (pAmdSbRegsBase != System.IntPtr.Zero)
				{
					NativeYccMethodWrapper.UnMapMem(pAmdSbRegsBase, nAmdSbRegsSize);
				}
			}
		}

		/// <summary>
		/// Get base clock under external clock generator.
		/// </summary>
		/// <param name="pBclkFrequency"></param>
		/// <returns></returns>
		protected virtual bool RetrieveBaseClock4ExternalClockGen(out uint pBclkFrequency)
		{
			bool bResult = false;
			byte nClockDiv = 0;
			byte sRegisterValue = 0;
			byte buffer0 = 0;
			byte buffer1 = 0;
			SMBusCommand smBusCommand = new SMBusCommand(this.SMBusIoPort);

			pBclkFrequency = 0;

			try
			{
				//Command code: 0x99
				//Byte:7~3:Reserved, 2~0:PLLMNVCO DIV
				bResult = smBusCommand.ReadByte(0xD2
												, 0x99
												, out sRegisterValue);
				if (!bResult)
					return bResult;

				// Keeping only the low three bits of register 0x99 keeps the index inside
				// RS4850_DIV's eight entries.
				sRegisterValue &= 0x07;
				nClockDiv = Convert.ToByte(RS4850_DIV[sRegisterValue]);

				//Command code: 0x98~0x97
				bResult = smBusCommand.ReadByte(0xD2
										, 0x98
										, out buffer0);
				if (!bResult)
					return bResult;

				bResult = smBusCommand.ReadByte(0xD2
										, 0x97
										, out buffer1);
				if (!bResult)
					return bResult;

				// Register 0x98 supplies the high byte and 0x97 the low byte, and the 16-bit value
				// times 10 is divided by the divider. For example, 0x01 and 0x2C give 300, times
				// 10 is 3000, and with index 0 (divider 4) the result is 750. Any earlier failed
				// read returns false with the frequency still 0.
				pBclkFrequency = Convert.ToUInt32(buffer0 << 8 | buffer1) * 10 / nClockDiv;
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

		/// <summary>
		/// Update based clock under internal clock generator.
		/// </summary>
		/// <param name="nBclkFrequency"></param>
		protected unsafe void UpdateBaseClock4InternalClockGen(uint nBclkFrequency)
		{
			const uint MAP_AMD_SB_REGS_SIZE = 0x100;
			//
			System.IntPtr pAmdSbRegsBase = System.IntPtr.Zero;
			uint nAmdSbRegsSize = 0;
			//
			uint* pointer = null;
			uint clockValue, clkValue, nTmpValue, clkIndex;

			// Zero throws before any register is mapped or written.
			if (nBclkFrequency == 0)
			{
				throw new ArgumentException();
			}
			//
			try
			{
				//Conversion the based clock value to internal clock value.
				if (nBclkFrequency > 150)
				{
					clkIndex = 50;
				}
				else if (nBclkFrequency < 100)
				{
					clkIndex = 0;
				}
				else
				{
					// Requests are clamped to 100–150 and turned into a table index: 90 becomes 0,
					// 120 becomes 20 and 200 becomes 50, which is the last of the 51 entries.
					clkIndex = nBclkFrequency - 100;
				}
				//
				if (clkIndex >= AMD_HUDSON_INTERNAL_TABLE.Count())
				{
					throw new IndexOutOfRangeException();
				}
				//
				int address_1 = unchecked((int)0xFED80E08);
				nAmdSbRegsSize = MAP_AMD_SB_REGS_SIZE;
				// Sets bit 0 at AMD_CLKGEN_BASE_ADDRESS + 8 and then bit 4 at + 0x40 before the
				// clock field is written. A mapping failure at any step returns silently and
				// leaves the bits of earlier steps set.
				pAmdSbRegsBase = NativeYccMethodWrapper.MapMem((uint)address_1, nAmdSbRegsSize);
				if (pAmdSbRegsBase == System.IntPtr.Zero) return;
				//
				pointer = (uint*)pAmdSbRegsBase.ToPointer();
				*pointer |= 0x1;
				//
				NativeYccMethodWrapper.UnMapMem(pAmdSbRegsBase, nAmdSbRegsSize);
				pAmdSbRegsBase = System.IntPtr.Zero;

				int address_2 = unchecked((int)0xFED80E40);
				nAmdSbRegsSize = MAP_AMD_SB_REGS_SIZE;
				pAmdSbRegsBase = NativeYccMethodWrapper.MapMem((uint)address_2, nAmdSbRegsSize);
				if (pAmdSbRegsBase == System.IntPtr.Zero) return;
				//
				pointer = (uint*)pAmdSbRegsBase.ToPointer();
				*pointer |= 0x10;
				//
				NativeYccMethodWrapper.UnMapMem(pAmdSbRegsBase, nAmdSbRegsSize);
				pAmdSbRegsBase = System.IntPtr.Zero;

				int address_3 = unchecked((int)0xFED80E18);
				nAmdSbRegsSize = MAP_AMD_SB_REGS_SIZE;
				pAmdSbRegsBase = NativeYccMethodWrapper.MapMem((uint)address_3, nAmdSbRegsSize);
				if (pAmdSbRegsBase == System.IntPtr.Zero) return;
				//
				pointer = (uint*)pAmdSbRegsBase.ToPointer();
				//
				nTmpValue = AMD_HUDSON_INTERNAL_TABLE[clkIndex];
				// The mask clears bits 19:16 and 12:5 and keeps every other bit, then the table
				// entry is packed back, reversing the read. For 120, entry 285 = 0x11D gives 0x1D
				// << 5 = 0x3A0 and 0x100 << 8 = 0x10000.
				clkValue = *pointer & 0xFFF0E01F;
				clockValue = (nTmpValue & 0xFF) << 5;
				clockValue |= (nTmpValue & 0xF00) << 8;
				clkValue |= clockValue;
				//
				*pointer = clkValue;
				//
				NativeYccMethodWrapper.UnMapMem(pAmdSbRegsBase, nAmdSbRegsSize);
				pAmdSbRegsBase = System.IntPtr.Zero;
			}
			catch
			{
				throw;
			}
			finally
			{
				//Check and release memory
				if (pAmdSbRegsBase != IntPtr.Zero)
				{
					// Releases a window still mapped when an exception interrupted a step; the
					// exception itself is rethrown above.
					NativeYccMethodWrapper.UnMapMem(pAmdSbRegsBase, nAmdSbRegsSize);
				}
			}
		}

		/// <summary>
		/// Update based clock under external clock generator.
		/// </summary>
		/// <param name="nBclkFrequency"></param>
		protected virtual bool UpdateBaseClock4ExternalClockGen(uint nBclkFrequency)
		{
			bool bResult = false;
			byte nClockDiv = 0;
			byte sRegisterValue = 0;
			ushort nValue = 0;
			SMBusCommand smBusCommand = null;
			//
			if (nBclkFrequency == 0)
			{
				// Zero returns false without any bus traffic.
				return bResult;
			}
			//
			smBusCommand = new SMBusCommand(this.SMBusIoPort);

			//Command code: 0x99
			//Byte:7~3:Reserved, 2~0:PLLMNVCO DIV
			bResult = smBusCommand.ReadByte(0xD2
											, 0x99
											, out sRegisterValue);
			if (!bResult)
				return bResult;

			sRegisterValue &= 0x07;
			if (sRegisterValue >= RS4850_DIV.Count())
				return bResult;

			// The word written to 0x97/0x98 is frequency times divider divided by 10, using
			// integer division, so 150 with divider 4 gives 60. A result above 65535 makes
			// Convert.ToUInt16 throw, and nothing here catches it.
			nClockDiv = Convert.ToByte(RS4850_DIV[sRegisterValue]);
			//
			nValue = Convert.ToUInt16((nBclkFrequency * nClockDiv) / 10);
			//Command code: 0x97~0x98
			bResult = smBusCommand.WriteWord(0xD2
											, 0x97
											, nValue);
			return bResult;
		}

		/// <summary>
		/// Update based clock by EasySetupTable
		/// </summary>
		/// <param name="clockValue"></param>
		protected void UpdateBaseClockInEasySetupTable(float clockValue, out bool bRebootSystem)
		{
			TuningConfigData pTuningConfigData = null;
			System.Collections.Generic.List<VeldeNo.Common.SaveTunningConfigData> pTuningConfigDataList = new System.Collections.Generic.List<VeldeNo.Common.SaveTunningConfigData>();
			uint nTmpValue = 0;

			if (null == m_easySetupMgr)
			{
				m_easySetupMgr = EasySetupTableManagement.Instance;
			}

			try
			{
				bRebootSystem = false;

				// The current BCLK entry supplies ApplicationId, IsEditable and Type for the
				// record written back.
				m_easySetupMgr.GetBaseClock(out pTuningConfigData);

				// The value is stored in hundredths, so 100.5 becomes 10050. bRebootSystem turns
				// true only after SetData returns, and any exception propagates.
				nTmpValue = System.Convert.ToUInt32(clockValue * 100);
				//
				SaveTunningConfigData pSaveTuningDataConfig = new SaveTunningConfigData();
				pSaveTuningDataConfig.ApplicationId = pTuningConfigData.ApplicationId;
				pSaveTuningDataConfig.CurrentValue = nTmpValue;
				pSaveTuningDataConfig.IsEditable = pTuningConfigData.IsEditable;
				pSaveTuningDataConfig.Type = pTuningConfigData.Type;
				//
				pTuningConfigDataList.Add(pSaveTuningDataConfig);
				//
				m_easySetupMgr.SetData(EasySetupControlTypes.BCLK, ref pTuningConfigDataList);
				//
				bRebootSystem = true;
			}
			catch
			{
				throw;
			}
		}
		#endregion Protected Methods

		#region Private methods
		private void InitObjects(EasySetupTableManagement oEasySetupTableManager)
		{
			bool bInternalClockGen = false;
			uint nSMBusIoPort = 0;
			//
			try
			{
				if (oEasySetupTableManager != null)
				{
					// A null argument leaves m_easySetupMgr null, to be filled lazily later.
					m_easySetupMgr = oEasySetupTableManager;
				}
				//Retrieve clock mode information.
				this.RetrieveClockMode(out bInternalClockGen, out nSMBusIoPort);
				this.InernalClockGen = bInternalClockGen;
				this.SMBusIoPort = nSMBusIoPort;
				//
				Support = true;
				IsClockDisabled = false;
				// Support, IsClockDisabled and ClockCount are set only after RetrieveClockMode has
				// returned.
				ClockCount = 1;
			}
			catch
			{
				throw;
			}
		}
		#endregion Private methods
	}// internal class AmdIcc : IccBase
}
