using System;

using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Yellow.Mesh_Deformers
{
    /// <summary>
    /// This class will be instantiated on demand by the Script component.
    /// </summary>
    public class GhcSSkew : GH_Component
    {
        /// <summary>
        /// Each implementation of GH_Component must provide a public 
        /// constructor without any arguments.
        /// Category represents the Tab in which the component will appear, 
        /// Subcategory the panel. If you use non-existing tab or panel names, 
        /// new tabs/panels will automatically be created.
        /// </summary>
        public GhcSSkew()
            : base("Smooth Skew", "SSkew", "Smoothly moves mesh faces along axis.", "Yellow", "Deform")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Input Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("X", "X", "Deformation in X coordiante", GH_ParamAccess.item, 0.0);
            pManager.AddNumberParameter("Y", "Y", "Deformation in Y coordiante", GH_ParamAccess.item, 0.0);
            pManager.AddNumberParameter("Z", "Z", "Deformation in Z coordiante", GH_ParamAccess.item, 0.0);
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

            double z = 0.0;
            DA.GetData(3, ref z);

            double x = 0.0;
            DA.GetData(1, ref x);

            double y = 0.0;
            DA.GetData(2, ref y);

            // Each input is divided by 100, so an input of 50 becomes 0.5.
            x = x / 100;
            y = y / 100;
            z = z / 100;

            Point3d center = mesh.Centroid();

            var pointGetter = new PointGetter(mesh, center);

            // calculate bound by axis
            var minPointZ = pointGetter.BottomZ();
            var maxPointZ = pointGetter.TopZ();

            var minPointX = pointGetter.BottomX();
            var maxPointX = pointGetter.TopX();

            var minPointY = pointGetter.BottomY();
            var maxPointY = pointGetter.TopY();

            // The min and max bounding planes for each axis are spanned by world axes, the same
            // way as in the squeeze.
            var basePlaneZMinXDir = Vector3d.XAxis;
            var basePlaneZMinYDir = Vector3d.YAxis;

            var basePlaneXMinYDir = Vector3d.YAxis;
            var basePlaneXMinZDir = Vector3d.ZAxis;

            var basePlaneYMinXDir = Vector3d.XAxis;
            var basePlaneYMinZDir = Vector3d.ZAxis;

            var basePlaneZMaxXDir = Vector3d.XAxis;
            var basePlaneZMaxYDir = Vector3d.YAxis;

            var basePlaneXMaxYDir = Vector3d.YAxis;
            var basePlaneXMaxZDir = Vector3d.ZAxis;

            var basePlaneYMaxXDir = Vector3d.XAxis;
            var basePlaneYMaxZDir = Vector3d.ZAxis;

            Mesh nMesh = new Mesh();
            // Source vertex order is kept so the copied faces stay valid.
            foreach (Point3f vertex in mesh.Vertices)
            {
                Point3d nVertex = vertex;
                
                // Unlike the squeeze, there is no offset-from-centre factor, so vertices at equal
                // plane distances move by the same amount. That produces a skew rather than a
                // bulge. Example: distances 2 and -3 with x = 0.5 move the vertex by -3 along X.
                nVertex.Transform(Transform.Translation(new Plane(minPointZ, basePlaneZMinXDir, basePlaneZMinYDir).DistanceTo(nVertex) * new Plane(maxPointZ, basePlaneZMaxXDir, basePlaneZMaxYDir).DistanceTo(nVertex) * x * Vector3d.XAxis));
                // This uses the position already shifted in X, so the order of the three steps
                // matters.
                nVertex.Transform(Transform.Translation(new Plane(minPointX, basePlaneXMinYDir, basePlaneXMinZDir).DistanceTo(nVertex) * new Plane(maxPointX, basePlaneXMaxYDir, basePlaneXMaxZDir).DistanceTo(nVertex) * y * Vector3d.YAxis));
                nVertex.Transform(Transform.Translation(new Plane(minPointY, basePlaneYMinXDir, basePlaneYMinZDir).DistanceTo(nVertex) * new Plane(maxPointY, basePlaneYMaxXDir, basePlaneYMaxZDir).DistanceTo(nVertex) * z * Vector3d.ZAxis));

                nMesh.Vertices.Add(nVertex);
            }

            foreach (MeshFace meshFace in mesh.Faces)
            {
                nMesh.Faces.AddFace(meshFace);
            }

            // Normals are rebuilt for the moved positions before Compact.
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
                return Yellow.Properties.Resources.SmoothSkewNew1;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("d8283119-d0fb-4b90-94ea-fbd4b25ad35b"); }
        }
    }
}
