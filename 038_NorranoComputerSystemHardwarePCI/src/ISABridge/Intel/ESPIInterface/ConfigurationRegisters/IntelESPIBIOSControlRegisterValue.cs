/*
 * Decodes a BIOS control register value for the eSPI variant. The setter reparses the same low
 * flags as the base class and also bits 10 and 11. Equality compares only the raw value, so two
 * objects with equal Value are equal however they were set.
 */
using Norrano.ComputerSystemHardware.PCI.ISABridge.Intel.LPCInterface.ConfigurationRegisters;

using System;

namespace Norrano.ComputerSystemHardware.PCI.ISABridge.Intel.ESPIInterface.ConfigurationRegisters
{
    internal class IntelESPIBIOSControlRegisterValue : IntelBIOSControlRegisterValue, IEquatable<IntelESPIBIOSControlRegisterValue>
    {
        public override uint Value
        {
            get { return m_registerValue; }
            // Replaces the base setter entirely, so every base flag is parsed again here; setting
            // the current value returns early without reparsing. Example: 0xC00 sets
            // BIOSWriteStatus and BIOSWriteReportingEnable and leaves the lower bool flags false.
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
                    BIOSWriteStatus = ((m_registerValue & 0x400u) != 0 ? true : false);
                    BIOSWriteReportingEnable = ((m_registerValue & 0x800u) != 0 ? true : false);
                }
            }
        }

        #region accessors
        public bool BIOSWriteStatus { get; protected set; }
        public bool BIOSWriteReportingEnable { get; protected set; }
        #endregion

        #region methods
        /// <summary>
        /// other must not be null.
        /// </summary>
        public bool Equals (IntelESPIBIOSControlRegisterValue other)
        {
            bool retValue = false;

            if (Value != other.Value)
                return retValue;
            retValue = true;
            return retValue;
        }
        #endregion
    }
}
