using System;
using Norrano.ComputerSystemHardware.Processor;
using Norrano.ComputerSystemHardware.Processor.Amd;
using Norrano.ComputerSystemHardware.Processor.Intel;
using Norrano.EnvironmentControl.LowPinCount.Intel;
using Norrano.NativeFunctions;

namespace Norrano.EnvironmentControl.LowPinCount
{
    /// <summary>
    /// Base class for access to the chip's shared host memory (H2RAM). It also handles indexed
    /// register I/O through AddressRegister and DataRegister.
    /// </summary>
    class ITH2RamBase
    {
        #region Protected Constants
        protected const byte ITE_VENDOR_ID = 0x90;
        protected const byte ADDRESS_REGISTER_OFFSET = 0x05;
        protected const byte DATA_REGISTER_OFFSET = 0x06;
        protected const byte CONFIGURATION_REGISTER = 0x00;
        protected const byte VENDOR_ID_REGISTER = 0x58;
        #endregion

        #region Private Member
        private ISABridgeBase m_isaBridgeMgr;

        #endregion

        #region Constructors
        //
        // Summary:
        //     The Intel H2RAM constructor
        public ITH2RamBase()
        {
            // Subclasses may replace this name. Only the property is set here, and this class
            // never creates a mutex.
            MutexName = "ITH2RamBaseMutex";
        }
        #endregion
        #region Public Properties

        //
        // Summary:
        //     Gets the ITE chip model
        public ChipModels ChipModel { get; protected set; }
        //
        // Summary:
        //     Gets the ITE chip version
        public byte Version { get; protected set; }
        //
        // Summary:
        //     Gets supported H2RAM or not
        public bool Supported { get; protected set; }
        //
        // Summary:
        //     Gets the ITE chip base address
        public ushort BaseAddress { get; protected set; }
        //
        // Summary:
        //     Gets the ITE chip address register
        public ushort AddressRegister { get; protected set; }
        //
        // Summary:
        //     Gets the ITE chip data register
        public ushort DataRegister { get; protected set; }
        //
        // Summary:
        //     Gets the ITE chip GPIO address
        public ushort GpioAddress { get; protected set; }
        //
        // Summary:
        //     Gets the ITE chip H2RAM base address
        public uint H2RamBaseAddress { get; protected set; }
        //
        // Summary:
        //     Gets the ITE chip H2RAM map address
        public UInt64 H2RamPhysicalAddress { get; protected set; }
        //
        // Summary:
        //     Gets the ITE chip H2RAM address bits
        public ushort H2RamAddressBits { get; protected set; }

        public string MutexName { get; protected set; }
        #endregion

        /// <summary>
        /// Creates the ISA bridge helper for the current processor only once and reuses it
        /// afterwards. This returns false when the processor vendor or generation has no helper.
        /// </summary>
        private bool InitIsaBridgeObject()
        {
            bool bRes = false;

            ProcessorVendors processorVendor = ProcessorVendors.Intel;
            uint processorVersion = 0;

            IntelCodeNames intelCpuName = IntelCodeNames.Unknown;
            AmdCodeNames amdCpuName = AmdCodeNames.Unknown;
            AmdSocketTypes amdSocketType = AmdSocketTypes.Unknown;

            // Avoid duplicate Create ISABridgeBase obj.. //
            if (m_isaBridgeMgr != null)
            {
                bRes = true;
                return bRes;
            }

            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out processorVendor, out processorVersion);
            switch (processorVendor)
            {
                case ProcessorVendors.Intel:
                    IntelCPU.ToCodeName(processorVersion, out intelCpuName);
                    bRes = InitIsaBridgeObject(intelCpuName);
                    break;

                case ProcessorVendors.Amd:
                    AmdCPU.ToCodeName(processorVersion, ref amdCpuName, ref amdSocketType);
                    bRes = InitIsaBridgeObject(amdCpuName);
                    break;
            }

            return bRes;
        }

        /// <summary>
        /// Only Skylake gets its own bridge type. Sandy Bridge through Broadwell share one bridge.
        /// Any other code name returns false, and m_isaBridgeMgr stays null.
        /// </summary>
        private bool InitIsaBridgeObject(IntelCodeNames targetCodeName)
        {
            bool bRes = false;

            try
            {
                switch (targetCodeName)
                {
                    case IntelCodeNames.Skylake:
                        m_isaBridgeMgr = new Intel.SkylakeISABridge();
                        bRes = true;
                        break;

                    case IntelCodeNames.Broadwell:
                    case IntelCodeNames.Haswell:
                    case IntelCodeNames.IvyBridge:
                    case IntelCodeNames.SandyBridge:
                        m_isaBridgeMgr = new Intel.ISABridge();
                        bRes = true;
                        break;
                }
            }
            catch
            {
                bRes = false;
            }

            return bRes;
        }

        /// <summary>
        /// AMD processors are never supported, so shared-memory enabling always fails on them.
        /// </summary>
        private bool InitIsaBridgeObject(AmdCodeNames targetCodeName)
        {
            return false;
        }

        #region Protected Procedures
        //-----------------------------------------------------------------
        // Protected Procedures
        //-----------------------------------------------------------------
        //
        // Summary:
        //     Enable/Disable the shared memory.
        //
        // Parameters:
        //   bEnable:
        //     Enable/Disable the shared memory.
        //
        // Returns:
        //     true when success; otherwise, false.
        protected bool EnableShareMemory(bool bEnable)
        {
            bool bPreviousEnableStatus = false;
            return EnableShareMemory(bEnable, out bPreviousEnableStatus);
        }

        //
        // Summary:
        //     Enable/Disable the shared memory.
        //
        // Parameters:
        //   bEnable:
        //     Enable/Disable the shared memory.
        //
        //   pPreviousEnableStatus:
        //     Get previous status of the shared memory.
        //
        // Returns:
        //     true when success; otherwise, false.
        protected bool EnableShareMemory(bool bEnable, out bool pPreviousEnableStatus)
        {
            // When initialization fails, pPreviousEnableStatus stays false, so it cannot be told
            // apart from a real "was disabled" state.
            bool bRes = false;

            pPreviousEnableStatus = false;

            try
            {
                bRes = InitIsaBridgeObject();
                if (!bRes)
                    return bRes;

                // The result of the bridge call is not checked. Success here only means the bridge
                // exists and the call did not throw.
                m_isaBridgeMgr.EnableShareMemory(bEnable, out pPreviousEnableStatus);
            }
            catch
            {
                bRes = false;
            }

            return bRes;
        }

        //
        // Summary:
        //     Mounts the shared memory.
        //
        // Parameters:
        //   shareMemorySize:
        //     The size of shared memory that we need to allocate.
        //
        // Returns:
        //     true when success; otherwise, false.
        protected bool MountShareMemory(uint shareMemorySize)
        {
            bool bRes = false;

            if (H2RamBaseAddress == 0)
                return bRes;

            if (H2RamPhysicalAddress != 0)
                return bRes;

            if (shareMemorySize == 0)
                return bRes;

            try
            {
                // H2RamPhysicalAddress holds the returned mapped pointer, not a physical address.
                // The Ex accessors dereference it directly.
                H2RamPhysicalAddress = NativeYccMethods.MapMemEx((long)H2RamBaseAddress, (UInt64)shareMemorySize);
                bRes = true;
            }
            catch
            {
                bRes = false;
            }

            return bRes;
        }

        //
        // Summary:
        //     Un-mounts the shared memory.
        protected void UnmountShareMemory()
        {
            // Does nothing when nothing is mapped. The address is cleared even if the unmap
            // throws, so a later mount can proceed.
            if (H2RamPhysicalAddress == 0)
                return;

            try
            {
                NativeYccMethods.UnMapMemEx(H2RamPhysicalAddress);
                H2RamPhysicalAddress = 0;
            }
            catch
            {
                H2RamPhysicalAddress = 0;
            }
        }

        //
        // Summary:
        //     Read a byte.
        //
        // Parameters:
        //   register:
        //     Gets the register data.
        //
        // Returns:
        //     A value of a byte has been read..
        protected byte ReadByte(byte register, out bool valid)
        {
            byte dataValue = 0x00;
            valid = false;

            try
            {
                // This is index/data port access: write the register index, then read the data
                // port. Reading the address port back confirms the index latched. Another thread
                // writing in between would change the latched index.
                NativeYccMethods.gb_outp(AddressRegister, register);
                dataValue = (byte)NativeYccMethods.gb_inp(DataRegister);
                valid = register == NativeYccMethods.gb_inp(AddressRegister);
            }
            catch
            {
                dataValue = 0x00;
                valid = false;
            }

            return dataValue;
        }

        //
        // Summary:
        //     Write a byte.
        //
        // Parameters:
        //   register:
        //     Gets the register data.
        //
        //   value:
        //     Gets the value that needs to be WriteByte.
        //
        // Returns:
        //     true if succeeded; otherwise, false.
        protected bool WriteByte(byte register, byte value)
        {
            bool valid = false;

            try
            {
                // The order matters. The index must be latched before the value goes to the data
                // port. The read-back only confirms the index, not the stored value.
                NativeYccMethods.gb_outp(AddressRegister, register);
                NativeYccMethods.gb_outp(DataRegister, value);
                valid = register == NativeYccMethods.gb_inp(AddressRegister);
            }
            catch
            {
                valid = false;
            }

            return valid;
        }

        //
        // Summary:
        //     Read a byte.
        //
        // Parameters:
        //   spaceOffset:
        //     Gets the H2RAM space offset.
        //
        // Returns:
        //     A value of a byte has been read..
        protected unsafe byte ReadByteEx(int spaceOffset, out bool valid)
        {
            // The offset is not checked against the mapped size. Callers must keep spaceOffset
            // within the size that was mounted.
            byte bRes = 0x00;
            byte* pbValue = null;
            UInt64 iOffset = 0;

            valid = false;

            if (H2RamBaseAddress == 0)
                return bRes;

            if (H2RamPhysicalAddress == 0)
                return bRes;

            try
            {
                iOffset = (UInt64)spaceOffset;
                // This dereferences raw mapped memory. Both base and mapping must be nonzero,
                // which the checks above ensure.
                pbValue = (byte*)(H2RamPhysicalAddress + iOffset);
                bRes = *pbValue;
                valid = true;
            }
            catch
            {
                bRes = 0x00;
            }

            return bRes;
        }

        //
        // Summary:
        //     Write a byte.
        //
        // Parameters:
        //   spaceOffset:
        //     Gets the H2RAM space offset.
        //
        //   value:
        //     Gets the value that needs to be WriteByte.
        //
        // Returns:
        //     true if succeeded; otherwise, false.
        protected unsafe bool WriteByteEx(int spaceOffset, byte value)
        {
            // Writes go straight into the chip's shared memory. The same offset-range rule as
            // ReadByteEx applies.
            bool bRes = false;
            byte* pbValue = null;
            UInt64 iOffset = 0;

            if (H2RamBaseAddress == 0)
                return bRes;

            if (H2RamPhysicalAddress == 0)
                return bRes;

            try
            {
                iOffset = (UInt64)spaceOffset;
                pbValue = (byte*)(H2RamPhysicalAddress + iOffset);
                *pbValue = value;
                bRes = true;
            }
            catch
            {
                bRes = false;
            }

            return bRes;
        }

        //
        // Summary:
        //     Read a UInt32.
        //
        // Parameters:
        //   spaceOffset:
        //     Gets the H2RAM space offset.
        //
        // Returns:
        //     A UInt32 value that has been read.
        protected unsafe UInt32 ReadUInt32Ex(int spaceOffset, out bool valid)
        {
            UInt32 iRes = 0;
            UInt32* piValue = null;
            UInt64 iOffset = 0;

            valid = false;

            if (H2RamBaseAddress == 0)
                return iRes;

            if (H2RamPhysicalAddress == 0)
                return iRes;

            try
            {
                iOffset = (UInt64)spaceOffset;
                // Reads four bytes starting at the offset in native (little-endian) order. The
                // offset plus 4 must stay within the mounted size.
                piValue = (UInt32*)(H2RamPhysicalAddress + iOffset);
                iRes = *piValue;
                valid = true;
            }
            catch
            {
                iRes = 0;
            }

            return iRes;
        }

        //
        // Summary:
        //     Write a UInt32.
        //
        // Parameters:
        //   spaceOffset:
        //     Gets the H2RAM space offset.
        //
        //   value:
        //     Gets the value that needs to be written.
        //
        // Returns:
        //     true if succeeded; otherwise, false.
        protected unsafe bool WriteUInt32Ex(int spaceOffset, uint value)
        {
            bool bRes = false;
            UInt32* piValue = null;
            UInt64 iOffset = 0;

            if (H2RamBaseAddress == 0)
                return bRes;

            if (H2RamPhysicalAddress == 0)
                return bRes;

            try
            {
                iOffset = (UInt64)spaceOffset;
                // Writes four bytes in native order. The offset plus 4 must stay within the
                // mounted size.
                piValue = (UInt32*)(H2RamPhysicalAddress + iOffset);
                *piValue = value;
                bRes = true;
            }
            catch
            {
                bRes = false;
            }

            return bRes;
        }
        #endregion
    }
}
