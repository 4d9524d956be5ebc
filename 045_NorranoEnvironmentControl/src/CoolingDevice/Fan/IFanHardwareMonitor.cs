namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
    /// <summary>
    /// Application interface of fan hardware monitor.
    /// </summary>
    public interface IFanHardwareMonitor
    {
        /// <summary>
        /// Retrieve current CPU fan speed value.
        /// </summary>
        /// <param name="fanSpeed">Return Value.</param>
        void GetCpuFanSpeed(out float fanSpeed);

        /// <summary>
        /// Retrieve assign fan speed value.
        /// </summary>
        /// <param name="fanIndex">Specified fan index.</param>
        /// <param name="fanSpeed">Return Value.</param>
        void GetFanSpeed(int fanIndex, out float fanSpeed);

        /// <summary>
        /// Retrieve assign fan speed value.
        /// </summary>
        /// <param name="fanIndex">Specified fan index.</param>
        /// <param name="bSwitchFanIndex">Specified switch fan index.</param>
        /// <param name="fanSpeed">Return Value.</param>
        void GetFanSpeed(int fanIndex, bool bSwitchFanIndex, out float fanSpeed);

        /// <summary>
        /// Retrieve fan display name.
        /// </summary>
        /// <param name="fanIndex">Specified fan index.</param>
        /// <param name="displayName">Return the title of fan speed.</param>
        void GetDisplayName(int fanIndex, out string displayName);

        /// <summary>
        /// Retrieve fan control display name.
        /// </summary>
        /// <param name="fanCtrlIndex">Specified fan index.</param>
        /// <param name="displayName">Return the title of fan speed.</param>
        void GetFanControlDisplayName(int fanCtrlIndex, out string displayName);
    }
}
