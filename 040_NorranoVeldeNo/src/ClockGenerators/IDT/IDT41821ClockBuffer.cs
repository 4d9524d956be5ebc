/*
 * Drives the clock chip at a caller-given SMBus address behind a caller-given PCI SMBus
 * controller; its frequency is an 11-bit word at register 0xB6 counting 0.1 MHz. The constructor
 * sets IsSupported from an identity probe of registers 0x81 and 0x87. SetClock converts MHz to
 * 0.01 MHz for UpdateClock, which writes the word, and GetClock reads it back through
 * RetrieveClock. DefaultClockValue, also in 0.01 MHz, is the value RetrieveClock reports when a
 * read fails. Every register access runs under the named mutex, which each method takes and
 * releases on its own.
 */
namespace Norrano.VeldeNo.ClockGenerators.IDT
{
    using System.Threading;

    using Norrano.ComputerSystemHardware;
    using Norrano.ComputerSystemHardware.PCI;
    using Norrano.VeldeNo.EasyFunctions;


    internal class IDT41821ClockBuffer : ProgrammableClockViaSMBus, IIDTClockBuffer
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public IDT41821ClockBuffer(PCIAddress devicePCIAddress, uint deviceSMBusSlaveAddress, uint defaultClockValue)
        {
            uint ioID;
            uint ioPort;


            this.IsSupported = false;
            this.IsInitialize = false;
            this.DeviceID = 0;
            this.SMBusIoPort = 0;
            // The slave address comes from the caller, while ClockOffset is fixed at 0xB6.
            this.SlaveAddress = deviceSMBusSlaveAddress;
            this.ClockOffset = 0xB6;
            this.MutexName = "IDT41821ClockBuffer";
            // Kept in 0.01 MHz units, since GetClock divides whatever RetrieveClock yields by 100;
            // a default of 10000 shows as 100.
            this.DefaultClockValue = defaultClockValue;
            this.Vendor = ClockGeneratorVendors.IDT;
            this.Model = IDTClockGeneratorModels.IDT6V41821;

            // m_smbMgr must be set before IsExist runs, because IsExist returns false while it is
            // null.
            this.InitObject4SMBusCommand(devicePCIAddress.BusNumber, devicePCIAddress.DeviceNumber, devicePCIAddress.FunctionNumber, out ioID, out ioPort, out this.m_smbMgr);
            this.DeviceID = ioID;
            this.SMBusIoPort = ioPort;
            this.IsSupported = this.IsExist();
        }


        public IDTClockGeneratorModels Model { get; private set; }


        public override bool Initialize()
        {
            bool bRC = false;
            byte byteValue = 0;
            byte offsetValue;
            bool mutexCreateNew;
            Mutex mutex = null;
            bool mutexInitiallyOwned = false;


            // These checks run before the mutex is taken; IsExist takes and releases the mutex
            // separately.
            if (!this.IsSupported) return bRC;
            if (!this.IsExist()) return bRC;
            if (this.m_smbMgr == null) return bRC;


            try
            {
                mutex = new Mutex(mutexInitiallyOwned, this.MutexName, out mutexCreateNew);
                // mutexInitiallyOwned is false, so WaitOne always runs. The finally block releases
                // the mutex on every exit, early returns included.
                if (!(mutexInitiallyOwned && mutexCreateNew)) mutex.WaitOne();


                // Checked under the mutex, so a caller that waited sees the state the previous
                // holder left.
                if (this.IsInitialize)
                {
                    bRC = true;
                    return bRC;
                }


                offsetValue = 0x85;
                bRC = this.m_smbMgr.ReadByte(this.SlaveAddress, offsetValue, out byteValue);
                if (!bRC) return bRC;
                byteValue |= 0x10;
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
            byte cr07 = 0;
            byte cr03 = 0;
            bool mutexCreateNew;
            Mutex mutex = null;
            bool mutexInitiallyOwned = false;


            if (this.m_smbMgr == null) return bRC;


            try
            {
                mutex = new Mutex(mutexInitiallyOwned, this.MutexName, out mutexCreateNew);
                if (!(mutexInitiallyOwned && mutexCreateNew)) mutex.WaitOne();


                // Identity probe: 0x87 must read 0x21 and 0x81 must read 0xC1. A failed read or
                // any other value gives false.
                writeValue = 0x81;
                if (!this.m_smbMgr.ReadByte(this.SlaveAddress, writeValue, out cr03))
                    return bRC;
                writeValue = 0x87;
                if (!this.m_smbMgr.ReadByte(this.SlaveAddress, writeValue, out cr07))
                    return bRC;


                if (cr07 == 0x21 && cr03 == 0xC1)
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
                // IDT41821 clock base单位为0.01MHz，所以有如下的式子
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
            uint pClockValue = this.DefaultClockValue;


            pClockFrequency = 0;
            if (!this.IsSupported) return;
            if (!this.IsExist()) return;
            try
            {
                // The bool result is not checked. On a failed read or a zero word the out value is
                // DefaultClockValue, so that default is what gets reported.
                this.RetrieveClock(out pClockValue);
                if (pClockValue == 0) return;


                // The cast comes before the division, so 10050 gives 100.5.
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
            ushort clockValue = 0;
            uint ulClockValue = 0;
            bool mutexCreateNew;
            Mutex mutex = null;
            bool mutexInitiallyOwned = false;


            pClockValue = this.DefaultClockValue;
            if (this.m_smbMgr == null) return bRC;


            // IDT41821 clock base单位为0.01MHz，所以有如下的式子
            try
            {
                mutex = new Mutex(mutexInitiallyOwned, this.MutexName, out mutexCreateNew);
                if (!(mutexInitiallyOwned && mutexCreateNew)) mutex.WaitOne();


                // A failed read or a zero word returns false and leaves DefaultClockValue in the
                // out value.
                bRC = this.m_smbMgr.ReadWord(this.SlaveAddress, this.ClockOffset, out clockValue);
                if (!bRC) return bRC;
                if (clockValue == 0) return bRC;


                // Bits 10:0 hold the clock in 0.1 MHz, 0 to 2047. A word of 1005 gives 10050,
                // which is 100.5 MHz.
                ulClockValue = System.Convert.ToUInt32(clockValue & 0x07FF);
                pClockValue = ulClockValue * 10;


                bRC = true;
            }
            catch
            {
                pClockValue = this.DefaultClockValue;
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
            uint dwReqRegValue = 0;
            bool mutexCreateNew;
            Mutex mutex = null;
            bool mutexInitiallyOwned = false;


            if (newClockValue == 0) return bRC;
            if (this.m_smbMgr == null) return bRC;


            // IDT41821 clock base单位为0.01MHz，所以有如下的式子
            try
            {
                mutex = new Mutex(mutexInitiallyOwned, this.MutexName, out mutexCreateNew);
                if (!(mutexInitiallyOwned && mutexCreateNew)) mutex.WaitOne();


                // Truncates to 0.1 MHz, so 10056 writes 1005. Convert.ToUInt16 throws above 65535,
                // which the catch turns into false.
                dwReqRegValue = newClockValue / 10;
                bRC = this.m_smbMgr.WriteWord(this.SlaveAddress, this.ClockOffset, System.Convert.ToUInt16(dwReqRegValue));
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
