using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;

namespace Norrano.EnvironmentControl.Mainboard.GroupNumber.Intel
{
    using Norrano.ComputerSystemHardware.Mainboard;
    using Norrano.EnvironmentControl.LowPinCount;
}
