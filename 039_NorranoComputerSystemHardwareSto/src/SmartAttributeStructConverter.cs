/*
 * Converts a PCIe SMART structure (STANDARD_SMART) into a flat list of SmartAttribute records, one
 * per health field, each tagged with a byte identifier, a display name and a unit. ToPCIe is the
 * entry point: it empties the caller's list and then has ToPCIe1toF append entries for identifiers
 * 0x01 through 0x0F in ascending order. ToPCIe10to19 appends identifiers 0x10 through 0x19 without
 * clearing, so calling it after ToPCIe on the same list gives one list ordered 0x01 to 0x19.
 * Single-value fields are copied straight into DecodeValue, while counter fields stored as byte
 * arrays are reduced to one UInt64 from two 8-byte reads. A null list makes every method return
 * without doing anything.
 */
using Norrano.ComputerSystemHardware.Storage.Win32.PCIe;
using System;
using System.Collections.Generic;

namespace Norrano.ComputerSystemHardware.Storage
{
    /// <summary>
    /// Stateless helper holding only static methods, so calls share nothing except the list the
    /// caller passes in.
    /// </summary>
    internal static class SmartAttributeStructConverter
    {
        /// <summary>
        /// Refills the caller's list with the attributes 0x01 to 0x0F taken from the given
        /// structure. Afterwards the list holds exactly those fifteen entries in identifier order,
        /// or is left untouched if it was null.
        /// </summary>
        public static void ToPCIe
            (
            STANDARD_SMART sourceStandardSmartAttribute
            , ref System.Collections.Generic.List<SmartAttribute> destinationSmartAttributes
            )
        {
            // A null list is ignored rather than replaced, so the caller gets no list and no
            // exception in that case.
            if (destinationSmartAttributes == null)
            {
                return;
            }

            // Any earlier contents are discarded first, so repeated calls on the same list do not
            // stack duplicate attributes.
            if (destinationSmartAttributes.Count > 0)
            {
                destinationSmartAttributes.Clear();
            }

            //ATTRIBUTE1 to F
            ToPCIe1toF(sourceStandardSmartAttribute, ref destinationSmartAttributes);

            // Only the first fifteen identifiers are produced here; entries 0x10 to 0x19 come only
            // from a separate call to ToPCIe10to19.
            return;
        }

        /// <summary>
        /// Appends, without clearing, one SmartAttribute for each identifier 0x01 through 0x0F,
        /// always in that order. Every entry uses DataType Interpret and Flag 0, takes its Name
        /// from CommonSmartNamePCIeConverter.ToName for the same enum value, and differs only in
        /// the source field and the unit.
        /// </summary>
        private static void ToPCIe1toF
            (
            STANDARD_SMART sourceStandardSmartAttribute
            , ref System.Collections.Generic.List<SmartAttribute> destinationSmartAttributes
            )
        {
            // Working variables reused by every block below; each block overwrites both the enum
            // and byte identifier before building its entry.
            SmartPCIeAttributeIDs attributeIDEnumType = SmartPCIeAttributeIDs.Invalid;
            // The starting value is overwritten by the first cast below before it is ever read.
            byte attributeIDByteType = 0x01;
            // Holds the combined counter for the array-backed fields 0x06 to 0x0F; the first five
            // entries do not use it.
            UInt64 uint64Value = 0;

            // Repeats the caller's null check so this method also does nothing if it is reached
            // with a null list.
            if (destinationSmartAttributes == null)
            {
                return;
            }

            //Attribute ID:0x01 Critical Warning
            attributeIDEnumType = SmartPCIeAttributeIDs.CriticalWarning;
            // The Identifier stored on the record is the enum's numeric value narrowed to a byte,
            // so the enum values used here must fit in 0 to 255.
            attributeIDByteType = (byte)attributeIDEnumType;
            // Critical Warning is copied as the raw field value, with no unit attached.
            destinationSmartAttributes.Add(

            new SmartAttribute
            {
                DataType = SmartAttributeDataTypes.Interpret,
                Name = CommonSmartNamePCIeConverter.ToName(attributeIDEnumType),
                Identifier = attributeIDByteType,
                Flag = 0,
                DecodeValue = sourceStandardSmartAttribute.CriticalWarning,
                Unit = SmartAttributeUnitTypes.None
            }
            );

            //Attrbute ID:0x02 Composite Temperature
            attributeIDEnumType = SmartPCIeAttributeIDs.CompositeTemperature;
            // Same pattern as above: the enum value gives both the name lookup and the byte
            // identifier.
            attributeIDByteType = (byte)attributeIDEnumType;


            // Composite Temperature is tagged with the Kelvin unit and passed through unchanged,
            // so any conversion for display is left to whoever reads the unit.
            destinationSmartAttributes.Add(
                new SmartAttribute
                {
                    DataType = SmartAttributeDataTypes.Interpret,
                    Name = CommonSmartNamePCIeConverter.ToName(attributeIDEnumType),
                    Identifier = attributeIDByteType,
                    Flag = 0,
                    DecodeValue = sourceStandardSmartAttribute.CompositeTemperature,
                    Unit = SmartAttributeUnitTypes.TemperatureInKelvin
                }
            );

            //Attrbute ID:0x03  Available Spare
            attributeIDEnumType = SmartPCIeAttributeIDs.AvailableSpare;
            attributeIDByteType = (byte)attributeIDEnumType;

            // Available Spare is copied as is and tagged as a percentage.
            destinationSmartAttributes.Add(
                new SmartAttribute
                {
                    DataType = SmartAttributeDataTypes.Interpret,
                    Name = CommonSmartNamePCIeConverter.ToName(attributeIDEnumType),
                    Identifier = attributeIDByteType,
                    Flag = 0,
                    DecodeValue = sourceStandardSmartAttribute.AvailSpare,
                    Unit = SmartAttributeUnitTypes.Percetage
                }
            );


            //Attribute ID:0x04 Available Spare Threshold
            attributeIDEnumType = SmartPCIeAttributeIDs.AvailableSpareThreshold;
            attributeIDByteType = (byte)attributeIDEnumType;
            // Available Spare Threshold shares the percentage unit with Available Spare, so the
            // two values can be compared directly by consumers.
            destinationSmartAttributes.Add(
                new SmartAttribute
                {
                    DataType = SmartAttributeDataTypes.Interpret,
                    Name = CommonSmartNamePCIeConverter.ToName(attributeIDEnumType),
                    Identifier = attributeIDByteType,
                    Flag = 0,
                    DecodeValue = sourceStandardSmartAttribute.AvailSpareThreshold,
                    Unit = SmartAttributeUnitTypes.Percetage
                }
            );

            //Attribute ID:0x05 Percentage Used
            attributeIDEnumType = SmartPCIeAttributeIDs.PercentageUsed;
            attributeIDByteType = (byte)attributeIDEnumType;

            // Percentage Used is copied unchanged with the percentage unit.
            destinationSmartAttributes.Add(
                new SmartAttribute
                {
                    DataType = SmartAttributeDataTypes.Interpret,
                    Name = CommonSmartNamePCIeConverter.ToName(attributeIDEnumType),
                    Identifier = attributeIDByteType,
                    Flag = 0,
                    DecodeValue = sourceStandardSmartAttribute.PercentageUsed,
                    Unit = SmartAttributeUnitTypes.Percetage
                }
            );

            //Attribute ID:0x06 Data Units Read
            attributeIDEnumType = SmartPCIeAttributeIDs.DataUnitsRead;
            attributeIDByteType = (byte)attributeIDEnumType;
            // DataUnitRead is read as two unsigned 64-bit values in machine byte order, at byte
            // offsets 8 and 0, and the two are added. The array must hold at least 16 bytes,
            // otherwise BitConverter throws; a null array throws as well. For example, a low half
            // of 500 and an all-zero high half give 500.
            uint64Value = (BitConverter.ToUInt64(sourceStandardSmartAttribute.DataUnitRead, 8) + BitConverter.ToUInt64(sourceStandardSmartAttribute.DataUnitRead, 0));

            // Data Units Read is tagged with the Sectors1000 unit, so the stored number counts
            // units rather than bytes.
            destinationSmartAttributes.Add(
                new SmartAttribute
                {
                    DataType = SmartAttributeDataTypes.Interpret,
                    Name = CommonSmartNamePCIeConverter.ToName(attributeIDEnumType),
                    Identifier = attributeIDByteType,
                    Flag = 0,
                    DecodeValue = uint64Value,
                    Unit = SmartAttributeUnitTypes.Sectors1000
                }
            );

            //Attribute ID:0x07 Data Units Written
            attributeIDEnumType = SmartPCIeAttributeIDs.DataUnitsWritten;
            attributeIDByteType = (byte)attributeIDEnumType;
            // Same two-half reduction as for Data Units Read, applied to DataUnitWrite; the same
            // 16-byte minimum applies.
            uint64Value = (BitConverter.ToUInt64(sourceStandardSmartAttribute.DataUnitWrite, 8)
            + BitConverter.ToUInt64(sourceStandardSmartAttribute.DataUnitWrite, 0));

            // Written units share the Sectors1000 unit with read units, keeping the two counters
            // comparable.
            destinationSmartAttributes.Add(
                new SmartAttribute
                {
                    DataType = SmartAttributeDataTypes.Interpret,
                    Name = CommonSmartNamePCIeConverter.ToName(attributeIDEnumType),
                    Identifier = attributeIDByteType,
                    Flag = 0,
                    DecodeValue = uint64Value,
                    Unit = SmartAttributeUnitTypes.Sectors1000
                }
            );

            //Attribute ID:0x08 Host Read Commands
            attributeIDEnumType = SmartPCIeAttributeIDs.HostReadCommands;
            attributeIDByteType = (byte)attributeIDEnumType;
            // HostRdCmds goes through the same read at offsets 8 and 0 and addition; with both
            // halves zero the result is 0.
            uint64Value = (BitConverter.ToUInt64(sourceStandardSmartAttribute.HostRdCmds, 8) + BitConverter.ToUInt64(sourceStandardSmartAttribute.HostRdCmds, 0));

            // Host Read Commands is a plain count.
            destinationSmartAttributes.Add(
                new SmartAttribute
                {
                    DataType = SmartAttributeDataTypes.Interpret,
                    Name = CommonSmartNamePCIeConverter.ToName(attributeIDEnumType),
                    Identifier = attributeIDByteType,
                    Flag = 0,
                    DecodeValue = uint64Value,
                    Unit = SmartAttributeUnitTypes.Count
                }
            );


            //Attribute ID:0x09 Host Write Commands
            attributeIDEnumType = SmartPCIeAttributeIDs.HostWriteCommands;
            attributeIDByteType = (byte)attributeIDEnumType;
            // Same reduction for HostWTCmds; the array must be at least 16 bytes long.
            uint64Value = (BitConverter.ToUInt64(sourceStandardSmartAttribute.HostWTCmds, 8) + BitConverter.ToUInt64(sourceStandardSmartAttribute.HostWTCmds, 0));

            // Host Write Commands is a plain count, matching Host Read Commands.
            destinationSmartAttributes.Add(
                new SmartAttribute
                {
                    DataType = SmartAttributeDataTypes.Interpret,
                    Name = CommonSmartNamePCIeConverter.ToName(attributeIDEnumType),
                    Identifier = attributeIDByteType,
                    Flag = 0,
                    DecodeValue = uint64Value,
                    Unit = SmartAttributeUnitTypes.Count
                }
            );

            //Attribute ID:0x0A Controller Busy Time
            attributeIDEnumType = SmartPCIeAttributeIDs.ControllerBusyTime;
            attributeIDByteType = (byte)attributeIDEnumType;
            // CntlrBusyTime is combined from its two 8-byte halves like the other array counters.
            uint64Value = (BitConverter.ToUInt64(sourceStandardSmartAttribute.CntlrBusyTime, 8) + BitConverter.ToUInt64(sourceStandardSmartAttribute.CntlrBusyTime, 0));

            // Controller Busy Time is the only entry in this range tagged with the minutes unit.
            destinationSmartAttributes.Add(
                new SmartAttribute
                {
                    DataType = SmartAttributeDataTypes.Interpret,
                    Name = CommonSmartNamePCIeConverter.ToName(attributeIDEnumType),
                    Identifier = attributeIDByteType,
                    Flag = 0,
                    DecodeValue = uint64Value,
                    Unit = SmartAttributeUnitTypes.TimeInMinumtes
                }
            );

            //Attribute ID:0x0B Power Cycles
            attributeIDEnumType = SmartPCIeAttributeIDs.PowerCycles;
            attributeIDByteType = (byte)attributeIDEnumType;
            // PowerCycle uses the same offsets 8 and 0 as every array-backed field in this method.
            uint64Value = (BitConverter.ToUInt64(sourceStandardSmartAttribute.PowerCycle, 8) + BitConverter.ToUInt64(sourceStandardSmartAttribute.PowerCycle, 0));

            // Power Cycles is tagged as a count.
            destinationSmartAttributes.Add(
                new SmartAttribute
                {
                    DataType = SmartAttributeDataTypes.Interpret,
                    Name = CommonSmartNamePCIeConverter.ToName(attributeIDEnumType),
                    Identifier = attributeIDByteType,
                    Flag = 0,
                    DecodeValue = uint64Value,
                    Unit = SmartAttributeUnitTypes.Count
                }
            );

            //Attribute ID:0x0C Power On Hours
            attributeIDEnumType = SmartPCIeAttributeIDs.PowerOnHours;
            attributeIDByteType = (byte)attributeIDEnumType;
            // PowerOnHours is reduced the same way; the result is stored as a number without a
            // time conversion.
            uint64Value = (BitConverter.ToUInt64(sourceStandardSmartAttribute.PowerOnHours, 8) + BitConverter.ToUInt64(sourceStandardSmartAttribute.PowerOnHours, 0));

            // Power On Hours is tagged with the Count unit, not a time unit, so consumers should
            // not treat DecodeValue as a duration.
            destinationSmartAttributes.Add(
                new SmartAttribute
                {
                    DataType = SmartAttributeDataTypes.Interpret,
                    Name = CommonSmartNamePCIeConverter.ToName(attributeIDEnumType),
                    Identifier = attributeIDByteType,
                    Flag = 0,
                    DecodeValue = uint64Value,
                    Unit = SmartAttributeUnitTypes.Count
                }
            );

            //Attribute ID:0x0D Unsafe Shutdowns
            attributeIDEnumType = SmartPCIeAttributeIDs.UnsafeShutdowns;
            attributeIDByteType = (byte)attributeIDEnumType;
            // UnsafeShutdowns is combined from two 8-byte reads like the counters above.
            uint64Value = (BitConverter.ToUInt64(sourceStandardSmartAttribute.UnsafeShutdowns, 8) + BitConverter.ToUInt64(sourceStandardSmartAttribute.UnsafeShutdowns, 0));

            // Unsafe Shutdowns is a plain count.
            destinationSmartAttributes.Add(
                new SmartAttribute
                {
                    DataType = SmartAttributeDataTypes.Interpret,
                    Name = CommonSmartNamePCIeConverter.ToName(attributeIDEnumType),
                    Identifier = attributeIDByteType,
                    Flag = 0,
                    DecodeValue = uint64Value,
                    Unit = SmartAttributeUnitTypes.Count
                }
            );

            //Attribute ID:0x0E Media and Data Integrity Errors
            attributeIDEnumType = SmartPCIeAttributeIDs.MediaErrors;
            attributeIDByteType = (byte)attributeIDEnumType;
            // MediaErr is reduced from its two halves like the other counters.
            uint64Value = (BitConverter.ToUInt64(sourceStandardSmartAttribute.MediaErr, 8) + BitConverter.ToUInt64(sourceStandardSmartAttribute.MediaErr, 0));

            // Media and Data Integrity Errors is stored under the MediaErrors enum value, which
            // also decides the name and identifier.
            destinationSmartAttributes.Add(
                new SmartAttribute
                {
                    DataType = SmartAttributeDataTypes.Interpret,
                    Name = CommonSmartNamePCIeConverter.ToName(attributeIDEnumType),
                    Identifier = attributeIDByteType,
                    Flag = 0,
                    DecodeValue = uint64Value,
                    Unit = SmartAttributeUnitTypes.Count
                }
            );

            //Attribute ID:0x0F Number of Error Information Log Entries
            attributeIDEnumType = SmartPCIeAttributeIDs.ErrorLogNumber;
            attributeIDByteType = (byte)attributeIDEnumType;
            // NumOfErrInfoLogEntries is the last array-backed field and uses the same 16-byte read
            // and addition.
            uint64Value = (BitConverter.ToUInt64(sourceStandardSmartAttribute.NumOfErrInfoLogEntries, 8) + BitConverter.ToUInt64(sourceStandardSmartAttribute.NumOfErrInfoLogEntries, 0));

            // The error log entry count is tagged as a count and closes the 0x01 to 0x0F block.
            destinationSmartAttributes.Add(
                new SmartAttribute
                {
                    DataType = SmartAttributeDataTypes.Interpret,
                    Name = CommonSmartNamePCIeConverter.ToName(attributeIDEnumType),
                    Identifier = attributeIDByteType,
                    Flag = 0,
                    DecodeValue = uint64Value,
                    Unit = SmartAttributeUnitTypes.Count
                }
            );

            // The list now has fifteen more entries than on entry; ToPCIe guarantees it was empty
            // beforehand.
            return;
        }


        /// <summary>
        /// Appends the ten attributes 0x10 to 0x19 to whatever the list already holds, without
        /// clearing it. Calling it twice, or before ToPCIe, leaves duplicates or lets ToPCIe's
        /// clear remove these entries, so call it after ToPCIe when both ranges are wanted.
        /// </summary>
        public static void ToPCIe10to19
            (
            STANDARD_SMART sourceStandardSmartAttribute
            , ref System.Collections.Generic.List<SmartAttribute> destinationSmartAttributes
            )
        {
            // Same working pair as in ToPCIe1toF; every field here is a single value, so no
            // combined counter variable is needed.
            SmartPCIeAttributeIDs attributeIDEnumType = SmartPCIeAttributeIDs.Invalid;
            // Overwritten by the first cast below before being read.
            byte attributeIDByteType = 0x01;

            // A null list is ignored, matching the other two methods.
            if (destinationSmartAttributes == null)
            {
                return;
            }

            //Attribute ID:0x10 Warning Composite Temperature Time
            attributeIDEnumType = SmartPCIeAttributeIDs.WarningCompositeTemperatureTime;
            // The enum value again supplies both the byte identifier and the name lookup.
            attributeIDByteType = (byte)attributeIDEnumType;
            // Warning Composite Temperature Time is copied directly and tagged in minutes.
            destinationSmartAttributes.Add(
                new SmartAttribute
                {
                    DataType = SmartAttributeDataTypes.Interpret,
                    Name = CommonSmartNamePCIeConverter.ToName(attributeIDEnumType),
                    Identifier = attributeIDByteType,
                    Flag = 0,
                    DecodeValue = sourceStandardSmartAttribute.WarningCompositeTemperatureTimeMins,
                    Unit = SmartAttributeUnitTypes.TimeInMinumtes
                }
            );

            //Attribute ID:0x11 Critical Composite Temperature Time
            attributeIDEnumType = SmartPCIeAttributeIDs.CriticalCompositeTemperatureTime;
            attributeIDByteType = (byte)attributeIDEnumType;
            // Critical Composite Temperature Time uses the same minutes unit as the warning time
            // above.
            destinationSmartAttributes.Add(
                new SmartAttribute
                {
                    DataType = SmartAttributeDataTypes.Interpret,
                    Name = CommonSmartNamePCIeConverter.ToName(attributeIDEnumType),
                    Identifier = attributeIDByteType,
                    Flag = 0,
                    DecodeValue = sourceStandardSmartAttribute.CriticalCompositeTemperatureTimeMins,
                    Unit = SmartAttributeUnitTypes.TimeInMinumtes
                }
            );

            //Attribute ID:0x12 Temperature Sensor 1
            attributeIDEnumType = SmartPCIeAttributeIDs.TemperatureSensor1;
            attributeIDByteType = (byte)attributeIDEnumType;
            // Temperature sensors 1 to 8 each become one entry with the Kelvin unit, passed
            // through unchanged like Composite Temperature.
            destinationSmartAttributes.Add(
                new SmartAttribute
                {
                    DataType = SmartAttributeDataTypes.Interpret,
                    Name = CommonSmartNamePCIeConverter.ToName(attributeIDEnumType),
                    Identifier = attributeIDByteType,
                    Flag = 0,
                    DecodeValue = sourceStandardSmartAttribute.TemperatureSensor1,
                    Unit = SmartAttributeUnitTypes.TemperatureInKelvin
                }
            );

            //Attribute ID:0x13 Temperature Sensor 2
            attributeIDEnumType = SmartPCIeAttributeIDs.TemperatureSensor2;
            attributeIDByteType = (byte)attributeIDEnumType;
            // Sensor 2 follows the same pattern as sensor 1, with identifier 0x13.
            destinationSmartAttributes.Add(
                new SmartAttribute
                {
                    DataType = SmartAttributeDataTypes.Interpret,
                    Name = CommonSmartNamePCIeConverter.ToName(attributeIDEnumType),
                    Identifier = attributeIDByteType,
                    Flag = 0,
                    DecodeValue = sourceStandardSmartAttribute.TemperatureSensor2,
                    Unit = SmartAttributeUnitTypes.TemperatureInKelvin
                }
            );

            //Attribute ID:0x14 Temperature Sensor 3
            attributeIDEnumType = SmartPCIeAttributeIDs.TemperatureSensor3;
            attributeIDByteType = (byte)attributeIDEnumType;
            // Sensor 3, identifier 0x14, Kelvin unit.
            destinationSmartAttributes.Add(
                new SmartAttribute
                {
                    DataType = SmartAttributeDataTypes.Interpret,
                    Name = CommonSmartNamePCIeConverter.ToName(attributeIDEnumType),
                    Identifier = attributeIDByteType,
                    Flag = 0,
                    DecodeValue = sourceStandardSmartAttribute.TemperatureSensor3,
                    Unit = SmartAttributeUnitTypes.TemperatureInKelvin
                }
            );

            //Attribute ID:0x15 Temperature Sensor 4
            attributeIDEnumType = SmartPCIeAttributeIDs.TemperatureSensor4;
            attributeIDByteType = (byte)attributeIDEnumType;
            // Sensor 4, identifier 0x15, Kelvin unit.
            destinationSmartAttributes.Add(
                new SmartAttribute
                {
                    DataType = SmartAttributeDataTypes.Interpret,
                    Name = CommonSmartNamePCIeConverter.ToName(attributeIDEnumType),
                    Identifier = attributeIDByteType,
                    Flag = 0,
                    DecodeValue = sourceStandardSmartAttribute.TemperatureSensor4,
                    Unit = SmartAttributeUnitTypes.TemperatureInKelvin
                }
            );

            //Attribute ID:0x16 Temperature Sensor 5
            attributeIDEnumType = SmartPCIeAttributeIDs.TemperatureSensor5;
            attributeIDByteType = (byte)attributeIDEnumType;
            // Sensor 5, identifier 0x16, Kelvin unit.
            destinationSmartAttributes.Add(
                new SmartAttribute
                {
                    DataType = SmartAttributeDataTypes.Interpret,
                    Name = CommonSmartNamePCIeConverter.ToName(attributeIDEnumType),
                    Identifier = attributeIDByteType,
                    Flag = 0,
                    DecodeValue = sourceStandardSmartAttribute.TemperatureSensor5,
                    Unit = SmartAttributeUnitTypes.TemperatureInKelvin
                }
            );

            //Attribute ID:0x17 Temperature Sensor 6
            attributeIDEnumType = SmartPCIeAttributeIDs.TemperatureSensor6;
            attributeIDByteType = (byte)attributeIDEnumType;
            // Sensor 6, identifier 0x17, Kelvin unit.
            destinationSmartAttributes.Add(
                new SmartAttribute
                {
                    DataType = SmartAttributeDataTypes.Interpret,
                    Name = CommonSmartNamePCIeConverter.ToName(attributeIDEnumType),
                    Identifier = attributeIDByteType,
                    Flag = 0,
                    DecodeValue = sourceStandardSmartAttribute.TemperatureSensor6,
                    Unit = SmartAttributeUnitTypes.TemperatureInKelvin
                }
            );

            //Attribute ID:0x18 Temperature Sensor 7
            attributeIDEnumType = SmartPCIeAttributeIDs.TemperatureSensor7;
            attributeIDByteType = (byte)attributeIDEnumType;
            // Sensor 7, identifier 0x18, Kelvin unit.
            destinationSmartAttributes.Add(
                new SmartAttribute
                {
                    DataType = SmartAttributeDataTypes.Interpret,
                    Name = CommonSmartNamePCIeConverter.ToName(attributeIDEnumType),
                    Identifier = attributeIDByteType,
                    Flag = 0,
                    DecodeValue = sourceStandardSmartAttribute.TemperatureSensor7,
                    Unit = SmartAttributeUnitTypes.TemperatureInKelvin
                }
            );

            //Attribute ID:0x19 Temperature Sensor 8
            attributeIDEnumType = SmartPCIeAttributeIDs.TemperatureSensor8;
            attributeIDByteType = (byte)attributeIDEnumType;
            // Sensor 8 is the last entry, so after this call the list ends with identifier 0x19.
            destinationSmartAttributes.Add(
                new SmartAttribute
                {
                    DataType = SmartAttributeDataTypes.Interpret,
                    Name = CommonSmartNamePCIeConverter.ToName(attributeIDEnumType),
                    Identifier = attributeIDByteType,
                    Flag = 0,
                    DecodeValue = sourceStandardSmartAttribute.TemperatureSensor8,
                    Unit = SmartAttributeUnitTypes.TemperatureInKelvin
                }
            );
        }

    }
}
