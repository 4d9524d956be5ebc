/*
 * Shared base for health group number identifiers. It asks the EasySmartFanComWrapper singleton
 * for the group number and caches the latest answer in GroupNumber. Later calls with
 * bWithLookupField set can return that cached value instead of querying again. Every retrieval
 * overwrites GroupNumber, writing 0 when the query fails. MotherboardHealthIdentifierMask splits a
 * raw health ID into two bit fields with fixed masks.
 */
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.LowPinCount;
using System;

namespace Norrano.EnvironmentControl.Mainboard.GroupNumber
{
    using Norrano.ComputerSystemHardware.BIOS.EasyMethods;
    using Norrano.ComputerSystemHardware.Mainboard;
    using Norrano.Processor;

    internal abstract class MotherboardHealthIdentifierBase
    {
        /// <summary>
        /// Left null here; derived classes create it on first need for the board model.
        /// </summary>
        protected Motherboard m_motherboardInfo = null;

        public MotherboardHealthIdentifierBase()
        {
            Vendor = ProcessorVendors.Intel;
            GroupNumber = 0;
        }


        public ProcessorVendors Vendor
        { get; protected set; }

        public ulong GroupNumber
        { get; protected set; }

        /// <summary>
        /// Always queries the wrapper, because it passes false for the cached-value shortcut.
        /// </summary>
        public void GetGroupNumber(out uint pGroupNumber)
        {
            GetGroupNumber(false, out pGroupNumber);
        }

        public void GetGroupNumber(out ulong pGroupNumber)
        {
            GetGroupNumber(false, out pGroupNumber);
        }

        public void GetGroupNumber(bool bWithLookupField, out uint pGroupNumber)
        {
            pGroupNumber = 0;

            if (bWithLookupField && GroupNumber > 0)
            {
                // Convert.ToUInt32 throws OverflowException if the cached ulong exceeds
                // uint.MaxValue, a value the ulong retrieval can store.
                pGroupNumber = Convert.ToUInt32(GroupNumber);
            }

            if (pGroupNumber > 0)
            {
                return;
            }

            // Reached when the shortcut is off or the cache holds 0, so a cached 0 always leads to
            // a fresh query.
            RetrieveGroupNumber(out pGroupNumber);
        }

        public void GetGroupNumber(bool bWithLookupField, out ulong pGroupNumber)
        {
            pGroupNumber = 0;

            if (bWithLookupField && GroupNumber > 0)
            {
                pGroupNumber = GroupNumber;
            }

            if (pGroupNumber > 0)
            {
                return;
            }

            RetrieveGroupNumber(out pGroupNumber);
        }

        public virtual bool IsSupport(uint groupNumber)
        {
            return false;
        }

        /// <summary>
        /// A missing wrapper leaves 0 and any exception becomes 0; the finally block then writes
        /// that result to GroupNumber, so a failed query clears the cache.
        /// </summary>
        protected void RetrieveGroupNumber(out uint pGroupNumber)
        {
            EasySmartFanComWrapper easySmartFanComWrapper = null;

            pGroupNumber = 0;

            try
            {
                easySmartFanComWrapper = EasySmartFanComWrapper.Instance;

                if (easySmartFanComWrapper != null)
                {
                    easySmartFanComWrapper.GetGroupNumber(out pGroupNumber);
                }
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

        protected void RetrieveGroupNumber(out ulong pGroupNumber)
        {
            EasySmartFanComWrapper easySmartFanComWrapper = null;

            pGroupNumber = 0;

            try
            {
                easySmartFanComWrapper = EasySmartFanComWrapper.Instance;

                if (easySmartFanComWrapper != null)
                {
                    easySmartFanComWrapper.GetGroupNumber(out pGroupNumber);
                }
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

    }



    internal static class MotherboardHealthIdentifierMask
    {
        public static uint ToHealthNumber(uint healthID)
        {
            uint groupID = 0;

            if (healthID == 0)
            {
                return groupID;
            }

            // Keeps bits 0-3 and 8-15 and clears bits 4-7 and all above 15; e.g. 0x12345 gives
            // 0x2305.
            groupID = 0xFF0F & healthID;

            return groupID;
        }

        public static uint ToLedNumber(uint healthID)
        {
            uint groupID = 0;

            if (healthID == 0)
            {
                return groupID;
            }

            // Keeps only bits 4-7, exactly the ones ToHealthNumber clears; e.g. 0x1234 gives 0x30.
            groupID = 0xF0 & healthID;

            return groupID;
        }
    }
}
