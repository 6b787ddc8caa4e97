using System;
using System.Collections.Generic;

using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Yellow.Effect
{
    /// <summary>
    /// Moves each vertex along its normal by a random step, scaled separately per axis. The face
    /// list is copied unchanged, so the connectivity matches the input.
    /// </summary>
    public class GhcNoise : GH_Component
    {
        /// <summary>
        /// Each implementation of GH_Component must provide a public 
        /// constructor without any arguments.
        /// Category represents the Tab in which the component will appear, 
        /// Subcategory the panel. If you use non-existing tab or panel names, 
        /// new tabs/panels will automatically be created.
        /// </summary>
        public GhcNoise()
          : base("Noise", "Noise",
              "transforms mesh vertices randomly.",
              "Yellow", "Deform")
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
            pManager.AddMeshParameter("Mesh", "M", "Effected Mesh", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh M = null;
            DA.GetData(0, ref M);

            double deformationInZ = 0.0;
            // Inputs are read in the order Z, X, Y. They bind to the parameters by index (3, 1,
            // 2), not by the order of these calls.
            DA.GetData(3, ref deformationInZ);

            double deformationInX = 0.0;
            DA.GetData(1, ref deformationInX);

            double deformationInY = 0.0;
            DA.GetData(2, ref deformationInY);


            List<Vector3d> N = new List<Vector3d>();
            // M's own vertices, normals and faces are read here and below, so they share M's
            // numbering whatever numbering the conversion gives P. Missing normals are computed.
            PlanktonMesh P = M.ToPlanktonMesh();
            if (M.Normals.Count != M.Vertices.Count)
                M.Normals.ComputeNormals();
            for (int i = 0; i < M.Vertices.Count; i++)
            {
                Vector3f n = M.Normals[i];
                Vector3d NN = new Vector3d(n.X, n.Y, n.Z);
                N.Add(NN);


            }
            // A parameterless Random is seeded from the clock, so each solve gives a different
            // result.
            Random R = new Random();
            Box B = new Box(M.GetBoundingBox(true));

            double[] deformation = new double[M.Vertices.Count];

            for (int i = 0; i < M.Vertices.Count; i++)
            {
                // Next's upper bound is exclusive, so each factor is only -1 or 0. Every vertex
                // either stays put or moves against its normal.
                deformation[i] = R.Next(-1, 1);
            }

            Mesh newMesh = new Mesh();
            for (int i = 0; i < M.Vertices.Count; i++)
            {
                Point3d p = M.Vertices[i];

                // Each axis is normal component × factor × that axis input. For example, normal
                // (0.6, 0, 0.8), X = 1, Z = 5 and factor -1 move the vertex by (-0.6, 0, -4).
                p.Transform(Transform.Translation
                    (N[i].X * deformation[i] * deformationInX,
                    N[i].Y * deformation[i] * deformationInY,
                    N[i].Z * deformation[i] * deformationInZ));
                newMesh.Vertices.Add(p);


            }
            foreach (MeshFace f in M.Faces)
            {
                // The old faces stay valid because newMesh received its vertices in the same index
                // order.
                newMesh.Faces.AddFace(f);

            }
            // Vertex positions changed, so face and vertex normals are recomputed before Compact.
            newMesh.FaceNormals.ComputeFaceNormals();
            newMesh.Normals.ComputeNormals();
            newMesh.Compact();
            DA.SetData(0, newMesh);




        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.Noise1;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("208a629b-aa2b-4009-8c6d-72299d6f2ffb"); }
        }
    }
}
