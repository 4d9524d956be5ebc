/*
 * Defines the contract for reading, writing and deleting a cycle-detection value together with a
 * list of SystemAlertDataConfig entries, leaving the storage to subclasses, which call OnChanged
 * to notify Changed subscribers.
 */
using System;
using System.Collections.Generic;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert
{
    abstract class SystemAlertDataConfigSimpleAccessBase : IDisposable
    {
        protected const String STR_XML_ROOT_ELEMENT_NAME = "SystemAlertDataConfig";
        protected const String STR_XML_ATRRIBYTE_SCANTIME = "CycleDetection";

        public abstract void Read(out Int32 cycleDetection);
        public abstract void Read(out Int32 cycleDetection, ref List<SystemAlertDataConfig> pAllSystemAlertDataConfigs);
        public abstract void Write(Int32 cycleDetection, List<SystemAlertDataConfig> newAllSystemAlertDataConfigs);
        public abstract void Delete();

        public event EventHandler Changed;

        /// <summary>
        /// Reports false unless a subclass overrides it.
        /// </summary>
        public virtual Boolean Exists { get { return false; } }

        public Boolean IsDisposed { get; protected set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Marks the object disposed the first time only; later calls do nothing here, so overrides
        /// can free their own resources.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (!IsDisposed)
            {
                IsDisposed = true;
            }
        }

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        protected void OnChanged(EventArgs e)
        {
            if (Changed != null)
            {
                Changed(this, e);
            }
        }
    }
}
