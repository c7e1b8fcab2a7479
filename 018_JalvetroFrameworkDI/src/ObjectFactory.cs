/*
 * Creates instances of T on demand by passing each request to the injected scope, so callers can
 * build dependencies later without holding the scope.
 */
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;

namespace Jalvetro.Framework.DI
{
    [RegisterType(typeof(IObjectFactory<>))]
    public class ObjectFactory<T> : IObjectFactory<T>, ISingletonInScopeDependency where T : IDependency
    {
        private readonly IScope _scope;

        public ObjectFactory(IScope scope)
        {
            _scope = scope;
        }

        public T CreateInstance()
        {
            return _scope.CreateInstance<T>();
        }
    }
}
