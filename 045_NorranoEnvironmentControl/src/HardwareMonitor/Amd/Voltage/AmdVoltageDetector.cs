/*
 * Reads voltage inputs from an ITE environment controller and turns the raw readings into scaled,
 * labelled values for AMD board groups. The constructor records the health ID, gets a controller
 * through the IT8XXXFinder instance, and sets VoltageCount and Supported. GetHardwareMonitorDatas
 * then refreshes the controller, reads its raw values, applies the gain table chosen by HealthID
 * and appends the results to the caller's list. GetDisplayName maps an input index to a label,
 * using one label order for the B005 group and another for all other IDs. In both layouts the
 * 1.649 gain falls on the +3.3V input, 6.0 on +12V and 2.5 on +5V, so value N and label N refer to
 * the same input.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Norrano.ComputerSystemHardware;

using Norrano.EnvironmentControl;

using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;

using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.VoltageInputs;

namespace Norrano.EnvironmentControl.HardwareMonitor.Amd.Voltage
{
    internal class AmdVoltageDetector : VoltageMeter
    {
        private const int VAL_MAX_FIND_COUNT = 6;
        private const int VAL_MAX_SLEEP_TIME = 500;

        /// <summary>
        /// Delegates with the enum value 0, so the switches below treat it as whichever health ID
        /// has that value, or as the default case if none does.
        /// </summary>
        public AmdVoltageDetector()
            : this(0)
        {
        }

        /// <summary>
        /// Resets the reported state before InitObjects runs, so a failed or skipped initialization
        /// leaves the detector unsupported with zero inputs.
        /// </summary>
        public AmdVoltageDetector(AmdMotherboardHealthIdentification healthid)
        {
            this.Supported = false;
            this.VoltageCount = 0;
            this.HealthNumber = 0;
            this.HealthID = 0;
            this.InitObjects(healthid);
        }

        /// <summary>
        /// Numeric form of HealthID, set in InitObjects through Convert.ToUInt32.
        /// </summary>
        public uint HealthNumber { get; set; }
        /// <summary>
        /// Chooses both the scaling table in RetrieveHardwareMonitorDatas and the label set in
        /// RetrieveDisplayName.
        /// </summary>
        public AmdMotherboardHealthIdentification HealthID { get; protected set; }

        /// <summary>
        /// The bound check uses the controller's own VoltageCount, not this detector's. On a B001
        /// board whose controller reports more than five inputs, index 5 still gets the name
        /// "Voltage 5", although GetHardwareMonitorDatas returns only five values. A negative index
        /// passes both checks and reaches the generic "Voltage n" branch.
        /// </summary>
        public override void GetDisplayName(int voltageIndex, out string pDisplayName)
        {
            pDisplayName = string.Empty;

            // A missing controller or one with no inputs leaves the name empty.
            if(null == this.m_iteMgr || 0 == this.m_iteMgr.VoltageCount)
            {
                return;
            }

            if(voltageIndex < this.m_iteMgr.VoltageCount)
            {
                this.RetrieveDisplayName(this.HealthID, voltageIndex, out pDisplayName);
            }
        }

        /// <summary>
        /// Replaces the list's contents instead of appending to them: the list is emptied first and
        /// then refilled from a fresh controller read. The list must be non-null, because its Count
        /// is read before any check.
        /// </summary>
        public override void GetHardwareMonitorDatas(ref List<float> pVoltageDatas)
        {
            if(0 < pVoltageDatas.Count)
            {
                //避免重複.
                pVoltageDatas.Clear();
            }

            if(null == this.m_iteMgr)
            {
                return;
            }

            this.RetrieveHardwareMonitorDatas(this.HealthID, ref pVoltageDatas);
        }

        /// <summary>
        /// Records the ID, then finds the controller and sets VoltageCount from the health ID, not
        /// from the count the controller reports. Any exception from the finder or the controller
        /// is swallowed; it shows only as Supported being false.
        /// </summary>
        private void InitObjects(AmdMotherboardHealthIdentification healthid)
        {
            this.HealthNumber = Convert.ToUInt32(healthid);
            this.HealthID = healthid;

            // If a controller is already held, it is kept and the method returns here, so
            // VoltageCount and Supported keep the values the constructor set.
            if(null != this.m_iteMgr)
            {
                return;
            }

            bool bEx = false;
            int iVoltageCount = 0;

            try
            {
                if(null == this.m_superioFinder)
                {
                    // Takes the finder from IT8XXXFinder.Instance only when none is held yet;
                    // later calls reuse it.
                    this.m_superioFinder = IT8XXXFinder.Instance;
                }

                iVoltageCount = 0;
                // Passing out this.m_iteMgr makes InitIT87XX write the found controller, or null,
                // straight into the field.
                this.InitIT87XX(healthid, out this.m_iteMgr, out iVoltageCount);

                // These counts match what the adjust methods return: the B001 group is trimmed to
                // five values and the B005 group to six. The default branch also reports five,
                // although its adjust step does not trim.
                switch(healthid)
                {
                    case AmdMotherboardHealthIdentification.B001_001:
                    case AmdMotherboardHealthIdentification.B001_002:
                    case AmdMotherboardHealthIdentification.B001_009:
                    case AmdMotherboardHealthIdentification.B002_003:
                        this.VoltageCount = 5;
                        break;

                    case AmdMotherboardHealthIdentification.B005_002:
                    case AmdMotherboardHealthIdentification.B005_001:
                        this.VoltageCount = 6;
                        break;

                    default:
                        this.VoltageCount = 5;
                        break;
                }
            }
            catch
            {
                bEx = true;
            }
            finally
            {
                // Supported is false when an exception was thrown or no controller was found.
                this.Supported = !bEx && null != this.m_iteMgr;
            }
        }

        /// <summary>
        /// Returns false for every health ID.
        /// </summary>
        private bool CheckSupportStatus4SecondController(AmdMotherboardHealthIdentification healthid)
        {
            var ret = false;

            return ret;
        }

        /// <summary>
        /// Both outputs start as null and 0, so every early return leaves them defined. With no
        /// finder, or when Find yields no controller, the caller gets null and 0.
        /// </summary>
        private void InitIT87XX(AmdMotherboardHealthIdentification healthid, out IT8XXXBase pEnvironmentController, out int pVoltageCount)
        {
            pEnvironmentController = null;
            pVoltageCount = 0;

            if(null == this.m_superioFinder)
            {
                return;
            }

            this.m_superioFinder.Find(true, out pEnvironmentController);
                 
            if(null == pEnvironmentController)
            {
                return;
            }

            // pEnvironmentController aliases m_iteMgr here, so this reads the input count of the
            // controller just found.
            pVoltageCount = this.m_iteMgr.VoltageCount;
        }

        /// <summary>
        /// Calls Update before reading, then routes the raw values through a scratch list. The
        /// chosen adjust method may rewrite or shorten that list before its values are appended to
        /// the caller's list.
        /// </summary>
        private void RetrieveHardwareMonitorDatas(AmdMotherboardHealthIdentification healthid, ref List<float> pVoltageDatas)
        {
            if(null == this.m_iteMgr)
            {
                return;
            }
            
            var listSource = new List<float>();

            this.m_iteMgr.Update();
            this.m_iteMgr.GetVoltageHardwareMonitorDatas(ref listSource);

            // An empty read leaves the caller's list untouched, which after
            // GetHardwareMonitorDatas means it stays empty.
            if(0 == listSource.Count)
            {
                return;
            }

            // Uses the same health ID groups as InitObjects, so for the B001 and B005 groups the
            // number of values returned matches VoltageCount.
            switch(healthid)
            {
                case AmdMotherboardHealthIdentification.B001_001:
                case AmdMotherboardHealthIdentification.B001_002:
                case AmdMotherboardHealthIdentification.B001_009:
                case AmdMotherboardHealthIdentification.B002_003:
                    this.AdjustVoltageHardwareMonitorDatas4MHID_B001(ref listSource);
                    break;

                case AmdMotherboardHealthIdentification.B005_001:
                case AmdMotherboardHealthIdentification.B005_002:
                    this.AdjustVoltageHardwareMonitorDatas4MHID_B005(ref listSource);
                    break;

                default:
                    this.AdjustVoltageHardwareMonitorDatas(ref listSource);
                    break;
            }

            // Appends, so the caller's list must be emptied beforehand, as GetHardwareMonitorDatas
            // does.
            foreach(var val in listSource)
            {
                pVoltageDatas.Add(val);
            }
        }

        /// <summary>
        /// Only the B005 group has its own label order; every other ID, the B001 group included,
        /// uses the generic labels.
        /// </summary>
        private void RetrieveDisplayName(AmdMotherboardHealthIdentification healthid, int voltageIndex, out string pDisplayText)
        {
            pDisplayText = string.Empty;

            if(null == this.m_iteMgr)
            {
                return;
            }

            switch(healthid)
            {
                case AmdMotherboardHealthIdentification.B005_001:
                case AmdMotherboardHealthIdentification.B005_002:
                    this.RetrieveDisplayName4MHID_B005(voltageIndex, out pDisplayText);
                    break;

                default:
                    this.RetrieveDisplayName(voltageIndex, out pDisplayText);
                    break;
            }
        }

        /// <summary>
        /// Names inputs 0 to 4 and calls any higher index "Voltage n". An index at or past the
        /// controller's input count gets an empty string.
        /// </summary>
        private void RetrieveDisplayName(int voltageIndex, out string pDisplayText)
        {
            pDisplayText = string.Empty;

            if(null == this.m_iteMgr)
            {
                return;
            }

            if(this.m_iteMgr.VoltageCount <= voltageIndex)
            {
                return;
            }

            switch(voltageIndex)
            {
                case 0:
                    pDisplayText = "CPU Vcore";
                    break;

                case 1:
                    pDisplayText = "DRAM";
                    break;

                case 2:
                    pDisplayText = "+12V";
                    break;

                case 3:
                    pDisplayText = "+5V";
                    break;

                case 4:
                    pDisplayText = "+3.3V";
                    break;

                default:
                    pDisplayText = string.Format("Voltage {0}", voltageIndex);
                    break;
            }
        }

        /// <summary>
        /// Puts +3.3V at index 1, CPU VAXG at 4 and DRAM at 5. This matches the value order
        /// AdjustVoltageHardwareMonitorDatas4MHID_B005 produces after it drops the raw reading at
        /// index 5.
        /// </summary>
        private void RetrieveDisplayName4MHID_B005(int voltageIndex, out string pDisplayText)
        {
            pDisplayText = string.Empty;

            if(null == this.m_iteMgr)
            {
                return;
            }

            if(this.m_iteMgr.VoltageCount <= voltageIndex)
            {
                return;
            }

            switch(voltageIndex)
            {
                case 0:
                    pDisplayText = "CPU Vcore";
                    break;

                case 1:
                    pDisplayText = "+3.3V";
                    break;

                case 2:
                    pDisplayText = "+12V";
                    break;

                case 3:
                    pDisplayText = "+5V";
                    break;

                case 4:
                    pDisplayText = "CPU VAXG";
                    break;

                 case 5:
                    pDisplayText = "DRAM";
                    break;

                default:
                    pDisplayText = string.Format("Voltage {0}", voltageIndex);
                    break;
            }
        }

        /// <summary>
        /// Scales in place: index 2 is multiplied by 6.0, index 3 by 2.5 and index 4 by 1.649, and
        /// all others stay as they are. Each result is then rounded to five decimals with midpoints
        /// away from zero, and the list keeps its length. For example, raw 2.016 at index 2 becomes
        /// 12.096, and raw 2.0 at index 4 becomes 3.298.
        /// </summary>
        private void AdjustVoltageHardwareMonitorDatas(ref List<float> pVoltageDatas)
        {
            float fVoltageGainCPUIVcore = 1.649f;
            float fVoltageGain12V = 6.0f;
            float fVoltageGain5V = 2.5f;

            var fSrcVal = 0.0f;
            var fDstVal = 0.0f;
            var fDstVal4Reg = 0.0f;
            var iCnt = 0;

            if(null == pVoltageDatas)
            {
                return;
            }

            if(0 == pVoltageDatas.Count)
            {
                return;
            }

            iCnt = pVoltageDatas.Count;

            for(int iIndex = 0; iIndex < iCnt; iIndex++)
            {
                fDstVal4Reg = 0.0f;
                fDstVal = 0.0f;
                fSrcVal = pVoltageDatas[iIndex];

                if(0 != fSrcVal)
                {
                    switch(iIndex)
                    {
                        case 4:
                            fDstVal = fSrcVal * fVoltageGainCPUIVcore;
                            break;

                        case 2:
                            fDstVal = fSrcVal * fVoltageGain12V;
                            break;

                        case 3:
                            fDstVal = fSrcVal * fVoltageGain5V;
                            break;

                        default:
                            fDstVal = fSrcVal;
                            break;
                    }

                    // A zero or negative product stays at the 0 set above, so a negative raw
                    // reading is written back as 0.
                    if(0 < fDstVal)
                    {
                        //進位.
                        fDstVal4Reg = Convert.ToSingle(Math.Round(fDstVal, 5, MidpointRounding.AwayFromZero));
                    }

                    pVoltageDatas[iIndex] = fDstVal4Reg;
                }
            }
        }

        /// <summary>
        /// Uses the same gains and rounding as AdjustVoltageHardwareMonitorDatas, but works on a
        /// copy of the list. The caller's list is then rebuilt from at most the first five scaled
        /// values, so seven raw readings come back as five.
        /// </summary>
        private void AdjustVoltageHardwareMonitorDatas4MHID_B001(ref List<float> pVoltageDatas)
        {
            float fVoltageGainCPUIVcore = 1.649f;
            float fVoltageGain12V = 6.0f;
            float fVoltageGain5V = 2.5f;

            var fSrcVal = 0.0f;
            var fDstVal = 0.0f;
            var fDstVal4Reg = 0.0f;
            var iCnt = 0;

            if(null == pVoltageDatas)
            {
                return;
            }

            if(0 == pVoltageDatas.Count)
            {
                return;
            }

            // The snapshot lets the caller's list be cleared and refilled while scaling still
            // reads the original values.
            var listSrcVoltageDatas = pVoltageDatas.ToList<float>();

            iCnt = listSrcVoltageDatas.Count;

            pVoltageDatas.Clear();

            for(int iIndex = 0; iIndex < iCnt; iIndex++)
            {
                fDstVal4Reg = 0.0f;
                fDstVal = 0.0f;
                fSrcVal = listSrcVoltageDatas[iIndex];

                if(0 != fSrcVal)
                {
                    switch(iIndex)
                    {
                        case 4:
                            fDstVal = fSrcVal * fVoltageGainCPUIVcore;
                            break;

                        case 2:
                            fDstVal = fSrcVal * fVoltageGain12V;
                            break;

                        case 3:
                            fDstVal = fSrcVal * fVoltageGain5V;
                            break;

                        default:
                            fDstVal = fSrcVal;
                            break;
                    }

                    if(0 < fDstVal)
                    {
                        //進位.
                        fDstVal4Reg = Convert.ToSingle(Math.Round(fDstVal, 5, MidpointRounding.AwayFromZero));
                    }

                    listSrcVoltageDatas[iIndex] = fDstVal4Reg;
                }
            }

            // Caps the output at five entries; fewer raw values simply give fewer outputs.
            for(int iIndex = 0; iIndex < 5; iIndex++)
            {
                if(iIndex >= listSrcVoltageDatas.Count)
                {
                    break;
                }

                pVoltageDatas.Add(listSrcVoltageDatas[iIndex]);
            }
        }

        /// <summary>
        /// When exactly seven values are read, the one at index 5 is removed first, so the former
        /// index 6 becomes index 5. Scaling then applies 1.649 to index 1 (not index 4), 6.0 to
        /// index 2 and 2.5 to index 3, and at most six values are returned. For example, raw 2.0 at
        /// index 1 becomes 3.298.
        /// </summary>
        private void AdjustVoltageHardwareMonitorDatas4MHID_B005(ref List<float> pVoltageDatas)
        {
            float fVoltageGainCPUIVcore = 1.649f;
            float fVoltageGain12V = 6.0f;
            float fVoltageGain5V = 2.5f;

            var fSrcVal = 0.0f;
            var fDstVal = 0.0f;
            var fDstVal4Reg = 0.0f;
            var iCnt = 0;

            if(null == pVoltageDatas)
            {
                return;
            }

            if(0 == pVoltageDatas.Count)
            {
                return;
            }

            // Only a count of exactly seven triggers the removal. With eight or more readings
            // nothing is removed, and the final loop keeps the first six.
            if(7 == pVoltageDatas.Count)
            {
                //移除第六個.
                pVoltageDatas.RemoveAt(5);
            }

            var listSrcVoltageDatas = pVoltageDatas.ToList<float>();

            iCnt = listSrcVoltageDatas.Count;

            pVoltageDatas.Clear();

            for(int iIndex = 0; iIndex < iCnt; iIndex++)
            {
                fDstVal4Reg = 0.0f;
                fDstVal = 0.0f;
                fSrcVal = listSrcVoltageDatas[iIndex];

                if(0 != fSrcVal)
                {
                    switch(iIndex)
                    {
                        case 1:
                            fDstVal = fSrcVal * fVoltageGainCPUIVcore;
                            break;

                        case 2:
                            fDstVal = fSrcVal * fVoltageGain12V;
                            break;

                        case 3:
                            fDstVal = fSrcVal * fVoltageGain5V;
                            break;

                        default:
                            fDstVal = fSrcVal;
                            break;
                    }

                    if(0 < fDstVal)
                    {
                        //進位.
                        fDstVal4Reg = Convert.ToSingle(Math.Round(fDstVal, 5, MidpointRounding.AwayFromZero));
                    }

                    listSrcVoltageDatas[iIndex] = fDstVal4Reg;
                }
            }

            for(int iIndex = 0; iIndex < 6; iIndex++)
            {
                if(iIndex >= listSrcVoltageDatas.Count)
                {
                    break;
                }

                pVoltageDatas.Add(listSrcVoltageDatas[iIndex]);
            }
        }
    }
}
