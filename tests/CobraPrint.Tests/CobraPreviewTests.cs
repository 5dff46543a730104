/*
 * Solves definitions through Host and checks what the preview component says and draws. A gentle
 * octagon is reported valid and drawn white. A sharp corner raises two remarks and is drawn red
 * exactly where MeshSelfIntersect is true. Turning the check off leaves no messages and all white,
 * and half a million elements raise no warning.
 */
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel;
using Xunit;

namespace CobraPrint.Tests
{
    public class CobraPreviewTests
    {
        /// <summary>
        /// The path doubles back at (300,0,0) toward a point only 60 mm from its first leg, so the
        /// 40 mm bead folds there.
        /// </summary>
        public const string SharpCorner = "open 0,0,0 300,0,0 0,60,0";

        [Fact]
        public void GentlePathGivesAValidMeshDrawnWhite()
        {
            var preview = Host.Solve("closed " + string.Format(Host.Octagon, 0));

            Assert.Equal("Mesh is valid", preview.Preview.Message);
            var shaded = preview.PreviewArgs.Display.Drawn.Where(d => d.Shaded).ToList();
            Assert.NotEmpty(shaded);
            Assert.All(shaded, d => Assert.Equal(Color.White, d.Color));
        }

        [Fact]
        public void SharpCornerIsRemarkedAndItsFoldedElementsDrawnRed()
        {
            var preview = Host.Solve(SharpCorner);

            Assert.Equal(new[] { "Zero or negative elements!", "Curvature of the print path is possibly too large at some locations" },
                         preview.Preview.RuntimeMessages.Where(m => m.Key == GH_RuntimeMessageLevel.Remark).Select(m => m.Value));
            var shaded = preview.PreviewArgs.Display.Drawn.Where(d => d.Shaded).ToList();
            Assert.Contains(shaded, d => d.Color == Color.Red);
            // Red must mark only the folded elements, so the rest of the path stays white.
            Assert.Contains(shaded, d => d.Color == Color.White);
            // Each shaded element is red exactly when MeshSelfIntersect reports its own mesh as
            // intersecting itself.
            Assert.All(shaded, d => Assert.Equal(d.Color == Color.Red, preview.Preview.MeshSelfIntersect(d.Mesh)));
        }

        [Fact]
        public void WithoutTheCheckEveryElementIsDrawnWhiteAndNothingIsSaid()
        {
            var preview = Host.Solve(SharpCorner + "\nCheck mesh = false");

            // With the check off, the message is empty rather than "Mesh is valid".
            Assert.Equal("", preview.Preview.Message);
            Assert.Empty(preview.Preview.RuntimeMessages);
            Assert.All(preview.PreviewArgs.Display.Drawn.Where(d => d.Shaded), d => Assert.Equal(Color.White, d.Color));
        }

        [Fact]
        public void HalfAMillionElementsAreNotWarnedOfAsMoreThanAMillion()
        {
            // At 1 mm elements with a 1 by 1 section, the 500001 mm line gives about half a
            // million elements. The check is off, so only a count warning could appear.
            var preview = Host.Solve("open 0,0,0 500001,0,0\nElement length = 1\nElements in width = 1\nElements in height = 1\nNumber of segments = 1\nCheck mesh = false");

            Assert.Empty(preview.Preview.RuntimeMessages);
        }
    }
}
