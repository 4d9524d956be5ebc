/*
 * Reads a sound level from one microphone input on AMD motherboards, for the groups listed here.
 * The constructor checks the group, finds an IT8790 manager through the IT8XXX finder, and builds
 * an ADC table from a 30 to 90 level range. IsSupported is true only when that table has entries;
 * in that case the VIN3 pin is also set to its original function. GetHardwareMonitorDatas updates
 * the manager, reads its voltage list, and turns the fourth voltage into a level value. The same
 * group list appears in the constructor, CheckSupport, GetDisplayName and GetHardwareMonitorDatas,
 * so when a group is added or removed, every list must be changed together.
 */
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.LogicalDeviceNumber;
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.HardwareMonitor.Sound.Amd
{
    /// <summary>
    /// Extract the decibel meter date from control center that support AMD motherboard groups
    /// </summary>
    internal class AmdDecibelMeter : SoundMeterBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AmdDecibelMeter(AmdMotherboardGroupIdentification healthid)
            : base()
        {
            // Create the member instances
            m_ite8790Manager = null;
            // All fields are reset before any early return. A meter that stops partway therefore
            // reports unsupported, with an empty level list and a zero voltage range, instead of
            // leftover values.
            m_adcTable = null;
            this.IsSupported = false;
            this.GroupNumber = 0;
            this.HealthID = 0;
            this.LevelAndVoltageRange = new List<SoundRangeSet>();
            this.VoltageInRange = new SoundGenericRange<float>() { Maximum = 0.0f, Minimum = 0.0f, Step = 0.0f };

            // A group id of zero returns before HealthID and GroupNumber are set, so both stay 0.
            if (healthid == 0)
                return;

            this.HealthID = healthid;
            // GroupNumber holds the same id as HealthID, as the raw number cast from the enum.
            this.GroupNumber = (ulong)this.HealthID;
            // Groups that CheckSupport rejects stop here, before any hardware lookup, so the meter
            // stays unsupported.
            if (!CheckSupport(healthid))
                return;

            // Check IT8790E
            IT8XXXFinder itFinder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.VersionSmfi20);
            // If no manager is found, the meter stays unsupported and m_adcTable stays null. The
            // other methods check IsSupported before they use either field.
            itFinder.Find(false, out m_ite8790Manager);
            if (m_ite8790Manager == null)
                return;

            // Create AD Convert table
            m_adcTable = new Dictionary<float, int>();
            // Receives the minimum, maximum and step that the range generator fills in below.
            SoundGenericRange<float> voltageRange = new SoundGenericRange<float>();

            // Initialize values
            switch (this.HealthID)
            {
                // Every group listed here has one microphone and the same 30 to 90 level range.
                case AmdMotherboardGroupIdentification.GroupH44:
                case AmdMotherboardGroupIdentification.GroupH43:
                case AmdMotherboardGroupIdentification.GroupH84:
                case AmdMotherboardGroupIdentification.GroupH213:
                case AmdMotherboardGroupIdentification.GroupH215:
                case AmdMotherboardGroupIdentification.GroupH216:
                case AmdMotherboardGroupIdentification.GroupH217:
                case AmdMotherboardGroupIdentification.GroupH218:
                case AmdMotherboardGroupIdentification.GroupH222:
                case AmdMotherboardGroupIdentification.GroupH227:
                case AmdMotherboardGroupIdentification.GroupH232:
                case AmdMotherboardGroupIdentification.GroupH246:
                case AmdMotherboardGroupIdentification.GroupH268:
                case AmdMotherboardGroupIdentification.GroupH271:
                case AmdMotherboardGroupIdentification.GroupH272:
                case AmdMotherboardGroupIdentification.GroupH278:
                case AmdMotherboardGroupIdentification.GroupH381:
                case AmdMotherboardGroupIdentification.GroupH409:
                case AmdMotherboardGroupIdentification.GroupH414:
                case AmdMotherboardGroupIdentification.GroupH261:
                case AmdMotherboardGroupIdentification.GroupH430:
                case AmdMotherboardGroupIdentification.GroupH436:
                case AmdMotherboardGroupIdentification.GroupH439:
                case AmdMotherboardGroupIdentification.GroupH440:
                case AmdMotherboardGroupIdentification.GroupH449:
                case AmdMotherboardGroupIdentification.GroupH452:
                case AmdMotherboardGroupIdentification.GroupH453:
                case AmdMotherboardGroupIdentification.GroupH455:
                case AmdMotherboardGroupIdentification.GroupH451:
                case AmdMotherboardGroupIdentification.GroupH468:
                case AmdMotherboardGroupIdentification.GroupH470:
                case AmdMotherboardGroupIdentification.GroupH471:
                case AmdMotherboardGroupIdentification.GroupH472:
                case AmdMotherboardGroupIdentification.GroupH473:
                case AmdMotherboardGroupIdentification.GroupH478:
                case AmdMotherboardGroupIdentification.GroupH482:
                case AmdMotherboardGroupIdentification.GroupH483:
                case AmdMotherboardGroupIdentification.GroupH488:
                case AmdMotherboardGroupIdentification.GroupH493:
                case AmdMotherboardGroupIdentification.GroupH364:
                case AmdMotherboardGroupIdentification.GroupH380:
                case AmdMotherboardGroupIdentification.GroupH365:
                    this.MicrophoneCount = 1;
                    // A property cannot be passed by ref, so the level list is put into a local
                    // variable before it is handed to the generator.
                    List<SoundRangeSet> levelAndRange = this.LevelAndVoltageRange;
                    SoundRangeSetGenerator.Generate30to90(ref levelAndRange, ref voltageRange);
                    // The ADC table is built from the generated level list, so its entries follow
                    // that list.
                    InitAdcTable(levelAndRange, ref m_adcTable);
                    // The generated range is copied field by field into the VoltageInRange object
                    // made at the start, instead of replacing that object.
                    this.VoltageInRange.Minimum = voltageRange.Minimum;
                    this.VoltageInRange.Maximum = voltageRange.Maximum;
                    this.VoltageInRange.Step = voltageRange.Step;
                    break;
                default:
                    // With no microphone, the ADC table stays empty, so IsSupported below becomes
                    // false.
                    this.MicrophoneCount = 0;
                    break;
            }

            // Support depends on the ADC table having entries, not only on the group passing
            // CheckSupport and the manager being found.
            this.IsSupported = m_adcTable.Count > 0;

            // Setup INT Pin
            if (this.IsSupported)
            {
                // The VIN3 setup runs only when both the lookup returns true and the register
                // object is not null. If either fails, nothing is reported and the meter still
                // counts as supported.
                if (IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.VersionSmfi20).Find(out IT879xGpioConfigurationRegister gpio) && gpio != null)
                    gpio.SetupVin3(VinXFunctionTypes.VinAsOriginal);
            }
        }

        /// <summary>
        /// Get the motherboard group identification for this control center.
        /// </summary>
        public AmdMotherboardGroupIdentification HealthID
        {
            // Stays at 0 when the constructor received a zero group id.
            get;
            protected set;
        }

        /// <summary>
        /// Function for retrieve the display name of the specify sound index.
        /// </summary>
        /// <param name="soundIndex"></param>
        /// <param name="pDisplayName"></param>
        public override void GetDisplayName(int soundIndex, out string pDisplayName)
        {
            // Starts as an empty string, so unsupported meters, unlisted groups and any index
            // other than 0 all return an empty name.
            pDisplayName = string.Empty;

            // Check whether sensor is supported
            if (!base.IsSupported)
                return;

            // Only sound index 0 has a name. For example, index 1 on a listed group still returns
            // an empty string.
            switch (HealthID)
            {
                case AmdMotherboardGroupIdentification.GroupH44:
                case AmdMotherboardGroupIdentification.GroupH43:
                case AmdMotherboardGroupIdentification.GroupH84:
                case AmdMotherboardGroupIdentification.GroupH213:
                case AmdMotherboardGroupIdentification.GroupH215:
                case AmdMotherboardGroupIdentification.GroupH216:
                case AmdMotherboardGroupIdentification.GroupH217:
                case AmdMotherboardGroupIdentification.GroupH218:
                case AmdMotherboardGroupIdentification.GroupH222:
                case AmdMotherboardGroupIdentification.GroupH227:
                case AmdMotherboardGroupIdentification.GroupH232:
                case AmdMotherboardGroupIdentification.GroupH246:
                case AmdMotherboardGroupIdentification.GroupH268:
                case AmdMotherboardGroupIdentification.GroupH271:
                case AmdMotherboardGroupIdentification.GroupH272:
                case AmdMotherboardGroupIdentification.GroupH278:
                case AmdMotherboardGroupIdentification.GroupH381:
                case AmdMotherboardGroupIdentification.GroupH409:
                case AmdMotherboardGroupIdentification.GroupH414:
                case AmdMotherboardGroupIdentification.GroupH261:
                case AmdMotherboardGroupIdentification.GroupH364:
                case AmdMotherboardGroupIdentification.GroupH365:
                case AmdMotherboardGroupIdentification.GroupH430:
                case AmdMotherboardGroupIdentification.GroupH436:
                case AmdMotherboardGroupIdentification.GroupH439:
                case AmdMotherboardGroupIdentification.GroupH440:
                case AmdMotherboardGroupIdentification.GroupH449:
                case AmdMotherboardGroupIdentification.GroupH452:
                case AmdMotherboardGroupIdentification.GroupH453:
                case AmdMotherboardGroupIdentification.GroupH455:
                case AmdMotherboardGroupIdentification.GroupH451:
                case AmdMotherboardGroupIdentification.GroupH468:
                case AmdMotherboardGroupIdentification.GroupH470:
                case AmdMotherboardGroupIdentification.GroupH471:
                case AmdMotherboardGroupIdentification.GroupH472:
                case AmdMotherboardGroupIdentification.GroupH473:
                case AmdMotherboardGroupIdentification.GroupH478:
                case AmdMotherboardGroupIdentification.GroupH482:
                case AmdMotherboardGroupIdentification.GroupH483:
                case AmdMotherboardGroupIdentification.GroupH488:
                case AmdMotherboardGroupIdentification.GroupH493:
                    // Check whether sensor type is decibel meter
                    if (soundIndex == 0)
                        pDisplayName = TXT_LEVEL_TITLE;
                    break;
                default:
                    /* Don't support */
                    break;
            }   // End switch
        }

        /// <summary>
        /// Function for retrieve the hardware montior date of specify sound type.
        /// </summary>
        /// <param name="pSoundDatas"></param>
        public override void GetHardwareMonitorDatas(ref List<float> pSoundDatas)
        {
            // Check parameters
            if (pSoundDatas == null)
                return;
            // The list is cleared before the support check, so every early return leaves the
            // caller with an empty list and not stale readings.
            if (pSoundDatas.Count > 0)
                pSoundDatas.Clear();
            if (!base.IsSupported)
                return;

            List<float> voltageDatas = null;
            int dbLevel = 0;
            // Any exception from the update or the read is ignored. If Update throws, voltageDatas
            // is still null and the check below returns with an empty result.
            try
            {
                m_ite8790Manager.Update(true, false, false, false);
                voltageDatas = new List<float>();
                m_ite8790Manager.GetVoltageHardwareMonitorDatas(ref voltageDatas);  // Read the hardware monitor data of voltages
            }
            catch (Exception) { }

            // Release the invalid reference
            if (voltageDatas == null || voltageDatas.Count == 0)
                return;

            // Check the motherboard's group
            switch (HealthID)
            {
                // The level comes from VIN#4, which is index 3 in the voltage list, so at least
                // four voltages are needed. A list of three adds nothing. A list of six uses only
                // the fourth entry, and its whole-number level is added as one float.
                case AmdMotherboardGroupIdentification.GroupH44:
                case AmdMotherboardGroupIdentification.GroupH43:
                case AmdMotherboardGroupIdentification.GroupH84:
                case AmdMotherboardGroupIdentification.GroupH213:
                case AmdMotherboardGroupIdentification.GroupH215:
                case AmdMotherboardGroupIdentification.GroupH216:
                case AmdMotherboardGroupIdentification.GroupH217:
                case AmdMotherboardGroupIdentification.GroupH218:
                case AmdMotherboardGroupIdentification.GroupH222:
                case AmdMotherboardGroupIdentification.GroupH227:
                case AmdMotherboardGroupIdentification.GroupH232:
                case AmdMotherboardGroupIdentification.GroupH246:
                case AmdMotherboardGroupIdentification.GroupH268:
                case AmdMotherboardGroupIdentification.GroupH271:
                case AmdMotherboardGroupIdentification.GroupH272:
                case AmdMotherboardGroupIdentification.GroupH278:
                case AmdMotherboardGroupIdentification.GroupH381:
                case AmdMotherboardGroupIdentification.GroupH409:
                case AmdMotherboardGroupIdentification.GroupH414:
                case AmdMotherboardGroupIdentification.GroupH261:
                case AmdMotherboardGroupIdentification.GroupH364:
                case AmdMotherboardGroupIdentification.GroupH365:
                case AmdMotherboardGroupIdentification.GroupH430:
                case AmdMotherboardGroupIdentification.GroupH436:
                case AmdMotherboardGroupIdentification.GroupH439:
                case AmdMotherboardGroupIdentification.GroupH440:
                case AmdMotherboardGroupIdentification.GroupH449:
                case AmdMotherboardGroupIdentification.GroupH452:
                case AmdMotherboardGroupIdentification.GroupH453:
                case AmdMotherboardGroupIdentification.GroupH455:
                case AmdMotherboardGroupIdentification.GroupH451:
                case AmdMotherboardGroupIdentification.GroupH468:
                case AmdMotherboardGroupIdentification.GroupH470:
                case AmdMotherboardGroupIdentification.GroupH471:
                case AmdMotherboardGroupIdentification.GroupH472:
                case AmdMotherboardGroupIdentification.GroupH473:
                case AmdMotherboardGroupIdentification.GroupH478:
                case AmdMotherboardGroupIdentification.GroupH482:
                case AmdMotherboardGroupIdentification.GroupH483:
                case AmdMotherboardGroupIdentification.GroupH488:
                case AmdMotherboardGroupIdentification.GroupH493:
                    // Read the hadware monitor data of decibel meter's level, VIN#4
                    if (voltageDatas.Count >= 4)
                    {
                        RetrieveLevel(voltageDatas[3], out dbLevel);
                        pSoundDatas.Add(dbLevel);
                    }
                    break;
                default:
                    /* Don't support */
                    break;
            }   // End switch
        }

        /// <summary>
        /// Decides whether the constructor goes on to look for hardware. Its list must match the
        /// group lists in the other methods of this class.
        /// </summary>
        private bool CheckSupport(AmdMotherboardGroupIdentification sourceSivID)
        {
            bool verified = false;

            switch (sourceSivID)
            {
                case AmdMotherboardGroupIdentification.GroupH44:
                case AmdMotherboardGroupIdentification.GroupH43:
                case AmdMotherboardGroupIdentification.GroupH84:
                case AmdMotherboardGroupIdentification.GroupH213:
                case AmdMotherboardGroupIdentification.GroupH215:
                case AmdMotherboardGroupIdentification.GroupH216:
                case AmdMotherboardGroupIdentification.GroupH217:
                case AmdMotherboardGroupIdentification.GroupH218:
                case AmdMotherboardGroupIdentification.GroupH222:
                case AmdMotherboardGroupIdentification.GroupH227:
                case AmdMotherboardGroupIdentification.GroupH232:
                case AmdMotherboardGroupIdentification.GroupH246:
                case AmdMotherboardGroupIdentification.GroupH268:
                case AmdMotherboardGroupIdentification.GroupH271:
                case AmdMotherboardGroupIdentification.GroupH272:
                case AmdMotherboardGroupIdentification.GroupH278:
                case AmdMotherboardGroupIdentification.GroupH381:
                case AmdMotherboardGroupIdentification.GroupH409:
                case AmdMotherboardGroupIdentification.GroupH414:
                case AmdMotherboardGroupIdentification.GroupH261:
                case AmdMotherboardGroupIdentification.GroupH364:
                case AmdMotherboardGroupIdentification.GroupH365:
                case AmdMotherboardGroupIdentification.GroupH430:
                case AmdMotherboardGroupIdentification.GroupH436:
                case AmdMotherboardGroupIdentification.GroupH439:
                case AmdMotherboardGroupIdentification.GroupH440:
                case AmdMotherboardGroupIdentification.GroupH449:
                case AmdMotherboardGroupIdentification.GroupH452:
                case AmdMotherboardGroupIdentification.GroupH453:
                case AmdMotherboardGroupIdentification.GroupH455:
                case AmdMotherboardGroupIdentification.GroupH451:
                case AmdMotherboardGroupIdentification.GroupH468:
                case AmdMotherboardGroupIdentification.GroupH470:
                case AmdMotherboardGroupIdentification.GroupH471:
                case AmdMotherboardGroupIdentification.GroupH472:
                case AmdMotherboardGroupIdentification.GroupH473:
                case AmdMotherboardGroupIdentification.GroupH478:
                case AmdMotherboardGroupIdentification.GroupH482:
                case AmdMotherboardGroupIdentification.GroupH483:
                case AmdMotherboardGroupIdentification.GroupH488:
                case AmdMotherboardGroupIdentification.GroupH493:
                    // Any group that is not listed goes to default and stays false, so the meter
                    // remains unsupported.
                    verified = true;
                    break;
                default:
                    /* Don't support */
                    break;
            }   // End switch

            return verified;
        }
    }
}
