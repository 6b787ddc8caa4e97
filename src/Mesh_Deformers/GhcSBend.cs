/*
 * Bends a mesh by rotating each vertex about the mesh centroid through angles that scale with the
 * vertex's position along lines between pairs of extreme points from PointGetter. Positions are
 * parameters from 0 at one end of a line to 1 at the other. Vertices near the start barely turn,
 * and those at the far end turn by the full input angle in radians.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using System.Drawing;

namespace Yellow.Mesh_Deformers
{
    public class GhcSBend : GH_Component
	{
        public GhcSBend()
          : base("Smooth Bend", "SBend",
              "Smoothly bends the mesh along axis.",
              "Yellow", "Deform")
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
            Mesh me = null;
            DA.GetData(0, ref me);
			
			double n = 0;
            DA.GetData(3, ref n);
			
            double x = 0;
            DA.GetData(1, ref x);
            double y = 0;
            DA.GetData(2, ref y);

            Point3d p = me.Centroid();
            PointGetter getter = new PointGetter(me, p);
			
			Point3d minz = getter.BottomZ();
            Point3d maxz = getter.TopZ();
            Point3d minx = getter.BottomX();
            Point3d maxx = getter.TopX();
            Point3d miny = getter.BottomY();
            Point3d maxy = getter.TopY();
			
			Vector3d vz = minz - maxz;
            Vector3d vx = minx - maxx;
            Vector3d vy = miny - maxy;
            NurbsCurve c1 = NurbsCurve.CreateFromLine(new Line(minz, maxz));
            // Reparameterizing to 0..1 makes the closest-point parameter the fraction of the way
            // from the min point to the max point.
            c1.Reparameterize(1.0);
            NurbsCurve c2 = NurbsCurve.CreateFromLine(new Line(minx, maxx));
            c2.Reparameterize(1.0);
            NurbsCurve c3 = NurbsCurve.CreateFromLine(new Line(miny, maxy));
            c3.Reparameterize(1.0);
			
			Mesh mm = new Mesh();
            foreach (var item in me.Vertices)
            {
                Point3d t = item;
                double parm;
                double parm2;
                double parm3;
                c1.ClosestPoint(t, out parm);
                c2.ClosestPoint(t, out parm2);
                // The parameters are found once on the original vertex, so the later rotations do
                // not shift them.
                c3.ClosestPoint(t, out parm3);
                // The Z input is scaled by the position along the c3 line and turns about vx. X
                // and Y are both scaled by the position along c1, turning about vy and vx.
                // Example: X = 0.5 and a vertex halfway along c1 (parm = 0.5) turn 0.25 rad about
                // vy.
                t.Transform(Transform.Rotation(n * parm3, vx, p));
                t.Transform(Transform.Rotation(x * parm, vy, p));
                t.Transform(Transform.Rotation(y * parm, vx, p));
                mm.Vertices.Add(t);
            }
            foreach (var item in me.Faces)
            {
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
                return Properties.Resources.SmoothBend1;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("{A0D09C39-BDF4-4811-91A7-2926F587CD2B}"); }
        }
    }
}
