using Jalvetro.Framework.DI.LazyResolve.Interface;

namespace Jalvetro.Framework.Libraries.UnityShell.UnityExtension
{
    /// <summary>
    /// Resolves T when asked, and gives default(T) when nothing is registered for it.
    /// </summary>
    public class OptionalParameter<T> : IOptionalParameter<T>
    {
        private readonly ILazyResolve _lazyResolve;

        public OptionalParameter(ILazyResolve lazyResolve)
        {
            _lazyResolve = lazyResolve;
        }

        public T Resolve()
        {
            return _lazyResolve.TryResolve<T>();
        }
    }
}
