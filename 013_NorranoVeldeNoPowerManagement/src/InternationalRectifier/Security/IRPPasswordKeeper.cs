using System.Collections.Generic;

namespace Norrano.VeldeNo.PowerManagement.InternationalRectifier.Security
{
    /// <summary>
    /// Keeper of the password lock of the International Rectifier (IR3520x) controllers on the
    /// X299 boards (SMBus 0x74, 0x76, 0x78, 0x7A, 0x7E): whether a chip is locked, unlocking it
    /// for a sequence of writes and locking it again.
    /// Unlocking needs the chips' password, which this build does not hold (none is made up
    /// here), so the keeper reports itself unsupported: IsSupport and IsLock are false, Unlock and
    /// ReLock do nothing and return false, and the regulators go on without unlocking, as they do
    /// for a chip without a lock.
    /// </summary>
    public class IRPPasswordKeeper
    {
        private static IRPPasswordKeeper m_instance;

        private static readonly List<uint> ProtectedSlaveAddresses = new List<uint>() { 0x74, 0x76, 0x78, 0x7A, 0x7E };

        public IRPPasswordKeeper()
        {
            IsSupported = false;
        }

        public static IRPPasswordKeeper Instance
        {
            get { return m_instance ?? (m_instance = new IRPPasswordKeeper()); }
        }

        /// <summary>
        /// True when the keeper can unlock the IR chips (it holds their password).
        /// </summary>
        public bool IsSupported { get; private set; }

        /// <summary>
        /// True for a password-locked IR chip the keeper can open.
        /// </summary>
        public bool IsSupport(uint slaveAddress)
        {
            return IsSupported && ProtectedSlaveAddresses.Contains(slaveAddress);
        }

        public bool IsLock(uint slaveAddress)
        {
            return false;
        }

        public bool Unlock(uint slaveAddress)
        {
            return false;
        }

        public bool ReLock(uint slaveAddress)
        {
            return false;
        }
    }
}
