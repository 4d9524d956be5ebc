/*
 * Defines a memory class that adds nothing to PhysicalMemoryCometlake.
 */
namespace Norrano.VeldeNo.Overclock.Memory.Intel
{
	internal class PhysicalMemoryRocketlake : PhysicalMemoryCometlake
	{
		/// <summary>
		/// Only the parameterless base constructor runs.
		/// </summary>
		public PhysicalMemoryRocketlake()
		{
		}
	}
}
