/*
 * Sets up automatic fan-stop control for AMD boards that use an IT86xx-family controller. The
 * constructor resolves a group number, either the one passed in or, when it is zero, one read from
 * an AMD group identifier. It checks that the number is usable, locates the controller chip and
 * builds an arrangement object for that group. It then fills the inherited fan, temperature and
 * external-temperature placement lists in that order. IsSupported ends up true only when every
 * step succeeds.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;
using Norrano.EnvironmentControl.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.CoolingDevice.Fan.Amd.IT86XX;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode.Amd.IT86XX
{
    /// <summary>
    /// Provides the concrete control interfaces for cooling devices.<para />
    /// This object is an implementation of the automatic Fan Stop controller.<para />
    /// </summary>
    /// 適用於AMD平台硬體的自動免轉風扇控制器實作物件。與其他平台不一致的觸發方式。
    internal class AmdAutoFanStopIT86xxRegulator : IT86xxAutoFanStopBase
    {
        /// <summary>
        /// Stores its fan management manager.
        /// </summary>
        private AmdFanIT86xxArrangement m_fanTemperatureInputPlacementManager;

        /// <summary>
        /// default class constructor.
        /// </summary>
        public AmdAutoFanStopIT86xxRegulator()
            : this(0, null)
        {
        }

        /// <summary>
        /// class constructor.
        /// </summary>
        /// <param name="groupNumber"></param>
        public AmdAutoFanStopIT86xxRegulator(ulong groupNumber)
            : this(groupNumber, null)
        {
        }

        /// <summary>
        /// class constructor.
        /// </summary>
        /// <param name="groupNumber"></param>
        /// <param name="oIT87XXFinder"></param>
        public AmdAutoFanStopIT86xxRegulator(ulong groupNumber, IT8XXXFinder oIT87XXFinder)
        {
            // Stays 0 when no identifier is available. InitObjects then rejects 0 and leaves the
            // object unsupported.
            ulong ulGroupNumber = 0;

            // Starts unsupported with no hardware info. Only the last step of InitObjects sets
            // IsSupported to true, and the early return below keeps HardwareInfo null.
            IsSupported = false;
            HardwareInfo = null;

            // A group number of zero means it must be detected. Any nonzero caller value is used
            // as given.
            if (groupNumber == 0)
            {
                // Fails on non-AMD processors, because no identifier is created for them.
                if (!InitMotherboardGroupIdentifierObject())
                {
                    return;
                }

                if (m_mbHealthIdentifier != null)
                {
                    m_mbHealthIdentifier.GetGroupNumber(out ulGroupNumber);
                }
            }
            else
            {
                ulGroupNumber = groupNumber;
            }

            // Any exception during detection makes the regulator unsupported instead of reaching
            // the caller. Fields assigned before the throw, such as HardwareInfo, keep their
            // values.
            try
            {
                InitObjects(ulGroupNumber);
            }
            catch
            {
                IsSupported = false;
            }
        }

        /// <summary>
        /// Detect whether the current mainboard is available.
        /// </summary>
        /// <param name="groupNumber"></param>
        /// <returns></returns>
        public static bool IsSupport(UInt64 groupNumber)
        {
            // The description is discarded; only the yes/no result matters to callers.
            MotherboardGroupIdentificationBasicDescription pCurrentGroupNumberDescription = null;

            return CheckGroupNumberSupportedEx(groupNumber, out pCurrentGroupNumberDescription);
        }

        /// <summary>
        /// Process the initialization of the temperature input control interface configuration.<para />
        /// Created specifically for external source temperature index.
        /// </summary>
        /// <param name="healthid"></param>
        protected virtual void InitTemperatureMappingTable4ExternalTemperatureInput(AmdMotherboardGroupIdentification healthid)
        {
            // The list is reused across calls, so it is cleared first and never mixes old and new
            // entries.
            if (m_temperatureInputPlacements4External == null)
            {
                m_temperatureInputPlacements4External = new List<TemperatureInputPlacement>();
            }

            if (m_temperatureInputPlacements4External.Count > 0)
            {
                m_temperatureInputPlacements4External.Clear();
            }

            // Without a detected, supported chip the external list stays empty.
            if ((m_lowTemperatureTriggerManager == null) || !m_lowTemperatureTriggerManager.IsSupported)
                return;
            
            // The names are produced from the chip's main and sub version and written into the
            // list by reference. Because the method is virtual, a subclass can supply a different
            // mapping.
            TemperatureInNameGenerator.ToTitle(m_lowTemperatureTriggerManager.MainVersion, m_lowTemperatureTriggerManager.SubVersion, ref m_temperatureInputPlacements4External);
        }

        #region private methods.
        private static bool CheckGroupNumberSupportedEx(ulong groupNumber, out MotherboardGroupIdentificationBasicDescription pCurrentGroupNumberDescription)
        {
            bool bRet = false;

            pCurrentGroupNumberDescription = null;

            // Zero is treated as an undetermined group and is never supported.
            if (groupNumber == 0)
            {
                return bRet;
            }

            bRet = AmdMotherboardGroupParser.IsSupported(groupNumber);
            if (!bRet)
            {
                return bRet;
            }

            // The description exposes PlatformNumber, which must lie in 1 to 7. For example, 3
            // passes, while 0 or 8 fails.
            MotherboardGroupBasicParser.ToDescription(groupNumber, out pCurrentGroupNumberDescription);
            // Resets the result so that only the platform range check decides it from here on.
            bRet = false;

            if ((pCurrentGroupNumberDescription != null) && (pCurrentGroupNumberDescription.PlatformNumber >= 1)
                && (pCurrentGroupNumberDescription.PlatformNumber < 8))
            {
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// Unlike the static check, this one decides by processor vendor instead of by the AMD
        /// group parser. It does not reject a zero group number.
        /// </summary>
        private bool CheckGroupNumberSupported(ulong groupNumber, out MotherboardGroupIdentificationBasicDescription pCurrentGroupNumberDescription)
        {
            bool bRet = false;

            pCurrentGroupNumberDescription = null;

            pCurrentGroupNumberDescription = new MotherboardGroupIdentificationBasicDescription();

            Processor.ProcessorVendors eProcessorVendorValue = Processor.ProcessorVendors.Intel;
            UInt32 u32ProcessorNameStringValue;
            Processor.ProcessorInterpretor.GetProcessorManufacturerByPreparation(out eProcessorVendorValue, out u32ProcessorNameStringValue);
            if (((eProcessorVendorValue == Processor.ProcessorVendors.AMD)))
            {
                MotherboardGroupBasicParser.ToDescription(groupNumber, out pCurrentGroupNumberDescription);

                if ((pCurrentGroupNumberDescription.PlatformNumber >= 1)
                    && (pCurrentGroupNumberDescription.PlatformNumber < 8))
                {
                    bRet = true;
                }
            }
            else
            {
                bRet = false;
            }

            return bRet;
        }

        private void InitObjects(ulong groupNumber)
        {
            MotherboardGroupIdentificationBasicDescription pCurrentGroupNumberDescription = null;
            AmdMotherboardGroupIdentification healthmbid = 0;
            // On an unsupported group, HardwareInfo gets a default-constructed info object, unlike
            // the null left by the constructor's early return.
            if (!CheckGroupNumberSupportedEx(groupNumber, out pCurrentGroupNumberDescription))
            {
                HardwareInfo = new Common.CoolingDevice.Fan.EnvironmentControllerInfo();
                return;
            }

            HardwareInfo = new Common.CoolingDevice.Fan.EnvironmentControllerInfo(groupNumber);

            // An automatic-mode finder locates the chip. Its result is stored in
            // m_lowTemperatureTriggerManager, which the external temperature mapping reads later.
            IT8XXXFinder IT87xxFinder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.AUTO);

            if (IT87xxFinder.Find(out m_lowTemperatureTriggerManager))
            {
                if ((m_lowTemperatureTriggerManager != null) && m_lowTemperatureTriggerManager.IsSupported)
                {
                    // The raw group number is cast directly to the AMD group enumeration.
                    healthmbid = (AmdMotherboardGroupIdentification)groupNumber;

                    // The arrangement must exist before both mapping tables are built, because
                    // both tables are filled from it.
                    InitFanAndTemperatureInputPlacementManagementObject(healthmbid, out m_fanTemperatureInputPlacementManager);
                    if (m_fanTemperatureInputPlacementManager == null)
                    {
                        return;
                    }

                    // An empty fan table stops initialization and leaves the regulator
                    // unsupported.
                    if (!InitFanMappingTable())
                    {
                        return;
                    }

                    // An empty temperature table likewise leaves IsSupported false.
                    if (!InitTemperatureMappingTable())
                    {
                        return;
                    }

                    // The external-input table does not affect support; an empty result still lets
                    // IsSupported become true.
                    InitTemperatureMappingTable4ExternalTemperatureInput(healthmbid);

                    IsSupported = true;
                }
            }
        }

        /// <summary>
        /// Generation counterpart group identification service object, via the group number also can as a means of identification platform.
        /// </summary>
        /// <returns></returns>
        private bool InitMotherboardGroupIdentifierObject()
        {
            Norrano.Processor.ProcessorVendors eProcessorVendorValue = Norrano.Processor.ProcessorVendors.Intel;
            UInt32 dwProcessorNameStringValue = 0;

            // An identifier already created is reused rather than replaced.
            if (m_mbHealthIdentifier != null)
            {
                return true;
            }

            Norrano.Processor.ProcessorInterpretor.GetProcessorManufacturerByPreparation(out eProcessorVendorValue, out dwProcessorNameStringValue);
            // Only AMD processors get an identifier. For others the field is set to null and false
            // is returned.
            if (eProcessorVendorValue == Norrano.Processor.ProcessorVendors.AMD)
            {
                m_mbHealthIdentifier = new AmdMotherboardGroupIdentifier();
            }
            else
            {
                m_mbHealthIdentifier = null;
            }

            return m_mbHealthIdentifier != null;
        }

        private void InitFanAndTemperatureInputPlacementManagementObject(AmdMotherboardGroupIdentification healthid, out AmdFanIT86xxArrangement pIT8xxxArrangement)
        {
            AmdFanIT86xxArrangement pTargetManagement = null;

            pIT8xxxArrangement = null;
            // A first instance is created only to test its HealthNumber. NOT_DEFINED means the
            // group is unknown, so the output stays null; otherwise a second instance is created
            // and returned.
            pTargetManagement = AmdFanIT86xxArrangement.CreateInstance(healthid);
            if (pTargetManagement.HealthNumber == AmdMotherboardGroupIdentification.AMD_MOTHERBOARD_GROUPNUMBER_NOT_DEFINED)
            {
                return;
            }

            pIT8xxxArrangement = AmdFanIT86xxArrangement.CreateInstance(healthid);
        }

        private bool InitFanMappingTable()
        {
            bool bOperateRet = false;

            if (m_fanControlPlacements == null)
            {
                m_fanControlPlacements = new List<FanControlPlacement>();
            }

            if (m_fanControlPlacements.Count > 0)
            {
                m_fanControlPlacements.Clear();
            }

            if (m_fanTemperatureInputPlacementManager == null)
            {
                return bOperateRet;
            }

            m_fanTemperatureInputPlacementManager.Get(ref m_fanControlPlacements);
            // Success means Get produced at least one fan placement.
            bOperateRet = m_fanControlPlacements.Count > 0;

            return bOperateRet;
        }

        private bool InitTemperatureMappingTable()
        {
            bool bOperateRet = false;

            if (m_temperatureInputPlacements == null)
            {
                m_temperatureInputPlacements = new List<TemperatureInputPlacement>();
            }

            if (m_temperatureInputPlacements.Count > 0)
            {
                m_temperatureInputPlacements.Clear();
            }

            if (m_fanTemperatureInputPlacementManager == null)
            {
                return bOperateRet;
            }

            m_fanTemperatureInputPlacementManager.Get(ref m_temperatureInputPlacements);
            // Success means Get produced at least one temperature input placement.
            bOperateRet = m_temperatureInputPlacements.Count > 0;

            return bOperateRet;
        }
        #endregion
    }
}
