using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    /// <summary>
    /// Holds the LPC address and data port pair, defaulting to 0x2E and 0x2F. Enter, Exit and
    /// Select perform no I/O.
    /// </summary>
    class ITEDecoder
    {
        public ITEDecoder()
            : this(0x2E, 0x2F)
        {
        }

        public ITEDecoder(ushort newAddressPort, ushort newDataPort)
        {
            // The ports are set only here and by subclasses, so an instance keeps one fixed port
            // pair.
            AddressPort = newAddressPort;
            DataPort = newDataPort;
        }

        // 
        // Summary:
        //     Get the address port of LPC bus for communicateing with ITE.
        //
        // Returns:
        //     A System.Uint16 type data which means the LPC bus address port.
        public UInt16 AddressPort
        {
            get;
            protected set;
        }
        //
        // Summary:
        //     Get the data port of LPC bus for communicateing with ITE.
        //
        // Returns:
        //     A System.Uint16 type data which means the LPC bus data port.
        public UInt16 DataPort
        {
            get;
            protected set;
        }

        //
        // Summary:
        //     Enter the CPU state.
        public void Enter()
        {
        }
        //
        // Summary:
        //     Exit the CPU state.
        public void Exit()
        {
        }
        //
        // Summary:
        //     Change the CPU to access an instance
        //
        // Parameters:
        //   logicalDeviceNumber:
        //     An instance of the CPU
        public void Select(byte logicalDeviceNumber)

        {
        }
    }
}
