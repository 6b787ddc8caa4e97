/*
 * Scatters a given number of random points through the input mesh's bounding box and keeps those
 * inside the mesh. A seeded Random makes the same seed, mesh and count repeat the same points;
 * Seed defaults to 1.
 */
using System;
using System.Collections.Generic;

using Rhino.Geometry;
using Grasshopper.Kernel;

namespace Yellow
{
    public class GhcRandomPopulateInsideGeometry : GH_Component
    {
        public GhcRandomPopulateInsideGeometry() : base("Random Populate In Geometry", "RPopInGeo",
            "Populate points in geometry Randomly.", "Yellow" , "Utilities")
        { }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Geometry", "G", "Input Geometry", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Mass", "M", "Mass", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Seed", "S", "Seed", GH_ParamAccess.item, 1);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "P", "Points", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var silo = new Mesh();

            DA.GetData(0, ref silo);

            int mass = 0;

            DA.GetData(1, ref mass);

            int seed = 0;

            DA.GetData(2, ref seed);

            var rand = new Random(seed);
            var bbox = silo.GetBoundingBox(true);

            var box = new Box(bbox);
            var offsetPts = new Point3d[mass];

            // Mass sets the number of samples, not of output points; mass 0 gives an empty result.
            for (int i = 0; i < mass; i++)
            {

                // Box.PointAt takes normalized parameters, so three draws in [0,1) map to a spot
                // within the box along each of its axes.
                offsetPts[i] = box.PointAt(rand.NextDouble(), rand.NextDouble(), rand.NextDouble());
            }

            var outPts = new List<Point3d>();

            foreach (var pt in offsetPts)
            {
                // Strict mode rejects points within the 0.1 tolerance of the surface, so the
                // output can hold fewer than mass points.
                if (silo.IsPointInside(pt, 0.1, true))
                    outPts.Add(pt);
            }

            DA.SetDataList(0, outPts);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.RandomPop1;
            }
        }

        public override Guid ComponentGuid
        {
            get
            {
                return new Guid("08cc8ae5-defc-41db-8125-0cee8324729e");
            }
        }
    }
}
