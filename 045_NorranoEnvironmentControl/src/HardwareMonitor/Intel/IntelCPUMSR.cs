/*
 * Reads processor state for the hardware monitor. Voltage and ratio reads are passed to a
 * performance-state reader, and the base clock comes from an overclocking mailbox. Both helpers
 * are created once in the constructor. Every public read first zeroes its outputs, so a skipped or
 * failed read reports 0. The base-clock path locks the mailbox, writes one request word, reads one
 * reply word and unlocks, all within a single call.
 */
using Norrano.EnvironmentControl.HardwareMonitor.Intel.Ratio;
using Norrano.EnvironmentControl.HardwareMonitor.Intel.Mailbox;


namespace Norrano.EnvironmentControl.HardwareMonitor.Intel
{
    internal class IntelCPUMSR
    {
        private IntelPerformanceState m_performanceStateReader;
        private IntelOverclockingMailbox m_overclockingMailboxManager;

        #region Public Methods
        public IntelCPUMSR()
        {
            this.m_performanceStateReader = new IntelPerformanceState();
            this.m_overclockingMailboxManager = new IntelOverclockingMailbox();
        }

        public void ReadPState(out float pCurrentVoltage, out uint pCurrentCorePStateRatio)
        {
            pCurrentVoltage = 0.0f;
            pCurrentCorePStateRatio = 0;

            if (null == m_performanceStateReader) return;

            m_performanceStateReader.Read(out pCurrentVoltage, out pCurrentCorePStateRatio);
        }

        public void ReadBaseClock(out float pCurrentBaseClock)
        {
            ulong currentBclkFrequencyKHz = 0;

            pCurrentBaseClock = 0;

            // A false result from the mailbox read leaves the base clock at 0, and so does a true
            // result whose reply was zero.
            if (false == ReadBclkFrequency(out currentBclkFrequencyKHz)) return;

            if (currentBclkFrequencyKHz > 0)
            {
                // The number is copied without scaling, so the float holds the same value as the
                // low 32 bits of the mailbox reply.
                pCurrentBaseClock = currentBclkFrequencyKHz;
            }
        }
        #endregion

        #region Accssory Methods
        private bool ReadBclkFrequency(out ulong pCurrentBclkFrequencyKHz)
        {
            bool hr = false;


            ulong parameter1 = 0;
            ulong parameter2 = 0;
            pCurrentBclkFrequencyKHz = 0;

            if (null == m_overclockingMailboxManager) return hr;

            try
            {
                hr = m_overclockingMailboxManager.Lock(false);
                if (false == hr) return hr;

                // The request word has bit 63 set and the value 5 in bits 32 and up, which gives
                // 0x8000000500000000, with the low 32 bits left at zero.
                parameter1 = (1UL << 63);
                parameter1 |= 5UL << 32;
                m_overclockingMailboxManager.Write(parameter1);

                parameter2 = 0;
                m_overclockingMailboxManager.Read(out parameter2);
                if (parameter2 > 0)
                {
                    // Only the low 32 bits of the reply are kept. A zero reply leaves the output
                    // at 0, yet the method still returns true.
                    pCurrentBclkFrequencyKHz = parameter2 & 0xFFFFFFFF;
                }

                hr = true;
            }
            catch
            {
                throw;
            }
            finally
            {
                // This runs on every exit from the try block, including the early return when Lock
                // reports false and any rethrown exception.
                m_overclockingMailboxManager.Unlock();
            }
            return hr;
        }
        #endregion
    }
}
