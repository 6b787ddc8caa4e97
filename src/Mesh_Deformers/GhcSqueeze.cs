using System;
using System.Drawing;

using Grasshopper.Kernel;
using Rhino.Geometry;
using Yellow.Properties;
using Rhino;

namespace Yellow.Mesh_Deformers
{
    /// <summary>
    /// This class will be instantiated on demand by the Script component.
    /// </summary>
    public class GhcSqueeze : GH_Component
    {
        /// <summary>
        /// Each implementation of GH_Component must provide a public 
        /// constructor without any arguments.
        /// Category represents the Tab in which the component will appear, 
        /// Subcategory the panel. If you use non-existing tab or panel names, 
        /// new tabs/panels will automatically be created.
        /// </summary>
        public GhcSqueeze()
            : base("Squeeze", "Squeeze", "Applies squeeze or bulge effect along axis.", "Yellow", "Deform")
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

            // Each input is divided by -10000 because the shift multiplies it by two plane
            // distances and a coordinate offset. For example, an input of 50 becomes -0.005.
            x = x / -10000;
            y = y / -10000;
            z = z / -10000;

            Point3d center = mesh.Centroid();

            var pointGetter = new PointGetter(mesh, center);

            // calculate bound by axis
            var minPointZ = pointGetter.BottomZ();
            var maxPointZ = pointGetter.TopZ();

            var minPointX = pointGetter.BottomX();
            var maxPointX = pointGetter.TopX();

            var minPointY = pointGetter.BottomY();
            var maxPointY = pointGetter.TopY();

            // Two world axes span each bounding plane used below through its bound point, so the
            // planes do not depend on where the mesh lies.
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
            // Vertices are added in the same order as the source mesh, so the face indices copied
            // below still point at the matching vertices.
            foreach (Point3f vertex in mesh.Vertices)
            {
                Point3d nVertex = vertex;

                // below calculates distance of each point to planes, and then times the distance with deform ratio * original relative coordinate and * unit vector
                // in each direction
                nVertex.Transform(Transform.Translation(new Plane(minPointZ, basePlaneZMinXDir, basePlaneZMinYDir).DistanceTo(nVertex) * new Plane(maxPointZ, basePlaneZMaxXDir, basePlaneZMaxYDir).DistanceTo(nVertex) * (nVertex.X - center.X) * x * Vector3d.XAxis));
                // This step reads nVertex after the X shift has moved it, so reordering the three
                // lines changes the result.
                nVertex.Transform(Transform.Translation(new Plane(minPointX, basePlaneXMinYDir, basePlaneXMinZDir).DistanceTo(nVertex) * new Plane(maxPointX, basePlaneXMaxYDir, basePlaneXMaxZDir).DistanceTo(nVertex) * (nVertex.Y - center.Y) * y * Vector3d.YAxis));
                nVertex.Transform(Transform.Translation(new Plane(minPointY, basePlaneYMinXDir, basePlaneYMinZDir).DistanceTo(nVertex) * new Plane(maxPointY, basePlaneYMaxXDir, basePlaneYMaxZDir).DistanceTo(nVertex) * (nVertex.Z - center.Z) * z * Vector3d.ZAxis));

                nMesh.Vertices.Add(nVertex);
            }

            foreach (MeshFace meshFace in mesh.Faces)
            {
                nMesh.Faces.AddFace(meshFace);
            }

            // Normals are recomputed because every vertex may have moved. Compact runs only after
            // all faces have been added.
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
                return Yellow.Properties.Resources.Squeeze1;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("BF42BEA2-8A83-486F-BD55-E989E39996FA"); }
        }
    }
}
