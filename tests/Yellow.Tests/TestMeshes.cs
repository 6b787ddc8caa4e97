using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Yellow.Tests
{
    /// <summary>
    /// Small inputs the tests build, and the host's side of a solve: run a component on inputs
    /// given per input index and read its outputs.
    /// </summary>
    public static class TestMeshes
    {
        /// <summary>A welded, closed box from min to max: 8 vertices, 6 outward quads.</summary>
        public static Mesh Box(double x0, double y0, double z0, double x1, double y1, double z1)
        {
            var m = new Mesh();
            m.Vertices.Add(x0, y0, z0); // 0
            m.Vertices.Add(x1, y0, z0); // 1
            m.Vertices.Add(x1, y1, z0); // 2
            m.Vertices.Add(x0, y1, z0); // 3
            m.Vertices.Add(x0, y0, z1); // 4
            m.Vertices.Add(x1, y0, z1); // 5
            m.Vertices.Add(x1, y1, z1); // 6
            m.Vertices.Add(x0, y1, z1); // 7
            m.Faces.AddFace(0, 3, 2, 1);
            m.Faces.AddFace(4, 5, 6, 7);
            m.Faces.AddFace(0, 1, 5, 4);
            m.Faces.AddFace(1, 2, 6, 5);
            m.Faces.AddFace(2, 3, 7, 6);
            m.Faces.AddFace(3, 0, 4, 7);
            m.Normals.ComputeNormals();
            return m;
        }

        /// <summary>The box of Box without its top face.</summary>
        public static Mesh OpenBox(double x0, double y0, double z0, double x1, double y1, double z1)
        {
            var m = Box(x0, y0, z0, x1, y1, z1);
            m.Faces.RemoveAt(1);
            return m;
        }

        /// <summary>An open, flat grid of n by n unit squares in the XY plane, each split into two triangles.</summary>
        public static Mesh Grid(int n)
        {
            var m = new Mesh();
            for (int j = 0; j <= n; j++)
                for (int i = 0; i <= n; i++)
                    m.Vertices.Add(i, j, 0);
            for (int j = 0; j < n; j++)
                for (int i = 0; i < n; i++)
                {
                    int a = j * (n + 1) + i;
                    m.Faces.AddFace(a, a + 1, a + n + 2);
                    m.Faces.AddFace(a, a + n + 2, a + n + 1);
                }
            m.Normals.ComputeNormals();
            return m;
        }

        /// <summary>Asserts the point's coordinates to 5 decimals (mesh vertices are single precision).</summary>
        public static void At(Point3d p, double x, double y, double z)
        {
            Xunit.Assert.Equal(x, p.X, 5);
            Xunit.Assert.Equal(y, p.Y, 5);
            Xunit.Assert.Equal(z, p.Z, 5);
        }

        /// <summary>Solves the component on the inputs, given by index, and returns it.</summary>
        public static T Run<T>(this T component, params object[] inputs) where T : GH_Component
        {
            component.Solve(inputs);
            return component;
        }

        /// <summary>The items of output index, cast to T.</summary>
        public static List<T> Out<T>(this GH_Component component, int index)
        {
            return component.Outputs[index].Data.Cast<T>().ToList();
        }

        /// <summary>The vertices of a mesh in double precision.</summary>
        public static List<Point3d> Points(this Mesh mesh)
        {
            return mesh.Vertices.ToPoint3dArray().ToList();
        }
    }
}
