/*
 * Abstract class joining ITympScreeningControlPanelVm with IDependency, adding no members; only
 * derived classes can call its protected constructor.
 */
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.Presentation.Interface.TympScreening
{
    internal abstract class TympScreeningControlPanelVmContract : ITympScreeningControlPanelVm, IDependency
    {
        protected TympScreeningControlPanelVmContract() { }
    }
}
