using System;

using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Yellow.Utilities
{
    /// <summary>
    /// Wraps Mesh.CreateFromCurvePipe. Every input is a single item, so each solve turns one curve
    /// into one mesh.
    /// </summary>
    public class GhcMeshPipe : GH_Component
    {
        /// <summary>
        /// Each implementation of GH_Component must provide a public 
        /// constructor without any arguments.
        /// Category represents the Tab in which the component will appear, 
        /// Subcategory the panel. If you use non-existing tab or panel names, 
        /// new tabs/panels will automatically be created.
        /// </summary>
        public GhcMeshPipe()
          : base("Mesh Pipe", "MPipe",
              "Create mesh pipe around optional curves",
              "Yellow", "Utilities")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "C", "A curve to pipe.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Radius", "R", "The radius of the pipe.", GH_ParamAccess.item, 0.1);
            pManager.AddIntegerParameter("Segments", "S", "The number of segments in the pipe.", GH_ParamAccess.item,4);
            pManager.AddIntegerParameter("Accuracy", "A", "The accuracy of the pipe.", GH_ParamAccess.item,1);
            // The integer is mapped to MeshPipeCapStyle in SolveInstance. Any value outside 0 to 3
            // gives an uncapped pipe.
            pManager.AddIntegerParameter("CapType", "C", "0 = None , 1 = Flat , 2 = Box , 3 = Dome ", GH_ParamAccess.item, 0);
            pManager.AddBooleanParameter("Faceted", "F", "Specifies whether the pipe is faceted, or not.", GH_ParamAccess.item, false);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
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

            double Radius = 0;
            DA.GetData(1, ref Radius);

            int Num_Seg = 0;
            DA.GetData(2, ref Num_Seg);

            int Accuracy = 0;
            DA.GetData(3, ref Accuracy);

            int Cap_Type = 0;
            DA.GetData(4, ref Cap_Type);

            bool Faceted = false;
            DA.GetData(5, ref Faceted);


            // Starting at None means any integer other than 1, 2 or 3 leaves the ends open. For
            // example, 5 or -1 both give no caps.
            MeshPipeCapStyle style = MeshPipeCapStyle.None;
            if (Cap_Type == 0) style = MeshPipeCapStyle.None;
            if (Cap_Type == 1) style = MeshPipeCapStyle.Flat;
            if (Cap_Type == 2) style = MeshPipeCapStyle.Box;
            if (Cap_Type == 3) style = MeshPipeCapStyle.Dome;

            // Radius, segment count, accuracy and the faceted flag are passed through unchanged,
            // with no range checks. The trailing null leaves the library's optional last argument
            // unset.
            Mesh M = Mesh.CreateFromCurvePipe(Curve, Radius, Num_Seg, Accuracy, style, Faceted,null);
            DA.SetData(0, M);

        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.meshpipe;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("e072a153-a463-40c2-b550-921443acbc9b"); }
        }
    }
}
