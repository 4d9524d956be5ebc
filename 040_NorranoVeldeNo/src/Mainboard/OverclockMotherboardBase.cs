using System.Collections.Generic;

namespace Norrano.VeldeNo.Mainboard
{
   /// <summary>
   /// This class acts as the base functionality of interacting to changes the settings in BIOS of VeldeNo INS data
   /// </summary>
   internal class OverclockMotherboardBase
   {
      /// <summary>
      /// Derived constructors fill this list, and CheckExistInTable compares model names against
      /// it.
      /// </summary>
      protected List<string> m_motherboardCheckTable;

      /// <summary>
      /// Construct an instance
      /// </summary>
      public OverclockMotherboardBase()
      {
         this.Model = string.Empty;
         this.IsSupported = false;
         // Field initialisers do not set this list, so it is null here and is always created by
         // this constructor.
         if (this.m_motherboardCheckTable == null)
         {  this.m_motherboardCheckTable = new List<string>();  }
      }

      /// <summary>
      /// Gets the value whether the specific model is supported or not
      /// </summary>
      public bool IsSupported
      {
         get; set;
      }

      /// <summary>
      /// Gets the motherboard model
      /// </summary>
      public string Model
      {
         get; set;
      }

      /// <summary>
      /// Reads the information of given setup option
      /// </summary>
      /// <param name="setupOptionItemType">The given type for a given setup option item</param>
      /// <param name="pCurrentState">[output] The current state</param>
      /// <returns>True indicates the information is got otherwise it isn't retrieved</returns>
      public virtual bool Read(BIOSSetupOptionItemTypes setupOptionItemType, out BIOSSetupOptionItemState pCurrentState)
      {
         bool isRead = false;

         pCurrentState = BIOSSetupOptionItemState.Unknown;
         return isRead;
      }

      /// <summary>
      /// Writes the new state to specific setup option
      /// </summary>
      /// <param name="setupOptionItemType">The given setup option item type</param>
      /// <param name="newState">The new state</param>
      /// <returns>Is the new state set successfully</returns>
      public virtual bool Write(BIOSSetupOptionItemTypes setupOptionItemType, BIOSSetupOptionItemState newState)
      {
         bool isNewStateSet = false;

         return isNewStateSet;
      }

      #region Protected Methods

      /// <summary>
      /// Checks the given model name whether it exists or not int the current table in memory
      /// </summary>
      /// <param name="motherboardModelName">The given model name</param>
      /// <returns>true it exists, otherwise it doesn't exist currently</returns>
      protected bool CheckExistInTable(string motherboardModelName)
      {
         const int CompareStringsIdentical = 0;
         bool isExist = false;

         // An empty table means no model is supported.
         if (this.m_motherboardCheckTable.Count == 0)
         {  return isExist;  }

         foreach (string checkTable in this.m_motherboardCheckTable)
         {
            // Blank entries are skipped so that a blank model name can never match one.
            if (string.IsNullOrEmpty(checkTable) || string.IsNullOrWhiteSpace(checkTable))
            {  continue;  }

            // The comparison ignores case and uses the invariant culture, so it behaves the same
            // on every system locale.
            if (string.Compare(checkTable, motherboardModelName, true, System.Globalization.CultureInfo.InvariantCulture) == CompareStringsIdentical)
            {
               isExist = true;
               break;
            }
         }

         return isExist;
      }

      #endregion Protected Methods
   }
}
