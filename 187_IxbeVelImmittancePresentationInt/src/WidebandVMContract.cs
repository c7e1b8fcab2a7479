/*
 * Abstract class joining IWidebandVM with IDependency, adding no members; only derived classes can
 * call its protected constructor.
 */
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.Presentation.Interface
{
    internal abstract class WidebandVMContract : IWidebandVM, IDependency
    {
        protected WidebandVMContract() { }
    }
}
