/*
 * Holds a material's name and six mechanical properties and renders them as labelled lines with
 * units in three layouts: plain, space-indented, and indented with a leading "** ". Every property
 * is kept as a string, so values are printed exactly as supplied, with no numeric parsing,
 * rounding or culture formatting.
 */
namespace BrivaTix
{
    public class CobraMaterial
    {
        /// <summary>
        /// All seven fields are strings, and a null field is printed as an empty value by the
        /// concatenations below.
        /// </summary>
        public string Name;
        public string Density;
        public string Elasticity;
        public string PoissonRatio;
        public string Cohesion;
        public string FrictionAngle;
        public string DilationAngle;

        #region constructors
        public CobraMaterial()
        {
        }

        public CobraMaterial(string name, string density, string elasticity, string poissonRatio, string cohesion, string frictionAngle, string dilationAngle)
        {
            Name = name;
            Density = density;
            Elasticity = elasticity;
            PoissonRatio = poissonRatio;
            Cohesion = cohesion;
            FrictionAngle = frictionAngle;
            DilationAngle = dilationAngle;
        }
        #endregion

        #region methods
        public override string ToString()
        {
            // Units are fixed labels: density in kg/m³, Young's modulus and cohesion in N/mm², and
            // both angles in degrees. Unlike CobraInteractions, the last line has no trailing
            // newline, so a caller such as CobraSettingsAll adds its own line breaks after it.
            string text = "Name: " + Name + "\nDensity: " + Density + " kg/m³ " + "\nYoung's Modulus: " + Elasticity + " N/mm² " +
                "\nPoisson's ratio: " + PoissonRatio + " " + "\nCohesion: " + Cohesion + " N/mm² " + "\nFriction angle: " + FrictionAngle + "° " + "\nDilation angle: " + DilationAngle + "°";

            return text;
        }

        public string ToStringWithIndent(int count)
        {
            string text = Indent(count) + "Name: " + Name + "\n" + Indent(count) + "Density: " + Density + " kg/m³ " + "\n" + Indent(count) + "Young's Modulus: " + Elasticity + " N/mm² " +
                "\n" + Indent(count) + "Poisson's ratio: " + PoissonRatio + " " + "\n" + Indent(count) + "Cohesion: " + Cohesion + " N/mm² " + "\n" + Indent(count) + "Friction angle: " + FrictionAngle +
                "° " + "\n" + Indent(count) + "Dilation angle: " + DilationAngle + "°";

            return text;
        }

        public string ToStringForInput(int count)
        {
            // Each line starts with "** " before the indent, and here too the final dilation-angle
            // line ends without a newline.
            string text = "** " + Indent(count) + "Name: " + Name + "\n** " + Indent(count) + "Density: " + Density + " kg/m³ " + "\n** " + Indent(count) + "Young's Modulus: " + Elasticity + " N/mm² " +
                "\n** " + Indent(count) + "Poisson's ratio: " + PoissonRatio + " " + "\n** " + Indent(count) + "Cohesion: " + Cohesion + " N/mm² " + "\n** " + Indent(count) + "Friction angle: " + FrictionAngle +
                "° " + "\n** " + Indent(count) + "Dilation angle: " + DilationAngle + "°";

            return text;
        }

        public string Indent(int count)
        {
            // Returns count spaces; a negative count makes PadLeft throw.
            return "".PadLeft(count);
        }
        #endregion
    }
}
