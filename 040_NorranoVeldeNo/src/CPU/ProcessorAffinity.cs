/*
 * Records the process and system affinity masks when an instance is created. It can pin the
 * current process to one logical processor, and writes the recorded process mask back on request
 * or from the finalizer. Create the object before pinning, because the restore writes the mask
 * recorded at construction. The kernel32 affinity calls go through NativeKernel32Api, and a failed
 * call becomes a Win32Exception.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

using Norrano.NativeAPI;


namespace Norrano.VeldeNo.CPU
{
    internal class ProcessorAffinity
    {
        /// <summary>
        /// Process mask read in the constructor; RestoreProcessAffinityMask writes exactly this
        /// value back.
        /// </summary>
        private ulong m_orgProcessAffinityMask = 0;
        /// <summary>
        /// Recorded alongside the process mask but never written back; it is only exposed through
        /// OriginalSystemAffinityMask.
        /// </summary>
        private ulong m_orgSystemAffinityMask = 0;

        /// <summary>
        /// The masks are recorded only here, so a later restore returns to the mask in force when
        /// this object was created, not to any mask set afterwards.
        /// </summary>
        public ProcessorAffinity()
        {
            try          
            {
                RetrieveProcessAffinityMask(out m_orgProcessAffinityMask, out m_orgSystemAffinityMask);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The finalizer restores the mask; an exception thrown while restoring is not allowed
        /// to leave the finalizer thread.
        /// </summary>
        ~ProcessorAffinity()
        {
            try
            {
                RestoreProcessAffinityMask();
            }
            catch (Exception)
            {
            }
        }

        public void SetProcessToOneOfProcessors(int processorIndex)
        {
            // Example: processorIndex 3 gives 1UL << 3 = 0x8, so processor 3 is the only one left
            // in the mask.
            ulong processAffinityMask = 0x01; //Assign default value.

            // Zero and negative indexes both select processor 0. The shift is 64-bit, so
            // processors 32 to 63 get their own bit.
            if (processorIndex > 0)
            {processAffinityMask = 1UL << processorIndex;}

            try
            {
                UpdateProcessAffinityMask(processAffinityMask);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The uint argument widens to ulong, so only processors 0 to 31 can be named here; a zero
        /// mask is refused with ArgumentException by UpdateProcessAffinityMask.
        /// </summary>
        public void SetProcessAffinityMask(uint processAffinityMask)
        {
            try
            {
                UpdateProcessAffinityMask(processAffinityMask);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads the live masks from the OS on every call, unlike the Original properties, which
        /// keep the values recorded in the constructor.
        /// </summary>
        public void GetProcessAffinityMask(out ulong pProcessAffinityMask, out ulong pSystemAffinityMask)
        {
            pProcessAffinityMask = pSystemAffinityMask = 0;

            try
            {
                RetrieveProcessAffinityMask(out pProcessAffinityMask, out pSystemAffinityMask);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Can be called more than once: each call writes the same recorded mask, and the finalizer
        /// calls it again.
        /// </summary>
        public void RestoreProcessAffinityMask()
        {
            try
            {
                UpdateProcessAffinityMask(OriginalProcessAffinityMask);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public ulong OriginalProcessAffinityMask
        {
            get
            {
                return m_orgProcessAffinityMask;
            }
        }

        public ulong OriginalSystemAffinityMask
        {
            get
            {
                return m_orgSystemAffinityMask;
            }
        }

        private void RetrieveProcessAffinityMask(out ulong pProcessAffinityMask, out ulong pSystemAffinityMask)
        {
            pProcessAffinityMask = pSystemAffinityMask = 0;

            UIntPtr pProcessAffinity = new UIntPtr(1),
                    pSystemAffinity  = new UIntPtr(1);

            IntPtr hProcess = Process.GetCurrentProcess().Handle;

            try
            {
                // get affinity settings
                if (NativeKernel32Api.GetProcessAffinityMask(hProcess, out pProcessAffinity, out pSystemAffinity) == false)
                {
                    // The error code is printed to the console and then carried in the
                    // Win32Exception.
                    int lastError = Marshal.GetLastWin32Error();
                    System.Console.WriteLine("The last Win32 Error was: " + lastError);
                    throw new Win32Exception(Marshal.GetLastWin32Error(), "Error");
                }

                // return values.
                pProcessAffinityMask = pProcessAffinity.ToUInt64();
                // UIntPtr is pointer-sized, so in a 32-bit process both masks arrive as 32-bit
                // values and are widened to ulong here.
                pSystemAffinityMask = pSystemAffinity.ToUInt64();
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void UpdateProcessAffinityMask(ulong processAffinityMask)
        {
            // A zero mask would leave the process no processor to run on, so it is refused before
            // the OS is called.
            if (processAffinityMask == 0)
            {
                throw new ArgumentException();
            }

            IntPtr hProcess = Process.GetCurrentProcess().Handle;
            // In a 32-bit process, a mask with bits above bit 31 makes this UIntPtr constructor
            // throw OverflowException.
            UIntPtr pAffinity = new UIntPtr(processAffinityMask);
            
            try
            {
                if (NativeKernel32Api.SetProcessAffinityMask(hProcess, pAffinity) == false)
                {
                    int lastError = Marshal.GetLastWin32Error();
                    System.Console.WriteLine("The last Win32 Error was: " + lastError);
                    throw new Win32Exception(Marshal.GetLastWin32Error(), "Error");
                }
            }
            catch (Exception)
            {
                throw;
            }           
        }
    }
}
