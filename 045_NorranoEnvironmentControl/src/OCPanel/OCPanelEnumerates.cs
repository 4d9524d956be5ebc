using System;

namespace Norrano.EnvironmentControl.OCPanel
{
    /// <summary>
    /// Define for OCPanle Application ID.
    /// </summary>
    /// <example>
    ///     <code title="How to get OCPanel config by specified pin on AP">
    ///     <![CDATA[
    ///     
    ///             try
    ///             {
    ///                  OCPanelManager ocManager = new OCPanelManager();
    ///                 OCPanelConfig ocConfig = ocManager.GetOcData();
    ///             
    ///                 OCPanelConfigData corevoltPinConfig = ocConfig.GetOCDataByPin(OCPanelApplicationID.CpuVcore);
    ///                 OCPanelConfigData corevoltConfig;
    ///                 
    ///                 float temp = 0.0f;
    ///                 
    ///                 OCPanelConvert.ToType(corevoltPinConfig.Attribute, out coreVoltConfig.ControlType);
    ///                 OCPanelConvert.ToCurrentValue(corevoltPinConfig, out temp);
    ///                 
    ///                 coreVoltConfig.DefaultValue = temp.ToString();
    ///                 
    ///                 OCPanelConvert.ToCurrentValue(corevoltPinConfig, out temp);
    ///                 coreVoltConfig.ConfigValue = temp.ToString();
    ///             }
    ///             catch(Exception ex)
    ///             {
    ///                 // Do what you want.
    ///             }
    ///     ]]>
    ///     </code>
    /// </example>
    public enum OCPanelApplicationID
    {
        /// <summary>
        /// Specify that Vcore (APIO 3*h the IVCORE pin input)
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Specify that Vcore (APIO 3*h the IVCORE pin input)
        /// </summary>
        CpuVcore = 0x01,
        /// <summary>
        /// Specify that VPP Channel A/B control (APIO* 37h ICNTRLAB pin input)
        /// </summary>
        VppChannelABCtrl = 0x02,
        /// <summary>
        /// Specify that VPP Channel C/D control (APIO*37h ICNTRLCD pin input)
        /// </summary>
        VppChannelCDCtrl = 0x03,
        /// <summary>
        /// Specify that DDR Chanel A/B control (APIO* 35h ILVDDQAB pin input)
        /// </summary>
        DdrChanelABCtrl = 0x04,
        /// <summary>
        /// Specify that DDR Chanel C/D control (APIO* 35h ILVDDQCD pin input)
        /// </summary>
        DdrChanelCDCtrl = 0x05,

        /// <summary>
        /// Specify that CPU Ratio control 4 Runtime Loop.
        /// (APIO* 41h ICPUBUSRATC pin input)
        /// </summary>
        CpuRatio = 0xf1,
        /// <summary>
        /// Specify that CPU BCLK control
        /// (APIO* 99h ICPUBA3R1h pin input)
        /// </summary>
        CpuBclk = 0xf2,
        /// <summary>
        /// Specify that CPU Frequency control
        /// (APIO* 99h ICPUBA3R1h pin input)
        /// </summary>
        CpuFrequency4HardwareMonitor = 0xf3,
        /// <summary>
        /// Specify that CPU Ratio control 4 HardwarMonitor Runtime query.
        /// (APIO* 41h ICPUBUSRATC pin input)
        /// </summary>
        CpuRatio4HardwareMonitor = 0xf4,

        /// <summary>
        /// Specify that Port80 (BIOS OC Tweaker Report).
        /// (APIO* 2Ch, Chip offset 72H-97H pin input)
        /// </summary>
        Port80 = 0xff
    }

    /// <summary>
    /// Define with OCPanel Config value Control type.
    /// </summary>
    /// <example>
    ///     <code title="Indicates how to get correct unit for Control Type of OCPanelConfigData">
    ///     <![CDATA[
    ///     
    ///             OCPanelManager ocManager = new OCPanelManager();
    ///             OCPanelConfig ocConfig = ocManager.GetOcData();
    ///             OCPanelConfigData corevoltPinConfig = OcConfig.GetOCDataByPin(OCPanelApplicationID.CoreVoltage);
    ///             
    ///             String controlTypeTitle = corevoltPinConfig.ControlType.GetEnumUnit();
    ///             
    ///     ]]>
    ///     </code>
    /// </example>
    public enum OCPanelControlType
    { 
        /// <summary>
        /// These numbers are the 3-bit field (bits 1 to 3) that ToType decodes and ToAttribute
        /// writes.
        /// </summary>
        Frequency = 0,
        Voltage = 1,
        Others = 2
    }
}
