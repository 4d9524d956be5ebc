namespace Norrano.ComputerSystemHardware.Processor
{
    using Norrano.Diagnostics;
    using Norrano.NativeFunctions;
    using System;
    using System.Management;

    public enum ProcessorVendors
    {
        Intel = 0,
        AMD = 1
    }
    public static class ProcessorInterpretor
    {
        /// <summary>
        /// Shortcut that discards the core and thread counts from the full query.
        /// </summary>
        public static void GetManuature(out ProcessorVendors pProcessorVendor, out uint pProcessorSignature)
        {
            Int32 pNumberOfCores = 0;
            Int32 pNumberOfLogicalProcessors = 0;
            GetManuature(out pProcessorVendor, out pProcessorSignature, out pNumberOfCores, out pNumberOfLogicalProcessors);

        }
        /// <summary>
        /// Reads the first Win32_Processor instance only; any failure resets every output to Intel,
        /// 0, 0, 0.
        /// </summary>
        public static void GetManuature(out ProcessorVendors pProcessorVendor, out uint pProcessorSignature, out Int32 pNumberOfCores, out Int32 pNumberOfLogicalProcessors)
        {
            pProcessorVendor = ProcessorVendors.Intel;
            pProcessorSignature = 0;
            pNumberOfCores = 0;
            pNumberOfLogicalProcessors = 0;
            try
            {
                ManagementClass temManagementClass = new ManagementClass("Win32_Processor");
                ManagementObjectCollection temManagementObjectCollection = temManagementClass.GetInstances();
                String processorId = String.Empty;
                String processorIdBasModelStepping = String.Empty;
                String processorManufacturer = String.Empty;
                String temProcessorCore = String.Empty;
                String temProcessorLogic = String.Empty;
                // Only the first processor is used; further sockets are ignored by the break.
                foreach (ManagementObject obj in temManagementObjectCollection)
                {
                    processorId = obj.Properties["ProcessorId"].Value.ToString();

                    processorManufacturer = obj.Properties["Manufacturer"].Value.ToString();
                    temProcessorCore = obj.Properties["NumberOfCores"].Value.ToString();
                    temProcessorLogic = obj.Properties["NumberOfLogicalProcessors"].Value.ToString();
                    break;
                }

                // Takes characters 8..15 of ProcessorId as hex, e.g. "BFEBFBFF000306C3" gives
                // 0x000306C3; a shorter id throws and lands in the catch.
                processorIdBasModelStepping = "0x" + processorId.Substring(8, 8);
                pProcessorSignature = System.Convert.ToUInt32(processorIdBasModelStepping, 16);
                // Exact, case-sensitive match; any other manufacturer string is reported as AMD.
                if (String.Compare("GenuineIntel", processorManufacturer) == 0)
                {
                    pProcessorVendor = ProcessorVendors.Intel;
                }
                else
                {
                    pProcessorVendor = ProcessorVendors.AMD;
                }
                Int32 temInt = 0;
                // A count that does not parse keeps its output at 0.
                if (Int32.TryParse(temProcessorCore, out temInt))
                {
                    pNumberOfCores = temInt;
                }

                if (Int32.TryParse(temProcessorLogic, out temInt))
                {
                    pNumberOfLogicalProcessors = temInt;
                }

            }
            catch
            {
                pProcessorVendor = ProcessorVendors.Intel;
                pProcessorSignature = 0;
                pNumberOfCores = 0;
                pNumberOfLogicalProcessors = 0;
            }
        }


        /// <summary>
        /// Prefers the cached vendor and signature; when the cache is blank or the signature is 0
        /// it queries WMI and writes the result back.
        /// </summary>
        public static void GetProcessorManufacturerByPreparation(out ProcessorVendors pProcessorVendor, out uint pProcessorSignature)
        {
            String temProcessorManufacturerBasCpuId = String.Empty;
            UInt32 temProcessorSignatureBasCpuId = 0;

            pProcessorVendor = ProcessorVendors.Intel;
            try
            {
                HardwareAid temHardAid = new HardwareAid();

                temHardAid.Read(ref temProcessorManufacturerBasCpuId, ref temProcessorSignatureBasCpuId);

                if (String.IsNullOrEmpty(temProcessorManufacturerBasCpuId) || String.IsNullOrWhiteSpace(temProcessorManufacturerBasCpuId) || temProcessorSignatureBasCpuId == 0)
                {
                    GetManuature(out pProcessorVendor, out temProcessorSignatureBasCpuId);
                    pProcessorSignature = temProcessorSignatureBasCpuId;
                    // The cache stores the enum name, so later reads compare it case-insensitively
                    // with "intel".
                    temHardAid.WriteProcessor(pProcessorVendor.ToString(), temProcessorSignatureBasCpuId);
                }
                else
                {
                    // Any cached vendor other than "intel" is treated as AMD.
                    if (String.Compare(temProcessorManufacturerBasCpuId, "intel", true) == 0)
                    {
                        pProcessorVendor = ProcessorVendors.Intel;
                    }
                    else
                    {
                        pProcessorVendor = ProcessorVendors.AMD;
                    }

                    pProcessorSignature = temProcessorSignatureBasCpuId;
                }
            }
            catch
            {
                pProcessorVendor = ProcessorVendors.Intel;
                pProcessorSignature = 0;
            }

        }

        /// <summary>
        /// Get processor core and thread count.
        /// </summary>
        public static void GetCoreThreadCount(out int pCoreCount, out int pThreadCount)
        {
            pCoreCount = 0;
            pThreadCount = 0;
            ProcessorVendors pProcessorVendor = ProcessorVendors.Intel;
            UInt32 temProcessorSignatureBasCpuId = 0;
            ulong msr = 0;

            try
            {

                // A zero signature means neither the cache nor WMI gave data, so counts stay 0.
                GetProcessorManufacturerByPreparation(out pProcessorVendor, out temProcessorSignatureBasCpuId);

                if (temProcessorSignatureBasCpuId == 0)
                {
                    return;
                }
                switch (pProcessorVendor)
                {
                    case ProcessorVendors.Intel:
                        // On Intel, MSR 0x35 holds threads in bits 0..7 and cores in bits 16..31;
                        // e.g. 0x00040008 gives 8 threads, 4 cores.
                        NativeYccMethods.ReadMSR(0x35, out msr);
                        pThreadCount = Convert.ToInt32(msr & 0xff);
                        pCoreCount = Convert.ToInt32((msr & 0xffff0000) >> 16);
                        break;
                    // AMD leaves both counts at 0.
                    case ProcessorVendors.AMD:

                        break;
                }


            }
            catch
            {
                pCoreCount = 0;
                pThreadCount = 0;

            }
        }
    }
}
