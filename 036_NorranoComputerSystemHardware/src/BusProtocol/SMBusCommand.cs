/*
 * Drives an SMBus host controller through raw port I/O at the base address held in IoPort, reading
 * and writing single bytes and 16-bit words. Each public call first rejects an unset port and
 * waits on CheckBusy. It then takes a named system mutex, so instances and processes sharing
 * MutexName do not interleave transactions. It sets registers at fixed offsets from the base,
 * writes the control register last to start the transfer, sleeps, and re-checks busy before
 * reading the data register. Writes check themselves by reading the same location back while still
 * holding the mutex.
 */
using Norrano.NativeFunctions;
using System;
using System.Threading;

namespace Norrano.ComputerSystemHardware.BusProtocol
{
    /// <summary>
    /// I/O command define for SMBus
    /// </summary>
    public class SMBusCommand
    {
        /// <summary>
        /// Register offsets are added to IoPort; the status register is the base itself, which is
        /// why CheckBusy uses IoPort unmodified.
        /// </summary>
        private const uint HostStatusOffset = 0;
        private const uint HostControlOffset = 2;
        private const uint HostCommandOffset = 3;
        private const uint HostAddressOffset = 4;
        private const uint HostData0Offset = 5;

        /// <summary>
        /// Leaves IoPort at 0, so every read returns 0 and every write returns false until IoPort
        /// is assigned.
        /// </summary>
        public SMBusCommand() : this(0)
        {
        }

        public SMBusCommand(uint ioPort)
        {
            this.IoPort = ioPort;
            // Every instance gets the same default name, so all of them share one lock unless
            // MutexName is changed.
            this.MutexName = "SMBusCommandMutex";
        }

        public uint IoPort
        {
            get;
            set;
        }

        public string MutexName
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the data register after a byte transfer. 0 comes back both for real zero data
        /// and for every failure: an unset port, a controller still busy before or after the
        /// transfer, or an address or deviceIndex above 255, where Convert.ToByte throws into the
        /// catch.
        /// </summary>
        public byte ReadByte(uint address, uint deviceIndex)
        {
            byte result = 0;
            byte byteAddress = 0;
            byte bytedeviceIndex = 0;
            bool isCreatedNew = false;
            Mutex mutexSemaphore = null;

            // add ioport not set check
            if (IoPort == 0)
            {
                return result;
            }

            // check IO Ready
            if (CheckBusy())
            {
                return result;
            }

            try
            {
                // With initiallyOwned true, the caller owns the mutex only if it was newly
                // created; otherwise WaitOne blocks until it is free. A thread that already owns
                // it, as WriteByte does when it calls ReadByte to verify, passes WaitOne at once
                // because Mutex is reentrant per thread, and each finally releases one level.
                mutexSemaphore = new Mutex(true, this.MutexName, out isCreatedNew);

                if (isCreatedNew == false)
                {
                    mutexSemaphore.WaitOne();
                }
                // update paramters
                byteAddress = System.Convert.ToByte(address);
                // Only reads increment the address byte; for example, 0xA0 is sent as 0xA1 here,
                // while WriteByte sends 0xA0 unchanged. An address of 255 wraps to 0, because byte
                // increment is unchecked by default.
                byteAddress++;
                bytedeviceIndex = System.Convert.ToByte(deviceIndex);

                // send read command to device 
                // update data
                NativeYccMethods.gb_outp(this.IoPort + HostAddressOffset, byteAddress);
                NativeYccMethods.gb_outp(this.IoPort + HostCommandOffset, bytedeviceIndex);

                // start command , update command 
                NativeYccMethods.gb_outp(this.IoPort + HostStatusOffset, 0xff);
                NativeYccMethods.gb_outp(this.IoPort + HostData0Offset, 0xff);
                // Control is written last because this write starts the transfer, so the address,
                // command, status and data registers must already hold their values; for reads,
                // data0 is preloaded with 0xff.
                NativeYccMethods.gb_outp(this.IoPort + HostControlOffset, 0x48);
                // command will be done when less than 5ms
                Thread.Sleep(10);

                // check busy 
                if (CheckBusy())
                {
                    // Returning here still runs the finally block, so the mutex is released even
                    // when the controller stays busy.
                    return result;
                }

                // get result     
                result = NativeYccMethods.gb_inp(this.IoPort + HostData0Offset);
            }
            catch
            {
                result = 0;
            }
            finally
            {

                if (mutexSemaphore != null)
                {
                    mutexSemaphore.ReleaseMutex(); // release semaphore
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true only when the byte read back from the same address and deviceIndex equals
        /// newValue; a busy timeout, an out-of-range argument or an exception gives false.
        /// </summary>
        public bool WriteByte(uint address, uint deviceIndex, byte newValue)
        {
            bool result = false;
            byte newValueRead = 0;
            byte byteAddress = 0;
            byte bytedeviceIndex = 0;
            bool isCreatedNew = false;
            Mutex mutexSemaphore = null;

            // add ioport not set check
            if (IoPort == 0)
            {
                return result;
            }

            // check IO Ready
            if (CheckBusy())
            {
                return result;
            }

            try
            {
                mutexSemaphore = new Mutex(true, this.MutexName, out isCreatedNew);

                if (isCreatedNew == false)
                {
                    mutexSemaphore.WaitOne();
                }
                // update paramters
                byteAddress = System.Convert.ToByte(address);
                bytedeviceIndex = System.Convert.ToByte(deviceIndex);
                newValueRead = newValue;

                // send write command to device             
                // update data            
                NativeYccMethods.gb_outp(this.IoPort + HostAddressOffset, byteAddress);
                NativeYccMethods.gb_outp(this.IoPort + HostCommandOffset, bytedeviceIndex);

                // start command , update command 
                NativeYccMethods.gb_outp(this.IoPort + HostStatusOffset, 0xff);
                NativeYccMethods.gb_outp(this.IoPort + HostData0Offset, newValueRead);
                NativeYccMethods.gb_outp(this.IoPort + HostControlOffset, 0x48);

                // command will be done when less than 5ms
                Thread.Sleep(10);

                // check busy 
                if (CheckBusy())
                {
                    return result;
                }

                // read value to verify write success or not , write verify 
                byte valueRead = ReadByte(byteAddress, bytedeviceIndex);
                result = (valueRead == newValueRead);
            }
            catch
            {
                result = false;
            }
            finally
            {

                if (mutexSemaphore != null)
                {
                    mutexSemaphore.ReleaseMutex(); // release semaphore
                }
            }

            return result;
        }

        /// <summary>
        /// Same sequence as ReadByte, with control value 0x4C and a word-wide read of data0 through
        /// gb_inpw. This method has no catch, so an address or deviceIndex above 255 lets
        /// Convert.ToByte's OverflowException reach the caller after the finally releases the
        /// mutex.
        /// </summary>
        public ushort ReadWord(uint address, uint deviceIndex)
        {
            ushort result = 0;
            byte byteAddress = 0;
            byte bytedeviceIndex = 0;
            bool isCreatedNew = false;
            Mutex mutexSemaphore = null;

            // add ioport not set check
            if (IoPort == 0)
            {
                return result;
            }

            // check IO Ready
            if (CheckBusy())
            {
                return result;
            }

            try
            {
                mutexSemaphore = new Mutex(true, this.MutexName, out isCreatedNew);

                if (isCreatedNew == false)
                {
                    mutexSemaphore.WaitOne();
                }
                // update paramters
                byteAddress = System.Convert.ToByte(address);
                byteAddress++;
                bytedeviceIndex = System.Convert.ToByte(deviceIndex);

                // send read command to device 
                // update data
                NativeYccMethods.gb_outp(this.IoPort + HostAddressOffset, byteAddress);
                NativeYccMethods.gb_outp(this.IoPort + HostCommandOffset, bytedeviceIndex);

                // start command , update command 
                NativeYccMethods.gb_outp(this.IoPort + HostStatusOffset, 0xff);
                NativeYccMethods.gb_outp(this.IoPort + HostData0Offset, 0xff);
                NativeYccMethods.gb_outp(this.IoPort + HostControlOffset, 0x4C);

                // command will be done when less than 5ms
                Thread.Sleep(10);

                // check busy 
                if (CheckBusy())
                {
                    return result;
                }

                // get result     
                result = NativeYccMethods.gb_inpw(this.IoPort + HostData0Offset);
            }
            finally
            {
                if (mutexSemaphore != null)
                {
                    mutexSemaphore.ReleaseMutex(); // release semaphore
                }
            }
            return result;
        }

        /// <summary>
        /// Mirrors WriteByte with control value 0x4C and a word-wide write to data0, then verifies
        /// through ReadWord by comparing all 16 bits.
        /// </summary>
        public bool WriteWord(uint address, uint deviceIndex, ushort newValue)
        {
            bool result = false;
            ushort newValueRead = 0;
            byte byteAddress = 0;
            byte bytedeviceIndex = 0;
            bool isCreatedNew = false;
            Mutex mutexSemaphore = null;

            // add ioport not set check
            if (IoPort == 0)
            {
                return result;
            }

            // check IO Ready
            if (CheckBusy())
            {
                return result;
            }

            try
            {
                mutexSemaphore = new Mutex(true, this.MutexName, out isCreatedNew);

                if (isCreatedNew == false)
                {
                    mutexSemaphore.WaitOne();
                }
                // update paramters
                byteAddress = System.Convert.ToByte(address);
                bytedeviceIndex = System.Convert.ToByte(deviceIndex);
                newValueRead = newValue;

                // send write command to device             
                // update data            
                NativeYccMethods.gb_outp(this.IoPort + HostAddressOffset, byteAddress);
                NativeYccMethods.gb_outp(this.IoPort + HostCommandOffset, bytedeviceIndex);
                // start command , update command 
                NativeYccMethods.gb_outp(this.IoPort + HostStatusOffset, 0xff);
                NativeYccMethods.gb_outpw(this.IoPort + HostData0Offset, newValueRead);
                NativeYccMethods.gb_outp(this.IoPort + HostControlOffset, 0x4C);

                // command will be done when less than 5ms
                Thread.Sleep(10);

                // check busy 
                if (CheckBusy())
                {
                    return result;
                }

                // read value to verify write success or not , write verify 
                ushort valueRead = ReadWord(byteAddress, bytedeviceIndex);
                result = (valueRead == newValueRead);
            }
            catch
            {
                result = false;
            }
            finally
            {

                if (mutexSemaphore != null)
                {
                    mutexSemaphore.ReleaseMutex(); // release semaphore
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true when the controller still reports busy after polling, or when port access
        /// throws; false means a transaction may start. It writes 0x01 to the status register, then
        /// keeps reading it while bit 0 stays set, writing 0x01 again before each new read.
        /// </summary>
        private bool CheckBusy()
        {
            bool result = false;
            int retry = 400;
            try
            {
                NativeYccMethods.gb_outp((uint)(this.IoPort), 0x01);
                while ((NativeYccMethods.gb_inp((uint)(this.IoPort)) & 0x01) != 0)
                {
                    NativeYccMethods.gb_outp((uint)(this.IoPort), 0x01);
                    // retry starts at 400 and is pre-decremented, so it reaches 0 on the 400th
                    // pass and at most 400 busy reads are allowed. There is no delay between
                    // polls, so the total wait depends on port access speed.
                    if (--retry == 0)
                    {
                        result = true;
                        break;
                    }
                }
            }
            catch
            {
                result = true;
            }

            return result;
        }
    }
}
