/*
 * Decides whether automatic fan-stop regulation can run on an Intel board with an ITE
 * IT86xx-family controller whose platform number falls between 2 and 6, and if so prepares the
 * base class's placement tables and trigger manager. The constructor resolves a group number,
 * either the one given or, when given 0, the one the Intel motherboard identifier reports.
 * InitObjects then checks the range, finds the low-temperature trigger manager with a V0100
 * finder, and loads the fan and temperature placements from the board's arrangement. Any failed
 * step leaves IsSupported false, and setup exceptions are caught with the same result.
 */
using System.Collections.Generic;


using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data;
using Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX;


namespace Norrano.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode.Intel.IT86XX
{
    internal class AutoFanStopIT86xxRegulator : IT86xxAutoFanStopBase
    {
        /// <summary>
        /// Intel arrangement for the current group; it fills both placement lists and is null when
        /// the group has none.
        /// </summary>
        FanIT86xxArrangement m_fanTemperatureInputPlacementManager;





        /// <summary>
        /// A group number of 0 makes the other constructor detect the group from the machine.
        /// </summary>
        public AutoFanStopIT86xxRegulator() : this(0)
        {

        }

        /// <summary>
        /// Starts unsupported with null HardwareInfo, so an early return after failed detection
        /// leaves both in that state.
        /// </summary>
        public AutoFanStopIT86xxRegulator(ulong groupNumber)
        {
            ulong llFitId = 0;

            IsSupported = false;
            HardwareInfo = null;



            // Zero means "detect"; detection only succeeds on an Intel CPU, and on any other
            // vendor construction stops here.
            if (groupNumber == 0)
            {
                if (!this.InitMotherboardGroupIdentifierObject())
                {
                    return;
                }

                if (m_mbHealthIdentifier != null)
                {
                    m_mbHealthIdentifier.GetGroupNumber(out llFitId);
                }
            }
            else
            {
                llFitId = groupNumber;
            }

            // Exceptions thrown during setup force IsSupported false, but any fields assigned
            // before the throw keep their values.
            try
            {
                InitObjects(llFitId);
            }
            catch
            {
                IsSupported = false;
            }
        }

        /// <summary>
        /// Static pre-check that uses the same range rule as InitObjects.
        /// </summary>
        public static bool IsSupport(ulong groupNumber)
        {
            MotherboardGroupIdentificationBasicDescription pHealthNumber = null;

            return CheckGroupNumberSupportedEx(groupNumber, out pHealthNumber);
        }

        /// <summary>
        /// Besides a nonzero number and PlatformNumber of at least 2, this version also requires
        /// the CPU vendor to be Intel at the time of the call, and it has no upper platform limit.
        /// </summary>
        private static bool CheckGroupNumberSupported(ulong groupNumber, out MotherboardGroupIdentificationBasicDescription pCurrentGroupNumberDescription)
        {
            bool bGroupNumberSupported = false;

            Processor.ProcessorVendors enCpuVendor = Processor.ProcessorVendors.Intel;
            uint uiCpuNumberOfThreads = 0;


            pCurrentGroupNumberDescription = null;
            if (groupNumber == 0)
            {
                return bGroupNumberSupported;
            }

            pCurrentGroupNumberDescription = new MotherboardGroupIdentificationBasicDescription();            


            Processor.ProcessorInterpretor.GetProcessorManufacturerByPreparation(out enCpuVendor, out uiCpuNumberOfThreads);
            if (enCpuVendor == Processor.ProcessorVendors.Intel)
            {
                MotherboardGroupBasicParser.ToDescription(groupNumber, out pCurrentGroupNumberDescription);

                bGroupNumberSupported = (pCurrentGroupNumberDescription.PlatformNumber >= (ulong)2);
            }
            else
            {
                bGroupNumberSupported = false;
            }
            return bGroupNumberSupported;
        }

        /// <summary>
        /// Accepts PlatformNumber from 2 up to 6; for example, 6 passes and 7 fails. The V1
        /// regulator in this document takes 7 and above, so the two ranges do not overlap.
        /// </summary>
        private static bool CheckGroupNumberSupportedEx(ulong groupNumber, out MotherboardGroupIdentificationBasicDescription pCurrentGroupNumberDescription)
        {
            bool bGroupNumberSupported = false;

            pCurrentGroupNumberDescription = null;
            if (groupNumber == 0)
            {
                return bGroupNumberSupported;
            }

            pCurrentGroupNumberDescription = new MotherboardGroupIdentificationBasicDescription();            
            MotherboardGroupBasicParser.ToDescription(groupNumber, out pCurrentGroupNumberDescription);
            // This particular group number is rejected before the range test, whatever its
            // platform number is.
            if (groupNumber == 1678117131ul)
            {
                bGroupNumberSupported = false;
            }
            else if (pCurrentGroupNumberDescription.PlatformNumber >= (ulong)2 && pCurrentGroupNumberDescription.PlatformNumber < (ulong)7)
            {
                bGroupNumberSupported = true;
            }
           
            return bGroupNumberSupported;
        }        

        /// <summary>
        /// The order matters: group range, trigger manager, arrangement, fan table, temperature
        /// tables. There is no IT57xx step here.
        /// </summary>
        private void InitObjects(ulong groupNumber)
        {
            MotherboardGroupIdentificationBasicDescription platformBasicInfo = null;
            MotherboardGroupIdentification healthNumber = 0;



            // A rejected group still receives a default HardwareInfo rather than null.
            if (!CheckGroupNumberSupportedEx(groupNumber, out platformBasicInfo))
            {
                HardwareInfo = new EnvironmentControllerInfo();
                return;
            }
            HardwareInfo = new EnvironmentControllerInfo(groupNumber);

            // The V0100 finder is used through the base IT8XXXFinder type.
            IT8XXXFinder it8xxxFinder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.V0100);
            // Support requires that Find succeeds and that the manager is non-null and reports
            // itself supported.
            if (!it8xxxFinder.Find(out m_lowTemperatureTriggerManager) || m_lowTemperatureTriggerManager == null || !m_lowTemperatureTriggerManager.IsSupported)
            {
                return;
            }


            // Reinterprets the group number as the Intel enum value that selects the arrangement.
            healthNumber = (MotherboardGroupIdentification)groupNumber;
            this.InitFanAndTemperatureInputPlacementManagementObject(healthNumber, out m_fanTemperatureInputPlacementManager);
            if (m_fanTemperatureInputPlacementManager == null)
            {
                return;
            }


            // Both tables must be non-empty; the external temperature mapping that follows has no
            // result checked.
            if (!InitFanMappingTable())
            {
                return;
            }

            if (!InitTemperatureMappingTable())
            {
                return;
            }
            this.InitTemperatureMappingTable4ExternalTemperatureInput();

            IsSupported = true;
        }





        /// <summary>
        /// Cached, so later calls return true immediately. Only an Intel vendor yields an
        /// identifier; AMD and all other vendors leave it null and return false.
        /// </summary>
        private bool InitMotherboardGroupIdentifierObject()
        {
            Processor.ProcessorVendors enCpuVendor = Processor.ProcessorVendors.Intel;
            uint uiCpuNumberOfThreads = 0;



            if (m_mbHealthIdentifier != null)
            {
                return true;
            }


            Processor.ProcessorInterpretor.GetProcessorManufacturerByPreparation(out enCpuVendor, out uiCpuNumberOfThreads);
            switch (enCpuVendor)
            {
                case Processor.ProcessorVendors.Intel:
                    m_mbHealthIdentifier = Norrano.EnvironmentControl.Mainboard.GroupNumber.Intel.MotherboardGroupIdentifier.Instance;
                    break;
                case Processor.ProcessorVendors.Amd:
                default:
                    m_mbHealthIdentifier = null;
                    break;
            }

            return (m_mbHealthIdentifier != null);
        }

        /// <summary>
        /// HealthNumber 0 on the created arrangement means "none for this group", and the out value
        /// stays null.
        /// </summary>
        private void InitFanAndTemperatureInputPlacementManagementObject(MotherboardGroupIdentification healthid, out FanIT86xxArrangement pIT8xxxArrangement)
        {
            pIT8xxxArrangement = null;




            if (FanIT86xxArrangement.CreateInstance(healthid).HealthNumber == 0)
            {
                return;
            }



            pIT8xxxArrangement = FanIT86xxArrangement.CreateInstance(healthid);
        }





        /// <summary>
        /// Creates or clears the list, has the arrangement fill it by ref, and succeeds only when
        /// the fan list is non-empty.
        /// </summary>
        private bool InitFanMappingTable()
        {
            bool bInitialized = false;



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
                return bInitialized;
            }
            m_fanTemperatureInputPlacementManager.Get(ref m_fanControlPlacements);

            bInitialized = (m_fanControlPlacements.Count > 0);


            return bInitialized;
        }

        /// <summary>
        /// Follows the same pattern for temperature inputs: an empty result returns false, and
        /// InitObjects then stops before setting IsSupported.
        /// </summary>
        private bool InitTemperatureMappingTable()
        {
            bool bInitialized = false;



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
                return bInitialized;
            }
            m_fanTemperatureInputPlacementManager.Get(ref m_temperatureInputPlacements);

            bInitialized = (m_temperatureInputPlacements.Count > 0);


            return bInitialized;
        }
    }
}
