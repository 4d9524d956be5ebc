/*
 * Resolves an Intel motherboard health group number. It asks the fan-control wrapper first,
 * through the inherited RetrieveGroupNumber. When that gives zero, it falls back to matching the
 * board model name against one hardcoded model. The uint overload of GetGroupNumber stores its
 * final answer in the inherited GroupNumber. The enum overload masks the wrapper value with
 * MotherboardHealthIdentifierMask.ToHealthNumber and keeps it only if it is a declared
 * MotherboardHealthIdentification member. Both overloads share one lazily created Motherboard
 * object for the model lookup.
 */
using Norrano.ComputerSystemHardware.Mainboard;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;

using System;
using System.Globalization;

namespace Norrano.EnvironmentControl.Mainboard.GroupNumber.Intel
{
    internal class MotherboardHealthIdentifier : MotherboardHealthIdentifierBase
    {
        /// <summary>
        /// Backs Instance, which builds one identifier on first access and returns that same one
        /// afterwards; the constructor is public, so further instances can still be made directly.
        /// </summary>
        private static MotherboardHealthIdentifier m_instance;

        public MotherboardHealthIdentifier()
            : base()
        {
            Vendor = Norrano.Processor.ProcessorVendors.Intel;
        }

        public static MotherboardHealthIdentifier Instance
        {
            get { return m_instance ?? (m_instance = new MotherboardHealthIdentifier()); }
        }

        /// <summary>
        /// A nonzero wrapper value wins and is returned unmasked. A zero is returned as is unless
        /// bUsingExceptionTableWhenUnknwoNumber is true, in which case the model-name table
        /// decides. Any exception gives 0, and the finally block stores the outcome in GroupNumber,
        /// including on the early returns.
        /// </summary>
        public void GetGroupNumber(out uint pGroupNumber, bool bUsingExceptionTableWhenUnknwoNumber)
        {
            MotherboardHealthIdentification groupID = MotherboardHealthIdentification.None;

            pGroupNumber = 0;

            try
            {
                RetrieveGroupNumber(out pGroupNumber);                
                if (pGroupNumber > 0)
                {
                    return;
                }

                if (!bUsingExceptionTableWhenUnknwoNumber)
                {
                    return;
                }

                if (m_motherboardInfo == null)
                {
                    m_motherboardInfo = new Motherboard();
                }

                RetrieveGroupNumber(m_motherboardInfo.Model, out groupID);
                // The table result is cast to uint, so an unmatched model yields the numeric value
                // of None.
                pGroupNumber = (uint)groupID;
            }
            catch
            {
                pGroupNumber = 0;
            }
            finally
            {
                GroupNumber = pGroupNumber;
            }
        }

        /// <summary>
        /// Unlike the uint overload, this one always falls back to the model-name table whenever
        /// the wrapper value is zero, unsupported or throws. It never writes the table result to
        /// GroupNumber; only the inner wrapper call updates it.
        /// </summary>
        public void GetGroupNumber(out MotherboardHealthIdentification pGroupNumber)
        {
            uint currentIDNumber = 0;
            uint hardcodeGroupID = 0;
            MotherboardHealthIdentification groupID = MotherboardHealthIdentification.None;

            pGroupNumber = MotherboardHealthIdentification.None;            
            try
            {
                RetrieveGroupNumber(out hardcodeGroupID);

                if (hardcodeGroupID > 0)
                {
                    // Example: a wrapper value 0x1234 masks to 0x1204, which is used only if it
                    // equals a declared enum member.
                    currentIDNumber = MotherboardHealthIdentifierMask.ToHealthNumber(hardcodeGroupID);
                    if (IsSupport(currentIDNumber))
                    {
                        groupID = (MotherboardHealthIdentification)currentIDNumber;
                        pGroupNumber = groupID;
                    }
                }
            }
            catch
            {
                pGroupNumber = MotherboardHealthIdentification.None;
            }

            if (pGroupNumber != MotherboardHealthIdentification.None)
            {
                return;
            }

            try
            {
                if (m_motherboardInfo == null)
                {
                    m_motherboardInfo = new Motherboard();
                }

                RetrieveGroupNumber(m_motherboardInfo.Model, out pGroupNumber);
            }
            catch
            {
                pGroupNumber = MotherboardHealthIdentification.None;
            }
        }

        /// <summary>
        /// Masks before checking, so 0x12F4 and 0x1204 get the same answer; any exception during
        /// masking or lookup reports unsupported.
        /// </summary>
        public override bool IsSupport(uint groupNumber)
        {
            bool bSupport = false;
            MotherboardHealthIdentification healthid = MotherboardHealthIdentification.None;

            try
            {
                healthid = (MotherboardHealthIdentification)MotherboardHealthIdentifierMask.ToHealthNumber(groupNumber);
                bSupport = CheckSupport(healthid);
            }
            catch
            {
                bSupport = false;
            }

            return bSupport;
        }

        public bool IsSupport(MotherboardHealthIdentification groupNumber)
        {            
            return CheckSupport(groupNumber);
        }

        public virtual bool IsReverseArrangement(MotherboardHealthIdentification groupNumber)
        {
            bool bRA = false;

            // Only MaxaIII returns true; the method is virtual, so a subclass can answer
            // differently.
            if (groupNumber == MotherboardHealthIdentification.MaxaIII)
            {
                bRA = true;
            }
            else
            {
                bRA = false;
            }

            return bRA;
        }

        private const string STR_MODEL_G1_SNIPER_B6 = "G1.Sniper B6";

        /// <summary>
        /// Case-insensitive, culture-invariant comparison, so "g1.sniper b6" also matches; a null,
        /// empty or other model leaves None.
        /// </summary>
        private void RetrieveGroupNumber(string motherboardModel, out MotherboardHealthIdentification pGroupNumber)
        {            
            pGroupNumber = MotherboardHealthIdentification.None;

            if (string.IsNullOrEmpty(motherboardModel))
            {
                return;
            }

            if (string.Compare(motherboardModel, STR_MODEL_G1_SNIPER_B6, true, CultureInfo.InvariantCulture) == 0)
            {
                pGroupNumber = MotherboardHealthIdentification.G1SniperB6;
            }           
        }

        private bool CheckSupport(MotherboardHealthIdentification healthid)
        {
            bool bExist = false;

            if (healthid == MotherboardHealthIdentification.None)
            {
                return bExist;
            }

            // Membership test against the declared members, needed because casting an arbitrary
            // number to an enum never fails by itself.
            foreach (MotherboardHealthIdentification item in Enum.GetValues(typeof(MotherboardHealthIdentification)))
            {
                if(healthid == item)
                {
                    bExist = true;
                    break;
                }
            }

            return bExist;
        }
    }
}
