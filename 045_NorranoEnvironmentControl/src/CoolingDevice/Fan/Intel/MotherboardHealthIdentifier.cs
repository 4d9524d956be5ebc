/*
 * Determines the Intel board's health group number. The chip's raw number, fetched through the
 * base class's lazily created smart-fan wrapper, is reduced with
 * MotherboardHealthIdentifierMask.ToHealthNumber and accepted only when the masked value is a
 * declared MotherboardHealthIdentification member other than Unknown. If it is not accepted, the
 * model string of a Motherboard object, created on first use and kept in the shared
 * m_motherboardInfo field, is compared against a known model name. Errors on either path are
 * caught and reported as Unknown or 0, never thrown.
 */
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.Processor;
namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel
{
    using System;
    using Norrano.EnvironmentControl.Common;

    //
    //  Provides properties identifying the Mother Board Health chip.
    //
    internal class MotherboardHealthIdentifier : MotherboardHealthIdentifierBase
    {
        /// <summary>
        /// Compared case-insensitively with the board's whole model string in the model-based
        /// fallback; a match yields the corresponding enum member.
        /// </summary>
        private const string STR_MODEL_G1_SNIPER_B6 = "G1.Sniper B6";

        //
        //  Performs the class initialization.
        //
        public MotherboardHealthIdentifier()
            :   base()
        {
            // Initializes
            this.Vendor = ComputerSystemHardware.Processor.ProcessorVendors.Intel;
        }

        //
        //  Retrieves the health ID number.
        //
        [Obsolete]
        public void GetGroupNumber(out UInt32 pGroupNumber, bool bUsingExceptionTableWhenUnknwoNumber)
        {
            MotherboardHealthIdentification mbGroupNumber = 0;

            // A nonzero raw chip number is returned unmasked and unchecked. Only a zero raw number
            // with the flag set reaches the model lookup, whose enum result is cast back to uint.
            // Any exception leaves 0.
            try
            {
                // Gets
                this.RetrieveGroupNumber(out pGroupNumber);

                // Validates
                if (pGroupNumber > 0)
                {
                    return;
                }

                // Filter
                if (bUsingExceptionTableWhenUnknwoNumber == false)
                {
                    return;
                }

                // Validates
                if (this.m_motherboardInfo == null)
                {
                    // Creates
                    this.m_motherboardInfo = new ComputerSystemHardware.Mainboard.Motherboard();
                }

                // Gets
                this.RetrieveGroupNumber(this.m_motherboardInfo.Model, out mbGroupNumber);

                // Initializes
                pGroupNumber = (UInt32)mbGroupNumber;
            }
            catch
            {
                // Initializes
                pGroupNumber = 0;
            }
        }

        public void GetGroupNumber(out MotherboardHealthIdentification pGroupNumber)
        {
            uint rawGroupNumber = 0;
            uint rawGroupNumberMask = 0;
            MotherboardHealthIdentification mbGroupNumber = 0;

            // Initializes
            pGroupNumber = MotherboardHealthIdentification.Unknown;

            try
            {
                // Gets
                RetrieveGroupNumber(out rawGroupNumber);

                // Validates
                if (rawGroupNumber > 0)
                {
                    // The mask keeps only bits 15-8 and 3-0, so a raw 0x12A5 becomes 0x1205;
                    // IsSupport(uint) masks again, which leaves 0x1205 unchanged.
                    rawGroupNumberMask = MotherboardHealthIdentifierMask.ToHealthNumber(rawGroupNumber);

                    if (this.IsSupport(rawGroupNumberMask))
                    {
                        // Converts
                        mbGroupNumber = (MotherboardHealthIdentification)rawGroupNumberMask;

                        // Sets
                        pGroupNumber = mbGroupNumber;
                    }
                }
            }
            catch
            {
                pGroupNumber = MotherboardHealthIdentification.Unknown;
            }

            // Any nonzero result from the chip path returns here, before the Motherboard object is
            // created.
            if ((int)pGroupNumber != 0)
            {
                return;
            }

            try
            {
                // Validates
                if (this.m_motherboardInfo == null)
                {
                    // Creates
                    this.m_motherboardInfo = new ComputerSystemHardware.Mainboard.Motherboard();
                }

                // Gets
                this.RetrieveGroupNumber(this.m_motherboardInfo.Model, out pGroupNumber);
            }
            catch
            {
                // Initializes
                pGroupNumber = 0;
            }
        }

        /// <summary>
        /// Applies the same mask as GetGroupNumber, so raw numbers that differ only in bits 7-4 are
        /// judged alike: 0x12A5 and 0x1235 both check as 0x1205.
        /// </summary>
        public override bool IsSupport(uint groupNumber)
        {
            bool isSupported = false;
            MotherboardHealthIdentification healthID = MotherboardHealthIdentification.Unknown;
            uint healid = 0;

            try
            {
                // Gets
                healid = MotherboardHealthIdentifierMask.ToHealthNumber(groupNumber);

                // Initializes
                healthID = (MotherboardHealthIdentification)healid;

                // Checks
                isSupported = this.CheckSupport(healthID);
            }
            catch
            {
                // Initializes
                isSupported = false;
            }

            return isSupported;
        }

        public bool IsSupport(MotherboardHealthIdentification groupNumber)
        {
            return this.CheckSupport(groupNumber);
        }

        //
        //  Returns value indicating whether or not the SIO is reverse arrangement (or not).
        //
        public virtual bool IsReverseArrangement(MotherboardHealthIdentification groupNumber)
        {
            bool result = false;

            MotherboardHealthIdentification mbGroupNumber = groupNumber;

            // Exactly one group number answers true; every other value, Unknown included, falls to
            // the default branch.
            switch (mbGroupNumber)
            {
                case MotherboardHealthIdentification.G15E1F14_9_657DC6D7:
                    // Initializes.
                    result = true;
                    break;

                default:
                    // Initializes.
                    result = false;
                    break;
            }

            return result;
        }

        /// <summary>
        /// A null or empty model leaves Unknown. Otherwise only a case-insensitive match of the
        /// entire string sets the group number, so a model with extra text around the name does not
        /// match.
        /// </summary>
        private void RetrieveGroupNumber(string motherboardModel, out MotherboardHealthIdentification pGroupNumber)
        {
            // Initializes
            pGroupNumber = MotherboardHealthIdentification.Unknown;

            // Validates
            if (string.IsNullOrEmpty(motherboardModel))
            {
                return;
            }

            if (string.Compare(motherboardModel, STR_MODEL_G1_SNIPER_B6, true) == 0)
            {
                pGroupNumber = MotherboardHealthIdentification.G1_Sniper_B6;
            }
        }

        /// <summary>
        /// Returns true only for a value other than Unknown that equals a declared member. Casting
        /// an arbitrary uint to the enum does not fail, so this scan is what turns undeclared
        /// numbers into false.
        /// </summary>
        private bool CheckSupport(MotherboardHealthIdentification healthid)
        {
            bool isMatch = false;

            if (healthid == MotherboardHealthIdentification.Unknown)
            {
                return isMatch;
            }

            foreach (MotherboardHealthIdentification item in Enum.GetValues(typeof(MotherboardHealthIdentification)))
            {
                if (healthid == item)
                {
                    isMatch = true;
                    break;
                }
            }

            return isMatch;
        }
    }
}
