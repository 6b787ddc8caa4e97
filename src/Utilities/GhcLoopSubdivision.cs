/*
 * Refines a triangle mesh by Loop subdivision. Each step moves every old vertex to a weighted
 * average of its neighbours, adds a vertex on each edge and splits each triangle into four.
 * SolveInstance triangulates a copy of the input, then uses Subdivision2 for closed meshes and
 * Subdivision otherwise. On the open path it first tags boundary vertices and links neighbouring
 * tagged vertices in a VertexData list indexed like the mesh vertices. Subdivision moves linked
 * vertices by chain rules and appends data for each new edge vertex, so the list stays aligned
 * with the refined mesh for the next step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Yellow.Utilities;
using System.Drawing;
using Yellow.Properties;
using System.Resources;
using System.Windows.Forms;

namespace Yellow.Utilities
{
    public class GhcLoopSubdivision : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the GhcLoopSubdivision class.
        /// </summary>
        public GhcLoopSubdivision()
          : base("Loop Subdivide", "LSubD",
              "Perform the Loop Subdivision.",
              "Yellow", "Refine")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Input mesh for subdivision", GH_ParamAccess.item);

            // Defaults to 1; a value of 0 or less leaves the triangulated mesh unrefined.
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
        /// One Loop step that follows the links in VerticesData. On entry VerticesData needs one
        /// entry per vertex of iP. On return it has one per vertex of res, because old vertices
        /// keep their indices and each edge vertex is appended to both lists in the same order.
        /// </summary>
        public PlanktonMesh Subdivision(PlanktonMesh iP, ref List<VertexData> VerticesData, List<Curve> Creases)
        {
            PlanktonMesh iPM = new PlanktonMesh(iP);
            PlanktonMesh edgeSplitter = new PlanktonMesh(iP);
            PlanktonMesh res = new PlanktonMesh();

            //Move old vertices
            for (int i = 0; i < iPM.Vertices.Count; i++)
            {
                Point3d newPos = new Point3d();
                bool moveDone = false;

                VertexData vData = VerticesData[i];

                // More than one link means the vertex lies inside a boundary or crease chain; it
                // is then moved using only its linked neighbours instead of its whole ring.
                if (vData.CreaseIndices.Count > 1) // is the vertex a crease?
                {

                    int count = 0;
                    Point3d pointAverage = new Point3d();


                    for (int cInd = 0; cInd < vData.CreaseIndices.Count; cInd++)
                    {
                        int nbInd = vData.NeighbourIndices[cInd];


                        int crInd = vData.CreaseIndices[cInd];

                        VertexData nbData = VerticesData[nbInd];
                        // A neighbour counts only if the link is recorded on both sides and the
                        // two vertices are both on the boundary or both carry this link's crease
                        // index.
                        if (nbData.NeighbourIndices.Contains(i))
                        {
                            if ((vData.IsBoundary && (nbData.IsBoundary)) || (vData.CreaseIndices.Contains(crInd) && nbData.CreaseIndices.Contains(crInd)))
                            {
                                count++;
                                pointAverage = pointAverage + iPM.Vertices[nbInd].ToPoint3d();
                            }
                        }
                    }

                    //calculate the position
                    newPos = (iPM.Vertices[i].ToPoint3d()) * (0.75);


                    // Chain rule 3/4·v + 1/4·average of linked neighbours: v = (1,1,0) with
                    // neighbours (0,0,0) and (2,0,0) gives (0.75,0.75,0) + (0.25,0,0) =
                    // (1,0.75,0).
                    newPos = newPos + (pointAverage / count) * (0.25);

                    moveDone = true;
                }


                if (moveDone == false)
                {
                    int[] neighbours = iPM.Vertices.GetVertexNeighbours(i);

                    int n = neighbours.Length;
                    // Loop's weight for valence n: for n = 6, cos(π/3) = 0.5, (3 + 1)²/64 = 0.25
                    // and sn = 0.625 − 0.25 = 0.375, so the vertex keeps 0.625 and each neighbour
                    // adds 0.0625; the weights always sum to 1.
                    double sn = 5.0 / 8 - (Math.Pow((3 + 2 * Math.Cos(2 * Math.PI / n)), 2)) / 64;

                    double p = sn / n;


                    //calculate the position
                    newPos = (iPM.Vertices[i].ToPoint3d()) * (1 - sn);

                    for (int j = 0; j < neighbours.Length; j++)
                    {
                        newPos = newPos + (iPM.Vertices[neighbours[j]].ToPoint3d()) * p;
                    }
                }
                res.Vertices.Add(newPos);
            }


            //add vertices and create quad faces
            for (int h = 0; h < iPM.Halfedges.Count; h += 2)
            {

                // Paired halfedges are adjacent, so stepping by two visits each edge once; its new
                // vertex gets res index V + h/2, which equals res.Vertices.Count when it is added.
                int o = iPM.Halfedges.GetPairHalfedge(h);

                //pair h
                int prevh = iPM.Halfedges[h].PrevHalfedge;

                int startVIndex = iPM.Halfedges[h].StartVertex;

                //pair o
                int prevo = iPM.Halfedges[o].PrevHalfedge;
                int startVIndexO = iPM.Halfedges[o].StartVertex;

                // The split mirrors the vertex order in res; setting the paired face's first
                // halfedge to the newest one goes with the triangulation below reading corners at
                // even positions of each face list.
                edgeSplitter.Halfedges.SplitEdge(h);

                if (iPM.Halfedges[o].AdjacentFace > -1)
                    edgeSplitter.Faces[iPM.Halfedges[o].AdjacentFace].FirstHalfedge = edgeSplitter.Halfedges.Count - 1;

                VertexData vData = VerticesData[startVIndex];
                VertexData vDataNext = VerticesData[startVIndexO];
                // The new edge vertex counts as boundary when this halfedge is; its data is
                // appended at the same index as its position so VerticesData stays aligned with
                // res.
                VertexData newCrData = new VertexData(false, iPM.Halfedges.IsBoundary(h));
                Point3d newPos = new Point3d();

                bool done = false;
                //if both vertices are part of the same crease
                if (vData.NeighbourIndices.Contains(startVIndexO) && vDataNext.NeighbourIndices.Contains(startVIndex))
                {
                    // Tags and neighbours are stored at matching positions, so IndexOf on the
                    // neighbour list finds this edge's tag; the edge counts as a crease edge only
                    // when both ends recorded the same tag.
                    int vCrind = vData.CreaseIndices[vData.NeighbourIndices.IndexOf(startVIndexO)];

                    if (vCrind == vDataNext.CreaseIndices[vDataNext.NeighbourIndices.IndexOf(startVIndex)])
                    {
                        // Crease edges take the plain midpoint, ignoring the vertices opposite the
                        // edge.
                        newPos = (iPM.Vertices[startVIndex].ToPoint3d()) * (0.5) + (iPM.Vertices[startVIndexO].ToPoint3d()) * (0.5);

                        // Two links with the same tag give the new vertex a CreaseIndices count
                        // above one, so the chain rule moves it in the next step.
                        newCrData.CreaseIndices.Add(vCrind);
                        newCrData.CreaseIndices.Add(vCrind);
                        newCrData.NeighbourIndices.Add(startVIndex);
                        newCrData.NeighbourIndices.Add(startVIndexO);

                        // Both ends now link to the new vertex instead of each other, so after
                        // this step the chain runs end–midpoint–end through the finer mesh.
                        vData.NeighbourIndices[vData.NeighbourIndices.IndexOf(startVIndexO)] = res.Vertices.Count;
                        vDataNext.NeighbourIndices[vDataNext.NeighbourIndices.IndexOf(startVIndex)] = res.Vertices.Count;

                        done = true;
                    }
                }

                if (done == false)
                {
                    // Interior edge rule: 3/8 for each end and 1/8 for the vertex opposite the
                    // edge in each adjacent triangle, found as the start of the halfedge before h
                    // and before o; 3/8 + 3/8 + 1/8 + 1/8 = 1.
                    newPos = (iPM.Vertices[startVIndex].ToPoint3d()) * (0.375) + (iPM.Vertices[startVIndexO].ToPoint3d()) * (0.375)
                        + (iPM.Vertices[iPM.Halfedges[prevh].StartVertex].ToPoint3d()) * (0.125) + (iPM.Vertices[iPM.Halfedges[prevo].StartVertex].ToPoint3d()) * (0.125);
                }
                VerticesData.Add(newCrData);
                res.Vertices.Add(newPos);

            }

            //Triangulate
            for (int i = 0; i < iPM.Faces.Count; i++)
            {
                // A split triangle lists six vertices alternating corner and edge vertex, [c0, e0,
                // c1, e1, c2, e2]; three corner triangles and the middle triangle e0–e1–e2 replace
                // it.
                int[] faceVerts = edgeSplitter.Faces.GetFaceVertices(i);

                res.Faces.AddFace(faceVerts[0], faceVerts[1], faceVerts[5]);
                res.Faces.AddFace(faceVerts[2], faceVerts[3], faceVerts[1]);
                res.Faces.AddFace(faceVerts[4], faceVerts[5], faceVerts[3]);
                res.Faces.AddFace(faceVerts[1], faceVerts[3], faceVerts[5]);
            }


            return res;

        }
        /// <summary>
        /// Same step without VertexData: every vertex takes the valence rule and every edge the
        /// 3/8–1/8 rule, with no chain handling.
        /// </summary>
        public PlanktonMesh Subdivision2(PlanktonMesh iP) // worked for closed meshes
        {
            PlanktonMesh iPM = new PlanktonMesh(iP);
            PlanktonMesh edgeSplitter = new PlanktonMesh(iP);
            PlanktonMesh res = new PlanktonMesh();

            //Move old vertices
            for (int i = 0; i < iPM.Vertices.Count; i++)
            {

                Point3d newPos = new Point3d();

                int[] neighbours = iPM.Vertices.GetVertexNeighbours(i);

                int n = neighbours.Length;
                double sn = 5.0 / 8 - (Math.Pow((3 + 2 * Math.Cos(2 * Math.PI / n)), 2)) / 64;

                double p = sn / n;


                //calculate the position
                newPos = (iPM.Vertices[i].ToPoint3d()) * (1 - sn);

                for (int j = 0; j < neighbours.Length; j++)
                {
                    newPos = newPos + (iPM.Vertices[neighbours[j]].ToPoint3d()) * p;
                }

                res.Vertices.Add(newPos);
            }


            //add vertices and create quad faces
            for (int h = 0; h < iPM.Halfedges.Count; h += 2)
            {

                int o = iPM.Halfedges.GetPairHalfedge(h);

                //pair h
                int prevh = iPM.Halfedges[h].PrevHalfedge;

                int startVIndex = iPM.Halfedges[h].StartVertex;

                //pair o
                int prevo = iPM.Halfedges[o].PrevHalfedge;
                int startVIndexO = iPM.Halfedges[o].StartVertex;

                edgeSplitter.Halfedges.SplitEdge(h);

                if (iPM.Halfedges[o].AdjacentFace > -1)
                    edgeSplitter.Faces[iPM.Halfedges[o].AdjacentFace].FirstHalfedge = edgeSplitter.Halfedges.Count - 1;


                Point3d newPos = new Point3d();

                newPos = (iPM.Vertices[startVIndex].ToPoint3d()) * (0.375) + (iPM.Vertices[startVIndexO].ToPoint3d()) * (0.375)
                    + (iPM.Vertices[iPM.Halfedges[prevh].StartVertex].ToPoint3d()) * (0.125) + (iPM.Vertices[iPM.Halfedges[prevo].StartVertex].ToPoint3d()) * (0.125);

                res.Vertices.Add(newPos);
            }

            //Triangulate
            for (int i = 0; i < iPM.Faces.Count; i++)
            {
                int[] faceVerts = edgeSplitter.Faces.GetFaceVertices(i);

                res.Faces.AddFace(faceVerts[0], faceVerts[1], faceVerts[5]);
                res.Faces.AddFace(faceVerts[2], faceVerts[3], faceVerts[1]);
                res.Faces.AddFace(faceVerts[4], faceVerts[5], faceVerts[3]);
                res.Faces.AddFace(faceVerts[1], faceVerts[3], faceVerts[5]);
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

            // With no mesh connected the component stops here and sets no output.
            if (!DA.GetData(0, ref mIn)) return;
            DA.GetData(1, ref iter);


            // Loop needs triangles, so quads are split before building the halfedge mesh, on a
            // copy so that the mesh the input came from stays as it was.
            mIn = mIn.DuplicateMesh();
            mIn.Faces.ConvertQuadsToTriangles();
            var iPM = mIn.ToPlanktonMesh();


            // Closed meshes skip the tagging and use Subdivision2; any other mesh goes through the
            // VertexData path.
            if (mIn.IsClosed)
            {
                for (int i = 0; i < iter; i++)
                {
                    iPM = Subdivision2(iPM); //special case for closed meshes
                }
            }
            else
            {
                List<Curve> refinedCreases = new List<Curve>();
                List<Curve> creasesOriginal = new List<Curve>(); 
                
                // One VertexData per vertex in vertex order; vertNIndFin keeps each vertex's tags,
                // −1 for the boundary plus each crease curve within 0.01.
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
                            // −1 marks a boundary vertex so boundary neighbours can be paired the
                            // same way as crease members.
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
                    if(NcIndices.Count > 0)
                    boundaryVerts.Add(i); 

                    vertexData.Add(new VertexData(false, isBound));
                }

                // Each tagged vertex is linked both ways to every neighbour sharing one of its
                // tags, with tag and neighbour index at matching positions; the Contains check
                // stops a pair being stored twice.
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

                                // A shared −1 tag counts only if the edge itself is a boundary
                                // edge; on a boundary chain a–j–b, j ends with CreaseIndices [−1,
                                // −1] and NeighbourIndices [a, b], so Subdivision moves it by the
                                // chain rule.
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


                // Initialize the subd
                for (int i = 0; i < iter; i++)
                {
                    // vertexData grows inside each call, so after every step it again matches the
                    // vertices of the mesh the next call reads.
                    iPM = Subdivision(iPM, ref vertexData, creasesOriginal);
                }
            }

            DA.SetData(0, iPM.ToRhinoMesh());
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get { return Resources.LoopSubdivision; }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("35a1c4c0-fbb0-4229-82c7-4774d2d95d95"); }
        }
    }
}
