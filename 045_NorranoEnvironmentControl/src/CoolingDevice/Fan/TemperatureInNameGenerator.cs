/*
 * Maps temperature input kinds to display titles and builds the fixed list of external temperature
 * inputs for certain controller versions. The first ToTitle returns a literal per enum value and
 * an empty string for anything unmatched. The second ToTitle clears the caller's list and fills it
 * with two placements, at indices 9 and 10, only for version pairs 0.4 and 1.0. For every other
 * pair it leaves the list empty.
 */
using System;
using System.Collections.Generic;

using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
    /// <summary>
    /// Stateless: each method works only on its arguments.
    /// </summary>
    internal static class TemperatureInNameGenerator
    {
        #region Public Methods

        /// <summary>
        /// Returns a fixed label per enum value. Values not listed give an empty string, so an
        /// empty result means no title was matched.
        /// </summary>
        public static string ToTitle(TemperatureInputTypes targetTemperatureIn)
        {
            string strRtn = string.Empty;

            switch (targetTemperatureIn)
            {
                case TemperatureInputTypes.CPU:
                    strRtn = "CPU";
                    break;
                case TemperatureInputTypes.System:
                    strRtn = "System";
                    break;
                case TemperatureInputTypes.System1:
                    strRtn = "System 1";
                    break;
                case TemperatureInputTypes.System2:
                    strRtn = "System 2";
                    break;
                case TemperatureInputTypes.PCH:
                    strRtn = "PCH";
                    break;
                case TemperatureInputTypes.VRMMOS:
                    strRtn = "VRM MOS";
                    break;
                case TemperatureInputTypes.VRMMOS2:
                    strRtn = "VRM MOS2";
                    break;
                case TemperatureInputTypes.VSOCMOS:
                    strRtn = "VSOCMOS";
                    break;
                case TemperatureInputTypes.PCIEX16:
                    strRtn = "PCIEX16";
                    break;
                case TemperatureInputTypes.PCIEX16_1:
                    strRtn = "PCIEX16_1";
                    break;
                case TemperatureInputTypes.PCIEX16_2:
                    strRtn = "PCIEX16_2";
                    break;
                case TemperatureInputTypes.PCIEX8:
                    strRtn = "PCIEX8";
                    break;
                case TemperatureInputTypes.PCIEX4:
                    strRtn = "PCIEX4";
                    break;
                case TemperatureInputTypes.EC_TEMP1:
                    strRtn = "EC_TEMP1";
                    break;
                case TemperatureInputTypes.EC_TEMP2:
                    strRtn = "EC_TEMP2";
                    break;
                default:                    // Unknown
                    break;
            }

            return strRtn;
        }

        /// <summary>
        /// Titles the specified temperature input setting combobox collection.
        /// </summary>
        /// <param name="mainVersion">The main version.</param>
        /// <param name="subVersion">The sub version.</param>
        /// <param name="pExternalTemperatureInputs">The p external temperature inputs.</param>
        public static void ToTitle(int mainVersion, int subVersion, ref List<TemperatureInputPlacement> pExternalTemperatureInputs)
        {
            // A null list is left as is, and no list is created for the caller.
            if (null == pExternalTemperatureInputs)
            {
                return;
            }

            // Clearing first means the caller never keeps old entries, even when the version pair
            // below adds nothing.
            if (pExternalTemperatureInputs.Count > 0)
            {
                pExternalTemperatureInputs.Clear();
            }

            // Only versions 0.4 and 1.0 get entries. For example, main 1 and sub 0 yield VGA at 9
            // and DDR at 10, while main 1 and sub 1, or main 2, leave the list empty.
            switch (mainVersion)
            {
                case 0:
                    {
                        if (4 == subVersion)
                        {
                            RetrieveTitle4ExternalTemperature(ref pExternalTemperatureInputs);
                        }
                    }
                    break;
                case 1:
                    {
                        if (0 == subVersion)
                        {
                            RetrieveTitle4ExternalTemperature(ref pExternalTemperatureInputs);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// retrieves temperature strings
        /// </summary>
        /// <param name="pExternalTemperatureInputs">returns the temperature strings</param>
        private static void RetrieveTitle4ExternalTemperature(ref List<TemperatureInputPlacement> pExternalTemperatureInputs)
        {
            // These are the same null and clear guards as in ToTitle, so the method always
            // produces a fresh two-entry list whichever path reaches it.
            if (null == pExternalTemperatureInputs)
            {
                return;
            }

            if (pExternalTemperatureInputs.Count > 0)
            {
                pExternalTemperatureInputs.Clear();
            }

            // Indices 9 and 10 are fixed here and the chip model is left Unknown. Entries are
            // added in this order, so VGA always comes first.
            pExternalTemperatureInputs.Add(new TemperatureInputPlacement() { Index = 9, Title = "VGA", ChipModel = ChipModels.Unknown });
            pExternalTemperatureInputs.Add(new TemperatureInputPlacement() { Index = 10, Title = "DDR", ChipModel = ChipModels.Unknown });
        }

        #endregion
    }
}
