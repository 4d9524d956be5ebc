namespace Norrano.EnvironmentControl.HardwareMonitor.Intel.Mailbox
{
    /// <summary>
    /// <para>The Overclocking Mailbox Commands (OC Mailbox).</para>
    /// </summary>
    /// <remarks>
    ///     <para><see cref="Common.HardwareMonitor.Intel.Mailbox.OverclockingMailboxCommands"/>.</para>
    /// </remarks>
    internal enum OverclockingMailboxCommands
    {
        /// <summary>
        /// <para>Unknow.</para>
        /// </summary>
        Unknow = 0,

        /// <summary>
        /// <para>Overclocking Capability.</para>
        /// </summary>
        OverclockingCapability = 1,

        /// <summary>
        /// <para>Per Core Ratio Limits Capability.</para>
        /// </summary>
        PerCoreRatioLimitsCapability = 2,

        /// <summary>
        /// <para>DDR High Status.</para>
        /// <para>(Available with the Xeon® inteligent system based Motherboard only.)</para>
        /// </summary>
        DDRHighStatus = 3,

        /// <summary>
        /// <para>Read Bclk Frequency.</para>
        /// </summary>
        ReadBclkFrequency = 5
    }
}
