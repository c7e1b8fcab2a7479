using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.MeasurementSettings
{
    /// <summary>
    /// Holds the settings models by id and starts the provider of a model on its first access.
    /// </summary>
    [RegisterType(typeof(ISettingsRepository))]
    [RegisterType(typeof(ICommandModelRepository<SettingsModelId>))]
    public sealed class SettingsRepository : ISettingsRepository, ICommandModelRepository<SettingsModelId>, IGlobalSingletonDependency
    {
        private readonly int _mainThreadId = Thread.CurrentThread.ManagedThreadId;
        private readonly Dictionary<SettingsModelId, ISettingsModel> _settingsModels = new Dictionary<SettingsModelId, ISettingsModel>();
        private readonly Dictionary<SettingsModelId, ISettingsProvider> _unInitializedSettingsProviders = new Dictionary<SettingsModelId, ISettingsProvider>();

        public SettingsRepository(ISettingsModel[] settingsModels, ISettingsProvider[] settingsProviders)
        {
            foreach (var model in settingsModels)
            {
                _settingsModels.Add(model.ModelId, model);
            }

            // Where two providers serve one model (the plug-in's and the external reporting one), a
            // provider whose configuration type a loaded plug-in supports is taken first.
            foreach (var provider in settingsProviders.OrderBy(x => !x.IsValid))
            {
                if (!_unInitializedSettingsProviders.ContainsKey(provider.TargetConfiguration))
                {
                    _unInitializedSettingsProviders.Add(provider.TargetConfiguration, provider);
                }
            }
        }

        public ISettings GetSettings(SettingsModelId modelId)
        {
            return GetSettings(modelId, false);
        }

        /// <summary>
        /// Each provider is started once; with immediatelyInitialized on a worker thread the call
        /// waits up to about 10 s for the settings to report that their provider initialized them.
        /// </summary>
        public ISettings GetSettings(SettingsModelId modelId, bool immediatelyInitialized)
        {
            var settings = GetModel(modelId).Settings;
            ISettingsProvider provider;
            lock (this)
            {
                if (!_unInitializedSettingsProviders.TryGetValue(modelId, out provider))
                {
                    return settings;
                }

                _unInitializedSettingsProviders.Remove(modelId);
            }

            if (provider.Initialized)
            {
                return settings;
            }

            provider.Initialize();
            var expectsSettings = settings as IExpectsSettingsProvider;
            if (immediatelyInitialized && expectsSettings != null && _mainThreadId != Thread.CurrentThread.ManagedThreadId)
            {
                for (int i = 0; i < 5000 && !expectsSettings.InitializedFromProvider; i++)
                {
                    Thread.Sleep(2);
                }
            }

            return settings;
        }

        public ICommandModel<SettingsModelId, IDomainCommand<SettingsModelId>> GetCommandModel(SettingsModelId modelId)
        {
            return GetModel(modelId);
        }

        private ISettingsModel GetModel(SettingsModelId modelId)
        {
            ISettingsModel model;
            if (!_settingsModels.TryGetValue(modelId, out model))
            {
                throw new KeyNotFoundException(string.Format("No settings for this SettingsID. Type = {0} ID = {1}", modelId.GetType(), modelId));
            }

            return model;
        }
    }
}
