/*
 * Holds a USB-to-NVMe bridge's identity (VID, PID and SerialNumber, which come from the base
 * class) together with its PCIe values: whether the detecting circuit found a PCIe device, the
 * speed, the lane width and the power-control flag. Clone builds a new instance with all seven of
 * these values copied. Equals compares the same seven values in order and returns false at the
 * first difference.
 */
using System;

namespace Norrano.ComputerSystemHardware.Storage.USBControllers
{
    public class USBNVMeBridgeInfo : USBBridgeInfo
    {
        #region Constructors

        /// <summary>
        /// Constructor for the Class <see cref="USBNVMeBridgeInfo"/>.
        /// </summary>
        public USBNVMeBridgeInfo()
        {
            VID = 0;
            PID = 0;
            SerialNumber = string.Empty;

            // Restates the defaults the property initializers already set, so a new instance
            // starts with zero IDs, an empty serial number and all PCIe values false or zero.
            PCIeDeviceDetectedByDetectingCircuit = false;
            PCIeSpeed = 0u;
            PCIeLaneWidth = 0u;
            PCIePowerControl = false;
        }

        #endregion Constructors

        #region Public Properties

        public bool PCIeDeviceDetectedByDetectingCircuit { get; set; } = false;

        public uint PCIeSpeed { get; set; } = 0u;

        public uint PCIeLaneWidth { get; set; } = 0u;

        public bool PCIePowerControl { get; set; } = false;

        #endregion Public Properties

        #region Public Methods

        public override object Clone()
        {
            return new USBNVMeBridgeInfo
            {
                VID = VID,
                PID = PID,
                SerialNumber = SerialNumber,

                PCIeDeviceDetectedByDetectingCircuit = PCIeDeviceDetectedByDetectingCircuit,
                PCIeSpeed = PCIeSpeed,
                PCIeLaneWidth = PCIeLaneWidth,
                PCIePowerControl = PCIePowerControl
            };
        }

        /// <summary>
        /// other must be non-null, since its members are read without a check; the result is true
        /// only when every one of the seven compared values matches.
        /// </summary>
        public bool Equals(USBNVMeBridgeInfo other)
        {
            bool isSuccess = false;

            if (VID != other.VID)
            {
                return isSuccess;
            }

            if (PID != other.PID)
            {
                return isSuccess;
            }

            // Serial numbers are compared case-sensitively under invariant-culture rules, and two
            // null serial numbers count as equal.
            if (string.Compare(SerialNumber, other.SerialNumber, StringComparison.InvariantCulture) != 0)
            {
                return isSuccess;
            }

            if (PCIeDeviceDetectedByDetectingCircuit != other.PCIeDeviceDetectedByDetectingCircuit)
            {
                return isSuccess;
            }

            if (PCIeSpeed != other.PCIeSpeed)
            {
                return isSuccess;
            }

            if (PCIeLaneWidth != other.PCIeLaneWidth)
            {
                return isSuccess;
            }

            if (PCIePowerControl != other.PCIePowerControl)
            {
                return isSuccess;
            }

            isSuccess = true;
            return isSuccess;
        }

        #endregion Public Methods
    }
}
