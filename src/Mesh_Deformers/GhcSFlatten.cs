/*
 * Pulls every mesh vertex lying farther than a given radius from the centroid-based point onto the
 * sphere of that radius around it. Vertices inside or on the sphere are left untouched, then the
 * original faces are reattached and normals recomputed.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Yellow.Properties;

namespace Yellow.Mesh_Deformers
{
    public class GhcSFlatten : GH_Component
    {
        public GhcSFlatten()
            : base("Spherical Flatten", "SFlatten", "Flattens mesh faces based from a sphere. ", "Yellow", "Deform")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)

        {
            pManager.AddMeshParameter("Mesh", "M", "Input Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("XYZ", "XYZ", "Deformation in X coordiante", GH_ParamAccess.item, 0);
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
            #region Bounding Stuff
            Point3d centerOfBounding = mesh.Centroid();
            #endregion
            Sphere sphere = new Sphere(centerOfBounding, radius);
            Mesh finalShape = new Mesh();
            // Distances are taken once from the input vertices and tested by index in the next
            // loop. Example with radius 5: a vertex 8 units out is replaced by the sphere's
            // closest point, 5 units out on the same line from the center. A vertex 3 units out is
            // kept.
            List<double> distance = new List<double>();
            for (int i = 0; i < mesh.Vertices.Count; i++)
            {
                Point3d point = new Point3d(mesh.Vertices[i].X, mesh.Vertices[i].Y, mesh.Vertices[i].Z);
                distance.Add(point.DistanceTo(centerOfBounding));
            }
            for (int i = 0; i < mesh.Vertices.Count; i++)
            {
                if (distance[i] > radius)
                {
                    finalShape.Vertices.Add(sphere.ClosestPoint(mesh.Vertices[i]));
                }
                else
                {
                    finalShape.Vertices.Add(mesh.Vertices[i]);
                }
            }
            // Vertex count and order equal the input's, so the face indices stay valid.
            foreach (MeshFace i in mesh.Faces)
            {
                finalShape.Faces.AddFace(i);
            }
            finalShape.FaceNormals.ComputeFaceNormals();
            finalShape.Normals.ComputeNormals();
            finalShape.Compact();

            DA.SetData(0, finalShape);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get { return Resources.SphericalFuck; }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("65710f99-d4a9-4513-b5e8-94903cd3fc68"); }
        }

    }

}
