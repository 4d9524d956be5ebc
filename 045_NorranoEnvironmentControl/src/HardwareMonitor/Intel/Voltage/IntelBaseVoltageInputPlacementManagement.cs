/*
 * Base behaviour for turning raw voltage-input readings from one or two super I/O chips into
 * voltages. The constructor marks the object unsupported with every input count at 0, so the
 * public methods produce no output until those inherited properties are set. The list-level
 * ToVoltageGain chooses a path by comparing the source count with the total and per-chip counts.
 * For two chips it splits the source with the inherited ExtractData and converts each part with
 * the chip-specific overload. In this class that overload only validates and clears, while a
 * separate protected method scales first-chip readings by fixed per-channel factors.
 */
using System;
using System.Collections.Generic;

using Norrano.Processor.Intel;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.VoltageInputs;

namespace Norrano.EnvironmentControl.HardwareMonitor.Intel.Voltage
{
    internal class IntelBaseVoltageInputPlacementManagement : VoltageInputPlacementManagementBase
    {
        #region Property
        public IntelCodeNames ProcessorCodeName { get; set; }
        public MotherboardGroupIdentification HealthNumber { get; protected set; }
        #endregion

        #region Publi Method
        public IntelBaseVoltageInputPlacementManagement()
        {
            this.IsSupported = false;
            this.GroupNumber = 0;
            this.ProcessorCodeName = IntelCodeNames.Unknown;
            this.HealthNumber = MotherboardGroupIdentification.DEFAULT;
            this.IsSecondSuperIOExist = false;
            this.VoltageInputCount = 0;
            this.FirstSuperIOVoltageInputCount = 0;
            this.SecondSuperIOVoltageInputCount = 0;
        }

        /// <summary>
        /// This only clears the list and checks support; no placements are added here.
        /// </summary>
        public override void Get(ref List<VoltageInputPlacement> pTargetTemperatureInputPlacements)
        {
            if (null == pTargetTemperatureInputPlacements) return;
            if (pTargetTemperatureInputPlacements.Count > 0) pTargetTemperatureInputPlacements.Clear();

            if (false == this.IsSupported) return;
        }

        /// <summary>
        /// sourceValues must not be null, because its Count is read without a check.
        /// destinationValues is cleared before any test can fail, so an early false leaves it
        /// empty.
        /// </summary>
        public override bool ToVoltageGain(List<float> sourceValues, ref List<float> destinationValues)
        {
            bool hr = false;

            List<float> OK_TemperatureValues = null;
            List<float> VoltageGains = null;

            if (null == destinationValues)
                return hr;

            if (destinationValues.Count > 0)
                destinationValues.Clear();

            if (sourceValues.Count <= 0)
                return hr;

            if (false == this.IsSupported)
                return hr;

            // Translate all sources
            if ((this.VoltageInputCount == sourceValues.Count) &&
                (this.FirstSuperIOVoltageInputCount > 0) &&
                (this.SecondSuperIOVoltageInputCount > 0))
            {
                // The split path needs the source count to equal the total and both chips to have
                // inputs. For example, with 6 first-chip and 4 second-chip inputs out of 10, a
                // list of 10 takes this path, 6 takes the first-chip branch and 4 takes the
                // second-chip branch. If both per-chip counts equal the source count, the
                // first-chip branch wins.
                hr = this.ExtractData(true, sourceValues, ref OK_TemperatureValues);
                if (false == hr) return hr;

                hr = this.ToVoltageGain(true, OK_TemperatureValues, ref VoltageGains);
                if (false == hr) return hr;

                // First-chip results are appended before second-chip results, so the destination
                // order follows chip order.
                for (int index = 0; index < VoltageGains.Count; index++)
                {
                    float temperatureValue = 0;

                    temperatureValue = VoltageGains[index];
                    destinationValues.Add(temperatureValue);
                }

                // If the second chip fails from here on, the method returns false with the first
                // chip's values still in destinationValues.
                hr = this.ExtractData(false, sourceValues, ref OK_TemperatureValues);
                if (false == hr) return hr;

                hr = this.ToVoltageGain(false, OK_TemperatureValues, ref VoltageGains);
                if (false == hr) return hr;
                for (int index = 0; index < VoltageGains.Count; index++)
                {
                    float temperatureValue = 0;

                    temperatureValue = VoltageGains[index];
                    destinationValues.Add(temperatureValue);
                }
            }
            else if ((this.FirstSuperIOVoltageInputCount > 0) &&
                (sourceValues.Count == this.FirstSuperIOVoltageInputCount))
            {
                // A source list that matches a single chip's count is converted straight into
                // destinationValues by the chip-specific overload.
                hr = ToVoltageGain(true, sourceValues, ref destinationValues);
            }
            else if ((this.SecondSuperIOVoltageInputCount > 0) &&
                (sourceValues.Count == this.SecondSuperIOVoltageInputCount))
            {
                hr = ToVoltageGain(false, sourceValues, ref destinationValues);
            }

            return hr;
        }


        /// <summary>
        /// In this class it clears the destination and checks the inputs, then returns false on
        /// every path, including when the object is supported.
        /// </summary>
        public override bool ToVoltageGain(bool bFirstSuperIO, List<float> sourceValues, ref List<float> destinationValues)
        {
            bool hr = false;

            if (null == destinationValues)
                return hr;

            if (destinationValues.Count > 0)
                destinationValues.Clear();

            if (sourceValues.Count <= 0)
                return hr;

            if (false == this.IsSupported)
                return hr;

            return hr;
        }

        /// <summary>
        /// Converts first-chip readings one-to-one by index, so the output always has as many
        /// entries as the source and positions stay aligned. sourceValues must not be null.
        /// </summary>
        protected virtual bool ToVoltageGain4FirstSuperIO(List<float> sourceValues, ref List<float> destinationValues)
        {
            bool hr = false;

            float BIOS_R1_ohm = 1.649f;
            float BIOS_R2_ohm = 6.0f;
            float BIOS_R3_ohm = 2.5f;
            float VIN = 0.0f;
            float VCC = 0.0f;
            float VOUT = 0.0f;
            int start = 0;

            if (null == destinationValues)
                return hr;

            if (destinationValues.Count > 0)
                destinationValues.Clear();

            if (sourceValues.Count <= 0)
                return hr;

            // start holds the number of entries to convert, not a starting index.
            start = sourceValues.Count;

            try
            {
                for (int index = 0; index < start; index++)
                {
                    VOUT = 0;
                    VCC = 0;

                    VIN = sourceValues[index];

                    // Zero or negative readings produce 0 instead of a scaled value.
                    if (VIN > 0)
                    {
                        // Worked numbers: 1.1 at index 1 gives 1.1 × 1.649 = 1.8139, 2.0 at index
                        // 2 gives 12.0, and 1.32 at index 3 gives 3.3. Index 0 and any index above
                        // 3 pass through unchanged.
                        switch (index)
                        {
                            // 1.8V VCC
                            case 1: VCC = VIN * BIOS_R1_ohm; break;

                            // 12.0V VCC
                            case 2: VCC = VIN * BIOS_R2_ohm; break;

                            // 3.3V VCC
                            case 3: VCC = VIN * BIOS_R3_ohm; break;
                            default: VCC = VIN; break;
                        }
                        // The product is rounded to five decimal places with midpoints away from
                        // zero, then narrowed from double back to float.
                        if (VCC > 0)
                            VOUT = Convert.ToSingle(Math.Round(VCC, 5, MidpointRounding.AwayFromZero));
                    }

                    destinationValues.Add(VOUT);
                }

                hr = true;
            }
            catch
            {
                // A failure reports false but keeps whatever values were already added to
                // destinationValues.
                hr = false;
            }

            return hr;
        }
        #endregion
    }
}
