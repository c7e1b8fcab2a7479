using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.Presentation.Interface;

namespace IxbeVel.Immittance.Presentation.Wideband
{
    /// <summary>
    /// The view model of the wideband test's view, which the wideband test modality shows; its
    /// view is picked by its DataTemplate.
    /// </summary>
    [RegisterType(typeof(IWidebandVM))]
    [RegisterResource("TMResources.xaml")]
    public class WidebandVM : ViewModelBase, IWidebandVM
    {
    }
}
