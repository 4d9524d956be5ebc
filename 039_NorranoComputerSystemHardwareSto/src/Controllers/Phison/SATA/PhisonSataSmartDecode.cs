/*
 * Turns the raw SMART attribute records read from a Phison SATA controller into decoded
 * SmartAttribute entries. The first To overload checks the controller model, builds one
 * PhisonSataSmartName for it and passes each DriveAttributeValue to the second To. The second To
 * looks up that attribute's name table and dispatches to a per-attribute builder. Each builder
 * adds one SmartAttribute per name it uses, calling a matching raw-value overload that picks a
 * byte layout from the controller model. Every method with a ref list clears that list before
 * writing, and most raw overloads return zero for an array whose length is not
 * SmartDefinition.ATTRIBUTE_RAW_SIZE.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Norrano.ComputerSystemHardware.Storage.Win32.SATA;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.Phison.SATA
{
    /// <summary>
    /// Holds no state of its own: every member is static. The only object carried from call to call
    /// is the PhisonSataSmartName built by the first To, whose Model property decides the byte
    /// layout in every builder below.
    /// </summary>
    internal static class PhisonSataSmartDecode
    {
        /// <summary>
        /// Decodes a whole attribute list for one controller model into destinationData. The method
        /// only clears and adds to destinationData and never assigns it, so the caller's own list
        /// object receives the results. A null destinationData makes the call return without doing
        /// anything.
        /// </summary>
        public static void To(
            PhisonControllerChipModels sourceModel
            , List<DriveAttributeValue> sourceData
            , ref List<SmartAttribute> destinationData)
        {
            PhisonSataSmartName smartNameParser = null;

            if (destinationData == null)
            {
                return;
            }

            // Clearing comes before the model and count checks, so a caller that passes a filled
            // list with an Unknown model or no attributes gets back an empty list rather than
            // stale entries from an earlier call.
            if (destinationData.Count > 0)
            {
                destinationData.Clear();
            }

            // An Unknown model stops decoding here, before any name parser is built, and
            // destinationData is left empty.
            if (sourceModel == PhisonControllerChipModels.Unknown)
            {
                return;
            }

            // sourceData is read here without a null check, so the caller must always pass a list;
            // an empty list simply yields an empty result.
            if (sourceData.Count == 0)
            {
                return;
            }

            // Built once, after all early exits have passed, and shared by every attribute in the
            // loop, so the model-specific name lookup is set up a single time per call.
            smartNameParser = new PhisonSataSmartName(sourceModel);
            foreach (DriveAttributeValue dt in sourceData)
            {
                // A fresh list per attribute is needed because the second To and every builder
                // clear their destination first; passing destinationData straight in would erase
                // the entries gathered so far. With three attributes that each give one entry,
                // destinationData ends with three entries in source order.
                var decodeData = new List<SmartAttribute>();
                To(smartNameParser, dt, ref decodeData);
                // Records that are skipped (zero identifier, identifier not in the enum, or no
                // matching case) leave decodeData empty and add nothing, so the output can be
                // shorter than the input.
                if (decodeData.Count != 0)
                {
                    foreach (SmartAttribute ele in decodeData)
                    {
                        destinationData.Add(ele);
                    }
                }
            }
        }

        /// <summary>
        /// Decodes a single attribute record. It validates the identifier, fetches the display
        /// names for that identifier from smartNameParser and hands the record to the builder for
        /// that identifier together with smartNameParser.Model. The number of entries produced
        /// depends on how many names the table holds.
        /// </summary>
        public static void To(
            PhisonSataSmartName smartNameParser
            , DriveAttributeValue sourceData
            , ref List<SmartAttribute> destinationData)
        {
            SmartLegacyAttributeIDs attributeID = SmartLegacyAttributeIDs.Invalid;
            List<string> attributeNameTable = null;

            if (destinationData == null)
            {
                return;
            }

            if (destinationData.Count > 0)
            {
                destinationData.Clear();
            }

            // A zero identifier is rejected before the cast, so it never reaches the name lookup
            // and destinationData stays empty.
            if (sourceData.Identifier == 0)
            {
                return;
            }

            attributeID = (SmartLegacyAttributeIDs)sourceData.Identifier;
            // The cast accepts any byte value; Enum.IsDefined then drops identifiers that have no
            // member in SmartLegacyAttributeIDs, so those records produce no entries.
            if (!Enum.IsDefined(typeof(SmartLegacyAttributeIDs), attributeID))
            {
                return;
            }

            attributeNameTable = new List<string>();
            // Get takes the list by ref, so it can hand back a different list; the result is
            // checked for null before any builder indexes into it.
            smartNameParser.Get(attributeID, ref attributeNameTable);
            if (attributeNameTable == null)
            {
                return;
            }

            // A defined identifier without a case here falls through the switch and leaves the
            // list empty. Every builder receives the parser's Model rather than the parser itself,
            // so the builders never look names up again.
            switch (attributeID)
            {
                case SmartLegacyAttributeIDs.RawReadErrorRate:
                    ToRawReadErrorRate(smartNameParser.Model, attributeNameTable, sourceData, ref destinationData);
                    break;
                case SmartLegacyAttributeIDs.PowerOnHours:
                    ToPowerOnHours(smartNameParser.Model, attributeNameTable, sourceData, ref destinationData);
                    break;
                case SmartLegacyAttributeIDs.PowerCycleCount:
                    ToPowerCycleCount(smartNameParser.Model, attributeNameTable, sourceData, ref destinationData);
                    break;
                case SmartLegacyAttributeIDs.PhysicalErrorCount:
                    ToPhysicalErrorCount(smartNameParser.Model, attributeNameTable, sourceData, ref destinationData);
                    break;
                case SmartLegacyAttributeIDs.BadBlockCount:
                    ToBadBlockCount(smartNameParser.Model, attributeNameTable, sourceData, ref destinationData);
                    break;
                case SmartLegacyAttributeIDs.EraseCount:
                    ToEraseCount(smartNameParser.Model, attributeNameTable, sourceData, ref destinationData);
                    break;
                case SmartLegacyAttributeIDs.UnexpectedPowerLossCount:
                    ToUnexpectedPowerLossCount(smartNameParser.Model, attributeNameTable, sourceData, ref destinationData);
                    break;
                case SmartLegacyAttributeIDs.HDATemperature:
                    ToHDATemperature(smartNameParser.Model, attributeNameTable, sourceData, ref destinationData);
                    break;
                case SmartLegacyAttributeIDs.ReallocationCount:
                    ToReallocationCount(smartNameParser.Model, attributeNameTable, sourceData, ref destinationData);
                    break;
                case SmartLegacyAttributeIDs.CRCErrorCount:
                    ToCRCErrorCount(smartNameParser.Model, attributeNameTable, sourceData, ref destinationData);
                    break;
                case SmartLegacyAttributeIDs.LifeLeft:
                    ToLifeLeft(smartNameParser.Model, attributeNameTable, sourceData, ref destinationData);
                    break;
                case SmartLegacyAttributeIDs.LifetimeWriteFromHost:
                    ToLifetimeWriteFromHost(smartNameParser.Model, attributeNameTable, sourceData, ref destinationData);
                    break;
            }
        }

        /// <summary>
        /// Builds one entry from the first name in the table. The decoded raw count becomes
        /// DecodeValue with the Percetage unit, and the normalized current and worst values plus
        /// the raw bytes packed by StorageBitConverter.ToUInt64 go into OriginalValue, so consumers
        /// see both the interpreted and the drive-reported numbers.
        /// </summary>
        public static void ToRawReadErrorRate(
            PhisonControllerChipModels sourceModel
            , List<string> sourceSmartNameTable
            , DriveAttributeValue sourceData
            , ref List<SmartAttribute> destinationValue)
        {
            long decodeValue = 0;
            SmartAttribute decodeData = null;

            if (destinationValue == null)
            {
                return;
            }

            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            // Only the first name is used, so a table with extra names still yields exactly one
            // entry; an empty table yields none.
            if (sourceSmartNameTable.Count == 0)
            {
                return;
            }

            ToRawReadErrorRate(sourceModel, sourceData.RawValue, out decodeValue);

            decodeData = new SmartAttribute();
            decodeData.DataType = SmartAttributeDataTypes.Interpret;
            decodeData.Identifier = (byte)SmartLegacyAttributeIDs.RawReadErrorRate;
            decodeData.Name = sourceSmartNameTable[0];
            decodeData.Flag = sourceData.StatusFlags;
            // Convert.ToSingle turns the long into a float, whose 24-bit significand holds
            // integers exactly only up to 16,777,216; for example 16,777,217 comes out as
            // 16,777,216.
            decodeData.DecodeValue = Convert.ToSingle(decodeValue);
            decodeData.Unit = SmartAttributeUnitTypes.Percetage;
            decodeData.OriginalValue.CurrentValue = sourceData.AttrValue;
            decodeData.OriginalValue.WorstValue = sourceData.WorstValue;
            decodeData.OriginalValue.RawData = StorageBitConverter.ToUInt64(sourceData.RawValue);

            destinationValue.Add(decodeData);
        }

        /// <summary>
        /// Decodes the raw bytes according to the controller model. The out value starts at zero
        /// and stays zero for a wrong-length array or for a model no branch handles.
        /// </summary>
        public static void ToRawReadErrorRate(
            PhisonControllerChipModels sourceChipModel
            , byte[] sourceRawValue
            , out long destinationValue)
        {
            destinationValue = default(long);

            // A raw array of any other length leaves the result at zero, and the calling builder
            // still adds an entry, with DecodeValue 0.
            if (sourceRawValue.Count() != SmartDefinition.ATTRIBUTE_RAW_SIZE)
            {
                return;
            }

            switch (sourceChipModel)
            {
                // PS3110 uses only the two low bytes, little-endian: bytes 0x34 and 0x12 at
                // offsets 0 and 1 give 0x1234 = 4660.
                case PhisonControllerChipModels.PS3110:
                    destinationValue = (sourceRawValue[1] << 8) | sourceRawValue[0];
                    break;
                case PhisonControllerChipModels.PS3107:
                case PhisonControllerChipModels.PS3108:
                case PhisonControllerChipModels.PS3111:
                    destinationValue = (sourceRawValue[4] | (sourceRawValue[3] << 24)
                        | (sourceRawValue[2] << 16) | (sourceRawValue[1] << 8) | sourceRawValue[0]);
                    break;
                case PhisonControllerChipModels.PS3112:
                    // PS3112 passes the whole array to DiskDriveConverter.LeftShift6.
                    destinationValue = DiskDriveConverter.LeftShift6(sourceRawValue);
                    break;
                default:
                    // Models without a case are decoded like PS3112 only when
                    // PhisonSataConverter.IsContain matches them against PS3112; any other model
                    // keeps the zero set at the top.
                    if (PhisonSataConverter.IsContain(sourceChipModel, PhisonControllerChipModels.PS3112))
                    {
                        destinationValue = DiskDriveConverter.LeftShift6(sourceRawValue);
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds one entry from the first name in the table, with the decoded value in the
        /// TimeInHours unit. Like the other single-value builders it copies the normalized current
        /// and worst values and the packed raw bytes into OriginalValue.
        /// </summary>
        public static void ToPowerOnHours(
            PhisonControllerChipModels sourceChipModel
            , List<string> sourceSmartNameTable
            , DriveAttributeValue sourceData
            , ref List<SmartAttribute> destinationValue)
        {
            long decodeValue = 0;
            SmartAttribute decodeData = null;

            if (destinationValue == null)
            {
                return;
            }

            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            if (sourceSmartNameTable.Count == 0)
            {
                return;
            }

            ToPowerOnHours(sourceChipModel, sourceData.RawValue, out decodeValue);

            decodeData = new SmartAttribute();
            decodeData.DataType = SmartAttributeDataTypes.Interpret;
            decodeData.Identifier = (byte)SmartLegacyAttributeIDs.PowerOnHours;
            decodeData.Name = sourceSmartNameTable[0];
            decodeData.Flag = sourceData.StatusFlags;
            decodeData.DecodeValue = Convert.ToSingle(decodeValue);
            decodeData.Unit = SmartAttributeUnitTypes.TimeInHours;
            decodeData.OriginalValue.CurrentValue = sourceData.AttrValue;
            decodeData.OriginalValue.WorstValue = sourceData.WorstValue;
            decodeData.OriginalValue.RawData = StorageBitConverter.ToUInt64(sourceData.RawValue);

            destinationValue.Add(decodeData);
        }

        /// <summary>
        /// Every model gets a value here when the length is right: PS3111, and any model IsContain
        /// does not match against PS3112, goes through LeftShift5, while PS3112 and models
        /// IsContain matches to it go through LeftShift6.
        /// </summary>
        public static void ToPowerOnHours(
            PhisonControllerChipModels sourceChipModel
            , byte[] sourceRawValue
            , out long destinationValue)
        {
            destinationValue = default(long);

            if (sourceRawValue.Count() != SmartDefinition.ATTRIBUTE_RAW_SIZE)
            {
                return;
            }

            switch (sourceChipModel)
            {
                case PhisonControllerChipModels.PS3111:
                    destinationValue = DiskDriveConverter.LeftShift5(sourceRawValue);
                    break;
                case PhisonControllerChipModels.PS3112:
                    destinationValue = DiskDriveConverter.LeftShift6(sourceRawValue);
                    break;
                // The IsContain check must come before the LeftShift5 line below, because the
                // break inside it is what keeps matching models from being overwritten by the
                // fallback.
                default:
                    if (PhisonSataConverter.IsContain(sourceChipModel, PhisonControllerChipModels.PS3112))
                    {
                        destinationValue = DiskDriveConverter.LeftShift6(sourceRawValue);
                        break;
                    }

                    destinationValue = DiskDriveConverter.LeftShift5(sourceRawValue);
                    break;
            }
        }

        /// <summary>
        /// Builds one entry from the first name in the table, using the Count unit, and copies the
        /// normalized current and worst values and the packed raw bytes into OriginalValue.
        /// </summary>
        public static void ToPowerCycleCount(
            PhisonControllerChipModels sourceChipModel
            , List<string> sourceSmartNameTable
            , DriveAttributeValue sourceData
            , ref List<SmartAttribute> destinationValue)
        {
            long decodeValue = 0;
            SmartAttribute decodeData = null;

            if (destinationValue == null)
            {
                return;
            }

            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            if (sourceSmartNameTable.Count == 0)
            {
                return;
            }

            ToPowerCycleCount(sourceChipModel, sourceData.RawValue, out decodeValue);

            decodeData = new SmartAttribute();
            decodeData.DataType = SmartAttributeDataTypes.Interpret;
            decodeData.Identifier = (byte)SmartLegacyAttributeIDs.PowerCycleCount;
            decodeData.Name = sourceSmartNameTable[0];
            decodeData.Flag = sourceData.StatusFlags;
            decodeData.DecodeValue = Convert.ToSingle(decodeValue);
            decodeData.Unit = SmartAttributeUnitTypes.Count;
            decodeData.OriginalValue.CurrentValue = sourceData.AttrValue;
            decodeData.OriginalValue.WorstValue = sourceData.WorstValue;
            decodeData.OriginalValue.RawData = StorageBitConverter.ToUInt64(sourceData.RawValue);

            destinationValue.Add(decodeData);
        }

        /// <summary>
        /// Chooses a layout per model: PS3107 uses LeftShift4, PS3112 and its IsContain matches use
        /// LeftShift6, and every other model reads four little-endian bytes. Only a wrong-length
        /// array leaves zero.
        /// </summary>
        public static void ToPowerCycleCount(
            PhisonControllerChipModels sourceChipModel
            , byte[] sourceRawValue
            , out long destinationValue)
        {
            destinationValue = default(long);

            if (sourceRawValue.Count() != SmartDefinition.ATTRIBUTE_RAW_SIZE)
            {
                return;
            }

            switch (sourceChipModel)
            {
                case PhisonControllerChipModels.PS3107:
                    destinationValue = DiskDriveConverter.LeftShift4(sourceRawValue);
                    break;
                case PhisonControllerChipModels.PS3112:
                    destinationValue = DiskDriveConverter.LeftShift6(sourceRawValue);
                    break;
                default:
                    // As in the power-on hours decoder, the break inside this branch keeps the
                    // four-byte fallback below from overwriting the LeftShift6 result.
                    if (PhisonSataConverter.IsContain(sourceChipModel, PhisonControllerChipModels.PS3112))
                    {
                        destinationValue = DiskDriveConverter.LeftShift6(sourceRawValue);
                        break;
                    }

                    // Bytes 0 to 3 are combined little-endian: 0x2C, 0x01, 0x00, 0x00 gives 0x012C
                    // = 300.
                    destinationValue = ((sourceRawValue[3] << 24) | (sourceRawValue[2] << 16)
                        | (sourceRawValue[1] << 8) | sourceRawValue[0]);
                    break;
            }
        }

        /// <summary>
        /// Builds one entry from the first name in the table, using the Count unit, with the
        /// normalized values and packed raw bytes kept in OriginalValue.
        /// </summary>
        public static void ToPhysicalErrorCount(
            PhisonControllerChipModels sourceModel
            , List<string> sourceSmartNameTable
            , DriveAttributeValue sourceData
            , ref List<SmartAttribute> destinationValue)
        {
            long decodeValue = 0;
            SmartAttribute decodeData = null;

            if (destinationValue == null)
            {
                return;
            }

            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            if (sourceSmartNameTable.Count == 0)
            {
                return;
            }

            ToPhysicalErrorCount(sourceModel, sourceData.RawValue, out decodeValue);

            decodeData = new SmartAttribute();
            decodeData.DataType = SmartAttributeDataTypes.Interpret;
            decodeData.Identifier = (byte)SmartLegacyAttributeIDs.PhysicalErrorCount;
            decodeData.Name = sourceSmartNameTable[0];
            decodeData.Flag = sourceData.StatusFlags;
            decodeData.DecodeValue = Convert.ToSingle(decodeValue);
            decodeData.Unit = SmartAttributeUnitTypes.Count;
            decodeData.OriginalValue.CurrentValue = sourceData.AttrValue;
            decodeData.OriginalValue.WorstValue = sourceData.WorstValue;
            decodeData.OriginalValue.RawData = StorageBitConverter.ToUInt64(sourceData.RawValue);

            destinationValue.Add(decodeData);
        }

        /// <summary>
        /// No switch here: PS3112, and any model IsContain matches against PS3112, use LeftShift6,
        /// and every other model, PS3107 through PS3111 included, takes the byte expression at the
        /// end.
        /// </summary>
        public static void ToPhysicalErrorCount(
            PhisonControllerChipModels sourceChipModel
            , byte[] sourceRawValue
            , out long destinationValue)
        {
            destinationValue = default(long);

            if (sourceRawValue.Count() != SmartDefinition.ATTRIBUTE_RAW_SIZE)
            {
                return;
            }

            // The exact PS3112 comparison and the IsContain check lead to the same result; both
            // return early so the byte expression below never runs for them.
            if (sourceChipModel == PhisonControllerChipModels.PS3112)
            {
                destinationValue = DiskDriveConverter.LeftShift6(sourceRawValue);
                return;
            }

            if (PhisonSataConverter.IsContain(sourceChipModel, PhisonControllerChipModels.PS3112))
            {
                destinationValue = DiskDriveConverter.LeftShift6(sourceRawValue);
                return;
            }

            destinationValue = (sourceRawValue[4] | (sourceRawValue[3] << 24)
                | (sourceRawValue[2] << 16) | (sourceRawValue[1] << 8) | sourceRawValue[0]);
        }

        /// <summary>
        /// Builds up to two entries from one record. The first name gets the value from the early
        /// field of the raw bytes and the second name, when the table has one, the value from the
        /// later field. Only the first entry sets a unit (Count), and neither stores OriginalValue.
        /// </summary>
        public static void ToBadBlockCount(
            PhisonControllerChipModels sourceChipModel
            , List<string> sourceSmartNameTable
            , DriveAttributeValue sourceData
            , ref List<SmartAttribute> destinationValue)
        {
            long decodeValue = 0;
            SmartAttribute decodeData = null;

            decodeData = null;
            if (destinationValue == null)
            {
                return;
            }

            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            if (sourceSmartNameTable.Count == 0)
            {
                return;
            }

            // Passing true selects the early field; the raw overload holds the offsets for each
            // model.
            ToBadBlockCount(sourceChipModel, sourceData.RawValue, true, out decodeValue);
            decodeData = new SmartAttribute();
            decodeData.DataType = SmartAttributeDataTypes.Interpret;
            decodeData.Identifier = (byte)SmartLegacyAttributeIDs.BadBlockCount;
            decodeData.Name = sourceSmartNameTable[0];
            decodeData.Flag = sourceData.StatusFlags;
            decodeData.DecodeValue = Convert.ToSingle(decodeValue);
            decodeData.Unit = SmartAttributeUnitTypes.Count;
            destinationValue.Add(decodeData);

            // The second entry exists only if the name table supplies a second name, so the entry
            // count follows the parser's table, not the raw data.
            if (sourceSmartNameTable.Count > 1)
            {
                ToBadBlockCount(sourceChipModel, sourceData.RawValue, false, out decodeValue);
                SmartAttribute decodeData2 = new SmartAttribute();
                decodeData2.DataType = SmartAttributeDataTypes.Interpret;
                decodeData2.Identifier = (byte)SmartLegacyAttributeIDs.BadBlockCount;
                decodeData2.Name = sourceSmartNameTable[1];
                decodeData2.Flag = sourceData.StatusFlags;
                decodeData2.DecodeValue = Convert.ToSingle(decodeValue);
                destinationValue.Add(decodeData2);
            }
        }

        /// <summary>
        /// bEarly chooses between two fields of the same raw array. For PS3112 and models IsContain
        /// matches against it, LeftShift2 reads the array, with an extra argument of 4 for the
        /// later field; other models read two-byte little-endian fields at offsets 0 and 4.
        /// </summary>
        public static void ToBadBlockCount(
            PhisonControllerChipModels sourceChipModel
            , byte[] sourceRawValue, bool bEarly
            , out long destinationValue)
        {
            destinationValue = default(long);

            if (sourceRawValue.Count() != SmartDefinition.ATTRIBUTE_RAW_SIZE)
            {
                return;
            }

            if (sourceChipModel == PhisonControllerChipModels.PS3112)
            {
                if (bEarly)
                {
                    destinationValue = DiskDriveConverter.LeftShift2(sourceRawValue);
                }
                else
                {
                    destinationValue = DiskDriveConverter.LeftShift2(sourceRawValue, 4);
                }

                return;
            }

            if (PhisonSataConverter.IsContain(sourceChipModel, PhisonControllerChipModels.PS3112))
            {
                if (bEarly)
                {
                    destinationValue = DiskDriveConverter.LeftShift2(sourceRawValue);
                }
                else
                {
                    destinationValue = DiskDriveConverter.LeftShift2(sourceRawValue, 4);
                }

                return;
            }

            // Example: raw bytes 0x05, 0x00, 0x00, 0x00, 0x0A, 0x00 give 5 when bEarly is true and
            // 10 when it is false.
            if (bEarly)
            {
                destinationValue = (sourceRawValue[1] << 8) | sourceRawValue[0];
            }
            else
            {
                destinationValue = (sourceRawValue[5] << 8) | sourceRawValue[4];
            }
        }

        /// <summary>
        /// Builds up to two entries from one record: the first name gets the average erase count
        /// and the second name, when present, the maximum. Neither entry carries OriginalValue.
        /// </summary>
        public static void ToEraseCount(
            PhisonControllerChipModels sourceChipModel
            , List<string> sourceSmartNameTable
            , DriveAttributeValue sourceData
            , ref List<SmartAttribute> destinationValue)
        {
            long decodeValue = 0;
            SmartAttribute decodeData = null;
            SmartAttribute decodeData2 = null;

            if (destinationValue == null)
            {
                return;
            }

            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            if (sourceSmartNameTable.Count == 0)
            {
                return;
            }

            // The average is decoded first because it belongs to the first name; the maximum is
            // decoded only if a second name exists.
            ToEraseCount(sourceChipModel, sourceData.RawValue
                , SmartAttributeValueRangeTypes.Average, out decodeValue);
            decodeData = new SmartAttribute();
            decodeData.DataType = SmartAttributeDataTypes.Interpret;
            decodeData.Identifier = (byte)SmartLegacyAttributeIDs.EraseCount;
            decodeData.Name = sourceSmartNameTable[0];
            decodeData.Flag = sourceData.StatusFlags;
            decodeData.DecodeValue = Convert.ToSingle(decodeValue);
            decodeData.Unit = SmartAttributeUnitTypes.Count;
            destinationValue.Add(decodeData);

            if (sourceSmartNameTable.Count > 1)
            {
                ToEraseCount(sourceChipModel, sourceData.RawValue,
                    SmartAttributeValueRangeTypes.Maximum,
                    out decodeValue);

                decodeData2 = new SmartAttribute();
                decodeData2.Identifier = (byte)SmartLegacyAttributeIDs.EraseCount;
                decodeData2.Name = sourceSmartNameTable[1];
                decodeData2.Flag = sourceData.StatusFlags;
                decodeData2.DecodeValue = Convert.ToSingle(decodeValue);
                destinationValue.Add(decodeData2);
            }
        }

        /// <summary>
        /// The controller model plays no part here: every model uses the same layout. Average reads
        /// bytes 2 and 3, Maximum bytes 0 and 1, both little-endian, and any other range type
        /// leaves zero. Example: 0x10, 0x02, 0x34, 0x01 gives Maximum 0x0210 = 528 and Average
        /// 0x0134 = 308.
        /// </summary>
        public static void ToEraseCount(
            PhisonControllerChipModels sourceChipModel
            , byte[] sourceRawValue
            , SmartAttributeValueRangeTypes sourceValueType
            , out long destinationValue)
        {
            destinationValue = default(long);

            if (sourceRawValue.Count() != SmartDefinition.ATTRIBUTE_RAW_SIZE)
            {
                return;
            }

            switch (sourceValueType)
            {
                case SmartAttributeValueRangeTypes.Average:
                    destinationValue = ((sourceRawValue[3] << 8) | sourceRawValue[2]);
                    break;
                case SmartAttributeValueRangeTypes.Maximum:
                    destinationValue = ((sourceRawValue[1] << 8) | sourceRawValue[0]);
                    break;
            }
        }

        /// <summary>
        /// Builds one entry from the first name in the table, using the Count unit, with the
        /// normalized values and packed raw bytes kept in OriginalValue.
        /// </summary>
        public static void ToUnexpectedPowerLossCount(
            PhisonControllerChipModels sourceModel
            , List<string> sourceSmartNameTable
            , DriveAttributeValue sourceData
            , ref List<SmartAttribute> destinationValue)
        {
            long decodeValue = 0;
            SmartAttribute decodeData = null;

            if (destinationValue == null)
            {
                return;
            }

            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            if (sourceSmartNameTable.Count == 0)
            {
                return;
            }

            ToUnexpectedPowerLossCount(sourceModel, sourceData.RawValue, out decodeValue);

            decodeData = new SmartAttribute();
            decodeData.DataType = SmartAttributeDataTypes.Interpret;
            decodeData.Identifier = (byte)SmartLegacyAttributeIDs.UnexpectedPowerLossCount;
            decodeData.Name = sourceSmartNameTable[0];
            decodeData.Flag = sourceData.StatusFlags;
            decodeData.DecodeValue = Convert.ToSingle(decodeValue);
            decodeData.Unit = SmartAttributeUnitTypes.Count;
            decodeData.OriginalValue.CurrentValue = sourceData.AttrValue;
            decodeData.OriginalValue.WorstValue = sourceData.WorstValue;
            decodeData.OriginalValue.RawData = StorageBitConverter.ToUInt64(sourceData.RawValue);

            destinationValue.Add(decodeData);
        }

        public static void ToUnexpectedPowerLossCount(
            PhisonControllerChipModels sourceModel
            , byte[] sourceRawValue
            , out long destinationValue)
        {
            destinationValue = default(long);

            if (sourceRawValue.Count() != SmartDefinition.ATTRIBUTE_RAW_SIZE)
            {
                return;
            }

            // Only the exact PS3112 value takes LeftShift6. There is no IsContain check here, so
            // models that other decoders treat like PS3112 fall through to the byte expression
            // below.
            if (sourceModel ==PhisonControllerChipModels.PS3112)
            {
                destinationValue = DiskDriveConverter.LeftShift6(sourceRawValue);
                return;
            }

            destinationValue = (sourceRawValue[4] | (sourceRawValue[3] << 24) |
                (sourceRawValue[2] << 16) | (sourceRawValue[1] << 8) | sourceRawValue[0]);
        }

        /// <summary>
        /// Picks a model-specific temperature builder; each adds one entry per name it uses, with
        /// the order of values differing per model. The clear here and the clear inside each
        /// builder mean a builder that rejects the model leaves the list empty.
        /// </summary>
        public static void ToHDATemperature(
            PhisonControllerChipModels sourceModel
            , List<string> sourceSmartNameTable
            , DriveAttributeValue sourceData
            , ref List<SmartAttribute> destinationValue)
        {
            if (destinationValue == null)
            {
                return;
            }

            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            if (sourceSmartNameTable.Count == 0)
            {
                return;
            }

            // PS3107, PS3108 and PS3110 each have their own builder; every other model, PS3111 and
            // PS3112 included, goes to the PS3111 builder.
            switch (sourceModel)
            {
                case PhisonControllerChipModels.PS3107:
                    ToHDATemperature4PS3107(sourceModel, sourceSmartNameTable, sourceData, ref destinationValue);
                    break;
                case PhisonControllerChipModels.PS3108:
                    ToHDATemperature4PS3108(sourceModel, sourceSmartNameTable, sourceData, ref destinationValue);
                    break;
                case PhisonControllerChipModels.PS3110:
                    ToHDATemperature4PS3110(sourceModel, sourceSmartNameTable, sourceData, ref destinationValue);
                    break;
                default:
                    // That builder returns nothing unless IsContain matches the model against
                    // PS3111, so a model outside that check ends with an empty list.
                    ToHDATemperature4PS3111(sourceModel, sourceSmartNameTable, sourceData, ref destinationValue);
                    break;
            }
        }

        /// <summary>
        /// Returns one two-byte little-endian field chosen by sourceValueType. PS3107 keeps
        /// Current100 in bytes 0-1, Maximum in 2-3 and Current in 4-5, while PS3108 to PS3112 keep
        /// Current in 0-1, Minimum in 2-3 and Maximum in 4-5.
        /// </summary>
        public static void ToHDATemperature(
            PhisonControllerChipModels sourceModel
            , byte[] sourceRawValue
            , SmartAttributeValueRangeTypes sourceValueType
            , out long destinationValue)
        {
            destinationValue = default(long);

            if (sourceRawValue.Count() != SmartDefinition.ATTRIBUTE_RAW_SIZE)
            {
                return;
            }

            switch (sourceModel)
            {
                case PhisonControllerChipModels.PS3107:
                    switch (sourceValueType)
                    {
                        // Average and Minimum are not read for PS3107; both leave the value at
                        // zero.
                        case SmartAttributeValueRangeTypes.Average:
                            break;
                        case SmartAttributeValueRangeTypes.Current:
                            destinationValue = ((sourceRawValue[5] << 8) | sourceRawValue[4]);
                            break;
                        case SmartAttributeValueRangeTypes.Maximum:
                            destinationValue = ((sourceRawValue[3] << 8) | sourceRawValue[2]);
                            break;
                        case SmartAttributeValueRangeTypes.Current100:
                            destinationValue = ((sourceRawValue[1] << 8) | sourceRawValue[0]);
                            break;
                    }
                    break;
                // Example for this layout: 0x28, 0x00, 0x1E, 0x00, 0x46, 0x00 gives Current 40,
                // Minimum 30 and Maximum 70. Range types other than these three leave zero.
                case PhisonControllerChipModels.PS3108:
                case PhisonControllerChipModels.PS3110:
                case PhisonControllerChipModels.PS3111:
                case PhisonControllerChipModels.PS3112:
                    switch (sourceValueType)
                    {
                        case SmartAttributeValueRangeTypes.Maximum:
                            destinationValue = ((sourceRawValue[5] << 8) | sourceRawValue[4]);
                            break;
                        case SmartAttributeValueRangeTypes.Minimum:
                            destinationValue = ((sourceRawValue[3] << 8) | sourceRawValue[2]);
                            break;
                        case SmartAttributeValueRangeTypes.Current:
                            destinationValue = ((sourceRawValue[1] << 8) | sourceRawValue[0]);
                            break;
                    }
                    break;
                // Models without a case use the PS3108 layout only when IsContain matches them
                // against PS3112; otherwise the value stays zero for every range type.
                default:
                    if (PhisonSataConverter.IsContain(sourceModel, PhisonControllerChipModels.PS3112))
                    {
                        switch (sourceValueType)
                        {
                            case SmartAttributeValueRangeTypes.Maximum:
                                destinationValue = ((sourceRawValue[5] << 8) | sourceRawValue[4]);
                                break;
                            case SmartAttributeValueRangeTypes.Minimum:
                                destinationValue = ((sourceRawValue[3] << 8) | sourceRawValue[2]);
                                break;
                            case SmartAttributeValueRangeTypes.Current:
                                destinationValue = ((sourceRawValue[1] << 8) | sourceRawValue[0]);
                                break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// The number of entries depends on the model: PS3107 builds up to four, PS3110 to PS3112
        /// build one through ToReallocationCount4PS3110, and any other model gets none unless
        /// IsContain matches it against PS3112.
        /// </summary>
        public static void ToReallocationCount(
            PhisonControllerChipModels sourceModel
            , List<string> sourceSmartNameTable
            , DriveAttributeValue sourceData
            , ref List<SmartAttribute> destinationValue)
        {
            long decodeValue = 0;
            SmartAttribute decodeData = null;
            SmartAttribute decodeData2 = null;
            SmartAttribute decodeData3 = null;
            SmartAttribute decodeData4 = null;

            if (destinationValue == null)
            {
                return;
            }

            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            if (sourceSmartNameTable.Count == 0)
            {
                return;
            }

            switch (sourceModel)
            {
                case PhisonControllerChipModels.PS3107:
                    // The first PS3107 value comes from the normalized fields, not the raw bytes:
                    // WorstValue is the high byte and AttrValue the low byte, so AttrValue 100 and
                    // WorstValue 1 give 256 + 100 = 356.
                    decodeValue = ((sourceData.WorstValue << 8) | sourceData.AttrValue);
                    decodeData = new SmartAttribute();
                    decodeData.DataType = SmartAttributeDataTypes.Interpret;
                    decodeData.Identifier = (byte)SmartLegacyAttributeIDs.ReallocationCount;
                    decodeData.Name = sourceSmartNameTable[0];
                    decodeData.Flag = sourceData.StatusFlags;
                    decodeData.DecodeValue = Convert.ToSingle(decodeValue);
                    decodeData.Unit = SmartAttributeUnitTypes.Count;
                    destinationValue.Add(decodeData);

                    // Further entries are added only for names that exist in the table: the second
                    // name gets Maximum, the third Current and the fourth Current100, each read by
                    // the raw overload.
                    if (sourceSmartNameTable.Count > 1)
                    {
                        ToReallocationCount(sourceModel, sourceData.RawValue,
                            SmartAttributeValueRangeTypes.Maximum, out decodeValue);
                        decodeData2 = new SmartAttribute();
                        decodeData2.DataType = SmartAttributeDataTypes.Interpret;
                        decodeData2.Identifier = (byte)SmartLegacyAttributeIDs.ReallocationCount;
                        decodeData2.Name = sourceSmartNameTable[1];
                        decodeData2.Flag = sourceData.StatusFlags;
                        decodeData2.DecodeValue = Convert.ToSingle(decodeValue);
                        destinationValue.Add(decodeData2);
                    }
                    if (sourceSmartNameTable.Count > 2)
                    {
                        ToReallocationCount(sourceModel, sourceData.RawValue,
                            SmartAttributeValueRangeTypes.Current, out decodeValue);
                        decodeData3 = new SmartAttribute();
                        decodeData3.DataType = SmartAttributeDataTypes.Interpret;
                        decodeData3.Identifier = (byte)SmartLegacyAttributeIDs.ReallocationCount;
                        decodeData3.Name = sourceSmartNameTable[2];
                        decodeData3.Flag = sourceData.StatusFlags;
                        decodeData3.DecodeValue = Convert.ToSingle(decodeValue);
                        destinationValue.Add(decodeData3);
                    }
                    if (sourceSmartNameTable.Count > 3)
                    {
                        ToReallocationCount(sourceModel, sourceData.RawValue,
                            SmartAttributeValueRangeTypes.Current100, out decodeValue);
                        decodeData4 = new SmartAttribute();
                        decodeData4.DataType = SmartAttributeDataTypes.Interpret;
                        decodeData4.Identifier = (byte)SmartLegacyAttributeIDs.ReallocationCount;
                        decodeData4.Name = sourceSmartNameTable[3];
                        decodeData4.Flag = sourceData.StatusFlags;
                        decodeData4.DecodeValue = Convert.ToSingle(decodeValue);
                        destinationValue.Add(decodeData4);
                    }
                    break;
                // These three models report a single total through ToReallocationCount4PS3110,
                // which, unlike the PS3107 entries above, also fills OriginalValue.
                case PhisonControllerChipModels.PS3110:
                case PhisonControllerChipModels.PS3111:
                case PhisonControllerChipModels.PS3112:
                    ToReallocationCount4PS3110(
                        sourceModel, sourceSmartNameTable, sourceData, ref destinationValue);
                    break;
                // Any other model is handed to ToReallocationCount4PS3110 only when IsContain
                // matches it against PS3112; otherwise destinationValue stays empty after the
                // clear above.
                default:
                    if (PhisonSataConverter.IsContain(sourceModel, PhisonControllerChipModels.PS3112))
                    {
                        ToReallocationCount4PS3110(
                            sourceModel, sourceSmartNameTable, sourceData, ref destinationValue);
                    }
                    break;
            }
        }

        /// <summary>
        /// PS3110 to PS3112 answer only SmartAttributeValueRangeTypes.Total, with every other range
        /// giving zero. Models without a case use the per-range byte layout at the end unless
        /// IsContain matches them against PS3112, in which case only Total is answered.
        /// </summary>
        public static void ToReallocationCount(
            PhisonControllerChipModels sourceModel
            , byte[] sourceRawValue
            , SmartAttributeValueRangeTypes sourceValueType
            , out long destinationValue)
        {
            destinationValue = default(long);

            if (sourceRawValue.Count() != SmartDefinition.ATTRIBUTE_RAW_SIZE)
            {
                return;
            }

            switch (sourceModel)
            {
                case PhisonControllerChipModels.PS3110:
                case PhisonControllerChipModels.PS3111:
                    // Any range other than Total breaks out with the zero set at the top.
                    if (sourceValueType != SmartAttributeValueRangeTypes.Total)
                    {
                        break;
                    }

                    destinationValue = DiskDriveConverter.LeftShift4(sourceRawValue);
                    break;
                case PhisonControllerChipModels.PS3112:
                    if (sourceValueType != SmartAttributeValueRangeTypes.Total)
                    {
                        break;
                    }

                    destinationValue = DiskDriveConverter.LeftShift6(sourceRawValue);
                    break;
                default:
                    if (PhisonSataConverter.IsContain(sourceModel, PhisonControllerChipModels.PS3112))
                    {
                        if (sourceValueType == SmartAttributeValueRangeTypes.Total)
                        {
                            destinationValue = DiskDriveConverter.LeftShift6(sourceRawValue);
                        }

                        break;
                    }

                    // Per-range layout: Total reads bytes 0 to 3 little-endian, Maximum bytes 0-1,
                    // Current bytes 2-3 and Current100 bytes 4-5. Example: 0x03, 0x00, 0x07, 0x00,
                    // 0x09, 0x00 gives Maximum 3, Current 7, Current100 9 and Total 0x00070003 =
                    // 458755.
                    switch (sourceValueType)
                    {
                        case SmartAttributeValueRangeTypes.Total:
                            destinationValue = ((sourceRawValue[3] << 24) | (sourceRawValue[2] << 16)
                                        | (sourceRawValue[1] << 8) | sourceRawValue[0]);
                            break;
                        case SmartAttributeValueRangeTypes.Maximum:
                            destinationValue = ((sourceRawValue[1] << 8) | sourceRawValue[0]);
                            break;
                        case SmartAttributeValueRangeTypes.Current:
                            destinationValue = ((sourceRawValue[3] << 8) | sourceRawValue[2]);
                            break;
                        case SmartAttributeValueRangeTypes.Current100:
                            destinationValue = ((sourceRawValue[5] << 8) | sourceRawValue[4]);
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds one entry from the first name in the table, using the Count unit, with the
        /// normalized values and packed raw bytes kept in OriginalValue.
        /// </summary>
        public static void ToCRCErrorCount(
            PhisonControllerChipModels sourceModel
            , List<string> sourceSmartNameTable
            , DriveAttributeValue sourceData
            , ref List<SmartAttribute> destinationValue)
        {
            long decodeValue = 0;
            SmartAttribute decodeData = null;

            if (destinationValue == null)
            {
                return;
            }

            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            if (sourceSmartNameTable.Count == 0)
            {
                return;
            }

            ToCRCErrorCount(sourceModel, sourceData.RawValue, out decodeValue);

            decodeData = new SmartAttribute();
            decodeData.DataType = SmartAttributeDataTypes.Interpret;
            decodeData.Identifier = (byte)SmartLegacyAttributeIDs.CRCErrorCount;
            decodeData.Name = sourceSmartNameTable[0];
            decodeData.Flag = sourceData.StatusFlags;
            decodeData.DecodeValue = Convert.ToSingle(decodeValue);
            decodeData.Unit = SmartAttributeUnitTypes.Count;
            decodeData.OriginalValue.CurrentValue = sourceData.AttrValue;
            decodeData.OriginalValue.WorstValue = sourceData.WorstValue;
            decodeData.OriginalValue.RawData = StorageBitConverter.ToUInt64(sourceData.RawValue);

            destinationValue.Add(decodeData);
        }

        public static void ToCRCErrorCount(
            PhisonControllerChipModels sourceModel
            , byte[] sourceRawValue
            , out long destinationValue)
        {
            destinationValue = default(long);

            if (sourceRawValue.Count() != SmartDefinition.ATTRIBUTE_RAW_SIZE)
            {
                return;
            }

            // Every model gets a branch: PS3110 reads bytes 0 to 3, PS3107, PS3108 and PS3111 the
            // byte expression, PS3112 and models IsContain matches to it LeftShift6, and all
            // remaining models LeftShift4.
            switch (sourceModel)
            {
                // Bytes 0 to 3 are combined little-endian: 0x0A, 0x00, 0x00, 0x00 gives 10.
                case PhisonControllerChipModels.PS3110:
                    destinationValue = ((sourceRawValue[3] << 24) | (sourceRawValue[2] << 16)
                        | (sourceRawValue[1] << 8) | sourceRawValue[0]);
                    break;
                case PhisonControllerChipModels.PS3107:
                case PhisonControllerChipModels.PS3108:
                case PhisonControllerChipModels.PS3111:
                    destinationValue = sourceRawValue[4] | (sourceRawValue[3] << 24)
                        | (sourceRawValue[2] << 16) | (sourceRawValue[1] << 8) | sourceRawValue[0];
                    break;
                case PhisonControllerChipModels.PS3112:
                    destinationValue = DiskDriveConverter.LeftShift6(sourceRawValue);
                    break;
                default:
                    if (PhisonSataConverter.IsContain(sourceModel, PhisonControllerChipModels.PS3112))
                    {
                        destinationValue = DiskDriveConverter.LeftShift6(sourceRawValue);
                        break;
                    }

                    destinationValue = DiskDriveConverter.LeftShift4(sourceRawValue);
                    break;
            }
        }

        /// <summary>
        /// Builds one entry from the first name in the table with the Percetage unit, keeping the
        /// normalized values and packed raw bytes in OriginalValue.
        /// </summary>
        public static void ToLifeLeft(
            PhisonControllerChipModels sourceModel
            , List<string> sourceSmartNameTable
            , DriveAttributeValue sourceData
            , ref List<SmartAttribute> destinationValue)
        {
            long decodeValue = 0;
            SmartAttribute decodeData = null;

            if (destinationValue == null)
            {
                return;
            }

            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            if (sourceSmartNameTable.Count == 0)
            {
                return;
            }

            ToLifeLeft(sourceModel, sourceData.RawValue, out decodeValue);

            decodeData = new SmartAttribute();
            decodeData.DataType = SmartAttributeDataTypes.Interpret;
            decodeData.Identifier = (byte)SmartLegacyAttributeIDs.LifeLeft;
            decodeData.Name = sourceSmartNameTable[0];
            decodeData.Flag = sourceData.StatusFlags;
            decodeData.DecodeValue = Convert.ToSingle(decodeValue);
            decodeData.Unit = SmartAttributeUnitTypes.Percetage;
            decodeData.OriginalValue.CurrentValue = sourceData.AttrValue;
            decodeData.OriginalValue.WorstValue = sourceData.WorstValue;
            decodeData.OriginalValue.RawData = StorageBitConverter.ToUInt64(sourceData.RawValue);

            destinationValue.Add(decodeData);
        }

        /// <summary>
        /// The model plays no part and only byte 0 is read, so any non-empty array is accepted
        /// whatever its length, unlike the other raw decoders; a byte 0 of 0x5F gives 95.
        /// </summary>
        public static void ToLifeLeft(
            PhisonControllerChipModels sourceModel
            , byte[] sourceRawValue
            , out long destinationValue)
        {
            destinationValue = default(long);

            if (sourceRawValue.Count() == 0)
            {
                return;
            }

            destinationValue = sourceRawValue[0];
        }

        /// <summary>
        /// Builds one entry from the first name in the table, using the Count unit, with the
        /// normalized values and packed raw bytes kept in OriginalValue.
        /// </summary>
        public static void ToLifetimeWriteFromHost(
            PhisonControllerChipModels sourceModel
            , List<string> sourceSmartNameTable
            , DriveAttributeValue sourceData
            , ref List<SmartAttribute> destinationValue)
        {
            long decodeValue = 0;
            SmartAttribute decodeData = null;

            if (destinationValue == null)
            {
                return;
            }

            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            if (sourceSmartNameTable.Count == 0)
            {
                return;
            }

            ToLifetimeWriteFromHost(sourceModel, sourceData.RawValue, out decodeValue);

            decodeData = new SmartAttribute();
            decodeData.DataType = SmartAttributeDataTypes.Interpret;
            decodeData.Identifier = (byte)SmartLegacyAttributeIDs.LifetimeWriteFromHost;
            decodeData.Name = sourceSmartNameTable[0];
            decodeData.Flag = sourceData.StatusFlags;
            decodeData.DecodeValue = Convert.ToSingle(decodeValue);
            decodeData.Unit = SmartAttributeUnitTypes.Count;
            decodeData.OriginalValue.CurrentValue = sourceData.AttrValue;
            decodeData.OriginalValue.WorstValue = sourceData.WorstValue;
            decodeData.OriginalValue.RawData = StorageBitConverter.ToUInt64(sourceData.RawValue);

            destinationValue.Add(decodeData);
        }

        public static void ToLifetimeWriteFromHost(
            PhisonControllerChipModels sourceModel
            , byte[] sourceRawValue
            , out long destinationValue)
        {
            destinationValue = default(long);

            if (sourceRawValue.Count() != SmartDefinition.ATTRIBUTE_RAW_SIZE)
            {
                return;
            }

            // PS3107 to PS3111, and any model IsContain does not match against PS3112, share the
            // same byte expression; only PS3112 and its IsContain matches use LeftShift6.
            switch (sourceModel)
            {
                case PhisonControllerChipModels.PS3107:
                case PhisonControllerChipModels.PS3108:
                case PhisonControllerChipModels.PS3110:
                case PhisonControllerChipModels.PS3111:
                    destinationValue = sourceRawValue[4] | (sourceRawValue[3] << 24)
                        | (sourceRawValue[2] << 16) | (sourceRawValue[1] << 8) | sourceRawValue[0];
                    break;
                case PhisonControllerChipModels.PS3112:
                    destinationValue = DiskDriveConverter.LeftShift6(sourceRawValue);
                    break;
                default:
                    if (PhisonSataConverter.IsContain(sourceModel, PhisonControllerChipModels.PS3112))
                    {
                        destinationValue = DiskDriveConverter.LeftShift6(sourceRawValue);
                        break;
                    }

                    destinationValue = sourceRawValue[4] | (sourceRawValue[3] << 24)
                        | (sourceRawValue[2] << 16) | (sourceRawValue[1] << 8) | sourceRawValue[0];
                    break;
            }
        }

        /// <summary>
        /// Adds up to three entries for PS3107: the first name gets Current100, the second Maximum
        /// and the third Current, all from the PS3107 layout of the raw overload. None of them sets
        /// Unit or OriginalValue.
        /// </summary>
        private static void ToHDATemperature4PS3107(
            PhisonControllerChipModels sourceModel
            , List<string> sourceSmartNameTable
            , DriveAttributeValue sourceData
            , ref List<SmartAttribute> destinationValue)
        {
            long decodeValue = 0;
            SmartAttribute decodeData = null;
            SmartAttribute decodeData2 = null;
            SmartAttribute decodeData3 = null;

            if (destinationValue == null)
            {
                return;
            }

            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            if (sourceSmartNameTable.Count == 0)
            {
                return;
            }

            // The dispatcher routes only PS3107 here; any other model returns with the list
            // already cleared.
            if (sourceModel != PhisonControllerChipModels.PS3107)
            {
                return;
            }

            ToHDATemperature(sourceModel, sourceData.RawValue,
                SmartAttributeValueRangeTypes.Current100, out decodeValue);

            decodeData = new SmartAttribute();
            decodeData.DataType = SmartAttributeDataTypes.Interpret;
            decodeData.Identifier = (byte)SmartLegacyAttributeIDs.HDATemperature;
            decodeData.Name = sourceSmartNameTable[0];
            decodeData.Flag = sourceData.StatusFlags;
            decodeData.DecodeValue = Convert.ToSingle(decodeValue);
            destinationValue.Add(decodeData);

            // As in the other multi-entry builders, each later entry depends only on the name
            // table having enough names, not on the raw data.
            if (sourceSmartNameTable.Count > 1)
            {
                ToHDATemperature(sourceModel, sourceData.RawValue,
                    SmartAttributeValueRangeTypes.Maximum, out decodeValue);

                decodeData2 = new SmartAttribute();
                decodeData2.DataType = SmartAttributeDataTypes.Interpret;
                decodeData2.Identifier = (byte)SmartLegacyAttributeIDs.HDATemperature;
                decodeData2.Name = sourceSmartNameTable[1];
                decodeData2.Flag = sourceData.StatusFlags;
                decodeData2.DecodeValue = Convert.ToSingle(decodeValue);
                destinationValue.Add(decodeData2);
            }
            if (sourceSmartNameTable.Count > 2)
            {
                ToHDATemperature(sourceModel, sourceData.RawValue,
                    SmartAttributeValueRangeTypes.Current, out decodeValue);

                decodeData3 = new SmartAttribute();
                decodeData3.DataType = SmartAttributeDataTypes.Interpret;
                decodeData3.Identifier = (byte)SmartLegacyAttributeIDs.HDATemperature;
                decodeData3.Name = sourceSmartNameTable[2];
                decodeData3.Flag = sourceData.StatusFlags;
                decodeData3.DecodeValue = Convert.ToSingle(decodeValue);
                destinationValue.Add(decodeData3);
            }
        }

        /// <summary>
        /// Adds up to five entries for PS3108. The first two take the normalized AttrValue and
        /// WorstValue directly; the third, fourth and fifth take Current, Minimum and Maximum from
        /// the raw bytes.
        /// </summary>
        private static void ToHDATemperature4PS3108(
            PhisonControllerChipModels sourceModel
            , List<string> sourceSmartNameTable
            , DriveAttributeValue sourceData
            , ref List<SmartAttribute> destinationValue)
        {
            long decodeValue = 0L;
            SmartAttribute decodeData = null;
            SmartAttribute decodeData2 = null;
            SmartAttribute decodeData3 = null;
            SmartAttribute decodeData4 = null;
            SmartAttribute decodeData5 = null;

            if (destinationValue == null)
            {
                return;
            }

            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            if (sourceSmartNameTable.Count == 0)
            {
                return;
            }

            // The dispatcher routes only PS3108 here; any other model returns with the list
            // already cleared.
            if (sourceModel != PhisonControllerChipModels.PS3108)
            {
                return;
            }

            ToHDATemperature(sourceModel, sourceData.RawValue,
                SmartAttributeValueRangeTypes.Current, out decodeValue);

            decodeData = new SmartAttribute();
            decodeData.DataType = SmartAttributeDataTypes.Interpret;
            decodeData.Identifier = (byte)SmartLegacyAttributeIDs.HDATemperature;
            decodeData.Name = sourceSmartNameTable[0];
            decodeData.Flag = sourceData.StatusFlags;
            // The first entry holds the normalized AttrValue converted to float.
            decodeData.DecodeValue = Convert.ToSingle(sourceData.AttrValue);
            destinationValue.Add(decodeData);

            if (sourceSmartNameTable.Count > 1)
            {
                decodeData2 = new SmartAttribute();
                decodeData2.DataType = SmartAttributeDataTypes.Interpret;
                decodeData2.Identifier =(byte)SmartLegacyAttributeIDs.HDATemperature;
                decodeData2.Name = sourceSmartNameTable[1];
                decodeData2.Flag = sourceData.StatusFlags;
                // The second entry holds the normalized WorstValue converted to float.
                decodeData2.DecodeValue = Convert.ToSingle(sourceData.WorstValue);
                destinationValue.Add(decodeData2);
            }

            // From here on the values come from the raw bytes in the PS3108 layout: Current in
            // bytes 0-1, Minimum in 2-3, Maximum in 4-5.
            if (sourceSmartNameTable.Count > 2)
            {
                ToHDATemperature(sourceModel, sourceData.RawValue,
                    SmartAttributeValueRangeTypes.Current, out decodeValue);

                decodeData3 = new SmartAttribute();
                decodeData3.DataType = SmartAttributeDataTypes.Interpret;
                decodeData3.Identifier = (byte)SmartLegacyAttributeIDs.HDATemperature;
                decodeData3.Name = sourceSmartNameTable[2];
                decodeData3.Flag = sourceData.StatusFlags;
                decodeData3.DecodeValue = Convert.ToSingle(decodeValue);
                destinationValue.Add(decodeData3);
            }

            if (sourceSmartNameTable.Count > 3)
            {
                ToHDATemperature(sourceModel, sourceData.RawValue,
                    SmartAttributeValueRangeTypes.Minimum, out decodeValue);

                decodeData4 = new SmartAttribute();
                decodeData4.DataType = SmartAttributeDataTypes.Interpret;
                decodeData4.Identifier = (byte)SmartLegacyAttributeIDs.HDATemperature;
                decodeData4.Name = sourceSmartNameTable[3];
                decodeData4.Flag = sourceData.StatusFlags;
                decodeData4.DecodeValue = Convert.ToSingle(decodeValue);
                destinationValue.Add(decodeData4);
            }

            if (sourceSmartNameTable.Count > 4)
            {
                ToHDATemperature(sourceModel, sourceData.RawValue,
                    SmartAttributeValueRangeTypes.Maximum, out decodeValue);

                decodeData5 = new SmartAttribute();
                decodeData5.DataType = SmartAttributeDataTypes.Interpret;
                decodeData5.Identifier = (byte)SmartLegacyAttributeIDs.HDATemperature;
                decodeData5.Name = sourceSmartNameTable[4];
                decodeData5.Flag = sourceData.StatusFlags;
                decodeData5.DecodeValue = Convert.ToSingle(decodeValue);
                destinationValue.Add(decodeData5);
            }
        }

        /// <summary>
        /// Adds up to three entries for PS3110: Maximum, then Minimum, then Current, from the
        /// PS3108 to PS3112 layout of the raw overload. Only the first entry carries a unit,
        /// TemperatureInFahrenheit.
        /// </summary>
        private static void ToHDATemperature4PS3110(
            PhisonControllerChipModels sourceModel
            , List<string> sourceSmartNameTable
            , DriveAttributeValue sourceData
            , ref List<SmartAttribute> destinationValue)
        {
            long decodeValue = 0L;
            SmartAttribute decodeData = null;
            SmartAttribute decodeData2 = null;
            SmartAttribute decodeData3 = null;

            if (destinationValue == null)
            {
                return;
            }

            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            if (sourceSmartNameTable.Count == 0)
            {
                return;
            }

            // The dispatcher routes only PS3110 here; any other model returns with the list
            // already cleared.
            if (sourceModel != PhisonControllerChipModels.PS3110)
            {
                return;
            }

            // Maximum reads bytes 4-5, so raw bytes 0x28, 0x00, 0x1E, 0x00, 0x46, 0x00 give 70 for
            // this first entry.
            ToHDATemperature(sourceModel, sourceData.RawValue,
               SmartAttributeValueRangeTypes.Maximum, out decodeValue);

            decodeData = new SmartAttribute();
            decodeData.DataType = SmartAttributeDataTypes.Interpret;
            decodeData.Identifier = (byte)SmartLegacyAttributeIDs.HDATemperature;
            decodeData.Name = sourceSmartNameTable[0];
            decodeData.Flag = sourceData.StatusFlags;
            decodeData.DecodeValue = Convert.ToSingle(decodeValue);
            decodeData.Unit = SmartAttributeUnitTypes.TemperatureInFahrenheit;
            destinationValue.Add(decodeData);

            if (sourceSmartNameTable.Count > 1)
            {
                ToHDATemperature(sourceModel, sourceData.RawValue,
                    SmartAttributeValueRangeTypes.Minimum, out decodeValue);

                decodeData2 = new SmartAttribute();
                decodeData2.DataType = SmartAttributeDataTypes.Interpret;
                decodeData2.Identifier = (byte)SmartLegacyAttributeIDs.HDATemperature;
                decodeData2.Name = sourceSmartNameTable[1];
                decodeData2.Flag = sourceData.StatusFlags;
                decodeData2.DecodeValue = Convert.ToSingle(decodeValue);
                destinationValue.Add(decodeData2);
            }
            if (sourceSmartNameTable.Count > 2)
            {
                ToHDATemperature(sourceModel, sourceData.RawValue,
                    SmartAttributeValueRangeTypes.Current, out decodeValue);

                decodeData3 = new SmartAttribute();
                decodeData3.DataType = SmartAttributeDataTypes.Interpret;
                decodeData3.Identifier = (byte)SmartLegacyAttributeIDs.HDATemperature;
                decodeData3.Name = sourceSmartNameTable[2];
                decodeData3.Flag = sourceData.StatusFlags;
                decodeData3.DecodeValue = Convert.ToSingle(decodeValue);
                destinationValue.Add(decodeData3);
            }
        }

        /// <summary>
        /// Receives every model the dispatcher does not name and accepts one only when IsContain
        /// matches it against PS3111. Entries are Current, then Minimum, then Maximum, one per
        /// available name.
        /// </summary>
        private static void ToHDATemperature4PS3111(
            PhisonControllerChipModels sourceChipModel
            , List<string> sourceSmartNameTable
            , DriveAttributeValue sourceData
            , ref List<SmartAttribute> destinationValue)
        {
            long decodeValue = 0L;
            SmartAttribute decodeData = null;
            SmartAttribute decodeData2 = null;
            SmartAttribute decodeData3 = null;

            if (destinationValue == null)
            {
                return;
            }

            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            if (sourceSmartNameTable.Count == 0)
            {
                return;
            }

            // A model that fails this check leaves the list empty, so the dispatcher's default
            // branch can yield no temperature entries at all.
            if (PhisonSataConverter.IsContain(
                    sourceChipModel, PhisonControllerChipModels.PS3111) == false)
            {
                return;
            }

            // The raw overload decodes PS3108 to PS3112 and models IsContain matches to PS3112 in
            // this layout; a model accepted here but outside those gets zero for every entry.
            ToHDATemperature(sourceChipModel, sourceData.RawValue,
                SmartAttributeValueRangeTypes.Current, out decodeValue);

            decodeData = new SmartAttribute();
            decodeData.DataType = SmartAttributeDataTypes.Interpret;
            decodeData.Identifier = (byte)SmartLegacyAttributeIDs.HDATemperature;
            decodeData.Name = sourceSmartNameTable[0];
            decodeData.Flag = sourceData.StatusFlags;
            decodeData.DecodeValue = Convert.ToSingle(decodeValue);
            destinationValue.Add(decodeData);

            if (sourceSmartNameTable.Count > 1)
            {
                ToHDATemperature(sourceChipModel, sourceData.RawValue,
                    SmartAttributeValueRangeTypes.Minimum, out decodeValue);

                decodeData2 = new SmartAttribute();
                decodeData2.DataType = SmartAttributeDataTypes.Interpret;
                decodeData2.Identifier = (byte)SmartLegacyAttributeIDs.HDATemperature;
                decodeData2.Name = sourceSmartNameTable[1];
                decodeData2.Flag = sourceData.StatusFlags;
                decodeData2.DecodeValue = Convert.ToSingle(decodeValue);
                destinationValue.Add(decodeData2);
            }
            if (sourceSmartNameTable.Count > 2)
            {
                ToHDATemperature(sourceChipModel, sourceData.RawValue,
                    SmartAttributeValueRangeTypes.Maximum, out decodeValue);

                decodeData3 = new SmartAttribute();
                decodeData3.DataType = SmartAttributeDataTypes.Interpret;
                decodeData3.Identifier = (byte)SmartLegacyAttributeIDs.HDATemperature;
                decodeData3.Name = sourceSmartNameTable[2];
                decodeData3.Flag = sourceData.StatusFlags;
                decodeData3.DecodeValue = Convert.ToSingle(decodeValue);
                destinationValue.Add(decodeData3);
            }
        }

        /// <summary>
        /// Single-entry reallocation builder for PS3110, PS3111, PS3112 and models IsContain
        /// matches to PS3112. It asks the raw overload for Total, the only range those models
        /// answer, and keeps the normalized values and packed raw bytes in OriginalValue.
        /// </summary>
        private static void ToReallocationCount4PS3110(
            PhisonControllerChipModels sourceModel
            , List<string> sourceSmartNameTable
            , DriveAttributeValue sourceData
            , ref List<SmartAttribute> destinationValue)
        {
            long decodeValue = 0;
            SmartAttribute decodeData = null;

            if (destinationValue == null)
            {
                return;
            }

            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            if (sourceSmartNameTable.Count == 0)
            {
                return;
            }

            // Total gives LeftShift4 for PS3110 and PS3111 and LeftShift6 for PS3112 and its
            // IsContain matches; a wrong-length array still yields an entry with DecodeValue 0.
            ToReallocationCount(sourceModel, sourceData.RawValue,
                SmartAttributeValueRangeTypes.Total, out decodeValue);

            decodeData = new SmartAttribute();
            decodeData.DataType = SmartAttributeDataTypes.Interpret;
            decodeData.Identifier = (byte)SmartLegacyAttributeIDs.ReallocationCount;
            decodeData.Name = sourceSmartNameTable[0];
            decodeData.Flag = sourceData.StatusFlags;
            decodeData.DecodeValue = Convert.ToSingle(decodeValue);
            decodeData.Unit = SmartAttributeUnitTypes.Count;
            decodeData.OriginalValue.CurrentValue = sourceData.AttrValue;
            decodeData.OriginalValue.WorstValue = sourceData.WorstValue;
            decodeData.OriginalValue.RawData = StorageBitConverter.ToUInt64(sourceData.RawValue);

            destinationValue.Add(decodeData);
        }
    }
}
