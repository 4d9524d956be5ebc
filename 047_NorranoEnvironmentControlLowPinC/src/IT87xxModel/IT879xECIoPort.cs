/*
 * Reads and writes single bytes of EC memory through a two-port interface, where the address port
 * takes command bytes and reports status and the data port carries payload bytes. Read and Write
 * split a 16-bit offset into high and low bytes and take a named system mutex. They then send a
 * command byte, the two offset bytes and, for writes, the value. Before and after every byte
 * written, the status read from the address port is polled until the input buffer is empty. A read
 * then waits for the output buffer to fill and takes the byte from the data port. Any failed or
 * timed-out step makes the public method return false.
 */
using System;
using System.Diagnostics;
using System.Threading;

using Norrano.Win32.YCC;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel
{
    /// <remarks>
    /// Reference:
    /// 1. The 882x Extended interface LPC I/O, page 16
    /// </remarks>
    public class IT879xECIoPort
    {
        /// <summary>
        /// Command bytes written to the address port to open a transaction; the high offset byte,
        /// the low offset byte and, for writes only, the value byte follow on the data port.
        /// </summary>
        private const byte VAL_COMMAND_READ = 0xB0;
        private const byte VAL_COMMAND_WRITE = 0xB1;

        /// <summary>
        /// Masks tested against the status byte read from the address port: WaitOBF waits for
        /// OUTPUT_BUFFER_FULL to be set, WaitIBE waits for INPUT_BUFFER_FULL to clear.
        /// </summary>
        private const uint VAL_BIT_MASK_OUTPUT_BUFFER_FULL = 0x01;
        private const uint VAL_BIT_MASK_INPUT_BUFFER_FULL = 0x02;
        private const uint VAL_BIT_MASK_INPUT_BUFFER_IS_COMMAND_BYTE = 0x08;

        /// <summary>
        /// Tested by WaitBurst, which succeeds once this bit reads clear.
        /// </summary>
        private const uint VAL_BIT_MASK_KBC_IS_IN_BURST_MODE = 0x10;

        /// <summary>
        /// Polling limit in milliseconds, compared with '&gt;' against
        /// Stopwatch.ElapsedMilliseconds, so a wait gives up just after 1000 ms.
        /// </summary>
        private const long VAL_COMMON_TIMEOUT = 1000;

        /// <summary>
        /// Passed to DelayWait between status polls.
        /// </summary>
        private const int VAL_IO_DELAY = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="IT879xECIoPort"/> class.
        /// </summary>
        public IT879xECIoPort() : this(0x3F4, 0x3F0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IT879xECIoPort"/> class.
        /// </summary>
        /// <param name="newAddressPort">The new address port.</param>
        /// <param name="newDataPort">The new data port.</param>
        public IT879xECIoPort(ushort newAddressPort, ushort newDataPort)
        {
            // Commands go to AddressPort, and status is also read from AddressPort; payload bytes
            // are written to and read from DataPort.
            BaseAddress = new SpecialAddressPort()
            {
                AddressPort = newAddressPort,
                DataPort = newDataPort
            };

            // The mutex name is system-wide, so every instance and process using the same name
            // serializes its transactions and their byte sequences cannot interleave.
            MutexName = "ECIOPortMutex";
        }

        /// <summary>
        /// Gets the base address.
        /// </summary>
        public SpecialAddressPort BaseAddress
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the name of the mutex.
        /// </summary>
        /// <value>
        /// The name of the mutex.
        /// </value>
        public string MutexName
        {
            get;
            // Derived classes may change the name; a null, empty or whitespace name makes Read and
            // Write skip locking entirely.
            protected set;
        }

        /// <summary>
        /// Reads the specified data offset.
        /// </summary>
        /// <param name="dataOffset">The data offset.</param>
        /// <param name="dataValue">The data value.</param>
        /// <returns>
        ///      <c>true</c> if success, otherwise, <c>false</c>.
        /// </returns>
        public bool Read(uint dataOffset, out byte dataValue)
        {
            bool returnStatus = false;

            byte newOffsetH = 0x00;
            byte newOffsetL = 0x00;

            bool bCreated = false;

            Mutex mc = null;

            bool initiallyOwned = false;

            // Stays 0x00 when the offset is rejected or a send step fails; becomes 0xFF if
            // ReadData times out.
            dataValue = 0x00;

            OffsetToByte(dataOffset, out newOffsetH, out newOffsetL);

            // A zero high byte rejects the offset without touching any port. For example, 0x00A5
            // gives high byte 0x00 and returns false, while 0x1234 gives 0x12 and 0x34. Bits above
            // 16 are dropped, so 0x11234 addresses the same byte as 0x1234.
            if (newOffsetH == 0x00)
            {
                return returnStatus;
            }

            try
            {
                if (!string.IsNullOrEmpty(this.MutexName) && !string.IsNullOrWhiteSpace(this.MutexName))
                {
                    mc = new Mutex(initiallyOwned, MutexName, out bCreated);
                    // initiallyOwned is false, so this condition is always true and WaitOne always
                    // blocks until the mutex is free.
                    if (!(initiallyOwned && bCreated))
                    {
                        mc.WaitOne();
                    }
                }

                // The order command, high byte, low byte, then read must hold. An early return
                // here still runs the finally block, which releases the mutex.
                if (SendCommand(IT879xECIoPort.VAL_COMMAND_READ) != IT879xECIoTransferStatus.Success)
                {
                    return returnStatus;
                }

                if (SendData(newOffsetH) != IT879xECIoTransferStatus.Success)
                {
                    return returnStatus;
                }

                if (SendData(newOffsetL) != IT879xECIoTransferStatus.Success)
                {
                    return returnStatus;
                }

                // Only a byte taken after the output buffer filled counts as success.
                if (ReadData(out dataValue) == IT879xECIoTransferStatus.Success)
                {
                    returnStatus = true;
                }
            }
            catch (Exception)
            {
                // Any exception thrown during the transfer or the mutex wait is reported as a
                // plain false.
                returnStatus = false;
            }
            finally
            {
                // The mutex is released and closed only if one was created, which means the name
                // was usable.
                if (mc != null)
                {
                    mc.ReleaseMutex();
                    mc.Close();
                    mc = null;
                }
            }

            return returnStatus;
        }

        /// <summary>
        /// Writes the specified data offset.
        /// </summary>
        /// <param name="dataOffset">The data offset.</param>
        /// <param name="dataValue">The data value.</param>
        /// <returns>
        ///      <c>true</c> if success, otherwise, <c>false</c>.
        /// </returns>
        public bool Write(uint dataOffset, byte dataValue)
        {
            bool returnStatus = false;

            byte newOffsetH = 0x00;
            byte newOffsetL = 0x00;

            bool bCreated = false;

            Mutex mc = null;

            bool initiallyOwned = false;

            OffsetToByte(dataOffset, out newOffsetH, out newOffsetL);

            if (newOffsetH == 0x00)
            {
                return returnStatus;
            }

            try
            {
                if (!string.IsNullOrEmpty(this.MutexName) && !string.IsNullOrWhiteSpace(this.MutexName))
                {
                    // Same locking sequence as Read; the wait is always performed.
                    mc = new Mutex(initiallyOwned, MutexName, out bCreated);
                    if (!(initiallyOwned && bCreated))
                    {
                        mc.WaitOne();
                    }
                }

                if (SendCommand(IT879xECIoPort.VAL_COMMAND_WRITE) != IT879xECIoTransferStatus.Success)
                {
                    return returnStatus;
                }

                if (SendData(newOffsetH) != IT879xECIoTransferStatus.Success)
                {
                    return returnStatus;
                }

                if (SendData(newOffsetL) != IT879xECIoTransferStatus.Success)
                {
                    return returnStatus;
                }

                // The value is the fourth byte of the transaction; success needs the input buffer
                // to drain after it.
                returnStatus = SendData(dataValue) == IT879xECIoTransferStatus.Success ? true : false;
            }
            catch (Exception)
            {
                returnStatus = false;
            }
            finally
            {
                if (mc != null)
                {
                    mc.ReleaseMutex();
                    mc.Close();
                    mc = null;
                }
            }

            return returnStatus;
        }

        #region Utility
        /// <summary>
        /// Convert offset to byte type
        /// </summary>
        /// <param name="dataOffset">offset</param>
        /// <param name="dataValue1">High data</param>
        /// <param name="dataValue2">Low data</param>
        private void OffsetToByte(uint dataOffset, out byte dataValue1, out byte dataValue2)
        {
            dataValue1 = 0x00;
            dataValue2 = 0x00;

            // A zero offset leaves both bytes at 0x00, so callers reject it through the high-byte
            // check.
            if (dataOffset == 0x00)
            {
                return;
            }

            // Only bits 15..8 and 7..0 are kept; for example, 0xABCD yields 0xAB and 0xCD.
            dataValue1 = (byte)((dataOffset & 0x0000FF00) >> 8);
            dataValue2 = (byte)(dataOffset & 0x000000FF);
        }

        /// <summary>
        /// Sends the specific command/index to target hardware.
        /// </summary>
        /// <param name="newCommand">The new command.</param>
        /// <returns>
        /// The operation result.
        /// </returns>
        private IT879xECIoTransferStatus SendCommand(byte newCommand)
        {
            IT879xECIoTransferStatus status = IT879xECIoTransferStatus.Success;

            // << Wait IBF/OBF is 0. >>
            status = this.WaitIBE();

            if (status != IT879xECIoTransferStatus.Success)
            {
                return status;
            }

            // The input buffer must be empty before this write, and the second wait keeps the next
            // byte from being written before the EC has taken this one.
            this.WritePort(this.BaseAddress.AddressPort, newCommand);

            status = this.WaitIBE();
            return status;
        }

        /// <summary>
        /// Sends the specific data to target hardware.
        /// </summary>
        /// <param name="newData">The new data.</param>
        /// <returns>
        /// The operation result.
        /// </returns>
        private IT879xECIoTransferStatus SendData(byte newData)
        {
            IT879xECIoTransferStatus status = IT879xECIoTransferStatus.Success;

            // << Wait IBF/OBF is 0. >>
            status = WaitIBE();
            if (status != IT879xECIoTransferStatus.Success)
            {
                return status;
            }

            // Same handshake as SendCommand, but the byte goes to the data port.
            this.WritePort(this.BaseAddress.DataPort, newData);

            status = this.WaitIBE();
            return status;
        }

        /// <summary>
        /// Reads the data.
        /// </summary>
        /// <param name="pDataValue">The p data value.</param>
        /// <returns>
        /// The operation result.
        /// </returns>
        private IT879xECIoTransferStatus ReadData(out byte pDataValue)
        {
            IT879xECIoTransferStatus status = IT879xECIoTransferStatus.Success;

            // 0xFF is the value handed back when the output buffer never fills.
            pDataValue = 0xFF;

            // << Wait IBF/OBF is 1. >>
            status = WaitOBF();
            if (status != IT879xECIoTransferStatus.Success)
            {
                return status;
            }

            // Read only after WaitOBF has seen the output buffer full.
            pDataValue = ReadPort(this.BaseAddress.DataPort);

            return status;
        }

        /// <summary>
        /// Polls the address-port status until the burst-mode bit clears or the timeout passes,
        /// returning BusBusyTimeout in that case.
        /// </summary>
        private IT879xECIoTransferStatus WaitBurst()
        {
            IT879xECIoTransferStatus outputStatus = IT879xECIoTransferStatus.Success;

            Stopwatch sw = Stopwatch.StartNew();

            while (true)
            {
                // The status is checked before the timeout, so a bit that clears on the last poll
                // still counts as success.
                if ((ReadPort(this.BaseAddress.AddressPort) & IT879xECIoPort.VAL_BIT_MASK_KBC_IS_IN_BURST_MODE) == 0)
                {
                    outputStatus = IT879xECIoTransferStatus.Success;
                    break;
                }

                if (sw.ElapsedMilliseconds > IT879xECIoPort.VAL_COMMON_TIMEOUT)
                {
                    outputStatus = IT879xECIoTransferStatus.BusBusyTimeout;
                    break;
                }

                DelayWait(IoDelay: VAL_IO_DELAY);
            }

            if (sw != null)
            {
                sw.Stop();
            }

            return outputStatus;
        }

        /// <summary>
        /// Polls the address-port status until INPUT_BUFFER_FULL is clear, meaning the EC has
        /// consumed the last byte, or until the timeout passes.
        /// </summary>
        private IT879xECIoTransferStatus WaitIBE()
        {
            IT879xECIoTransferStatus outputStatus = IT879xECIoTransferStatus.Success;

            Stopwatch sw = Stopwatch.StartNew();

            while (true)
            {
                if ((ReadPort(this.BaseAddress.AddressPort) & IT879xECIoPort.VAL_BIT_MASK_INPUT_BUFFER_FULL) == 0)
                {
                    outputStatus = IT879xECIoTransferStatus.Success;
                    break;
                }

                if (sw.ElapsedMilliseconds > IT879xECIoPort.VAL_COMMON_TIMEOUT)
                {
                    outputStatus = IT879xECIoTransferStatus.BusBusyTimeout;
                    break;
                }

                DelayWait(IoDelay: VAL_IO_DELAY);
            }

            if (sw != null)
            {
                sw.Stop();
            }

            return outputStatus;
        }

        /// <summary>
        /// Unlike the other waits, this one succeeds when its bit is set, meaning the EC has placed
        /// a byte in the output buffer.
        /// </summary>
        private IT879xECIoTransferStatus WaitOBF()
        {
            IT879xECIoTransferStatus outputStatus = IT879xECIoTransferStatus.Success;

            Stopwatch sw = Stopwatch.StartNew();

            while (true)
            {
                if ((ReadPort(this.BaseAddress.AddressPort) & IT879xECIoPort.VAL_BIT_MASK_OUTPUT_BUFFER_FULL) > 0x00)
                {
                    outputStatus = IT879xECIoTransferStatus.Success;
                    break;
                }

                if (sw.ElapsedMilliseconds > IT879xECIoPort.VAL_COMMON_TIMEOUT)
                {
                    outputStatus = IT879xECIoTransferStatus.BusBusyTimeout;
                    break;
                }

                DelayWait(IoDelay: VAL_IO_DELAY);
            }

            if (sw != null)
            {
                sw.Stop();
            }

            return outputStatus;
        }

        /// <summary>
        /// Delays the wait.
        /// </summary>
        /// <param name="IoDelay">The io delay.</param>
        protected void DelayWait(int IoDelay)
        {
        }

        /// <summary>
        /// Reads the port.
        /// </summary>
        /// <param name="targetPort">The target port.</param>
        /// <returns>
        /// The data.
        /// </returns>
        private byte ReadPort(ushort targetPort)
        {
            // Each status poll and data read is a single-byte port read through the native
            // wrapper.
            return NativeYccMethodWrapper.gb_inp(targetPort);
        }

        /// <summary>
        /// Writes the port.
        /// </summary>
        /// <param name="targetPort">The target port.</param>
        /// <param name="newValue">The new value.</param>
        private void WritePort(ushort targetPort, byte newValue)
        {
            // Single-byte port write through the native wrapper, used for both the command and
            // data ports.
            NativeYccMethodWrapper.gb_outp(targetPort, newValue);
        }
        #endregion Utility
    }
}
