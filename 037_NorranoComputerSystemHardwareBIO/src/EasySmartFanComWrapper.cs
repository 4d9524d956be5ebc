using System;

namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods
{
    /// <summary>
    /// Lazily created wrapper over the smart-fan group count and notice calls. The helper objects
    /// are created only on first use.
    /// </summary>
    public class EasySmartFanComWrapper : IEasySmartFan
    {
        private static EasySmartFanComWrapper m_instance;
        private EasySmartFanGroupId m_groupMgr;
        private EasySmartFanNotice m_triggerManager;


        public EasySmartFanComWrapper()
        {
        }

        /// <summary>
        /// The lazy creation has no locking, so two threads calling this at the same time can each
        /// build an instance.
        /// </summary>
        public static EasySmartFanComWrapper Instance
        {
            get { return m_instance ?? (m_instance = new EasySmartFanComWrapper()); }
        }

        /// <summary>
        /// Specifies a value indicating whether the smart fan function is supported.
        /// </summary>
        public bool Supported
        {
            get;
            set;
        }

        /// <summary>
        /// Specifies a value indicating the number of fan groups.
        /// </summary>
        public ulong GroupNumber
        {
            get;
            protected set;
        }

        /// <summary>
        /// Returns the group numer.
        /// </summary>
        /// <param name="bWithLookupField">Specifies a value indicating whether using a cached value. 1 = True,  0 = False.</param>
        /// <param name="pGroupNumber">The reference of an uint value.</param>
        /// <exception cref="System.Runtime.InteropServices.COMException">Win32 function fails.</exception>
        public void GetGroupNumber(bool bWithLookupField, out uint pGroupNumber)
        {
            pGroupNumber = 0;
            
            if (bWithLookupField == true)
            {
                 if (this.GroupNumber > 0)
                    pGroupNumber =  Convert.ToUInt32(this.GroupNumber);
            }

            if (pGroupNumber > 0)
                return;
            
            GetGroupNumber(out pGroupNumber);
        }

        /// <summary>
        /// Returns the group numer.
        /// </summary>
        /// <param name="pGroupNumber">The reference of an uint value.</param>
        /// <exception cref="System.Runtime.InteropServices.COMException">Win32 function fails.</exception>
        public void GetGroupNumber(out uint pGroupNumber)
        {
            if (m_groupMgr == null)
            {
                m_groupMgr = new EasySmartFanGroupId();
            }

            if (m_groupMgr.GetGroupNumber(out pGroupNumber) == false)
                return;

            this.GroupNumber = pGroupNumber;
        }

        /// <summary>
        /// Returns the group numer.
        /// </summary>
        /// <param name="bWithLookupField">Specifies a value indicating whether using a cached value. 1 = True,  0 = False.</param>
        /// <param name="pGroupNumber">The reference of an uint64 value.</param>
        /// <exception cref="System.Runtime.InteropServices.COMException">Win32 function fails.</exception>
        public void GetGroupNumber(bool bWithLookupField, out ulong pGroupNumber)
        {
            pGroupNumber = 0;
            
            if (bWithLookupField == true)
            {
                 if (this.GroupNumber > 0)
                    pGroupNumber =  this.GroupNumber;
            }

            if (pGroupNumber > 0)
                return;
            
            GetGroupNumber(out pGroupNumber);
        }

        /// <summary>
        /// Returns the group numer.
        /// </summary>
        /// <param name="pGroupNumber">The reference of an uint64 value.</param>
        /// <exception cref="System.Runtime.InteropServices.COMException">Win32 function fails.</exception>
        public void GetGroupNumber(out ulong pGroupNumber)
        {
            if (m_groupMgr == null)
            {
                m_groupMgr = new EasySmartFanGroupId();
            }

            if (m_groupMgr.GetGroupNumber(out pGroupNumber) == false)
                return;

            this.GroupNumber = pGroupNumber;
        }

        /// <summary>
        /// Sends the notification message.
        /// </summary>
        /// <returns>True if the method call is successful; otherwise, false.</returns>
        public bool Poke()
        {
            bool bPoke = false;
            try
            {
                if (m_triggerManager == null)
                {
                    m_triggerManager = new EasySmartFanNotice();
                }
                
                bPoke = m_triggerManager.Poke();
            }
            catch
            {
                bPoke = false;
            }

            return bPoke;
        }

        /// <summary>
        /// Gets a value indicating whether the notification message is supported.
        /// </summary>
        /// <returns>True if the method call is successful; otherwise, false.</returns>
        public bool IsPokeSupported()
        {
            bool bPokeSupported = false;
            try
            {
                if (m_triggerManager == null)
                {
                    m_triggerManager = new EasySmartFanNotice();
                }

                bPokeSupported = m_triggerManager.IsSupported();
            }
            catch
            {
                bPokeSupported = false;
            }

            return bPokeSupported;
        }
    }
}
