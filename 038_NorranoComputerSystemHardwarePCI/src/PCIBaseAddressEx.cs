/*
 * Decodes a PCI base address register that may span two 32-bit registers into a 64-bit raw value,
 * its address space, type, prefetch bit, base address and size. The constructor stores the size,
 * joins the low and high registers into RawValue, and hands both registers to RefreshVariables.
 * RefreshVariables reads bit 0 through Extract4MemorySpaceIndicator, masks the low register's flag
 * bits and, for the 64-bit type, adds the high register. All properties but MemorySize are set
 * only during construction.
 */
using System;

namespace Norrano.ComputerSystemHardware.PCI
{
    public class PCIBaseAddressEx
    {
        private PCIBARMemorySpaceIndicator m_memorySpaceIndicator;

        private PCIBARTypes m_type;

        private UInt64 m_baseAddress;

        private UInt16 m_prefetchable;

        private UInt32 m_size;

        internal PCIBaseAddressEx(UInt32 baseAddress, UInt32 baseAddressHigh, UInt32 aSize)
        {
            UInt64 physicalAddressLow = 0;

            //當沒有資料時直接退出。
            if (aSize == 0)
            {
                return;
            }
            else
            {
                this.MemorySize = aSize;
            }

            // With a size but two zero registers, only MemorySize is set and every decoded
            // property keeps its default.
            if ((baseAddress == 0) && (baseAddressHigh == 0))
            {
                return;
            }

            if (baseAddress > 0)
            {
                this.RawValue = baseAddress;
            }

            // Example: low 0xC000000C and high 0x4 give RawValue 0x4C000000C.
            if (baseAddressHigh > 0)
            {
                physicalAddressLow = baseAddressHigh;
                this.RawValue |= physicalAddressLow << 32;
            }

            RefreshVariables(baseAddress, baseAddressHigh);
        }

        public UInt64 RawValue
        {
            get;
            private set;
        }

        public PCIBARMemorySpaceIndicator MemorySpaceIndicator
        {
            get
            {
                return m_memorySpaceIndicator;
            }
            private set
            {
                m_memorySpaceIndicator = value;
            }
        }

        public PCIBARTypes TypeIndicator
        {
            get
            {
                return m_type;
            }
            private set
            {
                m_type = value;
            }
        }

        public UInt16 Prefetchable
        {
            get
            {
                return m_prefetchable;
            }
            private set
            {
                m_prefetchable = value;
            }
        }

        public UInt64 BaseAddress
        {
            get
            {
                return m_baseAddress;
            }
            private set
            {
                m_baseAddress = value;
            }
        }

        public UInt32 MemorySize
        {
            get
            {
                return m_size;
            }
            set
            {
                m_size = value;
            }
        }

        /// <summary>
        /// Decoded fields come only from the low register's flag bits; the high register supplies
        /// only address bits 32-63 in the 64-bit case.
        /// </summary>
        private void RefreshVariables(UInt32 baseAddress, UInt32 baseAddressHigh)
        {
            PCIBARMemorySpaceIndicator tempMemorySpaceIndicator = PCIBARMemorySpaceIndicator.IO;

            UInt64 baseAddressLower = 0;

            Extract4MemorySpaceIndicator(baseAddress, out tempMemorySpaceIndicator);
            this.MemorySpaceIndicator = tempMemorySpaceIndicator;

            // I/O space leaves TypeIndicator and Prefetchable at their defaults and clears only
            // the low two flag bits.
            if (tempMemorySpaceIndicator == PCIBARMemorySpaceIndicator.IO)
            {
                this.BaseAddress = baseAddress & 0xFFFFFFFC;
                return;
            }

            this.TypeIndicator = (PCIBARTypes)((baseAddress >> 1) & 0x3);
            this.Prefetchable = (UInt16)((baseAddress >> 3) & 0x1);

            switch (this.TypeIndicator)
            {
                case PCIBARTypes.AccessSpace32bit:
                    this.BaseAddress = baseAddress & 0xFFFFFFF0;
                    break;
                // Continuing the example, type bits (0xC >> 1) & 3 = 2 and prefetchable 1; if that
                // code is the AccessSpace64bit member, the base is 0xC0000000 | (0x4 << 32) =
                // 0x4C0000000.
                case PCIBARTypes.AccessSpace64bit:
                    this.BaseAddress = baseAddress & 0xFFFFFFF0;
                    if (baseAddressHigh > 0)
                    {
                        baseAddressLower = baseAddressHigh;
                        this.BaseAddress |= (baseAddressLower & 0xFFFFFFFF) << 32;
                    }
                    break;
                // Any other type code yields base 0, while RawValue still holds the register bits.
                default:
                    this.BaseAddress = 0;
                    break;
            }
        }

        /// <summary>
        /// Bit 0 set means I/O space and clear means memory; the first assignment only satisfies
        /// the out rule.
        /// </summary>
        private void Extract4MemorySpaceIndicator(UInt32 sourceValue,
                    out PCIBARMemorySpaceIndicator destinationValue)
        {
            destinationValue = PCIBARMemorySpaceIndicator.IO;

            if ((sourceValue & 1) == 1)
            {
                destinationValue = PCIBARMemorySpaceIndicator.IO;
            }
            else
            {
                destinationValue = PCIBARMemorySpaceIndicator.Memory;
            }
        }
    }
}
