using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;

namespace Norrano.EnvironmentControl.Common.Mainboard
{
    /// <summary>
    /// Definition for different types of motherboard form factors.
    /// </summary>
    public enum MotherboardFormFactors
    {
        /// <summary>
        /// Standard ATX motherboard.
        /// </summary>
        ATX = 0,
        /// <summary>
        /// Micro ATX motherboard.
        /// </summary>
        MicroATX,
        /// <summary>
        /// Mini ITX motherboard.
        /// </summary>
        MiniITX,
        // The two form factors 034's board picker takes from a board's LED group number
        // (MotherboardLedInfo.FormFactor); the health-number tables never give them.
        AmpmITX,
        SFF
    }//End of enum MotherboardFormFactors
}//End of namespace Norrano.EnvironmentControl.Common.Mainboard
