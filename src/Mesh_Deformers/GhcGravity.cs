/*
 * Drags each mesh vertex along an axis curve's direction by an amount proportional to its distance
 * from that axis, so vertices far from the axis move most. Only the curve's endpoints are used:
 * they define a shorter segment that is both the line distances are measured to and the movement
 * vector.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using System.Drawing;

namespace Yellow.Mesh_Deformers
{
    public class GhcGravity : GH_Component
    {

        public GhcGravity()
          : base("Gravity", "Gravity",
              "Stretches the mesh along axis with gravity effect. ",
              "Yellow", "Deform")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Input Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("Value", "V", "Deformation Value", GH_ParamAccess.item, 0);
            pManager.AddCurveParameter("Axis", "A", "Deformation Axis", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Output Mesh", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh me = null;
            DA.GetData(0, ref me);
            double x = 0;
            DA.GetData(1, ref x);

            Curve curve = null;
            DA.GetData(2, ref curve);

            Point3d p = me.Centroid();

            NurbsCurve c = curve.ToNurbsCurve();
            c.Reparameterize(1.0);
            Point3d startP = c.PointAtStart;
            Point3d endP = c.PointAtEnd;
            // The segment runs from 85% to 15% of the way between start and end, so vv points from
            // the curve's end towards its start and is 70% of the chord long.
            Point3d Ntart = startP * 0.15 + endP * 0.85;
            Point3d Nend = startP * 0.85 + endP * 0.15;
            Vector3d vv = Nend - Ntart;
            NurbsCurve c2 = NurbsCurve.CreateFromLine(new Line(Ntart, Nend));
            c2.Reparameterize(1.0);

            Mesh mm = new Mesh();
            foreach (var item in me.Vertices)
            {
                Point3d t = item;
                double parm;
                c2.ClosestPoint(t, out parm);
                Point3d cloP;
                cloP = c2.PointAt(parm);
                double lenght = t.DistanceTo(cloP);
                // Example: start (0,0,0) and end (10,0,0) give vv = (−7,0,0); a vertex at (5,2,0)
                // is 2 from the segment, so Value 0.1 moves it by 0.1·2·(−7,0,0) = (−1.4,0,0).
                t.Transform(Transform.Translation(x * lenght * vv));
                mm.Vertices.Add(t);
            }
            foreach (var item in me.Faces)
            {
                // Vertex order is unchanged, so face indices stay valid.
                mm.Faces.AddFace(item);
            }
            mm.FaceNormals.ComputeFaceNormals();
            mm.Normals.ComputeNormals();
            mm.Compact();
            DA.SetData(0, mm);
        }

        protected override Bitmap Icon
        {
            get
            {
                return Properties.Resources.Gravity;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("{1E729477-BF22-458F-BE91-FBCD14F57E2F}"); }
        }
    }
}
