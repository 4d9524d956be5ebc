/*
 * Maps memory addresses to bit positions of a 16-bit BIOS decode enable register, and reads or
 * builds values of that register. ToBIOSDecodeEnableBit looks an address up first in the
 * data-space table, then in the feature-space table, and turns the matched field into a one-bit
 * mask. IsEnable tests the bit for a field, and Enable returns a new value with that bit set or
 * cleared while leaving Value unchanged. A field's numeric value is its bit position, with
 * Disable_FWH mapped to bit 0.
 */
using System;

namespace Norrano.ComputerSystemHardware.PCI.ISABridge.Intel.LPCInterface.ConfigurationRegisters
{
    internal class IntelBIOSDecodeEnableRegisterValue : IEquatable<IntelBIOSDecodeEnableRegisterValue>
    {
        private ushort m_registerValue = 0;

        public ushort Value
        {
            get { return m_registerValue; }
            set
            {
                // Only the raw value is stored; no field is parsed from it.
                if (m_registerValue == value) return;
                else
                {
                    m_registerValue = value;
                }
            }
        }

        /// <summary>
        /// Returns 0 for a zero address or for one found in neither table. Example: 0xFF100000 is
        /// outside the data-space table, so the feature-space lookup returns E50, the same field as
        /// 0xFF500000, and the result is 1 shifted left by E50's value.
        /// </summary>
        public static ushort ToBIOSDecodeEnableBit (uint sourceMemoryBaseAddress)
        {
            ushort retValue = 0;
            ushort whichBit4BDE = 0;
            IntelBIOSDecodeEnableFieldTypes whichFieldType = IntelBIOSDecodeEnableFieldTypes.Unknown;

            if (sourceMemoryBaseAddress == 0) return retValue;
            whichFieldType = FindBiosRange4DataSpace (sourceMemoryBaseAddress);
            if (whichFieldType == IntelBIOSDecodeEnableFieldTypes.Unknown)
            {
                whichFieldType = FindBiosRange4FeatureSpace (sourceMemoryBaseAddress);
                if (whichFieldType == IntelBIOSDecodeEnableFieldTypes.Unknown)
                    return retValue;
            }
            // The enum value is used as the shift count. A value of 0 gives 0x0001 directly;
            // values from 16 to 31 shift past the ushort, and the cast leaves 0.
            whichBit4BDE = (ushort)whichFieldType;
            if (whichBit4BDE > 0)
                retValue = (ushort)(0x0001 << whichBit4BDE);
            else retValue = 0x0001;
            return retValue;
        }

        #region methods
        /// <summary>
        /// Copies through the Value setter into a new object.
        /// </summary>
        public object Clone ()
        {
            return (new IntelBIOSDecodeEnableRegisterValue (){
                Value = Value
            });
        }

        // one of bios decode addresses
        public bool IsEnable (IntelBIOSDecodeEnableFieldTypes targetField)
        {
            // Returns false for a zero register. Otherwise it tests bit (int)targetField, or bit 0
            // for Disable_FWH or a field of value 0. Example: Value 0x0011 reports true for a
            // field of value 4 and for bit 0, and false for a field of value 1.
            bool retValue = false;
            int whichBit = 0;
            ushort checkValue = 0x0001;

            if (Value == 0) return retValue;
            if (targetField != IntelBIOSDecodeEnableFieldTypes.Disable_FWH)
                whichBit = (int)targetField;

            #region which bit?
            if (whichBit > 0)
            {
                retValue = ((Value & (checkValue << whichBit)) > 0) ? true : false;
            }
            else
            {
                retValue = ((Value & checkValue) > 0) ? true : false;
            }
            #endregion

            return retValue;
        }

        // one of bios decode addresses
        public ushort Enable (IntelBIOSDecodeEnableFieldTypes targetField
            , bool bEnable)
        {
            // Computes a new register value and returns it without storing it, so callers must
            // assign the result to Value themselves. Example with Value 0x0001 and a field of
            // value 4: enabling returns 0x0011, and disabling returns 0x0001 unchanged. Disabling
            // when the register is zero returns 0 at once.
            ushort retValue = 0;
            int whichBit = 0;
            ushort enable = 0x0001;    // default : the first bit

            if (Value == 0 && !bEnable) return retValue;
            if (targetField != IntelBIOSDecodeEnableFieldTypes.Disable_FWH)
                whichBit = (int)targetField;

            #region which bit?
            if (bEnable)    // use a legacy area
            {
                if (whichBit > 0)
                {
                    // Positions 16 to 31 are lost by the ushort cast, so enabling them returns
                    // Value unchanged.
                    enable = (ushort)(0x0001 << whichBit);
                }

                retValue = (ushort)(Value | enable);
            }
            else
            {   // do not use a legacy area
                // Clears bit whichBit, which is 0 for Disable_FWH, so disabling that field clears
                // bit 0.
                retValue = ZeroBit (Value, whichBit);
            }
            #endregion

            return retValue;
        }

        /// <summary>
        /// other must not be null; only the raw Value is compared.
        /// </summary>
        public bool Equals (IntelBIOSDecodeEnableRegisterValue other)
        {
            bool retValue = false;

            if (Value != other.Value)
                return retValue;
            retValue = true;
            return retValue;
        }

        private ushort ZeroBit (ushort value, int position)
        {
            return ((ushort)(value & ~(0x0001 << position)));
        }

        // search bios range at 4G area (data space)
        private static IntelBIOSDecodeEnableFieldTypes FindBiosRange4DataSpace (uint sourceMemoryBaseAddress)
        {
            // The windows do not overlap, so the first range that contains the address is the only
            // one. Covered here: four 1 MB windows from 0xFF400000 to 0xFF7FFFFF (E40 to E70), two
            // 64 KB windows from 0x000E0000 to 0x000FFFFF (LEE, LFE), and eight 512 KB windows
            // from 0xFFC00000 to 0xFFFFFFFF (EC0 to EF8). Addresses from 0xFF000000 to 0xFF3FFFFF
            // and from 0xFF800000 to 0xFFBFFFFF stay Unknown and go to the feature-space lookup.
            IntelBIOSDecodeEnableFieldTypes retValue = IntelBIOSDecodeEnableFieldTypes.Unknown;

            if (sourceMemoryBaseAddress == 0) return retValue;

            #region 4G addresss
            if (sourceMemoryBaseAddress >= 0xFF400000 &&
                sourceMemoryBaseAddress <= 0xFF4FFFFF)
            {
                retValue = IntelBIOSDecodeEnableFieldTypes.E40;
            }
            else if (sourceMemoryBaseAddress >= 0xFF500000 &&
                     sourceMemoryBaseAddress <= 0xFF5FFFFF)
            {
                retValue = IntelBIOSDecodeEnableFieldTypes.E50;
            }
            else if (sourceMemoryBaseAddress >= 0xFF600000 &&
                     sourceMemoryBaseAddress <= 0xFF6FFFFF)
            {
                retValue = IntelBIOSDecodeEnableFieldTypes.E60;
            }
            else if (sourceMemoryBaseAddress >= 0xFF700000 &&
                     sourceMemoryBaseAddress <= 0xFF7FFFFF)
            {
                retValue = IntelBIOSDecodeEnableFieldTypes.E70;
            }
            #endregion
            #region <1MB BIOS address
            else if (sourceMemoryBaseAddress >= 0x000E0000 &&		// L_E Start Address
                     sourceMemoryBaseAddress <= 0x000EFFFF)			// L_E End Address
            {
                retValue = IntelBIOSDecodeEnableFieldTypes.LEE;
            }
            else if (sourceMemoryBaseAddress >= 0x000F0000 &&		// L_F Start Address
                     sourceMemoryBaseAddress <= 0x000FFFFF)			// L_F End Address
            {
                retValue = IntelBIOSDecodeEnableFieldTypes.LFE;
            }
            #endregion
            #region 4G Optional Address Range
            // 512K ranges for BIOS
            else if (sourceMemoryBaseAddress >= 0xFFC00000 &&
                     sourceMemoryBaseAddress <= 0xFFC7FFFF)
            {
                retValue = IntelBIOSDecodeEnableFieldTypes.EC0;
            }
            else if (sourceMemoryBaseAddress >= 0xFFC80000 &&
                     sourceMemoryBaseAddress <= 0xFFCFFFFF)
            {
                retValue = IntelBIOSDecodeEnableFieldTypes.EC8;
            }
            else if (sourceMemoryBaseAddress >= 0xFFD00000 &&
                     sourceMemoryBaseAddress <= 0xFFD7FFFF)
            {
                retValue = IntelBIOSDecodeEnableFieldTypes.ED0;
            }
            else if (sourceMemoryBaseAddress >= 0xFFD80000 &&
                     sourceMemoryBaseAddress <= 0xFFDFFFFF)
            {
                retValue = IntelBIOSDecodeEnableFieldTypes.ED8;
            }
            else if (sourceMemoryBaseAddress >= 0xFFE00000 &&
                     sourceMemoryBaseAddress <= 0xFFE7FFFF)
            {
                retValue = IntelBIOSDecodeEnableFieldTypes.EE0;
            }
            else if (sourceMemoryBaseAddress >= 0xFFE80000 &&
                     sourceMemoryBaseAddress <= 0xFFEFFFFF)
            {
                retValue = IntelBIOSDecodeEnableFieldTypes.EE8;
            }
            else if (sourceMemoryBaseAddress >= 0xFFF00000 &&
                     sourceMemoryBaseAddress <= 0xFFF7FFFF)
            {
                retValue = IntelBIOSDecodeEnableFieldTypes.EF0;
            }
            else if (sourceMemoryBaseAddress >= 0xFFF80000 &&
                     sourceMemoryBaseAddress <= 0xFFFFFFFF)
            {
                // The last window ends at 0xFFFFFFFF, the top of the uint range, so every address
                // from 0xFFF80000 up maps to EF8.
                retValue = IntelBIOSDecodeEnableFieldTypes.EF8;
            }
            #endregion

            return (retValue);
        }

        // search bios range at 4G area (feature space)
        private static IntelBIOSDecodeEnableFieldTypes FindBiosRange4FeatureSpace (uint sourceMemoryBaseAddress)
        {
            // Mirrors the data-space table 4 MB lower: 0xFF000000–0xFF3FFFFF gives E40 to E70, and
            // 0xFF800000–0xFFBFFFFF gives EC0 to EF8, so each of these fields answers for two
            // windows. Nothing below 0xFF000000 matches here, so LEE and LFE come only from the
            // data-space table.
            IntelBIOSDecodeEnableFieldTypes retValue = IntelBIOSDecodeEnableFieldTypes.Unknown;

            if (sourceMemoryBaseAddress == 0) return retValue;

            #region 4G Optional Address Range
            if (sourceMemoryBaseAddress >= 0xFF000000 &&
                sourceMemoryBaseAddress <= 0xFF0FFFFF)
            {
                retValue = IntelBIOSDecodeEnableFieldTypes.E40;
            }
            else if (sourceMemoryBaseAddress >= 0xFF100000 &&
                     sourceMemoryBaseAddress <= 0xFF1FFFFF)
            {
                retValue = IntelBIOSDecodeEnableFieldTypes.E50;
            }
            else if (sourceMemoryBaseAddress >= 0xFF200000 &&
                     sourceMemoryBaseAddress <= 0xFF2FFFFF)
            {
                retValue = IntelBIOSDecodeEnableFieldTypes.E60;
            }
            else if (sourceMemoryBaseAddress >= 0xFF300000 &&
                     sourceMemoryBaseAddress <= 0xFF3FFFFF)
            {
                retValue = IntelBIOSDecodeEnableFieldTypes.E70;
            }
            else if (sourceMemoryBaseAddress >= 0xFF800000 &&
                     sourceMemoryBaseAddress <= 0xFF87FFFF)
            {
                retValue = IntelBIOSDecodeEnableFieldTypes.EC0;
            }
            else if (sourceMemoryBaseAddress >= 0xFF880000 &&
                     sourceMemoryBaseAddress <= 0xFF8FFFFF)
            {
                retValue = IntelBIOSDecodeEnableFieldTypes.EC8;
            }
            else if (sourceMemoryBaseAddress >= 0xFF900000 &&
                     sourceMemoryBaseAddress <= 0xFF97FFFF)
            {
                retValue = IntelBIOSDecodeEnableFieldTypes.ED0;
            }
            else if (sourceMemoryBaseAddress >= 0xFF980000 &&
                     sourceMemoryBaseAddress <= 0xFF9FFFFF)
            {
                retValue = IntelBIOSDecodeEnableFieldTypes.ED8;
            }
            else if (sourceMemoryBaseAddress >= 0xFFA00000 &&
                     sourceMemoryBaseAddress <= 0xFFA7FFFF)
            {
                retValue = IntelBIOSDecodeEnableFieldTypes.EE0;
            }
            else if (sourceMemoryBaseAddress >= 0xFFA80000 &&
                     sourceMemoryBaseAddress <= 0xFFAFFFFF)
            {
                retValue = IntelBIOSDecodeEnableFieldTypes.EE8;
            }
            else if (sourceMemoryBaseAddress >= 0xFFB00000 &&
                     sourceMemoryBaseAddress <= 0xFFB7FFFF)
            {
                retValue = IntelBIOSDecodeEnableFieldTypes.EF0;
            }
            else if (sourceMemoryBaseAddress >= 0xFFB80000 &&
                     sourceMemoryBaseAddress <= 0xFFBFFFFF)
            {
                retValue = IntelBIOSDecodeEnableFieldTypes.EF8;
            }
            #endregion

            return (retValue);
        }
        #endregion
    }
}
