using System;

namespace Norrano.EnvironmentControl.LowPinCount
{
    /// <summary>
    /// A type of mainboard special address/data port.
    /// </summary>
    internal class SpecialAddressPort
    {
        /// <summary>
        /// Gets or sets the mainboard super i/o chip's address port.
        /// </summary>
        public UInt16 AddressPort { get; set; }

        /// <summary>
        /// Gets or sets the mainboard super i/o chip's data port.
        /// </summary>
        public UInt16 DataPort { get; set; }
    }
}
