using System.Collections.Generic;

namespace Norrano.EasyFunctions
{
    using System;

    /// <summary>
    /// easy voltage wrapper
    /// </summary>
    interface IEasyVoltage
    {
        /// <summary>
        /// property. true: support easy voltage, false: not support
        /// </summary>
        bool Supported { get; }

        /// <summary>
        /// property. true: support language resource, false: not support
        /// </summary>
        bool LanguagePackSupported { get; }

        /// <summary>
        /// property. device numbers of easy voltage
        /// </summary>
        UInt32 DeviceCount { get; }

        /// <summary>
        /// method. retrieve easy voltage device description
        /// </summary>
        /// <param name="ulDeviceIndex">easy voltage device index</param>
        /// <param name="pVal">EasyVoltageDeviceDescription instance</param>
        void GetCurrentValue(ulong ulDeviceIndex, ref EasyVoltageDeviceDescription pVal);

        /// <summary>
        /// method. retrieve easy voltage device description collection
        /// </summary>
        /// <param name="pEasyVoltageDeviceDescriptions">EasyVoltageDeviceDescription instance collection</param>
        void GetCurrentValue(ref List<EasyVoltageDeviceDescription> pEasyVoltageDeviceDescriptions);

        /// <summary>
        /// method. set easy voltage value
        /// </summary>
        /// <param name="ulDeviceIndex">easy voltage device</param>
        /// <param name="newVal">easy voltage value</param>
        void SetCurrentValue(ulong ulDeviceIndex, ulong newVal);

        /// <summary>
        /// method. set easy voltage value by collection
        /// </summary>
        /// <param name="oEasyCurrentValues">EasyCurrentValue instance collection</param>
        void SetCurrentValue(List<EasyCurrentValue> oEasyCurrentValues);

        /// <summary>
        /// method. retrieve easy voltage device's title
        /// </summary>
        /// <param name="stringTokenId">string token id</param>
        /// <param name="pVal">out: easy voltage device's title</param>
        void GetTitle(ulong stringTokenId, out string pVal);
    }
}
