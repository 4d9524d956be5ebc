/*
 * Holds a base address and memory size pair, both zero after construction. Clone copies both
 * values into a new object, and Equals compares them.
 */
using System;

namespace Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.Amd
{
    public class AmdSDPAddress : ICloneable, IEquatable<AmdSDPAddress>
    {
        public AmdSDPAddress()
        {
            BaseAddress = 0;
            MemorySize = 0;
        }

        public uint BaseAddress { get; set; }

        public uint MemorySize { get; set; }

        public virtual object Clone()
        {
            return new AmdSDPAddress
            {
                BaseAddress = BaseAddress,
                MemorySize = MemorySize
            };
        }

        /// <summary>
        /// Returns true only when both fields match; for example, 0x1000/0x100 against 0x1000/0x200
        /// passes the first check and fails the second.
        /// </summary>
        public bool Equals(AmdSDPAddress other)
        {
            bool bRet = false;
            if (BaseAddress != other.BaseAddress)
            {
                return bRet;
            }

            if (MemorySize != other.MemorySize)
            {
                return bRet;
            }

            bRet = true;
            return bRet;
        }
    }
}
