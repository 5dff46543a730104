/*
 * Checks the text that the BrivaTix settings types write. It covers the interaction block in its
 * plain, indented and "**"-comment forms, an element's line, the full settings report with its
 * input-file comment block, and the print-time format. The Settings helper builds one fixed
 * CobraSettingsAll, so the report tests can look for exact whole lines.
 */
using System.Linq;
using BrivaTix;
using Xunit;

namespace CobraPrint.Tests
{
    public class BrivaTixTextTests
    {
        [Fact]
        public void InteractionsGiveTheirPlainIndentedAndCommentForms()
        {
            // The four arguments come back in order as friction coefficient, elastic slip, surface
            // behavior and cohesive behavior; the slip line keeps a space after "mm".
            var interactions = new CobraInteractions(0.5, 2, "Hard", "Soft");

            Assert.Equal("Friction coefficient: 0.5\nElastic slip: 2 mm \nSurface behavior: Hard\nCohesive behavior: Soft\n", interactions.ToString());
            Assert.Equal("  Friction coefficient: 0.5\n  Elastic slip: 2 mm \n  Surface behavior: Hard\n  Cohesive behavior: Soft\n", interactions.ToStringWithIndent(2));
            // The comment form puts "** " before the two-space indent, giving three spaces after
            // the stars.
            Assert.Equal("**   Friction coefficient: 0.5\n**   Elastic slip: 2 mm \n**   Surface behavior: Hard\n**   Cohesive behavior: Soft\n", interactions.ToStringForInput(2));
        }

        [Fact]
        public void ElementLineListsItsNumberThenItsEightNodes()
        {
            Assert.Equal("12, 1, 2, 3, 4, 5, 6, 7, 8", new Element(12, 1, 2, 3, 4, 5, 6, 7, 8).ToString());
        }

        static CobraSettingsAll Settings(double printTime)
        {
            // The report shows layer height 10 mm and 3 elements in height, and writes TotalLength
            // 12345.6 mm as 12.346 m.
            var settings = new CobraSettings(10, 40, 25, 2, 3, 4) { TotalLength = 12345.6, NumberOfCurves = 3 };
            var settingsExt = new CobraSettingsExt(true, 0.1, 2, 0, 0, 4) { InteractionTypeString = "Contact", ElementTypeString = "C3D8R" };
            var material = new CobraMaterial("Concrete", "2070", "0.08", "0.3", "0.0026", "20", "13");
            // PrintTime 3725 s splits as 3600 + 120 + 5, which gives "1h 2m 5s"; the speed 80
            // appears as "80 mm/s".
            return new CobraSettingsAll(settings, settingsExt, material, 80) { PrintTime = printTime, PrintVolumeM = 0.5, PrintVolumeL = 500, PrintMass = 1035 };
        }

        [Fact]
        public void SettingsReportShowsEverySettingAndThePrintStatistics()
        {
            string report = Settings(3725).ToString();

            foreach (string line in new[]
            {
                "   Layer height: 10 mm ", "   Elements in height: 3 elements ", "   Total length of the print path: 12.346 m ", "   Number of curves: 3 curves",
                "   ElementType: C3D8R", "   Density: 2070 kg/m³ ", "   80 mm/s ", "   Print time: 1h 2m 5s", "   Print volume: 0.5 m³", "   Print volume: 500 l", "   Print mass: 1035 kg",
            })
            {
                // Each expected text must equal a whole line of the report, not just part of one.
                Assert.Contains(line, report.Split('\n'));
            }
        }

        [Fact]
        public void SettingsInputBlockIsAllCommentLines()
        {
            string[] lines = Settings(3725).ToStringForInput().Split('\n');

            // This also proves the block has no trailing newline, since splitting on it would
            // leave an empty last line without "** ".
            Assert.All(lines, line => Assert.StartsWith("** ", line));
            Assert.Contains("**    Total length of the print path: 12.346 m ", lines);
            // Print mass is the block's last line, and its comment form is "** " before the
            // report's three-space indent.
            Assert.Equal("**    Print mass: 1035 kg", lines.Last());
        }

        /// <summary>
        /// Rounding to whole seconds carries upward: 59.6 rounds to 60 s and becomes "1m 0s", and
        /// 3599.6 becomes "1h 0m 0s". Leading zero units are left out, so 42 gives "42s".
        /// </summary>
        [Theory]
        [InlineData(3725, "1h 2m 5s")]
        [InlineData(125, "2m 5s")]
        [InlineData(42, "42s")]
        [InlineData(59.6, "1m 0s")]
        [InlineData(119.6, "2m 0s")]
        [InlineData(3599.6, "1h 0m 0s")]
        public void PrintTimeSplitsIntoHoursMinutesAndSeconds(double seconds, string text)
        {
            // A default CobraSettingsAll is enough, because the time text depends only on the
            // seconds passed in.
            Assert.Equal(text, new CobraSettingsAll().WritePrintTime(seconds));
        }
    }
}
