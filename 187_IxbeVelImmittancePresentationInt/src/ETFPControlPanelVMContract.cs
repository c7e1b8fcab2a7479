/*
 * Abstract class joining IETFPControlPanelVM with IDependency; it adds no members, and its
 * protected constructor allows only derived classes.
 */
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.Presentation.Interface
{
    internal abstract class ETFPControlPanelVMContract : IETFPControlPanelVM, IDependency
    {
        protected ETFPControlPanelVMContract() { }
    }
}
