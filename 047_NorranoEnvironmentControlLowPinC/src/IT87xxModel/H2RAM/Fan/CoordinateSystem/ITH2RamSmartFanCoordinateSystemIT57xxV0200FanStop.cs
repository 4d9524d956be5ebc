/*
 * Describes the version 2.0 automatic fan-stop area for IT57xx controllers behind an IT8795E. The
 * constructor sets the chip, base address and IT5701 function offset, then reads the content
 * version. Only for 2.0 does it mark itself supported, set four fans and build the offset tables.
 * CreateInstance keeps one shared instance in the base class's static field.
 */
using System;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.CoordinateSystem
{
	/// <summary>
	/// for IT57xx, fan stop feature.
	/// </summary>
	public class ITH2RamSmartFanCoordinateSystemIT57xxV0200FanStop : ITH2RamSmartFanCoordinateSystemIT57xxFanStop
	{
		private const Int32 EC_SPACE_OFFSET_TEMPERATURE_LIMIT_BIT_COUNT       = 4;
		private const Int32 EC_SPACE_OFFSET_FAN_CONTROL_BIT_COUNT             = 4;
		
		private const Int32 EC_SPACE_OFFSET_TEMPERATURE_LOW_LIMIT_FLAG        = 0x0E;
		private const Int32 EC_SPACE_OFFSET_TEMPERATURE_HIGH_LIMIT_FLAG       = 0x0F;
		private const Int32 EC_SPACE_OFFSET_TEMPERATURE_MONITOR_ENABLE        = 0x10;
		private const Int32 EC_SPACE_OFFSET_FAN_STOP_PARAMETER_BASE           = 0x20;
		private const Int32 EC_SPACE_OFFSET_FAN_CONTROL_MODE                  = 0xF0;
		
		/// <summary>
		/// Left unsupported, with no chip or offsets configured.
		/// </summary>
		public ITH2RamSmartFanCoordinateSystemIT57xxV0200FanStop()
		: base()
		{
			this.IsSupported = false;
		}
		
		// h2ramAddress: see ITE document "A328_A338_EC_Datasheet_V0.2.pdf"
		public ITH2RamSmartFanCoordinateSystemIT57xxV0200FanStop(ChipModels chip, ushort baseAddress, uint h2ramAddressBits, byte version)
		: base()
		{
			Boolean                                supportBaseAddress=false;
			Int32                                  mainVersion=0, subVersion=0;
			IT879x2H2RAMBaseAddressRegisterValue   ihb;

			// Any chip other than the IT8795E returns before the address and version are set.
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
			this.H2RAMBaseAddressSet.RegisterValue.FunctionOffset = ITEcIoPortInfoParser.EC_SPACE_FAN_IT5701_OFFSET_BASE;
			this.H2RAMBaseAddressSet.PhysicalMemoryMap.Reset();
			
			this.RetrieveVersion(out mainVersion, out subVersion);
			this.ContentVersion = new System.Version(mainVersion, subVersion);
			
			if (!this.CheckSupport2FeatureVersion(mainVersion, subVersion))
				return;
			
			this.IsSupported = true;
			
			// FanCount must be set before InitSymbolSpaceOffsets, whose loop builds one fan-stop
			// offset per fan.
			this.FanCount = 4;

			this.InitSymbolSpaceOffsets();
		}
		
		/// <summary>
		/// The singleton instance.
		/// </summary>
		public static ITH2RamSmartFanCoordinateSystemIT57xxFanStop CreateInstance(ChipModels chip, ushort baseAddress, uint h2ramAddressBits, byte version)
		{
			if (ITH2RamSmartFanCoordinateSystemIT57xxFanStop.m_instance == null)
			{
				ITH2RamSmartFanCoordinateSystemIT57xxFanStop.m_instance = new ITH2RamSmartFanCoordinateSystemIT57xxV0200FanStop(chip, baseAddress, h2ramAddressBits, version);
			}
			
			return ITH2RamSmartFanCoordinateSystemIT57xxFanStop.m_instance;
		}
		
		protected override void InitSymbolSpaceOffsets()
		{
			Int32 tempOffset=0, baseOffset=0;
			
			if (m_parameterOffsets == null) {
				m_parameterOffsets = new System.Collections.Generic.Dictionary<IT57xxEcSpaceOffsetTypes, Int32>();
			}

			// Cleared before refilling because Dictionary.Add throws on a key that already exists,
			// so a second call would fail otherwise.
			if (m_parameterOffsets.Count>0)
				m_parameterOffsets.Clear();
			
			m_parameterOffsets.Add(IT57xxEcSpaceOffsetTypes.TemperatureLowLimitFlag, 0x18);
			m_parameterOffsets.Add(IT57xxEcSpaceOffsetTypes.TemperatureHighLimitFlag, 0x19);
			m_parameterOffsets.Add(IT57xxEcSpaceOffsetTypes.TemperatureMonitorEnable, 0x1A);
			m_parameterOffsets.Add(IT57xxEcSpaceOffsetTypes.FanStopParameterBase,      EC_SPACE_OFFSET_FAN_STOP_PARAMETER_BASE);
		
			if (m_fanStopParameterOffsets == null) {
				m_fanStopParameterOffsets = new ITEAutoFanStopSpaceOffset();
			}
			
			m_fanStopParameterOffsets.Clear();
			
			// Fan-stop entries are two bytes apart from the base: with four fans they are 0x20,
			// 0x22, 0x24 and 0x26. The first branch gives the same value as the formula at i=0.
			baseOffset = EC_SPACE_OFFSET_FAN_STOP_PARAMETER_BASE;
			
			for (Int32 i=0; i<this.FanCount; i++)
			{
				if (i==0)
				{
					tempOffset = baseOffset;
				}
				else
				{
					tempOffset = baseOffset + i * 2;
				}
				
				m_fanStopParameterOffsets.Fan.Add(tempOffset);
			}
		}


		/// <summary>
		/// Same 2.0-only test as the fan layout: any other main or sub version is rejected.
		/// </summary>
		protected override Boolean CheckSupport2FeatureVersion(Int32 mainVersion, Int32 subVersion)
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
