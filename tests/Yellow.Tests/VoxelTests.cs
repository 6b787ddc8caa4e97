/*
 * Runs each voxel component on small hand-built inputs and checks the meshes, tree paths and
 * runtime messages it produces. Test voxels come from two helpers. Cell builds the box of an
 * integer grid index with a given edge. Vox builds a box from a half edge and a centre. Geometry
 * is checked through bounding boxes, centroids compared with a tolerance, and the distance between
 * the first two vertices taken as the edge length, with ClosedOutward as a shared
 * closed-and-outward test.
 */
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Xunit;
using static Yellow.Tests.TestMeshes;
using Yellow.Voxel;
using Yellow.Voxel.Voxeltype;

namespace Yellow.Tests
{
    public class VoxelTests
    {
        [Fact]
        public void ConstructSingleVoxelSpansThePointPlusAndMinusTheSize()
        {
            // Here 0.5 works as a half edge: point (1,2,3) gives a box from (0.5,1.5,2.5) to
            // (1.5,2.5,3.5), so the edge is 1.
            var c = new GhcConstructSingleVoxel().Run(new Point3d(1, 2, 3), 0.5);
            var box = c.Out<Mesh>(0).Single().GetBoundingBox(true);
            Assert.Equal(new Point3d(0.5, 1.5, 2.5), box.Min);
            Assert.Equal(new Point3d(1.5, 2.5, 3.5), box.Max);
        }

        [Fact]
        public void ExtendVoxelMinusXPlacesTwoSameSizeVoxelsOneAndTwoEdgesLower()
        {
            // Vox with half 1 at x 5 is a voxel of edge 2 spanning x 4..6. Two steps along -X give
            // centres 3 then 1, nearest first.
            var v = new GhcExtendVoxel().Run(Vox(1, 5, 0, 0), "-X", 2).Out<Mesh>(0);
            Assert.Equal(2, v.Count);
            Near(new Point3d(3, 0, 0), v[0].Centroid());
            Near(new Point3d(1, 0, 0), v[1].Centroid());
            // Vertices 0 and 1 are taken to share an edge, so their distance is the edge length; 5
            // is the decimal precision of the comparison.
            Assert.All(v, m => Assert.Equal(2, m.Vertices[0].DistanceTo(m.Vertices[1]), 5));
        }

        [Fact]
        public void ExtendVoxels2SameHeightZFillsLowerVoxelUpToTheHighestInItsOwnBranch()
        {
            // Cells (0,0,0) and (1,0,3) of edge 1 have centre Z 0.5 and 3.5, so only branch 0, the
            // lower voxel, gets output.
            var c = new GhcExtendVoxels2SameHeight().Run(new[] { Cell(1, 0, 0, 0), Cell(1, 1, 0, 3) }, "Z");
            Assert.Equal(new[] { 0 }, c.Outputs[0].Paths.Select(p => p.Index));
            var v = c.Out<Mesh>(0);
            // Filling up from centre 0.5 to 3.5 adds copies one edge apart at 1.5, 2.5 and 3.5,
            // all in the column x 0.5, y 0.5.
            Assert.Equal(new[] { 1.5, 2.5, 3.5 }, v.Select(m => m.Centroid().Z));
            Assert.All(v, m => Near(new Point3d(0.5, 0.5, m.Centroid().Z), m.Centroid()));
            Assert.All(v, m => Assert.Equal(1, m.Vertices[0].DistanceTo(m.Vertices[1]), 5));
        }

        [Fact]
        public void GridizeVoxelSnapsCentresToCellsOfTheFirstEdgeAndDropsDuplicates()
        {
            // A Mesh[] alone would bind as Run's params array, so mesh lists go in as List.
            // Edge 2: centre x 3 and 3.4 share cell 1 (x 2..4); x -1 floors to cell -1 (x -2..0).
            var c = new GhcGridizeVoxel().Run(new[] { Vox(1, 3, 1, 1), Vox(1, -1, 1, 1), Vox(0.5, 3.4, 1.2, 0.6) }.ToList());
            // Sorting by Min.X makes the checks independent of the order the component emits boxes
            // in.
            var boxes = c.Out<Mesh>(0).Select(m => m.GetBoundingBox(true)).OrderBy(b => b.Min.X).ToList();
            Assert.Equal(2, boxes.Count);
            Assert.Equal(new Point3d(-2, 0, 0), boxes[0].Min);
            // In Y and Z the centres 1, 1 and 1.2, 0.6 all floor to cell 0 with edge 2, so both
            // boxes span 0..2 there; the third voxel's own edge of 1 is not used.
            Assert.Equal(new Point3d(0, 2, 2), boxes[0].Max);
            Assert.Equal(new Point3d(2, 0, 0), boxes[1].Min);
            Assert.Equal(new Point3d(4, 2, 2), boxes[1].Max);
        }

        [Fact]
        public void MergeVoxelJoinsTouchingVoxelsIntoOneClosedSkinWithoutTheSharedFaces()
        {
            var m = new GhcMergeVoxel().Run(new[] { Cell(1, 0, 0, 0), Cell(1, 1, 0, 0) }.ToList()).Out<Mesh>(0).Single();
            // Two unit cubes have 12 faces; removing the two shared walls at x 1 leaves 10.
            Assert.Equal(10, m.Faces.Count);
            // 16 is the two cubes' 8 vertices each, so the corners at x 1 appear once per cube.
            Assert.Equal(16, m.Vertices.Count);
            // The exact x == 1 comparison holds because cells of edge 1 put the shared wall
            // exactly at 1.
            Assert.DoesNotContain(Enumerable.Range(0, 10), i => m.Faces.GetFaceCenter(i).X == 1);
            Assert.Equal(new Point3d(2, 1, 1), m.GetBoundingBox(true).Max);
            ClosedOutward(m);
        }

        [Fact]
        public void MergeVoxelDropsSharedWallsWhoseCentresDifferByRounding()
        {
            // Half edge 0.15 at x 0.2 and 0.5: the shared wall at x 0.35 lands on neighbouring floats.
            var m = new GhcMergeVoxel().Run(new[] { Vox(0.15, 0.2, 0, 0), Vox(0.15, 0.5, 0, 0) }.ToList()).Out<Mesh>(0).Single();
            // Ten faces means both walls were still paired and dropped despite the rounding, as
            // with exact walls.
            Assert.Equal(10, m.Faces.Count);
        }

        [Fact]
        public void MergeVoxelDropsEveryCoincidentFaceSoADuplicatedVoxelVanishes()
        {
            // Each coincident face of the copy removes its partner, so two identical cubes cancel
            // all 12 faces and leave an empty mesh, not one cube.
            var m = new GhcMergeVoxel().Run(new[] { Cell(1, 0, 0, 0), Cell(1, 0, 0, 0) }.ToList()).Out<Mesh>(0).Single();
            Assert.Equal(0, m.Faces.Count);
            Assert.Equal(0, m.Vertices.Count);
        }

        [Fact]
        public void SortVoxelsGroupsColumnsByXYInFirstOrderAndPutsTheHighestFirst()
        {
            // Columns are keyed by X and Y: a, top and mid share (0,0), and b stands alone at
            // (1,0).
            Mesh a = Cell(1, 0, 0, 0), b = Cell(1, 1, 0, 0), top = Cell(1, 0, 0, 2), mid = Cell(1, 0, 0, 1);
            var c = new GhcSortVoxels().Run(new[] { a, b, top, mid }.ToList());
            Assert.Equal(new[] { 0, 1 }, c.Outputs[0].Paths.Select(p => p.Index));
            // Inside a column the order is by falling Z, top (z 2), mid (z 1), then a (z 0),
            // whatever the input order.
            Assert.Equal(new object[] { top, mid, a }, c.Outputs[0].Branches[0]);
            Assert.Equal(new object[] { b }, c.Outputs[0].Branches[1]);
        }

        [Fact]
        public void VoxelFromPointsGivesOneBoxPerOccupiedCellFlooringNegatives()
        {
            // With edge 2, x 3.9 and 3 both floor to cell 1 (x 2..4), while -0.5 floors to -1 (x
            // -2..0), not 0 as truncation would give; y and z 0.1 and 1 floor to cell 0.
            var pts = new[] { new Point3d(3.9, 0.1, 0.1), new Point3d(-0.5, 0.1, 0.1), new Point3d(3, 1, 1) };
            var boxes = new GhcVoxelFromPoints().Run(pts, 2.0).Out<Mesh>(0)
                .Select(m => m.GetBoundingBox(true)).OrderBy(b => b.Min.X).ToList();
            Assert.Equal(2, boxes.Count);
            Assert.Equal(new Point3d(-2, 0, 0), boxes[0].Min);
            Assert.Equal(new Point3d(0, 2, 2), boxes[0].Max);
            Assert.Equal(new Point3d(2, 0, 0), boxes[1].Min);
            Assert.Equal(new Point3d(4, 2, 2), boxes[1].Max);
        }

        [Fact]
        public void VoxelFromPointsMergedBuildsOneClosedOutwardSkinOfTwoCells()
        {
            // With edge 1, (0.5,0.5,0.5) falls in cell 0 and (1.2,0.3,0.7) in cell (1,0,0), so the
            // two cells touch.
            var pts = new[] { new Point3d(0.5, 0.5, 0.5), new Point3d(1.2, 0.3, 0.7) };
            var m = new GhcVoxelFromPointsMerged().Run(pts, 1.0).Out<Mesh>(0).Single();
            Assert.Equal(10, m.Faces.Count);
            // 40 is four per face over the 10 remaining faces, so each face carries its own
            // corners here, unlike the 16 in the merge test.
            Assert.Equal(40, m.Vertices.Count);
            var box = m.GetBoundingBox(true);
            Assert.Equal(new Point3d(0, 0, 0), box.Min);
            Assert.Equal(new Point3d(2, 1, 1), box.Max);
            ClosedOutward(m);
        }

        [Fact]
        public void VoxelNeighboursReportsAxisNeighboursInTheOutputsAsWired()
        {
            // Index 4 (cell 2,0,0) is two edges away and index 5 a diagonal: neither is reported.
            var all = new[] { Cell(1, 0, 0, 0), Cell(1, 1, 0, 0), Cell(1, 0, 1, 0), Cell(1, 0, 0, -1), Cell(1, 2, 0, 0), Cell(1, 1, 1, 0) };
            // Index 0 is the voxel queried. Its axis neighbours (1,0,0), (0,1,0) and (0,0,-1) sit
            // at list indices 1, 2 and 3.
            var c = new GhcVoxelNeighbours().Run(all, 0);
            // Each of the six outputs holds one nullable index, which is null when no voxel lies
            // on that side.
            var outs = Enumerable.Range(0, 6).Select(i => c.Out<int?>(i).Single()).ToArray();
            // Outputs: Right gets +X, Left -X, Up +Y, Down -Y, Top +Z, Bottom -Z.
            Assert.Equal(new int?[] { 1, null, 2, null, null, 3 }, outs);
            // Edge 0.7: the cell two edges away (1.4) is not taken for the adjacent one.
            var row = new[] { Cell(0.7, 0, 0, 0), Cell(0.7, 1, 0, 0), Cell(0.7, 2, 0, 0) };
            Assert.Equal(1, new GhcVoxelNeighbours().Run(row, 0).Out<int?>(0).Single());
        }

        [Fact]
        public void VoxelNeighboursIndexOutsideTheListIsASolutionError()
        {
            // Index 3 in a one-item list fails inside the solve. The failure shows up as an error
            // message and an empty output 0, not as an exception in the test.
            var c = new GhcVoxelNeighbours().Run(new[] { Cell(1, 0, 0, 0) }, 3);
            Assert.StartsWith("Solution exception:", c.RuntimeMessages(GH_RuntimeMessageLevel.Error).Single());
            Assert.Empty(c.Outputs[0].Data);
        }

        [Fact]
        public void VoxelizeGeometryFillsTheInnerCellsOnTheShiftedGridAndNothingOutside()
        {
            // Box 0.5..3.5, size 1: samples at 0.50001 + k. Those at 1.5 and 2.5 give cells 1..2;
            // the 0.50001 layer sits on the tolerance (cell 0 or not) and 3.50001 is outside.
            var mins = new GhcVoxelizeGeometry().Run(TestMeshes.Box(0.5, 0.5, 0.5, 3.5, 3.5, 3.5), 1.0).Out<Mesh>(0)
                .Select(m => m.GetBoundingBox(true)).Select(b => { Assert.Equal(b.Min + new Vector3d(1, 1, 1), b.Max); return b.Min; }).ToList();
            // Cells 1 and 2 on every axis lie strictly inside the box, so all 2 x 2 x 2 = 8
            // corners must be present.
            for (int x = 1; x <= 2; x++)
                for (int y = 1; y <= 2; y++)
                    for (int z = 1; z <= 2; z++)
                        Assert.Contains(new Point3d(x, y, z), mins);
            // Only 0, 1 and 2 are allowed per axis; a 3 would mean the 3.50001 layer outside the
            // box was filled.
            Assert.All(mins, p => Assert.True(new[] { p.X, p.Y, p.Z }.All(v => v == 0 || v == 1 || v == 2)));
            Assert.Equal(mins.Count, mins.Distinct().Count());
        }

        [Fact]
        public void VoxelizeGeometrySizeZeroIsAnErrorWithNoVoxels()
        {
            var c = new GhcVoxelizeGeometry().Run(TestMeshes.Box(0, 0, 0, 2, 2, 2), 0.0);
            // Exactly one error is expected, with this exact text.
            Assert.Equal(new[] { "The voxel size must not be zero" }, c.RuntimeMessages(GH_RuntimeMessageLevel.Error));
            Assert.Empty(c.Outputs[0].Data);
        }

        [Fact]
        public void VoxelIndexToBoxSpansTheCellAndToPointIsItsCentre()
        {
            // With edge 2 and index (1,0,3), the near corner is index times edge, (2,0,6), and the
            // far corner adds one edge.
            var i = new VoxelIndex(2, 1, 0, 3);
            var m = i.ToBox();
            var box = m.GetBoundingBox(true);
            Assert.Equal(new Point3d(2, 0, 6), box.Min);
            Assert.Equal(new Point3d(4, 2, 8), box.Max);
            Assert.Equal(new Point3d(3, 1, 7), i.ToPoint());
            Assert.Equal(2, m.Vertices[0].DistanceTo(m.Vertices[1]), 5);
            Assert.Equal(8, m.Vertices.Count);
            // Eight vertices and six quads means a single cube with shared corners.
            Assert.Equal(6, m.Faces.Count(f => f.IsQuad));
            ClosedOutward(m);
        }

        [Fact]
        public void ExtendVoxelDirectionTextPicksTheAxisAndIgnoresUnknownText()
        {
            // Each direction moves the voxel by its edge, 2, along one axis, so centre (1,1,1)
            // goes to (1,1,1) + 2v.
            var dirs = new[] { ("X", new Vector3d(1, 0, 0)), ("Y", new Vector3d(0, 1, 0)), ("Z", new Vector3d(0, 0, 1)),
                ("-Y", new Vector3d(0, -1, 0)), ("-Z", new Vector3d(0, 0, -1)) };
            foreach (var (d, v) in dirs)
                Near(new Point3d(1, 1, 1) + 2 * v, new GhcExtendVoxel().Run(Vox(1, 1, 1, 1), d, 1).Out<Mesh>(0).Single().Centroid());
            // Direction text is case-sensitive: lowercase z matches no axis and gives no voxels.
            Assert.Empty(new GhcExtendVoxel().Run(Vox(1, 1, 1, 1), "z", 2).Out<Mesh>(0));
        }

        [Fact]
        public void ExtendVoxels2SameHeightFillsEachDirectionToItsExtremeAndIgnoresUnknownText()
        {
            // Centres 0.5 and 2.5 on every axis: the voxel at the far end gets two copies, the other none.
            var set = new[] { Cell(1, 0, 0, 0), Cell(1, 2, 2, 2) };
            // Null direction text is expected to act as -Z, unlike the unknown text "up" below,
            // which yields no paths.
            var dirs = new[] { ("X", new Vector3d(1, 0, 0)), ("-X", new Vector3d(-1, 0, 0)), ("Y", new Vector3d(0, 1, 0)),
                ("-Y", new Vector3d(0, -1, 0)), ((string)null, new Vector3d(0, 0, -1)) };
            foreach (var (d, v) in dirs)
            {
                var c = new GhcExtendVoxels2SameHeight().Run(set, d);
                // A positive direction fills voxel 0 (centre 0.5) up to 2.5, and a negative one
                // fills voxel 1 (centre 2.5) down to 0.5.
                int from = v.X + v.Y + v.Z > 0 ? 0 : 1;
                Assert.Equal(new[] { from }, c.Outputs[0].Paths.Select(p => p.Index));
                var centres = c.Out<Mesh>(0).Select(m => m.Centroid()).ToList();
                Assert.Equal(2, centres.Count);
                // Copies come out nearest first, one edge and then two edges from the source
                // centre.
                Near(set[from].Centroid() + v, centres[0]);
                Near(set[from].Centroid() + 2 * v, centres[1]);
            }
            Assert.Empty(new GhcExtendVoxels2SameHeight().Run(set, "up").Outputs[0].Paths);
        }

        [Fact]
        public void ExtendVoxels2SameHeightDistanceScalesTheLevelAndCopiesStillStepInTheDirection()
        {
            // Lowest Z 2 with Distance 0.5 gives level 3: z 5 steps down to 4 and 3, z 2 steps down
            // once (to 1), as the gap is taken unsigned.
            var c = new GhcExtendVoxels2SameHeight().Run(new[] { Vox(0.5, 0, 0, 2), Vox(0.5, 0, 0, 5) }, "-Z", 0.5);
            // Neither voxel sits at level 3, so both branches get output: branch 0 gets one copy
            // at 1, and branch 1 gets 4 then 3, each one edge of 1 apart.
            Assert.Equal(new[] { 0, 1 }, c.Outputs[0].Paths.Select(p => p.Index));
            Assert.Equal(new[] { 1.0 }, c.Outputs[0].Branches[0].Select(m => ((Mesh)m).Centroid().Z));
            Assert.Equal(new[] { 4.0, 3.0 }, c.Outputs[0].Branches[1].Select(m => ((Mesh)m).Centroid().Z));
        }

        [Fact]
        public void VoxelFromPointsMergedBelowSizeOneMatchesCellsByToleranceNotCeiling()
        {
            // Size 0.5: Ceiling would merge centres 0.25 and 0.75; method B keeps the two cells apart.
            var pts = new[] { new Point3d(0.1, 0.1, 0.1), new Point3d(0.6, 0.4, 0.2) };
            // Cells 0 and (1,0,0) of edge 0.5 touch, so ten faces and a box of 1 by 0.5 by 0.5 are
            // expected.
            var m = new GhcVoxelFromPointsMerged().Run(pts, 0.5).Out<Mesh>(0).Single();
            Assert.Equal(10, m.Faces.Count);
            var box = m.GetBoundingBox(true);
            Assert.Equal(new Point3d(0, 0, 0), box.Min);
            Assert.Equal(new Point3d(1, 0.5, 0.5), box.Max);
            ClosedOutward(m);
        }

        /// <summary>
        /// Builds the box of grid cell (x,y,z): it spans index times size up to one edge further on
        /// each axis.
        /// </summary>
        static Mesh Cell(double size, int x, int y, int z) => new VoxelIndex(size, x, y, z).ToBox();

        /// <summary>
        /// Builds a box centred on (x,y,z) from a half edge, so Vox(1, ...) has an edge of 2.
        /// </summary>
        static Mesh Vox(double half, double x, double y, double z) => new VoxelMesh(half, new Point3d(x, y, z)).ToRhinoMesh();

        static void Near(Point3d expected, Point3d actual) => At(actual, expected.X, expected.Y, expected.Z);

        // Closed, and every face normal points away from the centre of the (box-shaped) mesh.
        static void ClosedOutward(Mesh m)
        {
            Assert.True(m.IsClosed);
            // Normals are recomputed first, so the check follows the current face winding rather
            // than any stored normals.
            m.FaceNormals.ComputeFaceNormals();
            var b = m.GetBoundingBox(true);
            var centre = (b.Min + b.Max) / 2;
            // A positive dot product of the normal and the centre-to-face vector means the face
            // points outward. This test holds only for convex, box-like meshes such as these.
            for (int i = 0; i < m.Faces.Count; i++)
                Assert.True((Vector3d)m.FaceNormals[i] * (m.Faces.GetFaceCenter(i) - centre) > 0, "face " + i + " points inward");
        }
    }
}
