/*
 * Reads fan, temperature and voltage sensors through the BIOS health wrapper and turns each one
 * into a common monitored-data entry with a type, unit, title, device id, timestamp and scaled
 * value. The constructor creates the wrapper and a reusable buffer, then takes one full reading to
 * set the fan, voltage and temperature counts inherited from HardwareMonitor. Each read clears the
 * caller's collection and refills it. Frequency readings are added after the sensor readings when
 * their flag is set, and processor energy readings after those when theirs is set. The per-type
 * read refreshes the shared buffer and passes it to the filtering overload.
 */
using System;

using CommonDef = Norrano.EnvironmentControl.Common;

using Microsoft.Win32.SafeHandles;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.HardwareMonitor
{
    class HardwareMonitorSmi : HardwareMonitor
    {
        #region == member variables ==
        /// <summary>
        /// Created once in InitObjects; if this wrapper is null or its Supported is false, every
        /// read returns with the caller's collection left empty.
        /// </summary>
        ComputerSystemHardware.BIOS.EasyMethods.EasyHealthComWrapper m_easyHealthMgr;
        /// <summary>
        /// Scratch collection that every per-type read refills, so its contents only reflect the
        /// latest such call.
        /// </summary>
        CommonDef.HardwareMonitor.HardwareMonitoredDataCollection m_allDataCollection;

        #endregion == member variables ==

        /// <summary>
        /// Multi-language mode is on by default.
        /// </summary>
        public HardwareMonitorSmi()
            : this(true)
        {
        }


        public HardwareMonitorSmi(bool bEnableMultiLanguage)
        {
            // Failures here are swallowed, so construction does not throw; a throw from inside
            // InitObjects has already set Supported to false.
            try
            {
                EnableMultiLanguage = bEnableMultiLanguage;
                InitObjects(bEnableMultiLanguage);
            }
            catch { }
        }

        public override void GetCurrentMonitoredData(
                ref CommonDef.HardwareMonitor.HardwareMonitoredDataCollection pHwMonitoredDatas
                )
        {
            try
            {
                RetrieveCurrentMonitoredData(
                        ref pHwMonitoredDatas
                        );
            }
            catch { throw; }
        }

        public override void GetCurrentMonitoredData(
                ref CommonDef.HardwareMonitor.HardwareMonitoredDataCollection pHwMonitoredDatas,
                bool bFrequencyDatas
                )
        {
            try
            {
                // This overload always leaves out processor energy data.
                RetrieveCurrentMonitoredData(
                        ref pHwMonitoredDatas,
                        bFrequencyDatas,
                        false
                        );
            }
            catch { throw; }
        }

        public override void GetCurrentMonitoredData(
                ref CommonDef.HardwareMonitor.HardwareMonitoredDataCollection pHwMonitoredDatas,
                bool bFrequencyDatas,
                bool bProcessorEnergyDatas
                )
        {
            try
            {
                RetrieveCurrentMonitoredData(
                        ref pHwMonitoredDatas,
                        bFrequencyDatas,
                        bProcessorEnergyDatas
                        );
            }
            catch { throw; }
        }

        public override void GetCurrentMonitoredData(
                CommonDef.HardwareMonitor.SensorTypes sensorType,
                ref CommonDef.HardwareMonitor.HardwareMonitoredDataCollection pHwMonitoredDatas
                )
        {
            try
            {
                // Takes a fresh full reading, with frequency included, into the shared buffer
                // before filtering, so each call costs a complete sensor read.
                RetrieveCurrentMonitoredData( ref m_allDataCollection );
                RetrieveCurrentMonitoredData(
                        sensorType,
                        ref m_allDataCollection,
                        ref pHwMonitoredDatas
                        );
            }
            catch { throw; }
        }


        public override bool IsSubzeroTemperatureDeviceUUID(
               ushort targetDeviceUUID
               )
        {
            // No device is treated as subzero-capable by this monitor.
            return false;
        }

        public override bool IsValueOutOfRange4Temperature(
               ushort targetDeviceUUID,
               float targetValue
               )
        {
            // No temperature reading is reported as out of range by this monitor.
            return false;
        }


        #region == private methods ==
        void InitObjects(bool bEnableMultiLanguage)
        {
            try
            {
                EnableMultiLanguage = bEnableMultiLanguage;
                // The null checks keep an existing wrapper and buffer if this runs again.
                if( m_easyHealthMgr == null )
                { m_easyHealthMgr = new ComputerSystemHardware.BIOS.EasyMethods.EasyHealthComWrapper( bEnableMultiLanguage ); }
                if( m_allDataCollection == null )
                { m_allDataCollection = new CommonDef.HardwareMonitor.HardwareMonitoredDataCollection(); }
                // Set to true before the counting pass; if that pass throws, both it and the catch
                // below set Supported back to false before rethrowing.
                Supported = true;
                InitMemberVariables();
            }
            catch
            {
                Supported = false;
                throw;
            }
        }

        void InitMemberVariables()
        {
            try
            {
                CommonDef.HardwareMonitor.HardwareMonitoredDataCollection allHwMonitoredDatas = new CommonDef.HardwareMonitor.HardwareMonitoredDataCollection();
                CommonDef.HardwareMonitor.HardwareMonitoredDataCollection hwMonitoredDatas = new CommonDef.HardwareMonitor.HardwareMonitoredDataCollection();

                // One full read feeds all three counts, so they describe the same moment instead
                // of three separate reads.
                RetrieveCurrentMonitoredData(
                        ref allHwMonitoredDatas
                        );
                RetrieveCurrentMonitoredData(
                        CommonDef.HardwareMonitor.SensorTypes.Fan,
                        ref allHwMonitoredDatas,
                        ref hwMonitoredDatas
                        );
                FanCount = hwMonitoredDatas.Count;

                RetrieveCurrentMonitoredData(
                        CommonDef.HardwareMonitor.SensorTypes.Voltage,
                        ref allHwMonitoredDatas,
                        ref hwMonitoredDatas
                        );
                VoltageCount = hwMonitoredDatas.Count;

                RetrieveCurrentMonitoredData(
                        CommonDef.HardwareMonitor.SensorTypes.Temperature,
                        ref allHwMonitoredDatas,
                        ref hwMonitoredDatas
                        );
                TemperatureCount = hwMonitoredDatas.Count;
            }
            catch
            {
                Supported = false;
                throw;
            }
        }

        /// <summary>
        /// Full read with frequency included and energy left out, used for the counting pass, for
        /// the one-argument public overload and for the per-type read.
        /// </summary>
        void RetrieveCurrentMonitoredData(
                ref CommonDef.HardwareMonitor.HardwareMonitoredDataCollection pHwMonitoredDatas
                )
        {
            RetrieveCurrentMonitoredData(
                    ref pHwMonitoredDatas,
                    true,
                    false
                    );
        }

        void RetrieveCurrentMonitoredData(
                ref CommonDef.HardwareMonitor.HardwareMonitoredDataCollection pHwMonitoredDatas,
                bool bFrequencyDatas,
                bool bProcessorEnergyDatas
                )
        {
            // check if previous datas
            if( pHwMonitoredDatas.Count > 0 )
            { pHwMonitoredDatas.Clear(); }

            // On this early return the collection stays cleared, and the frequency and energy
            // steps are skipped as well.
            if( m_easyHealthMgr == null )
            { return; }

            if( m_easyHealthMgr.Supported == false )
            { return; }


            // access SMI
            // -> get fan, voltage, temperature datas
            try
            {
                // An exception from the read or from the per-sensor loop is caught at the end of
                // this block; readings added before it stay in the caller's collection, and the
                // method goes on to the frequency and energy steps.
                List<ComputerSystemHardware.BIOS.EasyMethods.EasyHealthDeviceDescription> allSensorDatas
                    = new List<ComputerSystemHardware.BIOS.EasyMethods.EasyHealthDeviceDescription>();

                m_easyHealthMgr.GetCurrentValue( ref allSensorDatas );

                // order by device uuid
                if( allSensorDatas.Count > 1 )
                { allSensorDatas.Sort( (x, y) => x.DeviceUUID.CompareTo( y.DeviceUUID ) ); }

                foreach( var sensorData in allSensorDatas )
                {
                    ComputerSystemHardware.BIOS.EasyMethods.EASY_HEALTH_DEVICE_TYPE deviceType
                        = Norrano.ComputerSystemHardware.BIOS.EasyMethods.EASY_HEALTH_DEVICE_TYPE.Voltage;

                    CommonDef.HardwareMonitor.HardwareMonitoredData hwMonitoredData
                        = new CommonDef.HardwareMonitor.HardwareMonitoredData();
                    // Each reading gets its own local timestamp, taken before its title and value
                    // are filled in.
                    hwMonitoredData.DetectionTime = System.DateTime.Now;

                    // check classification
                    deviceType = (Norrano.ComputerSystemHardware.BIOS.EasyMethods.EASY_HEALTH_DEVICE_TYPE)sensorData.Attribute.Classification;
                    // Classifications other than Fan, Thermal and Voltage leave the iteration
                    // through continue, so those sensors never reach the collection.
                    switch( deviceType )
                    {
                        case ComputerSystemHardware.BIOS.EasyMethods.EASY_HEALTH_DEVICE_TYPE.Fan:
                            hwMonitoredData.Type = CommonDef.HardwareMonitor.SensorTypes.Fan;
                            // Units are fixed labels per type; Value is not converted beyond the
                            // division by resolution.
                            hwMonitoredData.Unit = "RPM";
                            break;
                        case ComputerSystemHardware.BIOS.EasyMethods.EASY_HEALTH_DEVICE_TYPE.Thermal:
                            hwMonitoredData.Type = CommonDef.HardwareMonitor.SensorTypes.Temperature;
                            hwMonitoredData.Unit = "℃";
                            break;
                        case ComputerSystemHardware.BIOS.EasyMethods.EASY_HEALTH_DEVICE_TYPE.Voltage:
                            hwMonitoredData.Type = CommonDef.HardwareMonitor.SensorTypes.Voltage;
                            hwMonitoredData.Unit = "V";
                            break;
                        default:
                            continue;
                    }

                    // Title
                    string title = string.Empty;
                    // The title is looked up by device id on every read, not cached.
                    m_easyHealthMgr.GetTitle( sensorData.DeviceUUID, out title );
                    hwMonitoredData.Title = title;
                    hwMonitoredData.DeviceUUID = sensorData.DeviceUUID;

                    // 溫度是屬於有號的數值，所以要做特殊處理
                    if( sensorData.CurrentValue > 0 && sensorData.Resolution > 0 )
                    {
                        // A raw value or resolution of zero or below gives a Value of 0 instead of
                        // a division. Examples: Thermal raw 300 with resolution 10 gives 30.0;
                        // Thermal raw 2500 is above 1280, becomes -50 and gives -5.0; Thermal raw
                        // exactly 1280 is not adjusted; Fan raw 2400 with resolution 1 gives 2400,
                        // since only Thermal values are shifted.
                        float currentValue = sensorData.CurrentValue;
                        float resolution = sensorData.Resolution;

                        // 如果是 Temperature 則需扣掉 2550
                        if( deviceType == Norrano.ComputerSystemHardware.BIOS.EasyMethods.EASY_HEALTH_DEVICE_TYPE.Thermal
                                && currentValue > 1280 )
                        { currentValue -= 2550; }

                        // Value
                        hwMonitoredData.Value = currentValue / resolution;
                    }
                    else
                    { hwMonitoredData.Value = 0; }

                    // add data to hw collection
                    pHwMonitoredDatas.Add( hwMonitoredData );
                }
            }
            catch { }


            // ==> frequency ?
            // A frequency read failure is swallowed, and the readings gathered so far are still
            // returned.
            if( bFrequencyDatas )
            try
            {
                CommonDef.HardwareMonitor.HardwareMonitoredDataCollection hwMonitoredDatas
                    = new CommonDef.HardwareMonitor.HardwareMonitoredDataCollection();
                // Frequency readings are appended after all sensor readings, which keep their
                // device-id order.
                RetrieveCurrentFrequency(
                        ref hwMonitoredDatas
                        );
                // add to return collection
                foreach( var hwMonitoredData in hwMonitoredDatas )
                { pHwMonitoredDatas.Add( hwMonitoredData ); }
            }
            catch {} ;


            // ==> processor energy ?
            if( bProcessorEnergyDatas == false ) { return; }
            // This point is reached whether or not frequency was requested. Energy data depends
            // only on its own flag.
            try
            {
                CommonDef.HardwareMonitor.HardwareMonitoredDataCollection hwMonitoredDatas
                   = new CommonDef.HardwareMonitor.HardwareMonitoredDataCollection();
                RetrieveCurrentEnergy(
                       ref hwMonitoredDatas
                       );
                // add to return collection
                foreach( var hwMonitoredData in hwMonitoredDatas )
                { pHwMonitoredDatas.Add( hwMonitoredData ); }
            }
            catch {} ;
        }
        #endregion == private methods ==
    }
}
