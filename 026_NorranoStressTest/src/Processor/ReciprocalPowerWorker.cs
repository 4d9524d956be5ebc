/*
 * Keeps one processor busy by summing the Leibniz series 1 - 1/3 + 1/5 - … for pi. The sum stops
 * once a term drops to 1/BaseValue^ExponentValue or the inherited m_shouldStop flag is set. Each
 * of the three work methods takes a core number, first tries to pin the current thread to that
 * core, then runs the loop and logs its elapsed milliseconds to DebugTickCount. The methods differ
 * in how they pin the thread and in whether they use double or decimal arithmetic.
 */
using Norrano.Diagnostics;
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Threading;

namespace Norrano.StressTest.Processor
{
    [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.ControlThread)]
    internal class ReciprocalPowerWorker : MathWoker
    {
        /// <summary>
        /// The default accuracy of 10^-20 needs terms beyond k = 10^20, so in practice only
        /// m_shouldStop ends the loop.
        /// </summary>
        public ReciprocalPowerWorker()
            : this(10.0D, 20.0D)
        {
        }

        /// <summary>
        /// The base stays 10, so an exponent of 6 stops once 1/k falls to 10^-6, after about
        /// 500,000 terms.
        /// </summary>
        public ReciprocalPowerWorker(double exponentValue)
            : this(10.0D, exponentValue)
        {
        }

        public ReciprocalPowerWorker(double baseValue, double exponentValue)
        {
            BaseValue = baseValue;
            ExponentValue = exponentValue;
        }

        public double BaseValue { get; set; }
        public double ExponentValue { get; set; }

        /// <summary>
        /// Pins the thread through SetThreadAffinityMask, trying up to three times with 500 ms
        /// pauses between attempts. The loop still runs when all three attempts fail.
        /// </summary>
        public void DoWorkByWin32(Object coreNumber)
        {
            int PM_DRI_Sign = 1;
            double PM_ApproximatePi_LeibnitzSeries_partialSum = 0;
            double m_Ki = 1; double PM_Dri = 1;
            double PM_DRI_ExpectedAccuracy = 0;
            int iCoreNumber = 0;
            var th = Stopwatch.StartNew();

            // A core number that cannot be converted to an int falls back to core 0.
            try { iCoreNumber = Convert.ToInt32(coreNumber); }
            catch { iCoreNumber = 0; }

            for (int i = 0; i < 3; i++)
            {
                if (SetupProcessorAffinityMask(iCoreNumber))
                    break;
                Thread.Sleep(500);
            }

            PM_DRI_ExpectedAccuracy = (double)(1 / (Math.Pow(BaseValue, ExponentValue)));
            // Terms alternate in sign over odd denominators 1, 3, 5 and so on. m_shouldStop is
            // checked once per term, so stopping is cooperative and takes effect after the current
            // term.
            while (Math.Abs(PM_Dri) > PM_DRI_ExpectedAccuracy)
            {
                PM_ApproximatePi_LeibnitzSeries_partialSum += PM_Dri;
                m_Ki += 2;
                PM_DRI_Sign = -PM_DRI_Sign;
                PM_Dri = PM_DRI_Sign / (double)m_Ki;
                if (m_shouldStop)
                    break;
            }

            PM_ApproximatePi_LeibnitzSeries_partialSum = PM_ApproximatePi_LeibnitzSeries_partialSum * 4;

            th.Stop();
            DebugTickCount.Write("ReciprocalPowerWorker.DoWork", th.Elapsed.TotalMilliseconds);
        }

        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.ControlThread)]
        public void DoWork(Object coreNumber)
        {
            int PM_DRI_Sign = 1;
            decimal PM_ApproximatePi_LeibnitzSeries_partialSum = 0;
            decimal m_Ki = 1; decimal PM_Dri = 1;
            decimal PM_DRI_ExpectedAccuracy = 0;
            int iCoreNumber = 0;
            var th = Stopwatch.StartNew();
            long processorMask;

            try { iCoreNumber = Convert.ToInt32(coreNumber); }
            catch { iCoreNumber = 0; }

            processorMask = (long)ToProcessorMask(iCoreNumber);

            // BeginThreadAffinity keeps the managed thread bound to its current OS thread. This
            // way the ProcessThread found by OS thread id stays the one running this code until
            // EndThreadAffinity.
            Thread.BeginThreadAffinity();
            int osThreadId = AppDomain.GetCurrentThreadId();
            // Single throws if no thread, or more than one thread, in the process matches the id.
            ProcessThread proc = (from t in Process.GetCurrentProcess().Threads.Cast<ProcessThread>()
                                  where t.Id == osThreadId
                                  select t).Single();


            if (proc == null)
            {
                Console.WriteLine("Fail is cause by null");
                return;
            }

            // A failed affinity assignment is only printed; the work then continues on whatever
            // cores the scheduler picks.
            try
            {
                proc.ProcessorAffinity = (IntPtr)processorMask;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            // Convert.ToDecimal turns an accuracy smaller than decimal's finest step of 10^-28
            // into zero, and then only m_shouldStop ends the loop.
            PM_DRI_ExpectedAccuracy = Convert.ToDecimal(1 / (Math.Pow(BaseValue, ExponentValue)));
            while (Math.Abs(PM_Dri) > PM_DRI_ExpectedAccuracy)
            {
                PM_ApproximatePi_LeibnitzSeries_partialSum += PM_Dri;
                m_Ki += 2;
                PM_DRI_Sign = -PM_DRI_Sign;
                PM_Dri = PM_DRI_Sign / m_Ki;
                if (m_shouldStop)
                    break;
            }

            // If the loop body never ran, for example when BaseValue is 1 and the accuracy is
            // therefore 1, the sum stays zero and is left as it is.
            if (PM_ApproximatePi_LeibnitzSeries_partialSum > decimal.Zero)
                PM_ApproximatePi_LeibnitzSeries_partialSum = PM_ApproximatePi_LeibnitzSeries_partialSum * 4;

            th.Stop();
            Thread.EndThreadAffinity();
            // All three methods log under the same label, so the log does not tell their timings
            // apart.
            DebugTickCount.Write("ReciprocalPowerWorker.DoWork", th.Elapsed.TotalMilliseconds);
        }

        /// <summary>
        /// Follows the same steps as DoWork, but in double arithmetic, so each term is cheaper.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.ControlThread)]
        public void DoWork4Double(Object coreNumber)
        {
            int PM_DRI_Sign = 1;
            double PM_ApproximatePi_LeibnitzSeries_partialSum = 0;
            double m_Ki = 1; double PM_Dri = 1;
            double PM_DRI_ExpectedAccuracy = 0;
            int iCoreNumber = 0;
            var th = Stopwatch.StartNew();
            long processorMask;

            try { iCoreNumber = Convert.ToInt32(coreNumber); }
            catch { iCoreNumber = 0; }

            processorMask = (long)ToProcessorMask(iCoreNumber);

            Thread.BeginThreadAffinity();
            int osThreadId = AppDomain.GetCurrentThreadId();
            ProcessThread proc = (from t in Process.GetCurrentProcess().Threads.Cast<ProcessThread>()
                                  where t.Id == osThreadId
                                  select t).Single();


            if (proc == null)
            {
                Console.WriteLine("Fail is cause by null");
                return;
            }

            try
            {
                proc.ProcessorAffinity = (IntPtr)processorMask;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            PM_DRI_ExpectedAccuracy = 1 / (Math.Pow(BaseValue, ExponentValue));
            while (Math.Abs(PM_Dri) > PM_DRI_ExpectedAccuracy)
            {
                PM_ApproximatePi_LeibnitzSeries_partialSum += PM_Dri;
                m_Ki += 2;
                PM_DRI_Sign = -PM_DRI_Sign;
                PM_Dri = PM_DRI_Sign / m_Ki;
                if (m_shouldStop)
                    break;
            }

            PM_ApproximatePi_LeibnitzSeries_partialSum = PM_ApproximatePi_LeibnitzSeries_partialSum * 4;

            th.Stop();
            Thread.EndThreadAffinity();
            DebugTickCount.Write("ReciprocalPowerWorker.DoWork", th.Elapsed.TotalMilliseconds);
        }

        /// <summary>
        /// Builds the single-core mask with ToProcessorMask and reports whether the Win32 call
        /// applied it.
        /// </summary>
        private bool SetupProcessorAffinityMask(int coreNumber)
        {
            bool boolRet = false;
            UInt64 processorMask = 0UL;
            processorMask = ToProcessorMask(coreNumber);
            boolRet = SetupThreadAffinityMask(processorMask);
            return boolRet;
        }

        /// <summary>
        /// Follows the same path as the single-core variant, with the mask from ToProcessorAllMask.
        /// </summary>
        private bool SetupProcessorAffinityMask4AllCores()
        {
            bool boolRet = false;
            UInt64 processorMask = 0UL;
            processorMask = ToProcessorAllMask();
            boolRet = SetupThreadAffinityMask(processorMask);
            return boolRet;
        }

        private bool SetupThreadAffinityMask(UInt64 coreAffinityMask)
        {
            bool boolRet = false;
            IntPtr cThread = IntPtr.Zero;
            UInt64 cTmpAffinityMask = 0UL;
            Int32 cLastWin32Error = 0;

            try
            {
                var cThreadId = MathWoker.GetCurrentThread();
                cTmpAffinityMask = coreAffinityMask;
                var opResult = MathWoker.SetThreadAffinityMask(cThreadId, new UIntPtr(cTmpAffinityMask));
                // SetThreadAffinityMask returns the previous mask, so any nonzero value means
                // success and zero means failure.
                boolRet = ((ulong)opResult) != 0;
                if (opResult == UIntPtr.Zero)
                {
                    cLastWin32Error = Marshal.GetLastWin32Error();
                    Console.WriteLine("Marshal.GetLastWin32Error = {0}", cLastWin32Error);
                }
            }
            catch
            {
                // An exception from the interop call also counts as failure, which lets
                // DoWorkByWin32 retry.
                boolRet = false;
            }
            return boolRet;
        }
    }
}
