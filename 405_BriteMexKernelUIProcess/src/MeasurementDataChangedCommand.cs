using BriteMex.Kernel.UI.Forms;

namespace BriteMex.Kernel.UI.Process
{
  /// <summary>
  /// This command notifies the Kernel form when measurement data has been changed.
  /// </summary>
  internal class MeasurementDataChangedCommand : CommandBase
  {
    public override void Invoke()
    {
      // Only plugins with an instance are checked; others keep their current dirty marker.
      foreach (var plugin in Service.Plugins)
      {
        if (plugin.IsInstansiated)
        {
          var isDirty = Service.HasDirtyData(plugin.Instance);
          KernelForm.SetPluginDirtyStateByType(plugin.TypeName, isDirty);
        }
      }
      KernelForm.SessionDate = Service.SessionDate;
    }
  }
}
