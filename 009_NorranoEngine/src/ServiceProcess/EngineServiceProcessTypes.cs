/*
 * Flags naming the engine components, and a plain enumeration of how each one runs.
 */
using System;

namespace Norrano.Engine.ServiceProcess
{
	[Flags]
	public enum EngineServiceProcessTypes : ulong
	{
		Unknown = 0x00000000,

		VeldeNo = 0x00000001,

		EnvironmentalControl = 0x00000002,

		GraphicsCard = 0x00000004,

		/// <summary>
		/// Equals VeldeNo | GraphicsCard (0x1 | 0x4); Version2, 0x7, sets all three bits.
		/// </summary>
		Version1 = 0x0000005,

		Version2 = 0x00000007,
	}


	public enum EngineServiceProcessCapabilities : int
	{
		Unknow = 0x0000,

		Service = 0x0001,

		Application = 0x0002,

		BackgroundProcess = 0x0003,

		WindowsProcess = 0x0004,
	}
}
