/*
 * Defines the shared surface of eco/turbo button back ends: enable the buttons, read and write the
 * mode, and raise eco, turbo and normal click events. Subclasses set IsSupported and MethodType in
 * their constructors and raise events through the protected helpers; Dispose follows the standard
 * pattern, with a flag that makes repeated calls do nothing.
 */
using System;
using Norrano.WmiAcpi.Overclock.Buttons;

namespace Norrano.WmiAcpi.Overclock.Management.Buttons {

    public abstract class OverclockButtonManagementBase : IDisposable {

        public abstract bool Enable(bool bEnable);
        public abstract bool ReadMode(out EcoTurboModes pCurrentMode);
        public abstract bool WriteMode(EcoTurboModes newMode);

        public event EventHandler EcoButtonClick;
        public event EventHandler TurboButtonClick;
        public event EventHandler NormalButtonClick;

        // Indicates whether object was initialized successfully
        public bool IsSupported { get; protected set; }

        // Indicates which method of ACPI BIOS/EC is supported on current platform 
        public ACPIMethodTypes MethodType { get; protected set; }

        // indicates whether the object has been disposed
        public bool IsDisposed { get; protected set; }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only sets the flag; the two subclasses override this without calling it and set
        /// IsDisposed themselves.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (IsDisposed) {
                return;
            }
            IsDisposed = true;
        }

        /// <summary>
        /// Each helper raises its event only when a handler is attached, using the sender it is
        /// given.
        /// </summary>
        protected void OnEcoButtonClick(object sender, EventArgs e) {
            if (EcoButtonClick != null) {
                EcoButtonClick(sender, e);
            }
        }

        protected void OnTurboButtonClick(object sender, EventArgs e) {
            if (TurboButtonClick != null) {
                TurboButtonClick(sender, e);
            }
        }

        protected void OnNormalButtonClick(object sender, EventArgs e) {
            if (NormalButtonClick != null) {
                NormalButtonClick(sender, e);
            }
        }
    }
}
