using Unity.Lifetime;

namespace Jalvetro.Framework.Libraries.UnityShell.UnityExtension
{
    /// <summary>
    /// Transient: every resolve builds a new instance. DisposableStrategyExtension hands the
    /// disposable ones to the container, which disposes them when it is disposed.
    /// </summary>
    public class DisposingTransientLifetimeManager : LifetimeManager, ITypeLifetimeManager, IFactoryLifetimeManager
    {
        public override object GetValue(ILifetimeContainer container = null)
        {
            return NoValue;
        }

        protected override LifetimeManager OnCreateLifetimeManager()
        {
            return new DisposingTransientLifetimeManager();
        }
    }
}
