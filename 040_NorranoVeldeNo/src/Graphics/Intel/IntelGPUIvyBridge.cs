/*
 * Reads and sets the graphics clock through a mailbox in the GPU's memory-mapped registers. The
 * constructor fills m_gpuList, locates the function by PCI scan, derives GttmmAddress from its
 * first base address register, and sets Supported from the ID match. Each mailbox access maps one
 * 4 KB page at GttmmAddress, uses the dword there as the command slot and the next dword as data,
 * and unmaps afterwards. GetFrequency and SetFrequency do not test Supported, so while
 * GttmmAddress is 0 they throw ArgumentException.
 */
using Norrano.VeldeNo.DataStructure;
using System;
using System.Collections.Generic;

namespace Norrano.VeldeNo.Graphics.Intel
{
    partial class IntelGPUIvyBridge : IntegratedGPU
    {
        // gttmm address
        public UInt32 GttmmAddress
        {
            get;
            private set;
        }

        #region Field

        /// <summary>
        /// Command words written into the first mailbox dword; replies and parameters use the dword
        /// after it.
        /// </summary>
        private const UInt32 CMD_READ_MIN_FREQUENCY_TABLE = 0x80000009;
        private const UInt32 CMD_WRITE_OVERCLOCK_PARAMS = 0x8000000B;
        private const UInt32 CMD_READ_OVERCLOCK_PARAMS = 0x8000000C;
        #endregion

        public IntelGPUIvyBridge()
        {
            UInt32 pciFunctionAddress = 0;
            UInt32 baseAddressRegister = 0;
            UInt32 gttmmAddress = 0;
            UInt32 deviceVendorId = 0;

            try
            {
                if (null == m_gpuList)
                    m_gpuList = new List<uint>();

                // GPU Support List
                m_gpuList.Add(0x01628086);
                m_gpuList.Add(0x01668086);
                m_gpuList.Add(0x016A8086);
                m_gpuList.Add(0x01528086);
                m_gpuList.Add(0x01568086);
                m_gpuList.Add(0x015A8086);

                this.RetrieveBaseAddress(ref pciFunctionAddress, ref baseAddressRegister);

                if (0 == pciFunctionAddress || 0 == baseAddressRegister)
                    return;

                PciFunctionAddress = pciFunctionAddress;
                BaseAddressRegister = baseAddressRegister;

                // Must follow the scan, because it reads the register at the address that
                // RetrieveBaseAddress returned.
                this.RetrieveGttmmAddress(baseAddressRegister, ref gttmmAddress);
                GttmmAddress = gttmmAddress;

                this.RetrieveDeviceVenderId(pciFunctionAddress, ref deviceVendorId);
                VendorID = deviceVendorId & 0xFFFF;
                DeviceVendorID = deviceVendorId;
                Supported = base.FindDeviceVenderId(deviceVendorId, ref m_gpuList);
            }
            catch (System.Exception)
            { 
            }
        }

        public override void GetFrequency(out uint pClockValue)
        {
            pClockValue = 0;

            try
            {
                // Blocks for about one second when mapping succeeds, because of the two waits
                // inside RetrieveFrequency.
                RetrieveFrequency(GttmmAddress, out pClockValue);
            }
            catch(Exception)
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
            catch(Exception)
            {
                throw;
            }
        }

        private void RetrieveGttmmAddress(UInt32 baseAddressRegister, ref UInt32 pGttmmAddress)
        {
            UInt32 value = 0;
            UInt32 pGttmm = 0;

            pGttmmAddress = 0;

            if(0 >= baseAddressRegister)
                throw new ArgumentException();

            try
            {
                NativeAPI.NativeYccMethods.gb_outpd(0x0CF8, baseAddressRegister);
                value = NativeAPI.NativeYccMethods.gb_inpd(0x0CFC);

                if(0 >= value)
                    return;

                // Keeps the upper 16 bits of the register value and adds a fixed offset. Example:
                // 0xF7C00004 becomes 0xF7C00000, and adding 0x138124 gives 0xF7D38124. A zero read
                // leaves pGttmmAddress 0.
                value &= 0xFFFF0000;
                value += 0x138124;
                pGttmm = value;
            }
            catch(Exception)
            {
                throw;
            }
            finally
            {
                if(0 < pGttmm)
                    pGttmmAddress = pGttmm;
            }
        }

        private unsafe void RetrieveFrequency(UInt32 gttmmAddress, out UInt32 pClockValue)
        {
            UInt32* virtualPointer = null;
            UInt32 buffer = 0;
            ulong virtualAddress = 0;

            pClockValue = 0;

            if(0 >= gttmmAddress)
                throw new ArgumentException();

            try
            {
                // 0x1000 bytes are mapped so that both the command dword and the data dword at +4
                // are covered.
                virtualAddress = NativeAPI.NativeYccMethods.MapMemEx(gttmmAddress, 0x1000);

                if(0 >= virtualAddress)
                    return;

                virtualPointer = (UInt32*)virtualAddress;
                *virtualPointer = CMD_READ_OVERCLOCK_PARAMS;
    
                // please wait
                System.Threading.Thread.Sleep(500);

                // Read after the 500 ms wait. The pointer moves by one UInt32, four bytes, to the
                // data dword, and only the low 8 bits are returned. Example: 0x00001A22 yields
                // 0x22, which is 34.
                buffer = *(UInt32*)((UInt32*)virtualPointer + 1);

                pClockValue = buffer & 0xFF;
            }
            catch(Exception)
            {
                throw;
            }
            finally
            {
                // The 500 ms wait in finally runs on every exit after the argument check,
                // including a failed mapping. A successful read therefore takes at least one
                // second.
                if(0 < virtualAddress)
                {
                    NativeAPI.NativeYccMethods.UnMapMemEx(virtualAddress);
                }

                // please wait
                System.Threading.Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Same sequence as RetrieveFrequency but with the minimum-frequency-table command; the low
        /// byte of the data dword is the result.
        /// </summary>
        private unsafe void RetrieveFrequencyMin(UInt32 gttmmAddress, out UInt32 pClockValue)
        {
            UInt32* virtualPointer = null;
            UInt32 buffer = 0;
            ulong virtualAddress = 0;

            pClockValue = 0;

            if(0 >= gttmmAddress)
                throw new ArgumentException();

            try
            {
                virtualAddress = NativeAPI.NativeYccMethods.MapMemEx(gttmmAddress, 0x1000);

                if(0 >= virtualAddress)
                    return;

                virtualPointer = (UInt32*)virtualAddress;
                *virtualPointer = CMD_READ_MIN_FREQUENCY_TABLE;
    
                // please wait
                System.Threading.Thread.Sleep(500);

                buffer = *(UInt32*)((UInt32*)virtualPointer + 1);

                pClockValue = buffer & 0xFF;
            }
            catch(Exception)
            {
                throw;
            }
            finally
            {
                if(0 < virtualAddress)
                {
                    NativeAPI.NativeYccMethods.UnMapMemEx(virtualAddress);
                }

                // please wait
                System.Threading.Thread.Sleep(500);
            }
        }

        public unsafe void UpdateFrequency(UInt32 gttmmAddress, UInt32 clockValue)
        {
            UInt32* virtualPointer = null;
            ulong virtualAddress = 0;

            // Callers must pass a non-zero mailbox address or get ArgumentException. A failed
            // mapping returns silently without writing anything.
            if(0 >= gttmmAddress)
                throw new ArgumentException();

            try
            {
                virtualAddress = NativeAPI.NativeYccMethods.MapMemEx(gttmmAddress, 0x1000);

                if(0 >= virtualAddress)
                    return;

                virtualPointer = (UInt32*)virtualAddress;

                // The data goes into the second dword before the command lands in the first, so
                // the value is already in place when the command is written. No wait follows
                // before unmapping.
                virtualPointer = (uint*)virtualPointer + 1;
                *virtualPointer = clockValue;

                virtualPointer = (UInt32*)virtualAddress;

                *virtualPointer = CMD_WRITE_OVERCLOCK_PARAMS;
            }
            catch(Exception)
            {
                throw;
            }
            finally
            {
                if(0 < virtualAddress)
                {
                    NativeAPI.NativeYccMethods.UnMapMemEx(virtualAddress);
                }
            }

        }
    }
}
