/*
 * Pushes every vertex of a mesh a fixed distance along the line from a given center point through
 * that vertex, then reattaches the original faces and recomputes normals. A positive value moves
 * vertices away from the center; a negative value moves them toward it.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Yellow.Properties;

namespace Yellow.Deform
{
    public class GhcSpherize : GH_Component
    {
        public GhcSpherize()
            : base("Chaghalize", "Chaghalize", "Spherizes the Mesh based from a central sphere.", "Yellow", "Deform")
        {
        }

        public object Amplitude { get; private set; }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Input Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("Value", "V", "Deformation in All coordiante", GH_ParamAccess.item, 0);
            pManager.AddPointParameter("Center", "C", "center of spherization", GH_ParamAccess.item);

        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Output Mesh", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh mesh = null;
            DA.GetData(0, ref mesh);
            double radius = 0;
            DA.GetData(1, ref radius);
            Point3d center = new Point3d();
            DA.GetData(2, ref center);
            Mesh outputMesh = new Mesh();

            foreach (Point3f i in mesh.Vertices)
            {
                Point3d point = i;
                // The direction is unitized, so every vertex steps the same length whatever its
                // distance from the center. Example: center at the origin, vertex (3, 4, 0) and
                // value 2 give the unit direction (0.6, 0.8, 0), so the new vertex is (4.2, 5.6,
                // 0).
                Vector3d distancePointToCenter = new Vector3d(point) - new Vector3d(center);
                distancePointToCenter.Unitize();
                point.Transform(Rhino.Geometry.Transform.Translation(distancePointToCenter *= radius));
                outputMesh.Vertices.Add(point);
            }

            // Vertex order is unchanged, so faces copied by index still connect the right
            // vertices.
            foreach (MeshFace i in mesh.Faces)
            {
                outputMesh.Faces.AddFace(i);
            }
            outputMesh.FaceNormals.ComputeFaceNormals();
            outputMesh.Normals.ComputeNormals();
            outputMesh.Compact();
            DA.SetData(0, outputMesh);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources.spherize1; }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("5f680f7e-d529-4a7c-b525-bb678090ff7e"); }
        }

    }
}
