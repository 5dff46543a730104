/*
 * Holds contact-interaction parameters, two numeric and two textual, and renders them as labelled
 * text in three layouts: plain lines, lines indented by a given number of spaces, and indented
 * lines each preceded by "** ". The fields are public and can be set through the four-argument
 * constructor or directly after the empty one.
 */
namespace BrivaTix
{
    public class CobraInteractions
    {
        public double FrictionCoefficient;
        public double ElasticSlip;
        public string SurfaceBehavior;
        public string CohesiveBehavior;

        #region constructors
        public CobraInteractions()
        {
        }

        public CobraInteractions(double frictionCoefficient, double elasticSlip, string surfaceBehavior, string cohesiveBehavior)
        {
            FrictionCoefficient = frictionCoefficient;
            ElasticSlip = elasticSlip;
            SurfaceBehavior = surfaceBehavior;
            CohesiveBehavior = cohesiveBehavior;
        }
        #endregion

        #region methods
        public override string ToString()
        {
            // Numbers are concatenated using the current culture's formatting, so the decimal
            // separator can vary, and a null string field prints as empty. Every line, including
            // the last, ends with a newline.
            string text = "Friction coefficient: " + FrictionCoefficient + "\nElastic slip: " + ElasticSlip + " mm " +
                 "\nSurface behavior: " + SurfaceBehavior + "\nCohesive behavior: " + CohesiveBehavior + "\n";

            return text;
        }

        public string ToStringWithIndent(int count)
        {
            string text = Indent(count) + "Friction coefficient: " + FrictionCoefficient + "\n" + Indent(count) + "Elastic slip: " + ElasticSlip + " mm " +
                 "\n" + Indent(count) + "Surface behavior: " + SurfaceBehavior + "\n" + Indent(count) + "Cohesive behavior: " + CohesiveBehavior + "\n";

            return text;
        }

        public string ToStringForInput(int count)
        {
            // The "** " prefix comes before the indent, so it stays at the start of each line.
            string text = "** " + Indent(count) + "Friction coefficient: " + FrictionCoefficient + "\n** " + Indent(count) + "Elastic slip: " + ElasticSlip + " mm " +
                 "\n** " + Indent(count) + "Surface behavior: " + SurfaceBehavior + "\n** " + Indent(count) + "Cohesive behavior: " + CohesiveBehavior + "\n";


            return text;
        }

        public string Indent(int count)
        {
            // Returns count spaces; 0 gives an empty string, and a negative count makes PadLeft
            // throw ArgumentOutOfRangeException.
            return "".PadLeft(count);
        }
        #endregion

    }
}
