/*
 * Turns a drive's list of SMART attributes into display units and single readings: temperature,
 * remaining endurance as a percentage, power-on hours and average erase count. Each public Parse
 * method takes the bus interface (and, for endurance and erase count, the controller vendor) and
 * finds the attribute that interface or vendor uses with IndexOf. It hands that attribute to a
 * per-attribute parser, which checks the identifier again before reading the value. Overloads
 * without an index out parameter forward to the full version and discard the index. All methods
 * are static and keep no state; the Parse methods report success through their bool result and
 * reset their out values first, so a failed call leaves no stale reading.
 */
using System;
using System.Collections.Generic;
using Norrano.ComputerSystemHardware.Storage.Controllers;

namespace Norrano.ComputerSystemHardware.Storage
{
    public static class SmartAttributeConverter
    {
        /// <summary>
        /// Maps a unit type to the short text shown beside a value; None and any value not listed
        /// fall back to "-".
        /// </summary>
        public static string ToUnit(SmartAttributeUnitTypes sourceType)
        {
            string retValue = "-";

            switch (sourceType)
            {
                case SmartAttributeUnitTypes.TemperatureInCelsius:
                    retValue = "℃";
                    break;

                case SmartAttributeUnitTypes.TemperatureInFahrenheit:
                    retValue = "℉";
                    break;

                case SmartAttributeUnitTypes.TemperatureInKelvin:
                    retValue = "K";
                    break;

                case SmartAttributeUnitTypes.Percetage:
                    retValue = "%";
                    break;

                case SmartAttributeUnitTypes.Sectors1000:
                    retValue = "1000 Sectors";
                    break;

                case SmartAttributeUnitTypes.Count:
                    retValue = "Count";
                    break;

                case SmartAttributeUnitTypes.TimeInHours:
                    retValue = "Hours";
                    break;

                case SmartAttributeUnitTypes.TimeInMinumtes:
                    retValue = "Mins";
                    break;

                case SmartAttributeUnitTypes.None:
                default:
                    retValue = "-";
                    break;
            }

            return retValue;
        }

        /// <summary>
        /// Chooses the unit a legacy attribute's decoded value is shown in. Two IDs read as
        /// percentages, a group of error, cycle, reallocation and LBA counters read as plain
        /// counts, and PowerOnHours reads as hours. Every other ID, HDATemperature included, stays
        /// None, so ToUnit would show "-".
        /// </summary>
        public static SmartAttributeUnitTypes ToDecodeUnit(SmartLegacyAttributeIDs sourceSmartLegacyAttributeIDs)
        {
            SmartAttributeUnitTypes retValue = SmartAttributeUnitTypes.None;

            switch (sourceSmartLegacyAttributeIDs)
            {
                case SmartLegacyAttributeIDs.LifeLeft:
                case SmartLegacyAttributeIDs.RawReadErrorRate:
                    retValue = SmartAttributeUnitTypes.Percetage;
                    break;

                case SmartLegacyAttributeIDs.ReallocatedSectorsCount:
                case SmartLegacyAttributeIDs.PowerCycleCount:
                case SmartLegacyAttributeIDs.PhysicalErrorCount:
                case SmartLegacyAttributeIDs.SSDProgramFailCount:
                case SmartLegacyAttributeIDs.SSDEraseFailCount:
                case SmartLegacyAttributeIDs.UnexpectedPowerLossCountRts:
                case SmartLegacyAttributeIDs.Non4kAlignedAccessCount:
                case SmartLegacyAttributeIDs.ReportedUncorrectableErrors:
                case SmartLegacyAttributeIDs.HardwareECCRecovered:
                case SmartLegacyAttributeIDs.ReallocationCount:
                case SmartLegacyAttributeIDs.UltraDmaCrcErrorCount:
                case SmartLegacyAttributeIDs.TotalLBAsWritten:
                case SmartLegacyAttributeIDs.TotalLBAsRead:
                case SmartLegacyAttributeIDs.TotalNANDWrites:
                case SmartLegacyAttributeIDs.ReadErrorRetryRate:
                    retValue = SmartAttributeUnitTypes.Count;
                    break;

                case SmartLegacyAttributeIDs.PowerOnHours:
                    retValue = SmartAttributeUnitTypes.TimeInHours;
                    break;

                default:
                    break;
            }

            return retValue;
        }


        /// <summary>
        /// Same as the overload below, but the position of the attribute that was read is thrown
        /// away.
        /// </summary>
        public static bool ParseTemperature(StorageBusInterfaceTypes sourceInterfaceType, List<SmartAttribute> sourceSmartAttributes,
            out float destinationTemperatureValue)
        {
            return ParseTemperature(sourceInterfaceType, sourceSmartAttributes,
                out int notUsed, out destinationTemperatureValue);
        }

        /// <summary>
        /// Picks the temperature attribute by interface and leaves the value at 0 and the index at
        /// -1 for any other interface, an empty list or a missing attribute. A null list throws at
        /// the Count check instead of returning false.
        /// </summary>
        public static bool ParseTemperature(StorageBusInterfaceTypes sourceInterfaceType, List<SmartAttribute> sourceSmartAttributes,
            out int destinationArrayIndex, out float destinationTemperatureValue)
        {
            bool retValue = false;
            StorageBusInterfaceTypes currentInterfaceType = StorageBusInterfaceTypes.None;
            int SearchedIndex = -1;

            destinationArrayIndex = -1;
            destinationTemperatureValue = 0.0f;

            //Check Insert Values
            if (sourceSmartAttributes.Count == 0)
            {
                return retValue;
            }

            currentInterfaceType = sourceInterfaceType;
            switch (currentInterfaceType)
            {
                case StorageBusInterfaceTypes.SATA:
                case StorageBusInterfaceTypes.USB:
                    // SATA and USB share the legacy attribute table, so a USB bridge is looked up
                    // exactly like a SATA disk and its reading is taken without conversion.
                    SearchedIndex = IndexOf(sourceSmartAttributes, SmartLegacyAttributeIDs.HDATemperature);
                    if (SearchedIndex >= 0)
                    {
                        retValue = ParseSataTemperature(sourceSmartAttributes[SearchedIndex], out destinationTemperatureValue);
                    }
                    break;

                case StorageBusInterfaceTypes.PCIe:
                case StorageBusInterfaceTypes.USB_NVME:
                    // PCIe and USB_NVME read the NVMe composite entry, which ParsePcieTemperature
                    // converts from Kelvin to Celsius.
                    SearchedIndex = IndexOf(sourceSmartAttributes, SmartPCIeAttributeIDs.CompositeTemperature);
                    if (SearchedIndex >= 0)
                    {
                        retValue = ParsePcieTemperature(sourceSmartAttributes[SearchedIndex], out destinationTemperatureValue);
                    }
                    break;

                default:
                    retValue = false;
                    break;
            }

            //Return Write
            if (retValue && (SearchedIndex >= 0))
            {
                // The index is published only after a successful parse, so an attribute that was
                // found but rejected still leaves -1 and callers can trust a non-negative index to
                // point at the attribute that produced the value.
                destinationArrayIndex = SearchedIndex;
            }

            return retValue;
        }

        /// <summary>
        /// Accepts only an HDATemperature attribute and returns its DecodeValue unchanged, with no
        /// unit conversion; any other identifier yields false and 0.
        /// </summary>
        public static bool ParseSataTemperature(SmartAttribute sourceData, out float destinationData)
        {
            bool retValue = false;

            destinationData = 0.0f;

            if (sourceData.Identifier != (byte)SmartLegacyAttributeIDs.HDATemperature)
            {
                return retValue;
            }

            destinationData = sourceData.DecodeValue;
            retValue = true;

            return retValue;
        }

        /// <summary>
        /// Accepts only a CompositeTemperature attribute and treats its decoded value as Kelvin, so
        /// a reading of 318 becomes 44.85.
        /// </summary>
        public static bool ParsePcieTemperature(SmartAttribute sourceData, out float destinationData)
        {
            bool retValue = false;

            destinationData = 0.0f;

            if (sourceData.Identifier != (byte)SmartPCIeAttributeIDs.CompositeTemperature)
            {
                return retValue;
            }

            destinationData = Kelvin2Celsius(sourceData.DecodeValue);
            retValue = true;

            return retValue;
        }

        public static bool ParseEndurance(GenericDiskDrive sourceDiskDrive, List<SmartAttribute> sourceSmartAttributes,
            out float destinationEnduranceValue)
        {
            return ParseEndurance(sourceDiskDrive, sourceSmartAttributes,
                out int notUsed, out destinationEnduranceValue);
        }

        /// <summary>
        /// Starts from a drive object: a drive that is not supported, has an Unknown
        /// ControllerVendor or has no bus interface gives false before any attribute is looked at.
        /// The Unknown check uses ControllerVendor before the USB replacement below, so USB drives
        /// need a known ControllerVendor too.
        /// </summary>
        public static bool ParseEndurance(GenericDiskDrive sourceDiskDrive, List<SmartAttribute> sourceSmartAttributes,
            out int destinationArrayIndex, out float destinationEnduranceValue)
        {
            bool retValue = false;
            StorageControllerVendors currentVendor = StorageControllerVendors.Unknown;
            StorageBusInterfaceTypes currentInterfaceType = StorageBusInterfaceTypes.None;

            destinationArrayIndex = -1;
            destinationEnduranceValue = 0.0f;

            if ((sourceDiskDrive.IsSupported == false) ||
                (sourceDiskDrive.ControllerVendor == StorageControllerVendors.Unknown) ||
                (sourceDiskDrive.BusInterface == StorageBusInterfaceTypes.None))
            {
                return retValue;
            }

            currentVendor = sourceDiskDrive.ControllerVendor;
            currentInterfaceType = sourceDiskDrive.BusInterface;

            switch (currentInterfaceType)
            {
                case StorageBusInterfaceTypes.USB:
                    // For a USB bridge the vendor becomes the identify-data VendorID cast straight
                    // to the vendor enum, and the drive is read as SATA. An ID matching none of
                    // Phison, RealTek or Intel ends in false in ParseEndurance4SATA.
                    currentVendor = (StorageControllerVendors)sourceDiskDrive.IdentifyDeviceData.VendorID;
                    currentInterfaceType = StorageBusInterfaceTypes.SATA;
                    break;

                case StorageBusInterfaceTypes.USB_NVME:
                    // An NVMe bridge is read as PCIe. Here the vendor only has to differ from
                    // Unknown, because the PCIe path reads PercentageUsed whatever the vendor.
                    currentVendor = (StorageControllerVendors)sourceDiskDrive.IdentifyDeviceData.VendorID;
                    currentInterfaceType = StorageBusInterfaceTypes.PCIe;
                    break;

                default:
                    break;
            }

            // Index and value come straight from the vendor-and-interface overload, which also
            // applies the range clamp.
            retValue = ParseEndurance(currentVendor, currentInterfaceType,
                sourceSmartAttributes, out destinationArrayIndex, out destinationEnduranceValue);

            return retValue;
        }

        public static bool ParseEndurance(StorageControllerVendors sourceStorageControllerVendor, StorageBusInterfaceTypes sourceInterfaceType, List<SmartAttribute> sourceSmartAttributes,
            out float destinationEnduranceValue)
        {
            return ParseEndurance(sourceStorageControllerVendor, sourceInterfaceType,
                sourceSmartAttributes, out int notUsed, out destinationEnduranceValue);
        }

        /// <summary>
        /// Routes by interface: SATA goes to ParseEndurance4SATA, which picks the vendor's own
        /// attribute, while PCIe and USB_NVME read PercentageUsed for every vendor. An Unknown
        /// vendor, a None interface or an empty list returns false before any search.
        /// </summary>
        public static bool ParseEndurance(StorageControllerVendors sourceStorageControllerVendor, StorageBusInterfaceTypes sourceInterfaceType, List<SmartAttribute> sourceSmartAttributes,
            out int destinationArrayIndex, out float destinationEnduranceValue)
        {
            bool retValue = false;
            StorageBusInterfaceTypes currentInterfaceType = StorageBusInterfaceTypes.None;
            int SearchedIndex = -1;

            destinationArrayIndex = -1;
            destinationEnduranceValue = 0.0f;

            //Check Insert Values
            if ((sourceStorageControllerVendor == StorageControllerVendors.Unknown) ||
                (sourceInterfaceType == StorageBusInterfaceTypes.None) ||
                (sourceSmartAttributes.Count == 0))
            {
                return retValue;
            }

            currentInterfaceType = sourceInterfaceType;
            switch (currentInterfaceType)
            {
                case StorageBusInterfaceTypes.SATA:
                    // ParseEndurance4SATA does its own search and clamp and returns the found
                    // position through SearchedIndex, so the index step below still works for
                    // SATA.
                    retValue = ParseEndurance4SATA(sourceStorageControllerVendor,
                        sourceSmartAttributes, out SearchedIndex, out destinationEnduranceValue);
                    break;

                case StorageBusInterfaceTypes.PCIe:
                case StorageBusInterfaceTypes.USB_NVME:
                    // NVMe drives report wear in PercentageUsed regardless of vendor;
                    // ParsePcieEndurance turns it into remaining life.
                    SearchedIndex = IndexOf(sourceSmartAttributes, SmartPCIeAttributeIDs.PercentageUsed);
                    if (SearchedIndex >= 0)
                    {
                        retValue = ParsePcieEndurance(sourceSmartAttributes[SearchedIndex], out destinationEnduranceValue);
                    }
                    break;

                default:
                    retValue = false;
                    break;
            }

            //Check Endurance Range
            if (retValue)
            {
                // Clamps a successful result into 0..100 while keeping any nonzero remainder above
                // 0: 150 becomes 100, 0.4 becomes 1 and -5 becomes 0. A small but nonzero
                // remainder is therefore never reported as exactly 0, and an exact 0 stays 0.
                if (destinationEnduranceValue > 100.0f)
                {
                    //Truncated to 100%
                    destinationEnduranceValue = 100.0f;
                }
                else if ((destinationEnduranceValue > 0.0f) && (destinationEnduranceValue < 1.0f))
                {
                    destinationEnduranceValue = 1.0f;
                }
                else if (destinationEnduranceValue < 0.0f)
                {
                    destinationEnduranceValue = 0.0f;
                }
            }

            //Return Write
            if (retValue && (SearchedIndex >= 0))
            {
                destinationArrayIndex = SearchedIndex;
            }

            return retValue;
        }

        /// <summary>
        /// Each SATA controller vendor keeps remaining life in its own legacy attribute: Phison in
        /// LifeLeft, RealTek in Health and Intel in MediaWearoutIndicator. The chosen ID is both
        /// searched for and passed to ParseSataEndurance, so the matching reader runs; other
        /// vendors give false. The same clamp as the caller's is applied here, and applying it
        /// twice changes nothing.
        /// </summary>
        public static bool ParseEndurance4SATA(StorageControllerVendors sourceStorageControllerVendor, List<SmartAttribute> sourceSmartAttributes,
            out int destinationArrayIndex, out float destinationEnduranceValue)
        {
            bool retValue = false;
            int SearchedIndex = -1;
            SmartLegacyAttributeIDs currentTargetSmartAttributeID = SmartLegacyAttributeIDs.LifeLeft;

            destinationArrayIndex = -1;
            destinationEnduranceValue = 0.0f;

            //Check Insert Values
            if (sourceSmartAttributes.Count == 0)
            {
                return retValue;
            }

            switch (sourceStorageControllerVendor)
            {
                case StorageControllerVendors.Phison:
                    currentTargetSmartAttributeID = SmartLegacyAttributeIDs.LifeLeft;
                    SearchedIndex = IndexOf(sourceSmartAttributes, currentTargetSmartAttributeID);
                    if (SearchedIndex >= 0)
                    {
                        retValue = ParseSataEndurance(currentTargetSmartAttributeID, sourceSmartAttributes[SearchedIndex],
                                out destinationEnduranceValue);
                    }
                    break;

                case StorageControllerVendors.RealTek:
                    currentTargetSmartAttributeID = SmartLegacyAttributeIDs.Health;
                    SearchedIndex = IndexOf(sourceSmartAttributes, currentTargetSmartAttributeID);
                    if (SearchedIndex >= 0)
                    {
                        retValue = ParseSataEndurance(currentTargetSmartAttributeID, sourceSmartAttributes[SearchedIndex],
                                out destinationEnduranceValue);
                    }
                    break;

                case StorageControllerVendors.Intel:
                    currentTargetSmartAttributeID = SmartLegacyAttributeIDs.MediaWearoutIndicator;
                    SearchedIndex = IndexOf(sourceSmartAttributes, currentTargetSmartAttributeID);
                    if (SearchedIndex >= 0)
                    {
                        retValue = ParseSataEndurance(currentTargetSmartAttributeID, sourceSmartAttributes[SearchedIndex],
                                out destinationEnduranceValue);
                    }
                    break;

                default:
                    retValue = false;
                    break;
            }

            //Check Endurance Range
            if (retValue)
            {
                if (destinationEnduranceValue > 100.0f)
                {
                    //Truncated to 100%
                    destinationEnduranceValue = 100.0f;
                }
                else if ((destinationEnduranceValue > 0.0f) && (destinationEnduranceValue < 1.0f))
                {
                    destinationEnduranceValue = 1.0f;
                }
                else if (destinationEnduranceValue < 0.0f)
                {
                    destinationEnduranceValue = 0.0f;
                }
            }

            //Return Write
            if (retValue && (SearchedIndex >= 0))
            {
                destinationArrayIndex = SearchedIndex;
            }

            return retValue;
        }

        /// <summary>
        /// Dispatches on the requested ID to the reader for that attribute. Each reader checks the
        /// attribute's own identifier again, so a mismatched pair of ID and attribute yields false
        /// rather than a wrong reading; IDs outside the three give false.
        /// </summary>
        public static bool ParseSataEndurance(SmartLegacyAttributeIDs targetSmartLegacyAttributeID,
            SmartAttribute sourceData, out float destinationData)
        {
            bool retValue = false;

            destinationData = 0.0f;

            switch (targetSmartLegacyAttributeID)
            {
                case SmartLegacyAttributeIDs.Health:
                    retValue = ParseSataHealth(sourceData, out destinationData);
                    break;

                case SmartLegacyAttributeIDs.MediaWearoutIndicator:
                    retValue = ParseSataMediaWearoutIndicator(sourceData, out destinationData);
                    break;

                case SmartLegacyAttributeIDs.LifeLeft:
                    // Calls the private two-argument overload of the same name, which is chosen by
                    // parameter count rather than by this switch.
                    retValue = ParseSataEndurance(sourceData, out destinationData);
                    break;

                default:
                    break;
            }

            return retValue;
        }

        /// <summary>
        /// PercentageUsed counts wear upward, so it is turned into life remaining: 0 gives 100, 100
        /// or more gives 0, and values in between are subtracted from 100. A non-matching
        /// identifier gives false with 0.
        /// </summary>
        public static bool ParsePcieEndurance(SmartAttribute sourceData, out float destinationData)
        {
            bool retValue = false;
            float normalValue = 100.0f;

            destinationData = 0.0f;

            if (sourceData.Identifier != (byte)SmartPCIeAttributeIDs.PercentageUsed)
            {
                return retValue;
            }

            if (sourceData.DecodeValue == 0.0f)
            {
                destinationData = normalValue;
            }
            else if (sourceData.DecodeValue < normalValue)
            {
                // Example: 7 percent used leaves 93. A negative reading such as -5 gives 105,
                // which the endurance clamp in the caller cuts back to 100.
                destinationData = normalValue - sourceData.DecodeValue;
            }
            else
            {
                destinationData = 0.0f;
            }

            retValue = true;

            return retValue;
        }

        public static bool ParsePowerOnTime(StorageBusInterfaceTypes sourceInterfaceType, List<SmartAttribute> sourceSmartAttributes,
            out int destinationPowerOnTimeValue)
        {
            return ParsePowerOnTime(sourceInterfaceType, sourceSmartAttributes,
                out int notUsed, out destinationPowerOnTimeValue);
        }

        /// <summary>
        /// Reads power-on hours from the legacy PowerOnHours attribute on SATA and USB, or the NVMe
        /// PowerOnHours entry on PCIe and USB_NVME. On any failure both the index and the value out
        /// parameters are left at 0, not -1.
        /// </summary>
        public static bool ParsePowerOnTime(StorageBusInterfaceTypes sourceInterfaceType, List<SmartAttribute> sourceSmartAttributes,
            out int destinationArrayIndex, out int destinationPowerOnTimeValue)
        {
            bool retValue = false;
            StorageBusInterfaceTypes currentInterfaceType = StorageBusInterfaceTypes.None;
            int SearchedIndex = -1;

            destinationArrayIndex = 0;
            destinationPowerOnTimeValue = 0;

            //Check Insert Values
            if (sourceSmartAttributes.Count == 0)
            {
                return retValue;
            }

            currentInterfaceType = sourceInterfaceType;
            switch (currentInterfaceType)
            {
                case StorageBusInterfaceTypes.SATA:
                case StorageBusInterfaceTypes.USB:
                    SearchedIndex = IndexOf(sourceSmartAttributes, SmartLegacyAttributeIDs.PowerOnHours);
                    if (SearchedIndex >= 0)
                    {
                        retValue = ParseSataPowerOnTime(sourceSmartAttributes[SearchedIndex], out destinationPowerOnTimeValue);
                    }
                    break;

                case StorageBusInterfaceTypes.PCIe:
                case StorageBusInterfaceTypes.USB_NVME:
                    SearchedIndex = IndexOf(sourceSmartAttributes, SmartPCIeAttributeIDs.PowerOnHours);
                    if (SearchedIndex >= 0)
                    {
                        retValue = ParsePciePowerOnTime(sourceSmartAttributes[SearchedIndex], out destinationPowerOnTimeValue);
                    }
                    break;

                default:
                    retValue = false;
                    break;
            }

            //Return Write
            if (retValue && (SearchedIndex >= 0))
            {
                destinationArrayIndex = SearchedIndex;
            }

            return retValue;
        }

        /// <summary>
        /// Accepts only the legacy PowerOnHours identifier; the comparison is done on the
        /// identifier widened to int.
        /// </summary>
        public static bool ParseSataPowerOnTime(SmartAttribute sourceData, out int destinationData)
        {
            bool retValue = false;

            destinationData = 0;

            if (sourceData.Identifier != (int)SmartLegacyAttributeIDs.PowerOnHours)
            {
                return retValue;
            }

            try
            {
                // Convert.ToInt32 rounds the float to the nearest integer with ties to even
                // (1234.5 gives 1234, 1235.5 gives 1236). It throws for NaN or values beyond Int32
                // range, which the catch turns into false with 0.
                destinationData = Convert.ToInt32(sourceData.DecodeValue);
                retValue = true;
            }
            catch
            {
                destinationData = 0;
                retValue = false;
            }

            return retValue;
        }

        public static bool ParsePciePowerOnTime(SmartAttribute sourceData, out int destinationData)
        {
            bool retValue = false;

            destinationData = 0;

            // Keyed to the NVMe PowerOnHours identifier; the conversion and failure handling match
            // the SATA reader.
            if (sourceData.Identifier != (int)SmartPCIeAttributeIDs.PowerOnHours)
            {
                return retValue;
            }

            try
            {
                destinationData = Convert.ToInt32(sourceData.DecodeValue);
                retValue = true;
            }
            catch
            {
                destinationData = 0;
                retValue = false;
            }

            return retValue;
        }

        public static bool ParseAverageEraseCount(StorageControllerVendors sourceStorageControllerVendor, StorageBusInterfaceTypes sourceInterfaceType,
            List<SmartAttribute> sourceSmartAttributes, out int destinationAverageEraseCountValue)
        {
            return ParseAverageEraseCount(sourceStorageControllerVendor, sourceInterfaceType, sourceSmartAttributes,
                out int notUsed, out destinationAverageEraseCountValue);
        }

        /// <summary>
        /// Only SATA has an erase-count source here: Phison's EraseCount or RealTek's
        /// AverageEraseCount. Intel, other vendors, PCIe and every other interface return false
        /// with the value 0 and the index -1.
        /// </summary>
        public static bool ParseAverageEraseCount(StorageControllerVendors sourceStorageControllerVendor, StorageBusInterfaceTypes sourceInterfaceType,
            List<SmartAttribute> sourceSmartAttributes, out int destinationArrayIndex, out int destinationAverageEraseCountValue)
        {
            bool retValue = false;
            StorageBusInterfaceTypes currentInterfaceType = StorageBusInterfaceTypes.None;
            int SearchedIndex = -1;
            SmartLegacyAttributeIDs currentTargetSmartAttributeID = SmartLegacyAttributeIDs.EraseCount;

            destinationArrayIndex = -1;
            destinationAverageEraseCountValue = 0;

            //Check Insert Values
            if (sourceSmartAttributes.Count == 0)
            {
                return retValue;
            }

            currentInterfaceType = sourceInterfaceType;
            switch (currentInterfaceType)
            {
                case StorageBusInterfaceTypes.SATA:
                    switch (sourceStorageControllerVendor)
                    {
                        case StorageControllerVendors.Phison:
                            currentTargetSmartAttributeID = SmartLegacyAttributeIDs.EraseCount;
                            SearchedIndex = IndexOf(sourceSmartAttributes, currentTargetSmartAttributeID);
                            if (SearchedIndex >= 0)
                            {
                                retValue = ParseSataAverageEraseCount(currentTargetSmartAttributeID, sourceSmartAttributes[SearchedIndex], out destinationAverageEraseCountValue);
                            }
                            break;

                        case StorageControllerVendors.RealTek:
                            currentTargetSmartAttributeID = SmartLegacyAttributeIDs.AverageEraseCount;
                            SearchedIndex = IndexOf(sourceSmartAttributes, currentTargetSmartAttributeID);
                            if (SearchedIndex >= 0)
                            {
                                retValue = ParseSataAverageEraseCount(currentTargetSmartAttributeID, sourceSmartAttributes[SearchedIndex], out destinationAverageEraseCountValue);
                            }
                            break;

                        case StorageControllerVendors.Intel:
                            destinationAverageEraseCountValue = 0;
                            break;

                        default:
                            retValue = false;
                            break;
                    }
                    break;

                case StorageBusInterfaceTypes.PCIe:
                default:
                    // PCIe falls through to the same failure as any unlisted interface, because no
                    // NVMe erase-count attribute is searched.
                    retValue = false;
                    break;
            }

            //Return Write
            if (retValue && (SearchedIndex >= 0))
            {
                destinationArrayIndex = SearchedIndex;
            }

            return retValue;
        }

        /// <summary>
        /// Accepts an attribute whose own identifier is EraseCount or AverageEraseCount and rounds
        /// its DecodeValue with Convert.ToInt32, ties to even. There is no catch here, so NaN or a
        /// value outside Int32 range throws to the caller instead of returning false.
        /// </summary>
        public static bool ParseSataAverageEraseCount(SmartLegacyAttributeIDs sourceAttributeID, SmartAttribute sourceData, out int destinationData)
        {
            bool retValue = false;
            SmartLegacyAttributeIDs currentTargetSmartAttributeID = SmartLegacyAttributeIDs.Invalid;

            destinationData = 0;

            currentTargetSmartAttributeID = (SmartLegacyAttributeIDs)sourceData.Identifier;

            if (currentTargetSmartAttributeID == SmartLegacyAttributeIDs.EraseCount ||
                currentTargetSmartAttributeID == SmartLegacyAttributeIDs.AverageEraseCount)
            {
                destinationData = Convert.ToInt32(sourceData.DecodeValue);
                retValue = true;
            }

            return retValue;
        }

        /// <summary>
        /// The enum overloads cast the ID to the byte kept in SmartAttribute.Identifier and share
        /// the byte search below, so legacy and NVMe IDs are matched the same way.
        /// </summary>
        public static int IndexOf(List<SmartAttribute> sourceSmartAttributes, SmartLegacyAttributeIDs targetIdentifier)
        {
            byte encodeValue = 0;

            encodeValue = (byte)targetIdentifier;
            return IndexOf(sourceSmartAttributes, encodeValue);
        }

        public static int IndexOf(List<SmartAttribute> sourceSmartAttributes, SmartPCIeAttributeIDs targetIdentifier)
        {
            byte encodeValue = 0;

            encodeValue = (byte)targetIdentifier;
            return IndexOf(sourceSmartAttributes, encodeValue);
        }

        /// <summary>
        /// Linear scan that returns the position of the first attribute with the given identifier,
        /// so when there are duplicates the earliest wins. Returns -1 for an empty list or when
        /// nothing matches.
        /// </summary>
        public static int IndexOf(List<SmartAttribute> sourceSmartAttributes, byte targetIdentifier)
        {
            int RetIndex = -1;
            byte currentTargetIdentifier = 0;

            if (sourceSmartAttributes.Count == 0)
            {
                return RetIndex;
            }

            currentTargetIdentifier = targetIdentifier;
            for (int i = 0; i < sourceSmartAttributes.Count; i++)
            {
                if (sourceSmartAttributes[i].Identifier == currentTargetIdentifier)
                {
                    RetIndex = i;
                    break;
                }
            }

            return RetIndex;
        }



        /*
        Private Function
        */
        private static float Kelvin2Celsius(float sourceValue)
        {
            float RetValue = 0.0f;

            // Negative inputs return 0 instead of being converted; 0 itself still converts to
            // -273.15.
            if (sourceValue < 0)
            {
                return RetValue;
            }

            RetValue = sourceValue - 273.15f;

            return RetValue;
        }

        /// <summary>
        /// LifeLeft reader: the decoded value is taken as the remaining percentage, before the
        /// callers' clamp.
        /// </summary>
        private static bool ParseSataEndurance(SmartAttribute sourceData, out float destinationData)
        {
            bool retValue = false;

            destinationData = 0.0f;

            if (sourceData.Identifier != (byte)SmartLegacyAttributeIDs.LifeLeft)
            {
                return retValue;
            }

            destinationData = sourceData.DecodeValue;
            retValue = true;

            return retValue;
        }

        /// <summary>
        /// MediaWearoutIndicator reader; like LifeLeft, it passes the decoded value through and
        /// relies on the callers' clamp.
        /// </summary>
        private static bool ParseSataMediaWearoutIndicator(SmartAttribute sourceData, out float destinationData)
        {
            bool retValue = false;

            destinationData = 0.0f;

            if (sourceData.Identifier != (byte)SmartLegacyAttributeIDs.MediaWearoutIndicator)
            {
                return retValue;
            }

            destinationData = sourceData.DecodeValue;
            retValue = true;

            return retValue;
        }

        private static bool ParseSataHealth(SmartAttribute sourceData, out float destinationData)
        {
            bool retValue = false;

            destinationData = 0.0f;

            if (sourceData.Identifier != (byte)SmartLegacyAttributeIDs.Health)
            {
                return retValue;
            }

            // RealTek health is taken from the attribute's current value rather than from
            // DecodeValue, so whatever decoding SmartAttribute applies does not affect this
            // reading.
            destinationData = sourceData.OriginalValue.CurrentValue;
            retValue = true;

            return retValue;
        }
    }
}
