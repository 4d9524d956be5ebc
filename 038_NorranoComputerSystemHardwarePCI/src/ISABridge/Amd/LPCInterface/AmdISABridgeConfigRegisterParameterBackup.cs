/*
 * Pairs a set of register parameters with KeepFlag; a new backup starts with the flag false and a
 * zeroed parameter set.
 */
namespace Norrano.ComputerSystemHardware.PCI.ISABridge.Amd.LPCInterface
{
   public class AmdISABridgeConfigRegisterParameterBackup
   {
      public AmdISABridgeConfigRegisterParameterBackup( )
      {
         KeepFlag = false;
         Parameter = new AmdISABridgeConfigRegisterParameter( );
      }

      public bool KeepFlag { get; set; }
      public AmdISABridgeConfigRegisterParameter Parameter { get; set; }

      /// <summary>
      /// The clone gets its own Parameter object with copied values, so a later change to either
      /// one does not affect the other.
      /// </summary>
      public object Clone( )
      {
         AmdISABridgeConfigRegisterParameterBackup cloned = new AmdISABridgeConfigRegisterParameterBackup( );

         cloned.KeepFlag = this.KeepFlag;
         cloned.Parameter.IoMemPortDecodeEnable                   = this.Parameter.IoMemPortDecodeEnable;
         cloned.Parameter.PCIMemoryStartAddressForLpcTargetCycles = this.Parameter.PCIMemoryStartAddressForLpcTargetCycles;
         cloned.Parameter.ROMAddressRange2                        = this.Parameter.ROMAddressRange2;

         return cloned;
      }
      /// <summary>
      /// Zeroes the existing Parameter in place instead of replacing it, so any code holding that
      /// Parameter reference sees the zeros.
      /// </summary>
      public void Reset( )
      {
         KeepFlag = false;
         Parameter.IoMemPortDecodeEnable = 0;
         Parameter.PCIMemoryStartAddressForLpcTargetCycles = 0;
         Parameter.ROMAddressRange2 = 0;
      }
   }
}
