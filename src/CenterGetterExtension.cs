/*
 * Averages a mesh's vertex positions by summing every vertex as a point and dividing by the vertex
 * count.
 */
using Rhino.Geometry;

namespace Yellow
{
    static public class CenterGetterExtension
    {
        static public Point3d Centroid(this Mesh s)
        {
            Point3d center = new Point3d();

            foreach (Point3d p in s.Vertices)
            {
                center += p;
            }

            return center /= s.Vertices.Count;
        }
    }
}
