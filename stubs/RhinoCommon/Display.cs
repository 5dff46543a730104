// Stand-in for RhinoCommon's Rhino.Display (Rhino's viewport is not served here): it draws nothing
// and records each mesh that it is asked to draw, with its colour, so a host can tell what was drawn.
using System.Collections.Generic;
using System.Drawing;
using Rhino.Geometry;

namespace Rhino.Display
{
    public class DisplayMaterial
    {
        public Color Diffuse;
        public double Transparency;

        public DisplayMaterial(Color diffuse) { Diffuse = diffuse; }

        public DisplayMaterial(Color diffuse, double transparency) : this(diffuse) { Transparency = transparency; }
    }

    public class DisplayPipeline
    {
        public class DrawnMesh
        {
            public Mesh Mesh;
            public Color Color;
            public bool Shaded;
        }

        public readonly List<DrawnMesh> Drawn = new List<DrawnMesh>();

        public void DrawMeshWires(Mesh mesh, Color color)
        {
            Drawn.Add(new DrawnMesh { Mesh = mesh, Color = color, Shaded = false });
        }

        public void DrawMeshShaded(Mesh mesh, DisplayMaterial material)
        {
            Drawn.Add(new DrawnMesh { Mesh = mesh, Color = material.Diffuse, Shaded = true });
        }
    }
}
