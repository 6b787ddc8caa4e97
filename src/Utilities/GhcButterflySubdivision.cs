/*
 * Refines a mesh by interpolating Butterfly subdivision as a Grasshopper component: the input is
 * copied, its quads are split into triangles, it is converted to a PlanktonMesh, Subdivision runs
 * once per step and the result goes back out as a Rhino mesh. Before the first step, SolveInstance
 * builds one VertexData per vertex. Its parallel CreaseIndices and NeighbourIndices lists link
 * vertices that share a crease tag, with -1 tagging the mesh border. Subdivision reads those links
 * to choose a four-point crease rule or the eight-point smooth rule for each new edge point. It
 * then appends data for every new vertex and rewires the links so they stay valid for the next
 * step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel;
using Rhino;
using Rhino.Geometry;

namespace Yellow.Utilities
{
    public class GhcButterflySubdivision : GH_Component
    {
        /// <summary>
        /// Registers the component with its name, nickname and description under the Yellow
        /// category and Refine subcategory.
        /// </summary>
        public GhcButterflySubdivision()
            : base(
                "Butterfly Subdivide", "BFSub", "Performs a modified Butterfly subdivision.", "Yellow", "Refine")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Input mesh for subdivision  (The limit surface is not C1-continuous at extraordinary points of valence k = 3 and k > 7, while it is C1 on regular meshes.)", GH_ParamAccess.item);
            // Each step replaces every triangle with four, so the face count grows as 4 to the
            // power of the steps; 3 steps on a 100-face mesh give 6400 faces.
            pManager.AddIntegerParameter("Steps", "S", "Steps of subdivisions. WARNING : (Keep low integers to avoid crash) ", GH_ParamAccess.item, 1);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Sudivided Mesh", GH_ParamAccess.item);
        }

        /// <summary>
        /// Performs one Butterfly step on a triangle mesh and returns a new mesh, reading iP only
        /// through copies. Original vertices keep their positions and indices, and each edge adds
        /// one vertex. VerticesData is extended in the same order, so entry k describes vertex k of
        /// the returned mesh.
        /// </summary>
        public PlanktonMesh Subdivision(PlanktonMesh iP, ref List<VertexData> VerticesData, List<Curve> Creases)
        {
            // Create a clone of the initial mesh, so that neighbouring information does not change.
            PlanktonMesh InitialMesh = new PlanktonMesh(iP);
            // iN receives the edge splits one by one, while InitialMesh stays unsplit so every
            // neighbour lookup below sees the original connectivity.
            PlanktonMesh iN = new PlanktonMesh(iP);
            // FinalMesh starts empty: vertices are added in the same index order as iN, and faces
            // are then read from iN.
            PlanktonMesh FinalMesh = new PlanktonMesh();
            // Add in the new mesh the vertices of the subdivided mesh as points.
            for (int i = 0; i < InitialMesh.Vertices.Count; i++)
            {
                // Old vertices are copied unmoved and keep indices 0 to n-1, because Butterfly
                // interpolates the input points.
                FinalMesh.Vertices.Add(InitialMesh.Vertices[i].ToPoint3d());
            }

            // Stepping by two handles each halfedge pair, and so each edge, once. The edge point
            // for the k-th edge gets index n+k both in iN, where SplitEdge appends it, and in
            // FinalMesh, where it is added at the end of this body.
            for (int i = 0; i < InitialMesh.Halfedges.Count; i += 2)
            {
                int h = InitialMesh.Halfedges.GetPairHalfedge(i);
                // In a triangle, ini and inh start at the two vertices opposite the edge, while m,
                // iFN and the longer chains below cross into neighbouring faces to reach the outer
                // wing vertices of the stencil.
                int ini = InitialMesh.Halfedges[i].PrevHalfedge;
                int inh = InitialMesh.Halfedges[h].PrevHalfedge;
                int s = InitialMesh.Halfedges[i].StartVertex;
                int e = InitialMesh.Halfedges[h].StartVertex;
                int m = InitialMesh.Halfedges[InitialMesh.Halfedges.GetPairHalfedge(ini)].PrevHalfedge;
                int iFN = InitialMesh.Halfedges.GetPairHalfedge(InitialMesh.Halfedges[i].NextHalfedge);
                int iM = InitialMesh.Halfedges[InitialMesh.Halfedges.GetPairHalfedge(
                    InitialMesh.Halfedges[iFN].NextHalfedge)].PrevHalfedge;


                iN.Halfedges.SplitEdge(i);
                // A boundary halfedge has AdjacentFace -1, so only a real face is repointed.
                if (InitialMesh.Halfedges[h].AdjacentFace > -1)
                {
                    // Points the face across the edge at the halfedge just added there, so its
                    // vertex loop starts at an original corner and corners and edge points
                    // alternate when the faces are read later.
                    iN.Faces[InitialMesh.Halfedges[h].AdjacentFace].FirstHalfedge = iN.Halfedges.Count - 1;
                }
                VertexData startV = VerticesData[s];
                VertexData endV = VerticesData[e];
                // New edge vertices are never sharp, and they count as boundary only when their
                // edge is a boundary edge.
                VertexData NewV = new VertexData(false, InitialMesh.Halfedges.IsBoundary(i));

                Point3d NewVPos = new Point3d();

                // The edge is a crease edge only when both ends list each other as crease
                // neighbours under the same crease index.
                if (startV.NeighbourIndices.Contains(e) && endV.NeighbourIndices.Contains(s))
                {
                    int creaseIndex = startV.CreaseIndices[startV.NeighbourIndices.IndexOf(e)];
                    if (creaseIndex == endV.CreaseIndices[endV.NeighbourIndices.IndexOf(s)])
                    {
                        // Four-point crease rule: 9/16 for each end and -1/16 for two further
                        // vertices reached through neighbouring halfedges, so the weights sum to 2
                        // x 0.5625 - 2 x 0.0625 = 1.
                        NewVPos = InitialMesh.Vertices[s].ToPoint3d() * 0.5625 +
                                  InitialMesh.Vertices[e].ToPoint3d() * 0.5625 +
                                  InitialMesh.Vertices[InitialMesh.Halfedges[InitialMesh.Halfedges[InitialMesh.Halfedges.GetPairHalfedge(
                                      m)].PrevHalfedge].StartVertex]
                                      .ToPoint3d() * -0.0625 +
                                  InitialMesh.Vertices[
                                      InitialMesh.Halfedges[
                                          InitialMesh.Halfedges[
                                              InitialMesh.Halfedges.GetPairHalfedge(
                                                  InitialMesh.Halfedges[iFN].NextHalfedge)]
                                              .PrevHalfedge].StartVertex].ToPoint3d()*-0.0625;

                        // Links the new vertex on the same crease to both ends, with matching
                        // positions in CreaseIndices and NeighbourIndices.
                        NewV.CreaseIndices.Add(creaseIndex);
                        NewV.CreaseIndices.Add(creaseIndex);
                        NewV.NeighbourIndices.Add(s);
                        NewV.NeighbourIndices.Add(e);
                        
                        // Each end swaps its link to the other end for a link to the new vertex,
                        // whose index equals FinalMesh.Vertices.Count until it is added below, so
                        // the crease chain becomes s, new, e.
                        startV.NeighbourIndices[startV.NeighbourIndices.IndexOf(e)] = FinalMesh.Vertices.Count;
                        endV.NeighbourIndices[endV.NeighbourIndices.IndexOf(s)] = FinalMesh.Vertices.Count;
                    }
                }else
                {
                    // Smooth rule: 1/2 for each end, 1/8 for each vertex opposite the edge and
                    // -1/16 for each of four wing vertices. The weights give 0.5 + 0.5 + 0.125 +
                    // 0.125 - 4 x 0.0625 = 1, so a flat patch stays flat.
                    NewVPos = InitialMesh.Vertices[s].ToPoint3d()*0.5 + InitialMesh.Vertices[e].ToPoint3d()*0.5 +
                    InitialMesh.Vertices[InitialMesh.Halfedges[ini].StartVertex].ToPoint3d()*0.125 +
                    InitialMesh.Vertices[InitialMesh.Halfedges[inh].StartVertex].ToPoint3d()*0.125 +
                    InitialMesh.Vertices[InitialMesh.Halfedges[m].StartVertex].ToPoint3d()*-0.0625 +
                    InitialMesh.Vertices[InitialMesh.Halfedges[InitialMesh.Halfedges[iFN].PrevHalfedge].StartVertex]
                        .ToPoint3d()*-0.0625 +
                    InitialMesh
                        .Vertices[
                            InitialMesh.Halfedges[InitialMesh.Halfedges[InitialMesh.Halfedges.GetPairHalfedge(
                                InitialMesh.Halfedges[h].PrevHalfedge)].PrevHalfedge].StartVertex].ToPoint3d()*
                    -0.0625 +
                    InitialMesh
                        .Vertices[
                            InitialMesh.Halfedges[InitialMesh.Halfedges[InitialMesh.Halfedges.GetPairHalfedge(
                                InitialMesh.Halfedges[h].NextHalfedge)].PrevHalfedge].StartVertex].ToPoint3d()*-0.0625;
                }

                // The data is appended right before the point, so VerticesData and FinalMesh keep
                // the same indexing.
                VerticesData.Add(NewV);
                FinalMesh.Vertices.Add(NewVPos);
            }


            for (int i = 0; i < InitialMesh.Faces.Count; i++)
            {
                // With all three edges split, the loop holds six vertices alternating corner and
                // edge point, as in c0, m01, c1, m12, c2, m20.
                int[] FVs = iN.Faces.GetFaceVertices(i);

                // Three corner triangles come first, then the middle one, and each keeps the
                // original winding; for example c0, m01, m20 is the triangle at c0.
                FinalMesh.Faces.AddFace(FVs[0], FVs[1], FVs[5]);
                FinalMesh.Faces.AddFace(FVs[2], FVs[3], FVs[1]);
                FinalMesh.Faces.AddFace(FVs[4], FVs[5], FVs[3]);
                FinalMesh.Faces.AddFace(FVs[1], FVs[3], FVs[5]);
            }

            return FinalMesh;
        }

        /// <summary>
        /// Reads the mesh and step count, prepares crease data on a triangulated PlanktonMesh, then
        /// runs Subdivision once per step. A step count of zero or less returns the triangulated
        /// mesh with its positions unchanged.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh iM = null;
            int divisions = 0;

            DA.GetData(0, ref iM);
            DA.GetData(1, ref divisions);

            // The changes below go on a copy, so the mesh the input came from stays as it was.
            iM = iM.DuplicateMesh();
            // convert Possibly quads to triangles.
            iM.Faces.ConvertQuadsToTriangles();

            // Convert and implicitly copy the initial mesh to a Plankton Mesh so as to gain 
            // access to methods and properties that are not available to Rhino Meshes
            PlanktonMesh pM = RhinoSupport.ToPlanktonMesh(iM);

            //Creases
            List<Curve> Creases = new List<Curve>();      
            List<Curve> Creases2 = new List<Curve>();      
  

            // Create a List with Vertex data containing information about each vertices 
            // it's initial position, it's type (on creases.surface or Sharp) it's indices
            // to the points on the creases it is on.(-1 if it is Sharp).
            List<VertexData> VertexDatas = new List<VertexData>();
      
            List<List<int>> creasesIndices = new List<List<int>>();

            List<int> verticesToWorkOn;

            //WorkAround...
            for (int i =0;i<Creases.Count;i++)
            {
                // Sets each curve's domain to 0 to 1 and fills Creases2 with the same curve
                // objects, so both lists refer to them.
                Creases[i].Domain = new Interval(0,1);
                if (i+1>Creases2.Count){
                    Creases2.Add(Creases[i]);
                }else
                {
                    Creases2[i].Domain = new Interval(0,1);
                }
            }

            //WorkAround

             verticesToWorkOn = new List<int>();

            for (int i = 0; i < pM.Vertices.Count; i++)
            {
                Point3d Pos = pM.Vertices[i].ToPoint3d();
                bool sharpVertex = false;
                bool borderVertex = pM.Vertices.IsBoundary(i);
                List<int> verticesSubDChange = new List<int>();

                VertexDatas.Add(new VertexData(sharpVertex, borderVertex));

                if (borderVertex)
                {
                    // -1 is the crease tag for the mesh border, and border vertices are later
                    // linked only along boundary edges.
                    verticesSubDChange.Add(-1);
                }

                for (int j = 0; j < Creases.Count; j++)
                {
                    double t;
                    Creases[j].ClosestPoint(Pos, out t);
                    // A vertex belongs to crease j when it lies within 0.01 model units of the
                    // curve's closest point.
                    if (Pos.DistanceTo(Creases[j].PointAt(t)) < 0.01)
                    {
                        verticesSubDChange.Add(j);
                    }
                }

                creasesIndices.Add(verticesSubDChange);

                // Only vertices with at least one tag are visited when neighbours are linked.
                if (verticesSubDChange.Count > 0)
                    verticesToWorkOn.Add(i);
            }

            // Solve Creases Neighbourhoods
            foreach (int index in verticesToWorkOn)
            {
                Point3d pos = pM.Vertices[index].ToPoint3d();
                VertexData Vni = VertexDatas[index];
                int[] neighbours = pM.Vertices.GetVertexNeighbours(index);

                foreach (int i in creasesIndices[index])
                {
                    foreach (int j in neighbours)
                    {
                        VertexData vnj = VertexDatas[j];

                        // Skips neighbours without the same tag and pairs already linked, so each
                        // pair is linked at most once, under the first tag they share.
                        if (!creasesIndices[j].Contains(i) || vnj.NeighbourIndices.Contains(index)) continue;

                        // A border tag links two vertices only across a boundary halfedge, so two
                        // border vertices joined by an interior edge stay unlinked.
                        if (!pM.Halfedges.IsBoundary(pM.Halfedges.FindHalfedge(index, j)) && (i == -1)) continue;
        
                        // Entries go in matching positions on both vertices, so CreaseIndices[k]
                        // is always the tag of the link to NeighbourIndices[k].
                        Vni.CreaseIndices.Add(i);
                        Vni.NeighbourIndices.Add(j);
                        vnj.CreaseIndices.Add(i);
                        vnj.NeighbourIndices.Add(index);
                    }
                }
            }

            // Use the Subdivison Method
            for (int i = 0; i < divisions; i++)
            {
                // VertexDatas is passed by ref and grows each step, so it stays aligned with the
                // vertices of pM.
                pM = Subdivision(pM, ref VertexDatas, Creases2);
                
            }

            // Implicitly convert the new created Plankton Mesh to a new Rhino Mesh
            DA.SetData(0, pM.ToRhinoMesh());
        }

        protected override Bitmap Icon
        {
            get { return Properties.Resources.ButterflySub; }
        }

        /// <summary>
        ///     Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("6fc234f2-d6df-450e-80fc-b94597215eaa"); }
        }
    }
}
