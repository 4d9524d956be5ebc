/*
 * Gives port-level access to a Super I/O configuration space through an index port and a data
 * port. Each byte access writes the register index to the index port, then reads or writes the
 * data port through NativeYccMethods. Every single access, and the enter key sequence, is
 * serialised on a named mutex (SuperIOMutex by default), separate from any longer-held lock a
 * caller takes. Callers probe the chip ID word with TestCode, bracket a configuration session with
 * IT87Enter and IT87Exit, and use Select to choose a logical device before touching its registers.
 */
using System;


using Norrano.NativeFunctions;
using Norrano.ComputerSystemHardware;

using System.Threading;

namespace Norrano.EnvironmentControl.LowPinCount
{
    class SuperIO 
    {
        /// <summary>
        /// Register 0x02 takes the exit write in IT87Exit and register 0x07 takes the logical
        /// device number in Select; both methods pass these as literals.
        /// </summary>
        protected const System.Byte CONFIGURATION_CONTROL_REGISTER = 0x02;
        protected const System.Byte DEVCIE_SELECT_REGISTER         = 0x07;

        /// <summary>
        /// Delay in milliseconds after enter, exit and select, and between chip ID retries.
        /// </summary>
        private const System.Int32 VAL_WAIT_FOR_ACTIVATE           = 2;

        #region Constructors

        public SuperIO()
        {
            this.MutexName = "SuperIOMutex";
        }
        #endregion

        /// <summary>
        /// Mutex name (to prevent racing)
        /// </summary>
        public String MutexName
        {
            get;
            protected set;
        }

        #region Methods

        /// <summary>
        /// Returns true when the word at registerIndex and registerIndex+1 reads 0xFFFF, either at
        /// once or on one of five retries spaced 2 ms apart, so at most six reads. Any other value
        /// after the retries, or an exception, gives false.
        /// </summary>
        protected bool TestCode(UInt16 registerPort, UInt16 valuePort, Byte registerIndex, String displayTitle)
        {
            Boolean bSucc = false;
            UInt16 dwResult = 0;

            try
            {
                dwResult = this.ReadWord(registerPort, valuePort, registerIndex);

                if (0xFFFF == dwResult)
                {
                    bSucc = true;

                    return bSucc;
                }
                System.Threading.Thread.Sleep(SuperIO.VAL_WAIT_FOR_ACTIVATE);

                for (int nRetry = 0; nRetry < 5; ++nRetry)
                {
                    dwResult = this.ReadWord(registerPort, valuePort, registerIndex);

                    if (dwResult == 0xFFFF)
                    {
                        bSucc = true;
                        break;
                    }

                    dwResult = 0x00;

                    System.Threading.Thread.Sleep(SuperIO.VAL_WAIT_FOR_ACTIVATE);
                }
            }
            catch
            {
                bSucc = false;
            }

            return bSucc;
        }

        /// <summary>
        /// Writes the register index to registerPort, then reads the byte from valuePort.
        /// Exceptions are swallowed and 0 is returned, so a caller cannot tell a failed read from a
        /// register holding 0.
        /// </summary>
        protected Byte ReadByte(UInt16 registerPort, UInt16 valuePort, Byte register)
        {
            Boolean bNew;
            Mutex mutex = null;
            Byte Data = 0;

            try
            {
                if ((!String.IsNullOrEmpty(this.MutexName)) || (!String.IsNullOrWhiteSpace(this.MutexName)))
                {
                    // The mutex is only owned at once when newly created; otherwise WaitOne blocks
                    // with no timeout.
                    mutex = new Mutex(true, this.MutexName, out bNew);
                    if (!bNew)
                    {
                        mutex.WaitOne();
                    }
                }

                NativeYccMethods.gb_outp(registerPort, register);
                Data = NativeYccMethods.gb_inp(valuePort);
            }
            catch
            {

            }
            finally
            {
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }
            return Data;
        }

        /// <summary>
        /// Same index-then-data pattern as ReadByte, writing value to the data port; exceptions are
        /// swallowed without notice.
        /// </summary>
        protected void WriteByte(UInt16 registerPort, UInt16 valuePort, Byte register, Byte value)
        {
            Boolean bNew;
            Mutex mutex = null;
            try
            {
                if ((!String.IsNullOrEmpty(this.MutexName)) || (!String.IsNullOrWhiteSpace(this.MutexName)))
                {
                    mutex = new Mutex(true, this.MutexName, out bNew);
                    if (!bNew)
                    {
                        mutex.WaitOne();
                    }
                }

                NativeYccMethods.gb_outp(registerPort, register);
                NativeYccMethods.gb_outp(valuePort, value);
            }
            catch
            {

            }
            finally
            {
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        protected UInt16 ReadWord(UInt16 registerPort, UInt16 valuePort, Byte register)
        {
            // Reads the high byte from register and the low byte from register+1. Example: 0xAB
            // then 0xCD gives 0xABCD, and two reads of 0xFF give 0xFFFF. Because of the Byte cast,
            // register 0xFF pairs with register 0.
            return (UInt16)(ReadByte(registerPort, valuePort, register) << 8 | ReadByte(registerPort, valuePort, (Byte)(register + 1)));
        }

        /// <summary>
        /// Writes a four-byte key sequence to the index port. The last byte differs between index
        /// ports 0x2E and 0x4E; any other port gets no writes but still the 2 ms delay.
        /// </summary>
        protected void IT87Enter(UInt16 registerPort)
        {
            Boolean bNew;
            Mutex mutex = null;

            try
            {
                if ((!String.IsNullOrEmpty(this.MutexName)) || (!String.IsNullOrWhiteSpace(this.MutexName)))
                {
                    mutex = new Mutex(true, this.MutexName, out bNew);
                    if (!bNew)
                    {
                        mutex.WaitOne();
                    }
                }

                switch (registerPort)
                {
                    case 0x2E:
                        NativeYccMethods.gb_outp(registerPort, 0x87);
                        NativeYccMethods.gb_outp(registerPort, 0x01);
                        NativeYccMethods.gb_outp(registerPort, 0x55);
                        NativeYccMethods.gb_outp(registerPort, 0x55);
                        break;
                    case 0x4E:
                        NativeYccMethods.gb_outp(registerPort, 0x87);
                        NativeYccMethods.gb_outp(registerPort, 0x01);
                        NativeYccMethods.gb_outp(registerPort, 0x55);
                        NativeYccMethods.gb_outp(registerPort, 0xAA);
                        break;
                    default:
                        break;
                }

                System.Threading.Thread.Sleep(SuperIO.VAL_WAIT_FOR_ACTIVATE);
            }
            catch
            {

            }
            finally
            {
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Writes 0x02 to configuration control register 0x02 through WriteByte, then waits 2 ms.
        /// </summary>
        protected void IT87Exit(UInt16 registerPort, UInt16 valuePort)
        {
            try
            {
                this.WriteByte(registerPort, valuePort, 0x02, 0x02);

                System.Threading.Thread.Sleep(SuperIO.VAL_WAIT_FOR_ACTIVATE);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Writes the logical device number to register 0x07, then waits 2 ms so that later
        /// accesses address that device.
        /// </summary>
        protected void Select(UInt16 registerPort, UInt16 valuePort, Byte logicalDeviceNumber)
        {
            try
            {
                this.WriteByte(registerPort, valuePort, 0x07, logicalDeviceNumber);

                System.Threading.Thread.Sleep(SuperIO.VAL_WAIT_FOR_ACTIVATE);
            }
            catch
            {

            }
        }
        #endregion

    }
}
