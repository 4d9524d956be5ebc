/*
 * Keeps three unit selections (measurement system, temperature unit and volumetric flow rate unit)
 * as DWORD values under one subkey of HKEY_LOCAL_MACHINE, and raises an event when any of them
 * changes. The constructor runs InitObjects, InitConfigVariables and InitWatcher in that order:
 * the first fixes BaseKey and Subkey and creates the key path, the second needs that path to seed
 * missing values, and the third watches those values. Each Write method stores an enum as its raw
 * number, and each Read method maps it back, falling to a fixed default when anything is missing,
 * out of range or throws. Dispose stops the watcher.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using Microsoft.Win32;
using Norrano.WinRegistry;
using Norrano.Globalization.Temperature;
using Norrano.Globalization.Flow;


namespace Norrano.Globalization
{
    //START class MeasurementSystemManagement
    /// <summary>
    /// This class is to operate Norrano.Common.MeasurementSystem
    /// </summary>
    public class MeasurementSystemManagement : IDisposable
    {
        //START CONSTANT VARIABLE
        private const string                        REG_SUBKEY_DEFAULT_ROOT_FOLDER                  = "Common";
        /// <summary>
        /// Second and third path segments, passed with the root folder to
        /// RegistryNorranoKeyPath.Get; together the three segments decide Subkey.
        /// </summary>
        private const string                        REG_SUBKEY_FOLDER                               = "Globalization";
        private const string                        REG_SUBKEY_3RD_FOLDER                           = "MeasurementSystem";
        /// <summary>
        /// Names of the three DWORD values under Subkey; the watcher is given exactly these three,
        /// and the change handler matches incoming names against them without regard to case.
        /// </summary>
        private const string                        REG_MEASUREMENT_SYSTEM_SELECTION                = "MeasurementSystem";
        private const string                        REG_TEMPERATURE_UNIT_SELECTION                  = "TemperatureUnit";
        private const string                        REG_VOLUMETRIC_FLOW_RATE_UNIT_SELECTION         = "VolumetricFlowRateUnit";
        /// <summary>
        /// Raw numbers that InitConfigVariables seeds into missing values; they are also the
        /// starting values of the locals in the read and write methods.
        /// </summary>
        private const UInt32                        VAL_DISABLE_FLAG                                = 0x00000000;
        private const UInt32                        VAL_ENABLE_FLAG                                 = 0x00000001;
        //END CONSTANT VARIABLE

        //START MEMBER VARIABLE
        private RegistryKeyHandle                   m_registryKeyManager            = default(RegistryKeyHandle);
        /// <summary>
        /// Stays null until InitWatcher builds it; InitWatcher returns early once it is set, and
        /// StartNotification and StopNotification do nothing while it is null.
        /// </summary>
        private RegistryValueChange                 m_registryValueChange           = default(RegistryValueChange);
        //END MEMBER VARIABLE

        //START : PUBLIC METHODS

        //START constructor
        /// <summary>
        /// construct instance
        /// </summary>
        public MeasurementSystemManagement()
        {
            IsDisposed                              = false;
            // InitObjects catches its own failures and reports them only through a bool that is
            // discarded here, so construction carries on. InitConfigVariables reads the BaseKey
            // and Subkey fixed by this call, and InitWatcher builds its watch path from Subkey, so
            // this call must come first.
            InitObjects(REG_SUBKEY_DEFAULT_ROOT_FOLDER, REG_SUBKEY_FOLDER, REG_SUBKEY_3RD_FOLDER);
            // This step rethrows, so a registry failure while seeding values leaves the
            // constructor by exception and InitWatcher never runs.
            InitConfigVariables();
            // Returns false without throwing when the hive is not LocalMachine or the watcher
            // cannot be built; reads and writes still work, but no change events fire.
            InitWatcher();
        }
        //END constructor

        //START destructor
        /// <summary>
        /// destruct instance
        /// </summary>
        ~MeasurementSystemManagement()
        {
            // The public Dispose calls Dispose(true) and GC.SuppressFinalize, so this path also
            // stops the watcher; the IsDisposed guard keeps a second run from stopping it again.
            Dispose();
        }
        //END destructor

        //START PROPERTIES
        /// <summary>
        /// Gets ProductName which indicates the top folder namd of Norrano.Common
        /// </summary>
        public string                                           ProductName
        {
            get;
            protected set;
        }

        /// <summary>
        /// Set to LocalMachine by InitObjects; a derived class can change it through the protected
        /// setter, and InitWatcher then declines to watch.
        /// </summary>
        public RegistryHive                                     BaseKey
        {
            get;
            protected set;
        }

        /// <summary>
        /// Full key path built by RegistryNorranoKeyPath.Get; every read and write method returns
        /// early without touching the registry when it is null, empty or whitespace.
        /// </summary>
        public string                                           Subkey
        {
            get;
            protected set;
        }

        /// <summary>
        /// Guards Dispose(bool) so StopNotification runs at most once per instance; the read and
        /// write methods do not check it.
        /// </summary>
        public bool                                             IsDisposed
        {
            get;
            protected set;
        }

        /// <summary>
        /// Raised from the watcher callback with this instance as sender and the
        /// RegistryValueChangedEventArgs as e, so a handler can cast e to reach the changed value's
        /// details.
        /// </summary>
        public event EventHandler                               MeasurementSystemChanged;
        public event EventHandler                               TemperatureUnitChanged;
        public event EventHandler                               VolumetricFlowRateUnitChanged;
        //END PROPERTIES

        //END : PUBLIC METHODS

        //START : PUBLIC METHODS
        public bool WriteMeasurementSystemSelection(MeasurementSystemTypes newMeasurementSystemType)
        {
            bool                                isSucceeded     = false;
            string                              valueName       = REG_MEASUREMENT_SYSTEM_SELECTION;
            UInt32                              valueData       = VAL_DISABLE_FLAG;

            // Without a subkey or a registry handle there is nothing to write to, so failure is
            // reported before any registry call.
            if (string.IsNullOrEmpty(Subkey) || string.IsNullOrWhiteSpace(Subkey))
            {
                return isSucceeded;
            }

            if (m_registryKeyManager == null)
            {
                return isSucceeded;
            }

            try
            {
                // The enum is stored as its underlying number; ReadMeasurementSystemSelection
                // accepts it back only when it is below the count of enum names.
                valueData                           = (UInt32)newMeasurementSystemType;

                // Any exception from the write is swallowed and turned into false, so the return
                // value is the only sign of failure.
                m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, valueName, valueData);
                isSucceeded                         = true;
            }
            catch
            {
                isSucceeded                         = false;
            }

            return isSucceeded;
        }

        public void ReadMeasurementSystemSelection(out MeasurementSystemTypes pCurrentMeasurementSystemType)
        {
            String                              valueName       = REG_MEASUREMENT_SYSTEM_SELECTION;
            UInt32                              currentValueData = VAL_DISABLE_FLAG;
            int                                 typeCount       = 0;

            // Assigned first so that every early return and the catch leave MetricSystem in the
            // out parameter; C# requires an out value on each path.
            pCurrentMeasurementSystemType   = MeasurementSystemTypes.MetricSystem;

            if (string.IsNullOrEmpty(Subkey) || string.IsNullOrWhiteSpace(Subkey))
            {
                return;
            }

            if (m_registryKeyManager == null)
            {
                return;
            }

            // A missing value returns the default without attempting a read.
            if (!m_registryKeyManager.IsValueNameExist(BaseKey, Subkey, valueName))
            {
                return;
            }

            try
            {
                // The number of enum names serves as the exclusive upper bound, which matches only
                // when members are numbered from 0 without gaps. For example, with two names a
                // stored 0 or 1 is cast back, while a stored 7 is ignored and MetricSystem stays.
                typeCount                           = Enum.GetNames(typeof(MeasurementSystemTypes)).Length;

                m_registryKeyManager.ReadDwordValue(BaseKey, Subkey, valueName, out currentValueData);

                // UInt32 and int are both widened to long for this comparison, so a stored
                // 0xFFFFFFFF compares as 4294967295 and is rejected rather than wrapping to a
                // negative number.
                if (currentValueData < typeCount)
                {
                    pCurrentMeasurementSystemType   = (MeasurementSystemTypes)currentValueData;
                }
            }
            catch
            {
                pCurrentMeasurementSystemType   = MeasurementSystemTypes.MetricSystem;
            }

            return;
        }

        /// <summary>
        /// Because the read falls back to MetricSystem on a missing, unreadable or out-of-range
        /// value, this also returns true in those cases; false comes only from a stored in-range
        /// value that names another system, or from an exception reaching the catch.
        /// </summary>
        public bool IsMetricSystemForMeasurements()
        {
            bool                                isMetricSystem  = false;
            MeasurementSystemTypes              measurementSystemType = MeasurementSystemTypes.MetricSystem;
            try
            {
                ReadMeasurementSystemSelection(out measurementSystemType);

                isMetricSystem      = (measurementSystemType == MeasurementSystemTypes.MetricSystem);
            }
            catch
            {
                isMetricSystem      = false;
            }

            return isMetricSystem;
        }


        public bool WriteTemperatureUnitSelection(TemperatureUnits newTemperatureUnit)
        {
            bool                                isSucceeded     = false;
            string                              valueName       = REG_TEMPERATURE_UNIT_SELECTION;
            UInt32                              valueData       = VAL_DISABLE_FLAG;

            // Same guards as the measurement system write: no subkey or no handle means false with
            // no registry call.
            if (string.IsNullOrEmpty(Subkey) || string.IsNullOrWhiteSpace(Subkey))
            {
                return isSucceeded;
            }

            if (m_registryKeyManager == null)
            {
                return isSucceeded;
            }

            try
            {
                // Stored as the underlying number of TemperatureUnits, the same raw form that
                // InitConfigVariables uses when it seeds 1.
                valueData                           = (UInt32)newTemperatureUnit;

                // Exceptions from this write become a false result in the catch below.
                m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, valueName, valueData);
                isSucceeded                         = true;
            }
            catch
            {
                isSucceeded                         = false;
            }

            return isSucceeded;
        }

        public void ReadTemperatureUnitSelection(out TemperatureUnits pCurrentTemperatureUnit)
        {
            String                              valueName       = REG_TEMPERATURE_UNIT_SELECTION;
            UInt32                              currentValueData = VAL_DISABLE_FLAG;
            int                                 typeCount       = 0;

            // CelsiusUnit is the fallback for every early return, for an out-of-range stored
            // number and for any exception.
            pCurrentTemperatureUnit   = TemperatureUnits.CelsiusUnit;

            if (string.IsNullOrEmpty(Subkey) || string.IsNullOrWhiteSpace(Subkey))
            {
                return;
            }

            if (m_registryKeyManager == null)
            {
                return;
            }

            if (!m_registryKeyManager.IsValueNameExist(BaseKey, Subkey, valueName))
            {
                return;
            }

            try
            {
                // Same bound rule as the measurement system read: a stored number at or above the
                // count of TemperatureUnits names is ignored and CelsiusUnit is kept.
                typeCount                           = Enum.GetNames(typeof(TemperatureUnits)).Length;

                m_registryKeyManager.ReadDwordValue(BaseKey, Subkey, valueName, out currentValueData);

                if (currentValueData < typeCount)
                {
                    pCurrentTemperatureUnit   = (TemperatureUnits)currentValueData;
                }
            }
            catch
            {
                pCurrentTemperatureUnit   = TemperatureUnits.CelsiusUnit;
            }

            return;
        }

        /// <summary>
        /// True also when the value is missing or invalid, because the read then yields
        /// CelsiusUnit; only a stored in-range number naming another unit gives false.
        /// </summary>
        public bool IsCelsiusTemperatureUnit()
        {
            bool                                isCelciusUnit   = false;
            TemperatureUnits                    temperatureUnit = TemperatureUnits.CelsiusUnit;

            try
            {
                ReadTemperatureUnitSelection(out temperatureUnit);
                isCelciusUnit                   = (temperatureUnit == TemperatureUnits.CelsiusUnit);
            }
            catch
            {
                isCelciusUnit      = false;
            }

            return isCelciusUnit;
        }

        public bool WriteFlowUnitSelection(FlowUnits newFlowUnit)
        {
            bool                                isSucceeded     = false;
            string                              valueName       = REG_VOLUMETRIC_FLOW_RATE_UNIT_SELECTION;
            UInt32                              valueData       = VAL_DISABLE_FLAG;

            // Same guards as the other writes: no subkey or no handle means false with no registry
            // call.
            if (string.IsNullOrEmpty(Subkey) || string.IsNullOrWhiteSpace(Subkey))
            {
                return isSucceeded;
            }

            if (m_registryKeyManager == null)
            {
                return isSucceeded;
            }

            try
            {
                // FlowUnits is stored as its underlying number and is read back by
                // ReadFlowUnitSelection only when it is below the count of FlowUnits names.
                valueData                           = (UInt32)newFlowUnit;

                m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, valueName, valueData);
                isSucceeded                         = true;
            }
            catch
            {
                isSucceeded                         = false;
            }

            return isSucceeded;
        }

        public void ReadFlowUnitSelection(out FlowUnits pCurrentFlowUnit)
        {
            String                              valueName       = REG_VOLUMETRIC_FLOW_RATE_UNIT_SELECTION;
            UInt32                              currentValueData = VAL_DISABLE_FLAG;
            int                                 typeCount       = 0;

            // LPM is the fallback for every early return, for an out-of-range stored number and
            // for any exception.
            pCurrentFlowUnit                    = FlowUnits.LPM;

            if (string.IsNullOrEmpty(Subkey) || string.IsNullOrWhiteSpace(Subkey))
            {
                return;
            }

            if (m_registryKeyManager == null)
            {
                return;
            }

            if (!m_registryKeyManager.IsValueNameExist(BaseKey, Subkey, valueName))
            {
                return;
            }

            try
            {
                // For example, if FlowUnits has two names, stored 0 and 1 map back to members,
                // while 5 leaves LPM in place.
                typeCount                           = Enum.GetNames(typeof(FlowUnits)).Length;

                m_registryKeyManager.ReadDwordValue(BaseKey, Subkey, valueName, out currentValueData);

                if (currentValueData < typeCount)
                {
                    pCurrentFlowUnit                = (FlowUnits)currentValueData;
                }
            }
            catch
            {
                pCurrentFlowUnit                    = FlowUnits.LPM;
            }

            return;
        }

        /// <summary>
        /// True also when nothing valid is stored, because ReadFlowUnitSelection then yields LPM.
        /// </summary>
        public bool IsFlowRateUnit4LiterPerMinute()
        {
            bool                                islpmUnit       = false;
            FlowUnits                           flowUnit        = FlowUnits.LPM;

            try
            {
                ReadFlowUnitSelection(out flowUnit);

                islpmUnit                      = (flowUnit == FlowUnits.LPM);
            }
            catch
            {
                islpmUnit                      = false;
            }

            return islpmUnit;
        }

        //START : Implementation of IDispose
        /// <summary>
        /// dispose of MeasurementSystemManagement
        /// </summary>
        public void Dispose()
        {
            //public implementation of the Dispose pattern callable by consumers
            Dispose(true);

            //suppress finalization
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the specified disposing.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the first call does any work; when disposing is true the watcher is stopped,
            // and the finalizer also reaches here with true through the public Dispose.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    StopNotification();
                }

                //no unmanaged resources at this point to clean up
            }

            // Set outside the guard, so it is true after any call, whichever branch ran.
            IsDisposed          = true;
        }
        //END : Implementation of IDispose

        //END : PUBLIC METHODS

        //START : PROTECTED METHODS

        protected void OnTemperatureUnitChangeEvent(object sender, RegistryValueChangedEventArgs e)
        {
            // Skips raising when no handler is attached, since invoking a null delegate throws
            // NullReferenceException.
            if (TemperatureUnitChanged == null)
            {
                return;
            }

            // send an event to client
            TemperatureUnitChanged(sender, e);
        }

        /// <summary>
        /// Reached only from the change handler when the measurement system value name matches;
        /// sender is this instance.
        /// </summary>
        protected void OnMeasurementSystemChangeEvent(object sender, RegistryValueChangedEventArgs e)
        {
            if (MeasurementSystemChanged == null)
            {
                return;
            }

            // send an event to client
            MeasurementSystemChanged(sender, e);
        }

        /// <summary>
        /// Reached only from the change handler when the flow rate value name matches; sender is
        /// this instance.
        /// </summary>
        protected void OnVolumetricFlowRateUnitChangeEvent(object sender, RegistryValueChangedEventArgs e)
        {
            if (VolumetricFlowRateUnitChanged == null)
            {
                return;
            }

            // send an event to client
            VolumetricFlowRateUnitChanged(sender, e);
        }
        //END : PROTECTED METHODS


        //START : PRIVATE METHODS
        private bool InitObjects(string productName, string folderName, string folderName3)
        {
            bool                                isSucceeded     = false;
            string                              subkey          = string.Empty;
            List<string>                        keyList         = null;

            try
            {
                // The handle is created once and reused by every later registry call in this
                // class.
                if (m_registryKeyManager == null)
                {
                    m_registryKeyManager        = new RegistryKeyHandle();
                }

                BaseKey         = RegistryHive.LocalMachine;
                ProductName     = productName;
                // Builds the full path from the three segments; the meaning of the true argument
                // and the path layout are decided by RegistryNorranoKeyPath.
                subkey          = RegistryNorranoKeyPath.Get(productName, true, folderName, folderName3);
                Subkey          = subkey;

                keyList         = new List<string>();
                // ToPathList fills keyList from the full path. Each entry that contains a
                // backslash is created under LocalMachine if it is absent; blank entries and
                // entries without a backslash are skipped.
                RegistryNorranoKeyPath.ToPathList(subkey, ref keyList);
                foreach (var item in keyList)
                {
                    if (!string.IsNullOrEmpty(item) && !string.IsNullOrWhiteSpace(item))
                    {
                        if (item.IndexOf("\\") != -1)
                        {
                            if (!m_registryKeyManager.IsSubkeyExist(RegistryHive.LocalMachine, item))
                            {
                                m_registryKeyManager.CreateSubKey(RegistryHive.LocalMachine, item);
                            }
                        }
                    }
                }

                // The result reflects only whether the final subkey exists after the creation
                // pass; any exception gives false instead of propagating.
                isSucceeded                         = m_registryKeyManager.IsSubkeyExist(RegistryHive.LocalMachine, subkey);
            }
            catch
            {
                isSucceeded         = false;
            }

            return isSucceeded;
        }

        private void InitConfigVariables()
        {
            UInt32                              unknownValueData    = VAL_DISABLE_FLAG;

            try
            {
                // check whether the subkey exist or not
                if (!m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey))
                {
                    // Creates Subkey if InitObjects did not, so the value writes below have a key
                    // to go into.
                    m_registryKeyManager.CreateSubKey(BaseKey, Subkey);
                }

                // Each value is written only when it is absent, so selections saved earlier
                // survive construction. The seeds are 0 for the measurement system and flow rate
                // unit and 1 for the temperature unit, and the Read methods cast them back to
                // enums like any user choice.
                if (!m_registryKeyManager.IsValueNameExist(BaseKey, Subkey, REG_MEASUREMENT_SYSTEM_SELECTION))
                {
                    unknownValueData        = VAL_DISABLE_FLAG;
                    m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_MEASUREMENT_SYSTEM_SELECTION, unknownValueData);
                }

                if (!m_registryKeyManager.IsValueNameExist(BaseKey, Subkey, REG_TEMPERATURE_UNIT_SELECTION))
                {
                    unknownValueData        = VAL_ENABLE_FLAG;
                    m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_TEMPERATURE_UNIT_SELECTION, unknownValueData);
                }

                if (!m_registryKeyManager.IsValueNameExist(BaseKey, Subkey, REG_VOLUMETRIC_FLOW_RATE_UNIT_SELECTION))
                {
                    unknownValueData        = VAL_DISABLE_FLAG;
                    m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_VOLUMETRIC_FLOW_RATE_UNIT_SELECTION, unknownValueData);
                }
            }
            catch
            {
                // Rethrows with the original stack trace, so a failure here leaves the
                // constructor, unlike the other two init steps, which return a result.
                throw;
            }

            return;
        }

        private bool InitWatcher()
        {
            bool                                isSucceeded;
            List<string>                        valueNameList   = null;
            RegistryKey                         baseKey         = Registry.LocalMachine; 
            bool                                isLocalMachine;
            string                              subkeyForWatcher = string.Empty;

            // in order to use Registry Watcher we need to set up all conditions.
            if (m_registryValueChange != null)
            {
                // An existing watcher is kept, so a repeated call neither builds a second one nor
                // subscribes the handler twice.
                isSucceeded                     = true;
                return isSucceeded;
            }

            // Only LocalMachine can be watched; any other BaseKey returns false and leaves
            // m_registryValueChange null.
            if (BaseKey == RegistryHive.LocalMachine)
            {
                baseKey                         = Registry.LocalMachine;
                isLocalMachine                  = true;
            }
            else
            {
                isLocalMachine                  = false;
            }

            if (!isLocalMachine)
            {
                return false;
            }

            try
            {
                valueNameList                   = new List<string>();
                valueNameList.Add(REG_MEASUREMENT_SYSTEM_SELECTION);
                valueNameList.Add(REG_TEMPERATURE_UNIT_SELECTION);
                valueNameList.Add(REG_VOLUMETRIC_FLOW_RATE_UNIT_SELECTION);

                // Each backslash in Subkey is doubled before the path goes to RegistryValueChange;
                // for example, a\b becomes a\\b.
                subkeyForWatcher                = Subkey.Replace("\\", "\\\\");

                // The watcher gets all three value names, and the handler is attached before
                // Start, so changes reported once watching begins reach the handler.
                m_registryValueChange           = new RegistryValueChange(baseKey, subkeyForWatcher, valueNameList);
                m_registryValueChange.RegistryValueChanged += RegistryValueChange_RegistryValueChanged;
                m_registryValueChange.Start();

                isSucceeded                     = true;
            }
            catch
            {
                // If Start throws, the field already holds the new watcher, so a later call takes
                // the early return above instead of rebuilding it.
                isSucceeded         = false;
            }

            return isSucceeded;
        }

        private void RegistryValueChange_RegistryValueChanged(object sender, RegistryValueChangedEventArgs e)
        {
            // Notifications without a value name are dropped.
            if (string.IsNullOrEmpty(e.RegistryValueChangeData.ValueName) || string.IsNullOrWhiteSpace(e.RegistryValueChangeData.ValueName))
            {
                return;
            }

            // Names are compared case-insensitively with the invariant culture; the first match
            // raises its event with this instance as sender and returns, and a name that matches
            // none of the three raises nothing.
            if (String.Compare(e.RegistryValueChangeData.ValueName, REG_MEASUREMENT_SYSTEM_SELECTION, true, CultureInfo.InvariantCulture) == 0)
            {
                OnMeasurementSystemChangeEvent(this, e);
                return;
            }

            if (String.Compare(e.RegistryValueChangeData.ValueName, REG_TEMPERATURE_UNIT_SELECTION, true, CultureInfo.InvariantCulture) == 0)
            {
                OnTemperatureUnitChangeEvent(this, e);
                return;
            }

            if (String.Compare(e.RegistryValueChangeData.ValueName, REG_VOLUMETRIC_FLOW_RATE_UNIT_SELECTION, true, CultureInfo.InvariantCulture) == 0)
            {
                OnVolumetricFlowRateUnitChangeEvent(this, e);
                return;
            }
        }

        /// <summary>
        /// Restarts an existing watcher; it returns false when no watcher was built or Start
        /// throws, and it never builds one itself.
        /// </summary>
        private bool StartNotification()
        {
            bool                                isSucceeded     = false;
            if (m_registryValueChange == null)
            {
                return isSucceeded;
            }

            try
            {
                m_registryValueChange.Start();
                isSucceeded                     = true;
            }
            catch
            {
                isSucceeded                     = false;
            }

            return isSucceeded;
        }

        private void StopNotification()
        {
            // The null check lets Dispose complete when InitWatcher never built a watcher; there
            // is no catch, so an exception from Stop propagates out of Dispose.
            if (m_registryValueChange != null)
            {
                m_registryValueChange.Stop();
            }

            return;
        }
        //END : PRIVATE METHODS
    }
    //END class MeasurementSystemManagement
}
