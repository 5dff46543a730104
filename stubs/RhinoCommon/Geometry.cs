// Stand-in for RhinoCommon's Rhino.Geometry value types (Rhino, a CAD system, is not served here):
// only the members that CobraPrint and its host call, computing real geometry.
using System;
using System.Collections.Generic;

namespace Rhino.Geometry
{
    public struct Point3d
    {
        public double X, Y, Z;

        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double DistanceTo(Point3d other) { return (this - other).Length; }

        public static Point3d operator +(Point3d point, Vector3d vector)
        {
            return new Point3d(point.X + vector.X, point.Y + vector.Y, point.Z + vector.Z);
        }

        public static Vector3d operator -(Point3d a, Point3d b) { return new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }

        /// <summary>Keeps each point that lies farther than the tolerance from every point kept before it.</summary>
        public static Point3d[] CullDuplicates(IEnumerable<Point3d> points, double tolerance)
        {
            var kept = new List<Point3d>();
            foreach (Point3d point in points)
            {
                if (!kept.Exists(k => k.DistanceTo(point) <= tolerance)) { kept.Add(point); }
            }
            return kept.ToArray();
        }

        internal bool SameAs(Point3d other) { return X == other.X && Y == other.Y && Z == other.Z; }
    }

    public struct Vector3d
    {
        public double X, Y, Z;

        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }

        public static Vector3d XAxis { get { return new Vector3d(1, 0, 0); } }

        public double Length { get { return Math.Sqrt(X * X + Y * Y + Z * Z); } }

        public bool Unitize()
        {
            double length = Length;
            if (length == 0) { return false; }
            X /= length; Y /= length; Z /= length;
            return true;
        }

        /// <summary>Turns the vector about the axis by the right-hand rule (Rodrigues' formula).</summary>
        public bool Rotate(double angleRadians, Vector3d rotationAxis)
        {
            if (!rotationAxis.Unitize()) { return false; }
            double cos = Math.Cos(angleRadians), sin = Math.Sin(angleRadians);
            this = this * cos + CrossProduct(rotationAxis, this) * sin + rotationAxis * (rotationAxis * this) * (1 - cos);
            return true;
        }

        public static Vector3d CrossProduct(Vector3d a, Vector3d b)
        {
            return new Vector3d(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        public static Vector3d operator +(Vector3d a, Vector3d b) { return new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vector3d operator *(Vector3d v, double f) { return new Vector3d(v.X * f, v.Y * f, v.Z * f); }
        public static Vector3d operator *(double f, Vector3d v) { return v * f; }
        public static Vector3d operator /(Vector3d v, double f) { return new Vector3d(v.X / f, v.Y / f, v.Z / f); }
        /// <summary>Dot product.</summary>
        public static double operator *(Vector3d a, Vector3d b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }
    }

    /// <summary>An orthonormal frame: X along xDirection, Z normal to both directions, Y = Z x X.</summary>
    public struct Plane
    {
        public Point3d Origin;
        public Vector3d XAxis, YAxis, ZAxis;

        public Plane(Point3d origin, Vector3d xDirection, Vector3d yDirection)
        {
            Origin = origin;
            XAxis = xDirection;
            XAxis.Unitize();
            ZAxis = Vector3d.CrossProduct(xDirection, yDirection);
            ZAxis.Unitize();
            YAxis = Vector3d.CrossProduct(ZAxis, XAxis);
        }

        public static Plane WorldXY { get { return new Plane(new Point3d(0, 0, 0), new Vector3d(1, 0, 0), new Vector3d(0, 1, 0)); } }

        /// <summary>Gives the point's coordinates along the plane's X, Y and Z axes from its origin.</summary>
        public bool RemapToPlaneSpace(Point3d ptSample, out Point3d ptPlane)
        {
            Vector3d v = ptSample - Origin;
            ptPlane = new Point3d(v * XAxis, v * YAxis, v * ZAxis);
            return true;
        }

        internal Point3d PointAt(double u, double v) { return Origin + XAxis * u + YAxis * v; }
    }

    public struct BoundingBox
    {
        public Point3d Min, Max;

        public BoundingBox(Point3d min, Point3d max) { Min = min; Max = max; }

        /// <summary>An invalid box (Min above Max), which a union replaces with the other box.</summary>
        public static BoundingBox Empty { get { return new BoundingBox(new Point3d(1, 0, 0), new Point3d(-1, 0, 0)); } }

        bool IsValid { get { return Min.X <= Max.X && Min.Y <= Max.Y && Min.Z <= Max.Z; } }

        public void Union(BoundingBox other)
        {
            if (!other.IsValid) { return; }
            if (!IsValid) { this = other; return; }
            Min = new Point3d(Math.Min(Min.X, other.Min.X), Math.Min(Min.Y, other.Min.Y), Math.Min(Min.Z, other.Min.Z));
            Max = new Point3d(Math.Max(Max.X, other.Max.X), Math.Max(Max.Y, other.Max.Y), Math.Max(Max.Z, other.Max.Z));
        }

        /// <summary>The bottom corners counter-clockwise from Min, then the top corners in the same order.</summary>
        public Point3d[] GetCorners()
        {
            return new[]
            {
                new Point3d(Min.X, Min.Y, Min.Z), new Point3d(Max.X, Min.Y, Min.Z), new Point3d(Max.X, Max.Y, Min.Z), new Point3d(Min.X, Max.Y, Min.Z),
                new Point3d(Min.X, Min.Y, Max.Z), new Point3d(Max.X, Min.Y, Max.Z), new Point3d(Max.X, Max.Y, Max.Z), new Point3d(Min.X, Max.Y, Max.Z),
            };
        }
    }

    public struct Interval
    {
        public double T0, T1;

        public Interval(double t0, double t1) { T0 = t0; T1 = t1; }
    }

    public struct Line
    {
        public Point3d From, To;

        public Line(Point3d from, Point3d to) { From = from; To = to; }

        internal Vector3d Direction { get { return To - From; } }

        internal Point3d PointAt(double t) { return From + Direction * t; }
    }

    public struct Rectangle3d
    {
        Plane plane;
        Interval x, y;

        public Rectangle3d(Plane plane, Interval xSize, Interval ySize) { this.plane = plane; x = xSize; y = ySize; }

        /// <summary>The four corners and the first again, so the polyline is closed.</summary>
        public Polyline ToPolyline()
        {
            return new Polyline
            {
                plane.PointAt(x.T0, y.T0), plane.PointAt(x.T1, y.T0), plane.PointAt(x.T1, y.T1), plane.PointAt(x.T0, y.T1), plane.PointAt(x.T0, y.T0),
            };
        }
    }

    public class Polyline : List<Point3d>
    {
        public PolylineCurve ToPolylineCurve() { return new PolylineCurve(this); }
    }
}
