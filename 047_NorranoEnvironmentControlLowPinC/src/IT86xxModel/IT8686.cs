/*
 * Defines two drivers for ITE environment-control chips, plus a helper that maps fan extra-vector
 * zones to register bit masks. Each constructor accepts only its own chip model, stores the base
 * address, version and mutex names, and reads the vendor number. Only when that number matches
 * does it set the channel counts and initialize the register objects. IT8688 also sends every
 * register byte access through an index/data port pair. It writes the register number to the
 * address port, then reads or writes the data port, all under a named mutex so concurrent callers
 * cannot interleave the two steps.
 */
using System;
using System.Threading;

using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;

using Norrano.Win32.YCC;


namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT86xxModel
{
    /// <summary>
    /// Each lookup returns a one-byte mask for a zone. A zone with no case returns 0, so the caller
    /// gets an empty mask rather than an error.
    /// </summary>
    internal static class IT8689XXConverter
    {
        public static Byte ToByteBitMask4ExtraVectorEnable(FanExtraVectorZoneTypes zoneSelection)
        {
            byte bitMask = 0;

            switch (zoneSelection)
            {
                case FanExtraVectorZoneTypes.A:
                case FanExtraVectorZoneTypes.B:
                case FanExtraVectorZoneTypes.C:
                    bitMask = 1 << 7;
                    break;
                case FanExtraVectorZoneTypes.D:
                    bitMask = 1 << 0;
                    break;
                case FanExtraVectorZoneTypes.E:
                    bitMask = 1 << 1;
                    break;
                case FanExtraVectorZoneTypes.F:
                    bitMask = 1 << 2;
                    break;
                case FanExtraVectorZoneTypes.G:
                    bitMask = 1 << 3;
                    break;
                case FanExtraVectorZoneTypes.H:
                    bitMask = 1 << 4;
                    break;
                case FanExtraVectorZoneTypes.I:
                    bitMask = 1 << 5;
                    break;
                default:
                    break;
            }

            return bitMask;
        }

        public static Byte ToByteBitMask4ExtraVectorSlope2Sign(FanExtraVectorZoneTypes zoneSelection)
        {
            byte bitMask = 0;

            switch (zoneSelection)
            {
                case FanExtraVectorZoneTypes.A:
                case FanExtraVectorZoneTypes.B:
                case FanExtraVectorZoneTypes.C:
                case FanExtraVectorZoneTypes.D:
                case FanExtraVectorZoneTypes.F:
                case FanExtraVectorZoneTypes.H:
                    bitMask = 1 << 3;
                    break;
                case FanExtraVectorZoneTypes.E:
                case FanExtraVectorZoneTypes.G:
                case FanExtraVectorZoneTypes.I:
                    bitMask = 1 << 7;
                    break;
                default:
                    break;
            }

            return bitMask;
        }

        public static Byte ToByteBitMask4ExtraVectorSlope2(FanExtraVectorZoneTypes zoneSelection)
        {
            byte bitMask = 0;

            switch (zoneSelection)
            {
                case FanExtraVectorZoneTypes.A:
                case FanExtraVectorZoneTypes.B:
                case FanExtraVectorZoneTypes.C:
                case FanExtraVectorZoneTypes.D:
                case FanExtraVectorZoneTypes.F:
                case FanExtraVectorZoneTypes.H:
                    // 7 << 0 = 0x07 covers bits 0 to 2.
                    bitMask = 7 << 0;
                    break;
                case FanExtraVectorZoneTypes.E:
                case FanExtraVectorZoneTypes.G:
                case FanExtraVectorZoneTypes.I:
                    // 7 << 4 = 0x70 covers bits 4 to 6.
                    bitMask = 7 << 4;
                    break;
                default:
                    break;
            }

            return bitMask;
        }
        
    }

    /// <summary>
    /// Unlike IT8688, this class keeps the inherited byte read and write methods.
    /// </summary>
    public class IT8686 : IT86XXBase
    {

        public IT8686(ChipModels chip, UInt16 baseAddress, Byte version)
        {
            bool checkResult = false;

            byte rtVal = 0;
            bool valid = false;

            // Any other model throws NotSupportedException before any property is assigned.
            if (chip == ChipModels.IT8686E)
            {
                checkResult = true;
            }
            else
            {
                checkResult = false;
            }

            if (!checkResult)
            {
                throw new System.NotSupportedException();
            }


            // IT8688 sets the same name and opens a named mutex with it in ReadByte and WriteByte,
            // so accesses that use this name are serialized across instances.
            this.MutexName = "IT86XXECMutex";

            this.ECAddressMap.BaseAddress = baseAddress;
            this.ChipModel = chip;
            this.Version = version;

            this.BankIndex = 0x00;
            this.MutexName4BankSelection = "IT86XXECMutex4BankSelection";

            // Only the returned byte decides whether initialization continues.
            RetrieveVendorNumber(out rtVal, out valid);

            // On a mismatch the object is still constructed, but its gain, counts and register
            // objects stay unassigned.
            if (rtVal != ITE_VENDOR_ID)
            {
                // The expected vendor number is 0x90.
                return;
            }

            this.VoltageGain = (float)0.012;

            this.FanControlRegisterCount = 5;
            this.ActualFanControlRegisterCount = 5;
            this.FanTachometerCount = 5;
            this.TemperatureCount = 6;
            this.VoltageCount = 7;
            this.MaxPwmValue = 255;

            // Runs only after the vendor check has passed and the counts above are set.
            InitiObjects();
        }

        private void InitiObjects()
        {
            // The hardware-monitor buffer is set up before any register group.
            InitBuffer4HardwareMonitor();

            InitFanTachometerReadingRegisters();
            InitPWMControlRegisters();
            InitVoltageReadingRegisters();
            InitTemperatureReadingRegisters();
            InitSmartGuardianAutomaticModeRegisters();

            InitFanExtraVectorRegisters();
        }

    }

    public class IT8688 : IT86XXBase
    {
        public IT8688(ChipModels chip, UInt16 baseAddress, Byte version)
        {
            bool checkResult = false;

            byte rtVal = 0;
            bool valid = false;

            if (chip == ChipModels.IT8688E)
            {
                checkResult = true;
            }
            else
            {
                checkResult = false;
            }

            if (!checkResult)
            {
                throw new System.NotSupportedException();
            }


            this.MutexName = "IT86XXECMutex";

            this.ECAddressMap.BaseAddress = baseAddress;
            this.ChipModel = chip;
            this.Version = version;

            this.BankIndex = 0x00;
            this.MutexName4BankSelection = "IT86XXECMutex4BankSelection";

            RetrieveVendorNumber(out rtVal, out valid);

            if (rtVal != ITE_VENDOR_ID)
            {
                // The expected vendor number is 0x90.
                return;
            }

            this.VoltageGain = (float)0.012;

            this.FanControlRegisterCount = 5;
            this.ActualFanControlRegisterCount = 5;
            this.FanTachometerCount = 5;
            this.TemperatureCount = 6;
            this.VoltageCount = 7;
            this.MaxPwmValue = 255;

            InitiObjects();
        }

        /// <summary>
        /// Uses the address and data ports from ECAddressMap, whose BaseAddress the constructor
        /// set.
        /// </summary>
        protected override Byte ReadByte(Byte register, out bool valid)
        {
            return ReadByte(this.ECAddressMap.AddressRegister, this.ECAddressMap.DataRegister, register, out valid);
        }

        protected virtual Byte ReadByte(UInt16 addressRegister, UInt16 dataRegister, Byte register, out bool valid)
        {
            bool createNew = false;
            Mutex mutex = null;

            byte rtVal = 0;
            bool initiallyOwned = false;
            valid = false;

            try
            {
                // Only a null or empty name skips the mutex, in which case the port access runs
                // unguarded.
                if (!String.IsNullOrEmpty(this.MutexName) || !String.IsNullOrWhiteSpace(this.MutexName))
                {
                    mutex = new System.Threading.Mutex(initiallyOwned, this.MutexName, out createNew);
                    // Because initiallyOwned is false, this test is always true. WaitOne therefore
                    // always runs, blocking until no holder in this or another process owns the
                    // mutex.
                    if (!(initiallyOwned && createNew))
                    {
                        mutex.WaitOne();
                    }
                }


                // The register index must be written before the data port is read. If another
                // caller wrote the index between these two steps, the read would come from a
                // different register.
                NativeYccMethodWrapper.gb_outp(addressRegister, register);
                rtVal = NativeYccMethodWrapper.gb_inp(dataRegister);
                valid = true;
            }
            catch
            {
                // Any exception yields 0 with valid false, so callers must check valid to tell a
                // failure from a real zero reading.
                rtVal = 0;
                valid = false;
            }
            finally
            {
                if (mutex != null)
                {
                    // The mutex is released and closed on every call, so no handle is kept between
                    // accesses.
                    mutex.ReleaseMutex();

                    mutex.Close();
                    mutex = null;
                }

            }


            return rtVal;
        }

        protected override bool WriteByte(Byte register, Byte value)
        {
            return WriteByte(this.ECAddressMap.AddressRegister, this.ECAddressMap.DataRegister, register, value);
        }

        /// <summary>
        /// Follows the same locking and port protocol as ReadByte. It returns true only if both
        /// port writes finish without an exception.
        /// </summary>
        protected virtual bool WriteByte(UInt16 addressRegister, UInt16 dataRegister, Byte register, Byte value)
        {
            bool isSuccess = false;

            bool createNew = false;
            Mutex mutex = null;

            bool initiallyOwned = false;

            try
            {

                if (!String.IsNullOrEmpty(this.MutexName) || !String.IsNullOrWhiteSpace(this.MutexName))
                {
                    mutex = new System.Threading.Mutex(initiallyOwned, this.MutexName, out createNew);
                    if (!(initiallyOwned && createNew))
                    {
                        mutex.WaitOne();
                    }
                }

                NativeYccMethodWrapper.gb_outp(addressRegister, register);
                // The value goes to whichever register was selected by the index write just before
                // it.
                NativeYccMethodWrapper.gb_outp(dataRegister, value);
                isSuccess = true;
            }
            catch
            {
                isSuccess = false;
            }
            finally
            {
                if (mutex != null)
                {
                    mutex.ReleaseMutex();

                    mutex.Close();
                    mutex = null;
                }
            }


            return isSuccess;
        }

        /// <summary>
        /// Runs the same setup steps, in the same order, as IT8686.
        /// </summary>
        private void InitiObjects()
        {
            InitBuffer4HardwareMonitor();

            InitFanTachometerReadingRegisters();
            InitPWMControlRegisters();
            InitVoltageReadingRegisters();
            InitTemperatureReadingRegisters();
            InitSmartGuardianAutomaticModeRegisters();

            InitFanExtraVectorRegisters();
        }
    }



}
