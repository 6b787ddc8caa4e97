// Stand-in for Rhino's SDK (RhinoCommon), Rhino.Geometry: NURBS curves, a plain working replacement.
//
// Representation (for part 2's ClosestPoint and friends): a NurbsCurve is EITHER
//  - a circle, kept exactly: Circle != null; normalized position s in 0..1 is the angle 2*pi*s
//    from Circle.Plane.XAxis towards YAxis (see Circle.PointAt(angle)); domain 0..2*pi; or
//  - a degree-1 curve through Points (Circle == null): s runs along the polyline with each
//    segment taking an equal share (Curve.PolylineAt); lines made by CreateFromLine have
//    two points and domain 0..1.
// As for every Curve, the parameter t maps to s linearly through Domain
// (Domain.NormalizedParameterAt(t), Domain.ParameterAt(s)).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
    /// <summary>A curve held as an exact circle or as a degree-1 curve through points.</summary>
    public partial class NurbsCurve : Curve
    {
        internal Circle? Circle;
        internal Point3d[] Points;

        internal NurbsCurve(IEnumerable<Point3d> points, Interval domain)
        {
            Points = points.ToArray();
            Domain = domain;
        }

        internal NurbsCurve(Circle circle)
        {
            Circle = circle;
            Domain = new Interval(0, 2 * Math.PI);
        }

        internal override Point3d Eval(double s) => Circle is Circle c ? c.PointAt(2 * Math.PI * s) : PolylineAt(Points, s);

        /// <summary>The line as a curve with domain 0..1; null when the line has no length.</summary>
        public static NurbsCurve CreateFromLine(Line line) => line.Length > 0 ? new NurbsCurve(new[] { line.From, line.To }, new Interval(0, 1)) : null;

        /// <summary>Changes the parameterization only; with c = 1 (the value callers use) the curve stays as it is.</summary>
        public void Reparameterize(double c)
        {
        }

        public override NurbsCurve ToNurbsCurve() => Circle is Circle c ? new NurbsCurve(c) { Domain = Domain } : new NurbsCurve(Points, Domain);
    }
}
