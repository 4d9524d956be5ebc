using Norrano.VeldeNo.Common;
using Xunit;

namespace Norrano.Tests.VeldeNo.Common
{
    /// <summary>
    /// FindData's lookups over unitless option lists, laid out as TuningConfigDataConverter builds
    /// them (ascending, from a negative base).
    /// </summary>
    public class FindDataLookupTests
    {
        [Fact]
        public void AValueIsFoundAtItsOwnEntryNotAtALongerOneThatStartsWithIt()
        {
            ParameterStringCollection options = new ParameterStringCollection { "-10", "-5", "-1", "0", "1", "5", "10" };

            Assert.Equal(2, FindData.IndexOf(-1f, ref options));
        }

        [Fact]
        public void ASignedValueIsFoundAtItsOwnEntryNotAtALongerOneThatStartsWithIt()
        {
            ParameterStringCollection options = new ParameterStringCollection { "-0.15", "-0.1", "Auto", "+0.1", "+0.15" };

            Assert.Equal(1, FindData.IndexOf(-0.1f, ref options, true, true));
        }
    }
}
