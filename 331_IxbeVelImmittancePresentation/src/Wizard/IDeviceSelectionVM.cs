using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Presentation.Interface.Wizard;
using IxbeVel.Immittance.TestModel.Interface;

namespace IxbeVel.Immittance.Presentation.Wizard
{
    /// <summary>
    /// The device-selection wizard page (459's event adapter shows it on a device-selection
    /// request): the immittance devices found, and the one chosen. Made anew for each request.
    /// </summary>
    public interface IDeviceSelectionVM : IWizardPage, IDependency
    {
        IEnumerable<IImmittanceDevice> Devices { get; }
        IImmittanceDevice SelectedDevice { get; set; }
    }
}
