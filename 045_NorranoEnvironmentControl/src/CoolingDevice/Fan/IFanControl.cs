using System.Collections.Generic;
using System.Linq;
using Norrano.EnvironmentControl.LowPinCount;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
    /// <summary>
    /// Application interface of fan control.
    /// </summary>
    public interface IFanControl
    {
        /// <summary>
        /// Set Secondary environemnt protect value for "Fix Mode" and "Smart Guardian Mode".
        /// </summary>
        /// <param name="fanCtrlIndex">Assign which fan control want to configure. Starter is 0.</param>
        /// <param name="newFanConfig">New Fan Config which want to configure.</param>
        void SetProtectValue(int fanCtrlIndex, ref SmartFanConfig newFanConfig);

        /// <summary>
        /// Set Secondary environemnt protect value for "Smart Guardian Mode" of index Slope.
        /// </summary>
        /// <param name="fanCtrlIndex">Assign which fan control want to configure. Starter is 0.</param>
        /// <param name="newFanConfig">New Fan Config which want to configure.</param>
        /// <param name="slopeIndex">Assign which slope fan config want to re-configure.</param>
        void SetProtectValue(int fanCtrlIndex, ref SmartFanConfig newFanConfig, int slopeIndex);

        /// <summary>
        /// Set Secondary environemnt protect value for "Fix Mode" and "Smart Guardian Mode" in calibration status.
        /// </summary>
        /// <param name="fanCtrlIndex">Assign which fan control want to configure. Starter is 0.</param>
        /// <param name="bCalibrateMode">Assign "True" to calibration and "False" to back to original mode.</param>
        /// <param name="newFanConfig">Refference for SlopeIndexable.Selected.</param>
        void SetProtectValue(int fanCtrlIndex, bool bCalibrateMode, ref SmartFanConfig newFanConfig);

        /// <summary>
        /// Set Secondary environemnt protect value for "Smart Guardian Mode" of index Slope.
        /// </summary>
        /// <param name="fanCtrlIndex">Assign which fan control want to configure. Starter is 0.</param>
        /// <param name="fanConfig">Assign new Smart GuardianFan Config to FSPI.</param>
        void SetProtectValue(int fanCtrlIndex, ref SmartGuardianFanConfig fanConfig);

        /// <summary>
        /// Retrieve current FanConfig Setting from FSPI.
        /// </summary>
        /// <param name="fanCtrlIndex">Assign which fan control want to configure. Starter is 0.</param>
        /// <param name="pSmartFanConfig">Get current FanConfig Setting from FSPI.</param>
        void GetProtectValue(int fanCtrlIndex, ref SmartFanConfig pSmartFanConfig);
        
        /// <summary>
        /// Retrieve current Smart Guardian Fan Config collection from FSPI.
        /// </summary>
        /// <param name="fanCtrlIndex">Assign which fan control want to configure. Starter is 0.</param>
        /// <param name="pSmartGuardianFanConfigs">Get current Smart Guardian Fan Config from FSPI.</param>
        void GetProtectValue(int fanCtrlIndex, ref List<SmartGuardianFanConfig> pSmartGuardianFanConfigs);

        /// <summary>
        /// Retrieve current Smart Guardian Fan Slope Value "Selected" from FSPI.
        /// </summary>
        /// <remarks>
        /// Only work on Smart Manual Mode.
        /// This method will convert current setting to SmartGuardianFanConfig object.
        /// And clone to pSmartGuardianFanConfig object.
        /// </remarks>
        /// <param name="fanCtrlIndex">Assign which fan control want to configure. Starter is 0.</param>
        /// <param name="pSmartGuardianFanConfig">Get current selected Smart Guardian Fan Slope from FSPI.</param>
        void GetProtectValue(int fanCtrlIndex, ref SmartGuardianFanConfig pSmartGuardianFanConfig);
    }
}
