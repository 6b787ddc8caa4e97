/*
 * Refines a mesh by Catmull-Clark subdivision as a Grasshopper component, turning every n-sided
 * face into n quads per step. SolveInstance converts the input to a PlanktonMesh. For a closed
 * mesh it applies Subdivision2, which uses only the smooth rules, once per step. For an open mesh
 * it first builds one VertexData per vertex, tagging border vertices with -1 and linking them
 * along boundary edges. It then applies Subdivision, which uses crease rules on linked vertices
 * and edges and keeps the links valid for the next step. Each step adds vertex points, then edge
 * points, then face points, and new indices follow that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Yellow.Utilities
{
    public class GhcCatmull_ClarkSubdivision : GH_Component
    {
        public GhcCatmull_ClarkSubdivision()
            : base("Catmull-Clark Subdivide", "CCSubD", "Perform the Catmull-Clark Subdivision.", "Yellow", "Refine")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Input mesh for subdivision", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Steps", "S", "Steps of subdivisions. WARNING : (Keep low integers to avoid crash)", GH_ParamAccess.item, 1);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Sudivided Mesh", GH_ParamAccess.item);
        }

        /// <summary>
        /// Performs one crease-aware Catmull-Clark step. VerticesData must hold one entry per
        /// vertex of iP on entry, and it gains one entry per edge and per face in the order the
        /// points are added. Entry k therefore always describes vertex k of the result.
        /// </summary>
        public PlanktonMesh Subdivision(PlanktonMesh iP, ref List<VertexData> VerticesData,List<Curve> Creases)
        {
            // Create a clone of the initial mesh, so that neighbouring information does not change.
            PlanktonMesh InitialMesh = new PlanktonMesh(iP);
            // iN receives the edge splits, while InitialMesh keeps the unsplit connectivity that
            // every stencil below reads.
            PlanktonMesh iN = new PlanktonMesh(iP);
            PlanktonMesh FinalMesh = new PlanktonMesh();
            List<PlanktonXYZ> faceCenters = new List<PlanktonXYZ>();


            for (int i = 0; i < InitialMesh.Vertices.Count; i++)
            {
                Point3d NewVPos = new Point3d();
                
                bool creaseVertex = false;
                VertexData iVM = VerticesData[i];
                // A vertex with two or more crease links follows the crease rule, and one with
                // fewer links falls through to the smooth rule. This loop runs before the edge
                // loop, so the links still use this level's indices.
                if (iVM.CreaseIndices.Count >1 )
                {
                    Point3d pTemp = new Point3d();
                    for (int j = 0; j < iVM.CreaseIndices.Count; j++)
                    {
                        int neighbourIndex = iVM.NeighbourIndices[j];
                        VertexData neighbouringVData = VerticesData[neighbourIndex];

                        // A neighbour counts only when the link is mutual.
                        if (neighbouringVData.NeighbourIndices.Contains(i))
                        {
                            pTemp += InitialMesh.Vertices[neighbourIndex].ToPoint3d();
                        }
                    }

                    // Crease vertex rule: with two linked neighbours the weights are 0.75 + 0.125
                    // + 0.125 = 1.
                    NewVPos = InitialMesh.Vertices[i].ToPoint3d()*0.75 + pTemp*0.125;
                    creaseVertex = true;
                }

                if (!creaseVertex)
                {

                    // Each incoming halfedge starts at a neighbour joined by an edge, so the array
                    // length is the valence n.
                    int[] neighbours = InitialMesh.Vertices.GetIncomingHalfedges(i);

                    // For n = 4, a = 0.375 and b = 0.0625, so the vertex keeps 0.5625. Each edge
                    // neighbour then gets 0.09375 and each of the four further vertices gets
                    // 0.015625, which sums to 1.
                    double a = 3.0/(2 * neighbours.Length);
                    double b = 1.0/(4 * neighbours.Length);
                    double aV = a/neighbours.Length;
                    double bV = b/neighbours.Length;
                    NewVPos = InitialMesh.Vertices[i].ToPoint3d()*(1 - a - b);


                    foreach (int he in neighbours)
                    {
                        NewVPos += InitialMesh.Vertices[InitialMesh.Halfedges[he].StartVertex].ToPoint3d()*aV;
                        // The previous halfedge starts one step further round that face, which in
                        // a quad is the corner diagonal to vertex i.
                        NewVPos +=
                            InitialMesh.Vertices[InitialMesh.Halfedges[InitialMesh.Halfedges[he].PrevHalfedge].StartVertex]
                                .ToPoint3d()*bV;
                    }
                }

                // Vertex points take indices 0 to n-1, matching the unsplit vertices in iN.
                FinalMesh.Vertices.Add(NewVPos);
            }

            // Each edge is handled once through its even halfedge, and its edge point gets the
            // next free index in both iN and FinalMesh.
            for (int i = 0; i < InitialMesh.Halfedges.Count; i += 2)
            {
                int h = InitialMesh.Halfedges.GetPairHalfedge(i);
                int ini = InitialMesh.Halfedges[i].PrevHalfedge;
                int inh = InitialMesh.Halfedges[h].PrevHalfedge;
                int s = InitialMesh.Halfedges[i].StartVertex;
                int e = InitialMesh.Halfedges[h].StartVertex;

                

                iN.Halfedges.SplitEdge(i);
                // The face across the edge is pointed at the halfedge just added there, so its
                // vertex loop starts on an original corner.
                if (InitialMesh.Halfedges[h].AdjacentFace > -1)
                    iN.Faces[InitialMesh.Halfedges[h].AdjacentFace].FirstHalfedge = iN.Halfedges.Count - 1;
                VertexData startV = VerticesData[s];
                VertexData endV = VerticesData[e];
                VertexData NewV = new VertexData(false, InitialMesh.Halfedges.IsBoundary(i));

                Point3d NewVPos = new Point3d();

                bool creaseEdge = false;

                // The edge is a crease edge only when both ends list each other under the same
                // crease index.
                if (startV.NeighbourIndices.Contains(e) && endV.NeighbourIndices.Contains(s))
                {
                    int creaseIndex = startV.CreaseIndices[startV.NeighbourIndices.IndexOf(e)];
                    if (creaseIndex == endV.CreaseIndices[endV.NeighbourIndices.IndexOf(s)])
                    {
                        // The crease edge rule is the plain midpoint. The new vertex is linked to
                        // both ends and each end relinks to it, so at the next step the crease
                        // chain runs through it.
                        NewVPos = InitialMesh.Vertices[s].ToPoint3d()*0.5 + InitialMesh.Vertices[e].ToPoint3d()*0.5;
                        NewV.CreaseIndices.Add(creaseIndex);
                        NewV.CreaseIndices.Add(creaseIndex);
                        NewV.NeighbourIndices.Add(s);
                        NewV.NeighbourIndices.Add(e);
                        
                        startV.NeighbourIndices[startV.NeighbourIndices.IndexOf(e)] = FinalMesh.Vertices.Count;
                        endV.NeighbourIndices[endV.NeighbourIndices.IndexOf(s)] = FinalMesh.Vertices.Count;
                        creaseEdge = true;
                    }
                }

                if (!creaseEdge)
                {
                    // Smooth edge rule: 3/8 for each end and 1/16 for the other two corners of
                    // each adjacent face, taken as the vertex after e and the vertex before s in
                    // each face. In a quad the weights give 0.375 x 2 + 0.0625 x 4 = 1.
                    NewVPos = InitialMesh.Vertices[s].ToPoint3d()*0.375 +
                              InitialMesh.Vertices[e].ToPoint3d()*0.375 +
                              InitialMesh
                                  .Vertices[InitialMesh.Halfedges[InitialMesh.Halfedges.GetPairHalfedge(
                                      InitialMesh.Halfedges[i].NextHalfedge)].StartVertex]
                                  .ToPoint3d()*0.0625 +
                              InitialMesh.Vertices[InitialMesh.Halfedges[ini].StartVertex].ToPoint3d()*0.0625 +
                              InitialMesh
                                  .Vertices[InitialMesh.Halfedges[InitialMesh.Halfedges.GetPairHalfedge(
                                      InitialMesh.Halfedges[h].NextHalfedge)].StartVertex]
                                  .ToPoint3d()*0.0625 +
                              InitialMesh.Vertices[InitialMesh.Halfedges[inh].StartVertex].ToPoint3d()*0.0625;
                }
                // The data is appended beside the point so indices stay aligned.
                VerticesData.Add(NewV);
                FinalMesh.Vertices.Add(NewVPos);
            }

            for (int i = 0; i < InitialMesh.Faces.Count; i++)
            {
                // n1 is the index the face point takes, after all vertex and edge points.
                int n1 = FinalMesh.Vertices.Count;
                FinalMesh.Vertices.Add(InitialMesh.Faces.GetFaceCenter(i).ToPoint3d());

                // No crease links are added for face points, so at the next step they take the
                // smooth vertex rule.
                VertexData VMC = new VertexData(false, false);
                

                VerticesData.Add(VMC);
                // With every edge split, FVs alternates corner and edge point; a quad gives eight
                // entries: c0, m01, c1, m12, c2, m23, c3, m30.
                int[] FVs = iN.Faces.GetFaceVertices(i);

                for (int j = 0; j < FVs.Length; j += 2)
                {
                    int index_Minus = j - 1;
                    if (j == 0)
                        index_Minus = FVs.Length - 1;

                    // Each corner j gives the quad corner, next edge point, face point, previous
                    // edge point. For j = 0 the previous edge point wraps to the last entry, which
                    // is FVs[7] in a quad.
                    FinalMesh.Faces.AddFace(FVs[j], FVs[j + 1], n1, FVs[index_Minus]);
                }
            }

            return FinalMesh;
        }

        /// <summary>
        /// Performs one Catmull-Clark step with only the smooth rules and no VertexData. It builds
        /// vertex, edge and face points the same way as the smooth branches of Subdivision.
        /// </summary>
        public PlanktonMesh Subdivision2(PlanktonMesh iP)
        {
            // Create a clone of the initial mesh, so that neighbouring information does not change.
            PlanktonMesh InitialMesh = new PlanktonMesh(iP);
            PlanktonMesh iN = new PlanktonMesh(iP);
            PlanktonMesh FinalMesh = new PlanktonMesh();

            for (int i = 0; i < InitialMesh.Vertices.Count; i++)
            {
                Point3d NewVPos = new Point3d();

                int[] neighbours = InitialMesh.Vertices.GetIncomingHalfedges(i);

                // For a vertex of valence 6, a = 0.25 and b = 1/24, so the vertex keeps about
                // 0.7083 of its own position.
                double a = 3.0 / (2 * neighbours.Length);
                double b = 1.0 / (4 * neighbours.Length);
                double aV = a / neighbours.Length;
                double bV = b / neighbours.Length;
                NewVPos = InitialMesh.Vertices[i].ToPoint3d() * (1 - a - b);


                foreach (int he in neighbours)
                {
                    NewVPos += InitialMesh.Vertices[InitialMesh.Halfedges[he].StartVertex].ToPoint3d() * aV;
                    NewVPos +=
                        InitialMesh.Vertices[InitialMesh.Halfedges[InitialMesh.Halfedges[he].PrevHalfedge].StartVertex]
                            .ToPoint3d() * bV;
                }

                FinalMesh.Vertices.Add(NewVPos);
            }

            for (int i = 0; i < InitialMesh.Halfedges.Count; i += 2)
            {
                int h = InitialMesh.Halfedges.GetPairHalfedge(i);
                int ini = InitialMesh.Halfedges[i].PrevHalfedge;
                int inh = InitialMesh.Halfedges[h].PrevHalfedge;
                int s = InitialMesh.Halfedges[i].StartVertex;
                int e = InitialMesh.Halfedges[h].StartVertex;



                iN.Halfedges.SplitEdge(i);
                if (InitialMesh.Halfedges[h].AdjacentFace > -1)
                {
                    iN.Faces[InitialMesh.Halfedges[h].AdjacentFace].FirstHalfedge = iN.Halfedges.Count - 1;
                }

                Point3d NewVPos = new Point3d();

                // Gives 3/8 to each end and 1/16 to the two other corners of each adjacent face.
                NewVPos = InitialMesh.Vertices[s].ToPoint3d() * 0.375 +
                          InitialMesh.Vertices[e].ToPoint3d() * 0.375 +
                          InitialMesh.Vertices[
                              InitialMesh.Halfedges[InitialMesh.Halfedges.GetPairHalfedge(
                                  InitialMesh.Halfedges[i].NextHalfedge)].StartVertex]
                              .ToPoint3d() * 0.0625 +
                          InitialMesh.Vertices[
                              InitialMesh.Halfedges[InitialMesh.Halfedges[i].PrevHalfedge].StartVertex].ToPoint3d()*
                          0.0625 +
                          InitialMesh.Vertices[
                              InitialMesh.Halfedges[InitialMesh.Halfedges.GetPairHalfedge(
                                  InitialMesh.Halfedges[h].NextHalfedge)].StartVertex]
                              .ToPoint3d() * 0.0625 +
                          InitialMesh
                              .Vertices[InitialMesh.Halfedges[InitialMesh.Halfedges[h].PrevHalfedge].StartVertex]
                              .ToPoint3d() * 0.0625;

                FinalMesh.Vertices.Add(NewVPos);

            }

            for (int i = 0; i < InitialMesh.Faces.Count; i++)
            {
                int n1 = FinalMesh.Vertices.Count;
                FinalMesh.Vertices.Add(InitialMesh.Faces.GetFaceCenter(i).ToPoint3d());

                int[] FVs = iN.Faces.GetFaceVertices(i);


                // Builds one quad per corner, wrapping to the last entry for the first corner.
                for (int j = 0; j < FVs.Length; j += 2)
                {
                    int index_Minus = j - 1;
                    if (j == 0)
                        index_Minus = FVs.Length - 1;

                    FinalMesh.Faces.AddFace(FVs[j], FVs[j + 1], n1, FVs[index_Minus]);
                }
            }

            return FinalMesh;
        }



        /// <summary>
        /// Uses the plain step for closed meshes and the crease-aware step otherwise. The input's
        /// triangles and quads are converted as they are, so each becomes three or four quads per
        /// step.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh iM = null;
            int divisions = 0;

            DA.GetData(0, ref iM);
            DA.GetData(1, ref divisions);


            // Convert and implicitly copy the initial mesh to a Plankton Mesh so as to gain 
            // access to methods and properties that are not available to Rhino Meshes
            PlanktonMesh pM = RhinoSupport.ToPlanktonMesh(iM);






            //Creases
            if (iM.IsClosed)
            {
                // A closed mesh has no border vertices to tag, so no vertex data is built.
                for (int i = 0; i < divisions; i++)
                {
                    pM = Subdivision2(pM);
                }

            }
            else
            {
                List<Curve> Creases = new List<Curve>();
                List<Curve> Creases2 = new List<Curve>();
                // Create a List with Vertex data containing information about each vertices 
                // it's initial position, it's type (on creases.surface or Sharp) it's indices
                // to the points on the creases it is on.(-1 if it is Sharp).
                List<VertexData> VertexDatas = new List<VertexData>();

                List<List<int>> creasesIndices = new List<List<int>>();

                List<int> verticesToWorkOn;

              for (int i=0;i<Creases.Count;i++)
              {
                  Creases[i].Domain = new Interval(0,1);
                  if (i+1>Creases2.Count){
                      Creases2.Add(Creases[i]);
                  }else
                  {
                      Creases2[i].Domain = new Interval(0,1);
                  }
              }

                verticesToWorkOn = new List<int>();

                for (int i = 0; i < pM.Vertices.Count; i++)
                {
                    Point3d Pos = pM.Vertices[i].ToPoint3d();
                    bool borderVertex = pM.Vertices.IsBoundary(i);
                    List<int> verticesSubDChange = new List<int>();
                    if (borderVertex)
                    {
                        // The -1 tag makes the step treat the mesh border as a crease: border
                        // vertices use the 0.75/0.125 rule and border edges use midpoints.
                        verticesSubDChange.Add(-1);
                    }

                    for (int j = 0; j < Creases.Count; j++)
                    {
                        double t;
                        Creases[j].ClosestPoint(Pos, out t);
                        // A vertex belongs to crease j when it lies within 0.01 model units of the
                        // curve.
                        if (Pos.DistanceTo(Creases[j].PointAt(t)) < 0.01)
                        {
                            verticesSubDChange.Add(j);
                        }
                    }
                    creasesIndices.Add(verticesSubDChange);

                    // Only the Add to verticesToWorkOn depends on this if. The braced block below
                    // is a plain block, so every vertex gets a VertexData and the list stays
                    // aligned with the vertex indices of pM.
                    if (verticesSubDChange.Count > 0)
                        verticesToWorkOn.Add(i);
                    {
                        VertexDatas.Add(new VertexData(false, borderVertex));
                    }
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

                            // Skips neighbours without the same tag and pairs already linked.
                            if (!creasesIndices[j].Contains(i) || vnj.NeighbourIndices.Contains(index)) continue;

                            // A border tag links two vertices only across a boundary halfedge.
                            if (!pM.Halfedges.IsBoundary(pM.Halfedges.FindHalfedge(index, j)) && (i == -1)) continue;

                            // Entries go in matching positions on both vertices, so
                            // CreaseIndices[k] tags the link to NeighbourIndices[k].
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
                    // VertexDatas grows by one entry per edge point and per face point each step.
                    pM = Subdivision(pM, ref VertexDatas, Creases2);

                }
            }

       

            // Implicitly convert the new created Plankton Mesh to a new Rhino Mesh
            DA.SetData(0, pM.ToRhinoMesh());
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources.CatmullSub; }
        }

        /// <summary>
        ///     Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("b4e2bda6-c833-45ca-a574-64e780c91828"); }
        }
    }
}
