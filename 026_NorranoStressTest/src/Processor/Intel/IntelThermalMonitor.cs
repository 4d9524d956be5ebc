using Norrano.NativeFunctions;
using Norrano.Win32.YCC;
using System;
using System.Collections.Generic;

namespace Norrano.StressTest.Processor.Intel
{
    /// <summary>
    /// Intel monitor that reads topology, temperatures, voltage and power from model-specific
    /// registers.
    /// </summary>
    internal class IntelThermalMonitor : ProcessorThermalMonitor
    {
        // MSR
        private const uint MSR_CORE_THREAD_COUNT = 0x035;
        private const uint MSR_IA32_THERM_STATUS = 0x19C;
        private const uint MSR_IA32_TEMPERATURE_TARGET = 0x1A2;
        private const uint MSR_IA32_PACKAGE_THERM_STATUS = 0x1B1;
        private const uint MSR_PACKAGE_POWER_SKU_UNIT = 0x606;
        private const uint MSR_IA32_PERF_STS = 0x198;

        private IntelCoreVoltage m_coreVoltageReader;
        private IntelPackageEnergyStatus m_packageEnergyStatusReader;

        public IntelThermalMonitor()
                : base()
        {
            Int32 cCoreCount = 0, cThreadCount = 0;

            // If any register read fails, the whole monitor is marked unsupported and every getter
            // returns zeros.
            try
            {
                RetrieveCoreThreadCount(out cCoreCount, out cThreadCount);
                this.CoreCount = cCoreCount;
                this.ThreadCount = cThreadCount;
                m_coreVoltageReader = new IntelCoreVoltage();
                m_packageEnergyStatusReader = new IntelPackageEnergyStatus();
                this.IsSupported = true;
            }
            catch
            {
                this.IsSupported = false;
            }
        }

        public override void GetCoreTemperature(ref List<double> pCoreTemperatures)
        {
            UInt64 cThermalStatus = 0;
            List<double> cTccActivationTemperature = null;
            double cTmpDeltaTemperature = 0;

            if (pCoreTemperatures.Count > 0)
                pCoreTemperatures.Clear();

            if (!this.IsSupported)
                return;

            cTccActivationTemperature = new List<double>();
            RetriveTccActivationTemperatureFromMSR(ref cTccActivationTemperature);

            for (int i = 0; i < this.CoreCount; ++i)
            {
                //MSR (24, 1071, 236)    0x19C    412    IA32_THERM_STATUS
                MsrModule.ReadMSR(MSR_IA32_THERM_STATUS, out cThermalStatus, i);
                //Digital Readout, bit 22:16, RO
                //Log: Indicates if the digital readout is valid (1) or not (0). It only “hold valid
                //digital readout” when this bit = 1b.
                if ((cThermalStatus & 0x80000000) == 0)
                {
                    pCoreTemperatures.Add(0);
                }
                else
                {
                    //TCC Activation Temperature, bit 23:16, RW    8Fh
                    //??? When Ext = 1b, the TCC Activation Temperature can be
                    //programmed up to 90h on 4C/8T CPU below Rev. C0, and up to 96h on CPU
                    //Rev. C0 or above; When Ext = 0b, the TCC Activation Temperature can be
                    //programmed up to 96h on 4C/8T CPU below Rev. C0, and up to 9Ah on CPU
                    //Rev. C0 or above
                    //Note: 1) Runtime writing to this field while CPU in operation will cause
                    //unpredictable behavior. The BIOS must configure this field and then lock this
                    //MSR using the MSR_FEATURE_CONFIG register prior to CPU run-time. AND 2)
                    //This MSR will be reset to default when CPU is RESET. It will also be reset in S3.
                    var tccTemp = cTccActivationTemperature[i];
                    // Bits 22:16 hold the distance below the TCC activation temperature, so the
                    // temperature is target minus offset; for example, a target of 100 with an
                    // offset of 35 gives 65 °C.
                    cTmpDeltaTemperature = (cThermalStatus & 0x7F0000) >> 16;
                    var currentTemperature = tccTemp - cTmpDeltaTemperature;
                    pCoreTemperatures.Add(currentTemperature);
                }
            }
        }

        public override void GetPackageTemperature(out double pPackageTemperature)
        {
            UInt64 cThermalStatus = 0;
            double cTccActivationTemperature = 0;
            double cTmpDeltaTemperature = 0;

            pPackageTemperature = 0.0D;

            if (!this.IsSupported)
                return;

            // The package uses the target read from core 0 only.
            RetriveTccActivationTemperatureFromMSR(ref cTccActivationTemperature);

            MsrModule.ReadMSR(MSR_IA32_PACKAGE_THERM_STATUS, out cThermalStatus, 0);
            //Digital Readout, bit 22:16, RO
            //The package register has no reading-valid flag (bit 31 is reserved), unlike
            //IA32_THERM_STATUS, so its readout is taken as it is.

            //TCC Activation Temperature, bit 23:16, RW    8Fh
            //??? When Ext = 1b, the TCC Activation Temperature can be
            //programmed up to 90h on 4C/8T CPU below Rev. C0, and up to 96h on CPU
            //Rev. C0 or above; When Ext = 0b, the TCC Activation Temperature can be
            //programmed up to 96h on 4C/8T CPU below Rev. C0, and up to 9Ah on CPU
            //Rev. C0 or above
            //Note: 1) Runtime writing to this field while CPU in operation will cause
            //unpredictable behavior. The BIOS must configure this field and then lock this
            //MSR using the MSR_FEATURE_CONFIG register prior to CPU run-time. AND 2)
            //This MSR will be reset to default when CPU is RESET. It will also be reset in S3.
            cTmpDeltaTemperature = (cThermalStatus & 0x7F0000) >> 16;
            pPackageTemperature = cTccActivationTemperature - cTmpDeltaTemperature;
        }

        public override void GetVCoreVoltage(out double pCurrentVoltage)
        {
            pCurrentVoltage = 0.0D;

            if (!this.IsSupported)
                return;

            if (m_coreVoltageReader == null)
                return;

            m_coreVoltageReader.Read(out pCurrentVoltage);
        }

        public override void GetPackageEnergyConsumtion(out double pCurrentPackagePower)
        {
            pCurrentPackagePower = 0.0D;

            if (!this.IsSupported)
                return;

            if (m_packageEnergyStatusReader == null)
                return;

            m_packageEnergyStatusReader.Read(out pCurrentPackagePower);
        }

        /// <summary>
        /// TCC Activation Temperature
        /// Bits 23:16 of this RO field indicate the temperature offset in degrees Celsius from the
        /// maximum junction (Tj,max) temperature at which the TCC will be activated(Tcc max ).
        /// OR
        /// In factory, BIOS may write this temperature target offset value to bits 23:16 of
        /// MSR_TEMPERATURE_TARGET for Trcc, so as to speed up the boot process (for some
        /// platforms); otherwise, default TM1/TM2 temperature target offset value will be used
        /// by hardware when Trcc is not available.
        /// Note that per product version, the Trcc offset valid range and Trcc default value may be
        /// different, depending upon factory settings
        /// All product versions (integrated 4C/8T, 10C/20T, and 10C/16T CPUs) don???t support
        /// BIOS changing this temperature target offset.
        /// </summary>
        /// <param name="pTccActivationTemperatures"></param>
        protected void RetriveTccActivationTemperatureFromMSR(ref List<double> pTccActivationTemperatures)
        {
            if (pTccActivationTemperatures.Count > 0)
                pTccActivationTemperatures.Clear();

            // One target per core index, so the list lines up with the loop in GetCoreTemperature.
            for (int i = 0; i < this.CoreCount; ++i)
            {
                UInt64 cRegValue = 0;
                double cTccActivationTemperature = 0;

                MsrModule.ReadMSR(MSR_IA32_TEMPERATURE_TARGET, out cRegValue, i);

                // Bits 23:16 of IA32_TEMPERATURE_TARGET are taken as the activation temperature in
                // °C.
                cTccActivationTemperature = (cRegValue >> 16) & 0xFF;
                pTccActivationTemperatures.Add(cTccActivationTemperature);
            }
        }

        protected void RetriveTccActivationTemperatureFromMSR(ref double pTccActivationTemperature)
        {
            UInt64 cRegValue = 0;
            double cTccActivationTemperature = 0;

            MsrModule.ReadMSR(MSR_IA32_TEMPERATURE_TARGET, out cRegValue, 0);

            cTccActivationTemperature = (cRegValue >> 16) & 0xFF;
            pTccActivationTemperature = cTccActivationTemperature;
        }

        protected void RetrieveCoreThreadCount(out Int32 pCoreCount, out Int32 pThreadCount)
        {
            UInt64 cRegValue = 0;
            UInt64 cCoreCount = 0;
            UInt64 cThreadCount = 0;

            pCoreCount = 0;
            pThreadCount = 0;

            try
            {
                // Register 0x35 holds the thread count in bits 15:0 and the core count in bits
                // 31:16.
                NativeYccV2Methods.ReadMSR(MSR_CORE_THREAD_COUNT, out cRegValue);
                cThreadCount = (cRegValue & 0xFFFF);
                pThreadCount = Convert.ToInt32(cThreadCount);

                cCoreCount = (cRegValue & 0xFFFF0000);
                pCoreCount = (Int32)(cCoreCount >> 16);
            }
            catch
            {
                // The rethrow lets the constructor mark the monitor unsupported.
                throw;
            }
        }
    }
}
