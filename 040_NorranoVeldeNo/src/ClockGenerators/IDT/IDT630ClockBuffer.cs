/*
 * Drives an IDT clock buffer at SMBus slave 0xD2, with each transfer guarded by the named system
 * mutex taken and released inside every method. IsExist reads registers 0x81 and 0x80 to decide
 * presence, and the constructors store that result in IsSupported. Initialize once clears bit 4 of
 * 0x81, sets bit 4 of 0x80, then clears bits 5 and 4 of 0x84. The clock word at 0xAD carries an
 * integer count in bits 0 to 10, in steps of 25 units, and a 4-bit fraction in bits 12 to 15;
 * UpdateClock clears bit 6 of register 0x84 before writing it, and RetrieveClock decodes both
 * fields.
 */
using System;
using System.Threading;

using Norrano.ComputerSystemHardware.PCI;

namespace Norrano.VeldeNo.ClockGenerators.IDT
{
    /// <summary>
    /// IDT630 Clock Buffer.
    /// </summary>
    internal class IDT630ClockBuffer : ProgrammableClockViaSMBus, IIDTClockBuffer
    {
        //*** CPU Clock Related Registers (82(OCLOCK_OP_DIS + ...)) ~ 9d(APR_STEP3_E)
        private static UInt32 VAL_REGISTER_OFFSET_SOD = 0x84;

        /// <summary>
        /// Constructor with default vlaues.
        /// </summary>
        public IDT630ClockBuffer()
        {
            UInt32 tempDeviceID = 0;
            UInt32 tempSMBusIoPort = 0;

            this.IsSupported = false;
            this.IsInitialize = false;
            this.DeviceID = 0;
            this.SMBusIoPort = 0;

            // Both constructors use the same mutex name, so all instances share one lock;
            // DefaultClockValue is not set, and RetrieveClock uses its own 1000 fallback.
            this.SlaveAddress = 0xD2;
            this.ClockOffset  = 0xAD;
            this.MutexName    = "IDT630ClockBuffer";  

            this.Vendor = ClockGeneratorVendors.IDT;
            this.Model = IDTClockGeneratorModels.IDT9FGP630;

            // 5-Serial Bus Controller [0x0c05]
            UInt32 pciDeviceBusNumber = 0;
            UInt32 pciDeviceDeviceNumber = 0;
            UInt32 pciDeviceFunctionNumber = 0;
            // The located bus, device and function select the controller that
            // InitObject4SMBusCommand builds m_smbMgr for.
            PciFindClassCodeRegister.Find(0x000C0500, out pciDeviceBusNumber, out pciDeviceDeviceNumber, out pciDeviceFunctionNumber);

            this.InitObject4SMBusCommand(pciDeviceBusNumber,
                                         pciDeviceDeviceNumber,
                                         pciDeviceFunctionNumber,
                                         out tempDeviceID,
                                         out tempSMBusIoPort,
                                         out this.m_smbMgr);
            this.DeviceID = tempDeviceID;
            this.SMBusIoPort = tempSMBusIoPort;

            // IsExist reads the device here, so a chip that does not answer leaves IsSupported
            // false and the public methods return early.
            this.IsSupported = this.IsExist();

        }
        /// <summary>
        /// Constructor with specified device indentify values.
        /// </summary>
        public IDT630ClockBuffer(UInt32 busNumber, UInt32 deviceNumber, UInt32 functionNumber)
        {
            UInt32 tempDeviceID = 0;
            UInt32 tempSMBusIoPort = 0;

            this.IsSupported = false;
            this.IsInitialize = false;
            this.DeviceID = 0;
            this.SMBusIoPort = 0;

            this.SlaveAddress = 0xD2;
            this.ClockOffset  = 0xAD;
            this.MutexName    = "IDT630ClockBuffer"; 

            this.Vendor = ClockGeneratorVendors.IDT;
            this.Model = IDTClockGeneratorModels.IDT9FGP630;

            // The caller's bus, device and function replace the class-code search.
            this.InitObject4SMBusCommand(busNumber, deviceNumber, functionNumber, out tempDeviceID, out tempSMBusIoPort, out this.m_smbMgr);
            this.DeviceID = tempDeviceID;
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
                // every path out of try.
                mtx = new Mutex(isInitialOwner, this.MutexName, out isOpenNew);
                if (!(isInitialOwner && isOpenNew))
                {
                    mtx.WaitOne();
                }

                // Checked under the mutex; after a full success, later calls return true without
                // bus traffic.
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

                // Other bits are preserved, e.g. 0x1F & 0xEF gives 0x0F.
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

                // The flag is set before the register 0x84 step, so if that step returns false
                // this call reports false while later calls take the early return and report true.
                this.IsInitialize = true;

                writeByte = 0x84; // (dWORD 0x84)
                isSuccess = this.m_smbMgr.ReadByte(this.SlaveAddress, writeByte, out readByte);
                if (!(isSuccess))
                {
                    return (isSuccess);
                }

                // clear bit5, bit4
                readByte &= 0xCF;
                // The result of this last write becomes the method's return value.
                isSuccess = this.m_smbMgr.WriteByte(this.SlaveAddress, writeByte, readByte);
            }
            catch
            {
                // An exception anywhere, including during the 0x84 step, clears the flag again.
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

                // writeByte is the register offset; a failed read of either register fails the
                // probe.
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

            // Example: 100.33 times 100 rounds to 10033, which UpdateClock encodes as the word
            // 0x5191.
            try
            {
                // convert to VeldeNo code
                newClockValue = Convert.ToUInt32(newClockFrequency * 100);

                // The bool returned by UpdateClock is reported by this method.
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

                pClockFrequency = (float)retrieveClock / 100;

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
            UInt32 retrieveCPUClockFloat = 0;

            bool isOpenNew = false;
            Mutex mtx = null;
            bool isInitialOwner = false;

            // Set first so every early return carries the fallback.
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

                // for integer part
                retrieveCPUClock = Convert.ToUInt32(result & 0x7ff);
                // for float part
                retrieveCPUClockFloat = Convert.ToUInt32(result & 0xf000) >> 12;

                // Worked example for word 0x5191: the low 11 bits are 0x191 = 401, giving 40100 /
                // 4 = 10025, and bits 12 to 15 hold 5.
                pClockValue = ((retrieveCPUClock * 100) / 4);
                // 5 * 25 / 16 is 125 / 16, truncated to 7, so the result is 10032 and GetClock
                // reports 100.32. Each fraction step adds about 1.56 units before truncation.
                pClockValue = pClockValue + (retrieveCPUClockFloat * 25/ 16);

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

            byte byteReadWriter = 0;
            UInt32 calcValue = 0;
            UInt32 calcValueFloat = 0;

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

                // Register 0x84 is read first so the write below changes only bit 6 and keeps the
                // other bits.
                isSuccess = this.m_smbMgr.ReadByte(this.SlaveAddress, VAL_REGISTER_OFFSET_SOD, out byteReadWriter);
                if (!(isSuccess))
                {
                    return (isSuccess);
                }

                // Masking with 0xBF clears bit 6; this byte is rewritten before every clock word
                // update, and a failed read or write stops before the clock word is touched.
                calcValue = Convert.ToUInt32(byteReadWriter & 0xbf);

                // The byte read is written back as a single byte.
                isSuccess = this.m_smbMgr.WriteByte(this.SlaveAddress, VAL_REGISTER_OFFSET_SOD, Convert.ToByte(calcValue));
                if (!(isSuccess))
                {
                    return (isSuccess);
                }

                // Example: 10033 becomes 40132; dividing by 100 gives the integer field 401 and
                // leaves remainder 32. Because of the multiply by 4, the remainder is always a
                // multiple of 4 from 0 to 96.
                newClockValue *= 4;
                calcValue = newClockValue / 100;
                // 32 / 6.6 is about 4.85, which Convert.ToUInt32 rounds to the nearest integer, 5;
                // the largest remainder, 96, gives about 14.5 and rounds to 15, so the fraction
                // fits in 4 bits.
                calcValueFloat = Convert.ToUInt32((float)newClockValue % 100 / 6.6);
                // 401 | (5 << 12) is 0x0191 | 0x5000 = 0x5191.
                calcValue |= calcValueFloat << 12;
                // Convert.ToUInt16 throws OverflowException for values above 65535, which the
                // catch returns as false.
                isSuccess = this.m_smbMgr.WriteWord(this.SlaveAddress,
                                                    this.ClockOffset,
                                                    Convert.ToUInt16(calcValue));
       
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

    }// end class IDT630ClockBuffer
}
