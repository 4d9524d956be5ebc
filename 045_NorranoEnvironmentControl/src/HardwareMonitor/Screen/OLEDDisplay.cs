/*
 * Finds the OLED display controller on this machine and sends commands to it. The constructor asks
 * for the processor vendor. It reads the motherboard group number and, for a fixed set of Intel or
 * AMD groups, gets a display object through the IT8XXX finder, which sets IsSupported. Every
 * public method first checks IsSupported, then reads the display's ContentVersion.Major: 1 uses
 * the V0100 interface and 2 uses the V0200 interface. Brightness works only on major 1 and USB
 * power delivery only on major 2. Any other major version, or a display object whose type does not
 * match its version, makes the method return false.
 */
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Screen;
using Norrano.EnvironmentControl.Mainboard.GroupNumber.Intel;
using Norrano.Processor;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.HardwareMonitor.Screen
{
    /// <summary>
    /// OLED display
    /// </summary>
    public class OLEDDisplay
    {
        /// <summary>
        /// Shared instance that the Instance property creates on first access; it stays null until
        /// then.
        /// </summary>
        protected static OLEDDisplay m_instance;

        #region Private fields

        /// <summary>
        /// The OLE Displayer
        /// </summary>
        private ITH2RamOLedIT57xxBase m_oledDisplayer;

        #endregion

        /// <summary>
        /// The display object and IsSupported are set once here and never changed by the other
        /// methods. IsSupported can only become true when a display object was found, so each
        /// public method may use m_oledDisplayer after the IsSupported check without a null test.
        /// </summary>
        public OLEDDisplay()
        {
            ProcessorVendors vendor = ProcessorVendors.Unknown;
            uint family = 0;

            // Initialize routine
            IsSupported = false;
            m_oledDisplayer = null;

            // Find the OLED displayer
            ProcessorInterpretor.GetManuature(out vendor, out family);
            // The vendor decides which group enum the motherboard group number is cast to; any
            // vendor other than Intel or AMD leaves the display unsupported.
            switch (vendor)
            {
                case ProcessorVendors.Intel:
                    InitIntelObject(out m_oledDisplayer);
                    break;
                case ProcessorVendors.Amd:
                    InitAmdObject(out m_oledDisplayer);
                    break;
                default:
                    m_oledDisplayer = null;
                    break;
            }

            // Verify whether the OLED displayer not a null object
            if (m_oledDisplayer != null)
                IsSupported = m_oledDisplayer.IsSupported;
        }

        /// <summary>
        /// Builds the object on first access and returns the same one afterwards; because the
        /// constructor is public, other separate instances can still be created.
        /// </summary>
        public static OLEDDisplay Instance
        {
            get { return m_instance ?? (m_instance = new OLEDDisplay()); }
        }

        /// <summary>
        /// If the hardware support the OLED display
        /// </summary>
        public bool IsSupported
        {
            get;
            protected set;
        }

        /// <summary>
        /// Enable or disable the OLED
        /// </summary>
        public bool Enable(bool bEnable)
        {
            // Stays false when the display is unsupported or the version does not match, so false
            // does not tell the caller why the call failed.
            bool bResult = false;

            // Check whether supported
            if (!IsSupported)
                return bResult;

            // Identify the interface object by protocol version
            switch (m_oledDisplayer.ContentVersion.Major)
            {
                // The "as" cast protects against a display object whose type does not fit its
                // reported version: if Major is 1 but the object is not V0100, the cast gives null
                // and the method returns false.
                case 1:
                    ITH2RamOLedIT57xxV0100 objV100 = m_oledDisplayer as ITH2RamOLedIT57xxV0100;
                    if (objV100 != null)
                        bResult = objV100.Enable(bEnable);
                    break;
                case 2:
                    ITH2RamOLedIT57xxV0200 objV200 = m_oledDisplayer as ITH2RamOLedIT57xxV0200;
                    if (objV200 != null)
                        bResult = objV200.Enable(bEnable);
                    break;
            }   // End switch

            return bResult;
        }

        /// <summary>
        /// Check OLE Programmable diaplay is enable or not
        /// </summary>
        public bool IsEnable()
        {
            // Returns false both when the display is off and when it cannot be reached, so a
            // caller cannot tell these two cases apart from the result.
            bool bResult = false;

            // Check whether supported
            if (!IsSupported)
                return bResult;

            // Identify the interface object by protocol version
            switch (m_oledDisplayer.ContentVersion.Major)
            {
                case 1:
                    ITH2RamOLedIT57xxV0100 objV100 = m_oledDisplayer as ITH2RamOLedIT57xxV0100;
                    if (objV100 != null)
                        bResult = objV100.IsEnable();
                    break;
                case 2:
                    ITH2RamOLedIT57xxV0200 objV200 = m_oledDisplayer as ITH2RamOLedIT57xxV0200;
                    if (objV200 != null)
                        bResult = objV200.IsEnable();
                    break;
            }   // End switch

            return bResult;
        }

        public bool WriteCPU(float cpuBaseClock, float cpuRatio)
        {
            // Sends the CPU base clock and the CPU ratio together in one write; the values are
            // passed on as given, with no range check here.
            bool bResult = false;
            List<ITH2RamOLedSensorData> inputSensors = null;

            // Check whether supported
            if (!IsSupported)
                return bResult;

            // Make input sensor
            inputSensors = new List<ITH2RamOLedSensorData>();

            // Identify the interface object by protocol version
            switch (m_oledDisplayer.ContentVersion.Major)
            {
                case 1:
                    ITH2RamOLedIT57xxV0100 objV100 = m_oledDisplayer as ITH2RamOLedIT57xxV0100;
                    if (objV100 != null)
                    {
                        // Both protocol versions get the same two entries in the same order, base
                        // clock first and ratio second. For example, (100, 45) becomes the list
                        // [CPUBaseClock=100, CPURatio=45] and is sent in a single Write.
                        inputSensors.Add(new ITH2RamOLedSensorData(ITH2RamOLedSensorTypes.CPUBaseClock, cpuBaseClock));
                        inputSensors.Add(new ITH2RamOLedSensorData(ITH2RamOLedSensorTypes.CPURatio, cpuRatio));
                        bResult = objV100.Write(inputSensors);
                    }
                    break;
                case 2:
                    ITH2RamOLedIT57xxV0200 objV200 = m_oledDisplayer as ITH2RamOLedIT57xxV0200;
                    if (objV200 != null)
                    {
                        inputSensors.Add(new ITH2RamOLedSensorData(ITH2RamOLedSensorTypes.CPUBaseClock, cpuBaseClock));
                        inputSensors.Add(new ITH2RamOLedSensorData(ITH2RamOLedSensorTypes.CPURatio, cpuRatio));
                        bResult = objV200.Write(inputSensors);
                    }
                    break;
            }   // End switch

            return bResult;
        }

        public bool ReadBrightness(out uint pCurrentBrightnessValue)
        {
            bool bResult = false;

            // The out value is set to 0 before the support check, so every path that returns
            // false, except the V0100 read itself, leaves the caller with 0.
            pCurrentBrightnessValue = 0;

            // Check whether supported
            if (!IsSupported)
                return bResult;

            switch (m_oledDisplayer.ContentVersion.Major)
            {
                case 1:
                    ITH2RamOLedIT57xxV0100 objV100 = m_oledDisplayer as ITH2RamOLedIT57xxV0100;
                    if (objV100 != null)
                        bResult = objV100.ReadBrightness(out pCurrentBrightnessValue);
                    break;
                // Case 2 has no statements of its own, so it falls into default and returns false:
                // version 2 has no brightness read.
                case 2:
                    /* Not supported brightness control */
                default:
                    bResult = false;
                    break;
            }   // End switch

            return bResult;
        }

        public bool WriteBrightness(uint newBrightnessValue)
        {
            bool bResult = false;

            // Check whether supported
            if (!IsSupported)
                return bResult;

            // Identify the interface object by protocol version
            switch (m_oledDisplayer.ContentVersion.Major)
            {
                // The new brightness is passed to the V0100 object without any check; only the
                // V0100 object decides which values it accepts.
                case 1:
                    ITH2RamOLedIT57xxV0100 objV100 = m_oledDisplayer as ITH2RamOLedIT57xxV0100;
                    if (objV100 != null)
                        bResult = objV100.WriteBrightness(newBrightnessValue);
                    break;
                // As with ReadBrightness, version 2 falls into default, so a brightness write on
                // version 2 always returns false.
                case 2:
                    /* Not supported brightness control */
                default:
                    bResult = false;
                    break;
            }   // End switch

            return bResult;
        }

        public bool EnableDisplayUsbPD(bool enable)
        {
            bool bResult = false;

            // Check whether supported
            if (!IsSupported)
                return bResult;

            switch (m_oledDisplayer.ContentVersion.Major)
            {
                // Version 1 has no USB power delivery display, so the result stays false.
                case 1:
                    break;
                case 2:
                    ITH2RamOLedIT57xxV0200 objV200 = m_oledDisplayer as ITH2RamOLedIT57xxV0200;
                    if (objV200 != null)
                        bResult = objV200.EnableDisplayPD(enable);
                    break;
                default:
                    bResult = false;
                    break;
            }   // End switch

            return bResult;
        }

        public bool IsEnabledDisplayUsbPD()
        {
            bool bResult = false;

            // Check whether supported
            if (!IsSupported)
                return bResult;

            switch (m_oledDisplayer.ContentVersion.Major)
            {
                // Version 1 has no USB power delivery display, so this reports false, which is the
                // same answer as "disabled".
                case 1:
                    break;
                case 2:
                    ITH2RamOLedIT57xxV0200 objV200 = m_oledDisplayer as ITH2RamOLedIT57xxV0200;
                    if (objV200 != null)
                        bResult = objV200.IsEnabledDisplayPD();
                    break;
                default:
                    bResult = false;
                    break;
            }   // End switch

            return bResult;
        }

        public bool WriteUsbPD(float newUsbPdWatt)
        {
            bool bResult = false;
            // Writes one USB power delivery reading, in watts, as a sensor entry; only version 2
            // handles it.
            List<ITH2RamOLedSensorData> inputSensors = null;

            // Check whether supported
            if (!IsSupported)
                return bResult;

            // Make input sensor
            inputSensors = new List<ITH2RamOLedSensorData>();

            // Identify the interface object by protocol version
            switch (m_oledDisplayer.ContentVersion.Major)
            {
                case 1:
                    break;
                case 2:
                    ITH2RamOLedIT57xxV0200 objV200 = m_oledDisplayer as ITH2RamOLedIT57xxV0200;
                    if (objV200 != null)
                    {
                        // A single entry is written, so only the USB power delivery value on the
                        // display changes in this call.
                        inputSensors.Add(new ITH2RamOLedSensorData(ITH2RamOLedSensorTypes.USBPowerDelivery, newUsbPdWatt));
                        bResult = objV200.Write(inputSensors);
                    }
                    break;
                default:
                    bResult = false;
                    break;
            }   // End switch

            return bResult;
        }

        private void InitIntelObject(out ITH2RamOLedIT57xxBase pOledDisplayObject)
        {
            // The out value starts as null, so a group with no match, or a failed lookup, leaves
            // the display unsupported.
            pOledDisplayObject = null;

            // Identify the displayer on Intel processors version
            ulong groupNumber = 0;
            MotherboardGroupIdentification hwId = MotherboardGroupIdentification.Unknown;
            IT8XXXFinderEx2 ite87xxFinder = null;
            ITH2RamOLedIT57xxV0100 objV100 = null;

            // The raw group number is cast straight to the Intel group enum; values with no named
            // member go to default.
            MotherboardGroupIdentifier.Instance.GetGroupNumber(true, out groupNumber);
            hwId = (MotherboardGroupIdentification)groupNumber;
            switch (hwId)
            {
                // These four groups use the version 1 interface. If the factory does not return an
                // IT8XXXFinderEx2, the "as" cast gives null and no display is set.
                case MotherboardGroupIdentification.GroupH02:
                case MotherboardGroupIdentification.GroupH48:
                case MotherboardGroupIdentification.GroupH78:
                case MotherboardGroupIdentification.GroupH317:
                    // Identify the display support with motherboard internal, we use IT8987E Revision F(Serie 1)
                    ite87xxFinder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.VersionSmfi20) as IT8XXXFinderEx2;
                    if (ite87xxFinder != null)
                    {
                        ite87xxFinder.Find(out objV100);
                        if (objV100 != null)
                            pOledDisplayObject = objV100;
                    }
                    break;
                // These two groups use the same kind of finder but ask for the version 2 interface
                // instead.
                case MotherboardGroupIdentification.GroupH200:
                case MotherboardGroupIdentification.GroupH201:
                    // Identify the display support with motherboard internal, we use IT8987E Revision H(Serie 2)
                    ite87xxFinder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.VersionSmfi20) as IT8XXXFinderEx2;
                    if (ite87xxFinder != null)
                    {
                        ITH2RamOLedIT57xxV0200 objV200 = null;
                        ite87xxFinder.Find(out objV200);
                        if (objV200 != null)
                            pOledDisplayObject = objV200;
                    }
                    break;
                default:
                    /* Not supported OLED display */
                    break;
            }   // End switch
        }

        private void InitAmdObject(out ITH2RamOLedIT57xxBase pOledDisplayObject)
        {
            // Works like InitIntelObject, but casts the group number to the AMD group enum.
            pOledDisplayObject = null;

            // Identify the displayer on AMD processors version
            ulong groupNumber = 0;
            AmdMotherboardGroupIdentification amdHwId = AmdMotherboardGroupIdentification.Unknown;
            IT8XXXFinderEx2 ite87xxFinder = null;

            MotherboardGroupIdentifier.Instance.GetGroupNumber(true, out groupNumber);
            amdHwId = (AmdMotherboardGroupIdentification)groupNumber;
            switch (amdHwId)
            {
                // Only these three AMD groups get a display object, and each of them uses the
                // version 2 interface.
                case AmdMotherboardGroupIdentification.GroupH84:
                case AmdMotherboardGroupIdentification.GroupH227:
                case AmdMotherboardGroupIdentification.GroupH232:
                    // Identify the display support with motherboard internal, we use IT8987E Revision H(Serie 2)
                    ite87xxFinder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.VersionSmfi20) as IT8XXXFinderEx2;
                    if (ite87xxFinder != null)
                    {
                        ITH2RamOLedIT57xxV0200 objV200 = null;
                        ite87xxFinder.Find(out objV200);
                        if (objV200 != null)
                            pOledDisplayObject = objV200;
                    }
                    break;
                default:
                    /* Not supported OLED display */
                    break;
            }   // End switch
        }
    }
}
