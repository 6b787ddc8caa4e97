/*
 * Finds the axis neighbours of one voxel in a list of voxel meshes. It takes the distance between
 * the chosen mesh's first two vertices as the edge length and keeps every mesh whose centroid is
 * one edge away after rounding. It then sorts those candidates into six directions by comparing
 * their centroid coordinates with the chosen one, and outputs their positions in the input list. A
 * direction with no match is left as null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Yellow.Voxel {
    /// <summary>
    /// Finds, for the voxel at Index, the voxels whose centres lie one edge length away (to the
    /// nearest whole number of edges) along a single axis.
    /// </summary>
    public class GhcVoxelNeighbours : GH_Component {
        public GhcVoxelNeighbours()
            : base("Voxel Neighbours", "VoxNbrs",
                "Neighbourhood of a specific voxel.",
                "Yellow", "Voxel") {
        }
        /// <summary>
        /// Hidden exposure keeps the component off the toolbar panels, though it can still be found
        /// and placed.
        /// </summary>
        public override GH_Exposure Exposure {
            get { return GH_Exposure.hidden; }
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager) {
            pManager.AddMeshParameter("Voxels", "V", "List of voxles", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Index", "I", "Voxel index to find neighbourhood", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager) {
            pManager.AddIntegerParameter("Right", "R", "Right", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Left", "L", "Left", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Up", "U", "Up", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Down", "D", "Down", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Top", "T", "Top", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Bottom", "B", "Bottom", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA) {
            List<Mesh> allboxes = new List<Mesh>();
            DA.GetDataList(0, allboxes);
            int search = 0;
            DA.GetData(1, ref search);
            // The edge length a comes from the chosen mesh alone, as the distance between its
            // vertices 0 and 1, and every other voxel is measured against it.
            double a = allboxes[search].Vertices[0].DistanceTo(allboxes[search].Vertices[1]);
            // Distances are compared in edge lengths, rounded to whole edges. With an edge of 0.7,
            // any centre about 0.35 to 1.05 away matches, so the cell two edges away (1.4) does not.
            Point3d maincenter = allboxes[search].Centroid();
            List<Point3d> allcenters = new List<Point3d>();
            for (int i = 0; i < allboxes.Count; i++) {
                allcenters.Add(allboxes[i].Centroid());
            }
            // boxes and indices are filled in step, so indices[i] is the input-list position of
            // boxes[i], and that position is what gets output.
            List<Mesh> boxes = new List<Mesh>();
            List<int> indices = new List<int>();
            for (int i = 0; i < allboxes.Count; i++) {
                // The voxel itself is at distance 0, so it never matches.
                if (Math.Round(allcenters[i].DistanceTo(maincenter) / a) == 1) {
                    boxes.Add(allboxes[i]);
                    indices.Add(i);
                }
            }
            int? left = null;
            int? right = null;
            int? top = null;
            int? bottom = null;
            int? above = null;
            int? below = null;
            // Each test needs exact equality in two coordinates. So a candidate at a rounded
            // distance of one edge but offset on two axes (0.7 on X and 0.7 on Y with edge 1,
            // distance about 0.99) matches no direction. If several candidates pass the same test,
            // the later one in the list wins.
            for (int i = 0; i < boxes.Count; i++) {
                Point3d center = boxes[i].Centroid();
                if (center.X == maincenter.X && center.Y == maincenter.Y && center.Z > maincenter.Z) {
                    above = indices[i];
                }
                if (center.X == maincenter.X && center.Y == maincenter.Y && center.Z < maincenter.Z) {
                    below = indices[i];
                }
                if (center.X == maincenter.X && center.Y > maincenter.Y && center.Z == maincenter.Z) {
                    right = indices[i];
                }
                if (center.X == maincenter.X && center.Y < maincenter.Y && center.Z == maincenter.Z) {
                    left = indices[i];
                }
                if (center.X > maincenter.X && center.Y == maincenter.Y && center.Z == maincenter.Z) {
                    top = indices[i];
                }
                if (center.X < maincenter.X && center.Y == maincenter.Y && center.Z == maincenter.Z) {
                    bottom = indices[i];
                }
            }
            // Outputs are not filled in name order. Output 0 (Right) gets the +X neighbour, 1
            // (Left) the -X, 2 (Up) the +Y, 3 (Down) the -Y, 4 (Top) the +Z and 5 (Bottom) the -Z.
            DA.SetData(0, top);
            DA.SetData(1, bottom);
            DA.SetData(2, right);
            DA.SetData(3, left);
            DA.SetData(4, above);
            DA.SetData(5, below);
        }
        protected override System.Drawing.Bitmap Icon {
            get { return Properties.Resources.VoxelNeighbour1; }
        }

        public override Guid ComponentGuid {
            get { return new Guid("12d89947-7d3d-4d3a-912a-5dc727c6860a"); }
        }
    }
}
