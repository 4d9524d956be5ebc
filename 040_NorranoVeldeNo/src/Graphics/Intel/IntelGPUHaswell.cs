/*
 * Exposes the graphics ratio of a listed integrated GPU through the CPU overclocking mailbox
 * wrapper. The constructor fills m_gpuList, runs the shared PCI detection, and creates the mailbox
 * manager only when the device's combined ID is in the list. Any exception during this is
 * swallowed, leaving the object unsupported. GetFrequency and SetFrequency work on the
 * voltage/frequency override definition of domain 1. Both do nothing when the manager is null, and
 * GetFrequency then reports 0.
 */
using Norrano.VeldeNo.CPU;
using Norrano.VeldeNo.DataStructure;
using System;
using System.Collections.Generic;

namespace Norrano.VeldeNo.Graphics.Intel
{
    partial class IntelGPUHaswell : IntegratedGPU
    {
        #region Field

        private const uint MSR_OVERCLOCKING_MAILBOX = 0x150;
        #endregion

        #region Fiels

        private IntelCpuMailbox m_mailboxMgr;
        #endregion

        public IntelGPUHaswell()
        {
            uint pciFunctionAddress = 0;
            uint baseAddressRegister = 0;
            uint deviceVendorId = 0;

            try
            {
                // The list is filled before the scan, which throws on an empty list and stops at
                // the first function whose ID is one of these.
                if (null == m_gpuList)
                    m_gpuList = new List<uint>();

                // GPU Support List
                m_gpuList.Add(0x04128086);
                m_gpuList.Add(0x04168086);
                m_gpuList.Add(0x0A168086);
                m_gpuList.Add(0x0A268086);
                m_gpuList.Add(0x0A2E8086);
                m_gpuList.Add(0x041A8086);
                m_gpuList.Add(0x04028086);
                m_gpuList.Add(0x04068086);
                m_gpuList.Add(0x041E8086);

                RetrieveBaseAddress(ref pciFunctionAddress, ref baseAddressRegister);

                // A scan without a match leaves the register address 0, so this return is the
                // not-found path.
                if (0 == pciFunctionAddress || 0 == baseAddressRegister)
                    return;

                PciFunctionAddress = pciFunctionAddress;
                BaseAddressRegister = baseAddressRegister;

                RetrieveDeviceVenderId(pciFunctionAddress, ref deviceVendorId);
                VendorID = deviceVendorId & 0xFFFF;
                DeviceVendorID = deviceVendorId;
                Supported = FindDeviceVenderId(deviceVendorId, ref m_gpuList);

                if (!Supported)
                    return;

                // Created only for a supported ID; its null state is what the frequency methods
                // test.
                m_mailboxMgr = new IntelCpuMailbox();
            }
            catch (System.Exception)
            {
            }
        }

        public override void GetFrequency(out uint pClockValue)
        {
            VolFreqOverrideParameter revOverrideDefinition = new VolFreqOverrideParameter();

            pClockValue = 0;

            if (null == m_mailboxMgr)
                return;

            try
            {
                revOverrideDefinition.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_READ;
                revOverrideDefinition.DomainId = 1; // gfx

                m_mailboxMgr.GetGraphicVolFreqOverrideDefinition(ref revOverrideDefinition);

                // Reports MaxOcRatio from the definition just read.
                pClockValue = revOverrideDefinition.MaxOcRatio;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public override void SetFrequency(uint clockValue)
        {
            VolFreqOverrideParameter revOverrideDefinition = new VolFreqOverrideParameter();

            if (null == m_mailboxMgr)
                return;

            try
            {
                // Read-modify-write: the read fills in the other fields, so the write sends them
                // back unchanged with only MaxOcRatio replaced.
                revOverrideDefinition.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_READ;
                revOverrideDefinition.DomainId = 1; // gfx

                m_mailboxMgr.GetGraphicVolFreqOverrideDefinition(ref revOverrideDefinition);

                revOverrideDefinition.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_WRITE;
                revOverrideDefinition.MaxOcRatio = clockValue;

                m_mailboxMgr.SetGraphicVolFreqOverrideDefinition(ref revOverrideDefinition);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
