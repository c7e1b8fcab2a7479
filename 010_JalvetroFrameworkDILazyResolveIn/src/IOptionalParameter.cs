/*
 * Exposes one parameterless Resolve that yields a value of type T.
 */
using Jalvetro.Framework.DI.Interface.Register;

namespace Jalvetro.Framework.DI.LazyResolve.Interface
{
    public interface IOptionalParameter<T> : IDependency
    {
        T Resolve();
    }
}
