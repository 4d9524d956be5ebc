/*
 * Gets the DDR4 XMP options from SPD data, read from an existing dump file when one is present and
 * otherwise gathered by MemorySPDCommand, then lets ExtremeMemoryProfileConverter turn that list
 * into flags. The work runs under the global SMBus mutex, and the result is copied into
 * ProfileSelection on every exit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Norrano;
using Norrano.ComputerSystemHardware.PCI;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;

namespace Norrano.ComputerSystemHardware.Memory.ExtremeMemoryProfile.DDR4
{

    public class DDR4ExtremeMemoryProfileBySPDDumpExe : ExtremeMemoryProfileBase
    {
        public DDR4ExtremeMemoryProfileBySPDDumpExe()
        {
            // Eight sockets are declared here, twice as many as the SMBus-based DDR4 class.
            DIMMSocketCount = 8;
            MemoryType = MemoryDeviceTypes.DDR4;
            MutexName = SMBusCommand.GlobalMutexName;
        }

        public override void GetSupportStatus(out ExtremeMemoryProfileOptions pCurrentExtremeMemoryProfileOption)
        {
            MemorySPDDumpFile pCacheFile = null;
            List<MemorySPDInfo> pMemorySPDInfos = null;
            Mutex pBusMutex = null;

            pCurrentExtremeMemoryProfileOption = ExtremeMemoryProfileOptions.None;

            try
            {
                if (false == WaitBusMutex(out pBusMutex))
                    return;

                pCacheFile = new MemorySPDDumpFile();

                pMemorySPDInfos = new List<MemorySPDInfo>();
                // An existing cache file wins over a fresh read, so its contents are used even if
                // the installed memory has changed since the file was written.
                if (pCacheFile.Exists) // read memory info from cache file
                    pCacheFile.Read(ref pMemorySPDInfos);
                else
                    RetrieveMemoryInfos(true, ref pMemorySPDInfos);

                if (0 == pMemorySPDInfos.Count)
                    return;

                ExtremeMemoryProfileConverter.FindExtremeMemoryProfileOption(pMemorySPDInfos, out pCurrentExtremeMemoryProfileOption);
            }
            catch 
            {
                // Failures from the file read, the command or the converter all end as None.
                pCurrentExtremeMemoryProfileOption = ExtremeMemoryProfileOptions.None;
            }
            finally
            {
                ProfileSelection = pCurrentExtremeMemoryProfileOption;

                if (null != pBusMutex)
                {
                    pBusMutex.ReleaseMutex();
                    pBusMutex.Close();
                    pBusMutex = null;
                }
            }
        }

        /// <summary>
        /// Empties the caller's list before filling it. A null list returns without doing anything,
        /// and exceptions from MemorySPDCommand are rethrown to GetSupportStatus, which turns them
        /// into None.
        /// </summary>
        private void RetrieveMemoryInfos(bool bCommandLine, ref List<MemorySPDInfo> pMemorySPDInfos)
        {
            List<MemorySPDInfo> pPrecedingMemoryDevices = null;

            if (null == pMemorySPDInfos)
                return;
            if (0 < pMemorySPDInfos.Count)
                pMemorySPDInfos.Clear();
            try
            {
                pPrecedingMemoryDevices = new List<MemorySPDInfo>();

                MemorySPDCommand spdCmd = new MemorySPDCommand();

                spdCmd.GetInfo(ref pMemorySPDInfos);
            }
            catch
            {
                throw;
            }
        }
    }
}
