using System.Windows.Forms;

namespace BriteMex.Kernel.UI.Forms
{
    /// <summary>
    /// The state the kernel menus show: undo/redo texts, the View checks, the ear toggle and
    /// whether the menus are enabled. Plugins and EarState are merged into the View and Ear menus
    /// when the menus are built.
    /// </summary>
    public struct MenuState
    {
        public string UndoText { get; set; }
        public bool CanUndo { get; set; }
        public string RedoText { get; set; }
        public bool CanRedo { get; set; }
        public bool NavigatorChecked { get; set; }
        public bool ControlPanelEnabled { get; set; }
        public bool ControlPanelChecked { get; set; }
        public bool CanToggleEar { get; set; }
        public bool Enabled { get; set; }
        public Menu Plugins { get; set; }
        public Menu EarState { get; set; }
    }
}
