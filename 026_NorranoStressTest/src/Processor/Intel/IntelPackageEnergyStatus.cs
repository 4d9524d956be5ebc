/*
 * Turns the package energy counter into average power in watts. The constructor records a
 * baseline: the counter value as a uint, the time and the joules-per-count unit. Each Read divides
 * the energy used since the previous sample by the elapsed seconds, then moves the baseline
 * forward. Because the subtraction is done on uint values, a counter roll-over between two reads
 * still gives the right delta in an unchecked context. A unit of zero marks the unit read as
 * failed, and Read then reports zero.
 */
using Norrano.NativeFunctions;
using Norrano.Win32.YCC;
using System;

namespace Norrano.StressTest.Processor.Intel
{
    internal class IntelPackageEnergyStatus
    {
        private const uint MSR_PACKAGE_POWER_SKU_UNIT = 0x606;
        private const uint MSR_PACKAGE_ENERGY_STATUS = 0x611;

        /// <summary>
        /// The counter read and its conversion run outside any try block, so a failure here
        /// propagates to the caller. Only the unit lookup handles its own errors.
        /// </summary>
        public IntelPackageEnergyStatus()
        {
            UInt64 ProcCoreVolt = 0UL;
            uint rawData = 0U;
            double powerMultiplier = 0.0D;

            this.TrackingTime = DateTime.Now;
            NativeYccV2Methods.ReadMSR(MSR_PACKAGE_ENERGY_STATUS, out ProcCoreVolt);
            rawData = Convert.ToUInt32(ProcCoreVolt);
            this.EnergyValue = rawData;
            this.RetrievePowerUnitMultiplier(out powerMultiplier);
            this.EnergyUnitMultiplier = powerMultiplier;
        }

        public DateTime TrackingTime
        {
            get;
            protected set;
        }

        public UInt32 EnergyValue
        {
            get;
            protected set;
        }

        public double EnergyUnitMultiplier
        {
            get;
            protected set;
        }

        public void Read(out double pNewPowerConsumed)
        {
            DateTime CurrentTrackingTime = DateTime.Now;
            double PassedTS = 0.0D;
            UInt64 processorRawData = 0U;
            UInt32 EnergyTmpValue = 0U;
            double currentPowerMultiplier = 0.0D;

            pNewPowerConsumed = 0.0D;

            // Zero is what RetrievePowerUnitMultiplier stores when its read failed, so no
            // meaningful power can be derived.
            if (this.EnergyUnitMultiplier == 0.0D)
                return;

            currentPowerMultiplier = this.EnergyUnitMultiplier;

            try
            {
                PassedTS = CurrentTrackingTime.Subtract(this.TrackingTime).TotalSeconds;
                NativeYccV2Methods.ReadMSR(MSR_PACKAGE_ENERGY_STATUS, out processorRawData);
                EnergyTmpValue = Convert.ToUInt32(processorRawData);
                // With a unit of 1/16384 J, a rise of 163840 counts over 2 s gives 10 J / 2 s = 5
                // W. After a wrap, a previous value of 4294967290 and a new value of 6 still give
                // a delta of 12.
                pNewPowerConsumed = currentPowerMultiplier * (EnergyTmpValue - EnergyValue) / PassedTS;
                // The baseline advances only after a successful read, so after a failed read the
                // next interval is measured from the last good sample.
                this.TrackingTime = CurrentTrackingTime;
                this.EnergyValue = EnergyTmpValue;
            }
            catch
            {
                pNewPowerConsumed = 0.0D;
            }
        }

        /// <summary>
        ///  Bits 12:8 indicate the unit of energy consumption in Joules for RAPL
        ///  counters. Default value is 0EH
        /// </summary>
        /// <param name="pPowerUnit"></param>
        private void RetrievePowerUnitMultiplier(out double pPowerUnit)
        {
            UInt64 processorRawData = 0UL;
            double powerUnit = 0.0D;

            pPowerUnit = 0.0D;
            try
            {
                // The field starting at bit 8 gives an exponent n, and one count equals 1/2^n
                // joules; n = 14 gives 1/16384 J.
                MsrModule.ReadMSR(MSR_PACKAGE_POWER_SKU_UNIT, out processorRawData, 0);
                // raw forat
                powerUnit = 1.0D / (1 << (int)((processorRawData >> 8) & 0x1ff));
            }
            catch
            {
                // A failed read yields a unit of zero, which Read treats as unsupported.
                powerUnit = 0.0D;
            }

            pPowerUnit = powerUnit;
        }
    }
}
