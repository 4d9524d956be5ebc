using System.Collections.Generic;

namespace Norrano.EasyFunctions
{
    /// <summary>
    /// easy setup wrapper
    /// </summary>
    interface IEasySetup
    {
        /// <summary>
        /// property. true: support easy setup, false: not support
        /// </summary>
        bool Supported { get; }

        /// <summary>
        /// property. true: support language resource, false: not support
        /// </summary>
        bool LanguagePackSupported { get; }

        /// <summary>
        /// property. device numbers of EasySetup
        /// </summary>
        uint DeviceCount { get; }

        /// <summary>
        /// method. retrieve EasySetup device description
        /// </summary>
        /// <param name="ulDeviceIndex">EasySetup device index</param>
        /// <param name="pEasySetupDeviceDescription">EasySetupDeviceDescription instance</param>
        void GetCurrentValue(ulong ulDeviceIndex, ref EasySetupDeviceDescription pEasySetupDeviceDescription);

        /// <summary>
        /// method. retrieve EasySetup device description collection
        /// </summary>
        /// <param name="pEasySetupDeviceDescriptions">EasySetupDeviceDescription instance collection</param>
        void GetCurrentValue(ref List<EasySetupDeviceDescription> pEasySetupDeviceDescriptions);

        /// <summary>
        /// method. set EasySetup value
        /// </summary>
        /// <param name="ulDeviceIndex">EasySetup device index</param>
        /// <param name="newValue">EasySetup value</param>
        void SetCurrentValue(ulong ulDeviceIndex, ulong newValue);

        /// <summary>
        /// method. set EasySetup value
        /// </summary>
        /// <param name="oEasyCurrentValues">EasyCurrentValue instance collection</param>
        void SetCurrentValue(List<EasyCurrentValue> oEasyCurrentValues);

        /// <summary>
        /// method. retrieve EasySetup device's title
        /// </summary>
        /// <param name="stringTokenId">string token id</param>
        /// <param name="pVal">out: EasySetup device's title</param>
        void GetTitle(ushort stringTokenId, out string pVal);
    }
}
