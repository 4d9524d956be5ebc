using Norrano.WmiAcpi;
using Xunit;

namespace Norrano.Tests.WmiAcpi
{
    public class ACPIMethodSelectionTests
    {
        // The three spellings of ACPIMethodTypes name the same methods: 007 switches on
        // Type1 (OC panel) / Type2 (GAS1) / Undefined, 014 and 030 set the others.
        [Fact]
        public void MethodTypeNames_OfTheServiceMatchTheMethods()
        {
            Assert.Equal(ACPIMethodTypes.OCPanelMethod, ACPIMethodTypes.Type1);
            Assert.Equal(ACPIMethodTypes.GAS1AcpiMethod, ACPIMethodTypes.Type2);
            Assert.Equal(ACPIMethodTypes.None, ACPIMethodTypes.Undefined);
        }

        // With neither WMI class present the query succeeds and reports no method.
        [Fact]
        public void GetMethodType_WithoutFirmwareInterfaces_ReportsUndefined()
        {
            ACPIMethodTypes methodType;

            Assert.True(ACPIMethodSelection.GetMethodType(out methodType));
            Assert.Equal(ACPIMethodTypes.Undefined, methodType);
            Assert.False(ACPIMethodSelection.IsOCPanelMethod());
        }
    }
}
