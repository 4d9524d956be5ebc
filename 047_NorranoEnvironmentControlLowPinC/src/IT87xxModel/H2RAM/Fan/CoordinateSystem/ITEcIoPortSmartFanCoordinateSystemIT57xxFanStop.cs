/*
 * Gives the IT57xx fan-stop coordinate-system logic byte-wise I/O-port access to the controller's
 * shared RAM, accepting the IT8791E as the chip model. The constructor sets the EC base address
 * and chip details, then aims the inherited address set at the IT5701 fan region. After that it
 * builds the port accessor, reads the content version, and marks the object supported only if the
 * base check accepts it. ReadByteEx and WriteByteEx add the function offset to each space offset.
 * The 16- and 32-bit forms chain those byte calls in little-endian order. Mapping and enabling of
 * shared memory are stubs that succeed.
 */
using System;
using System.Linq;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.CoordinateSystem
{
    /// <summary>
    /// Swaps the base class's memory-mapped storage hooks for port access, while the inherited fan
    /// logic is unchanged.
    /// </summary>
    public class ITEcIoPortSmartFanCoordinateSystemIT57xxFanStop : ITH2RamSmartFanCoordinateSystemIT57xxFanStop
    {
        /// <summary>
        /// Set only when the chip is accepted. A null value makes every read return 0 invalid and
        /// every write return false.
        /// </summary>
        private IT879xECIoPort m_ioPortManager;

        #region constructor / destructor
        /// <summary>
        /// Only IT8791E passes the check. Any other model returns before the base address, chip
        /// model, version or accessor are assigned.
        /// </summary>
        public ITEcIoPortSmartFanCoordinateSystemIT57xxFanStop(ChipModels chip, UInt16 baseAddress, UInt32 h2ramAddressBits, byte version)
        {
            bool status = false;
            int majorVersion = 0;
            int minorVersion = 0;
            IT879x2H2RAMBaseAddressRegisterValue smartFanAddressValue = null;

            m_ioPortManager = null;

            //Designed only for IT8791E.
            if (chip != ChipModels.IT8795E &&
                chip == ChipModels.IT8791E)
            {//Supported devices
                status = true;
            }
            else
            {//Not supported.
                status = false;
            }
            if (!status)
            {
                return;
            }

            ECAddressMap.BaseAddress = baseAddress;

            ChipModel = chip;
            Version = version;
            // Held false until the version check at the end succeeds, so both early returns leave
            // the object unsupported.
            IsSupported = false;

            // The as-cast yields null for other register value types, and then the chip model is
            // not copied onto it.
            smartFanAddressValue = (H2RAMBaseAddressSet.RegisterValue as IT879x2H2RAMBaseAddressRegisterValue);
            if (smartFanAddressValue != null)
            {
                smartFanAddressValue.ChipModel = chip;
            }

            // These two values form the base that each byte access adds its spaceOffset to.
            H2RAMBaseAddressSet.RegisterValue.Value = h2ramAddressBits;
            H2RAMBaseAddressSet.RegisterValue.FunctionOffset = ITEcIoPortInfoParser.EC_SPACE_FAN_IT5701_OFFSET_BASE;
            H2RAMBaseAddressSet.PhysicalMemoryMap.Reset();

            //Update Version
            m_ioPortManager = new IT879xECIoPort();
            // The port accessor exists by now because ReadByteEx gives 0 and invalid while the
            // field is null.
            RetrieveVersion(out majorVersion, out minorVersion);

            //Update Version information retrieved from IT87 IC
            ContentVersion = new Version(majorVersion, minorVersion);

            //Check if the version is supported by H2RamManager AP.
            status = CheckSupport2FeatureVersion(majorVersion, minorVersion);
            // A version the base check rejects ends construction with IsSupported false and no
            // symbol offsets set.
            if (!status)
            {
                return;
            }
            IsSupported = true;

            // Runs only after support is confirmed.
            InitSymbolSpaceOffsets();
        }
        #endregion

        #region Protected method
        /// <summary>
        /// Returns true for either bEnable value, since port access needs nothing switched on.
        /// </summary>
        protected override bool EnableShareMemory(bool bEnable)
        {//For IO port, this function is not useful.
            return true;
        }

        /// <summary>
        /// Always sets the previous status to enabled and returns success.
        /// </summary>
        protected override bool EnableShareMemory(bool bEnable, out bool pPreviousEnableStatus)
        {//For IO port, this function is not supported.
            pPreviousEnableStatus = true;
            return true;
        }

        /// <summary>
        /// Accepts any size and reserves nothing.
        /// </summary>
        protected override bool MountShareMemory(UInt32 shareMemorySize)
        {//For IO port, this function is not useful.
            return true;
        }

        protected override void UnmountShareMemory()
        {
        }

        /// <summary>
        /// Example: a function offset of 0x200 with spaceOffset 4 reads port offset 0x204.
        /// </summary>
        protected override byte ReadByteEx(int spaceOffset, out bool valid)
        {
            byte retValue = 0;
            UInt32 accessOffset = 0;

            valid = false;

            if (m_ioPortManager == null)
            {
                return retValue;
            }

            try
            {
                accessOffset = (uint)(H2RAMBaseAddressSet.RegisterValue.FunctionOffset + spaceOffset);
                valid = m_ioPortManager.Read(accessOffset, out retValue);
            }
            catch (System.Exception)
            {
                // When the accessor throws, valid keeps the false set at entry and the byte
                // returned is 0.
                retValue = 0;
            }
            return retValue;
        }

        /// <summary>
        /// With no null check, a null accessor throws here, and the catch reports false.
        /// </summary>
        protected override bool WriteByteEx(int spaceOffset, byte value)
        {
            bool retStatus = false;
            UInt32 e2ramOffset = 0;
            try
            {
                e2ramOffset = (UInt32)(H2RAMBaseAddressSet.RegisterValue.FunctionOffset + spaceOffset);
                retStatus = m_ioPortManager.Write(e2ramOffset, value);
            }
            catch (System.Exception)
            {
                retStatus = false;
            }
            return retStatus;
        }


        /// <summary>
        /// Little-endian pair: spaceOffset holds the low byte and spaceOffset+1 the high byte. For
        /// example, 0xCD then 0xAB gives 0xABCD. A failed first read returns 0 with valid false.
        /// </summary>
        protected override UInt16 ReadUInt16Ex(int spaceOffset, out bool valid)
        {
            UInt16 retValue = 0;
            int accessOffset = 0;

            byte singleByte = 0;

            valid = false;

            accessOffset = spaceOffset;
            singleByte = ReadByteEx(accessOffset, out valid);
            if (valid)
            {
                // Skipping a zero byte changes nothing, since the result starts at 0.
                if (singleByte != 0)
                {
                    retValue = singleByte;
                }
                valid = false;
                ++accessOffset;
                singleByte = ReadByteEx(accessOffset, out valid);
                // The second byte is merged regardless of its valid flag, which is what the caller
                // sees on return.
                if (singleByte != 0)
                {
                    retValue |= (UInt16)((singleByte) << 8);
                }
            }
            return retValue;
        }

        /// <summary>
        /// Low byte first, then high byte. For example, 0xABCD writes 0xCD then 0xAB. If the low
        /// write fails, the high byte is not written.
        /// </summary>
        protected override bool WriteUInt16Ex(int spaceOffset, UInt16 value)
        {
            bool retStatus = false;
            int accessOffset = 0;
            byte singleByte = 0;

            accessOffset = spaceOffset;

            // A zero value skips the masking, and both writes send 0.
            if (value > 0)
            {
                singleByte = (byte)(value & 0x00FF);
            }
            retStatus = WriteByteEx(accessOffset, singleByte);
            if (!retStatus)
            {
                return retStatus;
            }
            ++accessOffset;

            if (value > 0)
            {
                singleByte = (byte)((value & 0xFF00) >> 8);
            }
            retStatus = WriteByteEx(accessOffset, singleByte);

            return retStatus;
        }

        /// <summary>
        /// Builds the value from four bytes, lowest first. For example, 0x01, 0x02, 0x00, 0x00
        /// gives 0x0201. An invalid byte ends the loop, returning the partial value with valid
        /// false.
        /// </summary>
        protected override UInt32 ReadUInt32Ex(int spaceOffset, out bool valid)
        {
            UInt32 retValue = 0;
            int accessOffset = 0;
            byte singleByte = 0;
            int byteOffset = 0;

            valid = false;

            try
            {
                for (int index = 0; index < 4; ++index)
                {
                    accessOffset = spaceOffset + index;
                    singleByte = ReadByteEx(accessOffset, out valid);
                    if (!valid)
                    {
                        break;
                    }

                    if (singleByte != 0)
                    {
                        if (index == 0)
                        {
                            retValue = singleByte;
                        }
                        else
                        {
                            // Index 1, 2 or 3 shifts by 8, 16 or 24 bits.
                            byteOffset = 8 * index;
                            retValue |= (UInt32)((singleByte) << byteOffset);
                        }
                    }
                }

            }
            catch (System.Exception)
            {
                retValue = 0;
            }
            return retValue;
        }

        /// <summary>
        /// Sends four bytes, lowest first, stopping at the first failed write with higher bytes
        /// unwritten. A zero value sends four zero bytes.
        /// </summary>
        protected override bool WriteUInt32Ex(int spaceOffset, UInt32 value)
        {
            bool retStatus = false;
            int accessOffset = 0;
            byte singleByte = 0;
            int byteOffset = 0;
            try
            {
                for (int index = 0; index < 4; ++index)
                {
                    accessOffset = spaceOffset + index;
                    if (value > 0)
                    {
                        if (index == 0)
                        {
                            singleByte = (byte)(value & 0x000000FF);
                        }
                        else
                        {
                            byteOffset = 8 * index;//index from 0 to 3
                            // For example, 0xAABBCCDD at index 3 shifts by 24, giving 0xAA.
                            singleByte = (byte)((value >> byteOffset) & 0x00FF);
                        }
                    }
                    retStatus = WriteByteEx(accessOffset, singleByte);
                    if (!retStatus)
                    {
                        break;
                    }
                }
            }
            catch (System.Exception)
            {
                retStatus = false;
            }
            return retStatus;
        }
        #endregion
    }
}
