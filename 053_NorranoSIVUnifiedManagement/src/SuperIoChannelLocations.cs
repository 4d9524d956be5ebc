using System;
using System.Diagnostics.CodeAnalysis;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.Mainboard;

namespace Norrano.SIV.UnifiedManagement
{
    /// <summary>
    /// Provides the Super IO channel locations.
    /// </summary>
    [Flags]
    public enum SuperIoChannelLocations
    {
        /// <summary>
        /// The Flags attribute lets locations combine; Unknown means no bits are set.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Port 2E2F
        /// </summary>
        Port2E2F = 0x00000001,
        /// <summary>
        /// Powers of two keep each location a separate bit in combined values.
        /// </summary>
        Port4E4F = 0x00000002,
    }
}
