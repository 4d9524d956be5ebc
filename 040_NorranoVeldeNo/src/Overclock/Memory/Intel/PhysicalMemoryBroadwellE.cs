/*
 * Declares a subclass that reuses all PhysicalMemoryHaswellE behavior unchanged.
 */
using System;
using Norrano.ComputerSystemHardware;
using Norrano.VeldeNo.Common;

namespace Norrano.VeldeNo.Overclock.Memory.Intel
{
    class PhysicalMemoryBroadwellE : PhysicalMemoryHaswellE
    {
        /// <summary>
        /// Adds no setup; only the parameterless base constructor runs.
        /// </summary>
        public PhysicalMemoryBroadwellE()
        {
        }
    }
}
