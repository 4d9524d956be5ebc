using System;
using System.Linq;
using Norrano.EnvironmentControl.LowPinCount;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
    /// <summary>
    /// Application interface of fan profiles.
    /// </summary>
    public interface IFanProfile
    {
        /// <summary>
        /// Check whether fan profiles exist or not.
        /// </summary>
        /// <returns>Return True if exist, otherwise return False.</returns>
        bool IsProfileExist();

        /// <summary>
        /// Check whether fan profile of the speicifed fan control index exist or not.
        /// </summary>
        /// <param name="fanControlIndex">Fan control index.</param>
        /// <returns>Return True if exist, otherwise return False.</returns>
        bool IsProfileExist(int fanControlIndex);

        /// <summary>
        /// Check current fan speed config whether change or not.
        /// </summary>
        /// <param name="currentFanConfig">Fan config to check.</param>
        /// <returns>Return True if current config change, otherwise return False.</returns>
        bool IsFanConfigChange4Profile(int fanControlIndex, ref SmartFanConfig currentFanConfig);

        /// <summary>
        /// Create all exist fan config profiles if missing.
        /// </summary>
        void CreateNewProfiles();

        /// <summary>
        /// Create exist fan config profiles if missing.
        /// </summary>
        void CreateNewProfile(int fanControlIndex);

        /// <summary>
        /// Retrieve last write time of specified fan profile.
        /// </summary>
        /// <param name="fanControlIndex">File profile index.</param>
        /// <param name="lastWriteTime">Specified file profile last write time.</param>
        void GetProfileLastWriteTime(int fanControlIndex, out DateTime lastWriteTime);

        /// <summary>
        /// Read fan config from fan profile.
        /// </summary>
        /// <param name="fanControlIndex">Fan config profile index.</param>
        /// <param name="pFanConfig">Returned fan config object.</param>
        void ReadFanConfigFromProfile(int fanControlIndex, ref SmartFanConfig pFanConfig);

        /// <summary>
        /// Write fan config to fan profile.
        /// </summary>
        /// <param name="fanControlIndex">Fan config profile index.</param>
        /// <param name="pFanConfig">Fan config object.</param>
        void WriteFanConfigInProfile(int fanControlIndex, ref SmartFanConfig pFanConfig);
    }
}
