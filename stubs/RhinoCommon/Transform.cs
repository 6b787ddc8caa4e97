// Stand-in for Rhino's SDK (RhinoCommon), Rhino.Geometry: affine transforms and planes, a plain working replacement.
using System;

namespace Rhino.Geometry
{
    /// <summary>An affine transform: a 3x3 linear part M and a translation T, p' = M p + T.</summary>
    public struct Transform
    {
        double[,] m;
        Vector3d t;

        Transform(double[,] linear, Vector3d translation)
        {
            m = linear; t = translation;
        }

        internal Point3d Apply(Point3d p) => new Point3d(
            m[0, 0] * p.X + m[0, 1] * p.Y + m[0, 2] * p.Z + t.X,
            m[1, 0] * p.X + m[1, 1] * p.Y + m[1, 2] * p.Z + t.Y,
            m[2, 0] * p.X + m[2, 1] * p.Y + m[2, 2] * p.Z + t.Z);

        public static Transform Translation(Vector3d v) => new Transform(new double[,] { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } }, v);

        public static Transform Translation(double dx, double dy, double dz) => Translation(new Vector3d(dx, dy, dz));

        /// <summary>Right-handed rotation by the angle about the unitized axis through the center.</summary>
        public static Transform Rotation(double angle, Vector3d axis, Point3d center)
        {
            axis.Unitize();
            double c = Math.Cos(angle), s = Math.Sin(angle), k = 1 - c, x = axis.X, y = axis.Y, z = axis.Z;
            var r = new double[,]
            {
                { c + x * x * k, x * y * k - z * s, x * z * k + y * s },
                { y * x * k + z * s, c + y * y * k, y * z * k - x * s },
                { z * x * k - y * s, z * y * k + x * s, c + z * z * k },
            };
            return Centered(r, center);
        }

        /// <summary>Scales by sx, sy, sz along the plane's axes about its origin.</summary>
        public static Transform Scale(Plane plane, double sx, double sy, double sz)
        {
            var r = new double[3, 3];
            Vector3d[] e = { plane.XAxis, plane.YAxis, plane.ZAxis };
            double[] s = { sx, sy, sz };
            for (int k = 0; k < 3; k++)
            {
                double[] a = { e[k].X, e[k].Y, e[k].Z };
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 3; j++)
                        r[i, j] += s[k] * a[i] * a[j];
            }
            return Centered(r, plane.Origin);
        }

        /// <summary>The linear map r applied about the fixed point c.</summary>
        static Transform Centered(double[,] r, Point3d c)
        {
            var x = new Transform(r, new Vector3d());
            return new Transform(r, c - x.Apply(c));
        }
    }

    /// <summary>A plane: origin and orthonormal X and Y axes, normal Z = X cross Y.</summary>
    public struct Plane
    {
        public Point3d Origin { get; set; }
        public Vector3d XAxis { get; set; }
        public Vector3d YAxis { get; set; }
        public Vector3d ZAxis { get; set; }

        /// <summary>X along the first direction, Y the second made perpendicular to it; parallel
        /// directions leave a zero Y and a zero normal.</summary>
        public Plane(Point3d origin, Vector3d xDirection, Vector3d yDirection)
        {
            xDirection.Unitize();
            var y = yDirection - (yDirection * xDirection) * xDirection;
            y.Unitize();
            Origin = origin; XAxis = xDirection; YAxis = y;
            ZAxis = Vector3d.CrossProduct(xDirection, y);
        }

        public Plane(Point3d origin, Point3d xPoint, Point3d yPoint) : this(origin, xPoint - origin, yPoint - origin) { }

        /// <summary>Signed distance along the normal.</summary>
        public double DistanceTo(Point3d p) => (p - Origin) * ZAxis;

        public Point3d ClosestPoint(Point3d p) => p - DistanceTo(p) * ZAxis;
    }
}
