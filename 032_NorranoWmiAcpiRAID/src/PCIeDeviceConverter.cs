/*
 * Turns one slot's colon-separated description text and a short status code into a
 * PCIeDeviceDetectingInfo record for the running machine. The public To first works out the CPU
 * vendor and motherboard platform. It then builds a table of bus numbers for that platform, either
 * from fixed lists or from bytes read out of PCI configuration space, and parses the '#'-separated
 * detection fields. The location field is expanded into a bus number plus lists of candidate
 * device and function numbers, chosen by vendor, platform rule and lane mode, and a second To
 * overload decodes the status code into a presence flag and an address value. The class holds no
 * fields, so each conversion queries the vendor, platform and bus table again.
 */
using System;
using System.Management;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

using Norrano.Processor;
using Norrano.SystemInformation.Mainboard;
using Norrano.ComputerSystemHardware.PCI;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C;
using Norrano.Win32.YCC;

namespace Norrano.WmiAcpi.RAID
{
    /// <summary>
    /// Every method takes its inputs as parameters and hands results back through out or ref
    /// arguments; no state survives between calls.
    /// </summary>
    public static class PCIeDeviceConverter
    {
        /// <summary>
        /// Builds the record for one slot. Any early return leaves destinationData null: blank UI
        /// text, an unresolved CPU vendor or platform, or a bus table that fails or comes back
        /// empty. The record is filled in a local object, and only at the end is a clone assigned
        /// to destinationData, with SlotID set on that clone rather than on the local object.
        /// </summary>
        public static void
            To(
            PCIeSlotIDs sourcePCIeSlotID,
            string sourceUIText,
            string sourceItemText,
            string partNumberText,
            out PCIeDeviceDetectingInfo destinationData
            )
        {
            // Shared scratch value for every hex field; it is reset to 0 before each field is
            // parsed.
            UInt16 fieldValue = 0;
            PCIeDeviceDetectingInfo messageObject = new PCIeDeviceDetectingInfo();
            List<byte> busAddresses = null;
            // These initial values are placeholders only; the out calls below overwrite them.
            ProcessorVendors currentCPUVendor = new ProcessorVendors();
            MotherboardPlatformIDs currentMBPlatformID = new MotherboardPlatformIDs();
            bool bDeviceExist = false;
            UInt32 ECSMBusSlaveAddress = 0;
            destinationData = null;

            //Check Parameter
            if (string.IsNullOrEmpty(sourceUIText) || string.IsNullOrWhiteSpace(sourceUIText))
            {
                return;
            }

            //Inspect CPU vendor
            PCIeDeviceConverter.RetrieveCPUVendor(out currentCPUVendor);
            // Any is the value RetrieveCPUVendor starts from. Every later table depends on the
            // vendor, so the conversion stops here.
            if (currentCPUVendor == ProcessorVendors.Any)
            {
                return;
            }

            //Inspect Platform
            PCIeDeviceConverter.RetrievePlatformID(out currentMBPlatformID);
            // Any comes back when the baseboard group number is 0 or cannot be mapped. Both the
            // bus table and the lane rules depend on it.
            if (currentMBPlatformID == MotherboardPlatformIDs.Any)
            {
                return;
            }

            #region BusAddress

            busAddresses = new List<byte>();
            // The table filled here is what the first two hex digits of the location field index
            // into. The index is used on every platform except GrandHills.
            if (!PCIeDeviceConverter.RetrieveBusAddress(currentCPUVendor, currentMBPlatformID, ref busAddresses))
            {
                return;
            }
            // A successful call that added no entries would leave every location index out of
            // range, so it is treated as a failure.
            if (busAddresses.Count == 0)
            {
                return;
            }

            #endregion

            //Parse UI
            string[] uiArray = sourceUIText.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
            // Empty entries are removed, so "a::b" gives two fields and shifts later fields down.
            // Only field 0 (the title) and field 3 (the detection data) are read; all other fields
            // are ignored.
            for (int uiIndex = 0; uiIndex < uiArray.Length; uiIndex++)
            {
                if (uiIndex == 0)
                {
                    //Title
                    messageObject.Title = uiArray[uiIndex];
                }
                else if (uiIndex == 3)
                {
                    //Detect Data
                    string[] subUI = uiArray[uiIndex].Split(new string[] { "#" }, StringSplitOptions.RemoveEmptyEntries);
                    // Maps each loop position to the '#' field index that is actually read and
                    // handled.
                    List<int> uiSubIndex;

                    // With more than five fields, they are visited as 0,1,2,5,4,3,6, so disk
                    // offset and I2C are handled before the location. In every mapping field 2
                    // (lanes) comes before field 3 (location). That order matters because the
                    // location conversion reads messageObject.Lanes.
                    if (subUI.Length > 5)
                    {
                        uiSubIndex = new List<int>() { 0, 1, 2, 5, 4, 3, 6 };
                    }
                    else if (subUI.Length == 5)
                    {
                        uiSubIndex = new List<int>() { 0, 1, 2, 3, 4 };
                    }
                    else if (subUI.Length == 6)
                    {
                        uiSubIndex = new List<int>() { 0, 1, 2, 3, 4, 6 };
                    }
                    else
                    {
                        // Four or fewer fields are visited in their own order; with fewer than
                        // four the loop simply stops earlier.
                        uiSubIndex = new List<int>() { 0, 1, 2, 3 };
                    }

                    for (int i = 0; i < subUI.Length; i++)
                    {
                        fieldValue = 0;
                        // The case is chosen by the mapped index x, and the text read is subUI[x],
                        // not subUI[i].
                        int x = uiSubIndex[i];

                        switch (x)
                        {
                            case 0:        //Device Share
                                // The field is parsed as hex, so "10" yields 16. Unparsable text
                                // leaves Share at its current value.
                                if (UInt16.TryParse(subUI[x], NumberStyles.HexNumber, null, out fieldValue))
                                {
                                    messageObject.Share = (PCIeShareTypes)fieldValue;
                                }
                                break;
                            case 1:        //Device Port
                                if (UInt16.TryParse(subUI[x], NumberStyles.HexNumber, null, out fieldValue))
                                {
                                    messageObject.Port = (PCIePortModes)fieldValue;
                                }
                                break;
                            case 2:        //Device Lanes
                                if (UInt16.TryParse(subUI[x], NumberStyles.HexNumber, null, out fieldValue))
                                {
                                    messageObject.Lanes = (PCIeLanesModes)fieldValue;
                                }
                                break;
                            case 3:        //Device Location
                                // ToPCIeSlotLocation returns null for blank text, bad hex or a bus
                                // index beyond the table. In that case the bus address is left
                                // untouched.
                                PCIeSlotLocation messageLocation = null;

                                PCIeDeviceConverter.ToPCIeSlotLocation
                                    (subUI[x],
                                    busAddresses,
                                    messageObject.Lanes,
                                    currentCPUVendor,
                                    currentMBPlatformID,
                                    out messageLocation
                                    );

                                if (messageLocation == null)
                                {
                                    break;
                                }

                                // Device and function numbers are appended to the record's lists,
                                // which can hold several candidates for one slot.
                                messageObject.PcieBusAddress.BusNumber = messageLocation.BusNumber;

                                for (int i1 = 0; i1 < messageLocation.DeviceNumber.Count; i1++)
                                {
                                    messageObject.PcieBusAddress.DeviceNumber.Add(messageLocation.DeviceNumber[i1]);
                                }

                                for (int i2 = 0; i2 < messageLocation.FunctionNumber.Count; i2++)
                                {
                                    messageObject.PcieBusAddress.FunctionNumber.Add(messageLocation.FunctionNumber[i2]);
                                }
                                break;
                            case 4:        //I2C Bus ID
                                // Parsed as hex and then compared with decimal values. Text "12"
                                // (18) selects I2C0, "13" selects I2C1, "14" selects I2C2 and "11"
                                // (17) selects Any. Any other value leaves I2CLocation unchanged.
                                if (UInt16.TryParse(subUI[x], NumberStyles.HexNumber, null, out fieldValue))
                                {
                                    if (fieldValue == 18)
                                    {
                                        messageObject.I2CLocation = I2CControllerLocation.I2C0;
                                    }
                                    else if (fieldValue == 19)
                                    {
                                        messageObject.I2CLocation = I2CControllerLocation.I2C1;
                                    }
                                    else if (fieldValue == 20)
                                    {
                                        messageObject.I2CLocation = I2CControllerLocation.I2C2;
                                    }
                                    else if (fieldValue == 17)
                                    {
                                        messageObject.I2CLocation = I2CControllerLocation.Any;
                                    }
                                }
                                break;
                            case 5:        //Disk offset
                                // The first nonzero offset sticks. Only the exact, case-sensitive
                                // texts "0200" (512) and "0001" (1) set it; any other text leaves
                                // it at 0.
                                if (messageObject.DiskOffset != 0)
                                {
                                    break;
                                }

                                if (string.Compare(subUI[x], "0200", false, CultureInfo.InvariantCulture) == 0)
                                {
                                    messageObject.DiskOffset = 512;
                                }
                                else if (string.Compare(subUI[x], "0001", false, CultureInfo.InvariantCulture) == 0)
                                {
                                    messageObject.DiskOffset = 1;
                                }
                                break;
                            case 6:        //Switch
                                if (UInt16.TryParse(subUI[x], NumberStyles.HexNumber, null, out fieldValue))
                                {
                                    // Any nonzero hex value, for example "2", sets the flag.
                                    messageObject.bIsSwitchFlag = (fieldValue == 0 ? false : true);
                                }
                                break;
                        }
                    }
                }
            }

            #region ECSMBusSlaveAddress

            // This must run after the field loop because it matches on the Title parsed from field
            // 0. It yields the presence flag and the address that are stored next.
            PCIeDeviceConverter.To
                (currentCPUVendor,
                currentMBPlatformID,
                messageObject.Title,
                sourceItemText,
                out bDeviceExist,
                out ECSMBusSlaveAddress
                );

            #endregion

            messageObject.Exist = bDeviceExist;
            messageObject.EcAddress = ECSMBusSlaveAddress;

            destinationData = (PCIeDeviceDetectingInfo)messageObject.Clone();
            destinationData.SlotID = sourcePCIeSlotID;
        }

        /// <summary>
        /// Decodes the status text into presence and address. Both outputs start at false and 0 and
        /// stay that way for blank text or lengths other than 3 or 4. On AMD_STR4 only the
        /// title-specific branches run, and the length rules below are never reached.
        /// </summary>
        public static void
            To(
            ProcessorVendors cpuVendor,
            MotherboardPlatformIDs mbPlatformID,
            string pcieDevInfoTitle,
            string sourceItemText,
            out bool pbPCIeDeviceExist,
            out UInt32 pPCIeDeviceSMBusSlaveAddress
            )
        {
            UInt16 tempValue = 0;
            UInt32 slaveAddress = 0;
            pbPCIeDeviceExist = false;
            pPCIeDeviceSMBusSlaveAddress = 0;

            if (string.IsNullOrEmpty(sourceItemText) || string.IsNullOrWhiteSpace(sourceItemText))
            {
                return;
            }

            #region Special Case: WRX80

            if (cpuVendor == ProcessorVendors.AMD && mbPlatformID == MotherboardPlatformIDs.AMD_STR4)
            {
                // IndexOf must return more than 0, so a title that begins with "x16_1" does not
                // match. In this branch presence depends only on the address from the first two
                // characters being nonzero.
                if (pcieDevInfoTitle.IndexOf("x16_1") > 0)
                {
                    // Substring(0, 2) needs at least two characters in the status text.
                    if (UInt32.TryParse(PCIeDeviceConverter.ToEcSalveAddress(sourceItemText.Substring(0, 2)), NumberStyles.HexNumber, null, out slaveAddress))
                    {
                        pPCIeDeviceSMBusSlaveAddress = slaveAddress;
                    }

                    if (pPCIeDeviceSMBusSlaveAddress != 0)
                    {
                        pbPCIeDeviceExist = true;
                        return;
                    }
                }
                else if (pcieDevInfoTitle.IndexOf("x8_1") > 0)
                {
                    // The third character is read as a decimal digit, and "0" means present. Any
                    // other digit, or a non-digit, returns before the address is decoded. Example
                    // "100": digit 0 gives present, and the address comes from code "10".
                    if (UInt16.TryParse(sourceItemText.Substring(2, 1), out tempValue))
                    {
                        pbPCIeDeviceExist = tempValue == 0 ? true : false;
                    }

                    if (pbPCIeDeviceExist == false)
                    {
                        return;
                    }

                    if (UInt32.TryParse(PCIeDeviceConverter.ToEcSalveAddress(sourceItemText.Substring(0, 2)), NumberStyles.HexNumber, null, out slaveAddress))
                    {
                        pPCIeDeviceSMBusSlaveAddress = slaveAddress;
                        return;
                    }
                }
            }

            #endregion

            #region General Case

            else if (sourceItemText.Length == 3)
            {
                // Presence and address are independent here. For "011" the digit 1 gives not
                // present, but the address is still decoded from "01".
                if (UInt16.TryParse(sourceItemText.Substring(2, 1), out tempValue))
                {
                    pbPCIeDeviceExist = tempValue == 0 ? true : false;
                }

                if (UInt32.TryParse(PCIeDeviceConverter.ToEcSalveAddress(sourceItemText.Substring(0, 2)), NumberStyles.HexNumber, null, out slaveAddress))
                {
                    pPCIeDeviceSMBusSlaveAddress = slaveAddress;
                    return;
                }
            }
            else if (sourceItemText.Length == 4)
            {
                // Four-character form: the first character is the switch digit, the middle two are
                // the address code and the last is the bifurcation digit.
                UInt16 switchValue = 0;

                //Bifurcation
                if (!UInt16.TryParse(sourceItemText.Substring(sourceItemText.Length - 1, 1), out tempValue))
                {
                    return;
                }

                //Switch
                if (!UInt16.TryParse(sourceItemText.Substring(0, 1), out switchValue))
                {
                    return;
                }

                //Detected
                if (tempValue == 0 && switchValue == 0)
                {
                    // Presence needs switch digit 0 and bifurcation 0 or 1. For "0102" the
                    // bifurcation is 2, so the slot is absent, yet the address from "10" is still
                    // stored below.
                    pbPCIeDeviceExist = true;
                }
                else if (tempValue == 1 && switchValue == 0)
                {
                    pbPCIeDeviceExist = true;
                }

                if (UInt32.TryParse(PCIeDeviceConverter.ToEcSalveAddress(sourceItemText.Substring(1, 2)), NumberStyles.HexNumber, null, out slaveAddress))
                {
                    pPCIeDeviceSMBusSlaveAddress = slaveAddress;
                }
            }

            #endregion
        }

        #region ToPCIeSlotLocation

        /// <summary>
        /// Reads a hex location in which characters 0-1 are the bus, 2-3 the device and 4-5 the
        /// function. Non-blank text shorter than six characters makes Substring throw
        /// ArgumentOutOfRangeException. Any parse failure, or a bus index beyond the table, resets
        /// destinationData to null.
        /// </summary>
        public static void
            ToPCIeSlotLocation
            (
            string sourceRawText,
            List<byte> sourceBusNumberTable,
            PCIeLanesModes sourcePCIeLanesModes,
            ProcessorVendors sourceCpuVendor,
            MotherboardPlatformIDs sourceMotherboardPlatformID,
            out PCIeSlotLocation destinationData
            )
        {
            UInt16 tempValue = 0;
            List<UInt32> tempDeviceNumbers = null;
            List<UInt32> tempFunctionNumbers = null;
            destinationData = null;

            if (string.IsNullOrEmpty(sourceRawText) || string.IsNullOrWhiteSpace(sourceRawText))
            {
                return;
            }

            destinationData = new PCIeSlotLocation();

            #region Bus Number

            // Off GrandHills, the first byte is an index into the bus table. With the AMD
            // SeveralSlot table {0x00,0x20,...,0xC0}, "02" gives bus 0x40 and "07" or higher
            // returns null. On GrandHills the parsed value is the bus number itself and the table
            // is ignored.
            if (sourceMotherboardPlatformID != MotherboardPlatformIDs.Platform4_GrandHills)
            {
                if (!UInt16.TryParse(sourceRawText.Substring(0, 2), NumberStyles.HexNumber, null, out tempValue))
                {
                    destinationData = null;
                    return;
                }

                if (tempValue >= sourceBusNumberTable.Count)
                {
                    destinationData = null;
                    return;
                }

                destinationData.BusNumber = sourceBusNumberTable[tempValue];
            }
            else
            {
                if (!UInt16.TryParse(sourceRawText.Substring(0, 2), NumberStyles.HexNumber, null, out tempValue))
                {
                    destinationData = null;
                    return;
                }

                destinationData.BusNumber = tempValue;
            }
            // Reset so a value left from the bus step never reaches the device step.
            tempValue = 0;

            #endregion

            #region Device Number

            // The start value is expanded by vendor, platform rule and lane mode. An empty
            // expansion is not treated as a failure.
            if (!UInt16.TryParse(sourceRawText.Substring(2, 2), NumberStyles.HexNumber, null, out tempValue))
            {
                destinationData = null;
                return;
            }

            tempDeviceNumbers = new List<uint>();
            PCIeDeviceConverter.RetrieveAllDeviceNumber
                (sourceCpuVendor, sourceMotherboardPlatformID, sourcePCIeLanesModes, tempValue, ref tempDeviceNumbers);

            for (int i = 0; i < tempDeviceNumbers.Count; i++)
            {
                destinationData.DeviceNumber.Add(tempDeviceNumbers[i]);
            }
            tempValue = 0;

            #endregion

            #region Function Number

            // The function start value is expanded the same way; only a hex parse failure nulls
            // the result.
            if (!UInt16.TryParse(sourceRawText.Substring(4, 2), NumberStyles.HexNumber, null, out tempValue))
            {
                destinationData = null;
                return;
            }

            tempFunctionNumbers = new List<uint>();
            PCIeDeviceConverter.RetrieveAllFunctionNumber
                (sourceCpuVendor, sourceMotherboardPlatformID, sourcePCIeLanesModes, tempValue, ref tempFunctionNumbers);

            for (int i = 0; i < tempFunctionNumbers.Count; i++)
            {
                destinationData.FunctionNumber.Add(tempFunctionNumbers[i]);
            }

            #endregion
        }

        /// <summary>
        /// Clears the list, then lets Intel expand by platform rule while AMD takes the start value
        /// as the single device. Other vendors leave the list empty, and a null list is left alone.
        /// </summary>
        private static void
            RetrieveAllDeviceNumber
            (
            ProcessorVendors cpuVendor,
            MotherboardPlatformIDs platformID,
            PCIeLanesModes lanes,
            UInt16 startValue,
            ref List<UInt32> destinationDatas
            )
        {
            if (destinationDatas == null)
            {
                return;
            }
            if (destinationDatas.Count > 0)
            {
                destinationDatas.Clear();
            }

            switch (cpuVendor)
            {
                case ProcessorVendors.Intel:
                    PCIeDeviceConverter.RetrieveAllDeviceNumber4IntelPlatform(platformID, lanes, startValue, ref destinationDatas);
                    break;
                case ProcessorVendors.AMD:
                    destinationDatas.Add(startValue);
                    break;
            }
        }

        /// <summary>
        /// Intel device expansion. OneSlot platforms keep one device, and SeveralSlot platforms
        /// spread the slot over several device numbers according to the lane mode.
        /// </summary>
        private static void
            RetrieveAllDeviceNumber4IntelPlatform
            (
            MotherboardPlatformIDs platformID,
            PCIeLanesModes lanes,
            UInt16 startValue,
            ref List<UInt32> destinationDatas
            )
        {
            PCIeDeviceArrangeRules rule = PCIeDeviceArrangeRules.NotSupported;
            int lane = 0;
            int laneIndex = 0;

            if (destinationDatas == null)
            {
                return;
            }
            if (destinationDatas.Count > 0)
            {
                destinationDatas.Clear();
            }

            rule = PCIeDeviceConverter.ParseRule4IntelPlatform(platformID);

            List<int> slotIndexByLane;
            // On GrandHills the devices come from this fixed list, and the caller's start value is
            // not used.
            if (platformID == MotherboardPlatformIDs.Platform4_GrandHills)
            {
                slotIndexByLane = new List<int>() { 1, 3, 5, 7 };
            }
            else
            {
                //For General Case
                slotIndexByLane = new List<int>() { 1, 2, 3, 4 };
            }

            switch (rule)
            {
                // For OneSlot the device stays fixed; the candidates vary by function number
                // instead.
                case PCIeDeviceArrangeRules.OneSlot:
                    destinationDatas.Add(startValue);
                    break;
                case PCIeDeviceArrangeRules.SeveralSlot:
                    if (platformID != MotherboardPlatformIDs.Platform4_GrandHills)
                    {
                        // Four devices for AnyLane or Rx16, two for every other mode.
                        if (lanes == PCIeLanesModes.AnyLane || lanes == PCIeLanesModes.Lanes_R_X16)
                        {
                            lane = 4;   //x16, x16l + x16h, x8l + x8h
                        }
                        else
                        {
                            lane = 2;   //x8l, x8h
                        }

                        // Ascending from the start. AnyLane from 0 gives 0,1,2,3, and Lanes_X8_Low
                        // from 2 gives 2,3.
                        if (lanes == PCIeLanesModes.AnyLane || lanes == PCIeLanesModes.Lanes_X8_Low || lanes == PCIeLanesModes.Lanes_X8_High)
                        {
                            //x16, x16l, x16h
                            laneIndex = lane + startValue;

                            for (int i = startValue; i < laneIndex; i++)
                            {
                                destinationDatas.Add((uint)i);
                            }
                        }
                        else if (lanes == PCIeLanesModes.Lanes_R_X16 || lanes == PCIeLanesModes.Lanes_R_X8_Low || lanes == PCIeLanesModes.Lanes_R_X8_High)
                        {
                            //Rx16, Rx8l, Rx8h
                            laneIndex = lane;

                            // Descending from the start. Rx16 from 7 gives 7,6,5,4, and Rx8 from 5
                            // gives 5,4. Lane modes in neither list add nothing.
                            for (int i = 0; i < laneIndex; i++)
                            {
                                destinationDatas.Add((uint)(startValue - i));
                            }
                        }
                    }
                    else
                    {
                        if (lanes == PCIeLanesModes.AnyLane || lanes == PCIeLanesModes.Lanes_R_X16)
                        {
                            laneIndex = 4;   //x16, x16l + x16h, x8l + x8h
                        }
                        else
                        {
                            laneIndex = 2;   //x8l, x8h
                        }

                        if (lanes == PCIeLanesModes.AnyLane || lanes == PCIeLanesModes.Lanes_X8_Low || lanes == PCIeLanesModes.Lanes_X8_High)
                        {
                            //x16, x16l, x16h
                            for (int i = 0; i < laneIndex; i++)
                            {
                                // GrandHills ascending: AnyLane gives 1,3,5,7 and X8 Low or High
                                // gives 1,3.
                                destinationDatas.Add((uint)(slotIndexByLane[i]));
                            }
                        }
                        else if (lanes == PCIeLanesModes.Lanes_R_X16 || lanes == PCIeLanesModes.Lanes_R_X8_Low || lanes == PCIeLanesModes.Lanes_R_X8_High)
                        {
                            //Rx16, Rx8l, Rx8h
                            for (int i = laneIndex - 1; i >= 0; i--)
                            {
                                // GrandHills descending: Rx16 gives 7,5,3,1 and Rx8 gives 3,1.
                                destinationDatas.Add((uint)(slotIndexByLane[i]));
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region ToPCIeDeviceDeviceFunction

        /// <summary>
        /// Clears the list and dispatches by vendor. Other vendors and a null list leave no
        /// function numbers.
        /// </summary>
        private static void
            RetrieveAllFunctionNumber
            (
            ProcessorVendors cpuVendor,
            MotherboardPlatformIDs platformID,
            PCIeLanesModes lanes,
            UInt16 startValue,
            ref List<UInt32> destinationDatas
            )
        {
            if (destinationDatas == null)
            {
                return;
            }
            if (destinationDatas.Count > 0)
            {
                destinationDatas.Clear();
            }

            switch (cpuVendor)
            {
                case ProcessorVendors.Intel:
                    PCIeDeviceConverter.RetrieveAllFunctionNumber4IntelPlatform(platformID, lanes, startValue, ref destinationDatas);
                    break;
                case ProcessorVendors.AMD:
                    PCIeDeviceConverter.RetrieveAllFunctionNumber4AmdPlatform(platformID, lanes, startValue, ref destinationDatas);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Intel function expansion. OneSlot platforms list consecutive functions, and SeveralSlot
        /// platforms always use function 0.
        /// </summary>
        private static void
            RetrieveAllFunctionNumber4IntelPlatform
            (
            MotherboardPlatformIDs platformID,
            PCIeLanesModes lanes,
            UInt16 startValue,
            ref List<UInt32> destinationDatas
            )
        {
            PCIeDeviceArrangeRules rule = PCIeDeviceArrangeRules.NotSupported;
            int lane = 0;

            if (destinationDatas == null)
            {
                return;
            }
            if (destinationDatas.Count > 0)
            {
                destinationDatas.Clear();
            }

            rule = PCIeDeviceConverter.ParseRule4IntelPlatform(platformID);
            switch (rule)
            {
                case PCIeDeviceArrangeRules.OneSlot:
                    if (lanes == PCIeLanesModes.AnyLane || lanes == PCIeLanesModes.Lanes_R_X16)
                    {
                        lane = 4;   //x16, x16 + x16, x8 + x8
                    }
                    else
                    {
                        lane = 2;   //x8, x8
                    }

                    // The second test overrides the first. AnyLane ends at 3, X8 Low or High at 2,
                    // Rx16 keeps 4 and all other modes use 2. From start 0, AnyLane gives 0,1,2
                    // and Rx16 gives 0,1,2,3.
                    if (lanes == PCIeLanesModes.AnyLane)
                    {
                        lane = 3;   //x16, x8, x8
                    }
                    else if (lanes == PCIeLanesModes.Lanes_X8_Low || lanes == PCIeLanesModes.Lanes_X8_High)
                    {
                        lane = 2;   //x8, x8
                    }

                    for (int i = startValue; i < (lane + startValue); i++)
                    {
                        destinationDatas.Add((uint)i);
                    }
                    break;
                // On SeveralSlot platforms the devices vary instead, so the function is always 0.
                case PCIeDeviceArrangeRules.SeveralSlot:
                    destinationDatas.Add(0);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// AMD function expansion; a NotSupported platform rule leaves the list empty.
        /// </summary>
        private static void
            RetrieveAllFunctionNumber4AmdPlatform
            (
            MotherboardPlatformIDs platformID,
            PCIeLanesModes lanes,
            UInt16 startValue,
            ref List<UInt32> destinationDatas
            )
        {
            PCIeDeviceArrangeRules rule = PCIeDeviceArrangeRules.NotSupported;
            int lane = 0;

            if (destinationDatas == null)
            {
                return;
            }
            if (destinationDatas.Count > 0)
            {
                destinationDatas.Clear();
            }

            rule = PCIeDeviceConverter.ParseRule4AmdPlatform(platformID);

            if (rule == PCIeDeviceArrangeRules.NotSupported)
            {
                return;
            }

            // Same counts as on Intel: four for AnyLane or Rx16, two otherwise.
            if (lanes == PCIeLanesModes.AnyLane || lanes == PCIeLanesModes.Lanes_R_X16)
            {
                lane = 4;   //x16, x16 + x16, x8 + x8
            }
            else
            {
                lane = 2;   //x8, x8
            }

            switch (rule)
            {
                case PCIeDeviceArrangeRules.OneSlot:
                    if (lanes == PCIeLanesModes.AnyLane)
                    {
                        // TRX40 here means the board check did not find TRX50. For TRX40 or PRO
                        // with AnyLane, all four fixed entries 5,4,3,1 are used in that order.
                        int[] slotIndexByLane = new int[] { 5, 4, 3, 1 };   //x16, x8, x8

                        if (platformID == MotherboardPlatformIDs.AMD_TRX40 || platformID == MotherboardPlatformIDs.AMD_PRO)
                        {
                            //TRX40: x16, x8, x8
                            for (int i = 0; i < lane; i++)
                            {
                                destinationDatas.Add((uint)slotIndexByLane[i]);
                            }
                        }
                        else
                        {
                            //others: x16, x16l+x16h, x8l+x8h
                            startValue = 4;

                            // Other OneSlot platforms ignore the caller's start and count down
                            // from 4, giving 4,3,2,1.
                            for (int i = 0; i < lane; i++)
                            {
                                destinationDatas.Add((uint)(startValue - i));
                            }
                        }
                    }
                    else if (lanes == PCIeLanesModes.Lanes_X8_Low || lanes == PCIeLanesModes.Lanes_X8_High)
                    {
                        //x16, x16l, x16h
                        startValue = 2;

                        // X8 Low or High counts down from a forced 2, giving 2,1. Rx modes add
                        // nothing on OneSlot.
                        for (int i = 0; i < lane; i++)
                        {
                            destinationDatas.Add((uint)(startValue - i));
                        }
                    }
                    break;
                case PCIeDeviceArrangeRules.SeveralSlot:
                    if (lanes == PCIeLanesModes.AnyLane)
                    {
                        if (platformID == MotherboardPlatformIDs.AMD_TRX40)
                        {
                            // This is TRX40 on a TRX50 board, with values 5 - i. Start 0 gives
                            // 5,4,3,2 and start 1 gives 4,3,2,1.
                            for (int i = startValue; i < (lane + startValue); i++)
                            {
                                destinationDatas.Add((uint)(5 - i));
                            }
                        }
                        else
                        {
                            // Other SeveralSlot platforms count up: start 0 gives 0,1,2,3.
                            for (int i = startValue; i < (lane + startValue); i++)
                            {
                                destinationDatas.Add((uint)i);
                            }
                        }
                    }
                    else if (lanes == PCIeLanesModes.Lanes_X8_Low || lanes == PCIeLanesModes.Lanes_X8_High)
                    {
                        //x16, x16l, x16h
                        for (int i = startValue; i < (lane + startValue); i++)
                        {
                            destinationDatas.Add((uint)i);
                        }
                    }
                    else if (
                        lanes == PCIeLanesModes.Lanes_R_X16 ||
                        lanes == PCIeLanesModes.Lanes_R_X8_Low ||
                        lanes == PCIeLanesModes.Lanes_R_X8_High
                        )
                    {
                        //Rx16, Rx8l, Rx8h
                        if (platformID == MotherboardPlatformIDs.AMD_TRX40)
                        {
                            // TRX40 Rx modes ignore the start: Rx16 gives 4,3,2,1 and Rx8 gives
                            // 4,3.
                            startValue = 4;

                            for (int i = 0; i < lane; i++)
                            {
                                destinationDatas.Add((uint)(startValue - i));
                            }
                        }
                        else
                        {
                            // Other platforms count up even for reversed modes; for example, TR4
                            // Rx8 from start 0 gives 0,1.
                            for (int i = startValue; i < (lane + startValue); i++)
                            {
                                destinationDatas.Add((uint)i);
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region ToECSMBusSlaveAddress

        /// <summary>
        /// Maps a two-character code, compared case-insensitively, to a fixed hex string that
        /// callers parse with NumberStyles.HexNumber. Blank or unrecognised codes give "0", which
        /// parses to 0; in the x16_1 branch that means not present.
        /// </summary>
        private static string ToEcSalveAddress(string indexString)
        {
            string ret = "0";

            if (string.IsNullOrEmpty(indexString) || string.IsNullOrWhiteSpace(indexString))
            {
                return ret;
            }

            if (String.Compare(indexString, "00", true, CultureInfo.InvariantCulture) == 0)
            {
                ret = "71";
            }
            else if (String.Compare(indexString, "01", true, CultureInfo.InvariantCulture) == 0)
            {
                ret = "75";
            }
            else if (String.Compare(indexString, "10", true, CultureInfo.InvariantCulture) == 0)
            {
                ret = "73";
            }
            else if (String.Compare(indexString, "11", true, CultureInfo.InvariantCulture) == 0)
            {
                ret = "XX";
            }

            return ret;
        }

        #endregion

        #region ToBusAddress

        /// <summary>
        /// Clears the list and fills it by vendor. It returns false for a null list, an unknown
        /// vendor or an unsupported platform rule.
        /// </summary>
        private static bool RetrieveBusAddress(ProcessorVendors sourceProcessorVendor, Norrano.SystemInformation.Mainboard.MotherboardPlatformIDs sourceMotherboardPlatformID, ref List<byte> destinationBusAddress)
        {
            bool bRet = false;

            if (destinationBusAddress == null)
            {
                return bRet;
            }
            if (destinationBusAddress.Count > 0)
            {
                destinationBusAddress.Clear();
            }

            switch (sourceProcessorVendor)
            {
                case ProcessorVendors.Intel:
                    bRet = RetrieveBusAddress4IntelPlatform(sourceMotherboardPlatformID, ref destinationBusAddress);
                    break;
                case ProcessorVendors.AMD:
                    bRet = RetrieveBusAddress4AmdPlatform(sourceMotherboardPlatformID, ref destinationBusAddress);
                    break;
                default:
                    break;
            }

            return bRet;
        }

        /// <summary>
        /// Intel bus table. OneSlot platforms get four zero entries, GrandHills gets a fixed list,
        /// and Purley reads its entries from configuration space.
        /// </summary>
        private static bool RetrieveBusAddress4IntelPlatform(MotherboardPlatformIDs sourceMotherboardPlatformID, ref List<byte> destinationBusAddress)
        {
            bool bRet = false;
            PCIeDeviceArrangeRules rule = PCIeDeviceArrangeRules.NotSupported;

            if (destinationBusAddress == null)
            {
                return bRet;
            }
            if (destinationBusAddress.Count > 0)
            {
                destinationBusAddress.Clear();
            }

            rule = PCIeDeviceConverter.ParseRule4IntelPlatform(sourceMotherboardPlatformID);
            switch (rule)
            {
                // Location indexes 0-3 all resolve to bus 0.
                case PCIeDeviceArrangeRules.OneSlot:
                    destinationBusAddress.Add(0);
                    destinationBusAddress.Add(0);
                    destinationBusAddress.Add(0);
                    destinationBusAddress.Add(0);
                    bRet = true;
                    break;
                case PCIeDeviceArrangeRules.SeveralSlot:
                    // Only Purley and GrandHills are SeveralSlot, so the else branch is Purley. It
                    // reads four bytes starting at register 0xCC of bus 0, device 8, function 2.
                    if (sourceMotherboardPlatformID == MotherboardPlatformIDs.Platform4_GrandHills)
                    {
                        // ToPCIeSlotLocation ignores the table on GrandHills, so in this flow the
                        // list only has to be non-empty to pass the count check in To.
                        destinationBusAddress.Add(21);
                        destinationBusAddress.Add(51);
                        destinationBusAddress.Add(81);
                        destinationBusAddress.Add(201);
                        destinationBusAddress.Add(141);
                        destinationBusAddress.Add(22);
                        destinationBusAddress.Add(77);
                        destinationBusAddress.Add(132);
                    }
                    else
                    {
                        //Intel Server Motherboard platform
                        bRet = RetrieveBusAddress4IntelPlatform(new PCIAddress(0, 0x8, 0x2), 0xCC, 4, ref destinationBusAddress);
                    }
                    bRet = true;
                    break;
                default:
                    break;
            }

            return bRet;
        }

        /// <summary>
        /// AMD bus table. OneSlot platforms get four zero entries. SeveralSlot platforms get seven
        /// entries in which index i gives bus i * 0x20, so index 3 gives 0x60.
        /// </summary>
        private static bool RetrieveBusAddress4AmdPlatform(MotherboardPlatformIDs sourceMotherboardPlatformID, ref List<byte> destinationBusAddress)
        {
            bool bRet = false;
            PCIeDeviceArrangeRules rule = PCIeDeviceArrangeRules.NotSupported;

            if (destinationBusAddress == null)
            {
                return bRet;
            }
            if (destinationBusAddress.Count > 0)
            {
                destinationBusAddress.Clear();
            }

            rule = PCIeDeviceConverter.ParseRule4AmdPlatform(sourceMotherboardPlatformID);
            switch (rule)
            {
                case PCIeDeviceArrangeRules.OneSlot:
                    destinationBusAddress.Add(0);
                    destinationBusAddress.Add(0);
                    destinationBusAddress.Add(0);
                    destinationBusAddress.Add(0);
                    bRet = true;
                    break;
                case PCIeDeviceArrangeRules.SeveralSlot:
                    destinationBusAddress.Add(0);
                    destinationBusAddress.Add(0x20);
                    destinationBusAddress.Add(0x40);
                    destinationBusAddress.Add(0x60);
                    destinationBusAddress.Add(0x80);
                    destinationBusAddress.Add(0xA0);
                    destinationBusAddress.Add(0xC0);
                    bRet = true;
                    break;
                default:
                    break;
            }

            return bRet;
        }

        /// <summary>
        /// Reads numberOfBusAddress consecutive bytes of configuration space through a
        /// physical-memory mapping.
        /// </summary>
        private unsafe static bool RetrieveBusAddress4IntelPlatform(PCIAddress pciAddress, UInt32 pciRegisterStartIndex, int numberOfBusAddress, ref List<byte> destinationBusAddress)
        {
            bool bRet = false;
            IntPtr posStartPointer = IntPtr.Zero;
            UInt32 lengthPhysical = 0;
            int numberOfDatas = 0;

            if (numberOfBusAddress == 0)
            {
                return bRet;
            }
            numberOfDatas = numberOfBusAddress;

            if (destinationBusAddress == null)
            {
                return bRet;
            }
            if (destinationBusAddress.Count > 0)
            {
                destinationBusAddress.Clear();
            }

            // The device must exist before its configuration space is mapped; otherwise the result
            // is false and the list stays empty.
            PCIDevice pciDevice = new PCIDevice(pciAddress.BusNumber, pciAddress.DeviceNumber, pciAddress.FunctionNumber);
            if (pciDevice.DeviceExists == false)
            {
                return bRet;
            }

            // The 64-bit configuration address is cast to 32 bits for MapMem.
            UInt32 configAddressOffset = (UInt32)
            PciDeviceAddressParser.Instance.ToConfigAddressUInt64(
                pciAddress.BusNumber,
                pciAddress.DeviceNumber,
                pciAddress.FunctionNumber,
                pciRegisterStartIndex
                );

            // 100 bytes are mapped. A request for more than 100 bytes hits the end of the stream,
            // and the count check below then reports false.
            lengthPhysical = 100;
            posStartPointer = NativeYccMethodWrapper.MapMem(configAddressOffset, lengthPhysical);

            if (posStartPointer == IntPtr.Zero)
            {
                return bRet;
            }

            byte* byteIndex = (byte*)posStartPointer.ToPointer();
            UnmanagedMemoryStream ms = new UnmanagedMemoryStream(byteIndex, lengthPhysical);
            BinaryReader br = new BinaryReader(ms);

            try
            {
                // Byte i comes from register pciRegisterStartIndex + i.
                for (int i = 0; i < numberOfDatas; i++)
                {
                    byte getByte = br.ReadByte();
                    destinationBusAddress.Add(getByte);
                }
            }
            catch
            {
                bRet = false;
            }
            finally
            {
                // The finally block closes the readers and unmaps the memory. The result is then
                // set from the byte count, whether or not the catch ran.
                br.Close();
                ms.Close();

                if (posStartPointer != IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(posStartPointer, lengthPhysical);
                }

                bRet = destinationBusAddress.Count == numberOfDatas ? true : false;
            }

            return bRet;
        }

        /// <summary>
        /// Same result as the mapped read, but each byte is read through
        /// PCIConfigurationSpaceAccess.ReadByte.
        /// </summary>
        private static bool RetrieveBusAddress4IntelPlatformByIoPort(PCIAddress pciAddress, UInt32 pciRegisterStartIndex, int numberOfBusAddress, ref List<byte> destinationBusAddress)
        {
            bool bRet = false;
            int numberOfDatas = 0;
            bool isExceptionFlag = false;

            if (numberOfBusAddress == 0)
            {
                return bRet;
            }
            numberOfDatas = numberOfBusAddress;

            if (destinationBusAddress == null)
            {
                return bRet;
            }
            if (destinationBusAddress.Count > 0)
            {
                destinationBusAddress.Clear();
            }

            try
            {
                // An early return here still runs the finally block. With an empty list and a
                // positive count, the count check then gives false.
                PCIDevice pciDevice = new PCIDevice(pciAddress.BusNumber, pciAddress.DeviceNumber, pciAddress.FunctionNumber);
                if (pciDevice.DeviceExists == false)
                {
                    return bRet;
                }

                for (int i = 0; i < numberOfBusAddress; i++)
                {
                    byte getValue = PCIConfigurationSpaceAccess.ReadByte(pciAddress, pciRegisterStartIndex + (uint)i);
                    destinationBusAddress.Add(getValue);
                }
            }
            catch (Exception)
            {
                // Bytes read before the exception stay in the list, but the result is false.
                isExceptionFlag = true;
                bRet = false;
            }
            finally
            {
                if (!isExceptionFlag)
                {
                    bRet = destinationBusAddress.Count == numberOfDatas ? true : false;
                }
            }

            return bRet;
        }

        #endregion

        #region Common

        /// <summary>
        /// Only the vendor is kept; the second value from GetManuature is discarded.
        /// </summary>
        private static void RetrieveCPUVendor(out ProcessorVendors pCurrentCPUVendor)
        {
            pCurrentCPUVendor = ProcessorVendors.Any;

            UInt32 dwTemp;
            ProcessorInterpretor.GetManuature(out pCurrentCPUVendor, out dwTemp);
        }

        /// <summary>
        /// A group number of 0 leaves the platform as Any. Otherwise MotherboardGroupConverter
        /// picks the ID.
        /// </summary>
        private static void RetrievePlatformID(out Norrano.SystemInformation.Mainboard.MotherboardPlatformIDs pCurrentMotherboardPlatformID)
        {
            UInt64 currentBaseboardGroupNumber = 0;
            pCurrentMotherboardPlatformID = Norrano.SystemInformation.Mainboard.MotherboardPlatformIDs.Any;

            //Retrieve specific IID
            Norrano.SystemInformation.Mainboard.MotherboardGroupNumber.Instance.GetGroupNumber(out currentBaseboardGroupNumber);
            if (currentBaseboardGroupNumber == 0)
            {
                return;
            }

            Norrano.SystemInformation.Mainboard.MotherboardGroupConverter.To(currentBaseboardGroupNumber, out pCurrentMotherboardPlatformID);
        }

        #endregion

        #region Rule Define

        /// <summary>
        /// Purley and GrandHills are tested first so they do not fall into the range test. Any
        /// other ID ordered at or after Platform1_Brickland is OneSlot, and earlier IDs are
        /// NotSupported, so this depends on the enum's order.
        /// </summary>
        private static PCIeDeviceArrangeRules ParseRule4IntelPlatform(Norrano.SystemInformation.Mainboard.MotherboardPlatformIDs sourceMotherboardPlatformID)
        {
            PCIeDeviceArrangeRules rule = PCIeDeviceArrangeRules.NotSupported;

            if (sourceMotherboardPlatformID == Norrano.SystemInformation.Mainboard.MotherboardPlatformIDs.Platform3_Purley || sourceMotherboardPlatformID == Norrano.SystemInformation.Mainboard.MotherboardPlatformIDs.Platform4_GrandHills)
            {
                rule = PCIeDeviceArrangeRules.SeveralSlot;
            }
            else if (sourceMotherboardPlatformID >= Norrano.SystemInformation.Mainboard.MotherboardPlatformIDs.Platform1_Brickland)
            {
                rule = PCIeDeviceArrangeRules.OneSlot;
            }

            return rule;
        }

        /// <summary>
        /// TR4 is SeveralSlot. TRX40 depends on the board model. Other IDs at or after AMD_STR4 in
        /// enum order are OneSlot, and the rest are NotSupported.
        /// </summary>
        private static PCIeDeviceArrangeRules ParseRule4AmdPlatform(MotherboardPlatformIDs sourceMotherboardPlatformID)
        {
            PCIeDeviceArrangeRules rule = PCIeDeviceArrangeRules.NotSupported;

            switch (sourceMotherboardPlatformID)
            {
                case MotherboardPlatformIDs.AMD_TR4:
                    rule = PCIeDeviceArrangeRules.SeveralSlot;
                    break;
                case MotherboardPlatformIDs.AMD_TRX40:
                    // This queries WMI on every call, and one conversion can reach it several
                    // times, once for the bus table and once per function expansion.
                    if (CheckAmdTrx50Motherboard())
                    {
                        rule = PCIeDeviceArrangeRules.SeveralSlot;
                    }
                    else
                    {
                        rule = PCIeDeviceArrangeRules.OneSlot;
                    }
                    break;
                default:
                    if (sourceMotherboardPlatformID >= MotherboardPlatformIDs.AMD_STR4)
                    {
                        rule = PCIeDeviceArrangeRules.OneSlot;
                    }
                    break;
            }

            return rule;
        }

        /// <summary>
        /// True only when the baseboard product contains "TRX50" exactly, compared
        /// case-sensitively. An empty model and the "N/A" fallback both give false.
        /// </summary>
        private static bool CheckAmdTrx50Motherboard()
        {
            bool ret = false;
            string message = null;

            PCIeDeviceConverter.RetrieveModelByWmi(out message);

            if (string.IsNullOrEmpty(message) || string.IsNullOrWhiteSpace(message))
            {
                return ret;
            }

            ret = message.IndexOf("TRX50", StringComparison.InvariantCulture) >= 0;

            return ret;
        }

        #endregion

        #region Excption

        /// <summary>
        /// Takes the Product of the first Win32_BaseBoard instance. With no instances the model
        /// stays empty; any exception, including a null Product, gives "N/A".
        /// </summary>
        private static void RetrieveModelByWmi(out string pModel)
        {
            pModel = string.Empty;
            try
            {
                ManagementObjectSearcher objectSearcher = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_BaseBoard");
                foreach (ManagementObject objMgmt in objectSearcher.Get())
                {
                    pModel = objMgmt["Product"].ToString();
                    break;
                }
            }
            catch
            {
                pModel = "N/A";
            }
        }

        #endregion
    }
}
