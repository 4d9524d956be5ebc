/*
 * Drives the clock chip at SMBus address 0xD6. Each constructor finds the SMBus controller through
 * InitObject4SMBusCommand, keeps the manager in m_smbMgr, sets IsSupported from an identity read,
 * and then fills the post-divider table. Initialize must run before a clock is written: it reads
 * the post-divider field into VCO, and UpdateClock refuses to work while VCO is 0. SetClock turns
 * MHz into 0.1 MHz steps, and UpdateClock scales them by VCO into the word at ClockOffset.
 * GetClock goes the other way through RetrieveClock, dividing the masked word by VCO. Every
 * register access runs under a named system mutex, which each method takes and releases on its
 * own.
 */
namespace Norrano.VeldeNo.ClockGenerators.IDT
{
    using System.Collections.Generic;
    using System.Threading;

    using Norrano.ComputerSystemHardware;
    using Norrano.ComputerSystemHardware.PCI;
    using Norrano.VeldeNo.EasyFunctions;


    internal class IDT1214ClockBuffer : ProgrammableClockViaSMBus, IIDTClockBuffer
    {
        /// <summary>
        /// Post-divider values indexed by bits 2:0 of register 0x95. The order is kept as listed,
        /// so index 3 gives 9 and index 4 gives 8. Initialize copies the selected entry into VCO.
        /// </summary>
        private List<uint> m_divsorTable;


        /// <summary>
        /// Constructor
        /// </summary>
        public IDT1214ClockBuffer()
        {
            uint ioID;
            uint ioPort;


            this.IsSupported = false;
            this.IsInitialize = false;
            this.DeviceID = 0;
            this.SMBusIoPort = 0;
            this.SlaveAddress = 0xD6;
            this.ClockOffset = 0x93;
            this.MutexName = "IDT1214ClockBuffer";
            this.Vendor = ClockGeneratorVendors.IDT;
            this.Model = IDTClockGeneratorModels.IDT9FGP1214;
            
            // InitObject4SMBusCommand fills DeviceID, SMBusIoPort and m_smbMgr. IsExist needs
            // m_smbMgr set first; while it is null, IsExist returns false and IsSupported stays
            // false.
            InitObject4SMBusCommand(out ioID, out ioPort, out this.m_smbMgr);
            this.DeviceID = ioID;
            this.SMBusIoPort = ioPort;
            this.IsSupported = this.IsExist();

            // The table is filled after the identity check, which does not use it. Initialize
            // reads it later, and both constructors build the same eight entries.
            this.m_divsorTable = new List<uint>();
            this.m_divsorTable.Add(4);
            this.m_divsorTable.Add(5);
            this.m_divsorTable.Add(6);
            this.m_divsorTable.Add(9);
            this.m_divsorTable.Add(8);
            this.m_divsorTable.Add(10);
            this.m_divsorTable.Add(12);
            this.m_divsorTable.Add(18);
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public IDT1214ClockBuffer(uint busNumber, uint deviceNumber, uint functionNumber)
        {
            uint ioID;
            uint ioPort;


            this.IsSupported = false;
            this.IsInitialize = false;
            this.DeviceID = 0;
            this.SMBusIoPort = 0;
            this.SlaveAddress = 0xD6;
            this.ClockOffset = 0x93;
            this.MutexName = "IDT1214ClockBuffer";
            this.Vendor = ClockGeneratorVendors.IDT;
            this.Model = IDTClockGeneratorModels.IDT9FGP1214;
            
            // Same as the default constructor, except that the SMBus controller comes from the
            // given PCI bus, device and function.
            this.InitObject4SMBusCommand(busNumber, deviceNumber, functionNumber, out ioID, out ioPort, out this.m_smbMgr);
            this.DeviceID = ioID;
            this.SMBusIoPort = ioPort;
            this.IsSupported = this.IsExist();

            this.m_divsorTable = new List<uint>();
            this.m_divsorTable.Add(4);
            this.m_divsorTable.Add(5);
            this.m_divsorTable.Add(6);
            this.m_divsorTable.Add(9);
            this.m_divsorTable.Add(8);
            this.m_divsorTable.Add(10);
            this.m_divsorTable.Add(12);
            this.m_divsorTable.Add(18);
        }


        public IDTClockGeneratorModels Model { get; private set; }

        /// <summary>
        /// Post-divider read by Initialize. It stays 0 until then, which makes UpdateClock return
        /// false and makes RetrieveClock's division throw, caught as false with the 1000 default.
        /// </summary>
        public uint VCO { get; protected set; }


        public override bool Initialize()
        {
            bool bRC = false;
            byte byteValue = 0;
            bool mutexCreateNew;
            Mutex mutex = null;
            bool mutexInitiallyOwned = false;


            // These checks run before the mutex is taken. IsExist takes and releases the mutex on
            // its own, so the chip is probed again on every call.
            if (!this.IsSupported) return bRC;
            if (!this.IsExist()) return bRC;
            if (this.m_smbMgr == null) return bRC;


            try
            {
                // mutexInitiallyOwned is false, so the condition is always true and WaitOne runs
                // every time. The finally block releases the mutex on every exit from the try,
                // including the early returns.
                mutex = new Mutex(mutexInitiallyOwned, this.MutexName, out mutexCreateNew);
                if (!(mutexInitiallyOwned && mutexCreateNew)) mutex.WaitOne();


                // Checked under the mutex, so a caller that waited here sees the previous holder's
                // result and returns true without touching the chip.
                if (this.IsInitialize)
                {
                    bRC = true;
                    return bRC;
                }


                bRC = this.m_smbMgr.ReadByte(this.SlaveAddress, 0x80, out byteValue);
                if (!bRC) return bRC;
                // Bit 5 of 0x80 is set by a read-modify-write only when it is clear. The other
                // bits are kept, and an already-set bit costs no write.
                if ((byteValue & 0x20) == 0)
                {
                    byteValue |= 0x20;
                    bRC = this.m_smbMgr.WriteByte(this.SlaveAddress, 0x80, byteValue);
                    if (!bRC) return bRC;
                }


                // 0x95 [2:0]VCO Post Divider.
                bRC = this.m_smbMgr.ReadByte(this.SlaveAddress, 0x95, out byteValue);
                if (!bRC) return bRC;
                // The three-bit field is 0 to 7 and picks from m_divsorTable; a field value of 3
                // makes VCO 9.
                byteValue &= 0x07;
                if (byteValue < this.m_divsorTable.Count)
                    this.VCO = this.m_divsorTable[byteValue];
                else this.VCO = 10;


                this.ClockOffset = 0x93;
                bRC = true;
                // IsInitialize is set only after the 0x80 update and the divider read have both
                // succeeded.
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
            bool mutexCreateNew;
            Mutex mutex = null;
            bool mutexInitiallyOwned = false;


            if (this.m_smbMgr == null) return bRC;


            try
            {
                mutex = new Mutex(mutexInitiallyOwned, this.MutexName, out mutexCreateNew);
                if (!(mutexInitiallyOwned && mutexCreateNew)) mutex.WaitOne();


                writeValue = 0x87;
                // Identity probe: register 0x87 must read 0x01. A failed read or any other value
                // gives false.
                if (!this.m_smbMgr.ReadByte(this.SlaveAddress, writeValue,  out readValue))
                    return bRC;


                if (readValue == 0x01)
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


            // A zero frequency is refused here, before IsExist probes the chip.
            if (newClockFrequency == 0) return bRC;
            if (!this.IsSupported) return bRC;
            if (!this.IsExist()) return bRC;
            try
            {
                // IDT1214 clock base单位为0.1MHz，所以有如下的式子
                newClockValue = System.Convert.ToUInt32(newClockFrequency * 10);
                // Convert.ToUInt32 rounds to the nearest 0.1 MHz step and throws for negative
                // input, which the catch turns into false; 100.0 MHz becomes 1000.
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
                // RetrieveClock already yields MHz because it divides by VCO, so no scaling
                // follows. If it fails, its out value is the 1000 default.
                this.RetrieveClock(out pClockValue);
                if (pClockValue == 0) return;


                pClockFrequency = pClockValue;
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


            // IDT1214 clock base单位为0.1MHz，所以有如下的式子
            try
            {
                mutex = new Mutex(mutexInitiallyOwned, this.MutexName, out mutexCreateNew);
                if (!(mutexInitiallyOwned && mutexCreateNew)) mutex.WaitOne();


                // Reads a 16-bit word from ClockOffset. A failed read or a zero word returns false
                // with the 1000 default.
                bRC = this.m_smbMgr.ReadWord(this.SlaveAddress, this.ClockOffset, out clockValue);
                if (!bRC) return bRC;
                if (clockValue == 0) return bRC;


                // Bits 10:0 carry the clock, 0 to 2047. The division by VCO truncates, so with VCO
                // 10 a word of 1000 gives 100, and so does 1005.
                ulClockValue = System.Convert.ToUInt32(clockValue & 0x07FF);
                pClockValue = ulClockValue / this.VCO;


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
        /// <param name="newClockValue">The new clock value, in units of 0.1 MHz.</param>
        protected bool UpdateClock(uint newClockValue)
        {
            bool bRC = false;
            uint dwReqRegValue = 0;
            bool mutexCreateNew;
            Mutex mutex = null;
            bool mutexInitiallyOwned = false;


            if (newClockValue == 0) return bRC;
            if (this.VCO == 0) return bRC;
            if (this.m_smbMgr == null) return bRC;


            // IDT1214 clock base单位为0.1MHz，所以有如下的式子
            try
            {
                mutex = new Mutex(mutexInitiallyOwned, this.MutexName, out mutexCreateNew);
                if (!(mutexInitiallyOwned && mutexCreateNew)) mutex.WaitOne();


                // Scaled by VCO, then divided by 10 to undo the 0.1 MHz step. With VCO 10, 1000
                // (100.0 MHz) becomes 10000 and then a register value of 1000, which RetrieveClock
                // reads back as 100.
                newClockValue *= this.VCO;
                dwReqRegValue =  newClockValue / 10;
                bRC = this.m_smbMgr.WriteWord(this.SlaveAddress, this.ClockOffset, (ushort)dwReqRegValue);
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
