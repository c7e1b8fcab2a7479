/*
 * Ends editing of the current measurement and decides whether to save. A user request skips the
 * question; otherwise the user is asked Yes/No, plus Cancel when CanCancel is set. Yes saves, or
 * in UI tray mode calls GetAllNoahActions instead; No leaves Canceled false; Cancel sets it.
 */
using System.Windows.Forms;

using BriteMex.Diagnostics;

namespace BriteMex.Kernel.UI.Process
{
  internal class EndEditingCommand : CommandBase
  {
    public EndEditingCommand(bool userRequest, bool canCancel, string measurementDescription)
    {
      UserRequest = userRequest;
      CanCancel = canCancel;
      MeasurementDescription = measurementDescription;
    }

    public bool UserRequest{ get; private set; }

    public bool CanCancel { get; private set; }

    public string MeasurementDescription { get; private set; }

    public override void Invoke()
    {
      // The message box will get its focus and disable events from the other forms.  We have to re-enable them
      // after we get the message back.
      KernelForm.FocusTabControlImmediate();

      // A user-requested end skips the prompt and is handled as Yes.
      DialogResult result = DialogResult.Yes;
      if(!UserRequest)
      {
        result = TopMostMessageBox.Show(
          KernelForm,
          ResourceStrings.QuerySaveText,
          ResourceStrings.QuerySaveCaption,
          CanCancel ? MessageBoxButtons.YesNoCancel : MessageBoxButtons.YesNo,
          MessageBoxIcon.Warning,
          MessageBoxDefaultButton.Button1);
      }

      switch(result)
      {
        case DialogResult.Yes:
          if(Plugin.TrayModeType.UI == Service.RunningMode.TrayModeType)
          {
            Service.GetAllNoahActions();
          }
          else
          {
            var saveCommand = new SaveCommand();
            saveCommand.MeasurementDescription = MeasurementDescription;
            Process.ExecuteCommand(saveCommand);

            // The save command's own cancel state becomes this command's result; in the tray UI
            // branch Canceled keeps its default of false.
            Canceled = saveCommand.Canceled;
          }
          break;
        case DialogResult.No:
          Canceled = false;
          break;
        // Cancel, and any other result the box could return, counts as canceled.
        default: // DialogResult.Cancel:
          Canceled = true;
          break;
      }
    }

    public bool Canceled { get; private set; }
  }
}
