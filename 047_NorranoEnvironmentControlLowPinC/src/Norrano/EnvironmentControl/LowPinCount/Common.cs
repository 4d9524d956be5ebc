/*
 * Holds small value types for Super I/O port addresses and a physical memory window, plus a
 * SuperIO base class that reaches chip registers through an index/data port pair. Every register
 * access writes the register index to the index port and then reads or writes the data port,
 * holding a named system mutex across the pair so that processes sharing the name do not
 * interleave. IT87Enter writes an entry sequence to the index port, Select writes a logical device
 * number, and IT87Exit writes the configuration control register; each of these sleeps briefly
 * afterwards. Exceptions inside these helpers are swallowed rather than thrown.
 */
using Norrano.Win32.YCC;
using System;
using System.Threading;

namespace Norrano.EnvironmentControl.LowPinCount
{
    /// <summary>
    /// Derives the index and data register ports from one base I/O address; the register ports can
    /// only be set through BaseAddress, so they stay consistent with it.
    /// </summary>
    public class EnvironmentControlerPort : ICloneable, IEquatable<EnvironmentControlerPort>
    {
        #region Constants

        public const byte ADDRESS_REGISTER_OFFSET = 0x05;
        public const byte DATA_REGISTER_OFFSET = 0x06;

        #endregion

        #region fileds

        private UInt16 m_baseAddress;

        #endregion

        #region Constructor

        /// <summary>
        /// Starts at base 0, and because the field is already 0 the setter returns early, so both
        /// register ports keep their default 0, which matches the zero-base rule below.
        /// </summary>
        public EnvironmentControlerPort()
            : this(0)
        {
        }

        public EnvironmentControlerPort(UInt16 baseAddress)
        {
            BaseAddress = baseAddress;
        }

        #endregion

        #region Porperty

        public UInt16 BaseAddress
        {
            get
            {
                return m_baseAddress;
            }
            set
            {
                if (m_baseAddress == value)
                {
                    return;
                }

                m_baseAddress = value;

                // Base 0 means no port, so both registers are 0 rather than 0x0005 and 0x0006.
                // Otherwise base 0x0290 gives address register 0x0295 and data register 0x0296;
                // the sum is cut to 16 bits, so base 0xFFFF gives 0x0004 and 0x0005.
                if (m_baseAddress > 0)
                {
                    AddressRegister = (UInt16)(m_baseAddress + ADDRESS_REGISTER_OFFSET);
                    DataRegister = (UInt16)(m_baseAddress + DATA_REGISTER_OFFSET);
                }
                else
                {
                    AddressRegister = 0x00;
                    DataRegister = 0x00;
                }
            }
        }

        public UInt16 AddressRegister { get; protected set; }

        public UInt16 DataRegister { get; protected set; }

        #endregion

        #region implement interface ICloneable

        public Object Clone()
        {
            // Goes through the BaseAddress setter, so the copy recomputes its own register ports
            // instead of copying them.
            EnvironmentControlerPort cloneObj = new EnvironmentControlerPort { BaseAddress = this.BaseAddress };

            return cloneObj;
        }

        #endregion

        #region implement interface IEquatable<EnvironmentControlerPort>

        /// <summary>
        /// Compares only BaseAddress, which is enough because both register ports are derived from
        /// it.
        /// </summary>
        public bool Equals(EnvironmentControlerPort other)
        {
            Boolean isEqual = false;

            if (this.BaseAddress != other.BaseAddress)
            {
                return isEqual;
            }

            isEqual = true;

            return isEqual;
        }

        #endregion
    }

    /// <summary>
    /// Holds an explicit index/data port pair with nothing derived; Clone and Equals cover both
    /// ports.
    /// </summary>
    public class SpecialAddressPort : ICloneable, IEquatable<SpecialAddressPort>
    {
        #region Porperty

        public UInt16 AddressPort { get; set; }

        public UInt16 DataPort { get; set; }

        #endregion

        #region implement interface ICloneable

        public Object Clone()
        {
            SpecialAddressPort cloneObj = new SpecialAddressPort { AddressPort = this.AddressPort, DataPort = this.DataPort };

            return cloneObj;
        }

        #endregion

        #region implement interface IEquatable<SpecialAddressPort>

        public bool Equals(SpecialAddressPort other)
        {
            Boolean isEqual = false;

            if (this.AddressPort != other.AddressPort)
            {
                return isEqual;
            }

            if (this.DataPort != other.DataPort)
            {
                return isEqual;
            }

            isEqual = true;

            return isEqual;
        }

        #endregion
    }

    /// <summary>
    /// Describes a physical memory window by start address and size; zero for both is the empty
    /// state set by the constructor and by Reset.
    /// </summary>
    public class SuperIOPhysicalMemoryMapConfig : IEquatable<SuperIOPhysicalMemoryMapConfig>
    {
        #region Constructor

        public SuperIOPhysicalMemoryMapConfig()
        {
            this.Address = 0x0000000000000000;
            this.Size = 0x00000000;
        }
        #endregion

        #region Property

        public UInt64 Address { get; set; }

        public UInt32 Size { get; set; }

        #endregion

        #region Method

        public Object Clone()
        {
            SuperIOPhysicalMemoryMapConfig cloneObj = new SuperIOPhysicalMemoryMapConfig { Address = this.Address, Size = this.Size };

            return cloneObj;
        }

        public void Reset()
        {
            this.Address = 0x0000000000000000;
            this.Size = 0x00000000;
        }

        #endregion

        #region implement interface IEquatable<SuperIOPhysicalMemoryMapConfig>

        public Boolean Equals(SuperIOPhysicalMemoryMapConfig other)
        {
            Boolean isEqual = false;

            if (this.Address != other.Address)
            {
                return isEqual;
            }
            if (this.Size != other.Size)
            {
                return isEqual;
            }

            isEqual = true;

            return isEqual;
        }

        #endregion
    }

    public class SuperIO
    {
        #region Constant & Definition

        protected const Byte CONFIGURATION_CONTROL_REGISTER = 0x02;
        protected const Byte DEVCIE_SELECT_REGISTER = 0x07;

        /// <summary>
        /// Milliseconds slept after entering, selecting and exiting, and between TestCode reads.
        /// </summary>
        private const Int32 VAL_WAIT_FOR_ACTIVATE = 2;

        #endregion 

        #region Constructor

        public SuperIO()
        {
            // Named mutexes are visible across processes, so every instance and process using this
            // default name shares one lock around port access; subclasses can change it through
            // the protected setter.
            this.MutexName = "SuperIOMutex";
        }

        #endregion

        #region Property

        public String MutexName { get; protected set; }

        #endregion 

        /// <summary>
        /// Returns true once the 16-bit value at registerIndex reads as 0xFFFF or 0x0000, checking
        /// once at once and then up to five more times 2 ms apart. Six reads of 0x8712 give false;
        /// 0x8712 followed by 0xFFFF gives true on the first retry. An exception also gives false.
        /// </summary>
        protected Boolean TestCode(UInt16 registerPort, UInt16 valuePort, Byte registerIndex, String displayTitle)
        {
            Boolean isSucceed = false;
            UInt16 v = 0;

            try
            {
                v = this.ReadWord(registerPort, valuePort, registerIndex);

                if (((v == 0xFFFF) || (v == 0x0000)))
                {
                    isSucceed = true;
                    return isSucceed;
                }

                Thread.Sleep(VAL_WAIT_FOR_ACTIVATE);

                for (Int32 i = 0; i < 5; i++)
                {
                    v = this.ReadWord(registerPort, valuePort, registerIndex);

                    if (((v == 0xFFFF) || (v == 0x0000)))
                    {
                        isSucceed = true;
                        break;
                    }
                    else
                    {
                        v = 0;
                    }

                    Thread.Sleep(VAL_WAIT_FOR_ACTIVATE);
                }
            }
            catch
            {
                isSucceed = false;
            }

            return isSucceed;
        }

        /// <summary>
        /// Writes the register index to registerPort first so that the following read of valuePort
        /// targets that register. Returns 0 if anything throws.
        /// </summary>
        protected Byte ReadByte(UInt16 registerPort, UInt16 valuePort, Byte register)
        {
            Boolean isCreateNew;
            Mutex mutexObj = null;
            Byte v = 0;
            Boolean isLocked = false;

            try
            {
                // A mutex is used whenever the name is not empty; with a null or empty name the
                // port access runs unlocked.
                if ((!String.IsNullOrEmpty(this.MutexName)) || (!String.IsNullOrWhiteSpace(this.MutexName)))
                {
                    mutexObj = new Mutex(isLocked, this.MutexName, out isCreateNew);

                    // isLocked is always false here, so this condition is always true and every
                    // call waits for the mutex, whether it was newly created or already existed.
                    if (((isLocked) & (!isCreateNew)) == false)
                    {
                        mutexObj.WaitOne();
                    }
                }

                NativeYccMethodWrapper.gb_outp(registerPort, register);
                v = NativeYccMethodWrapper.gb_inp(valuePort);
            }
            catch
            {
            }
            finally
            {
                // Only a mutex that was actually opened is released and closed, so an unnamed
                // access skips this.
                if (mutexObj != null)
                {
                    mutexObj.ReleaseMutex();
                    mutexObj.Close();
                    mutexObj = null;
                }
            }

            return v;
        }

        /// <summary>
        /// Same locking as ReadByte, but sends the value to valuePort after selecting the register;
        /// exceptions are dropped, so callers get no sign of failure.
        /// </summary>
        protected void WriteByte(UInt16 registerPort, UInt16 valuePort, Byte register, Byte value)
        {
            Boolean isCreateNew;
            Mutex mutexObj = null;
            Boolean isLocked = false;

            try
            {
                if ((!String.IsNullOrEmpty(this.MutexName)) || (!String.IsNullOrWhiteSpace(this.MutexName)))
                {
                    mutexObj = new Mutex(isLocked, this.MutexName, out isCreateNew);

                    if (((isLocked) & (!isCreateNew)) == false)
                    {
                        mutexObj.WaitOne();
                    }
                }

                NativeYccMethodWrapper.gb_outp(registerPort, register);
                NativeYccMethodWrapper.gb_outp(valuePort, value);
            }
            catch
            {
            }
            finally
            {
                if (mutexObj != null)
                {
                    mutexObj.ReleaseMutex();
                    mutexObj.Close();
                    mutexObj = null;
                }
            }
        }

        protected UInt16 ReadWord(UInt16 registerPort, UInt16 valuePort, Byte register)
        {
            // Reads register as the high byte and register+1 as the low byte, so 0x12 then 0x34
            // gives 0x1234. The next index wraps, so register 0xFF pairs with 0x00, and the mutex
            // is taken separately for each byte.
            return (UInt16)(this.ReadByte(registerPort, valuePort, register) << 8 | this.ReadByte(registerPort, valuePort, (Byte)(register + 1)));
        }

        /// <summary>
        /// Writes a four-byte sequence to the index port under the mutex; ports 0x2E and 0x4E
        /// differ only in the last byte, and any other port gets no writes but still sleeps.
        /// </summary>
        protected void IT87Enter(UInt16 registerPort)
        {
            Boolean isCreateNew;
            Mutex mutexObj = null;
            Boolean isLocked = false;

            try
            {
                if ((!String.IsNullOrEmpty(this.MutexName)) || (!String.IsNullOrWhiteSpace(this.MutexName)))
                {
                    mutexObj = new Mutex(isLocked, this.MutexName, out isCreateNew);

                    if (((isLocked) & (!isCreateNew)) == false)
                    {
                        mutexObj.WaitOne();
                    }
                }
    
                switch (registerPort)
                {
                    case 0x2E:
                        NativeYccMethodWrapper.gb_outp(registerPort, 0x87);
                        NativeYccMethodWrapper.gb_outp(registerPort, 0x01);
                        NativeYccMethodWrapper.gb_outp(registerPort, 0x55);
                        NativeYccMethodWrapper.gb_outp(registerPort, 0x55);
                        break;

                    case 0x4E:
                        NativeYccMethodWrapper.gb_outp(registerPort, 0x87);
                        NativeYccMethodWrapper.gb_outp(registerPort, 0x01);
                        NativeYccMethodWrapper.gb_outp(registerPort, 0x55);
                        NativeYccMethodWrapper.gb_outp(registerPort, 0xAA);
                        break;
                }

                // Sleeps while still holding the mutex, so other users wait until the pause ends.
                Thread.Sleep(VAL_WAIT_FOR_ACTIVATE);
            }
            catch
            {
            }
            finally
            {
                if (mutexObj != null)
                {
                    mutexObj.ReleaseMutex();
                    mutexObj.Close();
                    mutexObj = null;
                }
            }
        }

        /// <summary>
        /// Writes 0x02 to the configuration control register only for index port 0x2E; any other
        /// port just sleeps. Unlike IT87Enter, it locks only through WriteByte.
        /// </summary>
        protected void IT87Exit(UInt16 registerPort, UInt16 valuePort)
        {
            try
            {
                switch (registerPort)
                {
                    case 0x2E:
                        this.WriteByte(registerPort, valuePort, CONFIGURATION_CONTROL_REGISTER, 0x02);
                        break;
                    default:
                        break;
                }

                Thread.Sleep(VAL_WAIT_FOR_ACTIVATE);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes the logical device number to register 0x07 before later register accesses, then
        /// sleeps.
        /// </summary>
        protected void Select(UInt16 registerPort, UInt16 valuePort, Byte logicalDeviceNumber)
        {
            try
            {
                this.WriteByte(registerPort, valuePort, DEVCIE_SELECT_REGISTER, logicalDeviceNumber);
                Thread.Sleep(VAL_WAIT_FOR_ACTIVATE);
            }
            catch
            {
            }
        }
    }
}
