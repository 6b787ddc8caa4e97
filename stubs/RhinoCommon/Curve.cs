// Stand-in for Rhino's SDK (RhinoCommon), Rhino.Geometry: geometry base, curves and surfaces, a plain working replacement.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
    /// <summary>Base of every geometry object.</summary>
    public abstract class GeometryBase
    {
        public abstract BoundingBox GetBoundingBox(bool accurate);
    }

    /// <summary>A parametric curve. Its shape is evaluated at a normalized position s in 0..1, which
    /// Domain maps linearly to the parameter t. Line, polyline and point-held NURBS curves are the
    /// degree-1 curve through Pts, each segment taking an equal share of s; see NurbsCurve for circles.</summary>
    public abstract partial class Curve : GeometryBase
    {
        internal List<Point3d> Pts = new List<Point3d>();

        public Interval Domain { get; set; }

        /// <summary>The point at the normalized position s (0 = start, 1 = end).</summary>
        internal virtual Point3d Eval(double s)
        {
            int n = Pts.Count - 1;
            double x = Math.Max(0, Math.Min(n, s * n));
            int i = Math.Max(0, Math.Min(n - 1, (int)x));
            return n < 1 ? Pts[0] : Pts[i] + (x - i) * (Pts[i + 1] - Pts[i]);
        }

        public Point3d PointAt(double t) => Eval(Domain.NormalizedParameterAt(t));

        public Point3d PointAtStart => Eval(0);

        public Point3d PointAtEnd => Eval(1);

        public virtual NurbsCurve ToNurbsCurve() => new NurbsCurve(Pts, Domain);

        public override BoundingBox GetBoundingBox(bool accurate) => BoundingBox.FromPoints(Pts);
    }

    /// <summary>A straight curve, domain 0 to its length.</summary>
    public class LineCurve : Curve
    {
        public LineCurve(Point3d from, Point3d to)
        {
            Pts.Add(from);
            Pts.Add(to);
            Domain = new Interval(0, from.DistanceTo(to));
        }
    }

    /// <summary>A polyline curve, domain 0 to its segment count.</summary>
    public partial class PolylineCurve : Curve
    {
        public PolylineCurve(IEnumerable<Point3d> points)
        {
            Pts.AddRange(points);
            Domain = new Interval(0, Pts.Count - 1);
        }

        public int PointCount => Pts.Count;

        public Polyline ToPolyline() => new Polyline(Pts);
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

        public override BoundingBox GetBoundingBox(bool accurate)
        {
            var c = Profile.GetBoundingBox(true).GetCorners() ?? new Point3d[0];
            return BoundingBox.FromPoints(c.Concat(c.Select(p => p + Path)));
        }
    }
}
