/*
 * Holds the vendor ID, product ID and serial number of a USB bridge, with a member-wise Clone and
 * an Equals that compares all three fields.
 */
using System;

namespace Norrano.ComputerSystemHardware.Storage.USBControllers
{
    public class USBBridgeInfo : IEquatable<USBBridgeInfo>
    {
        /// <summary>
        /// The serial starts empty rather than null, so a new instance compares with other default
        /// instances.
        /// </summary>
        public USBBridgeInfo()
        {
            VID = 0;
            PID = 0;
            SerialNumber = string.Empty;
        }

        public UInt16 VID { get; set; }
        public UInt16 PID { get; set; }
        public string SerialNumber { get; set; }

        public virtual Object Clone()
        {
            var pReturn = new Storage.USBControllers.USBBridgeInfo {VID = VID, PID = PID, SerialNumber = SerialNumber};

            return pReturn;
        }

        public bool Equals(USBBridgeInfo other)
        {
            var bReturn = false;

            if (other == null) return bReturn;
            if (VID != other.VID) return bReturn;
            if (PID != other.PID) return bReturn;
            // The serial comparison is case-sensitive under invariant-culture rules, and a null
            // serial does not equal an empty one.
            if (string.Compare(SerialNumber, other.SerialNumber, StringComparison.InvariantCulture) != 0) return bReturn;

            bReturn = true;

            return bReturn;
        }
    }
}
