namespace Norrano.VeldeNo.Mainboard
{
   /// <summary>
   /// The members of this class is to retrieve the hardware identity of the motherboard
   /// </summary>
   internal class MotherboardIdentity
   {
      public MotherboardIdentity()
      {
         Norrano.Processor.ProcessorVendors processorVender = 0;
         uint processorVenderID = 0;
         ulong currentGroupNumber = 0;

         this.CPUVendor = 0;
         this.GroupNumber = 0;
         this.PlatformID = 0;

         Norrano.Processor.ProcessorInterpretor.GetManuature(out processorVender, out processorVenderID);
         this.CPUVendor = processorVender;

         // The boolean result of this call is ignored, so a failed read relies on the value left
         // in currentGroupNumber.
         Norrano.ComputerSystemHardware.BIOS.EasyMethods.EasySmartFanComWrapper.Instance.GetGroupNumber(true, out currentGroupNumber);
         this.GroupNumber = currentGroupNumber;
         // The same nibble rule is used as in the platform-number retrieval, for example
         // 0x8xxxxxxx gives PlatformID 8; a zero group number leaves it 0.
         if (currentGroupNumber > 0)
         {  this.PlatformID = (uint)(((currentGroupNumber & 0xf0000000) >> 28) & 0x0f);  }
      }

      /// <summary>
      /// Gets the CPU vendor
      /// </summary>
      public Norrano.Processor.ProcessorVendors CPUVendor
      {
         get; private set;
      }

      /// <summary>
      /// Gets the group number or SMI ID in BIOS
      /// </summary>
      public ulong GroupNumber
      {
         get; private set;
      }

      /// <summary>
      /// Gets the platform number related to BCLK generator
      /// </summary>
      public uint PlatformID
      {
         get; private set;
      }
   }
}
