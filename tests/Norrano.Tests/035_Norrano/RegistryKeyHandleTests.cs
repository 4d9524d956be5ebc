using Microsoft.Win32;
using Norrano.WinRegistry;
using Xunit;

namespace Norrano.Tests.Norrano
{
    public class RegistryKeyHandleTests
    {
        // A DWORD above int.MaxValue is stored and read back whole.
        [Fact]
        public void ADwordAboveIntMaxValueIsWrittenAndReadBack()
        {
            const string subKey = @"SOFTWARE\Norrano\Tests\RegistryKeyHandle";
            RegistryKeyHandle handle = new RegistryKeyHandle();
            try
            {
                handle.WriteDwordValue(RegistryHive.CurrentUser, subKey, "Value", 0xFFFFFFF0u);
                handle.ReadDwordValue(RegistryHive.CurrentUser, subKey, "Value", out uint value);

                Assert.Equal(0xFFFFFFF0u, value);
            }
            finally
            {
                handle.DeleteSubKey(RegistryHive.CurrentUser, subKey);
            }
        }
    }
}
