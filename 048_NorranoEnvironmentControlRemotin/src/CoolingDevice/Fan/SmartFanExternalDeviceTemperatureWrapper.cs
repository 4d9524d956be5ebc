using System;
using System.Collections.Generic;
using System.Linq;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.CoolingDevice.Fan;

namespace Norrano.EnvironmentControl.Remoting.CoolingDevice.Fan
{
    /// <summary>
    /// Marshalled by reference so writes from other processes go to the one external-temperature
    /// object in this process.
    /// </summary>
    [Serializable]
    public class SmartFanExternalDeviceTemperatureWrapper : MarshalByRefObject, ISmartFanExternalDeviceTemperature
    {
        #region Private Fields
        private SmartFanExternalDeviceTemperature m_controlWrapper;
        #endregion Private Fields

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public SmartFanExternalDeviceTemperatureWrapper()
        {
            m_controlWrapper = new SmartFanExternalDeviceTemperature();            
        }
        #endregion Constructor

        #region Implement interface ISmartFanExternalDeviceTemperature
        /// <summary>
        /// Get support flag for judging if we can "Write" or not.
        /// </summary>
        public bool IsSupported
        {
            get
            {
                // Reports unsupported instead of throwing when the inner object is absent.
                if (m_controlWrapper == null) return false;                
                return m_controlWrapper.IsSupported;
            }
        }

        /// <summary>
        /// Gets the temperature input count if we can write external device temperature.
        /// </summary>
        public int TemperatureInputCount
        {
            get
            {
                if (m_controlWrapper == null) return 0;
                return m_controlWrapper.TemperatureInputCount;
            }
        }

        /// <summary>
        /// Write/Update the temperature data from selected device.
        /// </summary>                
        /// <param name="newTemperatureInputDatas">temperature datas</param>
        /// <returns>Result true/false</returns>
        public bool Write(List<SmartFanTemperatureInputData> newTemperatureInputDatas)
        {
            bool bResult = false;
            if (m_controlWrapper == null) return bResult;

            // No event is raised for writes; readers see new data only on their next query.
            bResult = m_controlWrapper.Write(newTemperatureInputDatas);
            return bResult;
        }
        #endregion Implement interface ISmartFanExternalDeviceTemperature

        #region Try to keep to eternal static
        /// <summary>
        /// Returning null gives the object an infinite lease, so Remoting never disconnects it
        /// while clients are idle.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
        #endregion Try to keep to eternal static
    }
}
