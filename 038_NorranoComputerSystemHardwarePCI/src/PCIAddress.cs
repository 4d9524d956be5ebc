/*
 * Identifies a PCI function by bus, device and function number, defaulting to 0, 0, 0, and
 * compares two addresses field by field in the typed Equals.
 */
using System;
using System.Globalization;

namespace Norrano.ComputerSystemHardware.PCI
{
    /// <summary>
    /// https://msdn.microsoft.com/zh-tw/library/system.object.equals(v=vs.110).aspx
    /// </summary>
    public class PCIAddress : IEquatable<PCIAddress>
    {
        public PCIAddress()
            : this(0, 0, 0)
        {
        }

        public PCIAddress(UInt32 busIndex, UInt32 deviceIndex, UInt32 functionIndex)
        {
            this.BusNumber = busIndex;
            this.DeviceNumber = deviceIndex;
            this.FunctionNumber = functionIndex;
        }

        public UInt32 BusNumber
        {
            get;
            set;
        }

        public UInt32 DeviceNumber
        {
            get;
            set;
        }

        public UInt32 FunctionNumber
        {
            get;
            set;
        }

        /// <summary>
        /// Bus is printed in unpadded hex and device and function as two hex digits each, under a
        /// fixed en-us culture so output does not vary by locale: bus 0, device 31, function 3
        /// gives PCIROOT(0)#PCI(1F03).
        /// </summary>
        public override string ToString()
        {
            return string.Format(new CultureInfo("en-us"),
                "PCIROOT({0:X})#PCI({1:X2}{2:X2})",
                this.BusNumber, this.DeviceNumber, this.FunctionNumber);
        }


        /// <summary>
        /// Returns false at the first differing number; all three must match.
        /// </summary>
        public bool Equals(PCIAddress other)
        {
            bool retFlag = false;

            if (this.BusNumber != other.BusNumber)
            {
                return retFlag;
            }

            if (this.DeviceNumber != other.DeviceNumber)
            {
                return retFlag;
            }

            if (this.FunctionNumber != other.FunctionNumber)
            {
                return retFlag;
            }

            retFlag = true;

            return retFlag;
        }



    }
}
