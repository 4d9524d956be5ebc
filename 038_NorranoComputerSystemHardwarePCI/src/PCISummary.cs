/*
 * Adds to PCIAddress a settable enable flag, vendor and device IDs and a description; the
 * constructor only runs the base constructor.
 */
using System;

namespace Norrano.ComputerSystemHardware.PCI
{
    /// <summary>
    /// 简要信息
    /// </summary>
    public class PCISummary : PCIAddress
    {
        public bool Enable { get; set; }
        public UInt32 VendorID { get; set; }
        public UInt32 DeviceID { get; set; }
        public string Description { get; set; }
        public PCISummary()
            : base()
        {
        }
    }
}
