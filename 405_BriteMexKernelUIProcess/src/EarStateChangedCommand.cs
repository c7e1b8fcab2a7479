/*
 * Pushes the active test modality's valid ear states and current ear to the kernel form, and does
 * nothing when there is no active modality.
 */
using System;

using BriteMex.Kernel.Logic.Service;

namespace BriteMex.Kernel.UI.Process
{
  internal class EarStateChangedCommand : CommandBase
  {
    public override void Invoke()
    {
      if (Service.ActiveTestModality == null)
        return; // We might not have a TestModality.
      // An Undefined ear state is rejected with an exception before the form is touched.
      if (Service.ActiveTestModality.EarState == Plugin.EarStates.Undefined)
        throw new ArgumentException("[Service.ActiveTestModality.EarState == EarStates.Undefined]. This is bad. Service.ActiveTestModality is " + Service.ActiveTestModality);

      KernelForm.SetValidEarStates(Service.ActiveTestModality.ValidEarStates);
      KernelForm.ActiveEar = Service.ActiveTestModality.EarState;
    }
  }
}
