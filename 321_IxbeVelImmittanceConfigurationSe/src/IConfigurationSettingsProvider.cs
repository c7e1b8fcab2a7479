/*
 * Command model for the configuration settings aggregate, also a global singleton dependency,
 * exposing the aggregate identifier and the current settings.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.ConfigurationSettings.Interface
{
    public interface IConfigurationSettingsProvider :
        ICommandModel<ConfigurationSettingModelId, IDomainCommand<ConfigurationSettingModelId>>,
        IGlobalSingletonDependency
    {
        ConfigurationSettingModelId ConfigurationSettingsId { get; }

        IConfigurationSettings ConfigurationSettings { get; }
    }
}
