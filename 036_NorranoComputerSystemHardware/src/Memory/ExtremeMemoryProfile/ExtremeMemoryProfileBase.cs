using System;
using System.Collections.Generic;
using System.Threading;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;

namespace Norrano.ComputerSystemHardware.Memory.ExtremeMemoryProfile
{
    /// <summary>
    /// Shared base for the per-generation checks; holds the SMBus command object and the bus lock
    /// name they share.
    /// </summary>
    public abstract class ExtremeMemoryProfileBase
    {
        protected const int VAL_TIMEOUT_INTERVAL = 1000;

        protected SMBusCommand m_smbusCommandManager;

        /// <summary>
        /// Gets the current support status.
        /// </summary>
        /// <param name="pCurrentExtremeMemoryProfileOption">The select option. <see cref="ExtremeMemoryProfileOptions"/></param>
        public abstract void GetSupportStatus(out ExtremeMemoryProfileOptions pCurrentExtremeMemoryProfileOption);

        /// <summary>
        /// Defaults assume four DDR4 sockets and no detection yet; subclasses overwrite these in
        /// their constructors.
        /// </summary>
        public ExtremeMemoryProfileBase()
        {
            this.MutexName = SMBusCommand.GlobalMutexName;
            this.DIMMSocketCount = 4;
            this.MemoryType = MemoryDeviceTypes.DDR4;
            this.ProfileSelection = ExtremeMemoryProfileOptions.Unknown;
        }

        public string MutexName { get; set; }

        /// <summary>
        /// Gets the number of DIMM socket count.
        /// </summary>
        /// <value>
        /// The dimm socket count.
        /// </value>
        public virtual uint DIMMSocketCount { get; set; }

        /// <summary>
        /// Gets the type of the memory.
        /// </summary>
        /// <value>
        /// The type of the memory.
        /// </value>
        public virtual MemoryDeviceTypes MemoryType { get; set; }

        /// <summary>
        /// Gets the profile selection. If not select any profile, return <see cref="ExtremeMemoryProfileOptions.None"/>
        /// </summary>
        /// <value>
        /// The profile selection.
        /// </value>
        public virtual ExtremeMemoryProfileOptions ProfileSelection { get; set; }

        /// <summary>
        /// 取得 Memory 支援 XMP 狀態
        /// </summary>
        /// <param name="bWithLookupField">if set to <c>true</c> if user call this function before, this function will readback the detected flag and return it.</param>
        /// <param name="pCurrentExtremeMemoryProfileOption">The select option. <see cref="ExtremeMemoryProfileOptions"/></param>
        public virtual void GetSupportStatus(bool bWithLookupField, out ExtremeMemoryProfileOptions pCurrentExtremeMemoryProfileOption)
        {
            pCurrentExtremeMemoryProfileOption = ExtremeMemoryProfileOptions.Unknown;

            // With bWithLookupField true, a known ProfileSelection is returned as the result.
            if (bWithLookupField && this.ProfileSelection != ExtremeMemoryProfileOptions.Unknown)
            {
                pCurrentExtremeMemoryProfileOption = this.ProfileSelection;
            }

            // A cached result ends the call here; otherwise detection runs again on the bus.
            if (pCurrentExtremeMemoryProfileOption != ExtremeMemoryProfileOptions.Unknown)
            {
                return;
            }

            this.GetSupportStatus(out pCurrentExtremeMemoryProfileOption);
        }

        /// <summary>
        /// Clears the passed table and fills it with one presence flag per socket; returns false
        /// for a null table, no assistant or no modules found.
        /// </summary>
        protected virtual bool CheckExistEx(ref List<bool> pdimmSocketExistTable)
        {
            bool bResult = false;
            MemorySPDAssistant memoryAssistant = null;
            Dictionary<ushort, bool> memoryExistTable = null;

            if (pdimmSocketExistTable == null)
            {
                return bResult;
            }

            if (pdimmSocketExistTable.Count > 0)
            {
                pdimmSocketExistTable.Clear();
            }

            memoryAssistant = MemorySPDAssistant.Instance;
            if (memoryAssistant == null)
            {
                return bResult;
            }

            memoryExistTable = new Dictionary<ushort, bool>();

            // The caller already holds the bus mutex, so the assistant must not create or wait on
            // its own.
            memoryAssistant.IsCreateMutex = false;
            memoryAssistant.Find(ref memoryExistTable);
            if (memoryExistTable.Count == 0)
            {
                return bResult;
            }

            bResult = true;
            MemorySPDAssistant.ToBooleanTable(memoryExistTable, ref pdimmSocketExistTable);

            return bResult;
        }

        protected bool WaitBusMutex(out Mutex ownMutex)
        {
            // A timeout of -1 waits without limit, so a holder that never releases blocks this
            // call.
            CSHMutexParameters mutexParameters = new CSHMutexParameters()
            {
                InitiallyOwned = false,
                Name = this.MutexName,
                TimeoutToWait = -1
            };

            return this.WaitBusMutex(mutexParameters, out ownMutex);
        }

        protected bool WaitBusMutex(CSHMutexParameters mutexParameter, out Mutex ownMutex)
        {
            return CSHMutexHelper.MutexWaitOne(mutexParameter, out ownMutex);
        }
    }
}
