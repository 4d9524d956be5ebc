/*
 * Abstract base for overclock panel managers. It holds the support, method type and disposal
 * flags, requires subclasses to implement Enable, and offers six click events whose protected
 * raisers send this object and EventArgs.Empty. Dispose(bool) only sets IsDisposed; subclasses
 * that override it and call the base keep that flag accurate.
 */
using System;

namespace Norrano.WmiAcpi.Overclock.Management.Buttons
{
    public abstract class OverclockPanelManagementBase : IDisposable
    {
        public bool IsSupported { get; protected set; }
        /// <summary>
        /// The setters are protected, so only subclasses decide support and method type; the
        /// defaults are false and None.
        /// </summary>
        public ACPIMethodTypes MethodType { get; protected set; }
        public bool IsDisposed { get; protected set; }

        /// <summary>
        /// Suppresses finalization after disposing, so a finalizer declared in a subclass does not
        /// run again for a disposed object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Repeated calls are harmless: the flag is set the first time, and nothing else happens
        /// here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                IsDisposed = true;
            }
        }

        /// <summary>
        /// Each concrete manager decides how to switch the panel on or off and reports the outcome
        /// as a bool.
        /// </summary>
        public abstract bool Enable(bool bEnable);

        public event EventHandler RatioUpButtonClick;

        /// <summary>
        /// Each raiser returns quietly when no handler is attached.
        /// </summary>
        protected void OnRatioUpButtonClick()
        {
            if (RatioUpButtonClick == null)
            {
                return;
            }

            RatioUpButtonClick(this, EventArgs.Empty);
        }

        public event EventHandler RatioDownButtonClick;

        protected void OnRatioDownButtonClick()
        {
            if (RatioDownButtonClick == null)
            {
                return;
            }

            RatioDownButtonClick(this, EventArgs.Empty);
        }

        public event EventHandler BCLKUpButtonClick;

        protected void OnBCLKUpButtonClick()
        {
            if (BCLKUpButtonClick == null)
            {
                return;
            }

            BCLKUpButtonClick(this, EventArgs.Empty);
        }

        public event EventHandler BCLKDownButtonClick;

        protected void OnBCLKDownButtonClick()
        {
            if (BCLKDownButtonClick == null)
            {
                return;
            }

            BCLKDownButtonClick(this, EventArgs.Empty);
        }

        public event EventHandler BCLKGearUpButtonClick;

        protected void OnBCLKGearUpButtonClick()
        {
            if (BCLKGearUpButtonClick == null)
            {
                return;
            }

            BCLKGearUpButtonClick(this, EventArgs.Empty);
        }

        public event EventHandler BCLKGearDownButtonClick;

        protected void OnBCLKGearDownButtonClick()
        {
            if (BCLKGearDownButtonClick == null)
            {
                return;
            }

            BCLKGearDownButtonClick(this, EventArgs.Empty);
        }
    }
}
