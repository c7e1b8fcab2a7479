/*
 * Builds the options dialog with a tree on the left, two property grids on the right, a File menu,
 * and OK and Cancel buttons. Every menu action and every tree selection change calls a protected
 * virtual hook that is empty here, so a derived form supplies loading, saving and reverting, and
 * fills the tree and grids through TreeNodes, SelectedTreeNode, SelectedObjectLeft and
 * SelectedObjectRight. Whether Save User Test is enabled depends on a lock flag kept in that
 * item's Tag and on the current selection. It is recomputed on every selection change and each
 * time EnableOrDisableButtonsAndMenuItems runs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.MeasureControl;

namespace BriteMex.Kernel.UI.Process
{
    internal delegate void SelectEventHandler(object sender, SelectedEventArgs e);

    /// <summary>
    /// The options dialog: a tree of the kernel and the plug-ins with their tests on the left, the
    /// selected node's view options and measurement settings on the right, and a File menu to open
    /// and save options files. Edits apply at once; Cancel reverts them.
    /// </summary>
    internal class OptionsForm : MeasureForm
    {
        private readonly TreeView tree;
        private readonly PropertyGrid leftGrid;
        private readonly PropertyGrid rightGrid;
        private readonly ToolStripMenuItem openItem;
        private readonly ToolStripMenuItem saveItem;
        private readonly ToolStripMenuItem saveAsItem;
        private readonly ToolStripMenuItem saveAsDefaultItem;
        private readonly ToolStripMenuItem saveUserTestItem;
        private readonly ToolStripMenuItem revertItem;
        private readonly ToolStripMenuItem factoryDefaultsItem;

        internal OptionsForm()
        {
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(860, 560);
            MinimizeBox = false;
            ShowInTaskbar = false;

            var menu = new MenuStrip();
            var fileMenu = new ToolStripMenuItem(ResourceStrings.OptionsFileMenu);
            // Each item calls its hook; until a derived form overrides the hook, choosing the item
            // does nothing.
            openItem = new ToolStripMenuItem(ResourceStrings.OptionsOpen, null, (s, e) => OnOpenOptionsFile());
            saveItem = new ToolStripMenuItem(ResourceStrings.OptionsSave, null, (s, e) => OnSaveFile());
            saveAsItem = new ToolStripMenuItem(ResourceStrings.OptionsSaveAs, null, (s, e) => OnSaveFileAs());
            saveAsDefaultItem = new ToolStripMenuItem(ResourceStrings.OptionsSaveAsDefault, null, (s, e) => OnSaveAsDefault());
            saveUserTestItem = new ToolStripMenuItem(ResourceStrings.OptionsSaveUserTest, null, (s, e) => OnSaveUserTest());
            revertItem = new ToolStripMenuItem(ResourceStrings.OptionsRevert, null, (s, e) => OnRevertChanges());
            factoryDefaultsItem = new ToolStripMenuItem(ResourceStrings.OptionsFactoryDefaults, null, (s, e) => OnLoadFactoryDefaults());
            fileMenu.DropDownItems.AddRange(new ToolStripItem[] { openItem, saveItem, saveAsItem, saveAsDefaultItem, saveUserTestItem, new ToolStripSeparator(), revertItem, factoryDefaultsItem });
            menu.Items.Add(fileMenu);

            // HideSelection off keeps the selected node highlighted while focus is in a grid.
            tree = new TreeView { Dock = DockStyle.Left, Width = 220, HideSelection = false };
            // The menu item is updated before the hook runs, so an override already sees Save User
            // Test enabled or disabled for the new node.
            tree.AfterSelect += (s, e) => { UpdateSaveUserTest(); OnSelectedTreeChanged(); };
            leftGrid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };
            rightGrid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };
            var grids = new SplitContainer { Dock = DockStyle.Fill };
            grids.Panel1.Controls.Add(leftGrid);
            grids.Panel2.Controls.Add(rightGrid);

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            var cancelButton = new Button { Text = ResourceStrings.Cancel, DialogResult = DialogResult.Cancel };
            var okButton = new Button { Text = ResourceStrings.OK, DialogResult = DialogResult.OK };
            // Escape also raises this Click through CancelButton, so it reverts before closing
            // too.
            cancelButton.Click += (s, e) => { OnRevertChanges(); Close(); };
            // OK only closes; nothing is written here.
            okButton.Click += (s, e) => Close();
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);

            // Docking runs from the last-added control backwards, so the menu takes the top, the
            // buttons the bottom, the tree the left edge, and the grids fill the rest.
            Controls.Add(grids);
            Controls.Add(tree);
            Controls.Add(buttons);
            Controls.Add(menu);
            MainMenuStrip = menu;
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        internal TreeNodeCollection TreeNodes
        {
            get { return tree.Nodes; }
        }

        internal TreeNode SelectedTreeNode
        {
            get { return tree.SelectedNode; }
            // Setting the node in code also raises AfterSelect, so both the menu update and
            // OnSelectedTreeChanged run.
            set { tree.SelectedNode = value; }
        }

        /// <summary>
        /// The view options of the selected node.
        /// </summary>
        internal object SelectedObjectLeft
        {
            get { return leftGrid.SelectedObject; }
            set { leftGrid.SelectedObject = value; }
        }

        /// <summary>
        /// The measurement settings of the selected node.
        /// </summary>
        internal object SelectedObjectRight
        {
            get { return rightGrid.SelectedObject; }
            set { rightGrid.SelectedObject = value; }
        }

        /// <summary>
        /// Locked user tests may be looked at but not replaced or saved.
        /// </summary>
        protected void EnableOrDisableButtonsAndMenuItems(bool enable)
        {
            // The other file items follow the flag directly, but Save User Test keeps it in its
            // Tag, because its Enabled also depends on which node is selected.
            openItem.Enabled = saveItem.Enabled = saveAsItem.Enabled = saveAsDefaultItem.Enabled = revertItem.Enabled = factoryDefaultsItem.Enabled = enable;
            saveUserTestItem.Tag = enable;
            UpdateSaveUserTest();
        }

        /// <summary>
        /// A user test is saved for one plug-in, so a plug-in's node must be selected.
        /// </summary>
        private void UpdateSaveUserTest()
        {
            // Only an explicit false in the Tag disables it, so a Tag never set counts as allowed.
            // The selected node must also have a parent whose Tag is set: a root node never
            // qualifies, a child of a tagged node does, and after
            // EnableOrDisableButtonsAndMenuItems(false) no node qualifies.
            saveUserTestItem.Enabled = !false.Equals(saveUserTestItem.Tag) && tree.SelectedNode != null && tree.SelectedNode.Parent != null && tree.SelectedNode.Parent.Tag != null;
        }

        /// <summary>
        /// The hooks below are empty here; a derived form gives them their behaviour.
        /// </summary>
        protected virtual void OnOpenOptionsFile() { }

        protected virtual void OnLoadFactoryDefaults() { }

        protected virtual void OnRevertChanges() { }

        protected virtual void OnSaveFile() { }

        protected virtual void OnSaveFileAs() { }

        protected virtual void OnSaveAsDefault() { }

        protected virtual void OnSaveUserTest() { }

        /// <summary>
        /// Runs after every selection change, whether made by the user or through SelectedTreeNode.
        /// </summary>
        protected virtual void OnSelectedTreeChanged() { }
    }
}
