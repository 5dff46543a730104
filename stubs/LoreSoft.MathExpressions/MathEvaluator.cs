// Stand-in for LoreSoft.MathExpressions (not served here): MathEvaluator hands each expression on
// to NCalc, from the NCalcSync package, with its variables as parameters.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace LoreSoft.MathExpressions
{
    public class MathEvaluator
    {
        readonly Dictionary<string, double> variables = new Dictionary<string, double>();

        public Dictionary<string, double> Variables { get { return variables; } }

        /// <summary>^ is a power here; NCalc reads ^ as xor and ** as a power, so ^ goes on as **.</summary>
        public double Evaluate(string expression)
        {
            var ncalc = new NCalc.Expression(expression.Replace("^", "**"));
            foreach (KeyValuePair<string, double> variable in variables) { ncalc.Parameters[variable.Key] = variable.Value; }
            return Convert.ToDouble(ncalc.Evaluate(), CultureInfo.InvariantCulture);
        }
    }
}
