/*
 * Performs SMBus block reads and writes through an AMD controller's I/O registers, located 0x20
 * above the port passed to the constructor. Both transfers follow the same sequence. They take the
 * named mutex through WaitBusMutex, check that the bus is neither in use nor busy, and wait the
 * slave idle time. Then they reset the data read pointer, program the slave address and command
 * index, clear status, enable the 32-byte buffer, start with 0x54 and wait for completion.
 * Outcomes are reported through the bool return together with CommandStatus. The finally blocks
 * clear status, turn buffer mode off and release the mutex, in that order.
 */
using System.Collections.Generic;
using System.Threading;

using Norrano;
using Norrano.Win32.YCC;

namespace Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus.Amd
{

    public class ASFController : SMBusCommand
    {

        /// <summary>
        /// Offset from IoPort of the register that Reset4SetDataReadPoint targets before each
        /// transfer.
        /// </summary>
        private const uint ASF_CONTROLLER_OFFSET_SETDATAREADPOINTER = 0x12;

        public ASFController()
            : this(0)
        {
        }

        public ASFController(uint ioPort)
        {
            // Every register offset used below is relative to this shifted base. For example, a
            // port of 0x100 gives IoPort 0x120.
            this.IoPort = ioPort + 0x20;

            // The Global\ prefix puts the mutex in the machine-wide namespace, so any process
            // using this name serializes with these transfers.
            this.MutexName = "Global\\Access_SMBUS.HTP.Method";

            this.CommandStatus = SMBusStatus.Ready;

            this.CheckFlags = new SMBusStatusCheckState();
            this.CheckFlags.CPUVendor = Norrano.Processor.ProcessorVendors.Amd;
        }

        /// <summary>
        /// Fills pCurrentValues with the bytes returned for command deviceIndex at the given slave
        /// address. The list is cleared first, so it is empty or partly filled after a failure.
        /// </summary>
        public override bool ReadBlock(uint address, uint deviceIndex, ref List<byte> pCurrentValues)
        {
            bool ret = false;

            byte slaveAddress = 0;
            byte deviceIndex8Bit = 0;
            uint readByteAddress = 0;
            byte readByteCount = 0;
            byte readByteValue = 0;
            bool isAuxcEnable = false;
            SMBusStatus statusResult = SMBusStatus.Ready;
            Mutex accessingMutex = null;

            if (pCurrentValues == null)
            {
                this.CommandStatus = SMBusStatus.NullArgumentError;
                return ret;
            }

            if (pCurrentValues.Count > 0)
            {
                pCurrentValues.Clear();
            }

            this.CommandStatus = SMBusStatus.Ready;

            if (this.IoPort == 0)
            {
                this.CommandStatus = SMBusStatus.BaseAddressError;
                return ret;
            }

            try
            {
                if (!this.WaitBusMutex(out accessingMutex))
                {
                    return ret;
                }

                // An InUse result stays in statusResult, which makes the finally block skip the
                // deep clear.
                statusResult = CheckStatus4InUse(5);
                if (statusResult != SMBusStatus.Ready)
                {
                    this.CommandStatus = statusResult;
                    return ret;
                }

                statusResult = CheckStatus4HostBusy();
                if (statusResult != SMBusStatus.Ready)
                {
                    this.CommandStatus = statusResult;
                    return ret;
                }

                this.Delay4SlaveDeviceIdleTime(address);

                this.Reset4SetDataReadPoint(this.IoPort, ASF_CONTROLLER_OFFSET_SETDATAREADPOINTER);

                // Bit 0 set marks a read, so slave address 0x50 goes out as 0x51. An address above
                // 0xFF makes Convert.ToByte throw, and the catch turns that into false.
                slaveAddress = System.Convert.ToByte(address | 0x01);
                deviceIndex8Bit = System.Convert.ToByte(deviceIndex);

                NativeYccMethodWrapper.gb_outp(this.IoPort + 0x04, slaveAddress);
                NativeYccMethodWrapper.gb_outp(this.IoPort + 0x03, deviceIndex8Bit);

                this.ClearHostStatusRegister(bIgnoreInUseStatusBit: true);

                // The count register at +0x05 is zeroed here. After completion it is read back to
                // learn how many bytes arrived.
                NativeYccMethodWrapper.gb_outp(this.IoPort + 0x05, 0);
                // If enabling the buffer fails, the finally block still deep-clears status and
                // releases the mutex, but it skips turning buffer mode off.
                ret = this.AuxcEnable32ByteBuffer(true);
                if (!ret)
                {
                    return ret;
                }
                isAuxcEnable = true;

                // Writing 0x54 to +0x02 starts the transfer. WriteBlock uses the same value, and
                // the direction comes from bit 0 of the slave address.
                NativeYccMethodWrapper.gb_outp(this.IoPort + 0x02, 0x54);

                // The same limit of 200 is passed to the deep clear in the finally block.
                statusResult = CheckStatus4SMBusInterruptCompletion(200, false);
                if (statusResult != SMBusStatus.Ready)
                {
                    this.CommandStatus = statusResult;
                    ret = false;
                    return ret;
                }

                // All bytes come from repeated reads of the one data port at +0x07, starting from
                // the pointer reset earlier.
                readByteAddress = this.IoPort + 0x07;
                readByteCount = NativeYccMethodWrapper.gb_inp(this.IoPort + 0x05);
                // readByteCount is a byte, so at most 255 reads occur. A count of 0 returns true
                // with an empty list.
                for (int i = 0; i < readByteCount; i++)
                {
                    readByteValue = NativeYccMethodWrapper.gb_inp(readByteAddress);
                    pCurrentValues.Add(readByteValue);
                }

                this.CommandStatus = statusResult;
                ret = true;
            }
            catch
            {
                ret = false;
            }
            finally
            {
                // When the bus was reported in use or the mutex was not obtained, the status
                // register belongs to the other owner, so it is left untouched; every other exit,
                // including exceptions, deep-clears it.
                if (accessingMutex != null && statusResult != SMBusStatus.InUse)
                {
                    this.DeepClearHostStatusRegister(200);
                }

                if (isAuxcEnable)
                {
                    this.AuxcEnable32ByteBuffer(false);
                }

                if (accessingMutex != null)
                {
                    accessingMutex.ReleaseMutex();
                    accessingMutex.Close();
                    accessingMutex = null;
                }
            }

            return ret;
        }

        /// <summary>
        /// Writes 1 to 32 bytes as a block to command deviceIndex at the given slave address. A
        /// null or out-of-range list fails before the bus is touched, with CommandStatus set to the
        /// matching error.
        /// </summary>
        public override bool WriteBlock(uint address, uint deviceIndex, List<byte> newValues)
        {
            bool ret = false;

            byte slaveAddress = 0;
            byte deviceIndex8Bit = 0;
            byte writeByteCount = 0;
            bool isAuxcEnable = false;
            SMBusStatus statusResult = SMBusStatus.HostBusy;
            Mutex accessingMutex = null;

            this.CommandStatus = SMBusStatus.Ready;

            if (this.IoPort == 0)
            {
                this.CommandStatus = SMBusStatus.BaseAddressError;
                return ret;
            }

            if (newValues == null)
            {
                this.CommandStatus = SMBusStatus.NullArgumentError;
                return ret;
            }

            if (newValues.Count == 0 || newValues.Count > 32)
            {
                this.CommandStatus = SMBusStatus.InvalidArgumentError;
                return ret;
            }

            // After the range check the count is already 1 to 32, so the 32 cap never changes it.
            writeByteCount = (byte)(newValues.Count <= 32 ? newValues.Count : 32);

            try
            {
                if (!this.WaitBusMutex(out accessingMutex))
                {
                    return ret;
                }

                statusResult = CheckStatus4InUse(5);
                if (statusResult != SMBusStatus.Ready)
                {
                    this.CommandStatus = statusResult;
                    return ret;
                }

                statusResult = CheckStatus4HostBusy();
                if (statusResult != SMBusStatus.Ready)
                {
                    this.CommandStatus = statusResult;
                    return ret;
                }

                this.Delay4SlaveDeviceIdleTime(address);

                this.Reset4SetDataReadPoint(this.IoPort, ASF_CONTROLLER_OFFSET_SETDATAREADPOINTER);

                // Bit 0 cleared marks a write, so 0x51 and 0x50 both go out as 0x50.
                slaveAddress = System.Convert.ToByte(address & 0xFE);
                deviceIndex8Bit = System.Convert.ToByte(deviceIndex);

                NativeYccMethodWrapper.gb_outp(this.IoPort + 0x04, slaveAddress);
                NativeYccMethodWrapper.gb_outp(this.IoPort + 0x03, deviceIndex8Bit);

                this.ClearHostStatusRegister(bIgnoreInUseStatusBit: true);

                ret = this.AuxcEnable32ByteBuffer(true);
                if (!ret)
                {
                    return ret;
                }
                isAuxcEnable = true;

                // The byte count goes to +0x05, and +0x06 is zeroed before the data bytes are
                // queued.
                NativeYccMethodWrapper.gb_outp(this.IoPort + 0x05, writeByteCount);
                NativeYccMethodWrapper.gb_outp(this.IoPort + 0x06, 0);

                // Each byte goes to the same data port at +0x07, in list order.
                for (byte i = 0; i < writeByteCount; i++)
                {
                    NativeYccMethodWrapper.gb_outp(this.IoPort + 0x07, newValues[i]);
                }

                NativeYccMethodWrapper.gb_outp(this.IoPort + 0x02, 0x54);

                statusResult = CheckStatus4SMBusInterruptCompletion(200, false);
                if (statusResult != SMBusStatus.Ready)
                {
                    this.CommandStatus = statusResult;
                    ret = false;
                    return ret;
                }

                ret = true;
            }
            catch
            {
                ret = false;
            }
            finally
            {
                // Uses the same cleanup order as ReadBlock: status, then buffer mode, then the
                // mutex.
                if (accessingMutex != null && statusResult != SMBusStatus.InUse)
                {
                    this.DeepClearHostStatusRegister(200);
                }

                if (isAuxcEnable)
                {
                    this.AuxcEnable32ByteBuffer(false);
                }

                if (accessingMutex != null)
                {
                    accessingMutex.ReleaseMutex();
                    accessingMutex.Close();
                    accessingMutex = null;
                }
            }

            return ret;
        }

        /// <summary>
        /// Computes the port baseAddress + registerOffset and passes it to access_io_port,
        /// returning that call's result. With IoPort 0x120 and offset 0x12, the port is 0x132.
        /// </summary>
        protected bool Reset4SetDataReadPoint(uint baseAddress, uint registerOffset)
        {
            bool ret = false;

            ushort sourceValue;
            uint setDataReadPointerAddress = 0;

            // A sum above 0xFFFF makes Convert.ToUInt16 throw rather than truncate. ReadBlock and
            // WriteBlock catch that and return false.
            sourceValue = System.Convert.ToUInt16(baseAddress + registerOffset);
            if (System.Convert.ToUInt32(sourceValue) != sourceValue)
            {
                return ret;
            }

            ret = NativeYccMethodWrapper.access_io_port(sourceValue,
                                        0,
                                        ref setDataReadPointerAddress,
                                        1,
                                        1);

            return ret;
        }
    }
}
