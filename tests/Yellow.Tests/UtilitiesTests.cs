/*
 * xUnit tests that run single Grasshopper components through the TestMeshes extensions. Each test
 * builds small inputs, calls Run with them in input-index order (null leaves an input unset), and
 * reads results with Out, so every check depends on each component's input and output order. A few
 * local builders (Bases, ThreeFacesOnAnEdge) and the Hops helper make the inputs or expected sets.
 * The tests assert exact coordinates worked out by hand, and they assert that bad or missing
 * inputs come back as runtime messages rather than thrown exceptions.
 */
using System;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Xunit;
using static Yellow.Tests.TestMeshes;
using Yellow.Utilities;

namespace Yellow.Tests
{
    public class UtilitiesTests
    {
        // Two curves from the XY plane ending at (1,0,2) and (3,1,5).
        static Curve[] Bases()
        {
            return new Curve[] { new LineCurve(new Point3d(0, 0, 0), new Point3d(1, 0, 2)), new LineCurve(new Point3d(0, 1, 0), new Point3d(3, 1, 5)) };
        }

        // The far end of each extrusion's profile: the base curve's end point carried along the path.
        static Point3d[] Ends(GH_Component c)
        {
            // Zip pairs each output surface with the base curve at the same position and stops at
            // the shorter list, so the order of the surface output must match the order of the
            // curves.
            return c.Out<Surface>(0).Zip(Bases(), (s, b) => s.PointAt(b.Domain.T1, 1)).ToArray();
        }

        static double Hops(Point3d p)
        {
            // Edge hops from (2,2) on Grid(4), whose diagonals run along (1,1).
            double i = p.X - 2, j = p.Y - 2;
            // Example: (3,3) gives i = j = 1 and one diagonal hop; (3,1) gives i = 1, j = -1 and
            // two hops, because no diagonal runs along (1,-1).
            return i * j >= 0 ? Math.Max(Math.Abs(i), Math.Abs(j)) : Math.Abs(i) + Math.Abs(j);
        }

        [Fact]
        public void CoordinatePopulateKeepsGridPointsInsideTheBox()
        {
            // With 5 samples per axis, the end samples sit 1e-5 inside the box faces, so the
            // strict bounds below must still hold for them.
            var pts = new GhcCordinatePopulateInsideGeometry().Run(TestMeshes.Box(0, 0, 0, 2, 2, 2), 5, 5, 5).Out<Point3d>(0);
            Assert.All(pts, p => Assert.True(new[] { p.X, p.Y, p.Z }.All(c => c > 0 && c < 2)));
            // Distinct on Point3d compares exact coordinates, so this only catches points that are
            // repeated exactly.
            Assert.Equal(pts.Count, pts.Distinct().Count());
            // Steps of (2 - 2e-5) / 4 from 1e-5: the 27 points at 0.5, 1 and 1.5 lie inside.
            foreach (double x in new[] { 0.5, 1, 1.5 })
                foreach (double y in new[] { 0.5, 1, 1.5 })
                    foreach (double z in new[] { 0.5, 1, 1.5 })
                        Assert.Contains(pts, p => p.DistanceTo(new Point3d(x, y, z)) < 1e-4);
        }

        [Fact]
        public void RandomPopulateKeepsPointsInsideTheMeshAndRepeatsPerSeed()
        {
            var c = new GhcRandomPopulateInsideGeometry();
            var pts = c.Run(RefineTests.Octahedron(), 300, null).Out<Point3d>(0);
            // The upper bound of 299 means at least one of the 300 candidates must be rejected by
            // the face clearance.
            Assert.InRange(pts.Count, 10, 299);
            // Inside the octahedron and over 0.1 from its faces.
            Assert.All(pts, p => Assert.True(Math.Abs(p.X) + Math.Abs(p.Y) + Math.Abs(p.Z) < 1 - 0.1 * Math.Sqrt(3)));
            // A null seed must give the same points as seed 1, and a different seed must change
            // them.
            Assert.Equal(pts, c.Run(RefineTests.Octahedron(), 300, 1).Out<Point3d>(0));
            Assert.NotEqual(pts, c.Run(RefineTests.Octahedron(), 300, 2).Out<Point3d>(0));
        }

        [Fact]
        public void Extrude2SameHeightBringsEveryEndDownToLowestEndMinusDistance()
        {
            // Direction defaults to "-Z": ends at Z 2 and 5 go by -1 and -4 to Z 1.
            var ends = Ends(new GhcExtrude2SameHeight().Run(Bases(), null, 1.0));
            At(ends[0], 1, 0, 1);
            At(ends[1], 3, 1, 1);
        }

        [Fact]
        public void Extrude2SameHeightDirectionTextPicksAxisAndSense()
        {
            var c = new GhcExtrude2SameHeight();
            // "Z" takes the highest end instead, Z 5, and adds the distance, so both ends reach Z
            // 6.
            var up = Ends(c.Run(Bases(), "Z", 1.0));
            At(up[0], 1, 0, 6);
            At(up[1], 3, 1, 6);
            // "-X" works on X: the lowest end X is 1, and 1 - 1 gives X 0 for both.
            var left = Ends(c.Run(Bases(), "-X", 1.0));
            At(left[0], 0, 0, 2);
            At(left[1], 0, 1, 5);
            // Lowercase text gives no surfaces, so the direction text must match exactly.
            Assert.Empty(c.Run(Bases(), "z", 1.0).Out<Surface>(0));
        }

        [Fact]
        public void CoordinateAxisSpansTheExtremesThroughTheVertexAverage()
        {
            var m = TestMeshes.Box(0, 0, 0, 1, 2, 3);
            // The repeated corner (1,2,3) pulls the average off the box centre without changing
            // the extremes: x sum 5, y sum 10, z sum 15 over 9 vertices.
            m.Vertices.Add(1, 2, 3);
            // Average of the 9 vertices: (5/9, 10/9, 5/3).
            var c = new GhcGeometryCordinateAxis().Run(m);
            Curve x = c.Out<Curve>(0).Single(), y = c.Out<Curve>(1).Single(), z = c.Out<Curve>(2).Single();
            At(x.PointAtStart, 0, 10 / 9.0, 5 / 3.0);
            At(x.PointAtEnd, 1, 10 / 9.0, 5 / 3.0);
            At(y.PointAtStart, 5 / 9.0, 0, 5 / 3.0);
            At(y.PointAtEnd, 5 / 9.0, 2, 5 / 3.0);
            At(z.PointAtStart, 5 / 9.0, 10 / 9.0, 0);
            At(z.PointAtEnd, 5 / 9.0, 10 / 9.0, 3);
        }

        // Three triangles on the edge 0-1 and a fourth on the edge 1-2.
        static Mesh ThreeFacesOnAnEdge()
        {
            var m = new Mesh();
            for (int i = 0; i < 6; i++)
                m.Vertices.Add(i, i * i, 0);
            m.Faces.AddFace(0, 1, 2);
            m.Faces.AddFace(0, 1, 3);
            // Vertices lie at (i, i², 0), so no three of them are collinear. Edge 0-1 is shared by
            // faces 0, 1 and 2, and edge 1-2 by faces 0 and 3.
            m.Faces.AddFace(1, 0, 4);
            m.Faces.AddFace(2, 1, 5);
            return m;
        }

        [Fact]
        public void ManifoldRemovesTheFacesOnAnEdgeOfThreeFaces()
        {
            var r = new GhcManifold().Run(ThreeFacesOnAnEdge()).Out<Mesh>(0).Single();
            // All three faces on edge 0-1 go, including face 0, which also touches the edge 1-2;
            // only face 3 stays.
            Assert.Equal(new[] { new MeshFace(2, 1, 5) }, r.Faces);
        }

        [Fact]
        public void MeshComponentsLeaveTheirInputMeshAsItWas()
        {
            var lifted = TestMeshes.Grid(2);
            lifted.Vertices[4] = new Point3f(1, 1, 1);
            var repeated = TestMeshes.Box(0, 0, 0, 1, 1, 1);
            repeated.Faces.AddFace(3, 2, 1, 0);
            // Each run gives the mesh and one value as the first two inputs; null leaves the
            // second input unset.
            var runs = new (GH_Component, Mesh, object)[]
            {
                (new GhcButterflySubdivision(), TestMeshes.Box(0, 0, 0, 1, 1, 1), 1), (new GhcLoopSubdivision(), TestMeshes.Box(0, 0, 0, 1, 1, 1), 1),
                (new GhcSmooth(), lifted, 1), (new GhcMeshFillHoles(), TestMeshes.OpenBox(0, 0, 0, 1, 1, 1), null),
                (new GhcMeshCullDuplicateFaces(), repeated, null), (new GhcManifold(), ThreeFacesOnAnEdge(), null),
                (new Yellow.Voxel.GhcVoxelizeGeometry(), TestMeshes.Box(0, 0, 0, 2, 2, 2), 1.0),
            };
            foreach (var (c, m, value) in runs)
            {
                // The points and faces are copied into new lists before the solve, so any edit the
                // component makes to the input mesh itself shows up as a difference below.
                var points = m.Points();
                var faces = m.Faces.ToList();
                c.Run(m, value);
                Assert.Empty(c.RuntimeMessages(GH_RuntimeMessageLevel.Error));
                Assert.Equal(points, m.Points());
                Assert.Equal(faces, m.Faces);
            }
        }

        [Fact]
        public void CullDuplicateFacesKeepsTheFirstOfARepeatedFace()
        {
            var m = TestMeshes.Box(0, 0, 0, 1, 1, 1);
            // The added face has the bottom face's vertices in reverse order, so the duplicate
            // test must ignore orientation.
            m.Faces.AddFace(3, 2, 1, 0);
            var r = new GhcMeshCullDuplicateFaces().Run(m).Out<Mesh>(0).Single();
            // The result must equal a fresh box face for face, so the first copy is kept with its
            // original winding and position.
            Assert.Equal(TestMeshes.Box(0, 0, 0, 1, 1, 1).Faces, r.Faces);
        }

        [Fact]
        public void FillHolesClosesAnOpenBoxWithOutwardTriangles()
        {
            var r = new GhcMeshFillHoles().Run(TestMeshes.OpenBox(0, 0, 0, 1, 1, 1)).Out<Mesh>(0).Single();
            Assert.True(r.IsClosed);
            Assert.Equal(7, r.Faces.Count);
            var p = r.Points();
            // New faces come after the five left from the open box, and both must span the top rim
            // at Z 1.
            foreach (var f in r.Faces.Skip(5))
            {
                Assert.True(new[] { f.A, f.B, f.C }.All(v => p[v].Z == 1));
                // A positive Z of the cross product means counter-clockwise winding seen from
                // above, that is, facing out of the top.
                Assert.True(Vector3d.CrossProduct(p[f.B] - p[f.A], p[f.C] - p[f.A]).Z > 0);
            }
        }

        [Fact]
        public void PatchFillsTheSplitPolylineWithTriangles()
        {
            var sq = new PolylineCurve(new[] { new Point3d(0, 0, 0), new Point3d(2, 0, 0), new Point3d(2, 2, 0), new Point3d(0, 2, 0), new Point3d(0, 0, 0) });
            // Tolerance 1 splits each side of 2 in two: 8 boundary points, 6 triangles.
            var m = new GhcMeshPatch().Run(sq, null).Out<Mesh>(0).Single();
            Assert.Equal(8, m.Vertices.Count);
            Assert.Equal(6, m.Faces.Count);
            var p = m.Points();
            // The triangle areas must add up to the square's area of 4, as they do when the
            // triangles cover it without overlapping.
            Assert.Equal(4, m.Faces.Sum(f => Vector3d.CrossProduct(p[f.B] - p[f.A], p[f.C] - p[f.A]).Length / 2), 5);
        }

        [Fact]
        public void PipeRingsTheCurveAtTheRadius()
        {
            var m = new GhcMeshPipe().Run(new LineCurve(new Point3d(0, 0, 0), new Point3d(0, 0, 2)), 0.5).Out<Mesh>(0).Single();
            // Defaults: 4 segments, no caps, so two rings of 4 and 4 quads.
            Assert.Equal(8, m.Vertices.Count);
            Assert.Equal(4, m.Faces.Count);
            Assert.False(m.IsClosed);
            Assert.All(m.Points(), p => Assert.Equal(0.5, Math.Sqrt(p.X * p.X + p.Y * p.Y), 5));
            // The only Z values are 0 and 2, so both rings sit at the curve's ends.
            Assert.Equal(new[] { 0.0, 2.0 }, m.Points().Select(p => p.Z).Distinct().OrderBy(z => z));
        }

        [Fact]
        public void PipeCapTypeOutsideZeroToThreeLeavesThePipeOpen()
        {
            var line = new LineCurve(new Point3d(0, 0, 0), new Point3d(0, 0, 2));
            // The cap type is the fifth input; inputs 2 and 3 stay unset.
            Mesh Pipe(int cap) => new GhcMeshPipe().Run(line, 0.5, null, null, cap).Out<Mesh>(0).Single();
            Mesh none = Pipe(0), outside = Pipe(5);
            Assert.False(outside.IsClosed);
            // Cap type 5 must match cap type 0 in its points and face count.
            Assert.Equal(none.Points(), outside.Points());
            Assert.Equal(none.Faces.Count, outside.Faces.Count);
            foreach (int cap in new[] { 1, 2, 3 })
                Assert.True(Pipe(cap).IsClosed);
        }

        [Fact]
        public void VertexNeighboursRingOneGivesEachNeighbourOnce()
        {
            // Index 12 of the 5 by 5 grid is i = 12 % 5 = 2, j = 12 / 5 = 2, which is the point
            // (2,2) that Hops measures from.
            var c = new GhcMeshVertexNeighbours().Run(TestMeshes.Grid(4), 12, 1);
            At(c.Out<Point3d>(1).Single(), 2, 2, 0);
            var expected = TestMeshes.Grid(4).Points().Where(p => Hops(p) == 1).OrderBy(p => p);
            // Sorting both sides allows any output order; comparing the full lists also catches a
            // neighbour given twice. The expected ring is the 4 axis neighbours plus (1,1) and
            // (3,3).
            Assert.Equal(expected, c.Out<Point3d>(0).OrderBy(p => p));
        }

        [Fact]
        public void VertexNeighboursRingZeroGivesNoneAndRingTwoEachVertexOnceWithoutCentre()
        {
            var c = new GhcMeshVertexNeighbours();
            Assert.Empty(c.Run(TestMeshes.Grid(4), 12, 0).Out<Point3d>(0));
            var two = c.Run(TestMeshes.Grid(4), 12, 2).Out<Point3d>(0);
            var expected = TestMeshes.Grid(4).Points().Where(p => Hops(p) > 0 && Hops(p) <= 2).OrderBy(p => p).ToList();
            // Sixteen points have i·j ≥ 0 and lie within 2 hops, after taking out the centre, and
            // (1,-1) and (-1,1) add 2, for 18.
            Assert.Equal(18, expected.Count);
            Assert.Equal(expected, two.OrderBy(p => p));
        }

        [Fact]
        public void VertexNormalGivesTheStoredNormalOfEachVertex()
        {
            var n = new GhcMeshVerticyNormal().Run(TestMeshes.Box(0, 0, 0, 1, 1, 1)).Out<Vector3d>(0);
            Assert.Equal(8, n.Count);
            double k = 1 / Math.Sqrt(3);
            // Adding the vector to the origin lets At check its components; corner 0 averages the
            // normals of its three faces, -X, -Y and -Z.
            At(Point3d.Origin + n[0], -k, -k, -k);
            At(Point3d.Origin + n[6], k, k, k);
        }

        [Fact]
        public void ProjectCarriesTheCurveAlongTheDirectionOntoTheFirstFace()
        {
            var c = new GhcProject().Run(TestMeshes.Box(0, 0, 0, 2, 2, 1), new LineCurve(new Point3d(0.5, 1, 5), new Point3d(1.5, 1, 5)), new Vector3d(0, 0, -1), 0.5);
            var r = (PolylineCurve)c.Out<Curve>(0).Single();
            // The projected unit-long line comes back as three points, with both ends on the top
            // face at Z 1.
            Assert.Equal(3, r.PointCount);
            At(r.PointAtStart, 0.5, 1, 1);
            At(r.PointAtEnd, 1.5, 1, 1);
        }

        [Fact]
        public void MissingNormalsNegativeMassAndMissingDirectionStopTheSolve()
        {
            var bare = new Mesh();
            bare.Vertices.Add(0, 0, 0);
            bare.Vertices.Add(1, 0, 0);
            bare.Vertices.Add(0, 1, 0);
            bare.Faces.AddFace(0, 1, 2);
            var n = new GhcMeshVerticyNormal().Run(bare);
            // A triangle mesh without stored normals must end in a caught exception message and
            // leave the output empty.
            Assert.StartsWith("Solution exception:", n.RuntimeMessages(GH_RuntimeMessageLevel.Error).Single());
            Assert.Empty(n.Outputs[0].Data);
            var r = new GhcRandomPopulateInsideGeometry().Run(RefineTests.Octahedron(), -1);
            Assert.StartsWith("Solution exception:", r.RuntimeMessages(GH_RuntimeMessageLevel.Error).Single());
            var p = new GhcProject().Run(TestMeshes.Box(0, 0, 0, 1, 1, 1), new LineCurve(new Point3d(0, 0, 2), new Point3d(1, 1, 2)));
            // A missing Direction input is only a warning about collecting data, but the solve
            // still produces nothing.
            Assert.Equal("Input parameter Direction failed to collect data", p.RuntimeMessages(GH_RuntimeMessageLevel.Warning).Single());
            Assert.Empty(p.Outputs[0].Data);
        }
    }
}
