using System;
using System.ServiceProcess;
using Norrano.Utilities;
using System.Management;
using Microsoft.Win32;

namespace Norrano.EnvironmentControl.Mainboard
{    
    /// <summary>
    /// Define for system information type.
    /// </summary>
    /// <remarks>
    /// This enum is one to one mapping to Manual or Custom defined.
    /// This is for <seealso cref="SystemInformation" />
    /// </remarks>
    public enum SystemInformationType
    {
        /// <summary>
        /// Specify that manipulate class wil handle with Clock category in system information.
        /// </summary>
        /// <seealso cref="Norrano.EnvironmentControl.Mainboard.SystemInformationClock">Clock category</seealso>
        Clock = 0x0,

        /// <summary>
        /// Specify that manipulate class wil handle with Processor category in system information.
        /// </summary>
        /// <seealso cref="Norrano.EnvironmentControl.Mainboard.SystemInformationProcessor">Processor category</seealso>
        Processor,

        /// <summary>
        /// Specify that manipulate class wil handle with Motherboard category in system information.
        /// </summary>
        /// <seealso cref="Norrano.EnvironmentControl.Mainboard.SystemInformationMotherboard">Motherboard category</seealso>
        Motherboard,

        /// <summary>
        /// Specify that manipulate class wil handle with Memory category in system information.
        /// </summary>
        /// <seealso cref="Norrano.EnvironmentControl.Mainboard.SystemInformationMemory">Memory category</seealso>
        Memory
    }
}
