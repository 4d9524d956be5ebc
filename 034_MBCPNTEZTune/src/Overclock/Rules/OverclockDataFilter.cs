using System;
using System.Collections.Generic;
using System.Linq;
using Norrano.IC.Engine.Overclock;
using Norrano.VeldeNo.Common;
using Norrano.Processor;

namespace MB.CPNT.EZTune.Overclock.Rules
{
    /// <summary>
    /// Dynamical overclock data parser.
    /// <remarks> Only the application ID of interest will be parsed, and others data will be ignored.
    /// </remarks>
    /// </summary>
    internal class OverclockDataFilter
    {
        /// <summary>
        /// For CPU Ratio
        /// </summary>
        public const int VAL_APPID_OC_FREQUENCY_BCLK = 1;

        /// <summary>
        /// For DRAM Freq
        /// </summary>
        public const int VAL_APPID_OC_FREQUENCY_DDR_RATIO = 9;

        /// <summary>
        /// For DRAM Freq
        /// </summary>
        public const int VAL_APPID_OC_FREQUENCY_DDR_XMP = 10;

        /// <summary>
        /// For DRAM Voltage
        /// </summary>
        public const int VAL_APPID_OC_VOLTAGE_DDR4_F = 0x000f;


        /// <summary>
        /// For DRAM Voltage
        /// </summary>
        public const int VAL_APPID_OC_VOLTAGE_DDR4_10 = 0x0010;

        /// <summary>
        /// For DRAM Voltage
        /// </summary>
        public const int VAL_APPID_OC_VOLTAGE_DDR4_18 = 0x0018;

        /// <summary>
        /// Memory RT Frequency Mode
        /// </summary>
        public const int VAL_APPID_OC_MEMORY_DDR5_RT_FREQUENCY_MODE = 0x00a0;

        /// <summary>
        /// CPU Cache Ratio
        /// </summary>
        public const int VAL_APPID_OC_UNCORE_RATIO = 0x4000;

        /// <summary>
        /// Create static instance of the <c>OverclockDataFilter</c> class
        /// </summary>
        private static OverclockDataFilter m_instance = null;

        /// <summary>
        /// With Rules at None the Intel filters ignore every CPURATIO entry, so CPU ratio data is
        /// dropped until Rules is assigned.
        /// </summary>
        public OverclockDataFilter()
        {
            Rules = OverclockDataFilterRules.None;
        }

        /// <summary>
        /// Created on first access. The constructor is public as well, so other instances with
        /// their own Rules can exist beside this one.
        /// </summary>
        public static OverclockDataFilter Instance
        {
            get
            {
                if (m_instance == null) m_instance = new OverclockDataFilter();

                return m_instance;
            }
        }

        /// <summary>
        /// Parse the rule from the setting data configure.
        ///
        /// <remarks> The value of overclock data filter rule is base on setting data of processor's setting data. </remarks>.
        /// </summary>
        /// <param name="targetConfigs">The processor's setting data configures</param>
        static public OverclockDataFilterRules ParseRule(List<TuningConfigData> targetConfigs)
        {
            // The result is returned, not stored in Rules. Intel rules come from the CPU ratio
            // entries, AMD always gets General, and any other vendor gets None.
            var filterRule = OverclockDataFilterRules.None;

            ProcessorVendors ProcVendors = 0;
            uint Family;
            ProcessorInterpretor.GetManuature(out ProcVendors, out Family);
            if (ProcVendors == ProcessorVendors.Intel)
                filterRule = Intel.IntelOverclockDataFilter.ParseRule(targetConfigs);
            else if(ProcVendors == ProcessorVendors.AMD)
                filterRule = OverclockDataFilterRules.General;

            return filterRule;
        }

        /// <summary>
        /// The rules of the overclock data filter instance.
        /// </summary>
        public OverclockDataFilterRules Rules { get; set; }

        /// <summary>
        /// To indicate the specified setting data is target or not
        /// </summary>
        /// <param name="targetData">The data</param>
        /// <returns>true: the specified setting data is ignored. false: otherwise.</returns>
        public bool IsIgnoreMemoryData(TuningConfigData targetData)
        {
            // Null data is ignored. Entries of a type not listed in the switch are kept.
            bool isIgnore = true;

            if (targetData == null) return isIgnore;

            isIgnore = false;

            switch (targetData.Type)
            {
                case TuningConfigDataType.OC_Memory:
                    // Within OC_Memory only the DDR5 RT frequency mode entry (0x00a0) is dropped.
                    if (targetData.ApplicationId == VAL_APPID_OC_MEMORY_DDR5_RT_FREQUENCY_MODE)
                        isIgnore = true;
                    break;

                case TuningConfigDataType.OC_Frequency:
                    {
                        // Within OC_FREQUENCY only the DDR ratio (9) and XMP (10) entries are
                        // kept.
                        switch (targetData.ApplicationId)
                        {
                            case VAL_APPID_OC_FREQUENCY_DDR_RATIO:
                            case VAL_APPID_OC_FREQUENCY_DDR_XMP:
                                isIgnore = false;
                                break;
                            default:
                                isIgnore = true;
                                break;
                        }
                    }
                    break;

                case TuningConfigDataType.OC_Voltage:
                    {
                        // Within OC_Voltage only the DDR4 ids 0x000f, 0x0010 and 0x0018 are kept.
                        switch (targetData.ApplicationId)
                        {
                            case VAL_APPID_OC_VOLTAGE_DDR4_F:
                            case VAL_APPID_OC_VOLTAGE_DDR4_10:
                            case VAL_APPID_OC_VOLTAGE_DDR4_18:
                                isIgnore = false;
                                break;
                            default:
                                isIgnore = true;
                                break;
                        }
                    }
                    break;
            }

            return isIgnore;
        }

        /// <summary>
        /// To indicate the specified setting data is target or not
        /// </summary>
        /// <param name="targetData">The data</param>
        /// <returns>true: the specified setting data is ignored. false: otherwise.</returns>
        public bool IsIgnoreMemoryData4File(OverclockProfileData targetData)
        {
            // Null data is ignored, and types not listed are kept. OC_Memory, OC_Frequency and
            // OC_Voltage follow the same rules as IsIgnoreMemoryData.
            bool isIgnore = true;

            if (targetData == null) return isIgnore;

            isIgnore = false;

            switch (targetData.Type)
            {
                case TuningConfigDataType.OC_Memory:
                    if (targetData.ApplicationId == VAL_APPID_OC_MEMORY_DDR5_RT_FREQUENCY_MODE)
                        isIgnore = true;
                    break;

                case TuningConfigDataType.OC_Frequency:
                    {
                        switch (targetData.ApplicationId)
                        {
                            case VAL_APPID_OC_FREQUENCY_DDR_RATIO:
                            case VAL_APPID_OC_FREQUENCY_DDR_XMP:
                                isIgnore = false;
                                break;
                            default:
                                isIgnore = true;
                                break;
                        }
                    }
                    break;

                case TuningConfigDataType.OC_Voltage:
                    {
                        switch (targetData.ApplicationId)
                        {
                            case VAL_APPID_OC_VOLTAGE_DDR4_F:
                            case VAL_APPID_OC_VOLTAGE_DDR4_10:
                            case VAL_APPID_OC_VOLTAGE_DDR4_18:
                                isIgnore = false;
                                break;
                            default:
                                isIgnore = true;
                                break;
                        }
                    }
                    break;
            }

            return isIgnore;
        }

        /// <summary>
        /// To indicate the specified setting data is target or not
        /// </summary>
        /// <param name="targetData">The data</param>
        /// <returns>true: the specified setting data is ignored. false: otherwise.</returns>
        public bool IsIgnoreFrequencyData(TuningConfigData targetData, bool bNoMemoryData = false)
        {
            // Null data is ignored; types not listed in the switch are kept.
            bool isIgnore = true;
            ProcessorVendors procVendors = 0;
            uint family = 0;

            if (targetData == null) return isIgnore;

            isIgnore = false;

            switch (targetData.Type)
            {
                case TuningConfigDataType.OC_Frequency:
                    int ApplicationId = targetData.ApplicationId;
                    if (!bNoMemoryData)
                    {
                        if ((ApplicationId == VAL_APPID_OC_FREQUENCY_DDR_RATIO) || (ApplicationId == VAL_APPID_OC_FREQUENCY_DDR_XMP))
                            isIgnore = false;
                    }
                    else
                    {
                        // With bNoMemoryData set, BCLK (id 1) is the only OC_FREQUENCY entry kept,
                        // so DDR ratio and XMP are dropped.
                        if ((ApplicationId == VAL_APPID_OC_FREQUENCY_BCLK))
                            isIgnore = false;
                        else
                            isIgnore = true;
                    }
                    break;

                case TuningConfigDataType.OC_Uncore:
                case TuningConfigDataType.OC_Cores:
                    // The vendor is queried for every CPU ratio or cache entry. The Intel check
                    // depends on Rules; for a vendor that is neither Intel nor AMD the entry is
                    // kept.
                    ProcessorInterpretor.GetManuature(out procVendors, out family);
                    if (procVendors == ProcessorVendors.Intel)
                        isIgnore = Intel.IntelOverclockDataFilter.IsIgnoreFrequencyData(targetData, bNoMemoryData, Rules);
                    else if(procVendors == ProcessorVendors.AMD)
                        isIgnore = AMD.AmdOverclockDataFilter.IsIgnoreFrequencyData(targetData, bNoMemoryData);
                    break;
            }

            return isIgnore;
        }

        /// <summary>
        /// To indicate the specified setting data is target or not
        /// </summary>
        /// <param name="targetData">The data</param>
        /// <returns>true: the specified setting data is ignored. false: otherwise.</returns>
        public bool IsIgnoreFrequencyData4File(OverclockProfileData targetData)
        {
            bool isIgnore = true;
            ProcessorVendors procVendors = 0;
            uint family = 0;

            if (targetData == null) return isIgnore;

            isIgnore = false;

            switch (targetData.Type)
            {
                case TuningConfigDataType.OC_Frequency:
                    // For profile file entries DDR ratio and XMP are dropped, while BCLK and other
                    // OC_FREQUENCY ids are kept.
                    if ((targetData.ApplicationId == VAL_APPID_OC_FREQUENCY_DDR_RATIO) || (targetData.ApplicationId == VAL_APPID_OC_FREQUENCY_DDR_XMP))
                        isIgnore = true;
                    else if (targetData.ApplicationId == VAL_APPID_OC_FREQUENCY_BCLK)
                        isIgnore = false;
                    break;

                case TuningConfigDataType.OC_Uncore:
                case TuningConfigDataType.OC_Cores:
                    ProcessorInterpretor.GetManuature(out procVendors, out family);
                    // The Intel check here still depends on Rules; any other vendor keeps the
                    // entry.
                    if (procVendors == ProcessorVendors.Intel)
                        isIgnore = Intel.IntelOverclockDataFilter.IsIgnoreFrequencyData4File(targetData, Rules);
                    else if(procVendors == ProcessorVendors.AMD)
                        isIgnore = AMD.AmdOverclockDataFilter.IsIgnoreFrequencyData4File(targetData);
                    break;
            }

            return isIgnore;
        }

        /// <summary>
        /// To indicate the specified setting data is target or not
        /// </summary>
        /// <param name="targetData">The data</param>
        /// <returns>true: the specified setting data is ignored. false: otherwise.</returns>
        public bool IsIgnoreFrequencyData4File(SaveTunningConfigData targetData)
        {
            bool isIgnore = true;
            ProcessorVendors procVendors = 0;
            uint family = 0;

            if (targetData == null) return isIgnore;

            isIgnore = false;

            switch (targetData.Type)
            {
                case TuningConfigDataType.OC_Frequency:
                    if ((targetData.ApplicationId == VAL_APPID_OC_FREQUENCY_DDR_RATIO) || (targetData.ApplicationId == VAL_APPID_OC_FREQUENCY_DDR_XMP))
                        isIgnore = true;
                    break;

                case TuningConfigDataType.OC_Uncore:
                case TuningConfigDataType.OC_Cores:
                    ProcessorInterpretor.GetManuature(out procVendors, out family);
                    // This Intel check takes no Rules, so the result does not depend on what
                    // ParseRule returned.
                    if (procVendors == ProcessorVendors.Intel)
                        isIgnore = Intel.IntelOverclockDataFilter.IsIgnoreFrequencyData4File(targetData);
                    else if (procVendors == ProcessorVendors.AMD)
                        isIgnore = AMD.AmdOverclockDataFilter.IsIgnoreFrequencyData4File(targetData);
                    break;
            }

            return isIgnore;
        }

        /// <summary>
        /// To indicate the specified setting data is target or not
        /// </summary>
        /// <param name="targetData">The data</param>
        /// <returns>true: the specified setting data is ignored. false: otherwise.</returns>
        public bool IsIgnorePowerAndVoltageData(TuningConfigData targetData)
        {
            bool isIgnore = true;
            ProcessorVendors procVendors = 0;
            uint family = 0;

            if (targetData == null) return isIgnore;

            // Unlike the frequency filters, data from a vendor that is neither Intel nor AMD stays
            // ignored here, because isIgnore keeps its initial true.
            ProcessorInterpretor.GetManuature(out procVendors, out family);
            if (procVendors == ProcessorVendors.Intel)
                isIgnore = Intel.IntelOverclockDataFilter.IsIgnorePowerAndVoltageData(targetData);
            else if (procVendors == ProcessorVendors.AMD)
                isIgnore = AMD.AmdOverclockDataFilter.IsIgnorePowerAndVoltageData(targetData);

            return isIgnore;
        }

        /// <summary>
        /// To indicate the specified setting data is target or not
        /// </summary>
        /// <param name="targetData">The data</param>
        /// <returns>true: the specified setting data is ignored. false: otherwise.</returns>
        public bool IsIgnorePowerAndVoltageData4File(OverclockProfileData targetData)
        {
            bool isIgnore = true;
            ProcessorVendors procVendors = 0;
            uint family = 0;

            if (targetData == null) return isIgnore;

            // The same vendor rule applies to profile file entries; an unknown vendor leaves the
            // entry ignored.
            ProcessorInterpretor.GetManuature(out procVendors, out family);
            if (procVendors == ProcessorVendors.Intel)
                isIgnore = Intel.IntelOverclockDataFilter.IsIgnorePowerAndVoltageData4File(targetData);
            else if (procVendors == ProcessorVendors.AMD)
                isIgnore = AMD.AmdOverclockDataFilter.IsIgnorePowerAndVoltageData4File(targetData);

            return isIgnore;
        }
    }
}
