/*
 * Names one cube of a uniform grid by integer X, Y, Z and edge Size; the cube spans [X*Size,
 * (X+1)*Size] on each axis, and ToBox and ToPoint turn it into a mesh or its centre.
 */
using Rhino.Geometry;

namespace Yellow
{
  public struct VoxelIndex
  {
    int _x;
    int _y;
    int _z;
    double _size;
    
    public VoxelIndex(double size, int x, int y, int z)
    {
      _size = size;
      _x = x;
      _y = y;
      _z = z;
    }
    
    public double Size { get { return _size; } }
    public int X { get { return _x; } }
    public int Y { get { return _y; } }
    public int Z { get { return _z; } }
    
    /// <summary>
    /// E.g. Size 2 at (1,0,3) gives a box from (2,0,6) to (4,2,8).
    /// </summary>
    public Mesh ToBox()
    {
      Mesh _box = new Mesh();
      
      Point3d pt000 = new Point3d((this.X) * Size, (this.Y) * Size, (this.Z) * Size);
      Point3d pt100 = new Point3d((this.X + 1) * Size, (this.Y) * Size, (this.Z) * Size);
      Point3d pt010 = new Point3d((this.X) * Size, (this.Y + 1) * Size, (this.Z) * Size);
      Point3d pt001 = new Point3d((this.X) * Size, (this.Y) * Size, (this.Z + 1) * Size);
      
      Point3d pt111 = new Point3d((this.X + 1) * Size, (this.Y + 1) * Size, (this.Z + 1) * Size);
      Point3d pt101 = new Point3d((this.X + 1) * Size, (this.Y) * Size, (this.Z + 1) * Size);
      Point3d pt011 = new Point3d((this.X) * Size, (this.Y + 1) * Size, (this.Z + 1) * Size);
      Point3d pt110 = new Point3d((this.X + 1) * Size, (this.Y + 1) * Size, (this.Z) * Size);
      
      _box.Vertices.Add(pt111); // 0
      _box.Vertices.Add(pt110); // 1
      _box.Vertices.Add(pt101); // 2
      _box.Vertices.Add(pt100); // 3
      _box.Vertices.Add(pt011); // 4
      _box.Vertices.Add(pt010); // 5
      _box.Vertices.Add(pt001); // 6
      _box.Vertices.Add(pt000); // 7

      // The first three faces meet at vertex 0, the maximum corner, and the last three at vertex
      // 7, the minimum corner.
      _box.Faces.AddFace(0, 1, 5, 4);
      _box.Faces.AddFace(0, 4, 6, 2);
      _box.Faces.AddFace(0, 2, 3, 1);

      _box.Faces.AddFace(7, 3, 2, 6);
      _box.Faces.AddFace(7, 6, 4, 5);
      _box.Faces.AddFace(7, 5, 1, 3);
      
      return _box;
    }
    
    public Point3d ToPoint()
    {
      // Offsetting each index by half a cell gives the centre; Size 2 at (1,0,3) yields (3,1,7).
      return new Point3d((this.X + 0.5) * Size, (this.Y + 0.5) * Size, (this.Z + 0.5) * Size);
    }
  }
}
