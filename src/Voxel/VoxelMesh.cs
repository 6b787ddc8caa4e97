using Rhino.Geometry;

namespace Yellow.Voxel.Voxeltype
{
    /// <summary>
    /// A cube voxel around a centre point, spanning the point plus and minus the half edge on each
    /// axis. Its mesh is VoxelIndex.ToBox's: vertices 0 and 1 share an edge, six outward quads.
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
            // VoxelIndex's cell (0,0,0) with an edge of twice the half size spans 0 to that edge on
            // each axis; moved by centre minus half size it spans the centre plus and minus it.
            Mesh _box = new VoxelIndex(2 * _halfSize, 0, 0, 0).ToBox();
            _box.Transform(Transform.Translation(_center - new Point3d(_halfSize, _halfSize, _halfSize)));
            return _box;
        }
    }
}
