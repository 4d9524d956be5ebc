/*
 * Reads fault-protection tuning entries through the WMI ACPI manager and adjusts them by the
 * voltage group number the BIOS reports. When that number maps to the IGPU voltage level group,
 * the entry with application id 27 is made non-editable. The return value reflects only the WMI
 * read; the group checks never change it.
 */
using Norrano.VeldeNo.Common;
using Norrano.ComputerSystemHardware.BIOS.EasyMethods;
using Norrano.ComputerSystemHardware.BIOS.EasyMethods.GroupNumber.Intel;
using System.Collections.Generic;

namespace Norrano.VeldeNo.PowerManagement.Protections.WMI.Intel.CoffeeLake
{
    internal class IntelCoffeeLakeWmiFaultProtectionManagement : WmiFaultProtectionManagement
    {
        public IntelCoffeeLakeWmiFaultProtectionManagement() : base()
        {
            
        }

        public override bool Read(ref List<TuningConfigData> pCurrentTuningConfigDatas)
        {
            bool blnRet = false;
            uint uintGroupNumber = 0;
            // When unsupported, returns false and leaves the list untouched.
            if (!IsSupported)
            {
                return blnRet;
            }

            blnRet = m_powerRegulatorWmiAcpiManager.Read(ref pCurrentTuningConfigDatas);

            if (!blnRet)
            {
                return blnRet;
            }

            // An empty list returns true, because blnRet already holds the successful read, and
            // skips the group checks.
            if (pCurrentTuningConfigDatas.Count == 0)
            {
                return blnRet;
            }

            // The group number is read before support is checked, but it is only used when the
            // wrapper is supported.
            uintGroupNumber = EasyVoltageGroupNumberComWrapper.Instance.GroupNumber;
            if (!EasyVoltageGroupNumberComWrapper.Instance.IsSupported)
            {
                return blnRet;
            }

            // Group number 0 skips the editability adjustment.
            if (uintGroupNumber != 0)
            {
                ResetToIsEditable(uintGroupNumber, ref pCurrentTuningConfigDatas);
            }

            EasyVoltageGroupIdentificationConverter.IsSupported(uintGroupNumber);

            return blnRet;
        }

        #region Private Functions

        /// <summary>
        /// Returns true only when the group is the IGPU voltage level and an entry with id 27
        /// exists; only the first such entry is locked.
        /// </summary>
        private bool ResetToIsEditable(uint grpNum, ref List<TuningConfigData> pCurrentTuningConfigDatas)
        {
            bool bRet = false;

            if (( (int)EasyVoltageGroupIdentificationConverter.To(grpNum) ==(int) GroupIdentification.IGPUVoltageLevel))
            {
                foreach (TuningConfigData config in pCurrentTuningConfigDatas)
                {
                    if (config.ApplicationId == 27)
                    {
                        bRet = true;
                        config.IsEditable = false;
                        break;
                    }
                }
            }

            return bRet;
        }
        #endregion
    }
}
