/*
 * Supports the integrated graphics of one CPU family by matching the PCI device/vendor dword
 * against a fixed list. It reads and writes the graphics clock ratio through a CPU overclocking
 * mailbox. The constructor fills the inherited address, ID and Supported fields and creates the
 * mailbox only when the device matches. The frequency methods do nothing when no mailbox was
 * created.
 */
using IntelCpuMailbox = Norrano.VeldeNo.Processor.Intel.IntelCpuMailbox;
using VolFreqOverrideParameter = Norrano.VeldeNo.Processor.Intel.VolFreqOverrideParameter;
using OC_MAILBOX_COMMAND = Norrano.VeldeNo.Processor.Intel.OC_MAILBOX_COMMAND;
using Norrano.VeldeNo.Common;
using Norrano.EasyFunctions.NativeAPI;
using Norrano.VeldeNo.CPU;
using Norrano.VeldeNo.DataStructure;
using System;
using System.Collections.Generic;

namespace Norrano.VeldeNo.Graphics
{
    class IntelGPUHaswell : IntegratedGPU
    {
        private const UInt32 MSR_OVERCLOCKING_MAILBOX = 0x150;

        /// <summary>
        /// Stays null when the device is unsupported or construction failed. The frequency methods
        /// check it before any access.
        /// </summary>
        private IntelCpuMailbox m_mailboxMgr;

        public IntelGPUHaswell()
        {
            UInt32 pciFunctionAddress = 0;

            UInt32 baseAddressRegister = 0;

            UInt32 deviceVendorId = 0;

            try
            {
                // The list may already exist from the base class, in which case these IDs are
                // appended to it.
                if (m_gpuList == null)
                {
                    m_gpuList = new List<UInt32>();
                }

                // Haswell
                m_gpuList.Add(0x04128086);
                // Each entry packs the device ID in the upper 16 bits and vendor 0x8086 in the
                // lower 16, matching the dword that RetrieveDeviceVenderId returns.
                m_gpuList.Add(0x04168086);
                m_gpuList.Add(0x0a168086);
                m_gpuList.Add(0x0a268086);
                m_gpuList.Add(0x0a2e8086);
                m_gpuList.Add(0x041a8086);
                m_gpuList.Add(0x04028086);
                m_gpuList.Add(0x04068086);
                m_gpuList.Add(0x041e8086);

                // retrieve pci address
                RetrieveBaseAddress(ref pciFunctionAddress, ref baseAddressRegister);

                // Without a function address and a base address, nothing else is set and Supported
                // keeps its default.
                if (pciFunctionAddress == 0 || baseAddressRegister == 0)
                {
                    return;
                }

                PciFunctionAddress = pciFunctionAddress;

                BaseAddressRegister = baseAddressRegister;

                RetrieveDeviceVenderId(pciFunctionAddress, ref deviceVendorId);

                VendorID = deviceVendorId & 0xffff;

                DeviceVendorID = deviceVendorId;

                Supported = FindDeviceVenderId(deviceVendorId, ref m_gpuList);

                if (!Supported)
                {
                    return;
                }

                // Any exception in the steps above is swallowed, which leaves the mailbox null and
                // the frequency methods inert.
                m_mailboxMgr = new IntelCpuMailbox();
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

        /// <summary>
        /// Reports the MaxOcRatio field of the graphics override definition. It returns 0 when
        /// there is no mailbox.
        /// </summary>
        public override void GetFrequency(out UInt32 pClockValue)
        {
            VolFreqOverrideParameter volFreqOverrideParam = new VolFreqOverrideParameter();

            pClockValue = 0;

            if (m_mailboxMgr == null)
            {
                return;
            }

            try
            {
                volFreqOverrideParam.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_READ;
                // Domain 1 is the domain both the read and the write use for the graphics
                // override.
                volFreqOverrideParam.DomainId = 0x1;
                m_mailboxMgr.GetGraphicVolFreqOverrideDefinition(ref volFreqOverrideParam);

                pClockValue = volFreqOverrideParam.MaxOcRatio;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads the current definition first so every other field in the parameter keeps its
        /// present value. It then writes the definition back with only MaxOcRatio replaced.
        /// </summary>
        public override void SetFrequency(uint clockValue)
        {
            VolFreqOverrideParameter volFreqOverrideParam = new VolFreqOverrideParameter();

            if (m_mailboxMgr == null)
            {
                return;
            }

            try
            {
                volFreqOverrideParam.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_READ;
                volFreqOverrideParam.DomainId = 0x1;
                m_mailboxMgr.GetGraphicVolFreqOverrideDefinition(ref volFreqOverrideParam);


                volFreqOverrideParam.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_WRITE;
                volFreqOverrideParam.MaxOcRatio = clockValue;
                m_mailboxMgr.SetGraphicVolFreqOverrideDefinition(ref volFreqOverrideParam);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
