// Stand-in for RhinoCommon's curves (Rhino, a CAD system, is not served here): every curve is a
// polyline, open or closed (a closed one repeats its first point at the end). The parameter of a
// point on the curve is the index of its segment plus the fraction of that segment.
using System;
using System.Collections.Generic;
using Rhino.Geometry.Intersect;

namespace Rhino.Geometry
{
    public class Curve
    {
        readonly List<Point3d> points;

        protected Curve(IEnumerable<Point3d> points) { this.points = new List<Point3d>(points); }

        int SegmentCount { get { return points.Count - 1; } }

        Line Segment(int index) { return new Line(points[index], points[index + 1]); }

        public bool IsClosed { get { return points.Count > 3 && points[0].SameAs(points[points.Count - 1]); } }

        public double GetLength()
        {
            double length = 0;
            for (int i = 0; i < SegmentCount; i++) { length += Segment(i).Direction.Length; }
            return length;
        }

        // The segment that a parameter falls in; the end parameter falls in the last segment.
        int SegmentAt(double t) { return Math.Max(0, Math.Min((int)Math.Floor(t), SegmentCount - 1)); }

        Point3d PointAt(double t)
        {
            int i = SegmentAt(t);
            return Segment(i).PointAt(t - i);
        }

        double ParameterAtLength(double length)
        {
            for (int i = 0; i < SegmentCount; i++)
            {
                double segmentLength = Segment(i).Direction.Length;
                if (length <= segmentLength && segmentLength > 0) { return i + Math.Max(0, length) / segmentLength; }
                length -= segmentLength;
            }
            return SegmentCount;
        }

        public Point3d PointAtNormalizedLength(double length) { return PointAt(ParameterAtLength(length * GetLength())); }

        /// <summary>Points at equal arc lengths; a closed curve does not repeat its start point.</summary>
        public double[] DivideByCount(int segmentCount, bool includeEnds, out Point3d[] points)
        {
            double length = GetLength();
            int last = includeEnds && !IsClosed ? segmentCount : segmentCount - 1;
            var parameters = new List<double>();
            for (int i = includeEnds ? 0 : 1; i <= last; i++) { parameters.Add(ParameterAtLength(length * i / segmentCount)); }
            points = parameters.ConvertAll(PointAt).ToArray();
            return parameters.ToArray();
        }

        public bool ClosestPoint(Point3d testPoint, out double t)
        {
            t = 0;
            double nearest = double.MaxValue;
            for (int i = 0; i < SegmentCount; i++)
            {
                Line segment = Segment(i);
                double squared = segment.Direction * segment.Direction;
                double u = squared > 0 ? Math.Max(0, Math.Min(1, (testPoint - segment.From) * segment.Direction / squared)) : 0;
                double distance = segment.PointAt(u).DistanceTo(testPoint);
                if (distance < nearest) { nearest = distance; t = i + u; }
            }
            return SegmentCount > 0;
        }

        /// <summary>The unit direction of the segment that the parameter falls in.</summary>
        public Vector3d TangentAt(double t)
        {
            Vector3d tangent = Segment(SegmentAt(t)).Direction;
            tangent.Unitize();
            return tangent;
        }

        public bool Reverse()
        {
            points.Reverse();
            return true;
        }

        public bool Translate(double x, double y, double z)
        {
            for (int i = 0; i < points.Count; i++) { points[i] += new Vector3d(x, y, z); }
            return true;
        }

        public Curve DuplicateCurve() { return new PolylineCurve(points); }

        /// <summary>The box of the points in the plane's own coordinates.</summary>
        public BoundingBox GetBoundingBox(Plane plane)
        {
            BoundingBox box = BoundingBox.Empty;
            foreach (Point3d point in points)
            {
                plane.RemapToPlaneSpace(point, out Point3d local);
                box.Union(new BoundingBox(local, local));
            }
            return box;
        }

        /// <summary>
        /// Finds the plane of a planar curve. A straight curve lies in the plane through it that
        /// holds a horizontal line across it, so a horizontal line lies in the horizontal plane.
        /// </summary>
        public bool TryGetPlane(out Plane plane, double tolerance)
        {
            Point3d origin = points[0];
            Vector3d xDirection = new Vector3d(), normal = new Vector3d();
            foreach (Point3d point in points)
            {
                if ((point - origin).Length > xDirection.Length) { xDirection = point - origin; }
            }
            foreach (Point3d point in points)
            {
                Vector3d cross = Vector3d.CrossProduct(xDirection, point - origin);
                if (cross.Length > normal.Length) { normal = cross; }
            }
            Vector3d yDirection = Vector3d.CrossProduct(normal, xDirection);
            if (normal.Length <= 1e-12 * (xDirection * xDirection))
            {
                yDirection = Vector3d.CrossProduct(new Vector3d(0, 0, 1), xDirection);
                if (yDirection.Length == 0) { yDirection = Vector3d.XAxis; }
            }
            plane = new Plane(origin, xDirection, yDirection);
            if (IsInPlane(plane, tolerance)) { return true; }
            plane = new Plane();
            return false;
        }

        public bool IsInPlane(Plane testPlane, double tolerance)
        {
            Vector3d normal = testPlane.ZAxis;
            if (!normal.Unitize()) { return false; }
            return points.TrueForAll(p => Math.Abs((p - testPlane.Origin) * normal) <= tolerance);
        }

        /// <summary>The pair of points, one on each curve, that lie nearest to each other.</summary>
        public bool ClosestPoints(Curve otherCurve, out Point3d pointOnThisCurve, out Point3d pointOnOtherCurve)
        {
            pointOnThisCurve = pointOnOtherCurve = points[0];
            double nearest = double.MaxValue;
            for (int i = 0; i < SegmentCount; i++)
            {
                for (int j = 0; j < otherCurve.SegmentCount; j++)
                {
                    Line a = Segment(i), b = otherCurve.Segment(j);
                    Intersection.ClosestParameters(a, b, true, out double s, out double t);
                    double distance = a.PointAt(s).DistanceTo(b.PointAt(t));
                    if (distance < nearest)
                    {
                        nearest = distance;
                        pointOnThisCurve = a.PointAt(s);
                        pointOnOtherCurve = b.PointAt(t);
                    }
                }
            }
            return true;
        }
    }

    public class PolylineCurve : Curve
    {
        public PolylineCurve(IEnumerable<Point3d> points) : base(points) { }
    }
}
