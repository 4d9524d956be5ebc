/*
 * Holds three AMD LPC bridge register values as plain unsigned numbers and never touches hardware.
 * Clone returns a new instance with the same three values. Equals is true only when all three
 * values match, so a clone equals its source until one of them changes.
 */
namespace Norrano.ComputerSystemHardware.PCI.ISABridge.Amd.LPCInterface
{
   public class AmdISABridgeConfigRegisterParameter
   {
      public uint   IoMemPortDecodeEnable                   { get; set; }
      public uint   PCIMemoryStartAddressForLpcTargetCycles { get; set; }
      public uint   ROMAddressRange2                        { get; set; }

      /// <summary>
      /// Returns object, so callers must cast the result back to this type.
      /// </summary>
      public object Clone( )
      {
         AmdISABridgeConfigRegisterParameter tmpParameter = new AmdISABridgeConfigRegisterParameter( );

         tmpParameter.IoMemPortDecodeEnable                   = this.IoMemPortDecodeEnable;
         tmpParameter.PCIMemoryStartAddressForLpcTargetCycles = this.PCIMemoryStartAddressForLpcTargetCycles;
         tmpParameter.ROMAddressRange2                        = this.ROMAddressRange2;

         return tmpParameter;
      }
      /// <summary>
      /// Compares values, not references.
      /// </summary>
      public bool Equals( AmdISABridgeConfigRegisterParameter other )
      {
         bool bEqualed = false;

         if( this.IoMemPortDecodeEnable != other.IoMemPortDecodeEnable ) { return bEqualed; }
         if( this.PCIMemoryStartAddressForLpcTargetCycles != other.PCIMemoryStartAddressForLpcTargetCycles ) { return bEqualed; }
         if( this.ROMAddressRange2 != other.ROMAddressRange2 ) { return bEqualed; }

         bEqualed = true;

         return bEqualed;
      }
  }
}
