using System;
using System.Linq;
using Rhino.Geometry;
using Xunit;
using static Yellow.Tests.TestMeshes;
using Yellow.Utilities;

namespace Yellow.Tests
{
    public class RefineTests
    {
        /// <summary>The closed octahedron on the six unit axis points: 8 outward triangles, valence 4.</summary>
        internal static Mesh Octahedron()
        {
            var m = new Mesh();
            m.Vertices.Add(1, 0, 0);
            m.Vertices.Add(0, 1, 0);
            m.Vertices.Add(-1, 0, 0);
            m.Vertices.Add(0, -1, 0);
            m.Vertices.Add(0, 0, 1);
            m.Vertices.Add(0, 0, -1);
            for (int i = 0; i < 4; i++)
            {
                m.Faces.AddFace(i, (i + 1) % 4, 4);
                m.Faces.AddFace((i + 1) % 4, i, 5);
            }
            return m;
        }

        // Grid(2) with border vertex 1 lifted to (1, 0, 1), so border rules differ from plain midpoints.
        static Mesh LiftedGrid()
        {
            var m = TestMeshes.Grid(2);
            m.Vertices[1] = new Point3f(1, 0, 1);
            return m;
        }

        static void Has(Mesh m, double x, double y, double z)
        {
            Assert.Contains(m.Points(), p => p.DistanceTo(new Point3d(x, y, z)) < 1e-5);
        }

        [Fact]
        public void CatmullClarkOnCubeGives26VerticesAnd24QuadsAtTheSmoothRules()
        {
            var m = new GhcCatmull_ClarkSubdivision().Run(TestMeshes.Box(0, 0, 0, 1, 1, 1), 1).Out<Mesh>(0).Single();
            Assert.Equal(26, m.Vertices.Count);
            Assert.Equal(24, m.Faces.Count);
            Assert.All(m.Faces, f => Assert.True(f.IsQuad));
            // Valence 3: 1/6 of each neighbour plus 1/36 of each diagonal corner, 2/9 in every axis.
            At(m.Points()[0], 2 / 9.0, 2 / 9.0, 2 / 9.0);
            At(m.Points()[6], 7 / 9.0, 7 / 9.0, 7 / 9.0);
            // Edge (0,0,0)-(0,1,0): 3/8 of each end and 1/16 of the other corners of both quads.
            Has(m, 0.125, 0.5, 0.125);
            // Face point of the bottom face: its centre.
            Has(m, 0.5, 0.5, 0);
        }

        [Fact]
        public void CatmullClarkOnOpenMeshKeepsItsBorderAsCrease()
        {
            var m = new GhcCatmull_ClarkSubdivision().Run(LiftedGrid(), 1).Out<Mesh>(0).Single();
            // 9 vertices, 16 edge points, 8 face points; each triangle gives three quads.
            Assert.Equal(33, m.Vertices.Count);
            Assert.Equal(24, m.Faces.Count);
            // Border vertices: 3/4 of themselves and 1/8 of each border neighbour.
            At(m.Points()[1], 1, 0, 0.75);
            At(m.Points()[0], 0.125, 0.125, 0.125);
            // A border edge takes its midpoint.
            Has(m, 0.5, 0, 0.5);
        }

        [Fact]
        public void ButterflyKeepsVerticesAndPlacesEdgePointsByTheEightPointRule()
        {
            var m = new GhcButterflySubdivision().Run(Octahedron(), 1).Out<Mesh>(0).Single();
            Assert.Equal(18, m.Vertices.Count);
            Assert.Equal(32, m.Faces.Count);
            Assert.All(m.Faces, f => Assert.True(f.IsTriangle));
            At(m.Points()[4], 0, 0, 1);
            // Edge X-Y: 1/2 of each end, 1/8 of (0,0,1) and (0,0,-1), -1/16 of -X, -Y twice each.
            Has(m, 0.625, 0.625, 0);
            Assert.All(m.Points().Skip(6), p => Assert.Equal(0.625 * Math.Sqrt(2), p.DistanceTo(Point3d.Origin), 5));
        }

        [Fact]
        public void ButterflyOnOpenGridUsesTheFourPointRuleAlongTheBorder()
        {
            var m = new GhcButterflySubdivision().Run(LiftedGrid(), 1).Out<Mesh>(0).Single();
            Assert.Equal(25, m.Vertices.Count);
            Assert.Equal(32, m.Faces.Count);
            At(m.Points()[1], 1, 0, 1);
            // Border edge (1,0,1)-(2,0,0): 9/16 of each end, -1/16 of (0,0,0) and (2,1,0) beyond them.
            Has(m, 1.5625, -0.0625, 0.5625);
        }

        [Fact]
        public void LoopOnClosedMeshMovesVerticesByValenceAndEdgesByThreeEighths()
        {
            var m = new GhcLoopSubdivision().Run(Octahedron(), 1).Out<Mesh>(0).Single();
            Assert.Equal(18, m.Vertices.Count);
            Assert.Equal(32, m.Faces.Count);
            // Valence 4: sn = 5/8 - 9/64 = 31/64, the four neighbours cancel.
            At(m.Points()[0], 33 / 64.0, 0, 0);
            // Edge X-Y: 3/8 of each end, 1/8 of (0,0,1) and (0,0,-1).
            Has(m, 0.375, 0.375, 0);
        }

        [Fact]
        public void LoopOnOpenGridMovesBorderOnlyAlongTheBorder()
        {
            var m = new GhcLoopSubdivision().Run(LiftedGrid(), 1).Out<Mesh>(0).Single();
            Assert.Equal(25, m.Vertices.Count);
            Assert.Equal(32, m.Faces.Count);
            var p = m.Points();
            // Border: 3/4 of itself and 1/4 of its border neighbours' average.
            At(p[1], 1, 0, 0.75);
            At(p[0], 0.125, 0.125, 0.125);
            // Interior vertex of valence 6: 5/8 of itself and 1/16 of each neighbour.
            At(p[4], 1, 1, 0.0625);
            // Border edge: midpoint; interior edge (1,0,1)-(1,1,0): 3/8, 3/8, 1/8 of (0,0,0) and (2,1,0).
            Has(m, 0.5, 0, 0.5);
            Has(m, 1, 0.5, 0.375);
        }

        [Fact]
        public void KobbeltOnCubeKeepsCornersAndAddsFourPointEdgeAndFacePoints()
        {
            var m = new GhcKobbeltSubdivision().Run(TestMeshes.Box(0, 0, 0, 1, 1, 1), 1).Out<Mesh>(0).Single();
            Assert.Equal(26, m.Vertices.Count);
            Assert.Equal(24, m.Faces.Count);
            At(m.Points()[6], 1, 1, 1);
            // Edge along X at y = z = 0: 9/16 of each end, -1/16 of (0,0,1) and (1,1,0).
            Has(m, 0.5, -0.0625, -0.0625);
            // Bottom face: 81/256 of its corners; on the cube the 8 edge and 4 diagonal stencil
            // points are top vertices, the diagonals being 5, 4, 6, 5.
            Has(m, 129 / 256.0, 127 / 256.0, -68 / 256.0);
        }

        [Fact]
        public void ConstantSubdivisionSplitsEachTriangleIntoFourAtItsMidpoints()
        {
            var box = TestMeshes.Box(0, 0, 0, 1, 1, 1);
            var m = new GhcConstantSubdivision().Run(box, 1, null).Out<Mesh>(0).Single();
            // 12 triangles, each with three midpoints of its own.
            Assert.Equal(44, m.Vertices.Count);
            Assert.Equal(48, m.Faces.Count);
            // First triangle (0,3,2): midpoints of AB, BC, CA at 8, 9, 10.
            At(m.Points()[8], 0, 0.5, 0);
            At(m.Points()[10], 0.5, 0.5, 0);
            Assert.Equal(new MeshFace(0, 8, 10), m.Faces[0]);
            Assert.Same(box, m);
        }

        [Fact]
        public void ConstantSubdivisionTriangulatesAlongShorterDiagonalAndSplitsOnlyAboveThreshold()
        {
            var q = new Mesh();
            q.Vertices.Add(0, 0, 0);
            q.Vertices.Add(2, 0, 0);
            q.Vertices.Add(3, 1, 0);
            q.Vertices.Add(0, 1, 0);
            q.Faces.AddFace(0, 1, 2, 3);
            // AC = sqrt 10 > BD = sqrt 5: split along BD.
            var t = new GhcConstantSubdivision().Run(q, 0, null).Out<Mesh>(0).Single();
            Assert.Equal(new[] { new MeshFace(0, 1, 3), new MeshFace(1, 2, 3) }, t.Faces);
            // Step 1 splits the 0.5 triangles; step 2 keeps the 0.125 ones under 0.2.
            var m = new GhcConstantSubdivision().Run(TestMeshes.Box(0, 0, 0, 1, 1, 1), 2, 0.2).Out<Mesh>(0).Single();
            Assert.Equal(48, m.Faces.Count);
        }

        [Fact]
        public void SmoothMovesInteriorTenthTowardsNeighboursPerPassAndFixesBorder()
        {
            var g = TestMeshes.Grid(2);
            g.Vertices[4] = new Point3f(1, 1, 1);
            var m = new GhcSmooth().Run(g, 2).Out<Mesh>(0).Single();
            At(m.Points()[4], 1, 1, 0.81);
            At(m.Points()[1], 1, 0, 0);
            Assert.Equal(9, m.Vertices.Count);
        }
    }
}
