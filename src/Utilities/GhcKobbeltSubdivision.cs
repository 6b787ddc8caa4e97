/*
 * Refines a quad mesh with an interpolating scheme. Every original vertex keeps its position, each
 * edge gains a point from a four-point rule weighted 9/16 and −1/16, and each face gains a centre
 * point from the 4×4 product of those weights. SolveInstance converts the Rhino mesh to a
 * PlanktonMesh and tags boundary vertices. It then links neighbouring tagged vertices in a
 * VertexData list and calls Subdivision once per step, each result feeding the next call. Each
 * step turns every quad into four quads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Yellow.Utilities;
using System.Drawing;
using Yellow.Properties;
using System.Windows.Forms;

namespace Yellow.Utilities
{
    /// <summary>
    /// Grasshopper component in the Yellow &gt; Refine panel whose Steps input sets how many times
    /// Subdivision is applied, so the face count grows about fourfold per step.
    /// </summary>
    public class GhcKobbeltSubdivision : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the GhcKobbeltSubdivision class.
        /// </summary>
        public GhcKobbeltSubdivision()
          : base("Kobbelt Subdivde", "KSubD",
              "Perform the Kobbelt subdivision (Currently not for open meshes).",
              "Yellow", "Refine")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Input mesh for subdivision", GH_ParamAccess.item);
            // Defaults to 1 when nothing is connected; a value of 0 or less skips the subdivision
            // loop, and the mesh only makes the round trip through PlanktonMesh.
            pManager.AddIntegerParameter("Steps", "S", "Steps of subdivisions. WARNING : (Keep low integers to avoid crash)", GH_ParamAccess.item, 1);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Sudivided Mesh", GH_ParamAccess.item);
        }

        /// <summary>
        /// Builds one refinement level in res. Old vertices go in first, then one vertex per edge
        /// in halfedge order, then one per face. Faces are read off edgeSplitter, a copy whose
        /// edges are split in the same order, so its vertex indices line up with res.
        /// </summary>
        public PlanktonMesh Subdivision(PlanktonMesh iP, ref List<VertexData> VerticesData, List<Curve> Creases)
        {
            // iPM stays unsplit and is only read for positions and topology, while edgeSplitter is
            // changed by the splits, so every stencil below walks the original connectivity.
            PlanktonMesh iPM = new PlanktonMesh(iP);
            PlanktonMesh edgeSplitter = new PlanktonMesh(iP);
            PlanktonMesh res = new PlanktonMesh();

            //Copy old vertices
            for (int i = 0; i < iPM.Vertices.Count; i++)
            {
                // Old vertices keep indices 0..V−1 and their exact positions, which is what makes
                // the scheme interpolating.
                res.Vertices.Add(iPM.Vertices[i].ToPoint3d());
            }

            //Add edge vertices
            for (int h = 0; h < iPM.Halfedges.Count; h += 2)
            {
                // Paired halfedges sit next to each other, so stepping h by two visits each edge
                // once; edge h/2 becomes vertex V + h/2 in res.
                int o = iPM.Halfedges.GetPairHalfedge(h);

                edgeSplitter.Halfedges.SplitEdge(h);

                // After the split, the face on the paired side is pointed at the newest halfedge;
                // the face loop below reads vertex lists from edgeSplitter and takes even
                // positions as original corners and odd positions as edge vertices.
                if (iPM.Halfedges[o].AdjacentFace > -1)
                    edgeSplitter.Faces[iPM.Halfedges[o].AdjacentFace].FirstHalfedge = edgeSplitter.Halfedges.Count - 1;

                Point3d pos = new Point3d();

                // Four-point rule along the edge line: 9/16 for each endpoint and −1/16 for the
                // vertex one step beyond each end, reached through the pair of the previous
                // halfedge, which lies on the line only where vertices have four faces. With
                // points at x = 0, 1, 2, 3 the new point is 9/16·(1+2) − 1/16·(0+3) = 1.5.
                pos = (0.5625) * iPM.Vertices[iPM.Halfedges[h].StartVertex].ToPoint3d()
                    + (0.5625) * iPM.Vertices[iPM.Halfedges[o].StartVertex].ToPoint3d()
                    + (-0.0625) * iPM.Vertices[iPM.Halfedges[iPM.Halfedges[iPM.Halfedges.GetPairHalfedge(iPM.Halfedges[o].PrevHalfedge)].PrevHalfedge].StartVertex].ToPoint3d()
                    + (-0.0625) * iPM.Vertices[iPM.Halfedges[iPM.Halfedges[iPM.Halfedges.GetPairHalfedge(iPM.Halfedges[h].PrevHalfedge)].PrevHalfedge].StartVertex].ToPoint3d();

                res.Vertices.Add(pos);
            }

            //Add face vertices
            for (int i = 0; i < iPM.Faces.Count; i++)
            {
                // Index the face centre will get in res, read before it is added so the new faces
                // can refer to it.
                int faceVertIndex = res.Vertices.Count;

                Point3d fv = new Point3d();

                // h1–h4 are taken as the face's four sides, so this stencil assumes every face is
                // a quad.
                int h1 = iPM.Faces[i].FirstHalfedge;
                int h2 = iPM.Halfedges[h1].NextHalfedge;
                int h3 = iPM.Halfedges[h2].NextHalfedge;
                int h4 = iPM.Halfedges[h3].NextHalfedge;


                // h5–h28 step across the surrounding faces to reach the twelve ring vertices of
                // the 4×4 grid around this face; each walk assumes a regular quad grid with four
                // faces at each vertex.
                int h5 = iPM.Halfedges.GetPairHalfedge(h4);
                int h6 = iPM.Halfedges[h5].PrevHalfedge;
                int h7 = iPM.Halfedges[h6].PrevHalfedge;

                int h8 = iPM.Halfedges.GetPairHalfedge(h3);
                int h9 = iPM.Halfedges[h8].PrevHalfedge;
                int h10 = iPM.Halfedges[h9].PrevHalfedge;

                int h11 = iPM.Halfedges.GetPairHalfedge(h9);
                int h12 = iPM.Halfedges[h11].NextHalfedge;
                int h13 = iPM.Halfedges[h12].NextHalfedge;

                int h14 = iPM.Halfedges.GetPairHalfedge(h2);
                int h15 = iPM.Halfedges[h14].PrevHalfedge;
                int h16 = iPM.Halfedges[h15].PrevHalfedge;

                int h17 = iPM.Halfedges.GetPairHalfedge(h15);
                int h18 = iPM.Halfedges[h17].PrevHalfedge;
                int h19 = iPM.Halfedges[h18].PrevHalfedge;

                int h20 = iPM.Halfedges.GetPairHalfedge(h1);
                int h21 = iPM.Halfedges[h20].PrevHalfedge;
                int h22 = iPM.Halfedges[h21].PrevHalfedge;
                int h23 = iPM.Halfedges[h22].PrevHalfedge;

                int h24 = iPM.Halfedges.GetPairHalfedge(h23);
                int h25 = iPM.Halfedges[h24].PrevHalfedge;

                int h26 = iPM.Halfedges.GetPairHalfedge(h21);
                int h27 = iPM.Halfedges[h26].NextHalfedge;
                int h28 = iPM.Halfedges[h27].NextHalfedge;

                // Tensor product of the edge weights: (9/16)² = 81/256 for the four corners,
                // 9/16·(−1/16) = −9/256 for the eight edge-adjacent ring points and (1/16)² =
                // 1/256 for the four diagonal points; 4·81 − 8·9 + 4·1 = 256, so the weights sum
                // to 1.
                fv = (0.31640625) * iPM.Vertices[iPM.Halfedges[h1].StartVertex].ToPoint3d()
                   + (0.31640625) * iPM.Vertices[iPM.Halfedges[h2].StartVertex].ToPoint3d()
                   + (0.31640625) * iPM.Vertices[iPM.Halfedges[h3].StartVertex].ToPoint3d()
                   + (0.31640625) * iPM.Vertices[iPM.Halfedges[h4].StartVertex].ToPoint3d()
                   + (-0.03515625) * iPM.Vertices[iPM.Halfedges[h22].StartVertex].ToPoint3d()
                   + (-0.03515625) * iPM.Vertices[iPM.Halfedges[h21].StartVertex].ToPoint3d()
                   + (-0.03515625) * iPM.Vertices[iPM.Halfedges[h6].StartVertex].ToPoint3d()
                   + (-0.03515625) * iPM.Vertices[iPM.Halfedges[h7].StartVertex].ToPoint3d()
                   + (-0.03515625) * iPM.Vertices[iPM.Halfedges[h10].StartVertex].ToPoint3d()
                   + (-0.03515625) * iPM.Vertices[iPM.Halfedges[h9].StartVertex].ToPoint3d()
                   + (-0.03515625) * iPM.Vertices[iPM.Halfedges[h15].StartVertex].ToPoint3d()
                   + (-0.03515625) * iPM.Vertices[iPM.Halfedges[h16].StartVertex].ToPoint3d()
                   + (0.00390625) * iPM.Vertices[iPM.Halfedges[h25].StartVertex].ToPoint3d()
                   + (0.00390625) * iPM.Vertices[iPM.Halfedges[h13].StartVertex].ToPoint3d()
                   + (0.00390625) * iPM.Vertices[iPM.Halfedges[h28].StartVertex].ToPoint3d()
                   + (0.00390625) * iPM.Vertices[iPM.Halfedges[h19].StartVertex].ToPoint3d();


                res.Vertices.Add(fv);

                // For a split quad this lists eight vertices alternating corner and edge vertex,
                // e.g. [c0, e0, c1, e1, c2, e2, c3, e3].
                int[] faceVerts = edgeSplitter.Faces.GetFaceVertices(i);

                for (int v = 0; v < faceVerts.Length; v += 2)
                {
                    // vNext is the edge vertex before this corner, wrapping to the last entry when
                    // v = 0: v = 0 gives the quad (c0, e0, centre, e3) and v = 2 gives (c1, e1,
                    // centre, e0).
                    int vNext = v - 1;
                    if (v == 0)
                        vNext = faceVerts.Length - 1;

                    res.Faces.AddFace(faceVerts[v], faceVerts[v + 1], faceVertIndex, faceVerts[vNext]);
                }
            }
            return res;
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // First, we need to retrieve all data from the input parameters.
            // We'll start by declaring variables and assigning them starting values.
            
            Mesh mIn = null;
            int iter = 0;
            DA.GetData(0, ref mIn);
            DA.GetData(1, ref iter);
            // The subdivision steps navigate this halfedge structure rather than the Rhino mesh.
            PlanktonMesh iPM = mIn.ToPlanktonMesh();

            List<Curve> refinedCreases = new List<Curve>();
            List<Curve> creasesOriginal = new List<Curve>(); 
            
            // vertexData gets one entry per mesh vertex in vertex order; vertNIndFin gets that
            // vertex's tags, −1 for a boundary vertex plus the index of every crease curve passing
            // within 0.01 of it.
            List <VertexData> vertexData = new List<VertexData>();
            List<List<int>> vertNIndFin = new List<List<int>>();



            for (int i = 0; i < refinedCreases.Count; i++)
            {
                refinedCreases[i].Domain = new Interval(0, 1);
                if (i + 1 > creasesOriginal.Count)
                {
                    creasesOriginal.Add(refinedCreases[i]);
                }
                else
                {
                    creasesOriginal[i].Domain = new Interval(0, 1);
                }
            }

            List<int> boundaryVerts = new List<int>();
            for (int i = 0; i < iPM.Vertices.Count; i++)
            {
                var vol = iPM.Vertices[i].ToPoint3d();
                bool isBound = iPM.Vertices.IsBoundary(i);

                 List<int> NcIndices = new List<int>();
                  if (isBound)
                    {
                        // −1 lets boundary membership be matched like a crease index when
                        // neighbours are paired below.
                        NcIndices.Add(-1);
                    }
                for (int j = 0; j < refinedCreases.Count; j++)
                {
                    double tt;
                    refinedCreases[j].ClosestPoint(vol, out tt);
                    if (vol.DistanceTo(refinedCreases[j].PointAt(tt)) < 0.01)
                    {
                        NcIndices.Add(j);
                    }
                }
                vertNIndFin.Add(NcIndices);
                // Only vertices with at least one tag take part in the pairing pass.
                if(NcIndices.Count > 0)
                boundaryVerts.Add(i); 

                vertexData.Add(new VertexData(false, isBound));
            }

            // For each tagged vertex j and each of its tags, a neighbour k carrying the same tag
            // is linked both ways, with the tag and the neighbour index stored at matching
            // positions. The Contains check stops the same pair being recorded a second time when
            // k's turn comes.
            foreach (int j in boundaryVerts)
            {
                Point3d posi = iPM.Vertices[j].ToPoint3d();

                VertexData currentData = vertexData[j];
                int[] neighbours = iPM.Vertices.GetVertexNeighbours(j);

               
                for (int nbCreaNum = 0; nbCreaNum < vertNIndFin[j].Count; nbCreaNum++)
                {
                    int crNum = vertNIndFin[j][nbCreaNum];
                    for (int index = 0; index < neighbours.Length; index++)
                    {
                        int k = neighbours[index];
                        VertexData currentDataNb = vertexData[k];

                        if (vertNIndFin[k].Contains(crNum) && (!currentDataNb.NeighbourIndices.Contains(j)))
                        {

                            // A shared −1 tag counts only when the edge j–k itself is a boundary
                            // edge, because two boundary vertices can also be joined by an
                            // interior edge; a crease index always counts. On a boundary chain
                            // a–j–b, j ends with CreaseIndices [−1, −1] and NeighbourIndices [a,
                            // b].
                            if (iPM.Halfedges.IsBoundary(iPM.Halfedges.FindHalfedge(j, k)) | (crNum != -1))
                            {
                                currentData.CreaseIndices.Add(crNum);
                                currentData.NeighbourIndices.Add(k);
                                currentDataNb.CreaseIndices.Add(crNum);
                                currentDataNb.NeighbourIndices.Add(j);
                            }
                        }
                    }
                }
            }


            for (int i= 0; i< iter; i++)
            {
                // Each call returns a new mesh that the next call refines, so iPM holds the result
                // of the last step.
                iPM = Subdivision(iPM,ref vertexData, creasesOriginal); 
            }


            // Finally assign the mesh to the output parameter.
            DA.SetData(0, iPM.ToRhinoMesh() );
        }


        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get { return Resources.KobbeltSub1; }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("2b3a7652-03ea-4f90-8901-5c21105b2a74"); }
        }
    }
}
