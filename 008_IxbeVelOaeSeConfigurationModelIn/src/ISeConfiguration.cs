/*
 * ISeConfiguration exposes the current criteria, colors, left and right visibility, and overlay of
 * the SE view settings. ISeConfigurationModel pairs that configuration with a command model that
 * accepts domain commands keyed by ConfigurationModelId, which SeConfigurationId derives from.
 */
namespace IxbeVel.Oae.SeConfigurationModel.Interface
{
    using Events;
    using Jalvetro.Framework.DI.Interface.Register;
    using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    public interface ISeConfiguration : IConfiguration<ViewSettingsCategory>
    {
        double? SeOaeCriteria { get; }

        ISeCurveColors CurveColors { get; }

        ISeCurveVisibility CurveVisibilityLeft { get; }

        ISeCurveVisibility CurveVisibilityRight { get; }

        ISeOverlay Overlay { get; }
    }

    public interface ISeConfigurationModel : IConfigurationModel<ViewSettingsCategory>, ICommandModel<ConfigurationModelId, IDomainCommand<ConfigurationModelId>>, ICompositionDependency
    {
        ISeConfiguration SeConfiguration { get; }
    }
}
