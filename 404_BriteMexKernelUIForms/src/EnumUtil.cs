using BriteMex.Kernel.Logic.PluginManager;
using BriteMex.Plugin;

namespace BriteMex.Kernel.UI.Forms
    {
    /// <summary>
    /// Container for util class functions.
    /// </summary>
    public static class EnumUtil
        {
        /// <summary>
        /// Gets a value indicating whether content is visible.
        /// </summary>
        /// <param name="taskPaneContent">Pane content.</param>
        /// <returns>Whether content is visible.</returns>
        public static bool IsVisible(TaskPaneContent taskPaneContent)
            {
            // Only Navigator, ControlPanel and Wizard count as visible; any other or unknown value
            // is treated as hidden.
            switch (taskPaneContent)
                {
                case TaskPaneContent.None:
                case TaskPaneContent.HiddenControlPanel:
                    return false;
                case TaskPaneContent.Navigator:
                case TaskPaneContent.ControlPanel:
                case TaskPaneContent.Wizard:
                    return true;
                default:
                    return false;
                }
            }
        }
    }
