/*
 * Turns a FanPositions value into the short title text for that fan header through one switch,
 * keeping no state, so it can be called at any time from anywhere. Positions that share a number
 * but differ in role, such as the pump or VRM variants, get distinct titles.
 */
namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
  using System;

  internal static class FanNameGenerator
  {
    /// <summary>
    /// Each listed position maps to one fixed string; for example FanPositions.System2Pump yields
    /// "System 2 Pump" and FanPositions.System1VRM yields "System 1/VRM".
    /// </summary>
    public static string ToTitle(FanPositions targetFanPosition)
    {
      // Starts as String.Empty so the method never returns null; any FanPositions value without a
      // case below comes back as an empty string.
      String strTitle = String.Empty;


      // There is no default branch, so a caller that needs a title for every position has to treat
      // an empty result as unnamed.
      switch (targetFanPosition)
      {
        case (FanPositions.CPU):
          strTitle = "CPU";
          break;
        case (FanPositions.CPUOPT):
          strTitle = "CPU OPT";
          break;
        case (FanPositions.System):
          strTitle = "System";
          break;
        case (FanPositions.System1):
          strTitle = "System 1";
          break;
        case (FanPositions.System1Pump):
          strTitle = "System 1 Pump";
          break;
        case (FanPositions.System1VRM):
          strTitle = "System 1/VRM";
          break;
        case (FanPositions.System2):
          strTitle = "System 2";
          break;
        case (FanPositions.System2Pump):
          strTitle = "System 2 Pump";
          break;
        case (FanPositions.Fan2Pump):
          strTitle = "Fan2 Pump";
          break;
        case (FanPositions.System2VRM):
          strTitle = "System 2/VRM";
          break;
        case (FanPositions.System2A2B):
          strTitle = "System 2A&2B";
          break;
        case (FanPositions.System3):
          strTitle = "System 3";
          break;
        case (FanPositions.System3Pump):
          strTitle = "System 3 Pump";
          break;
        case (FanPositions.System3A3B):
          strTitle = "System 3A&3B";
          break;
        case (FanPositions.Fan3Pump):
          strTitle = "Fan 3 Pump";
          break;
        case (FanPositions.System4):
          strTitle = "System 4";
          break;
        case (FanPositions.System4Pump):
          strTitle = "System 4 Pump";
          break;
        case (FanPositions.Fan4Pump):
          strTitle = "Fan 4 Pump";
          break;
        case (FanPositions.System5Pump):
          strTitle = "System 5 Pump";
          break;
        case (FanPositions.System5PumpA):
          strTitle = "System 5A Pump";
          break;
        case (FanPositions.System6Pump):
          strTitle = "System 6 Pump";
          break;
        case (FanPositions.System6PumpA):
          strTitle = "System 6A Pump";
          break;
        case (FanPositions.System7Pump):
          strTitle = "System 7 Pump";
          break;
        case (FanPositions.System8Pump):
          strTitle = "System 8 Pump";
          break;
        case (FanPositions.VRM):
          strTitle = "VRM";
          break;
        case (FanPositions.VRM1):
          strTitle = "VRM 1";
          break;
        case (FanPositions.VRM2):
          strTitle = "VRM 2";
          break;
        case (FanPositions.MOS):
          strTitle = "MOS";
          break;
        case (FanPositions.DDR):
          strTitle = "DDR";
          break;
        case (FanPositions.HPWRPump):
          strTitle = "HPWR Pump";
          break;
        case (FanPositions.PT):
          strTitle = "PT";
          break;
        case (FanPositions.M2):
          strTitle = "M2";
          break;
      }

      return strTitle;
    }
  }
}
