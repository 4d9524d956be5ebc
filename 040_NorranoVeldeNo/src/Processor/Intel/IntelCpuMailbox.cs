using System;
using Norrano.VeldeNo.Processor.Intel.Mailbox;

namespace Norrano.VeldeNo.Processor.Intel
{
    /// <summary>
    /// Overclocking mailbox (MSR 0x150) commands by name. A command token carries the data in bits
    /// 0-31, the command in bits 32-39, the domain (parameter 1) in bits 40-47 and the run/busy
    /// flag in bit 63; the answer carries the completion code in bits 32-39 (0 is success) and the
    /// data in bits 0-31.
    /// </summary>
    internal class IntelCpuMailbox
    {
        private const int COMMAND_OFFSET = 32;
        private const int DOMAIN_ID_OFFSET = 40;
        private const UInt64 RUN_BUSY = 1UL << 63;

        /// <summary>
        /// Reads the override definition of parameter.DomainId into it; false (and the parameter
        /// unchanged) when the mailbox answers with an error.
        /// </summary>
        public bool GetGraphicVolFreqOverrideDefinition(ref VolFreqOverrideParameter parameter)
        {
            UInt32 data;

            if (!Run(OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_READ, parameter.DomainId, 0, out data))
                return false;

            parameter.MaxOcRatio = data & 0xFF;
            parameter.VoltageTarget = (data >> 8) & 0xFFF;
            parameter.VoltageMode = (data >> 20) & 0x1;
            parameter.VoltageOffset = (data >> 21) & 0x7FF;
            return true;
        }

        /// <summary>
        /// Writes the override definition the parameter holds to its domain.
        /// </summary>
        public bool SetGraphicVolFreqOverrideDefinition(ref VolFreqOverrideParameter parameter)
        {
            UInt32 data = (parameter.MaxOcRatio & 0xFF)
                | ((parameter.VoltageTarget & 0xFFF) << 8)
                | ((parameter.VoltageMode & 0x1) << 20)
                | ((parameter.VoltageOffset & 0x7FF) << 21);

            return Run(OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_WRITE, parameter.DomainId, data, out data);
        }

        private static bool Run(OC_MAILBOX_COMMAND command, UInt32 domainId, UInt32 data, out UInt32 pResultData)
        {
            UInt64 token = RUN_BUSY | ((UInt64)command << COMMAND_OFFSET) | ((UInt64)(domainId & 0xFF) << DOMAIN_ID_OFFSET) | data;
            UInt64 result;

            pResultData = 0;
            if (!IntelOverclockMainboxAssistant.Execute(token, out result))
                return false;
            if (((result >> COMMAND_OFFSET) & 0xFF) != 0)
                return false;

            pResultData = (UInt32)result;
            return true;
        }
    }
}
