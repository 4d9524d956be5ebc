namespace Norrano.Processor
{
    using Norrano.Diagnostics;
    using Norrano.NativeAPI;
    using System;
    using System.Management;

    public enum ProcessorVendors
    {
        Intel = 0,
        AMD = 1,
        Unknown = 2,
        // Other spellings the callers use for the same members.
        INTEL = Intel,
        Amd = AMD,
        Unknow = Unknown,
        None = Unknown,
        // The CPUID vendor strings, and Any for a vendor not (yet) told.
        GenuineIntel = Intel,
        AuthenticAMD = AMD,
        AuthenticAmD = AMD,
        AuthenticAmd = AMD,
        Any = Unknown,
        // The spellings 040's QuickBoost presets start from.
        PV_Intel = Intel,
        NoVendor = Unknown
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
                foreach (ManagementObject processor in temManagementObjectCollection)
                {
                    processorId = processor.Properties["ProcessorId"].Value.ToString();

                    processorManufacturer = processor.Properties["Manufacturer"].Value.ToString();
                    temProcessorCore = processor.Properties["NumberOfCores"].Value.ToString();
                    temProcessorLogic = processor.Properties["NumberOfLogicalProcessors"].Value.ToString();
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
                    // The cache stores the vendor's name, so later reads compare it case-insensitively
                    // with "intel". Written out, as ToString() of a value with alias members may give
                    // any of its names (GenuineIntel).
                    temHardAid.WriteProcessor(pProcessorVendor == ProcessorVendors.Intel ? "Intel" : "AMD", temProcessorSignatureBasCpuId);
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

        /// <summary>
        /// Reads MSR 0x35 (Intel core and thread count) without asking for the vendor first:
        /// bits 0..15 hold the threads, bits 16..31 the cores, e.g. 0x00080010 gives 8 cores and
        /// 16 threads. A call that throws leaves both at 0.
        /// </summary>
        public static void GetCoreThreadCountFromMsr(out uint pCoreCount, out uint pThreadCount)
        {
            ulong msr = 0;

            pCoreCount = 0;
            pThreadCount = 0;
            try
            {
                NativeYccMethods.ReadMSR(0x35, out msr);
                pThreadCount = (uint)(msr & 0xffff);
                pCoreCount = (uint)((msr >> 16) & 0xffff);
            }
            catch
            {
                pCoreCount = 0;
                pThreadCount = 0;
            }
        }

        /// <summary>
        /// Core type of the logical processor selected by the affinity mask, from CPUID leaf 0x1A
        /// (EAX bits 24..31): 2 for a performance core (0x40), 1 for an efficient core (0x20), 0
        /// when the processor is not hybrid, not present, or the leaf cannot be read.
        /// </summary>
        public static void GetCoreType(UInt64 threadAffinityMask, out UInt32 pCoreType)
        {
            uint eax = 0, ebx = 0, ecx = 0, edx = 0;

            pCoreType = 0;
            try
            {
                if (!NativeCpuidMethods.CPUID(0, 0, threadAffinityMask, out eax, out ebx, out ecx, out edx) || eax < 0x1A)
                {
                    return;
                }

                NativeCpuidMethods.CPUID(0x1A, 0, threadAffinityMask, out eax, out ebx, out ecx, out edx);
                switch (eax >> 24)
                {
                    case 0x40:
                        pCoreType = 2;
                        break;
                    case 0x20:
                        pCoreType = 1;
                        break;
                }
            }
            catch
            {
                pCoreType = 0;
            }
        }

        /// <summary>
        /// Splits a processor signature (CPUID leaf 1 EAX) into its fields. Family and model come
        /// back as displayed: the extended family is added when the base family is 0xF, and the
        /// extended model is put above the model when the base family is 0x6 or 0xF. For example
        /// 0x00A20F10 gives family 0x19, model 0x21, stepping 0; 0x000906EA gives family 0x6,
        /// model 0x9E, stepping 0xA.
        /// </summary>
        public static void ToIdentifiers(UInt32 processorSignature, out UInt32 pExtFamily, out UInt32 pExtModel, out UInt32 pStepping, out UInt32 pModel, out UInt32 pFamily)
        {
            pStepping = processorSignature & 0xF;
            pModel = (processorSignature >> 4) & 0xF;
            pFamily = (processorSignature >> 8) & 0xF;
            pExtModel = (processorSignature >> 16) & 0xF;
            pExtFamily = (processorSignature >> 20) & 0xFF;

            if (pFamily == 0xF || pFamily == 0x6)
            {
                pModel |= pExtModel << 4;
            }

            if (pFamily == 0xF)
            {
                pFamily += pExtFamily;
            }
        }
    }
}
