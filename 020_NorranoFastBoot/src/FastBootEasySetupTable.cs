/*
 * Reads and writes three firmware setup settings (fast boot, AC mode and enter-BIOS) through an
 * EasySetupComWrapper. Each public Get or Set method first creates the wrapper if needed and
 * checks Supported. Get calls pass a fixed application ID to RetrieveData, which scans the
 * wrapper's current device descriptions and fills a TuningConfigData using RetrieveConfiguration
 * and RetrieveDeviceDescriptionTitle. Set calls wrap one SaveTunningConfigData in a list for
 * UpdateSettingData, which maps each matching entry to a device index and value and makes one
 * SetCurrentValue call. Index-based values are shifted up by one per Auto or Normal option on read
 * and shifted back down on write, so the two conversions must change together.
 */
namespace Norrano.FastBoot
{
    using Norrano.ComputerSystemHardware.BIOS.EasyMethods;
    using Norrano.VeldeNo.Common;
    using System;
    using System.Collections.Generic;

    public class FastBootEasySetupTable
    {
        /// <summary>
        /// Backing field for Instance; it stays null until the property is first read.
        /// </summary>
        private static FastBootEasySetupTable m_instance = null;
        /// <summary>
        /// Application IDs are compared with each device description's cApplicationId. The three
        /// Get methods pass only the fast boot, AC mode and enter-BIOS IDs as targets, while the
        /// BCLK and GFX ratio IDs select special value conversions.
        /// </summary>
        private const byte APPID_FASTBOOT = 0x16;
        private const byte APPID_ACMODE = 0x17;
        private const byte APPID_ENTER_BIOS = 0x18;
        private const byte APPID_CPU_BCLK = 1;
        private const byte APPID_CPU_RATIO = 2;
        private const byte APPID_CPU_1C = 3;
        private const byte APPID_CPU_2C = 4;
        private const byte APPID_CPU_3C = 5;
        private const byte APPID_CPU_4C = 6;
        private const byte APPID_CPU_5C = 7;
        private const byte APPID_CPU_6C = 8;
        private const byte APPID_DDR_RATIO = 9;
        private const byte APPID_DDR_XMP = 10;
        private const byte APPID_GFX_RATIO = 11;
        private const byte APPID_GFX_DVID = 15;
        private const byte APPID_VCORE_OVERRIDE = 0x10;
        private const byte APPID_GFX_OVERRIDE = 0x11;
        private const byte APPID_VCORE_DVID = 0x12;
        private const byte APPID_CPU_7C = 0x1c;
        private const byte APPID_CPU_8C = 0x1d;
        private const byte APPID_CPU_9C = 30;
        private const byte APPID_CPU_10C = 0x1f;
        private const byte APPID_CPU_11C = 0x20;
        private const byte APPID_CPU_12C = 0x21;
        private const byte APPID_CPU_13C = 0x22;
        private const byte APPID_CPU_14C = 0x23;
        private const byte APPID_CPU_15C = 0x24;
        private const byte APPID_CPU_16C = 0x25;
        /// <summary>
        /// Wrapper shared by every call on this instance. It is null until the first Get or Set
        /// call creates it.
        /// </summary>
        protected EasySetupComWrapper m_easySetupManager;

        /// <summary>
        /// The wrapper is not created here, so IsSupported reads false on a fresh instance until a
        /// Get or Set method has run.
        /// </summary>
        public FastBootEasySetupTable()
        {
            this.m_easySetupManager = null;
        }

        /// <summary>
        /// The output stays null when the wrapper reports unsupported or when no device description
        /// carries the AC mode ID. Otherwise it holds the converted description.
        /// </summary>
        public void GetACMode(out TuningConfigData pACModeConfigData)
        {
            pACModeConfigData = null;
            if (this.m_easySetupManager == null)
            {
                this.m_easySetupManager = new EasySetupComWrapper();
            }
            if (this.m_easySetupManager.Supported)
            {
                this.RetrieveData(APPID_ACMODE, out pACModeConfigData);
            }
        }

        /// <summary>
        /// Same flow as GetACMode, keyed on the enter-BIOS ID.
        /// </summary>
        public void GetEnterBIOS(out TuningConfigData pEnterBIOSConfigData)
        {
            pEnterBIOSConfigData = null;
            if (this.m_easySetupManager == null)
            {
                this.m_easySetupManager = new EasySetupComWrapper();
            }
            if (this.m_easySetupManager.Supported)
            {
                this.RetrieveData(APPID_ENTER_BIOS, out pEnterBIOSConfigData);
            }
        }

        /// <summary>
        /// Same flow as GetACMode, keyed on the fast boot ID.
        /// </summary>
        public void GetFastBoot(out TuningConfigData pFastBootConfigData)
        {
            pFastBootConfigData = null;
            if (this.m_easySetupManager == null)
            {
                this.m_easySetupManager = new EasySetupComWrapper();
            }
            if (this.m_easySetupManager.Supported)
            {
                this.RetrieveData(APPID_FASTBOOT, out pFastBootConfigData);
            }
        }

        /// <summary>
        /// Returns false without writing when the wrapper is unsupported or the argument's
        /// ApplicationId is not the AC mode ID; otherwise returns UpdateSettingData's result. The
        /// argument is read only after Supported is true, so a null argument throws only on
        /// supported systems.
        /// </summary>
        public bool SetACMode(SaveTunningConfigData newSaveTunningConfigData)
        {
            bool result = false;
            List<SaveTunningConfigData> newSaveTunningConfigDatas = null;
            if (this.m_easySetupManager == null)
            {
                this.m_easySetupManager = new EasySetupComWrapper();
            }
            if (this.m_easySetupManager.Supported && (newSaveTunningConfigData.ApplicationId == APPID_ACMODE))
            {
                newSaveTunningConfigDatas = new List<SaveTunningConfigData>();
                newSaveTunningConfigDatas.Add(newSaveTunningConfigData);
                result = this.UpdateSettingData(newSaveTunningConfigDatas);
            }
            return result;
        }

        /// <summary>
        /// Same guard and single-entry write as SetACMode, accepting only the enter-BIOS ID.
        /// </summary>
        public bool SetEnterBIOS(SaveTunningConfigData newSaveTunningConfigData)
        {
            bool result = false;
            List<SaveTunningConfigData> newSaveTunningConfigDatas = null;
            if (this.m_easySetupManager == null)
            {
                this.m_easySetupManager = new EasySetupComWrapper();
            }
            if (this.m_easySetupManager.Supported && (newSaveTunningConfigData.ApplicationId == APPID_ENTER_BIOS))
            {
                newSaveTunningConfigDatas = new List<SaveTunningConfigData>();
                newSaveTunningConfigDatas.Add(newSaveTunningConfigData);
                result = this.UpdateSettingData(newSaveTunningConfigDatas);
            }
            return result;
        }

        /// <summary>
        /// Same guard and single-entry write as SetACMode, accepting only the fast boot ID.
        /// </summary>
        public bool SetFastBoot(SaveTunningConfigData newSaveTunningConfigData)
        {
            bool result = false;
            List<SaveTunningConfigData> newSaveTunningConfigDatas = null;
            if (this.m_easySetupManager == null)
            {
                this.m_easySetupManager = new EasySetupComWrapper();
            }
            if (this.m_easySetupManager.Supported && (newSaveTunningConfigData.ApplicationId == APPID_FASTBOOT))
            {
                newSaveTunningConfigDatas = new List<SaveTunningConfigData>();
                newSaveTunningConfigDatas.Add(newSaveTunningConfigData);
                result = this.UpdateSettingData(newSaveTunningConfigDatas);
            }
            return result;
        }

        /// <summary>
        /// Scans every description returned by GetCurrentValue and replaces the output for each one
        /// whose ID equals the target. If several match, the last match wins; if none match, the
        /// output stays null. The three known IDs all get identical handling: a fresh
        /// TuningConfigData filled by RetrieveConfiguration, typed as integer, with a hint built
        /// from its title.
        /// </summary>
        private void RetrieveData(byte targetApplicationID, out TuningConfigData pTunningConfigData)
        {
            List<EasySetupDeviceDescription> deviceDescriptions = null;
            pTunningConfigData = null;
            if (this.m_easySetupManager != null)
            {
                deviceDescriptions = new List<EasySetupDeviceDescription>();
                this.m_easySetupManager.GetCurrentValue(ref deviceDescriptions);
                foreach (EasySetupDeviceDescription currentDescription in deviceDescriptions)
                {
                    EasySetupDeviceDescription description = null;
                    // Null entries in the device list are skipped rather than dereferenced.
                    if ((currentDescription != null) && (targetApplicationID == currentDescription.Attribute.cApplicationId))
                    {
                        description = currentDescription;
                        switch (currentDescription.Attribute.cApplicationId)
                        {
                            case APPID_FASTBOOT:
                                pTunningConfigData = new TuningConfigData();
                                this.RetrieveConfiguration(description, ref pTunningConfigData);
                                pTunningConfigData.Type = TuningConfigDataType.ttINTEGER;
                                pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                                continue;

                            case APPID_ACMODE:
                                pTunningConfigData = new TuningConfigData();
                                this.RetrieveConfiguration(description, ref pTunningConfigData);
                                pTunningConfigData.Type = TuningConfigDataType.ttINTEGER;
                                pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                                continue;

                            // Enter-BIOS leaves the switch and runs the build steps below it,
                            // which match the two cases above. The default case skips IDs outside
                            // these three.
                            case APPID_ENTER_BIOS:
                                break;

                            default:
                                continue;
                        }
                        pTunningConfigData = new TuningConfigData();
                        this.RetrieveConfiguration(description, ref pTunningConfigData);
                        pTunningConfigData.Type = TuningConfigDataType.ttINTEGER;
                        pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the ID, title and 33 MHz flag, converts the device's current value into the value
        /// the tuning data uses, then copies each value range. Convert.ToUInt32 throws
        /// OverflowException for any value above uint.MaxValue, and nothing here or in the Get
        /// methods catches it.
        /// </summary>
        protected virtual void RetrieveConfiguration(EasySetupDeviceDescription deviceDescription, ref TuningConfigData pTunningConfigData)
        {
            ulong baseValue = 0L;
            ulong increment = 0L;
            ulong maximumValue = 0L;
            ulong precision = 0L;
            ulong currentValue = 0L;
            string pVal = string.Empty;
            pTunningConfigData.ApplicationId = deviceDescription.Attribute.cApplicationId;
            this.RetrieveDeviceDescriptionTitle(deviceDescription.Attribute.cApplicationId, out pVal);
            pTunningConfigData.Title = pVal;
            pTunningConfigData.IsSpecialIndexBase33MHZ = deviceDescription.Attribute.bSpecialIndexBase33MHZ;
            // CurrentValue is unsigned, so this test matches only zero. Zero is replaced by the
            // device default, with no option shift applied.
            if (deviceDescription.CurrentValue <= 0L)
            {
                currentValue = deviceDescription.DefaultValue;
            }
            else if (deviceDescription.Attribute.bIndexBaseValue)
            {
                // Index-based path. For BCLK below 0x1f40 with at least one range, a nonzero value
                // below the first range's increment is treated as a step index: subtract the
                // option count, multiply by the increment and add the base. Example: current 3
                // with Auto and Normal present, increment 10 and base 100 gives (3-2)*10+100 =
                // 110.
                EasyValueRange valueRange = (deviceDescription.ValueRanges.Count > 0) ? deviceDescription.ValueRanges[0] : null;
                if ((pTunningConfigData.ApplicationId == APPID_CPU_BCLK) && (deviceDescription.CurrentValue < 0x1f40L) && (valueRange != null))
                {
                    if ((deviceDescription.CurrentValue < valueRange.Increment) && (deviceDescription.CurrentValue != 0L))
                    {
                        ulong optionOffset = 0L;
                        if (deviceDescription.Attribute.bAutoOption)
                        {
                            optionOffset += 1L;
                        }
                        if (deviceDescription.Attribute.bNormalOptionExistence)
                        {
                            optionOffset += 1L;
                        }
                        currentValue = ((deviceDescription.CurrentValue - optionOffset) * valueRange.Increment) + valueRange.BaseValue;
                    }
                    else
                    {
                        // Otherwise the first range's base is added as an offset. For example,
                        // current 25 with base 100 gives 125.
                        currentValue = deviceDescription.CurrentValue + valueRange.BaseValue;
                    }
                }
                else
                {
                    // Index-based values for IDs other than BCLK, and BCLK values at or above
                    // 0x1f40, keep the raw device value before the option shift.
                    currentValue = deviceDescription.CurrentValue;
                }
                // Every index-based value then moves up by one per Auto or Normal option. The BCLK
                // example above ends at 112, and a plain index 4 with only Auto becomes 5.
                // UpdateSettingData subtracts the same amounts.
                if (deviceDescription.Attribute.bAutoOption)
                {
                    currentValue += 1L;
                }
                if (deviceDescription.Attribute.bNormalOptionExistence)
                {
                    currentValue += 1L;
                }
            }
            else
            {
                // Values that are not index-based pass through unchanged and get no option shift.
                currentValue = deviceDescription.CurrentValue;
            }
            pTunningConfigData.CurrentValue = Convert.ToUInt32(currentValue);
            pTunningConfigData.DefaultValue = Convert.ToUInt32(deviceDescription.DefaultValue);
            // ActiveValue starts equal to the converted current value.
            pTunningConfigData.ActiveValue = pTunningConfigData.CurrentValue;
            for (int i = 0; i < deviceDescription.ValueRanges.Count; i++)
            {
                EasyValueRange range = deviceDescription.ValueRanges[i];
                baseValue = range.BaseValue;
                increment = range.Increment;
                // A zero precision is stored as 1.
                precision = (range.Precision == 0L) ? 1L : range.Precision;
                maximumValue = range.MaximumValue;
                // A GFX ratio range that starts at 100 or more, reaches 0x3e8 or more, and has
                // unit precision and unit increment gets a step of 50. For example, base 100, max
                // 1200 and increment 1 becomes increment 50. Only the published range changes; the
                // current value is not rounded to the new step.
                if (((pTunningConfigData.ApplicationId == APPID_GFX_RATIO) && (baseValue >= 100L)) && ((maximumValue >= 0x3e8L) && ((precision == 1L) && (increment == 1L))))
                {
                    increment = 50L;
                }
                TuningValueRange item = new TuningValueRange
                {
                    BaseValue = Convert.ToUInt32(baseValue),
                    Increment = Convert.ToUInt32(increment),
                    MaximumValue = Convert.ToUInt32(maximumValue),
                    Precision = Convert.ToUInt32(precision)
                };
                pTunningConfigData.ValueRanges.Add(item);
            }
        }

        /// <summary>
        /// Leaves pVal null when the wrapper is missing or unsupported. The title is then null, and
        /// the hint built from it begins with an empty slot.
        /// </summary>
        protected virtual void RetrieveDeviceDescriptionTitle(byte applicationId, out string pVal)
        {
            pVal = null;
            if ((this.m_easySetupManager != null) && this.m_easySetupManager.Supported)
            {
                this.m_easySetupManager.GetTitle(applicationId, out pVal);
            }
        }

        /// <summary>
        /// Returns false for an empty list, a missing or unsupported wrapper, or any exception
        /// while reading or writing. Otherwise it returns true, even when no entry matched a device
        /// and nothing was written. A null list throws before the try. Each description is compared
        /// with every entry, and each match adds one EasyCurrentValue whose DeviceIndex is the
        /// description's position in the GetCurrentValue list.
        /// </summary>
        protected virtual bool UpdateSettingData(List<SaveTunningConfigData> newSaveTunningConfigDatas)
        {
            bool result = false;
            List<EasySetupDeviceDescription> deviceDescriptions = null;
            List<EasyCurrentValue> values = null;
            ulong newValue = 0L;
            if ((newSaveTunningConfigDatas.Count != 0) && ((this.m_easySetupManager != null) && this.m_easySetupManager.Supported))
            {
                try
                {
                    deviceDescriptions = new List<EasySetupDeviceDescription>();
                    values = new List<EasyCurrentValue>();
                    this.m_easySetupManager.GetCurrentValue(ref deviceDescriptions);
                    for (int i = 0; i < deviceDescriptions.Count; i++)
                    {
                        EasySetupDeviceDescription description = null;
                        description = deviceDescriptions[i];
                        // Reset for each description so a value from an earlier device cannot
                        // carry over.
                        newValue = 0L;
                        foreach (SaveTunningConfigData data in newSaveTunningConfigDatas)
                        {
                            if (data.ApplicationId == description.Attribute.cApplicationId)
                            {
                                // Reverses the read-side shift: an index-based value of 2 or more
                                // loses one per Auto or Normal option.
                                if (description.Attribute.bIndexBaseValue)
                                {
                                    newValue = data.CurrentValue;
                                    // Values 0 and 1 pass through unchanged. From 2 upward, one
                                    // step is removed for each Auto or Normal option present.
                                    // Example: 5 with both options becomes 3.
                                    if (newValue >= 2L)
                                    {
                                        if (description.Attribute.bAutoOption)
                                        {
                                            newValue -= 1L;
                                        }
                                        if (description.Attribute.bNormalOptionExistence)
                                        {
                                            newValue -= 1L;
                                        }
                                    }
                                    // For BCLK above 0x1f40 (checked after the option shift), the
                                    // first range's base is subtracted. For example, 8100 with
                                    // base 100 sends 8000.
                                    if (((data.ApplicationId == APPID_CPU_BCLK) && (newValue > 0x1f40L)) && (description.ValueRanges.Count > 0))
                                    {
                                        newValue -= description.ValueRanges[0].BaseValue;
                                    }
                                }
                                else
                                {
                                    // Values that are not index-based are sent exactly as given.
                                    newValue = data.CurrentValue;
                                }
                                EasyCurrentValue item = new EasyCurrentValue
                                {
                                    DeviceIndex = (ulong) i,
                                    CurrentValue = newValue
                                };
                                values.Add(item);
                            }
                        }
                    }
                    // SetCurrentValue is called once with every match, and only when at least one
                    // entry matched.
                    if (values.Count > 0)
                    {
                        this.m_easySetupManager.SetCurrentValue(values);
                    }
                    // Success means nothing threw; it does not mean a value was written.
                    result = true;
                }
                catch
                {
                    // Any exception, including one from a null description entry, is turned into
                    // false.
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Does not create the wrapper, so it reports false until some Get or Set call has created
        /// it, and after that reflects the wrapper's Supported flag.
        /// </summary>
        public bool IsSupported
        {
            get
            {
                if (this.m_easySetupManager == null)
                {
                    return false;
                }
                return this.m_easySetupManager.Supported;
            }
        }

        /// <summary>
        /// Hands out one shared table that is created on the first read. The public constructor can
        /// still create separate instances, each with its own wrapper.
        /// </summary>
        public static FastBootEasySetupTable Instance
        {
            get
            {
                return (m_instance ?? (m_instance = new FastBootEasySetupTable()));
            }
        }
    }
}
