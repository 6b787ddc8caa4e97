/*
 * Turns a list of points into box meshes on a grid of cubes with edge length Size, one box for
 * each occupied cell. Each point is mapped to integer cell coordinates by flooring its coordinates
 * divided by the size. The resulting VoxelIndex values are gathered in a HashSet, and each entry
 * becomes a mesh through ToBox.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Yellow.Voxel{
    public class GhcVoxelFromPoints : GH_Component{
        public GhcVoxelFromPoints() : base("Voxel From Points", "Voxel",
            "Make voxels from points.",
            "Yellow", "Voxel"){
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager){
            pManager.AddPointParameter("Points", "P", "Input Points", GH_ParamAccess.list);
            pManager.AddNumberParameter("Size", "S", "Voxel Size", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager){
            pManager.AddMeshParameter("Voxels", "V", "Voxels", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA){
            List<Point3d> points = new List<Point3d>();
            DA.GetDataList(0, points);

            double size = 0;
            DA.GetData(1, ref size);
            // Only an exact zero is rejected, because dividing by it below would give infinite
            // inverses.
            if (size == 0){
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "The voxel size must not be zero");
                return;
            }

            HashSet<VoxelIndex> voxels = new HashSet<VoxelIndex>();

            double invSizeX = 1.0 / size;
            double invSizeY = 1.0 / size;
            double invSizeZ = 1.0 / size;

            foreach (var point in points){
                // Floor, rather than a plain cast, sends negative coordinates to the cell below.
                // With size 2, X = 5.3 gives 2.65 and so cell 2, while X = -0.1 gives -0.05 and so
                // cell -1.
                int x = (int) Math.Floor(point.X * invSizeX);
                int y = (int) Math.Floor(point.Y * invSizeY);
                int z = (int) Math.Floor(point.Z * invSizeZ);

                VoxelIndex index = new VoxelIndex(size, x, y, z);
                // Points in the same cell produce indices that the set keeps once, provided
                // VoxelIndex compares them as equal.
                voxels.Add(index);
            }

            List<Mesh> outputs = new List<Mesh>(voxels.Count);
            foreach (var item in voxels){
                outputs.Add(item.ToBox());
            }

            DA.SetDataList(0, outputs);
        }

        protected override System.Drawing.Bitmap Icon{
            get{ return Properties.Resources.VoxelFromPts1; }
        }

        public override Guid ComponentGuid{
            get{ return new Guid("9c9ed28d-fa71-48b8-bafd-8e06ce9f434f"); }
        }
    }
}
