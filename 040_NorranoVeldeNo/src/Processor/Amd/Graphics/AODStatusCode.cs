using System;

namespace Norrano.VeldeNo.Processor.Amd.Graphics
{
    /// <summary>
    /// AOD Enum return code.
    /// </summary>
    public enum AODStatusCode
    {
        /// <summary>
        /// Execute Fail
        /// </summary>
        bFailure = -1,
        /// <summary>
        /// Execute Successfully
        /// </summary>
        bSuccess = 0,
        /// <summary>
        /// Input not true
        /// </summary>
        bInvalidInput = 1,
        /// <summary>
        /// BIOS function not implement
        /// </summary>
        bBiosFuncNotImpemented = 2,   // Bios NOT Support
        /// <summary>
        /// BIOS core park state is disable.
        /// </summary>
        bCoreParkingDisabled = 3,
        /// <summary>
        /// Unsupported function
        /// </summary>
        bUnsupportedFunction = 4,
    }
}
