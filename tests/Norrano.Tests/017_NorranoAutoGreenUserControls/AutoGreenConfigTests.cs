using System;
using Norrano.AutoGreen;
using Xunit;

namespace Norrano.Tests.AutoGreen
{
    public class AutoGreenConfigTests
    {
        [Fact]
        public void AModeChosenForThePairedDeviceIsSharedWithOtherReadersOfTheSettings()
        {
            AutoGreenConfig panel = new AutoGreenConfig();
            panel.WriteBluetoothDeviceInfo("Phone", "00:11:22:33:44:55");
            Assert.True(panel.IsBluetoothDeviceInfoExist(Environment.UserName));

            panel.WriteMode(EnergySavingModes.Suspend);
            AutoGreenConfig monitor = new AutoGreenConfig();
            Assert.Equal(EnergySavingModes.Suspend, monitor.Mode);

            monitor.WriteMode(EnergySavingModes.Hibernate);
            panel.Refresh();
            Assert.Equal(EnergySavingModes.Hibernate, panel.Mode);

            // Only the stored address forgets the device, which takes the modes away.
            panel.DeleteBluetoothDeviceInfo("66:77:88:99:AA:BB");
            Assert.True(panel.IsBluetoothDeviceInfoExist(Environment.UserName));
            panel.DeleteBluetoothDeviceInfo("00:11:22:33:44:55");
            string name = string.Empty, address = string.Empty;
            panel.ReadBluetoothDeviceInfo(ref name, ref address);
            Assert.Equal(string.Empty, address);
        }

        [Fact]
        public void TheLogonPasswordIsReadBackOnlyForTheUserItWasSavedFor()
        {
            AutoGreenConfig config = new AutoGreenConfig();
            config.WriteLogonConfig("alice", "secret");

            string password = string.Empty;
            config.ReadLogonConfig("ALICE", ref password);
            Assert.Equal("secret", password);

            string other = "unchanged";
            config.ReadLogonConfig("bob", ref other);
            Assert.Equal("unchanged", other);
        }
    }
}
