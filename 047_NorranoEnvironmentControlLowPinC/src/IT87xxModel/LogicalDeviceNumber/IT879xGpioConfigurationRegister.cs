/*
 * Switches the VIN3 input between an internal voltage divider and an external voltage sensor
 * through the Super I/O configuration ports of logical device 0x07. SetupVin3 takes a named mutex
 * shared with other users of the ports, enters configuration mode when TestCode passes, selects
 * the device, then reads the multi-function pin selection register and writes it back with only
 * bit 0 changed. It then leaves configuration mode and releases the mutex in finally.
 */
using System;
using System.Threading;
using Convert = System.Convert;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.LogicalDeviceNumber
{
    public class IT879xGpioConfigurationRegister : IT879xGlobalConfigurationRegister
    {
        #region Fields(4)

        /// <summary>
        /// Logical device number that the constructor stores in LDN and that Select writes before
        /// any register access.
        /// </summary>
        protected const byte IT87_GPIO_CONFIGURATION_REGISTER_LDN = 0x07;

        #endregion


        #region .Ctors(1)

        /// <summary>
        /// Initialization of a new instance.
        /// </summary>
        public IT879xGpioConfigurationRegister()
            : this(default(ChipModels), 0x4E, 0x4F)
        {
        }

        /// <summary>
        /// Initialization of a new instance with a certain port attribute.
        /// </summary>
        /// <param name="newRegisterPort">Register port</param>
        /// <param name="newValuePort">Value port</param>
        public IT879xGpioConfigurationRegister(ChipModels newChipModel, int newRegisterPort, int newValuePort)
            : base(newChipModel, newRegisterPort, newValuePort)
        {
            LDN = IT87_GPIO_CONFIGURATION_REGISTER_LDN;
        }

        #endregion


        #region Methods(1)

        /// <summary>
        /// Returns true when bit 0 already matched or was written, and false when the mutex wait
        /// times out or any step throws.
        /// </summary>
        public bool SetupVin3(VinXFunctionTypes newFunctionSelection)
        {
            bool success = false;

            ushort registerPort = 0;
            ushort valuePort = 0;

            byte registerSelectionValue = 0;
            byte registerValue = 0;

            VinXFunctionTypes vin3FunctionSelectionValue = VinXFunctionTypes.InternalVoltageDivider;

            bool needExit = false;

            bool created = false;
            Mutex mtx = null;
            bool stainlessMutex = false;
            bool owned = false;

            try
            {
                // Port numbers outside the UInt16 range make Convert throw, and the catch turns
                // that into false.
                registerPort = Convert.ToUInt16(this.RegisterPort);
                valuePort = Convert.ToUInt16(this.ValuePort);

                // The named mutex is shared with other users of the PnP configuration ports. The
                // wait can time out, and the method then returns false without touching the ports.
                mtx = new Mutex(stainlessMutex, MutexName4MBPnPMode, out created);
                // An AbandonedMutexException still hands ownership to this thread, so it counts as
                // owned.
                if (stainlessMutex == false)
                { try { owned = mtx.WaitOne(MutexTimeout4MBPnPMode); } catch (AbandonedMutexException) { owned = true; } }
                if (owned == false)
                { return success; }

                // needExit records whether configuration mode was entered, so finally calls
                // IT87Exit only in that case.
                if (this.TestCode(registerPort, valuePort, CHIP_ID_REGISTER, "Chip ID") == true)
                {
                    //Enter the Configuration mode
                    this.IT87Enter(registerPort);
                    needExit = true;
                }

                //Selects the current logical device
                this.Select(registerPort, valuePort, Convert.ToByte(LDN));

                //Read the Register Value
                registerSelectionValue = this.ReadByte(registerPort, valuePort, IT87_EXTENDED2_MULTI_FUNCTION_PIN_SELECTION_REGISTER);
                // Bit 0 set means external sensor: 0x35 reads as ExternalVoltageSensor and 0x34 as
                // InternalVoltageDivider.
                vin3FunctionSelectionValue = ((registerSelectionValue & 0x01) == 0x01) ? VinXFunctionTypes.ExternalVoltageSensor : VinXFunctionTypes.InternalVoltageDivider;

                // The pin is already in the requested state, so nothing is written; finally still
                // exits configuration mode and releases the mutex.
                if (newFunctionSelection == vin3FunctionSelectionValue)
                {
                    success = true;
                    return success;
                }

                //Create new register value
                {
                    // Other bits are kept: internal clears bit 0 (0x35 & 0xFE = 0x34) and any
                    // other value sets it (0x34 | 0x01 = 0x35).
                    switch(newFunctionSelection)
                    {
                        case VinXFunctionTypes.InternalVoltageDivider:
                            registerValue = Convert.ToByte(registerSelectionValue & 0xFE);
                            break;
                        case VinXFunctionTypes.ExternalVoltageSensor:
                        default:
                            registerValue = Convert.ToByte(registerSelectionValue | 0x01);
                            break;
                    }
                }

                this.WriteByte(registerPort, valuePort, IT87_EXTENDED2_MULTI_FUNCTION_PIN_SELECTION_REGISTER, registerValue);

                success = true;
            }
            catch
            {
                success = false;
            }
            finally
            {
                if (needExit == true)
                {
                    this.IT87Exit(registerPort, valuePort);
                    needExit = false;
                }

                /* Return mutex */
                if (mtx != null)
                {
                    // ReleaseMutex is called only when the wait succeeded, because releasing a
                    // mutex the thread does not own throws; Close runs either way.
                    if (owned == true)
                    { mtx.ReleaseMutex(); }
                    mtx.Close();
                    mtx = null;
                }
            }

            return success;
        }

        #endregion
    }
}
