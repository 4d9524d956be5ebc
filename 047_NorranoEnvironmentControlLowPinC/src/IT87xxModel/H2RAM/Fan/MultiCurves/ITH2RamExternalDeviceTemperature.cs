/*
 * Passes externally measured temperatures into the H2RAM smart-fan manager as GPU temperature
 * inputs. The constructor finds the manager through the Second finder version and reports two
 * inputs only when that manager says it is supported. Write then sorts the incoming data by Index,
 * trims it to the input count and forwards the values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves
{
    /// <summary>
    /// 外部温度支持
    /// </summary>
    public class ITH2RamExternalDeviceTemperature : ExternalDeviceTemperatureBase
    {
        private ITH2RamSmartFanMultiCurveV0004 m_iteH2RamManager = null;

        public ITH2RamExternalDeviceTemperature()
        {
            IT8XXXFinder finder = null;

            IsSupported = false;
            TemperatureInputCount = 0;

            // If no finder or manager is found, the object stays unsupported with zero inputs, and
            // Write returns false at its checks.
            finder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.Second);
            if (finder == null)
                return;

            if (!finder.Find(out m_iteH2RamManager))
                return;

            IsSupported = m_iteH2RamManager.IsSupported;           
            if(IsSupported)
                TemperatureInputCount = 2;
        }

        public override bool Write(List<SmartFanTemperatureInputData> newTemperatureInputDatas)
        {
            bool bResult = false;
            int nCount = 0;

            List<int> newValues = null;
            List<SmartFanTemperatureInputData> orderedDatas = null;

            if (newTemperatureInputDatas.Count == 0)
                return bResult;

            if (!IsSupported)
                return bResult;

            if (TemperatureInputCount == 0)
                return bResult;

            if (m_iteH2RamManager == null)
                return bResult;

            nCount = newTemperatureInputDatas.Count;
            if (nCount > TemperatureInputCount)
                nCount = TemperatureInputCount;

            // With several entries, sorting by Index and taking the first nCount means the lowest
            // indexes win. Indexes 3, 1 and 0 send the values of 0 and 1, in that order, and the
            // indexes themselves are not passed on.
            if (newTemperatureInputDatas.Count > 1)
            {
                orderedDatas = newTemperatureInputDatas.OrderBy(x => x.Index).ToList();

                newValues = new List<int>();
                for (int nIndex = 0; nIndex < nCount; nIndex++)
                {
                    newValues.Add(orderedDatas[nIndex].Value);
                }

                bResult = m_iteH2RamManager.SetGPUTemperature(newValues);
            }
            else
            {
                // A single entry keeps its own Index by going through the per-index overload
                // instead of the positional list.
                bResult = m_iteH2RamManager.SetGPUTemperature(newTemperatureInputDatas[0].Index, newTemperatureInputDatas[0].Value);
            }
            return bResult;
        }
    }
}
