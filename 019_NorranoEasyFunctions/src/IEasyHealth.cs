using System.Collections.Generic;

namespace Norrano.EasyFunctions
{
    /// <summary>
    /// easy health wrapper
    /// </summary>
    interface IEasyHealth
    {
        /// <summary>
        /// property. ture: support easy health, false: not support
        /// </summary>
        bool Supported { get; }

        /// <summary>
        /// property. true: support language resource, false: not support
        /// </summary>
        bool LanguagePackSupported { get; }

        /// <summary>
        /// property. 取得 EasyHealth 裝置數量。
        /// </summary>
        uint DeviceCount { get; }

        /// <summary>
        /// method. retrieve IEasyHealth device description
        /// </summary>
        /// <param name="ulDeviceIndex">IEasyHealth device index</param>
        /// <param name="pEasyHealthDeviceDescription">EasyHealthDeviceDescription instance</param>
        void GetCurrentValue(ulong ulDeviceIndex, ref EasyHealthDeviceDescription pEasyHealthDeviceDescription);

        /// <summary>
        /// method. retrieve IEasyHealth device description collection
        /// </summary>
        /// <param name="pEasyHealthDeviceDescriptions">EasyHealthDeviceDescription instance collection</param>
        void GetCurrentValue(ref List<EasyHealthDeviceDescription> pEasyHealthDeviceDescriptions);

        /// <summary>
        /// method. retrieve IEasyHealth device's title
        /// </summary>
        /// <param name="applicationID">EASY_HEALTH_APPLICATION_ID</param>
        /// <param name="pVal">out: device's title</param>
        void GetTitle(ushort applicationID, out string pVal);
    }
}
