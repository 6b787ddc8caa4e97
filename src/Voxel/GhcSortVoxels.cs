/*
 * Groups voxels into vertical columns and orders each column from top to bottom. Voxels whose
 * centroids share exactly the same X and Y go into one branch, numbered by the position of that XY
 * pair in the list of distinct pairs. Each branch is then sorted by centroid Z in descending
 * order, so index 0 of every branch is the top voxel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using Grasshopper;
using Grasshopper.Kernel;
namespace Yellow.Voxel
{
    public class GhcSortVoxels : GH_Component
    {
        public GhcSortVoxels()
            : base("Sort Voxels", "SVoxels",
                "Cast Column of voxels to trees and sort along z direction (in order to get top voxels call for 0 index of each tree branch).",
                "Yellow", "Voxel")
        {
        }
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Voxels", "V", "Damn Voxels", GH_ParamAccess.list);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Voxels", "V", " Voxels", GH_ParamAccess.tree);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            
                #region Variable Decleration
                List<Mesh> Voxels = new List<Mesh>();
                DA.GetDataList(0, Voxels);
                List<Point3d> Center = new List<Point3d>();
                // Center and CenterXY are filled in step with Voxels, so index j in each list
                // refers to the same voxel.
                List<Point2d> CenterXY = new List<Point2d>();
                foreach (var item in Voxels)
                {
                    Point3d CenterPoints = item.Centroid();
                    Point2d CenterPoints2d = new Point2d(CenterPoints.X, CenterPoints.Y);
                    CenterXY.Add(CenterPoints2d);
                    Center.Add(CenterPoints);
                }
                // Distinct compares Point2d values exactly, so columns whose centroids differ only
                // by rounding end up in separate branches.
                List<Point2d> UniqueXY = CenterXY.Distinct().ToList();
                DataTree<Mesh> DataT = new DataTree<Mesh>();
                #endregion

            #region Create Columns
                for (int i = 0; i < UniqueXY.Count; i++)
                {
                    for (int j = 0; j < Center.Count; j++)
                    {
                        // This exact equality matches the Distinct test, and every XY pair came
                        // from some voxel, so each branch i receives at least one mesh.
                        if (Center[j].X == UniqueXY[i].X && Center[j].Y == UniqueXY[i].Y)
                        {

                            DataT.Add(Voxels[j], new Grasshopper.Kernel.Data.GH_Path(i));

                        }
                    }
                }
                #endregion

            DataTree<Mesh> SortedTree = new DataTree<Mesh>();
            #region Sort Column
            for (int i = 0; i < DataT.BranchCount; i++)
            {
                // Branches were created for paths 0, 1, 2 … in order with none skipped, so
                // Branches[i] is the branch at path i.
                Mesh[] meshArray = DataT.Branches[i].ToArray();
                double[] sortingArray = new double[meshArray.Length];

                for (int k = 0; k < meshArray.Length; k++)
                {
                    Point3d pt = meshArray[k].Centroid();
                    sortingArray[k] = pt.Z;
                }
                
                // Sorting by Z in ascending order and then reversing gives descending order;
                // centroid heights 1, 3, 2 become 3, 2, 1.
                Array.Sort(sortingArray, meshArray);
                Array.Reverse(meshArray);

                
                for (int v = 0; v < meshArray.Length; v++)
                {
                    // Each sorted column keeps the path number of its unsorted branch, so column
                    // numbering matches the distinct XY list.
                    SortedTree.Add(meshArray[v], new Grasshopper.Kernel.Data.GH_Path(i));
                }
            }
            //Sorted Tree is the output
            #endregion

            DA.SetDataTree(0,SortedTree);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Yellow.Properties.Resources.Sort1; 
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("{2553b977-1895-4207-b149-70951db984e7}"); }
        }


    }
}
