using System.Collections.Generic;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    #region IHighAmperageFanHeaderManagement

    /// <summary>
    /// IHighAmperageFanHeaderManagement interface
    /// </summary>
    public interface IHighAmperageFanHeaderManagement 
    {
        /// <summary>
        /// IsSupported
        /// </summary>
        bool IsSupported { get; }

        /// <summary>
        /// GroupNumber
        /// </summary>
        ulong GroupNumber { get; }

        /// <summary>
        /// MainVersion
        /// </summary>
        int MainVersion { get; }

        /// <summary>
        /// SubVersion
        /// </summary>
        int SubVersion { get; }

        /// <summary>
        /// Bus address and control index of the high amperage header controller.
        /// </summary>
        int SMBusSlaveaddress { get; }
        int SMBusVoltageControlIndex { get; }

        /// <summary>
        /// Reports whether high amperage header management is enabled.
        /// </summary>
        bool IsEnable();

        /// <summary>
        /// Returns false when the register cannot be read. The out values then should not be relied
        /// on.
        /// </summary>
        bool ReadPwm2VoltageControlRegister(out int pCurrentChannelSelection, out bool pbEnableFanPwm2VoltageControl);

        bool WritePwm2VoltageControlRegister(int newChannelSelection, bool bEnableFanPwm2VoltageControl);

        #region Pwm2Voltage

        /// <summary>
        /// Read
        /// </summary>
        /// <param name="pCurrentPwm2VoltageSettings">
        /// For example, return status:
        ///     Header 1 => PWM
        ///     Header 2 => PWM
        ///     Header 3 => Voltage
        ///     Header 4 => PWM
        /// 
        /// In hex:
        /// val 0
        /// | 7 | 6 | 5 | 4 | 3 | 2 | 1 | 0 |
        /// |  PwmRollBackHiAmpPct  |   DUT |
        /// They are packed in 8 bit format, and value 0 to 3 means header 1 to 4.
        /// If Bit 2 is 0, DUT is in full speed mode 100%, if Bit 2 is 1, DUT is in Voltage control mode.
        /// If Bit 3 is 1,DUT full speed percentage is defined in Bit 4 to 7; It's PWM control mode. 
        /// 
        /// val 1
        /// | 7 | 6 | 5 | 4 | 3 | 2 | 1 | 0 |
        /// |  DUT  |  DUT  |  DUT  |  DUT  |
        /// Same as previous register.
        /// </param>
        /// <returns></returns>
        bool Read(ref List<int> pCurrentPwm2VoltageSettings);
        
        /// <summary>
        /// Write
        /// </summary>
        /// <param name="newPwm2VoltageSettings">
        /// For example,return status:
        ///     Header 1 => PWM
        ///     Header 2 => PWM
        ///     Header 3 => Voltage
        ///     Header 4 => PWM
        /// 
        /// In hex:
        /// val 0
        /// | 7 | 6 | 5 | 4 | 3 | 2 | 1 | 0 |
        /// |  PwmRollBackHiAmpPct  |   DUT |
        /// They are packed in 8 bit format, and value 0 to 3 means header 1 to 4.
        /// If Bit 2 is 0, DUT is in full speed mode 100%, if Bit 2 is 1, DUT is in Voltage control mode.
        /// If Bit 3 is 1,DUT full speed percentage is defined in Bit 4 to 7; It's PWM control mode. 
        /// 
        /// val 1
        /// | 7 | 6 | 5 | 4 | 3 | 2 | 1 | 0 |
        /// |  DUT  |  DUT  |  DUT  |  DUT  |
        /// Same as previous register.
        /// </param>
        /// <returns></returns>
        bool Write(List<int> newPwm2VoltageSettings);

        #endregion
        #region Misc

        /// <summary>
        /// Gives the header title and its minimum duty-cycle percentage.
        /// </summary>
        bool GetInfo(out string pCurrentTitle, out int pMinimumDutyCyclePercentage);

        #endregion
    }

    #endregion
}
