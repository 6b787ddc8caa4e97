using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Xunit;
using Yellow.Deform;
using Yellow.Deformers;
using Yellow.Effect;
using Yellow.Mesh_Deformers;
using static Yellow.Tests.TestMeshes;

namespace Yellow.Tests
{
    public class DeformTests
    {
        const double H = Math.PI / 2;

        /// <summary>The octahedron with vertices 0..5 at +X, -X, +Y, -Y, +Z, -Z (centroid at the origin).</summary>
        static Mesh Octahedron()
        {
            var m = new Mesh();
            m.Vertices.AddVertices(new[] { new Point3d(1, 0, 0), new Point3d(-1, 0, 0), new Point3d(0, 1, 0), new Point3d(0, -1, 0), new Point3d(0, 0, 1), new Point3d(0, 0, -1) });
            int[] f = { 0, 2, 4, 2, 1, 4, 1, 3, 4, 3, 0, 4, 2, 0, 5, 1, 2, 5, 3, 1, 5, 0, 3, 5 };
            for (int i = 0; i < f.Length; i += 3)
                m.Faces.AddFace(f[i], f[i + 1], f[i + 2]);
            return m;
        }

        /// <summary>The vertices of the component's output mesh.</summary>
        static List<Point3d> Pts(GH_Component c) => c.Out<Mesh>(0).Single().Points();

        [Fact]
        public void FlattenRaisesTheVerticesBelowTheDistanceFromTheBottom()
        {
            var p = Pts(new GhcNewFlatten().Run(TestMeshes.Box(0, 0, 0, 10, 10, 10), 2.0, 0.0, 3.0));
            At(p[0], 2, 0, 3);
            At(p[2], 10, 10, 3);
            At(p[7], 2, 10, 10);
            At(p[6], 10, 10, 10);
        }

        [Fact]
        public void ReverseSkewShearsBySignedDistancesFromPlanesThroughTheCentroid()
        {
            // Box 0..2: X by (y-1)x, then Y by -(x'-1)y, then Z by (y'-1)z.
            var p = Pts(new GhcReverseSkew().Run(TestMeshes.Box(0, 0, 0, 2, 2, 2), 0.5, 0.25, 1.0));
            At(p[0], -0.5, 0.375, -0.625);
            At(p[6], 2.5, 1.625, 2.625);
        }

        [Fact]
        public void ChaghalizePushesVerticesAwayFromTheCenterByTheValue()
        {
            var p = Pts(new GhcSpherize().Run(TestMeshes.Box(0, 0, 0, 2, 2, 2), 2.0, new Point3d(0, 0, 0)));
            double s = 2 + 2 / Math.Sqrt(3);
            At(p[0], 0, 0, 0);
            At(p[1], 4, 0, 0);
            At(p[6], s, s, s);
        }

        [Fact]
        public void SingleSideSkewShearsByPercentOfTheDistanceFromTheBottomPlanes()
        {
            // Box 0..2: X by z x, then Y by x' y, then Z by -y' z (x, y, z in percent).
            var p = Pts(new GhcSingleSideSkew().Run(TestMeshes.Box(0, 0, 0, 2, 2, 2), 50.0, 25.0, 100.0));
            At(p[0], 0, 0, 0);
            At(p[4], 1, 0.25, 1.75);
            At(p[6], 3, 2.75, -0.75);
        }

        [Fact]
        public void PlaneDeformersGiveTheSameShapeWhereverTheMeshLies()
        {
            // Moved by (0.5, 0.5, 0.5), the octahedron's bottom points have coordinate sums of 1,
            // where planes spanned from point differences would fold flat.
            var move = Transform.Translation(0.5, 0.5, 0.5);
            var moved = Octahedron();
            moved.Transform(move);
            foreach (GH_Component c in new GH_Component[] { new GhcSingleSideSkew(), new GhcBend(), new GhcSqueeze(), new GhcSSkew(), new GhcNewFlatten() })
            {
                var values = c is GhcBend ? new object[] { 0.5, 0.5, 0.5 } : new object[] { 50.0, 25.0, 100.0 };
                var expected = Pts(c.Run(new object[] { Octahedron() }.Concat(values).ToArray()));
                var p = Pts(c.Run(new object[] { moved }.Concat(values).ToArray()));
                for (int i = 0; i < p.Count; i++)
                    At(p[i], expected[i].X + 0.5, expected[i].Y + 0.5, expected[i].Z + 0.5);
            }
        }

        [Fact]
        public void NoiseLeavesEachVertexOrMovesItAgainstItsNormalScaledPerAxis()
        {
            // 121 vertices, so some vertex moves in practice; the tilted normal has all three components.
            var grid = TestMeshes.Grid(10);
            grid.Transform(Transform.Rotation(0.5, new Vector3d(1, -2, 0), Point3d.Origin));
            var before = grid.Points();
            var n = Enumerable.Range(0, before.Count).Select(i => (Vector3d)grid.Normals[i]).ToList();
            var c = new GhcNoise().Run(grid, 1.0, 2.0, 3.0);
            var p = Pts(c);
            Assert.Equal(200, c.Out<Mesh>(0).Single().Faces.Count);
            var moved = before.Select((q, i) => q - new Vector3d(n[i].X, 2 * n[i].Y, 3 * n[i].Z)).ToList();
            Assert.All(Enumerable.Range(0, p.Count), i => Assert.True(p[i].DistanceTo(before[i]) < 1e-5 || p[i].DistanceTo(moved[i]) < 1e-5));
            Assert.Contains(Enumerable.Range(0, p.Count), i => p[i].DistanceTo(moved[i]) < 1e-5);
        }

        [Fact]
        public void BendTurnsTheTwoSidesOfEachPlaneOppositeWays()
        {
            // Box 0..4 x 0..2 x 0..2 about (2, 1, 1): vertex 0 turns -Y, -X, +Z; vertex 6 turns +Y, -X, +Z.
            var p = Pts(new GhcBend().Run(TestMeshes.Box(0, 0, 0, 4, 2, 2), H, H, H));
            At(p[0], 4, 2, 2);
            At(p[6], 4, 2, 0);
        }

        [Fact]
        public void GravityPullsVerticesTowardTheAxisStartByTheirDistanceFromIt()
        {
            // Axis 0..10 on Z: the middle 70% runs from z 8.5 to 1.5, so vv = (0, 0, -7).
            var p = Pts(new GhcGravity().Run(TestMeshes.Box(0, 0, 2, 2, 1, 4), 0.1, new LineCurve(new Point3d(0, 0, 0), new Point3d(0, 0, 10))));
            At(p[0], 0, 0, 2);
            At(p[1], 2, 0, 0.6);
            At(p[6], 2, 1, 4 - 0.7 * Math.Sqrt(5));
        }

        [Fact]
        public void InflateMovesVerticesAlongTheirNormalsScaledPerAxis()
        {
            // The area-weighted normal at vertex 0 of this box is (-1, -2, -2) / 3.
            var p = Pts(new GhcInflate().Run(TestMeshes.Box(0, 0, 0, 4, 2, 2), 3.0, 1.5, 6.0));
            At(p[0], -1, -1, -4);
            At(p[6], 5, 3, 6);
        }

        [Fact]
        public void InflateBalloonAddsTheUnitDirectionFromTheCentroidToTheNormal()
        {
            // Vertex 0: normal (-1, -2, -2) / 3, direction from (2, 1, 1) (-2, -1, -1) / sqrt 6.
            var p = Pts(new GhcInflateBaloon().Run(TestMeshes.Box(0, 0, 0, 4, 2, 2), 3.0, 1.5, 6.0));
            double r = Math.Sqrt(6);
            At(p[0], -1 - 6 / r, -1 - 1.5 / r, -4 - 6 / r);
            At(p[6], 5 + 6 / r, 3 + 1.5 / r, 6 + 6 / r);
        }

        [Fact]
        public void PerspectiveShiftsBySquaredDistanceFromTheBottomOrForNegativeFromTheTop()
        {
            var p = Pts(new GhcPerspective().Run(TestMeshes.Box(0, 0, 0, 4, 2, 2), 5.0, -10.0, 25.0));
            At(p[0], 0, -0.4, 0);
            At(p[6], 4.8, 2, 3);
        }

        [Fact]
        public void RadialFlattenPullsFarVerticesOntoCylindersAroundThreeAxes()
        {
            // Radii 1 about Y (X input), 1.5 about Z (Z input; sqrt 2 is inside, kept), 1 about X (Y input).
            var p = Pts(new GhcRFlattencs().Run(TestMeshes.Box(-1, -1, -1, 1, 1, 1), 1.0, 1.0, 1.5));
            At(p[6], Math.Sqrt(0.5), Math.Sqrt(2.0 / 3), Math.Sqrt(1.0 / 3));
            At(p[0], -Math.Sqrt(0.5), -Math.Sqrt(2.0 / 3), -Math.Sqrt(1.0 / 3));
        }

        [Fact]
        public void SmoothBendTurnsEachVertexByTheInputTimesItsPlaceAlongTheMesh()
        {
            // Box 0..2 about (1, 1, 1): Z turns about -X by its Y place, X about -Y and Y about -X by its Z place.
            var p = Pts(new GhcSBend().Run(TestMeshes.Box(0, 0, 0, 2, 2, 2), H, Math.PI, H));
            At(p[0], 0, 0, 0);
            At(p[3], 0, 0, 0);
            At(p[5], 0, 2, 0);
            At(p[6], 2, 0, 0);
        }

        [Fact]
        public void SphericalFlattenPullsOnlyVerticesOutsideTheSphereOntoIt()
        {
            // Grid 0..2 about (1, 1, 0): corners lie sqrt 2 out, edge midpoints 1.
            var p = Pts(new GhcSFlatten().Run(TestMeshes.Grid(2), 1.0));
            double d = Math.Sqrt(0.5);
            At(p[8], 1 + d, 1 + d, 0);
            At(p[0], 1 - d, 1 - d, 0);
            At(p[1], 1, 0, 0);
            At(p[4], 1, 1, 0);
        }

        [Fact]
        public void SmoothSkewShiftsByTheProductOfTheDistancesToBothBoundingPlanes()
        {
            // Octahedron: X by (z*z-1)x, then Y by (x'*x'-1)y, then Z by (y'*y'-1)z (in percent).
            var p = Pts(new GhcSSkew().Run(Octahedron(), 50.0, 25.0, 100.0));
            At(p[0], 0.5, -0.1875, -0.96484375);
            At(p[4], 0, -0.25, 0.0625);
        }

        [Fact]
        public void SkewShearsByUnsignedDistancesFromPlanesThroughTheCentroid()
        {
            // Box 0..2: X by |y-1|x, then Y by |x'-1|y, then Z by |y'-1|z.
            var p = Pts(new GhcSkew().Run(TestMeshes.Box(0, 0, 0, 2, 2, 2), 0.5, 0.25, 1.0));
            At(p[0], 0.5, 0.125, 0.875);
            At(p[6], 2.5, 2.375, 3.375);
        }

        [Fact]
        public void SqueezeMovesByPlaneDistancesTimesTheOffsetFromTheCentroid()
        {
            // Octahedron: each tip moves along its axis by -input/10000 of its offset.
            var p = Pts(new GhcSqueeze().Run(Octahedron(), 5000.0, 2000.0, -5000.0));
            At(p[0], 1.5, 0, 0);
            At(p[1], -1.5, 0, 0);
            At(p[2], 0, 1.2, 0);
            At(p[5], 0, 0, -0.5);
        }

        [Fact]
        public void TaperScalesAcrossEachAxisByThePlaceAlongIt()
        {
            // Box 0..2: Z 50 scales the bottom in X, Y by 0.5; X -50 the +X end in Y, Z by 0.5; Y 100 by the Y place.
            var p = Pts(new GhcTaper().Run(TestMeshes.Box(0, 0, 0, 2, 2, 2), -50.0, 100.0, 50.0));
            At(p[0], 0.859375, 0.5625, 0.75390625);
            At(p[6], 1.75, 1.5, 1.375);
        }

        [Fact]
        public void TwistTurnsAboutTheAxisDirectionThroughTheCentroidByValueTimesParameter()
        {
            var p = Pts(new GhcTwist().Run(TestMeshes.Box(0, 0, 0, 2, 2, 2), H, new LineCurve(new Point3d(5, 5, 0), new Point3d(5, 5, 1))));
            At(p[0], 0, 0, 0);
            At(p[6], 2, 0, 2);
            At(p[7], 2, 2, 2);
        }

        [Fact]
        public void PointGetterGivesEachAxisExtremeAtTheCentroidsOtherCoordinates()
        {
            var m = new Mesh();
            m.Vertices.AddVertices(new[] { new Point3d(3, 0, -1), new Point3d(-2, 5, 4), new Point3d(2, -2, 0) });
            var c = m.Centroid();
            At(c, 1, 1, 1);
            var g = new PointGetter(m, c);
            At(g.BottomZ(), 1, 1, -1);
            At(g.TopZ(), 1, 1, 4);
            At(g.BottomX(), -2, 1, 1);
            At(g.TopX(), 3, 1, 1);
            At(g.BottomY(), 1, -2, 1);
            At(g.TopY(), 1, 5, 1);
        }

        [Fact]
        public void TaperLeavesAFlatAxisAsItIsAndScalesTheTopByOneMinusANegativeFactor()
        {
            Assert.Equal(TestMeshes.Grid(2).Points(), Pts(new GhcTaper().Run(TestMeshes.Grid(2))));
            // Z -40 on box 0..2: the top is scaled by 0.6 about (1, 1), the bottom kept.
            var p = Pts(new GhcTaper().Run(TestMeshes.Box(0, 0, 0, 2, 2, 2), 0.0, 0.0, -40.0));
            At(p[6], 1.6, 1.6, 2);
            At(p[0], 0, 0, 0);
        }

        [Fact]
        public void TaperRejectsAValueOutsideMinus100To100()
        {
            var c = new GhcTaper().Run(TestMeshes.Box(0, 0, 0, 2, 2, 2), 0.0, -100.5, 0.0);
            Assert.Equal(new[] { "Hey, the input must be a value between -100 to 100" }, c.RuntimeMessages(GH_RuntimeMessageLevel.Error));
            Assert.Empty(c.Outputs[0].Data);
        }

        [Fact]
        public void DeformBranches()
        {
            // Flatten: negative values flatten from the top side.
            var p = Pts(new GhcNewFlatten().Run(TestMeshes.Box(0, 0, 0, 10, 10, 10), -2.0, 0.0, -3.0));
            At(p[0], 0, 0, 0);
            At(p[6], 8, 10, 7);
            // Bend: a vertex on the plane (octahedron's +X and -X tips at z = 0) turns as the positive side.
            p = Pts(new GhcBend().Run(Octahedron(), H, 0.0, 0.0));
            At(p[0], 0, 0, -1);
            At(p[1], 0, 0, 1);
            At(p[4], 1, 0, 0);
            // Radial Flatten registers no default radius: a missing one stops the solve.
            var c = new GhcRFlattencs().Run(TestMeshes.Box(-1, -1, -1, 1, 1, 1), null, 1.0, 1.0);
            Assert.Equal(new[] { "Input parameter X failed to collect data" }, c.RuntimeMessages(GH_RuntimeMessageLevel.Warning));
            Assert.Empty(c.Outputs[0].Data);
        }
    }
}
