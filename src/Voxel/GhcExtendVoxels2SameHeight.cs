/*
 * Extends every input voxel along one axis until it reaches a common plane, producing a data tree
 * of new voxels with one branch for each input voxel that needs copies. All voxels are assumed to
 * share the edge length measured between the first voxel's first two vertices. The centroids are
 * sorted on X, Y and Z to find the lowest and highest coordinate on each axis. Each extreme is
 * scaled by one plus the Distance input to give a target plane. The chosen direction picks the
 * plane on that side, turns each voxel's gap to it into a count of edge lengths and stacks that
 * many copies beyond the voxel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;
namespace Yellow.Voxel
{
    using Voxeltype;

    public class GhcExtendVoxels2SameHeight : GH_Component
    {
        public GhcExtendVoxels2SameHeight()
            : base("Extend Voxels 2 Same Height", "ExVox2smHght",
                "copy and place voxels to an specifiecd height with defined direction(By default it extend the voxels to highest existing voxel).",
                "Yellow", "Voxel")
        {
        }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Voxels", "V", "V", GH_ParamAccess.list);
            // With the default -Z, every voxel is extended down to the level of the lowest voxel
            // centre.
            pManager.AddTextParameter("Direction", "D", "Input text to set the extention direction ( X , -X , Y , -Y , Z , -Z )", GH_ParamAccess.item, "-Z");
            // Distance scales the extreme coordinate rather than adding to it; at the default of 0
            // the target plane passes exactly through the extreme voxel centre.
            pManager.AddNumberParameter("Distance", "D", "D", GH_ParamAccess.item, 0);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Voxels", "V", "Voxels", GH_ParamAccess.tree);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {


            #region Global Variable decleration
            List<Mesh> Voxels = new List<Mesh>();
            DA.GetDataList(0, Voxels);
            string Direction = "";
            DA.GetData(1, ref Direction);
            double Distance = 0;
            DA.GetData(2, ref Distance);
            
            
            // At least one voxel is required, because the edge length used for both spacing and
            // sizing comes from the first one.
            double BS = Math.Abs(Voxels[0].Vertices[0].DistanceTo(Voxels[0].Vertices[1]));
            DataTree<Point3d> PTree = new DataTree<Point3d>();
            List<Point3d> Center = new List<Point3d>();
            Point3d[] CenterArray;
            double[] SortedArray;

            Point3d ZPoint;
            Point3d NegativeZPoint;

            Point3d[] CenterArrayXDir;
            double[] SortedArrayXDir;

            Point3d XPoint;
            Point3d NegativeXPoint;

            Point3d[] CenterArrayYDir;
            double[] SortedArrayYDir;

            Point3d YPoint;
            Point3d NegativeYPoint;

            DataTree<Mesh> Mtr = new DataTree<Mesh>();
            #endregion

            #region Calculate Corresponding Points
            // PTree holds each voxel's centroid in its own branch, numbered like the input list,
            // and the direction branches below read positions from it.
            for (int h = 0; h < Voxels.Count; h++)
            {
                Point3d InternalPoints = Voxels[h].Centroid();
                PTree.Add(InternalPoints, new Grasshopper.Kernel.Data.GH_Path(h));
            }

            #region Find Highest Z
            for (int i = 0; i < Voxels.Count; i++)
            {
                Point3d CenterPoints = Voxels[i].Centroid();
                Center.Add(CenterPoints);
            }
            // ToArray copies the list, so the paired sorts below reorder only these arrays and
            // leave Center in input order for the X and Y passes.
            CenterArray = Center.ToArray();
            SortedArray = new double[Voxels.Count];
            for (int j = 0; j < Voxels.Count; j++)
            {
                SortedArray[j] = CenterArray[j].Z;
            }
            // Sorting on the Z keys reorders the centres with them in ascending order, so index 0
            // becomes the lowest voxel.
            Array.Sort(SortedArray, CenterArray);

            ZPoint = new Point3d(0, 0, CenterArray[0].Z);
            // Translating by the point's own position vector times Distance gives Z·(1 +
            // Distance); with a lowest Z of 2 and Distance 0.5, the plane sits at Z = 3.
            ZPoint.Transform(Transform.Translation(new Vector3d(new Point3d(ZPoint.X, ZPoint.Y, ZPoint.Z) * Distance)));
            // After reversing, index 0 is the highest centre, so NegativeZPoint holds the top
            // plane.
            Array.Reverse(CenterArray);
            NegativeZPoint = new Point3d(0, 0, CenterArray[0].Z);
            NegativeZPoint.Transform(Transform.Translation(new Vector3d(new Point3d(NegativeZPoint.X, NegativeZPoint.Y, NegativeZPoint.Z) * Distance)));
            #endregion

            #region Find Highest X
            CenterArrayXDir = Center.ToArray();
            SortedArrayXDir = new double[Voxels.Count];
            for (int i = 0; i < Voxels.Count; i++)
            {
                SortedArrayXDir[i] = CenterArrayXDir[i].X;
            }
            Array.Sort(SortedArrayXDir, CenterArrayXDir);

            // As on Z, XPoint comes from the smallest X, and NegativeXPoint below comes from the
            // largest.
            XPoint = new Point3d(CenterArrayXDir[0].X, 0, 0);
            XPoint.Transform(Transform.Translation(new Vector3d(new Point3d(XPoint.X, XPoint.Y, XPoint.Z) * Distance)));
            Array.Reverse(CenterArrayXDir);
            NegativeXPoint = new Point3d(CenterArrayXDir[0].X, 0, 0);
            NegativeXPoint.Transform(Transform.Translation(new Vector3d(new Point3d(NegativeXPoint.X, NegativeXPoint.Y, NegativeXPoint.Z) * Distance)));
            #endregion

            #region Find Highest Y
            CenterArrayYDir = Center.ToArray();
            SortedArrayYDir = new double[Voxels.Count];
            for (int i = 0; i < Voxels.Count; i++)
            {
                SortedArrayYDir[i] = CenterArrayYDir[i].Y;
            }
            Array.Sort(SortedArrayYDir, CenterArrayYDir);

            // YPoint comes from the smallest Y and NegativeYPoint from the largest, each scaled by
            // one plus Distance.
            YPoint = new Point3d(0, CenterArrayYDir[0].Y, 0);
            YPoint.Transform(Transform.Translation(new Vector3d(new Point3d(YPoint.X, YPoint.Y, YPoint.Z) * Distance)));
            Array.Reverse(CenterArrayYDir);
            NegativeYPoint = new Point3d(0, CenterArrayYDir[0].Y, 0);
            NegativeYPoint.Transform(Transform.Translation(new Vector3d(new Point3d(NegativeYPoint.X, NegativeYPoint.Y, NegativeYPoint.Z) * Distance)));
            #endregion
            #endregion

            #region Regenrate Voxels
            #region Direction
            // -Z measures to ZPoint, the lowest plane, and places the copies below each voxel.
            if (Direction == "-Z")
            {
                DataTree<double> Distantce = new DataTree<double>();
                for (int i = 0; i < Voxels.Count; i++)
                {
                    // Keeping the voxel's own X and Y makes the distance purely vertical, so
                    // Distance13 is the gap in Z alone.
                    Point3d SecondPoint = new Point3d(((Point3d)(PTree.Branch(i)[0])).X, ((Point3d)(PTree.Branch(i)[0])).Y, ZPoint.Z);
                    double Distance13 = SecondPoint.DistanceTo(((Point3d)(PTree.Branch(i)[0])));
                    // Dvd is the gap counted in edge lengths; for example, a centre at Z = 5 with
                    // the plane at Z = 1 and BS = 1 gives 4.
                    double Dvd = Distance13 / BS;
                    Distantce.Add(Dvd, new Grasshopper.Kernel.Data.GH_Path(i));
                }
                for (int v = 0; v < Voxels.Count; v++)
                {
                    // The loop runs while i is below Dvd·BS + BS, which rounds a fractional count
                    // up. Dvd = 4 places copies at Z = 4, 3, 2 and 1, Dvd = 2.5 places three
                    // copies, and a voxel already on the plane gets none.
                    for (double i = BS; i < ((Double)(Distantce.Branch(v)[0])) * BS + BS; i = i + BS)
                    {
                        Point3d pt = new Point3d(((Point3d)(PTree.Branch(v)[0])).X, ((Point3d)(PTree.Branch(v)[0])).Y, ((Point3d)(PTree.Branch(v)[0])).Z - i);
                        VoxelMesh vx = new VoxelMesh(BS / 2, pt);
                        // Copies go into the branch numbered after their source voxel. A voxel
                        // with no copies adds no branch, so branch paths, not branch positions,
                        // map back to the inputs.
                        Mtr.Add(vx.ToRhinoMesh(), new Grasshopper.Kernel.Data.GH_Path(v));
                    }

                }
            }

            else if (Direction == "Z")
            {
                // Z extends upward to NegativeZPoint, the plane through the highest centre.
                DataTree<double> Distantce = new DataTree<double>();
                for (int i = 0; i < Voxels.Count; i++)
                {
                    Point3d SecondPoint = new Point3d(((Point3d)(PTree.Branch(i)[0])).X, ((Point3d)(PTree.Branch(i)[0])).Y, NegativeZPoint.Z);
                    double Distance13 = SecondPoint.DistanceTo(((Point3d)(PTree.Branch(i)[0])));
                    double Dvd = Math.Abs(Distance13 / BS);
                    Distantce.Add(Dvd, new Grasshopper.Kernel.Data.GH_Path(i));
                }
                for (int v = 0; v < Voxels.Count; v++)
                {
                    for (double i = BS; i < ((Double)(Distantce.Branch(v)[0])) * BS + BS; i = i + BS)
                    {
                        Point3d pt = new Point3d(((Point3d)(PTree.Branch(v)[0])).X, ((Point3d)(PTree.Branch(v)[0])).Y, ((Point3d)(PTree.Branch(v)[0])).Z + i);
                        VoxelMesh vx = new VoxelMesh(BS / 2, pt);
                        Mtr.Add(vx.ToRhinoMesh(), new Grasshopper.Kernel.Data.GH_Path(v));
                    }

                }
            }
            else if (Direction == "X")
            {
                DataTree<double> Distantce = new DataTree<double>();
                for (int i = 0; i < Voxels.Count; i++)
                {
                    // X measures along X alone to NegativeXPoint, the largest-X plane, and the
                    // copies below step in +X.
                    Point3d SecondPoint = new Point3d(NegativeXPoint.X, ((Point3d)(PTree.Branch(i)[0])).Y, ((Point3d)(PTree.Branch(i)[0])).Z);
                    double Distance13 = SecondPoint.DistanceTo(((Point3d)(PTree.Branch(i)[0])));
                    double Dvd = Math.Abs(Distance13 / BS);
                    Distantce.Add(Dvd, new Grasshopper.Kernel.Data.GH_Path(i));
                }
                for (int v = 0; v < Voxels.Count; v++)
                {
                    for (double i = BS; i < ((Double)(Distantce.Branch(v)[0])) * BS + BS; i = i + BS)
                    {
                        Point3d pt = new Point3d((((Point3d)(PTree.Branch(v)[0])).X) + i, ((Point3d)(PTree.Branch(v)[0])).Y, ((Point3d)(PTree.Branch(v)[0])).Z);
                        VoxelMesh vx = new VoxelMesh(BS / 2, pt);
                        Mtr.Add(vx.ToRhinoMesh(), new Grasshopper.Kernel.Data.GH_Path(v));
                    }

                }
            }
            else if (Direction == "-X")
            {
                DataTree<double> Distantce = new DataTree<double>();
                for (int i = 0; i < Voxels.Count; i++)
                {
                    // -X measures to XPoint, the smallest-X plane, and the copies step in -X.
                    Point3d SecondPoint = new Point3d(XPoint.X, ((Point3d)(PTree.Branch(i)[0])).Y, ((Point3d)(PTree.Branch(i)[0])).Z);
                    double Distance13 = SecondPoint.DistanceTo(((Point3d)(PTree.Branch(i)[0])));
                    double Dvd = Math.Abs(Distance13 / BS);
                    Distantce.Add(Dvd, new Grasshopper.Kernel.Data.GH_Path(i));
                }
                for (int v = 0; v < Voxels.Count; v++)
                {
                    for (double i = BS; i < ((Double)(Distantce.Branch(v)[0])) * BS + BS; i = i + BS)
                    {
                        Point3d pt = new Point3d((((Point3d)(PTree.Branch(v)[0])).X) - i, ((Point3d)(PTree.Branch(v)[0])).Y, ((Point3d)(PTree.Branch(v)[0])).Z);
                        VoxelMesh vx = new VoxelMesh(BS / 2, pt);
                        Mtr.Add(vx.ToRhinoMesh(), new Grasshopper.Kernel.Data.GH_Path(v));
                    }

                }
            }
            else if (Direction == "Y")
            {
                DataTree<double> Distances = new DataTree<double>();
                for (int i = 0; i < Voxels.Count; i++)
                {
                    // Y reaches NegativeYPoint, the largest-Y plane, with copies stepping in +Y.
                    Point3d SecondPoint = new Point3d(((Point3d)(PTree.Branch(i)[0])).X, NegativeYPoint.Y, ((Point3d)(PTree.Branch(i)[0])).Z);
                    double Distance13 = SecondPoint.DistanceTo(((Point3d)(PTree.Branch(i)[0])));
                    double Dvd = Math.Abs(Distance13 / BS);
                    Distances.Add(Dvd, new Grasshopper.Kernel.Data.GH_Path(i));
                }
                for (int v = 0; v < Voxels.Count; v++)
                {
                    for (double i = BS; i < ((Double)(Distances.Branch(v)[0])) * BS + BS; i = i + BS)
                    {
                        Point3d pt = new Point3d(((Point3d)(PTree.Branch(v)[0])).X, (((Point3d)(PTree.Branch(v)[0])).Y) + i, ((Point3d)(PTree.Branch(v)[0])).Z);
                        VoxelMesh vx = new VoxelMesh(BS / 2, pt);
                        Mtr.Add(vx.ToRhinoMesh(), new Grasshopper.Kernel.Data.GH_Path(v));
                    }

                }
            }
            else if (Direction == "-Y")
            {
                DataTree<double> Distances = new DataTree<double>();
                for (int i = 0; i < Voxels.Count; i++)
                {
                    // -Y reaches YPoint, the smallest-Y plane, with copies stepping in -Y.
                    Point3d SecondPoint = new Point3d(((Point3d)(PTree.Branch(i)[0])).X, YPoint.Y, ((Point3d)(PTree.Branch(i)[0])).Z);
                    double Distance13 = SecondPoint.DistanceTo(((Point3d)(PTree.Branch(i)[0])));
                    double Dvd = Math.Abs(Distance13 / BS);
                    Distances.Add(Dvd, new Grasshopper.Kernel.Data.GH_Path(i));
                }
                for (int v = 0; v < Voxels.Count; v++)
                {
                    for (double i = BS; i < ((Double)(Distances.Branch(v)[0])) * BS + BS; i = i + BS)
                    {
                        Point3d pt = new Point3d(((Point3d)(PTree.Branch(v)[0])).X, (((Point3d)(PTree.Branch(v)[0])).Y) - i, ((Point3d)(PTree.Branch(v)[0])).Z);
                        VoxelMesh vx = new VoxelMesh(BS / 2, pt);
                        Mtr.Add(vx.ToRhinoMesh(), new Grasshopper.Kernel.Data.GH_Path(v));
                    }

                }
            }
            #endregion
            #endregion

            // A direction other than the six exact strings leaves Mtr empty, and an empty tree is
            // output.
            DA.SetDataTree(0, Mtr);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Yellow.Properties.Resources.Extend2SameHeight1; 
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("{fc282721-3ef5-4064-86cc-06f20691b794}"); }
        }

    }
}
