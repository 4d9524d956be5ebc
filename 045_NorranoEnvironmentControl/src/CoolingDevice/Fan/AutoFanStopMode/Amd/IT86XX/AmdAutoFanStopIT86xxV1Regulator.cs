/*
 * Decides whether automatic fan-stop regulation can run on an AMD board with an ITE IT86xx-family
 * controller, and if so prepares the placement tables and trigger managers that the base class
 * works with. The constructor first resolves a group number: it uses the one it is given, or, when
 * given 0, reads it from the AMD motherboard identifier. InitObjects then applies the group-number
 * limits, finds the low-temperature trigger manager through a V0200 finder, and fills the fan and
 * temperature input placements from the board's arrangement. When an IT57 chip model is reported,
 * it also finds the IT57xx manager. Each failed step returns early, so IsSupported becomes true
 * only after every step has passed.
 */
using System.Collections.Generic;


using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;

using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;
using Norrano.EnvironmentControl.CoolingDevice.Fan.Amd.IT86XX;


namespace Norrano.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode.Amd.IT86XX
{
    internal class AmdAutoFanStopIT86xxV1Regulator : IT86xxAutoFanStopV0100Base
    {
        /// <summary>
        /// Arrangement for this board's group, built by InitObjects; it fills both placement lists
        /// and stays null when the group has no arrangement.
        /// </summary>
        AmdFanIT86xxArrangement m_fanTemperatureInputPlacementManager;



        /// <summary>
        /// Passing 0 makes the other constructor detect the group number from the running machine.
        /// </summary>
        public AmdAutoFanStopIT86xxV1Regulator() : this(0)
        {

        }


        /// <summary>
        /// IsSupported and HardwareInfo are reset before anything else, so any early return leaves
        /// the object unsupported and HardwareInfo null.
        /// </summary>
        public AmdAutoFanStopIT86xxV1Regulator(ulong groupNumber)
        {
            ulong llFitId = 0;

            IsSupported = false;
            HardwareInfo = null;



            // Zero means "detect"; construction stops here with HardwareInfo still null unless the
            // CPU vendor is AMD.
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

            // An exception from any setup step is swallowed and IsSupported is forced false, but
            // fields such as HardwareInfo keep whatever was assigned before the throw.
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
        /// Static pre-check that applies the same limits as InitObjects, without creating a finder
        /// or an arrangement.
        /// </summary>
        public static bool IsSupport(ulong groupNumber)
        {
            MotherboardGroupIdentificationBasicDescription pHealthNumber = null;

            return CheckGroupNumberSupportedEx(groupNumber, out pHealthNumber);
        }

        /// <summary>
        /// Three gates must all pass: a nonzero number, acceptance by AmdMotherboardGroupParser,
        /// and a description with PlatformNumber of at least 8 and FanControlCount above 6; for
        /// example, platform 8 with 6 fan controls fails, while platform 8 with 7 fan controls
        /// passes.
        /// </summary>
        private static bool CheckGroupNumberSupportedEx(ulong groupNumber, out MotherboardGroupIdentificationBasicDescription pCurrentGroupNumberDescription)
        {
            bool bGroupNumberSupported = false;

            pCurrentGroupNumberDescription = null;
            if (groupNumber == 0)
            {
                return bGroupNumberSupported;
            }



            bGroupNumberSupported = AmdMotherboardGroupParser.IsSupported(groupNumber);
            if (!bGroupNumberSupported)
            {
                return bGroupNumberSupported;
            }



            MotherboardGroupBasicParser.ToDescription(groupNumber, out pCurrentGroupNumberDescription);
            // bGroupNumberSupported is reset here, so a null description or failed limits leaves
            // it false.
            bGroupNumberSupported = false;
            if (pCurrentGroupNumberDescription != null && pCurrentGroupNumberDescription.PlatformNumber >= 8 && pCurrentGroupNumberDescription.FanControlCount > 6)
            {
                bGroupNumberSupported = true;
            }


            return bGroupNumberSupported;
        }

        /// <summary>
        /// Applies only the PlatformNumber &gt;= 8 limit, without the AMD parser gate or the
        /// fan-count gate of CheckGroupNumberSupportedEx.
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

            bGroupNumberSupported = (pCurrentGroupNumberDescription.PlatformNumber >= 8);

            return bGroupNumberSupported;
        }



        /// <summary>
        /// The steps run in a fixed order because each one depends on the one before: group check,
        /// trigger manager, arrangement, fan table, temperature tables, then the optional IT57xx
        /// manager.
        /// </summary>
        private void InitObjects(ulong groupNumber)
        {
            MotherboardGroupIdentificationBasicDescription platformBasicInfo = null;
            AmdMotherboardGroupIdentification healthNumber = 0;
            IT8XXXFinderEx2 it8xxxFinder = null;



            // A rejected group still gets a default HardwareInfo, so callers see a non-null object
            // that is not tied to the group.
            if (!CheckGroupNumberSupportedEx(groupNumber, out platformBasicInfo))
            {
                HardwareInfo = new EnvironmentControllerInfo();
                return;
            }
            HardwareInfo = new EnvironmentControllerInfo(groupNumber);


            // The as-cast yields null when the V0200 finder is not an IT8XXXFinderEx2; this same
            // finder is reused below for the IT57xx lookup.
            it8xxxFinder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.V0200) as IT8XXXFinderEx2;
            if (it8xxxFinder == null)
            {
                return;
            }
            // Three things are required here: Find must succeed, the manager it returns must be
            // non-null, and that manager must report support.
            if (!it8xxxFinder.Find(out m_lowTemperatureTriggerManager) || m_lowTemperatureTriggerManager == null || !m_lowTemperatureTriggerManager.IsSupported)
            {
                return;
            }


            // The raw group number is reinterpreted as the AMD enum value that selects the
            // arrangement.
            healthNumber = (AmdMotherboardGroupIdentification)groupNumber;
            this.InitFanAndTemperatureInputPlacementManagementObject(healthNumber, out m_fanTemperatureInputPlacementManager);
            if (m_fanTemperatureInputPlacementManager == null)
            {
                return;
            }


            // The fan and temperature tables must both come out non-empty; the external-input
            // mapping that follows has no result checked.
            if (!InitFanMappingTable())
            {
                return;
            }

            if (!InitTemperatureMappingTable())
            {
                return;
            }
            this.InitTemperatureMappingTable4ExternalTemperatureInput();


            // The IT57xx manager is required only when an IT57 model is reported: if that lookup
            // fails, support is lost, and without an IT57 model the lookup is skipped.
            if (CheckAnyChipModelExist(ChipModels.IT57))
            {
                if (!it8xxxFinder.Find(out m_lowTemperatureTriggerIT57xxManager))
                {
                    return;
                }
            }

            IsSupported = true;
        }



        /// <summary>
        /// The result is cached, so once m_mbHealthIdentifier is set, later calls return true
        /// without querying the processor. Only an AMD vendor produces an identifier.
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
                case Processor.ProcessorVendors.Amd:
                    m_mbHealthIdentifier = Norrano.EnvironmentControl.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentifier.Instance;
                    break;
                case Processor.ProcessorVendors.Intel:
                default:
                    m_mbHealthIdentifier = null;
                    break;
            }

            return (m_mbHealthIdentifier != null);
        }

        /// <summary>
        /// An arrangement whose HealthNumber is 0 counts as "none for this group", and in that case
        /// the out value stays null.
        /// </summary>
        private void InitFanAndTemperatureInputPlacementManagementObject(AmdMotherboardGroupIdentification healthid, out AmdFanIT86xxArrangement pIT8xxxArrangement)
        {
            pIT8xxxArrangement = null;




            if (AmdFanIT86xxArrangement.CreateInstance(healthid).HealthNumber == 0)
            {
                return;
            }



            pIT8xxxArrangement = AmdFanIT86xxArrangement.CreateInstance(healthid);
        }





        /// <summary>
        /// Creates the list if needed or empties it, then lets the arrangement fill it through ref,
        /// which may also replace the reference. Returns true only if at least one fan placement
        /// results.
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
        /// Follows the same create-or-clear, fill-by-ref pattern as the fan table, and succeeds
        /// only when at least one temperature input placement is loaded.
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
