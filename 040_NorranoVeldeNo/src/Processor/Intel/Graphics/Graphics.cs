/*
 * Detects several generations of an integrated GPU over PCI and exposes a graphics clock value
 * that can be read and written. Most constructors seed the inherited m_gpuList with accepted
 * 32-bit device/vendor values, find the device's PCI function address and base address register
 * through base helpers, read the device's combined ID, and set IsSupported by matching it against
 * that list. Where a match leaves IsSupported true, an IntelCpuMailbox is created, and the clock
 * methods do a read of the domain-1 override definition, followed for SetClock by a write of a new
 * MaxOcRatio. Skylake, Kabylake and Coffeelake force IsSupported to false, and SandyBridge does no
 * detection at all. IvyBridge instead computes a memory address from PCI configuration space, maps
 * one page there, and drives a mailbox by writing a command word to its first dword and exchanging
 * data through the second.
 */
namespace Norrano.VeldeNo.Processor.Intel.Graphics
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Norrano.VeldeNo.Common;
    using Norrano.Win32.YCC;

    /// <summary>
    /// Detects its GPU by matching a single accepted ID, then reads and writes the clock through an
    /// IntelCpuMailbox; the voltage overrides change nothing.
    /// </summary>
    internal class IntelGPUArrowlake : IntegratedGPU
    {
        /// <summary>
        /// Set only in the constructor, and only after a device matched; it stays null otherwise,
        /// and null is the signal both clock methods check before touching hardware.
        /// </summary>
        private IntelCpuMailbox m_mailboxMgr;

        /// <summary>
        /// The order of steps matters: the ID list must exist before FindDeviceVenderId compares
        /// against it, and the PCI function address must be known before the ID can be read from
        /// it.
        /// </summary>
        public IntelGPUArrowlake()
        {
            uint pciFunctionAddress = 0;
            uint pBaseAddressRegister = 0;
            uint pVendorVenderId = 0;
            // Any exception thrown by the PCI helpers is swallowed by the empty catch, so
            // construction never fails; the object keeps whichever fields were assigned before the
            // throw, and m_mailboxMgr stays null.
            try
            {
                // m_gpuList is inherited and may already exist; it is created here only when null,
                // and entries are appended, so a list that already holds values keeps them.
                if (m_gpuList == null)
                {
                    m_gpuList = new List<uint>();
                }
                // The accepted value is a full 32-bit combined ID, compared as a whole by
                // FindDeviceVenderId against what the device reports.
                this.m_gpuList.Add(0x9BC58086);
                // Both values come back through the refs; a zero in either is taken to mean no
                // usable device was found.
                this.RetrieveBaseAddress(ref pciFunctionAddress, ref pBaseAddressRegister);
                if ((pciFunctionAddress == 0) || (pBaseAddressRegister == 0))
                {
                    // Leaving here skips the ID match and the mailbox, so GetClock reports 0 and
                    // SetClock does nothing.
                    return;
                }
                base.PciFunctionAddress = pciFunctionAddress;
                base.BaseAddressRegister = pBaseAddressRegister;
                this.RetrieveDeviceVenderId(pciFunctionAddress, ref pVendorVenderId);
                // Only the low 16 bits are kept as VendorID, while DeviceVendorID keeps all 32: a
                // reported 0x9BC58086 gives VendorID 0x8086 and DeviceVendorID 0x9BC58086.
                base.VendorID = pVendorVenderId & 0xFFFF;
                base.DeviceVendorID = pVendorVenderId;
                // The match result is the only thing that decides whether a mailbox is created
                // below.
                base.IsSupported = this.FindDeviceVenderId(pVendorVenderId, ref this.m_gpuList);
                if (base.IsSupported)
                {
                    this.m_mailboxMgr = new IntelCpuMailbox();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// This overload always outputs null; a numeric clock is only available through the uint
        /// overload.
        /// </summary>
        public override void GetClock(out TuningConfigData pGfxClockTuningConfigData)
        {
            pGfxClockTuningConfigData = null;
        }

        /// <summary>
        /// Reports the MaxOcRatio of the domain-1 override definition as read through the mailbox.
        /// </summary>
        public override void GetClock(out uint pGfxClockValue)
        {
            VolFreqOverrideParameter volFreqOverrideParameter = null;
            // Preset so that the early return yields 0; a 0 result therefore also covers an
            // unmatched device or a failed construction.
            pGfxClockValue = 0;
            if (this.m_mailboxMgr == null)
            {
                return;
            }
            volFreqOverrideParameter = new VolFreqOverrideParameter();
            // The READ command together with DomainId 1 selects what the mailbox fills in;
            // SetClock uses the same domain, so a value written there is the one this method
            // reads.
            volFreqOverrideParameter.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_READ;
            volFreqOverrideParameter.DomainId = 1;
            // The parameter object is filled in place through the ref, which is why MaxOcRatio is
            // taken from it only after this call returns.
            this.m_mailboxMgr.GetGraphicVolFreqOverrideDefinition(ref volFreqOverrideParameter);
            pGfxClockValue = volFreqOverrideParameter.MaxOcRatio;
        }

        /// <summary>
        /// Performs a read-modify-write of the domain-1 override definition, replacing only
        /// MaxOcRatio; returns without action when no mailbox exists.
        /// </summary>
        public override void SetClock(uint newGfxClockValue)
        {
            VolFreqOverrideParameter volFreqOverrideParameter = null;
            if (this.m_mailboxMgr == null)
            {
                return;
            }

            // Read current parameters
            volFreqOverrideParameter = new VolFreqOverrideParameter();
            volFreqOverrideParameter.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_READ;
            volFreqOverrideParameter.DomainId = 1;
            // Reading first loads every field of the object with the current settings, so the
            // write below sends them back unchanged except for the ratio instead of whatever a
            // freshly built object holds.
            this.m_mailboxMgr.GetGraphicVolFreqOverrideDefinition(ref volFreqOverrideParameter);

            // Modify and write back
            volFreqOverrideParameter.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_WRITE;
            // The caller's value goes in unchanged; no range check happens in this method.
            volFreqOverrideParameter.MaxOcRatio = newGfxClockValue;
            // The same object is reused, now carrying the WRITE command set just above, so the
            // write depends on the read having completed first.
            this.m_mailboxMgr.SetGraphicVolFreqOverrideDefinition(ref volFreqOverrideParameter);
        }

        /// <summary>
        /// Outputs null whether or not the device is supported.
        /// </summary>
        public override void GetVoltage(out TuningConfigData pGfxVoltageTuningConfigData)
        {
            pGfxVoltageTuningConfigData = null;
            if (base.IsSupported) { }
        }

        /// <summary>
        /// Leaves all state unchanged for any newGfxVoltageValue.
        /// </summary>
        public override void SetVoltage(uint newGfxVoltageValue)
        {
            if (base.IsSupported) { }
        }
    }

    /// <summary>
    /// Same detection and mailbox clock access as IntelGPUArrowlake, with the same single accepted
    /// ID.
    /// </summary>
    internal class IntelGPURaptorlake : IntegratedGPU
    {
        /// <summary>
        /// Non-null only when the constructor matched the device; both clock methods return early
        /// while it is null.
        /// </summary>
        private IntelCpuMailbox m_mailboxMgr;

        /// <summary>
        /// Steps mirror the IntelGPUArrowlake constructor; the empty catch means a failing PCI
        /// lookup simply leaves the mailbox null.
        /// </summary>
        public IntelGPURaptorlake()
        {
            uint pciFunctionAddress = 0;
            uint pBaseAddressRegister = 0;
            uint pVendorVenderId = 0;
            try
            {
                if (m_gpuList == null) m_gpuList = new List<uint>();
                this.m_gpuList.Add(0x9BC58086);
                this.RetrieveBaseAddress(ref pciFunctionAddress, ref pBaseAddressRegister);
                // A zero function address or base address register ends detection, leaving the
                // device unmatched.
                if ((pciFunctionAddress == 0) || (pBaseAddressRegister == 0)) return;

                base.PciFunctionAddress = pciFunctionAddress;
                base.BaseAddressRegister = pBaseAddressRegister;
                this.RetrieveDeviceVenderId(pciFunctionAddress, ref pVendorVenderId);
                // Low 16 bits only: 0x9BC58086 & 0xFFFF gives 0x8086.
                base.VendorID = pVendorVenderId & 0xFFFF;
                base.DeviceVendorID = pVendorVenderId;
                base.IsSupported = this.FindDeviceVenderId(pVendorVenderId, ref this.m_gpuList);
                // Mailbox exists only on a matched device.
                if (base.IsSupported) this.m_mailboxMgr = new IntelCpuMailbox();
            }
            catch { }
        }

        /// <summary>
        /// Always outputs null.
        /// </summary>
        public override void GetClock(out TuningConfigData pGfxClockTuningConfigData)
        {
            pGfxClockTuningConfigData = null;
        }

        /// <summary>
        /// Returns 0 without a mailbox, otherwise the domain-1 MaxOcRatio filled in by the mailbox
        /// read.
        /// </summary>
        public override void GetClock(out uint pGfxClockValue)
        {
            VolFreqOverrideParameter volFreqOverrideParameter = null;
            pGfxClockValue = 0;
            if (this.m_mailboxMgr == null) return;
            volFreqOverrideParameter = new VolFreqOverrideParameter();
            volFreqOverrideParameter.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_READ;
            volFreqOverrideParameter.DomainId = 1;
            this.m_mailboxMgr.GetGraphicVolFreqOverrideDefinition(ref volFreqOverrideParameter);
            pGfxClockValue = volFreqOverrideParameter.MaxOcRatio;
        }

        /// <summary>
        /// Read-modify-write: the READ fills all fields, then the command flips to WRITE and only
        /// MaxOcRatio is replaced before sending the object back.
        /// </summary>
        public override void SetClock(uint newGfxClockValue)
        {
            VolFreqOverrideParameter volFreqOverrideParameter = null;
            if (this.m_mailboxMgr == null) return;
            volFreqOverrideParameter = new VolFreqOverrideParameter();
            volFreqOverrideParameter.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_READ;
            volFreqOverrideParameter.DomainId = 1;
            this.m_mailboxMgr.GetGraphicVolFreqOverrideDefinition(ref volFreqOverrideParameter);
            volFreqOverrideParameter.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_WRITE;
            volFreqOverrideParameter.MaxOcRatio = newGfxClockValue;
            this.m_mailboxMgr.SetGraphicVolFreqOverrideDefinition(ref volFreqOverrideParameter);
        }

        /// <summary>
        /// Outputs null regardless of IsSupported.
        /// </summary>
        public override void GetVoltage(out TuningConfigData pGfxVoltageTuningConfigData)
        {
            pGfxVoltageTuningConfigData = null;
            if (base.IsSupported) { }
        }

        public override void SetVoltage(uint newGfxVoltageValue)
        {
            if (base.IsSupported) { }
        }
    }

    /// <summary>
    /// Same detection flow, single accepted ID and mailbox clock handling as IntelGPUArrowlake.
    /// </summary>
    internal class IntelGPUAlderlake : IntegratedGPU
    {
        private IntelCpuMailbox m_mailboxMgr;

        /// <summary>
        /// As in the other mailbox-based constructors, any exception is swallowed and leaves
        /// m_mailboxMgr null.
        /// </summary>
        public IntelGPUAlderlake()
        {
            uint pciFunctionAddress = 0;
            uint pBaseAddressRegister = 0;
            uint pVendorVenderId = 0;
            try
            {
                if (m_gpuList == null) m_gpuList = new List<uint>();
                this.m_gpuList.Add(0x9BC58086);
                this.RetrieveBaseAddress(ref pciFunctionAddress, ref pBaseAddressRegister);
                // A zero address from RetrieveBaseAddress ends detection before the device ID is
                // read.
                if ((pciFunctionAddress == 0) || (pBaseAddressRegister == 0)) return;
                base.PciFunctionAddress = pciFunctionAddress;
                base.BaseAddressRegister = pBaseAddressRegister;
                this.RetrieveDeviceVenderId(pciFunctionAddress, ref pVendorVenderId);
                base.VendorID = pVendorVenderId & 0xFFFF;
                base.DeviceVendorID = pVendorVenderId;
                // Only this match decides whether the mailbox below is created.
                base.IsSupported = this.FindDeviceVenderId(pVendorVenderId, ref this.m_gpuList);
                if (base.IsSupported) this.m_mailboxMgr = new IntelCpuMailbox();
            }
            catch { }
        }

        public override void GetClock(out TuningConfigData pGfxClockTuningConfigData)
        {
            pGfxClockTuningConfigData = null;
        }

        /// <summary>
        /// Outputs 0 when no mailbox exists, which is also the result after a failed construction.
        /// </summary>
        public override void GetClock(out uint pGfxClockValue)
        {
            VolFreqOverrideParameter volFreqOverrideParameter = null;
            pGfxClockValue = 0;
            if (this.m_mailboxMgr == null) return;
            volFreqOverrideParameter = new VolFreqOverrideParameter();
            volFreqOverrideParameter.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_READ;
            volFreqOverrideParameter.DomainId = 1;
            this.m_mailboxMgr.GetGraphicVolFreqOverrideDefinition(ref volFreqOverrideParameter);
            pGfxClockValue = volFreqOverrideParameter.MaxOcRatio;
        }

        /// <summary>
        /// Reads the full domain-1 definition first so the WRITE carries the current values of
        /// every field except MaxOcRatio.
        /// </summary>
        public override void SetClock(uint newGfxClockValue)
        {
            VolFreqOverrideParameter volFreqOverrideParameter = null;
            if (this.m_mailboxMgr == null) return;
            volFreqOverrideParameter = new VolFreqOverrideParameter();
            volFreqOverrideParameter.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_READ;
            volFreqOverrideParameter.DomainId = 1;
            this.m_mailboxMgr.GetGraphicVolFreqOverrideDefinition(ref volFreqOverrideParameter);
            volFreqOverrideParameter.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_WRITE;
            volFreqOverrideParameter.MaxOcRatio = newGfxClockValue;
            this.m_mailboxMgr.SetGraphicVolFreqOverrideDefinition(ref volFreqOverrideParameter);
        }

        /// <summary>
        /// Always outputs null.
        /// </summary>
        public override void GetVoltage(out TuningConfigData pGfxVoltageTuningConfigData)
        {
            pGfxVoltageTuningConfigData = null;
            if (base.IsSupported) { }
        }

        public override void SetVoltage(uint newGfxVoltageValue)
        {
            if (base.IsSupported) { }
        }
    }

    /// <summary>
    /// Same mailbox-based clock handling as IntelGPUArrowlake, but accepts a different single ID
    /// and clears IsSupported explicitly before detection.
    /// </summary>
    internal class IntelGPUNovalake : IntegratedGPU
    {
        private IntelCpuMailbox m_mailboxMgr;

        public IntelGPUNovalake()
        {
            uint pciFunctionAddress = 0;
            uint pBaseAddressRegister = 0;
            uint pVendorVenderId = 0;
            try
            {
                if (m_gpuList == null) m_gpuList = new List<uint>();
                // Cleared first, so an early return below or an exception before the match leaves
                // IsSupported false in this class.
                base.IsSupported = false;
                // A single 32-bit combined ID is the only value this class accepts.
                this.m_gpuList.Add(0x22128086);
                this.RetrieveBaseAddress(ref pciFunctionAddress, ref pBaseAddressRegister);
                // Returning here keeps the false set above and leaves the mailbox null.
                if ((pciFunctionAddress == 0) || (pBaseAddressRegister == 0)) return;
                base.PciFunctionAddress = pciFunctionAddress;
                base.BaseAddressRegister = pBaseAddressRegister;
                this.RetrieveDeviceVenderId(pciFunctionAddress, ref pVendorVenderId);
                base.VendorID = pVendorVenderId & 0xFFFF;
                base.DeviceVendorID = pVendorVenderId;
                // Overwrites the earlier false only with the outcome of the ID match.
                base.IsSupported = this.FindDeviceVenderId(pVendorVenderId, ref this.m_gpuList);
                if (base.IsSupported) this.m_mailboxMgr = new IntelCpuMailbox();
            }
            catch { }
        }

        public override void GetClock(out TuningConfigData pGfxClockTuningConfigData)
        {
            pGfxClockTuningConfigData = null;
        }

        /// <summary>
        /// Reports the domain-1 MaxOcRatio, or 0 when the device was not matched.
        /// </summary>
        public override void GetClock(out uint pGfxClockValue)
        {
            VolFreqOverrideParameter volFreqOverrideParameter = null;
            pGfxClockValue = 0;
            if (this.m_mailboxMgr == null) return;
            volFreqOverrideParameter = new VolFreqOverrideParameter();
            volFreqOverrideParameter.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_READ;
            volFreqOverrideParameter.DomainId = 1;
            this.m_mailboxMgr.GetGraphicVolFreqOverrideDefinition(ref volFreqOverrideParameter);
            pGfxClockValue = volFreqOverrideParameter.MaxOcRatio;
        }

        /// <summary>
        /// Read-modify-write of the domain-1 definition; does nothing without a mailbox.
        /// </summary>
        public override void SetClock(uint newGfxClockValue)
        {
            VolFreqOverrideParameter volFreqOverrideParameter = null;
            if (this.m_mailboxMgr == null) return;
            volFreqOverrideParameter = new VolFreqOverrideParameter();
            volFreqOverrideParameter.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_READ;
            volFreqOverrideParameter.DomainId = 1;
            this.m_mailboxMgr.GetGraphicVolFreqOverrideDefinition(ref volFreqOverrideParameter);
            volFreqOverrideParameter.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_WRITE;
            volFreqOverrideParameter.MaxOcRatio = newGfxClockValue;
            this.m_mailboxMgr.SetGraphicVolFreqOverrideDefinition(ref volFreqOverrideParameter);
        }

        public override void GetVoltage(out TuningConfigData pGfxVoltageTuningConfigData)
        {
            pGfxVoltageTuningConfigData = null;
            if (base.IsSupported) { }
        }

        public override void SetVoltage(uint newGfxVoltageValue)
        {
            if (base.IsSupported) { }
        }
    }

    /// <summary>
    /// Accepts any of nine IDs, then handles the clock through the mailbox exactly as
    /// IntelGPUArrowlake does.
    /// </summary>
    internal class IntelGPUHaswell : IntegratedGPU
    {
        private IntelCpuMailbox m_mailboxMgr;

        public IntelGPUHaswell()
        {
            uint pciFunctionAddress = 0;
            uint pBaseAddressRegister = 0;
            uint pVendorVenderId = 0;
            try
            {
                if (m_gpuList == null) m_gpuList = new List<uint>();
                // Nine accepted values; FindDeviceVenderId is given the whole list, so one match
                // among them is enough to create the mailbox.
                this.m_gpuList.Add(0x04128086);
                this.m_gpuList.Add(0x04168086);
                this.m_gpuList.Add(0x0A168086);
                this.m_gpuList.Add(0x0A268086);
                this.m_gpuList.Add(0x0A2E8086);
                this.m_gpuList.Add(0x041A8086);
                this.m_gpuList.Add(0x04028086);
                this.m_gpuList.Add(0x04068086);
                this.m_gpuList.Add(0x041E8086);
                // The base helpers run only after all nine IDs are in the list, so the match below
                // sees the complete list.
                this.RetrieveBaseAddress(ref pciFunctionAddress, ref pBaseAddressRegister);
                if ((pciFunctionAddress == 0) || (pBaseAddressRegister == 0)) return;
                base.PciFunctionAddress = pciFunctionAddress;
                base.BaseAddressRegister = pBaseAddressRegister;
                this.RetrieveDeviceVenderId(pciFunctionAddress, ref pVendorVenderId);
                base.VendorID = pVendorVenderId & 0xFFFF;
                base.DeviceVendorID = pVendorVenderId;
                base.IsSupported = this.FindDeviceVenderId(pVendorVenderId, ref this.m_gpuList);
                // Mailbox only after a match against one of the listed IDs.
                if (base.IsSupported) this.m_mailboxMgr = new IntelCpuMailbox();
            }
            catch { }
        }

        /// <summary>
        /// Outputs null; only the parameter name differs from the other classes' overload.
        /// </summary>
        public override void GetClock(out TuningConfigData pGfxClockTuningConfigDat)
        {
            pGfxClockTuningConfigDat = null;
        }

        /// <summary>
        /// 0 without a mailbox, otherwise MaxOcRatio from the domain-1 READ.
        /// </summary>
        public override void GetClock(out uint pGfxClockValue)
        {
            VolFreqOverrideParameter volFreqOverrideParameter = null;
            pGfxClockValue = 0;
            if (this.m_mailboxMgr == null) return;
            volFreqOverrideParameter = new VolFreqOverrideParameter();
            volFreqOverrideParameter.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_READ;
            volFreqOverrideParameter.DomainId = 1;
            this.m_mailboxMgr.GetGraphicVolFreqOverrideDefinition(ref volFreqOverrideParameter);
            pGfxClockValue = volFreqOverrideParameter.MaxOcRatio;
        }

        /// <summary>
        /// READ then WRITE on one object so only MaxOcRatio changes in what is sent back.
        /// </summary>
        public override void SetClock(uint newGfxClockValue)
        {
            VolFreqOverrideParameter volFreqOverrideParameter = null;
            if (this.m_mailboxMgr == null) return;
            volFreqOverrideParameter = new VolFreqOverrideParameter();
            volFreqOverrideParameter.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_READ;
            volFreqOverrideParameter.DomainId = 1;
            this.m_mailboxMgr.GetGraphicVolFreqOverrideDefinition(ref volFreqOverrideParameter);
            volFreqOverrideParameter.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_WRITE;
            volFreqOverrideParameter.MaxOcRatio = newGfxClockValue;
            this.m_mailboxMgr.SetGraphicVolFreqOverrideDefinition(ref volFreqOverrideParameter);
        }

        /// <summary>
        /// Outputs null regardless of IsSupported.
        /// </summary>
        public override void GetVoltage(out TuningConfigData pGfxVoltageTuningConfigData)
        {
            pGfxVoltageTuningConfigData = null;
            if (base.IsSupported) { }
        }

        public override void SetVoltage(uint newGfxVoltageValue)
        {
            if (base.IsSupported) { }
        }
    }

    /// <summary>
    /// Lists two IDs and fills in the PCI fields, but ends with IsSupported false and no mailbox,
    /// so its clock methods report 0 and change nothing.
    /// </summary>
    internal class IntelGPUSkylake : IntegratedGPU
    {
        private IntelCpuMailbox m_mailboxMgr;

        public IntelGPUSkylake()
        {
            uint pciFunctionAddress = 0;
            uint pBaseAddressRegister = 0;
            uint pVendorVenderId = 0;
            try
            {
                if (m_gpuList == null) m_gpuList = new List<uint>();
                // Two accepted values are appended; the later forced false means matching either
                // has no effect on IsSupported.
                this.m_gpuList.Add(0x19128086);
                this.m_gpuList.Add(0x59128086);
                this.RetrieveBaseAddress(ref pciFunctionAddress, ref pBaseAddressRegister);
                if ((pciFunctionAddress == 0) || (pBaseAddressRegister == 0)) return;
                // These PCI fields are still recorded when a device is found, even though the
                // class ends up unsupported.
                base.PciFunctionAddress = pciFunctionAddress;
                base.BaseAddressRegister = pBaseAddressRegister;
                this.RetrieveDeviceVenderId(pciFunctionAddress, ref pVendorVenderId);
                base.VendorID = pVendorVenderId & 0xFFFF;
                base.DeviceVendorID = pVendorVenderId;
                base.IsSupported = this.FindDeviceVenderId(pVendorVenderId, ref this.m_gpuList);
                // Overwrites the match result just computed, so IsSupported is false whatever the
                // device reported.
                base.IsSupported = false;
                // Never true at this point, so m_mailboxMgr stays null for this class.
                if (base.IsSupported) this.m_mailboxMgr = new IntelCpuMailbox();
            }
            catch { }
        }

        public override void GetClock(out TuningConfigData pGfxClockTuningConfigData)
        {
            pGfxClockTuningConfigData = null;
        }

        /// <summary>
        /// Because the mailbox is never created in this class, this always outputs 0.
        /// </summary>
        public override void GetClock(out uint pGfxClockValue)
        {
            VolFreqOverrideParameter volFreqOverrideParameter = null;
            pGfxClockValue = 0;
            if (this.m_mailboxMgr == null) return;
            volFreqOverrideParameter = new VolFreqOverrideParameter();
            volFreqOverrideParameter.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_READ;
            volFreqOverrideParameter.DomainId = 1;
            this.m_mailboxMgr.GetGraphicVolFreqOverrideDefinition(ref volFreqOverrideParameter);
            pGfxClockValue = volFreqOverrideParameter.MaxOcRatio;
        }

        /// <summary>
        /// Returns at the null check every time, since the constructor never creates a mailbox
        /// here.
        /// </summary>
        public override void SetClock(uint newGfxClockValue)
        {
            VolFreqOverrideParameter volFreqOverrideParameter = null;
            if (this.m_mailboxMgr == null) return;
            volFreqOverrideParameter = new VolFreqOverrideParameter();
            volFreqOverrideParameter.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_READ;
            volFreqOverrideParameter.DomainId = 1;
            this.m_mailboxMgr.GetGraphicVolFreqOverrideDefinition(ref volFreqOverrideParameter);
            volFreqOverrideParameter.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_WRITE;
            volFreqOverrideParameter.MaxOcRatio = newGfxClockValue;
            this.m_mailboxMgr.SetGraphicVolFreqOverrideDefinition(ref volFreqOverrideParameter);
        }

        /// <summary>
        /// Outputs null.
        /// </summary>
        public override void GetVoltage(out TuningConfigData pGfxVoltageTuningConfigData)
        {
            pGfxVoltageTuningConfigData = null;
            if (base.IsSupported) { }
        }

        public override void SetVoltage(uint newGfxVoltageValue)
        {
            if (base.IsSupported) { }
        }
    }

    /// <summary>
    /// The implicit base constructor call runs the full IntelGPUSkylake constructor, so this class
    /// gets the same two IDs, the same forced-false IsSupported and the same clock and voltage
    /// behaviour.
    /// </summary>
    internal class IntelGPUKabylake : IntelGPUSkylake
    {
        public IntelGPUKabylake()
        {
        }
    }

    /// <summary>
    /// Same two IDs and forced-false IsSupported as IntelGPUSkylake, but it derives directly from
    /// IntegratedGPU, so its clock methods also report 0 and change nothing.
    /// </summary>
    internal class IntelGPUCoffeelake : IntegratedGPU
    {
        private IntelCpuMailbox m_mailboxMgr;

        public IntelGPUCoffeelake()
        {
            uint pciFunctionAddress = 0;
            uint pBaseAddressRegister = 0;
            uint pVendorVenderId = 0;
            try
            {
                if (m_gpuList == null) m_gpuList = new List<uint>();
                // Identical to the Skylake list; the forced false below makes a match irrelevant.
                this.m_gpuList.Add(0x19128086);
                this.m_gpuList.Add(0x59128086);
                this.RetrieveBaseAddress(ref pciFunctionAddress, ref pBaseAddressRegister);
                if ((pciFunctionAddress == 0) || (pBaseAddressRegister == 0)) return;
                base.PciFunctionAddress = pciFunctionAddress;
                base.BaseAddressRegister = pBaseAddressRegister;
                this.RetrieveDeviceVenderId(pciFunctionAddress, ref pVendorVenderId);
                base.VendorID = pVendorVenderId & 0xFFFF;
                base.DeviceVendorID = pVendorVenderId;
                base.IsSupported = this.FindDeviceVenderId(pVendorVenderId, ref this.m_gpuList);
                // Replaces the match result with false, so the mailbox below is never created.
                base.IsSupported = false;
                if (base.IsSupported) this.m_mailboxMgr = new IntelCpuMailbox();
            }
            catch { }
        }

        public override void GetClock(out TuningConfigData pGfxClockTuningConfigData)
        {
            pGfxClockTuningConfigData = null;
        }

        /// <summary>
        /// Always outputs 0, because m_mailboxMgr is never assigned in this class.
        /// </summary>
        public override void GetClock(out uint pGfxClockValue)
        {
            VolFreqOverrideParameter volFreqOverrideParameter = null;
            pGfxClockValue = 0;
            if (this.m_mailboxMgr == null) return;
            volFreqOverrideParameter = new VolFreqOverrideParameter();
            volFreqOverrideParameter.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_READ;
            volFreqOverrideParameter.DomainId = 1;
            this.m_mailboxMgr.GetGraphicVolFreqOverrideDefinition(ref volFreqOverrideParameter);
            pGfxClockValue = volFreqOverrideParameter.MaxOcRatio;
        }

        /// <summary>
        /// Exits at the null check on every call for the same reason.
        /// </summary>
        public override void SetClock(uint newGfxClockValue)
        {
            VolFreqOverrideParameter volFreqOverrideParameter = null;
            if (this.m_mailboxMgr == null) return;
            volFreqOverrideParameter = new VolFreqOverrideParameter();
            volFreqOverrideParameter.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_READ;
            volFreqOverrideParameter.DomainId = 1;
            this.m_mailboxMgr.GetGraphicVolFreqOverrideDefinition(ref volFreqOverrideParameter);
            volFreqOverrideParameter.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_WRITE;
            volFreqOverrideParameter.MaxOcRatio = newGfxClockValue;
            this.m_mailboxMgr.SetGraphicVolFreqOverrideDefinition(ref volFreqOverrideParameter);
        }

        /// <summary>
        /// Outputs null.
        /// </summary>
        public override void GetVoltage(out TuningConfigData pGfxVoltageTuningConfigData)
        {
            pGfxVoltageTuningConfigData = null;
            if (base.IsSupported) { }
        }

        public override void SetVoltage(uint newGfxVoltageValue)
        {
            if (base.IsSupported) { }
        }
    }

    /// <summary>
    /// Same single-ID detection and mailbox clock handling as IntelGPUArrowlake.
    /// </summary>
    internal class IntelGPUCometlake : IntegratedGPU
    {
        private IntelCpuMailbox m_mailboxMgr;

        /// <summary>
        /// Exceptions during the PCI lookup are swallowed, leaving the mailbox null and the clock
        /// methods inert.
        /// </summary>
        public IntelGPUCometlake()
        {
            uint pciFunctionAddress = 0;
            uint pBaseAddressRegister = 0;
            uint pVendorVenderId = 0;
            try
            {
                if (m_gpuList == null) m_gpuList = new List<uint>();
                this.m_gpuList.Add(0x9BC58086);
                this.RetrieveBaseAddress(ref pciFunctionAddress, ref pBaseAddressRegister);
                if ((pciFunctionAddress == 0) || (pBaseAddressRegister == 0)) return;
                base.PciFunctionAddress = pciFunctionAddress;
                base.BaseAddressRegister = pBaseAddressRegister;
                this.RetrieveDeviceVenderId(pciFunctionAddress, ref pVendorVenderId);
                base.VendorID = pVendorVenderId & 0xFFFF;
                base.DeviceVendorID = pVendorVenderId;
                // Only this match enables the mailbox.
                base.IsSupported = this.FindDeviceVenderId(pVendorVenderId, ref this.m_gpuList);
                if (base.IsSupported) this.m_mailboxMgr = new IntelCpuMailbox();
            }
            catch { }
        }

        public override void GetClock(out TuningConfigData pGfxClockTuningConfigData)
        {
            pGfxClockTuningConfigData = null;
        }

        /// <summary>
        /// 0 when unmatched, otherwise the domain-1 MaxOcRatio.
        /// </summary>
        public override void GetClock(out uint pGfxClockValue)
        {
            VolFreqOverrideParameter volFreqOverrideParameter = null;
            pGfxClockValue = 0;
            if (this.m_mailboxMgr == null) return;
            volFreqOverrideParameter = new VolFreqOverrideParameter();
            volFreqOverrideParameter.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_READ;
            volFreqOverrideParameter.DomainId = 1;
            this.m_mailboxMgr.GetGraphicVolFreqOverrideDefinition(ref volFreqOverrideParameter);
            pGfxClockValue = volFreqOverrideParameter.MaxOcRatio;
        }
        
        /// <summary>
        /// Reads the definition, then writes it back with the new MaxOcRatio and the WRITE command.
        /// </summary>
        public override void SetClock(uint newGfxClockValue)
        {
            VolFreqOverrideParameter volFreqOverrideParameter = null;
            if (this.m_mailboxMgr == null) return;
            volFreqOverrideParameter = new VolFreqOverrideParameter();
            volFreqOverrideParameter.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_READ;
            volFreqOverrideParameter.DomainId = 1;
            this.m_mailboxMgr.GetGraphicVolFreqOverrideDefinition(ref volFreqOverrideParameter);
            volFreqOverrideParameter.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_WRITE;
            volFreqOverrideParameter.MaxOcRatio = newGfxClockValue;
            this.m_mailboxMgr.SetGraphicVolFreqOverrideDefinition(ref volFreqOverrideParameter);
        }

        /// <summary>
        /// Outputs null.
        /// </summary>
        public override void GetVoltage(out TuningConfigData pGfxVoltageTuningConfigData)
        {
            pGfxVoltageTuningConfigData = null;
            if (base.IsSupported) { }
        }

        public override void SetVoltage(uint newGfxVoltageValue)
        {
            if (base.IsSupported) { }
        }
    }

    /// <summary>
    /// Same single-ID detection and mailbox clock handling as IntelGPUArrowlake.
    /// </summary>
    internal class IntelGPURocketlake : IntegratedGPU
    {
        private IntelCpuMailbox m_mailboxMgr;

        /// <summary>
        /// Same construction order as the other mailbox-based classes; any exception leaves
        /// m_mailboxMgr null.
        /// </summary>
        public IntelGPURocketlake()
        {
            uint pciFunctionAddress = 0;
            uint pBaseAddressRegister = 0;
            uint pVendorVenderId = 0;
            try
            {
                if (m_gpuList == null) m_gpuList = new List<uint>();
                this.m_gpuList.Add(0x9BC58086);
                this.RetrieveBaseAddress(ref pciFunctionAddress, ref pBaseAddressRegister);
                if ((pciFunctionAddress == 0) || (pBaseAddressRegister == 0)) return;
                base.PciFunctionAddress = pciFunctionAddress;
                base.BaseAddressRegister = pBaseAddressRegister;
                this.RetrieveDeviceVenderId(pciFunctionAddress, ref pVendorVenderId);
                base.VendorID = pVendorVenderId & 0xFFFF;
                base.DeviceVendorID = pVendorVenderId;
                // Only this match enables the mailbox.
                base.IsSupported = this.FindDeviceVenderId(pVendorVenderId, ref this.m_gpuList);
                if (base.IsSupported) this.m_mailboxMgr = new IntelCpuMailbox();
            }
            catch { }
        }

        public override void GetClock(out TuningConfigData pGfxClockTuningConfigData)
        {
            pGfxClockTuningConfigData = null;
        }

        /// <summary>
        /// 0 when unmatched, otherwise the domain-1 MaxOcRatio.
        /// </summary>
        public override void GetClock(out uint pGfxClockValue)
        {
            VolFreqOverrideParameter volFreqOverrideParameter = null;
            pGfxClockValue = 0;
            if (this.m_mailboxMgr == null) return;
            volFreqOverrideParameter = new VolFreqOverrideParameter();
            volFreqOverrideParameter.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_READ;
            volFreqOverrideParameter.DomainId = 1;
            this.m_mailboxMgr.GetGraphicVolFreqOverrideDefinition(ref volFreqOverrideParameter);
            pGfxClockValue = volFreqOverrideParameter.MaxOcRatio;
        }

        /// <summary>
        /// Reads the definition, then writes it back with the new MaxOcRatio and the WRITE command.
        /// </summary>
        public override void SetClock(uint newGfxClockValue)
        {
            VolFreqOverrideParameter volFreqOverrideParameter = null;
            if (this.m_mailboxMgr == null) return;
            volFreqOverrideParameter = new VolFreqOverrideParameter();
            volFreqOverrideParameter.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_READ;
            volFreqOverrideParameter.DomainId = 1;
            this.m_mailboxMgr.GetGraphicVolFreqOverrideDefinition(ref volFreqOverrideParameter);
            volFreqOverrideParameter.Command = OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_WRITE;
            volFreqOverrideParameter.MaxOcRatio = newGfxClockValue;
            this.m_mailboxMgr.SetGraphicVolFreqOverrideDefinition(ref volFreqOverrideParameter);
        }

        /// <summary>
        /// Outputs null.
        /// </summary>
        public override void GetVoltage(out TuningConfigData pGfxVoltageTuningConfigData)
        {
            pGfxVoltageTuningConfigData = null;
            if (base.IsSupported) { }
        }

        public override void SetVoltage(uint newGfxVoltageValue)
        {
            if (base.IsSupported) { }
        }
    }

    /// <summary>
    /// Performs no detection: no ID list, no PCI lookup and no mailbox, so the PCI fields keep
    /// whatever the base class gives them.
    /// </summary>
    internal class IntelGPUSandyBridge : IntegratedGPU
    {
        public IntelGPUSandyBridge()
        {
        }

        public override void GetClock(out TuningConfigData pGfxClockTuningConfigData)
        {
            pGfxClockTuningConfigData = null;
        }

        /// <summary>
        /// Always outputs 0.
        /// </summary>
        public override void GetClock(out uint pGfxClockValue)
        {
            pGfxClockValue = 0;
        }

        /// <summary>
        /// Changes no state for any value.
        /// </summary>
        public override void SetClock(uint newGfxClockValue)
        {
            if (base.IsSupported) { }
        }

        /// <summary>
        /// Outputs null.
        /// </summary>
        public override void GetVoltage(out TuningConfigData pGfxVoltageTuningConfigData)
        {
            pGfxVoltageTuningConfigData = null;
            if (base.IsSupported) { }
        }

        public override void SetVoltage(uint newGfxVoltageValue)
        {
            if (base.IsSupported) { }
        }
    }

    /// <summary>
    /// Detects the GPU from six IDs and handles the clock through a memory-mapped mailbox at
    /// GttmmAddress instead of an IntelCpuMailbox.
    /// </summary>
    internal class IntelGPUIvyBridge : IntegratedGPU
    {
        /// <summary>
        /// These are the command words placed in the first dword of the mapped mailbox; the methods
        /// below write the same numbers as literals, so a change here has to be repeated there.
        /// </summary>
        private const uint CMD_READ_MIN_FREQUENCY_TABLE = 0x80000009;
        private const uint CMD_WRITE_OVERCLOCK_PARAMS = 0x8000000B;
        private const uint CMD_READ_OVERCLOCK_PARAMS = 0x8000000C;

        public IntelGPUIvyBridge()
        {
            uint pciFunctionAddress = 0;
            uint pBaseAddressRegister = 0;
            // Stays 0 when the lookup below is skipped or fails, and a 0 here makes the clock
            // methods throw ArgumentException.
            uint GttmmAddress = 0;
            uint pVendorVenderId = 0;
            try
            {
                if (m_gpuList == null) m_gpuList = new List<uint>();
                // Six accepted values; a match against any one of them sets IsSupported.
                this.m_gpuList.Add(0x01628086);
                this.m_gpuList.Add(0x01668086);
                this.m_gpuList.Add(0x016A8086);
                this.m_gpuList.Add(0x01528086);
                this.m_gpuList.Add(0x01568086);
                this.m_gpuList.Add(0x015A8086);
                this.RetrieveBaseAddress(ref pciFunctionAddress, ref pBaseAddressRegister);
                // Checked before RetrieveGttmmAddress, which throws on a zero base address
                // register; that exception would be swallowed by the catch and leave GttmmAddress
                // at 0.
                if ((pciFunctionAddress == 0) || (pBaseAddressRegister == 0)) return;
                base.PciFunctionAddress = pciFunctionAddress;
                base.BaseAddressRegister = pBaseAddressRegister;
                // The mailbox address is derived from the base address register and is needed by
                // every clock call.
                this.RetrieveGttmmAddress(pBaseAddressRegister, ref GttmmAddress);
                // Assigned before the ID check, so GttmmAddress is set even when IsSupported ends
                // up false.
                this.GttmmAddress = GttmmAddress;
                this.RetrieveDeviceVenderId(pciFunctionAddress, ref pVendorVenderId);
                base.VendorID = pVendorVenderId & 0xFFFF;
                base.DeviceVendorID = pVendorVenderId;
                // The match only sets IsSupported; the clock methods of this class do not check
                // it.
                base.IsSupported = this.FindDeviceVenderId(pVendorVenderId, ref this.m_gpuList);
            }
            catch { }
        }

        /// <summary>
        /// Written only by the constructor; 0 means no address was found, which makes GetClock and
        /// SetClock throw ArgumentException.
        /// </summary>
        public uint GttmmAddress { get; private set; }

        public override void GetClock(out TuningConfigData pGfxClockTuningConfigData)
        {
            pGfxClockTuningConfigData = null;
        }

        /// <summary>
        /// Does not check IsSupported; a zero GttmmAddress throws ArgumentException to the caller,
        /// and otherwise the call blocks for about a second in RetrieveFrequency's two waits.
        /// </summary>
        public override void GetClock(out uint pGfxClockValue)
        {
            this.RetrieveFrequency(this.GttmmAddress, out pGfxClockValue);
        }

        /// <summary>
        /// Passes the value straight on with no IsSupported check; throws ArgumentException when
        /// GttmmAddress is 0.
        /// </summary>
        public override void SetClock(uint newGfxClockValue)
        {
            this.UpdateFrequency(this.GttmmAddress, newGfxClockValue);
        }

        /// <summary>
        /// Outputs null.
        /// </summary>
        public override void GetVoltage(out TuningConfigData pGfxVoltageTuningConfigData)
        {
            pGfxVoltageTuningConfigData = null;
            if (base.IsSupported) { }
        }

        public override void SetVoltage(uint newGfxVoltageValue)
        {
            if (base.IsSupported) { }
        }

        /// <summary>
        /// Reads one dword through the PCI configuration ports, keeps its upper 16 bits and adds a
        /// fixed offset to form the mailbox address; the output stays 0 when the read gives 0.
        /// </summary>
        private void RetrieveGttmmAddress(uint baseAddressRegister, ref uint pGttmmAddress)
        {
            uint result = 0;
            uint barValue = 0;
            // Cleared up front so every early exit leaves a 0 output.
            pGttmmAddress = 0;
            if (baseAddressRegister == 0)
            {
                // A zero input is rejected with an exception rather than a 0 output.
                throw new ArgumentException();
            }
            try
            {
                // Standard PCI configuration access: the address is written to port 0xCF8 and the
                // selected dword is read back from port 0xCFC, so these two calls must stay in
                // this order.
                NativeYccMethodWrapper.gb_outpd(0xCF8, baseAddressRegister);
                barValue = NativeYccMethodWrapper.gb_inpd(0xCFC);
                // A 0 read leaves result at 0, so the finally block does not assign and the output
                // remains 0.
                if (barValue == 0)
                {
                    return;
                }
                // Example: a read of 0xF6012345 is masked to 0xF6010000, and adding 0x137FA4 gives
                // 0xF6147FA4.
                barValue = barValue & 0xFFFF0000;
                barValue += 0x137FA4;
                result = barValue;
            }
            catch
            {
                // Rethrown to the caller; result is still 0 at that point, so the out value stays
                // 0.
                throw;
            }
            finally
            {
                // The output is written only when a nonzero address was computed.
                if (result > 0)
                {
                    pGttmmAddress = result;
                }
            }
        }

        /// <summary>
        /// Maps one page at gttmmAddress, writes the read command to the first dword, waits, then
        /// returns the low byte of the second dword.
        /// </summary>
        private unsafe void RetrieveFrequency(uint gttmmAddress, out uint pClockValue)
        {
            uint* pGmuMailboxAddress = null;
            uint regResult = 0;
            IntPtr mappedData = IntPtr.Zero;
            // One 4 KiB page, enough to cover the two dwords used here.
            uint size = 0x1000;

            pClockValue = 0;
            // A zero address is rejected with ArgumentException; GetClock relies on this instead
            // of checking GttmmAddress itself.
            if (gttmmAddress == 0)
            {
                throw new ArgumentException();
            }
            try
            {
                // The mapped range is released in the finally block whichever way the try exits.
                mappedData = NativeYccMethodWrapper.MapMem(gttmmAddress, size);
                if (mappedData == IntPtr.Zero)
                {
                    // Returning inside try still runs the finally block, so even a failed mapping
                    // costs the 500 ms wait there, and pClockValue stays 0.
                    return;
                }

                // Offset 0 holds the command word; writing it starts the request.
                pGmuMailboxAddress = (uint*)mappedData.ToPointer();
                *pGmuMailboxAddress = 0x8000000C;  // CMD_READ_OVERCLOCK_PARAMS

                // A fixed 500 ms wait stands in for any completion check before the reply is read
                // from the second dword.
                Thread.Sleep(500);
                regResult = pGmuMailboxAddress[1];
                // Keeps only the low byte: a reply of 0x00001234 yields 0x34.
                pClockValue = regResult & 0xff;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (mappedData != IntPtr.Zero)
                {
                    // Unmapped with the same size that was mapped.
                    NativeYccMethodWrapper.UnMapMem(mappedData, size);
                }
                // A second 500 ms pause runs on every exit path, so a call that maps successfully
                // blocks for about one second in total.
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Same map, command, wait and read sequence as RetrieveFrequency, but with the
        /// minimum-table command; returns the low byte of the second dword.
        /// </summary>
        private unsafe void RetrieveFrequencyMin(uint gttmmAddress, out uint pClockValue)
        {
            uint* ptr = null;
            uint result = 0;
            IntPtr lpData = IntPtr.Zero;
            // Set to the page size inside try before mapping, so the unmap in finally, which runs
            // only for a nonzero mapping, always sees 0x1000.
            uint size = 0;
            pClockValue = 0;
            if (gttmmAddress == 0)
            {
                throw new ArgumentException();
            }
            try
            {
                size = 0x1000;
                lpData = NativeYccMethodWrapper.MapMem(gttmmAddress, size);
                if (lpData == IntPtr.Zero)
                {
                    return;
                }
                ptr = (uint*)lpData.ToPointer();
                // Same value as CMD_READ_MIN_FREQUENCY_TABLE.
                ptr[0] = 0x80000009;
                Thread.Sleep(500);
                result = ptr[1];
                // Low byte only, as in RetrieveFrequency.
                pClockValue = result & 0xff;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (lpData != IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(lpData, size);
                }
                // As in RetrieveFrequency, this wait runs on every path, including a failed
                // mapping.
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Writes the new value into the second dword of the mapped mailbox and then the write
        /// command into the first; it does not wait and reads no reply.
        /// </summary>
        public unsafe void UpdateFrequency(uint gttmmAddress, uint clockValue)
        {
            uint* pGmuMailboxAddress = null;
            IntPtr mappedData = IntPtr.Zero;
            uint size = 0x1000;

            // A zero address throws ArgumentException before any mapping is attempted.
            if (gttmmAddress == 0)
            {
                throw new ArgumentException();
            }
            try
            {
                mappedData = NativeYccMethodWrapper.MapMem(gttmmAddress, size);
                if (mappedData == IntPtr.Zero)
                {
                    // A failed mapping returns without writing anything.
                    return;
                }

                pGmuMailboxAddress = (uint*)mappedData.ToPointer();
                // Advancing a uint pointer by one moves 4 bytes, so the value lands in the same
                // dword that RetrieveFrequency reads its reply from.
                pGmuMailboxAddress = pGmuMailboxAddress + 1;
                *pGmuMailboxAddress = clockValue;

                // Back to offset 0; the command is written after the value so the value is already
                // in place when the command word arrives.
                pGmuMailboxAddress = (uint*)mappedData.ToPointer();
                *pGmuMailboxAddress = 0x8000000B;  // CMD_WRITE_OVERCLOCK_PARAMS
            }
            catch
            {
                throw;
            }
            finally
            {
                // Released right after the command write; unlike the read paths, no wait follows.
                if (mappedData != IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(mappedData, size);
                }
            }
        }
    }
}
