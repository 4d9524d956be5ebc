using System;

using Norrano.ComputerSystemHardware.PCI;

namespace Norrano.VeldeNo.ClockGenerators
{
    /// <summary>
    /// Find Clock Device Interface.
    /// </summary>
    internal interface IFindClockDevice
    {
        /// <summary>
        /// Checks if the specified device is exist.
        /// </summary>
        bool IsSupported { get; }
        /// <summary>
        /// Gets the controller address.
        /// </summary>
        PCIAddress ControllerAddress { get; }
        /// <summary>
        /// Gets the clock device type.
        /// </summary>
        ProgrammableClockBusTypes ControllerBusType { get; }
        /// <summary>
        /// Gets the slave address.
        /// </summary>
        UInt32 SlaveAddress { get; }

        /// <summary>
        /// Reads the controller vendor ID.
        /// </summary>
        /// <param name="pCurrentVendor"></param>
        void ReadVendorID(out ClockGeneratorVendors pCurrentVendor);
        /// <summary>
        /// Reads the controller device number.
        /// </summary>
        /// <param name="pCurrentDeviceNumber"></param>
        void ReadDeviceNumber(out UInt32 pCurrentDeviceNumber);
    }
}
