/*
 * Tab viewmodel that pairs an injected content viewmodel with a header. TabContent is assigned
 * once in the constructor, and TabHeader reads StringResource.Pmm on every access.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Rem.UI.RequiredMeasurements.Interface;

namespace BriteMex.Plugin.Rem.UI.RequiredMeasurements
{
  [RegisterType(typeof (IPmmTabVm))]
  public sealed class PmmTabVm : ViewModelBase, IPmmTabVm, ISingletonInScopeDependency
  {
    public PmmTabVm(IPmmTabContentVm content)
    {
      TabContent = content;
    }
    public IPmmTabContentVm TabContent
    {
      get { return GetValue<IPmmTabContentVm>(); }
      private set { SetValue(value); }
    }

    public string TabHeader
    {
      get { return StringResource.Pmm; }
    }
  }
}
