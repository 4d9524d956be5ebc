using System;


namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
    /// <summary>
    /// <para>The Fan Version of the Device - IT87xx and IT57xx.</para>
    /// </summary>
    internal enum IT8xxxFanVersion
    {
        /// <summary>
        /// The member values equal the version number they name, so Five is 5 and Six is 6. Unknown
        /// (0) is the default of an unset field.
        /// </summary>
        Unknown = 0,
        Five = 5,
        Six = 6,
    }
}
