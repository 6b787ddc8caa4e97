using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using Yellow.Utilities;

namespace Yellow.Utilities
{
    /// <summary>
    /// Grasshopper component that outputs the input mesh with duplicate faces removed.
    /// </summary>
    public class GhcMeshCullDuplicateFaces : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the GhcMeshCullDuplicateFaces class.
        /// </summary>
        public GhcMeshCullDuplicateFaces()
          : base("Mesh Cull Duplicate Faces", "RemoveDupFaces",
              "Removes the Duplicate faces of Mesh",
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
            pManager.AddMeshParameter("Mesh", "M", "Mesh with unique faces", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            

            Mesh shape = null;

            DA.GetData(0, ref shape);

            // The duplicate faces are taken out of a copy of shape and returned as a separate
            // mesh. That mesh is not output, so only the culled copy goes on.
            shape = shape.DuplicateMesh();
            shape.Faces.ExtractDuplicateFaces();


            DA.SetData(0, shape);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get { return Yellow.Properties.Resources.CullDupFaces; }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("897eed66-9b98-4be7-b8fe-b2c5d445f350"); }
        }
    }
}
