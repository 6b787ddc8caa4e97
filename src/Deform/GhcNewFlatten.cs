/*
 * Clamps a mesh's vertices against slabs near six points from PointGetter, one axis at a time, in
 * the order Z, X, then Y. For each axis the sign of its amount picks a side: zero or positive
 * starts from the "Bottom" point, negative from the "Top" point. A target point is placed that far
 * along the unit direction toward the opposite point. A vertex closer than the target to an
 * axis-aligned plane through the starting point is moved along that one world axis onto the
 * target's coordinate; the other vertices stay put. Each pass reads the previous pass's vertices,
 * and the original faces are copied on by index at the end.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Yellow.Properties;

namespace Yellow.Deform
{
    public class GhcNewFlatten : GH_Component
    {
        public GhcNewFlatten()
            : base("Flatten", "Flatten", "Flattens Mesh faces along axis. ", "Yellow", "Deform")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Input Mesh", GH_ParamAccess.item);
            // Each amount defaults to 0, and an axis left at 0 changes nothing: the target then
            // equals the starting point, its distance to the plane is 0, and every vertex passes
            // the keep test.
            pManager.AddNumberParameter("X", "X", "Deformation in X coordiante", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Y", "Y", "Deformation in Y coordiante", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Z", "Z", "Deformation in Z coordiante", GH_ParamAccess.item, 0);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Output Mesh", GH_ParamAccess.item);
        }

        /// <summary>
        /// Builds the result in three vertex passes. Each pass adds exactly one vertex per input
        /// vertex, in the same order, which is what lets the final face copy reuse the original
        /// face indices.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh mesh = null;
            DA.GetData(0, ref mesh);
            // Inputs are fetched by index, so Z comes from slot 3 even though it is read first;
            // the fetch order itself has no effect.
            double z = 0;
            DA.GetData(3, ref z);
            double x = 0;
            DA.GetData(1, ref x);
            double y = 0;
            DA.GetData(2, ref y);

            // The centroid-based point only seeds PointGetter; all later geometry is built from
            // the six points it returns.
            Point3d centerOfBounding = mesh.Centroid();
            PointGetter pointGetter = new PointGetter(mesh, centerOfBounding);
            Point3d BottomZ = pointGetter.BottomZ();
            Point3d TopZ = pointGetter.TopZ();
            Point3d BottomX = pointGetter.BottomX();
            Point3d TopX = pointGetter.TopX();
            Point3d BottomY = pointGetter.BottomY();
            Point3d TopY = pointGetter.TopY();

            // Each vector is unitized below, so the amounts act as distances in model units rather
            // than as fractions of the span between the two points.
            Vector3d BottomZtoTopZ = TopZ - BottomZ;
            Vector3d TopZtoBottomZ = BottomZ - TopZ;
            Vector3d BottomXtoTopX = TopX - BottomX;
            Vector3d TopXtoBottomX = BottomX - TopX;
            Vector3d BottomYtoTopY = TopY - BottomY;
            Vector3d TopYtoBottomY = BottomY - TopY;
            TopXtoBottomX.Unitize();
            BottomXtoTopX.Unitize();
            TopYtoBottomY.Unitize();
            BottomYtoTopY.Unitize();
            TopZtoBottomZ.Unitize();
            BottomZtoTopZ.Unitize();

            // These are fixed world axes, so every plane below is axis-aligned wherever the six
            // points lie. The Z planes have normal +Z, the X planes +X (Y cross Z) and the Y
            // planes -Y (X cross Z). The sign does not matter because the distances are compared
            // by absolute value.
            Vector3d pointToXZBottom = Vector3d.XAxis;
            Vector3d pointToYZBottom = Vector3d.YAxis;
            Vector3d pointToXZTop = Vector3d.XAxis;
            Vector3d pointToYZTop = Vector3d.YAxis;
            Vector3d pointToXZBottomX = Vector3d.YAxis;
            Vector3d pointToYZBottomX = Vector3d.ZAxis;
            Vector3d pointToXZTopX = Vector3d.YAxis;
            Vector3d pointToYZTopX = Vector3d.ZAxis;
            Vector3d pointToXZBottomY = Vector3d.XAxis;
            Vector3d pointToYZBottomY = Vector3d.ZAxis;
            Vector3d pointToXZTopY = Vector3d.XAxis;
            Vector3d pointToYZTopY = Vector3d.ZAxis;

            Plane XYplaneBottom = new Plane(BottomZ, pointToXZBottom, pointToYZBottom);
            Plane XYplaneTop = new Plane(TopZ, pointToXZTop, pointToYZTop);
            Plane YZplaneBottomX = new Plane(BottomX, pointToXZBottomX, pointToYZBottomX);
            Plane YZplaneTopX = new Plane(TopX, pointToXZTopX, pointToYZTopX);
            Plane XZplaneBottomY = new Plane(BottomY, pointToXZBottomY, pointToYZBottomY);
            Plane XZplaneTopY = new Plane(TopY, pointToXZTopY, pointToYZTopY);

            // The non-absolute amounts are only used when the amount is zero or positive, so they
            // move each Bottom point toward its Top partner.
            Point3d pointThatBeingFlattened1BottomZ = BottomZ;
            pointThatBeingFlattened1BottomZ.Transform(Rhino.Geometry.Transform.Translation(BottomZtoTopZ * z));
            Point3d pointThatBeingFlattened1TopZ = TopZ;
            // A negative amount goes through Math.Abs, so the Top point moves toward its Bottom
            // partner by the magnitude rather than away from it.
            pointThatBeingFlattened1TopZ.Transform(Rhino.Geometry.Transform.Translation(TopZtoBottomZ * Math.Abs(z)));
            Point3d pointThatBeingFlattened1BottomX = BottomX;
            pointThatBeingFlattened1BottomX.Transform(Rhino.Geometry.Transform.Translation(BottomXtoTopX * x));
            Point3d pointThatBeingFlattened1TopX = TopX;
            pointThatBeingFlattened1TopX.Transform(Rhino.Geometry.Transform.Translation(TopXtoBottomX * Math.Abs(x)));
            Point3d pointThatBeingFlattened1BottomY = BottomY;
            pointThatBeingFlattened1BottomY.Transform(Rhino.Geometry.Transform.Translation(BottomYtoTopY * y));
            Point3d pointThatBeingFlattened1TopY = TopY;
            pointThatBeingFlattened1TopY.Transform(Rhino.Geometry.Transform.Translation(TopYtoBottomY * Math.Abs(y)));

            Mesh step1Mesh = new Mesh();
            foreach (Point3f i in mesh.Vertices)
            {
                Point3d point = i;
                Point3d PointForChan = new Point3d(point.X, point.Y, point.Z);

                // Example, assuming BottomZ is at Z=0 and TopZ is straight above at Z=10, with
                // z=3: the target sits at Z=3. A vertex at Z=1 (distance 1 < 3) is lifted to Z=3,
                // and a vertex at Z=-1 is lifted too because the distances are absolute. A vertex
                // at Z=5 stays where it is.
                if (z >= 0)
                {
                    // Subtracting a copy of the target with this vertex's Z swapped in leaves (0,
                    // 0, target.Z - vertex.Z), so the move changes only Z and keeps the vertex's X
                    // and Y.
                    Vector3d PointForChanBottomtoPointThatBeingFlattenedBottom = pointThatBeingFlattened1BottomZ - new Point3d(pointThatBeingFlattened1BottomZ.X, pointThatBeingFlattened1BottomZ.Y, PointForChan.Z);
                    // Keep test: a vertex at least as far from the plane as the target lies
                    // outside the slab and is added unchanged; equal distance counts as outside.
                    if (Math.Abs(XYplaneBottom.DistanceTo(PointForChan)) >= Math.Abs(XYplaneBottom.DistanceTo(pointThatBeingFlattened1BottomZ)))
                    {
                        step1Mesh.Vertices.Add(PointForChan);
                    }
                    else
                    {
                        PointForChan.Transform(Rhino.Geometry.Transform.Translation(PointForChanBottomtoPointThatBeingFlattenedBottom));
                        step1Mesh.Vertices.Add(PointForChan);
                    }
                }
                else
                {
                    // Mirror of the positive branch, measured from TopZ's plane and pulling nearby
                    // vertices onto the target placed below TopZ.
                    Vector3d PointForChanTopToPointThatBeingFlattenedTop = pointThatBeingFlattened1TopZ - new Point3d(pointThatBeingFlattened1TopZ.X, pointThatBeingFlattened1TopZ.Y, PointForChan.Z);
                    if (Math.Abs(XYplaneTop.DistanceTo(PointForChan)) >= Math.Abs(XYplaneTop.DistanceTo(pointThatBeingFlattened1TopZ)))
                    {
                        step1Mesh.Vertices.Add(PointForChan);
                    }
                    else
                    {
                        PointForChan.Transform(Rhino.Geometry.Transform.Translation(PointForChanTopToPointThatBeingFlattenedTop));
                        step1Mesh.Vertices.Add(PointForChan);
                    }
                }
            }

            // The second pass reads step1Mesh, so the X test sees coordinates already changed by
            // the Z pass.
            Mesh step2Mesh = new Mesh();
            foreach (Point3f i in step1Mesh.Vertices)
            {
                Point3d point = i;
                Point3d PointForChan = new Point3d(point.X, point.Y, point.Z);

                if (x >= 0)
                {
                    // Swapping in the vertex's X leaves (target.X - vertex.X, 0, 0), so only X
                    // moves.
                    Vector3d PointForChanBottomtoPointThatBeingFlattenedBottom = pointThatBeingFlattened1BottomX - new Point3d(PointForChan.X, pointThatBeingFlattened1BottomX.Y, pointThatBeingFlattened1BottomX.Z);
                    if (Math.Abs(YZplaneBottomX.DistanceTo(PointForChan)) >= Math.Abs(YZplaneBottomX.DistanceTo(pointThatBeingFlattened1BottomX)))
                    {
                        step2Mesh.Vertices.Add(PointForChan);
                    }
                    else
                    {
                        PointForChan.Transform(Rhino.Geometry.Transform.Translation(PointForChanBottomtoPointThatBeingFlattenedBottom));
                        step2Mesh.Vertices.Add(PointForChan);
                    }
                }
                else
                {
                    Vector3d PointForChanTopToPointThatBeingFlattenedTop = pointThatBeingFlattened1TopX - new Point3d(PointForChan.X, pointThatBeingFlattened1TopX.Y, pointThatBeingFlattened1TopX.Z);
                    if (Math.Abs(YZplaneTopX.DistanceTo(PointForChan)) >= Math.Abs(YZplaneTopX.DistanceTo(pointThatBeingFlattened1TopX)))
                    {
                        step2Mesh.Vertices.Add(PointForChan);
                    }
                    else
                    {
                        PointForChan.Transform(Rhino.Geometry.Transform.Translation(PointForChanTopToPointThatBeingFlattenedTop));
                        step2Mesh.Vertices.Add(PointForChan);
                    }
                }
            }

            // The third pass reads step2Mesh, so the Y test uses coordinates after both earlier
            // passes.
            Mesh step3Mesh = new Mesh();
            foreach (Point3f i in step2Mesh.Vertices)
            {
                Point3d point = i;
                Point3d PointForChan = new Point3d(point.X, point.Y, point.Z);

                if (y >= 0)
                {
                    // Swapping in the vertex's Y leaves (0, target.Y - vertex.Y, 0), so only Y
                    // moves.
                    Vector3d PointForChanBottomtoPointThatBeingFlattenedBottom = pointThatBeingFlattened1BottomY - new Point3d(pointThatBeingFlattened1BottomY.X, PointForChan.Y, pointThatBeingFlattened1BottomY.Z);
                    if (Math.Abs(XZplaneBottomY.DistanceTo(PointForChan)) >= Math.Abs(XZplaneBottomY.DistanceTo(pointThatBeingFlattened1BottomY)))
                    {
                        step3Mesh.Vertices.Add(PointForChan);
                    }
                    else
                    {
                        PointForChan.Transform(Rhino.Geometry.Transform.Translation(PointForChanBottomtoPointThatBeingFlattenedBottom));
                        step3Mesh.Vertices.Add(PointForChan);
                    }
                }
                else
                {
                    Vector3d PointForChanTopToPointThatBeingFlattenedTop = pointThatBeingFlattened1TopY - new Point3d(pointThatBeingFlattened1TopY.X, PointForChan.Y, pointThatBeingFlattened1TopY.Z);
                    if (Math.Abs(XZplaneTopY.DistanceTo(PointForChan)) >= Math.Abs(XZplaneTopY.DistanceTo(pointThatBeingFlattened1TopY)))
                    {
                        step3Mesh.Vertices.Add(PointForChan);
                    }
                    else
                    {
                        PointForChan.Transform(Rhino.Geometry.Transform.Translation(PointForChanTopToPointThatBeingFlattenedTop));
                        step3Mesh.Vertices.Add(PointForChan);
                    }
                }
            }

            // Faces come from the original mesh, and their vertex indices still match because no
            // pass adds, drops or reorders vertices.
            foreach (MeshFace i in mesh.Faces)
            {
                step3Mesh.Faces.AddFace(i);
            }
            // Removes vertices that no face references, then compacts the mesh before it is
            // output.
            step3Mesh.Vertices.CullUnused();
            step3Mesh.Compact();

            DA.SetData(0, step3Mesh);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
              return Yellow.Properties.Resources.aleFlatten1;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("149918cd-36d4-4c78-bc3f-d2bffd71c01d"); }
        }
    }

}
