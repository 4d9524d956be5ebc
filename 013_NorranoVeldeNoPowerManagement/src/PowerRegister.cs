/*
 * Describes one power-chip register as a settings record: where it is accessed (slave address,
 * chip model, access mode, page command), how it is shown (title, unit, read-only and DVID flags,
 * value range), how raw values map to shown ones (lookup items, index lookup table, formula type),
 * and which setting addresses and GPIO locations it touches. Equals compares two registers field
 * by field and hands the nested objects and list items to their own Equals. Clone gives a shallow
 * copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Norrano.VeldeNo.PowerManagement.PowerRegisterFomular;

namespace Norrano.VeldeNo.PowerManagement
{
    public class PowerRegister : IEquatable<PowerRegister>
    {
        #region SET/GET

        //Application ID
        public Int32 ApplicationId { get; set; }
        //Access location
        public UInt32 SlaveAddress { get; set; }
        public PowerRegisterModels ChipModel { get; set; }
        /// <summary>
        /// A new register starts with byte access and no page command.
        /// </summary>
        public PowerRegisterAccessModes AccessMode { get; set; } = PowerRegisterAccessModes.Byte;
        public PowerPageCommandLocations PageCommandLocation { get; set; } = PowerPageCommandLocations.Disable;
        //Basic Data
        public string Title { get; set; } = string.Empty;
        public string Unit { get; set; } = string.Empty;
        public bool IsReadOnly { get; set; } = false;
        public bool IsDVIDExist { get; set; } = false;
        /// <summary>
        /// Each register gets its own range object, and the four properties below read and write it
        /// directly, so replacing ValueRange also changes what they return.
        /// </summary>
        public PowerRegisterValueRange ValueRange { get; set; } = new PowerRegisterValueRange();
        // The placements and regulators set and read the range values on the register itself; they live in ValueRange.
        public double DefaultValue { get { return ValueRange.DefaultValue; } set { ValueRange.DefaultValue = value; } }
        public double MinimumValue { get { return ValueRange.MinimumValue; } set { ValueRange.MinimumValue = value; } }
        public double MaximumValue { get { return ValueRange.MaximumValue; } set { ValueRange.MaximumValue = value; } }
        public double StepValue { get { return ValueRange.StepValue; } set { ValueRange.StepValue = value; } }

        //Transformation formula
        public List<PowerRegisterLookupItem> Lookupitems { get; set; } = new List<PowerRegisterLookupItem>();
        public IndexNumericLookupTableInfo IndexNumericLookupTable { get; set; } = new IndexNumericLookupTableInfo();
        public PowerRegisterFormulaTypes FormulaType { get; set; } = PowerRegisterFormulaTypes.None;

        //Setting address
        public List<PowerRegisterAddressDescription> SettingAddress { get; set; } = new List<PowerRegisterAddressDescription>();

        //GPIO location
        public List<PowerGPIOAddressDescription> GPIOAddrss { get; set; } = new List<PowerGPIOAddressDescription>();

        #endregion

        /// <summary>
        /// ApplicationId 0 is still a searchable ID for PowerRegisterFinder, which rejects only
        /// negative IDs.
        /// </summary>
        public PowerRegister()
        {
            ApplicationId = 0;
            SlaveAddress = 0;
            ChipModel = PowerRegisterModels.Unknown;
        }

        #region Clone, IEquatable

        /// <summary>
        /// MemberwiseClone copies field values only, so the clone shares the ValueRange, the
        /// IndexNumericLookupTable and all three lists with this register. Editing any of them
        /// through the clone changes the original too.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Returns false at the first field that differs, checking the scalar fields before the
        /// nested objects and lists. Title and Unit match ignoring case, so "Vout" and "VOUT" count
        /// as equal. ApplicationId is part of the comparison, so registers with identical settings
        /// but different IDs are unequal.
        /// </summary>
        public bool Equals(PowerRegister other)
        {
            bool result = false;

            //Title
            if (string.Compare(Title, other.Title, StringComparison.InvariantCultureIgnoreCase) != 0)
            {
                return result;
            }

            //Unit
            if (string.Compare(Unit, other.Unit, StringComparison.InvariantCultureIgnoreCase) != 0)
            {
                return result;
            }

            //ApplicationId
            if (ApplicationId != other.ApplicationId)
            {
                return result;
            }

            //SlaveAddress
            if (SlaveAddress != other.SlaveAddress)
            {
                return result;
            }

            //ChipModel
            if (ChipModel != other.ChipModel)
            {
                return result;
            }

            //AccessMode
            if (AccessMode != other.AccessMode)
            {
                return result;
            }

            //PageCommandLocation
            if (PageCommandLocation != other.PageCommandLocation)
            {
                return result;
            }

            //IsReadOnly
            if (IsReadOnly != other.IsReadOnly)
            {
                return result;
            }

            // IsDVIDExist
            if (IsDVIDExist != other.IsDVIDExist)
            {
                return result;
            }

            //Value Range
            if (!ValueRange.Equals(other.ValueRange))
            {
                return result;
            }

            //Lookup items
            if (!Lookupitems.SequenceEqual(other.Lookupitems))
            {
                // Lists are compared item by item, in order, using each item's Equals.
                return result;
            }

            //IndexNumericLookupTable
            if (!IndexNumericLookupTable.Equals(other.IndexNumericLookupTable))
            {
                return result;
            }

            //FormulaType
            if (FormulaType != other.FormulaType)
            {
                return result;
            }

            //Setting address
            if (!SettingAddress.SequenceEqual(other.SettingAddress))
            {
                // Item-by-item comparison of the lists, as with Lookupitems.
                return result;
            }

            //GPIO location
            if (!GPIOAddrss.SequenceEqual(other.GPIOAddrss))
            {
                return result;
            }

            // Reached only when every field and every list matched.
            result = true;

            return result;
        }

        #endregion

    }
}
