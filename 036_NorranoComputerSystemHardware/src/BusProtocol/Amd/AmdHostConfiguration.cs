/*
 * Supplies an AMD form of the platform host configuration, reachable through a shared instance
 * created on first use, whose I2C enable and query overrides serialize on a named system mutex.
 * The constructor marks the platform unsupported and zeroes the bus, device, function and register
 * fields. As a result, both overrides return false at once unless IsSupported is later set to true
 * elsewhere.
 */
using System;

namespace Norrano.ComputerSystemHardware.BusProtocol.Amd
{
    public class AmdHostConfiguration : PlatformHostConfigurationBase
    {
        private static AmdHostConfiguration m_instance = null;

        public AmdHostConfiguration()
        {
            IsSupported = false;
            ClassCode = VAL_CALSS_CODE;
            BusNumber = 0;
            DeviceNumber = 0;
            FunctionNumber = 0;
            RegisterOffset = 0;

            var oVendor = Vendor;
        }

        /// <summary>
        /// Created on the first read, and the same object is returned on every later read; calling
        /// new AmdHostConfiguration() still builds separate objects that do not share this one.
        /// </summary>
        public static AmdHostConfiguration Instance
        {
            get
            {
                return null == m_instance
                    ? (m_instance = new AmdHostConfiguration())
                    : m_instance;
            }
        }

        public override Boolean EnableI2C(Boolean bEnableI2C)
        {
            Boolean bResult = false;

            Boolean bMutexInitiallyOwned = false;
            System.Threading.Mutex oMutexControl = null;

            if (false == IsSupported)
            {
                return bResult;
            }

            try
            {
                // The mutex is taken only when MutexName holds visible characters; with a blank
                // name the method runs with no locking at all.
                if ((false == string.IsNullOrEmpty(MutexName)) && (false == string.IsNullOrWhiteSpace(MutexName)))
                {
                    // Asking for initial ownership of a named mutex succeeds only when nobody else
                    // holds it; otherwise WaitOne blocks until the current owner lets go, and the
                    // finally block releases it in either case.
                    oMutexControl = new System.Threading.Mutex(true, MutexName, out bMutexInitiallyOwned);
                    if (false == bMutexInitiallyOwned)
                    {
                        oMutexControl.WaitOne();
                    }
                }

            }
            catch
            {
                bResult = false;
            }
            finally
            {
                if (null != oMutexControl)
                {
                    oMutexControl.ReleaseMutex();
                }
            }

            return bResult;
        }

        public override Boolean IsEnableI2C()
        {
            Boolean bResult = false;

            Boolean bMutexInitiallyOwned = false;
            System.Threading.Mutex oMutexControl = null;

            if (false == IsSupported)
            {
                return bResult;
            }

            try
            {
                if ((false == string.IsNullOrEmpty(MutexName)) && (false == string.IsNullOrWhiteSpace(MutexName)))
                {
                    oMutexControl = new System.Threading.Mutex(true, MutexName, out bMutexInitiallyOwned);
                    if (false == bMutexInitiallyOwned)
                    {
                        oMutexControl.WaitOne();
                    }
                }
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                if (null != oMutexControl)
                {
                    oMutexControl.ReleaseMutex();
                }
            }

            return bResult;
        }
    }
}
