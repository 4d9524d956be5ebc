/*
 * Decides whether automatic fan-stop regulation can run on an Intel board with an ITE
 * IT86xx-family controller whose platform number is 7 or higher, and prepares the trigger managers
 * and placement tables for the base class. The constructor resolves the group number, either the
 * one passed in or, when 0 is passed, the one the Intel identifier reports. InitObjects then
 * checks the platform limit, finds the low-temperature trigger manager with a V0200 finder, loads
 * the fan and temperature placements, and adds the IT57xx manager when an IT57 chip model is
 * reported. IsSupported is set only at the end, after all of these steps have passed.
 */
using System.Collections.Generic;


using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;

using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;
using Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX;


namespace Norrano.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode.Intel.IT86XX
{
    internal class AutoFanStopIT86xxV1Regulator : IT86xxAutoFanStopV0100Base
    {
        /// <summary>
        /// Intel arrangement for the current group; it fills both placement lists and stays null
        /// when the group has none.
        /// </summary>
        FanIT86xxArrangement m_fanTemperatureInputPlacementManager;



        /// <summary>
        /// Group number 0 makes the other constructor detect the group from the machine.
        /// </summary>
        public AutoFanStopIT86xxV1Regulator() : this(0)
        {

        }

        /// <summary>
        /// Both fields are reset first, so a failed detection returns an unsupported object with
        /// null HardwareInfo.
        /// </summary>
        public AutoFanStopIT86xxV1Regulator(ulong groupNumber)
        {
            ulong llFitId = 0;

            IsSupported = false;
            HardwareInfo = null;



            // Detection works only on an Intel CPU; on any other vendor construction ends here.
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

            // A setup exception forces IsSupported false, but earlier assignments such as
            // HardwareInfo remain.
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
        /// Uses the same check as InitObjects, so a true result here means the group passes the
        /// first gate of construction.
        /// </summary>
        public static bool IsSupport(ulong groupNumber)
        {
            MotherboardGroupIdentificationBasicDescription pHealthNumber = null;

            return CheckGroupNumberSupported(groupNumber, out pHealthNumber);
        }

        /// <summary>
        /// Requires a nonzero number with PlatformNumber of at least 7; for example, 7 passes and 6
        /// fails, the reverse of the 2-to-6 range used by the other Intel regulator.
        /// </summary>
        private static bool CheckGroupNumberSupported(ulong groupNumber, out MotherboardGroupIdentificationBasicDescription pCurrentGroupNumberDescription)
        {
            bool bGroupNumberSupported = false;

            pCurrentGroupNumberDescription = null;
            if (groupNumber == 0)
            {
                return bGroupNumberSupported;
            }

            pCurrentGroupNumberDescription = new MotherboardGroupIdentificationBasicDescription();            
            MotherboardGroupBasicParser.ToDescription(groupNumber, out pCurrentGroupNumberDescription);            

            bGroupNumberSupported = (pCurrentGroupNumberDescription.PlatformNumber >= 7);

            return bGroupNumberSupported;
        }        

        private void InitObjects(ulong groupNumber)
        {
            MotherboardGroupIdentificationBasicDescription platformBasicInfo = null; 
            MotherboardGroupIdentification healthNumber = 0;
            IT8XXXFinderEx2 it8xxxFinder = null;
            IT8XXXFinderVersionTypes enFinderVersion = IT8XXXFinderVersionTypes.V0200;
            ChipModels enChipModels = ChipModels.IT57;



            // A rejected group gets a default HardwareInfo instead of a group-specific one.
            if (!CheckGroupNumberSupported(groupNumber, out platformBasicInfo))
            {
                HardwareInfo = new EnvironmentControllerInfo();
                return;
            }
            HardwareInfo = new EnvironmentControllerInfo(groupNumber);


            // If the V0200 finder is not an IT8XXXFinderEx2, the cast gives null and setup stops.
            // The same finder is used again for the IT57xx lookup.
            it8xxxFinder = IT8XXXFinder.CreateInstance(enFinderVersion) as IT8XXXFinderEx2;
            if (it8xxxFinder == null)
            {
                return;
            }
            // Support requires that Find succeeds and that the manager is non-null and reports
            // itself supported.
            if (!it8xxxFinder.Find(out m_lowTemperatureTriggerManager) || m_lowTemperatureTriggerManager == null || !m_lowTemperatureTriggerManager.IsSupported)
            {
                return;
            }


            healthNumber = (MotherboardGroupIdentification)groupNumber;
            this.InitFanAndTemperatureInputPlacementManagementObject(healthNumber, out m_fanTemperatureInputPlacementManager);
            if (m_fanTemperatureInputPlacementManager == null)
            {
                return;
            }


            // Both placement tables must be non-empty before the external temperature inputs are
            // mapped.
            if (!InitFanMappingTable())
            {
                return;
            }

            if (!InitTemperatureMappingTable())
            {
                return;
            }
            this.InitTemperatureMappingTable4ExternalTemperatureInput();


            // When an IT57 model is reported, finding its manager is mandatory; otherwise the step
            // is skipped and support is still granted.
            if (CheckAnyChipModelExist(enChipModels))
            {
                if (!it8xxxFinder.Find(out m_lowTemperatureTriggerIT57xxManager))
                {
                    return;
                }
            }

            IsSupported = true;
        }





        /// <summary>
        /// Cached, so once the identifier is set, later calls skip the processor query. Only an
        /// Intel vendor yields an identifier.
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
        /// HealthNumber 0 on the created arrangement is treated as no arrangement, leaving the out
        /// value null.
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
        /// Creates or clears the list and has the arrangement fill it through ref; returns true
        /// only when at least one fan placement results.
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
        /// Follows the same create-or-clear, fill-by-ref pattern for temperature inputs and fails
        /// on an empty result.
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
