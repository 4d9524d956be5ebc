using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.PowerManagementProtocol;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.PMBus;
using Norrano.EnvironmentControl.Mainboard.GroupNumber;
using Norrano.Processor;
using Intel = Norrano.EnvironmentControl.Mainboard.GroupNumber.Intel;

namespace Norrano.EnvironmentControl.PowerManagementProtocol
{
    /// <summary>
    /// Represents Power Management functions manager.
    /// </summary>
    public class PowerSupplyManagement
        : IPowerSupplyManagement
    {
        #region - Fields -
        /// <summary>
        /// Base offset reported by the init paths for the boards they accept.
        /// </summary>
        private const int EC_SPACE_OFFSET_BASE = 0xf00;
        private ITH2RamPMBus m_iteH2RamManager;
        private MotherboardHealthIdentifierBase m_mbHealthIdentifier;
        #endregion

        #region - Constructors / Destructors -
        /// <summary>PowerSupplyManagement's constructor overload.
        /// <para>*** Note ***.</para>
        /// <para>1. It will be initialized by system, the value is 0 stands for the motherboard is not supported.</para>
        /// <para>2. The value must be product of _GRP.</para>
        /// </summary>
        public PowerSupplyManagement()
        {
            // Zero stands for an unsupported board. The Intel init paths overwrite both values
            // once the board has been identified.
            HealthNumber = 0U;
            GroupNumber = 0UL;

            // Initialisation runs once, here. Every later call depends on whether it left
            // m_iteH2RamManager set.
            InitObjects();
        }
        #endregion

        #region - Properties -
        /// <summary>Get or set the CPU vendor type.</summary>
        public ProcessorVendors ProcessorVendor { get; protected set; }

        /// <summary>Get or set the CPU signature that identify the type of CPU.</summary>
        private uint ProcessorSignature { get; set; }

        /// <summary>Get or set the product number of _GRP.</summary>
        /// <remarks>
        /// <para>The length of data structure is 8 bytes, in MB BIOS, the _GRP is "group number". The value must be product of _GRP.</para>
        /// </remarks>
        public ulong GroupNumber { get; protected set; }

        /// <summary>Get or set the value to identify that this class is supported or not supported. If this property's value is "true" then that means it's supported, otherwise not supported.</summary>
        /// <remarks>True stands for this class is supported, False otherwise.</remarks>
        public bool IsSupported
        {
            get
            {
                // The manager is null when the CPU is not Intel, the board is not listed, or the
                // finder found nothing.
                if (m_iteH2RamManager == null)
                    return false;

                return m_iteH2RamManager.IsSupported;
            }
        }

        /// <summary>Retrieve the firmware main version number of this power supply unit.</summary>
        /// <returns>Returns the firmware main version number.</returns>
        public int FirmwareMainVersion
        {
            get
            {
                if (m_iteH2RamManager == null)
                    return 0;

                return m_iteH2RamManager.FirmwareMainVersion;
            }
        }

        /// <summary>Retrieve the firmware sub-version number of this power supply unit.</summary>
        /// <returns>Returns the firmware sub-version number.</returns>
        public int FirmwareSubVersion
        {
            get
            {
                if (m_iteH2RamManager == null)
                    return 0;

                return m_iteH2RamManager.FirmwareSubVersion;
            }
        }

        /// <summary>Get or set health number indicates which motherboard is using now.</summary>
        public uint HealthNumber { get; protected set; }

        /// <summary>Retrieve the total amount of power supply unit.</summary>
        /// <returns>Returns the total amount of power supply unit.</returns>
        public int PowerSupplyUnitCount
        {
            get
            {
                if (m_iteH2RamManager == null)
                    return 0;

                return m_iteH2RamManager.PowerSupplyUnitCount;
            }
        }

        /// <summary>Retrieve the upper limit number of power supply unit.</summary>
        /// <returns>Returns the upper limit number of power supply unit.</returns>
        public int PowerSupplyUnitMaximumCount
        {
            get
            {
                if (m_iteH2RamManager == null)
                    return 0;

                return m_iteH2RamManager.PowerSupplyUnitMaximumCount;
            }
        }
        #endregion

        #region - Interface implementations of IPowerSupplyManagement -
        /// <summary>Change the status of power supply unit.
        /// <para>Note: "True" value stands for that it will be forced set power supply unit goes to operation on PKC(ACPI OS Directed Power Management).</para>
        /// </summary>
        /// <param name="bEnable">True stands for it's in ACPI OS Directed Power Management(PKC), therefore the power supply unit will be ignored.
        /// <para />False stands for that it's going back to In-Band and Out-Band, therefore the power supply unit already be inserted will work normally. (default)</param>
        public void Enable(bool bEnable)
        {
            // Each public operation first checks that the manager exists and reports support. If
            // not, it does nothing, and any output keeps the default assigned before the check.
            if (m_iteH2RamManager == null)
                return;
            if (!m_iteH2RamManager.IsSupported)
                return;

            m_iteH2RamManager.Enable(bEnable);
        }

        /// <summary>Retrieve the current status of power supply unit.</summary>
        /// <returns>True stands for that it's goes to operation on PKC(ACPI OS Directed Power Management),
        /// <para />False stands for that it normal operating. (default)
        /// </returns>
        public bool IsEnable()
        {
            if (m_iteH2RamManager == null)
                return false;
            if (!m_iteH2RamManager.IsSupported)
                return false;

            return m_iteH2RamManager.IsEnable();
        }

        /// <summary>Detection's the specified by power supply unit is existed, true stands for that has existed, false otherwise.</summary>
        /// <param name="powerSupplyUnitIndex">Index of the power supply unit.</param>
        /// <returns>"True" stands for it's detected is exitsted, false otherwise.</returns>
        public bool IsExist(int powerSupplyUnitIndex)
        {
            if (m_iteH2RamManager == null)
                return false;
            if (!m_iteH2RamManager.IsSupported)
                return false;

            return m_iteH2RamManager.IsExist(powerSupplyUnitIndex);
        }

        /// <summary>Retrieve the collection of Manufacturer informations that represent all information of power supply.</summary>
        /// <param name="pManufacturerInformations">Returns the collection of Manufacturer informations.</param>
        public void Get(ref List<ManufacturerInformation> pManufacturerInformations)
        {
            if (m_iteH2RamManager == null)
                return;
            if (!m_iteH2RamManager.IsSupported)
                return;

            m_iteH2RamManager.Get(ref pManufacturerInformations);
        }

        /// <summary>Retrieve the collection of Manufacturer information that represent all information of power supply.</summary>
        /// <param name="powerSupplyUnitIndex">Specifies the power supply unit's index. Beginning at 0.</param>
        /// <param name="pManufacturerInformation">Returns the collection of Manufacturer information.</param>
        public void Get(int powerSupplyUnitIndex, out ManufacturerInformation pManufacturerInformation)
        {
            // The out parameter is assigned first so callers get null on every early return.
            pManufacturerInformation = null;
            if (m_iteH2RamManager == null)
                return;
            if (!m_iteH2RamManager.IsSupported)
                return;

            m_iteH2RamManager.Get(powerSupplyUnitIndex, out pManufacturerInformation);
        }

        /// <summary>Retrieve the collection of hardware monitoring information that represent all information of power supply.</summary>
        /// <param name="powerSupplyUnitIndex">Specifies the power supply unit's index. Beginning at 0.</param>
        /// <param name="pHardwareMonitoredDatas">Gets the collection of hardware monitoring informations.</param>
        public void Get(int powerSupplyUnitIndex, ref Common.HardwareMonitor.HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
            if (m_iteH2RamManager == null)
                return;
            if (!m_iteH2RamManager.IsSupported)
                return;

            m_iteH2RamManager.Get(powerSupplyUnitIndex, ref pHardwareMonitoredDatas);
        }

        /// <summary>Change the power supply's page of hardware monitoring data.</summary>
        /// <param name="powerSupplyUnitIndex">Specifies the power supply unit's index. Beginning at 0.</param>
        /// <param name="newPageIndex">Specifies the new index of the page for hardware monitoring data will be change to. Beginning at 0.</param>
        public void SetPage(int powerSupplyUnitIndex, byte newPageIndex)
        {
            if (m_iteH2RamManager == null)
                return;
            if (!m_iteH2RamManager.IsSupported)
                return;

            m_iteH2RamManager.SetPage(powerSupplyUnitIndex, newPageIndex);
        }

        /// <summary>Retrieve the current page(control and monitoring register group) of hardware monitoring.</summary>
        /// <param name="powerSupplyUnitIndex">Specifies the power supply unit's index. Beginning at 0.</param>
        /// <param name="pCurrentPageIndex">Gets the index of the page. Beginning at 0.</param>
        public void GetPage(int powerSupplyUnitIndex, out byte pCurrentPageIndex)
        {
            // The page defaults to 0 when the class is unsupported.
            pCurrentPageIndex = 0;
            if (m_iteH2RamManager == null)
                return;
            if (!m_iteH2RamManager.IsSupported)
                return;

            m_iteH2RamManager.GetPage(powerSupplyUnitIndex, out pCurrentPageIndex);
        }

        /// <summary>Clear power supply's faults status.</summary>
        /// <param name="powerSupplyUnitIndex">Specifies the power supply unit's index. Beginning at 0.</param>
        public void ClearFaults(int powerSupplyUnitIndex)
        {
            if (m_iteH2RamManager == null)
                return;
            if (!m_iteH2RamManager.IsSupported)
                return;

            m_iteH2RamManager.ClearFaults(powerSupplyUnitIndex);
        }
        #endregion

        #region - Functions -
        private bool InitObjects()
        {
            bool bResult = false;
            ProcessorVendors vendor = ProcessorVendors.INTEL;
            uint pSignature = 0U;

            // The vendor decides which init path runs; any vendor other than Intel takes the AMD
            // path.
            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out vendor, out pSignature);
            ProcessorVendor = vendor;
            ProcessorSignature = pSignature;

            if (vendor == ProcessorVendors.INTEL)
            {
                bResult = InitIntelObjects();
            }
            else
            {
                // The AMD path always returns false and clears every field, which leaves the class
                // unsupported.
                bResult = InitAmdObjects();
            }

            return bResult;
        }

        private bool InitIntelObjects()
        {
            bool bResult = false;
            ulong pCurrentGroupNumber = 0UL;
            uint pCurrentHealthNumber = 0U;
            int pOffsetBase = 0;

            try
            {
                Intel.MotherboardGroupIdentifier.Instance.GetGroupNumber(true, out pCurrentGroupNumber);
                // Group numbers above 0xffff take the 64-bit group path; values up to 0xffff are
                // treated as a 16-bit health number. For example, 0x10000 goes to
                // InitIntelObjects4UInt64, while 0xffff goes to InitIntelObjects4UInt16.
                if (pCurrentGroupNumber > 0xffffUL)
                {
                    bResult = InitIntelObjects4UInt64(pCurrentGroupNumber, out pOffsetBase);
                }
                else
                {
                    // This branch is only reached with values of at most 0xffff, so the conversion
                    // to uint cannot overflow here.
                    pCurrentHealthNumber = Convert.ToUInt32(pCurrentGroupNumber);
                    bResult = InitIntelObjects4UInt16(pCurrentHealthNumber, out pOffsetBase);
                }

                // When the board is not in the supported lists, the search for the controller is
                // skipped. m_iteH2RamManager stays null, and every public member then reports
                // unsupported or returns its default.
                if (!bResult)
                    return bResult;

                // The finder hands back the manager through an out parameter. A null result means
                // no controller was found, and the whole class then reports unsupported.
                EnvironmentControl.LowPinCount.ITE.IT8XXXFinder.CreateInstance(EnvironmentControl.LowPinCount.ITE.IT8XXXFinderVersionTypes.WithSpaceAndOffset).Find(out m_iteH2RamManager);
                bResult = (m_iteH2RamManager != null);
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// No controller is searched for on AMD systems, so the class reports unsupported.
        /// </summary>
        private bool InitAmdObjects()
        {
            bool bResult = false;

            HealthNumber = 0U;
            GroupNumber = 0UL;

            m_iteH2RamManager = null;
            m_mbHealthIdentifier = null;

            return bResult;
        }

        private bool InitIntelObjects4UInt16(uint groupNumber, out int pH2RamSpaceBaseOffset)
        {
            bool bResult = false;

            uint currentHealthNumber = 0U;
            uint targetHealthNumber = 0U;
            Common.Mainboard.GroupNumber.Intel.MotherboardHealthIdentification currentHealthIdentification = Common.Mainboard.GroupNumber.Intel.MotherboardHealthIdentification.None;
            Intel.MotherboardHealthIdentifier currentMotherboardHealthIdentifier = null;

            pH2RamSpaceBaseOffset = 0;

            // Check instance is already initialized or not?
            if (m_mbHealthIdentifier == null)
            {
                m_mbHealthIdentifier = Intel.MotherboardHealthIdentifier.Instance;
            }
            currentMotherboardHealthIdentifier = m_mbHealthIdentifier as Intel.MotherboardHealthIdentifier;

            // Check target health number is assiged or not?
            if (groupNumber > 0)
            {
                currentHealthNumber = groupNumber;
            }
            else
            {
                // Get current health number that represent current using motherboard.
                currentMotherboardHealthIdentifier.GetGroupNumber(out currentHealthNumber, true);
            }

            // The raw number is reduced to a health number before the lookup. Unsupported numbers
            // map to None, so only the board checked below can succeed.
            targetHealthNumber = MotherboardHealthIdentifierMask.ToHealthNumber(currentHealthNumber);
            if (!currentMotherboardHealthIdentifier.IsSupport(targetHealthNumber))
            {
                currentHealthIdentification = Common.Mainboard.GroupNumber.Intel.MotherboardHealthIdentification.None;
            }
            else
            {
                currentHealthIdentification = (Common.Mainboard.GroupNumber.Intel.MotherboardHealthIdentification)(targetHealthNumber);
            }

            HealthNumber = targetHealthNumber;
            GroupNumber = targetHealthNumber;
            // This is the single board accepted on the 16-bit path; it is the only case that
            // returns true together with the base offset.
            if (currentHealthIdentification == Common.Mainboard.GroupNumber.Intel.MotherboardHealthIdentification.AForce_X399_XTREME_II)
            {
                bResult = true;

                pH2RamSpaceBaseOffset = EC_SPACE_OFFSET_BASE;
            }

            return bResult;
        }

        private bool InitIntelObjects4UInt64(ulong targetGroupNumber, out int pH2RamSpaceBaseOffset)
        {
            bool bResult = false;
            bool bOffset = false;

            ulong currentGroupNumber = 0UL;
            Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification currentGroupIdentification = Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification.None;
            Intel.MotherboardGroupIdentifier currentMotherboardGroupIdentifier = null;

            pH2RamSpaceBaseOffset = 0;

            // Assign target group number if it's non-zero.
            if (targetGroupNumber > 0)
            {
                currentGroupNumber = targetGroupNumber;
            }

            // Check instance is already initialized or not?
            if (m_mbHealthIdentifier == null)
            {
                m_mbHealthIdentifier = Intel.MotherboardGroupIdentifier.Instance;
            }
            currentMotherboardGroupIdentifier = m_mbHealthIdentifier as Intel.MotherboardGroupIdentifier;
            // If m_mbHealthIdentifier already holds an identifier of a different type, the cast
            // yields null and initialisation fails.
            if (currentMotherboardGroupIdentifier == null)
                return bResult;

            if (currentGroupNumber == 0)
            {
                // Get current group number that represent current using motherboard.
                currentMotherboardGroupIdentifier.GetGroupNumber(true, out currentGroupNumber);
            }

            // Convert.ToUInt32 throws OverflowException for group numbers above 0xFFFFFFFF. The
            // catch in InitIntelObjects turns that into a failed initialisation.
            HealthNumber = Convert.ToUInt32(currentGroupNumber);
            GroupNumber = currentGroupNumber;
            // HealthNumber and GroupNumber are stored before the support check, so they keep the
            // board's number even when the board turns out to be unsupported.
            if (!currentMotherboardGroupIdentifier.IsSupport(currentGroupNumber))
            {
                return bResult;
            }
            else
            {
                currentGroupIdentification = (Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)(currentGroupNumber);
            }


            // Only these boards enable the class and receive the base offset; any other supported
            // group number returns false.
            switch (currentGroupIdentification)
            {
                case Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification.Z390_SELTEVIA_X563_AERO_X564_MASTER:
                case Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification.BIOS_E84_1_H310N_WIFI:
                case Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification.Z390_SELTEVIA_Z564_MASTER:
                case Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification.Z390_DESIGNARE:
                case Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification.Z390_SELTEVIA_XTREME:
                    bOffset = true;
                    pH2RamSpaceBaseOffset = EC_SPACE_OFFSET_BASE;
                    break;

                default:
                    bOffset = false;
                    break;
            }

            bResult = bOffset;
            return bResult;
        }
        #endregion
    }
}
