/*
 * Adapts EcoTurboButtons to OverclockButtonManagementBase. The constructor creates the device
 * object once; when it reports support, this object marks itself supported with the GAS1 ACPI
 * method type and forwards the device's three click events as its own. Enable, ReadMode and
 * WriteMode pass straight through after null and support checks and turn any exception into false,
 * and Dispose releases the device object.
 */
using System;
using Norrano.WmiAcpi.Overclock.Buttons;

namespace Norrano.WmiAcpi.Overclock.Management.Buttons {

    public class EcoTurboButtonsManagement : OverclockButtonManagementBase {

        private EcoTurboButtons m_overclockButtonsManager;

        /// <summary>
        /// The device object is kept even when unsupported, so Dispose can still release it;
        /// handlers are attached only in the supported case.
        /// </summary>
        public EcoTurboButtonsManagement() {
            IsSupported = false;
            MethodType = ACPIMethodTypes.None;
            IsDisposed = false;

            m_overclockButtonsManager = new EcoTurboButtons();
            if (!m_overclockButtonsManager.IsSupported) {
                return;
            }

            IsSupported = true;
            MethodType = ACPIMethodTypes.GAS1AcpiMethod;
            m_overclockButtonsManager.EcoButtonClick += new EventHandler(EcoTurboButtons_EcoButtonClick);
            m_overclockButtonsManager.TurboButtonClick += new EventHandler(EcoTurboButtons_TurboButtonClick);
            m_overclockButtonsManager.NormalButtonClick += new EventHandler(EcoTurboButtons_NormalButtonClick);
        }

        public override bool Enable(bool bEnable) {
            bool bOperationResult = false;

            if (m_overclockButtonsManager == null) {
                return bOperationResult;
            }

            if (!m_overclockButtonsManager.IsSupported) {
                return bOperationResult;
            }

            try {
                bOperationResult = m_overclockButtonsManager.Enable(bEnable);
            }
            catch {
                bOperationResult = false;
            }

            return bOperationResult;
        }

        /// <summary>
        /// pCurrentMode is Normal when the device is missing or unsupported, matching the device's
        /// own failure default.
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
                bOperationResult = m_overclockButtonsManager.ReadMode(out pCurrentMode);
            }
            catch {
                bOperationResult = false;
            }

            return bOperationResult;
        }

        public override bool WriteMode(EcoTurboModes newMode) {
            bool bOperationResult = false;

            if (m_overclockButtonsManager == null) {
                return bOperationResult;
            }

            if (!m_overclockButtonsManager.IsSupported) {
                return bOperationResult;
            }

            try {
                bOperationResult = m_overclockButtonsManager.WriteMode(newMode);
            }
            catch {
                bOperationResult = false;
            }

            return bOperationResult;
        }

        /// <summary>
        /// Disposes the device only on the explicit path; the base Dispose(bool) is not called, so
        /// IsDisposed is set here.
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

        /// <summary>
        /// Re-raised with this wrapper as sender, so subscribers see the wrapper and not the device
        /// object.
        /// </summary>
        private void EcoTurboButtons_EcoButtonClick(object sender, EventArgs e) {
            OnEcoButtonClick(this, e);
        }

        private void EcoTurboButtons_TurboButtonClick(object sender, EventArgs e) {
            OnTurboButtonClick(this, e);
        }

        private void EcoTurboButtons_NormalButtonClick(object sender, EventArgs e) {
            OnNormalButtonClick(this, e);
        }
    }
}
