/*
 * Exposes the graphics ratio through the CPU overclocking mailbox wrapper. The constructor runs
 * the shared PCI detection and creates the mailbox manager only when the ID matches. GetFrequency
 * and SetFrequency use the voltage/frequency override definition of domain 1. Without a mailbox
 * manager both return without touching hardware, and GetFrequency reports 0.
 */
using IntelCpuMailbox = Norrano.VeldeNo.Processor.Intel.IntelCpuMailbox;
using VolFreqOverrideParameter = Norrano.VeldeNo.Processor.Intel.VolFreqOverrideParameter;
using OC_MAILBOX_COMMAND = Norrano.VeldeNo.Processor.Intel.OC_MAILBOX_COMMAND;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.CPU;
using Norrano.VeldeNo.DataStructure;
using System;
using System.Collections.Generic;

namespace Norrano.VeldeNo.Graphics.Intel
{
    partial class IntelGPUBroadwell : IntegratedGPU
    {
        #region Field
        private const uint MSR_OVERCLOCKING_MAILBOX = 0x150;
        #endregion

        #region Fiels
        private IntelCpuMailbox m_mailboxMgr;
        #endregion

        public IntelGPUBroadwell()
        {
            uint pciFunctionAddress = 0;
            uint baseAddressRegister = 0;
            uint deviceVendorId = 0;

            try
            {
                // This constructor adds no IDs. With an empty m_gpuList, RetrieveBaseAddress
                // throws ArgumentException, which the catch below absorbs, leaving Supported false
                // and m_mailboxMgr null.
                if (null == m_gpuList)
                    m_gpuList = new List<uint>();

                RetrieveBaseAddress(ref pciFunctionAddress, ref baseAddressRegister);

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

                // Created only for a supported ID, so its null state doubles as the not-supported
                // flag that both frequency methods check.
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

                // The reported value is the domain's maximum overclocking ratio from the read
                // definition.
                pClockValue = revOverrideDefinition.MaxOcRatio;
            }
            catch(Exception)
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
                // The definition is read first so the write carries its other fields unchanged.
                // Only MaxOcRatio is replaced before the write command is sent.
                revOverrideDefinition.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_READ;
                revOverrideDefinition.DomainId = 1; // gfx

                m_mailboxMgr.GetGraphicVolFreqOverrideDefinition(ref revOverrideDefinition);

                revOverrideDefinition.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_WRITE;
                revOverrideDefinition.MaxOcRatio = clockValue;

                m_mailboxMgr.SetGraphicVolFreqOverrideDefinition(ref revOverrideDefinition);
            }
            catch(Exception)
            {
                throw;
            }
        }
    }
}
