using System;
using Norrano.ComputerSystemHardware.Storage.Win32.PCIe;

namespace Norrano.ComputerSystemHardware.Storage.Controllers
{
    /// <summary>
    /// Identify data of an NVMe (PCIe) drive: the common identify data plus the namespace the
    /// drive's log pages are read for and the optional NVM commands it supports.
    /// </summary>
    public class PCIeIdentifyData : CommonIdentifyData, IEquatable<PCIeIdentifyData>
    {
        public PCIeIdentifyData()
            : base()
        {
            this.GlobaleNamespaceID = 0;
            this.OptionalNVMCommandSupported = OptionalNVMCommandSupportTypes.None;
        }

        /// <summary>
        /// Namespace ID the SMART / Health log is read for: 1, or 0xFFFFFFFF (all namespaces) when
        /// the controller keeps no per-namespace log.
        /// </summary>
        public uint GlobaleNamespaceID { get; set; }

        /// <summary>
        /// Optional NVM commands the controller supports (Identify Controller ONCS).
        /// </summary>
        public OptionalNVMCommandSupportTypes OptionalNVMCommandSupported { get; set; }

        public override object Clone()
        {
            return new PCIeIdentifyData
            {
                PhysicalAddress = this.PhysicalAddress,
                FirmwareRevision = this.FirmwareRevision,
                ModelNumber = this.ModelNumber,
                SerialNumber = this.SerialNumber,
                ConnectInterface = this.ConnectInterface,
                VendorID = this.VendorID,
                ControllerID = this.ControllerID,
                FeatureFlag = this.FeatureFlag,
                Capacity = this.Capacity,
                CircuitBoardType = this.CircuitBoardType,

                GlobaleNamespaceID = this.GlobaleNamespaceID,
                OptionalNVMCommandSupported = this.OptionalNVMCommandSupported
            };
        }

        public bool Equals(PCIeIdentifyData other)
        {
            if (!base.Equals(other)) { return false; }
            if (this.GlobaleNamespaceID != other.GlobaleNamespaceID) { return false; }
            return this.OptionalNVMCommandSupported == other.OptionalNVMCommandSupported;
        }

        public override string ToString()
        {
            return base.ToString()
                + string.Format("GlobaleNamespaceID = {0}{1}", this.GlobaleNamespaceID, Environment.NewLine)
                + string.Format("OptionalNVMCommandSupported = {0}{1}", this.OptionalNVMCommandSupported, Environment.NewLine);
        }
    }
}
