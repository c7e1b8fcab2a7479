/*
 * Keeps configuration models keyed by model id and lazily starts the provider that feeds each one.
 * The constructor checks the injected models and providers and stores them in two dictionaries.
 * The first lookup of a model through GetConfigurationModel calls Initialize on its provider under
 * a lock. That lookup can optionally poll until the model reports it was filled. The provider
 * stays in the pending dictionary until a later lookup sees the model marked initialized. The
 * thread that built the repository is treated as the main thread, and immediate waits are refused
 * on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace ValdaVan.Modules.Common.ConfigurationRepository
{
    [RegisterType(typeof(IConfigurationRepository<>))]
    public sealed class ConfigurationRepository<TCategory> : IConfigurationRepository<TCategory>where TCategory:ConfigurationCategory
    {

        /// <summary>
        /// Captured at construction; a blocking wait for initialization is only done when the
        /// caller's thread differs from this one.
        /// </summary>
        private readonly int _mainThreadId;
        private readonly IDebug _debug;
        /// <summary>
        /// Holds every non-null injected model; entries are never added or removed after
        /// construction.
        /// </summary>
        private readonly Dictionary<ConfigurationModelId, IConfigurationModel<TCategory>> _configurationModels = new Dictionary<ConfigurationModelId, IConfigurationModel<TCategory>>();
        /// <summary>
        /// Providers whose model has not yet reported InitializedFromProvider; an entry is removed
        /// on the first lookup after the model reports it, so later lookups skip all provider
        /// handling.
        /// </summary>
        private readonly Dictionary<ConfigurationModelId, IConfigurationProvider> _unInitializedConfigurationProviders = new Dictionary<ConfigurationModelId, IConfigurationProvider>();
        
        /// <summary>
        /// Validation runs before anything is stored, so a rejected set of inputs leaves both
        /// dictionaries empty.
        /// </summary>
        public ConfigurationRepository(IConfigurationModel<TCategory>[] configurationModels, IConfigurationProvider[] configurationProviders, IDebug debug)
        {
            _mainThreadId = Thread.CurrentThread.ManagedThreadId;
            _debug = debug;

            // When a group has more than two members, the message names only its first and last,
            // e.g. models A, B, C sharing an id report A and C.
            var dupApps = configurationModels.GroupBy(x => x.ModelId).Where(y => y.Count() > 1);

            var dupSettingsProvider = configurationProviders.GroupBy(x => x.TargetConfiguration).Where(y => y.Count() > 1);

            if (dupApps.Any())
            {
                var dup = dupApps.First();
                var first = dup.First();
                var second = dup.Last();
                throw new ArgumentException(string.Format("More than one configuration models with the same model Id. Model Id {0}. First Model = {1}, Second model = {2}", first.ModelId, first, second));
            }

            if (dupSettingsProvider.Any())
            {
                var dup = dupSettingsProvider.First();
                var first = dup.First();
                var second = dup.Last();
                throw new ArgumentException(string.Format("More than one configuration providers with the same target configuration id. Id {0}. First Model = {1}, Second model = {2}", first.TargetConfiguration, first, second));
            }

            // A provider may only target a model that implements IExpectsConfigurationProvider;
            // this guarantees the cast in GetConfigurationModel is non-null whenever a provider
            // was found.
            var mismatchConfigurationProvider = configurationModels
                .Where(x => !(x is IExpectsConfigurationProvider))
                .Where(x => configurationProviders.Where(y => y.TargetConfiguration == x.ModelId).Any());

            if (mismatchConfigurationProvider.Any())
            {
                var mis = mismatchConfigurationProvider.First();
                var prov = configurationProviders.First(x => x.TargetConfiguration == mis.ModelId);
                throw new ArgumentException(string.Format("An unexpected configuration provider found for model Id {0}. The configuration model {1}, configuration provider {2}", mis.ModelId, mis, prov));
            }

            foreach (var input in configurationModels)
            {
                if(input==null) continue;
                _configurationModels.Add(input.ModelId, input);
            }

            foreach (var input in configurationProviders)
            {
                if (input == null) continue;
                _unInitializedConfigurationProviders.Add(input.TargetConfiguration, input);
            }
        }

        /// <summary>
        /// Same as the model lookup without waiting, so the returned configuration may not yet be
        /// filled by its provider.
        /// </summary>
        public IConfiguration<TCategory> GetConfiguration(ConfigurationModelId modelId)
        {
            return GetConfigurationModel(modelId).Configuration;
        }

        public IConfiguration<TCategory> GetConfiguration(ConfigurationModelId modelId, bool immediatelyInitialized)
        {
            return GetConfigurationModel(modelId, immediatelyInitialized).Configuration;
        }

        public IConfigurationModel<TCategory> GetConfigurationModel(ConfigurationModelId modelId)
        {
            return GetConfigurationModel(modelId, false);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown id even if a provider targets it.
        /// </summary>
        public IConfigurationModel<TCategory> GetConfigurationModel(ConfigurationModelId modelId, bool immediatelyInitialized)
        {
            if (_configurationModels.ContainsKey(modelId))
            {
                IConfigurationProvider provider;
                bool initializeRequested = false;
                // The check and the Initialize call run under one lock, so of two concurrent first
                // lookups only one starts the provider.
                lock (this)
                {
                    if (_unInitializedConfigurationProviders.TryGetValue(modelId, out provider) && provider.Initialized == false)
                    {
                        provider.Initialize();
                        initializeRequested = true;
                    }
                }
                // Null here means the provider was already removed from the pending dictionary, so
                // the model is returned as is.
                if (provider != null)
                {
                    var expectsSetting = _configurationModels[modelId] as IExpectsConfigurationProvider;
                    if (initializeRequested)
                    {

                        // Waiting happens only for the call that started the provider; a caller
                        // that arrives while initialization is still running returns at once.
                        if (immediatelyInitialized)
                        {
                            if (_mainThreadId != Thread.CurrentThread.ManagedThreadId)
                            {
                                bool isInitialized = true;
                                // Polls up to 5000 times with a 2 ms sleep, roughly ten seconds at
                                // least, and stops as soon as the model reports
                                // InitializedFromProvider; the flag is cleared when that happens.
                                for (int i = 0; i < 5000; i++)
                                {
                                    lock(this)
                                    {
                                        if (expectsSetting.InitializedFromProvider == true)
                                        {
                                            isInitialized = false;
                                            break;
                                        }
                                    }
#pragma warning disable M003 // Use Sleep instead of SpinWait
                                    Thread.Sleep(2);
#pragma warning restore M003 // Use Sleep instead of SpinWait
                                }
                                // If the model is still not initialized after polling, the flag is
                                // still true and the assertion fires.
                                if (expectsSetting.InitializedFromProvider == false)
                                {
                                    _debug.Assert(isInitialized == false, "Our configuration never got initialized, make sure your configuration and configuration provider implements InitializedCompleted.");
                                }
                            }
                            else
                            {
                                // On the constructing thread no wait occurs; the debug failure is
                                // reported and the possibly uninitialized model is returned.
                                _debug.Fail("ImmediatelyInitialized can only be requested on worker thread, because we cant block messenger.");
                            }
                        }
                    }

                    //once I am initialized i should remove this setting provider
                    if (provider != null)
                    {
                        // Removal is deferred until the model itself reports initialization, so a
                        // provider that was started but not finished is kept and checked again on
                        // the next lookup.
                        lock (this)
                        {
                            if (expectsSetting.InitializedFromProvider == true)
                                _unInitializedConfigurationProviders.Remove(modelId);
                        }
                      
                    }
                }
                return _configurationModels[modelId];
            }

            throw new KeyNotFoundException(string.Format("GetMeasurementConfiguration says: No configuration for this ConfigurationId. Type = {0} Id = {1}", modelId.GetType(), modelId));
        }

        /// <summary>
        /// Gives the stored model through its command-model interface, with the same key rules as
        /// the configuration lookup but without touching any provider.
        /// </summary>
        public ICommandModel<ConfigurationModelId, IDomainCommand<ConfigurationModelId>> GetCommandModel(ConfigurationModelId modelId)
        {
            if (_configurationModels.ContainsKey(modelId))
            {
                if (_configurationModels[modelId] == null)
                {
                    throw new InvalidOperationException(string.Format("The configurationProvider for the ID {0} is null", modelId));
                }

                return _configurationModels[modelId];

            }
            throw new KeyNotFoundException(string.Format("GetCommandModel says: No settings for this SettingsID. Type = {0} ID = {1}", modelId.GetType(), modelId));
        }
    }
}
