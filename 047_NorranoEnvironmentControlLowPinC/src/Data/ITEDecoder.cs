/*
 * Holds the address and data port numbers used for index and data port access. The defaults are
 * 0x2E for the address port and 0x2F for the data port. After construction the ports can be
 * changed only by the class or a subclass, because their setters are protected.
 */
using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data
{
    /// <summary>
    /// 
    /// </summary>
    internal class ITEDecoder
    {
        /// <summary>
        /// 
        /// </summary>
        public ITEDecoder() : this(0x2E, 0x2F) { }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="newAddressPort"></param>
        /// <param name="newDataPort"></param>
        public ITEDecoder(UInt16 newAddressPort, UInt16 newDataPort)
        {
            // The port numbers are taken as given; any 16-bit value is accepted.
            AddressPort = newAddressPort;
            DataPort = newDataPort;
        }

        /// <summary>
        /// 
        /// </summary>
        public UInt16 AddressPort { get; protected set; }

        /// <summary>
        /// 
        /// </summary>
        public UInt16 DataPort { get; protected set; }

        /// <summary>
        /// 
        /// </summary>
        public void Enter()
        {
            
        }

        /// <summary>
        /// 
        /// </summary>
        public void Exit()
        {
            
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="logicalDeviceNumber"></param>
        public void Select(Byte logicalDeviceNumber)
        {
            
        }
    }
}
