using System;

namespace Norrano.EnvironmentControl.Common
{
    /// <summary>
    /// Defines a custom event args contract.
    /// </summary>
    public interface ICustomEventArgs
    {
        /// <summary>
        /// Returns a custom event args.
        /// </summary>
        /// <param name="newEventArgs">Returns a custom event args.</param>
        void GetEventArgs(out EventArgs newEventArgs);
    }

    /// <summary>
    /// Specifies where a profile is saved
    /// </summary>
    public enum ProfileSaveTypes 
    {
        /// <summary>
        /// Unknown storage
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Saved in the Windows registry
        /// </summary>
        WindowsRegistry,

        /// <summary>
        /// Saved in a file
        /// </summary>
        File,
    }

    /// <summary>
    /// Specifies the type of setting adopting while trying to adopt the selected tuning template directly
    /// </summary>
    public enum TuningSelectingRangeTypes
    {
        /// <summary>
        /// The setting item is not support for target runtime environment
        /// </summary>
        None = 0x00,

        /// <summary>
        /// In this case, the minimum value of tuning target template should be selected
        /// </summary>
        LowerLimit = 0x01,

        /// <summary>
        /// In this case, the maximum value of tuning target template should be selected
        /// </summary>
        UpperLimit = 0x02,

        /// <summary>
        /// In this case, the supported values shuold be displayed
        /// </summary>
        Both = LowerLimit | UpperLimit,
    }
}
