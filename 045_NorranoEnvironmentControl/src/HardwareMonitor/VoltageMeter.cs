/*
 * Abstract base for voltage readers built on IT8XXX chip managers. It holds protected manager
 * fields and a voltage input placement list, and derived classes supply display names and
 * readings. The concrete part toggles SMBus slave 0 through the IT879X synchronization manager. It
 * can be guarded by a mutex that a disable call acquires and a later enable call releases.
 */
using System.Collections.Generic;
using System.Threading;

using LowPinCount = Norrano.EnvironmentControl.LowPinCount;
using VoltageInputPlacement = Norrano.EnvironmentControl.LowPinCount.ITE.Data.VoltageInputs.VoltageInputPlacement;

namespace Norrano.EnvironmentControl.HardwareMonitor
{
    abstract class VoltageMeter
    {
        #region == member variable ==
        protected LowPinCount.ITE.IT8XXXBase m_iteMgr;
        protected LowPinCount.ITE.IT8XXXBase m_ite8790Mgr;
        protected LowPinCount.ITE.IT87xxModel.IT879XSynchronizationManagement m_it879XSynchronizationManager;
        protected LowPinCount.ITE.IT8XXXFinder m_superioFinder;

        protected List<VoltageInputPlacement> m_voltageInputPlacements;
        #endregion == member variable ==

        #region == Properties ==
        public bool Supported { get; protected set; }
        public int VoltageCount { get; protected set; }
        #endregion == Properties ==

        #region == methods ==
        /// <summary>
        /// No mutex is taken or released in this form, because bUsingMutex is false and the dummy
        /// reference is never locked.
        /// </summary>
        public bool SetupSmbusSlave0( bool bEnable )
        {
            Mutex dummyMtx = null;
            return SetupSmbusSlave0(
                    bEnable,
                    false,
                    ref dummyMtx
                    );
        }

        public bool SetupSmbusSlave0(
                bool bEnable,
                bool bUsingMutex,
                ref Mutex pCurrentMutualExclusion
                )
        {
            bool bResult = false;
            if( m_it879XSynchronizationManager == null )
            { return bResult; }

            // ==> lock it879XSynchronizationManager
            if( bUsingMutex && bEnable == false )
            {
                // Only a disable call with bUsingMutex takes the lock, and it hands the mutex back
                // through the reference so the matching enable call can release it. When the
                // manager reports no support, no lock is taken and programming still goes ahead.
                if( m_it879XSynchronizationManager.IsSupported )
                {
                    // Up to four attempts are made in total: one here, then three back-to-back
                    // retries with no delay. If all of them fail, the reference is cleared and
                    // false is returned without programming the chip.
                    bool bLocked = m_it879XSynchronizationManager.Lock( out pCurrentMutualExclusion );
                    if( !bLocked )
                    {
                        // transient protection,
                        // we will try again
                        for( int tryCount = 0; tryCount < 3; ++tryCount )
                        {
                            if( m_it879XSynchronizationManager.Lock( out pCurrentMutualExclusion ) )
                            { bLocked = true; break; }
                        }
                    }
                    if( !bLocked )
                    {
                        pCurrentMutualExclusion = null;
                        return bResult;
                    }
                }
            }
            // The disable call got no lock and programmed nothing, so neither does the enable call.
            else if( bUsingMutex && pCurrentMutualExclusion == null && m_it879XSynchronizationManager.IsSupported )
            { return bResult; }

            try
            {
                // Start to program IT87XX
                // Set SMBus Slave0
                bResult = m_it879XSynchronizationManager.SetupSmbusSlave0( bEnable );
            }
            catch { bResult = false; }
            finally
            {
                // ==> unlock it879XSynchronizationManager
                if( bUsingMutex )
                {
                    // Only the enable call unlocks, and it does so in finally, so a throw during
                    // programming still releases the lock. A disable call keeps the lock even when
                    // programming fails, so the caller must still make the enable call.
                    if( bEnable && m_it879XSynchronizationManager.IsSupported )
                    { m_it879XSynchronizationManager.Unlock( ref pCurrentMutualExclusion ); }
                }
            } // ==> end of try-catch-finally

            return bResult;
        }

        public abstract void GetDisplayName(
                int voltageIndex,
                out string pDisplayName
                );

        public abstract void GetHardwareMonitorDatas(
                ref List<float> pVoltageDatas
                );

        #endregion == methods ==
    }
}
