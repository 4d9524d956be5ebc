/*
 * Declares the contract that each concrete overclock regulator implements: three AnalyzeConfig
 * overloads taking four, five or six lists of saved tuning entries. Callers always supply voltage,
 * core, frequency and graphics lists, optionally followed by power and uncore lists.
 * Implementations may edit entries in place or throw to reject a configuration.
 */
using System.Collections.Generic;
using Norrano.VeldeNo.Common;

namespace Norrano.VeldeNo.Overclock.Verification
{
    internal abstract class OverclockRegulatorBase
    {
        /// <summary>
        /// Because the lists are passed by ref, an implementation could replace a caller's list
        /// object, not only edit its entries.
        /// </summary>
        public abstract void AnalyzeConfig(ref List<SaveTunningConfigData> pVoltageConfigDatas,
                                            ref List<SaveTunningConfigData> pCoreConfigDatas,
                                            ref List<SaveTunningConfigData> pFrequencyConfigDatas,
                                            ref List<SaveTunningConfigData> pGraphicConfigDatas);


        public abstract void AnalyzeConfig(ref List<SaveTunningConfigData> pVoltageConfigDatas,
                                            ref List<SaveTunningConfigData> pCoreConfigDatas,
                                            ref List<SaveTunningConfigData> pFrequencyConfigDatas,
                                            ref List<SaveTunningConfigData> pGraphicConfigDatas,
                                            ref List<SaveTunningConfigData> pPowerConfigDatas);


        public abstract void AnalyzeConfig(ref List<SaveTunningConfigData> pVoltageConfigDatas,
                                            ref List<SaveTunningConfigData> pCoreConfigDatas,
                                            ref List<SaveTunningConfigData> pFrequencyConfigDatas,
                                            ref List<SaveTunningConfigData> pGraphicConfigDatas,
                                            ref List<SaveTunningConfigData> pPowerConfigs,
                                            ref List<SaveTunningConfigData> pUncoreConfigDatas);
    }
}
