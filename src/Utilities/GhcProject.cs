using System;

using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Yellow.Utilities
{
    /// <summary>
    /// Projects one curve onto one mesh along a direction. The output is a list because a
    /// projection can come back as several pieces.
    /// </summary>
    public class GhcProject : GH_Component
    {
        /// <summary>
        /// Each implementation of GH_Component must provide a public 
        /// constructor without any arguments.
        /// Category represents the Tab in which the component will appear, 
        /// Subcategory the panel. If you use non-existing tab or panel names, 
        /// new tabs/panels will automatically be created.
        /// </summary>
        public GhcProject()
          : base("Project2Mesh", "P2Mesh",
              "Project a curve to mesh (JUST TRY IT ON RHINO 6).",
              "Yellow", "Utilities")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Input mesh", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curve", "C", "input curve for projection", GH_ParamAccess.item);
            pManager.AddVectorParameter("Direction", "D", "Direction of projection", GH_ParamAccess.item);
            // Tolerance defaults to 0.1. Direction has no default value, so it must be supplied.
            pManager.AddNumberParameter("Tolerance", "T", "Projection tolerance", GH_ParamAccess.item,0.1);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "C", "Projected curve", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh Mesh = null;
            Curve Curve = null;
            Vector3d Direction = new Vector3d(0, 0, 0);

            double Tolerance = 0;

            DA.GetData(0, ref Mesh);
            DA.GetData(1, ref Curve);
            DA.GetData(2, ref Direction);
            DA.GetData(3, ref Tolerance);

            // Because the local variable is named Curve, C# resolves Curve.ProjectToMesh as the
            // static method of the type. The first argument is still the local variable. This is
            // the language's rule for a member whose name matches its type's name.
            Curve[] CurveOnSurface=Curve.ProjectToMesh(Curve,Mesh,Direction, Tolerance);
            DA.SetDataList(0, CurveOnSurface);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.ProjectMesh1;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("d6567c3f-9629-4816-ba4d-682726a99ccf"); }
        }
    }
}
