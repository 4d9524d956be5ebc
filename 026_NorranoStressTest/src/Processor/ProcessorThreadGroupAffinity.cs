using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Norrano.Diagnostics;

namespace Norrano.StressTest.Processor
{
    /// <summary>
    /// Moves the calling thread onto one logical processor, and back, through the processor-group
    /// affinity of Windows: processor N is bit N % 64 of group N / 64.
    /// </summary>
    internal static class ProcessorThreadGroupAffinity
    {
        private const int VAL_PROCESSORS_PER_GROUP = 64;

        [StructLayout(LayoutKind.Sequential)]
        private struct GROUP_AFFINITY
        {
            public UIntPtr Mask;
            public ushort Group;
            public ushort Reserved0;
            public ushort Reserved1;
            public ushort Reserved2;
        }

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetCurrentThread();

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetThreadGroupAffinity(IntPtr hThread, ref GROUP_AFFINITY groupAffinity, out GROUP_AFFINITY previousGroupAffinity);

        /// <summary>
        /// Runs the calling thread on the processor and gives the affinity it had before.
        /// </summary>
        public static void Set(int processorIndex, out ProcessorGroupAffinity pOldGroupAffinity)
        {
            GROUP_AFFINITY newAffinity = new GROUP_AFFINITY
            {
                Mask = new UIntPtr(1UL << (processorIndex % VAL_PROCESSORS_PER_GROUP)),
                Group = (ushort)(processorIndex / VAL_PROCESSORS_PER_GROUP)
            };
            GROUP_AFFINITY oldAffinity;

            pOldGroupAffinity = null;
            if (!SetThreadGroupAffinity(GetCurrentThread(), ref newAffinity, out oldAffinity))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            pOldGroupAffinity = new ProcessorGroupAffinity { Mask = oldAffinity.Mask.ToUInt64(), Group = oldAffinity.Group };
        }

        /// <summary>
        /// Puts the calling thread back on the processors of a group affinity.
        /// </summary>
        public static void Set(ProcessorGroupAffinity groupAffinity)
        {
            GROUP_AFFINITY newAffinity = new GROUP_AFFINITY
            {
                Mask = new UIntPtr(groupAffinity.Mask),
                Group = (ushort)groupAffinity.Group
            };
            GROUP_AFFINITY oldAffinity;

            if (!SetThreadGroupAffinity(GetCurrentThread(), ref newAffinity, out oldAffinity))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
        }
    }
}
