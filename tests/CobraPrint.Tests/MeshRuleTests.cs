using System.Linq;
using Xunit;

namespace CobraPrint.Tests
{
    /// <summary>How CobraCore and CobraPreview divide a path into stations, nodes and elements.</summary>
    public class MeshRuleTests
    {
        const string Section = "\nElement length = 30\nElements in width = 2\nElements in height = 3\nCheck mesh = false\n";
        const string Line1000 = "open 0,0,0 1000,0,0";
        const string Square1000 = "closed 0,0,0 250,0,0 250,250,0 0,250,0";

        [Theory]
        // The comments' example: 1000 mm in elements of 30 mm over 4 segments gives 32 divisions.
        [InlineData(Line1000, 396, 192)]
        [InlineData(Square1000, 384, 192)]
        // 30 mm holds 4 segments only once the element length has shrunk from 30 to 7 mm: 4 divisions.
        [InlineData("open 0,0,0 30,0,0", 60, 24)]
        public void PathIsDividedIntoAMultipleOfTheSegments(string curve, int nodes, int elements)
        {
            string[] input = Host.Write(curve + Section);

            Assert.Equal(nodes, Host.Nodes(input)[0].Length);
            Assert.Equal(new[] { elements.ToString() }, Host.Before(input, "*Nset, nset=Set-ALL, generate"));
            Assert.Equal(elements, Host.Solve(curve + Section).PreviewArgs.Display.Drawn.Count(d => d.Shaded));
        }

        [Theory]
        // Element 63 is the last column of the bottom layer; Segment-4's sets begin with its bottom row.
        [InlineData(Square1000, "63,190,191,98,97,94,95,2,1", new[] { "73,96,1", "1,3,1", "169,192,1" })]
        [InlineData(Line1000, "63,193,194,197,196,94,95,98,97", new[] { "73,99,1", "172,198,1" })]
        public void ClosedPathWrapsToItsFirstStation(string curve, string element, string[] segment)
        {
            string[] input = Host.Write(curve + Section);

            Assert.Contains(element, input);
            Assert.Equal(segment, input.SkipWhile(l => l != "*Nset, nset=Segment-4, generate").Skip(1).Take(segment.Length));
        }

        [Theory]
        [InlineData(true, new[] { "0", "0", "0", "200" })]
        [InlineData(false, new[] { "0", "0", "0", "0" })]
        public void EverySecondOpenCurveIsReversedAfterAnOpenCurve(bool reverse, string[] starts)
        {
            string definition = "open 0,0,0 200,0,0\nclosed 0,100,0 200,100,0 200,200,0\nopen 0,300,0 200,300,0\nopen 0,400,0 200,400,0\nopen 0,500,0 200,500,0\n";

            string[][] parts = Host.Nodes(Host.Write(definition + "Reverse print path = " + reverse));

            Assert.Equal(starts, new[] { parts[0], parts[2], parts[3], parts[4] }.Select(p => p[0].Split(',')[1]));
        }

        [Theory]
        [InlineData(3, 2, new[] { 0.0, 1, 0 })]
        [InlineData(4, 2, new[] { 0.0, 1, 1, 0 })]
        // An odd power rounds the rows below the middle as it rounds those above it.
        [InlineData(5, 3, new[] { 0.0, 0.875, 1, 0.875, 0 })]
        public void SectionProfileIsZeroAtTopAndBottomAndOneInTheMiddle(int rows, int roundness, double[] profile)
        {
            Assert.Equal(profile, Enumerable.Range(0, rows).Select(k => new CobraCore().EdgeCoefficient(k, rows, roundness, 1, 2)));
            Assert.Equal(profile, Enumerable.Range(0, rows).Select(k => new CobraPreview().EdgeCoefficient(k, rows, roundness, 1, 2)));
        }

        [Fact]
        public void RoundedSectionKeepsTheAreaOfTheBead()
        {
            string[] nodes = Host.Nodes(Host.Write(Line1000 + Section))[0];

            // The widths of the four rows at the first station, 99 nodes a row, 3 across.
            double[] widths = Enumerable.Range(0, 4).Select(row => double.Parse(nodes[99 * row].Split(',')[3]) - double.Parse(nodes[99 * row + 2].Split(',')[3])).ToArray();
            Assert.Equal(widths[0], widths[3], 6);
            Assert.Equal(widths[1], widths[2], 6);
            Assert.True(widths[1] > widths[0]);
            Assert.Equal(40 * 10, 10.0 / 3 * (widths[0] / 2 + widths[1] + widths[2] + widths[3] / 2), 4);
        }
    }
}
