using System;
using Microsoft.Win32;
using Norrano.WinRegistry;
namespace Norrano.VeldeNo.AutoTuning
{
    /// <summary>
    /// Keeps the auto-tuning state as a DWORD in the VeldeNo registry key. Every registry error is
    /// swallowed.
    /// </summary>
    public class RegAutoTuningStatus
    {
        /// <summary>
        /// Registry Key
        /// </summary>
        private const string REG_SUBKEY_VELDENO     = @"SOFTWARE\NORRANO\VeldeNo";

        /// <summary>
        /// AutoTuning Register Name
        /// </summary>
        private const string REG_AUTOTUNING_FLAG = "AUTOTUNING_STATUS";

        /// <summary>
        /// Get AutoTuning Status from registry key define in REG_SUBKEY_VELDENO.
        /// </summary>
        /// <returns>State for AutoTuning</returns>
        public AutoTuningStatus GetStatus()
        {
            RegistryKeyHandle keyManager = new RegistryKeyHandle();
            AutoTuningStatus result = AutoTuningStatus.None;
            UInt32 value = 0;

            try
            {
                keyManager.ReadDwordValue(RegistryHive.LocalMachine, REG_SUBKEY_VELDENO, REG_AUTOTUNING_FLAG, out value);
                // The raw DWORD is cast without a check, so values outside the enum pass through
                // unchanged.
                result = (AutoTuningStatus)value;
            }
            catch (Exception)
            {
            }
            return result;
        }
        /// <summary>
        /// Set AutoTuning Status to registry key define in REG_SUBKEY_VELDENO.
        /// </summary>
        /// <param name="newStatus">Update Status for AutoTuning</param>
        public void SetStatus(AutoTuningStatus newStatus)
        {
            RegistryKeyHandle keyManager = new RegistryKeyHandle();
            uint value = 0;

            try
            {
                value = (uint)newStatus;
                keyManager.WriteDwordValue(RegistryHive.LocalMachine, REG_SUBKEY_VELDENO, REG_AUTOTUNING_FLAG, value);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Clear AutoTuning Status
        /// </summary>
        public void ClearStatus()
        {
            // Writes 0 instead of deleting the value, so GetStatus afterwards returns whatever
            // AutoTuningStatus member has the value 0.
            RegistryKeyHandle keyManager = new RegistryKeyHandle();
            uint value = 0;

            try
            {
                keyManager.WriteDwordValue(RegistryHive.LocalMachine, REG_SUBKEY_VELDENO, REG_AUTOTUNING_FLAG, value);
            }
            catch (Exception)
            {
            }
        }
    }
}
