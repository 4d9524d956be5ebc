using System;


namespace Norrano.EnvironmentControl
{
    /// <summary>
    /// <para>To indicate the all of the initializators.</para>
    /// </summary>
    [
        Flags()
    ]
    public enum EnvironmentControlInitializeFlags
    {
        /// <summary>
        /// Each member is a single bit, so several initializers can be requested at once. For
        /// example, SuperIOFirst | H2RamIT87xx gives 0x0005.
        /// </summary>
        None = 0,


        // Super I/O First
        SuperIOFirst = 0x0001,

        // Super I/O Second
        SuperIOSecond = 0x0002,

        // H2 Ram IT87xx
        H2RamIT87xx = 0x0004,

        // H2 Ram IT57xx
        H2RamIT57xx = 0x0008,

        // EC I/O Port IT87xx
        EcIoPortIT87xx = 0x0010,

        // EC I/O Port IT57xx
        EcIoPortIT57xx = 0x0020,
    }
}
