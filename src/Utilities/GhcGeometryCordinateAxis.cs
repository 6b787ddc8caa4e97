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
    /// Outputs three lines, each running from the Bottom point to the Top point that PointGetter
    /// returns for one axis.
    /// </summary>
    public class GhcGeometryCordinateAxis : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the GhcGeometryCordinateAxis class.
        /// </summary>
        public GhcGeometryCordinateAxis()
          : base("Geometry Cordinate Axis", "GCoAxis",
              "Finds the cordinate axis of a geometry.",
              "Yellow", "Utilities")
        {
        }

        /// <summary>
        /// Gets the exposure of the component in our tab.
        /// </summary>
        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.secondary;
            }
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Geometry", "G", "Input Geometry", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("X Axis", "X", "X", GH_ParamAccess.item);
            pManager.AddCurveParameter("Y Axis", "Y", "Y", GH_ParamAccess.item);
            pManager.AddCurveParameter("Z Axis", "Z", "Z", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // First, we need to retrieve all data from the input parameters.
            // We'll start by declaring variables and assigning them starting values.
            Mesh shape = new Mesh();

            DA.GetData(0, ref shape);

            Point3d center = shape.Centroid();
            PointGetter points = new PointGetter(shape, center);

            Point3d p1 = points.BottomZ();
            Point3d p2 = points.TopZ();
            Point3d p3 = points.BottomX();
            Point3d p4 = points.TopX();
            Point3d p5 = points.BottomY();
            Point3d p6 = points.TopY();

            Vector3d Zdirection = new Vector3d(p1) - new Vector3d(p2);
            Vector3d Xdirection = new Vector3d(p3) - new Vector3d(p4);
            Vector3d Ydirection = new Vector3d(p5) - new Vector3d(p6);


            NurbsCurve ZAxis = NurbsCurve.CreateFromLine(new Line(p1, p2));
            ZAxis.Reparameterize(1);
            NurbsCurve XAxis = NurbsCurve.CreateFromLine(new Line(p3, p4));
            XAxis.Reparameterize(1);
            NurbsCurve YAxis = NurbsCurve.CreateFromLine(new Line(p5, p6));
            YAxis.Reparameterize(1);

            // Finally assign the axes to the output parameters.
            DA.SetData(2, ZAxis);
            DA.SetData(0, XAxis);
            DA.SetData(1, YAxis);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get { return Yellow.Properties.Resources.Axis1; }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("72b89576-2a6e-48ee-a721-4e477ccc9768"); }
        }
    }
}
