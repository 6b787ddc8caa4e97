/*
 * Shears a mesh by moving each vertex along world X, Y and Z in proportion to its signed distance
 * from planes through three points. The X and Z moves use the plane through the centroid-based
 * point, TopZ and TopX; the Y move uses the plane through the centroid-based point, TopZ and TopY.
 * Vertices on opposite sides of a plane move in opposite directions, and vertices on a plane do
 * not move for that axis. The original faces are then reattached by index and normals recomputed.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Yellow.Properties;

namespace Yellow.Deform
{
    public class GhcReverseSkew : GH_Component
    {
        public GhcReverseSkew()
            : base("Reverse Skew", "RSkew", "Moves mesh faces in direction of opposite axis.", "Yellow", "Deform")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Input Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("X", "X", "Deformation in X coordiante", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Y", "Y", "Deformation in Y coordiante", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Z", "Z", "Deformation in Z coordiante", GH_ParamAccess.item, 0);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Output Mesh", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh mesh = null;
            DA.GetData(0, ref mesh);
            double z = 0;
            DA.GetData(3, ref z);
            double x = 0;
            DA.GetData(1, ref x);
            double y = 0;
            DA.GetData(2, ref y);
            Point3d centerOfBounding = mesh.Centroid();
            PointGetter pointGetter = new PointGetter(mesh, centerOfBounding);
            Point3d BottomZ = pointGetter.BottomZ();
            Point3d TopZ = pointGetter.TopZ();
            Point3d BottomX = pointGetter.BottomX();
            Point3d TopX = pointGetter.TopX();
            Point3d BottomY = pointGetter.BottomY();
            Point3d TopY = pointGetter.TopY();
            Mesh skewedMesh = new Mesh();

            // Plane(origin, xPoint, yPoint) passes through all three points, and DistanceTo is
            // signed. The three moves are applied in sequence to the same point, so the Y move
            // measures distance after the X move, and the Z move after both. Example: a vertex 2
            // units from the first plane with x = 0.5 shifts 1 unit along X. With all amounts at 0
            // nothing moves.
            foreach (Point3f points in mesh.Vertices)
            {
                Point3d PointForChanBottomZ = points;
                PointForChanBottomZ.Transform(Rhino.Geometry.Transform.Translation(new Plane(centerOfBounding, TopZ ,TopX).DistanceTo(PointForChanBottomZ) * x * Vector3d.XAxis));
                PointForChanBottomZ.Transform(Rhino.Geometry.Transform.Translation(new Plane(centerOfBounding, TopZ, TopY).DistanceTo(PointForChanBottomZ) * y * Vector3d.YAxis));
                PointForChanBottomZ.Transform(Rhino.Geometry.Transform.Translation(new Plane(centerOfBounding, TopZ, TopX).DistanceTo(PointForChanBottomZ) * z * Vector3d.ZAxis));
                skewedMesh.Vertices.Add(PointForChanBottomZ);
            }
            // One vertex was added per input vertex in order, so the original face indices stay
            // valid.
            foreach (MeshFace i in mesh.Faces)
            {
                skewedMesh.Faces.AddFace(i);
            }
            skewedMesh.FaceNormals.ComputeFaceNormals();
            skewedMesh.Normals.ComputeNormals();
            skewedMesh.Compact();
            DA.SetData(0, skewedMesh);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources.ReverseSkew; }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("f8891706-8dc6-4444-a426-3b1de0054cb3"); }
        }

    }

}
