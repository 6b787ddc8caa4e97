/*
 * Snaps voxels onto a regular grid. Each centroid is mapped to the grid cell of edge BS that
 * contains it. The cells are collected in a hash set, so voxels in one cell give a single entry as
 * far as VoxelIndex equality treats them as equal. One box is then built per cell. The grid is
 * aligned to the origin and sized by the first voxel's edge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Yellow.Voxel
{
    public class GhcGridizeVoxel : GH_Component
    {
        public GhcGridizeVoxel()
            : base("Gridize Voxels", "GVoxels",
                "Set all input voxels to average grid",
                "Yellow", "Voxel")
        {
        }
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Voxels", "V", "Input Voxels", GH_ParamAccess.list);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Voxels", "V", "V", GH_ParamAccess.list);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            #region Variable decleration
            List<Mesh> Voxels = new List<Mesh>();
            DA.GetDataList(0, Voxels);
            List<Point3d> CenterPoints = new List<Point3d>();
            foreach (Mesh m in Voxels)
            {
                CenterPoints.Add(m.Centroid());
            }
            // At least one voxel is needed; the first edge of the first voxel sets the cell size
            // for every voxel.
            double BS = Voxels[0].Vertices[0].DistanceTo(Voxels[0].Vertices[1]);
            HashSet<VoxelIndex> indices = new HashSet<VoxelIndex>();
            double xI = 1.0 / BS;
            double yI = 1.0 / BS;
            double zI = 1.0 / BS;
            #endregion

            foreach (var v in CenterPoints)
            {
                // Floor maps a coordinate to the lower cell even when it is negative; with BS = 2,
                // the centre (3, -1, 0.5) gets the indices 1, -1 and 0.
                int xIndex = (int)Math.Floor(v.X * xI);
                int yIndex = (int)Math.Floor(v.Y * yI);
                int zIndex = (int)Math.Floor(v.Z * zI);
                var index = new VoxelIndex(BS, xIndex, yIndex, zIndex);
                indices.Add(index);
            }

            // The output order follows the enumeration of the hash set, not the input order.
            var boxes = new List<Mesh>(indices.Count);
            foreach (var i in indices)
                boxes.Add(i.ToBox());
            DA.SetDataList(0, boxes);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Yellow.Properties.Resources.Gridize1; 
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("{82a8d961-f2fb-47a1-9fbd-6b93f622a0b9}"); }
        }

    }
}
