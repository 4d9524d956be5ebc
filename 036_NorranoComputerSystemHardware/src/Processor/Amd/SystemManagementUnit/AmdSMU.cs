/*
 * Reads AMD processor temperatures through a register window that is mapped from a PCI
 * configuration-space address, while holding a named system-wide mutex. AmdSMUCommunicationBase
 * supplies the mutex wait. The Family 15h and 17h classes each keep one shared instance; their
 * ReadTemperature acquires the mutex, performs one mapped register access, and releases the mutex
 * in finally. Each access writes a register selector into the first mapped dword, reads the
 * following dword, and scales its top 11 bits by 125 into millidegrees before dividing by 1000.
 */
using System;
using System.Threading;

using Norrano.Win32.YCC;
using Norrano.ComputerSystemHardware.PCI;

namespace Norrano.ComputerSystemHardware.Processor.Amd.SystemManagementUnit
{
    #region AmdSMUCommunicationBase
    internal abstract class AmdSMUCommunicationBase
    {
        #region Construct and Destruct
        public AmdSMUCommunicationBase()
        {
            // The Global\ prefix puts the mutex in the system-wide namespace, so other processes
            // using the same name are serialized with this code.
            this.MutexName = @"Global\Access_PCI";
        }
        #endregion

        #region Public properties
        public string MutexName { get; set; }
        #endregion

        #region Public methods
        public abstract bool ReadTemperature(out float pCurrentTemperatureValue);
        #endregion

        #region Protected methods
        /// <summary>
        /// Waits on MutexName without initial ownership, passing -1 as the timeout to
        /// CSHMutexHelper.
        /// </summary>
        protected bool WaitBusMutex(out Mutex ownMutex)
        {
            CSHMutexParameters mutexParameter = new CSHMutexParameters()
            {
                InitiallyOwned = false,
                Name = this.MutexName,
                TimeoutToWait = -1
            };

            return this.WaitBusMutex(mutexParameter, out ownMutex);
        }

        protected bool WaitBusMutex(CSHMutexParameters mutexParameter, out Mutex ownMutex)
        {
            return CSHMutexHelper.MutexWaitOne(mutexParameter, out ownMutex);
        }
        #endregion
    }
    #endregion

    #region AmdSMUExtFamily15h
    /// <summary>
    /// Temperature reader for extended family 15h, reached through its shared Instance.
    /// </summary>
    internal class AmdSMUExtFamily15h : AmdSMUCommunicationBase
    {
        #region Static
        private static AmdSMUExtFamily15h m_instance = null;

        public static AmdSMUExtFamily15h Instance
        {
            get
            {
                return (m_instance = m_instance ?? new AmdSMUExtFamily15h());
            }
        }
        #endregion

        #region Construct and Destruct
        public AmdSMUExtFamily15h()
        {
        }
        #endregion

        #region Public methods
        /// <summary>
        /// The register access runs only if the mutex wait succeeded. If the helper handed back a
        /// mutex, finally releases and closes it even when the read throws.
        /// </summary>
        public override bool ReadTemperature(out float pCurrentTemperatureValue)
        {
            bool isFound = false;
            Mutex busMutex = null;

            pCurrentTemperatureValue = 0;
            try
            {
                if (this.WaitBusMutex(out busMutex))
                {
                    isFound = this.ReadTemperatureB0D0F0OffsetB8(out pCurrentTemperatureValue);
                }
            }
            catch
            {
                isFound = false;
            }
            finally
            {
                if (busMutex != null)
                {
                    busMutex.ReleaseMutex();
                    busMutex.Close();
                    busMutex = null;
                }
            }

            return isFound;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Maps 0x100 bytes at the configuration address for 0:0:0 offset 0xB8. It writes the
        /// selector into the first dword and then reads the dword that follows.
        /// </summary>
        private bool ReadTemperatureB0D0F0OffsetB8(out float pCurrentTemperatureValue)
        {
            bool isFound = false;
            UInt32 memorySize = 0x100;
            IntPtr deviceAddress = IntPtr.Zero;
            UInt32 pciAddress = 0;
            UInt32 pciDWORDValue = 0;
            Int32 intTemp = 0;

            pCurrentTemperatureValue = 0;

            try
            {
                pciAddress = PciDeviceAddressParser.Instance.ToConfigAddressUInt32(0, 0x00, 0x00, 0xB8);
                deviceAddress = NativeYccMethodWrapper.MapMem(pciAddress, memorySize);
                if (deviceAddress == IntPtr.Zero)
                {
                    return isFound;
                }

                unsafe
                {
                    UInt32* pData = (UInt32*)deviceAddress.ToPointer();
                    UInt32* pData1;

                    *pData = VAL_F15H_M60H_REPORTED_TEMP_CTRL_OFFSET;
                    pData1 = (pData + 1);
                    // Bits 31..21 scaled by 125 give millidegrees. A field of 400 gives 50000,
                    // which becomes 50.0 after the division by 1000.
                    intTemp = Convert.ToInt32((*pData1 >> 21) * 125);
                    // A zero reading returns true but leaves the output at 0.
                    if(intTemp == 0)
                    {
                        return true;
                    }
                    pCurrentTemperatureValue = Convert.ToSingle(intTemp)/1000f;
                    isFound = true;
                }
            }
            catch
            {
                isFound = false;
            }
            finally
            {
                // The mapping is released on every path after a successful map, including the
                // early return and exceptions.
                if (deviceAddress != IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(deviceAddress, memorySize);
                }
            }

            return isFound;
        }
        #endregion
     
        #region Table of Registers
        /*
         * Reported Temperature Control 
         *      [31:21] CurTmp: current temperature. 
         */
        private static UInt32 VAL_F15H_M60H_REPORTED_TEMP_CTRL_OFFSET = 0xD8200CA4;
        #endregion
    }
    #endregion

    #region AmdSMUExtFamily17h
    /// <summary>
    /// Temperature reader for extended family 17h. It follows the Family 15h flow but uses offset
    /// 0x60, its own selector, and a range-select adjustment.
    /// </summary>
    internal class AmdSMUExtFamily17h : AmdSMUCommunicationBase
    {
        #region Static
        private static AmdSMUExtFamily17h m_instance = null;

        public static AmdSMUExtFamily17h Instance
        {
            get
            {
                return (m_instance = m_instance ?? new AmdSMUExtFamily17h());
            }
        }
        #endregion

        #region Construct and Destruct
        public AmdSMUExtFamily17h()
        {
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Same mutex discipline as the Family 15h reader: read only when the wait succeeds, and
        /// always release in finally.
        /// </summary>
        public override bool ReadTemperature(out float pCurrentTemperatureValue)
        {
            bool isFound = false;
            Mutex busMutex = null;

            pCurrentTemperatureValue = 0;
            try
            {
                if (this.WaitBusMutex(out busMutex))
                {
                    isFound = this.ReadTemperatureB0D0F0Offset60(out pCurrentTemperatureValue);
                }
            }
            catch
            {
                isFound = false;
            }
            finally
            {
                if (busMutex != null)
                {
                    busMutex.ReleaseMutex();
                    busMutex.Close();
                    busMutex = null;
                }
            }

            return isFound;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Maps 0x100 bytes at the configuration address for 0:0:0 offset 0x60. It writes the
        /// Family 17h selector and reads the next dword.
        /// </summary>
        private bool ReadTemperatureB0D0F0Offset60(out float pCurrentTemperatureValue)
        {
            bool isFound = false;
            UInt32 memorySize = 0x100;
            IntPtr deviceAddress = IntPtr.Zero;
            UInt32 pciAddress = 0;
            UInt32 pciDWORDValue = 0;
            Int32 intTemp = 0;

            pCurrentTemperatureValue = 0;

            try
            {
                pciAddress = PciDeviceAddressParser.Instance.ToConfigAddressUInt32(0, 0x00, 0x00, 0x60);
                deviceAddress = NativeYccMethodWrapper.MapMem(pciAddress, memorySize);
                if (deviceAddress == IntPtr.Zero)
                {
                    return isFound;
                }

                unsafe
                {
                    UInt32* pData = (UInt32*)deviceAddress.ToPointer();
                    UInt32* pRegValue;

                    *pData = VAL_F17H_M01H_REPORTED_TEMP_CTRL_OFFSET;
                    pRegValue = (pData + 1);
                    intTemp = Convert.ToInt32((*pRegValue >> 21) * 125);
                    // When the range-select bit is set, 49000 millidegrees are subtracted. A field
                    // of 600 gives 75000, minus 49000 is 26000, which reads as 26.0.
                    if ((*pRegValue & VAL_F17H_M01H_RANGE_SEL_MASK) > 0)
                    {
                        intTemp = intTemp - VAL_F17H_M31_TEMPERATURE_OFFSET;
                    }

                    // After the adjustment, a result of exactly zero returns true with the output
                    // left at 0. A negative result is reported as a negative temperature.
                    if (intTemp == 0)
                    {
                        return true;
                    }

                    pCurrentTemperatureValue = Convert.ToSingle(intTemp) / 1000;
                    isFound = true;
                }
            }
            catch
            {
                isFound = false;
            }
            finally
            {
                if (deviceAddress != IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(deviceAddress, memorySize);
                }
            }

            return isFound;
        }
        #endregion

        #region Table of Registers
        private const UInt32 VAL_F17H_M01H_REPORTED_TEMP_CTRL_OFFSET = 0x00059800;
        private const UInt32 VAL_F17H_M01H_RANGE_SEL_MASK = 0x00080000;
        private const Int32 VAL_F17H_M31_TEMPERATURE_OFFSET = 49000;
        #endregion
    }
    #endregion
}
