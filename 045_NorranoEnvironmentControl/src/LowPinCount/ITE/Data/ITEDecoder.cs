using Norrano.Utilities;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data
{
    /// <summary>
    /// Holds the index and data port pair for configuration access. It defaults to ports 0x2E and
    /// 0x2F.
    /// </summary>
    class ITEDecoder
    {
        #region Constructor and Destructor

        public ITEDecoder()
            :this((ushort)0x2E, (ushort)0x2F)
        {
        }//public ITEDecoder()

        public ITEDecoder(ushort newAddressPort, ushort newDataPort)
        {
            AddressPort = newAddressPort;
            DataPort = newDataPort;
        }//public ITEDecoder(ushort newAddressPort, ushort newDataPort)

        #endregion

        #region Properties
        public ushort AddressPort
        {
            get;
            protected set;
        }
        public ushort DataPort
        {
            get;
            protected set;
        }
        #endregion

        /// <summary>
        /// Enter, Exit and Select have empty bodies and touch no port.
        /// </summary>
        public void Enter()
        { 
        }//public void Enter()

        public void Exit()
        { 
        }//public void Exit()

        public void Select(byte logicalDeviceNumber)
        {
        }//public void Select(byte logicalDeviceNumber)

    }//class ITEDecoder
}//namespace
