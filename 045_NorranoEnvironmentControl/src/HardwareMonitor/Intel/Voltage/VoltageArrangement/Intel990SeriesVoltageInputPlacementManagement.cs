/*
 * Describes the voltage input pins of the supported Intel 990 series boards and turns raw readings
 * from their one or two ITE monitor chips into scaled, rounded values. The constructor checks the
 * board identifier against a fixed set of eight values and records the processor code name and
 * socket. It then counts each chip's pins by filling a scratch list with the same placement
 * builders that Get uses later. Get returns the first chip's seven placements, followed by the
 * second chip's four on dual-chip boards. ToVoltageGain handles one chip's raw list per call:
 * first-chip values get per-pin gains, while second-chip values lose pins 0 and 3 and are only
 * rounded. Get and ToVoltageGain return empty results when IsSupported is false, so they rely on
 * the constructor having accepted the board.
 */
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.VoltageInputs;
using Norrano.Processor;
using Norrano.Processor.Intel;
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.HardwareMonitor.Intel.Voltage.VoltageArrangement
{
    /// <summary>
    /// Intel 990 系列的電壓輸入腳位處理類別。
    /// </summary>
    internal class Intel990SeriesVoltageInputPlacementManagement : IntelBaseVoltageInputPlacementManagement
    {
        /// <summary>
        /// Indexes of first-chip inputs to leave out of conversion. The constructor sets it to
        /// null, and ToVoltageGain creates it as an empty list on the first call for the first
        /// chip.
        /// </summary>
        private List<int> m_skipIndex1stSIOTable = null;

        /// <summary>
        /// 預設的建構子。
        /// </summary>
        /// <param name="healthNumber"></param>
        public Intel990SeriesVoltageInputPlacementManagement(MotherboardGroupIdentification healthNumber)
            : this(healthNumber, IntelCodeNames.Unknown)
        {
        }

        /// <summary>
        /// 指定參數的建構子。
        /// </summary>
        /// <param name="healthNumber"></param>
        /// <param name="processorCodeName"></param>
        public Intel990SeriesVoltageInputPlacementManagement(MotherboardGroupIdentification healthNumber, IntelCodeNames processorCodeName)
        {
            // Locals filled by the detection and lookup calls below; vendor and family are only
            // used when the code name has to be detected from the running processor.
            MotherboardGroupIdentificationDescription model = null;
            List<VoltageInputPlacement> pValues = null;
            ProcessorVendors vendor = ProcessorVendors.Unknown;
            UInt32 family = 0;
            IntelCodeNames codeName = IntelCodeNames.Unknown;
            IntelSocketTypes socketType = IntelSocketTypes.Unknown;

            // Reset here so a new instance starts with no skip table; ToVoltageGain creates it
            // lazily.
            m_skipIndex1stSIOTable = null;

            // check first to make sure the motherboard model is supported.
            IsSupported = CheckSupport(healthNumber);
            // On an unsupported board the constructor stops here. GroupNumber, HealthNumber,
            // ProcessorCodeName and the input counts keep their defaults, and Get and
            // ToVoltageGain return empty results because both test IsSupported.
            if (!IsSupported)
                return;

            // Force to assign first.
            GroupNumber = (UInt64)healthNumber;
            // GroupNumber has to be set before MotherboardGroupParser.GetDescription below, which
            // reads it; HealthNumber is the value that Get and the second-chip conversion switch
            // on.
            HealthNumber = healthNumber;

            // Unknown, which the one-argument constructor passes, means detect: the processor
            // family is read and mapped to both a code name and a socket type. Any other value is
            // used as given, and only the socket type is derived from it.
            if (processorCodeName == IntelCodeNames.Unknown)
            {
                // Detect the CPU code name.
                ProcessorInterpretor.GetManuature(out vendor, out family);
                IntelCPUParser.ToCodeName(family, out codeName, out socketType);
            }
            else
            {
                // Use the input parameter setting directly.
                codeName = processorCodeName;

                IntelCPUParser.ToSocketType(processorCodeName, out socketType);
            }
            ProcessorCodeName = codeName;

            // The description is looked up by group number together with code name and socket, so
            // VoltageInputCount comes from that table rather than from the placement lists built
            // below, and can differ with the processor on the same board.
            MotherboardGroupParser.GetDescription(GroupNumber, codeName, socketType, out model);
            VoltageInputCount = model.VoltageInputCount;

            // check if the second super i/o exist or not.
            IsSecondSuperIOExist = CheckSupportStatus4SecondController(healthNumber);

            // get the first super I/O chip voltage input table and voltage input count.
            pValues = new List<VoltageInputPlacement>();
            // One scratch list serves both chips. InitVoltageInput4IT868X clears it and adds seven
            // placements, so FirstSuperIOVoltageInputCount becomes 7 on every supported board.
            InitVoltageInput4IT868X(ref pValues);
            FirstSuperIOVoltageInputCount = pValues.Count;

            // get the second super i/o chip exist situation.
            if (IsSecondSuperIOExist)
            {
                // get the voltage input table and voltage input count of the second super i/o chip.
                pValues.Clear();
                // Init4VoltageInput4IT879X only appends and never clears, so the Clear above keeps
                // the first chip's seven entries out of this count, which comes to 4. On
                // single-chip boards SecondSuperIOVoltageInputCount is not assigned here.
                Init4VoltageInput4IT879X(ref pValues);
                SecondSuperIOVoltageInputCount = pValues.Count;
            }
        }

        /// <summary>
        /// 利用健康編號，取得電壓輸入腳位定義。
        /// </summary>
        /// <param name="pTargetVoltageInputPlacements"> 參考傳遞。 </param>
        public override void Get(ref List<VoltageInputPlacement> pTargetVoltageInputPlacements)
        {
            // The caller's list is reused. A null list is ignored, and the list is cleared before
            // the support check, so an unsupported board leaves it empty rather than holding
            // earlier entries.
            MotherboardGroupIdentification sourceMotherboardGroup = MotherboardGroupIdentification.NULL;

            // check if the container is exist or not.
            if (pTargetVoltageInputPlacements == null)
                return;

            // make sure the container is empty.
            if (pTargetVoltageInputPlacements.Count > 0)
                pTargetVoltageInputPlacements.Clear();

            // check if the motherboard supported the EC services.
            if (!IsSupported)
                return;

            // 取得硬體監控主機板值。
            sourceMotherboardGroup = HealthNumber;
            // The two case groups together cover the same eight identifiers CheckSupport accepts,
            // split as CheckSupportStatus4SecondController splits them, so every supported board
            // takes one of the branches.
            switch (sourceMotherboardGroup)
            {
                case MotherboardGroupIdentification.Norrano_Intel_990_Series_ITE8688E_AX_V2_ITE8879E_XE_V2:
                case MotherboardGroupIdentification.Norrano_Intel_990_Series_ITE8688E_S_V2_ITE8879E_XE_V3_eSPI:
                case MotherboardGroupIdentification.Norrano_Intel_990_Series_ITE8687E_XA:
                case MotherboardGroupIdentification.Norrano_Intel_990_Series_ITE8687E_XB:
                    {
                        // Order matters here. The first builder clears the list and adds pins 0 to
                        // 6 of the first chip, then the second appends pins 1 to 4 of the second
                        // chip without clearing, giving 11 entries. Swapping the two calls would
                        // wipe the second chip's entries.
                        InitVoltageInput4IT868X(ref pTargetVoltageInputPlacements);
                        Init4VoltageInput4IT879X(ref pTargetVoltageInputPlacements);
                    }
                    break;

                case MotherboardGroupIdentification.Norrano_Intel_990_Series_ITE8688E_AX_V2:
                case MotherboardGroupIdentification.Norrano_Intel_990_Series_ITE8688E_AXCE_V2:
                case MotherboardGroupIdentification.Norrano_Intel_990_Series_ITE8688E_S_V2:
                case MotherboardGroupIdentification.Norrano_Intel_990_Series_ITE8688E_AXP_V2:
                    {
                        // Single-chip boards get only the seven first-chip placements.
                        InitVoltageInput4IT868X(ref pTargetVoltageInputPlacements);
                    }
                    break;
            }
        }

        /// <summary>
        /// 將電壓值的「Raw Data」，轉換為「Real Data」。
        /// </summary>
        /// <param name="bFirstSuperIO"> 轉換第一片超級 I/O 晶片的數值。 </param>
        /// <param name="sourceValues"> 原始的電壓值。 </param>
        /// <param name="destinationValues"> 參考傳遞，轉換後的電壓值。 </param>
        /// <returns></returns>
        public override bool ToVoltageGain(bool bFirstSuperIO, List<float> sourceValues, ref List<float> destinationValues)
        {
            // False comes back for a null destination, an empty source, an unsupported board or a
            // failed conversion. A non-null destination is cleared before those checks, so it is
            // empty after the early exits. sourceValues must not be null, since its Count is read
            // without a null test.
            bool bResult = false;

            // check destination reference variable to ensure it is not null.
            if (destinationValues == null)
                return bResult;

            // make sure the container is empty.
            if (destinationValues.Count > 0)
                destinationValues.Clear();

            // chceking if the receive object is empty or not.
            if (sourceValues.Count == 0)
                return bResult;

            // check if the hardware support hardware monitor functionality or not.
            if (!IsSupported)
                return bResult;

            // The caller's flag, not the list length, selects the chip. The second-chip conversion
            // also depends on HealthNumber, so on boards without a second chip it returns false.
            if (bFirstSuperIO)
            {
                // The skip table is created on first use so that its Count can be tested below.
                if (m_skipIndex1stSIOTable == null)
                    m_skipIndex1stSIOTable = new List<int>();

                // With no indexes in the table, the overload without a skip table does the
                // conversion.
                if (m_skipIndex1stSIOTable.Count == 0)
                    bResult = ToVoltageGain4FirstSuperIO(sourceValues, ref destinationValues);
                else
                    bResult = ToVoltageGain4FirstSuperIO(sourceValues, m_skipIndex1stSIOTable, ref destinationValues);
            }
            else
                bResult = ToVoltageGain4SecondSuperIO(HealthNumber, sourceValues, ref destinationValues);

            return bResult;
        }

        /// <summary>
        /// Converts the first chip's raw readings by position: pin 1 is multiplied by 1.649, pin 2
        /// by 6.0, pin 3 by 2.5, and the rest are kept as read, then each result is rounded to five
        /// decimals. Indexes in sourceSkipVoltageInputTable produce no entry at all, so later
        /// values shift down. For example, a skip table of {1} with four readings gives three
        /// values, for pins 0, 2 and 3.
        /// </summary>
        protected bool ToVoltageGain4FirstSuperIO(List<float> sourceValues, List<int> sourceSkipVoltageInputTable, ref List<float> destinationValues)
        {
            bool bResult = false;
            float dVoltageInput1Gain = 1.649f;
            float dVoltageInput2Gain = 6.000f;
            float dVcoreVoltageInputGain = 2.500f;
            float dVoltageInputRawData = 0;
            float dVoltageInputRealData = 0;
            float dVoltageInputRealDataRound = 0;
            int nVoltageInputCount = 0;

            // check if the container is exist.
            if (destinationValues == null)
                return bResult;

            // make sure the container is empty.
            if (destinationValues.Count > 0)
                destinationValues.Clear();

            // check if the sources is not empty.
            if (sourceValues.Count == 0)
                return bResult;

            // The count is taken once from the source. The loop index is the pin number, which
            // both the gain switch and the skip table rely on.
            nVoltageInputCount = sourceValues.Count;
            try
            {
                for (int nIndex = 0; nIndex < nVoltageInputCount; nIndex++)
                {
                    // IndexOf scans the table for each pin, so a duplicated index acts like a
                    // single one. A null table throws here, and the catch below turns that into
                    // false.
                    if ((sourceSkipVoltageInputTable.Count > 0) && (sourceSkipVoltageInputTable.IndexOf(nIndex) >= 0))
                        continue;

                    // Both values are reset for each pin, so a reading of zero or below yields 0
                    // rather than the previous pin's result.
                    dVoltageInputRealDataRound = 0;
                    dVoltageInputRealData = 0;
                    dVoltageInputRawData = sourceValues[nIndex];
                    if (dVoltageInputRawData > 0)
                    {
                        switch (nIndex)
                        {
                            // A raw 2.0 on pin 1 gives 2.0 × 1.649 = 3.298.
                            case 1:
                                // 1.649 * 1.000
                                dVoltageInputRealData = dVoltageInputRawData * dVoltageInput1Gain;
                                break;

                            // A raw 2.0 on pin 2 gives 12.0.
                            case 2:
                                // 6.000 * 1.000
                                dVoltageInputRealData = dVoltageInputRawData * dVoltageInput2Gain;
                                break;

                            // A raw 0.5 on pin 3 gives 1.25.
                            case 3:
                                // 2.500
                                dVoltageInputRealData = dVoltageInputRawData * dVcoreVoltageInputGain;
                                break;

                            // Pin 0 and pins 4 and up pass through unscaled.
                            default:
                                dVoltageInputRealData = dVoltageInputRawData;
                                break;
                        }// end of switch

                        // Math.Round works in double here. The float is widened, rounded to five
                        // decimals with halves going away from zero, and narrowed back by
                        // Convert.ToSingle, so the stored value is the nearest float to the
                        // rounded number.
                        if (dVoltageInputRealData > 0)
                            dVoltageInputRealDataRound = Convert.ToSingle(Math.Round(dVoltageInputRealData, 5, MidpointRounding.AwayFromZero));
                    }
                    // The Add sits outside the positive-reading test, so each pin that is not
                    // skipped yields exactly one entry and positions stay aligned with pins.
                    destinationValues.Add(dVoltageInputRealDataRound);
                }
                // Success is reported only after every pin has been processed.
                bResult = true;
            }
            catch
            {
                // Any exception inside the loop becomes false. Entries added before the exception
                // stay in the destination.
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// 確認硬體配備支援的狀態。
        /// </summary>
        /// <param name="healthNumber"></param>
        /// <returns></returns>
        private bool CheckSupport(MotherboardGroupIdentification healthNumber)
        {
            // Support depends only on the board identifier. These eight values are accepted, and
            // any other value, including NULL, gives false; CheckSupportStatus4SecondController
            // marks four of them as having a second chip.
            bool bResult = false;
            switch (healthNumber)
            {
                case MotherboardGroupIdentification.Norrano_Intel_990_Series_ITE8688E_AX_V2:
                case MotherboardGroupIdentification.Norrano_Intel_990_Series_ITE8688E_AXCE_V2:
                case MotherboardGroupIdentification.Norrano_Intel_990_Series_ITE8688E_S_V2:
                case MotherboardGroupIdentification.Norrano_Intel_990_Series_ITE8688E_AXP_V2:
                case MotherboardGroupIdentification.Norrano_Intel_990_Series_ITE8688E_AX_V2_ITE8879E_XE_V2:
                case MotherboardGroupIdentification.Norrano_Intel_990_Series_ITE8688E_S_V2_ITE8879E_XE_V3_eSPI:
                case MotherboardGroupIdentification.Norrano_Intel_990_Series_ITE8687E_XA:
                case MotherboardGroupIdentification.Norrano_Intel_990_Series_ITE8687E_XB:
                    bResult = true;
                    break;

                default:
                    bResult = false;
                    break;
            }

            return bResult;
        }

        /// <summary>
        /// 檢查是否有第二顆 SuperIO 存在
        /// </summary>
        /// <param name="healthid"></param>
        /// <returns></returns>
        private bool CheckSupportStatus4SecondController(MotherboardGroupIdentification healthid)
        {
            // NULL returns false before the switch. Among the supported identifiers, the first
            // four give false and the last four give true, and any other value falls to the
            // default. The constructor uses the result to decide whether to count the second
            // chip's inputs.
            bool bResult = false;

            if (healthid == MotherboardGroupIdentification.NULL)
                return bResult;

            switch (healthid)
            {
                case MotherboardGroupIdentification.Norrano_Intel_990_Series_ITE8688E_AX_V2:
                case MotherboardGroupIdentification.Norrano_Intel_990_Series_ITE8688E_AXCE_V2:
                case MotherboardGroupIdentification.Norrano_Intel_990_Series_ITE8688E_S_V2:
                case MotherboardGroupIdentification.Norrano_Intel_990_Series_ITE8688E_AXP_V2:
                    bResult = false;
                    break;

                case MotherboardGroupIdentification.Norrano_Intel_990_Series_ITE8688E_AX_V2_ITE8879E_XE_V2:
                case MotherboardGroupIdentification.Norrano_Intel_990_Series_ITE8688E_S_V2_ITE8879E_XE_V3_eSPI:
                case MotherboardGroupIdentification.Norrano_Intel_990_Series_ITE8687E_XA:
                case MotherboardGroupIdentification.Norrano_Intel_990_Series_ITE8687E_XB:
                    bResult = true;
                    break;

                default:
                    bResult = false;
                    break;
            }

            return bResult;
        }

        /// <summary>
        /// 初始化了 IT8688E 類別的電壓輸入腳位裝置。
        /// </summary>
        /// <param name="pVoltageInputPlacements"> 參考傳遞。 </param>
        private void InitVoltageInput4IT868X(ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            // declare local variable.
            VoltageInputPlacement pVoltageInput00 = null;
            // Builds the first chip's seven placements, pins 0 to 6 in order, each tagged IT8688E
            // with a title from IntelVoltageInNameGenerator. A null list is left alone; otherwise
            // the list is cleared first, so a call replaces whatever it held, and Get and the
            // constructor rely on that.
            VoltageInputPlacement pVoltageInput01 = null;
            VoltageInputPlacement pVoltageInput02 = null;
            VoltageInputPlacement pVoltageInput03 = null;
            VoltageInputPlacement pVoltageInput04 = null;
            VoltageInputPlacement pVoltageInput05 = null;
            VoltageInputPlacement pVoltageInput06 = null;
            ChipModels sourceChipModel = ChipModels.IT8688E;

            // check if the source storage container is exist or not.
            if (pVoltageInputPlacements == null)
                return;

            // make sure the container is empty.
            if (pVoltageInputPlacements.Count > 0)
                pVoltageInputPlacements.Clear();

            /* 為了缺省能夠正確描繪，定義了「硬體監控」之配備 IT8688E 之電壓輸入腳位。 */
            // Voltage Input 00.
            pVoltageInput00 = new VoltageInputPlacement
            {
                Index = 0,
                ChipModel = sourceChipModel,
                Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_DLVRin_Vcore) //"CPU DLVRin/VCORE"
            };
            // List position equals Index for 0 to 6. Pins 1, 2 and 3 carry the +3, +12 and +5
            // titles, and they are the pins ToVoltageGain4FirstSuperIO scales.
            pVoltageInputPlacements.Add(pVoltageInput00);

            // Voltage Input 01.
            pVoltageInput01 = new VoltageInputPlacement
            {
                Index = 1,
                ChipModel = sourceChipModel,
                Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive3)
            };
            pVoltageInputPlacements.Add(pVoltageInput01);

            // Voltage Input 02.
            pVoltageInput02 = new VoltageInputPlacement
            {
                Index = 2,
                ChipModel = sourceChipModel,
                Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive12)
            };
            pVoltageInputPlacements.Add(pVoltageInput02);

            // Voltage Input 03.
            pVoltageInput03 = new VoltageInputPlacement
            {
                Index = 3,
                ChipModel = sourceChipModel,
                Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive5)
            };
            pVoltageInputPlacements.Add(pVoltageInput03);

            // Voltage Input 04.
            pVoltageInput04 = new VoltageInputPlacement
            {
                Index = 4,
                ChipModel = sourceChipModel,
                Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VAXG)//"CPU_VAXG"
            };
            pVoltageInputPlacements.Add(pVoltageInput04);

            // Voltage Input 05.
            pVoltageInput05 = new VoltageInputPlacement
            {
                Index = 5,
                ChipModel = sourceChipModel,
                Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VNNAON)//"CPU_VNN_AON"
            };
            pVoltageInputPlacements.Add(pVoltageInput05);

            // Voltage Input 06.
            pVoltageInput06 = new VoltageInputPlacement
            {
                Index = 6,
                ChipModel = sourceChipModel,
                Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VCCSA)//"CPU_VCCSA"
            };
            pVoltageInputPlacements.Add(pVoltageInput06);
        }

        /// <summary>
        /// 初始化了 IT8688E 類別的電壓輸入腳位裝置，為 4 個電壓輸入腳位的硬體配備。
        /// </summary>
        /// <param name="pVoltageInputPlacements"> 參考傳遞。 </param>
        private void Init4VoltageInput4IT868X(ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            // declare local variable.
            VoltageInputPlacement pVoltageInput00 = null;
            // Like InitVoltageInput4IT868X but with only pins 0 to 3, and pin 0 titled as the CPU
            // core alone. It also clears the list first, so it replaces rather than appends.
            VoltageInputPlacement pVoltageInput01 = null;
            VoltageInputPlacement pVoltageInput02 = null;
            VoltageInputPlacement pVoltageInput03 = null;
            ChipModels sourceChipModel = ChipModels.IT8688E;

            // check if the source storage container is exist or not.
            if (pVoltageInputPlacements == null)
                return;

            // make sure the container is empty.
            if (pVoltageInputPlacements.Count > 0)
                pVoltageInputPlacements.Clear();

            /* 為了缺省能夠正確描繪，定義了「硬體監控」之配備 IT8688E 之電壓輸入腳位。 */
            // Voltage Input 00.
            pVoltageInput00 = new VoltageInputPlacement
            {
                Index = 0,
                ChipModel = sourceChipModel,
                Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VCore)//"CPUVCORE"
            };
            pVoltageInputPlacements.Add(pVoltageInput00);

            // Voltage Input 01.
            pVoltageInput01 = new VoltageInputPlacement
            {
                Index = 1,
                ChipModel = sourceChipModel,
                Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive3)//"+3V"
            };
            pVoltageInputPlacements.Add(pVoltageInput01);

            // Voltage Input 02.
            pVoltageInput02 = new VoltageInputPlacement
            {
                Index = 2,
                ChipModel = sourceChipModel,
                Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive12)
            };
            pVoltageInputPlacements.Add(pVoltageInput02);

            // Voltage Input 03.
            pVoltageInput03 = new VoltageInputPlacement
            {
                Index = 3,
                ChipModel = sourceChipModel,
                Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive5)//"+5V"
            };
            pVoltageInputPlacements.Add(pVoltageInput03);
        }

        /// <summary>
        /// 初始化了 IT8688E 類別的電壓輸入腳位裝置，為 Xeon 平臺配備獨有的配置。
        /// </summary>
        /// <param name="pVoltageInputPlacements"> 參考傳遞。 </param>
        private void InitXeonVoltageInput4IT868X(ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            // declare local variable.
            VoltageInputPlacement pVoltageInput00 = null;
            // Seven IT8688E placements for pins 0 to 6 after clearing the list. Pins 1 to 3 keep
            // the +3, +12 and +5 titles, while pins 0, 4, 5 and 6 use the VCCIN, VCCVNN and two
            // PCH titles.
            VoltageInputPlacement pVoltageInput01 = null;
            VoltageInputPlacement pVoltageInput02 = null;
            VoltageInputPlacement pVoltageInput03 = null;
            VoltageInputPlacement pVoltageInput04 = null;
            VoltageInputPlacement pVoltageInput05 = null;
            VoltageInputPlacement pVoltageInput06 = null;
            ChipModels sourceChipModel = ChipModels.IT8688E;

            // check if the source storage container is exist or not.
            if (pVoltageInputPlacements == null)
                return;

            // make sure the container is empty.
            if (pVoltageInputPlacements.Count > 0)
                pVoltageInputPlacements.Clear();

            /* 為了缺省能夠正確描繪，定義了「硬體監控」之配備 IT8688E 之電壓輸入腳位。 */
            // Voltage Input 00.
            pVoltageInput00 = new VoltageInputPlacement
            {
                Index = 0,
                ChipModel = sourceChipModel,
                Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.VCCIN)//"VCCIN"
            };
            pVoltageInputPlacements.Add(pVoltageInput00);

            // Voltage Input 01.
            pVoltageInput01 = new VoltageInputPlacement
            {
                Index = 1,
                ChipModel = sourceChipModel,
                Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive3)//"+3.3V"
            };
            pVoltageInputPlacements.Add(pVoltageInput01);

            // Voltage Input 02.
            pVoltageInput02 = new VoltageInputPlacement
            {
                Index = 2,
                ChipModel = sourceChipModel,
                Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive12)//"12V"
            };
            pVoltageInputPlacements.Add(pVoltageInput02);

            // Voltage Input 03.
            pVoltageInput03 = new VoltageInputPlacement
            {
                Index = 3,
                ChipModel = sourceChipModel,
                Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive5)//"5V"
            };
            pVoltageInputPlacements.Add(pVoltageInput03);

            // Voltage Input 04.
            pVoltageInput04 = new VoltageInputPlacement
            {
                Index = 4,
                ChipModel = sourceChipModel,
                Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.VCCVNN)//"VCCVNN"
            };
            pVoltageInputPlacements.Add(pVoltageInput04);

            // Voltage Input 05.
            pVoltageInput05 = new VoltageInputPlacement
            {
                Index = 5,
                ChipModel = sourceChipModel,
                Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.PCH_0d82)
            };
            pVoltageInputPlacements.Add(pVoltageInput05);

            // Voltage Input 06.
            pVoltageInput06 = new VoltageInputPlacement
            {
                Index = 6,
                ChipModel = sourceChipModel,
                Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.PCH_1d8)
            };
            pVoltageInputPlacements.Add(pVoltageInput06);
        }

        /// <summary>
        /// 初始化了 IT8688E 類別的電壓輸入腳位裝置，為 5 個電壓輸入腳位的硬體配備。
        /// </summary>
        /// <param name="pVoltageInputPlacements"> 參考傳遞。 </param>
        private void Init5VoltageInput4IT868X(ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            // declare local variable.
            VoltageInputPlacement pVoltageInput00 = null;
            // Five placements after clearing the list: pins 0 to 3 as in the four-input builder,
            // plus pin 6 with the DRAM channel title. Pins 4 and 5 get no entry, so the fifth list
            // position carries Index 6, and list position and Index differ from there on.
            VoltageInputPlacement pVoltageInput01 = null;
            VoltageInputPlacement pVoltageInput02 = null;
            VoltageInputPlacement pVoltageInput03 = null;
            VoltageInputPlacement pVoltageInput04 = null;
            ChipModels sourceChipModel = ChipModels.IT8688E;

            // check if the source storage container is exist or not.
            if (pVoltageInputPlacements == null)
                return;

            // make sure the container is empty.
            if (pVoltageInputPlacements.Count > 0)
                pVoltageInputPlacements.Clear();

            /* 為了缺省能夠正確描繪，定義了「硬體監控」之配備 IT8688E 之電壓輸入腳位。 */
            // Voltage Input 00.
            pVoltageInput00 = new VoltageInputPlacement
            {
                Index = 0,
                ChipModel = sourceChipModel,
                Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VCore)//"CPUVCORE"
            };
            pVoltageInputPlacements.Add(pVoltageInput00);

            // Voltage Input 01.
            pVoltageInput01 = new VoltageInputPlacement
            {
                Index = 1,
                ChipModel = sourceChipModel,
                Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive3)//"+3V"
            };
            pVoltageInputPlacements.Add(pVoltageInput01);

            // Voltage Input 02.
            pVoltageInput02 = new VoltageInputPlacement
            {
                Index = 2,
                ChipModel = sourceChipModel,
                Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive12)//"+12V"
            };
            pVoltageInputPlacements.Add(pVoltageInput02);

            // Voltage Input 03.
            pVoltageInput03 = new VoltageInputPlacement
            {
                Index = 3,
                ChipModel = sourceChipModel,
                Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive5)//"+5V"
            };
            pVoltageInputPlacements.Add(pVoltageInput03);

            // Voltage Input 06.
            pVoltageInput04 = new VoltageInputPlacement
            {
                Index = 6,
                ChipModel = sourceChipModel,
                Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.DRAM_Channel_AB)
            };
            pVoltageInputPlacements.Add(pVoltageInput04);
        }

        /// <summary>
        /// 初始化了 IT8879E 類別的電壓輸入腳位裝置。
        /// </summary>
        /// <param name="pVoltageInputPlacements"> 參考傳遞。 </param>
        private void Init4VoltageInput4IT879X(ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            // declare local variable.
            VoltageInputPlacement pVoltageInput01 = null;
            // Appends the second chip's four placements, pins 1 to 4, tagged ChipModels.IT8689E;
            // pin 0 has none. It does not clear the list, which is what lets Get place them after
            // the first chip's entries. The constructor clears its scratch list itself before
            // calling it.
            VoltageInputPlacement pVoltageInput02 = null;
            VoltageInputPlacement pVoltageInput03 = null;
            VoltageInputPlacement pVoltageInput04 = null;
            ChipModels sourceChipModel = ChipModels.IT8689E;

            // check if the source storage container is exist or not.
            if (pVoltageInputPlacements == null)
                return;

            /* 為了缺省能夠正確描繪，定義了「硬體監控」之配備 IT8879E 之電壓輸入腳位。 */
            // Voltage Input 01.
            pVoltageInput01 = new VoltageInputPlacement
            {
                Index = 1,
                ChipModel = sourceChipModel,
                Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VDD2)//"VDD2"
            };
            pVoltageInputPlacements.Add(pVoltageInput01);

            // Voltage Input 02.
            pVoltageInput02 = new VoltageInputPlacement
            {
                Index = 2,
                ChipModel = sourceChipModel,
                Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.PCH_0d82)
            };
            pVoltageInputPlacements.Add(pVoltageInput02);

            // Voltage Input 03.
            pVoltageInput03 = new VoltageInputPlacement
            {
                Index = 3,
                ChipModel = sourceChipModel,
                Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VCCIO)//"VCCIO"
            };
            pVoltageInputPlacements.Add(pVoltageInput03);

            // Voltage Input 04.
            pVoltageInput04 = new VoltageInputPlacement
            {
                Index = 4,
                ChipModel = sourceChipModel,
                Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.PCH_1d8)
            };
            pVoltageInputPlacements.Add(pVoltageInput04);
        }

        /// <summary>
        /// 初始化了 IT8879E 類別的電壓輸入腳位裝置，為 Xeon 平臺配備獨有的配置。
        /// </summary>
        /// <param name="pVoltageInputPlacements"></param>
        private void Init4XeonVoltageInput4IT879X(ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            // declare local variable.
            VoltageInputPlacement pVoltageInput01 = null;
            // Same shape as Init4VoltageInput4IT879X: it appends pins 1 to 4 of the second chip
            // without clearing, but with the Xeon titles.
            VoltageInputPlacement pVoltageInput02 = null;
            VoltageInputPlacement pVoltageInput03 = null;
            VoltageInputPlacement pVoltageInput04 = null;
            ChipModels sourceChipModel = ChipModels.IT8689E;

            // check if the source storage container is exist or not.
            if (pVoltageInputPlacements == null)
                return;

            /* 為了缺省能夠正確描繪，定義了「硬體監控」之配備 IT8879E 之電壓輸入腳位。 */
            // Voltage Input 01.
            pVoltageInput01 = new VoltageInputPlacement
            {
                Index = 1,
                ChipModel = sourceChipModel,
                Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.VCCDHV)//"VCCDHV"
            };
            pVoltageInputPlacements.Add(pVoltageInput01);

            // Voltage Input 02.
            pVoltageInput02 = new VoltageInputPlacement
            {
                Index = 2,
                ChipModel = sourceChipModel,
                Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.VCCINFAON)
            };
            pVoltageInputPlacements.Add(pVoltageInput02);

            // Voltage Input 03.
            pVoltageInput03 = new VoltageInputPlacement
            {
                Index = 3,
                ChipModel = sourceChipModel,
                Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.VCCFAEHV)//"VCCFAEHV"
            };
            pVoltageInputPlacements.Add(pVoltageInput03);

            // Voltage Input 04.
            pVoltageInput04 = new VoltageInputPlacement
            {
                Index = 4,
                ChipModel = sourceChipModel,
                Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.VCCFAFIVRA)
            };
            pVoltageInputPlacements.Add(pVoltageInput04);
        }

        /// <summary>
        /// Converts the second chip's readings. For the four dual-chip identifiers it drops
        /// positions 0 and 3 and only rounds the rest to five decimals, so six readings give four
        /// values, from positions 1, 2, 4 and 5. Any other identifier leaves the destination
        /// cleared and returns false.
        /// </summary>
        private bool ToVoltageGain4SecondSuperIO(MotherboardGroupIdentification sourceHealthNumber, List<float> sourceValues, ref List<float> destinationValues)
        {
            bool bResult = false;
            float dVoltageInputRawData = 0;
            float dVoltageInputRealDataRound = 0;

            // check destination reference variable to ensure it is not null.
            if (destinationValues == null)
                return bResult;

            // make sure the container is empty.
            if (destinationValues.Count > 0)
                destinationValues.Clear();

            // chceking if the receive object is empty or not.
            if (sourceValues.Count == 0)
                return bResult;

            switch (sourceHealthNumber)
            {
                // for the 2nd controller is IT8879E, same as IT8689E
                case MotherboardGroupIdentification.Norrano_Intel_990_Series_ITE8688E_AX_V2_ITE8879E_XE_V2:
                case MotherboardGroupIdentification.Norrano_Intel_990_Series_ITE8688E_S_V2_ITE8879E_XE_V3_eSPI:
                case MotherboardGroupIdentification.Norrano_Intel_990_Series_ITE8687E_XA:
                case MotherboardGroupIdentification.Norrano_Intel_990_Series_ITE8687E_XB:
                    {
                        // The loop index is taken as the pin number, so the source is read in pin
                        // order starting at pin 0.
                        for (int nIndex = 0; nIndex < sourceValues.Count; nIndex++)
                        {
                            // 過濾不需要之數值
                            switch (nIndex)
                            {
                                // IN00 不使用
                                case 0:
                                    // continue ends the whole iteration, so nothing is added for
                                    // this pin; the output gets shorter rather than holding a
                                    // zero.
                                    continue;

                                // IN03 不使用
                                case 3:
                                    continue;
                            }

                            // Reset for each pin, so a reading of zero or below is stored as 0 and
                            // still keeps its place.
                            dVoltageInputRealDataRound = 0;
                            dVoltageInputRawData = sourceValues[nIndex];
                            if (dVoltageInputRawData > 0)
                            {
                                // Only rounding is applied here: a raw 1.234567 becomes 1.23457.
                                dVoltageInputRealDataRound = Convert.ToSingle(Math.Round(dVoltageInputRawData, 5, MidpointRounding.AwayFromZero));
                            }
                            destinationValues.Add(dVoltageInputRealDataRound);
                        }// end of for

                        // True is set only in this board branch; other identifiers skip it and
                        // return false.
                        bResult = true;
                    }
                    break;
            }
            return bResult;
        }

    }// end of Intel990SeriesVoltageInputPlacementManagement
}
