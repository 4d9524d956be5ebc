using System;

namespace Norrano.VeldeNo.ClockGenerators
{
    /// <summary>
    /// Programmable Clock Interface.
    /// </summary>
    public interface IProgrammableClock
    {
        /// <summary>
        /// Checks the clock dievce is supported or not.
        /// </summary>
        bool IsSupported { get; }
        /// <summary>
        /// Checks the clock device is initialized or not.
        /// </summary>
        bool IsInitialize { get; }
        /// <summary>
        /// _DEVICEID
        /// </summary>
        UInt32 DeviceID { get; }
        /// <summary>
        /// Gets the device slave address.
        /// </summary>
        UInt32 SlaveAddress { get; }
        /// <summary>
        /// Gets the clock setting offset.
        /// </summary>
        UInt32 ClockOffset { get; }
        /// <summary>
        /// Gets the mutex name.
        /// </summary>
        string MutexName    { get; }
        /// <summary>
        /// Gets the default value of clock.
        /// </summary>
        UInt32 DefaultClockValue { get; }
        /// <summary>
        /// Check and initialize the hardware before access it.
        /// </summary>
        bool Initialize();
        /// <summary>
        /// Reports whether the device answers on its bus. Implementations take the device's named
        /// mutex to check this, and the constructors use the result to set IsSupported.
        /// </summary>
        bool IsExist();
        /// <summary>
        /// Gets the vendor.
        /// </summary>
        ClockGeneratorVendors Vendor { get; }
        /// <summary>
        /// Sets the clock value.
        /// </summary>
        /// <param name="newClockFrequency"></param>
        bool SetClock(float newClockFrequency);
        /// <summary>
        /// Gets the clock value.
        /// </summary>
        /// <param name="pClockFrequency"></param>
        void GetClock(out float pClockFrequency);
    }
}
