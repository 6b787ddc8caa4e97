/*
 * Fills a mesh with voxels. It lays sample points on a regular grid spaced by Size over the mesh's
 * slightly shrunk bounding box and keeps the ones found inside the mesh. Each kept point is then
 * floored to a cell index anchored at the world origin. The cells are gathered in a HashSet and
 * returned as box meshes from ToBox.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Yellow.Voxel {
    public class GhcVoxelizeGeometry : GH_Component {
        public GhcVoxelizeGeometry() : base("Voxelize Geometry", "VoxGeom",
            "Generate and fill any geometry with voxels.",
            "Yellow", "Voxel") {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager) {
            pManager.AddMeshParameter("Geometry", "G", "Input Geometry", GH_ParamAccess.item);
            pManager.AddNumberParameter("Size", "S", "Voxel Size", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager) {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA) {
            Mesh geometry = new Mesh();
            DA.GetData(0, ref geometry);

            double size = 0;
            DA.GetData(1, ref size);
            // A size of zero would make the sample loops below endless.
            if (size == 0){
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "The voxel size must not be zero");
                return;
            }

            BoundingBox bbox = geometry.GetBoundingBox(true);
            // A negative amount shrinks the box on every side, so the first sample row sits just
            // inside the bounds rather than on them.
            bbox.Inflate(-1E-05);

            Point3d[] bboxPts = bbox.GetCorners();
            // GetCorners puts the minimum corner at index 0 and the maximum at index 6, so this
            // vector is the box's extent along each axis.
            Vector3d diagonal = new Vector3d(bboxPts[6]) - new Vector3d(bboxPts[0]);

            Point3d offset = bboxPts[0];
            Point3d pt = offset;

            List<Point3d> pointsList = new List<Point3d>();

            // The +1 together with the < test gives samples at each multiple of size from the
            // start up to the first one at or past the extent. An extent of 10 with size 3 gives
            // 4.33, so i runs 0..4 with samples at 0, 3, 6, 9 and 12. An extent of 9 gives exactly
            // 4, so i runs 0..3.
            double xLength = diagonal.X / size + 1;
            double yLength = diagonal.Y / size + 1;
            double zLength = diagonal.Z / size + 1;

            for (int i = 0; i < xLength; ++i){
                pt.X = offset.X + size * i;

                for (int j = 0; j < yLength; ++j){
                    pt.Y = offset.Y + size * j;

                    for (int k = 0; k < zLength; ++k){
                        pt.Z = offset.Z + size * k;

                        // Point3d is a struct, so the list stores the current coordinates, and
                        // later writes to pt do not change entries already added.
                        pointsList.Add(pt);
                    }
                }
            }

            // A copy of the mesh and each sample point get the same rotation (0.2 radians about
            // this axis through the origin), which leaves inside and outside unchanged. The
            // unrotated point is the one that gets kept, and the input mesh is left as it was.
            Transform rot = Transform.Rotation(0.2, new Vector3d(0.3, 0.8,-0.5), Point3d.Origin);
            geometry = geometry.DuplicateMesh();
            geometry.Transform(rot);

            List<Point3d> includedPoints = new List<Point3d>();
            foreach (var point in pointsList){
                Point3d pointCopy = point;
                pointCopy.Transform(rot);

                // Passing true asks for strictly inside, so points lying on the surface within the
                // 1E-05 tolerance are left out.
                bool isIncluded = geometry.IsPointInside(pointCopy, 1E-05, true);

                if (isIncluded)
                    includedPoints.Add(point);
            }

            HashSet<VoxelIndex> voxels = new HashSet<VoxelIndex>();

            double invSizeX = 1.0 / size;
            double invSizeY = 1.0 / size;
            double invSizeZ = 1.0 / size;

            foreach (var point in includedPoints){
                // Cells are anchored at the world origin, not at the sample start: with size 1,
                // samples at X = 1.5 and 2.5 fall in cells 1 and 2.
                int x = (int)Math.Floor(point.X * invSizeX);
                int y = (int)Math.Floor(point.Y * invSizeY);
                int z = (int)Math.Floor(point.Z * invSizeZ);

                VoxelIndex index = new VoxelIndex(size, x, y, z);
                voxels.Add(index);
            }

            List<Mesh> outputs = new List<Mesh>(voxels.Count);
            foreach (var item in voxels)
                outputs.Add(item.ToBox());

            DA.SetDataList(0, outputs);
        }

        protected override System.Drawing.Bitmap Icon {
            get { return Properties.Resources.Voxelize1; }
        }

        public override Guid ComponentGuid {
            get { return new Guid("56857b96-af7a-4dbd-9ded-a23eda1398eb"); }
        }
    }
}
