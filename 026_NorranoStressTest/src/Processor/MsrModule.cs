/*
 * Reads and writes a model-specific register on one chosen processor. It first moves the calling
 * thread onto that processor's group affinity so the native register access runs there, then
 * restores the previous affinity afterwards.
 */
using Norrano.NativeFunctions;
using Norrano.Win32.YCC;
using Norrano.Diagnostics;

namespace Norrano.StressTest.Processor
{
    internal static class MsrModule
    {
        public static void ReadMSR(uint idx, out ulong pValue, int processorIndex)
        {
            ProcessorGroupAffinity oldGroupAffinity = null;

            try
            {
                ProcessorThreadGroupAffinity.Set(processorIndex, out oldGroupAffinity);
                NativeYccV2Methods.ReadMSR(idx, out pValue);
            }
            catch
            {
                throw;
            }
            finally
            {
                // Runs even when the native call throws; if setting the affinity failed before an
                // old value was returned, there is nothing to restore.
                if (oldGroupAffinity != null)
                {
                    ProcessorThreadGroupAffinity.Set(oldGroupAffinity);
                }
            }
        }

        public static void WriteMSR(uint idx, ref ulong newValue, int processorIndex)
        {
            ProcessorGroupAffinity oldGroupAffinity = null;

            try
            {
                ProcessorThreadGroupAffinity.Set(processorIndex, out oldGroupAffinity);
                NativeYccV2Methods.WriteMSR(idx, ref newValue);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (oldGroupAffinity != null)
                {
                    ProcessorThreadGroupAffinity.Set(oldGroupAffinity);
                }
            }
        }
    }
}
