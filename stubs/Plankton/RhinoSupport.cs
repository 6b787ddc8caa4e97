// Stand-in for the Plankton library's RhinoSupport: conversions between Rhino meshes and
// PlanktonMesh, a small working replacement, not the real library.
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace Yellow
{
    /// <summary>
    /// Converts between Rhino meshes and half-edge meshes, and half-edge points to Point3d.
    /// </summary>
    public static class RhinoSupport
    {
        /// <summary>
        /// Welds the Rhino mesh in place first (faces moved to the first vertex at each position,
        /// unused vertices dropped, normals computed), then builds a half-edge mesh whose vertex i
        /// is the welded mesh's vertex i.
        /// </summary>
        public static PlanktonMesh ToPlanktonMesh(this Mesh mesh)
        {
            Dictionary<(float, float, float), int> first = new Dictionary<(float, float, float), int>();
            int[] map = new int[mesh.Vertices.Count];
            for (int i = 0; i < map.Length; i++)
            {
                Point3f p = mesh.Vertices[i];
                if (!first.TryGetValue((p.X, p.Y, p.Z), out map[i]))
                    first[(p.X, p.Y, p.Z)] = map[i] = i;
            }
            List<MeshFace> faces = mesh.Faces.ToList();
            mesh.Faces.Clear();
            foreach (MeshFace f in faces)
                mesh.Faces.AddFace(map[f.A], map[f.B], map[f.C], map[f.D]);
            mesh.Compact();
            mesh.Normals.ComputeNormals();

            PlanktonMesh pm = new PlanktonMesh();
            for (int i = 0; i < mesh.Vertices.Count; i++)
                pm.Vertices.Add(mesh.Vertices[i]);
            foreach (MeshFace f in mesh.Faces)
            {
                if (f.IsQuad)
                    pm.Faces.AddFace(f.A, f.B, f.C, f.D);
                else
                    pm.Faces.AddFace(f.A, f.B, f.C);
            }
            return pm;
        }

        /// <summary>A Rhino mesh with the same vertices and the triangles and quads of the faces.</summary>
        public static Mesh ToRhinoMesh(this PlanktonMesh pm)
        {
            Mesh mesh = new Mesh();
            for (int i = 0; i < pm.Vertices.Count; i++)
                mesh.Vertices.Add(pm.Vertices[i].Position);
            for (int i = 0; i < pm.Faces.Count; i++)
            {
                int[] vs = pm.Faces.GetFaceVertices(i);
                if (vs.Length == 4)
                    mesh.Faces.AddFace(vs[0], vs[1], vs[2], vs[3]);
                else
                    mesh.Faces.AddFace(vs[0], vs[1], vs[2]);
            }
            return mesh;
        }

        public static Point3d ToPoint3d(this PlanktonVertex v)
        {
            return v.Position;
        }

        public static Point3d ToPoint3d(this PlanktonXYZ p)
        {
            return p.Point;
        }
    }
}
