/*
 * Chooses a DDR4 or DDR5 XMP reader based on the memory type WMI reports, and forwards queries to
 * it. The process-wide instance is created lazily by Instance or CreateInstance, and whichever
 * runs first fixes the SMBus port. When no reader was made, the overridden getters return 0,
 * Reverved and None, and GetSupportStatus returns Unknown. Because ProfileSelection is forwarded,
 * the base class's cached lookup reads the inner reader's last stored result.
 */
using Norrano.ComputerSystemHardware.Memory.ExtremeMemoryProfile.DDR4;
using Norrano.ComputerSystemHardware.Memory.ExtremeMemoryProfile.DDR5;

namespace Norrano.ComputerSystemHardware.Memory.ExtremeMemoryProfile
{
    public class ExtremeMemoryProfileWrapper : ExtremeMemoryProfileBase
    {
        private static ExtremeMemoryProfileWrapper m_instance;

        /// <summary>
        /// Stays null unless the reported type is DDR4 or DDR5, and every override checks it first.
        /// </summary>
        private ExtremeMemoryProfileBase m_xmpManager;

        public ExtremeMemoryProfileWrapper()
            : this(0)
        { }

        public ExtremeMemoryProfileWrapper(uint targetSMBusBaseAddress)
        {
            WmiPhysicalMemory wmiResult = null;
            MemoryDeviceTypes deviceType = MemoryDeviceTypes.Reverved;

            this.m_xmpManager = null;

            wmiResult = WmiPhysicalMemory.Instance;
            if (wmiResult == null)
            {
                return;
            }

            // A converted type of 0 ends the constructor with no reader.
            deviceType = MemoryDeviceConverter.To(wmiResult.MemoryType);
            if (deviceType == 0)
            {
                return;
            }

            // DDR3 and all other types match no case, leaving m_xmpManager null.
            switch (deviceType)
            {
                case MemoryDeviceTypes.DDR4:
                    this.m_xmpManager = new DDR4ExtremeMemoryProfile(targetSMBusBaseAddress);
                    break;
                case MemoryDeviceTypes.DDR5:
                    this.m_xmpManager = new DDR5ExtremeMemoryProfile(targetSMBusBaseAddress);
                    break;
            }
        }

        public static ExtremeMemoryProfileWrapper Instance
        {
            // The first access builds the instance with port 0 and keeps it for every later call.
            get { return ExtremeMemoryProfileWrapper.m_instance ?? (ExtremeMemoryProfileWrapper.m_instance = new ExtremeMemoryProfileWrapper()); }
        }

        public static ExtremeMemoryProfileWrapper CreateInstance(uint smbusIoPort)
        {
            // Once an instance exists, smbusIoPort is ignored. For example, after Instance has
            // been read, CreateInstance(x) still returns the port-0 instance.
            if (ExtremeMemoryProfileWrapper.m_instance != null)
            {
                return ExtremeMemoryProfileWrapper.m_instance;
            }

            ExtremeMemoryProfileWrapper.m_instance = new ExtremeMemoryProfileWrapper(smbusIoPort);
            return ExtremeMemoryProfileWrapper.m_instance;
        }

        /// <summary>
        /// Gets the number of DIMM socket count. Return 0 if not supprt memory objects.
        /// </summary>
        /// <value>
        /// The dimm socket count.
        /// </value>
        public override uint DIMMSocketCount
        {
            get
            {
                if (this.m_xmpManager == null)
                {
                    return 0;
                }

                return this.m_xmpManager.DIMMSocketCount;
            }
        }

        /// <summary>
        /// Gets the type of the memory. Return <see cref="MemoryDeviceTypes.Reverved"/> if not supprt memory objects.
        /// </summary>
        /// <value>
        /// The type of the memory.
        /// </value>
        public override MemoryDeviceTypes MemoryType
        {
            get
            {
                if (this.m_xmpManager == null)
                {
                    return MemoryDeviceTypes.Reverved;
                }

                return this.m_xmpManager.MemoryType;
            }
        }

        /// <summary>
        /// Gets the profile selection. If not select any profile, return <see cref="ExtremeMemoryProfileOptions.None"/>
        /// </summary>
        /// <value>
        /// The profile selection.
        /// </value>
        public override ExtremeMemoryProfileOptions ProfileSelection
        {
            get
            {
                if (this.m_xmpManager == null)
                {
                    // Returns None here, while GetSupportStatus gives Unknown when there is no
                    // reader.
                    return ExtremeMemoryProfileOptions.None;
                }

                return this.m_xmpManager.ProfileSelection;
            }
        }

        public override void GetSupportStatus(out ExtremeMemoryProfileOptions pCurrentExtremeMemoryProfileOption)
        {
            // Unknown marks that no reader exists. With a reader, the inner class's result and its
            // own ProfileSelection update are passed through.
            pCurrentExtremeMemoryProfileOption = ExtremeMemoryProfileOptions.Unknown;

            if (this.m_xmpManager == null)
            {
                return;
            }

            this.m_xmpManager.GetSupportStatus(out pCurrentExtremeMemoryProfileOption);
        }
    }
}
