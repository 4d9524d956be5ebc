using Norrano.WmiAcpi;
using Norrano.WmiAcpi.Overclock.Buttons;
using Norrano.WmiAcpi.Overclock.Management.Buttons;
using Xunit;

namespace Norrano.Tests.WmiAcpi.Overclock
{
    public class EcoTurboButtonsTests
    {
        // Read/WriteMode job: the raw ETBGetMode/ETBSetMode value of each mode, both ways.
        [Fact]
        public void ModeConvertor_PacksTheFirmwareModeValues()
        {
            Assert.Equal(EcoTurboModes.ECO, EcoTurboModeConvertor.ToMode(1));
            Assert.Equal(EcoTurboModes.Turbo, EcoTurboModeConvertor.ToMode(2));
            Assert.Equal(EcoTurboModes.Normal, EcoTurboModeConvertor.ToMode(7));
            Assert.Equal(2u, EcoTurboModeConvertor.ToValue(EcoTurboModes.Turbo));
            Assert.Equal(0u, EcoTurboModeConvertor.ToValue(EcoTurboModes.Normal));
        }

        // Without the GSA1_ACPIMethod instance (WMI is absent here) the manager stays
        // unsupported, reads Normal and writes nothing, as OcButtonService expects to stop on it.
        [Fact]
        public void Management_WithoutFirmwareInterface_IsUnsupportedAndCallsFail()
        {
            using (EcoTurboButtonsManagement manager = new EcoTurboButtonsManagement())
            {
                EcoTurboModes mode;

                Assert.False(manager.IsSupported);
                Assert.Equal(ACPIMethodTypes.Undefined, manager.MethodType);
                Assert.False(manager.ReadMode(out mode));
                Assert.Equal(EcoTurboModes.Normal, mode);
                Assert.False(manager.WriteMode(EcoTurboModes.Turbo));
                Assert.False(manager.Enable(true));
            }
        }
    }
}
