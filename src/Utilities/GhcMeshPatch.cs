using System;

using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Yellow.Utilities
{
    /// <summary>
    /// Turns one curve into a patch mesh: the curve is approximated as a polyline, and that
    /// polyline is the only boundary passed to Mesh.CreatePatch.
    /// </summary>
    public class GhcMeshPatch : GH_Component
    {
        /// <summary>
        /// Each implementation of GH_Component must provide a public 
        /// constructor without any arguments.
        /// Category represents the Tab in which the component will appear, 
        /// Subcategory the panel. If you use non-existing tab or panel names, 
        /// new tabs/panels will automatically be created.
        /// </summary>
        public GhcMeshPatch()
          : base("Mesh Patch", "MPatch",
              "Create a patch mesh (ONLY FOR RHINO 6.0).",
              "Yellow", "Utilities")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "C", "Input Curves", GH_ParamAccess.item);
            // Default 1. It goes in the last of the four number arguments to ToPolyline, after
            // three zeros. In RhinoCommon's four-number overload that slot is the maximum segment
            // length, so a smaller value gives more polyline vertices.
            pManager.AddNumberParameter("Tolerance", "C", "Input Tolerance", GH_ParamAccess.item, 1);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("M", "M", "M", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Curve Curve = null;
            DA.GetData(0, ref Curve);

            double Tolerance = 0;
            DA.GetData(1, ref Tolerance);


            Rhino.Geometry.PolylineCurve PolyCur = Curve.ToPolyline(0, 0, 0, Tolerance);
            Polyline Pol = PolyCur.ToPolyline();



            // Only the outer boundary is supplied: no pullback surface, inner curves or inner
            // points. Trimback is true and divisions is 1.
            Mesh M2 = Rhino.Geometry.Mesh.CreatePatch(Pol, 0, null, null, null, null, true, 1);


                    
            DA.SetData(0, M2);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.MPatch1;
                
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("a0ccf9b9-823d-4eeb-b9e0-bee561be9aa2"); }
        }
    }
}
