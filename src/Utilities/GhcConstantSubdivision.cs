/*
 * Splits mesh triangles into four smaller triangles as a Grasshopper component, leaving existing
 * vertex positions where they are. SolveInstance first turns each quad into two triangles along
 * its shorter diagonal, then runs Subdivide once per step. Each run splits only faces whose area
 * is above the threshold. Triangulate and Subdivide both change the mesh they receive in place, so
 * the input mesh object itself is sent to the output.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;


namespace Yellow.Utilities
{
    public class GhcConstantSubdivision : GH_Component
    {
        public GhcConstantSubdivision()
            : base(
                "Constant Subdivide", "CSubD", "Divide a mesh's triangle faces to four triangle and quad faces to four quad faces with an specified threshold of face area.", "Yellow", "Refine")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Input mesh for subdivision)", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Steps", "S", "Steps of subdivisions. WARNING : (Keep low integers to avoid crash) ", GH_ParamAccess.item, 1);
            // Faces with an area at or below this value stay whole, and the default of 0 splits
            // every face with a positive area.
            pManager.AddNumberParameter("Threshold", "T", "Damn threshold ", GH_ParamAccess.item, 0.0);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Sudivided Mesh", GH_ParamAccess.item);
        }
        
        /// <summary>
        /// Computes each face's area from corners A, B and C only, so it expects triangles. The
        /// face list is replaced only after the loop, so faces created in this pass are not split
        /// again until the next call.
        /// </summary>
        public Mesh Subdivide(Mesh m, double threshold)
        {

            List<MeshFace> newFaces = new List<MeshFace>();

            foreach (MeshFace mf in m.Faces)
            {
                double area = AreaOfTriangle(m, mf);

                if (area > threshold)
                {
                    // Appends the midpoints of AB, BC and CA, which then sit at Count-3, Count-2
                    // and Count-1. Midpoints are added per face, so two split faces sharing an
                    // edge each add their own point there.
                    m.Vertices.AddVertices(FaceMidPoints(m, mf));

                    newFaces.Add(new MeshFace(mf.A, m.Vertices.Count - 3, m.Vertices.Count - 1));
                    newFaces.Add(new MeshFace(m.Vertices.Count - 3, mf.B, m.Vertices.Count - 2));
                    newFaces.Add(new MeshFace(m.Vertices.Count - 1, m.Vertices.Count - 2, mf.C));
                    // Adds the three corner triangles at A, B and C, then the middle one, all
                    // keeping the original winding.
                    newFaces.Add(new MeshFace(m.Vertices.Count - 3, m.Vertices.Count - 2, m.Vertices.Count - 1));


                }
                else
                {

                    newFaces.Add(mf);

                }
            }

            m.Faces.Clear();
            m.Faces.AddFaces(newFaces);
            newFaces.Clear();


            return m;
        }

        public List<Point3d> FaceMidPoints(Mesh m, MeshFace mf)
        {
            List<Point3d> midPTs = new List<Point3d>();

            midPTs.Add(MidPoint(m.Vertices[mf.A], m.Vertices[mf.B]));
            midPTs.Add(MidPoint(m.Vertices[mf.B], m.Vertices[mf.C]));
            midPTs.Add(MidPoint(m.Vertices[mf.C], m.Vertices[mf.A]));

            return midPTs;
        }




        public Point3d MidPoint(Point3d pt1, Point3d pt2)
        {
            return new Point3d(0.5 * (pt1.X + pt2.X), 0.5 * (pt1.Y + pt2.Y), 0.5 * (pt1.Z + pt2.Z));
        }

        /// <summary>
        /// Splits each quad along its shorter diagonal; for example AC = 5 and BD = 3 give A-B-D
        /// and B-C-D. The count c is read first so appended triangles are not revisited. Afterwards
        /// only triangles are kept, which drops the quads and leaves the original triangles ahead
        /// of the new ones.
        /// </summary>
        public static Mesh Triangulate(Mesh x)
        {
            int c = x.Faces.Count;
            for (int i = 0; i < c; i++)
            {

                MeshFace face = x.Faces[i];
                if (face.IsQuad)
                {
                    double ac = x.Vertices[face.A].DistanceTo(x.Vertices[face.C]);
                    double bd = x.Vertices[face.B].DistanceTo(x.Vertices[face.D]);

                    if (ac > bd)
                    {
                        x.Faces.AddFace(face.A, face.B, face.D);
                        x.Faces.AddFace(face.B, face.C, face.D);
                    }
                    else
                    {
                        x.Faces.AddFace(face.A, face.B, face.C);
                        x.Faces.AddFace(face.A, face.C, face.D);
                    }
                }
            }

            List<MeshFace> faces = new List<MeshFace>();
            foreach (MeshFace f in x.Faces)
            {
                if (f.IsTriangle)
                    faces.Add(f);
            }
            x.Faces.Clear();
            x.Faces.AddFaces(faces);

            return x;
        }

        public double AreaOfTriangle(Point3d pt1, Point3d pt2, Point3d pt3)
        {
            double a = pt1.DistanceTo(pt2);
            double b = pt2.DistanceTo(pt3);
            double c = pt3.DistanceTo(pt1);

            double s = (a + b + c) / 2.0;

            // Heron's formula with semiperimeter s: a 3-4-5 triangle gives s = 6 and sqrt(6 x 3 x
            // 2 x 1) = 6.
            return Math.Sqrt(s * (s - a) * (s - b) * (s - c));
        }

        public double AreaOfTriangle(Mesh m, MeshFace mf)
        {
            return AreaOfTriangle(m.Vertices[mf.A], m.Vertices[mf.B], m.Vertices[mf.C]);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh m = null;
            int divs = 0;
            double thr = 0.0;
            DA.GetData(0, ref m);
            DA.GetData(1, ref divs);
            DA.GetData(2, ref thr);
            
            Mesh ipm = Triangulate(m);

            for (int i = 0; i < divs; i++)
                Subdivide(ipm, thr);
            // m already holds the triangulated and subdivided faces, because every step changed it
            // in place.
            DA.SetData(0, m);
        }






        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources.ConstantSub; }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("d7bc2640-ebca-47a5-9597-b70a335395a8"); }
        }
    }
}
