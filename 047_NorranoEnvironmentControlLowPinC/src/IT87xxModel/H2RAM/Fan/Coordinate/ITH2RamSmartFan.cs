using System;
using System.Threading;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.Coordinate
{
    /// <summary>
    /// The single-curve H2RAM smart fan of the secondary (0x4E/0x4F) chip, declared nowhere in the
    /// first commit and written from its callers (IT8XXXFinder, IT8XXXFinderEx, IT87XXFinder): the
    /// finders build it from the chip model, the environment controller's base address, the H2RAM
    /// base address register value and the version; they switch its automatic control on and off
    /// and read the firmware version. The smart-fan block sits at function offset 0x0900 of the
    /// H2RAM window with its feature-control byte at 0x47, as in its multi-curve successor; the
    /// firmware version is the EC1 version of the 0x0A00 block (ITH2RamFirmwareVersion).
    /// </summary>
    public class ITH2RamSmartFan : ITH2RamBase
    {
        protected const int EC_SPACE_OFFSET_BASE = 0x0900;
        protected const int EC_SPACE_OFFSET_SMARTFAN_FEATURE_CONTROL = 0x47;
        private const int MAX_EC_SPACE_BUFFER_SIZE = 0xFF;

        public ITH2RamSmartFan(ChipModels chip, UInt16 baseAddress, uint h2ramAddressBits, byte version)
        {
            this.ChipModel = chip;
            this.Version = version;
            this.ECAddressMap.BaseAddress = baseAddress;
            this.IsSupported = false;

            this.H2RAMBaseAddressSet.RegisterValue.Value = h2ramAddressBits;
            this.H2RAMBaseAddressSet.RegisterValue.FunctionOffset = EC_SPACE_OFFSET_BASE;
            this.H2RAMBaseAddressSet.PhysicalMemoryMap.Reset();

            try
            {
                ITH2RamFirmwareVersion firmwareVersion = new ITH2RamFirmwareVersion(chip, h2ramAddressBits, version);
                this.FirmwareMainVersion = firmwareVersion.MainVersion;
                this.FirmwareSubVersion = firmwareVersion.SubVersion;
                this.IsSupported = firmwareVersion.IsSupported;
            }
            catch (NotSupportedException)
            {
                this.IsSupported = false;
            }
        }

        public int FirmwareMainVersion { get; protected set; }
        public int FirmwareSubVersion { get; protected set; }

        /// <summary>Switches the firmware's automatic fan control on (1) or off (0).</summary>
        public void Enable(bool bEnable)
        {
            byte value = 0;
            this.AccessFeatureControl(true, (byte)(bEnable ? 1 : 0), out value);
        }

        /// <summary>True only when the feature-control byte reads exactly 1.</summary>
        public bool IsEnable()
        {
            byte value = 0;
            return this.AccessFeatureControl(false, 0, out value) && (value == 1);
        }

        private bool AccessFeatureControl(bool bWrite, byte newValue, out byte pValue)
        {
            bool isMounted = false;
            bool isEnabled = false;
            bool result = false;
            bool isCreatedNewMutex = false;
            Mutex mutex = null;

            pValue = 0;

            if (!this.IsSupported)
            {
                return result;
            }

            try
            {
                if (!String.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(false, this.H2RAMBaseAddressSet.MutexName, out isCreatedNewMutex);
                    mutex.WaitOne();
                }

                if (!this.EnableShareMemory(true, out isEnabled))
                {
                    return result;
                }

                isMounted = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (!isMounted)
                {
                    return result;
                }

                if (bWrite)
                {
                    result = this.WriteByteEx(EC_SPACE_OFFSET_SMARTFAN_FEATURE_CONTROL, newValue);
                }

                pValue = this.ReadByteEx(EC_SPACE_OFFSET_SMARTFAN_FEATURE_CONTROL, out result);
            }
            catch
            {
                result = false;
            }
            finally
            {
                if (isMounted)
                {
                    this.UnmountShareMemory();
                }

                this.EnableShareMemory(false);

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                }
            }

            return result;
        }
    }
}
