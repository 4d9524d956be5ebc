using System.Collections.Generic;

using Norrano.VeldeNo.Common;

namespace Norrano.VeldeNo.PowerManagement
{
    /// <summary>
    /// Base of the register placements (one class per board family fills the list of
    /// PowerRegister). Also knows which kind of setting an application ID is: the protection
    /// settings fall into voltage (load line, over-voltage), phase (phase control, current
    /// protection) and frequency (PWM switch rate).
    /// </summary>
    public class GenericBasePowerRegisterPlacementManagement
    {
        private static readonly uint[] VoltageProtectionIds = { 27, 29, 52, 53 };
        private static readonly uint[] PhaseProtectionIds = { 34, 36, 37, 45, 107, 120 };
        private static readonly uint[] FrequencyProtectionIds = { 38, 60, 61, 108, 119 };

        /// <summary>
        /// The placement knows no registers; a board family's placement overrides this.
        /// </summary>
        public virtual bool Read(ref List<PowerRegister> pCurrentPowerRegisters)
        {
            if (pCurrentPowerRegisters != null && pCurrentPowerRegisters.Count > 0)
            {
                pCurrentPowerRegisters.Clear();
            }
            return false;
        }

        /// <summary>
        /// The tuning item type of an application ID: PP_Voltage, PP_Phase or PP_Frequency for the
        /// protection settings; false (None) for any other ID.
        /// </summary>
        public bool ReadDataType(uint applicationId, out TuningConfigDataType destinationType)
        {
            destinationType = TuningConfigDataType.None;

            if (System.Array.IndexOf(VoltageProtectionIds, applicationId) >= 0)
            {
                destinationType = TuningConfigDataType.PP_Voltage;
            }
            else if (System.Array.IndexOf(PhaseProtectionIds, applicationId) >= 0)
            {
                destinationType = TuningConfigDataType.PP_Phase;
            }
            else if (System.Array.IndexOf(FrequencyProtectionIds, applicationId) >= 0)
            {
                destinationType = TuningConfigDataType.PP_Frequency;
            }

            return destinationType != TuningConfigDataType.None;
        }
    }
}
