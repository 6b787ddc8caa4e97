using System;

using Grasshopper.Kernel;
using Rhino.Geometry;
using System.Drawing;

namespace Yellow.Mesh_Deformers
{
    /// <summary>
    /// This class will be instantiated on demand by the Script component.
    /// </summary>
    public class GhcTwist : GH_Component
    {
        bool _useDegrees1 = false;
        bool _useDegrees2 = false;
        bool _useDegrees3 = false;
        /// <summary>
        /// Each implementation of GH_Component must provide a public 
        /// constructor without any arguments.
        /// Category represents the Tab in which the component will appear, 
        /// Subcategory the panel. If you use non-existing tab or panel names, 
        /// new tabs/panels will automatically be created.
        /// </summary>
        public GhcTwist()
            : base("Twist", "Twist", "Rotates mesh faces along axis.", "Yellow", "Deform")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Input Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("Value", "V", "Deformation Value", GH_ParamAccess.item, 0.0);
            pManager.AddCurveParameter("Axis", "A", "Deformation Axis", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Output Mesh", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh mesh = null;
            DA.GetData(0, ref mesh);

            double value = 0.0;
            DA.GetData(1, ref value);

            Curve axis = null;
            DA.GetData(2, ref axis);

            Point3d center = mesh.Centroid();

            NurbsCurve crv = axis.ToNurbsCurve();
            crv.Reparameterize(1.0);
            var startPoint = crv.PointAtStart;
            var endPoint = crv.PointAtEnd;
            // Only the curve's end points set the rotation direction, and it points from end to
            // start. Reversing it flips the sense of the twist.
            Vector3d unitVector = startPoint - endPoint;

            double t;
            Mesh nMesh = new Mesh();
            // Vertices keep their source order so the copied faces reference the right points.
            foreach (Point3f vertex in mesh.Vertices)
            {
                Point3d nVertex = vertex;
                // The curve's shape only affects t through the closest-point search. Every vertex
                // turns about a straight line through the mesh centroid.
                crv.ClosestPoint(nVertex, out t);
                // The angle is in radians and is value times the closest-point parameter, so the
                // twist grows along the curve. Example: value 2 and t = 0.5 rotate by 1 radian.
                nVertex.Transform(Transform.Rotation(value * t, unitVector, center));
                nMesh.Vertices.Add(nVertex);
            }

            foreach (MeshFace meshFace in mesh.Faces)
            {
                nMesh.Faces.AddFace(meshFace);
            }

            // Normals are recomputed for the rotated positions before Compact.
            nMesh.FaceNormals.ComputeFaceNormals();
            nMesh.Normals.ComputeNormals();
            nMesh.Compact();

            DA.SetData(0, nMesh);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Yellow.Properties.Resources.Twist1;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("E56F7369-F9B0-4416-8763-B612BF3AC1B9"); }
        }
    }
}
