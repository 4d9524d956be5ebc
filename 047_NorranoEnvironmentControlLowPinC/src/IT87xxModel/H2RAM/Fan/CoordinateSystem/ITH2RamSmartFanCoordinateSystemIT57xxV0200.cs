/*
 * Describes the version 2.0 H2RAM smart-fan layout for IT57xx controllers reached through an
 * IT8795E: four fans, two temperature inputs, and a fan function area at the IT5701 EC base
 * offset. The constructor sets the chip, address and counts, then reads the content version. Only
 * when that version is exactly 2.0 does it mark itself supported and build the offset tables. The
 * three table builders list the space offsets of monitor readings, emulated values and per-fan
 * curve settings, where position in each list gives the input or fan index.
 */
using System;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.H2RAM;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.CoordinateSystem
{
	public class ITH2RamSmartFanCoordinateSystemIT57xxV0200 : ITH2RamSmartFanCoordinateSystemIT57xxV0100
	{
		/// <summary>
		/// Start of the third and fourth fan control blocks; the first two start at 0x30 and 0x60,
		/// so all four blocks are 0x30 apart.
		/// </summary>
		protected const Int32 EC_SPACE_OFFSET_FAN3_CONTROL_BODY          = 0x90;
		protected const Int32 EC_SPACE_OFFSET_FAN4_CONTROL_BODY          = 0xC0;

		/// <summary>
		/// Left unsupported, with no chip, address or offsets set.
		/// </summary>
		public ITH2RamSmartFanCoordinateSystemIT57xxV0200()
		: base()
		{
			this.IsSupported = false;
		}
		
		// h2ramAddress: see ITE document "A328_A338_EC_Datasheet_V0.2.pdf"
		public ITH2RamSmartFanCoordinateSystemIT57xxV0200(ChipModels chip, ushort baseAddress, uint h2ramAddressBits, byte version)
		: base()
		{
			Boolean supportBaseAddress=false;
			Int32 mainVersion=0, subVersion=0;
			IT879x2H2RAMBaseAddressRegisterValue ihb;

			// Only the IT8795E continues; for any other chip the instance is returned
			// unconfigured.
			switch (chip)
			{
			case ChipModels.IT8795E :
				supportBaseAddress = true;
				break;
			
			default                 :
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
				
			this.H2RAMBaseAddressSet.RegisterValue.Value = h2ramAddressBits;
			// Fan-area accesses are offset from the IT5701 base rather than the general fan base.
			this.H2RAMBaseAddressSet.RegisterValue.FunctionOffset = ITEcIoPortInfoParser.EC_SPACE_FAN_IT5701_OFFSET_BASE;
			this.H2RAMBaseAddressSet.PhysicalMemoryMap.Reset();
			
			this.FanControlRegisterCount = 4;
			this.ActualFanControlRegisterCount = 4;
			this.FanTachometerInputCount   = this.ActualFanControlRegisterCount;
			this.TemperatureInputCount     = 2;
			this.VoltageInputCount         = 0;
			this.MaxPwmValue = 255;
			
			this.IsSupported = false;
			
			this.RetrieveVersion(out mainVersion, out subVersion);
			this.ContentVersion = new System.Version(mainVersion, subVersion);
			
			// The flag variable is reused for the version result, so from here support depends
			// only on the content version.
			supportBaseAddress = this.CheckSupport2FeatureVersion(mainVersion, subVersion);
			if (!supportBaseAddress)
				return;
			
			this.IsSupported = true;
			this.InitSymbolSpaceOffsets();
		}

		/// <summary>
		/// Rebuilds the monitor table on each call, and Clear keeps repeated calls from appending
		/// duplicates. Fan speed entries sit two apart, leaving two bytes per fan.
		/// </summary>
		protected override void InitSymbolSpaceOffsets4HardwareMonitor()
		{
			if (m_hardwareMonitorSpaceOffset==null)
			{
				m_hardwareMonitorSpaceOffset = new ITEHardwareMonitorSpaceOffset();
			}
			
			m_hardwareMonitorSpaceOffset.Clear();
			
			// Temperature(s)
			m_hardwareMonitorSpaceOffset.Temperature.Add(0x02);
			m_hardwareMonitorSpaceOffset.Temperature.Add(0x03);
			
			//FanPwm
			m_hardwareMonitorSpaceOffset.FanPwm.Add(0x0C);
			m_hardwareMonitorSpaceOffset.FanPwm.Add(0x0D);
			m_hardwareMonitorSpaceOffset.FanPwm.Add(0x0E);
			m_hardwareMonitorSpaceOffset.FanPwm.Add(0x0F);
			
			// Fan(s)
			m_hardwareMonitorSpaceOffset.Fan.Add(0x10);
			m_hardwareMonitorSpaceOffset.Fan.Add(0x12);
			m_hardwareMonitorSpaceOffset.Fan.Add(0x14);
			m_hardwareMonitorSpaceOffset.Fan.Add(0x16);
		}
		
		/// <summary>
		/// Rebuilt on each call with entries in index order, so the third Temperature entry is the
		/// slot at 0x06.
		/// </summary>
		protected override void InitSymbolSpaceOffsets4EmulationTemperatureAndFanDebugDuty()
		{
			if (m_emulationSpaceOffset==null)
			{
				m_emulationSpaceOffset = new Data.ITEEmulationSpaceOffset();
			}
			
			m_emulationSpaceOffset.Clear();
			
			// Temperature(s)
			m_emulationSpaceOffset.Temperature.Add(0x04);
			m_emulationSpaceOffset.Temperature.Add(0x05);
			m_emulationSpaceOffset.Temperature.Add(0x06);
			m_emulationSpaceOffset.Temperature.Add(0x07);
			
			//FanPwm
			m_emulationSpaceOffset.FanPwm.Add(0x08);
			m_emulationSpaceOffset.FanPwm.Add(0x09);
			m_emulationSpaceOffset.FanPwm.Add(0x0A);
			m_emulationSpaceOffset.FanPwm.Add(0x0B);
		}

		/// <summary>
		/// Builds one offset record per fan. Each block holds six single-byte settings at base+0 to
		/// base+5, then nine extra curve points starting at base+7. Each point is three bytes
		/// followed by one skipped byte, so point j starts at base+7+4j. For the first fan the
		/// points run 0x37, 0x3B, up to 0x57, and the last ends at 0x59, below the next block at
		/// 0x60.
		/// </summary>
		protected override void InitSymbolSpaceOffsets4FanControlArea()
		{
			Int32    baseOffset=0;
			Int32    index=0;
			Data.H2RAM.ITH2RamSmartGuardianFanConfigOffsetV0100 config;
			Data.H2RAM.ITH2RamFanExtraVectorUnionOffset         vUnion;
			
			if (m_fanControlSpaceOffsets==null)
			{
				m_fanControlSpaceOffsets = new System.Collections.Generic.List<ITH2RamSmartGuardianFanConfigOffsetV0100>();
			}
			
			if (m_fanControlSpaceOffsets.Count>0)
				m_fanControlSpaceOffsets.Clear();
			
			for (Int32 i=0; i<4; i++)
			{
				switch (i)
				{
				case 0:
				
					baseOffset = 0x30;
					break;
				
				case 1:
				
					baseOffset = 0x60;
					break;
				
				case 2:
					baseOffset = EC_SPACE_OFFSET_FAN3_CONTROL_BODY;
					break;
				
				case 3:
					baseOffset = EC_SPACE_OFFSET_FAN4_CONTROL_BODY;
					break;
				
				default:
				
					baseOffset = 0;
					break;
				}
				
				if (baseOffset==0)
					break;
					
				config = new ITH2RamSmartGuardianFanConfigOffsetV0100();
				
				config.TemperatureInputSelection             = baseOffset;
				config.TemperatureLimitValueOfFanOff         = baseOffset + 1; // Ex: 0x31;
				config.TemperatureLimitValueOfFanStart       = baseOffset + 2; // Ex: 0x32;
				config.TemperatureLimitValueOfFanFullSpeed   = baseOffset + 3; // Ex: 0x33;
				config.StartPWM                              = baseOffset + 4; // Ex: 0x34;
				config.Slope                                 = baseOffset + 5; // Ex: 0x35;
				
				index = 0x07;
				
				for (Int32 j=0; j<9; j++)
				{
					vUnion = new ITH2RamFanExtraVectorUnionOffset();
					
					vUnion.TemperatureLimitValueOfFanStart = baseOffset + index; index++; // Ex: 0x37;
					vUnion.StartPWM                        = baseOffset + index; index++; // Ex: 0x38;
					vUnion.Slop                            = baseOffset + index;          // Ex: 0x39;
					
					// Moves past the Slop byte and the byte after it to reach the start of the
					// next point.
					index += 2;
					
					config.ExtraVectors.Add(vUnion);
				}
				
				m_fanControlSpaceOffsets.Add(config);
			}
		}
		
		/// <summary>
		/// Accepts only content version 2.0; versions such as 2.1 or 3.0 are rejected, leaving
		/// IsSupported false.
		/// </summary>
		protected override Boolean CheckSupport2FeatureVersion (Int32 mainVersion, Int32 subVersion)
		{
			Boolean isSupported=false;
			
			if (mainVersion!=2)
				return isSupported;
				
			switch (subVersion)
			{
			case 0:
				isSupported = true;
				break;
			
			default:
				isSupported = false;
				break;
			}
			
			return isSupported;
		}
	}
}
