using System;
using System.Diagnostics.CodeAnalysis;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.Mainboard.GroupNumber;
using ComputerSystemHardware = Norrano.ComputerSystemHardware;

namespace Norrano.EnvironmentControl.Mainboard.GroupNumber.Intel
{
    /// <summary>
    /// Resolves the Intel board group number and checks it against the members of
    /// MotherboardGroupIdentification.
    /// </summary>
    internal class MotherboardGroupIdentifier : MotherboardHealthIdentifierBase
    {
        private static MotherboardGroupIdentifier m_instance = null;

        public MotherboardGroupIdentifier()
        {
            Vendor = Norrano.Processor.ProcessorVendors.Intel;
            GroupNumber = 0x00000000;
        }

        public static MotherboardGroupIdentifier Instance
        {
            get
            {
                // Lazy singleton without locking, so two threads reading Instance at once can each
                // build their own object.
                return m_instance ?? (m_instance = new MotherboardGroupIdentifier());
            }
        }

        /// <summary>
        /// Always leaves pGroupNumber set; it is None when retrieval throws, returns zero, or
        /// returns a value that is not a defined member.
        /// </summary>
        public void GetGroupNumber(out MotherboardGroupIdentification pGroupNumber)
        {
            UInt64 nGroupNumber = 0;
            UInt64 nHealthIdentificatioin = 0;
            MotherboardGroupIdentification healthid = MotherboardGroupIdentification.None;
            pGroupNumber = MotherboardGroupIdentification.None;
            try
            {
                RetrieveGroupNumber(out nGroupNumber);
                // Zero is treated as "no group", so it never reaches the enum check.
                if (nGroupNumber > 0)
                {
                    nHealthIdentificatioin = nGroupNumber;
                    if (this.IsSupport(nHealthIdentificatioin))
                    {
                        healthid = (MotherboardGroupIdentification)nHealthIdentificatioin;
                        pGroupNumber = healthid;
                    }
                }
            }
            catch
            {
                pGroupNumber = MotherboardGroupIdentification.None;
            }
        }

        /// <summary>
        /// Casting a UInt64 to an enum does not throw, so the catch only covers CheckSupport
        /// failures; undefined values fall through to false.
        /// </summary>
        public virtual bool IsSupport(UInt64 groupNumber)
        {
            bool result = false;
            MotherboardGroupIdentification healthid = MotherboardGroupIdentification.None;

            try
            {
                healthid = (MotherboardGroupIdentification)groupNumber;
                result = CheckSupport(healthid);
            }
            catch
            {
                result = false;
            }
            return result;
        }

        public bool IsSupport(MotherboardGroupIdentification groupNumber)
        {
             return CheckSupport(groupNumber);
        }

        public virtual bool IsReverseArrangement(MotherboardGroupIdentification groupNumber)
        {
            return false;
        }

        /// <summary>
        /// A value is supported only if it equals a declared enum member other than None; for
        /// example 0x1234 is rejected unless some member has exactly that value.
        /// </summary>
        private bool CheckSupport(MotherboardGroupIdentification healthid)
        {
            bool result = false;

            if (healthid == MotherboardGroupIdentification.None)
            {
                return result;
            }
            foreach (MotherboardGroupIdentification nHealthID in Enum.GetValues(typeof(MotherboardGroupIdentification)))
            {
                if (healthid == nHealthID)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }
    }
}
