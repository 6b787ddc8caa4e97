/*
 * Shears a mesh along the world axes. Vertices lying on three axis-aligned planes through points
 * from PointGetter stay fixed. Each vertex shifts along X by its signed height above BottomZ,
 * along Y by its signed offset in X from BottomX, and along Z by its signed offset in Y from
 * BottomY, each scaled by its input amount divided by 100. The shifts run in that order on the
 * same point, and the original faces are copied on by index.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Yellow.Properties;

namespace Yellow.Deformers
{
    public class GhcSingleSideSkew : GH_Component
    {
        public GhcSingleSideSkew()
            : base("Single Side Skew", "SSSkew", "Moves one side of mesh along axis.", "Yellow", "Deform")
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
            // Dividing by 100 makes each input a percentage, meaning the shift per unit of
            // distance from the plane. Example: X = 50 gives 0.5, so a vertex 4 units above
            // BottomZ moves 2 units along +X, and a vertex level with BottomZ does not move.
            x = x / 100;
            y = y / 100;
            z = z / 100;
            Point3d centerOfBounding = mesh.Centroid();
            PointGetter pointGetter = new PointGetter(mesh, centerOfBounding);
            Point3d BottomZ = pointGetter.BottomZ();
            Point3d TopZ = pointGetter.TopZ();
            Point3d BottomX = pointGetter.BottomX();
            Point3d TopX = pointGetter.TopX();
            Point3d BottomY = pointGetter.BottomY();
            Point3d TopY = pointGetter.TopY();
            // The world X and Y axes span a horizontal plane through BottomZ, with normal +Z
            // wherever the mesh lies. Its distance drives the X shift.
            Vector3d pointToXZBottom = Vector3d.XAxis;
            Vector3d pointToYZBottom = Vector3d.YAxis;
            // The Y and Z axes give a constant-X plane through BottomX (normal +X) that drives the
            // Y shift. The X and Z axes below give a constant-Y plane through BottomY (normal -Y)
            // that drives the Z shift.
            Vector3d pointToXZBottomX = Vector3d.YAxis;
            Vector3d pointToYZBottomX = Vector3d.ZAxis;
            Vector3d pointToXZBottomY = Vector3d.XAxis;
            Vector3d pointToYZBottomY = Vector3d.ZAxis;
            Mesh skewedMesh = new Mesh();

            // Because the distances are signed, vertices on the far side of a plane shift the
            // opposite way. With the Z plane's -Y normal, a positive Z amount lowers vertices
            // whose Y is greater than BottomY's. The Y shift measures X after the X shift is
            // applied, and the Z shift comes after both.
            foreach (Point3f points in mesh.Vertices)
            {
                Point3d PointForChanBottomZ = points;
                PointForChanBottomZ.Transform(Rhino.Geometry.Transform.Translation(new Plane(BottomZ, pointToXZBottom, pointToYZBottom).DistanceTo(PointForChanBottomZ) * x * Vector3d.XAxis));
                PointForChanBottomZ.Transform(Rhino.Geometry.Transform.Translation(new Plane(BottomX,pointToXZBottomX , pointToYZBottomX).DistanceTo(PointForChanBottomZ) * y * Vector3d.YAxis));
                PointForChanBottomZ.Transform(Rhino.Geometry.Transform.Translation(new Plane(BottomY, pointToXZBottomY, pointToYZBottomY).DistanceTo(PointForChanBottomZ) * z * Vector3d.ZAxis));
                skewedMesh.Vertices.Add(PointForChanBottomZ);
            }
            // Vertex count and order match the input, so the face indices carry over.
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
            get { return Properties.Resources.Singleside; }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("3e58619b-4a43-4f39-8345-d25b3624c810"); }
        }
    }
}
