/*
 * Builds an Abaqus input deck that simulates printing a sorted list of print-path curves, inside a
 * Grasshopper component. SolveInstance reads the inputs and sizes a rigid bed from the curves
 * lying at Z 0. It then meshes each curve as its own part of eight-node elements, with a
 * cross-section that follows a rounded bead profile, and adds node and element sets per segment.
 * After the parts it writes the assembly, amplitudes, material, contact pairs and one analysis
 * step per segment. EdgeCoefficient and ComputeRoundedArea shape the profile, and WriteMaterial
 * evaluates the material expressions at two times. All lines collect in a list and reach disk only
 * when Write is true, together with a second file holding the amplitude table.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using Grasshopper.Kernel;
using GH = Grasshopper.Kernel;
using Rhino.Geometry;
using BrivaTix;
using LoreSoft.MathExpressions;

namespace CobraPrint
{
    /// <summary>
    /// Grasshopper component with five inputs and no outputs; its results go to the files written
    /// in SolveInstance, not to output parameters.
    /// </summary>
    public class CobraCore : GH.GH_Component
    {
        // boundingbox does not take orientation into account


        public CobraCore()
          : base("CobraPrint", "CobraPrint", "CobraPrint version 1.0.1: Generates the input file for Abaqus", "BrivaTix", "CobraPrint")
        { }

        /// <summary>
        /// The order of registration fixes the indices 0 to 4 that SolveInstance reads with
        /// GetData, so inserting or moving a parameter shifts every index used there.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // The default ends with a backslash because SolveInstance appends the model name
            // directly to this string to build folder and file paths; a path without a trailing
            // separator would run the two names together.
            pManager.AddTextParameter("File location", "Path", "Give the location for the input file. \n At this location a new folder will be created with the input files.", GH_ParamAccess.item, "C:\\Temp\\");
            // No default is given; an empty name is replaced by model01 in SolveInstance.
            pManager.AddTextParameter("Model name", "Name", "Give the model name for the input file", GH_ParamAccess.item);
            // The list order is the print order: part, instance, amplitude and step numbers all
            // follow the index of each curve. A curve whose midpoint lies within 0.01 of Z 0 is
            // treated as resting on the bed, and higher curves look for supporting curves one
            // layer height below.
            pManager.AddCurveParameter("Curves", "Crvs", "Sorted list of curves that represents the printing path", GH_ParamAccess.list);
            // Read into a CobraSettingsAll; the values used include segment count, elements in
            // width and height, bead width, layer height, element length, print speed, number of
            // curves, material data and the extended profile and direction options.
            pManager.AddGenericParameter("Settings", "S", "Settings from the CobraSettings component", GH_ParamAccess.item);
            // Defaults to false, so the deck is built on every solve but written only when this is
            // set.
            pManager.AddBooleanParameter("Write file", "Write", "Connect a Toggle or a Button. \n If true, the input file will be written to the specified location", GH_ParamAccess.item, false);

        }

        /// <summary>
        /// No outputs are registered; the component acts only through the folder and files it
        /// writes.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        { }


        /// <summary>
        /// Runs on each solve: read inputs, size the bed, emit one part per curve, then the
        /// assembly, amplitudes, material, interactions and steps, and finally write both files.
        /// Node and element numbers restart at 1 in every part, so the sets use local numbers and
        /// the assembly reaches them through the instance names Layer-n.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string path = "";
            string modelName = "";
            List<Rhino.Geometry.Curve> curves = new List<Rhino.Geometry.Curve>();
            CobraSettingsAll allSettings = new CobraSettingsAll();
            bool writeOption = false;

            //Change CultureInfo if needed
            //https://en.wikipedia.org/wiki/Decimal_separator#Usage

            System.Globalization.CultureInfo customCulture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
            // Setting en-US on the thread makes every double.ToString below write a dot as the
            // decimal separator, which the input format needs; other cultures would write commas
            // that clash with the comma-separated data lines.
            System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;

            // Retrieve parameters and input
            if (!DA.GetData(0, ref path)) { return; }
            // Each GetData that returns false ends the solve early, before the folder is created
            // and before any line is built.
            if (!DA.GetData(1, ref modelName)) { return; }
            if (string.IsNullOrEmpty(modelName)) { modelName = "model01"; }
            // Later loops index curves[0] to curves[nPrintCurves - 1], so the list must hold at
            // least NumberOfCurves items or indexing throws.
            if (!DA.GetDataList(2, curves)) { return; }
            if (!DA.GetData(3, ref allSettings)) { return; }
            if (!DA.GetData(4, ref writeOption)) { return; }


            // Message is the text Grasshopper shows under the component on the canvas.
            Message = "Version 1.0.1";

            // amplitude file
            string fileNameAmp = modelName + "_amplitude";

            // The folder is created on every solve, even when Write is false.
            Directory.CreateDirectory(path + modelName + "\\");

            // Every line of the main file is appended here in output order; the order of the Add
            // calls below is the order of keywords in the deck.
            List<string> input = new List<string>();  // for input file

            // Gathers node positions for all parts across the run; each part reads back only its
            // last npz entries.
            List<Rhino.Geometry.Point3d> meshPoints = new List<Point3d>();
            // Reused for every part: filled with node and element set lines, appended to input,
            // then cleared.
            List<string> sets = new List<string>();

            // standard XY plane for 2D solving
            Rhino.Geometry.Plane XYplane = Plane.WorldXY;


            // settings
            int numberOfSegmentsInParts = allSettings.Settings.NumberOfSegments;
            // Number of divisions of the current curve, rounded to a multiple of the segment
            // count.
            int divisionPointsWd;
            int nelw = allSettings.Settings.ElementsInWidth;
            // nelw1 and nelz1 are node counts across the width and through the height, one more
            // than the element counts.
            int nelw1 = nelw + 1;
            int nelz = allSettings.Settings.ElementsInHeight;
            int nelz1 = nelz + 1;
            // 1 for open curves, which need a separate end cross-section of nodes; 0 for closed
            // curves, where the last division meets the first.
            int devidepointcorrection;
            double width = allSettings.Settings.BeadWidth;
            double height = allSettings.Settings.LayerHeight;
            double elL = allSettings.Settings.ElementLength;
            double printSpeed = allSettings.PrintSpeed;
            string nameMaterial = allSettings.Material.Name;
            int nPrintCurves = allSettings.Settings.NumberOfCurves;
            // Total number of segments over all curves; one amplitude and one step are written for
            // each.
            int amps = numberOfSegmentsInParts * nPrintCurves;

            // npw is the number of element columns along the curve in one segment; npz is the node
            // count of the current part.
            int npw;
            int npz;

            // boundingbox around the model
            List<Point3d> wallPoints = new System.Collections.Generic.List<Point3d>();
            List<Rhino.Geometry.Curve> outlineprint = new System.Collections.Generic.List<Rhino.Geometry.Curve>();
            List<BoundingBox> allboundingboxes = new List<BoundingBox> { };
            // Margin added on each side of the rounded extent of the bed-level curves to size the
            // rigid bed.
            double XYrelativeSizePrintingbed = 200;
            BoundingBox boundingBox = new BoundingBox();
            int nLayers = 1;

            //maak de boundingbox
            for (int i = 0; i < nPrintCurves; i++)
            {
                // Only curves whose midpoint lies within 0.01 of Z 0 count toward the bed size;
                // the test looks at the midpoint alone.
                Rhino.Geometry.Curve curve = curves[i];
                // Point at half the arc length; only its Z decides whether the curve counts as
                // lying on the bed.
                var midPoint = curve.PointAtNormalizedLength(0.5);

                //check if the curves are in the XY plane, otherwise they cannot be used to simulate the process in 2D
                if (Math.Abs(midPoint.Z) > 0.01)
                {
                    //do nothing
                }

                else
                {
                    // Each box is taken in world XY coordinates and merged into a single box
                    // around all bed-level curves.
                    BoundingBox tempbox = curve.GetBoundingBox(XYplane);
                    allboundingboxes.Add(tempbox);
                    boundingBox.Union(tempbox);
                }
            }

            // nLayers becomes the number of bed-level curves, with 1 as the floor when none are
            // found.
            nLayers = allboundingboxes.Count;
            allboundingboxes.Clear();

            if (nLayers == 0)
            {
                nLayers = 1;
            }

            // A box around flat curves has zero height, so its eight corners come in coincident
            // pairs; culling with tolerance 0.1 leaves the four distinct corners used for the
            // outline.
            var cornersP = boundingBox.GetCorners();
            var corners = Point3d.CullDuplicates(cornersP, 0.1);

            // Half-extent of the bed in X is the larger absolute coordinate of the box, rounded to
            // whole units, so a bed centred on the origin covers the curves on both sides.
            // Example: box X from -120.4 to 80 gives 120, and with the 200 margin a half-size of
            // 320.
            double maxX = Math.Round(Math.Max(Math.Abs(boundingBox.Max.X), Math.Abs(boundingBox.Min.X)), 0);
            double maxY = Math.Round(Math.Max(Math.Abs(boundingBox.Max.Y), Math.Abs(boundingBox.Min.Y)), 0);


            // create surface for support              
            double bedHalfSizeX = maxX + XYrelativeSizePrintingbed;
            double bedHalfSizeY = maxY + XYrelativeSizePrintingbed;
            // Bed outline centred on the world origin, from minus to plus the half-size on each
            // axis.
            Rectangle3d rectBed = new Rectangle3d(XYplane, new Interval(-bedHalfSizeX, bedHalfSizeX), new Interval(-bedHalfSizeY, bedHalfSizeY));
            PolylineCurve rectCurveBed = rectBed.ToPolyline().ToPolylineCurve();


            // create wall surface for contact 
            wallPoints.AddRange(corners);
            wallPoints.Add(corners[0]);                                                   // add first one again to close the surface
            // Closed polyline through the culled corners of the bounding box.
            PolylineCurve wallCurve = new PolylineCurve(wallPoints);

            outlineprint.Add(rectCurveBed);
            outlineprint.Add(wallCurve);



            // Lines starting with ** are comments in the input format, so the model name and
            // settings summary are kept in the file for reference only.
            input.Add("*Heading");
            input.Add("**Model name: " + modelName);
            input.Add("**");
            input.Add("**Generated by CobraPrint");
            input.Add("**Developed by Alex Example and Sam Example");
            input.Add("**");
            input.Add("**Additional information provided in:");
            input.Add("**A.Example, S.Example, R. Sample, W.Sample, 2020.");
            input.Add("**A parametric modelling strategy for the numerical simulation of 3D concrete printing with complex geometries");
            input.Add("**https://doi.org/10.1016/j.addma.2020.101743");
            input.Add("**");
            input.Add(allSettings.ToStringForInput());
            input.Add("**");


            // Turns off echoing of the input, model, history and contact data in the printed
            // output.
            input.Add("*Preprint, echo=NO, model=NO, history=NO, contact=NO");
            input.Add("**");
            input.Add("** PARTS");
            input.Add("**");


            // Cumulative print time at the start of each segment over all curves; it ends up with
            // one more entry than the segment total, and entry k shifts amplitude k + 1.
            List<double> moments = new List<double>();
            // Lines of the separate amplitude file; the table starts with the pair 0, 0.
            List<string> timeinput = new List<string>();


            timeinput.Add("0, 0,");

            // partIndex counts every curve and names Part-n; openCurveCount counts only open
            // curves and drives the alternate reversal below.
            int partIndex = 0;
            int openCurveCount = 0;

            // to keep settings for 2D
            Plane plane = new Plane(new Point3d(0, 0, 0), new Vector3d(1, 0, 0), new Vector3d(0, 0, 1));

            // One pass per print curve writes a complete *Part block; curves are meshed
            // independently and joined later only by contact pairs.
            for (int j = 0; j < nPrintCurves; j++)
            {
                partIndex = partIndex + 1;

                // calculate the length
                Rhino.Geometry.Curve input_curve = curves[j];
                bool closed = false;

                // A closed curve wraps around, so its last element column reuses the first node
                // cross-section instead of a separate end section.
                if (input_curve.IsClosed)
                {                               // if it's a closed curve, take 1 division less
                    devidepointcorrection = 0;
                    closed = true;
                }

                else
                {                             // else keep 1 extra for creation of elements
                    devidepointcorrection = 1;
                    closed = false;
                    openCurveCount = openCurveCount + 1;

                    if ((j > 0))
                    {
                        // With ReverseDirection set, every second open curve is reversed, which
                        // gives back-and-forth printing. Math.Pow(-1, openCurveCount) > 0 picks the
                        // even counts. It happens only when the curve before is also open. Reverse
                        // changes the curve in the input list, so all later uses in this run see
                        // the reversed direction.
                        if ((allSettings.SettingsExt.ReverseDirection == true) && (Math.Pow(-1, openCurveCount) > 0))
                        {
                            if (!curves[j - 1].IsClosed)
                            {
                                input_curve.Reverse();
                            }
                        }
                    }
                }

                // length of input curve
                double inputCurveLength = input_curve.GetLength();

                // element length
                double elementLength = elL;

                // get factors

                while (input_curve.GetLength() < numberOfSegmentsInParts * (elementLength))
                {
                    // Shrinks the element length in steps of 1 until every segment can hold at
                    // least one element. Example: length 100, 4 segments and element length 30
                    // steps down through 29, 28 and so on to 25, where 4 × 25 = 100 no longer
                    // exceeds the length.
                    elementLength = elementLength - 1;
                }

                // overLength is the real-valued element count along the curve, and wdiv its
                // remainder modulo the segment count.
                double overLength = inputCurveLength / elementLength;
                double wdiv = overLength % numberOfSegmentsInParts;
                // Rounds the element count to the nearest multiple of the segment count. Example:
                // length 1000, element length 30, 4 segments gives overLength 33.33 and wdiv 1.33;
                // round(0.33) is 0, so 32 divisions. With overLength 35.5, wdiv is 3.5 and
                // round(0.875) is 1, giving 36. An exact half such as 0.5 rounds to even under the
                // default Math.Round.
                divisionPointsWd = Convert.ToInt32(Math.Round(((overLength - wdiv) / numberOfSegmentsInParts + Math.Round(wdiv / numberOfSegmentsInParts, 0)) * numberOfSegmentsInParts, 0));

                // Integer division is exact because divisionPointsWd is a multiple of the segment
                // count; 32 divisions in 4 segments give npw 8.
                npw = divisionPointsWd / numberOfSegmentsInParts;
                // One cross-section of nelw1 × nelz1 nodes per division point, plus the end
                // section of an open curve: 32 open divisions with 2 × 2 elements give 33 × 3 × 3
                // = 297 nodes.
                npz = (divisionPointsWd + devidepointcorrection) * nelw1 * nelz1;
                // One column of nelw × nelz elements per division, for open and closed curves
                // alike, since a closed curve's last column closes back onto the first section.
                int nelements = (divisionPointsWd * nelw * nelz);


                // add part
                input.Add("*Part, name=Part-" + (partIndex).ToString());

                Rhino.Geometry.Point3d[] divisionPoints = new Rhino.Geometry.Point3d[] { };
                // DivideByCount with ends included returns divisionPointsWd + 1 points on an open
                // curve and divisionPointsWd on a closed one, which matches devidepointcorrection
                // in npz.
                input_curve.DivideByCount(divisionPointsWd, true, out divisionPoints);                                                          // same devide points as in curves


                // Vertical distance between node rows: one layer height split into nelz element
                // rows.
                Vector3d verticalIncrement = new Vector3d(0, 0, height / nelz) ;                                        

                List<double> edgeRadiusAmp = new List<double> { };
                double maxEdges = 0;

                // Half-width of the bead at each node row: half the bead width plus a bulge from
                // EdgeCoefficient that is largest in the middle rows; maxEdges keeps the largest.
                for (int i = 0; i < nelz1; i++)
                {
                    double layerRadius = EdgeCoefficient(i, nelz1, allSettings.SettingsExt.Roundness, allSettings.SettingsExt.BeadWidthFactor, width) + 0.5 * width;
                    edgeRadiusAmp.Add(layerRadius);
                    maxEdges = Math.Max(maxEdges, layerRadius);
                }

                // solve for amplitudes
                double centralArea = height * width;

                int counter01 = 0;
                double amplitudeStart = 0;
                double amplitudeMid = 0;
                // Upper bound of the offset: with it the widest row shrinks to half the bead
                // width, so no row is wider. The target used below is half of centralArea because
                // ComputeRoundedArea integrates half-widths.
                double amplitudeEnd = maxEdges - 0.5 * width;

                // startvalue for middle

                var computedArea = ComputeRoundedArea(edgeRadiusAmp, height, nelz, amplitudeStart);

                // Bisection on the offset until the half-area matches within 1e-6. If the area at
                // offset 0 already matches, the loop is skipped and amplitudeMid stays 0. Worked
                // case: 2 element rows, roundness 2, factor 1 and width 40 give half-widths 20,
                // 40, 20 and an upper bound of 20; the first midpoint 10 yields half-widths 10,
                // 30, 10, whose area equals height × 20, and the loop ends.
                while (Math.Abs(computedArea - 0.5*centralArea) > 0.000001)
                {
                    amplitudeMid = 0.5 * (amplitudeStart + amplitudeEnd);
                    computedArea = ComputeRoundedArea(edgeRadiusAmp, height, nelz, amplitudeMid);

                    // Too much area means the offset is too small, so the lower bound moves up;
                    // otherwise the upper bound moves down.
                    if (computedArea - 0.5 * centralArea > 0)
                    {
                        amplitudeStart = amplitudeMid;
                    }

                    else
                    {
                        amplitudeEnd = amplitudeMid;
                    }

                    counter01++;
                }

                // default outer step
                double edgeRadius = 0;

                for (int k = 0; k < nelz1; k++)
                {
                    // Final half-width of node row k after subtracting the offset found above.
                    edgeRadius = edgeRadiusAmp[k] - amplitudeMid;

                    // One cross-section of nelw1 nodes per division point, at the current node
                    // row.
                    for (int i = 0; i < divisionPoints.Length; i++)
                    {
                        double t;
                        // The parameter of each division point is recovered with ClosestPoint so
                        // the tangent can be evaluated there.
                        input_curve.ClosestPoint(divisionPoints[i], out t);
                        Vector3d tangentAtPoint = input_curve.TangentAt(t);                     // thes are the matching tangent vectors
                        // Rotating the tangent by -90° about Z gives the horizontal normal to the
                        // right of the print direction; edgePoint is offset that way by the
                        // half-width, and the 180° turn then points the vector back across the
                        // bead.
                        tangentAtPoint.Rotate(-System.Math.PI / 2, new Vector3d(0.0, 0.0, 1.0));      // rotate the tangent
                        tangentAtPoint.Unitize();
                        Rhino.Geometry.Point3d edgePoint = divisionPoints[i] + tangentAtPoint * edgeRadius;
                        tangentAtPoint.Rotate(System.Math.PI, new Vector3d(0.0, 0.0, 1.0));             // rotate over 180 degrees over z


                        for (int m = 0; m < nelw1; m++)
                        {
                            // Nodes of one row run from edgePoint across the full width in nelw
                            // equal steps and are lifted by k row heights. Example: half-width 30
                            // and nelw 2 place nodes at +30, 0 and -30 along the normal.
                            Rhino.Geometry.Point3d point = edgePoint + m * tangentAtPoint * (2 * edgeRadius) / (nelw) + k * verticalIncrement;
                            Rhino.Geometry.Point3d remappedPoint;
                            // The plane has X axis world X and Y axis world Z, so remapping gives
                            // local (world X, world Z, -world Y). Node heights become local Y,
                            // which matches the bed line at Y 0 and gravity along -Y in the steps.
                            plane.RemapToPlaneSpace(point, out remappedPoint);
                            // Point order fixes node numbers: height row outermost, then division
                            // point, then position across the width, so node = 1 + m + i × nelw1 +
                            // k × (npz / nelz1).
                            meshPoints.Add(remappedPoint);
                        }

                    }
                }

                //dirty fix for the centrelinetime
                double time = inputCurveLength / printSpeed;

                // Appends the start time of each following segment; the very first segment of the
                // run also adds the leading 0. Example: two curves taking 10 and 6 time units with
                // 2 segments each give moments 0, 5, 10, 13, 16.
                for (int i = 0; i < numberOfSegmentsInParts; i++)
                {
                    if (j == 0 && i == 0)
                    {
                        moments.Add(0.0);
                        moments.Add(time / numberOfSegmentsInParts);
                    }
                    else
                    {
                        moments.Add(moments[moments.Count - 1] + time / numberOfSegmentsInParts);

                    }
                }

                // One row per curve in the amplitude file: the running segment count and the
                // cumulative time at the end of this curve. For the example above the rows are 0,
                // 0 then 2, 10 then 4, 16.
                timeinput.Add((numberOfSegmentsInParts * (j + 1)).ToString() + ", " + moments[moments.Count - 1].ToString() + ",");

                List<string> nodeattribute = new List<string> { };
                nodeattribute.Add("*Node");

                // Writes only this part's nodes, taken from the tail of meshPoints and renumbered
                // from 1, with coordinates rounded to six decimals.
                for (int i = 0; i < npz; i++)
                {
                    int nd = (i + 1);
                    double x = meshPoints[i + meshPoints.Count - npz].X;
                    double y = meshPoints[i + meshPoints.Count - npz].Y;
                    double z = meshPoints[i + meshPoints.Count - npz].Z;
                    nodeattribute.Add(nd.ToString() + "," + Math.Round(x, 6).ToString() + "," + Math.Round(y, 6).ToString() + "," + Math.Round(z, 6).ToString());
                }

                input.AddRange(nodeattribute);


                // create elset in a loop as well
                int nelempart = 1;
                List<string> elementAttribute = new List<string> { };
                // Eight node numbers follow each element number; the type keyword comes from
                // ElementTypeString in the settings.
                elementAttribute.Add("*Element, Type=" + allSettings.SettingsExt.ElementTypeString);
                // Loops run height row, then column along the curve, then position across the
                // width, numbering elements from 1 in that order; one height row holds nelements /
                // nelz elements.
                for (int i = 0; i < nelz; i++)
                {
                    for (int m = 0; m < (numberOfSegmentsInParts * npw); m++)
                    {
                        for (int l = 0; l < nelw; l++)
                        {
                            // n5 to n8 form the face on node row i and n1 to n4 the same face one
                            // node row higher, npz / nelz1 further on. Within a face, +1 steps
                            // across the width and +nelw1 steps to the next cross-section. Example
                            // with nelw 2 and 33 sections: 99 nodes per row, and the first element
                            // has bottom 1, 2, 5, 4 and top 100, 101, 104, 103.
                            int n1 = npz / nelz1 + 1 + l % nelw + m * nelw1 + i * npz / nelz1;     // numeration Element     
                            int n2 = n1 + 1;
                            int n3;
                            int n4;
                            // On a closed curve the last column along the curve closes onto the
                            // first cross-section, so its far nodes are taken one node row (npz /
                            // nelz1) back.
                            if (closed == true & m == numberOfSegmentsInParts * npw - 1)
                            {
                                n3 = n1 + nelw1 + 1 - npz / nelz1;
                                n4 = n1 + nelw1 - npz / nelz1;
                            }
                            else
                            {
                                n3 = n1 + nelw1 + 1;
                                n4 = n1 + nelw1;
                            }
                            int n5 = 1 + l % nelw + m * nelw1 + i * npz / nelz1;
                            int n6 = n5 + 1;
                            int n7;
                            int n8;
                            if (closed == true & m == numberOfSegmentsInParts * npw - 1)
                            {
                                n7 = n5 + nelw1 + 1 - npz / nelz1;
                                n8 = n5 + nelw1 - npz / nelz1;
                            }
                            else
                            {
                                n7 = n5 + nelw1 + 1;
                                n8 = n5 + nelw1;
                            }
                            elementAttribute.Add(nelempart.ToString() + "," + n1.ToString() + "," + n2.ToString() + "," + n3.ToString() + "," + n4.ToString() + "," + n5.ToString() + "," + n6.ToString() + "," + n7.ToString() + "," + n8.ToString());
                            nelempart = nelempart + 1;
                        }
                    }
                }

                input.AddRange(elementAttribute);


                sets.Clear();
                // np is the distance from the first to the last node of a segment within one node
                // row, covering npw + 1 cross-sections of nelw1 nodes; neighbouring segments share
                // their boundary cross-section.
                int np = (npw + 1) * nelw1 - 1;
                int segmentNumber = 0;


                //SET ad of whole part
                sets.Add("*Nset, nset=Set-ALL, generate");
                // With generate, each data line is first, last, increment, so this covers nodes 1
                // to npz.
                sets.Add("1," + npz.ToString() + "," + 1.ToString());

                // SET of the bottom of the part
                sets.Add("*Nset, nset=Set-bottom, generate");
                // Bottom node row: the first npz / nelz1 nodes, because node row 0 was generated
                // first.
                sets.Add("1," + (npz / nelz1).ToString() + "," + 1.ToString());

                // SET of the bottom of the part for cohesion
                sets.Add("*Nset, nset=Set-bottom-coh, generate");
                // Same nodes as Set-bottom under a second name, used for the cohesive surfaces.
                sets.Add("1," + (npz / nelz1).ToString() + "," + 1.ToString());


                // SET of top of the part
                sets.Add("*Nset, nset=Set-top, generate");
                // Top node row: the last npz / nelz1 nodes.
                sets.Add((npz - npz / nelz1 + 1).ToString() + "," + npz.ToString() + "," + 1.ToString());


                //sequence of sets for each segement in part

                for (int i = 0; i < numberOfSegmentsInParts; i++)
                {
                    // Segment numbers restart at 1 in every part; assembly references qualify them
                    // with the Layer-n instance name.
                    segmentNumber = segmentNumber + 1;

                    sets.Add("*Nset, nset=" + "Segment-" + segmentNumber.ToString() + ", generate");

                    //layers heigth
                    for (int layer = 0; layer < nelz1; layer++)
                    {
                        //size of last segment is numberOfPartsElements, for the rest it is divided diviadedpartsnumbers

                        if (segmentNumber == numberOfSegmentsInParts & closed == true)
                        {
                            // Last segment of a closed curve: the range stops one cross-section
                            // early (- nelw1), and pt3 to pt4 adds the first cross-section of the
                            // same row, where the segment closes. The stride per segment is npw ×
                            // nelw1; tracing i = segments - 1 reduces pt3 to 1 + layer × (npz /
                            // nelz1) and pt4 to nelw1 + layer × (npz / nelz1).
                            int pt1 = 1 + npz / nelz1 * layer + (npz / nelz1 - nelw1 * devidepointcorrection) / numberOfSegmentsInParts * i;                                         //bottom layer
                            int pt2 = 1 + np + npz / nelz1 * layer + (npz / nelz1 - nelw1 * devidepointcorrection) / numberOfSegmentsInParts * i - nelw1;    // top layer =                         

                            int pt3 = 1 + np + npz / nelz1 * layer + (npz / nelz1 - nelw1 * devidepointcorrection) / numberOfSegmentsInParts * i - (npz / nelz1) - nelw1 + 1;             //p1 minus 2  correctie
                            int pt4 = 1 + np + npz / nelz1 * layer + (npz / nelz1 - nelw1 * devidepointcorrection) / numberOfSegmentsInParts * i - (npz / nelz1);

                            sets.Add(pt1.ToString() + "," + pt2.ToString() + "," + 1.ToString());
                            sets.Add(pt3.ToString() + "," + pt4.ToString() + "," + 1.ToString());

                        }

                        else
                        {
                            // Other segments take one contiguous range per node row. Example with
                            // npw 8 and nelw1 3: stride 24 and np 26, so segment 2 spans nodes 25
                            // to 51 in node row 0.
                            int pt1 = 1 + npz / nelz1 * layer + (npz / nelz1 - nelw1 * devidepointcorrection) / numberOfSegmentsInParts * i;
                            int pt2 = 1 + np + npz / nelz1 * layer + (npz / nelz1 - nelw1 * devidepointcorrection) / numberOfSegmentsInParts * i;

                            sets.Add(pt1.ToString() + "," + pt2.ToString() + "," + 1.ToString());

                        }
                    }

                    // SET of the BOTTOM of each segment

                    sets.Add("*Nset, nset=Segment-" + segmentNumber.ToString() + "-bottom, generate");

                    // Same ranges as above restricted to node row 0, giving the bottom nodes of
                    // this segment.
                    if (segmentNumber == numberOfSegmentsInParts & closed == true)
                    {
                        int pt1 = 1 + (npz / nelz1 - nelw1 * devidepointcorrection) / numberOfSegmentsInParts * i;                                         //bottom layer
                        int pt2 = 1 + np + (npz / nelz1 - nelw1 * devidepointcorrection) / numberOfSegmentsInParts * i - nelw1;    // top layer =                         

                        int pt3 = 1 + np + (npz / nelz1 - nelw1 * devidepointcorrection) / numberOfSegmentsInParts * i - (npz / nelz1) - nelw1 + 1;             //p1 minus 2  correctie
                        int pt4 = 1 + np + (npz / nelz1 - nelw1 * devidepointcorrection) / numberOfSegmentsInParts * i - (npz / nelz1);

                        sets.Add(pt1.ToString() + "," + pt2.ToString() + "," + 1.ToString());
                        sets.Add(pt3.ToString() + "," + pt4.ToString() + "," + 1.ToString());

                    }

                    else
                    {
                        int pt1 = 1 + (npz / nelz1 - nelw1 * devidepointcorrection) / numberOfSegmentsInParts * i;
                        int pt2 = 1 + np + (npz / nelz1 - nelw1 * devidepointcorrection) / numberOfSegmentsInParts * i;

                        sets.Add(pt1.ToString() + "," + pt2.ToString() + "," + 1.ToString());

                    }


                    // SET of the BOTTOM of each segment (for cohesion definition)

                    sets.Add("*Nset, nset=Segment-" + segmentNumber.ToString() + "-bottom-coh, generate");

                    // Identical content under a -coh name, for the cohesive surfaces.
                    if (segmentNumber == numberOfSegmentsInParts & closed == true)
                    {
                        int pt1 = 1 + (npz / nelz1 - nelw1 * devidepointcorrection) / numberOfSegmentsInParts * i;                                         //bottom layer
                        int pt2 = 1 + np + (npz / nelz1 - nelw1 * devidepointcorrection) / numberOfSegmentsInParts * i - nelw1;    // top layer =                         

                        int pt3 = 1 + np + (npz / nelz1 - nelw1 * devidepointcorrection) / numberOfSegmentsInParts * i - (npz / nelz1) - nelw1 + 1;             //p1 minus 2  correctie
                        int pt4 = 1 + np + (npz / nelz1 - nelw1 * devidepointcorrection) / numberOfSegmentsInParts * i - (npz / nelz1);

                        sets.Add(pt1.ToString() + "," + pt2.ToString() + "," + 1.ToString());
                        sets.Add(pt3.ToString() + "," + pt4.ToString() + "," + 1.ToString());

                    }

                    else
                    {
                        int pt1 = 1 + (npz / nelz1 - nelw1 * devidepointcorrection) / numberOfSegmentsInParts * i;
                        int pt2 = 1 + np + (npz / nelz1 - nelw1 * devidepointcorrection) / numberOfSegmentsInParts * i;

                        sets.Add(pt1.ToString() + "," + pt2.ToString() + "," + 1.ToString());

                    }



                }


                // np2 + 1 equals npw × nelw, the number of elements of one segment in one element
                // row.
                int np2 = (nelements / numberOfSegmentsInParts / nelz) - 1;
                segmentNumber = 0;


                //SET of the whole part

                sets.Add("*Elset, elset=Set-ALL, generate");
                sets.Add("1," + nelements.ToString() + "," + 1.ToString());

                // SET of the bottom of the part
                sets.Add("*Elset, elset=Set-bottom, generate");
                // Elements were numbered with the height row outermost, so the bottom row is
                // elements 1 to nelements / nelz.
                sets.Add("1," + (nelements / nelz).ToString() + "," + 1.ToString());

                // SET of the bottom of the part for cohesion elements
                sets.Add("*Elset, elset=Set-bottom-coh, generate");
                sets.Add("1," + (nelements / nelz).ToString() + "," + 1.ToString());


                // SET of the top of the part
                sets.Add("*Elset, elset=Set-top, generate");
                // The last element row holds the top elements.
                sets.Add((nelements - nelements / nelz + 1).ToString() + "," + nelements.ToString() + "," + 1.ToString());

                // Set-top-coh has the same elements as Set-top; no node set of that name is
                // written.
                sets.Add("*Elset, elset=Set-top-coh, generate");
                sets.Add((nelements - nelements / nelz + 1).ToString() + "," + nelements.ToString() + "," + 1.ToString());


                for (int i = 0; i < numberOfSegmentsInParts; i++)
                {

                    // wide is the first element of the segment in a row. After one pass it grows
                    // to 1 + npw × nelw, so with npw and nelw at least 1 the body runs once per
                    // segment and each i yields one Segment-n element set.
                    int wide = 1;
                    while (wide < npw + 1)
                    {
                        int skip_width = wide + np2;
                        segmentNumber = segmentNumber + 1;

                        sets.Add("*Elset, elset=Segment-" + segmentNumber.ToString() + ", generate");

                        for (int m = 0; m < nelz; m++)
                        {
                            // One range per element row m, offset by nelements / nelz per row and
                            // npw × nelw per segment. Example with npw 8, nelw 2 and 4 segments:
                            // 64 elements per row, so segment 2 covers 81 to 96 in row 1.
                            sets.Add((wide + nelements / nelz * m + npw * nelw * i).ToString() + "," + (skip_width + nelements / nelz * m + npw * nelw * i).ToString() + "," + 1.ToString());
                        }

                        //SET of the BOTTOM of the Segment
                        sets.Add("*Elset, elset=Segment-" + segmentNumber.ToString() + "-bottom, generate");
                        // Bottom elements of the segment: the row-0 range only.
                        sets.Add((wide + npw * nelw * i).ToString() + "," + (skip_width + npw * nelw * i).ToString() + "," + 1.ToString());

                        //SET of the BOTTOM of the Segment for Cohesion elements
                        sets.Add("*Elset, elset=Segment-" + segmentNumber.ToString() + "-bottom-coh, generate");
                        sets.Add((wide + npw * nelw * i).ToString() + "," + (skip_width + npw * nelw * i).ToString() + "," + 1.ToString());


                        wide = wide + 1;
                        wide = wide + np2;
                    }
                }

                //Whole printed

                input.AddRange(sets);
                sets.Clear();

                input.Add("**");

                // Element-based surfaces built from the element sets of the same name; the contact
                // pairs in the assembly refer to them by these names.
                input.Add("*Surface, trim=YES, type=ELEMENT, name=Surface-bottom");
                input.Add("Set-bottom");

                input.Add("*Surface, trim=YES, type=ELEMENT, name=Surface-bottom-coh");
                input.Add("Set-bottom-coh");

                input.Add("*Surface, trim=YES, type=ELEMENT, name=Surface-top");
                input.Add("Set-top");

                input.Add("*Surface, trim=YES, type=ELEMENT, name=Surface-top-coh");
                input.Add("Set-top-coh");


                // One bottom surface and one cohesive bottom surface per segment, matching the
                // segment element sets above.
                for (int i = 1; i < numberOfSegmentsInParts + 1; i++)
                {
                    input.Add("*Surface, trim=YES, type=ELEMENT, name=Surface-Segment-" + i.ToString() + "-bottom");
                    input.Add("Segment-" + i.ToString() + "-bottom");

                    input.Add("*Surface, trim=YES, type=ELEMENT, name=Surface-Segment-" + i.ToString() + "-bottom-coh");
                    input.Add("Segment-" + i.ToString() + "-bottom-coh");
                }
                input.Add("**");

                input.Add("*Solid Section, elset=Set-ALL, material=" + nameMaterial);
                input.Add(",");                           // to put nothing
                input.Add("*End Part");
                input.Add("**");
            }


            //assembly
            input.Add("*Part, name=printingbed");
            // The bed part is empty; its geometry is an analytical surface defined on its instance
            // in the assembly.
            input.Add("*End Part");
            input.Add("**");


            input.Add("** ASSEMBLY");
            input.Add("**");
            input.Add("*Assembly, name=Assembly");

            // One instance per part with no transform, so node coordinates in the parts are
            // already their positions in the assembly.
            for (int i = 1; i < nPrintCurves + 1; i++)
            {
                input.Add("*Instance, name=Layer-" + i.ToString() + ", part=Part-" + i.ToString());
                input.Add("*End Instance");
                input.Add("**");
            }

            input.Add("*Instance, name=printingbed-1, part=printingbed");
            input.Add("*Node");
            // Reference node of the rigid bed at local (-bedHalfSizeX, 0, bedHalfSizeY), on the
            // bed line Y 0 of the remapped coordinates.
            input.Add("1, " + (-Math.Round(bedHalfSizeX, 0)).ToString() + ", 0., " + Math.Round(bedHalfSizeY, 0).ToString());
            input.Add("*Nset, nset=RFpoint");
            input.Add("1,");
            input.Add("*Surface, type=CYLINDER, name=Surface-bed");
            // Cylinder-type analytical surface swept from a straight segment along local X at Y 0,
            // spanning the larger bed half-size in each direction.
            input.Add("START, " + (-Math.Max(bedHalfSizeX, bedHalfSizeY)).ToString() + ", 0.");
            input.Add("LINE, " + Math.Max(bedHalfSizeX, bedHalfSizeY).ToString() + ", 0.");
            input.Add("*End Instance");
            input.Add("**");
            input.Add("**Constraint: Rigid");
            // Ties the analytical surface to RFpoint, so fixing that single node below holds the
            // whole bed.
            input.Add("*Rigid Body, ref node=printingbed-1.RFpoint, analytical surface=printingbed-1.Surface-bed");
            input.Add("*End Assembly");
            input.Add("**");



            input.Add("** AMPLITUDE");
            input.Add("**");

            int amplitudeIndex = 0;

            // Amplitude n belongs to segment n in print order; each reads the same table file,
            // shifted on the value axis by minus moments[n - 1], the start time of that segment.
            for (int i = 0; i < amps; i++)
            {
                amplitudeIndex = amplitudeIndex + 1;

                input.Add("*Amplitude, name=Amp-" + amplitudeIndex.ToString() + ", time=TOTAL TIME"
                                                                                        + ", input=" + fileNameAmp + ".inp"
                                                                                        + ", shifty=-" + moments[i].ToString());
            }


            input.Add("**");
            input.Add("** MATERIALS");
            input.Add("**");

            // Material lines come from WriteMaterial, which evaluates the material expressions at
            // the start and end of the total print time.
            input.AddRange(WriteMaterial(allSettings.Material.Name, curves, nPrintCurves, allSettings.PrintSpeed, allSettings.Material.Density, allSettings.Material.PoissonRatio, allSettings.Material.Elasticity, allSettings.Material.Cohesion, allSettings.Material.FrictionAngle, allSettings.Material.DilationAngle));

            input.Add("**");
            input.Add("** INTERACTION PROPERTIES");
            input.Add("**");

            // IntProp-1 and IntProp-2 share the same frictional, no-separation penalty definition;
            // IntProp-1 serves the bed contact and IntProp-2 the contact between a segment and the
            // layer beneath, while IntProp-3 is the cohesive behaviour.
            input.Add("*Surface Interaction, name=IntProp-1");
            input.Add("1.,");
            input.Add("*Friction, elastic slip=0.1");
            input.Add("0.2,");
            input.Add("*Surface Behavior, no separation, penalty");
            input.Add("**");

            input.Add("*Surface Interaction, name=IntProp-2");
            input.Add("1.,");
            input.Add("*Friction, elastic slip=0.1");
            input.Add("0.2,");
            input.Add("*Surface Behavior, no separation, penalty");
            input.Add("**");

            input.Add("*Surface Interaction, name=IntProp-3");
            input.Add("1.,");
            input.Add("*Cohesive Behavior");
            input.Add("**");


            input.Add("** BOUNDARY CONDITIONS");
            input.Add("**");
            input.Add("*Boundary");
            // ENCASTRE on the reference node fixes all degrees of freedom of the rigid bed.
            input.Add("printingbed-1.RFpoint, ENCASTRE");
            input.Add("**");



            // Every layer starts at temperature 0; each step then drives its segment's temperature
            // through that segment's amplitude, and the last column of the material tables is
            // matched against that field value.
            input.Add("*Initial Conditions, type=TEMPERATURE");

            for (int i = 1; i < nPrintCurves + 1; i++)
            {
                input.Add("Layer-" + i.ToString() + ".Set-ALL, 0.");
            }

            input.Add("**");

            input.Add("** INTERACTIONS");
            input.Add("**");

            //contact
            List<string> bedContacts = new List<string> { };          //contact surfaces
            List<string> cohesiveInteractions = new List<string> { };      // surfaces defined as cohesive element

            // interactions holds the segment-to-layer pairs and cohesiveInteractions the cohesive
            // pairs, in the form *Model Change uses; together with the remaining bed pairs they
            // make up removedContacts for step 1.
            List<string> interactions = new List<string> { };
            List<string> segmentContacts = new List<string> { };
            List<string> cohesiveContacts = new List<string> { };
            List<string> removedContacts = new List<string> { };

            Point3d pointOnBase = new Point3d();
            Point3d pointOnCurve = new Point3d();
            Plane pointscontactPlane = new Plane();


            // loop printed curves

            for (int i = 0; i < nPrintCurves; i++)
            {
                // Bed-level curves get one bed contact per segment. Any other curve is compared
                // with every earlier curve lying in the plane one layer height below, and earlier
                // curves closer than the bead width count as supports.
                if (curves[i].PointAtNormalizedLength(0.5).Z <= 0.01)
                {
                    for (int j = 1; j < numberOfSegmentsInParts + 1; j++)
                    {
                        bedContacts.Add("Layer-" + (i + 1).ToString() + ".Surface-Segment-" + j.ToString() + "-bottom" + ", printingbed-1.Surface-bed");
                    }
                }
                else
                {
                    //check for first element or for constant height
                    Rhino.Geometry.Curve baseclone = curves[i].DuplicateCurve();
                    // Copy of the curve dropped by one layer height; TryGetPlane yields the plane
                    // in which a supporting curve must lie, within tolerance 0.001.
                    baseclone.Translate(0, 0, -height);
                    baseclone.TryGetPlane(out pointscontactPlane, 0.001);

                    // loop to all next layers in order to check contact
                    for (int j = 0; j < i; j++)
                    {

                        //boundary conditions contact

                        if (curves[j].IsInPlane(pointscontactPlane, 0.001))
                        {
                            //checking region of interest

                            baseclone.ClosestPoints(curves[j], out pointOnBase, out pointOnCurve);

                            // A closest distance below the bead width marks the lower curve as a
                            // support; for each support this writes one frictional pair per
                            // segment bottom and one cohesive pair for the whole part bottom.
                            if (pointOnBase.DistanceTo(pointOnCurve) < width)
                            {
                                for (int k = 1; k < numberOfSegmentsInParts + 1; k++)
                                {
                                    segmentContacts.Add("*Contact Pair, interaction=IntProp-2, type=SURFACE TO SURFACE, ADJUST=Layer-" + (i + 1).ToString() + ".Segment-" + k.ToString() + "-bottom");
                                    segmentContacts.Add("Layer-" + (i + 1).ToString() + ".Surface-Segment-" + k.ToString() + "-bottom" + ", Layer-" + (j + 1).ToString() + ".Surface-top");

                                    // gathered interactions definitions for segments
                                    interactions.Add("Layer-" + (i + 1).ToString() + ".Surface-Segment-" + k.ToString() + "-bottom" + ", Layer-" + (j + 1).ToString() + ".Surface-top");
                                }
                                // The cohesive pair uses small sliding and adjusts the whole
                                // bottom node set of the upper part.
                                cohesiveContacts.Add("*Contact Pair, interaction=IntProp-3, small sliding, type=SURFACE TO SURFACE, ADJUST=Layer-" + (i + 1).ToString() + ".Set-bottom-coh");
                                cohesiveContacts.Add("Layer-" + (i + 1).ToString() + ".Surface-bottom-coh" + ", Layer-" + (j + 1).ToString() + ".Surface-top-coh");

                                cohesiveInteractions.Add("Layer-" + (i + 1).ToString() + ".Surface-bottom-coh" + ", Layer-" + (j + 1).ToString() + ".Surface-top-coh");
                            }

                        }
                    }
                }

            }


            // All pairs are declared here in the model data, switched off in step 1 and switched
            // back on as printing reaches them.
            input.Add("*Contact Pair, interaction=IntProp-1, type=SURFACE TO SURFACE");
            input.AddRange(bedContacts);

            input.Add("**");
            // The first bed pair, Segment-1 of the first bed-level curve, leaves the list so it is
            // not removed and stays active in step 1.
            if (bedContacts.Count > 0) { bedContacts.RemoveAt(0); }
            input.AddRange(segmentContacts);

            input.Add("**");
            input.AddRange(cohesiveContacts);

            input.Add("**");
            // Everything gathered here is deactivated in step 1 by the *Model Change on contact
            // pairs.
            removedContacts.AddRange(bedContacts);
            removedContacts.AddRange(interactions);
            removedContacts.AddRange(cohesiveInteractions);

            // start beginning step
            input.Add("**");
            input.Add("** STEPS");
            input.Add("**");


            // step one
            input.Add("**----------------------------------------------------------------");
            // Step 1 prints the first segment: gravity is applied once here and carries into later
            // steps, and Amp-1 drives the temperature of Layer-1 Segment-1.
            input.Add("** STEP-1: Part-1 Segment-1");
            input.Add("**----------------------------------------------------------------");
            // inc=300 caps the number of increments; the same step and *Dynamic lines repeat for
            // every later step.
            input.Add("*Step, name =Step-1, nlgeom=YES, inc=300");
            input.Add("*Dynamic, Application=QUASI-STATIC");
            input.Add("0.05,1.,1e-15");
            input.Add("*Dload");
            // Gravity on the whole model along local -Y, which the remapping plane made the world
            // downward direction.
            input.Add(", GRAV, 9810., 0., -1., 0.");
            input.Add("*Temperature, amplitude=Amp-1");
            input.Add("Layer-1.Segment-1, 1.");

            // Deactivates every segment except the first; later steps bring them back one at a
            // time.
            input.Add("*Model Change, remove");

            // Loop order matches the step order, so Layer-i Segment-j listed here is reactivated
            // in step (i - 1) × segments + j.
            for (int i = 1; i < nPrintCurves + 1; i++)
            {
                for (int j = 1; j < numberOfSegmentsInParts + 1; j++)
                {
                    if (i != 1 || j != 1)
                    {
                        input.Add("Layer-" + i.ToString() + ".Segment-" + j.ToString());
                    }
                }

            }

            input.Add("**");
            // Deactivates every pair in removedContacts, leaving only the kept bed pair active at
            // the start.
            input.Add("*Model Change, type=CONTACT PAIR, remove");
            input.AddRange(removedContacts);

            input.Add("**");
            input.Add("*Controls, reset");
            input.Add("*Controls, parameters=TIME INCREMENTATION");
            input.Add(", , , , , , , 25, , , ");
            input.Add("*Restart, write, frequency=0");

            // Field output every 30 increments of displacements, plastic strains, equivalent
            // plastic strain, stress and temperature; the print and file requests with frequency 0
            // switch those outputs off.
            input.Add("*Output, field, frequency=30");
            input.Add("*Node Output");
            input.Add("U,");
            input.Add("*Element Output, directions=YES");
            input.Add("PE, PEEQ, S, TEMP");
            input.Add("*NODE PRINT, FREQ=0");
            input.Add("*EL PRINT, FREQ=0");
            input.Add("*NODE FILE, FREQUENCY=0");
            input.Add("U");
            input.Add("*End Step");

            // remaining steps

            input.Add("**");

            // step_count follows the amplitude index, so Step-n uses Amp-n and activates the n-th
            // segment in print order.
            int step_count = 1;


            for (int i = 1; i < nPrintCurves + 1; i++)
            {
                for (int j = 1; j < numberOfSegmentsInParts + 1; j++)
                {
                    if (i != 1 || j != 1)
                    {
                        step_count = step_count + 1;

                        input.Add("**----------------------------------------------------------------");
                        input.Add("** STEP-" + step_count.ToString() + ": Part-" + (i).ToString() + " Segment-" + (j).ToString());
                        input.Add("**----------------------------------------------------------------");
                        input.Add("*Step, name =Step-" + (step_count).ToString() + ", nlgeom=YES, inc=300");
                        input.Add("*Dynamic, Application=QUASI-STATIC");
                        input.Add("0.05,1.,1e-15");

                        input.Add("**");
                        input.Add("*Temperature, amplitude=Amp-" + (step_count).ToString());
                        input.Add("Layer-" + i.ToString() + ".Segment-" + j.ToString() + ", 1.");

                        input.Add("**");

                        // Three cases by where curves lie: the current curve on the bed, the
                        // previous curve on the bed, or neither.
                        if (curves[i - 1].PointAtNormalizedLength(0.5).Z <= 0.01)
                        {
                            // Reactivates the segment printed in this step and then its contact
                            // pair with the bed.
                            input.Add("*Model Change, add=WITH STRAIN");
                            input.Add("Layer-" + i.ToString() + ".Segment-" + j.ToString());

                            input.Add("**");

                            input.Add("*Model Change, type=CONTACT PAIR, add");
                            input.Add("Layer-" + i.ToString() + ".Surface-Segment-" + j.ToString() + "-bottom" + ", printingbed-1.Surface-bed");

                            input.Add("**");
                        }

                        else if (i > 1 && curves[i - 2].PointAtNormalizedLength(0.5).Z <= 0.01)
                        {
                            // Previous curve on the bed: the segment is added together with
                            // frictional contacts to each supporting curve below; the j == 1
                            // branch and the other branch emit the same lines.
                            if (j == 1)
                            {
                                input.Add("*Model Change, add=WITH STRAIN");
                                input.Add("Layer-" + i.ToString() + ".Segment-" + j.ToString());
                                input.Add("**");

                                //check for first element or for constant height
                                Rhino.Geometry.Curve baseclone = curves[i - 1].DuplicateCurve();
                                baseclone.Translate(0, 0, -height);
                                baseclone.TryGetPlane(out pointscontactPlane, 0.001);

                                // Candidates are all earlier curves, indices 0 to i - 2, kept only
                                // if they lie in the dropped plane and come within the bead width.
                                for (int k = 0; k < i - 1; k++)
                                {
                                    if (curves[k].IsInPlane(pointscontactPlane, 0.001))
                                    {
                                        baseclone.ClosestPoints(curves[k], out pointOnBase, out pointOnCurve);

                                        if (pointOnBase.DistanceTo(pointOnCurve) < width)
                                        {
                                            input.Add("*Model Change, type=CONTACT PAIR, add");
                                            input.Add("Layer-" + i.ToString() + ".Surface-Segment-" + j.ToString() + "-bottom" + ", Layer-" + (k + 1).ToString() + ".Surface-top");
                                            input.Add("**");
                                        }
                                    }
                                }
                            }
                            else
                            {
                                Rhino.Geometry.Curve baseclone = curves[i - 1].DuplicateCurve();
                                baseclone.Translate(0, 0, -height);
                                baseclone.TryGetPlane(out pointscontactPlane, 0.001);

                                input.Add("*Model Change, add=WITH STRAIN");
                                input.Add("Layer-" + i.ToString() + ".Segment-" + j.ToString());
                                input.Add("**");

                                for (int k = 0; k < i - 1; k++)
                                {
                                    if (curves[k].IsInPlane(pointscontactPlane, 0.001))
                                    {
                                        baseclone.ClosestPoints(curves[k], out pointOnBase, out pointOnCurve);

                                        if (pointOnBase.DistanceTo(pointOnCurve) < width)
                                        {
                                            input.Add("*Model Change, type=CONTACT PAIR, add");
                                            input.Add("Layer-" + i.ToString() + ".Surface-Segment-" + j.ToString() + "-bottom" + ", Layer-" + (k + 1).ToString() + ".Surface-top");
                                            input.Add("**");
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Neither this nor the previous curve is on the bed. On the first
                            // segment of a new curve, the previous layer (i - 1) swaps its
                            // frictional segment pairs with each of its supports for a single
                            // cohesive pair, before the new segment is added with its own
                            // frictional contacts.
                            if (j == 1)
                            {
                                // Dropped copy of the previous curve, used to find the curves that
                                // support it.
                                Rhino.Geometry.Curve baseclone2 = curves[i - 2].DuplicateCurve();
                                baseclone2.Translate(0, 0, -height);
                                baseclone2.TryGetPlane(out pointscontactPlane, 0.001);

                                for (int k = 0; k < i - 2; k++)
                                {
                                    if (curves[k].IsInPlane(pointscontactPlane, 0.001))
                                    {
                                        baseclone2.ClosestPoints(curves[k], out pointOnBase, out pointOnCurve);
                                        if (pointOnBase.DistanceTo(pointOnCurve) < width)
                                        {
                                            // Removes the frictional pairs of every segment of the
                                            // previous layer with this support.
                                            input.Add("*Model Change, type=CONTACT PAIR, remove");
                                            for (int l = 1; l < numberOfSegmentsInParts + 1; l++)
                                            {
                                                input.Add("Layer-" + (i - 1).ToString() + ".Surface-Segment-" + l.ToString() + "-bottom" + ", Layer-" + (k + 1).ToString() + ".Surface-top");
                                            }
                                            input.Add("**");
                                            // Replaces them with the single cohesive pair between
                                            // the two layers.
                                            input.Add("*Model Change, type=CONTACT PAIR, add");
                                            input.Add("Layer-" + (i - 1).ToString() + ".Surface-bottom-coh" + ", Layer-" + (k + 1).ToString() + ".Surface-top-coh");
                                            input.Add("**");
                                        }
                                    }
                                }
                                input.Add("*Model Change, add=WITH STRAIN");
                                input.Add("Layer-" + i.ToString() + ".Segment-" + j.ToString());
                                input.Add("**");
                                Rhino.Geometry.Curve baseclone = curves[i - 1].DuplicateCurve();
                                baseclone.Translate(0, 0, -height);
                                baseclone.TryGetPlane(out pointscontactPlane, 0.001);



                                for (int k = 0; k < i - 1; k++)
                                {
                                    if (curves[k].IsInPlane(pointscontactPlane, 0.001))
                                    {



                                        baseclone.ClosestPoints(curves[k], out pointOnBase, out pointOnCurve);

                                        if (pointOnBase.DistanceTo(pointOnCurve) < width)
                                        {
                                            input.Add("*Model Change, type=CONTACT PAIR, add");
                                            input.Add("Layer-" + i.ToString() + ".Surface-Segment-" + j.ToString() + "-bottom" + ", Layer-" + (k + 1).ToString() + ".Surface-top");
                                            input.Add("**");

                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Later segments of the curve: only the segment and its frictional
                                // contacts to the supports are added.
                                Rhino.Geometry.Curve baseclone = curves[i - 1].DuplicateCurve();

                                baseclone.Translate(0, 0, -height);
                                baseclone.TryGetPlane(out pointscontactPlane, 0.001);

                                input.Add("*Model Change, add=WITH STRAIN");
                                input.Add("Layer-" + i.ToString() + ".Segment-" + j.ToString());
                                input.Add("**");



                                for (int k = 0; k < i - 1; k++)
                                {
                                    if (curves[k].IsInPlane(pointscontactPlane, 0.001))
                                    {
                                        baseclone.ClosestPoints(curves[k], out pointOnBase, out pointOnCurve);

                                        if (pointOnBase.DistanceTo(pointOnCurve) < width)
                                        {
                                            input.Add("*Model Change, type=CONTACT PAIR, add");
                                            input.Add("Layer-" + i.ToString() + ".Surface-Segment-" + j.ToString() + "-bottom" + ", Layer-" + (k + 1).ToString() + ".Surface-top");
                                            input.Add("**");
                                        }
                                    }
                                }
                            }
                        }

                        // The same output requests as in step 1, repeated in every step.
                        input.Add("*Restart, write, frequency=0");
                        input.Add("*Output, field, frequency=30");
                        input.Add("*Node Output");
                        input.Add("U,");
                        input.Add("*Element Output, directions=YES");
                        input.Add("PE, PEEQ, S, TEMP");
                        input.Add("*NODE PRINT, FREQ=0");
                        input.Add("*EL PRINT, FREQ=0");
                        input.Add("*NODE FILE, FREQUENCY=0");
                        input.Add("U");
                        input.Add("*End Step");
                    }
                }
            }


            // Removes the trailing comma from the last amplitude row only, so a final row of 4,
            // 16, becomes 4, 16.
            timeinput[timeinput.Count - 1] = timeinput[timeinput.Count - 1].Substring(0, timeinput[timeinput.Count - 1].Length - 1);

            // write file if true
            if (writeOption)
            {
                // Create the file.

                string file_name = path + modelName + "\\" + modelName + ".inp";
                string file_name_amp = path + modelName + "\\" + fileNameAmp + ".inp";

                // WriteAllLines replaces any existing file of the same name; the *Amplitude lines
                // name the amplitude file without a folder.
                System.IO.File.WriteAllLines(file_name, input);
                System.IO.File.WriteAllLines(file_name_amp, timeinput);
            }

        }

        /// <summary>
        /// Builds the material block: two table rows per property, evaluated at t = 0 and at t =
        /// total print time, with t × 60 as the last column. totalTime sums each curve's length
        /// over printSpeed and divides by 60, so the expressions see that sum divided by 60 while
        /// the written column restores the plain sum. The string arguments are expressions in t
        /// parsed by MathEvaluator.
        /// </summary>
        public List<string> WriteMaterial(string name, List<Rhino.Geometry.Curve> curves, int ncurves, double printSpeed, string density, string poissonRatio, string elasticity, string cohesion, string frictionAngle, string dilationAngle)
        {
            List<string> material = new List<string> { };

            double t = 0;
            string format = "0.########";
            MathEvaluator evaluator = new MathEvaluator();
            evaluator.Variables.Add("t", t);

            // Sum of length / printSpeed per curve, divided by 60, over the first ncurves curves.
            double totalTime = 0;
            for (int i = 0; i < ncurves; i++)
            {
                totalTime = totalTime + (curves[i].GetLength() / printSpeed) / 60;
            }

            //print speed  = 80 mm/s = 80/1000 mm/ms -> RK meters consistent = 80/1000/1000 m/ms = 80/1000/1000 10³ kg/ms = ...

            RewriteExpression(density);
            RewriteExpression(elasticity);
            RewriteExpression(poissonRatio);
            RewriteExpression(cohesion);
            RewriteExpression(frictionAngle);
            RewriteExpression(dilationAngle);

            material.Add("*Material, name=" + name);

            material.Add("*Density");
            t = 0;
            // t is passed by value into Variables, so after t changes the entry is cleared and
            // added again before each evaluation.
            evaluator.Variables.Clear();
            evaluator.Variables.Add("t", t);
            // Density is divided by 1000 and E-09 is appended as text, so an expression giving
            // 1880 is written as 1.88E-09.
            material.Add((evaluator.Evaluate(density) / 1000).ToString(format) + "E-09" + ", " + (t * 60).ToString(format));                  //Density for printed concrete:1.88 ton/m3 = 1.88E3 kg / 1E9 mm3, but now in Kg /m3
            t = totalTime;
            evaluator.Variables.Clear();
            evaluator.Variables.Add("t", t);
            material.Add((evaluator.Evaluate(density) / 1000).ToString(format) + "E-09" + ", " + (t * 60).ToString(format));


            material.Add("*Elastic");           //EMOD=15660 MPa=15660 E6 N/m2, PR = poisson ratio = 0.3                    
            t = 0;
            evaluator.Variables.Clear();
            evaluator.Variables.Add("t", t);
            // Each elastic row holds the modulus, the Poisson ratio and the time column.
            material.Add(evaluator.Evaluate(elasticity).ToString(format) + ", " + evaluator.Evaluate(poissonRatio).ToString(format) + ", " + (t * 60).ToString(format));           //bijvoorbeeld;MODULUS_ELASTICITY_10 + MODULUS_ELASTICITY_INCREMENT*(t - PRINT_TIME_10)/(PRINT_TIME_30 - PRINT_TIME_10)
            t = totalTime;
            evaluator.Variables.Clear();
            evaluator.Variables.Add("t", t);
            material.Add(evaluator.Evaluate(elasticity).ToString(format) + ", " + evaluator.Evaluate(poissonRatio).ToString(format) + ", " + (t * 60).ToString(format));

            material.Add("*Mohr Coulomb");
            t = 0;
            evaluator.Variables.Clear();
            evaluator.Variables.Add("t", t);
            // Each row holds the friction angle, the dilation angle and the time column.
            material.Add(evaluator.Evaluate(frictionAngle).ToString(format) + ", " + evaluator.Evaluate(dilationAngle).ToString(format) + ", " + (t * 60).ToString(format));
            t = totalTime;
            evaluator.Variables.Clear();
            evaluator.Variables.Add("t", t);
            material.Add(evaluator.Evaluate(frictionAngle).ToString(format) + ", " + evaluator.Evaluate(dilationAngle).ToString(format) + ", " + (t * 60).ToString(format));

            material.Add("*Mohr Coulomb Hardening");
            t = 0;
            evaluator.Variables.Clear();
            evaluator.Variables.Add("t", t);
            // Cohesion yield stress at plastic strain 0, then the time column.
            material.Add(evaluator.Evaluate(cohesion).ToString(format) + ",  0., " + (t * 60).ToString(format));
            t = totalTime;
            evaluator.Variables.Clear();
            evaluator.Variables.Add("t", t);
            material.Add(evaluator.Evaluate(cohesion).ToString(format) + ",  0., " + (t * 60).ToString(format));

            return material;
        }

        /// <summary>
        /// Builds a copy of the expression in which each binary operator closes the bracket before
        /// it and opens one after it, inside an outer pair of brackets. Example: 2*t+1 becomes
        /// (2)*(t)+(1). The copy is assigned to the parameter x.
        /// </summary>
        public void RewriteExpression(string x)
        {

            StringBuilder st = new StringBuilder();

            // The leading bracket also ensures x[i - 1] exists when a minus is met, since position
            // 0 is always '('.
            x = x.Insert(0, "(");
            x = x.Insert(x.Length, ")");

            for (int i = 0; i < x.Length; i++)
            {

                if (x[i] == '+')
                {
                    st.Append(")+(");
                }
                else if (x[i] == '-')
                {

                    // A minus after +, -, *, /, % or ^ is a sign rather than a subtraction, so it
                    // is kept without splitting; 2*-t becomes (2)*(-t).
                    if ( (x[i - 1] == '+') || (x[i - 1] == '-') || (x[i - 1] == '*') || (x[i - 1] == '/') || (x[i - 1] == '%') || (x[i - 1] == '^'))
                    {
                        st.Append("-");
                    }
                    else
                    {
                        st.Append(")-(");
                    }
                }
                else if (x[i] == '*')
                {
                    st.Append(")*(");
                }
                else if (x[i] == '/')
                {
                    st.Append(")/(");
                }
                else if (x[i] == '%')
                {
                    st.Append(")%(");
                }
                else if (x[i] == '(')
                {
                    st.Append("(");
                }
                else if (x[i] == ')')
                {
                    st.Append(")");
                }

                else
                {
                    st.Append(x[i].ToString());
                }

            }
            x = st.ToString();
        }


        /// <summary>
        /// Profile factor for node row k of nz rows: 1 - (|k - c|^p / c^p) with c = (nz - 1) / 2.
        /// This is 1 at the centre and 0 at the top and bottom rows. Example: nz 3, p 2 gives 0, 1,
        /// 0.
        /// </summary>
        public double EdgeCoefficient(int k, int nz, double edgePower, double factor, double beadWidth)
        {
            // (nz - 1) / 2.0 uses floating division, so with an even row count the centre falls
            // between two rows. nz must be at least 2 here, or the denominator is 0.
            double edgeCoefficient = 1 - System.Math.Pow(Math.Abs(k - (nz - 1) / 2.0), edgePower) / System.Math.Pow((nz - 1) / 2.0, edgePower);

            // With an even count no row sits at the centre, so the two middle rows are set to 1
            // and the profile gets a flat top two rows high. Example: nz 4 and p 2 give 0, 1, 1, 0
            // instead of 0, 0.89, 0.89, 0.
            if ((nz) % 2 == 0)
            {
                if (k == (nz / 2 - 1) | k == nz / 2)
                {
                    edgeCoefficient = 1;
                }
            }

            // correction to get more realistic widths
            edgeCoefficient = edgeCoefficient * factor * beadWidth * 0.5;                     // center values to prevent overlap of numbered elements and surfaces


            // Scaled to a length: with factor 1 and bead width 40, a coefficient of 1 becomes 20,
            // which SolveInstance adds to the base half-width of 20.
            return edgeCoefficient;
        }

        /// <summary>
        /// Trapezoid sum over elz bands of height layerHeight / elz, each band's width being the
        /// mean of its two edge values minus t; edges must hold at least elz + 1 values. Because
        /// every band loses t, the result falls by exactly layerHeight × t, which keeps the
        /// bisection in SolveInstance monotone.
        /// </summary>
        public double ComputeRoundedArea(List<double> edges, double layerHeight, int elz, double t)
        {
            double output = 0;

            for (int i = 0; i < elz; i++)
            {
                output = output + layerHeight / elz * (edges[i] + edges[i + 1] - 2 * t) / 2;
            }

            return output;
        }

        /// <summary>
        /// primary places the component in the first group of its subcategory on the Grasshopper
        /// toolbar.
        /// </summary>
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.primary; }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                // The icon is read from the assembly resources and converted to a bitmap for
                // Grasshopper.
                return Properties.Resources.cobracore.ToBitmap();
            }
        }

        /// <summary>
        /// Grasshopper identifies this component type by this GUID in saved definitions, so it must
        /// stay fixed.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("3b78dbcf-4fa1-4dbf-b504-1baae58e391f"); }
        }
    }
}
