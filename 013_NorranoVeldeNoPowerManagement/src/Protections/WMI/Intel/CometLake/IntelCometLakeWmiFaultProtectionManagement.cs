/*
 * Cuts the Coffee Lake read down for Comet Lake: it reads entries through the WMI ACPI manager and
 * performs the same support and group-number checks. Because this override does not call the base
 * Read, the IGPU lock on entry 27 is never applied here.
 */
using Norrano.VeldeNo.PowerManagement.Protections.WMI.Intel.CoffeeLake;
using Norrano.VeldeNo.Common;
using System.Collections.Generic;
using Norrano.ComputerSystemHardware.BIOS.EasyMethods;
using Norrano.ComputerSystemHardware.BIOS.EasyMethods.GroupNumber.Intel;

namespace Norrano.VeldeNo.PowerManagement.Protections.WMI.Intel.CometLake
{
    internal class IntelCometLakeWmiFaultProtectionManagement : IntelCoffeeLakeWmiFaultProtectionManagement
    {
        public IntelCometLakeWmiFaultProtectionManagement() : base()
        {
    
        }

        public override bool Read(ref List<TuningConfigData> pCurrentTuningConfigDatas)
        {
            bool blnRet = false;
            uint uintGroupNumber = 0;
            if (!IsSupported)
            {
                return blnRet;
            }

            blnRet = m_powerRegulatorWmiAcpiManager.Read(ref pCurrentTuningConfigDatas);

            if (!blnRet)
            {
                return blnRet;
            }

            // An empty list returns true, because the read succeeded, without querying the group
            // number.
            if (pCurrentTuningConfigDatas.Count == 0)
            {
                return blnRet;
            }

            // The group number is fetched, but here it only feeds the support check below.
            uintGroupNumber = EasyVoltageGroupNumberComWrapper.Instance.GroupNumber;
            if (!EasyVoltageGroupNumberComWrapper.Instance.IsSupported)
            {
                return blnRet;
            }

            EasyVoltageGroupIdentificationConverter.IsSupported(uintGroupNumber);

            return blnRet;
        }
    }
}
