/*
 * Connects to the FaultProtectionRegulator singleton through WMI ACPI and writes saved tuning
 * values to it. The constructor copies support and hardware id from the regulator. Write checks
 * each saved entry's parameter type and sends numerical entries as integers within their value
 * range, and string entries as option text.
 */
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.PowerManagement.Data;
using Norrano.WmiAcpi.PowerManagement;
using Norrano.WmiAcpi.PowerManagement.Protections;
using System.Collections.Generic;
using System;

namespace Norrano.VeldeNo.PowerManagement.Protections.WMI
{
    internal class WmiFaultProtection : PowerRegulatorWmiAcpiBase
    {
        public WmiFaultProtection()
        {
            // The regulator is assigned before the support check, so the field is set even on
            // unsupported hardware.
            m_gas1PowerManagemer = FaultProtectionRegulator.Instance;

            IsSupported = m_gas1PowerManagemer.IsSupported;

            if (!IsSupported)
            {
                return;
            }

            // HardwareID is copied only when the regulator is supported.
            HardwareID = m_gas1PowerManagemer.HardwareID;
        }

        /// <summary>
        /// Writes the specified new save tuning config datas.
        /// </summary>
        /// <param name="newSaveTuningConfigDatas">The new save tuning config datas.</param>
        /// <returns></returns>
        public override bool Write(List<SaveTunningConfigData> newSaveTuningConfigDatas)
        {
            bool blnRet = false;
            VoltageParameterTypes eMethodVoltageParameterType = VoltageParameterTypes.Numerical;
            uint uintApplicationId = 0;
            string strOptionText = string.Empty;
            int intValue = 0;

            // An empty list, missing support or no regulator returns false with nothing written.
            if (newSaveTuningConfigDatas.Count == 0)
            {
                return blnRet;
            }

            if (!IsSupported)
            {
                return blnRet;
            }

            if (m_gas1PowerManagemer == null)
            {
                return blnRet;
            }

            foreach (SaveTunningConfigData saveTuningConfigData in newSaveTuningConfigDatas)
            {
                uintApplicationId = Convert.ToUInt32(saveTuningConfigData.ApplicationId);
                eMethodVoltageParameterType = VoltageParameterTypes.Numerical;

                // The lookup result does not affect the return value; only a write sets it.
                RetrieveVoltageParameterType(uintApplicationId, out eMethodVoltageParameterType);
                // Entries whose type is neither Numerical nor String are skipped.
                if (eMethodVoltageParameterType == VoltageParameterTypes.Numerical)
                {
                    // Ranges with negative values store encoded values, so
                    // RestoreValue4NegativeRange converts them back to a signed int before the
                    // range check.
                    if (!CheckAnyNegativeValueInValueRange(uintApplicationId))
                    {
                        intValue = Convert.ToInt32(saveTuningConfigData.CurrentValue);
                    }
                    else
                    {
                        intValue = PowerDataConverter.RestoreValue4NegativeRange(saveTuningConfigData.CurrentValue);
                    }

                    // Values outside the value range are skipped without a write and without
                    // changing blnRet.
                    if (!CheckOutofValueRange(uintApplicationId, intValue))
                    {
                        blnRet = m_gas1PowerManagemer.Write(uintApplicationId, intValue);
                    }
                }
                else if (eMethodVoltageParameterType == VoltageParameterTypes.String)
                {
                    // The saved value is mapped to its option text; if no text is found, the entry
                    // is skipped.
                    if (RetriveOptionText(uintApplicationId, saveTuningConfigData.CurrentValue, out strOptionText))
                    {
                        blnRet = m_gas1PowerManagemer.Write(uintApplicationId, strOptionText);
                    }
                }

            }

            // Returns the result of the last write attempted. A failure followed by a success
            // gives true, and false if no write was attempted.
            return blnRet;
        }

    }
}
