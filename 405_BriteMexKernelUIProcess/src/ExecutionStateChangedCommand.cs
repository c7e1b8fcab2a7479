/*
 * Mirrors the service's execution state in the kernel form: unless in simulation view it shows
 * Running or Ready, and when stopped it refreshes the undo and redo commands.
 */
using BriteMex.Kernel.UI.Forms;

namespace BriteMex.Kernel.UI.Process
{
  internal class ExecutionStateChangedCommand : CommandBase
  {
    public override void Invoke()
    {
      if (KernelForm.ViewState != UI.Forms.ViewState.Simulation)
      {
        KernelForm.ViewState = (Service.Executing ? UI.Forms.ViewState.Running : UI.Forms.ViewState.Ready);
      }
      if (!Service.Executing)
      {
        KernelForm.SetUndoRedoCommands(Service.UndoCommand, Service.RedoCommand);
      }
    }
  }
}
