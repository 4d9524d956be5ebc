/*
 * Controls the AMD LPC bridge at PCI 0:20.3 so that the memory range given by register 60h is
 * decoded as Bios-ROM2 on the LPC bus. Each public method opens the named cross-process mutex,
 * waits for it, and reads registers 48h, 6Ch and 60h through the protected helpers. It releases
 * and closes the mutex in finally. EnableShareMemory compares the current state with the requested
 * one, writes new values to 48h and 6Ch only when they differ, and sleeps for Timeout after
 * writing. The register helpers pass read failures up, so each public method's catch turns them
 * into 0 or false.
 */
using System;
using System.Threading;
using System.Management;

using Norrano.Processor;

namespace Norrano.ComputerSystemHardware.PCI.ISABridge.Amd.LPCInterface
{
   public class AmdISABridge : ISABridgeBase
   {
      public AmdISABridge( )
      {
         this.DeviceAddress.BusNumber = 0;
         this.DeviceAddress.DeviceNumber = 20;
         this.DeviceAddress.FunctionNumber = 3;

         // Name of cross process mutex, which is used to implement x-process shareing.
         this.MutexName = "ISABridge";

         // The pause after the register writes in EnableShareMemory, taken before the mutex is
         // released.
         this.Timeout = TimeSpan.FromMilliseconds( 1 );
      }

      //
      // Note: 4 low pin count protocol
      //

      public override void GetMemoryAddress4LowPinCount ( out uint pGenericMemoryRange )
      {
         // Returns the low 16 bits of register 60h shifted into the upper half; for example,
         // 0x1234ABCD gives 0xABCD0000, and any failure gives 0.
         uint pciMemoryRange=0;
         bool createdNew = false;
         Mutex isaMutex = null;
         bool initiallyOwned = false;

         pGenericMemoryRange = 0;

         try
         {
            isaMutex = new Mutex( initiallyOwned, this.MutexName, out createdNew );
            // initiallyOwned is false, so this condition is always true and every caller waits for
            // the mutex before touching the registers.
            if( false == ( initiallyOwned && createdNew ) )
            {
               isaMutex.WaitOne( );
            }

            // +++ PCIMemory
            RetrievePCIMemoryAddress4LPCTargetCycles( out pciMemoryRange );
            // ---

            pGenericMemoryRange = (pciMemoryRange & 0x0000FFFF) << 16;
         }
         catch
         {
            pGenericMemoryRange = 0;
         }
         finally
         {
            if ( isaMutex != null )
            {
               isaMutex.ReleaseMutex();
               isaMutex.Close();
               isaMutex = null;
            }
         }
      }
      /// <summary>
      /// Returns true when the requested state is already in place or has been written;
      /// pPreviousEnableStatus reports the state found before any change.
      /// </summary>
      public override bool EnableShareMemory( bool bEnable, out bool pPreviousEnableStatus )
      {
         bool bOk = false;

         uint lpcBiosDecodeEnable=0; // low pin count protocol
         uint lpcMemoryRange=0;

         // +++ PCIMemory
         uint pciMemoryStartAddress4LPCTargetCycles=0; // PCI memory
         // ---

         uint newBiosDecodeEnable=0;
         uint newMemoryRange=0;

         // +++ PCIMemory
         uint newTargetEnableValue;
         uint newTargetDisableValue;
         // ---

         bool bLoose=false;
         bool createdNew = false;
         Mutex isaMutex = null;
         bool initiallyOwned = false;

         pPreviousEnableStatus = false;

         try
         {
            isaMutex = new Mutex( initiallyOwned, this.MutexName, out createdNew );

            if( false == ( initiallyOwned && createdNew ) )
            {
               isaMutex.WaitOne( );
            }

            // Enabling uses the strict check, so a half-enabled state (only bit 5 or only the
            // range) gets rewritten; disabling uses the loose check, so any trace of enabling
            // counts as enabled and gets cleared.
            bLoose = ! bEnable;

            RetrieveRegisterValue4ShareMemory( out lpcBiosDecodeEnable, out lpcMemoryRange );

            // +++ PCIMemory
            RetrievePCIMemoryAddress4LPCTargetCycles( out pciMemoryStartAddress4LPCTargetCycles );
            // ---

            pPreviousEnableStatus = CheckEnableShareMemory(
                                    lpcBiosDecodeEnable,
                                    lpcMemoryRange,
                                    pciMemoryStartAddress4LPCTargetCycles,
                                    bLoose );

            // Already in the requested state, so nothing is written and there is no sleep.
            if( bEnable == pPreviousEnableStatus )
            {
               bOk = true;
               return bOk;
            }

            // +++ PCIMemory
            ToEnableDisableValue( pciMemoryStartAddress4LPCTargetCycles,
                                  out newTargetEnableValue,
                                  out newTargetDisableValue );

            if( bEnable )
            {
               // Example: with 60h = 0xFED00000 and 6Ch = 0x12340000, enabling sets bit 5 of 48h
               // and writes 0x1234FED0 to 6Ch, while disabling clears bit 5 and writes 0x1234FF00;
               // only the low 16 bits of 6Ch change.
               newBiosDecodeEnable = lpcBiosDecodeEnable | 0x20u;
               newMemoryRange      = newTargetEnableValue | ( lpcMemoryRange & 0xFFFF0000 );
            }
            else
            {
               newBiosDecodeEnable = lpcBiosDecodeEnable & ~0x20u;
               newMemoryRange      = newTargetDisableValue | ( lpcMemoryRange & 0xFFFF0000 );
            }
            // ---

            UpdateRegisterValue4ShareMemory( newBiosDecodeEnable, newMemoryRange );

            // Reached only after both register writes have returned without an exception.
            Thread.Sleep( Timeout );
            bOk = true;
         }
         catch
         {
            bOk = false;
         }
         finally
         {
            if ( isaMutex != null )
            {
               isaMutex.ReleaseMutex();
               isaMutex.Close();
               isaMutex = null;
            }
         }

         return bOk;
      }
      /// <summary>
      /// Uses the strict check, so true means bit 5 of 48h is set and the low half of 6Ch equals
      /// the upper half of 60h; any failure gives false.
      /// </summary>
      public override bool IsEnableShareMemory( )
      {
         bool bEnabled = false;

         uint lpcBiosDecodeEnable;
         uint lpcMemoryRange;

         // +++ PCIMemory
         uint pciMemoryStartAddress4LPCTargetCycles; // PCI memory
         // ---

         bool createdNew = false;
         Mutex isaMutex = null;
         bool initiallyOwned = false;

         try
         {
            isaMutex = new Mutex( initiallyOwned, this.MutexName, out createdNew );

            if( false == ( initiallyOwned && createdNew ) )
            {
               isaMutex.WaitOne( );
            }

            RetrieveRegisterValue4ShareMemory( out lpcBiosDecodeEnable, out lpcMemoryRange );

            // +++ PCIMemory
            RetrievePCIMemoryAddress4LPCTargetCycles( out pciMemoryStartAddress4LPCTargetCycles );
            // ---

            bEnabled = CheckEnableShareMemory(
                       lpcBiosDecodeEnable,
                       lpcMemoryRange,
                       pciMemoryStartAddress4LPCTargetCycles,
                       false );
         }
         catch
         {
            bEnabled = false;
         }
         finally
         {
            if ( isaMutex != null )
            {
               isaMutex.ReleaseMutex();
               isaMutex.Close();
               isaMutex = null;
            }
         }

         return bEnabled;
      }

      //
      // Note:
      //
      // LPC config register, PCI bus number 0, device number 20, function number 3.
      //
      // 1. Bit 5 of register 48 hex (PCI config space) sets LPC decode for high Bios-ROM2.
      // 2. Bit 0-15 of register 6C hex (PCI config space) sets the range for Bios-ROM2.
      //    When enabled it takes the upper 16 bits of register 60 hex, when disabled FF00 hex.
      // 3. Register 60 hex (PCI config space) holds the PCI memory start address for LPC target cycles.
      //

      protected bool CheckEnableShareMemory( uint lpcBiosDecodeEnable, 
                                             uint lpcMemoryRange, 
                                             uint pciMemoryAddress4LPCTargetCycles,
                                             bool bLooseCondition )
      {
         // Strict mode needs both conditions to hold, loose mode only one; for example, 48h = 0x20
         // with a 6Ch low half of 0xFED0 and 60h = 0xFED00000 passes both checks.
         bool bEnabled=false;

         uint newValue = 0;

         bool bOkWith_lpcBiosDecodeEnable = false;
         bool bOkWith_lpcMemoryRange=false;

         // +++ PCIMemory
         uint newMemoryRange = 0;
         // ---

         // Step 1: check register LPC BIOS decode enable
         if( lpcBiosDecodeEnable > 0 )
         {
            newValue = lpcBiosDecodeEnable & 0x20u;
         }
         else
         {
            newValue = 0;
         }
         bOkWith_lpcBiosDecodeEnable = (newValue==0x20u) ? true : false;

         // Step 2: check register LPC memory range
         // +++ PCIMemory
         if( pciMemoryAddress4LPCTargetCycles > 0 )
         {
            // When 60h is 0, the expected range stays 0.
            newMemoryRange = ( pciMemoryAddress4LPCTargetCycles & 0xFFFF0000 ) >> 16;
         }

         if( lpcMemoryRange > 0 )
         {
            newValue = lpcMemoryRange & 0xFFFF;
         }
         bOkWith_lpcMemoryRange = (newValue==newMemoryRange) ? true : false;
         // ---

         // Step 3: check conditions
         if( bLooseCondition==false )
         {
            if( bOkWith_lpcBiosDecodeEnable )
            {
               if( bOkWith_lpcMemoryRange )
               {
                  bEnabled = true;
               }
            }
         }
         else
         {
            if( bOkWith_lpcBiosDecodeEnable || bOkWith_lpcMemoryRange )
            {
               bEnabled = true;
            }
         }

         return bEnabled;
      }
      /// <summary>
      /// A read failure sets both outputs to 0 and is passed on to the caller, so no value is
      /// written back from it.
      /// </summary>
      protected void RetrieveRegisterValue4ShareMemory( out uint pLPCBiosDecodeEnable,
                                                        out uint pLPCMemoryRange )
      {
         // Any exception from these reads reaches the public method's catch.
         uint offset = 0;
         uint registerValue = 0;

         pLPCBiosDecodeEnable = 0;
         pLPCMemoryRange      = 0;

         try
         {
            offset = 0x48;
            registerValue = PCIConfigurationSpaceAccess.ReadUInt32( this.DeviceAddress, offset );
            pLPCBiosDecodeEnable = registerValue;

            offset = 0x6C;
            registerValue = PCIConfigurationSpaceAccess.ReadUInt32( this.DeviceAddress, offset );
            pLPCMemoryRange = registerValue;
         }
         catch
         {
            pLPCBiosDecodeEnable = 0;
            pLPCMemoryRange      = 0;
            throw;
         }
      }
      /// <summary>
      /// Writes 48h before 6Ch and catches nothing, so a failed write reaches the caller's catch;
      /// if the second write fails, the first has already been applied.
      /// </summary>
      protected void UpdateRegisterValue4ShareMemory( uint lpcBiosDecodeEnable,
                                                      uint lpcMemoryRange )
      {
         uint offset = 0;

         offset = 0x48;
         PCIConfigurationSpaceAccess.WriteUInt32( this.DeviceAddress, offset, lpcBiosDecodeEnable );

         offset = 0x6C;
         PCIConfigurationSpaceAccess.WriteUInt32( this.DeviceAddress, offset, lpcMemoryRange );
      }

      // +++ PCIMemory
      protected void RetrievePCIMemoryAddress4LPCTargetCycles( out uint pPCIMemoryAddress4LPCTargetCycles )
      {
         uint offset = 0;

         // A read failure is rethrown after the output is set to 0, so the calling public method's
         // catch decides the result.
         pPCIMemoryAddress4LPCTargetCycles = 0;

         try
         {
            offset = 0x60;
            uint registerValue = PCIConfigurationSpaceAccess.ReadUInt32( this.DeviceAddress, offset );
            if( registerValue > 0 )
            {
               pPCIMemoryAddress4LPCTargetCycles = registerValue;
            }
         }
         catch
         {
            pPCIMemoryAddress4LPCTargetCycles = 0;
            throw;
         }
      }

      protected void ToEnableDisableValue( uint sourcePCIMemoryAddress4LPCTargetCycles,
                                           out uint pNewEnableValue,
                                           out uint pNewDisableValue )
      {
         pNewEnableValue = 0;
         pNewDisableValue = 0;

         // When 60h is 0, both outputs stay 0, so either direction writes 0 into the low half of
         // 6Ch.
         if ( sourcePCIMemoryAddress4LPCTargetCycles == 0 ) { return; }

         pNewEnableValue = ( sourcePCIMemoryAddress4LPCTargetCycles & 0xFFFF0000 ) >> 16;
         // FF00 hex is the disabled range value named in the register note above.
         pNewDisableValue = 0x0000FF00;
      }

      // ---
   } // endof AmdISABridge
 }
