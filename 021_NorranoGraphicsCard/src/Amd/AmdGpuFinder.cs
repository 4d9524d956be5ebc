using System;
using System.Runtime.InteropServices; //Allows dealing with ADL/OS
using System.Collections.Generic; //Allows use of array vars easy
using System.Security.Permissions;

namespace Norrano.GraphicsCard.Amd
{
  [System.Security.SuppressUnmanagedCodeSecurity]
  class AmdGpuFinder : IDisposable
  {
    #region Constructor/DeConstructor
    /// <summary>
    /// Constructor
    /// </summary>
    public AmdGpuFinder()
    {
      //A variable to hold any status value returned from any ADL function.
      //Any non-zero value is an error.
      int iStatus = 0;

      //Flag Indicating that GPU is Supported
      Supported = false;

      IsDisposed = false;

      //Must do this first. Initialize ADL. The parameter is 1, Which means the ADL will 
      //only retrieve info of adapters that are physically present. Please check 'ADL SDK User Guide' for details.
      iStatus = ADL.ADL_Main_Control_Create(1);
      //Any non-zero value is an error.
      if (iStatus != 0) return;

      //GPU Supported
      Supported = true;
    }  // Constructor

    #endregion

    #region Private structures
    /// <summary>
    /// Set only when ADL initialized; every query method returns empty or zero while it is false.
    /// </summary>
    public bool Supported { get; set; }
    public bool IsDisposed { get; protected set; }
    #endregion

    #region Public Methods

    /// <summary>
    /// Retrieve Graphics Card count present
    /// </summary>
    /// <returns>Graphics Card count</returns>
    public Int32 GetGraphicsCardCount()
    {
      Int32 iCount = 0;
      if (!Supported) return iCount;

      // Only the count is needed, so a scratch list is filled and thrown away; a count of 0 also
      // covers unsupported or failed lookups.
      List<ADLAdapterInfo> adlAdapterInfosTmp = new List<ADLAdapterInfo>();
      RetrieveGraphicsCardInfo(ref adlAdapterInfosTmp, true);
      iCount = adlAdapterInfosTmp.Count;
      adlAdapterInfosTmp.Clear();
      return iCount;
    } //Get_Graphics_Count

    /// <summary>
    /// Retrieve Graphics Card Info from AMD Graphics Card
    /// </summary>
    /// <param name="pADLAdapterInfos">List of ADLAdapterInfo</param>
    public void GetGraphicsCardInfo(ref List<ADLAdapterInfo> pADLAdapterInfos)
    {
      if (!Supported) return;

      RetrieveGraphicsCardInfo(ref pADLAdapterInfos, true);
    }//Retrieve_Graphics_Card_Info

    public void Dispose()
    {
      Dispose(true);
      // No finalizer is declared here; this only matters for a subclass that adds one.
      GC.SuppressFinalize(this);
    }

    #endregion
    #region Private  Methods

    /// <summary>
    /// Call ADL_Main_Control_Destroy - this should de-allocate memory of ADL_Adapter_NumberOfAdapters_Get
    /// </summary>
    /// <param name="disposing">true</param>
    protected virtual void Dispose(bool disposing)
    {
      if (!IsDisposed)
      {
        if (disposing) {
        }
        // Called whether or not ADL_Main_Control_Create succeeded; IsDisposed makes sure it runs
        // at most once per instance.
        ADL.ADL_Main_Control_Destroy();
        IsDisposed = true;
      }
    }

    /// <summary>
    /// Retrieve Graphics Card Info from AMD Graphics Card
    /// </summary>
    /// <param name="pADLAdapterInfos">List of ADLAdapterInfo</param>
    /// <param name="bAmdAdapterOnly">retrieve Amd adaptor only</param>
    private void RetrieveGraphicsCardInfo(ref List<ADLAdapterInfo> pADLAdapterInfos, bool bAmdAdapterOnly)
    {
      Int32 iStatus = 0;
      Int32 pNumAdapters = 0; //pNumAdapters specifies the number of adapters, can be Zero
      Int32 pIsActive = 0;
      Boolean bFound = false;
      Int32 iSupportedODParameters = 0;
      Int32 iCurrentODParameters = 0;
      Int32 iODVersion = 0;
      Int32 iAdapterIdDef = 0;

      if (pADLAdapterInfos == null) return;
      // The list is always emptied first, so on every early return the caller gets an empty list,
      // never stale entries.
      if (pADLAdapterInfos.Count > 0) pADLAdapterInfos.Clear();
      if (!Supported) return;
      try
      {

        //To retrieve the total number of adapters present. 
        iStatus = ADL.ADL_Adapter_NumberOfAdapters_Get(ref pNumAdapters);
        if (iStatus != (int)ADL_STATUS.ADX_OK) return;

        // Zero adapters is a normal result; it returns before allocating a zero-length array for
        // ADL_Adapter_AdapterInfo_Get.
        if (pNumAdapters == 0) return;
        // The driver fills this array in place, so it must hold exactly the count just reported.
        ADLAdapterInfo[] oADLAdapterInfos = new ADLAdapterInfo[pNumAdapters];

        //Retrieves details of each of the adapters
        iStatus = ADL.ADL_Adapter_AdapterInfo_Get(oADLAdapterInfos);
        if (iStatus != (int)ADL_STATUS.ADX_OK) return;

        //Search Grapics Card Count base on Bus number and Device Number
        for (var i = 0; i < pNumAdapters; i++)
        {
          // Entries with no UDID are skipped before any per-adapter driver call is made for them.
          if (string.IsNullOrEmpty(oADLAdapterInfos[i].UDID)) continue;

          if (bAmdAdapterOnly && (oADLAdapterInfos[i].VendorID != (int)ADLVendor.Amd)) continue;

          //IsActive = true, some GPUs will return this value for old Catalyst even for inLock card
          iStatus = ADL.ADL_Adapter_Active_Get(oADLAdapterInfos[i].AdapterIndex, out pIsActive);
          if (iStatus != (int)ADL_STATUS.ADX_OK) continue;

          //Check GPU support OD
          iSupportedODParameters = 0;
          iCurrentODParameters = 0;
          iODVersion = 0;

          iStatus = ADL.ADL_Overdrive_Caps(
            oADLAdapterInfos[i].AdapterIndex,
            ref iSupportedODParameters,
            ref iCurrentODParameters,
            ref iODVersion
          );
          if (iStatus != (int)ADL_STATUS.ADX_OK) continue;

          //Indicates GPU overdrive support
          //no OD support found next (ATI front or back card, IGP)
          if (iSupportedODParameters == (int)ODSupported.ODAbility_NOT_SUPPORT_OVERCLOCK) continue;

          iAdapterIdDef = 0;

          //Retrieve present status of this adapter
          iStatus = ADL.ADL_Adapter_ID_Get(oADLAdapterInfos[i].AdapterIndex, out iAdapterIdDef);
          // ADL_ERR_NOT_SUPPORTED is let through on purpose, so a card whose driver cannot report
          // an adapter ID is still listed; any other failure skips the adapter.
          if (iStatus != (int)ADL_STATUS.ADX_OK && iStatus != (int)ADL_STATUS.ADL_ERR_NOT_SUPPORTED) continue;

          bFound = false;
          // Linear scan over the cards kept so far: one physical card can be reported as several
          // adapter indices, so a bus/device pair is added only the first time it is met, and
          // later entries for it are dropped.
          foreach (ADLAdapterInfo adlAdapter in pADLAdapterInfos)
          {
            //To have a unique Device Bus number 
            if ((adlAdapter.BusNumber == oADLAdapterInfos[i].BusNumber) && (adlAdapter.DeviceNumber == oADLAdapterInfos[i].DeviceNumber))
            {
              bFound = true;
              break;
            }
          }

          if (!bFound)
          {
            //To reassemble the pAdapterInfos structure
            ADLAdapterInfo adapterInfo = default(ADLAdapterInfo);
            adapterInfo = oADLAdapterInfos[i];
            pADLAdapterInfos.Add(adapterInfo);
          }
        }
      }
      catch 
      {
        throw;
      }
    } // Retrieve_Graphics_Card_Info
    #endregion
  }
}
