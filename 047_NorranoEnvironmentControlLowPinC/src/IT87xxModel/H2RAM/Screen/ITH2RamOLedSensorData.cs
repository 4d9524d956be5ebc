/*
 * Holds one OLED field as a selection and a float value, the unit that the V1.0 and V2.0 Read and
 * Write methods pass around in lists.
 */
using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Screen
{
    public class ITH2RamOLedSensorData : IEquatable<ITH2RamOLedSensorData>
    {
        #region Constructor and Destructor


        /// <summary>
        /// Defaults to selection None with value 0.
        /// </summary>
        public ITH2RamOLedSensorData()
            : this(ITH2RamOLedSensorTypes.None, 0f)
        {

        }


        public ITH2RamOLedSensorData(ITH2RamOLedSensorTypes newSelection, float newValue)
        {
            Selection   = newSelection;
            Value       = newValue;
        }


        #endregion Constructor and Destructor


        #region proerty

        public ITH2RamOLedSensorTypes Selection { get; set; }


        public float Value { get; set; }


        #endregion proerty

        /// <summary>
        /// Returns a new instance with the same selection and value, so changes to the copy leave
        /// the original untouched.
        /// </summary>
        public object Clone()
        {
            return new ITH2RamOLedSensorData
            {
                Selection = this.Selection,
                Value = this.Value
            };
        }

        /// <summary>
        /// Equal only when both selection and value match, using exact float comparison, so 26.5
        /// and 26.499998 count as different.
        /// </summary>
        public bool Equals(ITH2RamOLedSensorData other)
        {
            bool bRetValue = false;

            if(Selection != other.Selection)
            {
                return bRetValue;
            }

            if(Value != other.Value)
            {
                return bRetValue;
            }

            bRetValue = true;

            return bRetValue;
        }
    }
}
