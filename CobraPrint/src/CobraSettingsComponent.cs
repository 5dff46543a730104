/*
 * Collects the print path curves, mesh and run settings, material expressions and print speed, and
 * packs them into one CobraSettingsAll object on the single output. SolveInstance reads the inputs
 * by position, in the order RegisterInputParams adds them. It then builds the three BrivaTix parts
 * and fills in the values their constructors do not take, using the curves and the two string
 * tables. Last, it works out the print time, volume and mass. If any input yields no data, the
 * method returns before setting the output, so nothing reaches the downstream components.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using BrivaTix;
using LoreSoft.MathExpressions;

namespace CobraPrint
{
    /// <summary>
    /// Makes the settings object that CobraCore and CobraPreview read, and fills in what the
    /// BrivaTix constructors leave unset: the curve count and path length, the type strings and
    /// the print statistics.
    /// </summary>
    public class CobraSettingsComponent : GH_Component
    {
        // Display strings of the type codes, indexed by code. CobraCore writes 8 nodes per element.
        static readonly string[] ElementTypes = { "C3D8R", "C3D8" };
        static readonly string[] InteractionTypes = { "Surface-to-surface contact, finite sliding", "Surface-to-surface contact, small sliding" };

        /// <summary>
        /// The last two base arguments are the category and subcategory, which place the component
        /// under the BrivaTix tab in the CobraPrint group.
        /// </summary>
        public CobraSettingsComponent()
          : base("CobraSettings", "CobraSettings", "Settings, material and print speed for CobraPrint and CobraPreview", "BrivaTix", "CobraPrint")
        { }

        /// <summary>
        /// The order of these calls fixes the indices 0 to 20 that SolveInstance passes to GetData,
        /// so inserting or moving an input means renumbering every later read there.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // With list access the whole list arrives at once, and its order is the print order;
            // this component uses only the list's count and the sum of its lengths.
            pManager.AddCurveParameter("Curves", "Crvs", "Sorted list of curves that represents the printing path", GH_ParamAccess.list);
            pManager.AddNumberParameter("Layer height", "LH", "Layer height in mm", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bead width", "BW", "Bead width in mm", GH_ParamAccess.item);
            pManager.AddNumberParameter("Element length", "EL", "Element length along the path in mm", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Elements in width", "EW", "Number of elements across the bead", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Elements in height", "EH", "Number of elements over the layer height", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Number of segments", "NS", "Number of segments, and so of steps, per curve", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Reverse print path", "Rev", "If true, every second open curve is reversed", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bead width factor", "BWF", "Share of the half bead width added to the middle of the rounded section", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Roundness", "R", "Power of the rounded section profile", GH_ParamAccess.item);
            // The description is built from the same arrays that SolveInstance indexes, so the
            // codes listed to the user always match the strings stored for them.
            pManager.AddIntegerParameter("InteractionType", "IT", "0: " + InteractionTypes[0] + "\n1: " + InteractionTypes[1], GH_ParamAccess.item);
            pManager.AddIntegerParameter("ElementType", "ET", "0: " + ElementTypes[0] + "\n1: " + ElementTypes[1], GH_ParamAccess.item);
            pManager.AddIntegerParameter("Processors", "P", "Number of processors", GH_ParamAccess.item);
            pManager.AddTextParameter("Name", "Mat", "Material name", GH_ParamAccess.item);
            // The material inputs are text rather than numbers so that each can be an expression
            // in t; they go into CobraMaterial as text, and only the density is evaluated here.
            pManager.AddTextParameter("Density", "Rho", "Density in kg/m³, an expression in the time t in minutes", GH_ParamAccess.item);
            pManager.AddTextParameter("Young's Modulus", "E", "Young's modulus in N/mm², an expression in t", GH_ParamAccess.item);
            pManager.AddTextParameter("Poisson's ratio", "Nu", "Poisson's ratio, an expression in t", GH_ParamAccess.item);
            pManager.AddTextParameter("Cohesion", "C", "Cohesion in N/mm², an expression in t", GH_ParamAccess.item);
            pManager.AddTextParameter("Friction angle", "Phi", "Friction angle in degrees, an expression in t", GH_ParamAccess.item);
            pManager.AddTextParameter("Dilation angle", "Psi", "Dilation angle in degrees, an expression in t", GH_ParamAccess.item);
            pManager.AddNumberParameter("Print speed", "V", "Print speed in mm/s", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Settings", "S", "Settings for the CobraPrint and CobraPreview components", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Curve> curves = new List<Curve>();
            double layerHeight = 0, beadWidth = 0, elementLength = 0, beadWidthFactor = 0, printSpeed = 0;
            int elementsInWidth = 0, elementsInHeight = 0, numberOfSegments = 0, roundness = 0, interactionType = 0, elementType = 0, processors = 0;
            bool reverseDirection = false;
            string name = "", density = "", elasticity = "", poissonRatio = "", cohesion = "", frictionAngle = "", dilationAngle = "";

            if (!DA.GetDataList(0, curves)) { return; }
            if (!DA.GetData(1, ref layerHeight)) { return; }
            if (!DA.GetData(2, ref beadWidth)) { return; }
            if (!DA.GetData(3, ref elementLength)) { return; }
            if (!DA.GetData(4, ref elementsInWidth)) { return; }
            if (!DA.GetData(5, ref elementsInHeight)) { return; }
            if (!DA.GetData(6, ref numberOfSegments)) { return; }
            if (!DA.GetData(7, ref reverseDirection)) { return; }
            if (!DA.GetData(8, ref beadWidthFactor)) { return; }
            if (!DA.GetData(9, ref roundness)) { return; }
            if (!DA.GetData(10, ref interactionType)) { return; }
            if (!DA.GetData(11, ref elementType)) { return; }
            if (!DA.GetData(12, ref processors)) { return; }
            if (!DA.GetData(13, ref name)) { return; }
            if (!DA.GetData(14, ref density)) { return; }
            if (!DA.GetData(15, ref elasticity)) { return; }
            if (!DA.GetData(16, ref poissonRatio)) { return; }
            if (!DA.GetData(17, ref cohesion)) { return; }
            if (!DA.GetData(18, ref frictionAngle)) { return; }
            if (!DA.GetData(19, ref dilationAngle)) { return; }
            if (!DA.GetData(20, ref printSpeed)) { return; }

            CobraSettings settings = new CobraSettings(layerHeight, beadWidth, elementLength, elementsInWidth, elementsInHeight, numberOfSegments);
            settings.NumberOfCurves = curves.Count;
            // The summed arc length drives the print time, volume and mass below.
            foreach (Curve curve in curves) { settings.TotalLength += curve.GetLength(); }

            CobraSettingsExt settingsExt = new CobraSettingsExt(reverseDirection, beadWidthFactor, roundness, interactionType, elementType, processors);
            // An InteractionType or ElementType outside 0 to 1 makes these lookups throw
            // IndexOutOfRangeException, after the settings objects are built but before the output
            // is set.
            settingsExt.InteractionTypeString = InteractionTypes[interactionType];
            settingsExt.ElementTypeString = ElementTypes[elementType];

            CobraMaterial material = new CobraMaterial(name, density, elasticity, poissonRatio, cohesion, frictionAngle, dilationAngle);

            // Print time in s; volume from mm³ to m³ and to litres; mass from the density in kg/m³
            // at t = 0, evaluated as CobraCore.WriteMaterial evaluates it.
            CobraSettingsAll allSettings = new CobraSettingsAll(settings, settingsExt, material, printSpeed);
            // Worked example: 1000 mm of path at 50 mm/s gives 20 s. A print speed of 0 gives
            // infinity, or NaN when the length is also 0, because this is floating-point division.
            allSettings.PrintTime = settings.TotalLength / printSpeed;
            // With 1000 mm of path, a 10 mm bead and a 5 mm layer: 50,000 mm³ divided by 1e9 is
            // 5e-5 m³, which the next line turns into 0.05 litres.
            allSettings.PrintVolumeM = settings.TotalLength * beadWidth * layerHeight / 1e9;
            allSettings.PrintVolumeL = allSettings.PrintVolumeM * 1000;
            MathEvaluator evaluator = new MathEvaluator();
            // With t set to 0, a density of "2000" times the 5e-5 m³ above gives a mass of 0.1 kg.
            evaluator.Variables.Add("t", 0);
            allSettings.PrintMass = allSettings.PrintVolumeM * evaluator.Evaluate(density);

            // The single generic output carries the whole CobraSettingsAll object, which CobraCore
            // and CobraPreview read from their Settings input.
            DA.SetData(0, allSettings);
        }

        /// <summary>
        /// Grasshopper identifies the component by this GUID in saved definitions, so it must stay
        /// the same for existing files to keep loading it.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("5ce87359-7d47-4100-af8d-ea9999176e8d"); }
        }
    }
}
