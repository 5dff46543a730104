/*
 * Drives CobraSettingsComponent directly through its input lists, and also through Host, and reads
 * the CobraSettingsAll it outputs. The checks cover curve count, summed length, type strings
 * chosen from integer codes, and the derived print time, volume and mass with their report lines.
 */
using System.Linq;
using BrivaTix;
using Rhino.Geometry;
using Xunit;

namespace CobraPrint.Tests
{
    public class CobraSettingsComponentTests
    {
        [Fact]
        public void SettingsFromTwoCurvesCarryTheirCountLengthTypeStringsAndPrintStatistics()
        {
            var component = new CobraSettingsComponent();
            component.Inputs[0].Data.Add(new PolylineCurve(new[] { new Point3d(0, 0, 0), new Point3d(600, 0, 0), new Point3d(600, 400, 0) }));
            // The total length is 600 + 400 for the first curve plus 500 for the second, 1500 mm
            // in all.
            component.Inputs[0].Data.Add(new PolylineCurve(new[] { new Point3d(0, 0, 10), new Point3d(500, 0, 10) }));
            string[] values = { "10", "40", "25", "2", "2", "4", "false", "0.1", "2", "1", "1", "4", "Concrete", "2000 + 10*t", "0.08", "0.3", "0.0026", "20", "13", "50" };
            // Input 0 holds the curves, so each value goes to the input after it, ending with the
            // print speed of 50.
            for (int i = 0; i < values.Length; i++) { component.Inputs[i + 1].Data.Add(values[i]); }

            component.Solve();

            var settings = (CobraSettingsAll)component.Outputs[0].Data.Single();
            Assert.Equal(2, settings.Settings.NumberOfCurves);
            Assert.Equal(1500, settings.Settings.TotalLength, 9);
            Assert.Equal("C3D8", settings.SettingsExt.ElementTypeString);
            Assert.Equal("Surface-to-surface contact, small sliding", settings.SettingsExt.InteractionTypeString);
            // 1500 mm at 50 mm/s takes 30 s.
            Assert.Equal(30, settings.PrintTime, 9);
            // 1500 mm × 10 mm layer × 40 mm bead is 600000 mm³, which is 0.0006 m³ or 0.6 l.
            Assert.Equal(0.0006, settings.PrintVolumeM, 12);
            Assert.Equal(0.6, settings.PrintVolumeL, 9);
            // 0.0006 m³ × 2000 kg/m³ is 1.2 kg, so the mass uses 2000 + 10*t at t = 0 and not 2005
            // at the print's end.
            Assert.Equal(1.2, settings.PrintMass, 9);
            string[] report = settings.ToString().Split('\n');
            Assert.Contains("   Number of curves: 2 curves", report);
            Assert.Contains("   Total length of the print path: 1.5 m ", report);
            Assert.Contains("   ElementType: C3D8", report);
            // A time under a minute is written in seconds only.
            Assert.Contains("   Print time: 30s", report);
            Assert.Contains("   Print mass: 1.2 kg", report);
            Assert.Contains("   Print volume: 0.0006 m³", report);
        }

        [Theory]
        [InlineData(0, "C3D8R", "Surface-to-surface contact, finite sliding")]
        [InlineData(1, "C3D8", "Surface-to-surface contact, small sliding")]
        public void EachTypeCodeGivesItsString(int code, string element, string interaction)
        {
            // The two type lines come after Host's defaults of 0 and override them.
            var settings = (CobraSettingsAll)Host.Solve("open 0,0,0 100,0,0\nElementType = " + code + "\nInteractionType = " + code).Settings.Outputs[0].Data.Single();

            Assert.Equal(element, settings.SettingsExt.ElementTypeString);
            Assert.Equal(interaction, settings.SettingsExt.InteractionTypeString);
        }
    }
}
