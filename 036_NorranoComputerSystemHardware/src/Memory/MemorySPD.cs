/*
 * Reports installed memory modules by sending numbered commands to a native library and summing
 * module capacities from WMI. The constructor fixes Count, Capacity and MemoryType once. GetInfo
 * later builds one record per slot up to that stored Count, including the slot's JEDEC timing
 * entries. Every native session follows the same order: take the named mutex, send Initialize,
 * send queries whose text answers land in a StringBuilder, send Release, then release the mutex.
 * Any code using the same mutex name, in this or another process, is serialized with these
 * sessions.
 */
using System;
using System.Text;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading;
using System.IO.MemoryMappedFiles;
using System.Globalization;

namespace Norrano.ComputerSystemHardware.Memory
{
    public class MemorySPD
    {
        #region Unmanged

        /// <summary>
        /// Command codes passed as the first argument of GBFunc1. The explicit values restart the
        /// count, so JEDECFrequency through JEDECCASLatency are 51 to 55, and XMP1Speed through
        /// JEDECVoltage are 59 to 63. A new member must be placed with its resulting number in
        /// mind.
        /// </summary>
        private enum MemoryApiCommand
        {
            Initialize = 0,
            DimmCount,
            DimmType,
            DimmSize,
            DimmMaxBandwidth,
            DimmBrand,
            PartNumber,
            SerialNumber,
            DimmManufactureDate,
            JEDECCount = 50,
            JEDECFrequency,
            JEDECRAStoCAS,
            JEDECRASPrecharge,
            JEDECtRAS,
            JEDECCASLatency,
            JEDECSpeed = 58,
            XMP1Speed,
            XMP2Speed,
            JEDECtRC,
            JEDECCommandRate,
            JEDECVoltage,
            Release = 999
        }

        #endregion

        /// <summary>
        /// MutexName must be set before RetrieveBasicInfo, which opens the mutex under that name.
        /// The results are copied into the properties and never refreshed here, so later calls to
        /// GetInfo walk the slot count read at construction.
        /// </summary>
        public MemorySPD()
        {
            int iCount;
            long iCapacity;
            string strType;

            MutexName = "MFCSPD";
            RetrieveBasicInfo(out iCount, out iCapacity, out strType);

            Count = iCount;
            Capacity = iCapacity;
            MemoryType = strType;
        }

        /// <summary>
        /// These setters are public, and changing Count changes how many slots the record-building
        /// methods query.
        /// </summary>
        public int Count { get; set; }
        public long Capacity { get; set; }
        public string MemoryType { get; set; }
        /// <summary>
        /// Can be set only by this class or a derived one. Every native session in this class locks
        /// on the mutex with this name.
        /// </summary>
        public string MutexName { get; protected set; }

        /// <summary>
        /// Replaces the contents of the caller's collection with per-slot records, including JEDEC
        /// timings, through RetrieveMemoryInfoEx. A null collection returns silently with nothing
        /// done.
        /// </summary>
        public void GetInfo(ref MemorySPDInfoCollection pMemoryInfos)
        {
            try
            {
                RetrieveMemoryInfoEx(ref pMemoryInfos);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Queries count and type in one native session (Initialize, DimmCount, DimmType, Release).
        /// It then gets the total capacity from WMI while the mutex is still held.
        /// </summary>
        private void RetrieveBasicInfo(out int dimmCount, out long memoryCapacity, out string memoryType)
        {
            StringBuilder board = new StringBuilder(256);
            StringBuilder value = new StringBuilder(256);
            bool newlyCreated = false;
            Mutex mutex = null;

            dimmCount = 0;
            memoryCapacity = 0;
            memoryType = string.Empty;
          
            try
            {
                // If the mutex already exists, the request for initial ownership is not granted,
                // so WaitOne blocks until the other holder releases it. If it was newly created,
                // this thread already owns it. The release in finally covers both paths.
                mutex = new Mutex(true, MutexName, out newlyCreated);          
                if (newlyCreated == false)
                {
                    mutex.WaitOne();
                }
                    

                // Initialize opens the session and comes before any query, with a slot argument of
                // zero.
                MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.Initialize, 0x00000000, board, IntPtr.Zero, value);           
                
                //Retrieve Dimm count.
                board.Clear();
                value.Clear();
                MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.DimmCount, 0x00000000, board, IntPtr.Zero, value);
                // int.Parse throws FormatException if the library returns text that is not a
                // number, such as an empty buffer. The exception propagates after finally releases
                // the mutex.
                dimmCount = int.Parse(value.ToString());

                //Retrieve Dimm type.
                board.Clear();
                value.Clear();
                MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.DimmType, 0x00000000, board, IntPtr.Zero, value);
                memoryType = value.ToString();

                //Release.
                board.Clear();
                value.Clear();
                // Release closes the native session before the WMI query runs. The mutex stays
                // held until finally.
                MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.Release, 0x00000000, board, IntPtr.Zero, value);        
      
                RetrieveTotalMemorySize(out memoryCapacity);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Sums Capacity over every Win32_PhysicalMemory instance, which WMI reports in bytes. With
        /// no instances the result stays 0. For example, two modules of 8589934592 bytes give
        /// 17179869184.
        /// </summary>
        private void RetrieveTotalMemorySize(out long memoryCapacity)
        {
            ManagementScope oMs = null;
            ObjectQuery oQuery = null;
            ManagementObjectSearcher oSearcher = null;
            ManagementObjectCollection oReturnCollection = null;
            long capacitySum = 0;
            long capacity = 0;
           
            memoryCapacity = 0;

            try
            {
                // A default ManagementScope connects to the local machine.
                oMs = new ManagementScope();

                oQuery = new ObjectQuery("SELECT Capacity FROM Win32_PhysicalMemory");

                oSearcher = new ManagementObjectSearcher(oMs, oQuery);
                oReturnCollection = oSearcher.Get();

                foreach (ManagementObject oItem in oReturnCollection)
                {
                    capacity = Convert.ToInt64(oItem["Capacity"]);
                    capacitySum = capacitySum + capacity;
                }

                memoryCapacity = capacitySum;                
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Walks the same slots as RetrieveMemoryInfoEx but skips part number and JEDEC timings. A
        /// null collection returns before the mutex is taken. Otherwise the collection is cleared
        /// first so the results replace earlier content. Slots run from 0 to Count - 1, and each
        /// slot number is passed as the second native argument.
        /// </summary>
        private void RetrieveMemoryInfo(ref MemorySPDInfoCollection pMemorySPDInfos)
        {
            Int32 dimmCount = 0;
            StringBuilder board = new StringBuilder(256);
            StringBuilder value = new StringBuilder(256);
            bool newlyCreated;
            Mutex mutex = null;
            
            if (pMemorySPDInfos == null)
            {
                return;
            }     

            if (pMemorySPDInfos.Count > 0)
            {
                pMemorySPDInfos.Clear();
            }

            // The slot count comes from Count, set in the constructor, not from a fresh DimmCount
            // query.
            dimmCount = this.Count;
            
            try
            {
                mutex = new Mutex(true, MutexName, out newlyCreated);
         
                if (newlyCreated == false)
                {
                    mutex.WaitOne();
                }

                //Initialize.
                MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.Initialize, 0x00000000, board, IntPtr.Zero, value);
                
                for (uint slot = 0; slot < dimmCount; slot++)
                {
                    MemorySPDInfo element = new MemorySPDInfo();

                    //Title.
                    element.Title = "Slot #" + slot.ToString();

                    //Retrieve Dimm type.
                    board.Clear();
                    value.Clear();
                    MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.DimmType, slot, board, IntPtr.Zero, value);
                    element.Type = value.ToString();

                    //Retrieve Dimm size.
                    board.Clear();
                    value.Clear();
                    MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.DimmSize, slot, board, IntPtr.Zero, value);
                    element.Capacity = value.ToString();

                    //Retrieve Max bandwidth.
                    board.Clear();
                    value.Clear();
                    MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.DimmMaxBandwidth, slot, board, IntPtr.Zero, value);
                    element.MaxFrequency = value.ToString();
                
                    //Retrieve Dimm Brand.
                    board.Clear();
                    value.Clear();
                    MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.DimmBrand, slot, board, IntPtr.Zero, value);
                    element.Manufacture = value.ToString();
             
                    //Retrieve Dimm date.
                    board.Clear();
                    value.Clear();
                    MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.DimmManufactureDate, slot, board, IntPtr.Zero, value);
                    element.Date = value.ToString();
                   
                    //Retrieve Serial number.
                    board.Clear();
                    value.Clear();
                    MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.SerialNumber, slot, board, IntPtr.Zero, value);

                    element.SerialNumber = value.ToString();
                 
                    pMemorySPDInfos.Add(element);
                }                
            }
            catch
            {
                throw;
            }
            finally
            {
                // Release is sent in finally so the native session closes even when a query in the
                // loop throws. This happens before the mutex is given up.
                MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.Release, 0x00000000, board, IntPtr.Zero, value);

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// For each slot, sends the same property commands as RetrieveMemoryInfo plus PartNumber,
        /// then JEDECCount. When that count answer has text, it requests that many timing entries.
        /// Each entry is appended to the slot's TimingsTable before the slot record is added to the
        /// collection.
        /// </summary>
        private void RetrieveMemoryInfoEx(ref MemorySPDInfoCollection pMemorySPDInfos)
        {
            Int32 dimmCount = 0;
            StringBuilder board = new StringBuilder(256);
            StringBuilder value = new StringBuilder(256);
            string tempValue = string.Empty;
            uint timingCount = 0;            
            bool newlyCreated;
            Mutex mutex = null;

            if (pMemorySPDInfos == null)
            {
                return;
            }

            if (pMemorySPDInfos.Count > 0)
            {
                pMemorySPDInfos.Clear();
            }

            dimmCount = this.Count;

            try
            {
                mutex = new Mutex(true, MutexName, out newlyCreated);

                if (newlyCreated == false)
                {
                    mutex.WaitOne();
                }

                //Initialize.
                MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.Initialize, 0x00000000, board, IntPtr.Zero, value);

                for (uint slot = 0; slot < dimmCount; slot++)
                {
                    MemorySPDInfo element = new MemorySPDInfo();

                    //Title.
                    element.Title = "Slot #" + slot.ToString();

                    //Retrieve Dimm type.
                    board.Clear();
                    // board is cleared along with value because these commands take no parameter
                    // text. Without this, the last timing index from the previous slot would still
                    // be passed along.
                    value.Clear();
                    MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.DimmType, slot, board, IntPtr.Zero, value);
                    element.Type = value.ToString();

                    //Retrieve Dimm size.
                    board.Clear();
                    value.Clear();
                    MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.DimmSize, slot, board, IntPtr.Zero, value);
                    element.Capacity = value.ToString();

                    //Retrieve Max bandwidth.
                    board.Clear();
                    value.Clear();
                    MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.DimmMaxBandwidth, slot, board, IntPtr.Zero, value);
                    element.MaxFrequency = value.ToString();

                    //Retrieve Dimm Brand.
                    board.Clear();
                    value.Clear();
                    MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.DimmBrand, slot, board, IntPtr.Zero, value);
                    element.Manufacture = value.ToString();

                    //Retrieve Dimm date.
                    board.Clear();
                    value.Clear();
                    MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.DimmManufactureDate, slot, board, IntPtr.Zero, value);
                    element.Date = value.ToString();

                    //Retrieve Part number.
                    board.Clear();
                    value.Clear();
                    MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.PartNumber, slot, board, IntPtr.Zero, value);
                    element.PartNumber = value.ToString();

                    //Retrieve Serial number.
                    board.Clear();
                    value.Clear();
                    MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.SerialNumber, slot, board, IntPtr.Zero, value);
                    element.SerialNumber = value.ToString();                    
                    
                    //Retrieve JEDEC table.
                    board.Clear();
                    value.Clear();
                    MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.JEDECCount, slot, board, IntPtr.Zero, value);
                    tempValue = value.ToString();

                    // Entered whenever the count text is non-empty, so an empty answer leaves the
                    // slot with no timing entries. Text that Convert.ToUInt32 cannot parse throws
                    // FormatException and ends the whole call.
                    if (string.IsNullOrEmpty(tempValue) == false || string.IsNullOrWhiteSpace(tempValue) == false)
                    {
                        //Parse JEDECCount.                        
                        timingCount = Convert.ToUInt32(tempValue);

                        for (uint timingIndex = 0; timingIndex < timingCount; timingIndex++)
                        {
                            JedecTiming item = new JedecTiming();

                            //JEDECFrequency.
                            board.Clear();
                            value.Clear();
                            // The timing index goes into board as text and stays there for all
                            // eight timing commands of this entry, because only value is cleared
                            // between them. For example, every command for the third entry
                            // receives "2".
                            board.Append(timingIndex.ToString(CultureInfo.CurrentCulture));
                            MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.JEDECFrequency, slot, board, IntPtr.Zero, value);
                            // Each answer is also echoed to the console along with its index and
                            // the total count.
                            System.Console.WriteLine("JEDECFrequency = {0}(index {1} of {2})", value, timingIndex, timingCount);
                            item.Frequency = value.ToString();

                            //JEDECCASLatency.
                            value.Clear();
                            MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.JEDECCASLatency, slot, board, IntPtr.Zero, value);
                            System.Console.WriteLine("JEDECCASLatency = {0}(index {1} of {2})", value, timingIndex, timingCount);
                            item.CASLatency = value.ToString();

                            //JEDECRAStoCAS.
                            value.Clear();
                            MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.JEDECRAStoCAS, slot, board, IntPtr.Zero, value);
                            System.Console.WriteLine("JEDECRAStoCAS = {0}(index {1} of {2})", value, timingIndex, timingCount);
                            item.RAStoCAS = value.ToString();

                            //JEDECRASPrecharge.
                            value.Clear();
                            MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.JEDECRASPrecharge, slot, board, IntPtr.Zero, value);
                            System.Console.WriteLine("JEDECRASPrecharge = {0}(index {1} of {2})", value, timingIndex, timingCount);
                            item.RASPrecharge = value.ToString();

                            //JEDECtRAS.
                            value.Clear();
                            MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.JEDECtRAS, slot, board, IntPtr.Zero, value);
                            System.Console.WriteLine("JEDECtRAS = {0}(index {1} of {2})", value, timingIndex, timingCount);
                            item.tRAS = value.ToString();

                            //JEDECtRC.
                            value.Clear();
                            MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.JEDECtRC, slot, board, IntPtr.Zero, value);
                            System.Console.WriteLine("JEDECtRC = {0}(index {1} of {2})", value, timingIndex, timingCount);
                            item.tRC = value.ToString();

                            //JEDECCommandRate.
                            value.Clear();
                            MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.JEDECCommandRate, slot, board, IntPtr.Zero, value);
                            System.Console.WriteLine("JEDECCommandRate = {0}(index {1} of {2})", value, timingIndex, timingCount);
                            item.CommandRate = value.ToString();                            
                            item.CommandRate = string.Empty;

                            //JEDECVoltage.
                            value.Clear();
                            MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.JEDECVoltage, slot, board, IntPtr.Zero, value);
                            System.Console.WriteLine("JEDECVoltage = {0}(index {1} of {2})", value, timingIndex, timingCount);
                            item.Voltage = value.ToString();                           
                           
                            //Add.
                            element.TimingsTable.Add(item);
                        }
                    }

                    //Add
                    pMemorySPDInfos.Add(element);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.Release, 0x00000000, board, IntPtr.Zero, value);

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Chooses a mode and speed from the JEDEC answer and the two XMP speed answers. If both
        /// XMP speeds are above zero, the larger wins and a tie goes to mode 2. If only one is
        /// above zero, that one is used; if neither is, the result is mode 0 with the JEDEC speed.
        /// The chosen speed is doubled and capped at 2133. For example, XMP1 800 and XMP2 1066 give
        /// mode 2 and 2132, while XMP1 1200 alone gives 2400, capped to 2133.
        /// </summary>
        private void RetrieveXMPInfo(ref Int32 pXmpMode, ref Int32 pMemorySpeed)
        {
            Int32 jedecSpeed = 0;
            Int32 xmp1Speed = 0;
            Int32 xmp2Speed = 0;
            StringBuilder board = new StringBuilder(256);
            StringBuilder value = new StringBuilder(256);
            bool newlyCreated;
            Mutex mutex = null;

            pXmpMode = 0;
            pMemorySpeed = 0;

            try
            {
                mutex = new Mutex(true, MutexName, out newlyCreated);

                if (newlyCreated == false)
                {
                    mutex.WaitOne();
                }

                //Initialize.
                MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.Initialize, 0x00000000, board, IntPtr.Zero, value);

                board.Clear();
                value.Clear();
                MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.DimmCount, 0x00000000, board, IntPtr.Zero, value);
   
                board.Clear();
                value.Clear();
                MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.JEDECSpeed, 0x00000000, board, IntPtr.Zero, value);
                // Convert.ToInt32 throws FormatException on empty or non-numeric text, so a
                // missing speed answer ends the call once the finally block has run.
                jedecSpeed = Convert.ToInt32(value.ToString());


                board.Clear();
                value.Clear();
                MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.XMP1Speed, 0x00000000, board, IntPtr.Zero, value);
                xmp1Speed = Convert.ToInt32(value.ToString());


                board.Clear();
                value.Clear();
                MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.XMP2Speed, 0x00000000, board, IntPtr.Zero, value);
                xmp2Speed = Convert.ToInt32(value.ToString());
                
                if ((xmp1Speed > 0) && (xmp2Speed > 0))
                {
                    if (xmp1Speed > xmp2Speed)
                    {
                        pXmpMode = 1;
                        pMemorySpeed = (xmp1Speed * 2);
                    }
                    else
                    {
                        pXmpMode = 2;
                        pMemorySpeed = (xmp2Speed * 2);
                    }
                }
                else if (xmp1Speed > 0)
                {
                    pXmpMode = 1;
                    pMemorySpeed = (xmp1Speed * 2);
                }
                else if (xmp2Speed > 0)
                {
                    pXmpMode = 2;
                    pMemorySpeed = (xmp2Speed * 2);
                }
                else
                {
                    pXmpMode = 0;
                    pMemorySpeed = (jedecSpeed * 2);
                }

                // The cap applies after mode selection, so pXmpMode still reports the chosen
                // profile when the speed is capped.
                if (pMemorySpeed > 2133)
                {
                    pMemorySpeed = 2133;
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                MemorySPD.NativeMethods.GBFunc1((uint)MemoryApiCommand.Release, 0x00000000, board, IntPtr.Zero, value);

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// P/Invoke declarations for MFCSPD.dll using the cdecl convention. ExactSpelling stops the
        /// runtime from searching for entry names with an A or W suffix.
        /// </summary>
        private static class NativeMethods
        {
            public const string ModuleName = "MFCSPD.dll";

            [DllImport("MFCSPD.dll", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr GBFunc(int command, int slot, StringBuilder parameter, byte reserved);

            /// <summary>
            /// With CharSet.Ansi, both StringBuilder arguments are marshaled as ANSI character
            /// buffers sized by their capacity, which every caller here sets to 256. After each
            /// call, returnValue is read back with ToString.
            /// </summary>
            [DllImport("MFCSPD.dll", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int GBFunc1(uint command, uint slot, StringBuilder parameter, IntPtr reserved, StringBuilder returnValue);
        }
    }
} //namespace.
