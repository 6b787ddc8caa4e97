using System;

using Grasshopper.Kernel;
using Rhino.Geometry;
using System.Drawing;

namespace Yellow.Mesh_Deformers
{
    /// <summary>
    /// This class will be instantiated on demand by the Script component.
    /// </summary>
    public class GhcTaper : GH_Component
    {
        /// <summary>
        /// Each implementation of GH_Component must provide a public 
        /// constructor without any arguments.
        /// Category represents the Tab in which the component will appear, 
        /// Subcategory the panel. If you use non-existing tab or panel names, 
        /// new tabs/panels will automatically be created.
        /// </summary>
        public GhcTaper()
            : base("Taper", "Taper", "Makes Mesh faces near to an axis smaller or larger.", "Yellow", "Deform")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Input Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("X", "X", "Deformation in X coordiante", GH_ParamAccess.item, 0.0);
            pManager.AddNumberParameter("Y", "Y", "Deformation in Y coordiante", GH_ParamAccess.item, 0.0);
            pManager.AddNumberParameter("Z", "Z", "Deformation in Z coordiante", GH_ParamAccess.item, 0.0);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Output Mesh", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh mesh = null;
            if (!DA.GetData(0, ref mesh)) return;

            double z = 0.0;
            DA.GetData(3, ref z);

            double x = 0.0;
            DA.GetData(1, ref x);

            double y = 0.0;
            DA.GetData(2, ref y);

            // constraining the input
            if (z <= 100 && x <= 100 && y <= 100 && z >= -100 && x >= -100 && y >= -100)
            {
                // After this division every factor lies between -1 and 1.
                x = x / 100;
                y = y / 100;
                z = z / 100;

                Point3d center = mesh.Centroid();

                var pointGetter = new PointGetter(mesh, center);

                // calculate bound by axis
                var minPointZ = pointGetter.BottomZ();
                var maxPointZ = pointGetter.TopZ();

                var minPointX = pointGetter.BottomX();
                var maxPointX = pointGetter.TopX();

                var minPointY = pointGetter.BottomY();
                var maxPointY = pointGetter.TopY();

                var crvLineZ = NurbsCurve.CreateFromLine(new Line(minPointZ, maxPointZ));
                crvLineZ?.Reparameterize(1.0);
                var crvLineX = NurbsCurve.CreateFromLine(new Line(minPointX, maxPointX));
                crvLineX?.Reparameterize(1.0);
                var crvLineY = NurbsCurve.CreateFromLine(new Line(minPointY, maxPointY));
                crvLineY?.Reparameterize(1.0);

                // Each length is the extent along its own axis. A mesh that is flat along an axis
                // gives zero here and no axis line above, so that axis is left as it is below.
                var lenZ = Math.Abs(maxPointZ.Z - minPointZ.Z);
                var lenX = Math.Abs(maxPointX.X - minPointX.X);
                var lenY = Math.Abs(maxPointY.Y - minPointY.Y);

                double tZ, tX, tY;
                Mesh nMesh = new Mesh();
                foreach (Point3f vertex in mesh.Vertices)
                {
                    Point3d nVertex = vertex;

                    // With a factor of 0 the scale is always 1, so the vertex is unchanged even
                    // though the closest point is still evaluated.
                    if (z == 0 && lenZ > 0)// represents scale factor of value equals to 0;
                    {
                        crvLineZ.ClosestPoint(nVertex, out tZ);
                        var zcrvx = minPointZ.DistanceTo(crvLineZ.PointAt(tZ)) / lenZ * 0 + 1;
                        // The plane through the centre along the world X and Y axes scales in
                        // those directions and leaves its normal direction at 1, also for a mesh
                        // that is flat along one of them.
                        nVertex.Transform(Transform.Scale(new Plane(center, Vector3d.XAxis, Vector3d.YAxis), zcrvx, zcrvx, 1));
                    }
                    if (z > 0 && lenZ > 0)// represents scale factor of value greater than 0;
                    {
                        crvLineZ.ClosestPoint(nVertex, out tZ);
                        // The fraction f is the distance from the bottom to the vertex's closest
                        // point on the axis, divided by lenZ. The factor runs from 1.00000000001 -
                        // z at the bottom to about 1 at the top. Example: z = 0.4 scales the
                        // bottom by about 0.6. The tiny extra keeps the factor above zero when z
                        // is 1.
                        var zcrvx = minPointZ.DistanceTo(crvLineZ.PointAt(tZ)) / lenZ * (1 - (1.00000000001 - z)) + (1.00000000001 - z);
                        nVertex.Transform(Transform.Scale(new Plane(center, Vector3d.XAxis, Vector3d.YAxis), zcrvx, zcrvx, 1));
                    }

                    if (z < 0 && lenZ > 0)// represents scale factor of value less than 0;
                    {
                        crvLineZ.ClosestPoint(nVertex, out tZ);
                        // Negative values mirror the positive ones from the top, so the top scales
                        // by about 1 - |z| and the bottom by 1. Example: z = -0.4 scales the top by
                        // about 0.6.
                        var zcrvx = maxPointZ.DistanceTo(crvLineZ.PointAt(tZ)) / lenZ * (1 - (1.00000000001 - Math.Abs(z))) + (1.00000000001 - Math.Abs(z));
                        nVertex.Transform(Transform.Scale(new Plane(center, Vector3d.XAxis, Vector3d.YAxis), zcrvx, zcrvx, 1));
                    }


                    // X is processed after Z and projects the already scaled vertex onto the X
                    // axis line, so the axis order affects the result.
                    if (x == 0 && lenX > 0)// represents scale factor of value equals to 0;
                    {
                        crvLineX.ClosestPoint(nVertex, out tX);
                        var xcrvy = minPointX.DistanceTo(crvLineX.PointAt(tX)) / lenX * 0 + 1;
                        nVertex.Transform(Transform.Scale(new Plane(center, Vector3d.ZAxis, Vector3d.YAxis), xcrvy, xcrvy, 1));
                    }
                    if (x > 0 && lenX > 0)// represents scale factor of value greater than 0;
                    {
                        crvLineX.ClosestPoint(nVertex, out tX);
                        var xcrvy = minPointX.DistanceTo(crvLineX.PointAt(tX)) / lenX * (1 - (1.00000000001 - x)) + (1.00000000001 - x);
                        nVertex.Transform(Transform.Scale(new Plane(center, Vector3d.ZAxis, Vector3d.YAxis), xcrvy, xcrvy, 1));
                    }

                    if (x < 0 && lenX > 0)// represents scale factor of value less than 0;
                    {
                        crvLineX.ClosestPoint(nVertex, out tX);
                        var xcrvy = maxPointX.DistanceTo(crvLineX.PointAt(tX)) / lenX * (1 - (1.00000000001 - Math.Abs(x))) + (1.00000000001 - Math.Abs(x));
                        nVertex.Transform(Transform.Scale(new Plane(center, Vector3d.ZAxis, Vector3d.YAxis), xcrvy, xcrvy, 1));
                    }

                    // Y is processed last, using the position already scaled by Z and X.
                    if (y == 0 && lenY > 0)// represents scale factor of value equals to 0;
                    {
                        crvLineY.ClosestPoint(nVertex, out tY);
                        var ycrvz = minPointY.DistanceTo(crvLineY.PointAt(tY)) / lenY * 0 + 1;
                        nVertex.Transform(Transform.Scale(new Plane(center, Vector3d.ZAxis, Vector3d.XAxis), ycrvz, ycrvz, 1));
                    }
                    if (y > 0 && lenY > 0)// represents scale factor of value greater than 0;
                    {
                        crvLineY.ClosestPoint(nVertex, out tY);
                        var ycrvz = minPointY.DistanceTo(crvLineY.PointAt(tY)) / lenY * (1 - (1.00000000001 - y)) + (1.00000000001 - y);
                        nVertex.Transform(Transform.Scale(new Plane(center, Vector3d.ZAxis, Vector3d.XAxis), ycrvz, ycrvz, 1));
                    }

                    if (y < 0 && lenY > 0)// represents scale factor of value less than 0;
                    {
                        crvLineY.ClosestPoint(nVertex, out tY);
                        var ycrvz = maxPointY.DistanceTo(crvLineY.PointAt(tY)) / lenY * (1 - (1.00000000001 - Math.Abs(y))) + (1.00000000001 - Math.Abs(y));
                        nVertex.Transform(Transform.Scale(new Plane(center, Vector3d.ZAxis, Vector3d.XAxis), ycrvz, ycrvz, 1));
                    }
                    // Vertices keep the source order, so the copied face indices remain valid.
                    nMesh.Vertices.Add(nVertex);
                }

                foreach (MeshFace meshFace in mesh.Faces)
                {
                    nMesh.Faces.AddFace(meshFace);
                }

                DA.SetData(0, nMesh);
            }

            else
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Hey, the input must be a value between -100 to 100");
            }
        }
        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Yellow.Properties.Resources.Taper1;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("4C2254F1-2161-43D5-9BE7-29ED80B1FCE3"); }
        }
    }
}
