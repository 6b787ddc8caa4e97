/*
 * Joins voxel meshes into one and drops the faces shared between neighbouring voxels, so only the
 * outer skin remains. All inputs are appended into one mesh, and each face's centre is compared
 * with the others. A new mesh is then rebuilt from the full vertex list plus the faces that pass.
 * Unused vertices are culled last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
namespace Yellow.Voxel
{
    public class GhcMergeVoxel : GH_Component
    {
        public GhcMergeVoxel()
            : base("Merge Voxel", "MergeVox",
                "Join the voxels and removes adjacent faces.",
                "Yellow", "Voxel")
        {
        }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Voxels", "V", "Voxels to join", GH_ParamAccess.list);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Voxel", "V", "Merged Voxels", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
           
                #region Variable decleration
                List<Mesh> VoxelCollection = new List<Mesh>();
                DA.GetDataList(0, VoxelCollection);
                Mesh SkinMesh = new Mesh();
                #endregion
                for (int j = 0; j < VoxelCollection.Count; j++)
                {
                    // Append offsets each added mesh's face indices by the number of vertices
                    // already present, so faces keep pointing at their own voxel's corners; shared
                    // corners are not merged.
                    SkinMesh.Append(VoxelCollection[j]);
                }
                List<Point3d> facecenters = new List<Point3d>();
                for (int i = 0; i < SkinMesh.Faces.Count; i++)
                {
                    Point3d CenterFace = SkinMesh.Faces.GetFaceCenter(i);
                    facecenters.Add(CenterFace);
                }

                // A face is kept only if no other face's centre lies within 1E-05 of its own, so
                // centres that differ by rounding still match, and two or more coincident faces
                // are all dropped. Counting over every face makes this quadratic in face count.
                List<int> uniqueitems = facecenters.Select((value, index) => new { value, index }).Where(a => facecenters.Count(b => b.DistanceTo(a.value) < 1E-05) == 1).Select(a => a.index).ToList();
            
            
                #region ReMesh
                Mesh NewMesh = new Mesh();
                // Vertices are copied in the same order, so the face indices taken from SkinMesh
                // stay valid in NewMesh.
                foreach (var item in SkinMesh.Vertices)
                {
                    Point3d p = item;
                    NewMesh.Vertices.Add(p);
                }
        
                for (int i = 0; i < uniqueitems.Count; i++)
                {
                    // Each kept face is added with its original vertex indices, which refer to the
                    // copied vertex list.
                    NewMesh.Faces.AddFace(SkinMesh.Faces[uniqueitems[i]]);
                }
             
                // Removes the vertices used only by dropped faces and renumbers the kept faces to
                // match; with no input, the result is an empty mesh.
                NewMesh.Vertices.CullUnused();
                #endregion
                DA.SetData(0, NewMesh);

           

        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Yellow.Properties.Resources.MergeVoxel1; 
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("{85417b15-a2c1-4ed7-99f1-08452dbb3ab4}"); }
        }
    }
}
