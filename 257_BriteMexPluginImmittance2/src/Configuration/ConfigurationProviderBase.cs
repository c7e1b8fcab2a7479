/*
 * Shared plumbing that lets each settings provider act as an external configuration consumer. The
 * constructor registers the instance and captures the current SynchronizationContext. Incoming
 * batches are forwarded pair by pair to the subclass's UpdateConfigurationsInternal, but only
 * after the instance is initialized. That happens through an initialUpdate call from the source or
 * through SetInitialized. The default Initialize raises RequestConfigurationUpdate with the
 * consumed keys.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using BriteMex.DiDependentTypes;
using BriteMex.Plugin;

namespace BriteMex.Plugin.Immittance2.Configuration
{
    public abstract class ConfigurationProviderBase : IExternalConfigurationConsumer, ISettingsProvider, ICompositionDependency
    {
        /// <summary>
        /// Backing delegate for the explicitly implemented event; it is null until a handler is
        /// added.
        /// </summary>
        private EventHandler<EventArgs<IEnumerable<string>>> _requestConfigurationUpdate;
        private bool _initialized = false;
        private readonly IMessenger _messenger;
        protected readonly SynchronizationContext _synchronizationContext;
        /// <summary>
        /// Holds the result of RegisterConsumer, exposed as ISettingsProvider.IsValid.
        /// </summary>
        private bool _isSettingsProviderValid;

        public abstract IEnumerable<string> ConsumedConfigurationTypes { get; }

        public abstract SettingsModelId TargetConfiguration { get; }

        bool ISettingsProvider.Initialized => _initialized;

        bool ISettingsProvider.IsValid => _isSettingsProviderValid;

        public ConfigurationProviderBase(
            IMessenger messenger,
            IExternalConfigurationConsumers externalConfigurationConsumers)
        {
            _messenger = messenger;
            // Passes this before subclass constructors run, so the source may call back into an
            // object that is not fully built.
            _isSettingsProviderValid = externalConfigurationConsumers.RegisterConsumer(this);
            // Null when constructed without a context; subclasses that call Send depend on this
            // having a value.
            _synchronizationContext = SynchronizationContext.Current; // capture current context for later use
        }

        event EventHandler<EventArgs<IEnumerable<string>>> IExternalConfigurationConsumer.RequestConfigurationUpdate
        {
            add { _requestConfigurationUpdate += value; }
            remove { _requestConfigurationUpdate -= value; }
        }

        void IExternalConfigurationConsumer.UpdateConfigurations(
            IEnumerable<KeyValuePair<string, object>> configurations,
            bool initialUpdate)
        {
            // The flag is set and then this same call continues, so pairs passed with
            // initialUpdate are forwarded too.
            if (initialUpdate)
            {
                // this call comes from ConfigurationSource.RegisterConsumer().
                // This marks only a successful registration, this is not an updated configuration.
                _initialized = true;
            }

            // Batches that arrive before initialization are discarded, not queued.
            if (!_initialized)
            {
                return;
            }

            foreach (KeyValuePair<string, object> configuration in configurations)
            {
                UpdateConfigurationsInternal(configuration);
            }
        }

        internal abstract void UpdateConfigurationsInternal(KeyValuePair<string, object> configuration);

        protected void SetInitialized()
        {
            _initialized = true;
        }

        /// <summary>
        /// Handlers must already be attached, or the null-conditional call raises nothing.
        /// </summary>
        public virtual void Initialize()
        {
            // request configuration update from other modules (at that time, this module may not receive configuration updates)
            _requestConfigurationUpdate?.Invoke(this, new EventArgs<IEnumerable<string>>(ConsumedConfigurationTypes));
        }
    }
}
