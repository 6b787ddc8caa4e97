using System;

using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Yellow.Utilities
{
    /// <summary>
    /// Removes from a copy of the input mesh the faces that lie where faces of the mesh returned
    /// by ExtractNonManifoldEdges lie, then outputs that copy.
    /// </summary>
    public class GhcManifold : GH_Component
    {
        /// <summary>
        /// Each implementation of GH_Component must provide a public 
        /// constructor without any arguments.
        /// Category represents the Tab in which the component will appear, 
        /// Subcategory the panel. If you use non-existing tab or panel names, 
        /// new tabs/panels will automatically be created.
        /// </summary>
        public GhcManifold()
          : base("Manifold", "Manifold",
              "Convert a Non-Manifold mesh to a manifold mesh by removing faces",
              "Yellow", "Utilities")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Input Mesh", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Manifold Mesh", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh M = new Mesh();
            DA.GetData(0, ref M);
            // The extraction takes faces out of M, so it works on a copy.
            M = M.DuplicateMesh();


            Mesh NonManifoldMesh = M.ExtractNonManifoldEdges(false);
            // The extraction gives null when there is nothing to take out.
            for (int i = 0; NonManifoldMesh != null && i < M.Faces.Count; i++)
            {
                for (int j = 0; j < NonManifoldMesh.Faces.Count; j++)
                {
                    // The extracted mesh numbers its vertices on its own, so faces are matched by
                    // their centres, not by their vertex indices.
                    if (NonManifoldMesh.Faces.GetFaceCenter(j) == M.Faces.GetFaceCenter(i))
                    {
                        // The next face moves into place i, so it is checked on the next pass.
                        M.Faces.RemoveAt(i);
                        i--;
                        break;
                    }

                }


            }
            DA.SetData(0, M);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.Manifold;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("dc588223-1c49-48d8-813a-7ef926141989"); }
        }
    }
}
