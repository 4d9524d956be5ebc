using System;
using System.Threading;
using System.Security.AccessControl;
using System.Security.Principal;
using Norrano.NativeFunctions;
using Norrano.ComputerSystemHardware.BusProtocol.SystemManagementBus;

namespace Norrano.ComputerSystemHardware.BusProtocol.Intel
{
    /// <summary>
    /// Encapsulates the host configuration of Intel processor.
    /// </summary>
    public class IntelHostConfiguration : PlatformHostConfigurationBase
    {
        /// Bit2.I2CEN (R/W) I2C enable bit of the host configuration register.
        private const byte VAL_HOST_CONFIGURATION_BIT2_I2CEN = 0x04;
        #region Private member variables
        private static IntelHostConfiguration m_instance;
        #endregion
        #region Constructors and destructors

        /// <summary>
        /// Ctor
        /// </summary>
        public IntelHostConfiguration()
        {
            SMBusBaseAddress baseAddress = null;
            IsSupported = false;
            ClassCode = VAL_CALSS_CODE;
            BusNumber = 0x0;
            DeviceNumber = 0x0;
            FunctionNumber = 0x0;
            RegisterOffset = 0x0;

            // On non-Intel processors, or without an SMBus base address, the instance stays
            // unsupported. Its I2C calls then always return false without touching hardware.
            if (Vendor != Processor.ProcessorVendors.Intel)
            {
                return;
            }

            baseAddress = SMBusBaseAddress.Instance;
            if (baseAddress == null)
            {
                return;
            }

            BusNumber = baseAddress.BusNumber;
            DeviceNumber = baseAddress.DeviceNumber;
            FunctionNumber = baseAddress.FunctionNumber;
            // The host configuration register sits at offset 0x40 in the configuration space of
            // the SMBus controller's PCI function.
            RegisterOffset = 0x40;
            IsSupported = true;
        }

        #endregion
        #region Public properties

        /// <summary>
        /// Gets the instance of <see cref="IntelHostConfiguration"/> class.
        /// </summary>
        public static IntelHostConfiguration Instance
        {
            get
            {
                // The instance is created lazily on first access and reused afterwards.
                return m_instance ?? (m_instance = new IntelHostConfiguration());
            }
        }

        #endregion

        #region Host Configuration Referred Interface

        /// <summary>
        /// Enable the I2C bus.
        /// </summary>
        /// <param name="bEnableI2C">
        /// if set to <c>true</c> [b enable I2C].
        /// </param>
        /// <returns>
        /// If the function succeeds, the return value is <c>true</c>.
        /// </returns>
        public override bool EnableI2C(bool bEnableI2C)
        {
            bool bReturn = false;

            uint busNumber = 0x0;
            uint deviceNumber = 0x0;
            uint functionNumber = 0x0;
            uint registerOffset = 0x0;
            byte sourceHostConfigurationValue = 0x0;
            byte finalHostConfiguraitonValue = 0x0;
            bool bVirtualCurrentStatus = false;
            bool bCreatedNew = false;
            Mutex mutex = null;

            // Unsupported hardware returns false before any lock is taken or port is touched.
            if (!IsSupported)
            {
                return bReturn;
            }

            try
            {
                if (!string.IsNullOrEmpty(MutexName) && !string.IsNullOrWhiteSpace(MutexName))
                {
                    // Asking for initial ownership means a newly created mutex is already held by
                    // this thread. If it already existed, that request grants nothing, so the
                    // thread has to wait until the other holder releases it.
                    mutex = new Mutex(true, MutexName, out bCreatedNew);
                    if (!bCreatedNew)
                    {
                        mutex.WaitOne();
                    }
                }

                // Location values are copied once the lock is held, so the read and the write use
                // the same register.
                busNumber = BusNumber;
                deviceNumber = DeviceNumber;
                functionNumber = FunctionNumber;
                registerOffset = RegisterOffset;

                RetrievValue(busNumber, deviceNumber, functionNumber, registerOffset, out sourceHostConfigurationValue);
                bVirtualCurrentStatus = CheckEnableI2C(sourceHostConfigurationValue);
                // If the bit already matches the request, nothing is written and the call reports
                // success. The finally block still releases the lock.
                if (bEnableI2C == bVirtualCurrentStatus)
                {
                    bReturn = true;
                    return bReturn;
                }

                if (bEnableI2C)
                {
                    // The other bits of the register are kept; for example, 0x41 | 0x04 gives
                    // 0x45.
                    finalHostConfiguraitonValue = Convert.ToByte(sourceHostConfigurationValue | VAL_HOST_CONFIGURATION_BIT2_I2CEN);
                }
                else
                {
                    // The ~ operator works on int, so the result is converted back to a byte.
                    // Because the source is a byte, the result always fits; for example, 0x45 &
                    // ~0x04 gives 0x41.
                    finalHostConfiguraitonValue = Convert.ToByte(sourceHostConfigurationValue & ~VAL_HOST_CONFIGURATION_BIT2_I2CEN);
                }
                
                UpdateValue(busNumber, deviceNumber, functionNumber, registerOffset, finalHostConfiguraitonValue);
                bReturn = true;
            }
            catch
            {
                // Any failure, including the lock or port access throwing, is reported as false
                // rather than passed to the caller.
                bReturn = false;
            }
            finally
            {
                // The mutex is released only if it was acquired on this path. When MutexName is
                // blank, access runs without a system-wide lock.
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }

            return bReturn;
        }

        /// <summary>
        /// Determines whether [is enable I2C].
        /// </summary>
        /// <returns>
        /// If the function succeeds, the return value is <c>true</c>.
        /// </returns>
        public override bool IsEnableI2C()
        {
            bool bReturn = false;

            uint busNumber = 0x0;
            uint deviceNumber = 0x0;
            uint functionNumber = 0x0;
            uint registerOffset = 0x0;
            byte currentHostConfigurationValue = 0x0;
            bool bCreatedNew = false;
            Mutex mutex = null;

            if (!IsSupported)
            {
                return bReturn;
            }

            try
            {
                if (!string.IsNullOrEmpty(MutexName) && !string.IsNullOrWhiteSpace(MutexName))
                {
                    // Same lock protocol as in EnableI2C. The address written to 0xCF8 and the
                    // read from 0xCFC must not interleave with another process's configuration
                    // access.
                    mutex = new Mutex(true, MutexName, out bCreatedNew);
                    if (!bCreatedNew)
                    {
                        mutex.WaitOne();
                    }
                }

                busNumber = BusNumber;
                deviceNumber = DeviceNumber;
                functionNumber = FunctionNumber;
                registerOffset = RegisterOffset;

                RetrievValue(busNumber, deviceNumber, functionNumber, registerOffset, out currentHostConfigurationValue);
                bReturn = CheckEnableI2C(currentHostConfigurationValue);
            }
            catch
            {
                bReturn = false;
            }
            finally
            {
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }

            return bReturn;
        }

        #endregion

        #region PCI configuration access
        /// <summary>
        /// Retrievs the value.
        /// </summary>
        /// <param name="busNumber">
        /// The target function adderss bus number.
        /// </param>
        /// <param name="deviceNumber">
        /// The target function device number.
        /// </param>
        /// <param name="functionNumber">
        /// The target function function number.
        /// </param>
        /// <param name="registerOffset">
        /// The register offset.
        /// </param>
        /// <param name="pCurrentValue">
        /// Place to receive the retrived value.
        /// </param>
        private void RetrievValue(uint busNumber, uint deviceNumber, uint functionNumber, uint registerOffset, out byte pCurrentValue)
        {
            uint address = 0x0;
            pCurrentValue = 0x0;

            address = PciFunctionAddress.ToAddress(busNumber, deviceNumber, functionNumber, registerOffset);
            // Standard PCI configuration mechanism: write the bus/device/function/offset address
            // to port 0xCF8, then transfer data through port 0xCFC. These two steps must stay in
            // this order and stay under the lock.
            NativeFunctions.NativeYccMethods.gb_outpd(0xCF8u, address);
            // A byte read at 0xCFC returns the lowest byte of the addressed register. With offset
            // 0x40, that byte holds the I2C enable bit.
            pCurrentValue = NativeFunctions.NativeYccMethods.gb_inp(0xCFCu);
        }

        /// <summary>
        /// Updates the value.
        /// </summary>
        /// <param name="busNumber">
        /// The target function adderss bus number.
        /// </param>
        /// <param name="deviceNumber">
        /// The target function device number.
        /// </param>
        /// <param name="functionNumber">
        /// The target function function number.
        /// </param>
        /// <param name="registerOffset">
        /// The target function regitster offset.
        /// </param>
        /// <param name="newValue">
        /// The new value to be written into target function register.
        /// </param>
        private void UpdateValue(uint busNumber, uint deviceNumber, uint functionNumber, uint registerOffset, byte newValue)
        {
            uint address = 0x0;

            address = PciFunctionAddress.ToAddress(busNumber, deviceNumber, functionNumber, registerOffset);
            NativeFunctions.NativeYccMethods.gb_outpd(0xCF8u, address);
            // Only one byte is written, so only the low byte of the register changes.
            NativeFunctions.NativeYccMethods.gb_outp(0xCFCu, newValue);
        }
        #endregion

        #region For get value
        /// <summary>
        /// Check if the source host configuration value indicated that i2c communication is enabled.
        /// </summary>
        /// <param name="sourceHostConfigurationValue">
        /// The source host configuration value.
        /// </param>
        /// <returns>
        /// If the function succeeds, the return value is <c>true</c>.
        /// </returns>
        private bool CheckEnableI2C(byte sourceHostConfigurationValue)
        {
            // True only when bit 2 (0x04) is set; for example, 0x45 gives true and 0x41 gives
            // false.
            return (sourceHostConfigurationValue & VAL_HOST_CONFIGURATION_BIT2_I2CEN) == VAL_HOST_CONFIGURATION_BIT2_I2CEN;
        }
        #endregion
    }
}
