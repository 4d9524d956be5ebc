using System;

namespace Norrano.ComputerSystemHardware.Storage.Controllers
{
    /// <summary>
    /// Version 1 rules: the model number prefix decides between Norrano and Seltevia, and a serial
    /// number must be 14 characters starting with "sn".
    /// </summary>
    internal class ProductNamingConventionV1 : ProductNamingConventionBase
    {
        protected const Int32 VAL_INDEX_0_PREFIX_GP = 0;
        protected const Int32 VAL_INDEX_9_PREFIX_GP = 9;

        protected const String TXT_PREFIX_GP_DASH = "gp-";
        protected const String TXT_PREFIX_GP_DASH_GS = "gp-gs";
        protected const String TXT_PREFIX_GP_DASH_AS = "gp-as";
        protected const String TXT_PREFIX_GP_DASH_ARS = "gp-ars";

        protected const String TXT_PREFIX_SERIAL_NUMBER = "sn";

        protected const Int32 VAL_SERIAL_NUMBER_LEN = 14;


        public ProductNamingConventionV1()
        {
            RuleVersion = ProductNamingRules.Version1;
        }

        public override StorageManufacturers ToManufacturer(String sourceModelNumber)
        {
            StorageManufacturers retValue = StorageManufacturers.Unknown;

            // A null, empty or whitespace model returns Unknown.
            if (String.IsNullOrEmpty(sourceModelNumber) ||
                String.IsNullOrWhiteSpace(sourceModelNumber))
            {
                return retValue;
            }

            retValue = ToNorranoManufacturerByModel(sourceModelNumber);

            return retValue;
        }

        /// <summary>
        /// Both values are required. If either is missing the result is Unknown, even when the
        /// model alone would match.
        /// </summary>
        public override StorageManufacturers ToManufacturer(String sourceModelNumber, String sourceSerialNumber)
        {
            StorageManufacturers retValue = StorageManufacturers.Unknown;

            if (String.IsNullOrEmpty(sourceModelNumber) ||
                String.IsNullOrWhiteSpace(sourceModelNumber))
            {
                return retValue;
            }

            if (String.IsNullOrEmpty(sourceSerialNumber) ||
                String.IsNullOrWhiteSpace(sourceSerialNumber))
            {
                return retValue;
            }

            retValue = ToManufacturer(sourceModelNumber);

            // A Norrano or Seltevia match from the model survives only if the serial format is
            // correct. Otherwise the result drops to Unknown.
            switch (retValue)
            {
                case StorageManufacturers.Seltevia:
                case StorageManufacturers.Norrano:
                    {
                        if (IsSerialNumberFormatCorrect(sourceSerialNumber))
                        {
                            break;
                        }

                        retValue = StorageManufacturers.Unknown;
                    }
                    break;

                case StorageManufacturers.RealTek:
                    {
                        // Unilaternally count the storage's vendor will be as "Norrano" if its controller chipset is "RealTek".
                        retValue = StorageManufacturers.Norrano;
                    }
                    break;

                // Any other result, Unknown included, becomes Norrano when the serial passes the
                // format check. This means the serial alone can identify the maker.
                default:
                    {
                        if (IsSerialNumberFormatCorrect(sourceSerialNumber))
                        {
                            retValue = StorageManufacturers.Norrano;
                        }
                    }
                    break;
            }

            return retValue;
        }

        public override Boolean IsSerialNumberFormatCorrect(String sourceSerialNumber)
        {
            Boolean retValue = false;

            if (String.IsNullOrEmpty(sourceSerialNumber) ||
                String.IsNullOrWhiteSpace(sourceSerialNumber))
            {
                return retValue;
            }

            // The prefix must sit at index 0, ignoring case. "SN1234..." passes and "xsn123..."
            // fails.
            if (sourceSerialNumber.IndexOf(TXT_PREFIX_SERIAL_NUMBER,
                StringComparison.InvariantCultureIgnoreCase) != 0)
            {
                // Formatting of the variable "sourceSerialNumber" is incorrect,
                // the serial number should be written by start with "sn".
                return retValue;
            }

            // The length includes the "sn" prefix, so "sn" plus 12 more characters makes 14. The
            // remaining characters are not checked.
            retValue = (sourceSerialNumber.Length == VAL_SERIAL_NUMBER_LEN);

            return retValue;
        }

        /// <summary>
        /// The longer prefixes are tested before the bare "gp-", which would also match all of
        /// them. A prefix counts only at index 0 or 9. IndexOf reports the first occurrence, so a
        /// later copy at index 9 is missed if the same prefix appears earlier.
        /// </summary>
        private StorageManufacturers ToNorranoManufacturerByModel(String sourceModelNumber)
        {
            StorageManufacturers retValue = StorageManufacturers.Unknown;

            Int32 prefixIndex = 0;

            if (String.IsNullOrEmpty(sourceModelNumber) ||
                String.IsNullOrWhiteSpace(sourceModelNumber))
            {
                return retValue;
            }

            prefixIndex = sourceModelNumber.IndexOf(TXT_PREFIX_GP_DASH_GS,
                StringComparison.InvariantCultureIgnoreCase);
            // Index 9 means nine characters come before the prefix. For example,
            // "ABCDEFGHIgp-gs01" yields 9 and maps to Norrano.
            if (prefixIndex == VAL_INDEX_0_PREFIX_GP ||
                prefixIndex == VAL_INDEX_9_PREFIX_GP)
            {
                retValue = StorageManufacturers.Norrano;
            }

            if (retValue != StorageManufacturers.Unknown)
            {
                return retValue;
            }

            prefixIndex = sourceModelNumber.IndexOf(TXT_PREFIX_GP_DASH_AS,
                StringComparison.InvariantCultureIgnoreCase);
            if (prefixIndex == VAL_INDEX_0_PREFIX_GP ||
                prefixIndex == VAL_INDEX_9_PREFIX_GP)
            {
                retValue = StorageManufacturers.Seltevia;
            }

            if (retValue != StorageManufacturers.Unknown)
            {
                return retValue;
            }

            // "gp-as" cannot match "gp-ars", so this pattern needs its own test. It also maps to
            // Seltevia.
            prefixIndex = sourceModelNumber.IndexOf(TXT_PREFIX_GP_DASH_ARS,
                StringComparison.InvariantCultureIgnoreCase);
            if (prefixIndex == VAL_INDEX_0_PREFIX_GP ||
                prefixIndex == VAL_INDEX_9_PREFIX_GP)
            {
                retValue = StorageManufacturers.Seltevia;
            }

            if (retValue != StorageManufacturers.Unknown)
            {
                return retValue;
            }

            // A bare "gp-" at 0 or 9, such as "GP-X100", falls back to Norrano.
            prefixIndex = sourceModelNumber.IndexOf(TXT_PREFIX_GP_DASH,
                StringComparison.InvariantCultureIgnoreCase);
            if (prefixIndex == VAL_INDEX_0_PREFIX_GP ||
                prefixIndex == VAL_INDEX_9_PREFIX_GP)
            {
                retValue = StorageManufacturers.Norrano;
            }

            return retValue;
        }
    }
}
