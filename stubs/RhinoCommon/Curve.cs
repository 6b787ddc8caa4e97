// Stand-in for Rhino's SDK (RhinoCommon), Rhino.Geometry: geometry base, curves and surfaces, a plain working replacement.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
    /// <summary>Base of every geometry object.</summary>
    public abstract class GeometryBase
    {
    }

    /// <summary>A parametric curve: its shape is evaluated at a normalized position s in 0..1,
    /// which Domain maps linearly to the parameter t (s = (t - T0) / (T1 - T0)).</summary>
    public abstract partial class Curve : GeometryBase
    {
        public Interval Domain { get; set; }

        /// <summary>The point at the normalized position s (0 = start, 1 = end).</summary>
        internal abstract Point3d Eval(double s);

        public Point3d PointAt(double t) => Eval(Domain.NormalizedParameterAt(t));

        public Point3d PointAtStart => Eval(0);

        public Point3d PointAtEnd => Eval(1);

        public virtual NurbsCurve ToNurbsCurve() => null;

        /// <summary>The point at normalized position s along the polyline, each segment taking an equal share.</summary>
        internal static Point3d PolylineAt(IList<Point3d> p, double s)
        {
            int n = p.Count - 1;
            if (n < 1)
                return p[0];
            double x = Math.Max(0, Math.Min(n, s * n));
            int i = Math.Min(n - 1, (int)x);
            return p[i] + (x - i) * (p[i + 1] - p[i]);
        }
    }

    /// <summary>A straight curve, domain 0 to its length.</summary>
    public class LineCurve : Curve
    {
        internal Line Line;

        public LineCurve(Point3d from, Point3d to)
        {
            Line = new Line(from, to);
            Domain = new Interval(0, Line.Length);
        }

        internal override Point3d Eval(double s) => Curve.PolylineAt(new[] { Line.From, Line.To }, s);

        public override NurbsCurve ToNurbsCurve() => new NurbsCurve(new[] { Line.From, Line.To }, Domain);
    }

    /// <summary>A polyline curve, domain 0 to its segment count.</summary>
    public partial class PolylineCurve : Curve
    {
        internal Point3d[] Points;

        public PolylineCurve(IEnumerable<Point3d> points)
        {
            Points = points.ToArray();
            Domain = new Interval(0, Points.Length - 1);
        }

        public int PointCount => Points.Length;

        internal override Point3d Eval(double s) => PolylineAt(Points, s);

        public Polyline ToPolyline() => new Polyline(Points);

        public override NurbsCurve ToNurbsCurve() => new NurbsCurve(Points, Domain);
    }

    /// <summary>A parametric surface.</summary>
    public abstract partial class Surface : GeometryBase
    {
        public abstract Point3d PointAt(double u, double v);
    }

    /// <summary>A profile curve swept along a straight path: PointAt(u, v) = Profile.PointAt(u) + v * Path,
    /// u on the profile's domain, v in 0..1.</summary>
    public partial class Extrusion : Surface
    {
        internal Curve Profile;
        internal Vector3d Path;

        internal Extrusion(Curve profile, Vector3d path)
        {
            Profile = profile; Path = path;
        }

        public override Point3d PointAt(double u, double v) => Profile.PointAt(u) + v * Path;
    }
}
