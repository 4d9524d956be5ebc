/*
 * Finds the SMBus controller in PCI configuration space by its class code, then reads its
 * device/vendor ID and I/O base address. Either constructor fixes the bus, device and function
 * numbers and sets IsSupported. Every Read overload ends in the two-output Read, which does not
 * touch hardware unless IsSupported is true. A successful hardware read stores DeviceVendorID and
 * BaseAddress, and the overloads that take bWithLookupField can return those stored values instead
 * of reading again. Instance builds one shared object with the default constructor on first use.
 */
using System.Management;

using Norrano.Win32;


namespace Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus
{
   // @remarks: Encapsulates SMBus base address, with a shared instance
   public class SMBusBaseAddress
   {
      // Serial Bus Controllers And System Management Bus type
      private const uint VAL_CALSS_CODE = 0xC0500;
      /// <summary>
      /// Backs Instance and stays null until Instance is first read.
      /// </summary>
      private static SMBusBaseAddress m_instance;

      /// <summary>
      /// Searches for a function with the SMBus class code; if none is found, the location stays
      /// 0:0.0 and IsSupported stays false.
      /// </summary>
      public SMBusBaseAddress()
      {
         uint pciBusNumber = 0;
         uint pciDeviceNumber = 0;
         uint pciFunctionNumber = 0;

         this.IsSupported = false;
         this.ClassCode = SMBusBaseAddress.VAL_CALSS_CODE;

         this.BusNumber = 0;
         this.DeviceNumber = 0;
         this.FunctionNumber = 0;

         if( false == PciFindClassCodeRegister.Find( this.ClassCode, out pciBusNumber, out pciDeviceNumber, out pciFunctionNumber ) ) { return; }

         this.BusNumber      = pciBusNumber;
         this.DeviceNumber   = pciDeviceNumber;
         this.FunctionNumber = pciFunctionNumber;

         this.IsSupported    = true;
      }
      /// <summary>
      /// Keeps the caller's location if it carries the SMBus class code; otherwise it falls back to
      /// a full search and replaces the given numbers with the ones found.
      /// </summary>
      public SMBusBaseAddress( uint busNumber, uint deviceNumber, uint functionNumber )
      {
         uint pciBusNumber = 0;
         uint pciDeviceNumber = 0;
         uint pciFunctionNumber = 0;

         this.IsSupported = false;
         this.ClassCode = SMBusBaseAddress.VAL_CALSS_CODE;

         this.BusNumber      = busNumber;
         this.DeviceNumber   = deviceNumber;
         this.FunctionNumber = functionNumber;

         if ( PciFindClassCodeRegister.Find( this.ClassCode, busNumber, deviceNumber, functionNumber ) )
         {
            this.IsSupported = true;
            return;
         }

         // If both checks fail, the caller's numbers stay in the properties, but IsSupported is
         // false, so no Read uses them.
         if( false == PciFindClassCodeRegister.Find( this.ClassCode, out pciBusNumber, out pciDeviceNumber, out pciFunctionNumber ) )
         {
            this.IsSupported = false;
            return;
         }

         this.BusNumber      = pciBusNumber;
         this.DeviceNumber   = pciDeviceNumber;
         this.FunctionNumber = pciFunctionNumber;
         
         this.IsSupported    = true;
      }

      public static SMBusBaseAddress Instance
      {
         get{  return ( SMBusBaseAddress.m_instance ?? ( SMBusBaseAddress.m_instance = new SMBusBaseAddress() ) );}
      }

      public bool IsSupported { get; protected set; }
      public uint ClassCode { get; protected set; }
      public uint BusNumber { get; protected set; }
      public uint DeviceNumber { get; protected set; }
      public uint FunctionNumber { get; protected set; }

      /// <summary>
      /// Both stay 0 until a hardware Read succeeds, and the lookup overloads treat 0 as "not yet
      /// read".
      /// </summary>
      public uint DeviceVendorID { get; protected set; }
      public uint BaseAddress{ get; protected set; }

      public bool Read( bool bWithLookupField, out uint pSMBusBaseAddress )
      {
         bool bOk = false;

         uint deviceVendorID = 0;

         pSMBusBaseAddress = 0;

         // Example: if an earlier successful read stored 0x0B00, a call with bWithLookupField true
         // returns 0x0B00 at once, with no PCI access.
         if( bWithLookupField && this.BaseAddress > 0 )
         {
            pSMBusBaseAddress = this.BaseAddress;
         }

         if ( pSMBusBaseAddress > 0 )
         {
            bOk = true;
            return bOk;
         }

         bOk = Read( out deviceVendorID, out pSMBusBaseAddress );

         return bOk;
      }
      public bool Read( bool bWithLookupField, out uint pDeviceVendorID, out uint pSMBusBaseAddress )
      {
         bool bOk = false;

         pDeviceVendorID = 0;
         pSMBusBaseAddress = 0;

         // Both stored values must be nonzero; if either is 0, the hardware is read again.
         if( bWithLookupField && this.DeviceVendorID > 0 && this.BaseAddress > 0 )
         {
            pDeviceVendorID = this.DeviceVendorID;
            pSMBusBaseAddress = this.BaseAddress;
         }

         if ( pDeviceVendorID > 0 && pSMBusBaseAddress > 0 )
         {
            bOk = true;
            return bOk;
         }

         bOk = Read( out pDeviceVendorID, out pSMBusBaseAddress );

         return bOk;
      }
      public bool Read( out uint pSMBusBaseAddress )
      {
         uint deviceVendorID;
         return Read( out deviceVendorID, out pSMBusBaseAddress );
      }

      public bool Read( out uint pDeviceVendorID, out uint pSMBusBaseAddress )
      {
         bool bOk = false;

         uint registerValue = 0;
         uint deviceVendorID = 0;

         uint busNumber = 0;
         uint deviceNumber = 0;
         uint functionNumber = 0;

         pDeviceVendorID = 0;
         pSMBusBaseAddress = 0;

         if( false==this.IsSupported ) { return bOk; }

         busNumber = this.BusNumber;
         deviceNumber = this.DeviceNumber;
         functionNumber = this.FunctionNumber;

         try
         {
            // Offset 0 holds the vendor ID in its low 16 bits and the device ID in its high 16
            // bits; a failed read leaves the ID at 0 and the method carries on.
            ReadDwordOnPci( busNumber, deviceNumber, functionNumber, 0x00, ref deviceVendorID );
            pDeviceVendorID = deviceVendorID;

            bOk = ReadDwordOnPci( busNumber, deviceNumber, functionNumber, 0x20, ref registerValue );
            if( false == bOk ) { return bOk; }

            // A zero register falls back to the base address 0x0B00.
            if( registerValue == 0 )
            {
               pSMBusBaseAddress = 0x0B00;
            }
            else
            {
               // The mask keeps only the low 16 bits and clears bit 0, the PCI I/O-space
               // indicator; for example, 0x0B01 becomes 0x0B00.
               pSMBusBaseAddress = registerValue & 0xFFFE;
            }

            bOk = ( pSMBusBaseAddress != 0 );
         }
         catch
         {
            bOk = false;
         }
         finally
         {
            // Values are stored in finally and only on success, so a failed or thrown read never
            // overwrites values stored earlier.
            if ( bOk )
            {
               this.DeviceVendorID = pDeviceVendorID;
               this.BaseAddress = pSMBusBaseAddress;
            }
         }

         return bOk;
      }
      protected bool ReadDwordOnPci( uint busIndex, 
                                     uint deviceIndex, 
                                     uint functionIndex, 
                                           uint offset, 
                                       ref  uint pDwordValue )
      {
         bool bOk = false;

         pDwordValue = 0;

         try
         {
            // Any exception from the configuration-space access becomes a false return with a
            // value of 0.
            pDwordValue = PCIConfigurationSpaceAccess.ReadUInt32( new PCIAddress( busIndex, deviceIndex, functionIndex ), offset );

            bOk = true;
         }
         catch
         {
            pDwordValue = 0;
            bOk = false;
         }

         return bOk;
      }
   } // endof clas
}
