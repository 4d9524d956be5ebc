/*
 * Abstract base for a programmable clock device reached over the SMBus. Subclasses implement
 * detection, initialization and clock get/set, and each SMBus transfer goes through an
 * SMBusCommand bound to the controller's I/O port. The constructor starts every device property at
 * false, zero or empty. The two InitObject4SMBusCommand overloads find the SMBus controller and
 * build that command object. This class never assigns m_smbMgr or m_divsorTable.
 */
#region Using

using System;
using System.Collections.Generic;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;

#endregion

namespace Norrano.VeldeNo.ClockGenerators
{
   abstract class ProgrammableClock
   {
      #region Public methods


      public abstract bool Initialize();
       
      public abstract bool IsExist();

      public abstract bool SetClock( float newClockFrequency );

      public abstract void GetClock( out float pClockFrequency );

      #endregion
      
      #region Constructors

      public ProgrammableClock()
      {
         // Both flags start false, so a new object reports neither support nor initialization
         // until a subclass sets them.
         IsSupport = false;
         IsInitialize = false;

         DeviceID = 0x00;
         SMBusIoPort = 0x00;

         SlaveAddress = 0x00;

         ClockOffset = 0x00;

         MutexName = string.Empty;

         VCO = 0x00;

         DefaultClockValue = 0x00;
      }
      
      #endregion

      #region Protected methods
      
      /// <summary>
      /// Asks the shared SMBusBaseAddress.Instance for the controller's ID and I/O port. If that
      /// read fails, the outputs stay at zero and null, so callers should check pNewSMBusCommand
      /// for null before using it.
      /// </summary>
      protected void InitObject4SMBusCommand( out UInt32 pDeviceVendorID , out UInt32 pSMBusIoPort , out SMBusCommand pNewSMBusCommand )
      {
         UInt32 regValue = 0x00;
         UInt32 smBusIoPort = 0x00;


         pDeviceVendorID = 0x00;
         pSMBusIoPort = 0x00;
         pNewSMBusCommand = null;

          
         if ( SMBusBaseAddress.Instance.Read( true , out regValue , out smBusIoPort ) == false )
         {
            return;
         }

         {
            pDeviceVendorID = regValue;
            pSMBusIoPort = smBusIoPort;
            pNewSMBusCommand = new SMBusCommand( smBusIoPort );
         }
      }

      protected void InitObject4SMBusCommand( 
         UInt32 busNumber , UInt32 deviceNumber , UInt32 functionNumber ,
         out UInt32 pDeviceVendorID , out UInt32 pSMBusIoPort , out SMBusCommand pNewSMBusCommand )
      {
         pDeviceVendorID = 0x00;
         pSMBusIoPort = 0x00;
         pNewSMBusCommand = null;


         // Read fills both out parameters directly, so after a failed read they hold whatever Read
         // assigned. Only pNewSMBusCommand is sure to be null then.
         if ( new SMBusBaseAddress( busNumber , deviceNumber , functionNumber ).Read( out pDeviceVendorID , out pSMBusIoPort ) == false )
         {
            return;
         }
         
         {
            pNewSMBusCommand = new SMBusCommand( pSMBusIoPort );
         }
      }

      #endregion

      #region Protected variables

      protected SMBusCommand m_smbMgr;

      protected List<UInt32> m_divsorTable;  

      #endregion

      #region Public properties

      public bool IsSupport { get; protected set; }

      public bool IsInitialize { get; protected set; }

      public uint DeviceID { get; protected set; }

      public uint SMBusIoPort { get; protected set; }

      public uint SlaveAddress { get; protected set; }

      public uint ClockOffset { get; protected set; }

      public string MutexName { get; protected set; }

      public uint VCO { get; protected set; }

      public uint DefaultClockValue { get; protected set; }

      #endregion
   };
}
