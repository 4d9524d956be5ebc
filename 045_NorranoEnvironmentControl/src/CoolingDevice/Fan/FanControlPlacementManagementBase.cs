/*
 * Abstract base for board fan-control layouts: subclasses report their init flags, fill a caller's
 * FanControlPlacement list, and set the counts below.
 */
namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
  using System.Collections.Generic;
  using LowPinCount.ITE.Data.Fan;

  internal abstract class FanControlPlacementManagementBase
  {
    public abstract void GetInitializeFlag(out bool pbInitFirstSuperIOFlag, out bool pbInitH2RamFlag, out bool pbInitSecondSuperIOFlag);
    public abstract void GetInitializeFlag(out EnvironmentControlInitializeFlags pInitializeFlags);
    public abstract void Get(ref List<FanControlPlacement> pTargetFanControlPlacements);


    public bool IsSupported { get; protected set; }
    public ulong GroupNumber { get; protected set; }
    public int FanControlCount { get; protected set; }
    public int FanTachometerInputCount { get; protected set; }
    /// <summary>
    /// Unlike the other counts, this one has a public setter, so code outside the hierarchy can
    /// change it.
    /// </summary>
    public int TemperatureInputCount { get; set; }


    protected FanControlPlacementManagementBase() { }
  }
}
