/*
 * Drives the clock chip at SMBus address 0xD2, whose frequency is an 11-bit word at register 0xAD
 * counting 0.1 MHz. The default constructor locates the SMBus controller by its PCI class code,
 * while the other takes its PCI location. Both keep the manager in m_smbMgr and set IsSupported
 * from an identity probe of registers 0x81 and 0x87. Initialize writes a fixed set of control
 * registers once. SetClock converts MHz to 0.01 MHz, and UpdateClock writes the word and then
 * clears bit 6 of 0x84; GetClock reads the word back through RetrieveClock. Every register access
 * runs under the named mutex, which each method takes and releases on its own.
 */
namespace Norrano.VeldeNo.ClockGenerators.IDT
{
    using System.Threading;

    using Norrano.ComputerSystemHardware;
    using Norrano.ComputerSystemHardware.PCI;
    using Norrano.VeldeNo.EasyFunctions;


    internal class IDT41742ClockBuffer : ProgrammableClockViaSMBus, IIDTClockBuffer
    {
        /// <summary>
        /// Register 0x84, which Initialize sets to 0xF3 and UpdateClock rewrites with bit 6 cleared
        /// after each clock write.
        /// </summary>
        private static uint VAL_REGISTER_OFFSET_SOD = 0x84;


        /// <summary>
        /// Constructor
        /// </summary>
        public IDT41742ClockBuffer()
        {
            uint ioID;
            uint ioPort;
            uint busNumber;
            uint deviceNumber;
            uint functionNumber;


            this.IsSupported = false;
            this.IsInitialize = false;
            this.DeviceID = 0;
            this.SMBusIoPort = 0;
            this.SlaveAddress = 0xD2;
            this.ClockOffset = 0xAD;
            this.MutexName = "IDT41742ClockBuffer";
            this.Vendor = ClockGeneratorVendors.IDT;
            this.Model = IDTClockGeneratorModels.IDT9FGP41742;


            // 0x0C0500 is the PCI class code of an SMBus controller. The bus, device and function
            // found are passed on to InitObject4SMBusCommand.
            PciFindClassCodeRegister.Find(0x0C0500, out busNumber, out deviceNumber, out functionNumber);
            this.InitObject4SMBusCommand(busNumber, deviceNumber, functionNumber, out ioID, out ioPort, out this.m_smbMgr);
            this.DeviceID = ioID;
            this.SMBusIoPort = ioPort;
            this.IsSupported = this.IsExist();
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public IDT41742ClockBuffer(uint busNumber, uint deviceNumber, uint functionNumber)
        {
            uint ioID;
            uint ioPort;


            this.IsSupported = false;
            this.IsInitialize = false;
            this.DeviceID = 0;
            this.SMBusIoPort = 0;
            this.SlaveAddress = 0xD2;
            this.ClockOffset = 0xAD;
            this.MutexName = "IDT41742ClockBuffer";
            this.Vendor = ClockGeneratorVendors.IDT;
            this.Model = IDTClockGeneratorModels.IDT9FGP41742;
            
            // Same as the default constructor, without the class-code search.
            this.InitObject4SMBusCommand(busNumber, deviceNumber, functionNumber, out ioID, out ioPort, out this.m_smbMgr);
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
                // the mutex on every exit from the try, including the early returns below.
                if (!(mutexInitiallyOwned && mutexCreateNew)) mutex.WaitOne();


                // Once IsInitialize is set, later calls return true here without writing again.
                if (this.IsInitialize)
                {
                    bRC = true;
                    return bRC;
                }


                // Register 0x81 is read and then overwritten with 0xC1 whatever was read; a failed
                // read still stops before the write.
                offsetValue = 0x81;
                bRC = this.m_smbMgr.ReadByte(this.SlaveAddress, offsetValue, out byteValue);
                if (!bRC) return bRC;
                byteValue = 0xC1;
                bRC = this.m_smbMgr.WriteByte(this.SlaveAddress, offsetValue, byteValue);
                if (!bRC) return bRC;

                offsetValue = 0x80;
                bRC = this.m_smbMgr.ReadByte(this.SlaveAddress, offsetValue, out byteValue);
                if (!bRC) return bRC;
                // 0x80 keeps its other bits and gets bits 0 and 4 set (0x11). IsInitialize is set
                // right after this write, before the writes to 0x84, 0x95 and 0x96.
                byteValue |= 0x11;
                bRC = this.m_smbMgr.WriteByte(this.SlaveAddress, offsetValue, byteValue);
                if (!bRC) return bRC;
                this.IsInitialize = true;

                // 0x84, 0x95 and 0x96 get the fixed values 0xF3, 0x2D and 0x2E. Each is read
                // first, and the read result only decides whether to go on.
                offsetValue = 0x84;
                bRC = this.m_smbMgr.ReadByte(this.SlaveAddress, offsetValue, out byteValue);
                if (!bRC) return bRC;
                byteValue = 0xF3;
                // The results of the writes to 0x84 and 0x95 are checked before moving on; the
                // last one sets the return value.
                bRC = this.m_smbMgr.WriteByte(this.SlaveAddress, offsetValue, byteValue);
                if (!bRC) return bRC;

                offsetValue = 0x95;
                bRC = this.m_smbMgr.ReadByte(this.SlaveAddress, offsetValue, out byteValue);
                if (!bRC) return bRC;
                byteValue = 0x2D;
                bRC = this.m_smbMgr.WriteByte(this.SlaveAddress, offsetValue, byteValue);
                if (!bRC) return bRC;

                offsetValue = 0x96;
                bRC = this.m_smbMgr.ReadByte(this.SlaveAddress, offsetValue, out byteValue);
                if (!bRC) return bRC;
                byteValue = 0x2E;
                bRC = this.m_smbMgr.WriteByte(this.SlaveAddress, offsetValue, byteValue);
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
            byte cr03 = 0;
            byte cr07 = 0;
            bool mutexCreateNew;
            Mutex mutex = null;
            bool mutexInitiallyOwned = false;


            if (this.m_smbMgr == null) return bRC;


            try
            {
                mutex = new Mutex(mutexInitiallyOwned, this.MutexName, out mutexCreateNew);
                if (!(mutexInitiallyOwned && mutexCreateNew)) mutex.WaitOne();


                // Identity probe: 0x87 must read 0x21 and 0x81 must not read 0x71, and a failed
                // read returns false. The 0xC1 that Initialize writes to 0x81 passes. So does any
                // chip accepted by IDT41821ClockBuffer.IsExist, which needs 0x87 at 0x21 and 0x81
                // at 0xC1.
                writeValue = 0x81;
                if (!this.m_smbMgr.ReadByte(this.SlaveAddress, writeValue, out cr03))
                    return bRC;
                writeValue = 0x87;
                if (!this.m_smbMgr.ReadByte(this.SlaveAddress, writeValue, out cr07))
                    return bRC;


                if (cr07 == 0x21 && cr03 != 0x71)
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
                // IDT41742 clock base单位为0.01MHz，所以有如下的式子
                newClockValue = System.Convert.ToUInt32(newClockFrequency * 100);
                if (!this.UpdateClock(newClockValue)) return bRC;
                bRC = true;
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
                // A false result from RetrieveClock returns with the frequency still 0, so its
                // 1000 default never reaches the caller.
                if (!this.RetrieveClock(out pClockValue)) return;
                if (pClockValue == 0) return;


                // The cast comes before the division, so the fraction is kept: 10050 gives
                // 100.5.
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


            pClockValue = 1000;
            if (this.m_smbMgr == null) return bRC;


            // IDT41742 clock base单位为0.01MHz，所以有如下的式子
            try
            {
                mutex = new Mutex(mutexInitiallyOwned, this.MutexName, out mutexCreateNew);
                if (!(mutexInitiallyOwned && mutexCreateNew)) mutex.WaitOne();


                // The address 0xD2 is given directly here; both constructors store the same value
                // in SlaveAddress. A zero word returns false.
                bRC = this.m_smbMgr.ReadWord(0xD2, this.ClockOffset, out clockValue);
                if (!bRC) return bRC;
                if (clockValue == 0) return bRC;


                // Bits 10:0 hold the clock in 0.1 MHz, 0 to 2047, and multiplying by 10 gives 0.01
                // MHz. A word of 1005 gives 10050, which GetClock shows as 100.5.
                ulClockValue = System.Convert.ToUInt32(clockValue & 0x07FF);
                pClockValue = ulClockValue * 10;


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
            byte readValue = 0;
            uint dwReqRegValue = 0;
            uint ioValue = 0;
            bool mutexCreateNew;
            Mutex mutex = null;
            bool mutexInitiallyOwned = false;


            if (newClockValue == 0) return bRC;
            if (this.m_smbMgr == null) return bRC;


            // IDT41742 clock base单位为0.01MHz，所以有如下的式子
            try
            {
                mutex = new Mutex(mutexInitiallyOwned, this.MutexName, out mutexCreateNew);
                if (!(mutexInitiallyOwned && mutexCreateNew)) mutex.WaitOne();


                // The 0.01 MHz value drops to 0.1 MHz with truncation, so 10056 becomes 1005.
                // Convert.ToUInt16 throws above 65535, which the catch turns into false.
                dwReqRegValue = newClockValue / 10;
                bRC = this.m_smbMgr.WriteWord(this.SlaveAddress, this.ClockOffset, System.Convert.ToUInt16(dwReqRegValue));
                if (!bRC) return bRC;


                // A failed clock write has already returned false above.
                bRC = this.m_smbMgr.ReadByte(this.SlaveAddress, IDT41742ClockBuffer.VAL_REGISTER_OFFSET_SOD, out readValue);
                if (!bRC) return bRC;
                // Clears bit 6 of register 0x84 and writes it back as a byte.
                ioValue = System.Convert.ToUInt32(readValue & 0xBF);
                // With the 0xF3 that Initialize wrote, the write-back is 0xB3.
                bRC = this.m_smbMgr.WriteByte(this.SlaveAddress, IDT41742ClockBuffer.VAL_REGISTER_OFFSET_SOD, System.Convert.ToByte(ioValue));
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
