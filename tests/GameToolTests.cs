/*
 * Calls three helpers directly, with no game session: coin text scaled by thousands, the step
 * between two angles, and tab-separated tables read from text and from a resource.
 */
using System.Globalization;
using System.Threading;
using Game;
using Tools;
using Xunit;

namespace Tests
{
    public class GameToolTests
    {
        [Fact]
        public void FormatCoinScalesByThousandsWithSuffix()
        {
            // Under a thousand no suffix or decimals appear even when two digits are asked for,
            // while 1000 with no digits argument expects two decimals.
            Assert.Equal("999", GameTool.FormatCoin(999m, 2));
            Assert.Equal("1.00k", GameTool.FormatCoin(1000m));
            Assert.Equal("1.23m", GameTool.FormatCoin(1234567m, 2));
            Assert.Equal("2.5b", GameTool.FormatCoin(2500000000m, 1));
        }

        [Fact]
        public void AnglesTurnTheShortWayThroughZero()
        {
            // The short turn from 0 to -30 is negative and the limit caps it at -2, while from 170
            // to -170 it crosses 180, so the step is +2.
            Assert.Equal(-2f, MathTool.CalcAngleDeltaAround180(0f, -30f, 2f));
            Assert.Equal(-30f, MathTool.CalcAngleDeltaAround180(0f, -30f));
            Assert.Equal(2f, MathTool.CalcAngleDeltaAround180(170f, -170f, 2f));
        }

        [Fact]
        public void TablesReadRowsAndNumbersWhateverTheLineEndsAndLocale()
        {
            // Row index 2 reading "c" means the trailing carriage returns are stripped from cells.
            ExcelTable windows = new ExcelTable("windows", "ID\tName\r\n1\ta\r\n2\tb\r\n3\tc\r\n");
            Assert.Equal(3, windows.nTotalNum);
            Assert.Equal("c", windows.GetTextByRowIndexCellName(2, "Name"));

            ExcelTable gap = new ExcelTable("gap", "ID\tName\n\n1\ta\n2\tb\n");
            Assert.Equal("b", gap.GetTextByRowIndexCellName(gap.GetRow("2").RowIndex, "Name"));

            // German culture writes decimals with a comma, so 1.05 still reading right shows the
            // parse ignores the thread culture, which the finally block restores.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                TableReader.LoadResourceTable("Data/power", "power-test");
                Assert.Equal(1.05f, TableReader.GetSingleFromTable("power-test", 1, "Speed"));
                Assert.Equal(1.05m, TableReader.GetDecimalFromTable("power-test", 1, "Speed"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
