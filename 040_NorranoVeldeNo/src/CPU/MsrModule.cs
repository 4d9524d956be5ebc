using System;

using Norrano.NativeAPI;

namespace Norrano.VeldeNo.CPU
{
    /// <summary>
    /// MSR access pins the whole process to one logical processor so that the register read or
    /// written belongs to that core.
    /// </summary>
    public static class MsrModule
    {
        public static void ReadMSR(uint idx, out UInt64 pValue, int processorIndex)
        {
            // create new object to Retrieve Processor Affinity
            ProcessorAffinity affinityMgr = new ProcessorAffinity();

            try
            {
                // update Processor Affinity settings
                affinityMgr.SetProcessToOneOfProcessors(processorIndex);

                // Retrieve MSR settings.
                NativeYccMethods.ReadMSR(idx, out pValue);

                // restore Processor Affinity settings
                affinityMgr.RestoreProcessAffinityMask();
            }
            catch (System.Exception)
            {
                affinityMgr.RestoreProcessAffinityMask();
                throw;
            }
        }

        public static void WriteMSR(uint idx, ref UInt64 newValue, int processorIndex)
        {
            // create new object to Retrieve Processor Affinity
            ProcessorAffinity affinityMgr = new ProcessorAffinity();

            try
            {
               // update Processor Affinity settings
                affinityMgr.SetProcessToOneOfProcessors(processorIndex);

                // Update MSR settings.
                NativeYccMethods.WriteMSR(idx, ref newValue);

                // restore Processor Affinity settings
                affinityMgr.RestoreProcessAffinityMask();
            }
            catch (System.Exception)
            {
                affinityMgr.RestoreProcessAffinityMask();
                throw;
            }
        }
    }
}
