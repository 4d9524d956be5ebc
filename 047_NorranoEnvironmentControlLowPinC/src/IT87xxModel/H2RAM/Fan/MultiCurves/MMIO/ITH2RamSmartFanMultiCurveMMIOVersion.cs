using System;
using Norrano.ComputerSystemHardware.PCI.ISABridge;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.H2RAM;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves.MMIO
{
    /// <summary>
    /// A internal class of interface of handling H2RAM SmartFan Multiple Curve Version for MMIO accessing.
    /// </summary>
    class ITH2RamSmartFanMultiCurveMMIOVersion : ITH2RamSmartFanMultiCurveVersion
    {
        /// <summary>
        /// Initializes a new instance of the Norrano.EnvironmentControl.LowPinCount.ITE.
        /// IT8783Model.MultiCurves.H2Ram.MMIO.ITH2RamSmartFanMultiCurveMMIOVersion class.
        /// </summary>
        public ITH2RamSmartFanMultiCurveMMIOVersion(ChipModels chip, UInt16 baseAddress, UInt32 h2ramAddressBits, Byte version)
        {
            // Like its base, this variant accepts only IT8791E and only reads the firmware
            // version.
            Boolean bChipIsSupported = false;
            Int32 mainVer = 0;
            Int32 subVer = 0;

            switch (chip)
            {
                case ChipModels.IT8791E:
                    bChipIsSupported = true;
                    break;
                default:
                    bChipIsSupported = false;
                    break;
            }

            // Another chip leaves the instance with default values and unsupported.
            if (!bChipIsSupported)
            {
                return;
            }
            //---------------------------
            // Init the global variables.
            //---------------------------
            this.ECAddressMap.BaseAddress = baseAddress;
            this.ChipModel = chip;
            this.Version = version;
            this.IsSupported = false;
            //---------------------------
            // Init H2RAM address bits
            //---------------------------
            this.H2RAMBaseAddressSet.RegisterValue.Value = h2ramAddressBits;
            //---------------------------
            // To fill Base Address
            // D3h(45)  IT879X Share Memory Space Base Address Hi
            // D4h(46)  IT879X Share Memory Space Base Address Mid  
            // Bit[23:16]-> *D4h(46) IT879X Share memory Base Address bit[31:24]
            // Bit[15:8] -> *D3h(45) IT879X Share memory Base Address bit[23:16]:
            //---------------------------
            this.H2RAMBaseAddressSet.RegisterValue.FunctionOffset = EC_SPACE_OFFSET_BASE;
            //---------------------------
            // Reset the last used memory map.
            //---------------------------
            this.H2RAMBaseAddressSet.PhysicalMemoryMap.Reset();
            //---------------------------
            // Check Firmware version
            //---------------------------
            this.RetrieveVersion(out mainVer, out subVer);
            this.MainVersion = mainVer;
            this.SubVersion = subVer;
            // Marked supported even when the version read returned zeros.
            this.IsSupported = true;

            return;
        }
        /// <summary>
        /// Retrieves a version number as firmware version number in a specified base address.
        /// </summary>
        /// <param name="pMainVersion">The referencee of System.Int32, a main firmware version number.</param>
        /// <param name="pSubVerxion">The referencee of System.Int32, a subversion firmware version number.</param>
        protected override void RetrieveVersion(out Int32 pMainVersion, out Int32 pSubVerxion)
        {
            // Reads the version by driving the bridge directly rather than through
            // EnableShareMemory, with its own locking and cleanup.
            Boolean bAccessSuccess = false;
            IT879xH2RAMBaseAddressRegisterValue h2ramBaseAddressRegisterValue = null;
            ISABridgeSwitchManagement h2ramMMIOManagement = null;
            Boolean bCreatedNew = false;
            System.Threading.Mutex mutex = null;
            Boolean bInitiallyOwned = false;

            // Zero is the fallback version on every failure path: lock, bridge, mount or
            // exception.
            pMainVersion = 0x00;
            pSubVerxion = 0x00;

            try
            {
                if (!String.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) ||
                    !String.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new System.Threading.Mutex(bInitiallyOwned, this.H2RAMBaseAddressSet.MutexName, out bCreatedNew);
                    // bInitiallyOwned is false, so the wait always runs whenever a mutex was
                    // created.
                    if (!(bInitiallyOwned && bCreatedNew))
                    {
                        mutex.WaitOne();
                    }
                }

                h2ramBaseAddressRegisterValue = new IT879xH2RAMBaseAddressRegisterValue(this.H2RAMBaseAddressSet.RegisterValue.Value);

                h2ramMMIOManagement = ISABridgeSwitchManagement.CreateInstance(LPCDeviceTypes.SuperIO2nd, h2ramBaseAddressRegisterValue.BaseAddress);
                // If the bridge is unsupported, the version stays 0.0 and the finally block still
                // releases the mutex.
                if (!h2ramMMIOManagement.IsSupported)
                {
                    return;
                }
                //---------------------------
                // Enables memory
                //---------------------------
                if (!h2ramMMIOManagement.Activate(DecodeAddressActionTypes.MMIO))
                {
                    return;
                }
                //---------------------------
                bAccessSuccess = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (!bAccessSuccess)
                {
                    return;
                }

                // The version is read only while the window is decoded and mounted.
                this.RetrieveVersion4SmartFan(out pMainVersion, out pSubVerxion);
                return;
            }
            catch (System.Exception)
            {
                // Any exception resets both numbers to zero, because an out value may have been
                // partly written before the throw.
                pMainVersion = 0x00;
                pSubVerxion = 0x00;
                return;
            }
            finally
            {
                //------------------------------
                // Free H2RAM function
                //------------------------------
                if (bAccessSuccess)
                {
                    this.UnmountShareMemory();
                }

                // Decoding is turned off whenever a bridge handle was created, including when the
                // earlier activation failed.
                if (h2ramMMIOManagement != null)
                {
                    h2ramMMIOManagement.Activate(DecodeAddressActionTypes.Normal);
                }

                if (mutex != null)
                {
                    // The mutex is released last, after all hardware state has been restored.
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
        }
    }
}
