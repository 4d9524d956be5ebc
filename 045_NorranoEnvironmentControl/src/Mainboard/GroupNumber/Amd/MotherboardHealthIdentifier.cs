using System;
using System.Diagnostics.CodeAnalysis;
using Norrano.EnvironmentControl.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using ComputerSystemHardware = Norrano.ComputerSystemHardware;

namespace Norrano.EnvironmentControl.Mainboard.GroupNumber.Amd
{
    /// <summary>
    /// AMD counterpart of the Intel group identifier, checking against
    /// AmdMotherboardGroupIdentification.
    /// </summary>
    internal class AmdMotherboardGroupIdentifier : MotherboardHealthIdentifierBase
    {
        private static AmdMotherboardGroupIdentifier m_instance = null;

        public AmdMotherboardGroupIdentifier()
        {
            Vendor = Norrano.Processor.ProcessorVendors.Amd;
            GroupNumber = 0x00000000;
        }

        public static AmdMotherboardGroupIdentifier Instance
        {
            get
            {
                // Lazy singleton without locking, as on the Intel side.
                return m_instance ?? (m_instance = new AmdMotherboardGroupIdentifier());
            }
        }

        /// <summary>
        /// Always leaves pGroupNumber set; it is None on an exception, a zero result, or a value
        /// with no matching enum member.
        /// </summary>
        public void GetGroupNumber(out AmdMotherboardGroupIdentification pGroupNumber)
        {
            UInt64 nGroupNumber = 0;
            UInt64 nHealthIdentificatioin = 0;
            AmdMotherboardGroupIdentification healthid = AmdMotherboardGroupIdentification.None;
            pGroupNumber = AmdMotherboardGroupIdentification.None;
            try
            {
                RetrieveGroupNumber(out nGroupNumber);
                if (nGroupNumber > 0)
                {
                    nHealthIdentificatioin = nGroupNumber;
                    if (this.IsSupport(nHealthIdentificatioin))
                    {
                        healthid = (AmdMotherboardGroupIdentification)nHealthIdentificatioin;
                        pGroupNumber = healthid;
                    }
                }
            }
            catch
            {
                pGroupNumber = AmdMotherboardGroupIdentification.None;
            }
        }

        public virtual bool IsSupport(UInt64 groupNumber)
        {
            bool result = false;
            AmdMotherboardGroupIdentification healthid = AmdMotherboardGroupIdentification.None;

            try
            {
                healthid = (AmdMotherboardGroupIdentification)groupNumber;
                result = CheckSupport(healthid);
            }
            catch
            {
                result = false;
            }
            return result;
        }

        public bool IsSupport(AmdMotherboardGroupIdentification groupNumber)
        {
            return CheckSupport(groupNumber);
        }

        public virtual bool IsReverseArrangement(AmdMotherboardGroupIdentification groupNumber)
        {
            return false;
        }

        /// <summary>
        /// Linear scan over the declared members; None is rejected before the loop, so it never
        /// counts as supported.
        /// </summary>
        private bool CheckSupport(AmdMotherboardGroupIdentification healthid)
        {
            bool result = false;

            if (healthid == AmdMotherboardGroupIdentification.None)
            {
                return result;
            }
            foreach (AmdMotherboardGroupIdentification nHealthID in Enum.GetValues(typeof(AmdMotherboardGroupIdentification)))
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

    /// <summary>
    /// Resolves the AMD health number, falling back to a lookup by board model when the retrieved
    /// number is zero or unsupported.
    /// </summary>
    internal class AmdMotherboardHealthIdentifier : MotherboardHealthIdentifierBase
    {
        private static AmdMotherboardHealthIdentifier m_instance = null;

        public AmdMotherboardHealthIdentifier()
        {
            Vendor = Norrano.Processor.ProcessorVendors.Amd;
        }

        public static AmdMotherboardHealthIdentifier Instance
        {
            get
            {
                return m_instance ?? (m_instance = new AmdMotherboardHealthIdentifier());
            }
        }

        public void GetGroupNumber(out AmdMotherboardHealthIdentification pGroupNumber)
        {
            UInt32 nGroupNumber = 0;
            UInt32 nHealthIdentificatioin = 0;
            AmdMotherboardHealthIdentification healthid = AmdMotherboardHealthIdentification.None;
            pGroupNumber = AmdMotherboardHealthIdentification.None;
            try
            {
                RetrieveGroupNumber(out nGroupNumber);
                // Zero and undefined values skip straight to the model-based fallback below.
                if (nGroupNumber > 0 && this.IsSupport(nGroupNumber))
                {
                    nHealthIdentificatioin = nGroupNumber;
                    healthid = (AmdMotherboardHealthIdentification)nHealthIdentificatioin;
                    // The result is ignored here; support was already confirmed by IsSupport on
                    // the line above.
                    CheckSupport(healthid);
                    pGroupNumber = healthid;
                }
            }
            catch
            {
                pGroupNumber = AmdMotherboardHealthIdentification.None;
            }
            // Stop at the first source that gives a defined identification; the model lookup runs
            // only when the number gave None.
            if (pGroupNumber != AmdMotherboardHealthIdentification.None) return;
            try
            {
                // The board info object is created once and reused on later calls.
                if (m_motherboardInfo == null)
                {
                    m_motherboardInfo = new ComputerSystemHardware.Mainboard.Motherboard();
                }
                // The model lookup currently always yields the value 0, so the fallback result
                // depends on what member, if any, has that value.
                RetrieveGroupNumber(m_motherboardInfo.Model, out pGroupNumber);
            }
            catch
            {
                pGroupNumber = AmdMotherboardHealthIdentification.None;
            }
        }

        /// <summary>
        /// Undefined numbers give false rather than an enum holding an unnamed value.
        /// </summary>
        public override bool IsSupport(UInt32 groupNumber)
        {
            bool result = false;
            AmdMotherboardHealthIdentification healthid = AmdMotherboardHealthIdentification.None;

            try
            {
                healthid = (AmdMotherboardHealthIdentification)groupNumber;
                result = CheckSupport(healthid);
            }
            catch
            {
                result = false;
            }
            return result;
        }

        public bool IsSupport(AmdMotherboardHealthIdentification groupNumber)
        {
            return this.CheckSupport(groupNumber);
        }

        /// <summary>
        /// 依主機板型號取得群組編號
        /// </summary>
        private void RetrieveGroupNumber(string motherboardModel, out AmdMotherboardHealthIdentification pGroupNumber)
        {
            pGroupNumber = 0;
        }

        private bool CheckSupport(AmdMotherboardHealthIdentification healthid)
        {
            bool result = false;

            if (healthid == AmdMotherboardHealthIdentification.None)
            {
                return result;
            }

            // The cast gives a typed array so the loop compares enum values directly.
            foreach (AmdMotherboardHealthIdentification nHealthID in Enum.GetValues(typeof(AmdMotherboardHealthIdentification)) as AmdMotherboardHealthIdentification[])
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
