/*
 * Holds value types for decode settings and the abstract base for an ISA bridge device.
 * DecodeAddressSet pairs two 32-bit values, and DecodeBitmaskValue pairs a generic value with a
 * DecodeBitmaskValueTypes tag; both offer member-wise Clone and Equals. ISABridgeBase leaves the
 * shared-memory and generic-memory-range operations to subclasses. It holds the device's PCI
 * address, a timeout and a mutex name that only subclasses can set.
 */
using System;
using System.Collections.Generic;

namespace Norrano.ComputerSystemHardware.PCI.ISABridge
{
    public class DecodeAddressSet : IEquatable<DecodeAddressSet>
    {
        public uint Normal
        {
            get;
            set;
        }

        public uint MMIO
        {
            get;
            set;
        }

        public object Clone()
        {
            return new DecodeAddressSet()
            {
                Normal = this.Normal,
                MMIO   = this.MMIO
            };
        }

        /// <summary>
        /// Equal only when both Normal and MMIO match; the first mismatch returns false at once.
        /// </summary>
        public bool Equals(DecodeAddressSet other)
        {
            bool bRet = false;

            if (this.Normal != other.Normal)
            {
                return bRet;
            }

            if (this.MMIO != other.MMIO)
            {
                return bRet;
            }

            bRet = true;
            return bRet;
        }
    }

    public class DecodeBitmaskValue<T> : IEquatable<DecodeBitmaskValue<T>>
    {
        public DecodeBitmaskValue()
        {
            // New instances are tagged Normal until ValueType is set.
            ValueType = DecodeBitmaskValueTypes.Normal;
        }

        public DecodeBitmaskValueTypes ValueType
        {
            get;
            set;
        }

        public T Value
        {
            get;
            set;
        }

        public object Clone()
        {
            return new DecodeBitmaskValue<T>()
            {
                Value     = this.Value,
                ValueType = this.ValueType
            };
        }

        public bool Equals(DecodeBitmaskValue<T> other)
        {
            bool bRet = false;

            // EqualityComparer<T>.Default is used because == is not available on an unconstrained
            // T; two null values compare equal.
            if (!EqualityComparer<T>.Default.Equals(Value, other.Value))
            {
                return bRet;
            }

            if (ValueType != other.ValueType)
            {
                return bRet;
            }

            bRet = true;

            return bRet;
        }
    }

    public abstract class ISABridgeBase
    {
        public ISABridgeBase()
        {
            // DeviceAddress starts as a new PCIAddress rather than null, while Timeout starts at
            // TimeSpan.Zero and MutexName at null until set.
            this.DeviceAddress = new PCIAddress();
        }

        public abstract void GetMemoryAddress4LowPinCount(out UInt32 pGenericMemoryRange);

        /// <summary>
        /// The enable status before the change comes back through pPreviousEnableStatus, so a
        /// caller can put it back later.
        /// </summary>
        public abstract bool EnableShareMemory(bool bEnable, out bool pPreviousEnableStatus);

        public abstract bool IsEnableShareMemory();

        public PCIAddress DeviceAddress
        {
            get;
            set;
        }

        public TimeSpan Timeout
        {
            get;
            set;
        }

        public string MutexName
        {
            get;
            protected set;
        }
    }
}
