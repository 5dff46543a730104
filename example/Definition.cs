using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace CobraPrint.Example
{
    /// <summary>
    /// Grasshopper's part for one definition that wires the print path curves and CobraSettings'
    /// output into CobraCore and CobraPreview, with every other input set by its name.
    /// </summary>
    public class Definition
    {
        public readonly List<Curve> Curves = new List<Curve>();
        public readonly Dictionary<string, string> Values = new Dictionary<string, string>();
        public readonly CobraSettingsComponent Settings = new CobraSettingsComponent();
        public readonly CobraCore Core = new CobraCore();
        public readonly CobraPreview Preview = new CobraPreview();
        public readonly GH_PreviewArgs PreviewArgs = new GH_PreviewArgs();

        public GH_Component[] Components { get { return new GH_Component[] { Settings, Core, Preview }; } }

        /// <summary>
        /// One item a line: "open" or "closed" and the curve's points "x,y,z" in print order, or
        /// "input name = value"; a line starting with # is a comment.
        /// </summary>
        public static Definition Parse(string text)
        {
            var definition = new Definition();
            foreach (string line in text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
            {
                string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words[0] == "open" || words[0] == "closed")
                {
                    var points = words.Skip(1).Select(w => w.Split(',').Select(c => double.Parse(c, CultureInfo.InvariantCulture)).ToArray())
                                      .Select(c => new Point3d(c[0], c[1], c[2])).ToList();
                    if (words[0] == "closed") { points.Add(points[0]); }
                    definition.Curves.Add(new PolylineCurve(points));
                }
                else
                {
                    int equals = line.IndexOf('=');
                    definition.Values[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
                }
            }
            return definition;
        }

        /// <summary>Solves CobraSettings, hands its output on, solves CobraCore and CobraPreview and draws the preview.</summary>
        public void Solve()
        {
            Wire(Settings, null);
            Settings.Solve();
            foreach (GH_Component component in new GH_Component[] { Core, Preview })
            {
                Wire(component, Settings.Outputs[0].Data);
                component.Solve();
            }
            Preview.DrawViewportWires(PreviewArgs);
            Preview.DrawViewportMeshes(PreviewArgs);
        }

        // The curves go to the one list input of each component; an input missing from the
        // definition is left without data, as an unconnected input is.
        void Wire(GH_Component component, List<object> settings)
        {
            foreach (GH_Param input in component.Inputs)
            {
                input.Data.Clear();
                string value;
                if (input.Access == GH_ParamAccess.list) { input.Data.AddRange(Curves); }
                else if (input.Name == "Settings") { input.Data.AddRange(settings); }
                else if (Values.TryGetValue(input.Name, out value)) { input.Data.Add(value); }
            }
        }
    }
}
