/*
 * Holds per-vertex anchor and boundary flags plus lists of crease and neighbour vertex indices;
 * the lists start empty and the constructor sets only the flags.
 */
using System.Collections.Generic;

using Rhino.Geometry;

namespace Yellow
{
    public class VertexData
    {
        public bool IsAnchor;
        public bool IsBoundary;
        public List<int> CreaseIndices = new List<int>();
        public List<int> NeighbourIndices = new List<int>();

        // constructor
        public VertexData(bool SetAnchor, bool SetBoundary)
        {
            IsAnchor = SetAnchor;
            IsBoundary = SetBoundary;
        } 
    }
}
