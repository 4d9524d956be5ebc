// Stand-in for the Interop.IccProxy COM interop assembly (Intel ICC proxy): the types 040 uses,
// forwarding to the native stand-in IntelIccLib.dll (stubs/native/IntelIccLib.c).
using System;
using System.Runtime.InteropServices;

namespace Interop.IccProxy
{
    /// <summary>
    /// Status of an ICC library call. The callers of several versions spell success differently;
    /// each spelling is the same value.
    /// </summary>
    public enum _ICC_LIB_STATUS : uint
    {
        ICC_LIB_STATUS_SUCCESS = 0x0000,
        ICC_LIB_STATUS_INVALID_PARAMS = 0x0001,
        ICC_LIB_STATUS_INVALID_CLOCK_NUMBER = 0x0002,
        ICC_LIB_STATUS_CLOCK_NOT_FOUND = 0x0003,
        ICC_LIB_STATUS_INVALID_FREQ_VALUE = 0x0004,
        ICC_LIB_STATUS_FREQ_TOO_LOW = 0x0005,
        ICC_LIB_STATUS_FREQ_TOO_HIGH = 0x0006,
        ICC_LIB_STATUS_UNSUPPORTED_HW = 0x0015,
        ICC_LIB_STATUS_NO_USAGE_DEFINED_FOR_THE_CLOCK = 0x001D,
        ICC_LIB_STATUS_UNSPECIFIED_ERROR = 0xFFFF,
        ICC_LIB_SUCCESS = ICC_LIB_STATUS_SUCCESS,
        ICC_SUCCESS = ICC_LIB_STATUS_SUCCESS,
        IClibSUCCESS = ICC_LIB_STATUS_SUCCESS,
        IXTELIO_ICC_LIB_STATUS_SUCCESS = ICC_LIB_STATUS_SUCCESS,
        _ICC_STS_SUCCESS = ICC_LIB_STATUS_SUCCESS
    }

    /// <summary>
    /// What a clock is used for; IccLibGetClockId gives the clocks of a usage.
    /// </summary>
    public enum _ICC_CLOCK_USAGE : uint
    {
        ICC_CLOCK_USAGE_SYSTEM_BCLK = 0,
        ICskCPU = ICC_CLOCK_USAGE_SYSTEM_BCLK
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct _ICC_LIB_VERSION
    {
        public ushort Build;
        public ushort Hotfix;
        public ushort Major;
        public ushort Minor;
    }

    /// <summary>
    /// A clock's settings; Frequency in Hz.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct _ICC_CLOCK_SETTINGS
    {
        public uint DmiPegRatio;
        public uint Frequency;
        public uint SscMode;
        public byte SscPercent;
    }

    /// <summary>
    /// The settings of the newer interface: a write takes the new frequency from UserFrequency.
    /// </summary>
    public struct _ICC_CLOCK_SETTINGSEx
    {
        public uint DmiPegRatio;
        public uint Frequency;
        public uint UserFrequency;
        public uint SscMode;
        public byte SscPercent;
    }

    /// <summary>
    /// A clock's settable range in Hz.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct _ICC_CLOCK_RANGES
    {
        public uint FrequencyMax;
        public uint FrequencyMin;
        public byte SscCenterAllowed;
        public byte SscChangeAllowed;
        public byte SscDownAllowed;
        public byte SscHaltAllowed;
        public byte SscPercentMax;
        public byte SscUpAllowed;
        public ushort UsageMask;
    }

    /// <summary>
    /// The proxy's clock calls, by clock number.
    /// </summary>
    public class IccProxyClockManipulationsClass
    {
        private const string Library = "IntelIccLib.dll";

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern _ICC_LIB_STATUS IccGetInfo(out _ICC_LIB_VERSION version, out byte clocks);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern _ICC_LIB_STATUS IccGetClockId(_ICC_CLOCK_USAGE usage, out uint bitmask);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern _ICC_LIB_STATUS IccGetClockRanges(byte clock, out _ICC_CLOCK_RANGES ranges);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern _ICC_LIB_STATUS IccGetCurrentClockSettings(byte clock, out _ICC_CLOCK_SETTINGS settings);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern _ICC_LIB_STATUS IccGetDefaultBootSettings(byte clock, out _ICC_CLOCK_SETTINGS settings);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern _ICC_LIB_STATUS IccSetCurrentClockSettings(byte clock, uint frequency);

        public _ICC_LIB_STATUS IccLibGetInfo(out _ICC_LIB_VERSION version, out byte numClocks)
        {
            return IccGetInfo(out version, out numClocks);
        }

        public _ICC_LIB_STATUS IccLibGetClockId(_ICC_CLOCK_USAGE usage, out uint clockBitmask)
        {
            return IccGetClockId(usage, out clockBitmask);
        }

        public _ICC_LIB_STATUS IccLibGetClockRanges(byte clockId, out _ICC_CLOCK_RANGES ranges)
        {
            return IccGetClockRanges(clockId, out ranges);
        }

        public _ICC_LIB_STATUS IccLibGetCurrentClockSettings(byte clockId, out _ICC_CLOCK_SETTINGS settings)
        {
            return IccGetCurrentClockSettings(clockId, out settings);
        }

        public _ICC_LIB_STATUS IccLibGetDefaultBootSettings(byte clockId, out _ICC_CLOCK_SETTINGS settings)
        {
            return IccGetDefaultBootSettings(clockId, out settings);
        }

        public _ICC_LIB_STATUS IccLibSetCurrentClockSettings(byte clockId, _ICC_CLOCK_SETTINGS settings)
        {
            return IccSetCurrentClockSettings(clockId, settings.Frequency);
        }

        public _ICC_LIB_STATUS IccLibGetCurrentClockSettingsEx(byte clockId, out _ICC_CLOCK_SETTINGSEx settings)
        {
            _ICC_CLOCK_SETTINGS current;
            _ICC_LIB_STATUS status = IccGetCurrentClockSettings(clockId, out current);
            settings = ToEx(current);
            return status;
        }

        public _ICC_LIB_STATUS IccLibGetDefaultBootSettingsEx(byte clockId, out _ICC_CLOCK_SETTINGSEx settings)
        {
            _ICC_CLOCK_SETTINGS boot;
            _ICC_LIB_STATUS status = IccGetDefaultBootSettings(clockId, out boot);
            settings = ToEx(boot);
            return status;
        }

        public _ICC_LIB_STATUS IccLibSetCurrentClockSettingsEx(byte clockId, _ICC_CLOCK_SETTINGSEx settings)
        {
            return IccSetCurrentClockSettings(clockId, settings.UserFrequency);
        }

        private static _ICC_CLOCK_SETTINGSEx ToEx(_ICC_CLOCK_SETTINGS settings)
        {
            return new _ICC_CLOCK_SETTINGSEx
            {
                DmiPegRatio = settings.DmiPegRatio,
                Frequency = settings.Frequency,
                UserFrequency = settings.Frequency,
                SscMode = settings.SscMode,
                SscPercent = settings.SscPercent
            };
        }
    }
}
