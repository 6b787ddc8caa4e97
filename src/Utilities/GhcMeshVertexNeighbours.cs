using System;
using System.Collections.Generic;
using System.Linq;

using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Yellow.Utilities
{
    /// <summary>
    /// Collects the vertices within a given number of edge hops ("rings") of one vertex. It works
    /// on a half-edge PlanktonMesh copy, so Index refers to that copy's vertex numbering.
    /// </summary>
    public class GhcMeshVertexNeighbours : GH_Component
    {
        /// <summary>
        /// Each implementation of GH_Component must provide a public 
        /// constructor without any arguments.
        /// Category represents the Tab in which the component will appear, 
        /// Subcategory the panel. If you use non-existing tab or panel names, 
        /// new tabs/panels will automatically be created.
        /// </summary>
        public GhcMeshVertexNeighbours()
          : base("Mesh Vertex Neighbours", "MVNorms",
              "Findes a vertex neighbours with specified ring count.",
              "Yellow", "Utilities")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Input Mesh", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Index", "I", "Index of vertex to find neighbours", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Ring", "R", "Ring Count", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "P", "Founded vertices", GH_ParamAccess.list);
            pManager.AddPointParameter("center", "P", "The chosen vertex", GH_ParamAccess.item);

        }

        /// <summary>
        /// Returns the start vertex of every halfedge that ends at index, which are the vertices
        /// one edge away. The list is not deduplicated, and its order follows GetIncomingHalfedges.
        /// </summary>
        public List<int> myGetNeighbour(int index, PlanktonMesh P)
        {

            int[] incomingEdges = P.Vertices.GetIncomingHalfedges(index);
            List<int> founded = new List<int>();

            for (int i = 0; i < incomingEdges.Length; i++)
            {
                int verticIndex = P.Halfedges[incomingEdges[i]].StartVertex;
                founded.Add(verticIndex);

            }
            return founded;
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh Mesh = new Mesh();
            DA.GetData(0, ref Mesh);

            int index = 0;
            DA.GetData(1, ref index);

            int ring = 0;
            DA.GetData(2, ref ring);


            PlanktonMesh P = Mesh.ToPlanktonMesh();
           
            Point3d center = P.Vertices[index].ToPoint3d();
            List<List<int>> neighbourCollector = new List<List<int>>();

            List<Point3d> founded = new List<Point3d>();

            // neighbourCollector[0] holds ring 1. Each pass of the loop below builds the next
            // entry from the previous one.
            List<int> neighbours = myGetNeighbour(index, P);
            neighbourCollector.Add(neighbours);

            // A ring of 0 or less adds no points, so only the center is output. Ring 1 is output
            // here alone; a larger ring outputs it through reallyDistincts, which holds it too.
            if (ring == 1)
            {
                for (int j = 0; j < neighbours.Count; j++)
                {
                    founded.Add(P.Vertices[neighbours[j]].ToPoint3d());
                }

            }
            if (ring > 1)
            {
                // Runs ring - 1 times. For ring = 3 it builds lists 2 and 3 from lists 1 and 2,
                // leaving three lists. Each new list holds every neighbour of the previous list,
                // so it also contains earlier rings and the center.
                for (int i = 0; i < ring - 1; i++)
                {
                    List<int> tempFounded = new List<int>();

                    for (int j = 0; j < neighbourCollector[i].Count; j++)
                    {
                        List<int> myTemp = myGetNeighbour(neighbourCollector[i][j], P);
                        for (int k = 0; k < myTemp.Count; k++)
                        {

                            tempFounded.Add(myTemp[k]);
                        }
                    }

                    // Distinct keeps the first occurrence of each index in its original order.
                    List<int> distinctNeighbours = tempFounded.Distinct().ToList();
                    // The list holds exactly i + 1 entries here, so inserting at i + 1 is the same
                    // as appending.
                    neighbourCollector.Insert(i + 1, distinctNeighbours);

                }
                List<int> reallyDistincts = new List<int>();
                for (int i = 0; i < neighbourCollector.Count; i++)
                {
                    for (int j = 0; j < neighbourCollector[i].Count; j++)
                        reallyDistincts.Add(neighbourCollector[i][j]);


                }
                // Merges all rings so that each vertex index appears once in this list.
                reallyDistincts = reallyDistincts.Distinct().ToList();

                // After Distinct the center index occurs at most once. Removing a single match is
                // therefore enough, and the item shifted into its place is never the center.
                for (int i = 0; i < reallyDistincts.Count; i++)
                {
                    if (reallyDistincts[i] == index)
                    {
                        reallyDistincts.RemoveAt(i);
                    }
                }
                for (int i = 0; i < reallyDistincts.Count; i++)
                {
                    founded.Add(P.Vertices[reallyDistincts[i]].ToPoint3d());

                }
            }
           
            DA.SetDataList(0, founded);
            DA.SetData(1, center);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.VertexNeighbour;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("fd4d35ce-51d3-4e35-9763-5b0ac192be3d"); }
        }
    }
}
