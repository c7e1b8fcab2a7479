/*
 * Carries the tree node given at construction, read-only, as the payload of OptionsFormEx's
 * Selected event.
 */
using System;
using System.Windows.Forms;

namespace BriteMex.Kernel.UI.Process
{
    internal class SelectedEventArgs : EventArgs
    {
        private readonly TreeNode treeNode;

        internal SelectedEventArgs(TreeNode treeNode)
        {
            this.treeNode = treeNode;
        }
        public TreeNode TreeNode
        { get { return treeNode; } }
    }
}
