/*
 * Pairs a temperature input index with an integer value, both defaulting to 0, and supports
 * copying and comparing the two fields.
 */
using System;
using System.Linq;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    public class SmartFanTemperatureInputData : IEquatable<SmartFanTemperatureInputData>
    {
        #region 物件建構式宣告區
        public SmartFanTemperatureInputData()
        {
            this.Index = 0;
            this.Value = 0;
        }
        #endregion

        #region 公開屬性宣告
        public int Index { get; set; }
        public int Value { get; set; }
        #endregion

        #region 公開方法宣告
        public object Clone()
        {
            return new SmartFanTemperatureInputData()
            {
                Index = this.Index,
                Value = this.Value
            };
        }

        /// <summary>
        /// other must not be null; equality needs both Index and Value to match.
        /// </summary>
        public bool Equals(SmartFanTemperatureInputData other)
        {
            bool bRet = false;

            if (this.Index != other.Index) { return bRet; }
            if (this.Value != other.Value) { return bRet; }

            bRet = true;
            return bRet;
        }
        #endregion
    }
}
