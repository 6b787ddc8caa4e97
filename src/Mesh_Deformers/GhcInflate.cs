/*
 * Pushes each mesh vertex along its vertex normal, scaling the normal's X, Y and Z components
 * separately by the X, Y and Z inputs. Normals are read from the input mesh, and the moved
 * vertices go into a new mesh that reuses the input faces.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using System.Drawing;

namespace Yellow.Mesh_Deformers
{
    public class GhcInflate : GH_Component
    {
        public GhcInflate()
          : base("Inflate", "Inflate",
              "Moves mesh faces outward.",
              "Yellow", "Deform")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Input Mesh", GH_ParamAccess.item);
            // Defaults of 0 leave every vertex in place.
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

            // Input index 3 (Z) is held in n and scales the normal's Z component.
            double n = 0;
            DA.GetData(3, ref n);

            double x = 0;
            DA.GetData(1, ref x);
            double y = 0;
            DA.GetData(2, ref y);

            PlanktonMesh pMesh = RhinoSupport.ToPlanktonMesh(me);

            List<Vector3d> NV = new List<Vector3d>();
            

            // me's own vertices, normals and faces are read here and below, so they share me's
            // numbering whatever numbering the conversion gives pMesh. Missing normals are computed.
            if (me.Normals.Count != me.Vertices.Count)
                me.Normals.ComputeNormals();
            for (int i = 0; i < me.Vertices.Count; i++)
            {
                Vector3d n2 = me.Normals[i];
                NV.Add(n2);
            }

            Mesh mesh = new Mesh();
            for (int i = 0; i < me.Vertices.Count; i++)
            {
                Point3d t = me.Vertices[i];
                // Each component is scaled on its own, so the move generally does not follow the
                // normal. Example: normal (0.6, 0.8, 0) with X = 1 and Y = 0 moves the vertex 0.6
                // along X only, while normal (0,0,1) with Z = 2 lifts it by 2.
                t.Transform(Transform.Translation(NV[i].X * x, NV[i].Y * y, NV[i].Z * n));
                mesh.Vertices.Add(t);
            }
            // Faces are copied by index, which holds because me's vertex order was kept.
            foreach (var item in me.Faces)
            {
                mesh.Faces.AddFace(item);
            }
            // Normals are computed from the moved vertices, and Compact then drops any vertices
            // that no face uses.
            mesh.FaceNormals.ComputeFaceNormals();
            mesh.Normals.ComputeNormals();
            mesh.Compact();
            DA.SetData(0, mesh);
        }

        protected override Bitmap Icon
        {
            get
            {
                return Properties.Resources.Inflate1;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("{DB05D8F1-5AA3-47CD-B73D-8ADE846C620F}"); }
        }
    }
}
