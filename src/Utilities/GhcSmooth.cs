using Grasshopper.Kernel;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Rhino.Geometry;
using Yellow.Utilities;

namespace Yellow.Utilities
{
    /// <summary>
    /// Grasshopper component that applies repeated Laplacian smoothing to a welded mesh.
    /// </summary>
    public class GhcSmooth : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the GhcSmooth class.
        /// </summary>
        public GhcSmooth()
          : base("Smooth", "Smooth",
              "Laplacian smoothing.",
              "Yellow", "Refine")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Input mesh for smoothing", GH_ParamAccess.item);
            // The default 0 runs no passes, so only the weld below is applied.
            pManager.AddIntegerParameter("Strength", "S", "Amount of smoothing (Use big numbers!)", GH_ParamAccess.item, 0);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Smoothed Mesh", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // First, we need to retrieve all data from the input parameters.
            // We'll start by declaring variables and assigning them starting values.
            Mesh mIn = null;
            int s = 0;

            DA.GetData(0, ref mIn);
            DA.GetData(1, ref s);

            // Welding and smoothing go on a copy, so the mesh the input came from stays as it was.
            mIn = mIn.DuplicateMesh();
            // An angle tolerance of 3.14 rad, about 180°, welds nearly every edge. Shared vertices
            // then move together during smoothing instead of splitting apart.
            mIn.Weld(3.14); //this method can also weld based on angle

            for (int i = 0; i < s; i++)
            {
                // Each pass moves x, y and z by a factor of only 0.1 and keeps boundary vertices
                // fixed. That small step is why a large Strength is needed for a visible change.
                mIn.Smooth(0.1, true, true, true, true, SmoothingCoordinateSystem.CPlane);
            }

            DA.SetData(0, mIn);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get { return Yellow.Properties.Resources.smooth1; }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("927b0d09-400e-4e81-8cf4-e8dc1fd4c6e9"); }
        }
    }
}
