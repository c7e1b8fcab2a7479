using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.Presentation.Interface;

namespace IxbeVel.Immittance.Presentation
{
    /// <summary>
    /// The ear panel of a control panel: the control panels enable it while no measurement runs
    /// and disable it while one does (the ear itself is chosen through the platform's ear
    /// selection, which reaches the general measurement settings).
    /// </summary>
    [RegisterType(typeof(IEarPanelVm))]
    public class EarPanelVm : ViewModelBase, IEarPanelVm
    {
        public bool IsEnabled
        {
            get { return GetValue<bool>("IsEnabled"); }
            set { SetValue("IsEnabled", value); }
        }
    }
}
