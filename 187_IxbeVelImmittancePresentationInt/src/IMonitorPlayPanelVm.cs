using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.Presentation.Interface
{
    /// <summary>
    /// The start/stop panel of the monitoring screen; made anew for each control panel.
    /// </summary>
    public interface IMonitorPlayPanelVm : IDependency
    {
    }
}
