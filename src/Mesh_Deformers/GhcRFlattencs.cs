/*
 * Clamps a mesh's vertices onto three cylinders, whose circles are centered near PointGetter
 * points with axes along world Y, Z and X. For each vertex it measures the distance to three lines
 * through the centroid-based point, parallel to world Y, Z and X, using only the original vertex
 * positions. A vertex farther than the X, Z or Y input respectively is replaced by its closest
 * point on the matching cylinder. The passes run in that order, each reading the previous pass's
 * vertices, and the original faces are copied on by index.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Yellow.Properties;

namespace Yellow.Mesh_Deformers
{
    public class GhcRFlattencs : GH_Component
    {
        public GhcRFlattencs()
            : base("Radial Flatten", "RFlatten", "Flattens mesh faces based from a cylinder. ", "Yellow", "Deform")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)

        {
            pManager.AddMeshParameter("Mesh", "M", "Input Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("X", "X", "Deformation in X coordiante", GH_ParamAccess.item);
            pManager.AddNumberParameter("Y", "Y", "Deformation in Y coordiante", GH_ParamAccess.item);
            pManager.AddNumberParameter("Z", "Z", "Deformation in Z coordiante", GH_ParamAccess.item);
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

            #region Stuff

            Point3d centerOfBounding = mesh.Centroid();
            PointGetter pointGetter = new PointGetter(mesh, centerOfBounding);
            Point3d BottomZ = pointGetter.BottomZ();
            Point3d TopZ = pointGetter.TopZ();
            Point3d BottomX = pointGetter.BottomX();
            Point3d TopX = pointGetter.TopX();
            Point3d BottomY = pointGetter.BottomY();
            Point3d TopY = pointGetter.TopY();
            Point3d center = centerOfBounding;

            #endregion
            #region Stuff
            // These are unit offsets from the centroid point used to span three planes, and TopZ1
            // and BottomZ1 are the same point. XYplane passes through the +Z and +X offsets, so it
            // contains the Z and X directions with its normal along Y. YZplane contains X and Y
            // (normal along Z), and XZplane contains Z and Y (normal along X).
            Point3d TopZ1 = new Point3d(centerOfBounding.X, centerOfBounding.Y, centerOfBounding.Z + 1);
            Point3d TopX1 = new Point3d(centerOfBounding.X + 1, centerOfBounding.Y, centerOfBounding.Z);
            Point3d BottomY1 = new Point3d(centerOfBounding.X, centerOfBounding.Y - 1, centerOfBounding.Z);
            Point3d BottomX1 = new Point3d(centerOfBounding.X - 1, centerOfBounding.Y, centerOfBounding.Z);
            Point3d BottomZ1 = new Point3d(centerOfBounding.X, centerOfBounding.Y, centerOfBounding.Z + 1);
            Point3d TopY1 = new Point3d(centerOfBounding.X, centerOfBounding.Y + 1, centerOfBounding.Z);
            Plane XYplane = new Plane(centerOfBounding, TopZ1, TopX1);
            Plane YZplane = new Plane(centerOfBounding, BottomY1, BottomX1);
            Plane XZplane = new Plane(centerOfBounding, BottomZ1, TopY1);
            #endregion
            
            List<double> distance = new List<double>();
            List<double> distance1 = new List<double>();
            List<double> distance2 = new List<double>();


            // The distance from the center to a vertex's projection on a plane equals the vertex's
            // distance from the line through the center along that plane's normal. Example with
            // the center at the origin and vertex (3, 0, 4): the projection onto XYplane is
            // unchanged, so distance is 5. Onto YZplane it is (3, 0, 0), giving distance1 of 3,
            // and onto XZplane it is (0, 0, 4), giving distance2 of 4.
            for (int i = 0; i < mesh.Vertices.Count; i++)
            {
                distance.Add(XYplane.ClosestPoint(mesh.Vertices[i]).DistanceTo(center));
                distance1.Add(YZplane.ClosestPoint(mesh.Vertices[i]).DistanceTo(center));
                distance2.Add(XZplane.ClosestPoint(mesh.Vertices[i]).DistanceTo(center));
            }

            // Circle(plane, center, radius) keeps each plane's orientation but moves it to a
            // center offset 1 unit along that plane's normal axis from a PointGetter point. Each
            // circle is then extruded into an open cylinder whose length exceeds the distance
            // between the paired points by 2; the last two get negative heights.
            Circle projectionCircle = new Circle(XYplane, new Point3d(BottomY.X, BottomY.Y - 1, BottomY.Z), x);
            Circle projectionCircle1 = new Circle(YZplane, new Point3d(BottomZ.X, BottomZ.Y, BottomZ.Z-1), z);
            Circle projectionCircle2 = new Circle(XZplane, new Point3d(BottomX.X-1, BottomX.Y, BottomX.Z), y);
            Surface flattenedXZcylinder = Extrusion.Create(projectionCircle.ToNurbsCurve(), BottomY.DistanceTo(TopY)+ 2, false);
            Surface flattenedYZcylinder = Extrusion.Create(projectionCircle1.ToNurbsCurve(), -BottomZ.DistanceTo(TopZ) - 2, false);
            Surface flattenedXycylinder = Extrusion.Create(projectionCircle2.ToNurbsCurve(), -BottomX.DistanceTo(TopX) - 2, false);
            double u = 0;
            double v = 0;
            double u1 = 0;
            double v1 = 0;
            double u2 = 0;
            double v2 = 0;
            Mesh startingShape = new Mesh();
            // distance is compared with x, and the first cylinder is used. A vertex beyond that
            // radius is replaced by the nearest surface point, and the others pass through
            // unchanged. In the example above, with x = 2, distance 5 > 2, so the vertex moves
            // onto the cylinder.
            for (int i = 0; i < mesh.Vertices.Count; i++)
            {
                if (distance[i] > x)
                {
                    flattenedXZcylinder.ClosestPoint(mesh.Vertices[i], out u, out v);
                    startingShape.Vertices.Add(flattenedXZcylinder.PointAt(u, v));
                }
                else
                {
                    startingShape.Vertices.Add(mesh.Vertices[i]);
                }
            }
            Mesh middleShape = new Mesh();
            // The test uses distance1 from the original vertices, not from startingShape, so the
            // first pass's moves do not change which vertices this pass clamps. Here z is the
            // radius.
            for (int i = 0; i < startingShape.Vertices.Count; i++)
            {
                if (distance1[i] > z)
                {
                    flattenedYZcylinder.ClosestPoint(startingShape.Vertices[i], out u1, out v1);
                    middleShape.Vertices.Add(flattenedYZcylinder.PointAt(u1, v1));
                }
                else
                {
                    middleShape.Vertices.Add(startingShape.Vertices[i]);
                }
            }
            Mesh finalShape = new Mesh();
            // Same pattern as the passes above, with distance2 and y tested against the third
            // cylinder.
            for (int i = 0; i < middleShape.Vertices.Count; i++)
                {
                if (distance2[i] > y)
                {
                    flattenedXycylinder.ClosestPoint(middleShape.Vertices[i], out u2, out v2);
                    finalShape.Vertices.Add(flattenedXycylinder.PointAt(u2, v2));
                }
                else
                {
                    finalShape.Vertices.Add(middleShape.Vertices[i]);
                }
            }
            // Every pass adds exactly one vertex per input vertex in order, so the original faces
            // still index the right vertices.
            foreach (MeshFace i in mesh.Faces)
            {
                finalShape.Faces.AddFace(i);
            }
            finalShape.FaceNormals.ComputeFaceNormals();
            finalShape.Normals.ComputeNormals();
            finalShape.Compact();

            DA.SetData(0, finalShape);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get { return Resources.RadialFlatten1; }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("66547d39-c76b-43ae-9fb6-d3fc5b1d50c5"); }
        }

    }

}
