#region Using Defintion

using System;
using System.Management;

#endregion

namespace Norrano.EnvironmentControl.Common.Mainboard
{
    /// <summary>
    /// Different types of system information.
    /// </summary>
    public enum SystemInformationTypes
    {
        /// <summary>
        /// Information of the system clock.
        /// </summary>
        Clock = 0,
        /// <summary>
        /// Information of the system processor.
        /// </summary>
        Processor,
        /// <summary>
        /// Information of the system motherboard.
        /// </summary>
        Motherboard,
        /// <summary>
        /// Information of the system memory.
        /// </summary>
        Memory
    }//End of enum SystemInformationTypes

    /// <summary>
    /// Interface of PC's information manager
    /// </summary>
    public interface ISystemInfoControl
    {
        /// <summary>
        /// The ref parameters let the implementation fill an object the caller already owns, so the
        /// caller must pass an instance and not null.
        /// </summary>
        void GetProcessorInfo(ref ProcessorInfo pProcessorInfo);
        void GetCurrentProcessorFrequency(out string pCpuFrequency, out string pBclkFrequency, out string pMultipilier);
        void GetCurrentProcessorFrequency(out string pCpuFrequency, out string pBclkFrequency, out string pMultipilier, out string pMemoryFrequency);
        void GetCurrentProcessorRatio(out uint pCpuRatio);
        void GetMemoryInfos(ref MemoryInfoCollection pMemoryInfos);
        // [EC7.0] U3 tool can't get memory correctly and the speed became 0, 
        // so use command line to get memory information.
        // While bCommandLine = False, using WMI.
        // While bCommandLine = True, using command line tool.
        void GetMemoryInfos(bool bCommandLine, ref MemoryInfoCollection pMemoryInfos);
        void GetMotherboardInfo(ref MotherboardInfo pMotherboardInfo);
        bool IsFrequencyTextZero(string frequencyText);
        void GetMemoryRatio(ref float pMemoryRatio);
        void GetIntegratedGraphicsInfo(ref IntegratedGraphicsInfo pIntegratedGraphicsInfo);
        void GetIntegratedGraphicsBiosVersion(out string pVideoBiosVersion);
        void GetCurrentIntegratedGraphicsFrequency(out string pGraphicsFrequency);
    }// End of interface ISystemInfoControl
    #region [MB007]
    /// <summary>
    /// Values are explicit, so stored or transmitted numbers keep their meaning if members are
    /// reordered.
    /// </summary>
    public enum HardwareFunctions
    {
        None = 0,
        DecibelMeter = 1,
    }
    #endregion [MB007]
}
