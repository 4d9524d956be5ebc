/*
 * Switches the memory decode registers of the LPC bridge at PCI bus 0, device 20, function 3
 * between a Normal and an MMIO setup, and can put back the values it found there. Activate and
 * IsDecodeEnable take a named system mutex, read configuration offsets 0x48, 0x60 and 0x6C into a
 * parameter object, compare them with the stored IoMemPort setup through CheckEnable, and write
 * new values through UpdateRegisterValue4MemoryDecode. The first MMIO switch saves the old
 * registers in BackupConfigurationRegisterParameter; Restore writes them back and Normal discards
 * them. State records the outcome of the last call.
 */
using Norrano.ComputerSystemHardware.PCI.ISABridge;
using Norrano.ComputerSystemHardware.PCI.ISABridge.Amd;

using System;
using System.Threading;

namespace Norrano.ComputerSystemHardware.PCI.ISABridge.Amd.LPCInterface
{
    /// <summary>
    /// Holds one IoMemPort setup, with a Normal and an MMIO value per address register, and one
    /// backup slot. If IoMemPort has a zero enable mask, IsDecodeEnable and Activate return false
    /// without touching hardware.
    /// </summary>
    public class AmdISABridgeSwitch : ISABridgeSwitchBase
    {
        #region constructors
        /// <summary>
        /// newIoMemPortConfig must not be null, because its enable mask is read at once. Its values
        /// are copied into a fresh object, so later changes to the caller's object do not reach
        /// this switch.
        /// </summary>
        public AmdISABridgeSwitch (LPCDeviceTypes newLPCDeviceType
            , AmdLPCIoMemPortConfig newIoMemPortConfig)
        {
            // The target function is fixed here, and every register read and write in this class
            // is passed DeviceAddress.
            DeviceAddress.BusNumber = 0;
            DeviceAddress.DeviceNumber = 20;
            DeviceAddress.FunctionNumber = 3;

            // A named mutex is system-wide, so any code that opens a mutex of the same name is
            // serialized with Activate and IsDecodeEnable.
            MutexName = "ISABridge";
            Timeout = TimeSpan.FromMilliseconds (1);

            State = DecodeAddressActionTypes.None;

            LPCDeviceType = newLPCDeviceType;
            IoMemPort = new AmdLPCIoMemPortConfig ();
            BackupConfigurationRegisterParameter = new AmdISABridgeConfigRegisterParameterBackup ();
            
            // With a zero enable mask, IoMemPort keeps the zero mask from its constructor. That
            // makes IsDecodeEnable and Activate return false at their first check.
            if (newIoMemPortConfig.IoMemPortDecodeEnable == 0) return;

            IoMemPort.IoMemPortDecodeEnable = newIoMemPortConfig.IoMemPortDecodeEnable;
            IoMemPort.PCIMemoryStartAddressForLpcTargetCycles.Normal = newIoMemPortConfig.PCIMemoryStartAddressForLpcTargetCycles.Normal;
            IoMemPort.PCIMemoryStartAddressForLpcTargetCycles.MMIO = newIoMemPortConfig.PCIMemoryStartAddressForLpcTargetCycles.MMIO;
            IoMemPort.ROMAddressRange2.Normal = newIoMemPortConfig.ROMAddressRange2.Normal;
            IoMemPort.ROMAddressRange2.MMIO = newIoMemPortConfig.ROMAddressRange2.MMIO;
        }
        #endregion

        #region properties
        #endregion

        #region accessors
        /// <summary>
        /// The setup that is compared with the hardware and written to it; the constructor fills
        /// it.
        /// </summary>
        public AmdLPCIoMemPortConfig IoMemPort { get; protected set; }
        /// <summary>
        /// Holds the registers as they were read before the first MMIO switch; KeepFlag tells
        /// whether that snapshot is live.
        /// </summary>
        public AmdISABridgeConfigRegisterParameterBackup BackupConfigurationRegisterParameter { get; protected set; }
        #endregion

        #region methods
        /// <summary>
        /// Reports whether the hardware currently matches the MMIO half of IoMemPort; the Normal
        /// half is not checked here. A throw while the mutex is held returns false and sets State
        /// to InvalidOperationException.
        /// </summary>
        public override bool IsDecodeEnable ()
        {
            bool retValue = false;
            AmdISABridgeConfigRegisterParameter currentConfigRegisterParameter = null;

            bool bCreateNew = false;
            Mutex deviceFileCreationMutex = null;
            bool bInitiallyOwned = false;

            if (IoMemPort.IoMemPortDecodeEnable == 0) return retValue;

            try
            {
                #region 1.
                // bInitiallyOwned is false, so the condition below is always true. WaitOne
                // therefore always blocks until the mutex is free, whether or not this call
                // created it.
                deviceFileCreationMutex = new Mutex (bInitiallyOwned, MutexName, out bCreateNew);
                if (!(bInitiallyOwned && bCreateNew))
                    deviceFileCreationMutex.WaitOne ();
                #endregion

                RetrieveRegisterValue4MemoryDecode (DeviceAddress, out currentConfigRegisterParameter);
                #region retrieved current PCR
                if (currentConfigRegisterParameter != null)
                {
                    retValue = CheckEnable (IoMemPort, currentConfigRegisterParameter, DecodeAddressActionTypes.MMIO);
                }
                #endregion
            }
            catch
            {
                retValue = false;
                State = DecodeAddressActionTypes.InvalidOperationException;
            }
            finally
            {
                #region release the acquired mutex
                // The release runs on every path once the mutex exists, including a throw from a
                // register access, so other users of the named mutex are not left blocked.
                if (deviceFileCreationMutex != null)
                {
                    deviceFileCreationMutex.ReleaseMutex ();
                    deviceFileCreationMutex.Close ();
                    deviceFileCreationMutex = null;
                }
                #endregion
            }

            return retValue;
        }

        /// <summary>
        /// Applies one setup. MMIO writes the MMIO values only when the hardware does not already
        /// match them. Normal writes the Normal values every time. Restore writes back the saved
        /// registers if a backup exists. Returns true for these three selections, and false for any
        /// other selection or when a step throws.
        /// </summary>
        public override bool Activate (DecodeAddressActionTypes setupSelection)
        {
            bool retValue = false;
            AmdISABridgeConfigRegisterParameter currentConfigRegisterParameter = null;
            AmdISABridgeConfigRegisterParameter localConfigRegisterParameter = null;
            DecodeAddressActionTypes currentDecodeAddressSelection = DecodeAddressActionTypes.None;

            bool bCreateNew = false;
            Mutex deviceFileCreationMutex = null;
            bool bInitiallyOwned = false;

            if (IoMemPort.IoMemPortDecodeEnable == 0) return retValue;

            try
            {
                #region 1.
                // Same blocking acquire as in IsDecodeEnable.
                deviceFileCreationMutex = new Mutex (bInitiallyOwned, MutexName, out bCreateNew);
                if (!(bInitiallyOwned && bCreateNew))
                    deviceFileCreationMutex.WaitOne ();
                #endregion

                #region 2.
                switch (setupSelection)
                {
                    case DecodeAddressActionTypes.MMIO:
                        // The read always creates a new object, so currentConfigRegisterParameter
                        // is not null here. It keeps the pre-change values that the backup below
                        // copies.
                        RetrieveRegisterValue4MemoryDecode (DeviceAddress, out currentConfigRegisterParameter);
                        // CheckEnable needs the enable bit set and both address registers equal to
                        // the MMIO targets. If they already match, nothing is written and no
                        // backup is taken.
                        if (!CheckEnable (IoMemPort, currentConfigRegisterParameter, setupSelection))
                        {
                            localConfigRegisterParameter = new AmdISABridgeConfigRegisterParameter ()
                            {
                                IoMemPortDecodeEnable = IoMemPort.IoMemPortDecodeEnable,
                                PCIMemoryStartAddressForLpcTargetCycles = IoMemPort.PCIMemoryStartAddressForLpcTargetCycles.MMIO,
                                ROMAddressRange2 = IoMemPort.ROMAddressRange2.MMIO
                            };

                            // The write comes before the backup is stored. If it throws, KeepFlag
                            // stays false, and the next MMIO attempt rereads the registers and
                            // takes the snapshot then.
                            UpdateRegisterValue4MemoryDecode (DeviceAddress, setupSelection, localConfigRegisterParameter);

                            // Only the first MMIO switch after a Reset saves a backup, so repeated
                            // MMIO activations keep the oldest register values for Restore. When a
                            // backup is already held, this branch leaves State as it was.
                            if (!BackupConfigurationRegisterParameter.KeepFlag)
                            {
                                BackupConfigurationRegisterParameter.Parameter.IoMemPortDecodeEnable = currentConfigRegisterParameter.IoMemPortDecodeEnable;
                                BackupConfigurationRegisterParameter.Parameter.PCIMemoryStartAddressForLpcTargetCycles = currentConfigRegisterParameter.PCIMemoryStartAddressForLpcTargetCycles;
                                BackupConfigurationRegisterParameter.Parameter.ROMAddressRange2 = currentConfigRegisterParameter.ROMAddressRange2;

                                BackupConfigurationRegisterParameter.KeepFlag = true;
                                State = setupSelection;
                            }
                        }
                        else
                        {
                            // The hardware is already in the MMIO setup, so only State is brought
                            // in line.
                            if (State != setupSelection)
                                State = setupSelection;
                        }
                        retValue = true;
                        break;
                    // Normal discards any backup first. A later Restore then has nothing to write
                    // and only rereads the hardware to set State.
                    case DecodeAddressActionTypes.Normal:
                        if (BackupConfigurationRegisterParameter.KeepFlag)
                            BackupConfigurationRegisterParameter.Reset ();

                        localConfigRegisterParameter = new AmdISABridgeConfigRegisterParameter ();
                        localConfigRegisterParameter.IoMemPortDecodeEnable = IoMemPort.IoMemPortDecodeEnable;
                        localConfigRegisterParameter.PCIMemoryStartAddressForLpcTargetCycles = IoMemPort.PCIMemoryStartAddressForLpcTargetCycles.Normal;
                        localConfigRegisterParameter.ROMAddressRange2 = IoMemPort.ROMAddressRange2.Normal;
                        // The Normal values are written even when the hardware already holds them.
                        UpdateRegisterValue4MemoryDecode (DeviceAddress, setupSelection, localConfigRegisterParameter);

                        State = setupSelection;
                        retValue = true;
                        break;
                    // Restore writes the saved 0x48 value whole, not just its enable bit. It then
                    // derives State from a fresh read, so State becomes MMIO, Normal or None
                    // depending on what the registers now hold.
                    case DecodeAddressActionTypes.Restore:
                        if (BackupConfigurationRegisterParameter.KeepFlag)
                        {
                            UpdateRegisterValue4MemoryDecode (DeviceAddress, setupSelection, BackupConfigurationRegisterParameter.Parameter);
                            BackupConfigurationRegisterParameter.Reset ();
                        }
                        RetrieveCurrentDecodeAddressAction (DeviceAddress, IoMemPort, out currentDecodeAddressSelection);
                        State = currentDecodeAddressSelection;
                        retValue = true;
                        break;
                    // Any other selection, including None, writes nothing and returns false.
                    default:
                        retValue = false;
                        State = DecodeAddressActionTypes.None;
                        break;
                }
                #endregion
            }
            catch
            {
                // A throw from any register access, or from the argument checks in
                // UpdateRegisterValue4MemoryDecode, lands here. Registers already written by a
                // partial update are not rolled back.
                retValue = false;
                State = DecodeAddressActionTypes.InvalidOperationException;
            }
            finally
            {
                #region releae the acquired mutex
                if (deviceFileCreationMutex != null)
                {
                    deviceFileCreationMutex.ReleaseMutex ();
                    deviceFileCreationMutex.Close ();
                    deviceFileCreationMutex = null;
                }
                #endregion
            }

            return retValue;
        }

        /// <summary>
        /// Reads the hardware without the named mutex and without checking the IoMemPort enable
        /// mask. The out value is set to None before the first read, so it stays None when a read
        /// throws.
        /// </summary>
        public override bool GetCurrentState (out DecodeAddressActionTypes pCurrentDecodeAddressSelection)
        {
            bool retValue = false;

            pCurrentDecodeAddressSelection = DecodeAddressActionTypes.None;

            try
            {
                RetrieveCurrentDecodeAddressAction (DeviceAddress, IoMemPort, out pCurrentDecodeAddressSelection);
                retValue = true;
            }
            catch
            {
                retValue = false;
            }

            return retValue;
        }

        /// <summary>
        /// Writes one parameter set to offsets 0x48, 0x60 and 0x6C, in that order. For Normal and
        /// MMIO, the 0x48 value is a read-modify-write that keeps all other bits; for Restore, the
        /// saved 0x48 value is written whole. None, InvalidOperationException and any selection the
        /// switch does not name throw ArgumentException before any write.
        /// </summary>
        protected void UpdateRegisterValue4MemoryDecode (PCIAddress targetPCIAddress
            , DecodeAddressActionTypes decodeAddressSelection
            , AmdISABridgeConfigRegisterParameter currentConfigRegisterParameter)
        {
            uint writeAddress = 0;
            uint writeValue = 0;
            bool checkOKFlag = false;

            if (decodeAddressSelection == DecodeAddressActionTypes.None ||
                decodeAddressSelection == DecodeAddressActionTypes.InvalidOperationException)
                throw new ArgumentException ();

            switch (decodeAddressSelection)
            {
                case DecodeAddressActionTypes.Normal:
                case DecodeAddressActionTypes.MMIO:
                    writeAddress = 0x48;
                    // & binds tighter than |, so this is (read & ~0x20) | mask: bit 0x20 is
                    // cleared and the mask is ORed in. Example: a read of 0x00000005 with mask
                    // 0x20 gives 0x00000025; a mask of 0 would leave that bit cleared.
                    writeValue = (PCIConfigurationSpaceAccess.ReadUInt32(targetPCIAddress, writeAddress) & (~(uint)0x20) | currentConfigRegisterParameter.IoMemPortDecodeEnable);
                    checkOKFlag = true;
                    break;
                case DecodeAddressActionTypes.Restore:
                    writeValue = currentConfigRegisterParameter.IoMemPortDecodeEnable;

                    checkOKFlag = true;
                    break;
            }

            // checkOKFlag is false here only for a selection that the switch above does not name.
            if (!checkOKFlag) throw new ArgumentException ();

            writeAddress = 0x48;
            PCIConfigurationSpaceAccess.WriteUInt32 (targetPCIAddress, writeAddress, writeValue);

            writeAddress = 0x60;
            PCIConfigurationSpaceAccess.WriteUInt32 (targetPCIAddress, writeAddress, currentConfigRegisterParameter.PCIMemoryStartAddressForLpcTargetCycles);

            writeAddress = 0x6C;
            PCIConfigurationSpaceAccess.WriteUInt32 (targetPCIAddress, writeAddress, currentConfigRegisterParameter.ROMAddressRange2);
        }

        /// <summary>
        /// Reads the three registers into a new object. The 0x48 field holds the full register, not
        /// only the enable bit, and that full value is what Restore later writes back.
        /// </summary>
        protected void RetrieveRegisterValue4MemoryDecode (PCIAddress targetPCIAddress
            , out AmdISABridgeConfigRegisterParameter pCurrentConfigRegisterParameter)
        {
            uint readAddress = 0;
            uint readValue = 0;

            pCurrentConfigRegisterParameter = new AmdISABridgeConfigRegisterParameter ();

            readAddress = 0x48; readValue = PCIConfigurationSpaceAccess.ReadUInt32 (targetPCIAddress, readAddress);
            pCurrentConfigRegisterParameter.IoMemPortDecodeEnable = readValue;

            readAddress = 0x60; readValue = PCIConfigurationSpaceAccess.ReadUInt32 (targetPCIAddress, readAddress);
            pCurrentConfigRegisterParameter.PCIMemoryStartAddressForLpcTargetCycles = readValue;

            readAddress = 0x6C; readValue = PCIConfigurationSpaceAccess.ReadUInt32 (targetPCIAddress, readAddress);
            pCurrentConfigRegisterParameter.ROMAddressRange2 = readValue;
        }

        /// <summary>
        /// Returns true only when the 0x48 value shares a set bit with the setup's enable mask and
        /// both address registers equal the targets for the selection. A zero register value never
        /// counts as a match, even against a zero target. A selection other than Normal or MMIO
        /// leaves the targets at 0, so it always yields false.
        /// </summary>
        protected bool CheckEnable (AmdLPCIoMemPortConfig ioMemPortConfig
            , AmdISABridgeConfigRegisterParameter currentConfigRegisterParameter
            , DecodeAddressActionTypes decodeAddressSelection)
        {
            bool retValue = false;
            uint isEnable = 0;
            bool checkValue1 = false, checkValue2 = false;
            uint targetMemoryBaseAddress = 0;
            uint targetRomAddressRange2 = 0;

            #region 1.
            // Example: a register value of 0x25 ANDed with mask 0x20 gives 0x20, which passes. A
            // zero register skips the AND and leaves isEnable at 0, so the method returns false.
            if (currentConfigRegisterParameter.IoMemPortDecodeEnable > 0)
                isEnable = (currentConfigRegisterParameter.IoMemPortDecodeEnable & ioMemPortConfig.IoMemPortDecodeEnable);
            if (isEnable <= 0) return retValue;
            #endregion

            switch (decodeAddressSelection)
            {
                case DecodeAddressActionTypes.Normal:
                    targetMemoryBaseAddress = ioMemPortConfig.PCIMemoryStartAddressForLpcTargetCycles.Normal;
                    targetRomAddressRange2 = ioMemPortConfig.ROMAddressRange2.Normal;
                    break;
                case DecodeAddressActionTypes.MMIO:
                    targetMemoryBaseAddress = ioMemPortConfig.PCIMemoryStartAddressForLpcTargetCycles.MMIO;
                    targetRomAddressRange2 = ioMemPortConfig.ROMAddressRange2.MMIO;
                    break;
            }

            if (currentConfigRegisterParameter.PCIMemoryStartAddressForLpcTargetCycles > 0)
                checkValue1 = (currentConfigRegisterParameter.PCIMemoryStartAddressForLpcTargetCycles == targetMemoryBaseAddress);
            if (currentConfigRegisterParameter.ROMAddressRange2 > 0)
                checkValue2 = (currentConfigRegisterParameter.ROMAddressRange2 == targetRomAddressRange2);
            retValue = (checkValue1 && checkValue2);

            return retValue;
        }

        /// <summary>
        /// Classifies the live registers. MMIO is tested first, so when the MMIO and Normal targets
        /// are equal the result is MMIO; None means neither setup matches.
        /// </summary>
        protected void RetrieveCurrentDecodeAddressAction (PCIAddress targetPCIAddress
            , AmdLPCIoMemPortConfig ioMemPortConfig
            , out DecodeAddressActionTypes pCurrentDecodeAddressSelection)
        {
            AmdISABridgeConfigRegisterParameter currentConfigRegisterParameter = null;

            pCurrentDecodeAddressSelection = DecodeAddressActionTypes.None;

            #region retrieve PCR_I/O or PCR_Memory
            RetrieveRegisterValue4MemoryDecode (DeviceAddress, out currentConfigRegisterParameter);
            #endregion

            if (currentConfigRegisterParameter == null) return;

            if (CheckEnable (ioMemPortConfig, currentConfigRegisterParameter, DecodeAddressActionTypes.MMIO))
            {
                pCurrentDecodeAddressSelection = DecodeAddressActionTypes.MMIO;
                return;
            }
            if (CheckEnable (ioMemPortConfig, currentConfigRegisterParameter, DecodeAddressActionTypes.Normal))
            {
                pCurrentDecodeAddressSelection = DecodeAddressActionTypes.Normal;
                return;
            }

            pCurrentDecodeAddressSelection = DecodeAddressActionTypes.None;
        }
        #endregion
    }
}
