using Unity;
using Unity.Builder;
using Unity.Extension;
using Unity.Strategies;

namespace Jalvetro.Framework.Libraries.UnityShell.UnityExtension
{
    /// <summary>
    /// Before a type is built, registers the implementations that the implementation cache holds
    /// for it (JalvetroUnityContainer.AddAllImplementationForInterface), so that lazily cached
    /// types resolve, also as constructor parameters.
    /// </summary>
    public class LazyResolveStrategyExtension : UnityContainerExtension
    {
        private readonly JalvetroUnityContainer _container;

        public LazyResolveStrategyExtension(JalvetroUnityContainer container)
        {
            _container = container;
        }

        protected override void Initialize()
        {
            Context.Strategies.Add(new LazyResolveStrategy(_container), UnityBuildStage.Setup);
        }

        private class LazyResolveStrategy : BuilderStrategy
        {
            private readonly JalvetroUnityContainer _container;

            public LazyResolveStrategy(JalvetroUnityContainer container)
            {
                _container = container;
            }

            public override void PreBuildUp(ref BuilderContext context)
            {
                var unregistered = !context.Container.IsRegistered(context.Type, context.Name);
                _container.AddAllImplementationForInterface(context.Type);

                // The registration of this build was taken before the cached one was made, so a
                // type registered just now is built anew through its registration.
                if (unregistered && !context.Type.IsArray && context.Container.IsRegistered(context.Type, context.Name))
                {
                    context.Existing = context.Container.Resolve(context.Type, context.Name);
                    context.BuildComplete = true;
                }
            }
        }
    }
}
