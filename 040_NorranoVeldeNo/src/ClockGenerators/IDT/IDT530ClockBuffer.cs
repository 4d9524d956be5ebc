/*
 * Drives an IDT clock buffer at SMBus slave 0xD2 with every transfer guarded by the named system
 * mutex, taken and released inside each method. IsExist reads registers 0x81 and 0x80, so the
 * IsSupported value stored by the constructors reflects a real bus answer. Initialize does a
 * read-modify-write on both registers once, clearing bit 4 of 0x81 and setting bit 4 of 0x80. The
 * clock word at ClockOffset 0xAD holds the value times 4: SetClock scales a frequency by 100,
 * UpdateClock multiplies by 4 and divides by 100, and RetrieveClock and GetClock reverse that.
 */
using System;
using System.Threading;

using Norrano.ComputerSystemHardware.PCI;

namespace Norrano.VeldeNo.ClockGenerators.IDT
{
    /// <summary>
    /// IDT530 Clock Buffer.
    /// </summary>
    internal class IDT530ClockBuffer : ProgrammableClockViaSMBus, IIDTClockBuffer
    {
        /// <summary>
        /// Constructor with default vlaues.
        /// </summary>
        public IDT530ClockBuffer()
        {
            UInt32 tempDeviceID = 0;
            UInt32 tempSMBusIoPort = 0;

            this.IsSupported = false;
            this.IsInitialize = false;
            this.DeviceID = 0;
            this.SMBusIoPort = 0;

            // Both constructors fix the slave address, clock register and mutex name, so every
            // instance shares one lock; DefaultClockValue is not set, and RetrieveClock falls back
            // to its own 1000.
            this.SlaveAddress = 0xD2;
            this.ClockOffset  = 0xAD;
            this.MutexName    = "IDT530ClockBuffer";   

            this.Vendor = ClockGeneratorVendors.IDT;
            this.Model = IDTClockGeneratorModels.IDT9FGP530;

            // This overload takes no PCI address; the controller it uses is chosen inside
            // InitObject4SMBusCommand.
            this.InitObject4SMBusCommand(out tempDeviceID, out tempSMBusIoPort, out this.m_smbMgr);
            this.DeviceID    = tempDeviceID;
            this.SMBusIoPort = tempSMBusIoPort;

            // IsExist reads the device here, so a chip that does not answer at 0xD2 leaves
            // IsSupported false and every public method returns early.
            this.IsSupported = this.IsExist();
        }

        /// <summary>
        /// Constructor with specified device indentify values.
        /// </summary>
        /// <param name="busNumber"></param>
        /// <param name="deviceNumber"></param>
        /// <param name="functionNumber"></param>
        public IDT530ClockBuffer(UInt32 busNumber, UInt32 deviceNumber, UInt32 functionNumber)
        {
            UInt32 tempDeviceID = 0;
            UInt32 tempSMBusIoPort = 0;

            this.IsSupported = false;
            this.IsInitialize = false;
            this.DeviceID = 0;
            this.SMBusIoPort = 0;

            this.SlaveAddress = 0xD2;
            this.ClockOffset  = 0xAD;
            this.MutexName    = "IDT530ClockBuffer";  

            this.Vendor = ClockGeneratorVendors.IDT;
            this.Model = IDTClockGeneratorModels.IDT9FGP530;

            // The given bus, device and function select the SMBus controller.
            this.InitObject4SMBusCommand(busNumber, deviceNumber, functionNumber, out tempDeviceID, out tempSMBusIoPort, out this.m_smbMgr);
            this.DeviceID    = tempDeviceID;
            this.SMBusIoPort = tempSMBusIoPort;

            this.IsSupported = this.IsExist();
        }

        /// <summary>
        /// _MODEL
        /// </summary>
        public IDTClockGeneratorModels Model { get; private set; }

        /// <summary>
        /// Initialize the clock value of software.
        /// </summary>
        public override bool Initialize()
        {
            bool isSuccess = false;

            byte readByte = 0;
            byte writeByte = 0;

            bool isOpenNew = false;
            Mutex mtx = null;
            bool isInitialOwner = false;

            // Each gate returns false before the mutex is taken.
            if (!(this.IsSupported))
            {
                return (isSuccess);
            }

            if (!(this.IsExist()))
            {
                return (isSuccess);
            }

            if (this.m_smbMgr == null)
            {
                return (isSuccess);
            }

            try
            {
                // isInitialOwner is false, so WaitOne always runs; finally releases the mutex on
                // every path, including the returns inside try.
                mtx = new Mutex(isInitialOwner, this.MutexName, out isOpenNew);
                if (!((isInitialOwner) && (isOpenNew)))
                {
                    mtx.WaitOne();
                }

                // Checked under the mutex, so repeated calls after a success skip the bus.
                if (this.IsInitialize)
                {
                    isSuccess = true;
                    return (isSuccess);
                }

                // register 0x81: clear bit 4
                writeByte = 0x81;
                isSuccess = this.m_smbMgr.ReadByte(this.SlaveAddress, writeByte, out readByte);
                if (!(isSuccess))
                {
                    return (isSuccess);
                }

                // Other bits are kept: 0x1F & 0xEF gives 0x0F.
                readByte &= 0xEF;
                isSuccess = this.m_smbMgr.WriteByte(this.SlaveAddress, writeByte, readByte);
                if (!(isSuccess))
                {
                    return (isSuccess);
                }
                
                // register 0x80: set bit 4
                writeByte = 0x80;
                isSuccess = this.m_smbMgr.ReadByte(this.SlaveAddress, writeByte, out readByte);
                if (!(isSuccess))
                {
                    return (isSuccess);
                }

                // Example: 0x05 | 0x10 gives 0x15.
                readByte |= 0x10;
                isSuccess = this.m_smbMgr.WriteByte(this.SlaveAddress, writeByte, readByte);
                if (!(isSuccess))
                {
                    return (isSuccess);
                }

                // Only reached after both writes succeed; any earlier false return leaves the flag
                // unset.
                this.IsInitialize = true;
            }
            catch
            {
                // An exception from the mutex or a transfer leaves the device marked
                // uninitialized.
                isSuccess = false;
                this.IsInitialize = false;
            }
            finally
            {
                if (mtx != null)
                {
                    mtx.ReleaseMutex();
                    mtx.Close();
                    mtx = null;
                }
            }

            return (isSuccess);
        }

        /// <summary>
        /// Checks if the clock device is present.
        /// </summary>
        public override bool IsExist()
        {
            bool isSuccess = false;

            byte writeByte = 0; // index
            byte readValue2 = 0;
            byte readValue3 = 0;

            bool isOpenNew = false;
            Mutex mtx = null;
            bool isInitialOwner = false;

            if (this.m_smbMgr == null)
            {
                return (isSuccess);
            }

            try
            {
                mtx = new Mutex(isInitialOwner, this.MutexName, out isOpenNew);
                if (!((isInitialOwner) && (isOpenNew)))
                {
                    mtx.WaitOne();
                }

                writeByte = 0x81;

                // writeByte is the register offset; a failed read of either register makes the
                // probe fail.
                isSuccess = this.m_smbMgr.ReadByte(this.SlaveAddress, writeByte, out readValue2);
                if (!(isSuccess))
                {
                    return (isSuccess);
                }

                writeByte = 0x80;

                isSuccess = this.m_smbMgr.ReadByte(this.SlaveAddress, writeByte, out readValue3);
                if (!(isSuccess))
                {
                    return (isSuccess);
                }

                readValue3 &= 0x08;

                // A 0xFF byte from register 0x81 marks the device absent; otherwise two successful
                // reads count as present.
                if ((readValue3 == 0x94)
                      || (readValue3 == 0xFF)
                      || (readValue2 == 0xff)
                    )
                {
                    isSuccess = false;
                }
                else
                {
                    isSuccess = true;
                }
            }
            catch
            {
                isSuccess = false;
            }
            finally
            {
                if (mtx != null)
                {
                    mtx.ReleaseMutex();
                    mtx.Close();
                    mtx = null;
                }
            }

            return (isSuccess);

        }// end IsExist()

        /// <summary>
        /// Set CPU Clock Frequency.
        /// </summary>
        /// <param name="newClockFrequency"></param>
        public override bool SetClock(float newClockFrequency)
        {
            bool isSuccess = false;
            UInt32 newClockValue = 0;

            // A negative frequency passes this test but makes Convert.ToUInt32 throw
            // OverflowException, which the catch returns as false.
            if (newClockFrequency == 0)
            {
                return (isSuccess);
            }

            if (!(this.IsSupported))
            {
                return (isSuccess);
            }

            if (!(this.IsExist()))
            {
                return (isSuccess);
            }

            // Example: 100.0 becomes 10000; UpdateClock turns it into 40000 / 100 = 400 and writes
            // that word.
            try
            {
                // convert to VeldeNo code
                newClockValue = Convert.ToUInt32(newClockFrequency * 100);
                isSuccess = this.UpdateClock(newClockValue);
            }
            catch
            {
                isSuccess = false;
            }

            return (isSuccess);
        }// end SetClock()

        /// <summary>
        /// Get CPU Clock Value.
        /// </summary>
        /// <param name="pClockFrequency"></param>
        public override void GetClock(out float pClockFrequency)
        {
            UInt32 retrieveClock = 1000;
            pClockFrequency = 0;

            if (!(this.IsSupported))
            {
                return;
            }

            if (!(this.IsExist()))
            {
                return;
            }

            try
            {
                // The bool is ignored: after a failed read RetrieveClock leaves 1000, so GetClock
                // reports 10.0 rather than 0.
                this.RetrieveClock(out retrieveClock);
                if (retrieveClock == 0)
                {
                    return;
                }

                // Convert to VeldeNo code
                // ex. 10000MHz -> 100M
                pClockFrequency = ((float)retrieveClock / 100);

                return;
            }
            catch
            {
                pClockFrequency = 0;
            }

        }// end GetClock()

        /// <summary>
        /// Retrieve CPU Clock by SMBus.
        /// If there is some error occurred, 
        /// it will use the default value.
        /// </summary>
        /// <param name="pClockValue"></param>
        protected bool RetrieveClock(out UInt32 pClockValue)
        {
            bool isSuccess = false;
            UInt16 result = 0;

            UInt32 retrieveCPUClock = 0;

            bool isOpenNew = false;
            Mutex mtx = null;
            bool isInitialOwner = false;

            // Set before any check so the early returns also carry the 1000 fallback.
            pClockValue = 1000;

            if (this.m_smbMgr == null)
            {
                return (isSuccess);
            }

            try
            {
                mtx = new Mutex(isInitialOwner, this.MutexName, out isOpenNew);
                if (!((isInitialOwner) && (isOpenNew)))
                {
                    mtx.WaitOne();
                }

                // The literal 0xD2 equals the SlaveAddress both constructors assign.
                isSuccess = this.m_smbMgr.ReadWord(0xD2,
                                                   this.ClockOffset,
                                                   out result);
                if (!(isSuccess))
                {
                    return (isSuccess);
                }
                else if (result == 0)
                {
                    return (isSuccess);
                }

                // Only bits 0 to 10 are kept, giving 0 to 2047; a zero here returns false with the
                // fallback.
                retrieveCPUClock = Convert.ToUInt32(result & 0x7ff);
                if (retrieveCPUClock == 0)
                {
                    return (isSuccess);
                }

                // Reverses UpdateClock: 400 gives 40000 / 4 = 10000, reported by GetClock as
                // 100.0. Each count is 25 units, 0.25 after GetClock, so readable values run up to
                // 2047 * 25 = 51175.
                pClockValue = ((retrieveCPUClock * 100) / 4);

                isSuccess = true;
            }
            catch
            {
                // if some error occurred, we use default value.
                pClockValue = 1000;
                isSuccess = false;
            }
            finally
            {
                if (mtx != null)
                {
                    mtx.ReleaseMutex();
                    mtx.Close();
                    mtx = null;
                }
            }

            return (isSuccess);
        }// end RetrieveClock()

        /// <summary>
        /// Uppdate new cpu clock.
        /// </summary>
        /// <param name="newClockValue"></param>
        protected bool UpdateClock(UInt32 newClockValue)
        {
            bool isSuccess = false;
            UInt32 writeValue = 0;

            bool isOpenNew = false;
            Mutex mtx = null;
            bool isInitialOwner = false;

            if (newClockValue == 0)
            {
                return (isSuccess);
            }

            if (this.m_smbMgr == null)
            {
                return (isSuccess);
            }

            try
            {
                mtx = new Mutex(isInitialOwner, this.MutexName, out isOpenNew);
                if (!((isInitialOwner) && (isOpenNew)))
                {
                    mtx.WaitOne();
                }

                // Multiplying before dividing keeps the quarter steps: 10025 gives 40100 and then
                // 401. Integer division truncates, so 10030 also writes 401 and reads back as
                // 10025.
                newClockValue *= 4;
                writeValue = newClockValue / 100;

                isSuccess = this.m_smbMgr.WriteWord(this.SlaveAddress,
                                                        this.ClockOffset,
                                                        (UInt16)(writeValue));
       
            }
            catch
            {
                isSuccess = false;
            }
            finally
            {
                if (mtx != null)
                {
                    mtx.ReleaseMutex();
                    mtx.Close();
                    mtx = null;
                }
            }

            return (isSuccess);
        }// end UpdateClock()

    }// end class IDT530ClockBuffer
}
