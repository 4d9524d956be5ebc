using System;
using System.Collections.Generic;

namespace Norrano.VeldeNo.Processor.Intel.Graphics
{
    /// <summary>
    /// Intel Broadwell GPU management class.
    /// </summary>
    internal class IntelGPUBroadwell : IntegratedGPU
    {
        private const uint MSR_OVERCLOCKING_MAILBOX = (0x150);

        // Intel CPU mailbox object.
        private IntelCpuMailbox m_mailboxMgr;

        /// <summary>
        /// Constructor.
        /// </summary>
        public IntelGPUBroadwell()
            : base()
        {
            uint pAddresPacked  = 0, pBaseAddretPacked  = 0, pDevVenId  = 0;

            try
            {
                // The list is created if the base left it null, because the support lookup below
                // takes it by ref.
                if (this.m_gpuList == null) { m_gpuList = new List<uint>(); }
                
                // Before all, retrieve the base address.
                RetrieveBaseAddress(ref pAddresPacked, ref pBaseAddretPacked);

                // If return 0, skip the rest code.
                if (pAddresPacked == 0 || pBaseAddretPacked == 0) { return; }
                
                PciFunctionAddress          = pAddresPacked;
                BaseAddressRegister         = pBaseAddretPacked;

                // Retrieve device vendor ID.
                RetrieveDeviceVenderId(pAddresPacked, ref pDevVenId);

                // The low 16 bits of the combined ID hold the vendor; for example, 0x16228086
                // gives 0x8086.
                VendorID                    = pDevVenId & 0x0000ffff;
                DeviceVendorID              = pDevVenId;

                // According to pre-define gpu list to decide if the device ven id.
                Supported                   = FindDeviceVenderId(pDevVenId, ref m_gpuList);
                if (this.Supported == false) { return; }

                // A mailbox is created only for supported devices; Get and Set check for it and
                // return early without one, and Get then reports 0.
                this.m_mailboxMgr = new IntelCpuMailbox();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Get frequency to batch.
        /// </summary>
        /// <param name="pClockValue"></param>
        public override void GetFrequency(out uint pClockValue)
        {
            pClockValue                 = 0;
            VolFreqOverrideParameter volFreqDefAction = new VolFreqOverrideParameter();

            if (this.m_mailboxMgr == null) { return; }

            try
            {
                // Get maximum configurable ratio and boost library instructions for protected OC
                volFreqDefAction.Command    = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_READ;
                // Domain 1 selects the graphics domain for these mailbox requests.
                volFreqDefAction.DomainId   = 1 ;

                // Get current gpu frequency.
                m_mailboxMgr.GetGraphicVolFreqOverrideDefinition(ref volFreqDefAction);
                pClockValue                 = volFreqDefAction.MaxOcRatio;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Set frequency to mailbox.
        /// </summary>
        /// <param name="clockValue"></param>
        public override void SetFrequency(uint clockValue)
        {
            // Set reads the current definition first, so every field other than MaxOcRatio is
            // written back unchanged. Skipping the read would send default values for those other
            // fields.
            VolFreqOverrideParameter volFreqDefAction = new VolFreqOverrideParameter();

            if (this.m_mailboxMgr == null) { return; }

            try
            {
                // Get maximum configurable ratio and boost library instructions for protected OC
                volFreqDefAction.Command    = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_READ;
                volFreqDefAction.DomainId   = 1 ;

                // Get current gpu frequency.
                m_mailboxMgr.GetGraphicVolFreqOverrideDefinition(ref volFreqDefAction);
                
                // Write it back to mailbox with different frequency value.
                volFreqDefAction.Command    = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_WRITE;
                volFreqDefAction.MaxOcRatio = clockValue;
                m_mailboxMgr.SetGraphicVolFreqOverrideDefinition(ref volFreqDefAction);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
