// Stand-in for Rhino's SDK (RhinoCommon), Rhino.Geometry: lines, intervals, boxes, spheres, circles and polylines, a plain working replacement.
using System;
using System.Collections.Generic;

namespace Rhino.Geometry
{
    /// <summary>A line segment from one point to another.</summary>
    public struct Line
    {
        public Point3d From { get; set; }
        public Point3d To { get; set; }

        public Line(Point3d from, Point3d to)
        {
            From = from; To = to;
        }

        public double Length => From.DistanceTo(To);
    }

    /// <summary>A parameter range from T0 to T1.</summary>
    public struct Interval
    {
        public double T0 { get; set; }
        public double T1 { get; set; }

        public Interval(double t0, double t1)
        {
            T0 = t0; T1 = t1;
        }

        /// <summary>The parameter at the normalized position s (0 gives T0, 1 gives T1).</summary>
        internal double ParameterAt(double s) => T0 + s * (T1 - T0);

        /// <summary>The normalized position of the parameter t.</summary>
        internal double NormalizedParameterAt(double t) => T1 == T0 ? 0 : (t - T0) / (T1 - T0);
    }

    /// <summary>An axis-aligned box from Min to Max; empty when Min exceeds Max on an axis.</summary>
    public struct BoundingBox
    {
        public Point3d Min { get; set; }
        public Point3d Max { get; set; }

        public BoundingBox(Point3d min, Point3d max)
        {
            Min = min; Max = max;
        }

        /// <summary>The smallest box holding the points; empty (invalid) for none.</summary>
        internal static BoundingBox FromPoints(IEnumerable<Point3d> points)
        {
            double m = double.MaxValue;
            Point3d a = new Point3d(m, m, m), b = -1 * a;
            foreach (var p in points)
            {
                a = new Point3d(Math.Min(a.X, p.X), Math.Min(a.Y, p.Y), Math.Min(a.Z, p.Z));
                b = new Point3d(Math.Max(b.X, p.X), Math.Max(b.Y, p.Y), Math.Max(b.Z, p.Z));
            }
            return new BoundingBox(a, b);
        }

        public bool IsValid => Min.X <= Max.X && Min.Y <= Max.Y && Min.Z <= Max.Z;

        /// <summary>Grows the box by d on every side; a negative d shrinks it.</summary>
        public void Inflate(double d)
        {
            var v = new Vector3d(d, d, d);
            Min -= v;
            Max += v;
        }

        /// <summary>The eight corners, bottom ring then top ring: [0] is Min and [6] is Max; null when empty.</summary>
        public Point3d[] GetCorners()
        {
            if (!IsValid)
                return null;
            Point3d a = Min, b = Max;
            return new[]
            {
                a, new Point3d(b.X, a.Y, a.Z), new Point3d(b.X, b.Y, a.Z), new Point3d(a.X, b.Y, a.Z),
                new Point3d(a.X, a.Y, b.Z), new Point3d(b.X, a.Y, b.Z), b, new Point3d(a.X, b.Y, b.Z),
            };
        }
    }

    /// <summary>A world-aligned box.</summary>
    public struct Box
    {
        BoundingBox b;

        public Box(BoundingBox bbox)
        {
            b = bbox;
        }

        /// <summary>The point at normalized 0..1 parameters along X, Y and Z.</summary>
        public Point3d PointAt(double x, double y, double z)
        {
            var d = b.Max - b.Min;
            return b.Min + new Vector3d(d.X * x, d.Y * y, d.Z * z);
        }
    }

    /// <summary>A sphere by center and radius.</summary>
    public struct Sphere
    {
        public Point3d Center { get; set; }
        public double Radius { get; set; }

        public Sphere(Point3d center, double radius)
        {
            Center = center; Radius = radius;
        }

        public Point3d ClosestPoint(Point3d p)
        {
            var v = p - Center;
            v.Unitize();
            return Center + Radius * v;
        }
    }

    /// <summary>A circle: Plane (origin at the center) and Radius.</summary>
    public struct Circle
    {
        public Plane Plane { get; set; }
        public double Radius { get; set; }

        /// <summary>A circle parallel to the plane, centred at center.</summary>
        public Circle(Plane plane, Point3d center, double radius)
        {
            plane.Origin = center;
            Plane = plane; Radius = radius;
        }

        /// <summary>The point at angle a (radians) from the plane's X axis.</summary>
        internal Point3d PointAt(double a) => Plane.Origin + Radius * (Math.Cos(a) * Plane.XAxis + Math.Sin(a) * Plane.YAxis);

        /// <summary>The circle as a NURBS curve (kept exactly, see NurbsCurve); null for a non-positive radius.</summary>
        public NurbsCurve ToNurbsCurve() => Radius > 0 ? new NurbsCurve(this) : null;
    }

    /// <summary>An ordered list of points.</summary>
    public class Polyline : List<Point3d>
    {
        public Polyline(IEnumerable<Point3d> points) : base(points) { }
    }
}
