/*
 * Provides the AMD baseline for mapping Super I/O voltage readings to inputs and converting raw
 * readings into volts. The constructor marks an instance unsupported, with zero input counts and
 * an invalid health number, so the list-only ToVoltageGain returns false until a subclass sets
 * IsSupported and the counts. That overload picks a path by comparing the reading count with
 * VoltageInputCount and the two per-chip counts, then sends each chip's readings through the
 * per-chip overload and appends the results in chip order. Get and the per-chip overload, as
 * written here, only clear their target and produce nothing. ToVoltageGain4FirstSuperIO holds a
 * position-keyed scaling table that subclasses can override.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.VoltageInputs;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;

namespace Norrano.EnvironmentControl.HardwareMonitor.Amd.Voltage
{
    internal class AmdBaseVoltageInputPlacementManagement : VoltageInputPlacementManagementBase
    {
        /// <summary>
        /// Each property that the conversion paths read starts at its inactive value, so an
        /// instance built only through this constructor converts nothing.
        /// </summary>
        public AmdBaseVoltageInputPlacementManagement()
        {
            this.IsSupported = false;
            this.GroupNumber = 0;
            // INVALID means no AMD motherboard group has been identified; the numeric GroupNumber
            // is zeroed alongside it.
            this.HealthNumber = AmdMotherboardGroupIdentification.INVALID;
            this.IsSecondSuperIOExist = false;
            this.VoltageInputCount = 0;
            this.FirstSuperIOVoltageInputCount = 0;
            this.SecondSuperIOVoltageInputCount = 0;
        }

        /// <summary>
        /// The setter is protected, so only this class and its subclasses assign the identified
        /// group.
        /// </summary>
        public AmdMotherboardGroupIdentification HealthNumber
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets this instance.
        /// </summary>
        /// <param name="pTargetTemperatureInputPlacements">The target collection of instance of <see cref="VoltageInputPlacement"/>.</param>
        public override void Get(ref List<VoltageInputPlacement> pTargetTemperatureInputPlacements)
        {
            // A null target returns silently because there is nowhere to put results.
            if (null == pTargetTemperatureInputPlacements)
            {
                return;
            }

            // Clearing first means a caller's stale entries never survive, even when the instance
            // is unsupported.
            if (pTargetTemperatureInputPlacements.Count > 0)
            {
                pTargetTemperatureInputPlacements.Clear();
            }

            // Past this check the base adds nothing, so a supported instance still yields an empty
            // list unless a subclass overrides Get.
            if (!this.IsSupported)
            {
                return;
            }
        }

        /// <summary>
        /// Converts to voltage gain.
        /// </summary>
        /// <param name="sourceValues">The source values.</param>
        /// <param name="destinationValues">The destination values.</param>
        /// <returns></returns>
        public override Boolean ToVoltageGain(List<Single> sourceValues, ref List<Single> destinationValues)
        {
            Boolean bRet = false;
            // pSourceValues starts null and is filled by ExtractData; pDestinationValues is a
            // scratch list reused for both chips.
            List<Single> pSourceValues = null;
            List<Single> pDestinationValues = new List<Single>();

            if (null == destinationValues)
            {
                return bRet;
            }

            // The caller's list is emptied before the guard returns just below, so those returns
            // leave it empty.
            if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }

            // An empty reading list is reported as a failure, not as a successful empty
            // conversion.
            if (0 == sourceValues.Count)
            {
                return bRet;
            }

            // An unsupported instance has zero counts, so neither branch below could match anyway;
            // this makes the false result explicit.
            if (!this.IsSupported)
            {
                return bRet;
            }

            // If only 22 sources for voltage inputs of TS100,but FirstSuperIOVoltageInputCount and SecondSuperIOVoltageInputCount are more than 22,
            // in the next, for converted, it would offer the exactly data.            
            if (sourceValues.Count == this.VoltageInputCount && this.FirstSuperIOVoltageInputCount > 0 && this.SecondSuperIOVoltageInputCount > 0)
            {
                // First SuperIO
                bRet = this.ExtractData(true, sourceValues, ref pSourceValues);
                // If ExtractData cannot produce the first chip's readings, the method stops with
                // nothing appended to destinationValues.
                if (!bRet)
                {
                    return bRet;
                }

                // The per-chip overload clears pDestinationValues on entry, so the first chip's
                // results must be copied out in the loop below before the second call reuses the
                // list.
                bRet = this.ToVoltageGain(true, pSourceValues, ref pDestinationValues);
                if (!bRet)
                {
                    return bRet;
                }

                // Appending means the first chip's values come first in the caller's list and the
                // second chip's values follow them.
                for (Int32 nX = 0; nX < pDestinationValues.Count; nX++)
                {
                    Single nValue = 0;
                    nValue = pDestinationValues[nX];
                    destinationValues.Add(nValue);
                }

                // Second SuperIO
                bRet = this.ExtractData(false, sourceValues, ref pSourceValues);
                if (!bRet)
                {
                    return bRet;
                }

                // The false flag selects the second chip; pSourceValues now holds what ExtractData
                // wrote for that chip, replacing the first chip's readings.
                bRet = this.ToVoltageGain(false, pSourceValues, ref pDestinationValues);
                if (!bRet)
                {
                    return bRet;
                }

                for (Int32 nX = 0; nX < pDestinationValues.Count; nX++)
                {
                    Single nValue = 0;
                    nValue = pDestinationValues[nX];
                    destinationValues.Add(nValue);
                }
            }
            else
            {
                // A list that is not the full combined set is converted directly when its length
                // matches one chip's count, and the first chip is checked first. Example: with
                // VoltageInputCount 11, first count 7 and second count 4, seven readings go to the
                // first chip, four go to the second, and five match neither, so the method returns
                // false.
                if (this.FirstSuperIOVoltageInputCount > 0 && sourceValues.Count == this.FirstSuperIOVoltageInputCount)
                {
                    // This converts straight into the caller's list; the per-chip overload clears
                    // it again on entry.
                    bRet = this.ToVoltageGain(true, sourceValues, ref destinationValues);
                }
                else if (this.SecondSuperIOVoltageInputCount > 0 && sourceValues.Count == this.SecondSuperIOVoltageInputCount)
                {
                    bRet = this.ToVoltageGain(false, sourceValues, ref destinationValues);
                }
            }

            return bRet;
        }

        /// <summary>
        /// Toes the voltage gain for first or second SuperIO.
        /// </summary>
        /// <param name="bFirstSuperIO">if set to <c>true</c> [first super io].</param>
        /// <param name="sourceValues">The source values.</param>
        /// <param name="destinationValues">The destination values.</param>
        /// <returns></returns>
        public override Boolean ToVoltageGain(Boolean bFirstSuperIO, List<Single> sourceValues, ref List<Single> destinationValues)
        {
            Boolean bRet = false;

            if (null == destinationValues)
            {
                return bRet;
            }

            if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }

            if(0 == sourceValues.Count)
            {
                return bRet;
            }

            if (!this.IsSupported)
            {
                return bRet;
            }

            // Even a supported instance ends here, because this level has no per-chip table, so
            // the result is false and destinationValues stays empty.
            return bRet;
        }

        /// <summary>
        /// Converts to voltage gain for first super-IO.
        /// </summary>
        /// <param name="sourceValues">The source values.</param>
        /// <param name="destinationValues">The destination values.</param>
        /// <returns>If successful, return true; Otherwise, return false.</returns>
        protected virtual Boolean ToVoltageGain4FirstSuperIO(List<Single> sourceValues, ref List<Single> destinationValues)
        {
            Boolean bRet = false;
            // The factors are keyed to list position, not to any placement Index, so the source
            // list must arrive in chip order starting at position 0.
            const Single TO_VCORE_FACTOR = 1.649f;
            const Single TO_VDIMM_12V_FACTOR = 6.0f;
            const Single TO_VDIMM_5V_FACTOR = 2.5f;

            Single nSrcVal = 0.0f;
            Single fValue = 0.0f;
            Single nDestVal = 0.0f;
            Int32 nSourceCount = 0;

            if (null == destinationValues)
            {
                return bRet;
            }

            if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }

            // Unlike the public overloads, this method has no IsSupported check and converts
            // whatever it is given.
            if (0 == sourceValues.Count)
            {
                return bRet;
            }

            nSourceCount = sourceValues.Count;

            // Exceptions from the loop are caught and reported as false instead of propagating.
            try
            {
                for (Int32 nX = 0; nX < nSourceCount; nX++)
                {
                    // Zero
                    nDestVal = 0.0f;
                    // Both values are reset for each reading, so a non-positive reading records 0
                    // and output positions stay aligned with input positions.
                    fValue = 0.0f;

                    nSrcVal = sourceValues[nX];

                    // NaN also fails this comparison, so it is stored as 0 like zero and negative
                    // readings.
                    if (nSrcVal > 0.0f)
                    {
                        // Example: readings {1.0, 0.75, 2.0, 2.0} become {1.0, 1.23675, 12.0,
                        // 5.0}, since position 0 passes through unchanged.
                        switch (nX)
                        {
                            case 1:
                                {
                                    // VCORE
                                    fValue = nSrcVal * TO_VCORE_FACTOR;
                                }
                                break;

                            case 2:
                                {
                                    // +12V
                                    fValue = nSrcVal * TO_VDIMM_12V_FACTOR;
                                }
                                break;

                            case 3:
                                {
                                    // +5V
                                    fValue = nSrcVal * TO_VDIMM_5V_FACTOR;
                                }
                                break;

                            default:
                                {
                                    fValue = nSrcVal;
                                }
                                break;
                        }

                        if (fValue > 0.0f)
                        {
                            // Rounding to five decimals in double, with midpoints away from zero,
                            // strips float noise from the product; 0.6 × 1.649 lands slightly off
                            // 0.9894 in float and rounds back to 0.9894.
                            nDestVal = (Single)Convert.ToSingle(Math.Round((Double)fValue, 5, MidpointRounding.AwayFromZero));
                        }
                    }

                    // Each input position adds exactly one output, so the result has the same
                    // length as sourceValues.
                    destinationValues.Add(nDestVal);
                }

                bRet = true;
            }
            catch
            {
                bRet = false;
            }

            return bRet;
        }
    }
}
