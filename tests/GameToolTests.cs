using Game;
using Xunit;

namespace Tests
{
    public class GameToolTests
    {
        [Fact]
        public void FormatCoinScalesByThousandsWithSuffix()
        {
            Assert.Equal("999", GameTool.FormatCoin(999m, 2));
            Assert.Equal("1.00k", GameTool.FormatCoin(1000m));
            Assert.Equal("1.23m", GameTool.FormatCoin(1234567m, 2));
            Assert.Equal("2.5b", GameTool.FormatCoin(2500000000m, 1));
        }
    }
}
