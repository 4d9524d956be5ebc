/*
 * Two plain holders of quick-boost settings, one shaped for Intel and one for AMD, with no logic;
 * every value is an unsigned integer except the Intel XMPStatus flag.
 */
using System;
using System.Xml.Serialization;

namespace Norrano.VeldeNo.DataStructure
{
		class IntelQuickBoostDataConfig
		{
			public UInt32 BCLK { get; set; }
			public UInt32 Ratio { get; set; }
			public UInt32 DDR { get; set; }
			public UInt32 GFX { get; set; }
			public bool XMPStatus { get; set; }
		}
		class AmdQuickBoostDataConfig
		{
			public UInt32 BCLK { get; set; }
			public UInt32 DDR { get; set; }
			public UInt32 DDR_1 { get; set; }
			public UInt32 DDR_2 { get; set; }
			public UInt32 PStateRatio { get; set; }
			public UInt32 CPBRatio { get; set; }
			public UInt32 CPBStatus { get; set; }
		}

}
