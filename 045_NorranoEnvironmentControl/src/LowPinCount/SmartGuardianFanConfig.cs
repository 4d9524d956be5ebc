using System;

namespace Norrano.EnvironmentControl.LowPinCount
{
    /// <summary>
    /// One temperature-to-PWM curve point. The constructor sets every field to 0, not to the
    /// defaults named in the remarks.
    /// </summary>
    public class SmartGuardianFanConfig
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SmartGuardianFanConfig()
        {
            TemperatureLimitValueOfFanOff = 0;
            TemperatureLimitValueOfFanStart = 0;
            TemperatureLimitValueOfFanFullSpeed = 0;
            StartPWM = 0;
            Slope = 0.0f;
            DeltaTemperature = 0;
            TargetZoneBoundary = 0;
            // FanSpeed is not written by SmartGuardianFanConfigFile.Write, so it is not saved by
            // that file.
            FanSpeed = 0;
        }

        /// <summary>
        /// Fan off return to full
        /// Listening TCH4 register to identify fan off value.
        /// Range between xx to TLVFSTRT
        /// TCH4 is designed for fan off threshold
        /// Fan control based on PWM fan speed value range.
        /// </summary>
        public byte TemperatureLimitValueOfFanOff { get; set; }

        /// <summary>
        /// Fan start return to full.
        /// Listening TCH4 register to identify fan start value.
        /// Range between TLVFSTRT to TLVFTHZ
        /// TCH5 is designed for fan start threshold
        /// Fan control based on PWM fan speed value range.
        /// </summary>
        public byte TemperatureLimitValueOfFanStart { get; set; }

        /// <summary>
        /// Fan full speed threshold.
        /// Listening TCH6 register to identify fan full speed value.
        /// Range between most than TLVFTHZ
        /// TCH6 is designed for full speed threshold
        /// Fan control based on PWM fan speed value range.
        /// </summary>
        public byte TemperatureLimitValueOfFanFullSpeed { get; set; }

        /// <summary>
        /// Start PWM duty controlled by the fan speed
        /// Listening TCH4/5/6 register 
        /// Range FFh~00h
        /// Note. The default SPWM is FCh
        /// FCh;
        /// </summary>
        public byte StartPWM { get; set; }

        /// <summary>
        /// Define Slope between PWMSTART and 100%
        /// Listening TCH4/5/6 register 
        /// Range 100%~00%
        /// Note. The default is Slope=1
        /// Range of Slope
        /// 1 = 100%
        /// 2 = 50%
        /// 3 = 33%
        /// 4 = 25%
        /// 5 = 20%
        /// 6 = 16.6%
        /// 7 = 14.3%
        /// 8 = 12.5%
        /// </summary>
        public float Slope { get; set; }

        /// <summary>
        /// Temperature change to use Slope
        /// Listening TCH4/5/6 register 
        /// Range 00h~0Fh
        /// Note. The default is DT=Fh
        /// This setting is defined to prevent FAN to be on-off-on-off continuously when the system temperature is around the threshold.
        /// </summary>
        public byte DeltaTemperature { get; set; }

        /// <summary>
        /// Set allowed fan speed tolerance when the system is on the stable state
        /// Listening TCH4/5/6 register 
        /// Range 0~7
        /// Note. The default TZB=0
        /// Range of TZB
        /// 0 = Disabled
        /// 1 = 50RPM
        /// 2 = 75RPM
        /// 3 = 100RPM
        /// 4 = 200RPM
        /// 5 = 300RPM
        /// 6 = 400RPM
        /// 7 = 500RPM
        /// </summary>
        public byte TargetZoneBoundary { get; set; }

        /// <summary>
        /// The value is for FSPI, ITE's vendor command 4.3.2.XXX
        /// CPU Quite = 0x614(Fan4 Tach?), FM1
        /// Sys Quite = 0x654(Fan5 Tach?), SM1
        /// CPU Ultra = 0xC70(Fan4 Tach?), FH1
        /// Sys Ultra = 0xCB4(Fan5 Tach?), SH1
        /// Fan Level is Series+Index, 0x06x4, 0x0cx4 
        /// </summary>
        public int FanSpeed { get; set; }
    }
}
