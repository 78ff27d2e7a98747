using Xunit;

namespace GalaxyMerge.Tests
{
    public class StartTests
    {
        [Fact]
        public void FreshStartLoadsAndShowsTheGameScreenWithTheFirstFreeDrop()
        {
            var output = Start.Run("wait 5; screen");

            Assert.Contains("[screen] LoadingWindow/bar 61%", output);
            Assert.Contains("100%", output);
            Assert.Contains("[screen] GamePlayWindow shown", output);
            Assert.Contains("goldText=100  gemText=50", output);
            Assert.Contains("Free drop: aircraft level 1", output);
            Assert.Contains("aircraft_1/box", output);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
