/*
 * Reads a processor description from a native library into string and integer properties, and
 * reports the current clock on request. The constructor calls the native function with selector -1
 * and stores the reply as CpuPort. It then runs UpdateMemberVariables, which sends that port with
 * selector 0 and reads one property for each further selector through a pair of StringBuilder
 * buffers. Frequency readings are taken later through GetCurrentFrequency or through the variant
 * that returns an IntPtr, and both start with selector 0 and the stored port. A separate WMI path
 * decodes a processor signature and feature flags from Win32_Processor.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using NativeCpuMethods = Norrano.NativeAPI.NativeCpuApi;

namespace Norrano.Processor
{
    public class GenericCPU
    {
        #region Methods
        /// <summary>
        /// The port buffer goes in empty for selector -1, and only the value buffer's text is kept.
        /// CpuPort must be set here before UpdateMemberVariables runs, because that method reads
        /// it. Any exception from the native call, or from int.Parse inside the update, escapes the
        /// constructor and no instance is produced.
        /// </summary>
        public GenericCPU()
        {
            System.Text.StringBuilder lwszCpuPort = new System.Text.StringBuilder(VAL_MAX_BUFFER_SIZE);
            System.Text.StringBuilder lwstrValue = new System.Text.StringBuilder(VAL_MAX_BUFFER_SIZE);
         
            NativeCpuMethods.GBFunc2(-1, 0, lwszCpuPort, lwstrValue);
            CpuPort = lwstrValue.ToString();            
            UpdateMemberVariables();
        }

        /// <summary>
        /// The bare throw passes on whatever RetrieveCurrentFrequency raises, with its original
        /// stack. On success the three strings are exactly as that method builds them.
        /// </summary>
        public void GetCurrentFrequency(out string cpuFrequency, out string bclkFrequency, out string multipilier)
        {
            try
            {
                RetrieveCurrentFrequency(out cpuFrequency, out bclkFrequency, out multipilier);
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region SubRoutine
        /// <summary>
        /// Only the selector 0 call receives the port text. Every later call gets both buffers
        /// cleared, so each reading starts empty and no earlier text is carried into it. The update
        /// can be run again by subclasses to refresh all properties from the same CpuPort.
        /// </summary>
        protected void UpdateMemberVariables()
        {    
            System.Text.StringBuilder lwszCpuPort = new System.Text.StringBuilder(VAL_MAX_BUFFER_SIZE);
            System.Text.StringBuilder lwstrValue = new System.Text.StringBuilder(VAL_MAX_BUFFER_SIZE);
            string result = string.Empty;

            result = CpuPort;
            lwszCpuPort.Append(result);

            NativeCpuMethods.GBFunc2(0, 0, lwszCpuPort, lwstrValue);
            // int.Parse throws FormatException on empty or non-numeric text, which stops the
            // update and leaves every later property unchanged.
            ThreadCount = int.Parse(lwstrValue.ToString()); 
            
            lwszCpuPort.Clear();
            lwstrValue.Clear();
            NativeCpuMethods.GBFunc2(1, 0, lwszCpuPort, lwstrValue);
            CoreCount = int.Parse(lwstrValue.ToString()); 
            
            lwszCpuPort.Clear();
            lwstrValue.Clear();
            NativeCpuMethods.GBFunc2(2, 0, lwszCpuPort, lwstrValue);
            CodeName = lwstrValue.ToString(); 
            
            lwszCpuPort.Clear();
            lwstrValue.Clear();
            NativeCpuMethods.GBFunc2(7, 0, lwszCpuPort, lwstrValue);
            BrandID = lwstrValue.ToString();
            
            lwszCpuPort.Clear();
            lwstrValue.Clear();
            NativeCpuMethods.GBFunc2(4, 0, lwszCpuPort, lwstrValue);
            Socket = lwstrValue.ToString();

            lwszCpuPort.Clear();
            lwstrValue.Clear();
            NativeCpuMethods.GBFunc2(3, 0, lwszCpuPort, lwstrValue);
            Technology = lwstrValue.ToString(); 
            
            // CoreVoltage is not queried and is reset to an empty string on each update.
            CoreVoltage = string.Empty;
         
            lwszCpuPort.Clear();
            lwstrValue.Clear();
            NativeCpuMethods.GBFunc2(8, 0, lwszCpuPort, lwstrValue);
            Family = lwstrValue.ToString();
            
            lwszCpuPort.Clear();
            lwstrValue.Clear();
            NativeCpuMethods.GBFunc2(9, 0, lwszCpuPort, lwstrValue);
            Model = lwstrValue.ToString();
            
            lwszCpuPort.Clear();
            lwstrValue.Clear();
            NativeCpuMethods.GBFunc2(10, 0, lwszCpuPort, lwstrValue);
            Stepping = lwstrValue.ToString(); 
            
            lwszCpuPort.Clear();
            lwstrValue.Clear();
            NativeCpuMethods.GBFunc2(11, 0, lwszCpuPort, lwstrValue);
            ExtFamily = lwstrValue.ToString();
            
            lwszCpuPort.Clear();
            lwstrValue.Clear();
            NativeCpuMethods.GBFunc2(12, 0, lwszCpuPort, lwstrValue);
            ExtModel = lwstrValue.ToString(); 
            
            lwszCpuPort.Clear();
            lwstrValue.Clear();
            NativeCpuMethods.GBFunc2(13, 0, lwszCpuPort, lwstrValue);
            Revision = lwstrValue.ToString();
            
            lwszCpuPort.Clear();
            lwstrValue.Clear();
            NativeCpuMethods.GBFunc2(14, 0, lwszCpuPort, lwstrValue);
            Specification = lwstrValue.ToString(); 
            
            lwszCpuPort.Clear();
            lwstrValue.Clear();
            NativeCpuMethods.GBFunc2(30, 0, lwszCpuPort, lwstrValue);
            Instrcutions = lwstrValue.ToString(); 
            
            lwszCpuPort.Clear();
            lwstrValue.Clear();
            NativeCpuMethods.GBFunc2(21, 0, lwszCpuPort, lwstrValue);
            L1DataCache = lwstrValue.ToString();
            
            lwszCpuPort.Clear();
            lwstrValue.Clear();
            NativeCpuMethods.GBFunc2(22, 0, lwszCpuPort, lwstrValue);
            L1Trace = lwstrValue.ToString();
            
            lwszCpuPort.Clear();
            lwstrValue.Clear();
            NativeCpuMethods.GBFunc2(23, 0, lwszCpuPort, lwstrValue);
            L2Cache = lwstrValue.ToString();
            
            lwszCpuPort.Clear();
            lwstrValue.Clear();
            NativeCpuMethods.GBFunc2(24, 0, lwszCpuPort, lwstrValue);
            L3Cache = lwstrValue.ToString();
            
            lwszCpuPort.Clear();
            lwstrValue.Clear();
            NativeCpuMethods.GBFunc2(31, 0, lwszCpuPort, lwstrValue);
            Name = lwstrValue.ToString();

            lwszCpuPort.Clear();
            lwstrValue.Clear();
            NativeCpuMethods.GBFunc2(36, 0, lwszCpuPort, lwstrValue);
            TDP = lwstrValue.ToString();

            // Vendor changes only when Name is non-empty. A name containing "Intel"
            // (case-sensitive) gives Intel, and any other non-empty name gives AMD. An empty Name
            // keeps whatever Vendor held before.
            if (Name.Length > 0)
                Vendor = (Name.IndexOf("Intel") >= 0) ? ProcessorVendors.Intel : ProcessorVendors.AMD;
        }

        /// <summary>
        /// Follows the same pattern as the update: selector 0 goes first with the port text and its
        /// reply is discarded, then selectors 25, 26 and 28 run on cleared buffers. The first two
        /// values get " MHZ" appended, so a reply "100" becomes "100 MHZ" and an empty reply still
        /// yields " MHZ". The multiplier is returned as given.
        /// </summary>
        protected void RetrieveCurrentFrequency(out string cpuFrequency, out string bclkFrequency, out string multipilier)
        {
            System.Text.StringBuilder lwszCpuPort = new System.Text.StringBuilder(VAL_MAX_BUFFER_SIZE);
            System.Text.StringBuilder lwstrValue = new System.Text.StringBuilder(VAL_MAX_BUFFER_SIZE);

            // The outputs start empty so they hold a defined value before any native call runs.
            cpuFrequency = bclkFrequency = multipilier = string.Empty;
            string result;
            try
            {
                result = CpuPort;
                lwszCpuPort.Append(result);
                
                NativeCpuMethods.GBFunc2(0, 0, lwszCpuPort, lwstrValue);
                lwszCpuPort.Clear();
                lwstrValue.Clear();
                NativeCpuMethods.GBFunc2(25, 0, lwszCpuPort, lwstrValue);
                cpuFrequency = lwstrValue.ToString() + " MHZ";
         
                lwszCpuPort.Clear();
                lwstrValue.Clear();
                NativeCpuMethods.GBFunc2(26, 0, lwszCpuPort, lwstrValue);
                bclkFrequency = lwstrValue.ToString() + " MHZ";
            
                lwszCpuPort.Clear();
                lwstrValue.Clear();
                NativeCpuMethods.GBFunc2(28, 0, lwszCpuPort, lwstrValue);
                multipilier = lwstrValue.ToString();
            }
            catch
            {
                throw ;
            }
        }

        /// <summary>
        /// Uses the native call that returns a pointer, read as an ANSI C string with
        /// Marshal.PtrToStringAnsi. Unlike RetrieveCurrentFrequency, the same port buffer is passed
        /// to all four calls and is never cleared. A zero pointer reads as null, and null + " MHZ"
        /// gives " MHZ".
        /// </summary>
        protected void RetrieveCurrentFrequencyEx(out string cpuFrequency, out string bclkFrequency, out string multipilier)
        {
            System.Text.StringBuilder lwszCpuPort = new System.Text.StringBuilder(VAL_MAX_BUFFER_SIZE);
            IntPtr pResult = new System.IntPtr();
            string result = string.Empty;

            cpuFrequency = bclkFrequency = multipilier = string.Empty;
            string strTemp;
            try
            {
                strTemp = CpuPort;
                lwszCpuPort.Append(strTemp);
                
                pResult = NativeCpuMethods.GBFunc(0, 0, lwszCpuPort, 0);
                // The selector 0 reply is read here and then overwritten by the next call.
                result = Marshal.PtrToStringAnsi(pResult);

                pResult = NativeCpuMethods.GBFunc(25, 0, lwszCpuPort, 0);
                result = Marshal.PtrToStringAnsi(pResult);
                cpuFrequency = result + " MHZ";

                pResult = NativeCpuMethods.GBFunc(26, 0, lwszCpuPort, 0);
                result = Marshal.PtrToStringAnsi(pResult);
                bclkFrequency = result + " MHZ";

                pResult = NativeCpuMethods.GBFunc(28, 0, lwszCpuPort, 0);
                result = Marshal.PtrToStringAnsi(pResult);
                multipilier = result;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Splits Win32_Processor.ProcessorId of the first processor, CPUID leaf 1 EDX then EAX as
        /// 16 hex digits: "BFEBFBFF000306C3" gives feature flags 0xBFEBFBFF and signature
        /// 0x000306C3. Any failure leaves both at 0.
        /// </summary>
        protected void RetrieveProcessorSignatureByWmi(out uint pProcessorSignature, out uint pProcessorFeatureFlags)
        {
            pProcessorSignature = 0;
            pProcessorFeatureFlags = 0;
            try
            {
                using (System.Management.ManagementClass processorClass = new System.Management.ManagementClass("Win32_Processor"))
                {
                    // With no instances the loop body never runs and both outputs stay 0. The
                    // break after the first instance means only the first processor is decoded.
                    foreach (System.Management.ManagementObject processor in processorClass.GetInstances())
                    {
                        // A null ProcessorId makes ToString throw, and an id shorter than 16
                        // characters makes Substring throw. Both land in the catch, which also
                        // zeroes a flags value already parsed.
                        string processorId = processor.Properties["ProcessorId"].Value.ToString();
                        pProcessorFeatureFlags = Convert.ToUInt32(processorId.Substring(0, 8), 16);
                        pProcessorSignature = Convert.ToUInt32(processorId.Substring(8, 8), 16);
                        break;
                    }
                }
            }
            catch
            {
                pProcessorSignature = 0;
                pProcessorFeatureFlags = 0;
            }
        }
        #endregion

        #region Member
        /// <summary>
        /// Apart from CoreCount and ThreadCount, which are parsed integers, these properties hold
        /// the native text exactly as returned.
        /// </summary>
        public string Name { get; set; }
        public string CodeName { get; set; }
        public string BrandID { get; set; }
        public string TDP { get; set; }
        public string Socket { get; set; }
        public string Technology { get; set; }
        public string CoreVoltage { get; set; }
        public string Specification { get; set; }
        public string Family { get; set; }
        public string Model { get; set; }
        public string Stepping { get; set; }
        public string ExtFamily { get; set; }
        public string ExtModel { get; set; }
        public string Revision { get; set; }
        public string Instrcutions { get; set; }
        public string L1DataCache { get; set; }
        public string L1Trace { get; set; }
        public string L2Cache { get; set; }
        public string L3Cache { get; set; }
        public int CoreCount { get; set; }
        public int ThreadCount { get; set; }
        /// <summary>
        /// Keeps its default value until an update reads a non-empty Name.
        /// </summary>
        public ProcessorVendors Vendor { get; protected set; }
        /// <summary>
        /// Within this class it is set only in the constructor from the selector -1 reply;
        /// subclasses may also set it.
        /// </summary>
        public string CpuPort { get; protected set; }
        public uint ProcessorSignature { get; set; }
        #endregion

        #region Constants
        /// <summary>
        /// The capacity, in characters, of every StringBuilder handed to the native calls.
        /// </summary>
        protected const int VAL_MAX_BUFFER_SIZE = 256;
        #endregion
    }
}
