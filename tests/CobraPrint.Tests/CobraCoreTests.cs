using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace CobraPrint.Tests
{
    public class CobraCoreTests
    {
        [Fact]
        public void TwoLayersOfASquareWriteTheInputAndAmplitudeFiles()
        {
            string folder = Host.Folder();
            Host.Solve("closed " + string.Format(Host.Square, 0) + "\nclosed " + string.Format(Host.Square, 10) +
                       "\nFile location = " + folder + "\nModel name = square\nWrite file = true");

            string[] input = File.ReadAllLines(folder + "square\\square.inp");
            Assert.True(File.Exists(folder + "square\\square_amplitude.inp"));
            // 800 mm in elements of 25 mm: 32 stations, 3 x 3 nodes and 2 x 2 elements at each.
            Assert.Equal(new[] { "*Part, name=Part-1", "*Part, name=Part-2" }, input.Where(l => l.StartsWith("*Part, name=Part-")));
            Assert.Equal(new[] { "288,", "288," }, Before(input, "*Element, Type=C3D8R"));
            Assert.Equal(new[] { "128,", "128," }, Before(input, "*Nset, nset=Set-ALL, generate"));
            Assert.Equal(8, input.Count(l => l.StartsWith("*Amplitude, name=Amp-")));
            int density = System.Array.IndexOf(input, "*Density");
            // 1600 mm at 80 mm/s: the total time is 20 s, t = 1/3 min.
            Assert.Equal(new[] { "2E-09, 0", "2.01E-09, 20" }, input.Skip(density + 1).Take(2));
            Assert.Contains("Layer-1.Surface-Segment-1-bottom, printingbed-1.Surface-bed", input);
            Assert.Contains("Layer-2.Surface-Segment-1-bottom, Layer-1.Surface-top", input);
            Assert.Equal(8, input.Count(l => l.StartsWith("*Step, name =Step-")));
            Directory.Delete(folder, true);
        }

        // The number of the last node or element line before each header line.
        static string[] Before(string[] lines, string header)
        {
            return Enumerable.Range(1, lines.Length - 1).Where(i => lines[i] == header).Select(i => lines[i - 1].Split(',')[0] + ",").ToArray();
        }

        [Fact]
        public void EmptyModelNameWritesModel01()
        {
            string folder = Host.Folder();
            Host.Solve("closed " + string.Format(Host.Square, 0) + "\nFile location = " + folder + "\nModel name = \nWrite file = true");

            Assert.True(File.Exists(folder + "model01\\model01_amplitude.inp"));
            Assert.All(File.ReadAllLines(folder + "model01\\model01.inp").Where(l => l.StartsWith("*Amplitude")), l => Assert.Contains(", input=model01_amplitude.inp,", l));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void NodeLinesUseDecimalPointsUnderADecimalCommaCulture()
        {
            string folder = Host.Folder();
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Host.Solve("closed " + string.Format(Host.Octagon, 0) + "\nFile location = " + folder + "\nModel name = model\nWrite file = true");
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }

            string[] nodes = File.ReadAllLines(folder + "model\\model.inp").SkipWhile(l => l != "*Node").Skip(1).TakeWhile(l => !l.StartsWith("*")).ToArray();
            Assert.All(nodes, l => Assert.Equal(4, l.Split(',').Length));
            Assert.Contains(nodes, l => l.Contains("."));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void WriteFalseWritesNoFile()
        {
            string folder = Host.Folder();
            Host.Solve("closed " + string.Format(Host.Square, 0) + "\nFile location = " + folder + "\nModel name = model");

            Assert.Empty(Directory.GetFiles(folder, "*", SearchOption.AllDirectories));
            Directory.Delete(folder, true);
        }
    }
}
