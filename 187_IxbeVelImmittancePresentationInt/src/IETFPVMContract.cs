/*
 * Abstract class joining IETFPVM with IDependency, adding no members; only derived classes can
 * call its protected constructor.
 */
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.Presentation.Interface
{
    internal abstract class IETFPVMContract : IETFPVM, IDependency
    {
        protected IETFPVMContract() { }
    }
}
