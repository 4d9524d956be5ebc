using Norrano.Processor;
using System;

using Norrano.ComputerSystemHardware.PCI;
using Norrano.ComputerSystemHardware.PCI.BusProtocol;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C;
using Norrano.VeldeNo.Mainboard;

namespace Norrano.VeldeNo.ClockGenerators
{
   /// <summary>
   /// To identify what clock generator is used, regardless of Intel or AMD in new or old platform, the classes will categorize into base class and derived class. The critical critera of different platforms is the platform ID.
   /// </summary>
   internal class FindProgrammableClockDevice : IFindClockDevice
   {
      private static FindProgrammableClockDevice m_instance;

      private IFindClockDevice m_clockDeviceFinder;

      /// <summary>
      /// Construct a new instance
      /// </summary>
      public FindProgrammableClockDevice()
      {
         MotherboardIdentity motherboardIdentity = null;

         m_clockDeviceFinder = null;
         motherboardIdentity = new MotherboardIdentity();

         // Vendors other than Intel and AMD leave the finder null, so every getter returns its
         // empty default.
         switch (motherboardIdentity.CPUVendor)
         {
            case Norrano.Processor.ProcessorVendors.Intel:

               // Intel platform IDs 1 to 7 use SMBus and IDs of 8 or more use I2C; an ID of 0
               // leaves no finder, so IsSupported is false.
               if (motherboardIdentity.PlatformID >= 1 && motherboardIdentity.PlatformID <= 7)
               {
                  m_clockDeviceFinder = new FindProgrammableClockDeviceViaSMbus();
                  break;
               }
               if (motherboardIdentity.PlatformID >= 8)
               {
                  m_clockDeviceFinder = new FindProgrammableClockDeviceViaI2C();
               }
               break;

            case Norrano.Processor.ProcessorVendors.AMD:
               // AMD uses I2C for platform IDs of 9 or more, and uses SMBus for every lower ID,
               // including 0.
               if (motherboardIdentity.PlatformID >= 9)
               {
                  m_clockDeviceFinder = new FindProgrammableClockDeviceViaI2C();
                  break;
               }
               m_clockDeviceFinder = new FindProgrammableClockDeviceViaSMbus();
               break;
         }
      }

      /// <summary>
      /// Gets the singleton instance of this class
      /// </summary>
      public static FindProgrammableClockDevice Instance
      {
         get
         {
            if (m_instance == null)
            {  m_instance = new FindProgrammableClockDevice();  }

            return m_instance;
         }
      }

      /// <summary>
      /// Gets the status whethe the device is supported or not
      /// </summary>
      public bool IsSupported
      {
         get
         {
            if (m_clockDeviceFinder == null)
            {  return false;  }

            return m_clockDeviceFinder.IsSupported;
         }
      }

      /// <summary>
      /// Gets the controller address
      /// </summary>
      public PCIAddress ControllerAddress
      {
         get
         {
            if (m_clockDeviceFinder == null)
            { return null; }

            return m_clockDeviceFinder.ControllerAddress;
         }
      }

      /// <summary>
      /// Gets the address of cotroller bus type
      /// </summary>
      public ProgrammableClockBusTypes ControllerBusType
      {
         get
         {
            if (m_clockDeviceFinder == null)
            {  return ProgrammableClockBusTypes.Unknown;  }

            return m_clockDeviceFinder.ControllerBusType;
         }
      }

      /// <summary>
      /// Gets the slave address
      /// </summary>
      public uint SlaveAddress
      {
         get
         {
            if (m_clockDeviceFinder == null)
            {  return 0; }

            return m_clockDeviceFinder.SlaveAddress;
         }
      }

      /// <summary>
      /// Gets the internal coreobject
      /// </summary>
      public IFindClockDevice CoreObject
      {
         get
         {
            if (m_clockDeviceFinder == null)
            { return null; }

            return m_clockDeviceFinder;
         }
      }

      /// <summary>
      /// Try to find out the vendor of programmable clock device
      /// </summary>
      /// <param name="pCurrentVendor">[output] The current vendor of the device</param>
      public void ReadVendorID(out ClockGeneratorVendors pCurrentVendor)
      {
         pCurrentVendor = ClockGeneratorVendors.Unknown;
         if (m_clockDeviceFinder == null)
         { return; }

         m_clockDeviceFinder.ReadVendorID(out pCurrentVendor);
      }

      /// <summary>
      /// Retrieves the clock generator device number by using device 'FindClockDevice' class instance
      /// </summary>
      /// <param name="pCurrentDeviceNumber">[output]The current device number</param>
      public void ReadDeviceNumber(out uint pCurrentDeviceNumber)
      {
         pCurrentDeviceNumber = 0;
         if (m_clockDeviceFinder == null)
         { return; }

         m_clockDeviceFinder.ReadDeviceNumber(out pCurrentDeviceNumber);
      }
   }
}
