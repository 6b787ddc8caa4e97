// Stand-in for Rhino's SDK (RhinoCommon), Rhino.Geometry: curve operations (polyline approximation,
// projection onto a mesh, closest point), a plain working replacement.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
    public abstract partial class Curve
    {
        /// <summary>The points of a polyline through the curve: its own points, or n + 1 points round a
        /// circle (the last one equal to the first).</summary>
        internal List<Point3d> Corners(int n)
        {
            return this is NurbsCurve c && c.Circle != null ? Enumerable.Range(0, n + 1).Select(i => Eval(i % n / (double)n)).ToList() : Pts.ToList();
        }

        /// <summary>A polyline through the curve (a circle as 32 chords) whose segments are split to be
        /// no longer than maximumLength; zero means no limit. The other arguments are not used.</summary>
        public PolylineCurve ToPolyline(double tolerance, double angleTolerance, double minimumLength, double maximumLength)
        {
            var c = Corners(32);
            var pts = new List<Point3d> { c[0] };
            for (int i = 1; i < c.Count; i++)
            {
                int n = maximumLength > 0 ? Math.Max(1, (int)Math.Ceiling(c[i - 1].DistanceTo(c[i]) / maximumLength)) : 1;
                for (int k = 1; k < n; k++)
                    pts.Add(c[i - 1] + (c[i] - c[i - 1]) * ((double)k / n));
                pts.Add(c[i]);
            }
            return new PolylineCurve(pts);
        }

        /// <summary>Carries the curve's points, spaced no more than the tolerance apart, along the
        /// direction line onto the first mesh face it meets; each unbroken run of hits becomes a
        /// polyline curve.</summary>
        public static Curve[] ProjectToMesh(Curve curve, Mesh mesh, Vector3d direction, double tolerance)
        {
            var tris = mesh.Triangles();
            var runs = new List<Curve>();
            var run = new List<Point3d>();
            var pts = curve.ToPolyline(0, 0, 0, tolerance).Pts;
            for (int i = 0; i <= pts.Count; i++)
            {
                double best = double.MaxValue;
                for (int k = 0; i < pts.Count && k < tris.Count; k++)
                    if (Mesh.RayHit(pts[i], direction, tris[k][0], tris[k][1], tris[k][2], out double s) && s < best)
                        best = s;
                if (best < double.MaxValue)
                    run.Add(pts[i] + best * direction);
                else
                {
                    if (run.Count > 1)
                        runs.Add(new PolylineCurve(run));
                    run = new List<Point3d>();
                }
            }
            return runs.ToArray();
        }

        /// <summary>The parameter of the curve's point nearest to the test point.</summary>
        public bool ClosestPoint(Point3d testPoint, out double t)
        {
            double s = 0, best = double.MaxValue;
            if (this is NurbsCurve nc && nc.Circle is Circle c)
            {
                var v = testPoint - c.Plane.Origin;
                s = Math.Atan2(v * c.Plane.YAxis, v * c.Plane.XAxis) / (2 * Math.PI);
                s = s < 0 ? s + 1 : s;
            }
            for (int i = 0, n = Pts.Count - 1; i < n; i++)
            {
                double f = SegmentParameter(testPoint, Pts[i], Pts[i + 1]);
                double d = testPoint.DistanceTo(Pts[i] + f * (Pts[i + 1] - Pts[i]));
                if (d < best)
                {
                    best = d;
                    s = (i + f) / n;
                }
            }
            t = Domain.ParameterAt(s);
            return true;
        }

        /// <summary>The 0..1 position on the segment ab of its point nearest to p.</summary>
        internal static double SegmentParameter(Point3d p, Point3d a, Point3d b)
        {
            var d = b - a;
            return d * d > 0 ? Math.Max(0, Math.Min(1, (p - a) * d / (d * d))) : 0;
        }

        /// <summary>The Newell normal of a closed polygon: the normal about which it turns counter-clockwise,
        /// as long as twice its area.</summary>
        internal static Vector3d PlaneNormal(IList<Point3d> p)
        {
            var n = new Vector3d();
            for (int i = 0; i < p.Count; i++)
            {
                Point3d a = p[i], b = p[(i + 1) % p.Count];
                n += new Vector3d((a.Y - b.Y) * (a.Z + b.Z), (a.Z - b.Z) * (a.X + b.X), (a.X - b.X) * (a.Y + b.Y));
            }
            return n;
        }
    }
}
