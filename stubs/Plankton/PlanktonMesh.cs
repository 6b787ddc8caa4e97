// Stand-in for the Plankton half-edge mesh library (PlanktonMesh and its lists): a small working
// replacement with the members the Yellow components call, not the real library.
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace Yellow
{
    /// <summary>
    /// Half-edge mesh. The two halfedges of an edge sit at 2k and 2k+1; a halfedge without a face
    /// (AdjacentFace -1) lies on a border and is linked to the next one round its border loop.
    /// </summary>
    public class PlanktonMesh
    {
        internal List<PlanktonVertex> V = new List<PlanktonVertex>();
        internal List<PlanktonHalfedge> H = new List<PlanktonHalfedge>();
        internal List<PlanktonFace> F = new List<PlanktonFace>();
        // Halfedge index by (start, end) vertex pair.
        internal Dictionary<(int, int), int> E = new Dictionary<(int, int), int>();

        public PlanktonMesh()
        {
            Vertices = new PlanktonVertexList { M = this };
            Halfedges = new PlanktonHalfEdgeList { M = this };
            Faces = new PlanktonFaceList { M = this };
        }

        /// <summary>Deep copy keeping every index.</summary>
        public PlanktonMesh(PlanktonMesh other) : this()
        {
            V = other.V.Select(v => v.Copy()).ToList();
            H = other.H.Select(h => h.Copy()).ToList();
            F = other.F.Select(f => f.Copy()).ToList();
            E = new Dictionary<(int, int), int>(other.E);
        }

        public PlanktonVertexList Vertices { get; }
        public PlanktonHalfEdgeList Halfedges { get; }
        public PlanktonFaceList Faces { get; }

        /// <summary>
        /// Relinks the border round the vertex that face halfedge h leaves: walks the fan of faces
        /// both ways to the border halfedges coming in and going out, links them and makes the
        /// outgoing one the vertex's halfedge.
        /// </summary>
        internal void LinkFan(int h)
        {
            int v = H[h].StartVertex, i = h, o = h;
            while (H[i ^ 1].AdjacentFace != -1)
            {
                i = H[i ^ 1].NextHalfedge;
                if (i == h)
                {
                    V[v].OutgoingHalfedge = h;
                    return;
                }
            }
            do o = H[o].PrevHalfedge ^ 1; while (H[o].AdjacentFace != -1);
            H[i ^ 1].NextHalfedge = o;
            H[o].PrevHalfedge = i ^ 1;
            V[v].OutgoingHalfedge = o;
        }

        /// <summary>Outgoing halfedges of v in order round it, from its own outgoing halfedge.</summary>
        internal IEnumerable<int> Outgoing(int v)
        {
            int h0 = V[v].OutgoingHalfedge, h = h0;
            do
            {
                yield return h;
                h = H[h ^ 1].NextHalfedge;
            }
            while (h != h0);
        }
    }

    /// <summary>A vertex: its position and one outgoing halfedge (its border one on a border).</summary>
    public class PlanktonVertex
    {
        internal Point3d Position;
        internal int OutgoingHalfedge = -1;

        internal PlanktonVertex Copy()
        {
            return (PlanktonVertex)MemberwiseClone();
        }
    }

    /// <summary>One side of an edge: where it starts, its face (-1 on a border) and its loop links.</summary>
    public class PlanktonHalfedge
    {
        public int StartVertex;
        public int AdjacentFace;
        public int NextHalfedge;
        public int PrevHalfedge;

        internal PlanktonHalfedge Copy()
        {
            return (PlanktonHalfedge)MemberwiseClone();
        }
    }

    /// <summary>A face, reached through the first halfedge of its loop.</summary>
    public class PlanktonFace
    {
        public int FirstHalfedge;

        internal PlanktonFace Copy()
        {
            return (PlanktonFace)MemberwiseClone();
        }
    }

    /// <summary>A point given back by face queries.</summary>
    public struct PlanktonXYZ
    {
        internal Point3d Point;
    }

    /// <summary>The vertices of a PlanktonMesh and the queries round one vertex.</summary>
    public class PlanktonVertexList
    {
        internal PlanktonMesh M;

        public int Count
        {
            get { return M.V.Count; }
        }

        public PlanktonVertex this[int index]
        {
            get { return M.V[index]; }
        }

        /// <summary>Appends an unconnected vertex at index Count.</summary>
        public void Add(Point3d p)
        {
            M.V.Add(new PlanktonVertex { Position = p });
        }

        public bool IsBoundary(int v)
        {
            return M.H[M.V[v].OutgoingHalfedge].AdjacentFace == -1;
        }

        /// <summary>The halfedge ending at v on each of its edges, in order round v.</summary>
        public int[] GetIncomingHalfedges(int v)
        {
            return M.Outgoing(v).Select(h => h ^ 1).ToArray();
        }

        /// <summary>The vertex at the other end of each of v's edges, in order round v.</summary>
        public int[] GetVertexNeighbours(int v)
        {
            return M.Outgoing(v).Select(h => M.H[h ^ 1].StartVertex).ToArray();
        }
    }

    /// <summary>The halfedges of a PlanktonMesh, paired at 2k and 2k+1.</summary>
    public class PlanktonHalfEdgeList
    {
        internal PlanktonMesh M;

        public int Count
        {
            get { return M.H.Count; }
        }

        public PlanktonHalfedge this[int index]
        {
            get { return M.H[index]; }
        }

        public int GetPairHalfedge(int h)
        {
            return h ^ 1;
        }

        /// <summary>True when h or its pair has no face.</summary>
        public bool IsBoundary(int h)
        {
            return M.H[h].AdjacentFace == -1 || M.H[h ^ 1].AdjacentFace == -1;
        }

        /// <summary>The halfedge from start to end, or -1.</summary>
        public int FindHalfedge(int start, int end)
        {
            int h;
            return M.E.TryGetValue((start, end), out h) ? h : -1;
        }

        /// <summary>
        /// Splits h's edge at its midpoint with a new vertex (index Count of the vertices) and one
        /// new pair, renumbering nothing: h now ends at the new vertex, halfedge Count-2 runs on
        /// from it to h's old end in h's face, Count-1 runs from that end to the new vertex just
        /// before the pair, and the pair now starts at the new vertex.
        /// </summary>
        public void SplitEdge(int h)
        {
            List<PlanktonHalfedge> H = M.H;
            int p = h ^ 1, s = H[h].StartVertex, e = H[p].StartVertex, n = M.V.Count, a = H.Count, b = a + 1;
            M.V.Add(new PlanktonVertex
            {
                Position = (M.V[s].Position + M.V[e].Position) * 0.5,
                OutgoingHalfedge = H[h].AdjacentFace == -1 ? a : p
            });
            H.Add(new PlanktonHalfedge { StartVertex = n, AdjacentFace = H[h].AdjacentFace, NextHalfedge = H[h].NextHalfedge, PrevHalfedge = h });
            H.Add(new PlanktonHalfedge { StartVertex = e, AdjacentFace = H[p].AdjacentFace, NextHalfedge = p, PrevHalfedge = H[p].PrevHalfedge });
            H[H[h].NextHalfedge].PrevHalfedge = a;
            H[h].NextHalfedge = a;
            H[H[p].PrevHalfedge].NextHalfedge = b;
            H[p].PrevHalfedge = b;
            H[p].StartVertex = n;
            if (M.V[e].OutgoingHalfedge == p)
                M.V[e].OutgoingHalfedge = b;
            M.E.Remove((s, e));
            M.E.Remove((e, s));
            M.E[(s, n)] = h;
            M.E[(n, s)] = p;
            M.E[(n, e)] = a;
            M.E[(e, n)] = b;
        }
    }

    /// <summary>The faces of a PlanktonMesh.</summary>
    public class PlanktonFaceList
    {
        internal PlanktonMesh M;

        public int Count
        {
            get { return M.F.Count; }
        }

        public PlanktonFace this[int index]
        {
            get { return M.F[index]; }
        }

        public void AddFace(int a, int b, int c)
        {
            Add(a, b, c);
        }

        public void AddFace(int a, int b, int c, int d)
        {
            Add(a, b, c, d);
        }

        /// <summary>
        /// Adds the face with corners vs in order. A new edge gets the face on its even halfedge
        /// and a border halfedge as pair; an existing border halfedge takes the face. A face that
        /// would put a second face on one side of an edge is skipped.
        /// </summary>
        void Add(params int[] vs)
        {
            List<PlanktonHalfedge> H = M.H;
            int n = vs.Length, f = M.F.Count;
            int[] hs = new int[n];
            for (int i = 0; i < n; i++)
            {
                int h = M.Halfedges.FindHalfedge(vs[i], vs[(i + 1) % n]);
                if (h != -1 && H[h].AdjacentFace != -1)
                    return;
            }
            for (int i = 0; i < n; i++)
            {
                int s = vs[i], e = vs[(i + 1) % n];
                if (!M.E.TryGetValue((s, e), out hs[i]))
                {
                    hs[i] = H.Count;
                    H.Add(new PlanktonHalfedge { StartVertex = s });
                    H.Add(new PlanktonHalfedge { StartVertex = e, AdjacentFace = -1 });
                    M.E[(s, e)] = hs[i];
                    M.E[(e, s)] = hs[i] + 1;
                }
                H[hs[i]].AdjacentFace = f;
            }
            for (int i = 0; i < n; i++)
            {
                H[hs[i]].NextHalfedge = hs[(i + 1) % n];
                H[hs[(i + 1) % n]].PrevHalfedge = hs[i];
            }
            M.F.Add(new PlanktonFace { FirstHalfedge = hs[0] });
            foreach (int h in hs)
                M.LinkFan(h);
        }

        /// <summary>The corners of face f, from the start of its first halfedge along its loop.</summary>
        public int[] GetFaceVertices(int f)
        {
            List<int> r = new List<int>();
            int h0 = M.F[f].FirstHalfedge, h = h0;
            do
            {
                r.Add(M.H[h].StartVertex);
                h = M.H[h].NextHalfedge;
            }
            while (h != h0);
            return r.ToArray();
        }

        /// <summary>The average of face f's corners.</summary>
        public PlanktonXYZ GetFaceCenter(int f)
        {
            int[] vs = GetFaceVertices(f);
            Point3d c = new Point3d();
            foreach (int v in vs)
                c += M.V[v].Position;
            return new PlanktonXYZ { Point = c / vs.Length };
        }
    }
}
