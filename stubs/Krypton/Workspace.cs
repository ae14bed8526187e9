// Stand-in for ComponentFactory.Krypton.Workspace (Krypton workspace layout): the layout flags and
// the root cell record the docking workspace keeps.
using System;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Workspace
{
    [Flags]
    public enum CompactFlags
    {
        RemoveEmptyCells = 1,
        RemoveEmptySequences = 2,
        PromoteLeafs = 4
    }

    public class KryptonWorkspaceSequence
    {
        public string UniqueName { get; set; }

        public Control WorkspaceControl { get; set; }
    }
}
