/*
 * Defines the shared surface of overclock panel back ends: one Enable call plus six button events
 * for ratio up/down, base clock up/down and gear up/down. Subclasses set IsSupported and
 * MethodType and raise events through the parameterless protected helpers, which always pass this
 * object as sender and EventArgs.Empty. Dispose follows the standard pattern, guarded by
 * IsDisposed.
 */
using System;

namespace Norrano.WmiAcpi.Overclock.Management.Buttons {

    public abstract class OverclockPanelManagementBase : IDisposable {

        public abstract bool Enable(bool bEnable);

        public event EventHandler RatioUpButtonClick;
        public event EventHandler RatioDownButtonClick;
        public event EventHandler BCLKUpButtonClick;
        public event EventHandler BCLKDownButtonClick;
        public event EventHandler BCLKGearUpButtonClick;
        public event EventHandler BCLKGearDownButtonClick;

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
        /// Only sets the flag; repeated calls return at once.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (IsDisposed) {
                return;
            }
            IsDisposed = true;
        }

        /// <summary>
        /// Each helper checks for subscribers before raising, so an event nobody listens to is
        /// skipped.
        /// </summary>
        protected void OnRatioUpButtonClick() {
            if (RatioUpButtonClick != null) {
                RatioUpButtonClick(this, EventArgs.Empty);
            }
        }

        protected void OnRatioDownButtonClick() {
            if (RatioDownButtonClick != null) {
                RatioDownButtonClick(this, EventArgs.Empty);
            }
        }

        protected void OnBCLKUpButtonClick() {
            if (BCLKUpButtonClick != null) {
                BCLKUpButtonClick(this, EventArgs.Empty);
            }
        }

        protected void OnBCLKDownButtonClick() {
            if (BCLKDownButtonClick != null) {
                BCLKDownButtonClick(this, EventArgs.Empty);
            }
        }

        protected void OnBCLKGearUpButtonClick() {
            if (BCLKGearUpButtonClick != null) {
                BCLKGearUpButtonClick(this, EventArgs.Empty);
            }
        }

        protected void OnBCLKGearDownButtonClick() {
            if (BCLKGearDownButtonClick != null) {
                BCLKGearDownButtonClick(this, EventArgs.Empty);
            }
        }

    }
}
