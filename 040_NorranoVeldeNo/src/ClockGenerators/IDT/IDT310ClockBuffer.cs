/*
 * Drives the clock chip at SMBus address 0xD0 through three byte registers. Bits 2:0 of 0x10
 * together with 0x11 form an integer count of 312.5-unit steps of 0.01 MHz, and 0x12 holds a
 * fraction worth about 1.2207 of those units per count. The constructors find the SMBus
 * controller, keep its manager in m_smbMgr and set IsSupported from an identity probe. SetClock
 * converts MHz to 0.01 MHz, and UpdateClock splits that value into integer and fraction bytes.
 * GetClock rebuilds the value through RetrieveClock and divides by 100. Initialize only marks the
 * object ready, and every register access runs under the named mutex.
 */
namespace Norrano.VeldeNo.ClockGenerators.IDT
{
    using System.Threading;

    using Norrano.ComputerSystemHardware;
    using Norrano.ComputerSystemHardware.PCI;
    using Norrano.VeldeNo.EasyFunctions;


    internal class IDT310ClockBuffer : ProgrammableClockViaSMBus, IIDTClockBuffer
    {
        /// <summary>
        /// Addresses of the low integer byte, the byte whose bits 2:0 hold the top of the integer,
        /// and the fraction byte. RetrieveClock and UpdateClock use these rather than ClockOffset.
        /// </summary>
        private uint ClockINTLSBOffset = 0x11;
        private uint ClockINTMSBOffset = 0x10;
        private uint ClockFRCMSBOffset = 0x12;


        /// <summary>
        /// Constructor
        /// </summary>
        public IDT310ClockBuffer()
        {
            uint ioID;
            uint ioPort;


            this.IsSupported = false;
            this.IsInitialize = false;
            this.DeviceID = 0;
            this.SMBusIoPort = 0;
            this.SlaveAddress = 0xD0;
            this.ClockOffset = 0x10;
            this.MutexName = "IDT310ClockBuffer";
            this.Vendor = ClockGeneratorVendors.IDT;
            this.Model = IDTClockGeneratorModels.IDT9FGP310;
            
            // m_smbMgr must be set before IsExist runs, since IsExist returns false while it is
            // null.
            InitObject4SMBusCommand(out ioID, out ioPort, out this.m_smbMgr);
            this.DeviceID = ioID;
            this.SMBusIoPort = ioPort;
            this.IsSupported = this.IsExist();
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public IDT310ClockBuffer(uint busNumber, uint deviceNumber, uint functionNumber)
        {
            uint ioID;
            uint ioPort;


            this.IsSupported = false;
            this.IsInitialize = false;
            this.DeviceID = 0;
            this.SMBusIoPort = 0;
            this.SlaveAddress = 0xD0;
            this.ClockOffset = 0xAD;
            this.MutexName = "IDT310ClockBuffer";
            this.Vendor = ClockGeneratorVendors.IDT;
            this.Model = IDTClockGeneratorModels.IDT9FGP310;
            
            // Same as the default constructor, but the SMBus controller comes from the given PCI
            // bus, device and function.
            this.InitObject4SMBusCommand(busNumber, deviceNumber, functionNumber, out ioID, out ioPort, out this.m_smbMgr);
            this.DeviceID = ioID;
            this.SMBusIoPort = ioPort;
            this.IsSupported = this.IsExist();
        }


        public IDTClockGeneratorModels Model { get; private set; }


        public override bool Initialize()
        {
            bool bRC = false;
            bool mutexCreateNew;
            Mutex mutex = null;
            bool mutexInitiallyOwned = false;


            // All three checks run before the mutex is taken; IsExist takes and releases the mutex
            // on its own.
            if (!this.IsSupported) return bRC;
            if (!this.IsExist()) return bRC;
            if (this.m_smbMgr == null) return bRC;


            try
            {
                mutex = new Mutex(mutexInitiallyOwned, this.MutexName, out mutexCreateNew);
                // mutexInitiallyOwned is false, so WaitOne always runs. The finally block releases
                // the mutex on every exit, early returns included.
                if (!(mutexInitiallyOwned && mutexCreateNew)) mutex.WaitOne();


                if (this.IsInitialize)
                {
                    bRC = true;
                    return bRC;
                }


                // No register is written. Once the chip passes IsExist it is only marked ready,
                // and later calls return true at the check above.
                bRC = true;
                this.IsInitialize = true;
            }
            catch
            {
                bRC = false;
                this.IsInitialize = false;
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


            return bRC;
        }


        public override bool IsExist()
        {
            bool bRC = false;
            byte writeValue = 0;
            byte readValue = 0;
            byte cr08 = 0;
            byte cr1B = 0;
            bool mutexCreateNew;
            Mutex mutex = null;
            bool mutexInitiallyOwned = false;


            if (this.m_smbMgr == null) return bRC;


            try
            {
                mutex = new Mutex(mutexInitiallyOwned, this.MutexName, out mutexCreateNew);
                if (!(mutexInitiallyOwned && mutexCreateNew)) mutex.WaitOne();


                // Identity probe: registers 0x03 and 0x08 must both read 0x19, and bit 7 of 0x1B
                // must be set. Any failed read returns false at once.
                writeValue = 0x03;
                if (!this.m_smbMgr.ReadByte(this.SlaveAddress, writeValue,  out readValue))
                    return bRC;


                writeValue = 0x08;
                if (!this.m_smbMgr.ReadByte(this.SlaveAddress, writeValue, out cr08))
                    return bRC;


                writeValue = 0x1B;
                if (!this.m_smbMgr.ReadByte(this.SlaveAddress, writeValue, out cr1B))
                    return bRC;
                cr1B &= 0x80;


                // The single & joins two bool results here, acting as a logical AND, so all three
                // conditions must hold.
                if (readValue == 0x19 && cr08 == 0x19 & cr1B == 0x80)
                    bRC = true;
                else bRC = false;
            }
            catch
            {
                bRC = false;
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


            return bRC;
        }


        /// <summary>
        /// 設定指定的訊號時脈頻率。
        /// </summary>
        /// <param name="newClockFrequency">指定的時脈頻率</param>
        /// <returns>The return value is true if the clock is written successfully; otherwise, the return value is false.</returns>
        public override bool SetClock(float newClockFrequency)
        {
            bool bRC = false;
            uint newClockValue = 0;


            if (newClockFrequency == 0) return bRC;
            if (!this.IsSupported) return bRC;
            if (!this.IsExist()) return bRC;
            
            try
            {
                // IDT310 clock base单位为0.01MHz，所以有如下的式子
                newClockValue = System.Convert.ToUInt32(newClockFrequency * 100);
                bRC = this.UpdateClock(newClockValue);
            }
            catch
            {
                bRC = false;
            }


            return bRC;
        }


        /// <summary>
        /// 获取指定通道的频率。
        /// </summary>
        /// <param name="pClockFrequency">Receives the clock frequency.</param>
        public override void GetClock(out float pClockFrequency)
        {
            uint pClockValue = 1000;


            pClockFrequency = 0;
            if (!this.IsSupported) return;
            if (!this.IsExist()) return;
            try
            {
                // The bool result is not checked; if RetrieveClock fails, its out value is the
                // 1000 default. The division gives MHz with two decimals, so 10156 shows as
                // 101.56.
                this.RetrieveClock(out pClockValue);
                if (pClockValue == 0) return;


                pClockFrequency = (float)pClockValue / 100;
            }
            catch
            {
                pClockFrequency = 0;
            }
        }


        protected bool RetrieveClock(out uint pClockValue)
        {
            bool bRC = false;
            byte readValue = 0;
            byte readBitValue = 0;
            uint bitValue = 0;
            uint retClockValue = 0;
            bool mutexCreateNew;
            Mutex mutex = null;
            bool mutexInitiallyOwned = false;


            pClockValue = 1000;
            if (this.m_smbMgr == null) return bRC;


            // IDT310 clock base单位为0.01MHz，所以有如下的式子
            try
            {
                mutex = new Mutex(mutexInitiallyOwned, this.MutexName, out mutexCreateNew);
                if (!(mutexInitiallyOwned && mutexCreateNew)) mutex.WaitOne();


                bRC = this.m_smbMgr.ReadByte(this.SlaveAddress, this.ClockINTMSBOffset, out readBitValue);
                if (!bRC) return bRC;
                // Only bits 2:0 of 0x10 belong to the integer. Joined with 0x11 they give an
                // 11-bit value of 0 to 2047.
                readBitValue &= 0x7;


                bRC = this.m_smbMgr.ReadByte(this.SlaveAddress, this.ClockINTLSBOffset, out readValue);
                if (!bRC) return bRC;


                // Each integer count is 312.5 in 0.01 MHz units, computed as times 2500 divided by
                // 8 in uint arithmetic, so odd counts lose the half: 32 gives 10000 and 33 gives
                // 10312.
                retClockValue = System.Convert.ToUInt32(readBitValue << 8 | readValue) * 100 * 25 / 8;


                bRC = this.m_smbMgr.ReadByte(this.SlaveAddress, this.ClockFRCMSBOffset, out readValue);
                if (!bRC) return bRC;
                bitValue = System.Convert.ToUInt32(readValue);
                // The fraction byte is scaled by 1.2207 and rounded to the nearest unit. 128 gives
                // 156, so integer 32 with fraction 128 reads as 10156.
                bitValue = System.Convert.ToUInt32(System.Convert.ToDouble(bitValue) * 1.2207);
                retClockValue += bitValue;
                // A total of 0 returns false with the 1000 default.
                if (retClockValue == 0) return bRC;


                pClockValue = retClockValue;


                bRC = true;
            }
            catch
            {
                pClockValue = 1000;
                bRC = false;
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


            return bRC;
        }


        /// <summary>
        /// 設定指定的訊號時脈頻率。
        /// </summary>
        /// <param name="newClockValue">The new clock value, in units of 0.01 MHz.</param>
        /// <returns>The return value is true if the clock is written successfully; otherwise, the return value is false.</returns>
        protected bool UpdateClock(uint newClockValue)
        {
            bool bRC = false;
            byte writeValue = 0;
            byte writeBitValue = 0;
            bool mutexCreateNew;
            Mutex mutex = null;
            bool mutexInitiallyOwned = false;


            if (newClockValue == 0) return bRC;
            if (this.m_smbMgr == null) return bRC;


            // IDT310 clock base单位为0.01MHz，所以有如下的式子
            try
            {
                mutex = new Mutex(mutexInitiallyOwned, this.MutexName, out mutexCreateNew);
                if (!(mutexInitiallyOwned && mutexCreateNew)) mutex.WaitOne();
                
                // The fraction is the remainder after the 312.5-unit integer steps, over
                // 1.2207: 10000 gives 0. A remainder of 312 would round past the byte, so it is
                // held at 255.
                writeBitValue = System.Convert.ToByte(System.Math.Min(255.0, (System.Convert.ToDouble(newClockValue) % 312.5) / 1.2207));
                // The integer part is value*8/25/100 in uint arithmetic, so 10156 gives 32. With
                // the fraction 156 / 1.2207 rounding to 128, the value reads back as 10156. A
                // request of 80000 or more pushes the integer past 255, and Convert.ToByte throws,
                // caught as false.
                writeValue = System.Convert.ToByte(newClockValue * 8 / 25 / 100);


                // The fraction byte is written before the integer byte. A failed first write
                // returns false without attempting the second.
                bRC = this.m_smbMgr.WriteByte(this.SlaveAddress, this.ClockFRCMSBOffset, writeBitValue);
                if (!bRC) return bRC;
                bRC = this.m_smbMgr.WriteByte(this.SlaveAddress, this.ClockINTLSBOffset, writeValue);
                if (!bRC) return bRC;


                bRC = true;
            }
            catch
            {
                bRC = false;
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


            return bRC;
        }
    }
}
