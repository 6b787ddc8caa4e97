// Stand-in for Rhino's SDK (RhinoCommon), Rhino.Geometry.Collections: a mesh's vertex, face and normal lists, a plain working replacement.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry.Collections
{
    /// <summary>The mesh's vertices, kept in single precision.</summary>
    public class MeshVertexList : IEnumerable<Point3f>
    {
        readonly Mesh mesh;
        internal readonly List<Point3f> List = new List<Point3f>();

        internal MeshVertexList(Mesh owner)
        {
            mesh = owner;
        }

        /// <summary>
        /// Count is read-only in this stub, whereas RhinoCommon's MeshVertexList.Count can also be
        /// set to resize the vertex list.
        /// </summary>
        public int Count => List.Count;

        public Point3f this[int i]
        {
            get => List[i];
            set => List[i] = value;
        }

        internal static Point3f ToPoint3f(Point3d p) => new Point3f((float)p.X, (float)p.Y, (float)p.Z);

        public int Add(Point3d p)
        {
            List.Add(ToPoint3f(p));
            return List.Count - 1;
        }

        public int Add(double x, double y, double z) => Add(new Point3d(x, y, z));

        public void AddVertices(IEnumerable<Point3d> points)
        {
            foreach (var p in points)
                Add(p);
        }

        /// <summary>Removes the vertices no face uses, keeping the order of the rest; returns how many went.</summary>
        public int CullUnused()
        {
            var map = new int[Count];
            foreach (var f in mesh.Faces)
                foreach (int v in f.Corners)
                    map[v] = 1;
            int n = 0;
            bool normals = mesh.Normals.Count == Count;
            for (int i = 0; i < map.Length; i++)
                if (map[i] == 1)
                {
                    List[n] = List[i];
                    if (normals)
                        mesh.Normals.List[n] = mesh.Normals.List[i];
                    map[i] = n++;
                }
            int removed = Count - n;
            List.RemoveRange(n, removed);
            mesh.Normals.List.RemoveRange(normals ? n : 0, normals ? removed : mesh.Normals.Count);
            for (int i = 0; i < mesh.Faces.Count; i++)
            {
                var f = mesh.Faces[i];
                mesh.Faces[i] = new MeshFace(map[f.A], map[f.B], map[f.C], map[f.D]);
            }
            return removed;
        }

        public Point3d[] ToPoint3dArray() => List.Select(p => (Point3d)p).ToArray();

        public IEnumerator<Point3f> GetEnumerator() => List.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The mesh's faces.</summary>
    public partial class MeshFaceList : IEnumerable<MeshFace>
    {
        readonly Mesh mesh;
        internal readonly List<MeshFace> List = new List<MeshFace>();

        internal MeshFaceList(Mesh owner)
        {
            mesh = owner;
        }

        /// <summary>
        /// Count is read-only in this stub, whereas RhinoCommon's MeshFaceList.Count can also be
        /// set to resize the face list.
        /// </summary>
        public int Count => List.Count;

        public MeshFace this[int i]
        {
            get => List[i];
            set => List[i] = value;
        }

        public int AddFace(MeshFace face)
        {
            List.Add(face);
            return List.Count - 1;
        }

        public int AddFace(int a, int b, int c) => AddFace(new MeshFace(a, b, c));

        public int AddFace(int a, int b, int c, int d) => AddFace(new MeshFace(a, b, c, d));

        public void AddFaces(IEnumerable<MeshFace> faces) => List.AddRange(faces);

        public void Clear() => List.Clear();

        public void RemoveAt(int i) => List.RemoveAt(i);

        /// <summary>Splits each quad ABCD into the triangles ABC and ACD.</summary>
        public bool ConvertQuadsToTriangles()
        {
            var all = List.ToList();
            List.Clear();
            foreach (var f in all)
            {
                List.Add(new MeshFace(f.A, f.B, f.C));
                if (f.IsQuad)
                    List.Add(new MeshFace(f.A, f.C, f.D));
            }
            return true;
        }

        /// <summary>The average of the face's corners.</summary>
        public Point3d GetFaceCenter(int i)
        {
            var c = List[i].Corners;
            var sum = new Point3d();
            foreach (int v in c)
                sum += mesh.Vertices[v];
            return sum / c.Length;
        }

        /// <summary>The face's area-weighted normal: AB x AC for a triangle, AC x BD for a quad.</summary>
        internal Vector3d Normal(MeshFace f)
        {
            Point3d a = mesh.Vertices[f.A], b = mesh.Vertices[f.B], c = mesh.Vertices[f.C], d = mesh.Vertices[f.D];
            return f.IsTriangle ? Vector3d.CrossProduct(b - a, c - a) : Vector3d.CrossProduct(c - a, d - b);
        }

        public IEnumerator<MeshFace> GetEnumerator() => List.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A list of single-precision normals.</summary>
    public abstract class MeshNormalList
    {
        protected readonly Mesh mesh;
        internal readonly List<Vector3f> List = new List<Vector3f>();

        internal MeshNormalList(Mesh owner)
        {
            mesh = owner;
        }

        public int Count => List.Count;

        /// <summary>The i-th normal; throws when the mesh has none.</summary>
        public Vector3f this[int i] => List[i];

        internal void Negate()
        {
            for (int i = 0; i < List.Count; i++)
                List[i] = new Vector3f(-List[i].X, -List[i].Y, -List[i].Z);
        }

        internal static Vector3f Unit(Vector3d v)
        {
            v.Unitize();
            return new Vector3f((float)v.X, (float)v.Y, (float)v.Z);
        }
    }

    /// <summary>One normal per vertex.</summary>
    public class MeshVertexNormalList : MeshNormalList
    {
        internal MeshVertexNormalList(Mesh owner) : base(owner) { }

        /// <summary>Sets each vertex's normal to the unitized sum of its faces' area-weighted normals.</summary>
        public bool ComputeNormals()
        {
            var sum = new Vector3d[mesh.Vertices.Count];
            foreach (var f in mesh.Faces)
            {
                var n = mesh.Faces.Normal(f);
                foreach (int v in f.Corners)
                    sum[v] += n;
            }
            List.Clear();
            List.AddRange(sum.Select(Unit));
            return true;
        }
    }

    /// <summary>One unit normal per face.</summary>
    public class MeshFaceNormalList : MeshNormalList
    {
        internal MeshFaceNormalList(Mesh owner) : base(owner) { }

        public bool ComputeFaceNormals()
        {
            List.Clear();
            List.AddRange(mesh.Faces.Select(f => Unit(mesh.Faces.Normal(f))));
            return true;
        }
    }
}
