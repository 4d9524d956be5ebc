using System.Collections.Generic;

using Norrano;
using Norrano.VeldeNo.Mainboard.Intel;

namespace Norrano.VeldeNo.Mainboard
{
   /// <summary>
   /// The members of this class is to control the checking of a few special setup options in BIOS setup program
   /// </summary>
   internal class BIOSSetupCheckList
   {
      /// <summary>
      /// Lazily created on first use of Instance, with no locking, so two threads racing on the
      /// first access could each build an instance.
      /// </summary>
      private static BIOSSetupCheckList m_instance;
      private Dictionary<BIOSSetupOptionItemTypes, BIOSSetupOptionItemState> m_biosSettingItems;     // It is a set of setup option items which are identified to be interactive 

      public BIOSSetupCheckList()
      {
         this.m_biosSettingItems = new Dictionary<BIOSSetupOptionItemTypes, BIOSSetupOptionItemState>();
      }

      public static BIOSSetupCheckList Instance
      {
         get
         {
            if (BIOSSetupCheckList.m_instance == null)
            {
               BIOSSetupCheckList.m_instance = new BIOSSetupCheckList();
            }

            return BIOSSetupCheckList.m_instance;
         }
      }

      public bool IsSupported
      {
         get
         {
            // The table is filled on first query and refilled whenever it is still empty, so a
            // board with no interactive items repeats the BIOS probe on every call.
            if (this.m_biosSettingItems != null && this.m_biosSettingItems.Count == 0)
            {  RetrieveBiosSetting(ref this.m_biosSettingItems);  }

            return this.m_biosSettingItems.Count > 0;
         }
      }

      /// <summary>
      /// Reads the information of given setup option
      /// </summary>
      /// <param name="setupOptionItemType">The given type for a given setup option item</param>
      /// <param name="pCurrentState">[output] The current state</param>
      public void Read(BIOSSetupOptionItemTypes setupOptionItemType, out BIOSSetupOptionItemState pCurrentState)
      {
         pCurrentState = BIOSSetupOptionItemState.Unknown;
         // Although the member would be immediately retrieved at the beginning of this class instance, it just in case for crash by calling the RetrieveBiosSetting() again!
         if (this.m_biosSettingItems.Count == 0)
         {  RetrieveBiosSetting(ref this.m_biosSettingItems);  }

         // An empty table after the retry means no option is interactive on this board, and the
         // caller gets Unknown.
         if (this.m_biosSettingItems.Count == 0)   // this case means no any setup option items should be interactive
         {  return;  }
         if (!this.m_biosSettingItems.ContainsKey(setupOptionItemType))  // this case means the given setup option item doesn't exist!
         {  return;   }

         pCurrentState = this.m_biosSettingItems[setupOptionItemType];
      }

      #region Private Methods

      /// <summary>
      /// Retrieves the Bios settings
      /// </summary>
      /// <param name="pCurrentBiosSettingTable">The Current Bios Setting Table</param>
      /// <returns>Is the read operation successful</returns>
      private bool RetrieveBiosSetting(ref Dictionary<BIOSSetupOptionItemTypes, BIOSSetupOptionItemState> pCurrentBiosSettingTable)
      {
         bool isRead = false;
         Norrano.Processor.ProcessorVendors processorVender = (Norrano.Processor.ProcessorVendors)0;
         uint processorVendorID = 0;
         uint platformNumber = 0;
         BIOSSetupOptionItemTypes setupOptionItemType = BIOSSetupOptionItemTypes.None;
         BIOSSetupOptionItemState itemState = BIOSSetupOptionItemState.Unknown;

         if (pCurrentBiosSettingTable == null)
         {  return isRead;  }

         // The table is cleared before the probe, so the result holds only the items found by this
         // run.
         if (pCurrentBiosSettingTable.Count > 0)
         {  pCurrentBiosSettingTable.Clear();  }

         Norrano.Processor.ProcessorInterpretor.GetManuature(out processorVender, out processorVendorID);
         switch (processorVender)
         {
            case Norrano.Processor.ProcessorVendors.Intel:
               RetrievePlatformNumberFromSmiCommand(out platformNumber);
               // Platform number 2 is the only value that reaches the CPU_Ratio51 read, and only
               // when the X299 handler accepted the board model.
               if (platformNumber == 2 && IntelX299Motherboard.Instance.IsSupported)
               {
                  setupOptionItemType = BIOSSetupOptionItemTypes.CPU_Ratio51;
                  isRead = IntelX299Motherboard.Instance.Read(setupOptionItemType, out itemState);
                  // An item is added only when it was read and its state is Enable or Disable, so
                  // Unknown never appears as a value in the table.
                  if (isRead && itemState != BIOSSetupOptionItemState.Unknown)
                  {
                     pCurrentBiosSettingTable.Add(setupOptionItemType, itemState);
                  }
               }

               break;

            // AMD adds no items, so IsSupported stays false on AMD systems.
            case Norrano.Processor.ProcessorVendors.AMD:

               break;

         }

         // This reports the last read only; a false result still leaves the table valid and empty.
         return isRead;
      }

      /// <summary>
      /// Retrieves the identification of global smiles ID
      /// </summary>
      /// <param name="pCurrentPlatformNumber">The platform number</param>
      private void RetrievePlatformNumberFromSmiCommand(out uint pCurrentPlatformNumber)
      {
         ulong currentGroupNumber = 0;
         ulong bitsValue = 0x0;
         pCurrentPlatformNumber = 0;

         if (!Norrano.ComputerSystemHardware.BIOS.SMIGroupIdentification.Instance.GetSmartFanGroupNumber(out currentGroupNumber))
         { return; }

         // A zero group number means no usable ID, and the platform number stays 0.
         if (currentGroupNumber == 0)
         { return; }

         // The platform number is the top nibble of the low 32 bits, for example 0x2xxxxxxx gives
         // 2; higher bits are ignored.
         bitsValue = (currentGroupNumber & 0xF0000000) >> 28;
         pCurrentPlatformNumber = System.Convert.ToUInt32(bitsValue);
      }

      #endregion Private Methods

   }
}
