/*
 * Adapts OverclockButtons to OverclockButtonManagementBase, mapping Enable to EnableEcoTurbo,
 * ReadMode to GetEcoTurboMode and WriteMode to TurnOnLedButton. The constructor marks the object
 * supported with the OC panel method type whenever the device is supported, then skips event
 * subscription when the ASL version is non-zero and the capability word is zero. Eco, turbo and
 * normal clicks are re-raised through the base class, ratio and base clock clicks go to
 * OnRatioClick and OnBaseClockClick, and test and panel notifications are only written to the
 * console.
 */
using System;
using Norrano.WmiAcpi.Overclock.Buttons;

namespace Norrano.WmiAcpi.Overclock.Management.Buttons {

    public class EcoTurboButtonsOCPanelManagement : OverclockButtonManagementBase {

        private OverclockButtons m_overclockButtonsManager;

        /// <summary>
        /// The device object is kept even when unsupported, so Dispose can still release it.
        /// </summary>
        public EcoTurboButtonsOCPanelManagement() {
            IsSupported = false;
            MethodType = ACPIMethodTypes.None;
            IsDisposed = false;

            m_overclockButtonsManager = new OverclockButtons();
            if (!m_overclockButtonsManager.IsSupported) {
                return;
            }

            IsSupported = true;
            MethodType = ACPIMethodTypes.OCPanelMethod;
            if ((m_overclockButtonsManager.AslVersion > 0) && (m_overclockButtonsManager.Capability == 0)) {
                return;
            }
            m_overclockButtonsManager.TestNotified += new EventHandler(OverclockButtons_TestNotified);
            m_overclockButtonsManager.OCPanelNotified += new EventHandler(OverclockButtons_OCPanelNotified);
            m_overclockButtonsManager.RatioClick += new OverclockButtonClickEventHandler(OverclockButtons_RatioClick);
            m_overclockButtonsManager.BaseClockClick += new OverclockButtonClickEventHandler(OverclockButtons_BaseClockClick);
            m_overclockButtonsManager.EcoButtonClick += new EventHandler(OverclockButtons_EcoButtonClick);
            m_overclockButtonsManager.TurboButtonClick += new EventHandler(OverclockButtons_TurboButtonClick);
            m_overclockButtonsManager.NormalButtonClick += new EventHandler(OverclockButtons_NormalButtonClick);
        }

        /// <summary>
        /// Also returns false when the device's capability gate (bits 2, 16 or 32) refuses the
        /// call.
        /// </summary>
        public override bool Enable(bool bEnable) {
            bool bOperationResult = false;

            if (m_overclockButtonsManager == null) {
                return bOperationResult;
            }

            if (!m_overclockButtonsManager.IsSupported) {
                return bOperationResult;
            }

            try {
                bOperationResult = m_overclockButtonsManager.EnableEcoTurbo(bEnable);
            }
            catch {
                bOperationResult = false;
            }

            return bOperationResult;
        }

        /// <summary>
        /// pCurrentMode is Normal on every failure path, including an out-of-range raw value from
        /// the device.
        /// </summary>
        public override bool ReadMode(out EcoTurboModes pCurrentMode) {
            bool bOperationResult = false;
            pCurrentMode = EcoTurboModes.Normal;

            if (m_overclockButtonsManager == null) {
                return bOperationResult;
            }

            if (!m_overclockButtonsManager.IsSupported) {
                return bOperationResult;
            }

            try {
                bOperationResult = m_overclockButtonsManager.GetEcoTurboMode(out pCurrentMode);
            }
            catch {
                bOperationResult = false;
            }

            return bOperationResult;
        }

        /// <summary>
        /// TurnOnLedButton sends the enum's numeric value, not the EcoTurboModeConvertor value, and
        /// needs capability bit 2 or 32; other boards get false.
        /// </summary>
        public override bool WriteMode(EcoTurboModes newMode) {
            bool bOperationResult = false;

            if (m_overclockButtonsManager == null) {
                return bOperationResult;
            }

            if (!m_overclockButtonsManager.IsSupported) {
                return bOperationResult;
            }

            try {
                bOperationResult = m_overclockButtonsManager.TurnOnLedButton(newMode);
            }
            catch {
                bOperationResult = false;
            }

            return bOperationResult;
        }

        /// <summary>
        /// Disposes the device only on the explicit path and sets IsDisposed itself instead of
        /// calling the base.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (IsDisposed) {
                return;
            }
            if (disposing) {
                if (m_overclockButtonsManager != null) {
                    m_overclockButtonsManager.Dispose();
                }
            }

            IsDisposed = true;
        }

        protected void OnRatioClick(object sender, OverclockButtonClickEventArgs e) {
        }

        protected void OnBaseClockClick(object sender, OverclockButtonClickEventArgs e) {
        }      

        private void OverclockButtons_TestNotified(object sender, EventArgs e) {
            Console.WriteLine("OverclockButtons_TestNotified enter");
        }

        private void OverclockButtons_OCPanelNotified(object sender, EventArgs e) {
            Console.WriteLine("OverclockButtons_OCPanelNotified enter");
        }

        private void OverclockButtons_RatioClick(object sender, OverclockButtonClickEventArgs e) {
            OnRatioClick(this, e);
        }

        private void OverclockButtons_BaseClockClick(object sender, OverclockButtonClickEventArgs e) {
            OnBaseClockClick(this, e);
        }

        /// <summary>
        /// Re-raised through the base class with this object as sender.
        /// </summary>
        private void OverclockButtons_EcoButtonClick(object sender, EventArgs e) {
            OnEcoButtonClick(this, e);
        }

        private void OverclockButtons_TurboButtonClick(object sender, EventArgs e) {
            OnTurboButtonClick(this, e);
        }

        private void OverclockButtons_NormalButtonClick(object sender, EventArgs e) {
            OnNormalButtonClick(this, e);
        }
    }
}
