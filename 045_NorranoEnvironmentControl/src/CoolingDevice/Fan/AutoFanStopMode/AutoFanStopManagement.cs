/*
 * Picks a hardware back end for automatic fan-stop control when the object is built, then hands
 * every later read or write to it. The constructor finds the processor vendor and reads a
 * motherboard group number for that vendor. It compares that number with vendor-specific
 * thresholds to choose one of several IAutoFanStop regulators. The result is stored in
 * m_autoFanStopManager, and IsSupported is set from it. The public methods return false without
 * touching hardware when no regulator exists or support is false.
 */
namespace Norrano.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode
{
    using System;
    using System.Collections.Generic;

    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode;
    using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
    using Norrano.EnvironmentControl.Mainboard.GroupNumber.Intel;
    using Norrano.EnvironmentControl.Mainboard.GroupNumber.Amd;
    using Norrano.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode.Intel.IT86XX;
    using Norrano.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode.Amd.IT86XX;
    using Norrano.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode.Wmi;
    using Norrano.Processor;

    /// <summary>
    /// Implements IAutoFanStopManagement as a gatekeeper in front of one IAutoFanStop regulator.
    /// That regulator is chosen once, in the constructor, and is never replaced.
    /// </summary>
    [Serializable]
    public class AutoFanStopManagement : IAutoFanStopManagement
    {
        #region Constructor
        /// <summary>
        /// The properties are reset before InitObjects runs, so an unsupported board reports zero
        /// counts and group 0. The constructor ignores InitObjects' return value, so IsSupported is
        /// the only visible outcome.
        /// </summary>
        public AutoFanStopManagement()
        {
            FanControlCount = 0;
            FanTachometerInputCount = 0;
            TemperatureInputCount = 0;
            IsSupported = false;
            GroupNumber = 0;
            InitObjects();
        }
        #endregion

        #region Public properties
        public int FanControlCount
        {
            get;
            protected set;
        }

        public int FanTachometerInputCount
        {
            get;
            protected set;
        }

        public int TemperatureInputCount
        {
            get;
            protected set;
        }

        public bool IsSupported
        {
            get;
            protected set;
        }

        public System.UInt64 GroupNumber
        {
            get;
            protected set;
        }

        public static System.Object Instance
        {
            get;
            set;
        }

        #endregion

        #region IAutoFanStopManagement interfaces
        /// <summary>
        /// Returns false for a null list, a missing regulator or an unsupported board. Otherwise
        /// the regulator's result is returned and it fills the list.
        /// </summary>
        public bool Read(ref List<AutoFanStopConfig> pCurrentAutoFanStopConfigs)
        {
            bool bRet = false;
            if (null == pCurrentAutoFanStopConfigs)
            {
                return bRet;
            }

            // The list is cleared before the support checks, so a caller's list ends up empty even
            // when the read fails.
            if (0 < pCurrentAutoFanStopConfigs.Count)
            {
                pCurrentAutoFanStopConfigs.Clear();
            }

            if (null == m_autoFanStopManager)
            {
                return bRet;
            }

            if (!IsSupported)
            {
                return bRet;
            }

            bRet = m_autoFanStopManager.Read(ref pCurrentAutoFanStopConfigs);
            return bRet;
        }

        /// <summary>
        /// The list is passed to the regulator unchecked, so any null or content checks are the
        /// regulator's job.
        /// </summary>
        public bool Write(List<AutoFanStopConfig> newZeroRPMFanModeFanStopConfigs)
        {
            bool bRet = false;
            if (null == m_autoFanStopManager)
            {
                return bRet;
            }

            if (!IsSupported)
            {
                return bRet;
            }

            bRet = m_autoFanStopManager.Write(newZeroRPMFanModeFanStopConfigs);
            return bRet;
        }

        public bool ReadPollingTime(out int pCurrentPollingTime)
        {
            bool bRet = false;
            // The out value is set before the early returns, so callers get 2 even when the method
            // returns false.
            pCurrentPollingTime = 2;
            if (null == m_autoFanStopManager)
            {
                return bRet;
            }

            if (!IsSupported)
            {
                return bRet;
            }

            bRet = m_autoFanStopManager.ReadPollingTime(out pCurrentPollingTime);
            return bRet;
        }

        /// <summary>
        /// Only the two gates apply here; the value range is left to the regulator.
        /// </summary>
        public bool WritePollingTime(int newPollingTime)
        {
            bool bRet = false;
            if (null == m_autoFanStopManager)
            {
                return bRet;
            }

            if (!IsSupported)
            {
                return bRet;
            }

            bRet = m_autoFanStopManager.WritePollingTime(newPollingTime);
            return bRet;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Returns true only when the vendor branch completed without an exception. Support is
        /// reported separately through IsSupported, so true together with unsupported is possible.
        /// </summary>
        private bool InitObjects()
        {
            bool bRet = false;
            ProcessorVendors eCurrentProcessorVendor = ProcessorVendors.Intel;
            uint uiCurrentFeatureInformation = 0;
            ulong uiCurrentGroup = 0;
            bool bSupported = false;
            MotherboardGroupIdentificationBasicDescription currentMotherboardGroupIdentificationBasicDescription = null;
            try
            {
                ProcessorInterpretor.GetProcessorManufacturerByPreparation(out eCurrentProcessorVendor, out uiCurrentFeatureInformation);
                switch (eCurrentProcessorVendor)
                {
                    case ProcessorVendors.Intel:
                        bRet = InitIntelObjects(out uiCurrentGroup, out bSupported);
                        break;
                    case ProcessorVendors.Amd:
                        bRet = InitAmdObjects(out uiCurrentGroup, out bSupported);
                        break;
                    // An unrecognised vendor is not treated as an error, but no regulator is
                    // created, so every public call later returns false.
                    default:
                        bSupported = false;
                        bRet = true;
                        break;
                }
                // Counts and GroupNumber are taken from the parsed description only for a
                // supported board. The raw group number is not stored otherwise.
                if (bSupported)
                {
                    MotherboardGroupBasicParser.ToDescription(uiCurrentGroup, out currentMotherboardGroupIdentificationBasicDescription);
                    // If the parser gives no description, the board stays supported but keeps the
                    // zero counts and group 0 from the constructor.
                    if (null != currentMotherboardGroupIdentificationBasicDescription)
                    {
                        GroupNumber = uiCurrentGroup;
                        FanControlCount = currentMotherboardGroupIdentificationBasicDescription.FanControlCount;
                        FanTachometerInputCount = currentMotherboardGroupIdentificationBasicDescription.FanControlCount;
                        TemperatureInputCount = currentMotherboardGroupIdentificationBasicDescription.TemperatureInputCount;
                    }                    
                }
            }
            catch
            {
                // Any exception during detection or parsing leaves the board unsupported, even if
                // a regulator was already assigned.
                bSupported = false;
                bRet = false;
            }

            // IsSupported is written here once, after all branches, so the public gates depend
            // only on this outcome.
            IsSupported = bSupported;
            return bRet;
        }

        /// <summary>
        /// Reads the Intel group number and chooses the V1 or V2 branch. The group number is passed
        /// out even when it is rejected.
        /// </summary>
        private bool InitIntelObjects(out ulong pCurrentGroupNumber, out bool pbSupported)
        {
            const ulong MGIMinimumValue = 0xFFFF;
            const ulong MGI2MinimumValue = 0x70000000;

            ulong currentGroupNumber = 0;
            bool bRet = false;
            // The out parameters get defaults before the try block, so the early return and the
            // catch path still leave them set.
            pCurrentGroupNumber = currentGroupNumber;
            pbSupported = false;

            try
            {
                MotherboardGroupIdentifier.Instance.GetGroupNumber(true, out currentGroupNumber);
                pCurrentGroupNumber = currentGroupNumber;

                // A value of 0xFFFF or less is rejected: the method returns false, and no
                // regulator is created.
                if (currentGroupNumber <= MGIMinimumValue)
                {
                    return bRet;
                }

                // The comparison is strict. For example, 0x70000000 goes to V1 and 0x70000001 goes
                // to V2.
                if (currentGroupNumber > MGI2MinimumValue)
                {
                    InitIntelObjects4V2(currentGroupNumber, out pbSupported);
                }
                else
                {
                    InitIntelObjects4V1(currentGroupNumber, out pbSupported);
                }

                bRet = true;
            }
            catch
            {
                pbSupported = false;
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// For the V1 range, prefers AutoFanStopWmixxRegulator when it accepts the Intel group and
        /// otherwise falls back to AutoFanStopIT86xxRegulator.
        /// </summary>
        private void InitIntelObjects4V1(ulong motherboardGroupNumber, out bool pbSupported)
        {
            ulong currentGroupNumber = 0;
            pbSupported = false;

            if (0 == motherboardGroupNumber)
            {
                return;
            }

            currentGroupNumber = motherboardGroupNumber;

            if (AutoFanStopWmixxRegulator.IsSupportIntelMotherboard(currentGroupNumber))
            {
                m_autoFanStopManager = new AutoFanStopWmixxRegulator(currentGroupNumber);
            }
            else
            {
                m_autoFanStopManager = new AutoFanStopIT86xxRegulator(currentGroupNumber);
            }

            // The regulator is stored even if it reports itself unsupported, and the false
            // IsSupported then blocks the public calls.
            pbSupported = m_autoFanStopManager.IsSupported;
        }

        /// <summary>
        /// Same choice as V1, except that the fallback is AutoFanStopIT86xxV1Regulator.
        /// </summary>
        private void InitIntelObjects4V2(ulong motherboardGroupNumber, out bool pbSupported)
        {
            ulong currentGroupNumber = 0;
            pbSupported = false;

            if (0 == motherboardGroupNumber)
            {
                return;
            }

            currentGroupNumber = motherboardGroupNumber;

            if (AutoFanStopWmixxRegulator.IsSupportIntelMotherboard(currentGroupNumber))
            {
                m_autoFanStopManager = new AutoFanStopWmixxRegulator(currentGroupNumber);
            }
            else
            {
                m_autoFanStopManager = new AutoFanStopIT86xxV1Regulator(currentGroupNumber);
            }

            pbSupported = m_autoFanStopManager.IsSupported;
        }

        /// <summary>
        /// Mirrors InitIntelObjects but uses the AMD group identifier, with the same 0xFFFF lower
        /// bound and a higher V2 threshold.
        /// </summary>
        private bool InitAmdObjects(out ulong pCurrentGroupNumber, out bool pbSupported)
        {
            const ulong MGIMinimumValue = 0xFFFF;
            const ulong MGI2MinimumValue = 0x80000000;

            ulong currentGroupNumber = 0;
            bool bRet = false;
            pCurrentGroupNumber = currentGroupNumber;
            pbSupported = false;

            try
            {
                AmdMotherboardGroupIdentifier.Instance.GetGroupNumber(true, out currentGroupNumber);
                pCurrentGroupNumber = currentGroupNumber;

                if (currentGroupNumber <= MGIMinimumValue)
                {
                    return bRet;
                }

                // For example, 0x80000000 goes to V1 and 0x80000001 goes to V2. An Intel board
                // with the same number would already take the V2 path.
                if (currentGroupNumber > MGI2MinimumValue)
                {
                    InitAmdObjects4V2(currentGroupNumber, out pbSupported);
                }
                else
                {
                    InitAmdObjects4V1(currentGroupNumber, out pbSupported);
                }

                bRet = true;
            }
            catch
            {
                pbSupported = false;
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// For the V1 range, uses AutoFanStopWmixxRegulator when its AMD check accepts the group,
        /// else AmdAutoFanStopIT86xxRegulator.
        /// </summary>
        private void InitAmdObjects4V1(ulong motherboardGroupNumber, out bool pbSupported)
        {
            ulong currentGroupNumber = 0;
            pbSupported = false;

            if (0 == motherboardGroupNumber)
            {
                return;
            }

            currentGroupNumber = motherboardGroupNumber;
            if (AutoFanStopWmixxRegulator.IsSupportAmdMotherboard(currentGroupNumber))
            {
                m_autoFanStopManager = new AutoFanStopWmixxRegulator(currentGroupNumber);
            }
            else
            {
                m_autoFanStopManager = new AmdAutoFanStopIT86xxRegulator(currentGroupNumber);
            }
            pbSupported = m_autoFanStopManager.IsSupported;
        }

        /// <summary>
        /// For the V2 range, makes the same AMD choice, but the fallback is
        /// AmdAutoFanStopIT86xxV1Regulator.
        /// </summary>
        private void InitAmdObjects4V2(ulong motherboardGroupNumber, out bool pbSupported)
        {
            ulong currentGroupNumber = 0;
            pbSupported = false;

            if (0 == motherboardGroupNumber)
            {
                return;
            }

            currentGroupNumber = motherboardGroupNumber;

            if (AutoFanStopWmixxRegulator.IsSupportAmdMotherboard(currentGroupNumber))
            {
                m_autoFanStopManager = new AutoFanStopWmixxRegulator(currentGroupNumber);
            }
            else
            {
                m_autoFanStopManager = new AmdAutoFanStopIT86xxV1Regulator(currentGroupNumber);
            }

            pbSupported = m_autoFanStopManager.IsSupported;
        }
        #endregion

        #region Private attributes
        /// <summary>
        /// Set only by the four vendor and version initialisers. It stays null when detection stops
        /// early or the vendor is unrecognised, and the public methods check for this.
        /// </summary>
        IAutoFanStop m_autoFanStopManager;
        #endregion
    }
}
