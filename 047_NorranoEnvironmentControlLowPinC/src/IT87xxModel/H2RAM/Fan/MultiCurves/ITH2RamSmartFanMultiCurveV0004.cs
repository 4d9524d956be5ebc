using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves
{
    /// <summary>
    /// A versioin V0004 of interface of handling H2RAM SmartFan Multiple Curve.
    /// </summary>
    public class ITH2RamSmartFanMultiCurveV0004 : ITH2RamSmartFanMultiCurveV0002
    {
        /// <summary>
        /// Declares the offset address of first space of shared memory to set the temperture value of
        /// BIOS EC SmartFan Multiple Curve debug mode.
        /// </summary>
        protected const Int32 EC_SPACE_OFFSET_GPU_TEMPERATURE1 = 0x14;
        /// <summary>
        /// Declares the offset address of second space of shared memory to set the temperture value of
        /// BIOS EC SmartFan Multiple Curve debug mode.
        /// </summary>
        protected const Int32 EC_SPACE_OFFSET_GPU_TEMPERATURE2 = 0x0F;
        /// <summary>
        /// Imply the table of EC space offsets of graphic card temperature.
        /// </summary>
        protected List<Int32> m_gpuTemperatureSpaceOffsets;

        /// <summary>
        /// The minimum is left at the int default of 0, so GPU temperatures are clamped to the
        /// range 0..100.
        /// </summary>
        private int VAL_MIN_TEMPERATURE;
        private int VAL_MAX_TEMPERATURE = 100;

        /// <summary>
        /// Initializes a new instance of the Norrano.EnvironmentControl.LowPinCount.ITE.
        /// IT8783Model.MultiCurves.H2Ram.ITH2RamSmartFanMultiCurveV0004 class with H2RAM physical memory
        /// address information.
        /// </summary>
        /// <param name="chip">The referencee of Norrano.EnvironmentControl.LowPinCount.ITE.ChipModels.
        /// A specified platform Norrano.EnvironmentControl.LowPinCount.ITE.ChipModels.</param>
        /// <param name="baseAddress">The referencee of System.UInt16, a base address of LPC interface.</param>
        /// <param name="h2ramAddressBits">The referencee of System.UInt32, a block of address bits about
        /// H2RAM physical memory address.</param>
        /// <param name="version">The referencee of System.Byte, a parsing version as FAN version.</param>
        public ITH2RamSmartFanMultiCurveV0004(ChipModels chip, UInt16 baseAddress, UInt32 h2ramAddressBits, Byte version) : base(chip, baseAddress, h2ramAddressBits, version)
        {
            Boolean bVerIsSupported = false;
            Int32 mainVer = 0;
            Int32 subVer = 0;
            //---------------------------
            mainVer = this.MainVersion;
            subVer = this.SubVersion;

            if (mainVer != 0)
            {
                return;
            }

            // Only sub version 4 is accepted here, so a part the base class accepted with sub
            // version 3 ends up unsupported after this constructor.
            switch (subVer)
            {
                case 4:
                    bVerIsSupported = true;
                    break;
                default:
                    bVerIsSupported = false;
                    break;
            }
            if (!bVerIsSupported)
            {
                // IsSupported is set false explicitly, because the base constructor may have set
                // it true for sub version 3.
                this.IsSupported = false;
                return;
            }
            //---------------------------
            this.IsSupported = true;
            // The base tables are rebuilt first, then the GPU table; the base constructor skipped
            // this step for sub version 4.
            this.InitSymbolSpaceOffsets();
            this.InitSymbolSpaceOffsets4gpuTemperature();
        }
        /// <summary>
        /// Configures GPU temperature value of graphic device in order to understand each temperature.
        /// </summary>
        /// <param name="newGPUTemperatures">A specified temperature value of collection.</param>
        /// <returns>True if to configurae to set value successful; otherwise,return false.</returns>
        public Boolean SetGPUTemperature(List<Int32> newGPUTemperatures)
        {
            // Returns true if at least one GPU value was written, not only when all of them were.
            Boolean bIsSuccess = false;
            Boolean bAccessSuccess = false;
            Boolean bPreviousEnableStatus;
            System.Threading.Mutex mutex = null;
            Boolean bInitiallyOwned = false;
            Boolean bCreatedNew = false;
            //---------------------------
            // Validation checking
            //---------------------------
            if (!this.IsSupported)
            {
                return bIsSuccess;
            }
            //---------------------------
            // Validation checking
            //---------------------------
            if (this.m_gpuTemperatureSpaceOffsets == null)
            {
                return bIsSuccess;
            }
            //---------------------------
            // Validation checking
            //---------------------------
            if (newGPUTemperatures.Count > this.m_gpuTemperatureSpaceOffsets.Count)
            {
                return bIsSuccess;
            }

            //---------------------------
            // Validation checking
            //---------------------------
            if (newGPUTemperatures.Count == 0)
            {
                return bIsSuccess;
            }
            //---------------------------
            try
            {
                // This takes the same named mutex as the other accessors, so a batch of writes
                // runs as one locked section.
                if (!String.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) ||
                    !String.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new System.Threading.Mutex(bInitiallyOwned, this.H2RAMBaseAddressSet.MutexName, out bCreatedNew);
                    if (!(bInitiallyOwned && bCreatedNew))
                    {
                        mutex.WaitOne();
                    }
                }

                bIsSuccess = this.EnableShareMemory(true, out bPreviousEnableStatus);
                if (!bIsSuccess)
                {
                    return bIsSuccess;
                }
                bAccessSuccess = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (!bAccessSuccess)
                {
                    bIsSuccess = false;
                    return bIsSuccess;
                }

                bIsSuccess = false;
                // All values are written inside one mount; UpdateGPUTemperature does no locking or
                // mounting of its own.
                for (Int32 gpuIndex = 0; gpuIndex < newGPUTemperatures.Count; gpuIndex++)
                {
                    if (this.UpdateGPUTemperature(gpuIndex, newGPUTemperatures[gpuIndex]))
                    {
                        // A later failure does not clear an earlier success, so one good write
                        // makes the whole call return true.
                        bIsSuccess = true;
                    }
                }
            }
            catch
            {
                bIsSuccess = false;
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
                // The window is disabled and the lock released on every exit, including the early
                // returns above.
                this.EnableShareMemory(false);

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
                //---------------------------
                // Enable to use EC RAM as original way.
                //---------------------------
                this.EnableSoftwareOpertation(true);
            }
            return bIsSuccess;
        }
        /// <summary>
        /// Configures a property of GPU temperature value of graphic device that is index of graphic devices in order
        /// to understand each temperature.
        /// </summary>
        /// <param name="gpuIndex">The referencee of System.Int32, a index of graphic device.</param>
        /// <param name="newGPUTemperature">The referencee of System.Int32, a specified value of temperature
        /// that maximum value and minimum value of temperature should be between 0(the minumum temperature) and 100(Maximum temperature)</param>
        /// <returns>True if to configure a temperature value of a graphic card success; otherwise,return false.</returns>
        public Boolean SetGPUTemperature(Int32 gpuIndex, Int32 newGPUTemperature)
        {
            // This single-value form takes the lock, enables and mounts shared memory around a
            // single UpdateGPUTemperature call.
            Boolean bIsSuccess = false;
            Boolean bAccessSuccess = false;
            Boolean bPreviousEnableStatus;
            System.Threading.Mutex mutex = null;
            Boolean bInitiallyOwned = false;
            Boolean bCreatedNew = false;
            //---------------------------
            // Validation checking
            //---------------------------
            if (!this.IsSupported)
            {
                return bIsSuccess;
            }
            //---------------------------
            // Validation checking
            //---------------------------
            if (this.m_gpuTemperatureSpaceOffsets == null)
            {
                return bIsSuccess;
            }
            //---------------------------
            // Validation checking
            //---------------------------
            if (gpuIndex >= this.m_gpuTemperatureSpaceOffsets.Count)
            {
                return bIsSuccess;
            }
            //---------------------------
            try
            {
                if (!String.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) ||
                    !String.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new System.Threading.Mutex(bInitiallyOwned, this.H2RAMBaseAddressSet.MutexName, out bCreatedNew);
                    if (!(bInitiallyOwned && bCreatedNew))
                    {
                        mutex.WaitOne();
                    }
                }

                bIsSuccess = this.EnableShareMemory(true, out bPreviousEnableStatus);
                if (!bIsSuccess)
                {
                    return bIsSuccess;
                }
                bAccessSuccess = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (!bAccessSuccess)
                {
                    bIsSuccess = false;
                    return bIsSuccess;
                }

                // The result reflects only this one write.
                bIsSuccess = this.UpdateGPUTemperature(gpuIndex, newGPUTemperature);
            }
            catch
            {
                bIsSuccess = false;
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
                this.EnableShareMemory(false);

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
                //---------------------------
                // Enable to use EC RAM as original way.
                //---------------------------
                this.EnableSoftwareOpertation(true);
            }
            return bIsSuccess;
        }

        /// <summary>
        /// Inits buffers about the space offset address of GPU temperatures.
        /// </summary>
        protected virtual void InitSymbolSpaceOffsets4gpuTemperature()
        {
            //---------------------------
            // Space offset address of temperature in order to simulate BIOS SmartFan.
            //---------------------------
            if (this.m_gpuTemperatureSpaceOffsets == null)
            {
                this.m_gpuTemperatureSpaceOffsets = new List<Int32>();
            }
            //---------------------------
            if (this.m_gpuTemperatureSpaceOffsets.Count > 0)
            {
                this.m_gpuTemperatureSpaceOffsets.Clear();
            }
            //---------------------------
            this.m_gpuTemperatureSpaceOffsets.Add(ITH2RamSmartFanMultiCurveV0004.EC_SPACE_OFFSET_GPU_TEMPERATURE1);
            this.m_gpuTemperatureSpaceOffsets.Add(ITH2RamSmartFanMultiCurveV0004.EC_SPACE_OFFSET_GPU_TEMPERATURE2);
        }
        /// <summary>
        /// Configures a property of GPU temperature value of graphic device that is index of graphic devices in order
        /// to understand each temperature.
        /// </summary>
        /// <param name="gpuIndex">The referencee of System.Int32, a index of graphic device.</param>
        /// <param name="newGPUTemperature">The referencee of System.Int32, a specified value of temperature
        /// that maximum value and minimum value of temperature should be between 0(the minumum temperature) and 100(Maximum temperature)</param>
        /// <returns>True if to configure a temperature value of a graphic card success; otherwise,return false.</returns>
        protected Boolean UpdateGPUTemperature(Int32 gpuIndex, Int32 newGPUTemperature)
        {
            Boolean bIsSuccess = false;
            Int32 spaceOffset;
            byte inputData;
            //---------------------------
            // Validation checking
            //---------------------------
            if (!this.IsSupported)
            {
                return bIsSuccess;
            }
            //---------------------------
            // Validation checking
            //---------------------------
            if (this.m_gpuTemperatureSpaceOffsets == null)
            {
                return bIsSuccess;
            }
            //---------------------------
            // Validation checking
            //---------------------------
            if (gpuIndex >= this.m_gpuTemperatureSpaceOffsets.Count)
            {
                return bIsSuccess;
            }
            //---------------------------
            try
            {
                //---------------------------
                // Converts a type of value
                //---------------------------
                inputData = Convert.ToByte(newGPUTemperature);
                //---------------------------
                if (inputData > VAL_MAX_TEMPERATURE)
                {
                    inputData = Convert.ToByte(VAL_MAX_TEMPERATURE);
                }
                else if (inputData < VAL_MIN_TEMPERATURE)
                {
                    inputData = Convert.ToByte(VAL_MIN_TEMPERATURE);
                }
                //---------------------------
                // Inits a buffer
                // Checks status
                //---------------------------
                spaceOffset = this.m_gpuTemperatureSpaceOffsets[gpuIndex];

                bIsSuccess = this.WriteByteEx(spaceOffset, inputData);
                //---------------------------
            }
            catch
            {
                bIsSuccess = false;
            }
            return bIsSuccess;
        }
    }
}
