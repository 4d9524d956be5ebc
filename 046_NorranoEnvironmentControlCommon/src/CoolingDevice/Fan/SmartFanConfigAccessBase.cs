/*
 * Base for SmartFanConfig stores: subclasses implement read, write and delete, may override
 * Exists, and call OnProfilesChanged to notify ProfilesChanged subscribers. Dispose only sets
 * IsDisposed, once, and changes no other state.
 */
using System;

using Norrano.WinRegistry;
using Norrano.Xml;


namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    internal abstract class SmartFanConfigAccessBase : IDisposable
    {
        public abstract void Read(ref SmartFanConfig pFanConfig);
        public abstract void Write(ref SmartFanConfig pFanConfig);

        public abstract void Delete();

        public event EventHandler ProfilesChanged;

        public virtual bool Exists
        {
            get { return false; }
        }

        public bool IsDisposed { get; protected set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (IsDisposed)
                return;

            IsDisposed = true;
        }

        /// <summary>
        /// Raises ProfilesChanged with this instance as the sender, whatever sender is passed in;
        /// does nothing when there are no subscribers.
        /// </summary>
        protected virtual void OnProfilesChanged(object sender, EventArgs e)
        {
            if (ProfilesChanged == null)
                return;

            ProfilesChanged(this, e);
        }
    }
}
