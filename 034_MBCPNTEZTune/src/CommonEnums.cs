/*
 * Declares the enumerations shared across the tuning component: combinable bit flags for command
 * buttons and evaluation rules, plain enums for profile stages, PCI device, function and setup
 * policy types, and a constant holding a wait interval in milliseconds.
 */
using System;
using Microsoft.Win32;

using Norrano;
using Norrano.VeldeNo.Common;
using Norrano.Processor;

namespace MB.CPNT.EZTune
{
    /// <summary>
    /// Each member is a separate bit, so buttons combine with bitwise OR, e.g. Reset | Apply gives
    /// 1 + 4 = 5, and None (0) means no button.
    /// </summary>
    [Flags]
    public enum CommandButtonTypes
    {
        None = 0,
        Reset = 1,
        Default = 1 << 1,
        Apply = 1 << 2,
        Apply4SyncCurrentValue = 1 << 3,
        Import = 1 << 4,
        ImportInternal = 1 << 5,
        ImportInternal4Reset = 1 << 6,
        Export = 1 << 7,

    }
    internal enum CommonProfileStages
    {
        NotExist = 0,
        Exist,
        CreateNew,
    }
    [Flags]
    public enum EZTuneEvaluateRules
    {
        None = 0,
        HideIfLegacyAppExist = 1 << 0,
    }
    internal enum EZTunePciDeviceTypes
    {
        Unknown = 0,
        LPCController,
    }
    internal enum FunctionTypes
    {
        None = 0,
        Fan,
        Performance,
    }

    internal enum SetupProfilePolicyTypes
    {
        ApplySettingAfterReboot = 0, // Keep policy
        ReadSetting, // Policy extend as enum type
    }

    /// <summary>
    /// Contains commonly used constant values used when processing messages about system changes.
    /// </summary>
    internal static class SystemEventParameter
    {
        /// <summary>
        /// 電源回復正常後的等待時間毫秒數
        /// </summary>
        public const double VAL_POWER_RESUME_INTERVAL_MS = 1000.0;
    }

}
