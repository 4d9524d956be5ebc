using Norrano.EnvironmentControl.OCPanel;
using Xunit;

namespace Norrano.Tests.EnvironmentControlLibrary
{
    /// <summary>
    /// The OCPanel attribute word: bits 1 to 3 hold the control type as a 3-bit number.
    /// </summary>
    public class OCPanelConvertTests
    {
        [Theory]
        [InlineData(OCPanelControlType.Frequency)]
        [InlineData(OCPanelControlType.Voltage)]
        [InlineData(OCPanelControlType.Others)]
        public void ToAttribute_ThenToType_GivesTheSameControlType(OCPanelControlType type)
        {
            OCPanelConvert.ToAttribute(false, type, false, out uint attribute);
            OCPanelConvert.ToType(attribute, out OCPanelControlType read);

            Assert.Equal(type, read);
        }

        [Fact]
        public void ToAttribute_OnAnOthersAttribute_ReplacesTheControlType()
        {
            OCPanelConvert.ToAttribute(true, OCPanelControlType.Others, false, out uint others);
            OCPanelConvert.ToAttribute(others, true, OCPanelControlType.Frequency, true, false, false, out uint frequency);
            OCPanelConvert.ToType(frequency, out OCPanelControlType read);

            Assert.Equal(OCPanelControlType.Frequency, read);
        }
    }
}
