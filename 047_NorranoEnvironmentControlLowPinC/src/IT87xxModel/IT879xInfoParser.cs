using Norrano.EnvironmentControl.LowPinCount.ITE.Data.H2RAM;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel
{
    /// <summary>
    /// Provide some static functions to parse IT879xx's information.
    /// </summary>
    class IT879xInfoParser
    {
        /// <summary>
        /// Convert IT8XXXConfiguration's record to LPC communication port type.
        /// </summary>
        /// <param name="targetConfiguration">Target IT8XXXConfiguration object.</param>
        /// <returns>LPC communication port type.</returns>
        public static LPCCommunicationPortTypes ToPortType(IT8XXXConfiguration targetConfiguration)
        {
            LPCCommunicationPortTypes outputPortType = LPCCommunicationPortTypes.None;

            // When SMFI is active the port is H2Ram. Every other case falls back to IOFDC0, so the
            // None value is never returned.
            if (targetConfiguration.SMFI.Activate)
            {
                outputPortType = LPCCommunicationPortTypes.H2Ram;
            }
            else
            {
                outputPortType = LPCCommunicationPortTypes.IOFDC0;
            }

            return outputPortType;
        }
    }
}
