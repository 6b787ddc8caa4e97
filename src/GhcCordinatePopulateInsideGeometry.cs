/*
 * Finds the points of a regular 3D grid over the input mesh's bounding box that lie strictly
 * inside the mesh. SolveInstance reads the mesh and a point count per axis, then steps from the
 * box minimum so each axis gets count points from min to max. The mesh and each grid point go
 * through the same rotation before the inside test, and the unrotated points that pass are output.
 */
using System;
using System.Collections.Generic;

using Rhino.Geometry;
using Grasshopper.Kernel;

namespace Yellow
{
    public class GhcCordinatePopulateInsideGeometry : GH_Component
    {
        public GhcCordinatePopulateInsideGeometry() : base("Cordiante Populate In Geometry", "CPopInGeo",
            "Populates points in the geometry in a 3d grid. ", "Yellow", "Utilities")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Geometry", "G", "Initial Geometry", GH_ParamAccess.item);
            pManager.AddIntegerParameter("xCount", "x", "Grid Size", GH_ParamAccess.item);
            pManager.AddIntegerParameter("yCount", "y", "Grid Size", GH_ParamAccess.item);
            pManager.AddIntegerParameter("zCount", "z", "Grid Size", GH_ParamAccess.item);

        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "P", "Resulting Points", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh inputMesh = new Mesh();

            DA.GetData(0, ref inputMesh);

            int xCount = 0;
            DA.GetData(1, ref xCount);

            int yCount = 0;
            DA.GetData(2, ref yCount);

            int zCount = 0;
            DA.GetData(3, ref zCount);

            var bbox = inputMesh.GetBoundingBox(true);
            // Shrinking by a tiny amount keeps the outermost grid points just within the box faces
            // rather than exactly on them.
            bbox.Inflate(-0.00001);

            var corners = bbox.GetCorners();
            // Corner 0 of GetCorners is the box minimum and corner 6 the maximum.
            var min = corners[0];
            var max = corners[6];

            // The span splits into count-1 gaps so both ends are hit; e.g. a span of 10 with
            // xCount 3 gives a step of 5.
            double xjump = (max.X - min.X) / (xCount - 1);
            double yjump = (max.Y - min.Y) / (yCount - 1);
            double zjump = (max.Z - min.Z) / (zCount - 1);

            List<Point3d> populationPts = new List<Point3d>();

            // The bound count*jump+min lies one step past max, so with step 5 the loop yields min,
            // min+5 and min+10, then stops.
            for (double x = min.X; x < xCount * xjump + min.X; x += xjump)
            {
                for (double y = min.Y; y < yCount * yjump + min.Y; y += yjump)
                {
                    for (double z = min.Z; z < zCount * zjump + min.Z; z += zjump)
                    {
                        var pt3d = new Point3d(x, y, z);
                        populationPts.Add(pt3d);
                    }
                }
            }
            // Rotating the mesh and each test point by the same transform leaves their relative
            // position unchanged, so the inside test still answers for the original mesh.
            Transform tr = Transform.Rotation(0.2, new Vector3d(0.3, 0.8, -0.5), Point3d.Origin);

            inputMesh.Transform(tr);

            List<Point3d> outPts = new List<Point3d>();

            foreach (var pt in populationPts)
            {
                var temppt = pt;
                temppt.Transform(tr);

                // Strict mode with a 0.00001 tolerance rejects points lying on the surface; the
                // point stored is the unrotated one.
                if (inputMesh.IsPointInside(temppt, 0.00001, true))
                    outPts.Add(pt);
            }

            DA.SetDataList(0, outPts);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.Cordinatepop1;
            }
        }

        public override Guid ComponentGuid
        {
            get
            {
                return new Guid("60b11e68-095c-46b1-addf-c1dc86cd2e4e");
            }
        }
    }
}
