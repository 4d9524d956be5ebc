/*
 * Supports the integrated graphics of another CPU family. It identifies the device through PCI
 * configuration reads, derives a memory address from its base address register, and exchanges
 * clock data by mapping that address and writing command words. GetFrequency and SetFrequency go
 * through GttmmAddress, which is 0 unless the constructor derived it, and a 0 address makes both
 * throw ArgumentException.
 */
using Norrano.NativeAPI;
using Norrano.VeldeNo.Common;
using Norrano.EasyFunctions.NativeAPI;
using Norrano.VeldeNo.DataStructure;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Norrano.VeldeNo.Graphics
{
    class IntelGPUIvyBridge : IntegratedGPU
    {
        private const UInt32 CMD_READ_MIN_FREQUENCY_TABLE = 0x80000009;
        private const UInt32 CMD_WRITE_OVERCLOCK_PARAMS = 0x8000000b;
        private const UInt32 CMD_READ_OVERCLOCK_PARAMS = 0x8000000c;

        /// <summary>
        /// Physical address of the command word. The data dword sits 4 bytes after it.
        /// </summary>
        public UInt32 GttmmAddress { get; private set; }

        public IntelGPUIvyBridge()
        {
            UInt32 pciFunctionAddress = 0;

            UInt32 baseAddressRegister = 0;

            UInt32 gttmmAddress = 0;

            UInt32 deviceVendorId = 0;

            try
            {
                if (m_gpuList == null)
                {
                    m_gpuList = new List<UInt32>();
                }

                // IvyBridge
                m_gpuList.Add(0x01628086);
                m_gpuList.Add(0x01668086);
                m_gpuList.Add(0x016a8086);
                m_gpuList.Add(0x01528086);
                m_gpuList.Add(0x01568086);
                m_gpuList.Add(0x015a8086);

                // retrieve pci address
                RetrieveBaseAddress(ref pciFunctionAddress, ref baseAddressRegister);

                // If either address is missing, the constructor stops and GttmmAddress and
                // Supported keep their defaults.
                if (pciFunctionAddress == 0 || baseAddressRegister == 0)
                {
                    return;
                }

                PciFunctionAddress = pciFunctionAddress;

                BaseAddressRegister = baseAddressRegister;

                // A zero result here does not stop construction. Supported can still become true
                // while later frequency calls throw.
                RetrieveGttmmAddress(baseAddressRegister, ref gttmmAddress);

                GttmmAddress = gttmmAddress;

                RetrieveDeviceVenderId(pciFunctionAddress, ref deviceVendorId);

                VendorID = deviceVendorId & 0xffff;

                DeviceVendorID = deviceVendorId;

                Supported = FindDeviceVenderId(deviceVendorId, ref m_gpuList);
            }
            catch (Exception)
            {
                // nothing
            }
        }

        public override void GetData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            throw new NotSupportedException();
        }

        public override void GetFrequency(out UInt32 pClockValue)
        {
            pClockValue = 0;

            try
            {
                RetrieveFrequency(GttmmAddress, out pClockValue);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public override void SetFrequency(uint clockValue)
        {
            try
            {
                UpdateFrequency(GttmmAddress, clockValue);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Uses the base address register value as a configuration address, clears the low 16 bits
        /// of the dword read, and adds 0x138124. Example: 0xF7801234 becomes 0xF7800000 + 0x138124
        /// = 0xF7938124. A zero read leaves the result at 0.
        /// </summary>
        private void RetrieveGttmmAddress(UInt32 baseAddressRegister, ref UInt32 pGttmmAddress)
        {
            UInt32 gttmmAddress = 0;

            UInt32 valueReturned = 0;

            pGttmmAddress = 0;

            if (baseAddressRegister == 0)
            {
                throw new ArgumentException();
            }

            try
            {
                NativeYccMethods.gb_outpd(0xCF8, baseAddressRegister);

                valueReturned = NativeYccMethods.gb_inpd(0xCFC);

                if (valueReturned == 0)
                {
                    return;
                }

                valueReturned &= 0xffff0000;

                valueReturned += 0x138124;

                gttmmAddress = valueReturned;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Publishes the address only when it was computed, so an exception or a zero read
                // leaves the out value at 0.
                if (gttmmAddress > 0)
                {
                    pGttmmAddress = gttmmAddress;
                }
            }
        }

        /// <summary>
        /// Maps 4096 bytes at the address, writes the read command to offset 0, waits 500 ms, and
        /// returns the low byte of the dword at offset 4. The finally block sleeps another 500 ms,
        /// so a call lasts at least about half a second even when mapping fails, and about a second
        /// when it succeeds.
        /// </summary>
        unsafe private void RetrieveFrequency(UInt32 gttmmAddress, out UInt32 pClockValue)
        {
            UInt32* pFrequencyOffsetAddress = null;

            UInt32 currClockValue = 0;

            UInt64 virtualAddress = 0;

            pClockValue = 0;

            if (gttmmAddress == 0)
            {
                throw new ArgumentException();
            }

            try
            {
                virtualAddress = NativeYccMethods.MapMemEx(gttmmAddress, 4096);

                if (virtualAddress == 0)
                {
                    return;
                }

                // sent command to ASUNC
                pFrequencyOffsetAddress = (UInt32*)virtualAddress;
                *pFrequencyOffsetAddress = CMD_READ_OVERCLOCK_PARAMS;

                // wait until CMD return back
                System.Threading.Thread.Sleep(500);

                // read data from ACPI
                currClockValue = *(UInt32*)((Byte*)pFrequencyOffsetAddress + 4);

                // Only bits 0 to 7 form the clock value. For example, a dword of 0x00001A2B yields
                // 0x2B.
                pClockValue = currClockValue & 0xff;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // The mapping is released on every path once it was made, including when an
                // exception is thrown.
                if (virtualAddress > 0)
                {
                    NativeYccMethods.UnMapMemEx(virtualAddress);
                }

                // wait ASUNC response again
                System.Threading.Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Maps the same 4096 bytes, stores clockValue at offset 4, then stores the write command
        /// at offset 0, and returns without waiting. A zero mapping returns silently.
        /// </summary>
        unsafe public void UpdateFrequency(UInt32 gttmmAddress, UInt32 clockValue)
        {
            UInt32* pFrequencyOffsetAddress = null;

            UInt64 virtualAddress = 0;

            if (gttmmAddress == 0)
            {
                throw new ArgumentException();
            }

            try
            {
                virtualAddress = NativeYccMethods.MapMemEx(gttmmAddress, 4096);

                if (virtualAddress == 0)
                {
                    return;
                }

                pFrequencyOffsetAddress = (UInt32*)virtualAddress;
                pFrequencyOffsetAddress = (UInt32*)((Byte*)pFrequencyOffsetAddress + 4);
                *pFrequencyOffsetAddress = clockValue;

                // The command word is written last, so the value at offset 4 is already in place
                // when the command appears.
                pFrequencyOffsetAddress = (UInt32*)virtualAddress;
                *pFrequencyOffsetAddress = CMD_WRITE_OVERCLOCK_PARAMS;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (virtualAddress > 0)
                {
                    NativeYccMethods.UnMapMemEx(virtualAddress);
                }
            }
        }
    }
}
