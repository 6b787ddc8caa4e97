/*
 * Stretches a mesh along the world axes with a displacement that grows with the square of a
 * vertex's position along each axis. For each axis the code builds a line between two extreme
 * points from PointGetter, projects the vertex onto it and measures from one end of that line. The
 * sign of the input picks the end: positive values grow from the min point and negative ones from
 * the max point.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using System.Drawing;

namespace Yellow.Mesh_Deformers
{
    public class GhcPerspective : GH_Component
    {
        public GhcPerspective()
          : base("Perspective", "Perspective",
              "Stretches the mesh with gradual effect.",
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
			
			// Inputs are divided by 100, so X = 2 means 0.02 per squared unit of distance.
			n = n/100;
            x = x/100;
            y = y/100;
			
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
                // All three projections are taken before any translation, so each axis is measured
                // on the original vertex position.
                c3.ClosestPoint(t, out parm3);
                if (n >= 0)
                {
                    // Example: with minz at z = 0 and maxz at z = 10 on a vertical line, Z = 2
                    // gives n = 0.02. A vertex projecting to z = 5 moves up 5²·0.02 = 0.5, and one
                    // at the top moves up 2.
                    t.Transform(Transform.Translation((Math.Pow(minz.DistanceTo(c1.PointAt(parm)), 2)) * n * Vector3d.ZAxis));
                }
                else
                {
                    // For negative n the distance is taken from the max end. The vertex projecting
                    // to the max point stays put and the min end moves furthest, downward: n =
                    // −0.02 moves the bottom of that example 2 down.
                    t.Transform(Transform.Translation((Math.Pow(maxz.DistanceTo(c1.PointAt(parm)), 2)) * n * new Vector3d(0, 0, 1)));
                }
                if (x >= 0)
                {
                    t.Transform(Transform.Translation((Math.Pow(minx.DistanceTo(c2.PointAt(parm2)), 2)) * x * Vector3d.XAxis));
                }
                else
                {
                    t.Transform(Transform.Translation((Math.Pow(maxx.DistanceTo(c2.PointAt(parm2)), 2)) * x * new Vector3d(1, 0, 0)));
                }
                if (y >= 0)
                {
                    t.Transform(Transform.Translation((Math.Pow(miny.DistanceTo(c3.PointAt(parm3)), 2)) * y * Vector3d.YAxis));
                }
                else
                {
                    t.Transform(Transform.Translation((Math.Pow(maxy.DistanceTo(c3.PointAt(parm3)), 2)) * y * new Vector3d(0, 1, 0)));
                }
                mm.Vertices.Add(t);
            }
            foreach (var item in me.Faces)
            {
                mm.Faces.AddFace(item);
            }
            mm.FaceNormals.ComputeFaceNormals();
            mm.Normals.ComputeNormals();
            // Normals are recomputed for the moved vertices before Compact drops any unused ones.
            mm.Compact();
            DA.SetData(0, mm);
        }

        protected override Bitmap Icon
        {
            get
            {
                return Properties.Resources.Perspective1;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("{DD675D8E-8997-434A-8DE3-51229A3CA79E}"); }
        }
    }
}
