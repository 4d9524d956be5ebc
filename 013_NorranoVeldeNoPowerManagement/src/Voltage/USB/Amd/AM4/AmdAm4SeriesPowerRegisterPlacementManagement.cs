using System.Collections.Generic;

namespace Norrano.VeldeNo.PowerManagement.Voltage.USB.Amd.AM4
{
    #region Class - AmdAm4SeriesPowerRegisterPlacementManagement

    /// <summary>
    /// Clears the list and always returns false, so AM4 processors are treated as having no USB
    /// power registers.
    /// </summary>
    public class AmdAm4SeriesPowerRegisterPlacementManagement : AmdBasePowerRegisterPlacementManagement
    {
        #region Public Methods

        /// <summary>
        /// To read the set of PowerRegister object placements.
        /// </summary>
        /// <param name="pCurrentPowerRegisters">The PowerRegister container.</param>
        /// <returns>true on success, otherwise false.</returns>
        public override bool Read(ref List<PowerRegister> pCurrentPowerRegisters)
        {
            bool bRet = false;

            // Validate the given parameter.
            if (pCurrentPowerRegisters == null)
            {
                return bRet;
            }

            // Validate the count of item is grater than zero, and it will be removed it then add new item in this function.
            if (pCurrentPowerRegisters.Count > 0)
            {
                pCurrentPowerRegisters.Clear();
            }

            // bRet is never set to true here, so a non-null list comes back empty along with
            // false.
            return bRet;
        }

        #endregion
    }

    #endregion
}
