/*
 * Adapts an OverclockPanel device object to OverclockPanelManagementBase. The constructor creates
 * the device and, only when the device reports support, marks itself supported with the GAS1 ACPI
 * method type and subscribes to the device's six button events. Each device event is re-raised
 * through the base helpers, so subscribers see this object as sender with empty arguments.
 */
using System;
using Norrano.WmiAcpi.Overclock.Buttons;

namespace Norrano.WmiAcpi.Overclock.Management.Buttons {

    public class OverclockPanelManagement : OverclockPanelManagementBase {

        private OverclockPanel m_controlObject;

        /// <summary>
        /// The device object is kept even when unsupported; without support no handlers are
        /// attached and no events are raised.
        /// </summary>
        public OverclockPanelManagement() {
            IsSupported = false;
            MethodType = ACPIMethodTypes.None;
            IsDisposed = false;
            m_controlObject = new OverclockPanel();
            if (!m_controlObject.IsSupported) {
                return;
            }

            IsSupported = true;
            MethodType = ACPIMethodTypes.GAS1AcpiMethod;
            m_controlObject.RatioUpButtonClick += new EventHandler(OverclockPanel_RatioUpButtonClick);
            m_controlObject.RatioDownButtonClick += new EventHandler(OverclockPanel_RatioDownButtonClick);
            m_controlObject.BCLKUpButtonClick += new EventHandler(OverclockPanel_BCLKUpButtonClick);
            m_controlObject.BCLKDownButtonClick += new EventHandler(OverclockPanel_BCLKDownButtonClick);
            m_controlObject.BCLKGearUpButtonClick += new EventHandler(OverclockPanel_BCLKGearUpButtonClick);
            m_controlObject.BCLKGearDownButtonClick += new EventHandler(OverclockPanel_BCLKGearDownButtonClick);
        }

        public override bool Enable(bool bEnable) {
            bool bOperationResult = false;

            if (m_controlObject == null) {
                return bOperationResult;
            }

            if (!m_controlObject.IsSupported) {
                return bOperationResult;
            }

            // Unlike the eco/turbo wrappers, there is no try/catch here, so an exception from the
            // device call reaches the caller.
            bOperationResult = m_controlObject.Enable(bEnable);
            return bOperationResult;
        }

        /// <summary>
        /// The device's sender and arguments are dropped; the base helper raises with this object
        /// and EventArgs.Empty.
        /// </summary>
        private void OverclockPanel_RatioUpButtonClick(object sender, EventArgs e) {
            OnRatioUpButtonClick();
        }

        private void OverclockPanel_RatioDownButtonClick(object sender, EventArgs e) {
            OnRatioDownButtonClick();
        }

        private void OverclockPanel_BCLKUpButtonClick(object sender, EventArgs e) {
            OnBCLKUpButtonClick();
        }

        private void OverclockPanel_BCLKDownButtonClick(object sender, EventArgs e) {
            OnBCLKDownButtonClick();
        }

        private void OverclockPanel_BCLKGearUpButtonClick(object sender, EventArgs e) {
            OnBCLKGearUpButtonClick();
        }

        private void OverclockPanel_BCLKGearDownButtonClick(object sender, EventArgs e) {
            OnBCLKGearDownButtonClick();
        }
    }
}
