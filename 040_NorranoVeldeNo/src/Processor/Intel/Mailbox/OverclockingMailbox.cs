/*
 * Instance form of IntelOverclockMainboxAssistant. Lock acquires the shared named mutex and keeps
 * it in m_resourceMutex until Unlock. Write and Read each touch MSR_OVERCLOCKING_MAILBOX once
 * without taking the lock themselves, so callers order Lock, Write, Read and Unlock. IsLock checks
 * whether the named mutex currently exists.
 */
using System;

using Norrano.Win32.YCC;

namespace Norrano.VeldeNo.Processor.Intel.Mailbox
{
    internal class OverclockingMailbox
    {
        public const UInt32 MSR_OVERCLOCKING_MAILBOX = 0x0000_0150;

        /// <summary>
        /// Non-null from a successful Lock until Unlock; while it is set, Lock returns true at
        /// once.
        /// </summary>
        System.Threading.Mutex m_resourceMutex;

        #region constructor
        public OverclockingMailbox()
            : base()
        {
            m_resourceMutex = null;
            MutexName = "Global\\Access_Intel_OC_Mailbox";
        }
        #endregion

        #region public properties

        /// <summary>
        /// True when the named mutex already existed, which holds while any handle keeps it open,
        /// including this instance's own held mutex, not only when it is owned. The probe handle is
        /// disposed immediately.
        /// </summary>
        public bool IsLock
        {
            get
            {
                bool isMutexCreated = false;
                bool isResult = false;

                if (String.IsNullOrEmpty(MutexName) || 
                    String.IsNullOrWhiteSpace(MutexName))
                    return isResult;

                using (System.Threading.Mutex probeMutex = new System.Threading.Mutex(false, MutexName, out isMutexCreated))
                {
                    isResult = (isMutexCreated == false);
                }

                return isResult;
            }
        }

        public String MutexName { protected set; get; }

        #endregion

        #region public methods

        public bool Lock(bool bWaitIndefinitely)
        {
            return Lock(TimeSpan.FromSeconds(2.0));
        }

        /// <summary>
        /// Waits with WaitOne and no time limit. An abandoned mutex counts as acquired, and
        /// InvalidOperationException returns false.
        /// </summary>
        public bool Lock(TimeSpan timeout)
        {
            bool isResult = true;

            if (m_resourceMutex != null)
                return isResult;

            try
            {
                m_resourceMutex = CreateOrOpenExistingMutex(false, MutexName);
                m_resourceMutex.WaitOne();
            }
            catch (System.Threading.AbandonedMutexException)
            {
                isResult = true;
            }
            catch(InvalidOperationException)
            {
                isResult = false;
            }

            return isResult;
        }

        /// <summary>
        /// Errors from ReleaseMutex, such as releasing from a thread that is not the owner, are
        /// printed to the console instead of thrown.
        /// </summary>
        public void Unlock()
        {
            if (m_resourceMutex == null)
                return;
            try
            {
                m_resourceMutex.ReleaseMutex();
                m_resourceMutex.Close();
                m_resourceMutex = null;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Returns false instead of throwing when the MSR write fails.
        /// </summary>
        public bool Write(UInt64 commandToken)
        {
            bool bExecuted = false;
            try
            {
                NativeYccMethodWrapper.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref commandToken);

                bExecuted = true;
            }
            catch (Exception)
            {
                bExecuted = false;
            }

            return bExecuted;
        }

        /// <summary>
        /// Returns false when ReadMSR throws.
        /// </summary>
        public bool Read(out UInt64 pCurrentResultValue)
        {
            bool bRead = false;
            pCurrentResultValue = 0;
            try
            {
                NativeYccMethodWrapper.ReadMSR(MSR_OVERCLOCKING_MAILBOX, out pCurrentResultValue);
                
                bRead = true;
            }
            catch (Exception)
            {
                bRead = false;
            }

            return bRead;
        }

        #endregion

        #region private methods

        System.Threading.Mutex CreateOrOpenExistingMutex(bool initiallyOwned, string name)
        {
            System.Threading.Mutex createdMutex = null;
            try
            {
                createdMutex = new System.Threading.Mutex(initiallyOwned, name);
            }
            catch (UnauthorizedAccessException)
            {
                try
                {
                    createdMutex = System.Threading.Mutex.OpenExisting(name);
                }
                catch (Exception)
                { }
            }

            return createdMutex;
        }

        #endregion
    }
}
