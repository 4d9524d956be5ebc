/*
 * Reads and toggles bit 2 (mask 0x04) of a one-byte PCI configuration register at offset 0x40, on
 * the bus, device and function that SMBusBaseAddress reports. This works on Intel processors only.
 * The constructor fills in that location and sets IsSupported. On another vendor, or when
 * SMBusBaseAddress.Instance is null, IsSupported stays false and both public methods return false
 * without touching hardware. EnableI2C and IsEnableI2C each hold an optional named mutex, read the
 * byte through RetrievValue and test it with CheckEnableI2C. EnableI2C writes back through
 * UpdateValue only when the bit has to change.
 */
using System.Threading;

using Norrano;
using Norrano.ComputerSystemHardware.PCI;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;

namespace Norrano.ComputerSystemHardware.PCI.BusProtocol.Intel
{
    public class IntelHostConfiguration : PlatformHostConfigurationBase
    {
        /// <summary>
        /// Bit 2 of the register; when it is set, CheckEnableI2C reports I2C as enabled.
        /// </summary>
        private const byte VAL_HOST_CONFIGURATION_BIT2_I2CEN = 0x04;

        /// <summary>
        /// Created on the first read of Instance and returned by every later read.
        /// </summary>
        static IntelHostConfiguration m_instance = null;

        public IntelHostConfiguration()
        {
            SMBusBaseAddress smBusBaseAddress = null;

            // Starting as unsupported makes both early returns below leave EnableI2C and
            // IsEnableI2C as no-ops that return false.
            this.IsSupported = false;

            this.ClassCode = PlatformHostConfigurationBase.VAL_CALSS_CODE;
            this.BusNumber = 0;
            this.DeviceNumber = 0;
            this.FunctionNumber = 0;
            this.RegisterOffset = 0;

            // On non-Intel processors the location stays at bus 0, device 0, function 0, offset 0
            // and is never used.
            if (this.Vendor != Norrano.Processor.ProcessorVendors.Intel)
            {
                return;
            }

            smBusBaseAddress = SMBusBaseAddress.Instance;
            if (smBusBaseAddress == null)
            {
                return;
            }

            this.BusNumber = smBusBaseAddress.BusNumber;
            this.DeviceNumber = smBusBaseAddress.DeviceNumber;
            this.FunctionNumber = smBusBaseAddress.FunctionNumber;
            // The register is read and written at offset 0x40 of the same function as the SMBus
            // controller.
            this.RegisterOffset = 0x40;

            this.IsSupported = true;
        }

        public static IntelHostConfiguration Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new IntelHostConfiguration();
                }

                return m_instance;
            }
        }

        /// <summary>
        /// Returns true when the bit already matches bEnableI2C or after it has been written.
        /// Returns false when unsupported or when any step throws.
        /// </summary>
        public override bool EnableI2C(bool bEnableI2C)
        {
            bool ret = false;

            uint busNumber = 0;
            uint deviceNumber = 0;
            uint functionNumber = 0;
            uint registerOffset = 0;
            byte currentValue = 0;
            byte newValue = 0;
            bool bCurrentEnableI2C = false;
            bool isMutexCreated = false;
            Mutex accessingMutex = null;
            bool initiallyOwned = false;

            if (!this.IsSupported)
            {
                return ret;
            }

            try
            {
                // IsNullOrWhiteSpace already covers the empty case. A blank name means the
                // register is accessed with no cross-process lock.
                if (!string.IsNullOrEmpty(this.MutexName) && !string.IsNullOrWhiteSpace(this.MutexName))
                {
                    accessingMutex = new Mutex(initiallyOwned, this.MutexName, out isMutexCreated);
                    // initiallyOwned is false, so this condition is always true and the call
                    // always waits for ownership.
                    if (!(initiallyOwned && isMutexCreated))
                    {
                        accessingMutex.WaitOne();
                    }
                }

                busNumber = this.BusNumber;
                deviceNumber = this.DeviceNumber;
                functionNumber = this.FunctionNumber;
                registerOffset = this.RegisterOffset;

                this.RetrievValue(busNumber, deviceNumber, functionNumber, registerOffset, out currentValue);

                bCurrentEnableI2C = this.CheckEnableI2C(currentValue);
                // No write happens when the bit is already in the requested state.
                if (bEnableI2C == bCurrentEnableI2C)
                {
                    ret = true;
                    return ret;
                }

                if (bEnableI2C)
                {
                    // Sets only bit 2. For example, 0x41 becomes 0x45.
                    newValue = System.Convert.ToByte(currentValue | VAL_HOST_CONFIGURATION_BIT2_I2CEN);
                }
                else
                {
                    // 255 - 0x04 is 0xFB, which clears only bit 2. For example, 0x45 becomes 0x41.
                    newValue = System.Convert.ToByte(currentValue & (255 - VAL_HOST_CONFIGURATION_BIT2_I2CEN));
                }

                this.UpdateValue(busNumber, deviceNumber, functionNumber, registerOffset, newValue);

                ret = true;
            }
            catch
            {
                ret = false;
            }
            finally
            {
                // Once created, the mutex is released and closed on every exit, including the
                // early return when nothing needs to change.
                if( accessingMutex != null )
                {
                    accessingMutex.ReleaseMutex();
                    accessingMutex.Close();
                    accessingMutex = null;
                }
            }

            return ret;
        }

        /// <summary>
        /// Reports whether bit 2 is set, under the same optional mutex. False also covers
        /// unsupported hardware and exceptions, so false alone does not distinguish "disabled" from
        /// "failed".
        /// </summary>
        public override bool IsEnableI2C()
        {
            bool ret = false;

            uint busNumber = 0;
            uint deviceNumber = 0;
            uint functionNumber = 0;
            uint registerOffset = 0;
            byte currentValue = 0;
            bool isMutexCreated = false;
            Mutex accessingMutex = null;
            bool initiallyOwned = false;

            if (!this.IsSupported)
            {
                return ret;
            }

            try
            {
                if (!string.IsNullOrEmpty(this.MutexName) && !string.IsNullOrWhiteSpace(this.MutexName))
                {
                    accessingMutex = new Mutex(initiallyOwned, this.MutexName, out isMutexCreated);
                    if (!(initiallyOwned && isMutexCreated))
                    {
                        accessingMutex.WaitOne();
                    }
                }

                busNumber = this.BusNumber;
                deviceNumber = this.DeviceNumber;
                functionNumber = this.FunctionNumber;
                registerOffset = this.RegisterOffset;

                this.RetrievValue(busNumber, deviceNumber, functionNumber, registerOffset, out currentValue);

                ret = this.CheckEnableI2C(currentValue);
            }
            catch
            {
                ret = false;
            }
            finally
            {
                if (accessingMutex != null)
                {
                    accessingMutex.ReleaseMutex();
                    accessingMutex.Close();
                    accessingMutex = null;
                }
            }

            return ret;
        }

        /// <summary>
        /// Reads one byte of configuration space at the given bus, device, function and offset.
        /// </summary>
        private void RetrievValue(uint busNumber, uint deviceNumber, uint functionNumber, uint registerOffset, out byte pCurrentValue)
        {
            pCurrentValue = 0;

            pCurrentValue = PCIConfigurationSpaceAccess.ReadByte(new PCIAddress(busNumber, deviceNumber, functionNumber), registerOffset);
        }

        private void UpdateValue(uint busNumber, uint deviceNumber, uint functionNumber, uint registerOffset, byte newValue)
        {
            PCIConfigurationSpaceAccess.WriteByte(new PCIAddress(busNumber, deviceNumber, functionNumber), registerOffset, newValue);
        }

        private bool CheckEnableI2C( byte sourceHostConfigurationValue)
        {
            // For example, 0x45 & 0x04 is 0x04, so the result is true; 0x41 gives false.
            return ((sourceHostConfigurationValue & VAL_HOST_CONFIGURATION_BIT2_I2CEN) == VAL_HOST_CONFIGURATION_BIT2_I2CEN);
        }
    }
}
