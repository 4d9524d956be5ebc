/*
 * Contract for advanced overclocking: Get fills a caller's list with current tuning configs, and
 * Set takes saved configs and reports through an out flag whether a reboot is needed.
 */
using System.Collections.Generic;
using Norrano.VeldeNo.Common;

namespace Norrano.IC.Engine.Overclock
{
    public interface IOverclockingAdvanced
    {
        bool IsSupported { get; }
        void Get(ref List<TuningConfigData> pCurrentTuningConfigDatas);
        void Set(List<SaveTunningConfigData> newTuningConfigDatas, out bool pbRebootSystem);
        void Refresh();
    }
}
