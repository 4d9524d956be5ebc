using System.Globalization;
using System.Threading;
using Norrano.Maths;
using Xunit;

namespace Norrano.Tests.Norrano
{
    public class BasicMathTests
    {
        // An en-US number with its unit is read whatever the process culture.
        [Fact]
        public void AnEnUsNumberWithUnitIsReadUnderACommaDecimalCulture()
        {
            CultureInfo old = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("fr-FR");

                Assert.Equal(1.5f, BasicMath.ToSingle("1.5 V"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = old;
            }
        }
    }
}
