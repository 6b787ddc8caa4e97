// Stand-in for Rhino's SDK (RhinoCommon), Rhino.Geometry: polygon meshes, a plain working replacement.
using System.Linq;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
    /// <summary>A mesh of triangles and quads over single-precision vertices.</summary>
    public partial class Mesh : GeometryBase
    {
        public Mesh()
        {
            Vertices = new MeshVertexList(this);
            Faces = new MeshFaceList(this);
            Normals = new MeshVertexNormalList(this);
            FaceNormals = new MeshFaceNormalList(this);
        }

        public MeshVertexList Vertices { get; }
        public MeshFaceList Faces { get; }
        public MeshVertexNormalList Normals { get; }
        public MeshFaceNormalList FaceNormals { get; }

        public override BoundingBox GetBoundingBox(bool accurate) => BoundingBox.FromPoints(Vertices.ToPoint3dArray());

        /// <summary>Moves every vertex; normals present are recomputed.</summary>
        public bool Transform(Transform xform)
        {
            for (int i = 0; i < Vertices.Count; i++)
                Vertices[i] = MeshVertexList.ToPoint3f(xform.Apply(Vertices[i]));
            if (Normals.Count > 0)
                Normals.ComputeNormals();
            if (FaceNormals.Count > 0)
                FaceNormals.ComputeFaceNormals();
            return true;
        }

        /// <summary>Drops the vertices no face uses, keeping the order of the rest.</summary>
        public bool Compact()
        {
            Vertices.CullUnused();
            return true;
        }

        /// <summary>Adds the other mesh's vertices and faces (and its normals when both have them).</summary>
        public void Append(Mesh other)
        {
            int n = Vertices.Count;
            bool normals = Normals.Count == n && other.Normals.Count == other.Vertices.Count;
            Vertices.AddVertices(other.Vertices.ToPoint3dArray());
            foreach (var f in other.Faces)
                Faces.AddFace(f.A + n, f.B + n, f.C + n, f.D + n);
            if (normals)
                Normals.List.AddRange(other.Normals.List);
            else
                Normals.List.Clear();
            FaceNormals.List.Clear();
        }

        /// <summary>A copy with its own vertices, faces and normals.</summary>
        public Mesh DuplicateMesh()
        {
            var m = new Mesh();
            m.Append(this);
            m.FaceNormals.List.AddRange(FaceNormals.List);
            return m;
        }

        /// <summary>Reverses the vertex normals, the face normals and the face orientation as asked.</summary>
        public void Flip(bool vertexNormals, bool faceNormals, bool faceOrientation)
        {
            if (vertexNormals)
                Normals.Negate();
            if (faceNormals)
                FaceNormals.Negate();
            if (faceOrientation)
                for (int i = 0; i < Faces.Count; i++)
                {
                    var f = Faces[i];
                    Faces[i] = f.IsTriangle ? new MeshFace(f.A, f.C, f.B) : new MeshFace(f.A, f.D, f.C, f.B);
                }
        }

        /// <summary>True when every edge is shared by exactly two faces, vertices matched by position.</summary>
        public bool IsClosed
        {
            get
            {
                var edges = EdgeFaces(PositionIds());
                return edges.Count > 0 && edges.Values.All(l => l.Count == 2);
            }
        }
    }

    /// <summary>A face by vertex indices A, B, C, D; a triangle has C == D.</summary>
    public struct MeshFace
    {
        public int A { get; set; }
        public int B { get; set; }
        public int C { get; set; }
        public int D { get; set; }

        public MeshFace(int a, int b, int c) : this(a, b, c, c) { }

        public MeshFace(int a, int b, int c, int d)
        {
            A = a; B = b; C = c; D = d;
        }

        public bool IsTriangle => C == D;
        public bool IsQuad => C != D;

        /// <summary>The 3 or 4 corner indices in order.</summary>
        internal int[] Corners => IsTriangle ? new[] { A, B, C } : new[] { A, B, C, D };

        public static bool operator ==(MeshFace a, MeshFace b) => a.A == b.A && a.B == b.B && a.C == b.C && a.D == b.D;
        public static bool operator !=(MeshFace a, MeshFace b) => !(a == b);
        public override bool Equals(object o) => o is MeshFace f && f == this;
        public override int GetHashCode() => (A, B, C, D).GetHashCode();
    }
}
