/*
 * Reads and writes a processor's core voltage and package power-limit settings, turning
 * overclocking mailbox words and MSR values into TuningConfigData entries and turning edited
 * entries back into hardware writes. On the voltage read path, RetrieveVoltageData locks the
 * inherited m_overclockingMailboxManager and walks every domain. For each domain it asks
 * GenerateData for a mode-selector entry and then one entry per voltage mode. Each voltage entry
 * sends a mailbox read, gets its range from RetrieveValueRange and is decoded by
 * RetrieveBasicConfig. UpdateVoltageData reverses this with read-modify-write mailbox commands
 * under the same lock. Power limits bypass the mailbox and use MSR 0x606 for the unit and MSR
 * 0x610 for the limit.
 */
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Processor.Intel.Mailbox;
using System;
using System.Collections.Generic;

namespace Norrano.VeldeNo.Processor.Intel.Voltage
{
    /// <summary>
    /// Describes Intel voltage dominant for Alderlake processors.
    /// </summary>
    internal class IntelCpuVoltageAlderlake : IntelCpuVoltageSkylake
    {
        /// <summary>
        /// Defines the address of the MSR holding the power units.
        /// </summary>
        private const UInt32 MSR_POWER_SKU_UNIT = 0x606;

        /// <summary>
        /// Defines the address of the MSR holding the package power limits.
        /// </summary>
        private const UInt32 MSR_POWER_LIMIT = 0x610;

        /// <summary>
        /// Command byte for a mailbox read; the code shifts the same value, 0x10, into bits 32 and
        /// up of each read request.
        /// </summary>
        private const UInt32 OVERCLOCKING_VOLTAGE_COMMAND_READ = 0x10;

        /// <summary>
        /// Command byte for a mailbox write; the code shifts the same value, 0x11, into bits 32 and
        /// up of each write request.
        /// </summary>
        private const UInt32 OVERCLOCKING_VOLTAGE_COMMAND_WRITE = 0x11;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public IntelCpuVoltageAlderlake()
        {
        }

        /// <summary>
        /// Overloads the base method and sets voltage data.
        /// </summary>
        /// <param name="pSaveTunningConfigDatas">Voltage data to be updated.</param>
        public override void SetVoltage(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            // Each editable entry with a recognised ApplicationId is turned into one mailbox
            // write; entries are processed in list order under a single mailbox lock.
            this.UpdateVoltageData(ref pSaveTunningConfigDatas);
        }

        /// <summary>
        /// Overloads the base method and gets voltage data.
        /// </summary>
        /// <param name="pTunningConfigDatas">Voltage data to be retrieved.</param>
        public override void GetVoltage(ref List<TuningConfigData> pTunningConfigDatas)
        {
            // The list is cleared and refilled. If the list is null, the list is left as it is. If
            // there is no mailbox manager or the lock is refused, the list comes back empty.
            this.RetrieveVoltageData(ref pTunningConfigDatas);
        }

        /// <summary>
        /// Overloads the base method and sets power data.
        /// </summary>
        /// <param name="pSaveTunningConfigDatas">Power data to be updated.</param>
        public override void SetPower(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            // Only editable entries with ApplicationId 0x2000 are written; every other entry is
            // skipped.
            this.UpdatePowerData(ref pSaveTunningConfigDatas);
        }

        /// <summary>
        /// Overloads the base method and gets power data.
        /// </summary>
        /// <param name="pTunningConfigDatas">Power data to be retrieved.</param>
        public override void GetPower(ref List<TuningConfigData> pTunningConfigDatas)
        {
            // Replaces the list contents with a single power-limit entry read from the MSRs.
            this.RetrievePowerData(ref pTunningConfigDatas);
        }

        /// <summary>
        /// Generates mode data.
        /// </summary>
        /// <param name="mailboxCommand">Mailbox command of OC Mailbox Interface.</param>
        /// <param name="newModeData">Generated data.</param>
        protected virtual void GenerateData(IntelOverclockMainboxDomainIDsSkylakeX mailboxCommand, out TuningConfigDataEx newModeData)
        {
            TuningValueRange newValueRange = null;
            newModeData = null;

            // Only IA_CORE gets a mode-selector entry. For every other domain newModeData stays
            // null, and RetrieveVoltageData skips it.
            if (mailboxCommand == IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE)
            {
                newModeData = new TuningConfigDataEx();

                // Basic.
                newModeData.ApplicationId = 0x8110;

                // 0x80000000 is the first mode value. RetrieveVoltageData later overwrites
                // ActiveValue and CurrentValue with 0x80000001 or 0x80000002 when it finds an
                // editable voltage entry.
                newModeData.ActiveValue = 0x80000000;
                newModeData.CurrentValue = 0x80000000;
                newModeData.DefaultValue = 0x80000000;

                newModeData.IsAutoOption = false;
                newModeData.IsDVIDBaseValueExists = false;
                newModeData.IsEditable = true;
                newModeData.IsSignSymbol = false;
                newModeData.IsUsingFormula = false;
                newModeData.IsSpecialIndexBase33MHZ = false;
                // The three labels line up with the range below. Base 0x80000000, step 1 and
                // maximum 2147483650 (0x80000002) give exactly three values, one per label.
                newModeData.SpecialString = "0=Auto,1=Dynamic Offset,2=Static";

                newModeData.Title = "CPU Internal VCore Mode";
                newModeData.Type = TuningConfigDataType.Voltage;

                newModeData.SafeguardFlags = TuningSafeguardFeatures.None;

                // Value range - fixed value.
                newValueRange = new TuningValueRange();
                newValueRange.BaseValue = Convert.ToUInt32(0x80000000);
                newValueRange.Increment = Convert.ToUInt32(1);
                newValueRange.MaximumValue = Convert.ToUInt32(2147483650);
                newValueRange.Precision = Convert.ToUInt32(0);

                newModeData.ValueRanges.Add(newValueRange);
            }
        }

        /// <summary>
        /// Generates voltage data.
        /// </summary>
        /// <param name="mailboxCommand">Mailbox command of OC Mailbox Interface.</param>
        /// <param name="mode">Mode id of mailbox.</param>
        /// <param name="newModeData">Generated voltage data.</param>
        protected virtual void GenerateData(IntelOverclockMainboxDomainIDsSkylakeX mailboxCommand, IntelOverclockMainboxVoltageTargetModes mode, out TuningConfigDataEx newModeData)
        {
            UInt64 voltageMailboxReadParameter = 0;

            TuningConfigData basicData = null;
            TuningValueRange newValueRange = null;
            TuningSafeguardFeatures cpuSafeguardFeature = TuningSafeguardFeatures.None;

            newModeData = null;

            // GT_SLICE and SYSTEM_AGENT produce no voltage entries. Other domains, such as IA_CORE
            // and LLC_RING, go on to issue a mailbox read.
            if ((mailboxCommand == IntelOverclockMainboxDomainIDsSkylakeX.GT_SLICE) || (mailboxCommand == IntelOverclockMainboxDomainIDsSkylakeX.SYSTEM_AGENT))
            {
                return;
            }

            newModeData = new TuningConfigDataEx();
            newValueRange = new TuningValueRange();

            newModeData.Type = TuningConfigDataType.Voltage;
            newModeData.IsUsingFormula = true;
            // Entries start read-only. RetrieveBasicConfig may make one editable, and
            // RetrieveVoltageData may change that again afterwards.
            newModeData.IsEditable = false;
            newModeData.Unit = "V";

            // Builds a read request with command 0x10 in bits 32 to 39, the domain id from bit 40
            // up, and bit 63 set.
            voltageMailboxReadParameter |= (UInt64)0x10 << 32;
            voltageMailboxReadParameter |= (UInt64)mailboxCommand << 40;
            voltageMailboxReadParameter |= 0x8000000000000000;

            // Send the request, then read the reply. The reply replaces the request word and is
            // the voltage word that RetrieveBasicConfig decodes. This method takes no lock itself
            // and relies on RetrieveVoltageData holding the mailbox lock.
            this.m_overclockingMailboxManager.Write(voltageMailboxReadParameter);
            this.m_overclockingMailboxManager.Read(out voltageMailboxReadParameter);

            // The range must be in ValueRanges before RetrieveBasicConfig runs, because that
            // method reads ValueRanges[0].
            this.RetrieveValueRange(mailboxCommand, mode, ref newValueRange);

            newModeData.ValueRanges.Add(newValueRange);
            // basicData refers to the same object as newModeData; it only gives the ref parameter
            // its base type, so the fields filled in below land on newModeData.
            basicData = newModeData;
            this.RetrieveBasicConfig(mailboxCommand, mode, voltageMailboxReadParameter, ref basicData);

            this.RetrieveSafeguardFeatures(out cpuSafeguardFeature);
            newModeData.SafeguardFlags = cpuSafeguardFeature;
        }

        /// <summary>
        /// Hook that reports safeguard features for the voltage entries. Here it always reports
        /// None, and GenerateData copies the result into SafeguardFlags.
        /// </summary>
        protected virtual void RetrieveSafeguardFeatures(out TuningSafeguardFeatures cpuSafeguardFeature)
        {
            cpuSafeguardFeature = TuningSafeguardFeatures.None;
        }

        /// <summary>
        /// Retrieves power data from Intel processors.
        /// </summary>
        /// <param name="pTunningConfigDatas">Power data to be retrieved.</param>
        private void RetrievePowerData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            UInt64 mailboxValueMSRValue = 0;
            UInt32 Unit = 1;
            UInt32 limitValue = 0;
            TuningConfigData tuningConfigData = null;
            TuningValueRange tuningValueRange = null;

            // A null list is returned untouched; no MSR is read.
            if (pTunningConfigDatas == null)
            {
                return;
            }

            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            // If an MSR read throws, the exception propagates after the list has already been
            // cleared.
            try
            {
                tuningConfigData = new TuningConfigData();
                tuningValueRange = new TuningValueRange();

                // Basic.
                tuningConfigData.Type = TuningConfigDataType.PowerLimit;
                tuningConfigData.IsUsingFormula = true;
                tuningConfigData.IsEditable = true;
                tuningConfigData.Unit = "W";

                // Read the MSR
                Norrano.Win32.YCC.NativeYccMethodWrapper.ReadMSR(MSR_POWER_SKU_UNIT, out mailboxValueMSRValue);


                // Calc base of power value
                // Power Value = RAPL_PWR_UNIT * Input
                Unit = (UInt32)(mailboxValueMSRValue & 0x0f);

                // BaseValue 296 and maximum 32767 (0x7FFF) bound the 15-bit PL1 field. Precision
                // is 2 to the power of the low four bits of MSR 0x606; for example, a unit field
                // of 3 gives a Precision of 8.
                tuningValueRange.BaseValue = 296;
                tuningValueRange.MaximumValue = 32767;
                tuningValueRange.Precision = (UInt32)Math.Pow(2, Unit);
                tuningValueRange.Increment = 1;

                tuningConfigData.ValueRanges.Add(tuningValueRange);

                tuningConfigData.ApplicationId = 0x2000;
                tuningConfigData.Title = String.Format("Power Limit");
                tuningConfigData.Hint = String.Format("{0} displayed for this element in the user interface", tuningConfigData.Title);
                tuningConfigData.IsAutoOption = false;

                // Read for PL1
                mailboxValueMSRValue = 0;
                Norrano.Win32.YCC.NativeYccMethodWrapper.ReadMSR(MSR_POWER_LIMIT, out mailboxValueMSRValue);
                // PL1 is the low 15 bits of MSR 0x610. The same raw value becomes the current,
                // active and default value, so the default is the limit found at read time.
                limitValue = (UInt32)(mailboxValueMSRValue & 0x7FFF);

                tuningConfigData.CurrentValue = limitValue;
                tuningConfigData.ActiveValue = limitValue;
                tuningConfigData.DefaultValue = limitValue;

                // The list always ends up with exactly one entry, whose ApplicationId 0x2000 is
                // the one UpdatePowerData looks for.
                pTunningConfigDatas.Add(tuningConfigData);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Updates power data to Intel processors.
        /// </summary>
        /// <param name="pSaveTunningConfigDatas">Power data to be updated.</param>
        private void UpdatePowerData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            UInt64 mailboxValueMSRValue = 0;
            UInt64 newLimitValue = 0;

            try
            {

                // A null list throws on enumeration. Each matching entry does its own
                // read-modify-write of MSR 0x610: bits 0 to 14 and 32 to 46 are cleared, and both
                // receive CurrentValue, so PL1 and PL2 end up equal. For example, 0x118 is written
                // into both fields while all other bits keep the value just read. With several
                // matching entries, the last one wins.
                foreach (SaveTunningConfigData saveCfgData in pSaveTunningConfigDatas)
                {
                    if (!saveCfgData.IsEditable || (saveCfgData.ApplicationId != 0x2000))
                    {
                        continue;
                    }

                    // Read the MSR
                    Norrano.Win32.YCC.NativeYccMethodWrapper.ReadMSR(MSR_POWER_LIMIT, out mailboxValueMSRValue);

                    // PL1
                    newLimitValue = saveCfgData.CurrentValue;

                    // Clear origin PL1 and PL2
                    mailboxValueMSRValue &= 0xFFFF8000FFFF8000;

                    // Write  PL1
                    mailboxValueMSRValue |= newLimitValue;

                    // Write PL2
                    mailboxValueMSRValue |= (newLimitValue << 32);

                    // Write MSR
                    Norrano.Win32.YCC.NativeYccMethodWrapper.WriteMSR(MSR_POWER_LIMIT, ref mailboxValueMSRValue);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Retrieves voltage data from Intel processors.
        /// </summary>
        /// <param name="pTunningConfigDatas">Voltage data to be retrieved.</param>
        private void RetrieveVoltageData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            // 0x80000000 is the first mode value. It stays unless an editable PcuAdaptive or
            // Override entry is found below.
            UInt32 currentMode = 0x80000000;
            bool isLocked = false;
            if (pTunningConfigDatas == null)
            {
                return;
            }

            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            // Unlike UpdateVoltageData, this method does not create a mailbox manager, so the
            // caller gets an empty list.
            if (this.m_overclockingMailboxManager == null)
            {
                return;
            }

            try
            {
                // Lock(false) failing returns an empty list. isLocked is set only after success,
                // so the finally block never unlocks a lock it did not take.
                if (!this.m_overclockingMailboxManager.Lock(false))
                {
                    return;
                }
                isLocked = true;

                // Domains are visited in enum declaration order. The index-based fix-ups below
                // expect IA_CORE's entries first: the mode selector at index 0, PcuAdaptive at
                // index 1 and Override at index 2.
                foreach (IntelOverclockMainboxDomainIDsSkylakeX voltageDomainCommand in Enum.GetValues(typeof(IntelOverclockMainboxDomainIDsSkylakeX)))
                {
                    TuningConfigDataEx newModeData = null;
                    this.GenerateData(voltageDomainCommand, out newModeData);

                    if (newModeData != null)
                    {
                        pTunningConfigDatas.Add(newModeData);
                    }

                    // Counts down from PcuAdaptive to Override, so PcuAdaptive needs the larger
                    // enum value. Every mode value between the two is also visited.
                    for (IntelOverclockMainboxVoltageTargetModes voltageMode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive; voltageMode >= IntelOverclockMainboxVoltageTargetModes.Override; voltageMode--)
                    {
                        TuningConfigDataEx newVoltageData = null;
                        this.GenerateData(voltageDomainCommand, voltageMode, out newVoltageData);

                        if (newVoltageData != null)
                        {
                            // Editability at this point comes from RetrieveBasicConfig: a value
                            // that is nonzero and not 1300. The check is not limited to IA_CORE,
                            // so any domain's entry can change currentMode. Because Override is
                            // visited after PcuAdaptive, Override wins if both are editable.
                            if (newVoltageData.IsEditable)
                            {
                                if (voltageMode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                                {
                                    currentMode = 0x80000002;
                                }

                                if (voltageMode == IntelOverclockMainboxVoltageTargetModes.Override)
                                {
                                    currentMode = 0x80000001;
                                }
                            }

                            pTunningConfigDatas.Add(newVoltageData);
                        }
                    }
                }

                if (pTunningConfigDatas.Count > 0)
                {
                    // The mode selector always ends up editable and shows the mode chosen above.
                    pTunningConfigDatas[0].ActiveValue = currentMode;
                    pTunningConfigDatas[0].CurrentValue = currentMode;
                    pTunningConfigDatas[0].IsEditable = true;
                }

                // In offset mode, the Override entry at index 2 becomes editable and the
                // PcuAdaptive entry at index 1 becomes read-only; mode 0x80000002 does the
                // reverse. Mode 0x80000000 leaves both as RetrieveBasicConfig decoded them.
                if (currentMode == 0x80000001)
                {
                    if (pTunningConfigDatas.Count >= 3)
                    {
                        pTunningConfigDatas[2].IsEditable = true;
                    }

                    if (pTunningConfigDatas.Count >= 2)
                    {
                        pTunningConfigDatas[1].IsEditable = false;
                    }
                }
                else if (currentMode == 0x80000002)
                {
                    if (pTunningConfigDatas.Count >= 3)
                    {
                        pTunningConfigDatas[2].IsEditable = false;
                    }

                    if (pTunningConfigDatas.Count >= 2)
                    {
                        pTunningConfigDatas[1].IsEditable = true;
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // The mailbox lock taken above is released on every exit once it was acquired.
                if (isLocked)
                {
                    // Unlock runs only when Lock succeeded, even if a mailbox call throws.
                    this.m_overclockingMailboxManager.Unlock();
                }
            }
        }

        /// <summary>
        /// Sets the millivolt range for a voltage entry. The domain is not used; only the mode
        /// matters.
        /// </summary>
        private void RetrieveValueRange(IntelOverclockMainboxDomainIDsSkylakeX command, IntelOverclockMainboxVoltageTargetModes mode, ref TuningValueRange pTuningValueRange)
        {
            // Default range is 0 to 2000 with step 1 and Precision 1000; modes other than
            // PcuAdaptive and Override keep it.
            pTuningValueRange.BaseValue = 0;
            pTuningValueRange.MaximumValue = 2000;
            pTuningValueRange.Increment = 1;
            pTuningValueRange.Precision = 1000;

            if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
            {
                // Adaptive target voltage range is 1100 to 1800 mV.
                pTuningValueRange.BaseValue = 1100;
                pTuningValueRange.MaximumValue = 1800;
            }
            else if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
            {
                pTuningValueRange.BaseValue = 700;
                pTuningValueRange.MaximumValue = 1400;
                // Subtracting 1000 turns 700 to 1400 into an offset range of -300 to 400 mV. The
                // Int32 casts in RetrieveBasicConfig and RetrieveCurrentValueFromValueRange read
                // the base as -300.
                pTuningValueRange.BaseValue -= 1000;
                pTuningValueRange.MaximumValue -= 1000;
            }
        }

        /// <summary>
        /// Decodes the mailbox reply into millivolts, turns that into an index within the entry's
        /// range, and stores base plus index as the current and active value.
        /// </summary>
        private void RetrieveBasicConfig(IntelOverclockMainboxDomainIDsSkylakeX command, IntelOverclockMainboxVoltageTargetModes mode, UInt64 mailboxValue, ref TuningConfigData pTunningConfigData)
        {
            UInt64 targetOffset = 0;

            switch (command)
            {
                case IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE:
                    {
                        if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                        {
                            pTunningConfigData.ApplicationId = 0x1100;
                            pTunningConfigData.Title = String.Format("Internal CPU Vcore");
                            pTunningConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                            pTunningConfigData.IsAutoOption = true;

                            // The adaptive target sits in bits 8 to 18 of the reply.
                            targetOffset = (mailboxValue >> 8) & 0x7FF;
                            if (targetOffset == 0)
                            {
                                // 1331 in 1/1024 V units reads back as 1300 mV.
                                targetOffset = 1331;
                            }

                            // 0x8110 is the ApplicationId of the mode selector that GenerateData
                            // builds, which ties this entry to it.
                            pTunningConfigData.ApplicationId4Relative = 0x8110;
                            pTunningConfigData.IsEditable = false;
                        }
                        else if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                        {
                            // The offset entry is signed, so the UI shows a sign.
                            pTunningConfigData.ApplicationId = 0x1101;
                            pTunningConfigData.Title = String.Format("CPU Internal Vcore Offset");
                            pTunningConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                            pTunningConfigData.IsSignSymbol = true;

                            pTunningConfigData.ApplicationId4Relative = 0x8110;
                            pTunningConfigData.IsEditable = false;
                        }
                    }
                    break;

                case IntelOverclockMainboxDomainIDsSkylakeX.GT_SLICE:
                    break;

                case IntelOverclockMainboxDomainIDsSkylakeX.LLC_RING:
                    break;

                case IntelOverclockMainboxDomainIDsSkylakeX.SYSTEM_AGENT:
                    break;
            }

            if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
            {
                // The offset sits in bits 21 to 31. For example, raw 0x7CD (1997) is at least 1024
                // and sign-extends to -51.
                targetOffset = (mailboxValue >> 21) & 0x7FF;
                // The 11-bit offset field is signed. Raw values below 1024 are positive offsets
                // and are kept as they are; values at or above 1024 are negative and the sign is
                // extended to 64 bits.
                if (targetOffset >= 1024)
                {
                    // ORing in the upper bits makes the value read as negative when cast to Int64.
                    targetOffset |= 0xFFFFFFFFFFFFF800;
                }
            }

            TuningValueRange tuningValueRange = pTunningConfigData.ValueRanges[0];
            UInt32 targetValue = 0;

            if (targetOffset != 0)
            {
                // Converts 1/1024 V mailbox units to millivolts, rounding up by one. Example: a
                // raw 1331 gives 1331 * 1000 / 1024 + 1 = 1300. A negative offset is converted by
                // its magnitude and the sign restored.
                if ((Int64)targetOffset < 0)
                {
                    // Example: -51 becomes -((51 * 1000 / 1024) + 1) = -(49 + 1) = -50 mV. A raw
                    // +51 becomes +50 the same way.
                    targetOffset = (UInt64)(-((-(Int64)targetOffset * 1000 / 1024) + 1));
                }
                else
                {
                    targetOffset = (targetOffset * 1000 / 1024) + 1;
                }
            }

            // The value is mapped to its position in the range. For example, adaptive 1300 in the
            // range 1100 to 1800 gives index 200, and an offset of -50 with base -300 gives index
            // 250. A value not found gives 0.
            this.RetrieveCurrentValueFromValueRange(Convert.ToInt32((Int64)targetOffset), ref tuningValueRange, ref targetValue);

            // Caps the index at MaximumValue.
            if (targetValue > tuningValueRange.MaximumValue && targetValue < 0x80000000)
            {
                targetValue = tuningValueRange.MaximumValue;
            }

            if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
            {
                if ((Int32)tuningValueRange.BaseValue > (Int32)targetValue)
                {
                    targetValue = 1300;
                }
            }
            else
            {
                if (targetValue <= 0)
                {
                    targetValue = 0;
                }
            }

            // Current and active values go back from an index to millivolts. For example, 200 +
            // 1100 = 1300, or 250 + (-300) = -50. A zero offset finds index 300 and comes out as
            // 0.
            pTunningConfigData.DefaultValue = 1300;
            pTunningConfigData.CurrentValue = targetValue + tuningValueRange.BaseValue;
            pTunningConfigData.ActiveValue = targetValue + tuningValueRange.BaseValue;

            // Only non-default readings unlock the entry. A 1300 mV adaptive target or a 0 mV
            // offset stays read-only.
            if ((pTunningConfigData.CurrentValue != 0) && (pTunningConfigData.CurrentValue != pTunningConfigData.DefaultValue))
            {
                pTunningConfigData.IsEditable = true;
            }
        }

        /// <summary>
        /// Linear search from BaseValue up to, but not including, MaximumValue, counting steps
        /// until targetIndex is hit. A miss leaves 0, which looks the same as a match at the base.
        /// MaximumValue itself is never matched, so 1800 in the adaptive range also gives 0.
        /// </summary>
        private void RetrieveCurrentValueFromValueRange(Int32 targetIndex, ref TuningValueRange pTuningValueRange, ref UInt32 pTargetValue)
        {
            Int32 index = 0;

            pTargetValue = 0;

            for (Int32 i = (Int32)pTuningValueRange.BaseValue; i < pTuningValueRange.MaximumValue; i += (Int32)pTuningValueRange.Increment)
            {
                if (i != targetIndex)
                {
                    index++;
                    continue;
                }

                pTargetValue = (UInt32)index;

                break;
            }
        }

        /// <summary>
        /// mode and command carry over between loop iterations. An entry whose ApplicationId
        /// matches none of the setting cases keeps the previous entry's mode and domain, starting
        /// from Override on IA_CORE.
        /// </summary>
        private void UpdateVoltageData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            IntelOverclockMainboxVoltageTargetModes mode = IntelOverclockMainboxVoltageTargetModes.Override;
            IntelOverclockMainboxDomainIDsSkylakeX command = IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE;

            UInt64 voltageMailboxWriteParameter = 0;
            UInt64 voltageMailboxReadParameter = 0;
            UInt64 targetOffset = 0;
            UInt64 targetValue = 0;
            Int32 applicationIdOffset = -1;
            bool isLocked = false;

            try
            {
                // Creates a mailbox manager if none exists, so saving works even when no read has
                // happened first.
                if (this.m_overclockingMailboxManager == null)
                {
                    this.m_overclockingMailboxManager = new Mailbox.OverclockingMailbox();
                }

                if (!this.m_overclockingMailboxManager.Lock(false))
                {
                    return;
                }
                isLocked = true;

                foreach (SaveTunningConfigData saveCfgData in pSaveTunningConfigDatas)
                {
                    // Non-editable entries are skipped before any mailbox traffic.
                    if (!saveCfgData.IsEditable)
                    {
                        continue;
                    }

                    // Only 0x1100 and 0x1101 set a mode; 0x1102 to 0x1106 change nothing.
                    switch (saveCfgData.ApplicationId)
                    {
                        case 0x1100:
                            command = IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE;
                            mode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
                            break;

                        case 0x1101:
                            command = IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE;
                            mode = IntelOverclockMainboxVoltageTargetModes.Override;
                            break;

                        case 0x1102:
                            break;

                        case 0x1103:
                            break;

                        case 0x1104:
                            break;

                        case 0x1105:
                            break;

                        case 0x1106:
                            break;
                    }

                    // Initialization.
                    voltageMailboxReadParameter = 0;
                    voltageMailboxWriteParameter = 0;

                    // CPU Vcore.
                    applicationIdOffset = 0x1100;
                    // Passes any ApplicationId that has both the 0x1000 and 0x0100 bits set. The
                    // mode selector's 0x8110 gives 0x0100 and the power entry's 0x2000 gives 0, so
                    // both are skipped.
                    if ((saveCfgData.ApplicationId & applicationIdOffset) == applicationIdOffset)
                    {
                        if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                        {
                            // The UI offset is in millivolts; the mailbox field is in 1/1024 V
                            // units, so the value is scaled by 1024/1000. Example: 50 mV gives 50
                            // * 1024 / 1000 = 51. The signed scaled value is then kept to the low
                            // 11 bits of the field.
                            targetOffset = ((UInt64)((Int64)(Int32)saveCfgData.CurrentValue * 1024 / 1000) & 0x7FF);

                            // Write request: command 0x11 in bits 32 to 39, the domain from bit 40
                            // up, and bit 63 set.
                            voltageMailboxWriteParameter |= (UInt64)0x11 << 32;
                            voltageMailboxWriteParameter |= (UInt64)command << 40;
                            voltageMailboxWriteParameter |= 0x8000000000000000;

                            // The offset goes into bits 21 to 31. For example, -50 mV scales to
                            // -51 and masks to 0x7CD, the same raw value that RetrieveBasicConfig
                            // decodes back to -50.
                            voltageMailboxWriteParameter |= targetOffset << 21;
                            targetValue = 0;

                            voltageMailboxReadParameter |= (UInt64)0x10 << 32;
                            voltageMailboxReadParameter |= (UInt64)command << 40;
                            voltageMailboxReadParameter |= 0x8000000000000000;

                            // Reads the domain's current word so its lower fields can be carried
                            // into the write.
                            this.m_overclockingMailboxManager.Write(voltageMailboxReadParameter);
                            this.m_overclockingMailboxManager.Read(out voltageMailboxReadParameter);

                            // A zero offset keeps bits 0 to 19 of the current word; a nonzero
                            // offset keeps bits 0 to 20. Both keep the adaptive target in bits 8
                            // to 18, so changing the offset leaves the target as it was.
                            if (targetOffset == 0)
                            {
                                voltageMailboxReadParameter &= 0xFFFFF;
                            }
                            else
                            {
                                voltageMailboxReadParameter &= 0x1FFFFF;
                            }

                            voltageMailboxWriteParameter |= voltageMailboxReadParameter;
                        }
                        else
                        {
                            if (command == IntelOverclockMainboxDomainIDsSkylakeX.GT_SLICE)
                            {
                                continue;
                            }

                            // 1300 mV is written as target 0, which RetrieveBasicConfig reads back
                            // as 1300 through its 1331 substitution. Other values are scaled to
                            // 1/1024 V; for example, 1250 gives 1280.
                            if (saveCfgData.CurrentValue == 1300)
                            {
                                targetValue = 0;
                            }
                            else
                            {
                                targetValue = ((UInt64)saveCfgData.CurrentValue * 1024 / 1000);
                            }

                            voltageMailboxWriteParameter |= (UInt64)0x11 << 32;
                            voltageMailboxWriteParameter |= (UInt64)command << 40;
                            voltageMailboxWriteParameter |= 0x8000000000000000;

                            // The target goes into bits 8 and up. Nothing in this branch fills
                            // bits 21 to 31, so the offset field is written as zero.
                            voltageMailboxWriteParameter |= targetValue << 8;
                            voltageMailboxReadParameter = 0;

                            voltageMailboxReadParameter |= (UInt64)0x10 << 32;
                            voltageMailboxReadParameter |= (UInt64)command << 40;
                            voltageMailboxReadParameter |= 0x8000000000000000;

                            this.m_overclockingMailboxManager.Write(voltageMailboxReadParameter);
                            this.m_overclockingMailboxManager.Read(out voltageMailboxReadParameter);

                            // A zero target keeps only the low byte of the current word. A nonzero
                            // target keeps the low byte and bit 19.
                            if (targetValue == 0)
                            {
                                voltageMailboxReadParameter &= 0xFF;
                                voltageMailboxWriteParameter |= voltageMailboxReadParameter;

                                voltageMailboxWriteParameter &= 0xFFFFFFFFFFEFFFFF;
                            }
                            else
                            {
                                voltageMailboxReadParameter &= 0x800FF;
                                voltageMailboxWriteParameter |= voltageMailboxReadParameter;
                            }
                        }

                        // One composed write per entry; the mailbox reply to it is not read back.
                        this.m_overclockingMailboxManager.Write(voltageMailboxWriteParameter);
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                if (isLocked)
                {
                    // The lock is released once, after all entries, even if a write throws.
                    this.m_overclockingMailboxManager.Unlock();
                }
            }
        }
    }
}
