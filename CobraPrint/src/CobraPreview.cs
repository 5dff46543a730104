/*
 * Builds and draws a mesh of eight-corner box elements that follows printed bead paths, as a
 * Grasshopper component. SolveInstance walks each path curve and picks an element count that is a
 * multiple of the segment count. It shapes a rounded bead cross-section that keeps the rectangular
 * area, places a grid of nodes across width and height at each division point, and joins them into
 * box meshes. When checking is on, boxes with crossing edges are kept apart and flagged. The two
 * mesh lists are stored as fields, and ClippingBox, DrawViewportWires and DrawViewportMeshes read
 * them on every redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Grasshopper.Kernel;
using Grasshopper;
using Rhino.Geometry;
using System.Drawing;
using System.Windows.Forms;
using BrivaTix;

namespace CobraPrint
{
    public class CobraPreview : GH_Component
    {
        // Element and node counters and the preview meshes
        int nelOut, nnodesOut;
        /// <summary>
        /// Elements that passed the check, or all elements when checking is off. The whole list is
        /// replaced at the end of each solve.
        /// </summary>
        List<Mesh> outputMeshes = new List<Mesh>();
        /// <summary>
        /// Elements whose edges cross, filled only when the check input is true; the preview draws
        /// them red.
        /// </summary>
        List<Mesh> outputZeroNegMeshes = new List<Mesh>(); 

        /// <summary>
        /// Class constructor
        /// </summary>
        public CobraPreview()
            : base("CobraPreview", "CP", "Custom preview of the CobraPrint mesh", "BrivaTix", "CobraPrint")
        {

        }

        #region Grasshopper plumbing
        /// <summary>
        /// SolveInstance reads inputs by position: 0 curves, 1 settings object, 2 check toggle,
        /// which defaults to false.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Print curves", "Crvs", "Sorted list of the print path curves", GH_ParamAccess.list);
            pManager.AddGenericParameter("Settings", "S", "Settings from the CobraSettings component", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Check mesh", "Check mesh", "Validate mesh", GH_ParamAccess.item, false);
        }

        /// <summary>
        /// No outputs are registered; the mesh exists only as viewport preview drawn from the
        /// fields.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
        }

        /// <summary>
        /// Any input that cannot be read ends the solve early, so the preview keeps the meshes from
        /// the previous solve.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Check the input ====================================================
            List<Curve> input = new List<Curve>();

            // Settings of the component
            CobraSettingsAll settings = new CobraSettingsAll();

            // Check mesh
            bool check = true;

            // Get the data from the Grasshopper interface
            if (!DA.GetDataList(0, input))
                return;

            // Get the settings
            if (!DA.GetData(1, ref settings))
                return;

            // Check mesh toggle
            if (!DA.GetData(2, ref check))
                return;

            // Create input for the CobraPrint input function ============================

            // Vertices on the path curves
            Point3d[] ptsOnPath_current = new Point3d[0];

            // Node positions of the current curve, stored as index = d * (path points *
            // nNoexCross) + i * nNoexCross + a for height row d, path point i and width node a.
            List<Point3d> elVertices = new List<Point3d>();

            // Collected over all curves and copied into the fields only after the loop.
            List<Mesh> outputMesh = new List<Mesh>();
            List<Mesh> outputZeroNegMesh = new List<Mesh>(); 

            // Settings
            // Settings for mesh based analysis
            int ns = settings.Settings.NumberOfSegments;
            int nElxCross;
            int nElxFull = settings.Settings.ElementsInWidth;
            // Node counts are one more than element counts in each direction of the section.
            int nNoexCross = nElxFull + 1;
            int nElzCross = settings.Settings.ElementsInHeight;
            int nNodezCross = nElzCross + 1;
            int nNode;

            double bw = settings.Settings.BeadWidth;
            double lh = settings.Settings.LayerHeight;
            double lw = settings.Settings.ElementLength;

            // The number of curves processed comes from the settings, not from the length of the
            // input list.
            int ncurves = settings.Settings.NumberOfCurves;
            //------------------------------------------------
            int nno, nel;
            bool closed;
            int openCurveCount = 0;

            // This plane has axes (1,0,0) and (0,0,1) and normal (0,-1,0), so RemapToPlaneSpace
            // maps (x, y, z) to (x, z, -y); rotating each box by π/2 about X turns it back into
            // (x, y, z).
            Plane pln = new Plane(new Point3d(0, 0, 0), new Vector3d(1, 0, 0), new Vector3d(0, 0, 1));
            // Cobra print part -----------------------------------------------
            nelOut = 0;
            nnodesOut = 0;
            // Set when any element fails the check; it also suppresses the element count warning.
            bool zeroOrNegative = false;

            // ----------------------------------------------------------------

            for (int k = 0; k < ncurves; k++)
            {
                
                // A closed curve needs no extra node row along its length because the last element
                // wraps to the first points; an open curve needs one more row, counted by nNode.
                if (input[k].IsClosed)
                {
                    nNode = 0;
                    closed = true;
                }
                else
                {
                    nNode = 1;
                    closed = false;
                    // Math.Pow(-1, openCurveCount) > 0 holds for an even count, so with
                    // ReverseDirection on, every second open curve that follows an open curve is
                    // reversed.
                    openCurveCount = openCurveCount + 1;

                    // Compute the reverse per path segment
                    if ((k != 0) && settings.SettingsExt.ReverseDirection == true && Math.Pow(-1, openCurveCount) > 0 && (input[k - 1].IsClosed == false))
                        input[k].Reverse();
                }

                double pl = input[k].GetLength();
                
                // Total number of elements in the layer
                double elementLength = lw;
                // Element length drops in steps of one until ns elements fit on the curve.
                while (input[k].GetLength() < ns * elementLength)
                {
                    elementLength = elementLength - 1; // algorithm to round towards nearest full block of elements
                }
                double nt = pl / (elementLength);
                double led = nt % ns;
                // nelx is nt rounded to a multiple of ns. Example: length 1000, element length 30,
                // ns = 4 give nt = 33.33 and led = 1.33, so (32 / 4 + round(0.33)) * 4 = 32 and
                // nElxCross = 8.
                int nelx = (int)Math.Round(((nt - led) / ns + Math.Round(led / ns, 0)) * ns, 0);
                nElxCross = nelx / ns;

                // One nNoexCross by nNodezCross grid sits at each of the nelx + nNode path points
                // that DivideByCount with ends returns.
                nno = (nelx + nNode) * nNoexCross * nNodezCross;
                nel = nelx * nElxFull * nElzCross;

                // Add the nodes and elements
                nnodesOut = nnodesOut + nno;
                nelOut = nelOut + nel;

                // --------------------------------------------------------------

                input[k].DivideByCount(nelx, true, out ptsOnPath_current);
                
                // Vector for finding points
                Vector3d vector0;
                // Vertical step between node rows, one element height.
                Vector3d vector1 = new Vector3d(0, 0, lh / nElzCross);
                List<double> edges = new List<double>();
                double edgeMax = 0;
                // Weights of the elements on the edge (also accounts for a potential rotation by the rotation angle)
                for (int j = 0; j < nNodezCross; j = j + 1)
                {
                    // Half-width of the bead at row j: half the bead width plus a rounding bulge
                    // that is zero at the top and bottom rows.
                    double weight = EdgeCoefficient(j, nNodezCross, settings.SettingsExt.Roundness, settings.SettingsExt.BeadWidthFactor, bw) + 0.5 * bw;
                    edges.Add(weight);
                    edgeMax = Math.Max(edgeMax, weight);
                }
                double total1 = lh * bw;
                int iter1 = 0;
                double sh1 = 0;
                double sh1l = 0;
                // Bisection bounds for the inward shift sh1: from no shift to the largest bulge.
                double sh1r = edgeMax - 0.5 * bw;
                double totalr = ComputeRoundedArea(edges, lh, nElzCross, sh1);
                // Finds the sh1 that, taken off every half-width, leaves one side enclosing half
                // of lh * bw. Area falls as sh1 grows, so an area that is too large raises the
                // lower bound. Example: three node rows with bw = 40, lh = 10, factor 1 and power
                // 2 give half-widths 20, 40, 20. The area is 300 - 10 * sh1, which reaches 200 at
                // sh1 = 10, the first midpoint. If the start already matches, sh1 stays 0.
                while (Math.Abs(totalr - 0.5 * total1) > 1E-6)
                {
                    sh1 = 0.5 * (sh1l + sh1r);
                    totalr = ComputeRoundedArea(edges, lh, nElzCross, sh1);
                    if (totalr - 0.5 * total1 > 0)
                        sh1l = sh1;
                    else
                        sh1r = sh1;
                    iter1 = iter1 + 1;
                }
                

                elVertices.Clear();
                for (int d = 0; d < nNodezCross; d = d + 1)
                {
                    // Height of the the edge element with respect to its neighbours
                    double ht = edges[d] - sh1;
                    for (int i = 0; i < ptsOnPath_current.Length; i++)
                    {
                        double t;
                        // The parameter of each division point is found again to read the tangent
                        // there.
                        input[k].ClosestPoint(ptsOnPath_current[i], out t);
                        vector0 = input[k].TangentAt(t);
                        // Rotating by -90° about Z gives the horizontal normal to the right of the
                        // path. The row starts ht out along it, then after the 180° turn it steps
                        // back across 2 * ht in nElxFull parts.
                        vector0.Rotate(-Math.PI / 2, new Vector3d(0, 0, 1));
                        vector0.Unitize();

                        Point3d edgePoint = ptsOnPath_current[i] + vector0 * ht;
                        vector0.Rotate(Math.PI, new Vector3d(0, 0, 1));
                        // Use the remap to plane
                        for (int a = 0; a < nNoexCross; a++)
                        {
                            // a runs to nElxFull, so the last node lies ht out on the other side;
                            // d * vector1 lifts the row to its height.
                            Point3d point = edgePoint + a * vector0 * 2 * ht / nElxFull + d * vector1;
                            Point3d remappedPoint;
                            pln.RemapToPlaneSpace(point, out remappedPoint);

                            elVertices.Add(remappedPoint);
                        }
                    }
                }

                // Update the global element index
                int cntr = 1;

                List<Point3d> vertices1 = new List<Point3d>();
                // Offset along the z-axis, the whole cross section
                for (int j = 0; j < nElzCross; j = j + 1)
                {
                    // Offset along the length axis
                    for (int qq = 0; qq < ns * nElxCross; qq = qq + 1)
                    {
                        // Offset along the x-axis
                        for (int s = 0; s < nElxFull; s = s + 1)
                        {
                            // skip is the node count of one height layer. node0 to node3 lie on
                            // layer j + 1 and node4 to node7 on layer j. Indices are 1-based,
                            // hence the - 1 when reading elVertices.
                            int skip = nno / nNodezCross;
                            int node0 = skip + 1 + (s) % nElxFull + qq * nNoexCross + j * nno / nNodezCross;
                            int node1 = node0 + 1;
                            int node2;
                            int node3;
                            // On a closed curve the last element must reuse path point 0.
                            // Subtracting one layer wraps the index back. Example: nelx = 4,
                            // nElxFull = 2, 12 nodes per layer; for j = 0, s = 0, qq = 3, node0 =
                            // 22 and node3 = 22 + 3 - 12 = 13, the first node of layer 1.
                            if (closed == true && qq == ns * nElxCross - 1)
                            {
                                node2 = node0 + nNoexCross + 1 - nno / nNodezCross;
                                node3 = node0 + nNoexCross - nno / nNodezCross;
                            }
                            else
                            {
                                node2 = node0 + nNoexCross + 1;
                                node3 = node0 + nNoexCross;
                            }
                            int node4 = 1 + (s) % nElxFull + qq * nNoexCross + j * nno / nNodezCross;
                            int node5 = node4 + 1;
                            int node6;
                            int node7;
                            if (closed == true && qq == ns * nElxCross - 1)
                            {
                                node6 = node4 + nNoexCross + 1 - nno / nNodezCross;
                                node7 = node4 + nNoexCross - nno / nNodezCross;
                            }
                            else
                            {
                                node6 = node4 + nNoexCross + 1;
                                node7 = node4 + nNoexCross;
                            }


                            // Corners go around the face in the same order on both layers: (s,
                            // qq), (s+1, qq), (s+1, qq+1), (s, qq+1), upper layer first.
                            vertices1.Clear();
                            vertices1.Add(elVertices[node0 - 1]);
                            vertices1.Add(elVertices[node1 - 1]);
                            vertices1.Add(elVertices[node2 - 1]);
                            vertices1.Add(elVertices[node3 - 1]);
                            vertices1.Add(elVertices[node4 - 1]);
                            vertices1.Add(elVertices[node5 - 1]);
                            vertices1.Add(elVertices[node6 - 1]);
                            vertices1.Add(elVertices[node7 - 1]);

                            // One division in each direction gives a single box per element.
                            Mesh m = Mesh.CreateFromBox(vertices1, 1, 1, 1);
                            // Undoes the remap to plane space applied to the vertices, putting the
                            // box back in world position.
                            m.Rotate(Math.PI / 2, Vector3d.XAxis, new Point3d(0, 0, 0));
                            // Boxes are tested only when the toggle is on; flagged ones go to the
                            // red list.
                            if (check == true)
                            {
                                // Check if mesh is valid
                                if (MeshSelfIntersect(m))
                                {
                                    outputZeroNegMesh.Add(m);
                                    zeroOrNegative = true;
                                }
                                else
                                    outputMesh.Add(m);
                            }
                            else
                                outputMesh.Add(m);

                            // Increment the element counter for each new element
                            cntr = cntr + 1;

                        }
                    }
                }

            }

            outputMeshes = outputMesh;
            outputZeroNegMeshes = outputZeroNegMesh;

            // The message under the component is cleared on every solve and set only when a check
            // ran and flagged nothing.
            Message = "";
            if (zeroOrNegative == true)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Zero or negative elements!");
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Curvature of the print path is possibly too large at some locations");
                // Returning here skips the element count warning.
                return;
            }
            else if ((zeroOrNegative == false) & (check == true))
            {
                Message = "Mesh is valid";
            }
            
            

            // nelOut is the sum of nel over all curves.
            if (nelOut > 1000000)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Constructed mesh consists of more than 1000000 elements");
            }


        }

        /// <summary>
        /// The box around all preview meshes, so that the viewport's clipping planes take them in.
        /// </summary>
        public override BoundingBox ClippingBox
        {
            get
            {
                BoundingBox box = BoundingBox.Empty;
                if (outputMeshes != null)
                {
                    // Both lists are included, so flagged elements also stay inside the clipping
                    // planes.
                    for (int i = 0; i < outputZeroNegMeshes.Count; i++) { box.Union(outputZeroNegMeshes[i].GetBoundingBox(false)); }
                    for (int i = 0; i < outputMeshes.Count; i++) { box.Union(outputMeshes[i].GetBoundingBox(false)); }
                }
                return box;
            }
        }
        public override void DrawViewportWires(IGH_PreviewArgs args)
        {

            if (outputMeshes != null)
            {
                for (int i = 0; i < outputZeroNegMeshes.Count; i++)
                {
                    args.Display.DrawMeshWires(outputZeroNegMeshes[i], System.Drawing.Color.Black);
                }
                for (int i = 0; i < outputMeshes.Count; i++)
                {
                    args.Display.DrawMeshWires(outputMeshes[i], System.Drawing.Color.Black);
                }
            }

        }

        /// <summary>
        /// Flagged elements are shaded red, the others white with transparency 0.
        /// </summary>
        public override void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            if (outputMeshes != null)
            {
                for (int i = 0; i < outputZeroNegMeshes.Count; i++)
                {
                    args.Display.DrawMeshShaded(outputZeroNegMeshes[i], new Rhino.Display.DisplayMaterial(System.Drawing.Color.Red));
                }

                for (int i = 0; i < outputMeshes.Count; i++)
                {
                    args.Display.DrawMeshShaded(outputMeshes[i], new Rhino.Display.DisplayMaterial(System.Drawing.Color.White, 0));
                }
            }
        }

        /// <summary>
        /// Tests every pair of topology edges as finite segments with tolerance 1e-2. A hit whose
        /// parameter on the first edge is anything but exactly 0 or 1 means the edges cross away
        /// from a shared corner. The element is then treated as zero or negative, and the first
        /// such hit returns true.
        /// </summary>
        public bool MeshSelfIntersect(Mesh m)
        {
            double a, b;
            bool selfIntersections = false;
            Rhino.Geometry.Collections.MeshTopologyEdgeList MEL = m.TopologyEdges;
            for (int i = 0; i < MEL.Count; i++)
            {
                for (int j = i + 1; j < MEL.Count; j++)
                {
                    if (Rhino.Geometry.Intersect.Intersection.LineLine(MEL.EdgeLine(i), MEL.EdgeLine(j), out a, out b, 1e-2, true))
                    {
                        if (a != 0 && a != 1)
                        {
                            selfIntersections = true;
                            return selfIntersections;
                        }

                    }
                }
            }
            return selfIntersections;
        }

        /// <summary>
        /// Rounding factor for height row k out of nz rows. With c = (nz - 1) / 2, x = 1 - |(k - c)
        /// / c|^edgePower. This gives 0 on the bottom and top rows and 1 in the middle. For
        /// example, with nz = 3 and a power of 2, rows 0, 1 and 2 give 0, 1 and 0.
        /// </summary>
        public double EdgeCoefficient(int k, int nz, double edgePower, double factor, double beadWidth)
        {
            double x = 1 - Math.Pow(Math.Abs(k - (nz - 1) / 2.0), edgePower) / Math.Pow((nz - 1) / 2.0, edgePower);
            // With an even row count the middle falls between two rows, so neither would reach 1
            // and both are set to 1. For nz = 4, c = 1.5, and rows 1 and 2 would otherwise give 1
            // - (1/3)^power.
            if (nz % 2 == 0)
            {
                if ((k == nz / 2 - 1) || (k == nz / 2))
                    x = 1;
            }
            // Turns x into a length: at x = 1 the bulge is factor times half the bead width.
            x = x * factor * beadWidth * 0.5;
            return x;
            
        }

        /// <summary>
        /// Trapezoid-rule area of one side of the section. Each of elz strips has height
        /// layerHeight / elz and widths edges[j] - t and edges[j + 1] - t, so edges needs at least
        /// elz + 1 values.
        /// </summary>
        public double ComputeRoundedArea(List<double> edges, double layerHeight, int elz, double t)
        {
            double total = 0;
            for (int j = 0; j < elz; j++)
            {
                total = total + (layerHeight / elz * (edges[j] + edges[j + 1] - 2 * t)) / 2;
            }

            return total;
        }

        /// <summary>
        /// Places the component in the secondary group of its toolbar panel.
        /// </summary>
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }

        /// <summary>
        /// Returns the Rhino icon to be displayed in the plugin
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.preview.ToBitmap();
            }
        }

        /// <summary>
        /// Returns the GUID of the component.
        /// </summary>
        public override Guid ComponentGuid
        {
            // Grasshopper matches this component in saved definitions by this identifier, so it
            // must not change.
            get { return new Guid("c7fbb4f4-4e6a-4425-9a8a-cab919d97fee"); }
        }

        #endregion
    }
}
