using System;

using Norrano.Processor;

namespace Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus
{
   /// <summary>
   /// Holds the options for an SMBus status check, where the processor vendor decides whether the
   /// in-use status is checked. Assigning CPUVendor sets CheckInUseStatus to true for Amd and false
   /// for any other vendor. Set CPUVendor first and override CheckInUseStatus afterwards, or the
   /// override is lost.
   /// </summary>
   public class SMBusStatusCheckState : IEquatable<SMBusStatusCheckState>, ICloneable
   {
      private ProcessorVendors m_cpuVendor;
      public SMBusStatusCheckState() 
      {
         // Sets the field directly, skipping the setter; the next line sets CheckInUseStatus to
         // match Amd.
         m_cpuVendor = ProcessorVendors.Amd;
         this.CheckInUseStatus = true;
         this.IsCreateMutex = true;
      }
      public ProcessorVendors CPUVendor
      {
         get { return m_cpuVendor; }
         set
         {
            m_cpuVendor = value;
            this.CheckInUseStatus = ( m_cpuVendor == ProcessorVendors.Amd ) ? true : false;
         }
      }
      public bool CheckInUseStatus { get; set; }
      public bool IsCreateMutex { get; set; }

      public virtual object Clone( )
      {
         SMBusStatusCheckState cloned = new SMBusStatusCheckState( );
         cloned.CPUVendor = this.CPUVendor;
         cloned.IsCreateMutex = this.IsCreateMutex;
         // Assigning CPUVendor above reset CheckInUseStatus, so this step restores a value that
         // was overridden after the vendor was set, such as Amd with the check turned off.
         if ( cloned.CheckInUseStatus != this.CheckInUseStatus )
         {
            cloned.CheckInUseStatus = this.CheckInUseStatus;
         }

         return cloned;
      }

      public bool Equals(SMBusStatusCheckState other)
      {
         bool bEquals = false;

         if( this.CPUVendor != other.CPUVendor ) { return bEquals; }
         if( this.CheckInUseStatus != other.CheckInUseStatus ) { return bEquals; }
         if( this.IsCreateMutex != other.IsCreateMutex ) { return bEquals; }

         bEquals = true;

         return bEquals;
      }
   } // endof clas
}
