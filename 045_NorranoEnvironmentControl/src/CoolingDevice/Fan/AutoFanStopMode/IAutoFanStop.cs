using System.Collections.Generic;


namespace Norrano.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode
{
    /// <summary>
    /// <para>The Master IF of the Auto Fan Stop mode.</para>
    /// </summary>
    internal interface IAutoFanStop
    {
        /// <summary>
        /// <para>To indicate the support of the Auto Fan Stop mode.</para>
        /// </summary>
        bool IsSupported { get; }

        /// <summary>
        /// <para>To get the Hardware Info.</para>
        /// </summary>
        Common.CoolingDevice.Fan.EnvironmentControllerInfo HardwareInfo { get; }

        /// <summary>
        /// <para>To read the current Auto Fan Stop mode.</para>
        /// </summary>
        /// <param name="pCurrentZeroRPMFanModeFanStopConfigs">The current Auto Fan Stop mode settings.</param>
        /// <returns>To indicate the excute result.</returns>
        bool Read(ref List<Common.CoolingDevice.Fan.AutoFanStopMode.AutoFanStopConfig> pCurrentZeroRPMFanModeFanStopConfigs);

        /// <summary>
        /// <para>To write the new Auto Fan Stop mode.</para>
        /// </summary>
        /// <param name="newZeroRPMFanModeFanStopConfigs">The new Auto Fan Stop mode settings.</param>
        /// <returns>To indicate the excute result.</returns>
        bool Write(List<Common.CoolingDevice.Fan.AutoFanStopMode.AutoFanStopConfig> newZeroRPMFanModeFanStopConfigs);

        /// <summary>
        /// <para>To read the current polling time of the Auto Fan Stop mode.</para>
        /// </summary>
        /// <param name="pCurrentPollingTime">The current polling time of the Auto Fan Stop mode.</param>
        /// <returns>To indicate the excute result.</returns>
        bool ReadPollingTime(out int pCurrentPollingTime);

        /// <summary>
        /// <para>To write the new polling time of the Auto Fan Stop mode.</para>
        /// </summary>
        /// <param name="newPollingTime">The new polling time of the Auto Fan Stop mode.</param>
        /// <returns>To indicate the excute result.</returns>
        bool WritePollingTime(int newPollingTime);
    }
}
