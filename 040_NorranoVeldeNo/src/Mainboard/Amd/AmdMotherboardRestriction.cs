using System;
using System.Collections.Generic;

using Norrano.VeldeNo.Common;

namespace Norrano.VeldeNo.Mainboard.Amd
{
   /// <summary>
   /// The members of this class controls CPU Voltages in AMD platform
   /// </summary>
   internal class AmdMotherboardRestriction : IMotherboardRestriction
   {
      private static AmdMotherboardRestriction m_instance;     // Single instance
      private string m_modelName;

      #region construct and destruct methods

      /// <summary>
      /// Construct a new instance
      /// </summary>
      public AmdMotherboardRestriction()
      {
         this.m_modelName = null;
      }

      #endregion construct and destruct methods

      /// <summary>
      /// Gets the singleton instance of '<c>AmdMotherboardRestriction</c>' class
      /// </summary>
      public static AmdMotherboardRestriction Instance
      {
         get
         {
            if (m_instance == null)
            {  m_instance = new AmdMotherboardRestriction();  }
            return m_instance;
         }
      }

      /// <summary>
      /// Check this Mainboard can editable
      /// <para>CPU core voltages will be locked setting 0(Auto) If An A520/A620 Chipset model is detected.</para>
      /// </summary>
      /// <param name="targetDataType"></param>
      /// <returns></returns>
      public bool IsEditable(TuningConfigDataType targetDataType)
      {
         // The default is editable, so non-AMD CPUs and data types other than UniversalCore are
         // never locked.
         bool isEdit = true;
         Norrano.Processor.ProcessorVendors processorVender = 0;
         uint processorVendorID = 0;

         string modelName = null;

         List<string> universalCoreAosModelFeatures = null;

         Norrano.Processor.ProcessorInterpretor.GetManuature(out processorVender, out processorVendorID);
         if (processorVender != Norrano.Processor.ProcessorVendors.AMD)
         { return isEdit; }

         if (targetDataType == TuningConfigDataType.OC_Cores)
         {
            // The model name is fetched by WMI only once and then cached.
            RetrieveModelName(out modelName);
            universalCoreAosModelFeatures = new List<string>();

            //AoS: Auto over Standard logo model check table
            universalCoreAosModelFeatures.Add("A520");
            universalCoreAosModelFeatures.Add("A620");

            // A model name containing A520 or A620 anywhere makes UniversalCore non-editable.
            isEdit = CheckEditable4OC_Cores(modelName, universalCoreAosModelFeatures);
         }

         return isEdit;
      }

      /// <summary>
      /// Detects AMD Low-Price platforms with AORUS Product Lines // 機型: A520/A620
      /// <para>if the platform is A520/A620 then Universal Core will be locked</para>
      /// </summary>
      /// <param name="targetModelName">Model name(Board's Product string)</param>
      /// <param name="sourceModelKeywords">Detect it which string will be identified as a value</param>
      /// <returns></returns>
      bool CheckEditable4OC_Cores(string targetModelName, List<string> sourceModelKeywords)
      {
         bool ret = true;
         StringComparison comparisonType = StringComparison.InvariantCultureIgnoreCase;
         // An empty model name, or an empty keyword list, leaves the item editable.
         if (string.IsNullOrEmpty(targetModelName) || string.IsNullOrWhiteSpace(targetModelName))
         { return ret; }
         if (sourceModelKeywords == null || sourceModelKeywords.Count == 0)
         { return ret; }
         foreach (string item in sourceModelKeywords)
         {
            // This is a substring match that ignores case, so any product string that contains a
            // keyword matches.
            if (targetModelName.IndexOf(item, comparisonType) != -1)
            {
               ret = false;
               break;
            }
         }

         return ret;
      }

      /// <summary>
      /// At first, to retrieve from member field
      /// </summary>
      /// <param name="pModel"></param>
      private void RetrieveModelName(out string pModel)
      {
         pModel = string.Empty;
         // A blank cached value triggers a fresh lookup, so a lookup that returned empty is
         // retried on every call.
         if (string.IsNullOrEmpty(this.m_modelName) || string.IsNullOrWhiteSpace(this.m_modelName))
         {
            RetrieveModelByWmi(out pModel);
            this.m_modelName = pModel;
         }
         else
         {
            pModel = this.m_modelName;
         }
      }

      /// <summary>
      /// Retrieves Manufacturer Information
      /// </summary>
      /// <param name="pModel"></param>
      private void RetrieveModelByWmi(out string pModel)
      {
         pModel = string.Empty;
         try
         {
            System.Management.ManagementObjectSearcher searcher;

            searcher = new System.Management.ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_BaseBoard");
            // Only the first Win32_BaseBoard instance is used.
            foreach (System.Management.ManagementObject queryObj in searcher.Get())
            {
               pModel = queryObj["Product"].ToString();
               break;
            }
         }
         catch
         {
            // A WMI failure caches "N/A", which matches no keyword, so the board is treated as
            // editable and is not queried again.
            pModel = "N/A";
         }
      }
   }
}
