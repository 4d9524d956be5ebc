using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;

namespace Norrano.EnvironmentControl.Common.Mainboard.GroupNumber
{
    /// <summary>
    /// Definition for different types of motherboard group number product.
    /// </summary>
    public enum MotherboardGroupNumberProductTypes
    {
        /// <summary>
        /// None is 0, so an uninitialized product type reads as None and not as Motherboard.
        /// </summary>
        None = 0,
        Motherboard,
        SystemComputer

    }//End of enum MotherboardGroupNumberProductType 
}
