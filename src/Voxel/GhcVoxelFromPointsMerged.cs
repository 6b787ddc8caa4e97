/*
 * Turns a list of points into one mesh holding only the outer faces of the grid cells those points
 * fall in, as a Grasshopper component. Each point is snapped to an integer cell index by flooring
 * its coordinates divided by the size, and each distinct index yields one cell point. Each cell
 * point and its six neighbours one size away form a candidate list, and each candidate is flagged
 * when it matches a cell point. The list is sorted three ways, so that neighbours along Z, then X,
 * then Y sit next to each other, and a square face is emitted wherever a flagged entry borders an
 * unflagged one. Sizes of 1 or more match candidates by comparing ceilings, and smaller sizes use
 * a narrow relative band.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Grasshopper.Kernel;
using Rhino.Geometry;
using System.Linq;

// ReSharper disable once CheckNamespace

namespace Yellow.Voxel
{
    /// <summary>
    /// All the work happens in SolveInstance, and the component keeps no state between solutions.
    /// </summary>
    public class GhcVoxelFromPointsMerged : GH_Component
    {
        /// <summary>
        /// Registers the display name, nickname, description, category "Yellow" and subcategory
        /// "Voxel" under which the component appears in Grasshopper.
        /// </summary>
        public GhcVoxelFromPointsMerged()
          : base("Merged Voxel From Points", "Voxel(M)", "Make merged voxels from points.", "Yellow", "Voxel")
        {

        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // List access, so one solution receives every point at once, and neighbouring cells
            // can only be detected within that one list.
            pManager.AddPointParameter("Points", "P", "Input Points", GH_ParamAccess.list);
            // Item access: one edge length applies to all cells in this solution.
            pManager.AddNumberParameter("Size", "S", "Voxel Size", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Item access: every face from every cell goes into this single mesh.
            pManager.AddMeshParameter("Voxels", "V", "Voxels", GH_ParamAccess.item);
        }

        /// <summary>
        /// Each quad gets four fresh vertices and no vertices are welded, so two faces meeting at
        /// an edge do not share vertices in the output mesh.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var points = new List<Point3d>();
            // The return values of GetDataList and GetData are ignored, so a missing input leaves
            // the list empty or the size at its initial value.
            DA.GetDataList(0, points);
            var size = 0.0;
            // Because size starts at 0.0, a size that GetData never assigns is caught by the zero
            // check that follows.
            DA.GetData(1, ref size);
            // Only zero is rejected here, which avoids dividing by zero below. A negative size
            // passes this check and goes to the second branch, because it is below 1.0.
            if (size == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "The voxel size must not be zero");
                return;
            }

            // A hash set keeps one entry for each index that VoxelIndex equality treats as
            // distinct, so many points in one cell produce that cell once.
            var set = new HashSet<VoxelIndex>();

            // The division is done once, and the loop then multiplies by these reciprocals.
            var px = 1.0 / size;
            var py = 1.0 / size;
            var pz = 1.0 / size;
            foreach (var p in points)
            {
                // Floor rather than truncation keeps negative coordinates in the correct cell.
                // With size 2, X = 3.5 gives 1.75, so the index is 1; X = -0.5 gives -0.25, so the
                // index is -1, where a plain int cast would give 0.
                int x = (int)Math.Floor(p.X * px);
                int y = (int)Math.Floor(p.Y * py);
                int z = (int)Math.Floor(p.Z * pz);

                var index = new VoxelIndex(size, x, y, z);
                set.Add(index);
            }

            // These cell points are the reference set: every candidate below is checked against
            // them to decide whether it is occupied.
            var boxPoints = new List<Point3d>(set.Count);
            foreach (var voxel in set)
            {
                boxPoints.Add(voxel.ToPoint());
            }
            // Both branches write into this single mesh, and it is the only output.
            var m = new Mesh();
            // The two branches differ only in how a candidate is matched to a cell point: by
            // ceiling for sizes of 1 or more, and by a relative band otherwise.
            if (size >= 1.0)
            {
                //methodA
                var listTemp = new List<Point3d>();
                // Each cell adds itself and its six axis neighbours, so every face position has an
                // entry on both sides. For a single cell at (0,0,0) with size 2, the column along
                // Z holds (0,0,-2), (0,0,0) and (0,0,2).
                foreach(var sp in boxPoints)
                {
                    listTemp.Add(sp);
                    listTemp.Add(new Point3d(sp.X, sp.Y, sp.Z + size));
                    listTemp.Add(new Point3d(sp.X, sp.Y, sp.Z - size));
                    listTemp.Add(new Point3d(sp.X, sp.Y + size, sp.Z));
                    listTemp.Add(new Point3d(sp.X, sp.Y - size, sp.Z));
                    listTemp.Add(new Point3d(sp.X + size, sp.Y, sp.Z));
                    listTemp.Add(new Point3d(sp.X - size, sp.Y, sp.Z));
                }
                listTemp.Distinct().ToList();
                // Point3d's comparison orders by X, then Y, then Z, so entries sharing X and Y
                // become consecutive and rise in Z, which is the layout the Z-face pass relies on.
                listTemp.Sort();
                // One flag per entry of the sorted list, at the same index. True means the entry
                // matched a cell point, that is, it lies inside an occupied cell.
                var listSortX = new List<bool>(listTemp.Count);
                for (int i=0; i < listTemp.Count; i++)
                {
                    listSortX.Add(false);
                }
                // This compares every candidate with every cell point, so the work grows with the
                // product of the two counts.
                for (int i = 0; i < listTemp.Count; i++)
                {
                    for (int j = 0; j < boxPoints.Count; j++)
                    {
                        // Two coordinates match when their ceilings are equal. For example, 1.3
                        // and 2.0 both ceil to 2 and so count as the same cell position.
                        if (Math.Ceiling(listTemp[i].X) == Math.Ceiling(boxPoints[j].X) && Math.Ceiling(listTemp[i].Y) == Math.Ceiling(boxPoints[j].Y) && Math.Ceiling(listTemp[i].Z) == Math.Ceiling(boxPoints[j].Z))
                        {
                            // Removing the entry and inserting true at the same index sets this
                            // one flag and leaves the other indices where they were.
                            listSortX.RemoveAt(i);
                            listSortX.Insert(i, true);
                        }
                    }
                }
                var listXPlus = new List<Point3d>();
                // Half the edge length: face corners sit this far from the cell point along each
                // axis.
                var negaSize = size / 2;
                // Each pass looks at one entry and the entries just after and just before it in
                // sorted order, and a face appears only at a border between an occupied and an
                // unoccupied entry.
                for (int i = 0; i < listTemp.Count-1;i++)
                {
                    // Occupied entry followed, in the same X/Y column, by an unoccupied one higher
                    // in Z: the top of a cell is exposed. In the single-cell example, (0,0,0)
                    // followed by (0,0,2) gives a quad at z = 1.
                    if (listTemp[i].X == listTemp[i + 1].X && listTemp[i].Y == listTemp[i + 1].Y && listTemp[i].Z != listTemp[i + 1].Z && listSortX[i+1]==false && listSortX[i] == true)
                    {
                        Point3d p = listTemp[i];
                        // The quad is added straight into m, so its face indices are offset by the
                        // vertices already in the mesh.
                        var cnt = m.Vertices.Count;
                        // The corners go counter-clockwise when seen from +Z, so the face faces
                        // upward.
                        m.Vertices.Add(p.X+ negaSize, p.Y -negaSize, p.Z + negaSize);
                        m.Vertices.Add(p.X+ negaSize, p.Y + negaSize, p.Z + negaSize);
                        m.Vertices.Add(p.X- negaSize, p.Y + negaSize, p.Z+ negaSize);
                        m.Vertices.Add(p.X- negaSize, p.Y - negaSize, p.Z + negaSize);
                        m.Faces.AddFace(cnt, cnt + 1, cnt + 2, cnt + 3);
                    }
                    // Index 0 has no previous entry, so the downward check starts at index 1.
                    if (i == 0) continue;
                    else
                    {
                        // Occupied entry preceded in its column by an unoccupied one lower in Z:
                        // the bottom of a cell is exposed, at z minus half the size.
                        if (listTemp[i].X == listTemp[i-1].X && listTemp[i].Y == listTemp[i-1].Y && listTemp[i].Z != listTemp[i-1].Z && listSortX[i-1] == false && listSortX[i] == true)
                        {
                            Point3d p = listTemp[i];
                            // Here the quad is built in its own mesh, so its indices start at 0,
                            // and Append then adds it into m.
                            var cnt = new Mesh();
                            var c = cnt.Vertices.Count;
                            cnt.Vertices.Add(p.X + negaSize, p.Y - negaSize, p.Z - negaSize);
                            cnt.Vertices.Add(p.X + negaSize, p.Y + negaSize, p.Z - negaSize);
                            cnt.Vertices.Add(p.X - negaSize, p.Y + negaSize, p.Z - negaSize);
                            cnt.Vertices.Add(p.X - negaSize, p.Y - negaSize, p.Z - negaSize);
                            cnt.Faces.AddFace(c, c + 1, c + 2, c + 3);
                            // The corners repeat the top-face order, so reversing the face
                            // orientation makes this bottom face point down, toward -Z.
                            cnt.Flip(false, true, true);
                            m.Append(cnt);
                        }
                    }
                        
                }
                // Sorting by Y, then Z, then X puts entries sharing Y and Z next to each other in
                // X order. This pass therefore emits the faces perpendicular to X.
                var listTempY = listTemp.OrderBy(p => p.Y).ThenBy(p => p.Z).ThenBy(p => p.X).ToList();
                var listSortY = new List<bool>(listTempY.Count);
                for (int i = 0; i < listTempY.Count; i++)
                {
                    listSortY.Add(false);
                }

                // The flags are computed again because the indices of the re-sorted list differ
                // from those of listTemp. The matching rule is the same.
                for (int i = 0; i < listTempY.Count; i++)
                {
                    for (int j = 0; j < boxPoints.Count; j++)
                    {
                        if (Math.Ceiling(listTempY[i].X) == Math.Ceiling(boxPoints[j].X) && Math.Ceiling(listTempY[i].Y) == Math.Ceiling(boxPoints[j].Y) && Math.Ceiling(listTempY[i].Z) == Math.Ceiling(boxPoints[j].Z))
                        {
                            listSortY.RemoveAt(i);
                            listSortY.Insert(i, true);
                        }
                    }
                }

                for (int i = 0; i < listTempY.Count - 1; i++)
                {
                    // An occupied entry followed along X by an unoccupied one gives a face on the
                    // +X side, at x plus half the size.
                    if (listTempY[i].X != listTempY[i + 1].X && listTempY[i].Y == listTempY[i + 1].Y && listTempY[i].Z == listTempY[i + 1].Z && listSortY[i+1] == false && listSortY[i] == true)
                    {
                        Point3d p = listTempY[i];
                        var cnt = new Mesh();
                        var c = cnt.Vertices.Count;
                        // With these corners the winding already points toward +X, and the Flip
                        // call below changes only the face normals, not the winding.
                        cnt.Vertices.Add(p.X + negaSize, p.Y + negaSize, p.Z + negaSize);
                        cnt.Vertices.Add(p.X + negaSize, p.Y - negaSize, p.Z + negaSize);
                        cnt.Vertices.Add(p.X + negaSize, p.Y - negaSize, p.Z - negaSize);
                        cnt.Vertices.Add(p.X + negaSize, p.Y + negaSize, p.Z - negaSize);
                        cnt.Faces.AddFace(c, c + 1, c + 2, c + 3);
                        cnt.Flip(false, true, false);
                        m.Append(cnt);

                    }
                    if (i == 0) continue;
                    else
                    {
                        // An occupied entry preceded along X by an unoccupied one gives a face on
                        // the -X side. Reversing the orientation turns the +X winding of these
                        // corners toward -X.
                        if (listTempY[i].X != listTempY[i - 1].X && listTempY[i].Y == listTempY[i - 1].Y && listTempY[i].Z == listTempY[i - 1].Z && listSortY[i-1] == false && listSortY[i] == true)
                        {
                            Point3d p = listTempY[i];
                            var cnt = new Mesh();
                            var c = cnt.Vertices.Count;
                            cnt.Vertices.Add(p.X - negaSize, p.Y + negaSize, p.Z + negaSize);
                            cnt.Vertices.Add(p.X - negaSize, p.Y - negaSize, p.Z + negaSize);
                            cnt.Vertices.Add(p.X - negaSize, p.Y - negaSize, p.Z - negaSize);
                            cnt.Vertices.Add(p.X - negaSize, p.Y + negaSize, p.Z - negaSize);
                            cnt.Faces.AddFace(c, c + 1, c + 2, c + 3);
                            cnt.Flip(false, true, true);
                            m.Append(cnt);

                        }
                    }
                    
                }
                // Sorting by X, then Z, then Y puts entries sharing X and Z next to each other in
                // Y order, for the faces perpendicular to Y.
                var listTempZ = listTemp.OrderBy(p => p.X).ThenBy(p => p.Z).ThenBy(p => p.Y).ToList();
                var listSortZ = new List<bool>(listTempZ.Count);
                for (int i = 0; i < listTempZ.Count; i++)
                {
                    listSortZ.Add(false);
                }

                for (int i = 0; i < listTempZ.Count; i++)
                {
                    for (int j = 0; j < boxPoints.Count; j++)
                    {
                        if(Math.Ceiling(listTempZ[i].X)== Math.Ceiling(boxPoints[j].X) && Math.Ceiling(listTempZ[i].Y)== Math.Ceiling(boxPoints[j].Y) && Math.Ceiling(listTempZ[i].Z) == Math.Ceiling(boxPoints[j].Z))
                        {
                            listSortZ.RemoveAt(i);
                            listSortZ.Insert(i, true);
                        }
                    }
                }

                for (int i = 0; i < listTempZ.Count - 1; i++)
                {

                    // Exposed +Y side. These corners wind toward -Y, so the orientation flip below
                    // turns them to face +Y.
                    if (listTempZ[i].X == listTempZ[i + 1].X && listTempZ[i].Y != listTempZ[i + 1].Y && listTempZ[i].Z == listTempZ[i + 1].Z && listSortZ[i+1] == false && listSortZ[i] == true)
                    {
                        Point3d p = listTempZ[i];
                        var cnt = new Mesh();
                        var c = cnt.Vertices.Count;
                        cnt.Vertices.Add(p.X + negaSize, p.Y + negaSize, p.Z + negaSize);
                        cnt.Vertices.Add(p.X - negaSize, p.Y + negaSize, p.Z + negaSize);
                        cnt.Vertices.Add(p.X - negaSize, p.Y + negaSize, p.Z - negaSize);
                        cnt.Vertices.Add(p.X + negaSize, p.Y + negaSize, p.Z- negaSize);
                        cnt.Faces.AddFace(c, c + 1, c + 2, c + 3);
                        cnt.Flip(false, true, true);
                        m.Append(cnt);

                    }
                    if (i == 0) continue;
                    else
                    {
                        // Exposed -Y side. The same corner order at y minus half the size already
                        // winds toward -Y, so this quad gets no flip.
                        if (listTempZ[i].X == listTempZ[i - 1].X && listTempZ[i].Y != listTempZ[i - 1].Y && listTempZ[i].Z == listTempZ[i - 1].Z && listSortZ[i-1] == false && listSortZ[i] == true)
                        {
                            Point3d p = listTempZ[i];
                            var cnt = new Mesh();
                            var c = cnt.Vertices.Count;
                            cnt.Vertices.Add(p.X + negaSize, p.Y - negaSize, p.Z + negaSize);
                            cnt.Vertices.Add(p.X - negaSize, p.Y - negaSize, p.Z + negaSize);
                            cnt.Vertices.Add(p.X - negaSize, p.Y - negaSize, p.Z - negaSize);
                            cnt.Vertices.Add(p.X + negaSize, p.Y - negaSize, p.Z - negaSize);
                            cnt.Faces.AddFace(c, c + 1, c + 2, c + 3);
                            m.Append(cnt);
                        }
                    }
                    
                }
            }
            else
            {
                //method B
                var listTemp = new List<Point3d>();
                // Same candidate list as the first branch: each cell point plus its six neighbours
                // one size away.
                foreach (var sp in boxPoints)
                {
                    listTemp.Add(sp);
                    listTemp.Add(new Point3d(sp.X, sp.Y, sp.Z + size));
                    listTemp.Add(new Point3d(sp.X, sp.Y, sp.Z - size));
                    listTemp.Add(new Point3d(sp.X, sp.Y + size, sp.Z));
                    listTemp.Add(new Point3d(sp.X, sp.Y - size, sp.Z));
                    listTemp.Add(new Point3d(sp.X + size, sp.Y, sp.Z));
                    listTemp.Add(new Point3d(sp.X - size, sp.Y, sp.Z));
                }
                listTemp.Distinct().ToList();
                // Same X, Y, Z ordering as in the first branch. The Z-face pass below depends on
                // it.
                listTemp.Sort();
                var listSortX = new List<bool>(listTemp.Count);
                for (int i = 0; i < listTemp.Count; i++)
                {
                    listSortX.Add(false);
                }
                //borderCheck
                double borderValue;
                // The band half-widths are reused for each entry and overwritten for each axis in
                // turn.
                double borderXplus, borderXminus;
                double borderYplus, borderYminus;
                double borderZplus, borderZminus;
                // A candidate counts as occupied when a cell point lies strictly inside a band
                // around it on all three axes. With cells smaller than 1, ceilings cannot separate
                // neighbours, since 0.25 and 0.75 both ceil to 1, so a band is used here instead.
                for (int i = 0; i < listTemp.Count; i++)
                {
                    //borderCheck
                    borderValue = Math.Abs(listTemp[i].X/100000000);
                    // Each band's half-width is the coordinate's magnitude divided by 100000000.
                    // For X = 5 that is 5e-8, so the band runs from 4.99999995 to 5.00000005, and
                    // it grows with the distance from the origin.
                    borderXminus = listTemp[i].X - borderValue;
                    borderXplus = listTemp[i].X + borderValue;
                    borderValue = Math.Abs(listTemp[i].Y / 100000000);
                    borderYminus = listTemp[i].Y - borderValue;
                    borderYplus = listTemp[i].Y + borderValue;
                    borderValue = Math.Abs(listTemp[i].Z / 100000000);
                    borderZminus = listTemp[i].Z - borderValue;
                    borderZplus = listTemp[i].Z + borderValue;
                    for (int j = 0; j < boxPoints.Count; j++)
                    {

                        // All six inequalities are strict, so a cell point on the edge of a band
                        // does not match.
                        if (borderXminus < boxPoints[j].X && boxPoints[j].X < borderXplus && borderYminus < boxPoints[j].Y && boxPoints[j].Y < borderYplus && borderZminus < boxPoints[j].Z && boxPoints[j].Z < borderZplus)
                        {
                            listSortX.RemoveAt(i);
                            listSortX.Insert(i, true);
                        }
                    }
                }
                var listXPlus = new List<Point3d>();
                var negaSize = size / 2;
                // Same Z-face detection as in the first branch, for the top and bottom of each
                // cell.
                for (int i = 0; i < listTemp.Count - 1; i++)
                {
                    if (listTemp[i].X == listTemp[i + 1].X && listTemp[i].Y == listTemp[i + 1].Y && listTemp[i].Z != listTemp[i + 1].Z && listSortX[i + 1] == false && listSortX[i] == true)
                    {
                        Point3d p = listTemp[i];
                        // Written directly into m, so face indices are offset by the current
                        // vertex count.
                        var cnt = m.Vertices.Count;
                        m.Vertices.Add(p.X + negaSize, p.Y - negaSize, p.Z + negaSize);
                        m.Vertices.Add(p.X + negaSize, p.Y + negaSize, p.Z + negaSize);
                        m.Vertices.Add(p.X - negaSize, p.Y + negaSize, p.Z + negaSize);
                        m.Vertices.Add(p.X - negaSize, p.Y - negaSize, p.Z + negaSize);
                        m.Faces.AddFace(cnt, cnt + 1, cnt + 2, cnt + 3);
                    }
                    if (i == 0) continue;
                    else
                    {
                        if (listTemp[i].X == listTemp[i - 1].X && listTemp[i].Y == listTemp[i - 1].Y && listTemp[i].Z != listTemp[i - 1].Z && listSortX[i - 1] == false && listSortX[i] == true)
                        {
                            Point3d p = listTemp[i];
                            var cnt = new Mesh();
                            var c = cnt.Vertices.Count;
                            cnt.Vertices.Add(p.X + negaSize, p.Y - negaSize, p.Z - negaSize);
                            cnt.Vertices.Add(p.X + negaSize, p.Y + negaSize, p.Z - negaSize);
                            cnt.Vertices.Add(p.X - negaSize, p.Y + negaSize, p.Z - negaSize);
                            cnt.Vertices.Add(p.X - negaSize, p.Y - negaSize, p.Z - negaSize);
                            cnt.Faces.AddFace(c, c + 1, c + 2, c + 3);
                            cnt.Flip(false, true, true);
                            m.Append(cnt);
                        }
                    }

                }
                // Re-sorted by Y, then Z, then X, so that neighbours along X are consecutive.
                var listTempY = listTemp.OrderBy(p => p.Y).ThenBy(p => p.Z).ThenBy(p => p.X).ToList();
                var listSortY = new List<bool>(listTempY.Count);
                for (int i = 0; i < listTempY.Count; i++)
                {
                    listSortY.Add(false);
                }

                // The flags are recomputed with the band test for this ordering, because the
                // indices no longer line up with listSortX.
                for (int i = 0; i < listTempY.Count; i++)
                {
                    //borderCheck
                    borderValue = Math.Abs(listTempY[i].X / 100000000);
                    borderXminus = listTempY[i].X - borderValue;
                    borderXplus = listTempY[i].X + borderValue;
                    borderValue = Math.Abs(listTempY[i].Y / 100000000);
                    borderYminus = listTempY[i].Y - borderValue;
                    borderYplus = listTempY[i].Y + borderValue;
                    borderValue = Math.Abs(listTempY[i].Z / 100000000);
                    borderZminus = listTempY[i].Z - borderValue;
                    borderZplus = listTempY[i].Z + borderValue;
                    for (int j = 0; j < boxPoints.Count; j++)
                    {

                        if (borderXminus < boxPoints[j].X && boxPoints[j].X < borderXplus && borderYminus < boxPoints[j].Y && boxPoints[j].Y < borderYplus && borderZminus < boxPoints[j].Z && boxPoints[j].Z < borderZplus)
                        {
                            listSortY.RemoveAt(i);
                            listSortY.Insert(i, true);
                        }
                    }
                }

                for (int i = 0; i < listTempY.Count - 1; i++)
                {
                    // Exposed +X face. The corners already wind toward +X, and in this branch the
                    // quad is added directly without a flip.
                    if (listTempY[i].X != listTempY[i + 1].X && listTempY[i].Y == listTempY[i + 1].Y && listTempY[i].Z == listTempY[i + 1].Z && listSortY[i + 1] == false && listSortY[i] == true)
                    {
                        Point3d p = listTempY[i];
                        listXPlus.Add(p);
                        // The face indices are offset by the vertices m already holds.
                        var cnt = m.Vertices.Count;
                        m.Vertices.Add(p.X + negaSize, p.Y + negaSize, p.Z + negaSize);
                        m.Vertices.Add(p.X + negaSize, p.Y - negaSize, p.Z + negaSize);
                        m.Vertices.Add(p.X + negaSize, p.Y - negaSize, p.Z - negaSize);
                        m.Vertices.Add(p.X + negaSize, p.Y + negaSize, p.Z - negaSize);
                        m.Faces.AddFace(cnt, cnt + 1, cnt + 2, cnt + 3);
 
                    }
                    if (i == 0) continue;
                    else
                    {
                        // Exposed -X face. The flip reverses the corner winding so that it points
                        // toward -X.
                        if (listTempY[i].X != listTempY[i - 1].X && listTempY[i].Y == listTempY[i - 1].Y && listTempY[i].Z == listTempY[i - 1].Z && listSortY[i - 1] == false && listSortY[i] == true)
                        {
                            Point3d p = listTempY[i];
                            var cnt = new Mesh();
                            var c = cnt.Vertices.Count;
                            cnt.Vertices.Add(p.X - negaSize, p.Y + negaSize, p.Z + negaSize);
                            cnt.Vertices.Add(p.X - negaSize, p.Y - negaSize, p.Z + negaSize);
                            cnt.Vertices.Add(p.X - negaSize, p.Y - negaSize, p.Z - negaSize);
                            cnt.Vertices.Add(p.X - negaSize, p.Y + negaSize, p.Z - negaSize);
                            cnt.Faces.AddFace(c, c + 1, c + 2, c + 3);
                            cnt.Flip(false, true, true);
                            m.Append(cnt);
                        }
                    }

                }
                // Re-sorted by X, then Z, then Y, so that neighbours along Y are consecutive.
                var listTempZ = listTemp.OrderBy(p => p.X).ThenBy(p => p.Z).ThenBy(p => p.Y).ToList();
                var listSortZ = new List<bool>(listTempZ.Count);
                for (int i = 0; i < listTempZ.Count; i++)
                {
                    listSortZ.Add(false);
                }

                // The band test is repeated for this ordering, so that each flag stays at the same
                // index as its entry in listTempZ.
                for (int i = 0; i < listTempZ.Count; i++)
                {
                    //borderCheck
                    borderValue = Math.Abs(listTempZ[i].X / 100000000);
                    borderXminus = listTempZ[i].X - borderValue;
                    borderXplus = listTempZ[i].X + borderValue;
                    borderValue = Math.Abs(listTempZ[i].Y / 100000000);
                    borderYminus = listTempZ[i].Y - borderValue;
                    borderYplus = listTempZ[i].Y + borderValue;
                    borderValue = Math.Abs(listTempZ[i].Z / 100000000);
                    borderZminus = listTempZ[i].Z - borderValue;
                    borderZplus = listTempZ[i].Z + borderValue;
                    for (int j = 0; j < boxPoints.Count; j++)
                    {
                        if (borderXminus < boxPoints[j].X && boxPoints[j].X < borderXplus && borderYminus < boxPoints[j].Y && boxPoints[j].Y < borderYplus && borderZminus < boxPoints[j].Z && boxPoints[j].Z < borderZplus)
                        {
                            listSortZ.RemoveAt(i);
                            listSortZ.Insert(i, true);
                        }
                    }
                }

                for (int i = 0; i < listTempZ.Count - 1; i++)
                {

                    // Exposed +Y face. The corners wind toward -Y, and the orientation flip turns
                    // them outward.
                    if (listTempZ[i].X == listTempZ[i + 1].X && listTempZ[i].Y != listTempZ[i + 1].Y && listTempZ[i].Z == listTempZ[i + 1].Z && listSortZ[i + 1] == false && listSortZ[i] == true)
                    {
                        Point3d p = listTempZ[i];
                        var cnt = new Mesh();
                        var c = cnt.Vertices.Count;
                        cnt.Vertices.Add(p.X + negaSize, p.Y + negaSize, p.Z + negaSize);
                        cnt.Vertices.Add(p.X - negaSize, p.Y + negaSize, p.Z + negaSize);
                        cnt.Vertices.Add(p.X - negaSize, p.Y + negaSize, p.Z - negaSize);
                        cnt.Vertices.Add(p.X + negaSize, p.Y + negaSize, p.Z - negaSize);
                        cnt.Faces.AddFace(c, c + 1, c + 2, c + 3);
                        cnt.Flip(false, true, true);
                        m.Append(cnt);
                    }
                    if (i == 0) continue;
                    else
                    {
                        // Exposed -Y face. These corners already wind toward -Y, so this quad
                        // needs no flip.
                        if (listTempZ[i].X == listTempZ[i - 1].X && listTempZ[i].Y != listTempZ[i - 1].Y && listTempZ[i].Z == listTempZ[i - 1].Z && listSortZ[i - 1] == false && listSortZ[i] == true)
                        {
                            Point3d p = listTempZ[i];
                            // Added directly to m, with the face indices offset by the current
                            // vertex count.
                            var cnt = m.Vertices.Count;
                            m.Vertices.Add(p.X + negaSize, p.Y - negaSize, p.Z + negaSize);
                            m.Vertices.Add(p.X - negaSize, p.Y - negaSize, p.Z + negaSize);
                            m.Vertices.Add(p.X - negaSize, p.Y - negaSize, p.Z - negaSize);
                            m.Vertices.Add(p.X + negaSize, p.Y - negaSize, p.Z - negaSize);
                            m.Faces.AddFace(cnt, cnt + 1, cnt + 2, cnt + 3);
                        }
                    }

                }
            }
            // The mesh is passed out as built. An empty point list produces a mesh with no faces.
            DA.SetData(0, m);
        }

        protected override Bitmap Icon
        {
            // The component icon, loaded from the project's resources.
            get { return Properties.Resources.VoxelFromPointsMerged; }
        }

        public override Guid ComponentGuid
        {
            // Grasshopper identifies the component by this GUID in saved files, so changing it
            // breaks existing documents that use the component.
            get { return new Guid("850fc5cf-7b2a-4200-81e3-30976f0b7ebd"); }
        }
    }
}
