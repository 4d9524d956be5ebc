/*
 * Splits a PMBus VOUT_MODE byte into a mode and a parameter. The top three bits choose Linear, VID
 * or Direct mode, and the low five bits carry the parameter for Linear and VID.
 */
using Norrano.Utilities;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data.PMBus
{
    /// <summary>
    /// 
    /// </summary>
    internal static class OutputVoltageModeConvertor
    {
        /// <summary>
        /// 
        /// </summary>
        /// <param name="currentVoutModeValue"></param>
        /// <param name="pCurrentMode"></param>
        /// <param name="pCurrentParameter"></param>
        public static void ToMode(byte currentVoutModeValue, out OutputVoltageModes pCurrentMode, out int pCurrentParameter)
        {
            int numericOfOutputVoltageMode = 0;
            int numericOfParameter = 0;

            // The defaults cover mode values 3 to 7. Those fall to the default branch and leave
            // Linear mode with parameter 0.
            pCurrentMode = OutputVoltageModes.Linear;
            pCurrentParameter = 0;

            // Takes bits 7 to 5. For example, 0x37 gives (0x37 >> 5) & 7 = 1, which is VID mode.
            numericOfOutputVoltageMode = (currentVoutModeValue >> 5) & 0x07;

            switch (numericOfOutputVoltageMode)
            {
                case 0x00:
                    {
                        pCurrentMode = OutputVoltageModes.Linear;

                        // Takes the low five bits, so 0x17 gives mode 0 with a field of 23.
                        numericOfParameter = (currentVoutModeValue & 0x1F);

                        if (BitHelper.IsBitSet(numericOfParameter, 5))
                        {
                            pCurrentParameter = -((numericOfParameter ^ 0x1F) + 1);
                        }
                        else
                        {
                            pCurrentParameter = numericOfParameter;
                        }
                    }
                    break;

                case 0x01:
                    {
                        pCurrentMode = OutputVoltageModes.VID;

                        // In VID mode the parameter is the raw low five bits, so 0x37 gives 0x17.
                        pCurrentParameter = (currentVoutModeValue & 0x1F);
                    }
                    break;

                case 0x02:
                    {
                        // Direct mode has no parameter here, so pCurrentParameter stays 0.
                        pCurrentMode = OutputVoltageModes.Direct;
                    }
                    break;

                default:
                    break;
            }
        }
    }
}
