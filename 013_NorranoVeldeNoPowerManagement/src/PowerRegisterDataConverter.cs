/*
 * Converts raw power register values. The USB voltage method builds a lookup table from the
 * register, finds the raw byte in it, and derives current and default tuning values plus two value
 * ranges. The ToRegisterValue overloads AND a raw value with the mask of a setting address, either
 * the first one or one picked by index. They return the value unmasked when no suitable address
 * exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Norrano.VeldeNo.Common;

using Norrano.VeldeNo.PowerManagement.PowerRegisterFomular;


namespace Norrano.VeldeNo.PowerManagement
{
    public static class PowerRegisterDataConverter
    {
        #region Static methods

        /// <summary>
        /// Returns false if any exception is thrown. destinationConfigData is then null if the
        /// failure came before it was built, or partly filled if it came after.
        /// </summary>
        public static Boolean ToUSBVoltageTuningConfigData(PowerRegister sourcePowerRegister, Byte sourceRegisterValue, out TuningConfigData destinationConfigData)
        {
            Boolean returnResult = false;

            Boolean editableMode = false;

            TuningValueRange newValueRange = null;

            TuningValueRange originalValueRange = null;

            Double minimumMinValue = 0;

            Int32 registerValueIndex = -1;

            UInt32 currentTuningValue = 0;

            UInt32 defaultTuningValue = 0;

            List<IndexNumericLookupItem> lookupTable = null;

            destinationConfigData = null;

            try
            {
                // The extra level lies one step below the register minimum: minimum 4.5 and step
                // 0.25 give 4.25. When either value is zero or less, the level stays 0.
                if (sourcePowerRegister.ValueRange.MinimumValue > 0 && sourcePowerRegister.ValueRange.StepValue > 0)
                {
                    minimumMinValue = sourcePowerRegister.ValueRange.MinimumValue - sourcePowerRegister.ValueRange.StepValue;
                }

                currentTuningValue = 0;

                defaultTuningValue = 0;

                TuningValueRangeConvertor.ToTuningValue(sourcePowerRegister.ValueRange.DefaultValue, out defaultTuningValue);

                lookupTable = new List<IndexNumericLookupItem>();

                IndexNumericLookupTableConvertor.GenerateTable(sourcePowerRegister, ref lookupTable);

                // A negative index means the raw byte has no entry in the table built for this
                // register.
                registerValueIndex = IndexNumericLookupItemFinder.IndexOf(lookupTable, sourceRegisterValue);

                // A byte found in the table gives its voltage. 0xFF without a table entry gives
                // the below-minimum level. Any other unknown byte falls back to the default value.
                if (registerValueIndex >= 0)
                {
                    TuningValueRangeConvertor.ToTuningValue(lookupTable[registerValueIndex].VoltageValue, out currentTuningValue);
                }
                else if (sourceRegisterValue == 0xFF)
                {
                    TuningValueRangeConvertor.ToTuningValue(minimumMinValue, out currentTuningValue);
                }
                else
                {
                    currentTuningValue = defaultTuningValue;

                    // This flag is inverted into IsEditable below, so an unrecognised byte
                    // produces data that is not editable.
                    editableMode = true;
                }

                destinationConfigData = new TuningConfigData()
                {
                    ApplicationId = sourcePowerRegister.ApplicationId,

                    Title = sourcePowerRegister.Title,

                    Type = TuningConfigDataType.USB_Voltage,

                    IsDVIDBaseValueExists = sourcePowerRegister.IsDVIDExist,

                    CurrentValue = currentTuningValue,

                    DefaultValue = defaultTuningValue,

                    ActiveValue = currentTuningValue,

                    IsEditable = !editableMode
                };

                // The first range is a single point at the below-minimum level. It is the level
                // used for a 0xFF reading, and it is added ahead of the register's
                // minimum-to-maximum range.
                returnResult = TuningValueRangeConvertor.ToTuningValueRange(minimumMinValue, minimumMinValue, sourcePowerRegister.ValueRange.StepValue, out originalValueRange);

                destinationConfigData.ValueRanges.Add(originalValueRange);

                returnResult = TuningValueRangeConvertor.ToTuningValueRange(sourcePowerRegister.ValueRange.MinimumValue, sourcePowerRegister.ValueRange.MaximumValue, sourcePowerRegister.ValueRange.StepValue, out newValueRange);

                destinationConfigData.ValueRanges.Add(newValueRange);

                // The results of the two range conversions are overwritten here, so the method
                // reports success whenever no exception occurs.
                returnResult = true;
            }
            catch
            {
                returnResult = false;
            }

            return returnResult;
        }

        /// <summary>
        /// Masks a byte with the first setting address's mask: 0xB7 &amp; 0x0F gives 0x07. With no
        /// setting addresses the byte is returned as read. The Boolean result is false on every
        /// path, so callers get the value only through the out parameter.
        /// </summary>
        public static Boolean ToRegisterValue(PowerRegister sourcePowerRegister, Byte sourceRegisterValue, out Byte destinationRegisterValue)
        {
            Boolean returnResult = false;

            destinationRegisterValue = sourceRegisterValue;

            if (sourcePowerRegister.SettingAddress.Count > 0)
            {
                // ANDing a byte with any mask cannot exceed 255, so Convert.ToByte stays in range.
                destinationRegisterValue = Convert.ToByte(sourceRegisterValue & sourcePowerRegister.SettingAddress[0].ValueMask);
            }
            else
            {
                destinationRegisterValue = sourceRegisterValue;
            }

            return returnResult;
        }

        /// <summary>
        /// Works like the byte version for a 16-bit value. The AND result never exceeds 0xFFFF, so
        /// Convert.ToUInt16 stays in range, and the result is again false.
        /// </summary>
        public static Boolean ToRegisterValue(PowerRegister sourcePowerRegister, UInt16 sourceRegisterValue, out UInt16 destinationRegisterValue)
        {
            Boolean returnResult = false;

            destinationRegisterValue = sourceRegisterValue;

            if (sourcePowerRegister.SettingAddress.Count > 0)
            {
                destinationRegisterValue = Convert.ToUInt16(sourceRegisterValue & sourcePowerRegister.SettingAddress[0].ValueMask);
            }
            else
            {
                destinationRegisterValue = sourceRegisterValue;
            }

            return returnResult;
        }

        /// <summary>
        /// Widens the masked byte to 32 bits. An empty setting list passes the byte through,
        /// widened.
        /// </summary>
        public static Boolean ToRegisterValue(PowerRegister sourcePowerRegister, Byte sourceRegisterValue, out UInt32 destinationRegisterValue)
        {
            Boolean returnResult = false;

            destinationRegisterValue = sourceRegisterValue;

            if (sourcePowerRegister.SettingAddress.Count > 0)
            {
                destinationRegisterValue = Convert.ToUInt32(sourceRegisterValue & sourcePowerRegister.SettingAddress[0].ValueMask);
            }
            else
            {
                destinationRegisterValue = sourceRegisterValue;
            }

            return returnResult;
        }

        public static Boolean ToRegisterValue(PowerRegister sourcePowerRegister, UInt16 sourceRegisterValue, out UInt32 destinationRegisterValue)
        {
            Boolean returnResult = false;

            destinationRegisterValue = sourceRegisterValue;

            if (sourcePowerRegister.SettingAddress.Count > 0)
            {
                destinationRegisterValue = Convert.ToUInt32(sourceRegisterValue & sourcePowerRegister.SettingAddress[0].ValueMask);
            }
            else
            {
                destinationRegisterValue = sourceRegisterValue;
            }

            return returnResult;
        }

        /// <summary>
        /// Picks the setting address by index instead of taking the first one. An index at or past
        /// the end of the list leaves the value unmasked.
        /// </summary>
        public static Boolean ToRegisterValue(PowerRegister sourcePowerRegister, Byte sourceRegisterValue, Int32 indexSettingAddress, out UInt32 destinationRegisterValue)
        {
            Boolean returnResult = false;

            destinationRegisterValue = sourceRegisterValue;

            if (sourcePowerRegister.SettingAddress.Count > 0 && indexSettingAddress < sourcePowerRegister.SettingAddress.Count)
            {
                destinationRegisterValue = Convert.ToUInt32(sourceRegisterValue & sourcePowerRegister.SettingAddress[indexSettingAddress].ValueMask);
            }
            else
            {
                destinationRegisterValue = sourceRegisterValue;
            }

            return returnResult;
        }

        /// <summary>
        /// The 16-bit counterpart of the indexed overload, with the same fallback when the index is
        /// past the end.
        /// </summary>
        public static Boolean ToRegisterValue(PowerRegister sourcePowerRegister, UInt16 sourceRegisterValue, Int32 indexSettingAddress, out UInt32 destinationRegisterValue)
        {
            Boolean returnResult = false;

            destinationRegisterValue = sourceRegisterValue;

            if (sourcePowerRegister.SettingAddress.Count > 0 && indexSettingAddress < sourcePowerRegister.SettingAddress.Count)
            {
                destinationRegisterValue = Convert.ToUInt32(sourceRegisterValue & sourcePowerRegister.SettingAddress[indexSettingAddress].ValueMask);
            }
            else
            {
                destinationRegisterValue = sourceRegisterValue;
            }

            return returnResult;
        }

        #endregion
    }
}
