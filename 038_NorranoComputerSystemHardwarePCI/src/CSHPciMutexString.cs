/*
 * Holds constants for named-mutex waits: a timeout in milliseconds, -1 for an unbounded wait, and
 * mutex names, two of them format strings taking a number in {0}.
 */
namespace Norrano.ComputerSystemHardware.PCI
{
    internal class CSHPciMutexString
    {
        public const int VAL_TIMEOUT_INTERVAL = 800;

        public const int VAL_TIMEOUT_INFITE_INTERVAL = -1;

        public const string TXT_SMBUS = @"Global\Access_SMBUS.HTP.Method";

        public const string TXT_I2C_CONTROLLER_NUMBER = @"I2C{0}Mutex";

        public const string TXT_I2C_CONTROLLER_NUMBER2 = @"Global\Access_I2C{0}.HTP.Method";
    }
}
