/*
 * Clears the task pane to empty when it is showing devices and the active plug-in is no longer
 * attached.
 */
using BriteMex.Kernel.UI.Forms;
using BriteMex.Plugin;

namespace BriteMex.Kernel.UI.Process
{
  internal class ConnectionStateChangedCommand : CommandBase
  {
    public override void Invoke()
    {
      if (TaskPaneContent.Devices == KernelForm.TaskPaneContent &&
        ConnectionStates.Attached != Service.ActivePlugin.ConnectionState)
      {
        KernelForm.TaskPaneContent = TaskPaneContent.Empty;
      }
    }
  }
}
