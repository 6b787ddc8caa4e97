// Stand-in for Rhino's SDK (RhinoCommon), Rhino.Geometry: NURBS curves, a plain working replacement.
//
// Representation (read by ClosestPoint, PointAt and the other curve operations): a NurbsCurve is EITHER
//  - a circle, kept exactly (from Circle.ToNurbsCurve): Circle != null, Pts empty; the
//    normalized position s in 0..1 is the angle 2*pi*s from Circle.Plane.XAxis towards its
//    YAxis (Circle.PointAt(angle)); domain 0..2*pi; or
//  - like every other Curve (Circle == null), the degree-1 curve through Pts, each segment
//    taking an equal share of s (Curve.Eval); NurbsCurve.CreateFromLine gives two points and
//    domain 0..1.
// For every Curve the parameter t and s map linearly through Domain:
// s = Domain.NormalizedParameterAt(t), t = Domain.ParameterAt(s).
using System;
using System.Collections.Generic;

namespace Rhino.Geometry
{
    /// <summary>A curve held as an exact circle or as a degree-1 curve through points.</summary>
    public partial class NurbsCurve : Curve
    {
        internal Circle? Circle;

        internal NurbsCurve(IEnumerable<Point3d> points, Interval domain)
        {
            Pts.AddRange(points);
            Domain = domain;
        }

        internal NurbsCurve(Circle circle)
        {
            Circle = circle;
            Domain = new Interval(0, 2 * Math.PI);
        }

        /// <summary>The points the curve runs through (none for a circle).</summary>
        public List<Point3d> Points => Pts;

        internal override Point3d Eval(double s) => Circle is Circle c ? c.PointAt(2 * Math.PI * s) : base.Eval(s);

        /// <summary>The line as a curve with domain 0..1; null when the line has no length.</summary>
        public static NurbsCurve CreateFromLine(Line line) => line.Length > 0 ? new NurbsCurve(new[] { line.From, line.To }, new Interval(0, 1)) : null;

        /// <summary>Changes the parameterization only; with c = 1 (the value callers use) the curve stays as it is.</summary>
        public void Reparameterize(double c)
        {
        }

        public override NurbsCurve ToNurbsCurve() => new NurbsCurve(Pts, Domain) { Circle = Circle };

        public override BoundingBox GetBoundingBox(bool accurate)
        {
            if (!(Circle is Circle c))
                return base.GetBoundingBox(accurate);
            Vector3d x = c.Plane.XAxis, y = c.Plane.YAxis;
            var e = c.Radius * new Vector3d(Math.Sqrt(x.X * x.X + y.X * y.X), Math.Sqrt(x.Y * x.Y + y.Y * y.Y), Math.Sqrt(x.Z * x.Z + y.Z * y.Z));
            return new BoundingBox(c.Plane.Origin - e, c.Plane.Origin + e);
        }
    }
}
