/*
 * Declares the advanced overclocking contract: read-only capability flags, reading tuning data for
 * one control group, and writing saved data. Writes go either to one group or to four or five
 * groups in one call. Each write returns a bRebootSystem flag. OverClockControlTypes numbers the
 * groups that GetData and the single-group SetData take.
 */
using System;
using System.Collections.Generic;

namespace Norrano.VeldeNo.Common.Overclock
{
    public interface IOverclockAdvancedControl
    {
        bool IsIccReadOnly
        {
            get;
        }
        bool IsAutoQuickBoost
        {
            get;
        }
        bool IsPentiumK
        {
            get;
        }
        /// <summary>
        /// Fills the caller's list with the tuning data of the group named by controlType.
        /// </summary>
        void GetData(OverClockControlTypes controlType, ref List<TuningConfigData> pTunningConfigDatas);
        void SetData(OverClockControlTypes controlType, ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem);
       
        /// <summary>
        /// Writes voltage, core, frequency and graphic lists together, and the overload below adds
        /// a power list.
        /// </summary>
        void SetData(ref List<SaveTunningConfigData> pVoltageConfigDatas,
                        ref List<SaveTunningConfigData> pCoreConfigDatas,
                        ref List<SaveTunningConfigData> pFrequencyConfigDatas,
                        ref List<SaveTunningConfigData> pGraphicConfigDatas,
                        out bool bRebootSystem);

        void SetData(ref List<SaveTunningConfigData> pVoltageConfigDatas,
                        ref List<SaveTunningConfigData> pCoreConfigDatas,
                        ref List<SaveTunningConfigData> pFrequencyConfigDatas,
                        ref List<SaveTunningConfigData> pGraphicConfigDatas,
                        ref List<SaveTunningConfigData> pPowerConfigDatas,
                        out bool bRebootSystem);
    }
    public interface IOverclockAdvancedControlEventHandler
    {
        event EventHandler Changed;
    }
    /// <summary>
    /// Every member has an explicit number, so reordering the names does not change the values
    /// passed as controlType.
    /// </summary>
    public enum OverClockControlTypes
    {
        Memory = 0,
        Frequency = 1,
        Graphic = 2,
        Cores = 3,
        Voltage = 4,
        Power = 5,

        /// <summary>
        /// Every tuning group at once (050's OverclockAdvancedTweak probes support with it).
        /// </summary>
        All = 6,

        /// <summary>
        /// The default tuning group (050 reads it when the All probe returns nothing).
        /// </summary>
        Default = 7,

        /// <summary>
        /// UnCore through BCLK take 8 to 11, after All and Default.
        /// </summary>
        UnCore = 8,
        PerCoersRatio = 9,
        PerCoersVoltage = 10,
        BCLK = 11
    }
}
