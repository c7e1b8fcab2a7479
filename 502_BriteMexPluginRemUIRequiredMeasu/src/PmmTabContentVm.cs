/*
 * Tab-content viewmodel that takes the control viewmodel by constructor injection and exposes it
 * as PmmControl, settable only inside the class.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Rem.UI.RequiredMeasurements.Interface;

namespace BriteMex.Plugin.Rem.UI.RequiredMeasurements
{
  [RegisterType(typeof (IPmmTabContentVm))]
  public class PmmTabContentVm : ViewModelBase, IPmmTabContentVm, ISingletonInScopeDependency
  {
    public PmmTabContentVm(IPmmControlVm pmmControl)
    {
      this.PmmControl = pmmControl;
    }
    public IPmmControlVm PmmControl
    {
      get { return GetValue<IPmmControlVm>(); }
      private set { SetValue(value); }
    }
  }
}
