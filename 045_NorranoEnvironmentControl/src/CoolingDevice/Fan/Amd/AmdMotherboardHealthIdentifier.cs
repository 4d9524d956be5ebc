/*
 * Works out the AMD board's health group number. The chip's raw number, read through the base
 * class's lazily created smart-fan wrapper, is accepted only when it is nonzero and equals a
 * defined AmdMotherboardHealthIdentification member. Otherwise a model-based lookup runs on a
 * Motherboard object that is created on first use and kept in the shared m_motherboardInfo field.
 * All support checks end in CheckSupport, and every failure becomes Unknown instead of an
 * exception, so callers only need to test the returned value.
 */
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.Processor;
namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Amd
{
    using System;
    using Norrano.EnvironmentControl.CoolingDevice.Fan.Intel;
    using Norrano.EnvironmentControl.Common;

    //
    //  Provides properties identifying the Mother Board Health chip.
    //
    internal class AmdMotherboardHealthIdentifier : MotherboardHealthIdentifierBase
    {
        //
        //  Performs the class initialization.
        //
        public AmdMotherboardHealthIdentifier()
            :   base()
        {
            // Initializes
            this.Vendor = Norrano.Processor.ProcessorVendors.Amd;
        }

        //
        //  Retrieves the health ID (Amd Health Group Number).
        //
        public void GetGroupNumber(out AmdMotherboardHealthIdentification pGroupNumber)
        {
            UInt32 groupNumber = 0;
            AmdMotherboardHealthIdentification mbGroupNumber = 0;

            // Initializes
            pGroupNumber = AmdMotherboardHealthIdentification.Unknown;

            try
            {
                // Gets
                RetrieveGroupNumber(out groupNumber);

                // A zero raw number means the chip reported nothing or the query failed, because
                // the base RetrieveGroupNumber turns its exceptions into 0. Unlike the Intel
                // identifier, the raw number is cast to the enum without masking, so it must match
                // a member exactly; for example a raw 0x1205 passes only if some member has
                // exactly that value.
                if (groupNumber > 0 &&
                    this.IsSupport(groupNumber) == true)
                {
                    // Converts
                    mbGroupNumber = (AmdMotherboardHealthIdentification)groupNumber;

                    // Checks
                    this.CheckSupport(mbGroupNumber);

                    // Sets
                    pGroupNumber = mbGroupNumber;
                }
            }
            catch
            {
                // Initializes
                pGroupNumber = AmdMotherboardHealthIdentification.Unknown;
            }

            // Any nonzero result from the chip path returns here, before the Motherboard object is
            // created; only a result that converts to zero reaches the model-based lookup.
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
                pGroupNumber = AmdMotherboardHealthIdentification.Unknown;
            }
        }

        /// <summary>
        /// Overrides the base check, which always answers false, by casting the raw number straight
        /// to the enum. The cast accepts any value, so CheckSupport's scan is what rejects numbers
        /// that no member carries, and an exception inside it yields false.
        /// </summary>
        public override bool IsSupport(uint groupNumber)
        {
            bool isSupported = false;
            AmdMotherboardHealthIdentification healthID = AmdMotherboardHealthIdentification.Unknown;

            try
            {
                // Initializes
                healthID = (AmdMotherboardHealthIdentification)groupNumber;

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

        public bool IsSupport(AmdMotherboardHealthIdentification groupNumber)
        {
            return this.CheckSupport(groupNumber);
        }

        private void RetrieveGroupNumber(string motherboardModel, out AmdMotherboardHealthIdentification pGroupNumber)
        {
            // Initializes
            pGroupNumber = AmdMotherboardHealthIdentification.Unknown;
        }

        /// <summary>
        /// Returns true only for a value other than Unknown that equals a declared member.
        /// Enum.GetValues lists just the declared members, so a number cast from raw input that
        /// matches none of them falls through the loop and stays false.
        /// </summary>
        private bool CheckSupport(AmdMotherboardHealthIdentification healthid)
        {
            bool isMatch = false;

            if (healthid == AmdMotherboardHealthIdentification.Unknown)
            {
                return isMatch;
            }

            foreach (AmdMotherboardHealthIdentification item in Enum.GetValues(typeof(AmdMotherboardHealthIdentification)))
            {
                if (healthid == item)
                {
                    isMatch = true;
                    break;
                }
            }

            return isMatch;
        }

        private bool CheckSupportOld(AmdMotherboardHealthIdentification healthid)
        {
            bool isMatch = false;

            switch (healthid)
            {
                case AmdMotherboardHealthIdentification.G66MS_967CC3BD:
                case AmdMotherboardHealthIdentification.G65JM_15098BC6:
                case AmdMotherboardHealthIdentification.G71JM_0CA49854:
                case AmdMotherboardHealthIdentification.G71MS_2B5C2C80:
                    // Initializes.
                    isMatch = true;
                    break;

                default:
                    isMatch = false;
                    break;
            }

            return isMatch;
        }
    }
}
