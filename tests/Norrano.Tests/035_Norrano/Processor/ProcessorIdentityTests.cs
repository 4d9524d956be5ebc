using Microsoft.Win32;
using Norrano.Diagnostics;
using Norrano.Processor;
using Norrano.Processor.Amd;
using Norrano.Processor.Intel;
using Norrano.WinRegistry;
using Xunit;

namespace Norrano.Tests.Norrano.Processor
{
    public class ProcessorIdentityTests
    {
        [Theory]
        [InlineData(0x000306C3u, IntelCodeNames.Haswell, IntelSocketTypes.LGA1150)]
        [InlineData(0x000906E9u, IntelCodeNames.KabyLake, IntelSocketTypes.LGA1151)]
        [InlineData(0x000906EAu, IntelCodeNames.CoffeeLake, IntelSocketTypes.LGA1151)]
        [InlineData(0x00050654u, IntelCodeNames.SkylakeX, IntelSocketTypes.LGA2066)]
        [InlineData(0x000B0671u, IntelCodeNames.Raptorlake, IntelSocketTypes.LGA1700)]
        [InlineData(0x000806D1u, IntelCodeNames.Tiger_Lake_H45_H35, IntelSocketTypes.Unknown)]
        [InlineData(0x00300F11u, IntelCodeNames.Novalake, IntelSocketTypes.Unknown)]
        [InlineData(0x00000F41u, IntelCodeNames.Unknown, IntelSocketTypes.Unknown)]
        public void IntelCodeNameAndSocketComeFromFamilyAndModel(uint signature, IntelCodeNames codeName, IntelSocketTypes socket)
        {
            IntelCPUParser.ToCodeName(signature, out IntelCodeNames foundCodeName, out IntelSocketTypes foundSocket);

            Assert.Equal(codeName, foundCodeName);
            Assert.Equal(socket, foundSocket);
        }

        [Theory]
        [InlineData(0x00610F01u, AmdCodeNames.Trinity, AmdSocketTypes.FM2)]
        [InlineData(0x00800F11u, AmdCodeNames.SummitRidge, AmdSocketTypes.AM4)]
        [InlineData(0x00A20F10u, AmdCodeNames.Vermeer, AmdSocketTypes.AM4)]
        [InlineData(0x00830F10u, AmdCodeNames.TRX4_Castle_Peak, AmdSocketTypes.Socket_sTRX4)]
        [InlineData(0x00A60F12u, AmdCodeNames.Raphael, AmdSocketTypes.AM5)]
        [InlineData(0x000906EAu, AmdCodeNames.Unknown, AmdSocketTypes.Unknown)]
        public void AmdCodeNameAndSocketComeFromExtendedFamilyAndModel(uint signature, AmdCodeNames codeName, AmdSocketTypes socket)
        {
            AmdCPUParser.ToCodeName(signature, out AmdCodeNames foundCodeName, out AmdSocketTypes foundSocket);

            Assert.Equal(codeName, foundCodeName);
            Assert.Equal(socket, foundSocket);
        }

        [Fact]
        public void TheRecordedIdentityGivesTheVendorAndAnyNameButIntelIsAmd()
        {
            HardwareAid record = new HardwareAid();
            try
            {
                record.WriteProcessor("AuthenticAMD", 0x00A20F10);
                ProcessorInterpretor.GetProcessorManufacturerByPreparation(out ProcessorVendors vendor, out uint signature);
                AmdCPUParser.ToCodeName(signature, out AmdCodeNames amdCodeName);
                Assert.Equal(ProcessorVendors.AMD, vendor);
                Assert.Equal(AmdCodeNames.Vermeer, amdCodeName);

                record.WriteProcessor("INTEL", 0x000906EA);
                ProcessorInterpretor.GetProcessorManufacturerByPreparation(out vendor, out signature);
                IntelCPUParser.ToCodeName(signature, out IntelCodeNames intelCodeName);
                Assert.Equal(ProcessorVendors.Intel, vendor);
                Assert.Equal(IntelCodeNames.CoffeeLake, intelCodeName);
            }
            finally
            {
                new RegistryKeyHandle().DeleteSubKey(RegistryHive.LocalMachine, @"SOFTWARE\Norrano\ThermalConsole\HardwareAid");
            }
        }
    }
}
