using Norrano.Diagnostics;
using Xunit;
using static Norrano.Tests.VeldeNo.BaseClockTests;

namespace Norrano.Tests.VeldeNo
{
    /// <summary>
    /// The Intel base clock (BCLK) managers built without a setup-table manager, as the parameterless
    /// constructors leave them: a change far from the setup table's BCLK item (100.00 MHz on the
    /// stand-in board, [memory.easy_quickboost]) has to go to the setup table with a restart, so it is
    /// reported as a cause of instability.
    /// </summary>
    [Collection("VeldeNo machine state")]
    public class BaseClockSetupTableTests
    {
        [Fact]
        public void WithoutATableManager_AClockFarFromTheSetupTableCallsForTheSetupTable()
        {
            new HardwareAid().WriteProcessor("Intel", 0x000906EA);   // Coffee Lake
            try
            {
                foreach (string name in new[] {
                    "Norrano.VeldeNo.Processor.Intel.IntegratedClockController.ICCProxy.IntelIccCoffeelake",
                    "Norrano.VeldeNo.Processor.Intel.IntegratedClockController.ICCProxy.IntelIccSkylake",
                    "Norrano.VeldeNo.Processor.Intel.IntegratedClockController.ICCProxy.IntelIccHaswellE",
                    "Norrano.VeldeNo.Processor.Intel.IntegratedClockController.ICCProxy.IntelIccHaswell",
                    "Norrano.VeldeNo.Processor.Intel.IntelIccSkylake",
                    "Norrano.VeldeNo.Processor.Intel.IntelIccHaswellE",
                    "Norrano.VeldeNo.Processor.Intel.IntelIccHaswell" })
                {
                    Assert.True(Create(name).IsCauseSystemInstability(110f), name);
                }
            }
            finally
            {
                new HardwareAid().WriteProcessor(string.Empty, 0);
            }
        }
    }
}
