/*
 * Extrudes profile curves along a chosen world axis so that their extrusions end level with one
 * another. SolveInstance takes each curve's end point and sorts these per axis to find the lowest
 * and highest coordinate. For the selected direction, it extrudes every curve by the gap from its
 * own coordinate to the extreme ahead of it, plus the extra Distance. Direction text must match
 * one of the six strings exactly, case included; any other text gives an empty output list.
 */
using System;
using System.Collections.Generic;

using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Yellow
{
    public class GhcExtrude2SameHeight : GH_Component
    {
        public GhcExtrude2SameHeight() : base("Extrude 2 Same Height", "Ex2SmHeight",  
            "Extrudes curves to same height.", "Yellow", "Utilities")
        {
       
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Bases", "B", "Profile curves or surfaces", GH_ParamAccess.list);
            pManager.AddTextParameter("Direction", "D", "Input text to set the extrusion direction ( X , -X , Y , -Y , Z , -Z )", GH_ParamAccess.item , "-Z");
            pManager.AddNumberParameter("Distance", "D", "Distance", GH_ParamAccess.item, 0);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddSurfaceParameter("Extrusions", "Extrusion", "E", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
       
            List<Curve> curves = new List<Curve>();
            DA.GetDataList(0, curves);

            string iSelect = "";
            DA.GetData(1, ref iSelect);

            double iDistance = 0;
            DA.GetData(2, ref iDistance);

            List<Point3d> endPts = new List<Point3d>();
            for (int i = 0; i < curves.Count; i++)
            {
                // Only each curve's end point is used to measure the gap to the common level.
                var endPt = curves[i].PointAtEnd; //get the end points
                endPts.Add(endPt);
            }

            //Directions

            //Negative Z
            var ptsZ = endPts.ToArray(); // turn it into an array
            var zCoord = new double[curves.Count];
            for (int i = 0; i < curves.Count; i++) { zCoord[i] = ptsZ[i].Z; }
            // Array.Sort with two arrays orders the points by their Z keys, so ptsZ[0] holds the
            // lowest end point; an empty curve list makes this index throw.
            Array.Sort(zCoord, ptsZ);
            var BottomZLow = new Point3d(0, 0, ptsZ[0].Z);

            //Positive Z
            Array.Reverse(ptsZ); 
            // After the reverse, ptsZ[0] is the highest end point, the target level for +Z.
            var BottomZHigh = new Point3d(0, 0, ptsZ[0].Z);

            //X
            var ptsX = endPts.ToArray();
            var xCoord = new double[curves.Count];
            for (int i = 0; i < curves.Count; i++) { xCoord[i] = ptsX[i].X; }
            // The X and Y blocks repeat the Z pattern: sort by that coordinate for the low
            // extreme, then reverse for the high one.
            Array.Sort(xCoord, ptsX);
            var BottomXLow = new Point3d(ptsX[0].X, 0, 0 );

            Array.Reverse(ptsX);
            var BottomXHigh = new Point3d(ptsX[0].X, 0, 0);

            //Y
            var ptsY = endPts.ToArray();
            var yCoord = new double[curves.Count];
            for (int i = 0; i < curves.Count; i++) { yCoord[i] = ptsY[i].Y; }
            Array.Sort(yCoord, ptsY);
            var BottomYLow = new Point3d(0, ptsY[0].Y, 0);

            Array.Reverse(ptsY);
            var BottomYHigh = new Point3d(0, ptsY[0].Y, 0);

            // Components
            var zVec = new Vector3d(0, 0, 1);
            var xVec = new Vector3d(1, 0, 0);
            var yVec = new Vector3d(0, 1, 0);

            zVec.Unitize();
            xVec.Unitize();
            yVec.Unitize();

            List<Surface> outSrf = new List<Surface>();

            if (iSelect == "Z")
            {
                for (int i = 0; i < endPts.Count; i++)
                {
                    // Projecting both points onto the Z axis makes DistanceTo the plain coordinate
                    // gap; e.g. end Z values 2 and 5 give gaps 3 and 0, so with Distance 1 the
                    // curves rise by 4 and 1 and both reach Z 6.
                    var pt = new Point3d(0, 0, endPts[i].Z);
                    double dist = pt.DistanceTo(BottomZHigh);
                    outSrf.Add(Surface.CreateExtrusion(curves[i], zVec * (dist + iDistance))); 
                }
            }

            else if (iSelect == "-Z")
            {
                for (int i = 0; i < endPts.Count; i++)
                {
                    var pt = new Point3d(0, 0, endPts[i].Z);
                    // The gap is negated so the extrusion runs down the +Z vector; with ends at Z
                    // 2 and 5 and Distance 1, the vectors are -1 and -4, leaving both at Z 1.
                    double dist = - pt.DistanceTo(BottomZLow);
                    outSrf.Add(Surface.CreateExtrusion(curves[i], zVec * (dist - iDistance)));
                }
            }

            else if (iSelect == "X")
            {
                for (int i = 0; i < endPts.Count; i++)
                {
                    var pt = new Point3d(endPts[i].X, 0, 0);
                    // Same leveling along X: every curve reaches the largest end-point X plus
                    // Distance.
                    double dist = pt.DistanceTo(BottomXHigh);
                    outSrf.Add(Surface.CreateExtrusion(curves[i], xVec * (dist + iDistance)));
                }
            }

            else if (iSelect == "-X")
            {
                for (int i = 0; i < endPts.Count; i++)
                {
                    var pt = new Point3d(endPts[i].X, 0, 0);
                    // Negative X mirrors -Z: every curve ends at the smallest end-point X minus
                    // Distance.
                    double dist = -pt.DistanceTo(BottomXLow);
                    outSrf.Add(Surface.CreateExtrusion(curves[i], xVec * (dist - iDistance)));
                }
            }

            else if (iSelect == "Y")
            {
                for (int i = 0; i < endPts.Count; i++)
                {
                    var pt = new Point3d(0, endPts[i].Y, 0);
                    // Along Y each curve ends at the largest end-point Y plus Distance.
                    double dist = pt.DistanceTo(BottomYHigh);
                    outSrf.Add(Surface.CreateExtrusion(curves[i], yVec * (dist + iDistance)));
                }
            }

            else if (iSelect == "-Y")
            {
                for (int i = 0; i < endPts.Count; i++)
                {
                    var pt = new Point3d(0, endPts[i].Y, 0);
                    // Each curve ends at the smallest end-point Y minus Distance.
                    double dist = -pt.DistanceTo(BottomYLow);
                    outSrf.Add(Surface.CreateExtrusion(curves[i], yVec * (dist - iDistance)));
                }
            }

            DA.SetDataList(0, outSrf);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.ExtrudeSame1;
            }
        }

        public override Guid ComponentGuid
        {
            get
            {
                return new Guid("a5ebedbe-3dee-47d0-8e02-14bd1ced7cf9");
            }
        }
    }
}
