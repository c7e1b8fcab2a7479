namespace BriteMex.Plugin.Immittance
{
    using System;
    using System.Windows.Forms;

    public partial class MenuContainer
    {
        /// <summary>
        /// Runs the command the clicked menu item carries in its Tag (set in the constructor).
        /// </summary>
        private void HandleMenuItemClick(object sender, EventArgs e)
        {
            IUICommand command = ((MenuItem)sender).Tag as IUICommand;
            if (command != null)
            {
                command.Execute();
            }
        }
    }
}
