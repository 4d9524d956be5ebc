/*
 * Drives an IDT clock buffer over SMBus. Each constructor finds an SMBus controller, either by a
 * PCI class-code search or from a given address, gets an SMBus manager from the base class into
 * m_smbMgr, and stores the result of IsExist in IsSupported. Every hardware access opens the
 * system mutex named by MutexName, waits on it, does its SMBus transfers and releases it in
 * finally, so objects using the same name never interleave transfers. SetClock scales a frequency
 * by 100 and UpdateClock divides by 10 before writing the word at ClockOffset; RetrieveClock and
 * GetClock reverse those steps. Initialize writes two control bytes once and records success in
 * IsInitialize.
 */
using System;
using System.Threading;

using Norrano.ComputerSystemHardware.PCI;

namespace Norrano.VeldeNo.ClockGenerators.IDT
{
    /// <summary>
    /// IDT41842 Clock Buffer.
    /// </summary>
    internal class IDT41842ClockBuffer : ProgrammableClockViaSMBus, IIDTClockBuffer
    {
        /// <summary>
        /// Constructor with default vlaues.
        /// </summary>
        public IDT41842ClockBuffer()
        {
            UInt32 tempDeviceID = 0;
            UInt32 tempSMBusIoPort = 0;

            // Cleared first so the object reads as unsupported and uninitialized until the probe
            // at the end of the constructor succeeds.
            this.IsSupported = false;
            this.IsInitialize = false;
            this.DeviceID = 0;
            this.SMBusIoPort = 0;

            // DefaultClockValue is what RetrieveClock hands back when the read fails or returns
            // zero; 10000 makes GetClock report 100.0 in that case.
            this.SlaveAddress = 0xD2;
            this.ClockOffset = 0xAD;
            this.MutexName    = "IDT41842ClockBuffer";
            this.DefaultClockValue = 10000;

            this.Vendor = ClockGeneratorVendors.IDT;
            this.Model = IDTClockGeneratorModels.IDT6V41821;

            // 5-Serial Bus Controller [0x0c05]
            UInt32 pciDeviceBusNumber = 0;
            UInt32 pciDeviceDeviceNumber = 0;
            UInt32 pciDeviceFunctionNumber = 0;
            // The bus, device and function found here name the controller that
            // InitObject4SMBusCommand builds m_smbMgr for.
            PciFindClassCodeRegister.Find(0x000C0500, 
                                          out pciDeviceBusNumber, 
                                          out pciDeviceDeviceNumber, 
                                          out pciDeviceFunctionNumber);

            // m_smbMgr receives the SMBus manager; every other method returns false or zero while
            // it is null.
            this.InitObject4SMBusCommand(pciDeviceBusNumber,
                                         pciDeviceDeviceNumber,
                                         pciDeviceFunctionNumber,
                                         out tempDeviceID,
                                         out tempSMBusIoPort,
                                         out this.m_smbMgr);
            this.DeviceID = tempDeviceID;
            this.SMBusIoPort = tempSMBusIoPort;

            // IsExist performs no bus transfer in this class, so this only records that m_smbMgr
            // exists and the mutex could be taken.
            this.IsSupported = this.IsExist();
        }

        /// <summary>
        /// Constructor with device indentify values.
        /// </summary>
        /// <param name="devicePCIAddress"></param>
        /// <param name="deviceSMBusSlaveAddress"></param>
        /// <param name="defaultClockValue"></param>
        public IDT41842ClockBuffer(PCIAddress devicePCIAddress,
                                UInt32 deviceSMBusSlaveAddress,
                                UInt32 defaultClockValue)
        {
            UInt32 tempDeviceID = 0;
            UInt32 tempSMBusIoPort = 0;

            this.IsSupported = false;
            this.IsInitialize = false;
            this.DeviceID = 0;
            this.SMBusIoPort = 0;

            // Slave address and default value come from the caller; the mutex name here differs
            // from the parameterless constructor's, and the lock is shared only among objects
            // using the same name.
            this.SlaveAddress = deviceSMBusSlaveAddress;
            this.ClockOffset  = 0xAD;
            this.MutexName    = "IDT41821ClockBuffer";
            this.DefaultClockValue = defaultClockValue;

            this.Vendor = ClockGeneratorVendors.IDT;
            this.Model = IDTClockGeneratorModels.IDT6V41821;

            // The given PCI address replaces the class-code search of the parameterless
            // constructor.
            this.InitObject4SMBusCommand(devicePCIAddress.BusNumber,
                                         devicePCIAddress.DeviceNumber,
                                         devicePCIAddress.FunctionNumber,
                                         out tempDeviceID,
                                         out tempSMBusIoPort,
                                         out this.m_smbMgr);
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
            byte readFlag = 0;
            byte writeFlag = 0;

            bool isOpenNew = false;
            Mutex mtx = null;
            bool isInitialOwner = false;

            // IsSupported, the probe and m_smbMgr are all checked before the mutex is taken; any
            // failing gate returns false.
            if (!this.IsSupported)
            {
                return (isSuccess);
            }

            if (!this.IsExist())
            {
                return (isSuccess);
            }

            if (this.m_smbMgr == null)
            {
                return (isSuccess);
            }

            try
            {
                // With isInitialOwner false the condition below is always true, so WaitOne blocks
                // until the named mutex is free; finally releases and closes it on every exit
                // path, including the early returns inside try.
                mtx = new Mutex(isInitialOwner, this.MutexName, out isOpenNew);
                if (!((isInitialOwner) && (isOpenNew)))
                {
                    mtx.WaitOne();
                }

                // Tested while holding the mutex, so once a call has succeeded, later calls return
                // true without touching the bus.
                if (this.IsInitialize)
                {
                    isSuccess = true;
                    return (isSuccess);
                }

                // writeFlag holds the register offset and readFlag the data byte. The reads of
                // 0x81 and 0x80 must succeed, but their results are replaced by the fixed bytes
                // 0xC1 and 0x30 before each write.
                writeFlag = 0x81;
                isSuccess = this.m_smbMgr.ReadByte(this.SlaveAddress, writeFlag, out readFlag);
                if (!(isSuccess))
                {
                    return (isSuccess);
                }

                readFlag = 0xC1;
                isSuccess = this.m_smbMgr.WriteByte(this.SlaveAddress, writeFlag, readFlag);
                if (!(isSuccess))
                {
                    return (isSuccess);
                }

                writeFlag = 0x80;
                isSuccess = this.m_smbMgr.ReadByte(this.SlaveAddress, writeFlag, out readFlag);
                if (!(isSuccess))
                {
                    return (isSuccess);
                }

                readFlag = 0x30;
                isSuccess = this.m_smbMgr.WriteByte(this.SlaveAddress, writeFlag, readFlag);
                if (!(isSuccess))
                {
                    return (isSuccess);
                }

                // Reached only when all four transfers succeed; every earlier return leaves
                // IsInitialize false.
                this.IsInitialize = true;
            }
            catch
            {
                // An exception from the mutex or the bus leaves the device marked uninitialized.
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
        /// Checks if the clock device is accessible.
        /// </summary>
        public override bool IsExist()
        {
            bool isSuccess = false;

            bool isOpenNew = false;
            Mutex mtx = null;
            bool isInitialOwner = false;

            if (this.m_smbMgr == null)
            {
                return (isSuccess);
            }

            try
            {
                // Returns true whenever m_smbMgr exists and the mutex is acquired; no register is
                // read.
                mtx = new Mutex(isInitialOwner, this.MutexName, out isOpenNew);
                if (!((isInitialOwner) && (isOpenNew)))
                {
                    mtx.WaitOne();
                }

                isSuccess = true;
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
        /// Set PCI Clock 
        /// </summary>
        /// <param name="newClockFrequency"></param>
        public override bool SetClock(float newClockFrequency)
        {
            bool isSuccess = false;
            UInt32 newClockValue = 0;

            // Zero is rejected here; a negative frequency makes Convert.ToUInt32 below throw
            // OverflowException, which the catch turns into false.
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

            // Example: 100.0 becomes 10000, and UpdateClock writes 1000 to register 0xAD.
            try
            {
                // convert to VeldeNo code
                newClockValue = Convert.ToUInt32(newClockFrequency * 100);

                // The bool returned by UpdateClock is passed on, so this method reports true
                // only when the clock word was written.
                isSuccess = this.UpdateClock(newClockValue);
            }
            catch
            {
                isSuccess = false;
            }

            return (isSuccess);
        }// end SetClock()

        /// <summary>
        /// Get PCI Clock Vaule.
        /// </summary>
        /// <param name="pClockFrequency"></param>
        public override void GetClock(out float pClockFrequency)
        {
            // The 1000 is always overwritten, because RetrieveClock assigns its out value before
            // any check.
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
                // The bool is ignored: after a failed read RetrieveClock leaves DefaultClockValue
                // in place, so GetClock reports DefaultClockValue / 100 rather than 0.
                this.RetrieveClock(out retrieveClock);
                if (retrieveClock == 0)
                {
                    return;
                }

                // Convert to VeldeNo code
                pClockFrequency = ((float)retrieveClock / 100);

                return;
            }
            catch
            {
                pClockFrequency = 0;
            }
        }// end GetClock()

        /// <summary>
        /// Retrieve PCI clock value.
        /// </summary>
        /// <param name="pClockValue"></param>
        protected bool RetrieveClock(out UInt32 pClockValue)
        {
            bool isSuccess = false;
            UInt16 result = 0;

            UInt32 retrievePllControlRegister = 0;

            bool isOpenNew = false;
            Mutex mtx = null;
            bool isInitialOwner = false;

            // Assigned before the null check so every return path, including the early ones,
            // yields the default.
            pClockValue = this.DefaultClockValue;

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

                isSuccess = this.m_smbMgr.ReadWord(this.SlaveAddress,
                                                   this.ClockOffset,
                                                   out result);
                // A failed read or a zero word returns false with the default still in
                // pClockValue.
                if (!(isSuccess))
                {
                    return (isSuccess);
                }
                else if (result == 0)
                {
                    return (isSuccess);
                }

                // Only the low 11 bits are used (0 to 2047), so the readable value runs from 0 to
                // 20470, that is 0 to 204.7 after GetClock. Example: word 1000 gives 10000,
                // reported as 100.0.
                retrievePllControlRegister = Convert.ToUInt32(result & 0x7ff);

                pClockValue = (retrievePllControlRegister * 10);

                isSuccess = true;
            }
            catch
            {
                pClockValue = this.DefaultClockValue;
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
        /// Uppdate new pci clock.
        /// </summary>
        /// <param name="newClockValue"></param>
        protected bool UpdateClock(UInt32 newClockValue)
        {
            bool isSuccess = false;

            UInt32 calcValue = 0;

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

                // Integer division drops the last digit, so 10005 becomes 1000; Convert.ToUInt16
                // throws OverflowException for results above 65535, which the catch turns into
                // false.
                calcValue = newClockValue / 10;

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

    }// end class IDT41842ClockBuffer
}
