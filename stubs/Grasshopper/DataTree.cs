// Stand-in for Grasshopper's data trees (Grasshopper.DataTree<T>, Grasshopper.Kernel.Data.GH_Path).
// A plain working replacement, not the real thing.
using System.Collections.Generic;
using Grasshopper.Kernel.Data;

namespace Grasshopper.Kernel.Data
{
    /// <summary>The address {i} of a branch in a data tree.</summary>
    public class GH_Path
    {
        public readonly int Index;

        public GH_Path(int index)
        {
            Index = index;
        }

        public override string ToString()
        {
            return "{" + Index + "}";
        }
    }
}

namespace Grasshopper
{
    /// <summary>Items in branches, each branch under its path, branches in the order first added.</summary>
    public class DataTree<T>
    {
        public readonly List<GH_Path> Paths = new List<GH_Path>();
        public readonly List<List<T>> Branches = new List<List<T>>();

        public int BranchCount
        {
            get { return Branches.Count; }
        }

        /// <summary>Appends the item to the branch at path, making the branch when it is new.</summary>
        public void Add(T item, GH_Path path)
        {
            int i = Paths.FindIndex(p => p.Index == path.Index);
            if (i < 0)
            {
                Paths.Add(path);
                Branches.Add(new List<T>());
                i = Paths.Count - 1;
            }
            Branches[i].Add(item);
        }

        /// <summary>The branch at the given position (not path).</summary>
        public List<T> Branch(int index)
        {
            return Branches[index];
        }
    }
}
