using System.Collections.Generic;

namespace Norrano.VeldeNo.Common.Overclock
{
    /// <summary>
    /// Remoting contract of the advanced overclock control (ipc://NorranoEngine/VeldeNo/OverclockAdvanced):
    /// the members the engine's server object and the client module (043 OverclockAdvancedControlModule)
    /// share, and the Changed event.
    /// </summary>
    public interface IOverclockAdvancedControlWrapper : IOverclockAdvancedControlEventHandler
    {
        bool IsSupported
        {
            get;
        }

        bool IsIccReadOnly
        {
            get;
        }

        /// <summary>
        /// Reads the processor's settings again.
        /// </summary>
        void Refresh();

        void GetData(OverClockControlTypes controlType, ref List<TuningConfigData> pTunningConfigDatas);

        void SetData(OverClockControlTypes controlType, ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem);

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

    /// <summary>
    /// The advanced control's writes of one mixed list, and of the lists with the uncore group
    /// (040 OverclockAdvancedControl).
    /// </summary>
    public interface IOverclockAdvancedControlEx
    {
        void SetData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem);

        void SetData(ref List<SaveTunningConfigData> pVoltageConfigDatas,
                        ref List<SaveTunningConfigData> pCoreConfigDatas,
                        ref List<SaveTunningConfigData> pFrequencyConfigDatas,
                        ref List<SaveTunningConfigData> pGraphicConfigDatas,
                        ref List<SaveTunningConfigData> pPowerConfigDatas,
                        ref List<SaveTunningConfigData> pUncoreConfigDatas,
                        out bool bRebootSystem);
    }

    /// <summary>
    /// Remoting contract of the Ex writes, served by the same object as IOverclockAdvancedControlWrapper.
    /// </summary>
    public interface IOverclockAdvancedControlWrapperEx : IOverclockAdvancedControlEx
    {
    }
}
