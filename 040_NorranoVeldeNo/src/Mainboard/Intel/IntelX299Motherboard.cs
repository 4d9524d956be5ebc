using Norrano;

namespace Norrano.VeldeNo.Mainboard.Intel
{
   /// <summary>
   /// This class behaves Intel X299 chipset (if the motherboards are NORRANO's) to interact with BIOS in order to change the setting. Once the motherboard isn't X299 model, it is also ignored.
   /// 類別IntelX299Motherboard: 處理Intel平台的OC資料
   /// </summary>
   internal class IntelX299Motherboard : OverclockMotherboardBase
   {
      private static IntelX299Motherboard m_instance;     // 單實例物件

      /// <summary>
      /// Construct an instance
      /// </summary>
      public IntelX299Motherboard()
      {
         this.Model = string.Empty;
         this.IsSupported = false;
         if (this.m_motherboardCheckTable == null)
         {  this.m_motherboardCheckTable = new System.Collections.Generic.List<string>();  }

         // The table is rebuilt here so that it holds exactly the supported models listed below.
         if (this.m_motherboardCheckTable.Count > 0)
         {  this.m_motherboardCheckTable.Clear();  }
         this.m_motherboardCheckTable.Add("Z390 AORUS XTREME WATERFORCE5G-CF");

         // 先檢查在Intel平台模組內處理的OEM型號
         string motherboardModelName = new Norrano.ComputerSystemHardware.Mainboard.Motherboard().Model;
         // If no model name is available, both Model and IsSupported stay at their defaults.
         if (string.IsNullOrEmpty(motherboardModelName) || string.IsNullOrWhiteSpace(motherboardModelName))
         {  return;  }
         this.Model = motherboardModelName;

         // Model is recorded even when the board is not in the table, but IsSupported stays false
         // in that case.
         if (!CheckExistInTable(motherboardModelName))
         {  return;  }
         this.IsSupported = true;
      }

      public static IntelX299Motherboard Instance
      {
         get
         {
            if (IntelX299Motherboard.m_instance == null)
            {
               IntelX299Motherboard.m_instance = new IntelX299Motherboard();
            }

            return IntelX299Motherboard.m_instance;
         }
      }

      /// <summary>
      /// Reads the information of given setup option
      /// </summary>
      /// <param name="setupOptionItemType">The given type for a given setup option item</param>
      /// <param name="pCurrentState">[output] The current state</param>
      /// <returns>True indicates the information is got otherwise it isn't retrieved</returns>
      public override bool Read(BIOSSetupOptionItemTypes setupOptionItemType, out BIOSSetupOptionItemState pCurrentState)
      {
         bool isRead = false;

         pCurrentState = BIOSSetupOptionItemState.Unknown;
         if (!this.IsSupported)
         {  return isRead;  }
         if (setupOptionItemType == BIOSSetupOptionItemTypes.None)
         {  return isRead;  }

         // The skip for a few special cases of setup option items which aren't displayed in BIOS
         isRead = true;
         if (setupOptionItemType == BIOSSetupOptionItemTypes.CPU_Ratio51)
         {  isRead = ReadIs51RatioRule(out pCurrentState);  }

         return isRead;
      }

      /// <summary>
      /// Writes the new state to specific setup option
      /// </summary>
      /// <param name="setupOptionItemType">The given setup option item type</param>
      /// <param name="newState">The new state</param>
      /// <returns>Is the new state set successfully</returns>
      public override bool Write(BIOSSetupOptionItemTypes setupOptionItemType, BIOSSetupOptionItemState newState)
      {
         bool isNewStateSet = false;

         return isNewStateSet;
      }

      #region Private Methods

      /// <summary>
      /// Reads the setting value ofr setup option item type: CPU_Ratio51, and convert the value to '<c>BIOSSetupOptionItemState</c>'
      /// </summary>
      /// <param name="pCurrentState">The state performing the different stage of state</param>
      /// <returns>Is the retrieving successful</returns>
      private bool ReadIs51RatioRule(out BIOSSetupOptionItemState pCurrentState)
      {
         bool isRead = false;
         SetupOption setupOption51 = null;

         pCurrentState = BIOSSetupOptionItemState.Unknown;

         isRead = ReadIs51RatioRule(out setupOption51);
         if (!isRead)
         {  return isRead;  }
         // Index 0 maps to Disable and index 1 to Enable, and any other index gives Unknown while
         // the method still returns true.
         switch (setupOption51.SelectedIdex4Option)
         {
            case 0:

               pCurrentState = BIOSSetupOptionItemState.Disable;
               break;

            case 1:

               pCurrentState = BIOSSetupOptionItemState.Enable;
               break;

            default:
               pCurrentState = BIOSSetupOptionItemState.Unknown;
               break;
         }

         return isRead;
      }

      /// <summary>
      /// Reads the current state of setup option item: 'CPU_Ratio51'
      /// </summary>
      /// <param name="setupOptionCpuRatio51">The setup option item </param>
      /// <returns>Is the read operation successful</returns>
      private bool ReadIs51RatioRule(out SetupOption setupOptionCpuRatio51)
      {
         setupOptionCpuRatio51 = null;
         // A new SetupManagement object is created on every read, so the value comes from the
         // current BIOS state rather than a cache.
         Norrano.ComputerSystemHardware.BIOS.SetupControlEnvironment.GlobalVariables.SetupManagement setupManagement = new Norrano.ComputerSystemHardware.BIOS.SetupControlEnvironment.GlobalVariables.SetupManagement();

         return setupManagement.Get(SetupOptionItemTypes.CPU_Ratio51, out setupOptionCpuRatio51);
      }

      #endregion

   }
}
