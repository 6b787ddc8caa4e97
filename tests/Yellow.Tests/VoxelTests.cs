using System.Linq;
using Rhino.Geometry;
using Xunit;
using Yellow.Voxel;

namespace Yellow.Tests
{
    public class VoxelTests
    {
        [Fact]
        public void ConstructSingleVoxelSpansThePointPlusAndMinusTheSize()
        {
            var c = new GhcConstructSingleVoxel().Run(new Point3d(1, 2, 3), 0.5);
            var box = c.Out<Mesh>(0).Single().GetBoundingBox(true);
            Assert.Equal(new Point3d(0.5, 1.5, 2.5), box.Min);
            Assert.Equal(new Point3d(1.5, 2.5, 3.5), box.Max);
        }
    }
}
