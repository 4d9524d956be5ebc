/*
 * Abstract base for mapping voltage inputs that are read from one or two Super I/O chips.
 * Subclasses fill in the counts and group number and implement placement lookup and gain
 * conversion. ExtractData splits one combined list of readings, in which the first chip's inputs
 * come first, into the part belonging to either chip.
 */
using System.Collections.Generic;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.VoltageInputs;

namespace Norrano.EnvironmentControl.HardwareMonitor
{
    /// <summary>
    /// 電壓輸入位置管理的抽象類
    /// </summary>
    internal abstract class VoltageInputPlacementManagementBase
    {
        /// <summary>
        /// 取得是否支援的屬性值
        /// </summary>
        public bool IsSupported { get; protected set; } = false; //IsSupported

        /// <summary>
        /// 取得Group number的屬性值
        /// </summary>
        public ulong GroupNumber { get; protected set; } = 0;

        /// <summary>
        /// 取得是否有偵測到第二顆Super I/O的屬性值
        /// </summary>
        public bool IsSecondSuperIOExist { get; protected set; } = false; //IsSecondSuperIOExist

        /// <summary>
        /// 取得電壓輸入數量的屬性值
        /// </summary>
        public int VoltageInputCount { get; protected set; } = 0; //VoltageInputCount

        /// <summary>
        /// 取得第一組位置電壓輸入數量的屬性值
        /// </summary>
        public int FirstSuperIOVoltageInputCount { get; protected set; } = 0; //FirstSuperIOVoltageInputCount

        /// <summary>
        /// 取得第二組位置電壓輸入數量的屬性值
        /// </summary>
        public int SecondSuperIOVoltageInputCount { get; protected set; } = 0; //SecondSuperIOVoltageInputCount

        /// <summary>
        /// 取得目標電壓輸入位置
        /// </summary>
        /// <param name="pTargetVoltageInputPlacements">目標電壓輸入位置清單的傳址參數</param>
        public abstract void Get(ref List<VoltageInputPlacement> pTargetVoltageInputPlacements);

        public abstract bool ToVoltageGain(List<float> sourceValues, ref List<float> destinationValues);

        public abstract bool ToVoltageGain(bool bFirstSuperIO, List<float> sourceValues, ref List<float> destinationValues);

        /// <summary>
        /// Copies one chip's share of a combined reading list into destinationValues and returns
        /// true only when at least one value was copied. For the first chip, at least
        /// FirstSuperIOVoltageInputCount values are needed and the leading ones are taken.
        /// Otherwise the list must hold exactly VoltageInputCount values, and the ones after the
        /// first chip's share are taken. For example, with counts 7 and 13, a 13-value list gives
        /// indexes 0 to 6 for the first chip and 7 to 12 for the second.
        /// </summary>
        protected virtual bool ExtractData(bool bFirstSuperIO, List<float> sourceValues, ref List<float> destinationValues)
        {
            bool bResult = false;

            // A null destination returns false and nothing is changed. An empty source still
            // clears the destination before returning false.
            if(destinationValues == null)
            {
                return bResult;
            }

            if(destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }

            if(sourceValues.Count == 0)
            {
                return bResult;
            }

            // A first-chip request with too few values is not rejected here: it falls through to
            // the second branch, which copies only if the list length equals VoltageInputCount.
            if(bFirstSuperIO && sourceValues.Count >= this.FirstSuperIOVoltageInputCount)
            {
                for(int index = 0; index < this.FirstSuperIOVoltageInputCount; index++)
                {
                    float fValue = 0.0F;
                    fValue = sourceValues[index];
                    destinationValues.Add(fValue);
                }
            }
            else if(sourceValues.Count == this.VoltageInputCount)
            {
                for(int index = this.FirstSuperIOVoltageInputCount; index < this.VoltageInputCount; index++)
                {
                    float fValue = 0.0F;
                    fValue = sourceValues[index];
                    destinationValues.Add(fValue);
                }
            }

            bResult = destinationValues.Count > 0;
            return bResult;
        }
    }
}
