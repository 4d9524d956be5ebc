using System;

namespace Norrano.EnvironmentControl.LowPinCount
{
    /// <summary>
    /// Plain holder for values read from the monitoring chip's configuration space. It does no
    /// checking, and every field stays zero until a caller sets it.
    /// </summary>
    class IT87XXConfigurationRegister
    {
        public IT87XXConfigurationRegister()
        {
        }

        #region Public Properties
        #region [Chip Number]
        //
        // Summary:
        //     The Chip Number of this ITE chip
        public UInt16 ChipNumber { get; set; }
        #endregion

        #region [Version of EC]
        //
        // Summary:
        //     The version of EC
        public Byte Version { get; set; }
        #endregion

        #region [Environment Controler Base Address]
        //
        // Summary:
        //     The base address of this ITE chip
        public UInt16 EnvironmentControlerBaseAddress { get; set; }
        #endregion

        #region [GPIO Base Address]
        //
        // Summary:
        //     The GPIO base address of this ITE chip
        public UInt16 GPIOBaseAddress { get; set; }
        #endregion

        #region [H2RAM Base Address]
        //
        // Summary:
        //     The H2RAM base address of this ITE chip
        public UInt16 H2RamBaseAddress { get; set; }
        #endregion
        #endregion
    }
}
