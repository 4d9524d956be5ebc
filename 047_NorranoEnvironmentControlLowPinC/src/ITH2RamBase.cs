/*
 * Gives ITE chip classes two ways to reach chip registers: indexed byte access through the address
 * and data ports held in ECAddressMap, and direct pointer access to a physical memory window
 * mapped into this process. The window is set up in order: FunctionBaseAddress in
 * H2RAMBaseAddressSet must already be nonzero, EnableShareMemory turns sharing on through the ISA
 * bridge singleton, MountShareMemory maps the window and records its address and size in
 * PhysicalMemoryMap, and UnmountShareMemory releases it. Every Read/Write...Ex method refuses to
 * act until both the base address and the mapped address are nonzero. Failures come back as false
 * results or invalid flags, with exceptions caught inside each method.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    using Norrano.ComputerSystemHardware.PCI.ISABridge;
    using System;

    /// <summary>
    /// Holds the chip identity and access state that derived chip classes fill in through the
    /// protected setters.
    /// </summary>
    public class ITH2RamBase
    {
        #region Constants...
        protected const byte ITE_VENDOR_ID = 0x90;

        protected const byte CONFIGURATION_REGISTER = 0x00;
        protected const byte VENDOR_ID_REGISTER = 0x58;
        #endregion

        #region Variables...
        /// <summary>
        /// Fetched lazily on the first share-memory call and kept for the object's lifetime.
        /// </summary>
        private ISABridgeManagement m_isaBridgeManager = null;
        #endregion

        #region Constructors...
        /// <summary>
        /// The mutex name is stored on the address set, which is also where the MutexName property
        /// reads and writes it.
        /// </summary>
        public ITH2RamBase()
        {
            this.ECAddressMap = new EnvironmentControlerPort();
            this.H2RAMBaseAddressSet = new IT879xH2RAMBaseAddressSet();
            this.H2RAMBaseAddressSet.MutexName = @"ITH2RamBaseMutex";
        }
        #endregion

        #region Properties...
        public ITE.ChipModels ChipModel { get; protected set; }
        public byte Version { get; protected set; }
        public bool IsSupported { get; protected set; }
        public EnvironmentControlerPort ECAddressMap { get; protected set; }
        public ushort GpioAddress { get; protected set; }
        public IT879xH2RAMBaseAddressSet H2RAMBaseAddressSet { get; protected set; }

        // The names 045's H2RAM classes use for IsSupported and for the window's mutex name.
        public bool Supported { get { return this.IsSupported; } protected set { this.IsSupported = value; } }
        /// <summary>
        /// Has no storage of its own; it forwards to H2RAMBaseAddressSet, so setting either name
        /// changes both.
        /// </summary>
        public string MutexName { get { return this.H2RAMBaseAddressSet.MutexName; } protected set { this.H2RAMBaseAddressSet.MutexName = value; } }

        // Port and address values that the H2RAM classes of 045 set (ITH2RamAudioJack).
        public ushort BaseAddress { get; protected set; }
        public ushort AddressRegister { get; protected set; }
        public ushort DataRegister { get; protected set; }
        public UInt32 H2RamBaseAddress { get; protected set; }
        public UInt64 H2RamPhysicalAddress { get; protected set; }
        #endregion

        #region Private methods...
        /// <summary>
        /// Returns true at once when the bridge object is already cached; the first call takes the
        /// singleton and returns its IsSupported flag.
        /// </summary>
        private bool InitIsaBridgeObject()
        {
            if (m_isaBridgeManager != null)
            {
                return true;
            }

            m_isaBridgeManager = ISABridgeManagement.Instance;
            return m_isaBridgeManager.IsSupported;
        }
        #endregion

        #region ShareMemory...
        /// <summary>
        /// Convenience overload that discards the previous enable state.
        /// </summary>
        protected virtual bool EnableShareMemory(bool bEnable)
        {
            bool bResult = false;
            bool bOriginalEnableStatus = false;

            bResult = EnableShareMemory(bEnable, out bOriginalEnableStatus);

            return bResult;
        }

        /// <summary>
        /// The previous state is reported only when the bridge call is reached; an unavailable
        /// bridge or any exception yields false with pPreviousEnableStatus false.
        /// </summary>
        protected virtual bool EnableShareMemory(bool bEnable, out bool pPreviousEnableStatus)
        {
            bool bResult = false;
            pPreviousEnableStatus = false;

            try
            {
                bResult = InitIsaBridgeObject();
                if (bResult == false)
                {
                    return bResult;
                }

                bResult = m_isaBridgeManager.EnableShareMemory(bEnable, out pPreviousEnableStatus);
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Maps shareMemorySize bytes starting at FunctionBaseAddress. It returns false without
        /// mapping when the base address is 0, when a window is already mounted (Address nonzero),
        /// when the size is 0, or when MapMem returns a null pointer.
        /// </summary>
        protected virtual bool MountShareMemory(uint shareMemorySize)
        {
            bool bResult = false;

            IntPtr readMem_Mem = IntPtr.Zero;

            if (this.H2RAMBaseAddressSet.RegisterValue.FunctionBaseAddress == 0)
            {
                return bResult;
            }

            if (this.H2RAMBaseAddressSet.PhysicalMemoryMap.Address != 0)
            {
                return bResult;
            }

            if (shareMemorySize == 0)
            {
                return bResult;
            }

            try
            {
                readMem_Mem = Win32.YCC.NativeYccMethodWrapper.MapMem(this.H2RAMBaseAddressSet.RegisterValue.FunctionBaseAddress, shareMemorySize);
                if (readMem_Mem == IntPtr.Zero)
                {
                    return bResult;
                }

                // Both values are recorded because UnmountShareMemory hands them back to UnMapMem,
                // and a nonzero Address is what every Ex accessor tests before touching memory.
                this.H2RAMBaseAddressSet.PhysicalMemoryMap.Address = Convert.ToUInt64(readMem_Mem.ToInt64());
                this.H2RAMBaseAddressSet.PhysicalMemoryMap.Size = shareMemorySize;
                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Does nothing if no window is mounted. PhysicalMemoryMap is reset whether or not UnMapMem
        /// throws, so the object can be mounted again afterwards.
        /// </summary>
        protected virtual void UnmountShareMemory()
        {
            if (this.H2RAMBaseAddressSet.PhysicalMemoryMap.Address == 0)
            {
                return;
            }

            try
            {
                Win32.YCC.NativeYccMethodWrapper.UnMapMem(new IntPtr((long)this.H2RAMBaseAddressSet.PhysicalMemoryMap.Address), this.H2RAMBaseAddressSet.PhysicalMemoryMap.Size);
                this.H2RAMBaseAddressSet.PhysicalMemoryMap.Reset();
            }
            catch
            {
                this.H2RAMBaseAddressSet.PhysicalMemoryMap.Reset();
            }
        }

        /// <summary>
        /// Writes the register index to the address port, then reads the data port; the index must
        /// go first so the data port returns that register. valid is true when the address port
        /// reads back the same index; an exception returns 0 with valid false.
        /// </summary>
        protected byte ReadByte(byte register, out bool valid)
        {
            byte result = 0;

            valid = false;

            try
            {
                Win32.YCC.NativeYccMethodWrapper.gb_outp(ECAddressMap.AddressRegister, register);
                result = Win32.YCC.NativeYccMethodWrapper.gb_inp(ECAddressMap.DataRegister);

                valid = (register == Norrano.Win32.YCC.NativeYccMethodWrapper.gb_inp(ECAddressMap.AddressRegister));
            }
            catch
            {
                result = 0;
                valid = false;
            }

            return result;
        }

        /// <summary>
        /// Index first, then value, then the address port is read back; true means the index
        /// matched, which does not confirm the stored value itself.
        /// </summary>
        protected bool WriteByte(byte register, byte value)
        {
            bool bResult = false;

            try
            {
                Win32.YCC.NativeYccMethodWrapper.gb_outp(ECAddressMap.AddressRegister, register);
                Win32.YCC.NativeYccMethodWrapper.gb_outp(ECAddressMap.DataRegister, value);
                bResult = (register == Norrano.Win32.YCC.NativeYccMethodWrapper.gb_inp(ECAddressMap.AddressRegister));
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Reads one byte at PhysicalMemoryMap.Address + spaceOffset, so offset 0x10 reads the byte
        /// 16 past the mapped start. The offset is not compared with the mounted size, so callers
        /// must keep it inside the window given to MountShareMemory.
        /// </summary>
        protected virtual unsafe byte ReadByteEx(int spaceOffset, out bool valid)
        {
            byte registerValue = 0;
            byte* ptrValue = null;
            ulong tempValue = 0;

            valid = false;

            if (this.H2RAMBaseAddressSet.RegisterValue.FunctionBaseAddress == 0)
            {
                return registerValue;
            }

            if (this.H2RAMBaseAddressSet.PhysicalMemoryMap.Address == 0)
            {
                return registerValue;
            }

            try
            {
                tempValue = (ulong)spaceOffset;
                ptrValue = (byte*)(this.H2RAMBaseAddressSet.PhysicalMemoryMap.Address + tempValue);
                registerValue = *ptrValue;
                valid = true;
            }
            catch
            {
                registerValue = 0;
            }

            return registerValue;
        }

        /// <summary>
        /// Writes one byte at the mapped address plus spaceOffset under the same two preconditions;
        /// true only after the store completes.
        /// </summary>
        protected virtual unsafe bool WriteByteEx(int spaceOffset, byte value)
        {
            bool bResult = false;

            byte* ptrValue = null;
            ulong tempValue = 0;

            if (this.H2RAMBaseAddressSet.RegisterValue.FunctionBaseAddress == 0)
            {
                return bResult;
            }

            if (this.H2RAMBaseAddressSet.PhysicalMemoryMap.Address == 0)
            {
                return bResult;
            }

            try
            {
                tempValue = (ulong)spaceOffset;
                ptrValue = (byte*)(this.H2RAMBaseAddressSet.PhysicalMemoryMap.Address + tempValue);
                *ptrValue = value;
                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Two-byte read at the mapped address plus spaceOffset; offset and offset + 1 must both
        /// lie inside the window.
        /// </summary>
        protected virtual unsafe UInt16 ReadUInt16Ex(int spaceOffset, out bool valid)
        {
            UInt16 registerValue = 0;

            UInt16* ptrValue = null;
            ulong tempValue = 0;

            valid = false;

            if (this.H2RAMBaseAddressSet.RegisterValue.FunctionBaseAddress == 0)
            {
                return registerValue;
            }

            if (this.H2RAMBaseAddressSet.PhysicalMemoryMap.Address == 0)
            {
                return registerValue;
            }

            try
            {
                tempValue = (ulong)spaceOffset;
                ptrValue = (UInt16*)(this.H2RAMBaseAddressSet.PhysicalMemoryMap.Address + tempValue);
                registerValue = *ptrValue;
                valid = true;
            }
            catch
            {
                registerValue = 0;
            }

            return registerValue;
        }

        /// <summary>
        /// Two-byte store counterpart of ReadUInt16Ex, with the same gating and window rule.
        /// </summary>
        protected virtual unsafe bool WriteUInt16Ex(int spaceOffset, UInt16 value)
        {
            bool bResult = false;

            UInt16* ptrValue = null;
            ulong tempValue = 0;

            if (this.H2RAMBaseAddressSet.RegisterValue.FunctionBaseAddress == 0)
            {
                return bResult;
            }

            if (this.H2RAMBaseAddressSet.PhysicalMemoryMap.Address == 0)
            {
                return bResult;
            }

            try
            {
                tempValue = (ulong)spaceOffset;
                ptrValue = (UInt16*)(this.H2RAMBaseAddressSet.PhysicalMemoryMap.Address + tempValue);
                *ptrValue = value;
                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }
        /// <summary>
        /// Four-byte read; offset through offset + 3 must lie inside the mounted window.
        /// </summary>
        protected virtual unsafe UInt32 ReadUInt32Ex(int spaceOffset, out bool valid)
        {
            UInt32 registerValue = 0;

            UInt32* ptrValue = null;
            ulong tempValue = 0;

            valid = false;

            if (this.H2RAMBaseAddressSet.RegisterValue.FunctionBaseAddress == 0)
            {
                return registerValue;
            }

            if (this.H2RAMBaseAddressSet.PhysicalMemoryMap.Address == 0)
            {
                return registerValue;
            }

            try
            {
                tempValue = (ulong)spaceOffset;
                ptrValue = (UInt32*)(this.H2RAMBaseAddressSet.PhysicalMemoryMap.Address + tempValue);
                registerValue = *ptrValue;
                valid = true;
            }
            catch
            {
                registerValue = 0;
            }

            return registerValue;
        }

        /// <summary>
        /// Four-byte store counterpart of ReadUInt32Ex, with the same gating and window rule.
        /// </summary>
        protected virtual unsafe bool WriteUInt32Ex(int spaceOffset, UInt32 value)
        {
            bool bResult = false;

            UInt32* ptrValue = null;
            ulong tempValue = 0;

            if (this.H2RAMBaseAddressSet.RegisterValue.FunctionBaseAddress == 0)
            {
                return bResult;
            }

            if (this.H2RAMBaseAddressSet.PhysicalMemoryMap.Address == 0)
            {
                return bResult;
            }

            try
            {
                tempValue = (ulong)spaceOffset;
                ptrValue = (UInt32*)(this.H2RAMBaseAddressSet.PhysicalMemoryMap.Address + tempValue);
                *ptrValue = value;
                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }
        #endregion
    }
}
