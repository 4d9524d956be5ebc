/*
 * Plain holder for five byte-sized fan settings: start limit, slope, temperature input, range
 * selection and full limit. Every setting is zero until assigned, and no property checks or
 * restricts the values stored in it.
 */
using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data
{
    class FanExtraVectorRegister
    {

        #region Constructor
        public FanExtraVectorRegister()
        { 
        }//public FanExtraVectorRegister()
        #endregion

        #region Dynamically Changeable Fields
        public Byte StartLimit
        {
            get;
            set;
        }
        public Byte Slope
        {
            get;
            set;
        }
        public Byte TemperatureInput
        {
            get;
            set;
        }
        public Byte RangeSelection
        {
            get;
            set;
        }
        public Byte FullLimit
        {
            get;
            set;
        }
        #endregion


    }//class FanExtraVectorRegister
}//namespace
