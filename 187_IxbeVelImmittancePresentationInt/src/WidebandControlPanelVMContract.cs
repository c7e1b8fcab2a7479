/*
 * Abstract class joining IWidebandControlPanelVM with IDependency, adding no members; only derived
 * classes can call its protected constructor.
 */
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.Presentation.Interface
{
    internal abstract class WidebandControlPanelVMContract : IWidebandControlPanelVM, IDependency
    {
        protected WidebandControlPanelVMContract() { }
    }
}
