namespace Norrano.WmiAcpi.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode
{
    #region Using Directives

    using System;
    using System.Management;

    #endregion

    /// <summary>
    /// Auto Fan Stop Management Methods
    /// </summary>
    public partial class GAS1AutoFanStopManagement : GAS1AcpiMethodBase
    {
        #region Constants

        /// <summary>
        /// Get current hardware id of this mode
        /// </summary>
        protected const string TXT_METHOD_GET_HARDWARE_ID = "ZFCGetHwId";

        /// <summary>
        /// Get current temperature value
        /// </summary>
        protected const string TXT_METHOD_GET_CURRENT_TEMPERATURE = "ZFCGetCurrentTemp";

        /// <summary>
        /// ".Value"
        /// </summary>
        protected const string TXT_PARAMETER_VALUE = "value";

        /// <summary>
        /// Get fan stop status(enable/disable)
        /// </summary>
        protected const string TXT_METHOD_GET_FANSTOP_STATUS = "ZFCGetFanStopStatus";

        /// <summary>
        /// Set fan stop status(enable/disable)
        /// </summary>
        protected const string TXT_METHOD_SET_FANSTOP_STATUS = "ZFCSetFanStopStatus";

        /// <summary>
        /// ".IsOn"
        /// </summary>
        protected const string TXT_PARAMETER_ISON = "ison";

        /// <summary>
        /// Get fan temperature limit
        /// </summary>
        protected const string TXT_METHOD_GET_TEMPERATURE_LIMIT = "ZFCGetFanTempLimit";

        /// <summary>
        /// Set fan temperature limit
        /// </summary>
        protected const string TXT_METHOD_SET_TEMPERATURE_LIMIT = "ZFCSetFanTempLimit";

        /// <summary>
        /// ".Id"
        /// </summary>
        protected const string TXT_PARAMETER_ID = "id";

        /// <summary>
        /// ".Off"
        /// </summary>
        protected const string TXT_PARAMETER_OFF = "off";

        /// <summary>
        /// ".On"
        /// </summary>
        protected const string TXT_PARAMETER_ON = "on";

        /// <summary>
        /// Get fan monitor target temperature
        /// </summary>
        protected const string TXT_METHOD_GET_FAN_TARGET_TEMPERATURE = "ZFCGetFanTargetTemp";

        /// <summary>
        /// Set fan monitor target temperature
        /// </summary>
        protected const string TXT_METHOD_SET_FAN_TARGET_TEMPERATURE = "ZFCSetFanTargetTemp";

        /// <summary>
        /// ".TempId"
        /// </summary>
        protected const string TXT_PARAMETER_TEMPERATURE_ID = "Tempid";

        /// <summary>
        /// 0x4000
        /// </summary>
        protected const uint VAL_CAPABILITY_MASK = 0x0040 * 0x100;

        #endregion Constants

        /// <summary>
        /// Initializes a new instance of the <see cref="GAS1AutoFanStopManagement"/> class
        /// </summary>
        public GAS1AutoFanStopManagement()
        {
            uint   val_Capability       = 0;
            bool   success_InstanceName = false;
            string val_InstanceName     = string.Empty;

            // The success flag from instance name lookup is not checked. On failure the name stays
            // empty, and every Retrieve and Update method below then returns without calling the
            // firmware.
            this.RetrieveInstanceName(out success_InstanceName, out val_InstanceName);
            this.InstanceName = val_InstanceName;

            // The capability word must be read before IsSupported is computed. If it stays 0, the
            // mask test fails and the object acts as unsupported.
            this.RetrieveCapability(out val_Capability);
            this.Capability = val_Capability;

            // Fan-stop counts as supported only when every bit of the mask is set in the firmware
            // capability word. Each public method checks this flag first and returns false, or
            // zero outputs, without any management call when it is clear.
            this.IsSupported = ((this.Capability & VAL_CAPABILITY_MASK) == VAL_CAPABILITY_MASK);
        }

        #region Methods

        /// <summary>
        /// Is selected fan enable auto fan stop mode
        /// </summary>
        /// <param name="targetFanControlIndex">Target fan control</param>
        /// <returns>Status</returns>
        public bool IsEnable(int targetFanControlIndex)
        {
            bool success         = false;
            bool isEnable        = false;
            uint val_CurrentStat = 0;

            // Is supported(not N/A device)
            if (this.IsSupported == false)
            {
                // An unsupported device reports "disabled" instead of raising an error.
                return isEnable;
            }

            // Status
            success = this.ReadStatus(targetFanControlIndex, out val_CurrentStat);
            if (success == false)
            {
                // The read failed, so this returns false. A caller cannot tell this apart from a
                // fan whose stop feature is off.
                return success;
            }

            // Only a raw status of exactly 1 counts as enabled. Any other value the firmware
            // returns, such as 2, reads as disabled.
            isEnable = (val_CurrentStat == 1);

            // Result
            return isEnable;
        }

        /// <summary>
        /// Update enable/disable auto fan stop
        /// </summary>
        /// <param name="targetFanControlIndex">Target fan control</param>
        /// <param name="bEnableFanStop">Enable fan stop</param>
        /// <returns>Status</returns>
        public bool Enable(int targetFanControlIndex, bool bEnableFanStop)
        {
            bool success         = false;
            uint val_CurrentStat = 0;

            // Is supported(not N/A device)
            if (this.IsSupported == false)
            {
                return success;
            }

            // Status
            success = this.ReadStatus(targetFanControlIndex, out val_CurrentStat);
            if (success == false)
            {
                return success;
            }

            // The firmware status is 1 for enabled and 0 for disabled, which matches the test in
            // IsEnable.
            uint val_NewStat = Convert.ToUInt32(bEnableFanStop ? 1 : 0);

            // Skips the write when the fan already has the requested state, so setting the same
            // value twice makes no firmware call and still reports success.
            if (val_NewStat == val_CurrentStat)
            {
                success = true;
                return success;
            }

            // The result depends on the write call alone. The state is not read back to confirm
            // the change.
            success = this.WriteStatus(targetFanControlIndex, val_NewStat);

            // Result
            return success;
        }

        /// <summary>
        /// Read fan stop status(enable/disable)
        /// </summary>
        /// <param name="targetFanControlIndex">Target fan control</param>
        /// <param name="pCurrentStatus">Pointer to current status</param>
        /// <returns>Status</returns>
        public bool ReadStatus(int targetFanControlIndex, out uint pCurrentStatus)
        {
            bool success = false;
            // The out value is set to 0 before any early return, so callers always get a defined
            // value even on failure.
            pCurrentStatus = 0;

            // Is supported(not N/A device)
            if (this.IsSupported == false)
            {
                return success;
            }

            // Try to get data
            try
            {
                // A failing WMI call or a missing output property throws here. The catch turns
                // that into false, and the out value keeps 0 or whatever was assigned before the
                // throw.
                this.RetrieveStatus(targetFanControlIndex, out pCurrentStatus);
                success = true;
            }
            catch
            {
                success = false;
            }

            // Result
            return success;
        }

        /// <summary>
        /// Write selected fan control status(enable/disable)
        /// </summary>
        /// <param name="targetFanControlIndex">Target fan control</param>
        /// <param name="newStatus">New status</param>
        /// <returns>Status</returns>
        public bool WriteStatus(int targetFanControlIndex, uint newStatus)
        {
            bool success = false;

            // Is supported(not N/A device)
            if (this.IsSupported == false)
            {
                return success;
            }

            // Try to set data
            try
            {
                // Success means only that the invoke did not throw. UpdateStatus returns silently
                // when the instance name is blank, and that case still reports true.
                this.UpdateStatus(targetFanControlIndex, newStatus);
                success = true;
            }
            catch
            {
                success = false;
            }

            // Result
            return success;
        }

        /// <summary>
        /// Read selected fan controller temperature input slector
        /// </summary>
        /// <param name="targetFanControlIndex">Target fan control</param>
        /// <param name="pCurrentTemperatureInputIndex">Pointer to temperature input index</param>
        /// <returns>Status</returns>
        public bool ReadTemperatureInputSelection(int targetFanControlIndex, out int pCurrentTemperatureInputIndex)
        {
            bool success = false;
            pCurrentTemperatureInputIndex = 0;

            // Is supported(not N/A device)
            if (this.IsSupported == false)
            {
                return success;
            }

            // Try to get data
            try
            {
                this.RetrieveTemperatureInputSelection(targetFanControlIndex, out pCurrentTemperatureInputIndex);
                success = true;
            }
            catch
            {
                success = false;
            }

            // Result
            return success;
        }

        /// <summary>
        /// Write selected fan controller temperature input slector
        /// </summary>
        /// <param name="targetFanControlIndex">Target fan control</param>
        /// <param name="newTemperatureInputIndex">New temperature input index</param>
        /// <returns>Status</returns>
        public bool WriteTemperatureInputSelection(int targetFanControlIndex, int newTemperatureInputIndex)
        {
            bool success = false;

            // Is supported(not N/A device)
            if (this.IsSupported == false)
            {
                return success;
            }

            // Try to set data
            try
            {
                // As with WriteStatus, a blank instance name makes the inner call return silently,
                // and this still reports success.
                this.UpdateTemperatureInputSelection(targetFanControlIndex, newTemperatureInputIndex);
                success = true;
            }
            catch
            {
                success = false;
            }

            // Result
            return success;
        }

        /// <summary>
        /// Read selected fan temperature limit
        /// </summary>
        /// <param name="targetFanControlIndex">Target fan control</param>
        /// <param name="pOffTemperature">Pointer to off temperature(lower degree)</param>
        /// <param name="pOnTemperature">Pointer to on temperature(upper degree)</param>
        /// <returns>Status</returns>
        public bool ReadTemperatureLimit(int targetFanControlIndex, out int pOffTemperature, out int pOnTemperature)
        {
            bool success = false;
            pOffTemperature = 0;
            pOnTemperature = 0;

            // Is supported(not N/A device)
            if (this.IsSupported == false)
            {
                return success;
            }

            // Try to get data
            try
            {
                // Both limits come from one firmware call, so they are read together. On failure
                // both stay 0.
                this.RetrieveTemperatureLimit(targetFanControlIndex, out pOffTemperature, out pOnTemperature);
                success = true;
            }
            catch
            {
                success = false;
            }

            // Result
            return success;
        }

        /// <summary>
        /// Write temperature limit for selected fan
        /// </summary>
        /// <param name="targetFanControlIndex">Target fan control</param>
        /// <param name="newOffTemperature">New Off temperature(lower bound)</param>
        /// <param name="newOnTemperature">New On temperature(upper bound)</param>
        /// <returns>Status</returns>
        public bool WriteTemperatureLimit(int targetFanControlIndex, int newOffTemperature, int newOnTemperature)
        {
            bool success = false;

            // Is supported(not N/A device)
            if (this.IsSupported == false)
            {
                return success;
            }

            // Try to set data
            try
            {
                // The off and on temperatures are passed through as given. Nothing here checks
                // that off is below on, or that either value is in range.
                this.UpdateTemperatureLimit(targetFanControlIndex, newOffTemperature, newOnTemperature);
                success = true;
            }
            catch
            {
                success = false;
            }

            // Result
            return success;
        }

        /// <summary>
        /// Read current temperature
        /// </summary>
        /// <param name="targetTemperatureInputIndex">Temperature input index</param>
        /// <param name="pCurrentTemperature">Pointer to current temperature</param>
        /// <returns>Status</returns>
        public bool ReadCurrentTemperature(int targetTemperatureInputIndex, out int pCurrentTemperature)
        {
            bool success = false;
            pCurrentTemperature = 0;

            // Is supported(not N/A device)
            if (this.IsSupported == false)
            {
                return success;
            }

            // Try to get data
            try
            {
                // This index selects a temperature input, not a fan control. The same "id"
                // parameter carries either kind of index depending on the method.
                this.RetrieveCurrentTemperature(targetTemperatureInputIndex, out pCurrentTemperature);
                success = true;
            }
            catch
            {
                success = false;
            }

            // Result
            return success;
        }

        #region Internal Methods

        /// <summary>
        /// Retrieves the hardware id
        /// </summary>
        /// <param name="pCurrentHardwareID">Pointer to the current hardware id</param>
        /// <returns>Status</returns>
        protected virtual bool RetrieveHardwareID(out uint pCurrentHardwareID)
        {
            bool success = false;

            // Try to get data
            try
            {
                // Any exception from the firmware read leaves the hardware id at 0 and returns
                // false.
                this.RetrieveDataFromBios(TXT_METHOD_GET_HARDWARE_ID, out pCurrentHardwareID);
                success = true;
            }
            catch
            {
                pCurrentHardwareID = 0;
                success            = false;
            }

            // Result
            return success;
        }

        /// <summary>
        /// Retrieve a fan stop status
        /// </summary>
        /// <param name="targetFanControlIndex">Fan control index</param>
        /// <param name="pCurrentStatus">Pointer for current status</param>
        private void RetrieveStatus(int targetFanControlIndex, out uint pCurrentStatus)
        {
            ManagementBaseObject inParams       = null;
            ManagementBaseObject outParams      = null;
            string               methodInvoke   = TXT_METHOD_GET_FANSTOP_STATUS;
            string               strManagedPath = string.Empty;

            pCurrentStatus = 0;

            // Check
            if (string.IsNullOrEmpty(this.InstanceName) || string.IsNullOrWhiteSpace(this.InstanceName))
            {
                // A blank instance name leaves the status at 0 and returns without throwing.
                // ReadStatus therefore reports success with a status of 0 in this case.
                return;
            }

            if (string.IsNullOrEmpty(methodInvoke) || string.IsNullOrWhiteSpace(methodInvoke))
            {
                return;
            }

            // Retrieve interface object
            strManagedPath = string.Format("{0}.InstanceName='{1}'", this.ManagementPath, this.InstanceName);
            // The object path has the form "<ManagementPath>.InstanceName='<name>'". Because the
            // name sits inside single quotes, a name that itself contains a quote would produce an
            // invalid path.
            ManagementObject acpiMethodProvider = new ManagementObject(this.WmiNamespace, strManagedPath, null);

            // Input parameters
            inParams = acpiMethodProvider.GetMethodParameters(methodInvoke);
            // The fan index is passed to the firmware as is. Range checking is left to the
            // firmware method.
            inParams[TXT_PARAMETER_ID] = targetFanControlIndex;

            // Invoke adpater
            outParams = acpiMethodProvider.InvokeMethod(methodInvoke, inParams, null);

            // Parse
            pCurrentStatus = Convert.ToUInt32(outParams[TXT_PARAMETER_ISON]);
        }

        /// <summary>
        /// Update an enable/disable status for selected fan
        /// </summary>
        /// <param name="targetFanControlIndex">Target fan control</param>
        /// <param name="newStatus">New status</param>
        private void UpdateStatus(int targetFanControlIndex, uint newStatus)
        {
            ManagementBaseObject inParams = null;
            string               methodInvoke = TXT_METHOD_SET_FANSTOP_STATUS;
            string               strManagedPath = string.Empty;

            // This repeats the support check so that a direct call that skips the public wrapper
            // still does nothing on unsupported hardware.
            if (this.IsSupported == false)
            {
                return;
            }

            // Check
            if (string.IsNullOrEmpty(this.InstanceName) || string.IsNullOrWhiteSpace(this.InstanceName))
            {
                return;
            }

            if (string.IsNullOrEmpty(methodInvoke) || string.IsNullOrWhiteSpace(methodInvoke))
            {
                return;
            }

            // Retrieve interface object
            strManagedPath = string.Format("{0}.InstanceName='{1}'", this.ManagementPath, this.InstanceName);
            ManagementObject acpiMethodProvider = new ManagementObject(this.WmiNamespace, strManagedPath, null);

            // Input parameters
            inParams = acpiMethodProvider.GetMethodParameters(methodInvoke);
            inParams[TXT_PARAMETER_ID]     = targetFanControlIndex;
            // The status travels in the same "ison" property name that the get method returns.
            inParams[TXT_PARAMETER_ISON] = newStatus;

            // Invoke adpater
            acpiMethodProvider.InvokeMethod(methodInvoke, inParams, null);
        }

        /// <summary>
        /// Retrieve a temperature input source index for selected fan
        /// </summary>
        /// <param name="targetFanControlIndex">Fan control index</param>
        /// <param name="pCurrentTemperatureInputIndex">Pointer for current temperature input source index</param>
        private void RetrieveTemperatureInputSelection(int targetFanControlIndex, out int pCurrentTemperatureInputIndex)
        {
            ManagementBaseObject inParams       = null;
            ManagementBaseObject outParams      = null;
            string               methodInvoke   = TXT_METHOD_GET_FAN_TARGET_TEMPERATURE;
            string               strManagedPath = string.Empty;

            pCurrentTemperatureInputIndex = 0;

            // Check
            if (string.IsNullOrEmpty(this.InstanceName) || string.IsNullOrWhiteSpace(this.InstanceName))
            {
                return;
            }

            if (string.IsNullOrEmpty(methodInvoke) || string.IsNullOrWhiteSpace(methodInvoke))
            {
                return;
            }

            // Retrieve interface object
            strManagedPath = string.Format("{0}.InstanceName='{1}'", this.ManagementPath, this.InstanceName);
            ManagementObject acpiMethodProvider = new ManagementObject(this.WmiNamespace, strManagedPath, null);

            // Input parameters
            inParams = acpiMethodProvider.GetMethodParameters(methodInvoke);
            // The fan index picks the fan whose driving temperature sensor is returned.
            inParams[TXT_PARAMETER_ID] = targetFanControlIndex;

            // Invoke adpater
            outParams = acpiMethodProvider.InvokeMethod(methodInvoke, inParams, null);

            // Parse
            pCurrentTemperatureInputIndex = Convert.ToInt32(outParams[TXT_PARAMETER_TEMPERATURE_ID]);
        }

        /// <summary>
        /// Update a temperature input source index for selected fan
        /// </summary>
        /// <param name="targetFanControlIndex">Fan control index</param>
        /// <param name="newTemperatureInputIndex">New temperature input source index</param>
        private void UpdateTemperatureInputSelection(int targetFanControlIndex, int newTemperatureInputIndex)
        {
            ManagementBaseObject inParams = null;
            string               methodInvoke = TXT_METHOD_SET_FAN_TARGET_TEMPERATURE;
            string               strManagedPath = string.Empty;

            if (this.IsSupported == false)
            {
                return;
            }

            // Check
            if (string.IsNullOrEmpty(this.InstanceName) || string.IsNullOrWhiteSpace(this.InstanceName))
            {
                return;
            }

            if (string.IsNullOrEmpty(methodInvoke) || string.IsNullOrWhiteSpace(methodInvoke))
            {
                return;
            }

            // Retrieve interface object
            strManagedPath = string.Format("{0}.InstanceName='{1}'", this.ManagementPath, this.InstanceName);
            ManagementObject acpiMethodProvider = new ManagementObject(this.WmiNamespace, strManagedPath, null);

            // Input parameters
            inParams = acpiMethodProvider.GetMethodParameters(methodInvoke);
            inParams[TXT_PARAMETER_ID]            = targetFanControlIndex;
            // The second argument picks which temperature input will drive this fan.
            inParams[TXT_PARAMETER_TEMPERATURE_ID] = newTemperatureInputIndex;

            // Invoke adpater
            acpiMethodProvider.InvokeMethod(methodInvoke, inParams, null);
        }

        /// <summary>
        /// Retrieve a temperature limit for selected fan
        /// </summary>
        /// <param name="targetFanControlIndex">Target fan control</param>
        /// <param name="pOffTemperature">Pointer to the off temperature(lower degree)</param>
        /// <param name="pOnTemperature">Pointer to the on temperature(upper degree)</param>
        private void RetrieveTemperatureLimit(int targetFanControlIndex, out int pOffTemperature, out int pOnTemperature)
        {
            ManagementBaseObject inParams       = null;
            ManagementBaseObject outParams      = null;
            string               methodInvoke   = TXT_METHOD_GET_TEMPERATURE_LIMIT;
            string               strManagedPath = string.Empty;

            pOffTemperature = 0;
            pOnTemperature  = 0;

            // Check
            if (string.IsNullOrEmpty(this.InstanceName) || string.IsNullOrWhiteSpace(this.InstanceName))
            {
                return;
            }

            if (string.IsNullOrEmpty(methodInvoke) || string.IsNullOrWhiteSpace(methodInvoke))
            {
                return;
            }

            // Retrieve interface object
            strManagedPath = string.Format("{0}.InstanceName='{1}'", this.ManagementPath, this.InstanceName);
            ManagementObject acpiMethodProvider = new ManagementObject(this.WmiNamespace, strManagedPath, null);

            // Input parameters
            inParams = acpiMethodProvider.GetMethodParameters(methodInvoke);
            inParams[TXT_PARAMETER_ID] = targetFanControlIndex;

            // Invoke adpater
            outParams = acpiMethodProvider.InvokeMethod(methodInvoke, inParams, null);

            // Parse
            pOffTemperature = Convert.ToInt32(outParams[TXT_PARAMETER_OFF]);
            // "off" holds the lower temperature and "on" the upper one. The pair sets the range
            // between stopping the fan and starting it again.
            pOnTemperature  = Convert.ToInt32(outParams[TXT_PARAMETER_ON]);
        }

        /// <summary>
        /// Update an off temperature and on temperature for selected fan
        /// </summary>
        /// <param name="targetFanControlIndex">Target fan control</param>
        /// <param name="newOffTemperature">New off temperature(lower degree)</param>
        /// <param name="newOnTemperature">New on temperature(upper degree)</param>
        public void UpdateTemperatureLimit(int targetFanControlIndex, int newOffTemperature, int newOnTemperature)
        {
            ManagementBaseObject inParams = null;
            string               methodInvoke = TXT_METHOD_SET_TEMPERATURE_LIMIT;
            string               strManagedPath = string.Empty;

            if (this.IsSupported == false)
            {
                return;
            }

            // Check
            if (string.IsNullOrEmpty(this.InstanceName) || string.IsNullOrWhiteSpace(this.InstanceName))
            {
                return;
            }

            if (string.IsNullOrEmpty(methodInvoke) || string.IsNullOrWhiteSpace(methodInvoke))
            {
                return;
            }

            // Retrieve interface object
            strManagedPath = string.Format("{0}.InstanceName='{1}'", this.ManagementPath, this.InstanceName);
            ManagementObject acpiMethodProvider = new ManagementObject(this.WmiNamespace, strManagedPath, null);

            // Input parameters
            inParams = acpiMethodProvider.GetMethodParameters(methodInvoke);
            inParams[TXT_PARAMETER_ID]    = targetFanControlIndex;
            inParams[TXT_PARAMETER_OFF] = newOffTemperature;
            // Both limits are sent in a single call, so the firmware receives them as one update.
            inParams[TXT_PARAMETER_ON]  = newOnTemperature;

            // Invoke adpater
            acpiMethodProvider.InvokeMethod(methodInvoke, inParams, null);
        }

        /// <summary>
        /// Retrieve current temperature
        /// </summary>
        /// <param name="targetTemperatureInputIndex">Temperature input index</param>
        /// <param name="pCurrentTemperature">Pointer to current temperature</param>
        private void RetrieveCurrentTemperature(int targetTemperatureInputIndex, out int pCurrentTemperature)
        {
            ManagementBaseObject inParams       = null;
            ManagementBaseObject outParams      = null;
            string               methodInvoke   = TXT_METHOD_GET_CURRENT_TEMPERATURE;
            string               strManagedPath = string.Empty;

            pCurrentTemperature = 0;

            // Check
            if (string.IsNullOrEmpty(this.InstanceName) || string.IsNullOrWhiteSpace(this.InstanceName))
            {
                return;
            }

            if (string.IsNullOrEmpty(methodInvoke) || string.IsNullOrWhiteSpace(methodInvoke))
            {
                return;
            }

            // Retrieve interface object
            strManagedPath = string.Format("{0}.InstanceName='{1}'", this.ManagementPath, this.InstanceName);
            ManagementObject acpiMethodProvider = new ManagementObject(this.WmiNamespace, strManagedPath, null);

            // Input parameters
            inParams       = acpiMethodProvider.GetMethodParameters(methodInvoke);
            inParams[TXT_PARAMETER_ID] = targetTemperatureInputIndex;

            // Invoke adpater
            outParams = acpiMethodProvider.InvokeMethod(methodInvoke, inParams, null);

            // Parse
            pCurrentTemperature = Convert.ToInt32(outParams[TXT_PARAMETER_VALUE]);
        }

        #endregion Internal Methods

        #endregion Methods
    }
}
