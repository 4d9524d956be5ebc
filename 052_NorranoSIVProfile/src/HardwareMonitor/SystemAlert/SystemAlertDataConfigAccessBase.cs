/*
 * Declares the contract for loading, saving and deleting stored system-alert settings: a
 * cycle-detection value plus alert config lists grouped by frequency, voltage, fan, temperature
 * and power. The Read and Write overloads differ only in how many category lists they carry, from
 * none in the cycle-only Read up to all five. Derived classes supply the storage work, can raise
 * Changed through OnChanged and can override Exists. Disposal at this level only sets IsDisposed.
 */
using System;
using System.Collections.Generic;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert
{
    internal abstract class SystemAlertDataConfigAccessBase : IDisposable
    {
        /// <summary>
        /// Protected so derived classes share one root-element name and one attribute name for the
        /// cycle-detection value.
        /// </summary>
        protected const string STR_XML_ROOT_ELEMENT_NAME = "SystemAlertDataConfig";
        protected const string STR_XML_ATRRIBYTE_SCANTIME = "CycleDetection";

        public event EventHandler Changed;

        /// <summary>
        /// Returns false unless a derived class overrides it.
        /// </summary>
        public virtual bool Exists
        {
            get { return false; }
        }
        public bool IsDisposed
        {
            get;
            protected set;
        }

        /// <summary>
        /// Parameters are ref, so an implementation may replace the caller's value and list
        /// objects, not just fill them.
        /// </summary>
        public abstract void Read(ref int cycleDetection);
        public abstract void Read(ref int cycleDetection, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs);
        public abstract void Read(ref int cycleDetection, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs);
        public abstract void Read(ref int cycleDetection, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs, ref List<SystemAlertDataConfig> pPowerAlertConfigs);
        /// <summary>
        /// Here cycleDetection is passed by value while the lists stay ref, in the same order as
        /// the matching Read overloads.
        /// </summary>
        public abstract void Write(int cycleDetection, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs);
        public abstract void Write(int cycleDetection, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs);
        public abstract void Write(int cycleDetection, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs, ref List<SystemAlertDataConfig> pPowerAlertConfigs);

        public abstract void DeleteFile();

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The IsDisposed check makes repeat calls do nothing; the disposing flag is not read at
        /// this level.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                IsDisposed = true;
            }
        }

        /// <summary>
        /// With no subscribers it returns at once; otherwise this instance is passed as the sender.
        /// </summary>
        protected void OnChanged(EventArgs e)
        {
            if (Changed == null)
                return;
            Changed(this, e);
        }
    }
}
