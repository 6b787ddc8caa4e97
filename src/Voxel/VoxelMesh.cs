using Rhino.Geometry;

namespace Yellow.Voxel.Voxeltype
{
    /// <summary>
    /// A cube voxel around a centre point, spanning the point plus and minus the half edge on each
    /// axis. Its mesh follows VoxelIndex.ToBox: vertices 0 and 1 share an edge, six outward quads.
    /// </summary>
    public class VoxelMesh
    {
        double _halfSize;
        Point3d _center;

        public VoxelMesh(double halfSize, Point3d center)
        {
            _halfSize = halfSize;
            _center = center;
        }

        public Mesh ToRhinoMesh()
        {
            Mesh _box = new Mesh();

            double x0 = _center.X - _halfSize, x1 = _center.X + _halfSize;
            double y0 = _center.Y - _halfSize, y1 = _center.Y + _halfSize;
            double z0 = _center.Z - _halfSize, z1 = _center.Z + _halfSize;

            // Same vertex order as VoxelIndex.ToBox, so the same faces close the box.
            _box.Vertices.Add(new Point3d(x1, y1, z1)); // 0
            _box.Vertices.Add(new Point3d(x1, y1, z0)); // 1
            _box.Vertices.Add(new Point3d(x1, y0, z1)); // 2
            _box.Vertices.Add(new Point3d(x1, y0, z0)); // 3
            _box.Vertices.Add(new Point3d(x0, y1, z1)); // 4
            _box.Vertices.Add(new Point3d(x0, y1, z0)); // 5
            _box.Vertices.Add(new Point3d(x0, y0, z1)); // 6
            _box.Vertices.Add(new Point3d(x0, y0, z0)); // 7

            _box.Faces.AddFace(0, 1, 5, 4);
            _box.Faces.AddFace(0, 4, 6, 2);
            _box.Faces.AddFace(0, 2, 3, 1);

            _box.Faces.AddFace(7, 3, 2, 6);
            _box.Faces.AddFace(7, 6, 4, 5);
            _box.Faces.AddFace(7, 5, 1, 3);

            return _box;
        }
    }
}
