using System;
using System.Runtime.InteropServices;

namespace Norrano.StressTest.Processor
{
    // Do evil by keeping the CPU busy! No no, just some calculations (poor man's CPU / temp stresser :-D )
    internal class MathWoker
    {
    // protected private access
            protected volatile bool m_shouldStop;

        // Import unmanaged dll function GetTickCount()
        [DllImport("kernel32.dll")]
        protected static extern uint GetTickCount();

        // Import unmanaged dll function SetThreadAffinityMask()
        [DllImport("kernel32.dll")]
        protected static extern UIntPtr SetThreadAffinityMask(IntPtr hThread, UIntPtr dwThreadAffinityMask);

        // Import unmanaged dll function GetCurrentThread()
        [DllImport("kernel32.dll")]
        protected static extern IntPtr GetCurrentThread();

        // public method
        public void Stop()
        {
            // The field is volatile, so a worker thread that polls it sees the stop request
            // without any locking.
            this.m_shouldStop = true;
        }

        /// <summary>
        /// An index outside 0 to ProcessorCount-1 falls back to core 0; for example index 3 gives
        /// the mask 0x8.
        /// </summary>
        protected ulong ToProcessorMask(int coreIndex)
        {
            long bitCode = 0x0;

            if (coreIndex < 0 || coreIndex >= System.Environment.ProcessorCount)
            {
                coreIndex = 0;
            }

            return (ulong)bitCode | 0x1ul << coreIndex;
        }

        protected ulong ToProcessorAllMask()
        {
            ulong bitCode = 0x0;

            int cpuCores = System.Environment.ProcessorCount;

            for (int i = 0; i < cpuCores; i++)
            {
                // This builds a ulong mask, so cores numbered 64 or higher cannot be shown in it.
                bitCode |= 0x1ul << i;
            }

            return bitCode;
        }
    }
}
