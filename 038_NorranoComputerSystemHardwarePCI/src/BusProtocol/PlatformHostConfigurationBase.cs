/*
 * Holds the PCI location and processor vendor of a platform host controller, and leaves I2C
 * enabling and querying to derived classes. The constructor sets every location field to 0,
 * IsSupported to false and ClassCode to the SMBus value. A derived class must fill in the real
 * location and set IsSupported once it has found the device.
 */
using Norrano.Win32;
using Norrano.Processor;

namespace Norrano.ComputerSystemHardware.PCI.BusProtocol
{
   public abstract class PlatformHostConfigurationBase
   {
      protected const uint VAL_CALSS_CODE = 0xC0500; // Serial Bus Controllers And System Management Bus

      public PlatformHostConfigurationBase( )
      {
         ProcessorVendors vendor = ProcessorVendors.Unknown;
         uint familyID = 0;

         this.IsSupported = false;
         this.ClassCode = VAL_CALSS_CODE;
         this.BusNumber = 0;
         this.DeviceNumber = 0;
         this.FunctionNumber = 0;
         this.RegisterOffset = 0;

         // Only the vendor is kept; the family ID returned alongside it is discarded.
         ProcessorInterpretor.GetManuature( out vendor, out familyID );
         this.Vendor = vendor;
      }
      public abstract bool EnableI2C( bool bEnableI2C );
      public abstract bool IsEnableI2C( );

      public ProcessorVendors Vendor { get; protected set; }
      public bool IsSupported { get; protected set; }
      public uint ClassCode { get; protected set; }
      public uint BusNumber { get; protected set; }
      public uint DeviceNumber { get; protected set; }
      public uint FunctionNumber { get; protected set; }
      public uint RegisterOffset { get; protected set; }

      public string MutexName { get; set; }
    }
}
