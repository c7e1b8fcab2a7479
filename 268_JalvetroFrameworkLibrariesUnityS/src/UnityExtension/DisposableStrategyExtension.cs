/*
 * Adds a strategy at Unity's Lifetime stage that inspects every object after build-up. If the
 * object is disposable and its registration uses a DisposingTransientLifetimeManager, the strategy
 * adds it to the build's lifetime container under the shared lock.
 */
using System;
using Unity.Builder;
using Unity.Extension;
using Unity.Lifetime;
using Unity.Strategies;

namespace Jalvetro.Framework.Libraries.UnityShell.UnityExtension
{
    /// <summary>
    /// Gives every disposable instance built under a DisposingTransientLifetimeManager to the
    /// container's lifetime container, so that disposing the container disposes it.
    /// </summary>
    public class DisposableStrategyExtension : UnityContainerExtension
    {
        private readonly object _lockObject;

        /// <summary>
        /// The lock comes from outside, so any other code locking the same object is serialized
        /// with additions to the lifetime container.
        /// </summary>
        public DisposableStrategyExtension(object lockObject)
        {
            _lockObject = lockObject;
        }

        protected override void Initialize()
        {
            Context.Strategies.Add(new DisposableStrategy(_lockObject), UnityBuildStage.Lifetime);
        }

        private class DisposableStrategy : BuilderStrategy
        {
            private readonly object _lockObject;

            public DisposableStrategy(object lockObject)
            {
                _lockObject = lockObject;
            }

            public override void PostBuildUp(ref BuilderContext context)
            {
                var disposable = context.Existing as IDisposable;
                // A build without a registration, or with any other lifetime manager, leaves the
                // instance untracked.
                if (disposable != null && context.Registration?.Get(typeof(LifetimeManager)) is DisposingTransientLifetimeManager)
                {
                    lock (_lockObject)
                    {
                        context.Lifetime.Add(disposable);
                    }
                }
            }
        }
    }
}
