/*
 * Builds one voxel mesh from a point and a size taken as Grasshopper inputs and sends it to the
 * single mesh output, with VoxelMesh doing all of the geometry.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;


namespace Yellow.Voxel
{
    using Voxeltype;

    public class GhcConstructSingleVoxel : GH_Component
    {
        public GhcConstructSingleVoxel()
            : base("Construct Single Voxel", "CoSVoxel",
                "Construct a single voxel based on specified point and size.",
                "Yellow", "Voxel")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // The origin and a size of 1 are the defaults used when these inputs are left
            // unconnected, so the component still yields a voxel with nothing wired in.
            pManager.AddPointParameter("Point", "P", "Input Point", GH_ParamAccess.item, new Point3d(0,0,0));
            pManager.AddNumberParameter("Size", "S", "Size of Box", GH_ParamAccess.item, 1);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Voxel", "V", "Voxel", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            
                Point3d P = new Point3d();
                // The success flag of GetData is not checked; if reading fails, P and S keep the
                // values set just above.
                DA.GetData(0, ref P);
                double S = 0;
                DA.GetData(1, ref S);
                // The size goes in first and the point second; the extend components pass half of
                // a measured edge length in this first slot.
                VoxelMesh VM = new VoxelMesh(S, P);
                Mesh msh = VM.ToRhinoMesh();
                DA.SetData(0, msh);
            
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Yellow.Properties.Resources.test2; 
            }
        }
        public override Guid ComponentGuid
        {
            // Grasshopper identifies the component in saved definitions by this GUID, so changing
            // it detaches existing instances.
            get { return new Guid("{e2a804d9-96bd-4349-b019-e0d52a7673eb}"); }
        }

    }
}
