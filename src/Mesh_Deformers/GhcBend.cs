/*
 * Bends a mesh by rotating each vertex about the mesh centroid through the X, Y and Z input angles
 * in radians. The rotation axes are differences between pairs of extreme points from PointGetter,
 * and each angle's sign follows the side of a reference plane the vertex lies on. Moved vertices
 * keep their order, so the input faces are copied unchanged.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using System.Drawing;

namespace Yellow.Mesh_Deformers
{
    public class GhcBend : GH_Component
	{
        public GhcBend()
          : base("Bend", "Bend",
              "It Simply Bends.",
              "Yellow", "Deform")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The order here fixes the indices read by SolveInstance; the zero defaults give
            // zero-angle rotations.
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
			
			Vector3d vz = Vector3d.XAxis;
            Vector3d vx = Vector3d.YAxis;
            Vector3d vy = Vector3d.XAxis;
            Vector3d vz2 = Vector3d.ZAxis;

            Plane pXZ = new Plane(p, vz, vx);
            Plane pZY = new Plane(p, vy, vz2);
			
			Mesh mm = new Mesh();
            foreach (var item in me.Vertices)
            {
                Point3d t = item;
                // (d + 0.000001) / |d + 0.000001| turns the signed plane distance d into +1 or −1,
                // so the two sides of the plane turn opposite ways, and a vertex on the plane
                // counts as +1. Example: d = −2 gives −1.999999/1.999999 = −1, an angle of −x.
                t.Transform(Transform.Rotation(((pXZ.DistanceTo(t) + 0.000001) / Math.Abs(pXZ.DistanceTo(t) + 0.000001)) * x, new Vector3d(maxy - miny), p));
                
                // Distances are measured on the already rotated point, so the three rotations
                // depend on their order.
                t.Transform(Transform.Rotation(((pXZ.DistanceTo(t) + 0.000001) / Math.Abs(pXZ.DistanceTo(t) + 0.000001)) * y, new Vector3d(maxx - minx), p));
                
                t.Transform(Transform.Rotation(((pZY.DistanceTo(t) + 0.000001) / Math.Abs(pZY.DistanceTo(t) + 0.000001)) * n, new Vector3d(maxz - minz), p));
                mm.Vertices.Add(t);
            }
            foreach (var item in me.Faces)
            {
                mm.Faces.AddFace(item);
            }
            // The new mesh starts with no normals, so they are computed from the moved vertices.
            mm.FaceNormals.ComputeFaceNormals();
            mm.Normals.ComputeNormals();
            mm.Compact();
            DA.SetData(0, mm);
        }

        protected override Bitmap Icon
        {
            get
            {
                return Properties.Resources.Bend1;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("{E50476F1-992E-41DA-8850-FF23D6B942D8}"); }
        }
    }
}
