/*
 * Finds the extreme vertex coordinates of a mesh along each world axis and returns them as points
 * aligned with a stored centre. The mesh and centre are set at construction. Each Bottom method
 * sorts a copy of the vertices by one coordinate and takes the first; each Top method reverses
 * that order first. The other two coordinates come from Centroid.
 */
using System;
using System.Linq;

using Grasshopper;
using Grasshopper.Kernel;

using Rhino.Geometry;

namespace Yellow
{
    public class PointGetter 
    {
        public Mesh Imesh;
        /// <summary>
        /// Centroid is whatever point the caller passes in; nothing here computes it from the mesh.
        /// </summary>
        public Point3d Centroid;

        public PointGetter(Mesh mesh, Point3d center)
        {
            Imesh = mesh;
            Centroid = center;
        }

        /// <summary>
        /// E.g. vertex Z values 0, 3 and 7 with Centroid (1,2,4) give (1,2,0) here and (1,2,7) from
        /// TopZ.
        /// </summary>
        public Point3d BottomZ()
        {
            // Every call re-reads and re-sorts all vertices; a mesh with no vertices makes the [0]
            // index throw.
            Point3d[] vrtxpt = Imesh.Vertices.ToPoint3dArray();

            double[] vrts = new double[vrtxpt.Length];
            for (int i = 0; i < vrtxpt.Length; i++)
            {
                vrts[i] = vrtxpt[i].Z;
            }
            Array.Sort(vrts, vrtxpt);

            return new Point3d(Centroid.X, Centroid.Y, vrtxpt[0].Z);
        }
        public Point3d TopZ()
        {
            Point3d[] vrtxpt = Imesh.Vertices.ToPoint3dArray();

            double[] vrts = new double[vrtxpt.Length];
            for (int i = 0; i < vrtxpt.Length; i++)
            {
                vrts[i] = vrtxpt[i].Z;
            }
            Array.Sort(vrts, vrtxpt);
            // Reversing the Z-sorted array puts the largest Z first.
            Array.Reverse(vrtxpt);

            return new Point3d(Centroid.X, Centroid.Y, vrtxpt[0].Z);
        }

        public Point3d BottomX()
        {
            Point3d[] vrtxpt = Imesh.Vertices.ToPoint3dArray();

            double[] vrts = new double[vrtxpt.Length];
            for (int i = 0; i < vrtxpt.Length; i++)
            {
                vrts[i] = vrtxpt[i].X;
            }
            Array.Sort(vrts, vrtxpt);

            return new Point3d(vrtxpt[0].X, Centroid.Y, Centroid.Z);
        }
        public Point3d TopX()
        {
            Point3d[] vrtxpt = Imesh.Vertices.ToPoint3dArray();

            double[] vrts = new double[vrtxpt.Length];
            for (int i = 0; i < vrtxpt.Length; i++)
            {
                vrts[i] = vrtxpt[i].X;
            }
            Array.Sort(vrts, vrtxpt);
            Array.Reverse(vrtxpt);

            return new Point3d(vrtxpt[0].X, Centroid.Y, Centroid.Z);
        }

        public Point3d BottomY()
        {
            Point3d[] vrtxpt = Imesh.Vertices.ToPoint3dArray();

            double[] vrts = new double[vrtxpt.Length];
            for (int i = 0; i < vrtxpt.Length; i++)
            {
                vrts[i] = vrtxpt[i].Y;
            }
            Array.Sort(vrts, vrtxpt);

            return new Point3d(Centroid.X, vrtxpt[0].Y, Centroid.Z);
        }
        public Point3d TopY()
        {
            Point3d[] vrtxpt = Imesh.Vertices.ToPoint3dArray();

            double[] vrts = new double[vrtxpt.Length];
            for (int i = 0; i < vrtxpt.Length; i++)
            {
                vrts[i] = vrtxpt[i].Y;
            }
            Array.Sort(vrts, vrtxpt);
            Array.Reverse(vrtxpt);

            return new Point3d(Centroid.X, vrtxpt[0].Y, Centroid.Z);
        }
    }
}
