/*
 * Moves each vertex along the sum of its vertex normal and the unit direction from the mesh
 * centroid to that vertex. The X, Y and Z components of the sum are scaled separately by the X, Y
 * and Z inputs. Both vector lists are built in input vertex order, so index i in each refers to
 * the same vertex. The result reuses the input faces.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using System.Drawing;

namespace Yellow.Mesh_Deformers
{
    public class GhcInflateBaloon : GH_Component
    {
        public GhcInflateBaloon()
          : base("Inflate Balloon", "InflateB",
              "Baloon inflation attempts to move mesh faces outward.",
              "Yellow", "Deform")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Input Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("X", "X", "Deformation in X coordiante", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Y", "Y", "Deformation in Y coordiante", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Z", "Z", "Deformation in Z coordiante", GH_ParamAccess.item, 0);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Output Mesh", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh me = null;
            DA.GetData(0, ref me);

            double n = 0;
            DA.GetData(3, ref n);

            double x = 0;
            DA.GetData(1, ref x);
            double y = 0;
            DA.GetData(2, ref y);
            Point3d cen = me.Centroid();
            PlanktonMesh pMesh = RhinoSupport.ToPlanktonMesh(me);

            List<Vector3d> NV = new List<Vector3d>();

            // me's own vertices, normals and faces are read here and below, so they share me's
            // numbering whatever numbering the conversion gives pMesh. Missing normals are computed.
            if (me.Normals.Count != me.Vertices.Count)
                me.Normals.ComputeNormals();
            for (int i = 0; i < me.Vertices.Count; i++)
            {
                Vector3f n2 = me.Normals[i];
                // Mesh normals are single precision and are widened to double here.
                Vector3d n3 = new Vector3d(n2.X, n2.Y, n2.Z);
                NV.Add(n3);
            }

            List<Vector3d> CV = new List<Vector3d>();

            for (int i = 0; i < me.Vertices.Count; i++)
            {
                // The centroid-to-vertex offset is normalized to length 1, so a vertex's distance
                // from the centroid does not change how far it moves.
                Vector3d n2 = me.Vertices[i] - cen;
                n2.Unitize();
                CV.Add(n2);
            }
            Vector3d nx = new Vector3d(NV[0].X, 0, 0);
            Mesh mesh = new Mesh();
            for (int i = 0; i < me.Vertices.Count; i++)
            {
                Point3d t = me.Vertices[i];
                // Example: a vertex at centroid + (3,0,0) with normal (1,0,0) sums to (2,0,0), so
                // X = 0.5 moves it by 1 along X. Where the normal and the radial direction point
                // exactly opposite, the terms cancel and the vertex stays put.
                t.Transform(Transform.Translation((NV[i].X + CV[i].X) * x, (NV[i].Y + CV[i].Y) * y, (NV[i].Z + CV[i].Z) * n));
                mesh.Vertices.Add(t);
            }
            foreach (var item in me.Faces)
            {
                // Faces keep their vertex indices because the vertex order is unchanged.
                mesh.Faces.AddFace(item);
            }
            mesh.FaceNormals.ComputeFaceNormals();
            mesh.Normals.ComputeNormals();
            mesh.Compact();
            DA.SetData(0, mesh);
        }

        protected override Bitmap Icon
        {
            get
            {
                return Properties.Resources.InflateBalloon1;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("{0130343C-3ED8-4E52-BAF0-0E4D856DA214}"); }
        }
    }
}
