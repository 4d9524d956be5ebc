/*
 * Declares the auto-overclock modes (default, overclocking, QuickBoost, Unknow) and the three
 * stages of an auto-tuning run.
 */
using Norrano.VeldeNo.Overclock.QuickBoost;
using Norrano.VeldeNo.DataStructure;
using Norrano.VeldeNo.Overclock;

namespace Norrano.VeldeNo.AutoTuning
{
    public enum AutoOverclockState
    {
        Default,
        Overclocking,
        QuickBoost,
        Unknow
    }

    public enum AutoTuningStatus
    {
        None,
        Running,
        Completed
    }
}
