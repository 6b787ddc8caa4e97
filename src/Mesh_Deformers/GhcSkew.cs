/*
 * Shears a mesh by translating each vertex along the world X, Y and Z axes in proportion to its
 * unsigned distance from planes through the mesh centroid and extreme points from PointGetter. The
 * three moves run in sequence on the same point, so each distance is measured after the previous
 * move.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using System.Drawing;

namespace Yellow.Mesh_Deformers
{
    public class GhcSkew : GH_Component
    {
        public GhcSkew()
          : base("Skew", "Skew",
              "Move mesh faces in direction of axis.",
              "Yellow", "Deform")
        { }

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

			Mesh mm = new Mesh();
			foreach (var item in me.Vertices)
			{
				Point3d t = item;
				// The plane passes through the centroid, maxz and maxx. Example: a vertex 3 from
				// it, on either side, with X = 0.5 moves 1.5 along +X.
				t.Transform(Transform.Translation(Math.Abs(new Plane(p, maxz, maxx).DistanceTo(t)) * x * Vector3d.XAxis));
				t.Transform(Transform.Translation(Math.Abs(new Plane(p, maxz, maxy).DistanceTo(t)) * y * Vector3d.YAxis));
				// Z uses the same plane as X, measured again after the X and Y moves.
				t.Transform(Transform.Translation(Math.Abs(new Plane(p, maxz, maxx).DistanceTo(t)) * n * Vector3d.ZAxis));
				mm.Vertices.Add(t);
			}
			foreach (var item in me.Faces)
			{
				// Faces are copied by index, which stays valid because vertices keep their input
				// order.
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
                return Properties.Resources.Skew1;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("{2B6D8FF6-137C-4BDD-8DFE-AD9222DA6295}"); }
        }
    }
}
