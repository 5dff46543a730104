// Stand-in for RhinoCommon's Rhino.Geometry.Intersect (Rhino, a CAD system, is not served here):
// the line-line intersection that CobraPreview calls.
using System;

namespace Rhino.Geometry.Intersect
{
    public static class Intersection
    {
        /// <summary>
        /// True when the nearest points of the two lines lie within the tolerance; a and b are their
        /// parameters (0 at From, 1 at To). Parallel lines give false. Two lines that share an end
        /// point, and so meet only there, give that end's parameters exactly.
        /// </summary>
        public static bool LineLine(Line lineA, Line lineB, out double a, out double b, double tolerance, bool finiteSegments)
        {
            a = b = 0;
            Vector3d dA = lineA.Direction, dB = lineB.Direction;
            if (Vector3d.CrossProduct(dA, dB).Length <= 1e-12 * dA.Length * dB.Length) { return false; }
            Point3d[] endsA = { lineA.From, lineA.To }, endsB = { lineB.From, lineB.To };
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    if (endsA[i].SameAs(endsB[j])) { a = i; b = j; return true; }
                }
            }
            ClosestParameters(lineA, lineB, finiteSegments, out a, out b);
            return lineA.PointAt(a).DistanceTo(lineB.PointAt(b)) <= tolerance;
        }

        /// <summary>Parameters of the nearest points of two lines, kept within 0 to 1 for finite segments.</summary>
        internal static void ClosestParameters(Line lineA, Line lineB, bool finiteSegments, out double s, out double t)
        {
            Vector3d d1 = lineA.Direction, d2 = lineB.Direction, r = lineA.From - lineB.From;
            double a = d1 * d1, e = d2 * d2, f = d2 * r, c = d1 * r, b = d1 * d2, denominator = a * e - b * b;
            Func<double, double> clamp = x => finiteSegments ? Math.Max(0, Math.Min(1, x)) : x;
            if (a == 0 || e == 0)
            {
                s = a == 0 ? 0 : clamp(-c / a);
                t = e == 0 ? 0 : clamp(f / e);
                return;
            }
            s = denominator > 0 ? clamp((b * f - c * e) / denominator) : 0;
            t = (b * s + f) / e;
            if (finiteSegments && t < 0) { t = 0; s = clamp(-c / a); }
            else if (finiteSegments && t > 1) { t = 1; s = clamp((b - c) / a); }
        }
    }
}
