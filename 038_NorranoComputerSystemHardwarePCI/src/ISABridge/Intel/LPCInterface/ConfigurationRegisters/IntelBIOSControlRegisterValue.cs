/*
 * Holds a 32-bit BIOS control register value and splits it into flags whenever a new value is
 * assigned. The setter is the only place the flag properties are filled, using the Parse4 helpers
 * and inline masks. Derived classes override it to add bits, and Clone and Equals work only on the
 * raw value.
 */
using System;

namespace Norrano.ComputerSystemHardware.PCI.ISABridge.Intel.LPCInterface.ConfigurationRegisters
{
    internal class IntelBIOSControlRegisterValue : IEquatable<IntelBIOSControlRegisterValue>
    {
        /// <summary>
        /// Raw register bits; derived setters write this field directly.
        /// </summary>
        protected uint m_registerValue = 0u;

        #region properties
        public virtual uint Value
        {
            get { return m_registerValue; }
            // Assigning the value already held returns early. Bit layout: 0 WriteProtectDisable, 1
            // LockEnable, 2–3 AccessInterface, 4 TopSwap, 5 EnableInSMM, 6 BootBIOSDestination, 7
            // BIOSInterfaceLockDown. Example: 0x2B sets bits 0, 1 and 5, and AccessInterface
            // becomes (BusInterfaceTypes)2 from (0x2B & 0xC) >> 2.
            set
            {
                if (m_registerValue == value) return;
                else
                {
                    m_registerValue = value;
                    WriteProtectDisable = Parse4WriteProtectDisable (m_registerValue);
                    LockEnable = Parse4LockEnable (m_registerValue);
                    AccessInterface = Parse4AccessInterface (m_registerValue);
                    TopSwap = ((m_registerValue & 0x10u) != 0 ? true : false);
                    EnableInSMM = ((m_registerValue & 0x20u) != 0 ? true : false);
                    BootBIOSDestination = Parse4BootBIOSDestination (m_registerValue);
                    BIOSInterfaceLockDown = ((m_registerValue & 0x80u) != 0 ? true : false);
                }
            }
        }
        #endregion

        #region accessors
        public bool WriteProtectDisable { get; protected set; }
        public bool LockEnable { get; protected set; }
        public BusInterfaceTypes AccessInterface { get; protected set; }
        public bool TopSwap { get; protected set; }
        public bool EnableInSMM { get; protected set; }
        public BusInterfaceTypes BootBIOSDestination { get; protected set; }
        public bool BIOSInterfaceLockDown { get; protected set; }
        #endregion

        #region methods
        /// <summary>
        /// Copies through the Value setter, so the clone's flags are reparsed from the same bits.
        /// </summary>
        public virtual object Clone ()
        {
            return new IntelBIOSControlRegisterValue (){
                Value = Value
            };
        }

        public bool Equals (IntelBIOSControlRegisterValue other)
        {
            bool retValue = false;

            if (Value != other.Value)
                return retValue;
            retValue = true;
            return retValue;
        }

        /// <summary>
        /// Each Parse4 helper returns false, or LPC for the enum results, when the register is
        /// zero, before any bit is masked.
        /// </summary>
        protected bool Parse4WriteProtectDisable (uint sourceRegisterValue)
        {
            bool retValue = false;

            if (sourceRegisterValue == 0) return retValue;
            retValue = ((sourceRegisterValue & 0x0001u) != 0 ? true : false);
            return retValue;
        }

        protected bool Parse4LockEnable (uint sourceRegisterValue)
        {
            bool retValue = false;

            if (sourceRegisterValue == 0) return retValue;
            retValue = ((sourceRegisterValue & 0x0002u) != 0 ? true : false);
            return retValue;
        }

        protected BusInterfaceTypes Parse4AccessInterface (uint sourceRegisterValue)
        {
            BusInterfaceTypes retValue = BusInterfaceTypes.LPC;

            if (sourceRegisterValue == 0) return retValue;
            // Two-bit field: the result lies in the range 0 to 3 and is cast straight to
            // BusInterfaceTypes.
            retValue = (BusInterfaceTypes)(int)((sourceRegisterValue & 0x000C) >> 2);
            return retValue;
        }

        protected bool Parse4TopSwap (uint sourceRegisterValue)
        {
            bool retValue = false;

            if (sourceRegisterValue == 0) return retValue;
            retValue = ((sourceRegisterValue & 0x0010) != 0 ? true : false);
            return retValue;
        }

        protected BusInterfaceTypes Parse4BootBIOSDestination (uint sourceRegisterValue)
        {
            BusInterfaceTypes retValue = BusInterfaceTypes.LPC;

            if (sourceRegisterValue == 0) return retValue;
            retValue = (BusInterfaceTypes)(int)((sourceRegisterValue & 0x0040u) >> 6);
            return retValue;
        }

        private uint ZeroBit (uint value, int position)
        {
            return ((uint)(value & ~(0x1 << position)));
        }
        #endregion
    }
}
