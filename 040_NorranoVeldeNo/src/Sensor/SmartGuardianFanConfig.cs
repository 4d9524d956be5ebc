using System;
using System.Collections.Generic;
using Norrano.VeldeNo.DataStructure;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.XML;

namespace Norrano.VeldeNo.Sensor
{
    /// <summary>
    /// Smart fan config information
    /// </summary>
    public class SmartGuardianFanConfig
    {
        /// <summary>
        /// Temperature Limit Value of Fan Off
        /// </summary>
        public Byte TemperatureLimitValueOfFanOff { set; get; }        

        /// <summary>
        /// Temperature Limit Value of Fan Start
        /// </summary>
        public Byte TemperatureLimitValueOfFanStart { set; get; }        

        /// <summary>
        /// Temperature Limit Value of Fan Full Speed
        /// </summary>
        public Byte TemperatureLimitValueOfFanFullSpeed { set; get; }        

        /// <summary>
        /// Start PWM
        /// </summary>
        public Byte StartPWM { set; get; }        

        /// <summary>
        /// Slope
        /// </summary>
        public float Slope { set; get; }        

        /// <summary>
        /// Delta Temperature
        /// </summary>
        public Byte DeltaTemperature { set; get; }        

        /// <summary>
        /// Target Zone Boundary
        /// </summary>
        public Byte TargetZoneBoundary { set; get; }

        /// <summary>
        /// FanSpeed is not among the seven elements that SmartGuardianFanConfigFile.Write emits, so
        /// configs read back from a file it wrote have FanSpeed 0. The other public settable
        /// properties and the empty constructor are what XmlSerializer needs to read this type.
        /// </summary>
        public int FanSpeed 
        {
            set;
            get;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public SmartGuardianFanConfig()
        {

        }
    }


    /// <summary>
    /// Smart guardian fan config collection
    /// </summary>
    public class SmartGuardianFanConfigCollection: List<SmartGuardianFanConfig>
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public SmartGuardianFanConfigCollection()
        {

        }
    }
}
