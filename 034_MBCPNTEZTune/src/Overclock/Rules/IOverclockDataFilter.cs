/*
 * Declares the contract for a filter tied to a CPU vendor that decides whether memory, frequency,
 * or power and voltage data should be ignored; each check takes live tuning data, and memory and
 * frequency also have a form for saved profile data.
 */
using Norrano.Processor;
using Norrano.VeldeNo.Common;

namespace MB.CPNT.EZTune.Overclock.Rules
{
    internal interface IOverclockDataFilter
    {
        ProcessorVendors CPUVendor { get; }

        bool IsIgnoreMemoryData(TuningConfigData targetData);

        bool IsIgnoreMemoryData4File(OverclockProfileData targetData);

        /// <summary>
        /// 沒有限制為Performance則該資料不能顯示
        /// </summary>
        /// <param name="targetData"></param>
        /// <returns></returns>
        bool IsIgnoreFrequencyData(TuningConfigData targetData);

        /// <summary>
        /// 沒有限制為Performance則該資料不能顯示
        /// </summary>
        /// <param name="targetData"></param>
        /// <returns></returns>
        bool IsIgnoreFrequencyData4File(OverclockProfileData targetData);

        bool IsIgnorePowerAndVoltageData(TuningConfigData targetData);
    }
}
