/*
 * Describes one PCI host device at bus 0, device 0, function 0 with register offset 0, shared
 * through a lazily created instance. Both I2C methods first check IsSupported, which the
 * constructor sets to false, so they return at once unless a caller sets it. Otherwise, when
 * MutexName holds visible text, they create or open that named mutex, wait on it, then release and
 * close it in the finally block, so callers using the same name take turns. Both methods return
 * false on every path.
 */
using Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.Amd;

namespace Norrano.ComputerSystemHardware.PCI.BusProtocol.Amd
{
    public class AmdHostConfiguration : PlatformHostConfigurationBase
    {
        private static AmdHostConfiguration m_instance;

        public AmdHostConfiguration()
        {
            IsSupported = false;
            ClassCode = VAL_CALSS_CODE;

            BusNumber = 0;
            DeviceNumber = 0;
            FunctionNumber = 0;

            RegisterOffset = 0;

            string str = Vendor.ToString();
        }

        public static AmdHostConfiguration Instance
        {
            // The first read creates the object and stores it in m_instance; later reads return
            // that same object.
            get { return m_instance ?? (m_instance = new AmdHostConfiguration()); }
        }

        public override bool EnableI2C(bool bEnableI2C)
        {
            bool bRet = false;
            if (!IsSupported)
            {
                return bRet;
            }

            System.Threading.Mutex mutexObj = null;
            try
            {
                // IsNullOrWhiteSpace already covers null and empty, so the mutex is used only for
                // a name with at least one non-whitespace character.
                if (!(string.IsNullOrEmpty(MutexName) || string.IsNullOrWhiteSpace(MutexName)))
                {
                    mutexObj = CSHPciMutexHelper.CreateOrOpenExistingMutex(false, MutexName);
                    mutexObj.WaitOne();
                }
            }
            catch
            {
                bRet = false;
            }
            finally
            {
                // mutexObj stays null when no name was set, so nothing is released in that case.
                if (mutexObj != null)
                {
                    mutexObj.ReleaseMutex();
                    mutexObj.Close();
                    mutexObj = null;
                }
            }

            return bRet;
        }

        public override bool IsEnableI2C()
        {
            bool bRet = false;
            if (!IsSupported)
            {
                return bRet;
            }

            System.Threading.Mutex mutexObj = null;
            try
            {
                if (!(string.IsNullOrEmpty(MutexName) || string.IsNullOrWhiteSpace(MutexName)))
                {
                    mutexObj = CSHPciMutexHelper.CreateOrOpenExistingMutex(false, MutexName);
                    mutexObj.WaitOne();
                }
            }
            catch
            {
                bRet = false;
            }
            finally
            {
                if (mutexObj != null)
                {
                    mutexObj.ReleaseMutex();
                    mutexObj.Close();
                    mutexObj = null;
                }
            }

            return bRet;
        }
    }
}
