/*
 * Decodes a raw 32-bit PCI base address register value: bit 0 selects I/O space, and for memory
 * space bits 1-2 give the type and bit 3 the prefetch flag; the base and the given size are
 * exposed through accessor methods.
 */
using System;

namespace Norrano.ComputerSystemHardware.PCI
{
    public class PCIBaseAddress
    {
        private unsafe byte* baseAddress;

        private UInt16 prefetchable;

        private byte type;

        private bool isIO;

        private UInt32 size;

        internal unsafe PCIBaseAddress(UInt32 raw, UInt32 aSize)
        {
            isIO = (raw & 1) == 1;
            if (isIO)
            {
                baseAddress = (byte*)(raw & ~3);
            }
            else
            {
                // For raw 0xFEB0000C: type (0xC >> 1) & 3 = 2, prefetchable 1, base 0xFEB00000.
                type = (byte)((raw >> 1) & 3); ;
                prefetchable = (UInt16)((raw >> 3) & 1);
                // Type codes 0 and 2 set the base. Any other code leaves it null.
                switch (type)
                {
                    case 0:
                        baseAddress = (byte*)(raw & ~0xF);
                        break;
                    case 2:
                        baseAddress = (byte*)(raw & ~0xF);
                        break;
                }
            }
            size = aSize;
        }

        public unsafe byte* BaseAddress()
        {
            return baseAddress;
        }

        public bool IsIO()
        {
            return isIO;
        }

        public UInt32 Size()
        {
            return size;
        }
    }
}
