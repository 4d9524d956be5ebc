/*
 * Defines the contract for a store that reads, writes and deletes the combined alert config list
 * together with a cycle-detection integer. Subclasses call OnChanged to raise Changed when their
 * backing data changes. The constants name the XML root element and the cycle-detection attribute
 * that both stores use.
 */
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert
{
    internal abstract class SystemAlertDataConfigSimpleAccessBase : IDisposable
    {
        public abstract void Read(out Int32 cycleDetection);

        public abstract void Read(out Int32 cycleDetection, ref List<SystemAlertDataConfig> pAllSystemAlertDataConfigs);

        public abstract void Write(Int32 cycleDetection, List<SystemAlertDataConfig> newAllSystemAlertDataConfigs);

        public abstract void Delete();

        public event EventHandler Changed;

        /// <summary>
        /// Defaults to false; stores override it to report whether their backing data is present.
        /// </summary>
        public virtual Boolean Exists
        {
            get { return false; }
        }

        public Boolean IsDisposed { get; protected set; }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(obj: this);
        }

        /// <summary>
        /// The base only marks the object disposed; overrides add their own cleanup and set
        /// IsDisposed themselves.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (!IsDisposed)
            {
                IsDisposed = true;
            }
        }

        /// <summary>
        /// Does nothing when no handler is subscribed; handlers receive this store as the sender.
        /// </summary>
        protected void OnChanged(EventArgs e)
        {
            if (this.Changed == null)
            {
                return;
            }

            this.Changed(this, e);
        }

        protected SystemAlertDataConfigSimpleAccessBase() { }

        protected const String STR_XML_ROOT_ELEMENT_NAME = "SystemAlertDataConfig";

        protected const String STR_XML_ATRRIBYTE_SCANTIME = "CycleDetection";
    }
}
