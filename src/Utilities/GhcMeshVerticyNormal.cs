using System;
using System.Collections.Generic;

using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Yellow.Utilities
{
    /// <summary>
    /// Outputs the mesh's stored vertex normals as double-precision vectors, one per vertex, in
    /// vertex order.
    /// </summary>
    public class GhcMeshVerticyNormal : GH_Component
    {
        /// <summary>
        /// Each implementation of GH_Component must provide a public 
        /// constructor without any arguments.
        /// Category represents the Tab in which the component will appear, 
        /// Subcategory the panel. If you use non-existing tab or panel names, 
        /// new tabs/panels will automatically be created.
        /// </summary>
        public GhcMeshVerticyNormal()
          : base("Mesh Vertex Normal", "MVertNorm",
              "Find the normal of vertices based on faces.",
              "Yellow", "Utilities")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Input Mesh", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddVectorParameter("Normals", "N", "Normals", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh M = new Mesh();
            DA.GetData(0, ref M);

            List<Vector3d> N = new List<Vector3d>();

            // Normals are indexed by vertex index, so this relies on the normal list having an
            // entry for every vertex. They are read as stored; nothing here recomputes them.
            for (int i = 0; i < M.Vertices.Count; i++)
            {
                Vector3f n = M.Normals[i];
                // Each float component widens to double exactly.
                Vector3d NN = new Vector3d(n.X, n.Y, n.Z);
                N.Add(NN);


            }
            DA.SetDataList(0, N);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.VertexNormal1;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("d1af32b0-a677-4c93-a8c1-34f8b60bd8f0"); }
        }
    }
}
