/*
 * Switches an Intel LPC bridge at PCI bus 0, device 31, function 0 between two decode setups,
 * Normal and MMIO. It does this by rewriting the config registers at 0xD8 and 0x98 and copying the
 * same two values into a 512-byte memory window found through function 1. The constructor stores
 * the wanted mask and the Normal and MMIO range values, then locates that window. IsDecodeEnable,
 * Activate and GetCurrentState read the live registers and classify them through CheckEnable,
 * which picks one of two bit rules by LPCDeviceType. Activate keeps the pre-MMIO register values
 * in BackupConfigurationRegisterParameter until a Normal or Restore call, and it records its
 * outcome in State.
 */
namespace Norrano.ComputerSystemHardware.PCI.ISABridge.Intel.LPCInterface
{
    using System;
    using System.Management;
    using System.Threading;

    // Import
    using Norrano.ComputerSystemHardware.PCI;
    using Norrano.ComputerSystemHardware.PCI.ISABridge.Intel.LPCInterface.ConfigurationRegisters;
    using Norrano.Win32.YCC.IO;

    /// <summary>
    /// Each instance targets one device type and one port config, both fixed at construction.
    /// Afterwards its own methods change only State and the backup.
    /// </summary>
    public class IntelISABridgeSwitch : ISABridgeSwitchBase
    {
        /// <summary>
        /// Class Constructor
        /// </summary>
        /// <param name="newLPCDeviceType">New LPC Device Type</param>
        /// <param name="newIoMemPortConfig">New IO port/Memory config</param>
        public IntelISABridgeSwitch(LPCDeviceTypes newLPCDeviceType, IntelLPCIoMemPortConfig newIoMemPortConfig)
        {
            // Initialize
            uint hwmBA = 0;

            // Initialize
            this.DeviceAddress.BusNumber = 0;
            // Function 0 of device 31 is the config space read and written at 0xD8 and 0x98.
            // Function 1 of the same device is mapped separately in
            // RetrieveConfigurationBaseAddress.
            this.DeviceAddress.DeviceNumber = 31;
            this.DeviceAddress.FunctionNumber = 0;
            this.MutexName = "ISABridge";
            // Timeout is the pause after each write to offset 0xE1 in
            // RetrieveConfigurationBaseAddress, which this constructor calls below, so it has to
            // be set before that call.
            this.Timeout = TimeSpan.FromMilliseconds(1);
            this.State = DecodeAddressActionTypes.None;
            this.LPCDeviceType = newLPCDeviceType;
            // Starting at 0 matters on the early return below, because
            // UpdateHiddenRegisterValue4ShareMemory skips its writes while this is 0.
            this.HiddenConfigurationBaseAddress = 0;
            this.IoMemPort = new IntelLPCIoMemPortConfig();
            this.BackupConfigurationRegisterParameter = new IntelISABridgeConfigRegisterParameterBackup();

            // A None device type or a zero mask returns early and leaves IoMemPort with its
            // default mask of 0. IsDecodeEnable and Activate then return false at their first
            // check, without touching hardware.
            if( (newLPCDeviceType == LPCDeviceTypes.None)
                ||(newIoMemPortConfig.BIOSDecodeEnable.Value == 0)
            ) {
                return;
            }

            // Back for restore
            this.IoMemPort.BIOSDecodeEnable = newIoMemPortConfig.BIOSDecodeEnable;
            this.IoMemPort.LPCGenericMemoryRange.Normal = newIoMemPortConfig.LPCGenericMemoryRange.Normal;
            this.IoMemPort.LPCGenericMemoryRange.MMIO = newIoMemPortConfig.LPCGenericMemoryRange.MMIO;

            // Looks up the window base through PCI function 1. A result of 0 means the config
            // address was 0, the value read was rejected, or an exception was caught.
            this.RetrieveConfigurationBaseAddress( out hwmBA );
            if( hwmBA == 0 ) {
                // Fixed value used when the lookup yields 0, so that
                // HiddenConfigurationBaseAddress is nonzero after a full construction.
                hwmBA = 0xFD882700;
            }
            this.HiddenConfigurationBaseAddress = hwmBA;
        }

        /// <summary>
        /// Member is to save HWMonitor Device Configuration Base Address.
        /// </summary>
        public uint HiddenConfigurationBaseAddress
        {
            get;
            set;
        }

        /// <summary>
        /// Member is to save SIO I/O Memory Port Configuration.
        /// </summary>
        public IntelLPCIoMemPortConfig IoMemPort { get; protected set; }

        /// <summary>
        /// Member is to Backup Configuration Register Parameter.
        /// </summary>
        public IntelISABridgeConfigRegisterParameterBackup BackupConfigurationRegisterParameter { get; protected set; }


        /// <summary>
        /// Check 2E-2F/4E-4F memory-mapped I/O is to enable
        /// </summary>
        ///
        /// <returns>Return "true" if 2E-2F/4E-4F memory-mapped I/O is to enable</returns>
        public override bool IsDecodeEnable()
        {
            // Initialize
            bool IsEnableMMIO = false;

            IntelISABridgeConfigRegisterParameter currentConfigRegisterParameter;

            // Semaphore
            bool mutexIsNew = false;
            Mutex mutex = null;
            bool initiallyOwned = false;

            if( (this.LPCDeviceType == LPCDeviceTypes.None)
                || (this.IoMemPort.BIOSDecodeEnable.Value == 0)
            ) {
                return IsEnableMMIO;
            }

            try
            {
                // get semaphone
                mutex = new Mutex(initiallyOwned, MutexName, out mutexIsNew);
                // initiallyOwned is false, so this test is always true and every caller blocks in
                // WaitOne until the named mutex is free. A named mutex is shared by every process
                // that opens the same name.
                if( !(initiallyOwned && mutexIsNew) ) {
                    mutex.WaitOne();
                }

                // Retrieve register of memory decode
                this.RetrieveRegisterValue4MemoryDecode(this.DeviceAddress, out currentConfigRegisterParameter);
                if( currentConfigRegisterParameter != null ) {
                    // True only when both the mask bits of 0xD8 and the whole 0x98 value match the
                    // MMIO setup, under the rule CheckEnable picks for LPCDeviceType.
                    IsEnableMMIO = CheckEnable(
                                       this.LPCDeviceType, this.IoMemPort, currentConfigRegisterParameter, DecodeAddressActionTypes.MMIO
                                   );
                }
            }
            catch
            {
                IsEnableMMIO = false;
                // The return value alone cannot tell this from a plain "not enabled"; State marks
                // that an exception was caught.
                this.State = DecodeAddressActionTypes.InvalidOperationException;
            }
            finally
            {
                // release semaphone
                if(mutex != null) {
                // Runs on every exit from the try, including after a caught failure, so the named
                // mutex is given back for the next caller.
                mutex.ReleaseMutex();
                mutex.Close();
                mutex = null;
                }
            }

            return IsEnableMMIO;
        }

        /// <summary>
        /// Argument is to active decode to 2E-2F/4E-4F memory-mapped I/O
        /// </summary>
        ///
        /// <param name="setupSelection">Setup I/O decode enable mode</param>
        ///
        /// <returns>Return "true" if 2E-2F/4E-4F memory-mapped I/O is open well</returns>
        public override bool Activate(DecodeAddressActionTypes setupSelection)
        {
            // Initialize
            bool IsSetupSuccess = false;

            IntelISABridgeConfigRegisterParameter currentConfigRegisterParameter = null;
            IntelISABridgeConfigRegisterParameter newConfigRegisterParameter = null;

            // Current State of Changing
            DecodeAddressActionTypes currentDecodeAddressSelection = DecodeAddressActionTypes.None;

            // Semaphore
            bool mutexIsNew = false;
            Mutex mutex = null;
            bool initiallyOwned = false;

            if( (this.LPCDeviceType == LPCDeviceTypes.None)
                || (this.IoMemPort.BIOSDecodeEnable.Value == 0)
            ) {
                return IsSetupSuccess;
            }

            try
            {
                // get semaphone
                mutex = new Mutex(initiallyOwned, MutexName, out mutexIsNew);
                if( !(initiallyOwned && mutexIsNew) ) {
                    mutex.WaitOne();
                }

                // Each case leaves State set to the mode now in effect. An unknown selection
                // returns false with State set to None and writes nothing.
                switch( setupSelection )
                {
                    case DecodeAddressActionTypes.MMIO: // 2E-2F/4E-4F MMIO
                        this.RetrieveRegisterValue4MemoryDecode(this.DeviceAddress, out currentConfigRegisterParameter);
                        // If the live registers already match MMIO, nothing is written and the
                        // call only reports success.
                        if( !CheckEnable(this.LPCDeviceType, this.IoMemPort, currentConfigRegisterParameter, setupSelection) ) {
                            // memory-mapped I/O was not active

                            // Backup during first time activate
                            newConfigRegisterParameter = new IntelISABridgeConfigRegisterParameter();
                            newConfigRegisterParameter.BIOSDecodeEnable.ValueType = this.IoMemPort.BIOSDecodeEnable.ValueType;
                            newConfigRegisterParameter.BIOSDecodeEnable.Value = this.IoMemPort.BIOSDecodeEnable.Value;
                            // The MMIO range goes to 0x98. The mask keeps IoMemPort's ValueType,
                            // which lets ToBIOSDecodeValue decide whether MMIO sets or clears the
                            // masked bits.
                            newConfigRegisterParameter.LPCGenericMemoryRange = this.IoMemPort.LPCGenericMemoryRange.MMIO;
                            // Throws ArgumentException for a selection ToBIOSDecodeValue does not
                            // handle. In that case no backup is taken below, and the catch sets
                            // State to InvalidOperationException.
                            this.UpdateRegisterValue4MemoryDecode(this.DeviceAddress, setupSelection, newConfigRegisterParameter);

                            // The backup is copied from the values read before the write, so it
                            // holds the pre-MMIO registers. KeepFlag stops a second MMIO
                            // activation from overwriting them.
                            if( this.BackupConfigurationRegisterParameter.KeepFlag == false ) {
                                // The read parameter carries ValueType Origial and the raw low 16
                                // bits of 0xD8, which Restore later writes back without masking.
                                this.BackupConfigurationRegisterParameter.Parameter.BIOSDecodeEnable.ValueType = currentConfigRegisterParameter.BIOSDecodeEnable.ValueType;
                                this.BackupConfigurationRegisterParameter.Parameter.BIOSDecodeEnable.Value = currentConfigRegisterParameter.BIOSDecodeEnable.Value;
                                this.BackupConfigurationRegisterParameter.Parameter.LPCGenericMemoryRange = currentConfigRegisterParameter.LPCGenericMemoryRange;
                                this.BackupConfigurationRegisterParameter.KeepFlag = true;
                                this.State = setupSelection;
                            }
                        } else {
                            // Already in MMIO: only State is brought in line with the hardware.
                            if( this.State != setupSelection ) {
                                this.State = setupSelection;
                            }
                        }

                        IsSetupSuccess = true;
                        break;

                    case DecodeAddressActionTypes.Normal: // 2E-2F/4E-4F Normal
                        // Going to Normal discards any saved backup, so a later Restore has
                        // nothing to write and only re-reads the registers.
                        if( this.BackupConfigurationRegisterParameter.KeepFlag == true ) {
                            this.BackupConfigurationRegisterParameter.Reset();
                        }

                        newConfigRegisterParameter = new IntelISABridgeConfigRegisterParameter();
                        // Unlike the MMIO case, this writes without first checking whether the
                        // registers are already in Normal. The Normal range goes to 0x98.
                        newConfigRegisterParameter.BIOSDecodeEnable = this.IoMemPort.BIOSDecodeEnable;
                        newConfigRegisterParameter.LPCGenericMemoryRange = this.IoMemPort.LPCGenericMemoryRange.Normal;
                        this.UpdateRegisterValue4MemoryDecode(this.DeviceAddress, setupSelection, newConfigRegisterParameter);
                        this.State = setupSelection;
                        IsSetupSuccess = true;
                        break;

                    case DecodeAddressActionTypes.Restore: // Restore
                        // Without a backup there is no register write. That is the case when there
                        // has been no MMIO activation since the last Normal or Restore.
                        if( this.BackupConfigurationRegisterParameter.KeepFlag == true ) {
                            // Restore writes the backed-up low 16 bits of 0xD8 as is, keeping the
                            // current upper bits, without the masking in ToBIOSDecodeValue.
                            this.UpdateRegisterValue4MemoryDecode(this.DeviceAddress, setupSelection, this.BackupConfigurationRegisterParameter.Parameter);
                            this.BackupConfigurationRegisterParameter.Reset();
                        }

                        // State is taken from the registers as read back, so it ends as MMIO,
                        // Normal or None, whichever CheckEnable matches.
                        this.RetrieveCurrentDecodeAddressAction(this.DeviceAddress, this.IoMemPort, out currentDecodeAddressSelection);
                        this.State = currentDecodeAddressSelection;
                        IsSetupSuccess = true;
                        break;

                    default:
                        IsSetupSuccess = false;
                        this.State = DecodeAddressActionTypes.None;
                        break;
                }
            }
            catch( Exception )
            {
                IsSetupSuccess = false;
                // A failure during any case, including a rethrown error from the mirror write,
                // gives false and this State.
                this.State = DecodeAddressActionTypes.InvalidOperationException;
            }
            finally
            {
                // release semaphone
                if(mutex != null) {
                mutex.ReleaseMutex();
                mutex.Close();
                mutex = null;
                }
            }

            return IsSetupSuccess;
        }

        /// <summary>
        /// Retrieve current state is Normal or MMIO
        /// </summary>
        ///
        /// <param name="pCurrentDecodeAddressSelection">Pointer of current state</param>
        ///
        /// <returns>Return "true" if retrieve setup success</returns>
        public override bool GetCurrentState(out DecodeAddressActionTypes pCurrentDecodeAddressSelection)
        {
            // Initialize
            bool IsSetupSuccess = false;
            pCurrentDecodeAddressSelection = DecodeAddressActionTypes.None;

            // Reads the registers without the named mutex and without the device type and mask
            // checks that IsDecodeEnable and Activate apply. State changes here only when an
            // exception is caught.
            try
            {
                // Check current is MMIO
                this.RetrieveCurrentDecodeAddressAction(this.DeviceAddress, this.IoMemPort, out pCurrentDecodeAddressSelection);
                IsSetupSuccess = true;
            }
            catch
            {
                IsSetupSuccess = false;
                this.State = DecodeAddressActionTypes.InvalidOperationException;
            }

            return IsSetupSuccess;
        }

        /// <summary>
        /// Update Intel ISA Bridge Register Value for memory-map I/O decode
        /// </summary>
        /// <param name="targetPCIAddress"></param>
        /// <param name="decodeAddressSelection"></param>
        /// <param name="currentConfigRegisterParameter"></param>
        protected void UpdateRegisterValue4MemoryDecode(PCIAddress targetPCIAddress, DecodeAddressActionTypes decodeAddressSelection, IntelISABridgeConfigRegisterParameter currentConfigRegisterParameter)
        {
            // Initialize
            bool IsUpdate = false;

            uint registerOffset1 = 0;
            uint registerOffset2 = 0;
            uint newConfigRegister = 0;

            // None and InvalidOperationException are rejected before any register is read. Only
            // Normal, MMIO and Restore reach a write.
            if( (decodeAddressSelection == DecodeAddressActionTypes.None)
                || (decodeAddressSelection == DecodeAddressActionTypes.InvalidOperationException)
            ) {
                throw new System.ArgumentException();
            }

            switch(decodeAddressSelection)
            {
                case DecodeAddressActionTypes.Normal:
                case DecodeAddressActionTypes.MMIO:
                    // Decode Memory
                    registerOffset1 = 0xD8;
                    // registerOffset2 holds the current 0xD8 value, not an offset. Its upper 16
                    // bits are kept on every path below.
                    registerOffset2 = PCIConfigurationSpaceAccess.ReadUInt32(targetPCIAddress, registerOffset1);
                    IsUpdate = this.ToBIOSDecodeValue( decodeAddressSelection, registerOffset2, currentConfigRegisterParameter, out newConfigRegister);
                    break;

                case DecodeAddressActionTypes.Restore:
                    registerOffset1 = 0xD8;
                    registerOffset2 = PCIConfigurationSpaceAccess.ReadUInt32(targetPCIAddress, registerOffset1);
                    // Example: a register value of 0x12340005 with a saved value of 0x0004 gives
                    // 0x12340004.
                    newConfigRegister = (registerOffset2 & 0xFFFF0000u) | currentConfigRegisterParameter.BIOSDecodeEnable.Value;
                    IsUpdate = true;
                    break;

                default:
                    IsUpdate = false;
                    break;
            }
            // Reached only if ToBIOSDecodeValue matched no selection, and nothing has been written
            // yet.
            if( IsUpdate == false ) {
                throw new System.ArgumentException();
            }

            // The writes happen in this order: 0xD8 first, then 0x98 with the parameter's range as
            // given, then the same two values copied to the memory window.
            registerOffset1 = 0xD8;
            PCIConfigurationSpaceAccess.WriteUInt32(targetPCIAddress, registerOffset1, newConfigRegister);

            registerOffset1 = 0x98;
            PCIConfigurationSpaceAccess.WriteUInt32(targetPCIAddress, registerOffset1, currentConfigRegisterParameter.LPCGenericMemoryRange);

            // The window receives the full 32-bit 0xD8 value, not only the low 16 bits. This step
            // is skipped inside the callee when HiddenConfigurationBaseAddress is 0.
            this.UpdateHiddenRegisterValue4ShareMemory(
                newConfigRegister, currentConfigRegisterParameter.LPCGenericMemoryRange
            );
        }

        /// <summary>
        /// Builds the next 0xD8 value by setting or clearing only the mask bits in the low 16 bits;
        /// ReverseBit swaps which mode sets them. Example with mask 0x0001 on 0x00010002: Normal
        /// with ReverseBit ORs the mask in and gives 0x00010003, while Normal without it clears the
        /// bit and gives 0x00010002. Any other selection returns false with output 0.
        /// </summary>
        private bool ToBIOSDecodeValue(
            DecodeAddressActionTypes             decodeAddressSelection,
            uint                                 originalBIOSDecodeValue,
            IntelISABridgeConfigRegisterParameter currentConfigRegisterParameter,
            out uint                             newBIOSDecodeValue
        ) {
            // Initialize
            bool IsUpdate = false;
            uint tempBIOSDecodeValue = 0;
            ushort reverseBIOSDecodeValue = 0;

            newBIOSDecodeValue = 0;

            if(decodeAddressSelection == DecodeAddressActionTypes.Normal)
            {
                if(currentConfigRegisterParameter.BIOSDecodeEnable.ValueType == DecodeBitmaskValueTypes.ReverseBit) {
                    tempBIOSDecodeValue = originalBIOSDecodeValue;
                    newBIOSDecodeValue = tempBIOSDecodeValue | currentConfigRegisterParameter.BIOSDecodeEnable.Value;
                } else {
                    // The mask is inverted to 16 bits; bits 16 to 31 of the register are kept.
                    reverseBIOSDecodeValue = (ushort)~currentConfigRegisterParameter.BIOSDecodeEnable.Value;
                    tempBIOSDecodeValue = originalBIOSDecodeValue & (0xFFFF0000u | reverseBIOSDecodeValue);

                    newBIOSDecodeValue = tempBIOSDecodeValue;
                }

                IsUpdate = true;
            }
            else if(decodeAddressSelection == DecodeAddressActionTypes.MMIO)
            {
                // Example with mask 0x0001 and register 0x00010003: MMIO with ReverseBit gives
                // 0x00010002; otherwise 0x00010003. In both cases the upper 16 bits are kept.
                reverseBIOSDecodeValue = (ushort)~currentConfigRegisterParameter.BIOSDecodeEnable.Value;
                tempBIOSDecodeValue = originalBIOSDecodeValue & (0xFFFF0000u | reverseBIOSDecodeValue);

                if(currentConfigRegisterParameter.BIOSDecodeEnable.ValueType == DecodeBitmaskValueTypes.ReverseBit) {
                    newBIOSDecodeValue = tempBIOSDecodeValue;
                } else {
                    newBIOSDecodeValue = tempBIOSDecodeValue | currentConfigRegisterParameter.BIOSDecodeEnable.Value;
                }

                IsUpdate = true;
            }

            return IsUpdate;
        }

        /// <summary>
        /// Retrieve Intel I/O Register Value for memory-map I/O decode
        /// </summary>
        /// <param name="targetPCIAddress"></param>
        /// <param name="pCurrentConfigRegisterParameter"></param>
        protected void RetrieveRegisterValue4MemoryDecode(PCIAddress targetPCIAddress, out IntelISABridgeConfigRegisterParameter pCurrentConfigRegisterParameter)
        {
            // Initialize
            uint registerOffset = 0;
            uint registerValue  = 0;
            pCurrentConfigRegisterParameter = new IntelISABridgeConfigRegisterParameter();

            // Decode Memory
            registerOffset = 0xD8;
            registerValue = PCIConfigurationSpaceAccess.ReadUInt32(targetPCIAddress, registerOffset);
            // The cast keeps only the low 16 bits of 0xD8, for example 0x12340005 becomes 0x0005.
            // CheckEnable compares only Value, never this ValueType.
            pCurrentConfigRegisterParameter.BIOSDecodeEnable.ValueType = DecodeBitmaskValueTypes.Origial;
            pCurrentConfigRegisterParameter.BIOSDecodeEnable.Value = (ushort)registerValue;

            registerOffset = 0x98;
            registerValue = PCIConfigurationSpaceAccess.ReadUInt32(targetPCIAddress, registerOffset);
            // 0x98 is kept as a full 32-bit value and compared as a whole against the Normal and
            // MMIO ranges.
            pCurrentConfigRegisterParameter.LPCGenericMemoryRange = registerValue;
        }


        /// <summary>
        /// Check I/O decode is to enable
        /// </summary>
        /// <param name="currentConfigRegisterParameter"></param>
        /// <param name="decodeAddressSelection"></param>
        /// <returns></returns>
        protected bool CheckEnable(LPCDeviceTypes lpcDeviceType,
                                   IntelLPCIoMemPortConfig        ioMemPortConfig,
                                   IntelISABridgeConfigRegisterParameter currentConfigRegisterParameter,
                                   DecodeAddressActionTypes       decodeAddressSelection)
        {
            // Initialize
            bool IsEnable = false;

            // SuperIO1st uses the IT868x rule, and every other type, None included, uses IT879x.
            // The two rules differ only in which bit state of 0xD8 counts as MMIO.
            if(lpcDeviceType == LPCDeviceTypes.SuperIO1st)
            {
                IsEnable = this.CheckEnable4IT868x(ioMemPortConfig, currentConfigRegisterParameter, decodeAddressSelection);
            }
            else
            {
                IsEnable = this.CheckEnable4IT879x(ioMemPortConfig, currentConfigRegisterParameter, decodeAddressSelection);
            }

            return IsEnable;
        }

        /// <summary>
        /// MMIO needs all mask bits set in 0xD8 and a nonzero 0x98 equal to the MMIO range. Normal
        /// needs the mask bits not all set and 0x98 equal to the Normal range. Example with mask
        /// 0x0001 and ranges 0xFD880000 and 0xFD880001: low bits 0x0003 with 0x98 = 0xFD880001 give
        /// MMIO, and low bits 0x0002 with 0xFD880000 give Normal.
        /// </summary>
        protected bool CheckEnable4IT868x(IntelLPCIoMemPortConfig ioMemPortConfig,
                                          IntelISABridgeConfigRegisterParameter    currentConfigRegisterParameter,
                                          DecodeAddressActionTypes       decodeAddressSelection)
        {
            // Initialize
            bool IsEnable = false;
            uint bios_decode_bits = 0;
            bool enable_bit_2e_or_4e = false;
            bool lpc_memory_range_compare_with_2e_4e = false;
            uint lpc_memory_range = 0;

            // A zero low half leaves bios_decode_bits at 0, the same result the AND would give.
            if( currentConfigRegisterParameter.BIOSDecodeEnable.Value > 0 ) {
                bios_decode_bits = (
                    currentConfigRegisterParameter.BIOSDecodeEnable.Value & (uint)ioMemPortConfig.BIOSDecodeEnable.Value
                );
            }
            // Compares the masked result with the configured mask, so all mask bits must be set
            // to count as enabled.
            enable_bit_2e_or_4e = ( bios_decode_bits == ioMemPortConfig.BIOSDecodeEnable.Value) ? (true) : (false);

            switch( decodeAddressSelection )
            {
                case DecodeAddressActionTypes.Normal:
                    lpc_memory_range = ioMemPortConfig.LPCGenericMemoryRange.Normal;
                    // A zero 0x98 never matches, so a cleared range register counts as neither
                    // mode.
                    if( currentConfigRegisterParameter.LPCGenericMemoryRange > 0 ) {
                        lpc_memory_range_compare_with_2e_4e = (currentConfigRegisterParameter.LPCGenericMemoryRange == lpc_memory_range);
                    }

                    if( enable_bit_2e_or_4e == false ) {
                        IsEnable = lpc_memory_range_compare_with_2e_4e;
                    }
                    break;

                case DecodeAddressActionTypes.MMIO:
                    lpc_memory_range = ioMemPortConfig.LPCGenericMemoryRange.MMIO;
                    if( currentConfigRegisterParameter.LPCGenericMemoryRange > 0 ) {
                        lpc_memory_range_compare_with_2e_4e = (currentConfigRegisterParameter.LPCGenericMemoryRange == lpc_memory_range);
                    }

                    if( enable_bit_2e_or_4e == true ) {
                        IsEnable = lpc_memory_range_compare_with_2e_4e;
                    }
                    break;

                default:
                    IsEnable = false;
                    break;

            }

            return IsEnable;
        }

        /// <summary>
        /// Opposite bit rule to CheckEnable4IT868x: MMIO needs every mask bit clear in 0xD8, and
        /// Normal needs at least one of them set. Each also needs 0x98 equal to the matching range.
        /// Example with mask 0x0001: low bits 0x0002 give 0 after the AND, so if 0x98 also equals
        /// the MMIO range this reports MMIO.
        /// </summary>
        protected bool CheckEnable4IT879x(IntelLPCIoMemPortConfig ioMemPortConfig,
                                          IntelISABridgeConfigRegisterParameter    currentConfigRegisterParameter,
                                          DecodeAddressActionTypes       decodeAddressSelection)
        {
            // Initialize
            bool IsEnable = false;
            uint bios_decode_bits = 0;
            bool enable_bit_2e_or_4e = false;
            bool lpc_memory_range_compare_with_2e_4e = false;
            uint lpc_memory_range = 0;

            if( currentConfigRegisterParameter.BIOSDecodeEnable.Value > 0 ) {
                bios_decode_bits = (
                    currentConfigRegisterParameter.BIOSDecodeEnable.Value & (uint)ioMemPortConfig.BIOSDecodeEnable.Value
                );
            }
            // A multi-bit mask that is only partly set counts as not clear here, so it can only
            // match Normal.
            enable_bit_2e_or_4e = ( bios_decode_bits == 0x00 ) ? (true) : (false);

            switch( decodeAddressSelection )
            {
                case DecodeAddressActionTypes.Normal:
                    lpc_memory_range = ioMemPortConfig.LPCGenericMemoryRange.Normal;
                    if( currentConfigRegisterParameter.LPCGenericMemoryRange > 0 ) {
                        lpc_memory_range_compare_with_2e_4e = (currentConfigRegisterParameter.LPCGenericMemoryRange == lpc_memory_range);
                    }

                    if( enable_bit_2e_or_4e == false ) {
                        IsEnable = lpc_memory_range_compare_with_2e_4e;
                    }
                    break;

                case DecodeAddressActionTypes.MMIO:
                    lpc_memory_range = ioMemPortConfig.LPCGenericMemoryRange.MMIO;
                    if( currentConfigRegisterParameter.LPCGenericMemoryRange > 0 ) {
                        lpc_memory_range_compare_with_2e_4e = (currentConfigRegisterParameter.LPCGenericMemoryRange == lpc_memory_range);
                    }

                    if( enable_bit_2e_or_4e == true ) {
                        IsEnable = lpc_memory_range_compare_with_2e_4e;
                    }
                    break;

                default:
                    IsEnable = false;
                    break;

            }

            return IsEnable;
        }

        /// <summary>
        /// Retrieve current Decode Address Action is Normal or MMIO
        /// </summary>
        /// <param name="targetPCIAddress"></param>
        /// <param name="pCurrentDecodeAddressSelection"></param>
        protected void RetrieveCurrentDecodeAddressAction(PCIAddress targetPCIAddress, IntelLPCIoMemPortConfig ioMemPortConfig, out DecodeAddressActionTypes pCurrentDecodeAddressSelection)
        {
            // Initialize
            IntelISABridgeConfigRegisterParameter currentConfigRegisterParameter = null;
            pCurrentDecodeAddressSelection = DecodeAddressActionTypes.None;

            this.RetrieveRegisterValue4MemoryDecode(this.DeviceAddress, out currentConfigRegisterParameter);
            if (currentConfigRegisterParameter == null) {
                return;
            }

            // The two bit conditions exclude each other, so at most one of these two checks can
            // succeed.
            if (this.CheckEnable(this.LPCDeviceType, ioMemPortConfig, currentConfigRegisterParameter, DecodeAddressActionTypes.MMIO))
            {
                pCurrentDecodeAddressSelection = DecodeAddressActionTypes.MMIO;
                return;
            }

            if (this.CheckEnable(this.LPCDeviceType, ioMemPortConfig, currentConfigRegisterParameter, DecodeAddressActionTypes.Normal))
            {
                pCurrentDecodeAddressSelection = DecodeAddressActionTypes.Normal;
                return;
            }

            // Reached when the registers match neither setup, for example when 0x98 is 0 or holds
            // some other range.
            pCurrentDecodeAddressSelection = DecodeAddressActionTypes.None;
        }

        /// <summary>
        /// Finds the window base by mapping the first 512 bytes of bus 0, device 31, function 1 and
        /// reading the 32-bit value at 0x10. The top byte of that value is kept and 0xEF2700 is
        /// added, so 0xFD000004 gives 0xFDEF2700. The result stays 0 when the config address is 0,
        /// when the value is 0 or all ones, or when an exception is caught.
        /// </summary>
        protected void RetrieveConfigurationBaseAddress(out uint pConfigurationBaseAddress)
        {
            uint configAddress = 0;
            uint busNumber = 0;
            uint deviceNumber = 31;
            uint functionNumber = 1;
            uint registerOffset = 0;
            bool bResetIndexPort = false;
            uint updBase = 0;
            uint hwmBase = 0;
            bool bReset80 = false;
            byte formerIndexPortValue = 0xFF;
            UnsafeMemoryStream configurationSpaceMemoryAccess = null;

            pConfigurationBaseAddress = 0;

            try
            {
                PciDeviceAddressParser pciAddressParser = PciDeviceAddressParser.Instance;
                configurationSpaceMemoryAccess = new UnsafeMemoryStream();

                // Mount config space
                registerOffset = 0;
                configAddress = pciAddressParser.ToConfigAddressUInt32(
                    busNumber, deviceNumber, functionNumber, registerOffset
                );
                // 0xE1 has not been touched yet at this point, so finally has nothing to put back.
                if( configAddress == 0 ) {
                    return;
                }
                configurationSpaceMemoryAccess.MountMemory(
                    configAddress, 512UL
                );

                // Retrieve Reset 80h Port value
                registerOffset = 0xE1;
                // If register 0xE1 is not 0x10 it is set to 0x10 before the read and set back to
                // its earlier value in finally.
                formerIndexPortValue = configurationSpaceMemoryAccess.ReadByte(registerOffset, out bReset80);
                if( formerIndexPortValue != 0x10 ) {
                    bResetIndexPort = true;
                    // Change to Enable 80h index port
                    registerOffset = 0xE1;
                    configurationSpaceMemoryAccess.WriteByte( registerOffset,
                                                              0x10);
                    Thread.Sleep( Timeout );
                }

                // Retrieve UPD BA value
                registerOffset = 0x10;
                updBase = configurationSpaceMemoryAccess.ReadUInt32(registerOffset, out bReset80);
                // 0 and 0xFFFFFFFF are rejected. Returning here still runs finally, which restores
                // 0xE1 if it was changed.
                if( (updBase == 0) || (updBase == 0xFFFFFFFF)) {
                    return;
                }

                // Translate UPD to HWM BAse Address
                hwmBase = (updBase & 0xFF000000);
                // Only bits 24 to 31 of the value at 0x10 survive. The lower 24 bits are replaced
                // by the fixed 0xEF2700.
                hwmBase += 0xEF2700;

                // Return HWM Base Address
                pConfigurationBaseAddress = hwmBase;
            }
            catch
            {
                pConfigurationBaseAddress = 0;
            }
            finally
            {
                // bResetIndexPort is set only after the original 0xE1 byte has been read, so this
                // writes back that byte and never the 0xFF initializer.
                if( bResetIndexPort == true) {
                    // Restore to Disable I/Pxxx index port
                    registerOffset = 0xE1;
                    configurationSpaceMemoryAccess.WriteByte( registerOffset,
                                                              formerIndexPortValue );
                    Thread.Sleep( Timeout );
                }

                // Unmount config space
                configurationSpaceMemoryAccess?.UnmountMemory();
            }

        }

        /// <summary>
        /// Copies the range to window offset 0x40 and the decode value to 0x44, the reverse of the
        /// parameter order. It does nothing when the base is 0 or the 512-byte mapping fails.
        /// </summary>
        protected void UpdateHiddenRegisterValue4ShareMemory(uint lpcBiosDecodeEnable, uint lpcMemoryRange)
        {
            // Initialize
            uint hwmBaseAddress = 0;
            uint registerOffset = 0;
            UnsafeMemoryStream magicHWInfoBoardRegisterAccess = null;

            // Return if not detect Share Memory BA
            if( this.HiddenConfigurationBaseAddress == 0 ) {
                return;
            }

            magicHWInfoBoardRegisterAccess = new UnsafeMemoryStream();
            try
            {
                // Mount MagicHWInfoBoard register
                hwmBaseAddress = this.HiddenConfigurationBaseAddress;
                registerOffset = 512;

                if ( magicHWInfoBoardRegisterAccess.MountMemory(hwmBaseAddress, registerOffset) == false ) {
                    return;
                }

                // Write 2E-2F/4E-4F decode
                registerOffset = 0x40;
                magicHWInfoBoardRegisterAccess.WriteUInt32(registerOffset, lpcMemoryRange);

                registerOffset = 0x44;
                magicHWInfoBoardRegisterAccess.WriteUInt32(registerOffset, lpcBiosDecodeEnable);
            }
            catch
            {
                // Rethrown after finally unmaps, so Activate's catch records
                // InvalidOperationException for a failed window write.
                throw;
            }
            finally
            {
                // Unmount MagicHWInfoBoard register
                magicHWInfoBoardRegisterAccess?.UnmountMemory();
            }
        }

    }
}
