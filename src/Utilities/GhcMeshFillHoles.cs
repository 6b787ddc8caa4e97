using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using Yellow.Utilities;

namespace Yellow.Utilities
{
    /// <summary>
    /// Grasshopper component that closes open boundaries of a mesh by adding faces.
    /// </summary>
    public class GhcMeshFillHoles : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the GhcMeshFillHoles class.
        /// </summary>
        public GhcMeshFillHoles()
          : base("Mesh Fill Holes", "MFill",
              "Closes mesh holes by creating faces(WORKS ONLY IN RHINO 6).",
              "Yellow", "Utilities")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "input Mesh", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Closed Mesh", "M", "Closed Mesh", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh shape = null;

            DA.GetData(0, ref shape);

            // A copy is changed in place, so the mesh the input came from stays as it was. Its
            // boolean result is not checked, so the mesh is passed on even if some holes stay open.
            shape = shape.DuplicateMesh();
            shape.FillHoles(); //works only in Rhino 6


            DA.SetData(0, shape);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get { return Yellow.Properties.Resources.FillHoles1; }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("75d85b63-59b6-4e95-a4e0-dadfc4730de7"); }
        }
    }
}
