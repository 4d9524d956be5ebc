using Xunit;
namespace Norrano.Tests { public class SmokeTests { [Fact] public void Runs() { Assert.True(true); } } }
