/*
 * Solves whole definitions through Host, which fills in the default inputs, and reads the files
 * that the write step leaves. The checks cover parts, node and element counts, amplitude files and
 * their shifts, material rows at the start and end of the print, contact pairs and the model
 * changes between steps, the default model name, and decimal points under any culture. The
 * defaults are a layer height of 10, bead width 40, element length 25, 2 by 2 elements a section,
 * 4 segments, 80 mm/s and a density of 2000 + 30*t.
 */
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
            // Two closed squares, one at z 0 and one at z 10, become two layers and so two parts.
            Host.Solve("closed " + string.Format(Host.Square, 0) + "\nclosed " + string.Format(Host.Square, 10) +
                       "\nFile location = " + folder + "\nModel name = square\nWrite file = true");

            string[] input = File.ReadAllLines(folder + "square\\square.inp");
            Assert.True(File.Exists(folder + "square\\square_amplitude.inp"));
            // 800 mm in elements of 25 mm: 32 stations, 3 x 3 nodes and 2 x 2 elements at each.
            Assert.Equal(new[] { "*Part, name=Part-1", "*Part, name=Part-2" }, input.Where(l => l.StartsWith("*Part, name=Part-")));
            // Before gives the number on the line above each header. Here that is each part's last
            // node, 288 = 32 stations × 9 nodes.
            Assert.Equal(new[] { "288", "288" }, Host.Before(input, "*Element, Type=C3D8R"));
            // The line above the Set-ALL header holds each part's last element, 128 = 32 × 4.
            Assert.Equal(new[] { "128", "128" }, Host.Before(input, "*Nset, nset=Set-ALL, generate"));
            // There is one amplitude for each segment: 2 parts × 4 segments = 8.
            Assert.Equal(8, input.Count(l => l.StartsWith("*Amplitude, name=Amp-")));
            int density = System.Array.IndexOf(input, "*Density");
            // 1600 mm at 80 mm/s: the total time is 20 s, t = 1/3 min.
            Assert.Equal(new[] { "2E-09, 0", "2.01E-09, 20" }, input.Skip(density + 1).Take(2));
            Assert.Contains("Layer-1.Surface-Segment-1-bottom, printingbed-1.Surface-bed", input);
            Assert.Contains("Layer-2.Surface-Segment-1-bottom, Layer-1.Surface-top", input);
            // As with amplitudes, there is one step for each of the 8 segments.
            Assert.Equal(8, input.Count(l => l.StartsWith("*Step, name =Step-")));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void EmptyModelNameWritesModel01()
        {
            string folder = Host.Folder();
            // "Model name = " with nothing after it makes the folder and both file names use
            // model01.
            Host.Solve("closed " + string.Format(Host.Square, 0) + "\nFile location = " + folder + "\nModel name = \nWrite file = true");

            Assert.True(File.Exists(folder + "model01\\model01_amplitude.inp"));
            // Every amplitude refers to the amplitude file by its bare file name.
            Assert.All(File.ReadAllLines(folder + "model01\\model01.inp").Where(l => l.StartsWith("*Amplitude")), l => Assert.Contains(", input=model01_amplitude.inp,", l));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void NodeLinesUseDecimalPointsUnderADecimalCommaCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // German formatting writes decimals with a comma. The culture is restored in finally
            // so that later tests on this thread are not affected.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            string[] nodes;
            try
            {
                nodes = Host.Nodes(Host.Write("closed " + string.Format(Host.Octagon, 0)))[0];
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }

            // Exactly four comma-separated fields (number, x, y, z) show that no coordinate was
            // written with a decimal comma.
            Assert.All(nodes, l => Assert.Equal(4, l.Split(',').Length));
            // At least one fractional coordinate is needed, or the check above could pass without
            // proving anything.
            Assert.Contains(nodes, l => l.Contains("."));
        }

        [Fact]
        public void WriteFalseWritesNoFile()
        {
            string folder = Host.Folder();
            // With no "Write file" line, Host's default of false applies.
            Host.Solve("closed " + string.Format(Host.Square, 0) + "\nFile location = " + folder + "\nModel name = model");

            Assert.Empty(Directory.GetFiles(folder, "*", SearchOption.AllDirectories));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void LayersTouchTheBedOrTheNearCurveOneLayerBelow()
        {
            // Layer 2 lies on layer 1 and layer 3 on layer 2; layer 4 is a layer up but farther than a bead width from layer 1.
            string[] input = Host.Write("open 0,0,0 300,0,0\nopen 0,0,10 300,0,10\nopen 0,0,20 300,0,20\nopen 0,100,10 300,100,10");

            // The interaction section runs from its marker up to the steps marker.
            string[] interactions = input.SkipWhile(l => l != "** INTERACTIONS").TakeWhile(l => l != "** STEPS").ToArray();
            string[] segments = { "1", "2", "3", "4" };
            // Only layer 1's four segment surfaces pair with the bed, listed in order right after
            // the first interaction's header.
            Assert.Equal(segments.Select(k => "Layer-1.Surface-Segment-" + k + "-bottom, printingbed-1.Surface-bed"),
                         interactions.SkipWhile(l => !l.StartsWith("*Contact Pair, interaction=IntProp-1")).Skip(1).TakeWhile(l => l != "**"));
            Assert.All(segments, k => Assert.Contains("Layer-2.Surface-Segment-" + k + "-bottom, Layer-1.Surface-top", interactions));
            Assert.All(segments, k => Assert.Contains("Layer-3.Surface-Segment-" + k + "-bottom, Layer-2.Surface-top", interactions));
            // Each layer that sits on another also gets one whole-layer cohesive pair between
            // "-coh" surfaces.
            Assert.Contains("Layer-2.Surface-bottom-coh, Layer-1.Surface-top-coh", interactions);
            Assert.Contains("Layer-3.Surface-bottom-coh, Layer-2.Surface-top-coh", interactions);
            // Layer 4 gets no surface line at all, neither a contact pair nor a cohesive pair.
            Assert.DoesNotContain(input, l => l.Contains("Layer-4.Surface"));
            // Layer 3's first step swaps layer 2's segment contacts for its cohesive pair.
            Assert.Equal(new[]
            {
                "*Model Change, type=CONTACT PAIR, remove", "Layer-2.Surface-Segment-1-bottom, Layer-1.Surface-top", "Layer-2.Surface-Segment-2-bottom, Layer-1.Surface-top",
                "Layer-2.Surface-Segment-3-bottom, Layer-1.Surface-top", "Layer-2.Surface-Segment-4-bottom, Layer-1.Surface-top", "**",
                "*Model Change, type=CONTACT PAIR, add", "Layer-2.Surface-bottom-coh, Layer-1.Surface-top-coh", "**",
                "*Model Change, add=WITH STRAIN", "Layer-3.Segment-1", "**",
                "*Model Change, type=CONTACT PAIR, add", "Layer-3.Surface-Segment-1-bottom, Layer-2.Surface-top", "**", "*Restart, write, frequency=0",
            }, input.SkipWhile(l => l != "** STEP-9: Part-3 Segment-1").Skip(9).Take(16));
        }

        [Fact]
        public void EachSegmentsAmplitudeIsShiftedByItsStartTime()
        {
            // 800 mm and 400 mm at 80 mm/s in 4 segments each: 2.5 s and 1.25 s a segment.
            string[] input = Host.Write("closed " + string.Format(Host.Square, 0) + "\nopen 0,300,0 400,300,0");

            // Shifts add up segment durations across parts: the square's four start at 0, 2.5, 5
            // and 7.5. The line then starts where the square ended, at 10 s, and steps by 1.25.
            Assert.Equal(new[] { "0", "2.5", "5", "7.5", "10", "11.25", "12.5", "13.75" },
                         input.Where(l => l.StartsWith("*Amplitude")).Select(l => l.Substring(l.IndexOf("shifty=-") + 8)));
        }

        [Fact]
        public void MaterialRowsAreEvaluatedAtTheStartAndTheEndOfThePrint()
        {
            // 2400 mm at 20 mm/s: 2 minutes.
            string[] input = Host.Write("open 0,0,0 2400,0,0\nPrint speed = 20\nDensity = 2400 - 100*t^2\nYoung's Modulus = 1 + t^3");

            int density = System.Array.IndexOf(input, "*Density");
            // At t = 0 the density is 2400 (2.4E-09) and the modulus is 1. At t = 2 min, that is
            // 120 s, they are 2400 − 400 = 2000 and 1 + 8 = 9. The Poisson's ratio 0.3 comes from
            // Host's defaults.
            Assert.Equal(new[] { "*Density", "2.4E-09, 0", "2E-09, 120", "*Elastic", "1, 0.3, 0", "9, 0.3, 120" }, input.Skip(density).Take(6));
        }
    }
}
