/*
 * Turns raw SATA SMART attribute entries from a Realtek controller into SmartAttribute records.
 * The list overload clears its output and builds one RealTekSataSmartName for the chip model. It
 * then passes each entry through the single-entry overload and appends whatever that overload
 * yields. That overload drops entries with identifier 0, identifiers not defined in
 * SmartLegacyAttributeIDs, and identifiers for which the name table has no name.
 * MediaWearoutIndicator is split into up to two spare-block records, and each other attribute
 * becomes one record. Every helper clears the list it is given, so anything already in that list
 * is lost.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Norrano.ComputerSystemHardware.Storage.Win32.SATA;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.SATA
{
	/// <summary>
	/// Realtek SATA SMART attribute decoder
	/// </summary>
	internal static class RealTekSataSmartDecode
	{
		/// <summary>
		/// Convert SMART attribute values to SmartAttribute list
		/// </summary>
		/// <param name="sourceModel"></param>
		/// <param name="sourceData"></param>
		/// <param name="destinationData"></param>
		public static void To(RealTekControllerChipModels sourceModel, List<Win32.SATA.DriveAttributeValue> sourceData, ref List<SmartAttribute> destinationData)
		{
			RealTekSataSmartName realTekSmartNameParser = null;

			// A null destination is ignored. Otherwise the list is emptied before any other check,
			// so an Unknown model or an empty source still leaves it empty rather than holding old
			// records.
			if (destinationData == null)
			{
				return;
			}

			if (destinationData.Count > 0)
			{
				destinationData.Clear();
			}

			if (sourceModel == RealTekControllerChipModels.Unknown)
			{
				return;
			}

			if (sourceData.Count == 0)
			{
				return;
			}

			// The name parser is created once and reused for every entry.
			realTekSmartNameParser = new RealTekSataSmartName(sourceModel);

			foreach (DriveAttributeValue key in sourceData)
			{
				// Each entry gets its own list, because the single-entry overload clears the list
				// it is given.
				List<SmartAttribute> tempContainer = new List<SmartAttribute>();
				To(realTekSmartNameParser, key, ref tempContainer);
				if (tempContainer.Count != 0)
				{
					foreach (SmartAttribute key2 in tempContainer)
					{
						destinationData.Add(key2);
					}
				}
			}
		}

		/// <summary>
		/// Convert a SMART attribute value to SmartAttribute list
		/// </summary>
		/// <param name="smartNameParser"></param>
		/// <param name="sourceData"></param>
		/// <param name="destinationData"></param>
		public static void To(RealTekSataSmartName smartNameParser, DriveAttributeValue sourceData, ref List<SmartAttribute> destinationData)
		{
			SmartLegacyAttributeIDs tempAttributeID = SmartLegacyAttributeIDs.Invalid;
			List<string> tempSmartNameTable = null;
			if (destinationData == null)
			{
				return;
			}

			if (destinationData.Count > 0)
			{
				destinationData.Clear();
			}

			// Entries with identifier 0 produce no record.
			if (sourceData.Identifier == 0)
			{
				return;
			}

			tempAttributeID = (SmartLegacyAttributeIDs)sourceData.Identifier;

			// Enum.IsDefined filters out identifiers with no SmartLegacyAttributeIDs member, so
			// codes outside the enum produce no record.
			if (!Enum.IsDefined(typeof(SmartLegacyAttributeIDs), tempAttributeID))
			{
				return;
			}

			tempSmartNameTable = new List<string>();

			smartNameParser.Get(tempAttributeID, ref tempSmartNameTable);

			// An attribute that the model's name table does not list is dropped. The number of
			// names also decides how many records the wear-out branch creates.
			if (tempSmartNameTable.Count == 0)
			{
				return;
			}

			// This attribute is decoded into up to two values by ToSpareBlockCount instead of one
			// by ToSmartAttribute.
			if (tempAttributeID == SmartLegacyAttributeIDs.MediaWearoutIndicator)
			{
				ToSpareBlockCount(smartNameParser.Model, tempSmartNameTable, sourceData, ref destinationData);
				return;
			}

			ToSmartAttribute(smartNameParser.Model, tempAttributeID, tempSmartNameTable, sourceData, ref destinationData);
		}

		/// <summary>
		/// Convert DriveAttributeValue to SmartAttribute
		/// </summary>
		/// <param name="sourceModel"></param>
		/// <param name="sourceAttributeID"></param>
		/// <param name="sourceSmartNameTable"></param>
		/// <param name="sourceData"></param>
		/// <param name="destinationValue"></param>
		private static void ToSmartAttribute(RealTekControllerChipModels sourceModel, SmartLegacyAttributeIDs sourceAttributeID, List<string> sourceSmartNameTable, DriveAttributeValue sourceData, ref List<SmartAttribute> destinationValue)
		{
			long decodeRawValue = 0;
			SmartAttributeUnitTypes decodeUnit = SmartAttributeUnitTypes.None;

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

			// DecodeValue comes from DiskDriveConverter.LeftShift6 over the raw bytes and is
			// converted to float, which holds whole numbers exactly only up to 16,777,216. The
			// unit is chosen from the attribute ID.
			decodeRawValue = DiskDriveConverter.LeftShift6(sourceData.RawValue);
			decodeUnit = SmartAttributeConverter.ToDecodeUnit(sourceAttributeID);
			SmartAttribute tempAttrContainer = new SmartAttribute()
			{
				DataType = SmartAttributeDataTypes.Interpret,
				Identifier = (byte)sourceAttributeID,
				Name = sourceSmartNameTable[0],
				Flag = sourceData.StatusFlags,
				DecodeValue = Convert.ToSingle(decodeRawValue),
				Unit = decodeUnit
			};

			// The current and worst values and the raw bytes read as UInt64 are kept next to the
			// decoded value.
			tempAttrContainer.OriginalValue.CurrentValue = sourceData.AttrValue;
			tempAttrContainer.OriginalValue.WorstValue = sourceData.WorstValue;
			tempAttrContainer.OriginalValue.RawData = StorageBitConverter.ToUInt64(sourceData.RawValue);

			destinationValue.Add(tempAttrContainer);
		}

		/// <summary>
		/// Convert DriveAttributeValue to SpareBlockCount
		/// </summary>
		/// <param name="sourceChipModel"></param>
		/// <param name="sourceSmartNameTable"></param>
		/// <param name="sourceData"></param>
		/// <param name="destinationValue"></param>
		public static void ToSpareBlockCount(RealTekControllerChipModels sourceChipModel, List<string> sourceSmartNameTable, DriveAttributeValue sourceData, ref List<SmartAttribute> destinationValue)
		{
			long tempSpareBlockCountValue = 0;
			SmartAttribute tempAttrContainer = null;

			tempAttrContainer = null;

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

			// The first record always has identifier 233, the Offset0 value and unit Count. If the
			// raw value is not 6 bytes long, its value is 0.
			ToSpareBlockCount(sourceChipModel, sourceData.RawValue, SATASmartBlockLengthTypes.Offset0, out tempSpareBlockCountValue);

			tempAttrContainer = new SmartAttribute()
			{
				DataType = SmartAttributeDataTypes.Interpret,
				Identifier = 233,
				Name = sourceSmartNameTable[0],
				Flag = sourceData.StatusFlags,
				DecodeValue = Convert.ToSingle(tempSpareBlockCountValue),
				Unit = SmartAttributeUnitTypes.Count
			};

			// The table name is overwritten, so every record from this method is labelled "Vendor
			// Specific". The table entries only decide how many records appear.
			tempAttrContainer.Name = "Vendor Specific";
			destinationValue.Add(tempAttrContainer);

			// A second record, read with Offset2, is added only when the table holds at least two
			// names; its Unit is not set here.
			if (sourceSmartNameTable.Count > 1)
			{
				ToSpareBlockCount(sourceChipModel, sourceData.RawValue, SATASmartBlockLengthTypes.Offset2, out tempSpareBlockCountValue);

				tempAttrContainer = new SmartAttribute()
				{
					DataType = SmartAttributeDataTypes.Interpret,
					Identifier = 233,
					Name = sourceSmartNameTable[1],
					Flag = sourceData.StatusFlags,
					DecodeValue = Convert.ToSingle(tempSpareBlockCountValue)
				};

				tempAttrContainer.Name = "Vendor Specific";
				destinationValue.Add(tempAttrContainer);
			}
		}

		/// <summary>
		/// Convert SMART AttributeValue to Spare Block Count
		/// </summary>
		/// <param name="sourceChipModel"></param>
		/// <param name="sourceRawValue"></param>
		/// <param name="sourceBlockSelection"></param>
		/// <param name="destinationValue"></param>
		public static void ToSpareBlockCount(RealTekControllerChipModels sourceChipModel, byte[] sourceRawValue, SATASmartBlockLengthTypes sourceBlockSelection, out long destinationValue)
		{
			destinationValue = 0;

			// Any raw value that is not exactly 6 bytes long gives 0.
			if (sourceRawValue.Count() != 6)
			{
				return;
			}

			// Offset2 passes an extra argument of 2 to DiskDriveConverter.LeftShift2; any other
			// selection besides Offset0 leaves the value at 0.
			switch (sourceBlockSelection)
			{
				case SATASmartBlockLengthTypes.Offset0:
					destinationValue = DiskDriveConverter.LeftShift2(sourceRawValue);
					break;
				case SATASmartBlockLengthTypes.Offset2:
					destinationValue = DiskDriveConverter.LeftShift2(sourceRawValue, 2);
					break;
			}
		}
	}
}
