/*
 * Takes one box voxel and returns a row of new voxels with the same edge length, laid out from its
 * centre along one axis. The edge length is read as the distance between the mesh's first two
 * vertices. The direction string picks which coordinate is offset and with what sign. The i-th new
 * voxel is centred i edge lengths from the input's centre, for i from 1 to the count, so the input
 * voxel itself is not in the output. A direction other than the exact strings X, -X, Y, -Y, Z or
 * -Z matches no branch, and the output list is empty.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Yellow.Voxel
{
    using Voxeltype;

    public class GhcExtendVoxel : GH_Component
    {
        public GhcExtendVoxel()
            : base("Extend Voxel", "ExVoxel",
                "Copy and place voxels based on specified direction.",
                "Yellow", "Voxel")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Voxel", "V", "V", GH_ParamAccess.item);
            pManager.AddTextParameter("Direction", "V", "Input text to set the extention direction ( X , -X , Y , -Y , Z , -Z )", GH_ParamAccess.item, "Z");
            pManager.AddIntegerParameter("Extension Count", "ExC", "V", GH_ParamAccess.item);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Voxels", "V", "Voxels", GH_ParamAccess.list);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            #region Variable decleration

            Mesh Msh = null;
            DA.GetData(0, ref Msh);
            string Direction = "";
            DA.GetData(1, ref Direction);
            int I = 0;
            DA.GetData(2, ref I);
            // Every offset is measured from this centre, so the input mesh must be a single voxel
            // rather than a group.
            Point3d P = Msh.Centroid();
            // Relies on vertices 0 and 1 lying on one edge of the box; a unit cube gives 1, and
            // this one value sets both the spacing and the size of the copies.
            double BS = Math.Abs(Msh.Vertices[0].DistanceTo(Msh.Vertices[1]));
            

            List<Point3d> PointColumn = new List<Point3d>();
            List<Mesh> MshColumn = new List<Mesh>();
            #endregion

            if (Direction == "Z")
            {
                // Steps i through BS, 2·BS … I·BS. With BS = 2 and I = 3, i takes the values 2, 4
                // and 6 and stops at 8, because 8 < 8 fails. A count of 0 or less adds no points.
                for (double i = BS; i < I * BS + BS; i = i + BS)
                {
                    Point3d pt = new Point3d(P.X, P.Y, P.Z + i);
                    PointColumn.Add(pt);
                }
                foreach (Point3d p in PointColumn)
                {
                    // Half the edge length is passed as VoxelMesh's size argument, so each copy
                    // matches the input box.
                    VoxelMesh vx = new VoxelMesh(BS / 2, p);
                    MshColumn.Add(vx.ToRhinoMesh());
                }
            }
            else if (Direction == "Y")
            {
                for (double i = BS; i < I * BS + BS; i = i + BS)
                {
                    Point3d pt = new Point3d(P.X, P.Y + i, P.Z);
                    PointColumn.Add(pt);
                }
                foreach (Point3d p in PointColumn)
                {
                    VoxelMesh vx = new VoxelMesh(BS / 2, p);
                    MshColumn.Add(vx.ToRhinoMesh());
                }
            }
            else if (Direction == "X")
            {
                for (double i = BS; i < I * BS + BS; i = i + BS)
                {
                    Point3d pt = new Point3d(P.X + i, P.Y, P.Z);
                    PointColumn.Add(pt);
                }
                foreach (Point3d p in PointColumn)
                {
                    VoxelMesh vx = new VoxelMesh(BS / 2, p);
                    MshColumn.Add(vx.ToRhinoMesh());
                }
            }
            else if (Direction == "-Z")
            {
                // The negative directions use the same step loop and subtract the offset instead
                // of adding it.
                for (double i = BS; i < I * BS + BS; i = i + BS)
                {
                    Point3d pt = new Point3d(P.X, P.Y, P.Z - i);
                    PointColumn.Add(pt);
                }
                foreach (Point3d p in PointColumn)
                {
                    VoxelMesh vx = new VoxelMesh(BS / 2, p);
                    MshColumn.Add(vx.ToRhinoMesh());
                }
            }
            else if (Direction == "-Y")
            {
                for (double i = BS; i < I * BS + BS; i = i + BS)
                {
                    Point3d pt = new Point3d(P.X, P.Y -i, P.Z);
                    PointColumn.Add(pt);
                }
                foreach (Point3d p in PointColumn)
                {
                    VoxelMesh vx = new VoxelMesh(BS / 2, p);
                    MshColumn.Add(vx.ToRhinoMesh());
                }
            }
            else if (Direction == "-X")
            {
                for (double i = BS; i < I * BS + BS; i = i + BS)
                {
                    Point3d pt = new Point3d(P.X - i, P.Y, P.Z);
                    PointColumn.Add(pt);
                }
                foreach (Point3d p in PointColumn)
                {
                    VoxelMesh vx = new VoxelMesh(BS / 2, p);
                    MshColumn.Add(vx.ToRhinoMesh());
                }
            }
            // The list is ordered by distance from the input voxel, nearest first.
            DA.SetDataList(0,MshColumn);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Yellow.Properties.Resources.Extend1; 
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("{356c208b-c86d-41cc-8e77-541119e4a447}"); }
        }

    }
}
