using Norrano.Win32.YCC;
using System;

namespace Norrano.HardwareMonitor.Hardware.Processor
{
    /// <summary>
    /// Define the static class for the hardware monitor of CPU temperature.
    /// </summary>
    public static class IntelCPUHardwareMonitor
    {
        /// <summary>
        /// Processor Thermal Status Register
        /// </summary>
        /// <value>
        /// 412
        /// </value>
        private const UInt32 MSR_IA32_THERM_STATUS = 0x19c; // 412

        /// <summary>
        /// Thermal Monitor Control
        /// </summary>
        /// <value>
        /// 418
        /// </value>
        private const UInt32 MSR_IA32_TEMPERATURE_TARGET = 0x1a2; // 418

        /// <summary>
        /// Package Thermal Status Register
        /// </summary>
        /// <value>
        /// 433
        /// </value>
        private const UInt32 MSR_IA32_PACKAGE_THERM_STATUS = 0x1b1; // 433

        /// <summary>
        /// RAPL Power Unit Register for Microarchitectures
        /// </summary>
        /// <value>
        /// 1542
        /// </value>
        private const UInt32 MSR_PACKAGE_POWER_SKU_UNIT = 0x606; // 1542

        /// <summary>
        /// IA32_PERF_STATUS Register for Microarchitectures
        /// </summary>
        /// <value>
        /// 408
        /// </value>
        /// <remarks>
        /// A read-only register.
        /// </remarks>
        private const UInt32 MSR_IA32_PERF_STS = 0x198; // 408

        /// <summary>
        /// Get the package temperature.
        /// </summary>
        /// <param name="pPackageTemperature">
        /// A reference variable for buffering the critical data.
        /// </param>
        /// <returns>
        /// None.
        /// </returns>
        /// <remarks>
        /// The raw reading is not the real temperature value.
        /// It is translated to the real value with the TCC activation temperature.
        /// </remarks>
        public static void GetPackageTemperature(out float pPackageTemperature)
        {
            // The returned temperature stays 0 when any step throws.
            UInt64 uiMsrPackageStatus = 0;
            float fTccActivationTemperature = 0.0f;
            float fTempReading = 0.0f;

            // Reset the critical data.
            pPackageTemperature = 0.0f;

            try
            {
                // Retrieve the TCC activation temperature
                RetriveTccActivationTemperatureFromMSR(out fTccActivationTemperature);

                // Retrieve the package temperature status.
                NativeYccMethodWrapper.ReadMSR(
                    MSR_IA32_PACKAGE_THERM_STATUS,
                    out uiMsrPackageStatus);

                // The package register has no reading-valid flag (bit 31 is reserved), unlike
                // IA32_THERM_STATUS, so its readout is taken as it is.
                // Retrieve the temperature value (value=°C + sign).
                fTempReading = (uiMsrPackageStatus & 0x7F0000) >> 16;

                // Convert the temperature to °C
                // Operating = TCC activation temperature - Package Temp reading.
                pPackageTemperature = fTccActivationTemperature - fTempReading;
            }
            catch
            {
                // Any exception from the MSR reads leaves the result at 0 rather than propagating,
                // so 0 means both "unknown" and "failed".
                pPackageTemperature = 0.0f;
                return;
            }
        }

        /// <summary>
        /// Retrieve the TCC activation temperature
        /// </summary>
        /// <param name="pTccActivationTemperature">
        /// A reference variable for buffering the critical data.
        /// </param>
        /// <returns>
        /// None.
        /// </returns>
        private static void RetriveTccActivationTemperatureFromMSR(
            out float pTccActivationTemperature)
        {
            UInt64 uiMsrPackageStatus = 0;
            float fTccActivationTemperature = 0.0f;

            // Reset the critital data.
            pTccActivationTemperature = 0.0f;

            // A failure in this read throws to the caller's catch, which then reports 0.
            NativeYccMethodWrapper.ReadMSR(
                MSR_IA32_TEMPERATURE_TARGET,
                out uiMsrPackageStatus);

            // Retrieve the TCC activation temperature (value=°C + sign).
            fTccActivationTemperature = ((uiMsrPackageStatus >> 16) & 0xFF);

            pTccActivationTemperature = fTccActivationTemperature;
        }
    }
}
